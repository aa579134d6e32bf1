using System.Collections.Generic;

/// <summary>
/// Asks the server for an unfinished game and goes back to it, or on to the main scene.
/// </summary>
public class LoadingSceneManager : UnityEngine.MonoBehaviour
{
	void Start()
	{
		NetworkManager.Instance.Emit("previous_data", null);
	}

	public void CheckPlayingData(string message)
	{
		Dictionary<string, object>[] argsList = JsonManager.Read(message)["args"] as Dictionary<string, object>[];
		string room_id = argsList[0]["room_id"].ToString();
		if (room_id.CompareTo(string.Empty) != 0)
		{
			GameManager.Instance.room_id = room_id;
			AutoFadeManager.LoadLevel("GameScene");
		}
		else
		{
			AutoFadeManager.LoadLevel("MainScene");
		}
	}
}
