using System.Numerics;
using UnityEngine;

/// <summary>
/// A row of the investments list.
/// </summary>
public class MenuItemInvestments : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelQty;
	public UILabel labelEarning;
	public UISprite sprIcon;
	public InvestmentEntry ie;

	public void SetEntry(InvestmentEntry entry)
	{
		ie = entry;
		ie.menuItem = this;
		UpdateItem();
	}

	public void UpdateItem()
	{
		labelName.text = ie.name;
		labelQty.text = string.Format("x{0}", ie.qty);
		sprIcon.spriteName = ie.icon;
		// Grey until one is owned.
		sprIcon.color = ie.qty == 0 ? Color.gray : Color.white;
		UpdateBonus();
	}

	/// <summary>
	/// The row's earning, with the bonus multiplier when above 1.
	/// </summary>
	public void UpdateBonus()
	{
		BigInteger biEarning = ie.value * ie.qty;
		double dBonus = PanelMain.Instance.GetBonusModifier(false);
		if (dBonus > 1d)
			biEarning = BF.ToBigInt(BF.FromBigInt(biEarning) * BF.num(dBonus));
		labelEarning.text = QuameFen.SizeSuffixBig(biEarning, "{0:0.##}") + "/sec";
	}

	void OnClick()
	{
		AppInvestments.Instance.Clicked(this);
	}
}
