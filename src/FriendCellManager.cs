/*
 * Shows one friend or friend-request row, sends a request, accept or reject to the server, and
 * hides the row on success. Each button sets _buttonType to 1, 2 or 3 before Request posts it with
 * the friend number read back from the object's name. The returned WWW is kept so Process can tell
 * its own reply from others on the shared event.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendCellManager : MonoBehaviour 
{
	private WWWManager _wwwHelper;
	private WWW _request;
	private int _buttonType;
	public UILabel _nameLabel;
	public UILabel _lvLabel;
	public GameObject _requestBtn;
	public GameObject _acceptBtn;
	public GameObject _rejectBtn;

	public void SetCell(Dictionary<string, object> friend)
	{
		this.gameObject.name = friend["friend_no"].ToString();
		_nameLabel.text = friend["nickname"].ToString();
		_lvLabel.text = friend["lv"].ToString();
		string type = friend["type"].ToString();
		// F rows hide all three buttons, A rows hide only the request button, and any other type
		// keeps all three.
		if(type.CompareTo("F") == 0) 
		{
			_requestBtn.gameObject.SetActive(false);
			_acceptBtn.gameObject.SetActive(false);
			_rejectBtn.gameObject.SetActive(false);
		} 
		else if(type.CompareTo("A") == 0) 
		{
			_requestBtn.gameObject.SetActive(false);
		}
	}

	public void OnClickRequest()
	{
		_buttonType = 1;
		Request();
	}

	public void OnClickAccept()
	{
		_buttonType = 2;
		Request();
	}

	public void OnClickReject()
	{
		_buttonType = 3;
		Request();
	}

	private void Request()
	{	
		int toNo = GameManager.Instance.StringToInteger(this.gameObject.name);
		if(_wwwHelper == null)
		{
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();	
		
		WWWForm postForm = new WWWForm();
		postForm.AddField("friend_no", toNo);
		postForm.AddField("type", _buttonType);
		// _request is replaced on each click, so Process only handles the reply to the newest
		// request.
		_request = _wwwHelper.POST("friend/friend_state.php", postForm, true);
		
	}

	private void AddListener()
	{
		_wwwHelper.OnHttpRequest += new WWWManager.HttpRequestDelegate(Process);
	}
	
	private void RemoveListener()
	{
		_wwwHelper.OnHttpRequest -= new WWWManager.HttpRequestDelegate(Process);
	}
	
	private void Process(WWW www)
	{
		// Every row's listener hears each reply; a row reads only its own.
		if (www != _request)
		{
			return;
		}
		if (www.error != null)
		{
			Debug.Log("[Error : FriendCellManager.friend_state.php] " + www.error);
			RemoveListener();
			return;
		}
		RemoveListener();
		// On success the row is hidden and the parent grid is laid out again to close the gap.
		this.gameObject.SetActive(false);
		this.GetComponentInParent<UIGrid>().Reposition();
	}
}
