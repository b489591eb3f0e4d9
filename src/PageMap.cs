/*
 * Map page: on wake it instantiates the map prefab, keeps its MapEvent, plays the camera rotation
 * effect and builds the nodes from the map data; FlagLinking, LineRoot and PlayerAtNode forward to
 * that MapEvent, so they work only between Awake and HideMe.
 */
using UnityEngine;

public class PageMap : Page {
	static PageMap me;
	public static PageMap Me {
		get { return me; }
	}

	public override PageTypes PageEnum {
		get { return PageTypes.Map; }
	}

	//---地圖背景
	public GameObject mapBg;

	//---地圖圖示
	public GameObject[] Icons;
	MapEvent nodeMgr;
	public bool FlagLinking {
		get { return nodeMgr.FlagLinking; }
	}
	public Transform LineRoot {
		get { return nodeMgr.lineRoot; }
	}

	// Use this for initialization
	void Awake() {
		InitMe();
		me = this;

		GameObject map = Instantiate(mapBg);
		nodeMgr = map.GetComponent<MapEvent>();
		GameMgr.Me.GameCam.ShowRotEffect();

		nodeMgr.SetupNodes(DataTransfer.ODB.GetMapData());
	}

	public override void RefreshMe() {
		// Operable first, so that the guide's map step can lock the camera.
		GameMgr.Me.GameCam.FlagCanOperate = true;
		GameMgr.Me.ShowGuide(GuideStep.GuideMapMove);
	}

	public override void HideMe() {
		// Destroys the map instance, detaches the camera and puts its position back to the
		// default.
		Destroy(nodeMgr.gameObject);
		GameMgr.Me.GameCam.StickTo(null);
		GameMgr.Me.NowCamPos = new Vector3(0, 0, -10);
		base.HideMe();
	}

	public void BackMain() {
		GameMgr.Me.ToMainPage();
	}

	public MapNode PlayerAtNode {
		get { return nodeMgr.PlayerAtNode; }
	}
}
