/*
 * Turns the JSON tables under Resources/Data into typed lists of missions, monsters, events and
 * dice. ReadTable loads a table's text and takes the object array stored under the key equal to
 * the file name. Each getter maps those rows to data objects through Int and ToString, then keeps
 * the list in its field, so later calls return the same list instance. GetMonsterDataByNo searches
 * the cached monster list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The local data tables (Resources/Data/*.json), each loaded once on first use.
/// </summary>
public class GameDataManager : Singleton<GameDataManager>
{
	private List<MissionData> _missionList;
	private List<MonsterData> _monsterList;
	private List<EventData> _eventList;
	private List<DiceData> _diceList;

	/// <summary>
	/// Data/monster must hold an object like {"monster":[{...}]}; a value that is not an array of
	/// objects casts to null.
	/// </summary>
	private Dictionary<string, object>[] ReadTable(string name)
	{
		TextAsset asset = Resources.Load("Data/" + name) as TextAsset;
		return JsonManager.Read(asset.text)[name] as Dictionary<string, object>[];
	}

	/// <summary>
	/// JsonManager hands numbers over as long or double and text as string, so ToString then
	/// StringToInteger maps 7 or "7" to 7, and 2.5 or "x" to 0.
	/// </summary>
	private int Int(Dictionary<string, object> row, string key)
	{
		return GameManager.Instance.StringToInteger(row[key].ToString());
	}

	public List<MissionData> GetMissionList()
	{
		if (_missionList == null)
		{
			_missionList = ReadTable("mission").Select(row => new MissionData {
				NO = Int(row, "no"), NAME = row["name"].ToString(), GOAL = Int(row, "goal"),
				TYPE = row["type"].ToString(), R_TYPE = row["r_type"].ToString(), R_CNT = Int(row, "r_cnt") }).ToList();
		}
		return _missionList;
	}

	public List<MonsterData> GetMonsterList()
	{
		if (_monsterList == null)
		{
			_monsterList = ReadTable("monster").Select(row => new MonsterData {
				NO = Int(row, "no"), NAME = row["name"].ToString(), CLASS = row["class"].ToString(),
				MTYPE = row["mtype"].ToString(), ATYPE = Int(row, "atype"), HP = Int(row, "hp"),
				ATT = Int(row, "att"), GRADE = Int(row, "grade") }).ToList();
		}
		return _monsterList;
	}

	public List<EventData> GetEventList()
	{
		if (_eventList == null)
		{
			_eventList = ReadTable("event").Select(row => new EventData {
				NO = Int(row, "no"), TYPE = row["type"].ToString(), CNT = Int(row, "cnt") }).ToList();
		}
		return _eventList;
	}

	public List<DiceData> GetDiceList()
	{
		if (_diceList == null)
		{
			_diceList = ReadTable("dice").Select(row => new DiceData {
				NO = Int(row, "no"), NAME = row["name"].ToString(), PRICE = Int(row, "price"), RATE = Int(row, "rate"),
				TAX = Int(row, "tax"), EARTH = Int(row, "earth"), PAY = Int(row, "pay") }).ToList();
		}
		return _diceList;
	}

	/// <summary>
	/// null when the table has no monster of that number.
	/// </summary>
	public MonsterData GetMonsterDataByNo(int no)
	{
		// Returns the first match only, so a duplicated no gives the earlier row.
		return GetMonsterList().Find(m => m.NO == no);
	}
}
