// The start: does the Unity player's part. It makes the data folder (and data.db from
// data/data.sql, as installing the app would), starts the login-check stand-in, builds the first
// scene, registers the prefab catalogue, steps frames of 1/30 s and runs typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using LoginServer;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Android;

public sealed class Player : IDisposable
{
    readonly TextWriter output;
    readonly LoginCheckServer login;

    public bool Quitting { get; private set; }

    public static string DefaultDataDir
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-player"); }
    }

    /// <summary>
    /// Culture is set to invariant before anything else, so later number formatting and parsing
    /// everywhere use '.' as the decimal point whatever the machine's locale is.
    /// </summary>
    public Player(string dataDir, TextWriter output, int seed)
    {
        this.output = output;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(dataDir);
        string dbPath = Path.Combine(dataDir, "data.db");
        // The database must exist before Prefabs.Register, which reads item sprite keys from it.
        MakeDatabase(dbPath);
        Engine.Reset(seed);
        Engine.Log = delegate(string line) { output.WriteLine(line); };
        Engine.PersistentDataPath = dataDir;
        Engine.SetScreen(1920, 1080);
        login = new LoginCheckServer(SignInService.AccountForToken);
        // The flag is up only while prefabs register and the first scene is built; the finally
        // puts it back even if either throws, and the roots are activated only after it is down.
        Engine.MakingAssets = true;
        GameObject[] roots;
        try
        {
            Prefabs.Register(dbPath);
            roots = Scene.Build(login.Url);
        }
        finally
        {
            Engine.MakingAssets = false;
        }
        foreach (GameObject g in roots) Engine.Activate(g);
        // One step after activation lets the first scene run its first frame before any command.
        Engine.Step();
    }

    /// <summary>Makes the game database from data/data.sql when the data folder has none.</summary>
    public static void MakeDatabase(string dbPath)
    {
        // An existing data.db is kept as it is, so the script runs only on the first start with a
        // given data folder.
        if (File.Exists(dbPath)) return;
        string sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "data.sql"));
        // Pooling=False keeps no pooled connection holding the file open once the using block
        // ends.
        using (SqliteConnection con = new SqliteConnection("Data Source=" + dbPath + ";Pooling=False"))
        {
            con.Open();
            using (SqliteCommand cmd = con.CreateCommand())
            {
                cmd.CommandText = sql;
                // The whole script goes through as one command, so it may hold many statements.
                cmd.ExecuteNonQuery();
            }
        }
    }

    public void Dispose()
    {
        login.Dispose();
    }

    void Print(string line)
    {
        output.WriteLine(line);
    }

    /// <summary>
    /// Zero or a negative n steps no frames.
    /// </summary>
    public void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Step();
    }

    /// <summary>Runs one typed command. A mistyped command or name prints an error.</summary>
    public void Run(string line)
    {
        // Runs of spaces and tabs count as one separator; a blank line does nothing.
        string[] a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        try
        {
            switch (a[0])
            {
                // Rest joins every word after the command, so a name or value may contain single
                // spaces.
                case "tap": Tap(Rest(a, 1)); break;
                // For example, "set Name my hero" gives the field named Name the value "my hero".
                case "set": Set(a[1], Rest(a, 2)); break;
                case "touch": Touch(F(a[1]), F(a[2])); break;
                case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
                case "key": Hold(Key(a[1]), 1); break;
                case "hold": Hold(Key(a[1]), int.Parse(a[2])); break;
                case "wait": Frames(a.Length > 1 ? int.Parse(a[1]) : 1); break;
                case "pages": Pages(); break;
                case "show": Print(a[1] + " = " + Format(Resolve(a[1]))); break;
                // The engine is told to quit, and Quitting lets whoever drives the player see the
                // request.
                case "quit": Engine.Quit(); Quitting = true; break;
                default: Print("error: unknown command '" + a[0] + "' (tap, set, touch, drag, key, hold, wait, pages, show, quit)"); break;
            }
        }
        catch (IndexOutOfRangeException)
        {
            Print("error: '" + a[0] + "' needs more arguments");
        }
        catch (FormatException e)
        {
            Print("error: " + e.Message);
        }
        catch (ArgumentException e)
        {
            Print("error: " + e.Message);
        }
    }

    static string Rest(string[] a, int from)
    {
        // Thrown on purpose so that "tap" with no name gets the same "needs more arguments"
        // message.
        if (a.Length <= from) throw new IndexOutOfRangeException();
        return string.Join(" ", a, from, a.Length - from);
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static KeyCode Key(string s)
    {
        KeyCode k;
        // The match ignores case, so "space" and "Space" both name KeyCode.Space.
        if (!Enum.TryParse(s, true, out k)) throw new ArgumentException("no key named '" + s + "'");
        return k;
    }

    // ------------------------------------------------------------------ input

    void Tap(string name)
    {
        Button b = FindActive<Button>(name);
        if (b == null) throw new ArgumentException("no active button named '" + name + "'; active buttons: " + ButtonNames());
        // A button that cannot be pressed is reported and no frame is stepped.
        if (!b.interactable || b.onClick == null)
        {
            Print("tap: '" + name + "' is not interactable");
            return;
        }
        b.onClick.Invoke();
        Frames(1);
    }

    void Set(string name, string value)
    {
        // An input field of that name wins over a slider of the same name.
        InputField field = FindActive<InputField>(name);
        if (field != null)
        {
            field.text = value;
            // Setting text alone would not run the end-edit handlers, so they are invoked with the
            // new value, as finishing an edit would.
            field.onEndEdit.Invoke(value);
            Frames(1);
            return;
        }
        Slider slider = FindActive<Slider>(name);
        if (slider == null) throw new ArgumentException("no active input field or slider named '" + name + "'");
        slider.value = F(value);
        Frames(1);
    }

    void Touch(float x, float y)
    {
        // A touch takes two frames: Began, then Ended at the same spot, both with zero movement.
        Engine.SetTouches(MakeTouch(TouchPhase.Began, x, y, 0, 0));
        Frames(1);
        Engine.SetTouches(MakeTouch(TouchPhase.Ended, x, y, 0, 0));
        Frames(1);
    }

    void Drag(float x1, float y1, float x2, float y2)
    {
        const int steps = 6;
        Engine.SetTouches(MakeTouch(TouchPhase.Began, x1, y1, 0, 0));
        Frames(1);
        float px = x1, py = y1;
        for (int i = 1; i <= steps; i++)
        {
            // The path is split into six equal steps, each step's delta measured from the previous
            // point. For example, from (0,0) to (60,0) the moves go to x = 10, 20, ... 60 with a
            // delta of 10 each, so the drag takes 8 frames in all.
            float x = x1 + (x2 - x1) * i / steps, y = y1 + (y2 - y1) * i / steps;
            Engine.SetTouches(MakeTouch(TouchPhase.Moved, x, y, x - px, y - py));
            Frames(1);
            px = x;
            py = y;
        }
        Engine.SetTouches(MakeTouch(TouchPhase.Ended, x2, y2, 0, 0));
        Frames(1);
    }

    static UnityEngine.Touch MakeTouch(TouchPhase phase, float x, float y, float dx, float dy)
    {
        UnityEngine.Touch t = new UnityEngine.Touch();
        t.phase = phase;
        t.position = new Vector2(x, y);
        t.deltaPosition = new Vector2(dx, dy);
        t.tapCount = 1;
        return t;
    }

    void Hold(KeyCode key, int frames)
    {
        Engine.PressKey(key);
        // The key is held for at least one frame even if 0 is asked, and the release costs one
        // more frame.
        Frames(Math.Max(1, frames));
        Engine.ReleaseKey(key);
        Frames(1);
    }

    /// <summary>The active component T on an object of that name ("(Clone)" left out; NAME#N is
    /// the N-th such object, from 0): pages from the top of the stack first, then the rest of the
    /// scene.</summary>
    static T FindActive<T>(string name) where T : Component
    {
        int index = 0;
        int hash = name.LastIndexOf('#');
        // "Buy#1" becomes index 1 and name "Buy". A '#' at position 0, or a suffix that is not a
        // number, leaves the name whole.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        foreach (T c in Candidates<T>())
        {
            // The index counts down on each match. With index 1, the first "Buy" takes it to 0 and
            // is skipped, and the second is returned.
            if (Named(c.gameObject, name) && index-- == 0) return c;
        }
        return null;
    }

    static bool Named(GameObject g, string name)
    {
        return g.name == name || g.name == name + "(Clone)";
    }

    static List<T> Candidates<T>() where T : Component
    {
        List<T> list = new List<T>();
        // Pages come first, top of the stack first, so a page's own control shadows a same-named
        // one elsewhere in the scene.
        foreach (IPage page in PageStack())
        {
            Component pc = page as Component;
            // Called without includeInactive, so controls under a hidden object of the page are
            // left out.
            if (pc != null) list.AddRange(pc.GetComponentsInChildren<T>());
        }
        foreach (GameObject g in Engine.SceneObjects)
        {
            T c = g.activeInHierarchy ? g.GetComponent<T>() : null;
            // Scene objects already found under a page are not added twice.
            if (c != null && !list.Contains(c)) list.Add(c);
        }
        return list;
    }

    /// <summary>The names of the active buttons, for an error message.</summary>
    static string ButtonNames()
    {
        List<string> names = new List<string>();
        foreach (Button b in Candidates<Button>())
        {
            // Clone suffixes are stripped and repeats dropped, so the message lists each name once
            // in search order.
            string n = b.name.Replace("(Clone)", "");
            if (!names.Contains(n)) names.Add(n);
        }
        return string.Join(", ", names);
    }

    static IPage[] PageStack()
    {
        if (UiMgr.Me == null) return new IPage[0];
        // The stack is a private field of UiMgr, so it is read through reflection.
        FieldInfo f = typeof(UiMgr).GetField("pageStack", BindingFlags.Instance | BindingFlags.NonPublic);
        Stack<IPage> stack = (Stack<IPage>)f.GetValue(UiMgr.Me);
        // A missing manager or stack gives an empty list, and Stack.ToArray puts the top page
        // first.
        return stack == null ? new IPage[0] : stack.ToArray();
    }

    // ------------------------------------------------------------------ printing

    void Pages()
    {
        IPage[] stack = PageStack();
        if (stack.Length == 0) Print("pages: (none)");
        foreach (IPage p in stack)
        {
            Component c = p as Component;
            Print("  " + p.PageEnum + (p.FlagLock ? " (locked)" : "") + (c == null ? "" : "  [" + c.name + "]"));
        }
    }

    /// <summary>Reads a static member path, e.g. PlayerInfo.Me.Money or ODB.GetMapData().</summary>
    public static object Resolve(string path)
    {
        string[] parts = path.Split('.');
        Type type = null;
        int i = 0;
        // Type names are tried from the shortest prefix up. In "PlayerInfo.Me.Money" the type is
        // found at n = 1, so i = 1 and member lookups begin at "Me".
        for (int n = 1; n <= parts.Length && type == null; n++)
        {
            string typeName = string.Join(".", parts, 0, n);
            type = FindType(typeName);
            i = n;
        }
        if (type == null) throw new ArgumentException("no type at the start of '" + path + "'");
        object value = null;
        bool isStatic = true;
        // Only the first member is looked up as static; each later one is an instance member of
        // the previous value's runtime type.
        for (; i < parts.Length; i++)
        {
            value = Member(type, isStatic ? null : value, parts[i]);
            isStatic = false;
            // A null anywhere along the path ends the walk with null, not an error.
            if (value == null) return null;
            type = value.GetType();
        }
        return value;
    }

    static Type FindType(string name)
    {
        foreach (Assembly asm in new[] { typeof(GameMgr).Assembly, typeof(UnityEngine.Object).Assembly })
        {
            Type t = asm.GetType(name);
            // The bare name is tried first, then the same name under DataTransfer and under
            // TalroDor, in each assembly in turn.
            if (t == null) t = asm.GetType("DataTransfer." + name);
            if (t == null) t = asm.GetType("TalroDor." + name);
            if (t != null) return t;
        }
        return null;
    }

    static object Member(Type type, object target, string part)
    {
        int index = -1;
        int bracket = part.IndexOf('[');
        if (bracket > 0)
        {
            // "Items()[2]" splits into index 2 and part "Items()", so a call can be indexed.
            index = int.Parse(part.Substring(bracket + 1).TrimEnd(']'));
            part = part.Substring(0, bracket);
        }
        bool call = part.EndsWith("()");
        if (call) part = part.Substring(0, part.Length - 2);
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (target == null ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.FlattenHierarchy;
        object value;
        // A property wins over a field, and methods are tried only if neither exists or the part
        // ends in "()". Only parameterless methods are found.
        PropertyInfo p = call ? null : type.GetProperty(part, flags);
        FieldInfo f = p != null || call ? null : type.GetField(part, flags);
        if (p != null) value = p.GetValue(target);
        else if (f != null) value = f.GetValue(target);
        else
        {
            MethodInfo m = type.GetMethod(part, flags, null, Type.EmptyTypes, null);
            if (m == null) throw new ArgumentException("'" + type.Name + "' has no member '" + part + "'");
            try
            {
                value = m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // The inner exception is unwrapped so the message names what the called method
                // threw.
                throw new ArgumentException(part + " threw " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
        if (index >= 0)
        {
            IList list = value as IList;
            if (list == null || index >= list.Count) throw new ArgumentException("no element " + index + " in '" + part + "'");
            value = list[index];
        }
        UnityEngine.Object uo = value as UnityEngine.Object;
        // A destroyed Unity object compares equal to null through Unity's overloaded ==, so it is
        // returned as null.
        return uo != null || !(value is UnityEngine.Object) ? value : null;
    }

    public static string Format(object v)
    {
        if (v == null) return "null";
        // Strings are checked before IEnumerable so they print quoted, not as a list of
        // characters.
        if (v is string) return "\"" + v + "\"";
        if (v is float) return ((float)v).ToString(CultureInfo.InvariantCulture);
        IDictionary d = v as IDictionary;
        if (d != null)
        {
            List<string> kv = new List<string>();
            foreach (DictionaryEntry e in d) kv.Add(Format(e.Key) + ":" + Format(e.Value));
            return "{" + string.Join(", ", kv) + "}";
        }
        IEnumerable seq = v as IEnumerable;
        // A Transform enumerates its children, so it is printed with ToString like other Unity
        // objects.
        if (seq != null && !(v is UnityEngine.Transform))
        {
            List<string> items = new List<string>();
            foreach (object o in seq) items.Add(Format(o));
            return "[" + string.Join(", ", items) + "]";
        }
        Type t = v.GetType();
        // Types with their own ToString, along with primitives, enums and Unity types, print
        // through it. Other objects are printed member by member below.
        if (t.IsPrimitive || t.IsEnum || v is UnityEngine.Object || t.Namespace == "UnityEngine"
            || t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) && t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(ValueType))
        {
            return v.ToString();
        }
        List<string> fields = new List<string>();
        foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Indexers are skipped because they cannot be read without arguments.
            if (p.GetIndexParameters().Length == 0 && p.CanRead) fields.Add(p.Name + "=" + Format(p.GetValue(v)));
        }
        foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) fields.Add(f.Name + "=" + Format(f.GetValue(v)));
        return "{" + string.Join(", ", fields) + "}";
    }
}
