/*
 * Asks the server for the user's items in Start and fills a single grid with one ItemCellManager
 * row per returned record. The listener stays attached until the SetListState coroutine ends,
 * which happens after the grid is laid out at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemDialogManager : MonoBehaviour 
{
	public GameObject _grid;
	public GameObject _cell;

	private WWWManager _wwwHelper;

	void Start () 
	{
		if(_wwwHelper == null)
		{
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		_wwwHelper.POST("users/get_user_item.php", null, true);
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
			Debug.Log("[Error : ItemDialogManager.get_user_item.php] " + www.error);
			RemoveListener();
			return;
		}
		Dictionary<string, object> itemDict = JsonManager.Read(www.text);
		Dictionary<string, object>[] itemList = itemDict["item_list"] as Dictionary<string, object>[];
		// The listener is removed only after the coroutine finishes, one frame later; on error,
		// at once.
		StartCoroutine(SetListState(itemList));
	}

	private IEnumerator SetListState(Dictionary<string, object>[] item_list)
	{
		// A null list still waits a frame, lays out the empty grid and removes the listener.
		if(item_list != null) 
		{
			for(int i=0 ; i<item_list.Length ; i++)
			{
				GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;
				obj.transform.parent = this._grid.transform;
				obj.transform.localScale = Vector3.one;
				Dictionary<string, object> item = item_list[i];
				obj.GetComponent<ItemCellManager>().SetCell(item);
			}
		}
		yield return new WaitForEndOfFrame();
		_grid.GetComponent<UIGrid>().Reposition();

		RemoveListener();
	}
}
