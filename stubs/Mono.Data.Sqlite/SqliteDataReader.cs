// Stands in for Mono.Data.Sqlite's SqliteDataReader: the members the game calls (through
// TalroDor.SqliteDataReaderHelper), handing on to Microsoft.Data.Sqlite.
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteDataReader
    {
        private readonly Ms.SqliteDataReader inner;

        internal SqliteDataReader(Ms.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public bool Read()
        {
            return inner.Read();
        }

        public void Close()
        {
            inner.Close();
        }

        public bool IsDBNull(int i)
        {
            return inner.IsDBNull(i);
        }

        public string GetString(int i)
        {
            return inner.GetString(i);
        }

        // SQLite's own conversion, as Mono's sqlite3_column_int: TEXT '60' gives 60, 2.7 gives 2,
        // text that is no number gives 0, and a value past the int range keeps its low 32 bits.
        public int GetInt32(int i)
        {
            return unchecked((int)inner.GetInt64(i));
        }

        // SQLite's own conversion to a double, as Mono's: TEXT '1.5' gives 1.5.
        public float GetFloat(int i)
        {
            return (float)inner.GetDouble(i);
        }

        // Exact name first, then any case, as Mono matches column names.
        public int GetOrdinal(string name)
        {
            return inner.GetOrdinal(name);
        }
    }
}
