/*
 * Looks up one monster by number and writes its name, type, attack and hit points into the labels.
 * Only the five labels named below are written here.
 */
using UnityEngine;

/// <summary>
/// Detail view of a single monster, filled from the local monster table.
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

	/// <summary>
	/// BookCellManager.OnClick calls this right after instantiating the view, passing the number
	/// parsed from the clicked cell's name.
	/// </summary>
	public void GetHeroData(int hero_no)
	{
		SetHeroData(GameDataManager.Instance.GetMonsterDataByNo(hero_no));
	}

	private void SetHeroData(MonsterData data)
	{
		nameLabel.text = data.NAME;
		typeLabel.text = data.MTYPE;
		attLabel.text = data.ATT.ToString();
		hpLabel.text = data.HP.ToString();
		mHpLabel.text = data.HP.ToString();
	}
}
