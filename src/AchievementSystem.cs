using System;
using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

/// <summary>
/// The achievements of the current era and of every era, with the tiers unlocked from the save.
/// </summary>
public class AchievementSystem : MonoBehaviour
{
	public static AchievementSystem Instance;

	public List<MenuItemAchieve> items = new List<MenuItemAchieve>();

	void Awake()
	{
		Instance = this;
		foreach (DB_AchievementsRow row in DB_Achievements.Instance.Rows)
		{
			if (row._Era != (int)EraManager.currentEra && row._Era != 0)
				continue;
			string[] names = { row._Name1, row._Name2, row._Name3, row._Name4, row._Name5 };
			items.Add(new MenuItemAchieve
			{
				type = (AchievementType)Enum.Parse(typeof(AchievementType), row._Type),
				tierTotal = names.Count(n => n.Length > 0),
			});
		}
		LoadSave();
	}

	/// <summary>
	/// Reads the tiers unlocked, kept as "Type:tier" pairs.
	/// </summary>
	public void LoadSave()
	{
		var tiers = MySettings.Load(SaveKeys.achievementTiers, string.Empty).Split(',')
			.Where(s => s.Contains(":")).ToDictionary(s => s.Split(':')[0], s => int.Parse(s.Split(':')[1]));
		foreach (MenuItemAchieve item in items)
		{
			int tier;
			item.tierUnlocked = tiers.TryGetValue(item.type.ToString(), out tier) ? tier : 0;
		}
	}

	void Save()
	{
		MySettings.Save(SaveKeys.achievementTiers, string.Join(",", items.Select(i => i.type + ":" + i.tierUnlocked)));
	}

	public MenuItemAchieve FindAchievementByType(AchievementType type)
	{
		return items.FirstOrDefault(i => i.type == type);
	}

	/// <summary>
	/// Every tier unlocked and saved, with no popup or sound.
	/// </summary>
	public void QuietUnlock(MenuItemAchieve item)
	{
		item.tierUnlocked = item.tierTotal;
		Save();
		D.LogD("AchievementSystem: QuietUnlock {0}", item.type);
	}
}
