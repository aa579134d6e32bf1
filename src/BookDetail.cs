using UnityEngine;

/// <summary>
/// Detail view fields for a single monster; both methods are empty.
/// </summary>
public class BookDetail : MonoBehaviour {

	public GameObject background;
	public GameObject illust;
	public GameObject model;
	public UILabel nameLabel;
	public UILabel typeLabel;
	public UILabel attLabel;
	public UILabel hpLabel;
	public UILabel mHpLabel;
	public UILabel goldLabel;
	public UILabel explanLabel1;
	public UILabel explanLbel2;

	public void GetHeroData(int hero_no)
	{
	}

	private void SetHeroData(MonsterData data)
	{
	}
}
