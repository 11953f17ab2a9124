/// <summary>
/// The game's eras; the current one is kept in the save.
/// </summary>
public static class EraManager
{
	public static GameEra currentEra
	{
		get { return (GameEra)MySettings.Load(SaveKeys.currentEra, (int)GameEra.Modern); }
	}

	/// <summary>
	/// GameEra.none means the current era.
	/// </summary>
	public static string GetFriendlyName(GameEra era)
	{
		return (era == GameEra.none ? currentEra : era).ToString();
	}
}
