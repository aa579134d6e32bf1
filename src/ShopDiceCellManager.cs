/*
 * Shows one dice offer's price and buys it on click. SetCell marks owned dice with a black price.
 * A click on an unowned dice posts its number and price, and a success reply (rs 1) gives the same
 * black price and disables the collider so no further clicks arrive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopDiceCellManager : MonoBehaviour {
	public UILabel _priceLabel;
	
	private DiceData _diceObj;
	private WWWManager _wwwHelper = null;
	private WWW _request;
	private bool _ownDice;

	public void SetCell(DiceData diceObj, Dictionary<string, object> user_diceDict){
		_diceObj = diceObj;
		_priceLabel.text = _diceObj.PRICE.ToString ();
		// Any own value other than 1 counts as not owned.
		int own = GameManager.Instance.StringToInteger (user_diceDict ["own"].ToString ());
		if (own == 1) {
			_ownDice = true;
			_priceLabel.color = Color.black;
		}else {
			_priceLabel.color = Color.white;
		}
	}

	private void OnClick(){
		// An owned dice sends nothing; the click only turns off further clicks.
		if (_ownDice) {
			collider.enabled = false;
			return;
		}
		if (_wwwHelper == null) {
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		WWWForm form = new WWWForm();
		form.AddField("dice_no", _diceObj.NO);
		form.AddField("price", _diceObj.PRICE);
		_request = _wwwHelper.POST("shop/buy_dice.php", form, true);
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
			Debug.Log("[Error : DiceCellManager.buy_dice.php] " + www.error);
			RemoveListener();
			return;
		}
		else {
			Dictionary<string, object> dict = JsonManager.Read (www.text);
			int rs = GameManager.Instance.StringToInteger(dict["rs"].ToString ());
			if (rs == 1) {
				_priceLabel.color = Color.black;
				collider.enabled = false;
			}
		}
		RemoveListener ();
	}
}
