/*
 * Fills one row of the room list from a server room record and handles its selection. The row
 * object is named after the room id, which the click handler and the room dialog use to find it.
 * The choice is shared through GameManager's room_id and checked_room.
 */
using UnityEngine;

public class RoomCellManager : MonoBehaviour {
	public UILabel _titleLabel;
	public UILabel _turnLabel;
	public UILabel _optLabel;
	public UILabel _mbLabel;

	int _player_cnt;
	int _max_cnt;

	public void SetCell(System.Collections.Generic.Dictionary<string, object>[] room_list, int idx){
		System.Collections.Generic.Dictionary<string, object> obj= room_list[idx];

		gameObject.name = obj["room_id"].ToString();
		_titleLabel.text = obj["room_title"].ToString ();
		_turnLabel.text = obj["room_turn"].ToString ();

		_player_cnt = GameManager.Instance.StringToInteger (obj["players"].ToString ());
		_max_cnt = GameManager.Instance.StringToInteger (obj["max_player"].ToString ());
		_mbLabel.text = _player_cnt.ToString () + "/" + _max_cnt.ToString ();

		if(_player_cnt >= _max_cnt)
			_mbLabel.color = new Color(255f, 0f, 0f);
	}

	private void OnClick() { 
		if (_player_cnt >= _max_cnt) {
			GameManager.Instance.room_id = "full";
		}
		else{
			GameManager.Instance.room_id = gameObject.name;
		}
		// Clicking the row that is already selected stops here, after room_id is refreshed, so the
		// highlight is not repainted.
		if (GameManager.Instance.checked_room.CompareTo (gameObject.name) == 0) {
			return;
		}

		GameManager.Instance.checked_room = gameObject.name;
		// This row is not highlighted yet, so its sprite colour is the normal one, and that colour
		// is used to reset every other row.
		Color color = gameObject.GetComponentInChildren<UISprite> ().color;
		UIGrid grid = gameObject.GetComponentInParent<UIGrid> ();
		for (int i = 0; i < grid.GetChildList().Count; i++) {
			Transform child = grid.GetChildList()[i];
			if (child.name == gameObject.name) {
				child.GetComponentInChildren<UISprite> ().color = Color.blue;
			} else {
				child.GetComponentInChildren<UISprite> ().color = color;
			}
		}
	}
}
