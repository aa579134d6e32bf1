/*
 * Shows one monster card offer and buys it on click. SetCell names the object after the record's
 * tag, which OnClick parses and posts. It also looks up the card name from the record's no and
 * marks cards already bought (buy 1) as sold. A success reply (rs 1) does the same and disables
 * the collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMonsterCardCellManager : MonoBehaviour {
	WWWManager _wwwHelper = null;
	WWW _request;
	bool _ownItem;
	public UILabel _nameLabel;
	public UILabel _priceLabel;
	
	public void SetCell(Dictionary<string, object> user_monsterDict){
		gameObject.name = user_monsterDict ["tag"].ToString ();
		// The displayed name is looked up in local game data by the record's no, not taken from
		// the server record.
		_nameLabel.text = GameDataManager.Instance.GetMonsterDataByNo(GameManager.Instance.StringToInteger(user_monsterDict ["no"].ToString ())).NAME;
		_priceLabel.text = user_monsterDict ["price"].ToString ();

		int buy = GameManager.Instance.StringToInteger (user_monsterDict ["buy"].ToString ());
		if (buy == 1) {
			_ownItem = true;
			_nameLabel.text = "Selled";
		}
	}

	private void OnClick(){
		// A sold card sends nothing; the click only stops further clicks.
		if (_ownItem) {
			collider.enabled = false;
			return;
		}
		int tag = GameManager.Instance.StringToInteger (gameObject.name);
		
		if (_wwwHelper == null) {
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		WWWForm form = new WWWForm();
		form.AddField("tag", tag);
		_request = _wwwHelper.POST("shop/buy_card.php", form, true);
	}

	void AddListener() {
		_wwwHelper.OnHttpRequest += Process;
	}	
	
	void RemoveListener() {
		_wwwHelper.OnHttpRequest -= Process;
	}
	
	void Process(WWW www) {
		// Every reply on the shared event reaches each listening cell; only this cell's purchase is read.
		if (www != _request) {
			return;
		}
		if(www.error != null) {
			Debug.Log("[Error : MonsterCardCellManager.buy_card.php] " + www.error);
			RemoveListener();
			return;
		}
		else {
			Dictionary<string, object> dict = JsonManager.Read (www.text);
			int rs = GameManager.Instance.StringToInteger(dict["rs"].ToString ());
			if (rs == 1) {
				_nameLabel.text = "Selled";
				collider.enabled = false;
			}
		}
		RemoveListener();
	}
}
