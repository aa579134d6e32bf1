/*
 * Shows one of the two fixed shop items and posts a purchase of its type on click, listening on
 * WWWManager's shared reply event until a reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemCardCell : MonoBehaviour {
	WWWManager _wwwHelper = null;
	public UILabel _nameLabel;
	public UILabel _priceLabel;

	public void SetCell(int index){
		// The object name carries the index so that OnClick can send it as the type: 1 is Attack,
		// and any other index is Defence.
		gameObject.name = index.ToString ();
		if (index == 1) {
			_nameLabel.text = "Attack";
		}
		else{
			_nameLabel.text = "Defence";
		}

		_priceLabel.text = "3000";
	}

	public void OnClick(){
		int index = GameManager.Instance.StringToInteger (gameObject.name);

		if (_wwwHelper == null) {
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		WWWForm form = new WWWForm();
		form.AddField("type", index);
		_wwwHelper.POST("shop/buy_item.php", form, true);
	}

	void AddListener() {
		_wwwHelper.OnHttpRequest += Process;
	}	
	
	void RemoveListener() {
		_wwwHelper.OnHttpRequest -= Process;
	}
	
	void Process(WWW www) {
		// The listener is removed whichever way the reply goes.
		if(www.error != null) {
			Debug.Log("[Error : ShopItemCardCell.buy_item.php] " + www.error);
			RemoveListener();
			return;
		}
		else {
			Dictionary<string, object> dict = JsonManager.Read (www.text);
			int rs = GameManager.Instance.StringToInteger(dict["rs"].ToString ());
		}
		RemoveListener();
	}
}
