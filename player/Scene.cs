// The first scene, as the Unity scene would hold it: the world camera, GameMgr (with its
// "MapRoot" child), the UI canvas with UiMgr, and QH_SDK, whose server_url points at the
// login-check stand-in.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public static GameObject[] Build(string serverUrl)
    {
        GameObject camObj = new GameObject("Main Camera");
        camObj.tag = "MainCamera";
        // Looking along z from 10 before the origin (where the map page puts it back), so the
        // battle plane (z = 15) and the touch box GameMgr casts on (z = 0) lie ahead of it.
        camObj.transform.position = new Vector3(0f, 0f, -10f);
        Camera cam = camObj.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 5f;

        GameObject gm = new GameObject("GameMgr");
        GameMgr gameMgr = gm.AddComponent<GameMgr>();
        gameMgr.DbName = "data.db";
        gameMgr.BaseWidth = 1920;
        gameMgr.BaseHeight = 1080;
        gameMgr.Cam = cam;
        gameMgr.StageMgrObj = Prefabs.StageMgrPrefab;
        new GameObject("MapRoot").transform.SetParent(gm.transform);

        GameObject canvas = new GameObject("UiMgr", typeof(RectTransform));
        canvas.layer = LayerMask.NameToLayer("UI");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920f, 1080f);
        UiMgr uiMgr = canvas.AddComponent<UiMgr>();
        uiMgr.mountTm = Prefabs.Child(canvas, "Pages", true).transform;
        uiMgr.overlayTm = Prefabs.Child(canvas, "Overlay", true).transform;
        uiMgr.mask = Prefabs.Child(canvas, "Mask", true);
        uiMgr.mask.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
        uiMgr.mask.SetActive(false);
        uiMgr.infoTxt = Prefabs.Make("InfoTxt", true, typeof(InfoTxt));

        GameObject sdk = new GameObject("QH_SDK");
        sdk.AddComponent<QH_SDK>().server_url = serverUrl;

        return new[] { camObj, gm, canvas, sdk };
    }
}
