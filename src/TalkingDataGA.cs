/// <summary>
/// Forwards analytics calls by method name to native SDK objects held in QH_SDK. Every method
/// returns early when QH_SDK.ajo is null, and in that case getDeviceId gives an empty string.
/// onStatic sets a static platform value, calls init with the app and channel IDs, then calls
/// onResume.
/// </summary>
public class TalkingDataGA
{
  public static void onStatic (string appID, string channelId)
  {
	if (QH_SDK.ajo == null) {
		return;
	}
	QH_SDK.agent.SetStatic<int>("sPlatformType", 2);
    QH_SDK.agent.CallStatic("init", QH_SDK.ajo, appID, channelId);
    QH_SDK.agent.CallStatic("onResume", QH_SDK.ajo);
  }
  
  public static void onResume ()
  {
	if (QH_SDK.ajo == null) {
		return;
	}
    QH_SDK.ajo.Call("OnResume");
  }

  public static void onPause ()
  {
	if (QH_SDK.ajo == null) {
		return;
	}
    QH_SDK.ajo.Call("OnPause");
  }

  public static string getDeviceId ()
  {
	if (QH_SDK.ajo == null) {
		return string.Empty;
	}
    return QH_SDK.ajo.Call<string>("GetDeviceId");
  }

  public static void onKill ()
  {
	if (QH_SDK.ajo == null) {
		return;
	}
    QH_SDK.ajo.Call("OnKill");
  }

  public static void onEvent (string eventId, string[] name, string[] content)
  {
	if (QH_SDK.ajo == null) {
		return;
	}
    QH_SDK.ajo.Call("onEvent", new object[]{eventId, name, content});
  }
}
