/*
 * Scene-wide singleton that holds sprite and prefab references and pools battle effects. Awake
 * sets Me and loads item sprites keyed by a four-digit id. PrepareBattle must run before the
 * effect methods, since it creates the pool dictionary and efxRoot and pre-makes some effects.
 * AddBattleEfx hands out the first pooled instance whose FlagLive is false and instantiates a new
 * one only when none is free. EndBattle destroys efxRoot.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteList
{
	public List<Sprite> sprites;
}

public class ResPool : MonoBehaviour
{
	#region BattleEffectTypes
	/// <summary>
	/// Each battle code is an index into BattleEfxList, so the inspector array order must match;
	/// EfxCoins is 46, after 45.
	/// </summary>
	public const int EfxDust = 0;
	public const int EfxWoodPuppet = 1;
	public const int EfxSmallBloodBNinja = 2;
	public const int EfxPlayerBlood = 3;
	public const int EfxBladeSlash = 4;
	public const int EfxHitSun = 5;
	public const int EfxHitSpark = 6;
	public const int EfxChargeRing = 7;
	public const int EfxChargeSteam = 8;
	public const int EfxSmoke = 9;
	public const int EfxHitEfxSpark = 10;
	public const int EfxTeleport = 11;
	public const int EfxLaserAim = 12;
	public const int EfxMultiHits = 13;
	public const int EfxMoveSmoke = 14;
	public const int EfxHookGacha = 15;
	public const int EfxWhirlWind = 16;
	public const int EfxBossSlash = 17;
	public const int EfxBomb = 18;
	public const int EfxOneCoin = 19;
	public const int EfxCoins = 46;
	public const int EfxBNinjaPartA = 20;
	public const int EfxBNinjaPartB = 21;

	public const int EfxGuiPartA = 22;
	public const int EfxGuiPartB = 23;
	public const int EfxJuliPartA = 24;
	public const int EfxJuliPartB = 25;
	public const int EfxKuangRePartA = 26;
	public const int EfxKuangRePartB = 27;
	public const int EfxKuangReSuiPart1 = 28;
	public const int EfxKuangReSuiPart2 = 29;
	public const int EfxKuangReSuiPart3 = 30;
	public const int EfxKuangReSuiPart4 = 31;
	public const int EfxKuangReSuiPart5 = 32;
	public const int EfxLangPartA = 33;
	public const int EfxLangPartB = 34;
	public const int EfxPangDunA = 35;
	public const int EfxPangDunB = 36;
	// me:37
	public const int EfxKaiPartA = 38;
	public const int EfxKaiPartB = 39;
	public const int EfxNvRenA = 40;
	public const int EfxNvRenB = 41;
	public const int EfxTongPartA = 42;
	public const int EfxTongPartB = 43;
	public const int EfxMaoPartA = 44;
	public const int EfxMaoPartB = 45;
	#endregion

	#region MapEffectType
	/// <summary>
	/// Map codes index MapEfxList on their own, so 0 here is independent of EfxDust.
	/// </summary>
	public const int EfxMapTeleport = 0;
	#endregion

	#region Util & Tool Objs
	public GameObject ItemIconObj;
	public GameObject CirclePickObj;
	public GameObject StrokeObj;
	#endregion

	public Dictionary<int, Sprite> GameItemSprites;

	#region SpriteVariation
	public Sprite [] ResIcons;
	public Sprite [] CharaIcons;
	public Sprite [] MapCharaIcons;
	public Sprite [] CharaName;
	public Sprite [] CostOffBar;
	public Sprite [] CapcityIcons;

	public GameObject [] BattleEfxList;
	public GameObject [] MapEfxList;

	/// <summary>
	/// Pools are keyed by effect code; their lists only grow.
	/// </summary>
	private Dictionary<int, List<EfxObj>> battleEfxList;

	private static ResPool me;

	public static ResPool Me { get { return me; } }

	public List<Chara> charaList = new List<Chara> ();
	public List<PartDropper> partList = new List<PartDropper> ();
	public List<PartBouncer> bouncerList = new List<PartBouncer> ();

	private Transform efxRoot;

	public Transform EfxRoot { get { return efxRoot; } }

	#endregion

	#region Battle Efx Mgr
	public void PrepareBattle ()
	{
		efxRoot = new GameObject ("EfxRoot").transform;
		// A new dictionary drops all references to an earlier battle's pooled effects.
		battleEfxList = new Dictionary<int, List<EfxObj>> ();

		// This makes 30 instances in all: 5 dust, 10 sparks, 5 blood and 5 of each ninja part.
		for (int i = 0; i < 5; ++i)
			AddPreEfx (EfxDust);
		for (int i = 0; i < 10; ++i)
			AddPreEfx (EfxHitEfxSpark);

		for (int i = 0; i < 5; ++i)
			AddPreEfx (EfxPlayerBlood);

		for (int i = 0; i < 5; ++i)
			AddPreEfx (EfxBNinjaPartA);
		for (int i = 0; i < 5; ++i)
			AddPreEfx (EfxBNinjaPartB);
	}

	public void EndBattle ()
	{
		// This throws if PrepareBattle has not run, because efxRoot is still null.
		Destroy (efxRoot.gameObject);
	}

	public void AddPreEfx (int typeCode)
	{
		EfxObj eo = GameObject.Instantiate (BattleEfxList [typeCode]).GetComponent<EfxObj> ();
		// Each pre-made instance gets Die at once and is pooled, so it waits instead of playing.
		eo.Die ();

		if (!battleEfxList.ContainsKey (typeCode)) {
			battleEfxList.Add (typeCode, new List<EfxObj> ());
		}
		battleEfxList [typeCode].Add (eo);
	}

	public EfxObj AddBattleEfx (int efxType, Vector3 pos)
	{
		EfxObj efx;
		List<EfxObj> efxPool;
		if (battleEfxList.ContainsKey (efxType)) {
			efxPool = battleEfxList [efxType];
			// The scan is linear. If all 5 dust instances are live, a sixth is instantiated and
			// kept.
			for (int i = 0; i < efxPool.Count; ++i) {
				if (!efxPool [i].FlagLive) {
					efxPool [i].Respawn (pos);
					return efxPool [i];
				}
			}
			efx = GameObject.Instantiate (BattleEfxList [efxType]).GetComponent<EfxObj> ();
			efxPool.Add (efx);
			efx.Respawn (pos);
			return efx;
		} else {
			// An unseen code gets an empty list, and execution falls through to instantiate its
			// first instance.
			battleEfxList.Add (efxType, new List<EfxObj> ());
		}
		efx = GameObject.Instantiate (BattleEfxList [efxType]).GetComponent<EfxObj> ();
		battleEfxList [efxType].Add (efx);
		efx.Respawn (pos);
		return efx;
	}
	#endregion

	#region Automatic
	void Awake ()
	{
		me = this;
		LoadItemRes (); // Load items res from resources.
	}

	private void LoadItemRes ()
	{
		Sprite [] items = Resources.LoadAll<Sprite> ("UiImage/Item");
		int n = items.Length;

		GameItemSprites = new Dictionary<int, Sprite> (n);
		int itemId;
		for (int i = 0; i < n; ++i) {
			// Names must start with four digits, so "1001_x" gives id 1001. Shorter or non-numeric
			// names throw, and so do duplicate ids in Add.
			itemId = int.Parse (items [i].name.Substring (0, 4));
			GameItemSprites.Add (itemId, items [i]);
		}
	}
	#endregion
}
