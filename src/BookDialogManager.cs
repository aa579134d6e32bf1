/*
 * Builds the monster book. Awake loads the local monster list and posts a request for the user's
 * monsters at once. The reply starts two coroutines that each create one cell per local monster:
 * SetAllCell fills grid 0 with every monster, and SetTypeCell spreads a second set over grids 1 to
 * 4 by type, so each monster appears twice. Both pass the i-th server record with the i-th local
 * monster, and each lays out its grids one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookDialogManager : MonoBehaviour 
{
	public GameObject _cell;
	public GameObject[] _grid;

	private WWWManager _wwwHelper;
	private List<MonsterData> _monsterList;

	/* Awake is first called when scene is loaded */
	void Awake()
	{
		_monsterList = GameDataManager.Instance.GetMonsterList();
		if(_wwwHelper == null)
		{
			_wwwHelper = WWWManager.Instance;
		}
		AddListener();
		// Http Request
		_wwwHelper.POST("users/get_user_monster.php", null, true);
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
			Debug.Log("[Error : BookDialogManager.get_user_monster.php] " + www.error);
			RemoveListener();
			return;
		}
		Dictionary<string, object> dataDict = JsonManager.Read(www.text);
		// If monster_list is missing or is not an array of dictionaries, this is null. The cells
		// are then drawn with no owned record, which grays all of them.
		Dictionary<string, object>[] hasMonsterList = dataDict["monster_list"] as Dictionary<string, object>[];
		// init monster list
		StartCoroutine(SetAllCell(hasMonsterList));
		StartCoroutine(SetTypeCell(hasMonsterList));

		RemoveListener();
	}

	private IEnumerator SetAllCell(Dictionary<string, object>[] user_monster_list)
	{	
		for(int i=0 ; i<_monsterList.Count ; i++) 
		{
			GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;
			MonsterData monster = _monsterList[i];
			obj.transform.parent = _grid[0].transform;
			obj.transform.localScale = Vector3.one;
			// user_monster_list[i] is paired by position with _monsterList[i]; BookCellManager
			// then checks that the numbers match.
			if(user_monster_list != null)
			{
				obj.GetComponent<BookCellManager>().SetCell(monster, user_monster_list[i]);
			}
			else
			{
				obj.GetComponent<BookCellManager>().SetCell(monster);
			}
		}
		yield return new WaitForEndOfFrame();

		ResetPosition(0);
	}

	private IEnumerator SetTypeCell(Dictionary<string, object>[] user_monster_list)
	{
		for(int i=0 ; i<_monsterList.Count ; i++)
		{
			GameObject obj = Instantiate(_cell, Vector3.zero, Quaternion.identity) as GameObject;
			MonsterData monster = _monsterList[i];
			// Types A, F, E and W map to grids 1 to 4; any other type leaves the cell unparented.
			if(monster.MTYPE.CompareTo("A") == 0)
			{
				obj.transform.parent = _grid[1].transform;
			}
			else if(monster.MTYPE.CompareTo("F") == 0)
			{
				obj.transform.parent = _grid[2].transform;
			}
			else if(monster.MTYPE.CompareTo("E") == 0)
			{
				obj.transform.parent = _grid[3].transform;
			}
			else if(monster.MTYPE.CompareTo("W") == 0)
			{
				obj.transform.parent = _grid[4].transform;
			}
			obj.transform.localScale = Vector3.one;
			if(user_monster_list != null)
			{
				obj.GetComponent<BookCellManager>().SetCell(monster, user_monster_list[i]);
			}
			else
			{
				obj.GetComponent<BookCellManager>().SetCell(monster);
			}
		}
		yield return new WaitForEndOfFrame();
		ResetPosition(1);
	}

	/// <summary>
	/// idx 0 lays out only the all-monster grid. Any other value lays out every type grid from
	/// index 1 upward.
	/// </summary>
	private void ResetPosition(int idx = 0)
	{
		if(idx == 0) 
		{
			this._grid[idx].GetComponent<UIGrid>().Reposition();
		} 
		else 
		{
			for(int i=1 ; i<_grid.Length ; i++)
			{
				this._grid[i].GetComponent<UIGrid>().Reposition();
			}
		}
	}
}
