using UnityEngine;

/// <summary>
/// A Supercharge in the store list.
/// </summary>
public class MenuItemStoreSupercharge : MonoBehaviour
{
	public static bool OfflinePermIsOwned()
	{
		return MySettings.Load(SaveKeys.offlinePermOwned, false);
	}
}
