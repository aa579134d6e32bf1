/*
 * Runs the game room lobby over the socket connection. Start emits create or join with the room
 * data, and the public handlers, which take JSON messages with an args array, update the player
 * grid or change scene. _player_cnt is set by the enter reply and then moves up or down by one per
 * join or leave. _masterName is set only by JoinPlayer and LeavePlayer, and the start button works
 * only for the master when the room is full.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbySceneManager : MonoBehaviour 
{
	private int _player_cnt;
	private string _masterName = string.Empty;

	public UILabel _countLabel;
	public GameObject _grid;
	public GameObject _cell;

	void Start () 
	{
		// Prepare To Join Game Room
		Dictionary<string, object> sendDict = new Dictionary<string, object>();
		sendDict.Add("room_id", GameManager.Instance.room_id);
		sendDict.Add("user_no", SecurityPlayerPrefs.GetInt("user_no", 0));
		sendDict.Add("user_nick", SecurityPlayerPrefs.GetString("user_nick", string.Empty));

		// room_state 1 means this client creates the room. The title, turn, player and reward
		// settings are then sent too, and the event is create rather than join.
		if(GameManager.Instance.room_state == 1)
		{
			// Create Game Room Data
			sendDict.Add("room_title", GameManager.Instance.roomTitle);
			sendDict.Add("room_turn", GameManager.Instance.roomTurn);
			sendDict.Add("room_player", GameManager.Instance.roomPlayer);
			sendDict.Add("room_reward", GameManager.Instance.roomReward);		
		}

		string message = JsonManager.Write(sendDict);
		string enterState = GameManager.Instance.room_state == 1 ? "create" : "join"; 
		NetworkManager.Instance.Emit(enterState, message);
	}

	void Update () 
	{
	
	}


	// Cell Controll
	private void SetCell(string nickname)
	{
		GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.parent = this._grid.transform;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<LobbyPlayerCellManager>().SetCell(nickname, _masterName);
	}
	private void ResetPosition()
	{
		this._grid.GetComponentInParent<UIScrollView>().ResetPosition();
		this._grid.GetComponent<UIGrid>().Reposition();
		this._grid.GetComponentInParent<UIPanel>().clipOffset = Vector2.zero;
		// The scroll view is moved back to its local origin after the reset.
		this._grid.GetComponentInParent<UIScrollView>().transform.localPosition = Vector3.zero;
	}

	public void EnterRoom(string message)
	{
		Dictionary<string, object> messageDict = JsonManager.Read(message);
		Dictionary<string, object>[] argsList = messageDict["args"] as Dictionary<string, object>[];	
		Dictionary<string, object> dataDict = argsList[0];

		// rs 1 accepts the entry: the server's room settings overwrite the local ones and every
		// listed player gets a cell. Any other value returns to MainScene.
		int state = GameManager.Instance.StringToInteger(dataDict["rs"].ToString());
		if(state == 1)
		{
			GameManager.Instance.room_id = dataDict["room_id"].ToString();
			GameManager.Instance.roomTitle = dataDict["room_title"].ToString();
			GameManager.Instance.roomTurn = GameManager.Instance.StringToInteger(dataDict["room_turn"].ToString());
			GameManager.Instance.roomReward = GameManager.Instance.StringToInteger(dataDict["room_reward"].ToString());
			GameManager.Instance.roomPlayer = GameManager.Instance.StringToInteger(dataDict["max_player"].ToString());

			Dictionary<string, object>[] playerList = argsList[0]["players"] as Dictionary<string, object>[];
			_player_cnt = playerList.Length;
			for(int i=0 ; i<playerList.Length ; i++)
			{
				SetCell(playerList[i]["user_nick"].ToString());
			}
			ResetPosition();
			_countLabel.text = _player_cnt.ToString();
		}
		else
		{
			AutoFadeManager.LoadLevel("MainScene");
		}
	}

	public void JoinPlayer(string message)
	{	
		// The count rises by one per join without reading the server list, while the label shows
		// the server's player count.
		_player_cnt++;
		Dictionary<string, object> messageDict = JsonManager.Read(message);
		Dictionary<string, object>[] argsList = messageDict["args"] as Dictionary<string, object>[];
		_masterName = argsList[0]["master"].ToString();

		Dictionary<string, object>[] playerList = argsList[0]["players"] as Dictionary<string, object>[];
		string nickname = argsList[0]["nickname"].ToString();
		SetCell(nickname);
		ResetPosition();
		_countLabel.text = playerList.Length.ToString();
	}
		
	public void LeavePlayer(string message)
	{
		_player_cnt--;
		Dictionary<string, object> messageDict = JsonManager.Read(message);
		Dictionary<string, object>[] argsList = messageDict["args"] as Dictionary<string, object>[];
		_masterName = argsList[0]["master"].ToString();

		Dictionary<string, object>[] playerList = argsList[0]["players"] as Dictionary<string, object>[];
		string leaveName = argsList[0]["nickname"].ToString();
		_countLabel.text = playerList.Length.ToString();

		List<Transform> list = this._grid.GetComponent<UIGrid>().GetChildList();
		// Grid children whose name equals the leaving nickname are hidden, not destroyed.
		for(int i=0 ; i<list.Count ; i++)
		{
			if(list[i].name.CompareTo(leaveName) == 0)
			{
				list[i].gameObject.SetActive(false);
				list.Remove(list[i]);
			}
		}

		ResetPosition();
	}

	public void RemoveRoom()
	{
		AutoFadeManager.LoadLevel("MainScene");
	}

	public void OnClickStartButton()
	{
		// For example, with roomPlayer 4 the game starts only when _player_cnt is 4 and the saved
		// nickname equals _masterName. Otherwise only a log line is written.
		if(GameManager.Instance.roomPlayer == _player_cnt
		&& SecurityPlayerPrefs.GetString("user_nick", string.Empty).CompareTo(_masterName)==0)
		{
			Debug.Log("OnClick Start Button - Game Start");
			// The pressed button's collider is switched off so start cannot be sent twice from it.
			UIButton.current.collider.enabled = false;
			NetworkManager.Instance.Emit("start", null);
		}
		else
		{
			Debug.Log("OnClick Start Button - Player not enough");
		}
	}
		
	public void OnClickQuitButton()
	{
		UIButton.current.collider.enabled = false;
		NetworkManager.Instance.Emit("leave", null);
	}

	public void StartGame()
	{
		AutoFadeManager.LoadLevel("GameScene");
	}
}
