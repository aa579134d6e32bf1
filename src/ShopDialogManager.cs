/*
 * Shows the shop's monster cards, items and dice, plus a countdown to the next refresh.
 * SetHttpNetwork posts the list request and subscribes Process to WWWManager's shared reply event.
 * Process fills the tabs, unsubscribes and starts SetTime, which counts down once a second and
 * requests a refresh at zero. The first load builds all three tabs, while a refresh, manual or
 * timed, rebuilds only the monster cards. _request identifies which reply belongs to this dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopDialogManager : MonoBehaviour {
	public UILabel _timeLabel;
	public GameObject _monsterCell;
	public GameObject _monsterGrid;
	public GameObject _itemCell;
	public GameObject _itemGrid;
	public GameObject _diceCell;
	public GameObject _diceGrid;

	private WWWManager _wwwHelper = null;
	private WWW _request;
	private double _refreshTime = -1;
	private List<DiceData> _diceList;
	private int _refresh;

	void Awake() {
		_diceList = GameDataManager.Instance.GetDiceList ();
	}

	void Start () {
		SetHttpNetwork ();
	}

	void SetHttpNetwork(int refresh = 0){
		_refresh = refresh;
		// Stops the running countdown chain, so a refresh never leaves two of them ticking.
		StopAllCoroutines();
		_refreshTime++;

		if (_wwwHelper == null) {
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		WWWForm form = new WWWForm();
		form.AddField("refresh", refresh);
        _request = _wwwHelper.POST("shop/get_shop_list.php", form, true);

	}

	void AddListener() {
		_wwwHelper.OnHttpRequest += Process;
	}
	
	void RemoveListener() {
		_wwwHelper.OnHttpRequest -= Process;
	}
	
	void Process(WWW www) {
		// Other screens' replies reach this listener too; only the shop list's own is read.
		if (www != _request) {
			return;
		}
		if(www.error != null) {
			Debug.Log("[Error : ShopDialogManager.get_shop_list.php] " + www.error);
			// On failure the listener is dropped and no countdown starts, so the timer stays
			// stopped until a manual refresh.
			RemoveListener();
			return;
		}
		else {
			Dictionary<string, object> dict = JsonManager.Read (www.text);
			
			Dictionary<string, object>[] card_data = dict ["itemList"] as Dictionary<string, object>[];
			Dictionary<string, object>[] dice_list = dict ["dice_list"] as Dictionary<string, object>[];			
			// refresh_time is read as the number of seconds that SetTime counts down.
			_refreshTime = GameManager.Instance.StringToInteger(dict ["refresh_time"].ToString ());

			SetCardTab (card_data);
			// _refresh is 1 for refresh requests. Item and dice cells are built only on the first
			// load, because those grids are not cleared first.
			if (_refresh < 1) {
				SetItemTab ();
				SetDiceTab (dice_list);
			}
		}
		RemoveListener();         
		StartCoroutine(SetTime(0f));
		_refresh = 0;
	}

	void SetCardTab(Dictionary<string, object>[] card_list){
		if (_monsterGrid != null) {
			int count = _monsterGrid.transform.childCount;
			for(int i = 0; i < count; i++){
				Destroy(_monsterGrid.transform.GetChild(i).gameObject);
			}
			// Destroy only takes effect at the frame's end, so detaching now keeps the old cards
			// out of this frame's Reposition.
			_monsterGrid.transform.DetachChildren();
		}
			
		if (card_list != null) {
			for (int i = 0; i < card_list.Length; i++) {
				Dictionary<string, object> user_monsterDict = card_list[i];
				GameObject monster = Instantiate (_monsterCell, Vector3.zero, Quaternion.identity) as GameObject;
				monster.transform.parent = _monsterGrid.transform;
				monster.transform.localScale = Vector3.one;
				monster.GetComponent<ShopMonsterCardCellManager> ().SetCell (user_monsterDict);
			}
			ResetTab();
		}
	}

	void SetItemTab(){
		for (int i = 0; i < 2; i++) {
			GameObject item = Instantiate (_itemCell, Vector3.zero, Quaternion.identity) as GameObject;
			item.transform.parent = _itemGrid.transform;
			item.transform.localScale = Vector3.one;
			item.GetComponent<ShopItemCardCell> ().SetCell(i + 1);
		}
		ResetTab();
	}

	void SetDiceTab(Dictionary<string, object>[] dice_list){
		if (dice_list != null) {
			for (int i = 0; i < dice_list.Length; i++) {
				Dictionary<string, object> user_diceDict = dice_list[i];
				GameObject dice = Instantiate (_diceCell, Vector3.zero, Quaternion.identity) as GameObject;
				dice.transform.parent = _diceGrid.transform;
				dice.transform.localScale = Vector3.one;
				// Server dice entries are paired with the local dice list by position, so the
				// local list needs at least as many entries.
				dice.GetComponent<ShopDiceCellManager> ().SetCell(_diceList[i], user_diceDict);
			}
			ResetTab();
		}
	}

	/// <summary>
	/// Each grid that is present is laid out again, and its panel is scrolled back to the start.
	/// </summary>
	void ResetTab(){
		if (_monsterGrid != null) {
			_monsterGrid.GetComponent<UIGrid> ().Reposition();
			_monsterGrid.GetComponentInParent<UIPanel>().clipOffset = Vector2.zero;
		}
		if (_itemGrid != null) {
			_itemGrid.GetComponent<UIGrid> ().Reposition();
			_itemGrid.GetComponentInParent<UIPanel>().clipOffset = Vector2.zero;
		}
		if (_diceGrid != null) {
			_diceGrid.GetComponent<UIGrid> ().Reposition();
			_diceGrid.GetComponentInParent<UIPanel>().clipOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// For example, 3725 seconds shows 01:02:05. Hours wrap at a day, so 90000 also shows 01:00:00.
	/// At zero or below, a refresh is requested instead, and the countdown starts again with its answer.
	/// </summary>
	IEnumerator SetTime(float delayTime){
		yield return new WaitForSeconds(delayTime);
		if (_refreshTime > 0){
			double hour = Math.Truncate(_refreshTime % (24 * 3600) / 3600);
			double min = Math.Truncate(_refreshTime % 3600 / 60);
			double sec = Math.Truncate(_refreshTime % 60);
			_timeLabel.text = String.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
		}
		else if (_refreshTime <= 0){
			OnClickRefresh();
			yield break;
		}
		// Lowering the value after it is shown means 1 still appears as 00:00:01 before the next
		// tick requests the refresh.
		_refreshTime--;	
		StartCoroutine(SetTime(1f));
	}

	public void OnClickRefresh(){
		SetHttpNetwork (1);
	}

}
