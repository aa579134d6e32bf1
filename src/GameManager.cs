using System.Collections.Generic;

/// <summary>
/// Game state shared by every scene: the room being created or joined, the daily event number, the
/// selected card, the deck and the dialog state.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public enum HeroDialogType { Hero, Profile }

	public int event_no;
	public string room_id = string.Empty;
	// 1 creates the room, 2 joins it.
	public int room_state;
	public string roomTitle = string.Empty;
	public int roomTurn;
	public int roomPlayer;
	public int roomReward;
	public string checked_room = string.Empty;
	public string owner = string.Empty;
	public int SelCard;
	public string registrationId = string.Empty;
	public bool dialogOpened;
	public HeroDialogType heroDialogType = HeroDialogType.Hero;
	public List<int> deckList = new List<int>();

	/// <summary>
	/// 0 when the text is not a whole number.
	/// </summary>
	public int StringToInteger(string value)
	{
		int result;
		return int.TryParse(value, out result) ? result : 0;
	}

	/// <summary>
	/// Keeps the monster numbers of a deck_list or change_deck event.
	/// </summary>
	public void SetDeckList(string message)
	{
		Dictionary<string, object>[] argsList = JsonManager.Read(message)["args"] as Dictionary<string, object>[];
		deckList.Clear();
		for (int i = 0; i < argsList.Length; i++)
		{
			deckList.Add(StringToInteger(argsList[i]["no"].ToString()));
		}
	}
}
