using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Profile dialog: shows the names of the deck's monsters when the server changes the deck.
/// </summary>
public class ProfileDialogManager : MonoBehaviour
{
	public UILabel _deckLabel;

	void Awake()
	{
		GameManager.Instance.heroDialogType = GameManager.HeroDialogType.Profile;
	}

	public void SyncDeckList(string message)
	{
		GameManager.Instance.SetDeckList(message);
		List<string> names = new List<string>();
		foreach (int no in GameManager.Instance.deckList)
		{
			MonsterData monster = GameDataManager.Instance.GetMonsterDataByNo(no);
			names.Add(monster != null ? monster.NAME : no.ToString());
		}
		_deckLabel.text = string.Join(", ", names.ToArray());
	}
}
