/*
 * Forwards game requests to the current Android activity by calling its Java methods by name, and
 * stores a registration id passed back as a string. Awake fills _plugin, so it must run before any
 * forwarding call; the lazy Instance creates its own GameObject when none is cached.
 */
using UnityEngine;

public class AndroidPluginManager : MonoBehaviour {
	private AndroidJavaObject _plugin;
	
	//싱글톤
	private static AndroidPluginManager _instance;
	public static AndroidPluginManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("AndroidPluginManager").AddComponent<AndroidPluginManager>();
			}
			return _instance;
		}
	}
	private string _str;
	
	void Awake()
	{
		// Disposing the UnityPlayer class handle does not drop the activity reference already kept
		// in _plugin.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			_plugin = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
	
	public void ConnectWebBrowser()
	{
		_plugin.Call("ConnectWebBrowser");
	}
	
	public void FinishApplication()
	{
		_plugin.Call("FinishApplication");
	}

	public void SendKakaoLink(string message){
		_plugin.Call("Call_KakaoSDK");
	}

	public void SendFacebookLink(string message){
		_plugin.Call("Call_FacebookSDK");
	}
	public void Register_gcmId(){
		Debug.Log("Platform is Android");
		_plugin.Call("Call_RegisterId");
	}
	public void ReceiveRegistrationId(string message){
		Debug.Log("!!!!!!!!!!!! registration id : " +  message);
		Singleton<GameManager>.Instance.registrationId = message;
	}

}
