using System.Numerics;

/// <summary>
/// One investment: its table values, and the quantity and offline level the player holds.
/// </summary>
[System.Serializable]
public class InvestmentEntry
{
	public string name;
	public string icon;
	public BigInteger price;
	public BigInteger value;			// bitcoins per second for each one owned
	public int qty;
	public int offlineLevel;
	public float levelPercent;			// offline earning percent per level
	public int levelMins;				// offline minutes per level
	public int upgradeCost;				// Hb per offline level
	public MenuItemInvestments menuItem;
}
