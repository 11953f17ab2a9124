/// <summary>
/// The game's named values used across its scripts.
/// </summary>
public enum GameEra { none = 0, Modern = 1 }

/// <summary>
/// Seven values, in the order of the phone's apps array that Scene fills.
/// </summary>
public enum BBAppSelection { Investments, CloudSave, More, Social, FreeStuff, Supercharge, MoreHelp }

public enum PopupWindowStyle { Main, Phone, Share }

/// <summary>
/// The same order as the leaderboard rows of the online table.
/// </summary>
public enum MyLeaderboards { BoxesAllTime, MiningAllTime, Resets25, TasksCompleted }

/// <summary>
/// The names are parsed from the achievement rows and written into the save as "Type:tier", so
/// renaming a value loses its saved tier.
/// </summary>
public enum AchievementType { BoxesOpened, MiningTaps, InvestmentsOwned, TasksCompleted }

public enum FlurryEvent { ResetGame, FreeStuff, ShareStart, ShareResult, Achievement, Reinvest, HbSpend }

public enum FlurryParams { Type, Source, Amount, Era, Level }

public enum MyAttributionEvent { ShareResult, FBInvited, CompletedTutorial, AchievedLevel }

public enum SoundName { CameraBeep, CameraFocusShoot, CoinBuy }

public enum ShareToLocations { Chooser }

/// <summary>
/// Each name, lowercased, becomes part of the store product id.
/// </summary>
public enum IAPsku { OfflinePermModern }

public enum IAPSource { InvestMakePerm }
