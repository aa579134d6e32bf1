/*
 * Updates the board screen's labels, card grid and fight panel from server event messages. Each
 * handler parses its message with JsonManager.Read, takes the "args" array, reads values by key
 * and writes them into a label, with numbers converted through Int. All field events go through
 * SetFieldInfo, which caches each field by board index. Card choice runs as a cycle: SelectCard
 * shows the grid, SetCardNo stores the choice in GameManager and hides the grid, and EndFight sets
 * the choice back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board screen. Each handler reads the args of its server event and shows the result.
/// </summary>
public class GameSceneManager : MonoBehaviour
{
	/// <summary>
	/// Nickname from the latest ChangeTurn; empty until the first one arrives.
	/// </summary>
	public string turn_nickname = string.Empty;

	public UILabel _turnLabel;
	public UILabel _orderLabel;
	public UILabel _valueLabel;
	public UILabel _fieldLabel;
	public UILabel _taxLabel;
	public UILabel _timeLabel;
	public UILabel _resultLabel;
	public GameObject _cardGrid;
	public GameObject _cardCell;
	public GameObject _fightScene;

	/// <summary>
	/// Last board index per nickname, written only by OutputValue when a message has no dice key.
	/// </summary>
	private Dictionary<string, int> _playerIndex = new Dictionary<string, int>();
	/// <summary>
	/// Latest info per board index; a later event for the same index replaces the earlier entry.
	/// </summary>
	private Dictionary<int, Dictionary<string, object>> _fieldInfo = new Dictionary<int, Dictionary<string, object>>();

	private Dictionary<string, object>[] Args(string message)
	{
		// The as cast yields null when args is not an array of dictionaries.
		return JsonManager.Read(message)["args"] as Dictionary<string, object>[];
	}

	private int Int(object value)
	{
		return GameManager.Instance.StringToInteger(value.ToString());
	}

	public void ChangeTurn(string message)
	{
		turn_nickname = Args(message)[0]["nickname"].ToString();
		_turnLabel.text = "Turn : " + turn_nickname;
	}

	public void CreateRandList(string message)
	{
		// Here args is read as an array of string arrays, and only the first is shown; for example
		// {"A","B","C"} gives "Order : A > B > C".
		string[][] argsList = JsonManager.Read(message)["args"] as string[][];
		_orderLabel.text = "Order : " + string.Join(" > ", argsList[0]);
	}

	/// <summary>
	/// Either a dice value (dice_value) or a player's new board index (nowindex_value).
	/// </summary>
	public void OutputValue(string message)
	{
		Dictionary<string, object> data = Args(message)[0];
		string nickname = data["nickname"].ToString();
		// A dice key picks the dice branch; any other message is treated as an index update and
		// must carry index.
		if (data.ContainsKey("dice"))
		{
			_valueLabel.text = nickname + " : dice " + Int(data["dice"]);
		}
		else
		{
			_playerIndex[nickname] = Int(data["index"]);
			_valueLabel.text = nickname + " : index " + _playerIndex[nickname];
		}
	}

	/// <summary>
	/// Adds one card cell, named by the card's monster number, to the card grid.
	/// </summary>
	public void GetCard(string message)
	{
		int no = Int(Args(message)[0]["no"]);
		GameObject card = Instantiate(_cardCell, Vector3.zero, Quaternion.identity) as GameObject;
		// After parenting, the scale is reset to one so that the cell has unit size inside the
		// grid before Reposition lays it out.
		card.transform.parent = _cardGrid.transform;
		card.transform.localScale = Vector3.one;
		card.name = no.ToString();
		MonsterData monster = GameDataManager.Instance.GetMonsterDataByNo(no);
		// With no monster data for the number, the label shows the number itself.
		card.GetComponentInChildren<UILabel>().text = monster != null ? monster.NAME : card.name;
		_cardGrid.GetComponent<UIGrid>().Reposition();
	}

	public void SelectCard(string message)
	{
		_cardGrid.SetActive(true);
	}

	public void SetCardNo(int no)
	{
		GameManager.Instance.SelCard = no;
		_cardGrid.SetActive(false);
	}

	public void FieldStateInfo(string message)
	{
		Dictionary<string, object>[] argsList = Args(message);
		// Each entry is one field, so every index is cached, but the label is left showing the
		// last one.
		for (int i = 0; i < argsList.Length; i++)
		{
			SetFieldInfo(argsList[i]);
		}
	}

	public void DispositionMonster(string message)
	{
		SetFieldInfo(Args(message)[0]);
	}

	public void FieldUpgrading(string message)
	{
		SetFieldInfo(Args(message)[0]);
	}

	/// <summary>
	/// Keeps the owner, monster and level of the field at index and shows them.
	/// </summary>
	public void SetFieldInfo(Dictionary<string, object> info)
	{
		int index = Int(info["index"]);
		_fieldInfo[index] = info;
		_fieldLabel.text = "Field " + index + " : " + info["owner"] + " / monster " + Int(info["monster"]) + " / Lv." + Int(info["level"]);
	}

	public void TaxPayment(string message)
	{
		Dictionary<string, object> data = Args(message)[0];
		_taxLabel.text = data["nickname"] + " paid " + Int(data["tax"]) + " to " + data["owner"];
	}

	public void SyncTime(string message)
	{
		_timeLabel.text = Int(Args(message)[0]["time"]).ToString();
	}

	public void FightSceneMove(string message)
	{
		_fightScene.SetActive(true);
		// The panel is activated before Make receives the raw message.
		_fightScene.GetComponent<FightSceneManager>().Make(message);
	}

	public void Win()
	{
		EndFight("Win");
	}

	public void Lose()
	{
		EndFight("Lose");
	}

	public void Draw()
	{
		EndFight("Draw");
	}

	private void EndFight(string result)
	{
		_fightScene.SetActive(false);
		GameManager.Instance.SelCard = 0;
		_resultLabel.text = result;
	}
}
