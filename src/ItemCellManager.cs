/*
 * Fills one item row from a server record. Item number 1 is labeled ATT and any other number DEF,
 * followed by its digit value; for example, no 1 with digit 5 shows "ATT + 5".
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCellManager : MonoBehaviour 
{
	public UILabel _nameLabel;
	public UILabel _discLabel;

	public void SetCell(Dictionary<string, object>  item)
	{
		string str = string.Empty;
		int no = GameManager.Instance.StringToInteger(item["no"].ToString());
		if(no == 1)
		{
			str = "ATT";
		}
		else
		{
			str = "DEF";
		}

		_nameLabel.text = str;
		_discLabel.text = str + " + " + GameManager.Instance.StringToInteger(item["digit"].ToString());

		// The object is named after the record's tag, parsed to an integer and turned back into a
		// string.
		int tag = GameManager.Instance.StringToInteger(item["tag"].ToString());
		this.gameObject.name = tag.ToString();
	}

	private void OnClick()
	{
		Debug.Log("ItemClicked");
	}
}
