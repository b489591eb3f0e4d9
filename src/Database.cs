using UnityEngine;
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

/// <summary>
/// One open connection to the game database, the file DbFileName in the persistent data folder.
/// Readers handed out by ExecuteQuery stay readable until Dispose, which closes them and the
/// connection; use it in a using block.
/// </summary>
public class Database : IDisposable
{
    public static string DbFileName;

    private SqliteConnection connection;
    private List<SqliteCommand> commands;
    private List<SqliteDataReader> readers;

    public Database()
    {
        commands = new List<SqliteCommand>();
        readers = new List<SqliteDataReader>();
        connection = new SqliteConnection("Data Source=" + Application.persistentDataPath + "/" + DbFileName);
        connection.Open();
    }

    /// <summary>
    /// Runs sql and returns its reader. A statement that returns no rows (CREATE, INSERT, UPDATE,
    /// DELETE) has already run when this returns, so its reader may be left unread.
    /// </summary>
    public SqliteDataReader ExecuteQuery(string sql)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        commands.Add(command);
        SqliteDataReader reader = command.ExecuteReader();
        readers.Add(reader);
        return reader;
    }

    public void Dispose()
    {
        if (connection == null)
        {
            return;
        }
        for (int i = 0; i < readers.Count; i++)
        {
            readers[i].Close();
        }
        for (int i = 0; i < commands.Count; i++)
        {
            commands[i].Dispose();
        }
        readers.Clear();
        commands.Clear();
        connection.Close();
        connection = null;
    }
}
