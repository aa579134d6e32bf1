/*
 * Shows one mission row and, when clicked, posts that mission's progress update to the server.
 * SetCell must run before OnClickCell, because the click reads the mission and user-mission data
 * that SetCell stores. The reply comes back through WWWManager's shared OnHttpRequest event, and
 * Process listens to it for one reply before detaching.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementCellManager : MonoBehaviour 
{
	public UISprite _rewardBox;
	public UILabel _titleLabel;

	// Only As Goal Table
	public UILabel _btnLabel;

	private MissionData _missionObj;
	private Dictionary<string, object> _user_missionDict;

	private WWWManager _wwwHelper;

	public void SetCell(MissionData missionObj, Dictionary<string, object> user_missionDict)
	{
		_missionObj = missionObj;
		_user_missionDict = user_missionDict;

		int goal = _missionObj.GOAL;
		// The server count arrives as an object and is parsed through its string form. With cnt 3
		// and GOAL 5 the title reads "NAME (3/5)" and the button says Move; with 5/5 it says
		// Reward.
		int count = GameManager.Instance.StringToInteger(_user_missionDict["cnt"].ToString());

		_titleLabel.text = _missionObj.NAME + " (" + count + "/" + goal + ")";
		if(count >= goal)
		{
			_btnLabel.text = "Reward";
		}
		else
		{
			_btnLabel.text = "Move";
		}
	}

	public void OnClickCell()
	{
		int mission_no = _missionObj.NO;
		string type = _user_missionDict["type"].ToString();

		_wwwHelper = WWWManager.Instance;
		// An earlier click's listener is dropped first, so repeated clicks keep one handler.
		RemoveListener();
		AddListener();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("mission_no", mission_no);
		wwwForm.AddField("type", type);
		wwwForm.AddField("goal", _missionObj.GOAL);
		// category is always 2 for requests sent from this row.
		wwwForm.AddField("category", 2);

		_wwwHelper.POST("mission/update_user_mission.php", wwwForm, true);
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
		// On error the listener is dropped and the label keeps its old text.
		if (www.error != null)
		{
			Debug.Log("[Error : AchievementCellManager.update_user_mission.php] " + www.error);
			RemoveListener();
			return;
		}
		// Any reply without an error counts as success, and the response body is not read.
		this._btnLabel.text = "Complete";

		RemoveListener();
	}
}
