// Stands in for Mono.Data.Sqlite's SqliteConnection: the members the game's Database calls,
// handing on to Microsoft.Data.Sqlite.
using System;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : IDisposable
    {
        private readonly Ms.SqliteConnection inner;

        // Takes "Data Source=path" as Mono does. Mono keeps no pool, so neither does this: the
        // file is let go when the connection closes.
        public SqliteConnection(string connectionString)
        {
            Ms.SqliteConnectionStringBuilder builder = new Ms.SqliteConnectionStringBuilder(connectionString);
            builder.Pooling = false;
            inner = new Ms.SqliteConnection(builder.ToString());
        }

        public void Open()
        {
            inner.Open();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(inner.CreateCommand());
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
