/*
 * Gathers new-room settings from toggles and a title input, stores them in GameManager and opens
 * the lobby scene with room_state 1.
 */
using UnityEngine;

public class RoomManager : MonoBehaviour {
	public UIInput _titleInput;
	int player;
	int turn;
	int reward;

	/// <summary>
	/// Example: index 2 gives 3 players on a "mem" toggle, 20 turns on a "turn" toggle and 5000 on
	/// a "reward" toggle.
	/// </summary>
	void CalcValue(string name, int index){
		if (name.Contains ("mem")) {
			player = index+1;
		} else if (name.Contains ("turn")) {
			turn = index * 10;
		} else if (name.Contains ("reward")) {
			reward = (index+3) * 1000;
		}
	}

	public void OnChangeValue(){
		// The index is the last character of the toggle's name, and a value changes only when a
		// toggle with index 1 to 3 is switched on.
		int index = GameManager.Instance.StringToInteger (UIToggle.current.name.Substring (UIToggle.current.name.Length - 1));
		bool state = UIToggle.current.value;

		for (int i = 0; i < 3; i++) {
			if (i + 1 == index && state)
				CalcValue (UIToggle.current.name, index);
		}
	}

	public void OnClickCreateButton(){
		string title = _titleInput.value;
		if (title.CompareTo (string.Empty) == 0) {
			Debug.Log ("Room's title empty!");
			return;
		} else if (title.Length > 10) {
			return;
		}

		GameManager.Instance.roomTitle = title;
		GameManager.Instance.roomTurn = turn;
		GameManager.Instance.roomPlayer = player;
		GameManager.Instance.roomReward = reward;
		GameManager.Instance.room_state = 1;

		AutoFadeManager.LoadLevel("LobbyScene");
	}
}
