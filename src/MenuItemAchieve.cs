/// <summary>
/// An achievement of the achievements list, with its tiers.
/// </summary>
[System.Serializable]
public class MenuItemAchieve
{
	public AchievementType type;
	public int tierUnlocked;
	public int tierTotal;
}
