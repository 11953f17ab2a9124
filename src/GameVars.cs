using UnityEngine;

/// <summary>
/// The game's tuning values in one place, and the inspector's debug flags (off in a release).
/// </summary>
public class GameVars : MonoBehaviour
{
	public static GameVars Instance;

	public bool DebugMenu = false;
	public bool DebugIAPDisabled = false;
	public bool DebugIAPFree = false;

	public static float BannerAdSeconds = 30f;
	public static int HoursPerCloudRestore = 24;
	public static int MaxInvestmentQty = 100;
	public static int OfflineLevelMax = 10;
	public static int OfflineLevelMaxAfter25 = 15;		// from miner software v25
	public static int OfflineCostAddAfter25 = 5;		// extra Hb per upgrade from OfflineLevelMax up
	public static int CurrentOfflineLevelMax = OfflineLevelMax;

	void Awake()
	{
		Instance = this;
	}
}
