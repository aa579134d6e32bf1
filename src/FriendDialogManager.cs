/*
 * Fetches the friend list in Start and, on reply, builds one FriendCellManager row per entry,
 * putting type F rows in grid 0 and type A rows in grid 1. The layout and scroll state of the
 * grids are reset one frame after every row exists. The invite buttons pass a fixed message to the
 * Android plugin for Facebook or Kakao sharing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendDialogManager : MonoBehaviour 
{
	public GameObject _cell;
	public GameObject[] _grid;

	private WWWManager _wwwHelper;
	
	void Start () 
	{
		if(_wwwHelper == null)
		{
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();	
		_wwwHelper.POST("friend/get_friend_list.php", null, true);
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
		if (www.error != null)
		{
			Debug.Log("[Error : FriendDialogManager.get_friend_list.php] " + www.error);
			RemoveListener();
			return;
		}
		Dictionary<string, object> friendDict = JsonManager.Read(www.text);
		// A missing or wrongly typed friend_list gives null, so no rows are built, but the
		// listener is still removed.
		Dictionary<string, object>[] friendList = friendDict["friend_list"] as Dictionary<string, object>[];
		if(friendList != null)
		{
			StartCoroutine(SetCell(friendList));	
		}
		
		RemoveListener();
	}

	private IEnumerator SetCell(Dictionary<string, object>[] friend_list)
	{	
		for(int i=0 ; i<friend_list.Length ; i++)
		{
			GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;

			Dictionary<string, object> friend = friend_list[i];
			// Rows of any other type are left unparented.
			if(friend["type"].ToString().CompareTo("F") == 0)
			{
				obj.transform.parent = this._grid[0].transform;
			}
			else if( friend["type"].ToString().CompareTo("A") == 0)
			{
				obj.transform.parent = this._grid[1].transform;
			}
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<FriendCellManager>().SetCell(friend);
		}

		yield return new WaitForEndOfFrame();
		ResetPosition();
	} 

	private void ResetPosition()
	{
		for(int i=0 ; i<_grid.Length ; i++)
		{
			// Only the first three grids are reset, and any further entries in _grid are skipped.
			// Each grid's direct parent must carry the UIScrollView and UIPanel.
			if(i < 3)
			{
				this._grid[i].GetComponent<UIGrid>().Reposition();
				this._grid[i].transform.parent.GetComponent<UIScrollView>().ResetPosition();
				this._grid[i].transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
				this._grid[i].transform.parent.GetComponent<UIScrollView>().transform.localPosition = new Vector3(0f, -88f, 0f);
			}
		}
	}

	public void OnClickInviteButton()
	{

	}

	public void OnClickFacebookButton()
	{
		AndroidPluginManager.Instance.SendFacebookLink("페이스북 친구를 초대합니다.");
	}

	public void OnClickKakaoButton()
	{
		Debug.Log("OnClickKakaoButton");
		AndroidPluginManager.Instance.SendKakaoLink("카카오 친구를 초대합니다.");
	}
}
