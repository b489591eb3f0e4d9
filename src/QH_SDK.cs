/*
 * Bridges Unity to the current Android activity, whose Java methods are called by name through the
 * static ajo that Start caches. Login runs as a round trip: QH_GetLogin asks the Java side to log
 * in, and the Java side answers through QH_LoginCallback or QH_SwitchLoginCallback with a token.
 * An empty token restarts login; otherwise the token goes into RequestHttp's shared form data and
 * is posted to server_url. VerifyLoginCallback then reads the JSON reply into id, nickname and
 * avatar and opens the loading page. Before Start has run, or when ajo is null, every call into
 * Java returns without doing anything.
 */
using UnityEngine;
using LitJson;
public class QH_SDK : MonoBehaviour {
	public static AndroidJavaClass agent;
	public static AndroidJavaObject ajo;
	private static QH_SDK _instance;
	public static QH_SDK Instance
	{
		get
		{
			return _instance;
		}
	}

	public string server_url="https://203.0.113.10/shz/check_login.php";
	private string token=string.Empty;
	public string id=string.Empty;
	public string nickname=string.Empty;
	public string avatar=string.Empty;

	void	Start(){
		// The instance is set in Start, not Awake, so Instance stays null until this component's
		// first Start.
		_instance = this;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		ajo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		agent = new AndroidJavaClass ("com.tendcloud.tenddata.TalkingDataGA");
	}

	public void QH_GetLogin(){
		if (ajo == null) 
			return;
		ajo.Call ("QH_GetLogin");
	}

	//登录回调	
	public void QH_LoginCallback(string msg){
		token = msg;
		if (token == string.Empty) {
			QH_GetLogin ();
		} else {
			// RequestHttp.data is one static dictionary, so anything else already in it is posted
			// along with the token.
			RequestHttp.data["token"] = token;
			StartCoroutine (RequestHttp.Post (server_url, new RequestHttpCallBack (VerifyLoginCallback)));
		}
	}


	//服务器验证回调
	public void VerifyLoginCallback(string msg){
		Debug.Log ("Verify result:" + msg);
		JsonData res = JsonMapper.ToObject (msg);
		// The reply must carry id, name and avatar as JSON strings, since each is cast straight to
		// string.
		id = (string)res ["id"];
		nickname = (string)res ["name"];
		avatar = (string)res ["avatar"];
        UiMgr.Me.HideAllPage();
        UiMgr.Me.ShowPage(PageTypes.Loading, PageShiftType.Add);
        PageLoading.Me.Loading(0);
	}

	//取消登录回调	
	public void QH_LoginCancelCallBack(string msg){
	}


	//退出取消回调	
	public void QH_QuitCancel_CallBack(){
	}

	//退出完成调用	
	public void QH_QuitFinish_CallBack(){
	}

	//现金支付回调	
	public void QH_PayCallBack(string stat){
	}
	public void QH_SwitchLogin(){
		if (ajo == null)
			return;
		ajo.Call ("QH_SwitchLogin");
	}
	//切换账号登陆回调	
	public void QH_SwitchLoginCallBack(string msg){
		token = msg;
		if (token == string.Empty) {
			QH_GetLogin ();
		} else {
			RequestHttp.data["token"] = token;
			StartCoroutine (RequestHttp.Post (server_url, new RequestHttpCallBack (VerifyLoginCallback)));
		}
	}
	public void QH_RealName(string state){
		if (ajo == null)
			return;
		ajo.Call ("QH_RealName", state);
	}

	public void QH_Pay(string id, string moneyAmount, string productName, string productId, string uri, string appName, string userName, string userID, string exp1){
		if (ajo == null) 
			return;
		
		// The order id comes from the local clock down to milliseconds, as 17 digits, and is sent
		// just before exp1.
		string orderid	=System.DateTime.Now.ToString("yyyyMMddhhmmssfff");
		ajo.Call ("QH_Pay", id, moneyAmount, productName, productId, uri, appName, userName, userID,orderid, exp1);
	}

	public void QH_RealNameCallBack(string id){
	}

	public void QH_AntAddtion(string id){
		if (ajo == null)
			return;
		ajo.Call ("QH_AntAddtion", id);
	}

	//退出游戏  
	public void QH_Quit(){	
		if (ajo == null)
			return;
		ajo.Call ("QH_Out");
	}
}
