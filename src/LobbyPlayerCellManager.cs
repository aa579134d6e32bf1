using UnityEngine;

/// <summary>
/// One player of the lobby. The GameObject is named after the nickname so LeavePlayer finds it.
/// </summary>
public class LobbyPlayerCellManager : MonoBehaviour
{
	public UILabel _nameLabel;
	public GameObject _masterIcon;

	public void SetCell(string nickname, string masterName)
	{
		gameObject.name = nickname;
		_nameLabel.text = nickname;
		_masterIcon.SetActive(nickname.CompareTo(masterName) == 0);
	}
}
