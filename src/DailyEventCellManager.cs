/*
 * Shows one day of the daily event with its count and a color per type letter, and claims today's
 * gift when the event has just advanced. The parent passes newly as true only when the server's
 * event number rose. In that case, days before the current number show Get, and the day equal to
 * it shows Get Today and posts the claim.
 */
using UnityEngine;

public class DailyEventCellManager : MonoBehaviour 
{
	public UILabel _dayLabel;
	public UILabel _cntLabel;
	public UILabel _typeLabel;
	public UISprite _background;

	private WWWManager _wwwHelper;

	public void SetCell(EventData evt, bool newly)
	{
		int no = evt.NO;
		this._dayLabel.text = no + " days";

		int cnt = evt.CNT;
		this._cntLabel.text = cnt.ToString();

		string type = evt.TYPE;
		this._typeLabel.text = type;
		// Type letters not listed here keep the background's prefab color.
		switch(evt.TYPE)
		{
			case "G":
				this._background.color = Color.yellow;
				break;
			case "C":
				this._background.color = Color.red;
				break;
			case "H":
				this._background.color = Color.green;
				break;
			case "D":
				this._background.color = Color.blue;
				break;
		}

		int event_no = GameManager.Instance.event_no;
		if(newly)
		{
			// For example, with event_no 3, days 1 and 2 show Get, day 3 posts the claim, and day
			// 4 keeps its type letter.
			if(event_no > no)
			{
				this._typeLabel.text = "Get";
			}
			else if(event_no == no)
			{
				this._typeLabel.text = "Get Today";
				if(_wwwHelper == null)
				{
					_wwwHelper = WWWManager.Instance;
				}	
				AddListener();
				_wwwHelper.POST("users/send_daily_gift.php", null, true);
			}
		}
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
		// The gift claim is answered once; success does nothing more.
		RemoveListener();
		if (www.error != null)
		{
			Debug.Log("[Response : DailyEventCellManager.get_user_event] " + www.error);
			return;
		}
	}
}
