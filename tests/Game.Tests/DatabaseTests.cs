/*
 * Each test points the game's data folder and database file name at its own temporary folder, and
 * Dispose sets both back. The tests check two things: statements run even when nobody reads their
 * result, and a query's reader stays readable while later statements run. After the Database is
 * disposed, another instance can change the file. Count opens its own Database to read back row
 * counts.
 */
using System;
using System.IO;
using TalroDor;
using Xunit;

public class DatabaseTests : IDisposable
{
    private readonly string dir;
    // Both are process-wide; the game's runs in other tests need theirs back.
    private readonly string oldPath = UnityEngine.Engine.PersistentDataPath;
    private readonly string oldFile = Database.DbFileName;

    public DatabaseTests()
    {
        // A GUID in the name keeps this folder apart from other tests and earlier runs.
        dir = Path.Combine(Path.GetTempPath(), "gd-db-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        UnityEngine.Engine.PersistentDataPath = dir;
        // A fixed name is enough inside the unique folder; the first test checks the file appears
        // there.
        Database.DbFileName = "test.db";
    }

    public void Dispose()
    {
        UnityEngine.Engine.PersistentDataPath = oldPath;
        Database.DbFileName = oldFile;
        // Recursive, so the database file goes with the folder.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Opens a separate Database, so the count shows what earlier, already disposed instances left
    /// in the file.
    /// </summary>
    private static int Count()
    {
        using (Database db = new Database())
        {
            // count(*) is named N so that GetInt can read it by name.
            SqliteDataReaderHelper sdr = new SqliteDataReaderHelper(db.ExecuteQuery("select count(*) as N from T"));
            Assert.True(sdr.Read());
            return sdr.GetInt("N");
        }
    }

    [Fact]
    public void StatementsRunWithoutTheirReadersBeingRead()
    {
        using (Database db = new Database())
        {
            db.ExecuteQuery("create table T (ID INTEGER PRIMARY KEY, Name TEXT)");
            // Nobody reads the results of these inserts, yet both rows must exist once the
            // Database is disposed.
            db.ExecuteQuery("insert into T default values");
            db.ExecuteQuery("insert into T default values");
        }
        Assert.True(File.Exists(Path.Combine(dir, "test.db")));
        Assert.Equal(2, Count());
        using (Database db = new Database())
        {
            // The same holds for delete: the count afterwards is 0.
            db.ExecuteQuery("delete from T");
        }
        Assert.Equal(0, Count());
    }

    [Fact]
    public void QueryRowsStayReadableWhileOtherStatementsRunUntilDispose()
    {
        using (Database db = new Database())
        {
            db.ExecuteQuery("create table T (ID INTEGER PRIMARY KEY, Name TEXT)");
            db.ExecuteQuery("insert into T default values");
            // The reader is taken before the next statement runs and is read only after it.
            SqliteDataReaderHelper sdr = new SqliteDataReaderHelper(db.ExecuteQuery("select ID, Name from T order by ID"));
            db.ExecuteQuery("create table U (ID INTEGER)");
            Assert.True(sdr.Read());
            Assert.Equal(1, sdr.GetInt("ID"));
            // One row, ID 1 from the INTEGER PRIMARY KEY, then no more.
            Assert.False(sdr.Read());
        }
        // Dispose let the file go: a later Database changes it.
        using (Database db = new Database())
        {
            db.ExecuteQuery("drop table U");
        }
        // Table U is gone and T still has its one row.
        Assert.Equal(1, Count());
    }
}
