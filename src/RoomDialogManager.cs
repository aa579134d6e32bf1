/*
 * Lists the rooms the server reports and keeps the list in step with its messages. Awake clears
 * any selection and emits "list". The reply reaches Response, and later messages reach
 * CreateNewRoom, UpdateRoomState and RemoveRoom; each rebuild or removal ends in ResetPosition.
 * Update samples the scroll state every frame so that ResetPosition can put the view back where it
 * was after the grid is laid out again. The enter button reads the selection made by the room
 * cells.
 */
using UnityEngine;
using System.Collections;


public class RoomDialogManager : MonoBehaviour {
	public GameObject _cell;
	public GameObject _grid;
	public UILabel _emtLabel;
	public GameObject _entButton;
	public GameObject _create_room_cell;
	float _positionY;
	float _offsetY;

	void Awake() {
		GameManager.Instance.room_id = string.Empty;
		GameManager.Instance.checked_room = string.Empty;
		NetworkManager.Instance.Emit("list", null);
	}

	void Update() {
		_offsetY = _grid.GetComponentInParent<UIPanel> ().clipOffset.y;
		_positionY = _grid.GetComponentInParent<UIScrollView> ().transform.localPosition.y;
	}

	public void Response(string message){
		System.Collections.Generic.Dictionary<string, object> obj = JsonManager.Read(message);
		// The list arrives as an array of arrays, and only its first element is used; any other
		// shape of args is ignored.
		System.Collections.Generic.Dictionary<string, object>[][] room_list = obj["args"] as System.Collections.Generic.Dictionary<string, object>[][];
		if(room_list != null)
			StartCoroutine(SetCell (room_list [0]));
	}

	IEnumerator SetCell(System.Collections.Generic.Dictionary<string, object>[] room_list) {
		if(room_list.Length <= 0) {
			_emtLabel.text = "Empty";
		}
		else{
			_emtLabel.text = string.Empty;
			// Cells are added under the grid, and waiting for the frame's end lets them be in
			// place before Reposition and the restored scroll offset run.
			for(int i = 0; i < room_list.Length; i++) {
				GameObject cell = Instantiate(_cell, new Vector3(0, _offsetY, 0f), Quaternion.identity) as GameObject;
				cell.transform.parent = _grid.transform;
				cell.transform.localScale = Vector3.one;
				cell.GetComponent<RoomCellManager> ().SetCell (room_list, i);
			}
			yield return new WaitForEndOfFrame(); 
			ResetPosition();
		}
	}

	void ResetPosition(){
		_grid.GetComponent<UIGrid>().Reposition();
		_grid.GetComponentInParent<UIScrollView>().ResetPosition();
		_grid.GetComponentInParent<UIPanel>().clipOffset = new Vector2(0, _offsetY);
		_grid.GetComponentInParent<UIScrollView>().transform.localPosition = new Vector3(0, _positionY, 0f);
	}

	public void CreateNewRoom(string message){
		System.Collections.Generic.Dictionary<string, object> obj = JsonManager.Read(message);
		// A new room comes as a flat array, so the same builder adds its cells beside the existing
		// rows.
		System.Collections.Generic.Dictionary<string, object>[] room_arr = obj["args"] as System.Collections.Generic.Dictionary<string, object>[];
		StartCoroutine(SetCell (room_arr));
	}

	public void UpdateRoomState(string message){
		System.Collections.Generic.Dictionary<string, object> obj = JsonManager.Read(message);
		System.Collections.Generic.Dictionary<string, object>[] room_data = obj["args"] as System.Collections.Generic.Dictionary<string, object>[];
		System.Collections.Generic.List<Transform> list = _grid.GetComponent<UIGrid> ().GetChildList();
		for (int i = 0; i < list.Count; i++) {
			// Rows are matched by object name against the record's _id, and only the first record
			// of args is read. The label turns red when the room is full and black otherwise.
			if (list[i].name.CompareTo (room_data [0] ["_id"].ToString ()) == 0) {
				int player = GameManager.Instance.StringToInteger (room_data [0] ["player"].ToString ());
				int max_player = GameManager.Instance.StringToInteger (room_data [0] ["max_player"].ToString ());
				UILabel label = list [i].GetComponent<RoomCellManager> ()._mbLabel;
				label.text = player.ToString () + "/" + max_player.ToString ();
				if (player >= max_player) {
					label.color = Color.red;
				} else {
					label.color = Color.black;
				}
			}
		}
	}
	
	public void RemoveRoom(string message){
		System.Collections.Generic.Dictionary<string, object> obj = JsonManager.Read(message);
		string[] room_id = obj["args"] as string[];
		System.Collections.Generic.List<Transform> list = _grid.GetComponent<UIGrid> ().GetChildList();
		for (int i = 0; i < list.Count; i++) {
			if (list[i].name.CompareTo (room_id[0]) == 0) {
				// Destroy waits for the end of the frame; detached now, the cell is not laid out again.
				list[i].parent = null;
				Destroy (list [i].gameObject);
				list.Remove (list[i]);
			}
		}
		ResetPosition ();
	}

	public void OnClickCreateButton(){
		NGUITools.AddChild (Camera.main.gameObject, _create_room_cell);
	}

	public void OnClickEnterButton(){
		// room_id is set by a room cell's click: "full" for a full room, and empty when nothing
		// has been chosen since Awake.
		string room_id = GameManager.Instance.room_id;
		if (room_id.CompareTo ("full") == 0) {
			Debug.Log ("This room is full!");
			return;
		} else if (room_id.CompareTo (string.Empty) == 0) {
			Debug.Log ("Room isn't selected!");
			return;
		}

		// room_state 2 marks joining; the create path in RoomManager sets 1 before loading the
		// same scene.
		GameManager.Instance.room_state = 2;
		AutoFadeManager.LoadLevel("LobbyScene");
	}

}
