/*
 * Opens the daily event dialog: Awake loads the local event days, and Start asks the server for
 * the user's event number. The reply decides whether the event is new before one cell per day is
 * built. The comparison must read GameManager's stored event_no before it is overwritten, because
 * the cells then read the new value to mark past and current days.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyEventManager : MonoBehaviour 
{
	public GameObject _grid;
	public GameObject _cell;

	private WWWManager _wwwHelper;

	private List<EventData> _eventList;
	private bool _new = false;

	void Awake()
	{
		_eventList = GameDataManager.Instance.GetEventList();
	}

	void Start () 
	{
		if(_wwwHelper == null)
		{
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		_wwwHelper.POST("users/get_user_event.php", null, true);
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
			Debug.Log("[Response : DailyEventManager.get_user_event] " + www.error);
			RemoveListener();
			return;
		}
		Dictionary<string, object> dataDict =  JsonManager.Read(www.text);
		int event_no = GameManager.Instance.StringToInteger(dataDict["event_no"].ToString());
		// For example, stored 2 and server 3 sets _new. An equal or lower value clears it, so
		// reopening the dialog on the same day claims nothing.
		if(GameManager.Instance.event_no < event_no)
		{
			_new = true;
		}
		else
		{
			_new = false;
		}

		GameManager.Instance.event_no = event_no;
		SetEvent();

		RemoveListener();
	}

	private void SetEvent()
	{
		for(int i=0 ; i<_eventList.Count ; i++)
		{
			EventData data = _eventList[i];
			GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = _grid.transform;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<DailyEventCellManager>().SetCell(data, _new);
		}
		// Layout runs at once here, with no wait for the end of the frame.
		_grid.GetComponent<UIGrid>().Reposition();
	}

	void OnDestroy()
	{
		// A reply that comes after the dialog closed must not reach it.
		if(_wwwHelper != null)
		{
			RemoveListener();
		}
	}

	public void OnClickScreen()
	{
		Destroy(this.gameObject);
	}
}
