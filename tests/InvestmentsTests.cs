/*
 * Exercises the investments phone app: which list rows show, the scroll position kept between
 * openings, the full view of one investment, and buying, upgrading and making levels permanent.
 * Open writes bitcoins, owned quantities and offline levels as comma lists with one entry per
 * investment, plus any extra keys, before the game starts, and then opens the app. Tap opens a
 * row's full view by sending OnClick to the row object. Four investments exist, so each quantity
 * or level list has four entries. Player.Run(1f) after opening or tapping lets the app settle
 * before the checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InvestmentsTests
{
	static AppInvestments App { get { return AppInvestments.Instance; } }

	/// <summary>
	/// Values are passed as the strings the save stores; extra pairs add other keys, such as the
	/// saved scroll or a bonus.
	/// </summary>
	static void Open(string bitcoins, string qty, string levels = "0,0,0,0", params (SaveKeys, object)[] more)
	{
		TestGame.Start(null, TestGame.Save(more.Concat(new (SaveKeys, object)[] { (SaveKeys.bitcoins, bitcoins),
			(SaveKeys.investmentQty, qty), (SaveKeys.investmentLevel, levels) }).ToArray()));
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.Investments, 0);
		Player.Run(1f);
	}

	static void Tap(int row)
	{
		// {0:d3} pads the index to three digits, so row 0 is Inv_Item 000.
		TestGame.Send(string.Format("Inv_Item {0:d3}", row), "OnClick");
		Player.Run(1f);
	}

	/// <summary>
	/// Gives one character per row, 1 when the row's object is active, so 1010 means rows 0 and 2
	/// show.
	/// </summary>
	static string Shown()
	{
		return string.Concat(App.menuItems.Select(m => m.gameObject.activeSelf ? "1" : "0"));
	}

	[Fact]
	public void ListShowsOwnedAffordableOrFirstLockedKeepsScrollAndRebuildsOnEraChange()
	{
		// With 50000 bitcoins and one of row 2 owned, every row shows, and the saved scroll of 150
		// is applied as a clip offset of -150.
		Open("50000", "0,0,1,0", "0,0,0,0", (SaveKeys.investLastScrollY, "150"));
		Assert.Equal("1111", Shown());
		Assert.Equal(-150f, App.ScrollView.clipOffset.y);
		Assert.Equal(744f, App.ScrollView.transform.localPosition.y);

		// The drag is simulated by setting the clip offset; closing the phone stores its size,
		// 200, as the saved scroll.
		App.ScrollView.clipOffset = new Vector2(0f, -200f);		// a drag
		SmartPhone.Instance.ClosePhone();
		Assert.Equal(200f, MySettings.Load(SaveKeys.investLastScrollY, 0f));

		// At 5 bitcoins rows 0 and 2 show, and at 150 row 1 joins them; each change is followed by
		// a frame so the open list refreshes.
		PanelMain.Instance._Bitcoins = 5;
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.Investments, 0);
		Player.Step();
		Assert.Equal("1010", Shown());
		PanelMain.Instance._Bitcoins = 150;
		Player.Step();
		Assert.Equal("1110", Shown());

		// OnEraChange builds new row objects. The first row must be a new instance linked from the
		// database entry, the second must sit at y -100, the scroll must be back at 0 and
		// _haveScrolledToSaved must be cleared.
		MenuItemInvestments old = App.menuItems[0];
		App.OnEraChange();
		Player.Step();
		Assert.NotSame(old, App.menuItems[0]);
		Assert.Equal(4, App.menuItems.Count);
		Assert.Same(App.menuItems[0], PanelMain.Instance._ControllerGameDB._dbInvestments[0].menuItem);
		Assert.Equal(0f, App.ScrollView.clipOffset.y);
		Assert.Equal(-100f, App.menuItems[1].transform.localPosition.y);
		Assert.False(App._haveScrolledToSaved);
	}

	[Fact]
	public void FullViewShowsEarningQuantityAndOfflineLevelsAndBackClosesIt()
	{
		// Owned counts are 100, 2 and 1 and levels are 0, 5 and 10. With 100 owned, row 0 shows
		// MAX OWNED with no price, and at level 0 it has no offline earning or permanent button.
		Open("500", "100,2,1,0", "0,5,10,0", (SaveKeys.bonusModifier, "2"));
		Tap(0);
		Assert.True(App.FullView.gameObject.activeSelf);
		Assert.Equal("LOTTERY TICKETS", App.labelFVTitle.text);
		Assert.Equal("EARNING: [00FF00]200/sec", App.labelFVEarning.text);
		Assert.Equal("MAX OWNED", App.labelButtonBuy.text);
		Assert.Contains("Price: N/A", App.labelFVQty.text);
		Assert.Contains("No Current Offline Earning", App.labelFVLevel.text);
		Assert.False(App.goFVButtonPerm.activeSelf);
		App.Click_FullView_Back();
		Player.Run(1f);
		Assert.False(App.FullView.gameObject.activeSelf);

		Tap(1);
		// Row 1 at level 5 shows 50% for up to 2h 30m and offers 60% for 3 hours next, with both
		// the upgrade and permanent buttons shown.
		Assert.Equal("Quantity: [00FF00]2\n[FFFFFF]Price: 100", App.labelFVQty.text);
		Assert.Contains("50% for a maximum of 2h 30m", App.labelFVLevel.text);
		Assert.Contains("Next Upgrade: 60% for 3 hours", App.labelFVLevel.text);
		Assert.True(App.goFVButtonPerm.activeSelf);
		Assert.True(App.goFVButtonUpgradeParent.activeSelf);
		// Device back closes an open full view and reports it handled; with none open it returns
		// false.
		Assert.True(AppInvestments.OnDeviceBackButtonPressed());
		Player.Run(1f);
		Assert.False(App.FullView.gameObject.activeSelf);
		Assert.False(AppInvestments.OnDeviceBackButtonPressed());

		// Row 2 at level 10 is at the cap, so the upgrade buttons hide while making permanent is
		// still offered.
		Tap(2);
		Assert.Contains("MAX OFFLINE LEVEL", App.labelFVLevel.text);
		Assert.False(App.goFVButtonUpgradeParent.activeSelf);
		Assert.True(App.goFVButtonPerm.activeSelf);

		// Reopening the phone leaves no full view open, so back is not handled.
		SmartPhone.Instance.ClosePhone();
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.Investments, 0);
		Assert.False(AppInvestments.OnDeviceBackButtonPressed());
	}

	[Fact]
	public void BuyPaysThePriceAndIsRefusedWhenBitcoinsAreShort()
	{
		// 20 bitcoins: buying one of row 0 costs 15 and leaves 5, and the next needs 10 more, so
		// it costs 15 again; the new quantity is saved at once.
		Open("20", "0,0,0,0");
		Tap(0);
		App.Click_FullView_Buy(App.goFVButtonBuy);
		Assert.Equal(5, (int)PanelMain.Instance._Bitcoins);
		Assert.Equal("x1", App.menuItems[0].labelQty.text);
		Assert.Equal("1,0,0,0", MySettings.Load(SaveKeys.investmentQty, ""));

		App.Click_FullView_Buy(App.goFVButtonBuy);
		Assert.True(TestGame.Logged("NOT ENOUGH BITCOINS: You need 10 more bitcoins."));
		Assert.Equal(5, (int)PanelMain.Instance._Bitcoins);
		Assert.Equal(1, App.menuItems[0].ie.qty);
	}

	[Fact]
	public void UpgradePaysTheHbShownAndIsRefusedWhenShortOrAtTheCap()
	{
		// Row 0 at level 9 with 1 Hb: the cost shows x1, and paying it leaves 0 Hb and level 10 at
		// 100%, saved as 10,0,0,0.
		Open("0", "1,1,0,0", "9,0,0,0", (SaveKeys.hyperbits, "1"));
		Tap(0);
		Assert.Equal("x1", App.labelFVLevelCost.text);
		App.Click_FullView_Upgrade();
		Assert.Equal(0, PanelMain.Instance._Hb);
		Assert.Equal(10, App.menuItems[0].ie.offlineLevel);
		Assert.Contains("[00FF00]100% for a maximum of", App.labelFVLevel.text);
		Assert.Equal("10,0,0,0", MySettings.Load(SaveKeys.investmentLevel, ""));

		// A second upgrade at level 10 is refused at the cap; row 1 needs 2 Hb with 0 on hand and
		// is refused too, so neither level changes.
		App.Click_FullView_Upgrade();
		Assert.True(TestGame.Logged("CAN'T UPGRADE: This investment is at its max offline level."));
		PopupWindow.Instance.OnButton(2);
		Tap(1);
		App.Click_FullView_Upgrade();
		Assert.True(TestGame.Logged("CAN'T UPGRADE: You need 2 Hb for this upgrade."));
		Assert.Equal(0, App.menuItems[1].ie.offlineLevel);
		Assert.Equal(10, App.menuItems[0].ie.offlineLevel);
	}

	/// <summary>
	/// Opens row 0, asks to make its levels permanent and confirms with button 3; the outcome
	/// depends on the purchase setup the caller prepared.
	/// </summary>
	static void MakePerm()
	{
		Tap(0);
		App.Click_FullView_MakePerm();
		PopupWindow.Instance.OnButton(3);
	}

	[Fact]
	public void MakePermanentUnpaidFailsDisabledRefusesPaidOwns()
	{
		// Unpaid, the request reaches MyIAP and fails. With purchases disabled it is refused
		// before MyIAP, so only one PurchaseSku line is ever logged.
		Open("0", "1,0,0,0", "2,0,0,0");
		MakePerm();
		Assert.True(TestGame.Logged("BUY OFFLINE PERMANENT: Would you like to make Offline investment levels never reset in Modern era for $2.99?"));
		Assert.True(TestGame.Logged("MyIAP: PurchaseSku OfflinePermModern source=InvestMakePerm"));
		Assert.True(TestGame.Logged("PURCHASE FAILED"));
		Assert.False(MenuItemStoreSupercharge.OfflinePermIsOwned());
		PopupWindow.Instance.OnButton(2);

		GameVars.Instance.DebugIAPDisabled = true;
		MakePerm();
		Assert.True(TestGame.Logged("PURCHASES DISABLED"));
		Assert.Single(TestGame.Logs, l => l.Contains("MyIAP: PurchaseSku"));
		PopupWindow.Instance.OnButton(2);

		GameVars.Instance.DebugIAPDisabled = false;
		// The next purchase is paid, so the upgrade becomes owned, and the full view then shows
		// the permanent tip and hides the button.
		Unibiller.PayNextPurchaseForTest();
		MakePerm();
		Assert.True(MenuItemStoreSupercharge.OfflinePermIsOwned());
		PopupWindow.Instance.OnButton(2);
		Tap(0);
		Assert.Equal("[ffff00]Upgrades are now permanent in this era!", App.labelFVTip.text);
		Assert.False(App.goFVButtonPerm.activeSelf);
	}

	[Fact]
	public void HelpOpensThePhoneOnMoreHelpPages()
	{
		Open("0", "0,0,0,0");
		// Confirming main help closes this app and opens MoreHelp on page 2; upgrade help opens
		// page 3.
		App.Click_HelpMain();
		PopupWindow.Instance.OnButton(3);
		Assert.Equal(BBAppSelection.MoreHelp, SmartPhone.Instance.currentApp);
		Assert.Equal(2, SmartPhone.Instance.currentPage);
		Assert.False(App.gameObject.activeSelf);

		SmartPhone.Instance.OpenExternalApp(BBAppSelection.Investments, 0);
		App.Click_UpgradeHelp();
		PopupWindow.Instance.OnButton(3);
		Assert.True(TestGame.Logged("SmartPhone: open MoreHelp page 3"));
		Assert.Equal(3, SmartPhone.Instance.currentPage);
	}

	[Fact]
	public void MoreAppDebugTileFollowsDebugMenuAndGridIsLaidOutAgain()
	{
		// The More app hides the Debug tile unless DebugMenu is on, and the Language tile sits at
		// -100 or -200 depending on whether Debug shows.
		TestGame.Start();
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.More, 0);
		Player.Step();
		Assert.False(GameObject.Find("Tile 2 Debug").activeSelf);
		Assert.Equal(-100f, GameObject.Find("Tile 3 Language").transform.localPosition.y);

		GameVars.Instance.DebugMenu = true;
		// Switching to another app first makes More open anew and set up its tiles again.
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.Investments, 0);
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.More, 0);
		Player.Step();
		Assert.True(GameObject.Find("Tile 2 Debug").activeSelf);
		Assert.Equal(-200f, GameObject.Find("Tile 3 Language").transform.localPosition.y);
	}
}
