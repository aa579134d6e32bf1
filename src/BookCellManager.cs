/*
 * Fills one monster book entry from the local monster data and, if given, the user's owned record
 * for that monster, and opens a detail view when clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class BookCellManager : MonoBehaviour 
{
	public UILabel _nameLabel;
	public UISprite _background;

	public void SetCell(MonsterData monster, Dictionary<string, object> dict = null)
	{
		// The object's name holds the monster number, which OnClick parses back to look up the
		// details.
		gameObject.name = monster.NO.ToString();
		_nameLabel.text = monster.NAME;
		if(dict != null)
		{
			// The owned record only applies when its no matches this monster; a mismatch keeps the
			// default look. A matching record with cnt 0, or no record at all, grays the
			// background, while cnt 2 shows "NAME/2".
			if(monster.NO == GameManager.Instance.StringToInteger(dict["no"].ToString()))
			{
				if(GameManager.Instance.StringToInteger(dict["cnt"].ToString()) > 0)
				{
					_nameLabel.text = monster.NAME + "/" + dict["cnt"].ToString();
				}
				else
				{
					_background.color = Color.gray;
				}
			}
		} 
		else
		{
			_background.color = Color.gray;
		}
	}

	public void OnClick()
	{
		GameObject detail = NGUITools.AddChild(Camera.main.gameObject, Resources.Load("Prefabs/UI/BookDetail") as GameObject);
		detail.GetComponent<BookDetail>().GetHeroData(GameManager.Instance.StringToInteger(gameObject.name));
	}
}
