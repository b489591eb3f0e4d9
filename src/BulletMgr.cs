/*
 * Pools bullet objects per type code. BattleStart loads one prefab per constant into GameBullets
 * and creates a root. AddBullet reuses the first non-live bullet of that type or instantiates a
 * new one. BattleEnd destroys the root along with the bullets under it. BattleStart must run
 * before AddBullet, since it creates the dictionary, the root and the prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletMgr {
	
	
	/// <summary>
	/// Type codes double as indexes into GameBullets, so they must stay within 0..7.
	/// </summary>
	public const int BulletMace = 0;
	public const int BulletStone = 1;
	public const int BulletBomb = 2;
	public const int BulletLaserRay = 3;
	
	public const int BulletShuriken = 4;
	public const int BulletKunai = 5;
	
	public const int BulletKaiHook = 6;
	public const int BulletKaiSpike = 7;
	
	public GameObject[] GameBullets;
	
	private Dictionary<int, List<BulletObj>> bulletList;
	
	private Transform bulletRoot;
	
	public BulletObj AddBullet(Vector3 from, Vector3 to, int bType, int atk) {
		
		if (!bulletList.ContainsKey(bType)) {
			bulletList.Add(bType, new List<BulletObj>());
		}
		
		List<BulletObj> curList = bulletList[bType];
		
		for (int i = 0; i < curList.Count; i++) {
			if (!curList[i].FlagLive) { //tip find one FlagLive;
				// The direction passed is to minus from; InitMe flattens and normalizes it.
				curList[i].InitMe(bulletRoot, from, (to-from), atk, bType);
				
				return curList[i];
			}
		} //no one aviable , make a new one;
		
		BulletObj iBullet = GameObject.Instantiate(GameBullets[bType]).GetComponent<BulletObj>();
		iBullet.InitMe(bulletRoot, from, (to - from), atk, bType);
		bulletList[bType].Add(iBullet);
		
		return iBullet;
	}
	
	public void BattleStart() {
		bulletRoot = new GameObject("BulletRoot").transform;
		bulletRoot.localPosition = Vector3.zero;
		
		bulletList = new Dictionary<int, List<BulletObj>>();
		
		GameBullets = new GameObject[8];
		
		GameBullets[BulletMace] = Resources.Load<GameObject>("Prefabs/Bullets/Mace");
		GameBullets[BulletStone] = Resources.Load<GameObject>("Prefabs/Bullets/Stone");
		GameBullets[BulletBomb] = Resources.Load<GameObject>("Prefabs/Bullets/Bomb");
		GameBullets[BulletLaserRay] = Resources.Load<GameObject>("Prefabs/Bullets/LaserRay");
		
		GameBullets[BulletShuriken] = Resources.Load<GameObject>("Prefabs/Bullets/Shuriken");
		GameBullets[BulletKunai] =  Resources.Load<GameObject>("Prefabs/Bullets/Kunai");
		
		GameBullets[BulletKaiHook] =  Resources.Load<GameObject>("Prefabs/Bullets/KaiHook");
		GameBullets[BulletKaiSpike] =  Resources.Load<GameObject>("Prefabs/Bullets/KaiSpike");
	}
	
	
	public void BattleEnd() {
		// Destroying the root also destroys the bullets parented to it, while bulletList still
		// holds them until BattleStart builds a new dictionary.
		GameObject.Destroy(bulletRoot.gameObject);
		bulletRoot = null;
	}
}
