using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Android;

/// <summary>A run of the game through the player, as a user types it: a fresh data folder (or
/// the one of an earlier run), the player's scene and prefabs, its commands and its output.</summary>
public sealed class GameRun : IDisposable
{
    public readonly string Dir;
    readonly StringBuilder log = new StringBuilder();
    bool ownsDir;
    public readonly Player Player;

    public GameRun() : this(null)
    {
    }

    public GameRun(string dir)
    {
        ownsDir = dir == null;
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        SignInService.Account = "device-user";
        SignInService.NextLogin = LoginAnswer.Token;
        SignInService.PaySucceeds = false;
        // The game's statics as a new process starts them (no singletons yet): an earlier run may have paused a stage or
        // stamped a slow motion on its clock.
        GD.GlobleSpd = 1.5f;
        GD.TimeChangedFrom = 0f;
        foreach (Type t in typeof(GameMgr).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            }
        }
        Player = new Player(Dir, new StringWriter(log), 1);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = log.Length;
        foreach (string c in commands) Player.Run(c);
        return log.ToString(start, log.Length - start);
    }

    public string Output
    {
        get { return log.ToString(); }
    }

    public T Show<T>(string path)
    {
        return (T)Player.Resolve(path);
    }

    /// <summary>The page stack, top first, as `pages` prints it.</summary>
    public string Pages()
    {
        return Run("pages");
    }

    /// <summary>A returning player past the tutorial: a first start makes the save, the next one
    /// loads it.</summary>
    public static GameRun Returning()
    {
        string dir;
        using (GameRun first = new GameRun())
        {
            dir = first.Dir;
            first.ToMain();
            PlayerPrefs.SetInt("GuideComplete", 1);
            first.Run("quit");
            first.ownsDir = false;
        }
        GameRun game = new GameRun(dir);
        game.ownsDir = true;
        return game.ToMain();
    }

    /// <summary>Cover, login and loading, up to the main page.</summary>
    public GameRun ToMain()
    {
        Run("tap StartGame", "wait 60");
        return this;
    }

    public void Dispose()
    {
        Player.Dispose();
        if (ownsDir && Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }
}
