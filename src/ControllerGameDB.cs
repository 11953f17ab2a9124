using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's tables: the investments of the current era, with what the player holds of each.
/// </summary>
[System.Serializable]
public class ControllerGameDB
{
	public List<InvestmentEntry> _dbInvestments = new List<InvestmentEntry>();

	/// <summary>
	/// The investments table, Modern era.
	/// </summary>
	static InvestmentEntry[] TableModern()
	{
		return new InvestmentEntry[]
		{
			new InvestmentEntry { name = "Lottery Tickets", icon = "IconInv-Lottery", price = 15, value = 1, levelPercent = 10f, levelMins = 30, upgradeCost = 1 },
			new InvestmentEntry { name = "Comics", icon = "IconInv-Comics", price = 100, value = 5, levelPercent = 10f, levelMins = 30, upgradeCost = 2 },
			new InvestmentEntry { name = "Toys", icon = "IconInv-Toys", price = 1100, value = 40, levelPercent = 10f, levelMins = 30, upgradeCost = 3 },
			new InvestmentEntry { name = "Herb Farm", icon = "IconInv-HerbFarm", price = 12000, value = 250, levelPercent = 10f, levelMins = 30, upgradeCost = 4 },
		};
	}

	/// <summary>
	/// Builds the list once, then reads each quantity and offline level from the save, so the
	/// list rows keep their entries when the save is replaced, and shows them on the rows.
	/// </summary>
	public void LoadSave()
	{
		if (_dbInvestments.Count == 0)
			_dbInvestments.AddRange(TableModern());
		int[] qty = ReadList(SaveKeys.investmentQty);
		int[] level = ReadList(SaveKeys.investmentLevel);
		for (int i = 0; i < _dbInvestments.Count; i++)
		{
			_dbInvestments[i].qty = i < qty.Length ? qty[i] : 0;
			_dbInvestments[i].offlineLevel = i < level.Length ? level[i] : 0;
			if (_dbInvestments[i].menuItem != null)
				_dbInvestments[i].menuItem.UpdateItem();
		}
	}

	public void Save()
	{
		MySettings.Save(SaveKeys.investmentQty, string.Join(",", _dbInvestments.Select(ie => ie.qty)));
		MySettings.Save(SaveKeys.investmentLevel, string.Join(",", _dbInvestments.Select(ie => ie.offlineLevel)));
	}

	static int[] ReadList(SaveKeys key)
	{
		string s = MySettings.Load(key, string.Empty);
		return s.Length == 0 ? new int[0] : s.Split(',').Select(int.Parse).ToArray();
	}
}
