/// <summary>
/// The Supercharge store app.
/// </summary>
public class AppSupercharge : AppBase
{
	public static AppSupercharge Instance;

	public override void Init()
	{
		base.Init();
		Instance = this;
	}

	public static IAPsku OfflinePermSkuFromEra()
	{
		return IAPsku.OfflinePermModern;
	}

	/// <summary>
	/// The era's offline levels become permanent.
	/// </summary>
	internal void OnOfflinePermPurchased(IAPsku sku)
	{
		MySettings.Save(SaveKeys.offlinePermOwned, true);
		PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "OFFLINE PERMANENT",
			string.Format("Offline levels in the {0} era will never reset!", EraManager.GetFriendlyName(GameEra.none)));
		D.LogD("AppSupercharge: {0} owned", sku);
	}
}
