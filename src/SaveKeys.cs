/// <summary>
/// The keys of the game's save (MySettings).
/// </summary>
public enum SaveKeys
{
	GPlayAutoLogin,
	cloudSaveDate,
	cloudSaveError,
	cloudSaveLastAttempt,
	cloudRestoreTime,
	firstHbCheatCheck,
	investLastScrollY,
	syncAchievementDisabled,
	bitcoins,
	hyperbits,
	bonusModifier,
	softwareVersion,
	investmentQty,
	investmentLevel,
	offlinePermOwned,
	/// <summary>
	/// Holds the UTC time from DateTime.ToBinary, written on leaving and after each offline award;
	/// 0, the load default, makes OfflineAward pay nothing.
	/// </summary>
	lastPlayedTime,
	currentEra,
	charName,
	tasksDone,
	achievementTiers,
	statTimeOnlinePlayed,
	statBoxesOpen,
	statMiningTapsAllTime,
	statReinvests,
	statTasksCompleted,
}
