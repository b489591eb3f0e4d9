// Stands in for Mono.Data.Sqlite's SqliteCommand: the members the game's Database calls, handing
// on to Microsoft.Data.Sqlite.
using System;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteCommand : IDisposable
    {
        private readonly Ms.SqliteCommand inner;

        internal SqliteCommand(Ms.SqliteCommand inner)
        {
            this.inner = inner;
        }

        public string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        // As in Mono, the statements run up to the first one that returns rows before the reader
        // is handed back, so an INSERT, UPDATE, DELETE or CREATE has run even if it is never read.
        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(inner.ExecuteReader());
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
