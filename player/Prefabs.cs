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
        main.boxTransform.gameObject.AddComponent<Image>();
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
        Tabs(equip, "tabs", 2);
        for (int i = 0; i < 2; i++) Wire(equip, "PickTab", i);
        Wire(equip, "Close");
        WeaponShowerParts(equip.wShower);
        // Tab 0 shows the weapons; tab 1, hidden until picked, holds the draw.
        WeaponShower ws = equip.wShower;
        ws.transform.SetParent(equip.pages[0].transform);
        Wire(equip, "ShowDraw").transform.SetParent(equip.pages[1].transform);
        equip.pages[1].SetActive(false);
        // EquipBtn is the equip button; the enhance button carries the EquipEnhanceBtn that shows
        // its cost and greys it at full level. The page's own copies of these fields are unused.
        WireTo(ws, Button(ws.EquipBtn.gameObject, "EquipItem"), "EquipItem");
        foreach (Component c in new Component[] { ws.EnhanceBtn, ws.enhanceActionBtn.btnMsg, equip.EnhanceBtn, equip.EquipBtn, equip.enhanceActionBtn }) c.gameObject.SetActive(false);
        ws.EnhanceBtn = WireTo(ws, Button(ws.enhanceActionBtn.gameObject, "EnhanceItem"), "EnhanceItem");

        PageShop shop = PageOf<PageShop>("Shop");
        Tabs(shop, "tabBtnList", 3);
        for (int i = 0; i < 3; i++) Wire(shop, "ShowTab", i);
        WireTo(shop, Button(shop.shopCtr.ActBtn, "Buy"), "Buy");
        CloseButton(shop);

        PageChara chara = PageOf<PageChara>("Chara");
        Len(chara, "AbilityList", 4);
        Tabs(chara, "tabBtns", 2);
        Len(chara, "tabPanels", 2);
        chara.charaIconObj = Make("CharaIcon", true, typeof(CharaIcon));
        // The icon and the pick circle move themselves: rttm is their own RectTransform.
        CharaIcon charaIcon = chara.charaIconObj.GetComponent<CharaIcon>();
        charaIcon.rttm = (RectTransform)charaIcon.transform;
        chara.RollPickCircle.rttm = (RectTransform)chara.RollPickCircle.transform;
        for (int i = 0; i < 2; i++) Wire(chara, "ShowTab", i);
        WireTo(chara, Button(chara.EnhanceBtn.gameObject, "EnhanceChara"), "EnhanceChara");
        WireTo(chara, Button(chara.skillUpgrade.gameObject, "EnhanceSkill"), "EnhanceSkill");
        foreach (string h in new[] { "PickChara", "EquipSkill", "UnlockChara" }) Wire(chara, h);
        // Panel 0 shows the character, panel 1 (hidden until tab 1) the skills.
        foreach (Component c in new Component[] { chara.RollRoot, chara.EnhanceBtn, chara.enhanceText, FindDeep(chara.transform, "PickChara"), FindDeep(chara.transform, "UnlockChara") }) c.transform.SetParent(chara.tabPanels[0].transform);
        foreach (Component c in new Component[] { chara.skillSlotRoot, chara.skillListRoot, chara.skillListSelect, chara.skillSlotSelect, chara.skillName, chara.skillDesc, chara.skillUpgrade, FindDeep(chara.transform, "EquipSkill") }) c.transform.SetParent(chara.tabPanels[1].transform);
        chara.tabPanels[1].SetActive(false);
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
        // Bottom left, where the guide's GuideReturnMain step points its hand.
        Wire(map, "BackMain").transform.localPosition = new Vector3(-867f, -451f, 0f);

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
        // Shown by InitMe for a stage of two or more stars only.
        levelInfo.mopLevelBtn.gameObject.SetActive(false);

        PagePacks first = PageOf<PagePacks>("FPacks");
        Packs(first, 6, new[] { 10001, 1000, 1001 }, new[] { 60, 2, 2 });
        PagePacks second = PageOf<PagePacks>("BPacks");
        Packs(second, 30, new[] { 10000, 10001, 2000 }, new[] { 5000, 200, 3 });

        PageRevive revive = PageOf<PageRevive>("Revive");
        Wire(revive, "Revive");
        Wire(revive, "EndGame");

        PageBattle battle = PageOf<PageBattle>("Battle");
        Len(battle, "RageSprites", 4);
        battle.BattleHpBar = Make("BattleHpBar", true, typeof(BarFiller));
        battle.comboItem.Num.text = "0";
        battle.killItem.Num.text = "0";
        Wire(battle, "Pause");
        // One skill button per slot: the slot's icon, shown when a skill sits in the slot.
        foreach (string f in new[] { "skillIcon", "effect", "skillMask", "skillAni" }) Len(battle, f, PlayerInfo.SkillSlotCount);
        for (int i = 0; i < PlayerInfo.SkillSlotCount; i++)
        {
            WireTo(battle, Button(battle.skillIcon[i].gameObject, "UseSkill(" + i + ")"), "UseSkill", i);
            battle.skillIcon[i].gameObject.SetActive(false);
            Len(battle.skillAni[i], "frames", 2);
            battle.skillAni[i].frameTime = 0.1f;
            battle.skillAni[i].flagLoop = true;
        }

        PageTimeLine timeLine = PageOf<PageTimeLine>("TimeLine");
        foreach (string h in new[] { "LoadLevel", "StagePlay", "NextFrame", "PrevFrame" }) Wire(timeLine, h);
        timeLine.timeCt.onEndEdit.AddPersistentListener(timeLine, "SetStageTime");
        timeLine.frameSlider.onValueChanged.AddPersistentListener(timeLine, "SetFrame");
        Child(timeLine.PickBtn, "Label", true).AddComponent<Text>();
        WireTo(timeLine.PickBtn.AddComponent<PickClick>(), Button(timeLine.PickBtn, "Pick"), "Pick");

        PageResult result = PageOf<PageResult>("Result");
        Len(result, "resultList", 7);
        Len(result, "stars", 3);
        Len(result, "starsBg", 3);
        Wire(result, "GoMainPage");
        // Each star spins on a tap of its own image, shown only when earned.
        for (int i = 0; i < 3; i++) WireTo(result, Button(result.stars[i].gameObject, "AddStarRotSpd(" + i + ")"), "AddStarRotSpd", i);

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

    /// <summary>Tab buttons, each with its two looks: 0 open, 1 closed.</summary>
    static void Tabs(Component page, string field, int n)
    {
        Len(page, field, n);
        foreach (TabBtn tab in (IList)Get(page, field)) Len(tab, "states", 2);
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
        pool.CirclePickObj.GetComponent<CircleShow>().rttm = (RectTransform)pool.CirclePickObj.transform;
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

    /// <summary>The map background (MapEvent beside MapBgCtr), its node and line prefabs.</summary>
    static void RegisterMap()
    {
        // A node: MapNode and its BoxCollider on the root, the image first, then the "new" bounce.
        GameObject node = new GameObject("MapNode");
        node.AddComponent<BoxCollider>();
        Fill(node.AddComponent<MapNode>(), false, 0);
        Child(node, "Image", false).AddComponent<SpriteRenderer>();
        Child(node, "NewSmall_jump", false).AddComponent<SpriteRenderer>();

        // A way: LineCtr drawing its own 4-vertex mesh, its box on its own object.
        GameObject line = new GameObject("Line");
        LineCtr lc = line.AddComponent<LineCtr>();
        lc.tm = line.transform;
        lc.mf = line.AddComponent<MeshFilter>();
        Prepare(lc.mf);
        line.AddComponent<MeshRenderer>();
        lc.bbox = line.AddComponent<BoxCollider>();

        // The map background at the origin, scale 1, with the ways' root as a child at 0.
        GameObject bg = new GameObject("MapBg");
        MapBgCtr bgCtr = bg.AddComponent<MapBgCtr>();
        bgCtr.mf = bg.AddComponent<MeshFilter>();
        Prepare(bgCtr.mf);
        bg.AddComponent<MeshRenderer>();
        MapEvent map = bg.AddComponent<MapEvent>();
        map.lineRoot = Child(bg, "LineRoot", false).transform;
        map.NodePrefab = node;
        map.LinePrefab = line;
        map.PlayerMarkPrefab = new GameObject("PlayerMark");
        map.PlayerMarkPrefab.AddComponent<SpriteRenderer>();

        PageMap page = Resources.Load<GameObject>("Pages/Map").GetComponent<PageMap>();
        page.mapBg = bg;
        // Node icons by MapNode type code: village, battle, boss, event.
        Items(page, "Icons", MapIcon("IconVillage"), MapIcon("IconBattle"), MapIcon("IconBoss"), MapIcon("IconEvent"));

        // Map effects: 0 the teleport flash, 1 the beacon the map events show and hide.
        ResPool pool = Resources.Load<GameObject>("Prefabs/ResPool").GetComponent<ResPool>();
        Items(pool, "MapEfxList", MapIcon("EfxTeleport").AddComponent<ParticleSystem>().gameObject, MapIcon("EfxBeacon").AddComponent<ParticleSystem>().gameObject);
        pool.MapEfxList[1].transform.localPosition = new Vector3(4f, 0.5f, -6f);
    }

    static GameObject MapIcon(string name)
    {
        GameObject g = new GameObject(name);
        g.AddComponent<SpriteRenderer>();
        return g;
    }

    /// <summary>StageMgr, the player, enemies, bullets, levels and battle effects.</summary>
    static void RegisterBattle()
    {
        StageMgrPrefab = Make("StageMgr", false, typeof(StageMgr));

        // The player: child 0 carries PlayerCharaV2 and is named "Player" too, so its HitBody (the
        // triggers test other.name == "Player") answers to the name the root gets at spawn.
        PlayerCharaV2 player = Chara<PlayerCharaV2>("Player", "Player", new Vector3(0f, 1.5f, 0f), new Vector3(1.2f, 3f, 1.5f), new Vector3(0f, 2.5f, 0f));
        player.HitBody = player.GetComponent<BoxCollider>();
        Len(player, "EyesPs", 2);
        Resources_Register("Player", player.transform.parent.gameObject);

        // Enemies, one prefab per Enemy.Name: child 0 carries the script, its attack box, the
        // animator and the hit boxes. Those standing on the ground have the root at their feet,
        // the hovering ninjas at the body's middle (as BlueNinja's own landing box has it).
        Vector3 feet = new Vector3(0f, 1.5f, 0f), size = new Vector3(1.6f, 3f, 2f), head = new Vector3(0f, 2.5f, 0f);
        Enemy<BlueNinja>("BlueNinja", new Vector3(-0.5f, -0.2f, 0f), new Vector3(2f, 3f, 2.2f), new Vector3(-0.5f, 0.5f, 0f));
        Enemy<GoldNinja>("GoldNinja", feet, size, head);
        Gui gui = Enemy<Gui>("Gui", new Vector3(0f, 1.8f, 0f), new Vector3(2f, 3.6f, 2f), head);
        Len(gui, "maces", 2);
        Len(gui, "handsTm", 2);
        gui.handsTm[0].localPosition = new Vector3(-1f, 0.8f, 0f);
        gui.handsTm[1].localPosition = new Vector3(1f, 0.8f, 0f);
        gui.headTm.localPosition = new Vector3(0f, 3.4f, 0f);
        Enemy<Juli>("Juli", feet, size, head);
        Enemy<KuangRe>("KuangRe", feet, size, head);
        Len(Enemy<Lang>("Lang", new Vector3(0f, 0.8f, 0f), new Vector3(2.4f, 1.6f, 2f), new Vector3(-0.9f, 1.1f, 0f)), "maps", 2);
        Enemy<NvRen>("NvRen", feet, size, head);
        Enemy<PangDun>("PangDun", new Vector3(0f, 1.75f, 0f), new Vector3(2.4f, 3.5f, 2f), new Vector3(0f, 3f, 0f));
        Enemy<TrashObj>("TrashObj", Vector3.zero, new Vector3(1.5f, 1.5f, 2f), Vector3.zero).DropItemName = "tong";
        Kai kai = Enemy<Kai>("Kai", new Vector3(0f, 2f, 0f), new Vector3(2f, 4f, 2f), new Vector3(0f, 3.5f, 0f));
        // The hook hangs at the shoulder, its right pointing back along the body's facing (the hook
        // is thrown along -right); the arm bone beside it is aimed by Kai's LateUpdate.
        kai.ArmRoot.localPosition = kai.HookRoot.localPosition = new Vector3(0.5f, 2.5f, 0f);
        kai.HookRoot.localRotation = Quaternion.Euler(0f, -90f, 0f);
        kai.SwordRoot.localPosition = new Vector3(-0.5f, 2f, 0f);
        // They are bones of his rig: the animator poses them every frame, over what scripts set in
        // Update (the hook's swing moves HookRoot to the rope end).
        foreach (Transform bone in new[] { kai.ArmRoot, kai.HookRoot, kai.SwordRoot }) kai.ani.AddBone(bone);
        kai.KaiHookPrefab = HookPrefab();
        kai.SpikeObj = new GameObject("Spike");

        // Bullets, BulletMgr's types 0..7, each with its BoxCollider on the same object.
        Bullet<BulletObj>("Mace", 1);
        Bullet<BulletObj>("Stone", 1);
        GameObject blast = Make("BlastEfx", false, typeof(SelfDestroyObj));
        blast.GetComponent<SelfDestroyObj>().CountDownTime = 1f;
        Bullet<Bomb>("Bomb", 1).BlastEfx = blast;
        LaserLine laser = Bullet<LaserLine>("LaserRay", 0);
        laser.maxLength = 20;
        laser.StopTime = 0.5f;
        Bullet<Shuriken>("Shuriken", 1);
        Bullet<Kunai>("Kunai", 2);
        Bullet<BulletObj>("KaiHook", 1);
        Bullet<KaiSpike>("KaiSpike", 2);

        // Backgrounds: two scrolling tiles and a layer of random props.
        foreach (string level in new[] { "Level1", "Level2", "Level3" }) Resources_Register("Levels/" + level, Level(level));

        // Battle effects: 0-19 and 46 EfxObj, 20-45 the body parts (PartDropper); the slash trail.
        ResPool pool = Resources.Load<GameObject>("Prefabs/ResPool").GetComponent<ResPool>();
        GameObject[] efx = new GameObject[47];
        for (int i = 0; i < efx.Length; i++) efx[i] = Make("Efx" + i, false, i >= 20 && i <= 45 ? typeof(PartDropper) : typeof(EfxObj));
        pool.BattleEfxList = efx;
        pool.StrokeObj = new GameObject("Stroke");
        pool.StrokeObj.AddComponent<TrailRenderer>();
        pool.StrokeObj.AddComponent<SelfDestroyObj>().CountDownTime = 1f;
    }

    /// <summary>A chara: the root the chara moves, and child 0 carrying the script, a BoxCollider
    /// on the body, an Animator with StateRate (as the animator controller puts it there), the model
    /// and the hit boxes: the body, and a weak point of 1 x 1 (the head).</summary>
    static T Chara<T>(string name, string body, Vector3 center, Vector3 size, Vector3 weakCenter) where T : Chara
    {
        GameObject g = Child(new GameObject(name), body, false);
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        Animator ani = g.AddComponent<Animator>();
        ani.AddBehaviour(new StateRate());
        Child(g, "Model", false).AddComponent<SkinnedMeshRenderer>();
        T c = g.AddComponent<T>();
        c.ani = ani;
        c.BodyCenter = center;
        c.BodySize = size;
        c.WeakPtCenter = weakCenter;
        c.WeakPtSize = new Vector3(1f, 1f, size.z);
        Fill(c, false, 0);
        return c;
    }

    static T Enemy<T>(string name, Vector3 center, Vector3 size, Vector3 weakCenter) where T : Enemy
    {
        T e = Chara<T>(name, name + "Body", center, size, weakCenter);
        Resources_Register("Prefabs/Enemy/" + name, e.transform.parent.gameObject);
        return e;
    }

    /// <summary>A bullet: its script and a BoxCollider on one object, with the model.</summary>
    static T Bullet<T>(string name, int spd) where T : BulletObj
    {
        GameObject g = new GameObject(name);
        g.AddComponent<BoxCollider>().isTrigger = true;
        g.AddComponent<MeshFilter>().sharedMesh = Quad();
        g.AddComponent<MeshRenderer>();
        T b = g.AddComponent<T>();
        b.spd = spd;
        b.minRotZ = 5;
        b.maxRotZ = 15;
        Fill(b, false, 0);
        Resources_Register("Prefabs/Bullets/" + name, g);
        return b;
    }

    /// <summary>Kai's hook: the rope mesh on the root, the tip (AttackObj) with the grab trigger,
    /// the rope end (RopeObj).</summary>
    static GameObject HookPrefab()
    {
        GameObject g = new GameObject("KaiHook");
        KaiHook hook = g.AddComponent<KaiHook>();
        hook.mf = g.AddComponent<MeshFilter>();
        hook.mf.sharedMesh = Quad();
        g.AddComponent<MeshRenderer>();
        hook.AttackObj = Child(g, "AttackObj", false).transform;
        hook.AttackObj.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        hook.GrabLogic = hook.AttackObj.gameObject.AddComponent<HookLogic>();
        hook.RopeObj = Child(g, "RopeObj", false).transform;
        hook.RopeWidth = 0.1f;
        // It reels in as fast as Kai throws it: a let-go hook's tip starts at its anchor, up to a
        // throw's frame step (30/s) above the height it anchors at, and must get below it in one
        // frame, or it anchors again.
        hook.backSpd = 30f;
        hook.OneRopeSize = 1f;
        return g;
    }

    /// <summary>A battle background: two tiles scrolling by GameLayer and a layer of props.</summary>
    static GameObject Level(string name)
    {
        GameObject g = new GameObject(name);
        GameLayer layer = g.AddComponent<GameLayer>();
        Transform a = Child(g, "Tile0", false).transform, b = Child(g, "Tile1", false).transform;
        b.localPosition = new Vector3(20f, 0f, 0f);
        Items(layer, "bgList", a, b);
        Items(layer, "bgSizeList", 20f, 20f);
        GameLayerRndObj props = Child(g, "Props", false).AddComponent<GameLayerRndObj>();
        GameObject prop = new GameObject(name + "Prop");
        prop.AddComponent<SpriteRenderer>();
        props.ObjList = new[] { prop };
        props.LiveCt = 3;
        return g;
    }
}
