using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The start: connects to the game server, registers the player and, when accepted, goes on to the
/// loading scene.
/// </summary>
public class IntroSceneManager : Singleton<IntroSceneManager>
{
	void Start()
	{
		NetworkManager.Instance.Connect();
	}

	/// <summary>
	/// The server's connect event: registers this player.
	/// </summary>
	public void Response()
	{
		Dictionary<string, object> sendDict = new Dictionary<string, object>();
		sendDict.Add("user_no", SecurityPlayerPrefs.GetInt("user_no", 0));
		sendDict.Add("user_nick", SecurityPlayerPrefs.GetString("user_nick", string.Empty));
		NetworkManager.Instance.Emit("register", JsonManager.Write(sendDict));
	}

	/// <summary>
	/// rs 1 accepts the player; any other value keeps the intro scene.
	/// </summary>
	public void Enter(string message)
	{
		Dictionary<string, object>[] argsList = JsonManager.Read(message)["args"] as Dictionary<string, object>[];
		int state = GameManager.Instance.StringToInteger(argsList[0]["rs"].ToString());
		if (state == 1)
		{
			AutoFadeManager.LoadLevel("LoadingScene");
		}
		else
		{
			Debug.Log("Register refused : " + state);
		}
	}
}
