/*
 * Builds the achievement list: Awake loads the local mission definitions and Start asks the server
 * for the user's mission progress. On reply, one cell is created per local mission and placed in
 * one of three grids by the server's type letter. Grid layout and scroll positions are reset one
 * frame after every cell exists, so the NGUI grids see all the new children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour 
{
	public GameObject _cell;
	public GameObject[] _grid;

	private WWWManager _wwwHelper;

	private List<MissionData> _missionList;

	void Awake()
	{
		_missionList = GameDataManager.Instance.GetMissionList();
	}

	void Start () 
	{
		if(_wwwHelper == null)
		{
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		_wwwHelper.POST("mission/get_user_mission_data.php", null, true);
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
			Debug.Log("[Error : AchievementManager.get_user_mission_data.php] " + www.error);
			RemoveListener();
			return;
		}
		Dictionary<string, object> infoDict = JsonManager.Read(www.text);
		Dictionary<string, object>[] missionList = infoDict["user_mission_list"] as Dictionary<string, object>[];
		if(missionList != null)
		{
			StartCoroutine(SetCell(missionList));
		}
		
		RemoveListener();
	}

	private IEnumerator SetCell(Dictionary<string, object>[] mission_list)
	{	
		// The i-th local mission is paired by position with the i-th server entry, not by mission
		// number. Both lists must therefore be in the same order, and the server list must be at
		// least as long.
		for(int i=0 ; i<_missionList.Count ; i++) 
		{
			GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;
			Dictionary<string, object> mission = mission_list[i];
			// Types D, M and P go to grids 0, 1 and 2. Any other type leaves the cell unparented,
			// though it is still scaled and filled.
			if(mission["type"].ToString().CompareTo("D") == 0)
			{
				obj.transform.parent = this._grid[0].transform;
			}
			else if(mission["type"].ToString().CompareTo("M") == 0)
			{
				obj.transform.parent = this._grid[1].transform;
			}
			else if(mission["type"].ToString().CompareTo("P") == 0)
			{
				obj.transform.parent = this._grid[2].transform;
			}

			obj.transform.localScale = Vector3.one;
			obj.GetComponent<AchievementCellManager>().SetCell(_missionList[i], mission);		
		}
		// Waiting until the end of the frame lets the new children register before Reposition lays
		// them out.
		yield return new WaitForEndOfFrame();
		ResetPosition();
	}

	private void ResetPosition()
	{
		for(int i=0 ; i<_grid.Length ; i++)
		{
			this._grid[i].GetComponent<UIGrid>().Reposition();
			this._grid[i].GetComponentInParent<UIScrollView>().ResetPosition();
			this._grid[i].GetComponentInParent<UIPanel>().clipOffset = Vector2.zero;
			// After its reset, each scroll view is also moved to a fixed local position.
			this._grid[i].GetComponentInParent<UIScrollView>().transform.localPosition = new Vector3(0f, -88f, 0f);
		}
	}
}
