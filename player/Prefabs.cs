// The prefab catalogue: what the Unity project's prefabs and Resources folder hold, built as
// assets and registered under their Resources paths. Each prefab carries the scripts and
// components the code looks up; serialized fields the editor would have wired and nothing here
// sets get a blank placeholder: a child named after the field carrying the field's component type
// (filled the same way), blank art, and empty arrays and lists unless the code indexes them.
// Handlers the editor wires to buttons are wired to the button named after them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Microsoft.Data.Sqlite;

public static partial class Prefabs
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    const int MaxDepth = 4;

    public static void Register(string dbPath)
    {
        RegisterPages();
        RegisterManagers(dbPath);
        RegisterMain();
        RegisterMap();
        RegisterBattle();
    }

    // ------------------------------------------------------------------ building blocks

    /// <summary>An asset carrying the given scripts, their fields filled with placeholders.</summary>
    public static GameObject Make(string name, bool ui, params Type[] scripts)
    {
        GameObject g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        foreach (Type t in scripts)
        {
            Component c = g.AddComponent(t);
            Prepare(c);
            Fill(c, ui, 0);
        }
        return g;
    }

    public static GameObject Child(GameObject parent, string name, bool ui)
    {
        GameObject g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }

    /// <summary>Gives every unset serialized field of a script a placeholder.</summary>
    public static void Fill(Component c, bool ui, int depth)
    {
        if (c == null || c.GetType().Assembly != typeof(GameMgr).Assembly) return;
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (!Serialized(f) || f.GetValue(c) != null && !IsDestroyed(f.GetValue(c))) continue;
                Type ft = f.FieldType;
                if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (ft == typeof(string)) f.SetValue(c, "");
                else f.SetValue(c, Placeholder(c.gameObject, ft, f.Name, ui, depth));
            }
        }
    }

    static bool IsDestroyed(object o)
    {
        UnityEngine.Object uo = o as UnityEngine.Object;
        return !ReferenceEquals(uo, null) && uo == null;
    }

    static bool Serialized(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
        return f.IsPublic || f.GetCustomAttributes(typeof(SerializeField), true).Length > 0;
    }

    /// <summary>A blank stand-in for a value of that type, or null for plain data.</summary>
    public static object Placeholder(GameObject owner, Type t, string name, bool ui, int depth)
    {
        if (t == typeof(Sprite)) return BlankSprite(name);
        if (t == typeof(AudioClip)) return AudioClip.Blank(name);
        if (t == typeof(Material)) return Material.Blank(name);
        if (t == typeof(Mesh)) return Quad();
        if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2);
        if (depth > MaxDepth) return null;
        if (t == typeof(GameObject)) return Child(owner, name, ui);
        if (!typeof(Component).IsAssignableFrom(t)) return null;
        if (t == typeof(Graphic) || t == typeof(MaskableGraphic)) t = typeof(Image);
        else if (t == typeof(Renderer)) t = typeof(MeshRenderer);
        else if (t == typeof(Collider)) t = typeof(BoxCollider);
        else if (t == typeof(Selectable)) t = typeof(Button);
        if (t.IsAbstract || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)) return null;
        GameObject g = Child(owner, name, ui || t == typeof(RectTransform));
        if (t == typeof(Transform) || t == typeof(RectTransform)) return g.transform;
        Component c = g.AddComponent(t);
        Prepare(c);
        Fill(c, ui, depth + 1);
        return c;
    }

    /// <summary>Components the code looks up beside a script (GetComponent on its own object).</summary>
    static readonly Dictionary<Type, Type[]> Companions = new Dictionary<Type, Type[]>
    {
        { typeof(EquipEnhanceBtn), new[] { typeof(Button) } },
    };

    /// <summary>What a blank component needs to be usable.</summary>
    static void Prepare(Component c)
    {
        MeshFilter mf = c as MeshFilter;
        if (mf != null) mf.sharedMesh = Quad();
        Type[] extra;
        if (!Companions.TryGetValue(c.GetType(), out extra)) return;
        foreach (Type t in extra)
        {
            if (c.GetComponent(t) == null) Prepare(c.gameObject.AddComponent(t));
        }
    }

    /// <summary>Makes an array or list field hold n placeholders (or the given items).</summary>
    public static void Len(Component c, string field, int n)
    {
        FieldInfo f = FindField(c.GetType(), field);
        Type ft = f.FieldType;
        Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
        IList old = (IList)f.GetValue(c);
        bool ui = c.transform is RectTransform;
        IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
        for (int i = 0; i < n; i++)
        {
            items.Add(old != null && i < old.Count && old[i] != null ? old[i] : Placeholder(c.gameObject, et, field + i, ui, 1));
        }
        SetList(c, f, items);
    }

    /// <summary>Sets an array or list field to the given items.</summary>
    public static void Items(Component c, string field, params object[] values)
    {
        FieldInfo f = FindField(c.GetType(), field);
        Type ft = f.FieldType;
        Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
        IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
        foreach (object v in values) items.Add(v);
        SetList(c, f, items);
    }

    static void SetList(Component c, FieldInfo f, IList items)
    {
        if (f.FieldType.IsArray)
        {
            Array a = Array.CreateInstance(f.FieldType.GetElementType(), items.Count);
            items.CopyTo(a, 0);
            f.SetValue(c, a);
        }
        else f.SetValue(c, items);
    }

    /// <summary>Sets a field by name, public or not.</summary>
    public static void Set(Component c, string field, object value)
    {
        FindField(c.GetType(), field).SetValue(c, value);
    }

    public static object Get(Component c, string field)
    {
        return FindField(c.GetType(), field).GetValue(c);
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Fields);
            if (f != null) return f;
        }
        throw new ArgumentException(type.Name + " has no field " + name);
    }

    /// <summary>Wires an editor-wired handler to the button named after it (the handler's name,
    /// with its argument in brackets when it takes one), making the button when there is none.</summary>
    public static Button Wire(Component target, string method, params object[] args)
    {
        string name = method + (args.Length == 0 ? "" : "(" + string.Join(",", Array.ConvertAll(args, delegate(object a) { return a.ToString().ToLowerInvariant(); })) + ")");
        return WireTo(target, FindOrMakeButton(target.gameObject, name), method, args);
    }

    /// <summary>Wires an editor-wired handler to the given button.</summary>
    public static Button WireTo(Component target, Button button, string method, params object[] args)
    {
        button.onClick.AddPersistentListener(target, method, args);
        return button;
    }

    public static Button FindOrMakeButton(GameObject root, string name)
    {
        foreach (Button b in root.GetComponentsInChildren<Button>(true))
        {
            if (b.name == name) return b;
        }
        Transform existing = FindDeep(root.transform, name);
        GameObject g = existing != null ? existing.gameObject : Child(root, name, true);
        Button btn = g.GetComponent<Button>();
        return btn != null ? btn : g.AddComponent<Button>();
    }

    public static Transform FindDeep(Transform t, string name)
    {
        foreach (Transform c in t)
        {
            if (c.name == name) return c;
            Transform found = FindDeep(c, name);
            if (found != null) return found;
        }
        return null;
    }

    public static Sprite BlankSprite(string name)
    {
        return Sprite.Blank(name);
    }

    /// <summary>A unit quad: four vertices, four uvs, two triangles.</summary>
    public static Mesh Quad()
    {
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
        m.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
        m.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        m.RecalculateBounds();
        return m;
    }
}

public static partial class Prefabs
{
    /// <summary>The StageMgr prefab GameMgr instantiates per battle.</summary>
    public static GameObject StageMgrPrefab;

    static T PageOf<T>(string name) where T : Component
    {
        GameObject g = Make(name, true, typeof(T));
        ((RectTransform)g.transform).sizeDelta = new Vector2(1920f, 1080f);
        Resources_Register("Pages/" + name, g);
        return g.GetComponent<T>();
    }

    static void Resources_Register(string path, UnityEngine.Object asset)
    {
        Engine.Register(path, asset);
    }

    /// <summary>A close button on a page, as the editor wires its close buttons to CloseMe.</summary>
    static void CloseButton(Page page)
    {
        Wire(page, "CloseMe");
    }

    /// <summary>Every page of PageTypes, ResPool, PlayerInfo and SoundMgr.</summary>
    static void RegisterPages()
    {
        PageOf<PageLoading>("Loading");
        PageOf<PageCover>("Cover");

        PageGuide guide = PageOf<PageGuide>("Guide");
        Wire(guide, "OnClick");

        PageDraw draw = PageOf<PageDraw>("Draw");
        Len(draw, "lights", 3);
        Len(draw, "chips", 5);
        Wire(draw, "NextStep");

        PageMain main = PageOf<PageMain>("Main");
        Len(main, "packBtns", 2);
        main.BgAni = Make("BgAni", false, typeof(MainPageCharaMover));
        foreach (string h in new[] { "ShowEquip", "ShowShop", "ShowChara", "ShowSetup", "ShowActive", "OnBtnDown" }) Wire(main, h);
        WireTo(main, Button(main.packBtns[0], "GetPacks(true)"), "GetPacks", true);
        WireTo(main, Button(main.packBtns[1], "GetPacks(false)"), "GetPacks", false);

        PageSignin signin = PageOf<PageSignin>("Signin");
        Len(signin, "icons", 7);
        Wire(signin, "GainReward");

        PageInfoTitle title = PageOf<PageInfoTitle>("InfoTitle");
        for (int i = 0; i < 3; i++) Wire(title, "ShowShop", i);

        PageEquip equip = PageOf<PageEquip>("Equip");
        Len(equip, "pages", 2);
        Len(equip, "tabs", 2);
        for (int i = 0; i < 2; i++) Wire(equip, "PickTab", i);
        Wire(equip, "ShowDraw");
        Wire(equip, "Close");
        WeaponShowerParts(equip.wShower);
        Wire(equip.wShower, "EquipItem");
        WireTo(equip.wShower, equip.wShower.EnhanceBtn, "EnhanceItem");

        PageShop shop = PageOf<PageShop>("Shop");
        Len(shop, "tabBtnList", 3);
        for (int i = 0; i < 3; i++) Wire(shop, "ShowTab", i);
        Wire(shop, "Buy");
        CloseButton(shop);

        PageChara chara = PageOf<PageChara>("Chara");
        Len(chara, "AbilityList", 4);
        Len(chara, "tabBtns", 2);
        Len(chara, "tabPanels", 2);
        chara.charaIconObj = Make("CharaIcon", true, typeof(CharaIcon));
        for (int i = 0; i < 2; i++) Wire(chara, "ShowTab", i);
        WireTo(chara, chara.EnhanceBtn.GetComponent<Button>(), "EnhanceChara");
        WireTo(chara, chara.skillUpgrade.GetComponent<Button>(), "EnhanceSkill");
        foreach (string h in new[] { "PickChara", "EquipSkill", "UnlockChara" }) Wire(chara, h);
        CloseButton(chara);

        PageSetup setup = PageOf<PageSetup>("Setup");
        foreach (string h in new[] { "SwitchMusic", "SwitchEffect", "ResetSave" }) Wire(setup, h);
        CloseButton(setup);

        PageActive active = PageOf<PageActive>("Active");
        Len(active, "checkList", 5);
        Len(active, "conditionList", 5);
        Wire(active, "GainRewards");
        CloseButton(active);

        PageGain gain = PageOf<PageGain>("Gain");
        WireTo(gain, gain.gameObject.AddComponent<Button>(), "CloseMe");

        PageMap map = PageOf<PageMap>("Map");
        Wire(map, "BackMain");

        PageTalk talk = PageOf<PageTalk>("Talk");
        Wire(talk, "Next");

        PageVillage village = PageOf<PageVillage>("Village");
        WireTo(village, Button(village.shopBtn, "ShowVillageShop"), "ShowVillageShop");
        CloseButton(village);

        PageVillageShop villageShop = PageOf<PageVillageShop>("VillageShop");
        WeaponShowerParts(villageShop.wpShower);
        villageShop.wpShower.EquipBtn = null;
        CloseButton(villageShop);

        PageMopResult mop = PageOf<PageMopResult>("MopResult");
        WireTo(mop, mop.ConfirmBtn, "CloseMe");

        PageLevelUp levelUp = PageOf<PageLevelUp>("LevelUp");
        Len(levelUp, "nums", 4);
        CloseButton(levelUp);

        PageLevelInfo levelInfo = PageOf<PageLevelInfo>("LevelInfo");
        Len(levelInfo, "Stars", 3);
        Wire(levelInfo, "Close");

        PagePacks first = PageOf<PagePacks>("FPacks");
        Packs(first, 6, new[] { 10001, 1000, 1001 }, new[] { 60, 2, 2 });
        PagePacks second = PageOf<PagePacks>("BPacks");
        Packs(second, 30, new[] { 10000, 10001, 2000 }, new[] { 5000, 200, 3 });

        PageRevive revive = PageOf<PageRevive>("Revive");
        Wire(revive, "Revive");
        Wire(revive, "EndGame");

        PageBattle battle = PageOf<PageBattle>("Battle");
        Len(battle, "RageSprites", 4);
        Wire(battle, "Pause");
        for (int i = 0; i < 3; i++) Wire(battle, "UseSkill", i);

        PageTimeLine timeLine = PageOf<PageTimeLine>("TimeLine");
        foreach (string h in new[] { "LoadLevel", "StagePlay", "NextFrame", "PrevFrame" }) Wire(timeLine, h);
        timeLine.timeCt.onEndEdit.AddPersistentListener(timeLine, "SetStageTime");
        timeLine.frameSlider.onValueChanged.AddPersistentListener(timeLine, "SetFrame");
        Child(timeLine.PickBtn, "Label", true).AddComponent<Text>();
        WireTo(timeLine.PickBtn.AddComponent<PickClick>(), timeLine.PickBtn.AddComponent<Button>(), "Pick");

        PageResult result = PageOf<PageResult>("Result");
        Len(result, "resultList", 7);
        Len(result, "stars", 3);
        Len(result, "starsBg", 3);
        Wire(result, "GoMainPage");
        for (int i = 0; i < 3; i++) Wire(result, "AddStarRotSpd", i);

        PagePauseMenu pause = PageOf<PagePauseMenu>("PauseMenu");
        Wire(pause, "OnBtnDown");

    }

    static Button Button(GameObject g, string name)
    {
        g.name = name;
        Button b = g.GetComponent<Button>();
        return b != null ? b : g.AddComponent<Button>();
    }

    static void Packs(PagePacks page, int price, int[] ids, int[] counts)
    {
        page.price = price;
        page.itemInfo = new DataTransfer.ItemInfo[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            page.itemInfo[i].itemID = ids[i];
            page.itemInfo[i].itemCt = counts[i];
        }
        Wire(page, "Buy");
        CloseButton(page);
    }

    static void WeaponShowerParts(WeaponShower shower)
    {
        Len(shower, "wpForces", 4);
        shower.ItemIconObj = ItemIconPrefab;
        shower.equipCircle.gameObject.AddComponent<CircleShow>();
        Fill(shower.equipCircle.GetComponent<CircleShow>(), true, 1);
    }

    static GameObject itemIconPrefab;

    /// <summary>The item icon every list of items is built from.</summary>
    static GameObject ItemIconPrefab
    {
        get
        {
            if (itemIconPrefab == null) itemIconPrefab = Make("ItemIcon", true, typeof(ItemIcon));
            return itemIconPrefab;
        }
    }

    /// <summary>Prefabs/ResPool, Prefabs/PlayerInfo, Prefabs/SoundMgr and the item sprites.</summary>
    static void RegisterManagers(string dbPath)
    {
        ResPool pool = Make("ResPool", false, typeof(ResPool)).GetComponent<ResPool>();
        pool.ItemIconObj = ItemIconPrefab;
        pool.CirclePickObj = Make("CirclePick", true, typeof(CircleShow));
        Len(pool, "ResIcons", 5);
        Len(pool, "CharaIcons", 4);
        Len(pool, "MapCharaIcons", 4);
        Len(pool, "CharaName", 4);
        Len(pool, "CostOffBar", 4);
        Len(pool, "CapcityIcons", 3);
        Resources_Register("Prefabs/ResPool", pool.gameObject);

        Resources_Register("Prefabs/PlayerInfo", Make("PlayerInfo", false, typeof(PlayerInfo)));

        SoundMnger sound = Make("SoundMgr", false, typeof(SoundMnger)).GetComponent<SoundMnger>();
        sound.audioPlayer = sound.gameObject.AddComponent<AudioSource>();
        Len(sound, "bgmList", 4);
        Len(sound, "seList", 62);
        Resources_Register("Prefabs/SoundMgr", sound.gameObject);

        foreach (int key in ItemSpriteKeys(dbPath)) Resources_Register("UiImage/Item/" + key, BlankSprite(key + "_item"));
    }
}

public static partial class Prefabs
{
    /// <summary>The 4-digit sprite keys the database's IconIndex and PicIndex columns name: the
    /// art under UiImage/Item, each a blank sprite here.</summary>
    static List<int> ItemSpriteKeys(string dbPath)
    {
        List<int> keys = new List<int>();
        using (SqliteConnection con = new SqliteConnection("Data Source=" + dbPath + ";Mode=ReadOnly;Pooling=False"))
        {
            con.Open();
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = "SELECT IconIndex FROM Item UNION SELECT PicIndex FROM Item UNION SELECT IconIndex FROM Weapon UNION SELECT PicIndex FROM Weapon";
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) keys.Add(r.GetInt32(0));
            }
        }
        return keys;
    }

    /// <summary>What the main-menu pages need beyond their fields.</summary>
    static void RegisterMain()
    {
    }

    /// <summary>The map background (MapEvent beside MapBgCtr), its node and line prefabs.</summary>
    static void RegisterMap()
    {
    }

    /// <summary>StageMgr, the player, enemies, bullets, levels and battle effects.</summary>
    static void RegisterBattle()
    {
        StageMgrPrefab = Make("StageMgr", false, typeof(StageMgr));
    }
}
