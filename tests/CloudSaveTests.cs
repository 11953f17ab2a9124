/*
 * Drives the cloud save phone app through the game's Play Games layer and checks what it shows,
 * saves and restores. Each test starts a fresh game with OpenApp, which may write save values
 * first. It then acts through the app's click handlers, popup buttons and messages sent to the
 * GPGManager object, and asserts on the status label, stored settings and the shared log.
 * Player.Step and Player.Run advance frames so that work the game spreads over frames, such as a
 * restore, completes. Checks placed before such a step see the state from before it.
 */
using System;
using System.Linq;
using System.Text;
using Prime31;
using UnityEngine;
using Xunit;

public class CloudSaveTests
{
	/// <summary>
	/// Snapshot title the save is expected to use; the tests match it in the logged save call and
	/// pick it from the cloud list.
	/// </summary>
	const string Title = "SaveSlot1__StandinPhoneModel1__Player";
	/// <summary>
	/// Status label prefix, with its colour markup, shown when the label reports the last save; N/A
	/// or a Today time follows it.
	/// </summary>
	const string LastSave = "[ffff00]Last Cloud Save:[-]\n";

	static AppCloudSave App { get { return AppCloudSave.Instance; } }
	/// <summary>
	/// Reads the label each time it is used, so a check sees the text as it stands after the last
	/// step.
	/// </summary>
	static string Status { get { return App._LabelStatus.text; } }

	/// <summary>A fresh game, signed in once MySocial's sign-in has answered, the cloud save app open.</summary>
	static void OpenApp(Action<string> prepareSave = null)
	{
		TestGame.Start(null, prepareSave);
		// One second of frames is what the tests allow before opening the app; the step after
		// opening lets the app run a frame before any check.
		Player.Run(1f);
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.CloudSave, 0);
		Player.Step();
	}

	/// <summary>
	/// Clicks save, confirms the popup with button 3 and runs a frame so the result reaches the
	/// app. Tests that want to look at the popup or fail the save do these steps by hand.
	/// </summary>
	static void SaveNow()
	{
		App.Click_SaveCloud();
		PopupWindow.Instance.OnButton(3);
		Player.Step();
	}

	/// <summary>
	/// Opens the cloud list from the main page and answers as if the player chose the snapshot with
	/// this title; any popup that follows is left to the caller.
	/// </summary>
	static void Pick(string title)
	{
		App.Click_LoadCloud(App._MainPage);
		TestGame.Send("GPGManager", "snapshotListUserSelectedSnapshot", title);
	}

	/// <summary>
	/// Counts matching log lines, so a repeated prompt or call can be told apart from a single one.
	/// </summary>
	static int Count(string text)
	{
		return TestGame.Logs.Count(l => l.Contains(text));
	}

	[Fact]
	public void StatusShowsNoSaveThenTodaysSaveThenTheFailure()
	{
		OpenApp();
		Assert.Equal(LastSave + "N/A", Status);

		SaveNow();
		Assert.StartsWith(LastSave + "Today ", Status);

		// Same steps as SaveNow but without the frame step; the failure is delivered by message
		// instead.
		App.Click_SaveCloud();
		PopupWindow.Instance.OnButton(3);
		TestGame.Send("GPGManager", "saveSnapshotFailed", "No connection");
		Assert.Equal("[ffff00]Error:[-]\nNo connection", Status);

		// After closing and reopening, the label no longer shows the failure and again shows the
		// earlier successful save.
		SmartPhone.Instance.ClosePhone();
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.CloudSave, 0);
		Assert.StartsWith(LastSave + "Today ", Status);
	}

	[Fact]
	public void SaveAsksAndSavesTheGameAsASnapshotOnlyOnSave()
	{
		OpenApp(TestGame.Save((SaveKeys.hyperbits, 7L)));

		App.Click_SaveCloud();
		Assert.True(TestGame.Logged("Cloud Save: Your game is automatically saved"));
		// Button 1 declines the prompt, so the following frame must log no snapshot call.
		PopupWindow.Instance.OnButton(1);
		Player.Step();
		Assert.False(TestGame.Logged("[PlayGames] saveSnapshot"));

		SaveNow();
		Assert.True(TestGame.Logged("[PlayGames] saveSnapshot " + Title + " create=True"));
		Assert.True(TestGame.Logged("OnCloudSaveResult didSucceed=True"));
		// cloudSaveDate holds DateTime.ToBinary output, which must decode to within a minute of
		// now.
		Assert.True(DateTime.Now - DateTime.FromBinary(MySettings.Load(SaveKeys.cloudSaveDate, 0L)) < TimeSpan.FromMinutes(1));
		// The default x would make this fail if the key were absent, so the error must have been
		// stored as an empty string.
		Assert.Equal(string.Empty, MySettings.Load(SaveKeys.cloudSaveError, "x"));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void NotSignedInGivesTheErrorAndAutomaticAttemptsWaitTenMinutes()
	{
		OpenApp();
		// Reports a failed sign-in, so the next attempt finds the player signed out.
		TestGame.Send("GPGManager", "authenticationFailed", "offline");

		App.CloudSaveAttempt();
		Assert.Equal("[ffff00]Error:[-]\nNot signed into Google Play Game Services. Click Save for More Info", Status);

		// Once signed in, an attempt made right away still logs no save, because the attempt just
		// before counts against the ten-minute wait.
		PlayGameServices.authenticate();
		Player.Step();
		Assert.True(PlayGameServices.isSignedIn());
		App.CloudSaveAttempt();
		Player.Step();
		Assert.False(TestGame.Logged("[PlayGames] saveSnapshot"));

		// Moving the last attempt 11 minutes back puts it past the ten-minute wait, so this
		// attempt saves.
		MySettings.Save(SaveKeys.cloudSaveLastAttempt, DateTime.Now.AddMinutes(-11).ToBinary());
		App.CloudSaveAttempt();
		Player.Step();
		Assert.True(TestGame.Logged("[PlayGames] saveSnapshot " + Title));
		Assert.StartsWith(LastSave + "Today ", Status);
	}

	[Fact]
	public void RestorePicksASnapshotAndReplacesTheSaveOnceADay()
	{
		// The save starts with 10 Hb and 3 of the first investment, and it is saved to the cloud
		// next to a snapshot whose bytes are not a save.
		OpenApp(TestGame.Save((SaveKeys.hyperbits, 10L), (SaveKeys.bitcoins, 500), (SaveKeys.investmentQty, "3,0,0,0")));
		PlayGameServices.saveSnapshot("Garbage", true, Encoding.UTF8.GetBytes("not a save"), "bad", GPGSnapshotConflictPolicy.MOST_RECENTLY_MODIFIED);
		SaveNow();
		// The banner reward and one more purchase move the live game to 12 Hb and 4 owned, so the
		// restore can be seen to bring back 10 and 3.
		EmailRewards.Instance.OnBannerComplete(true);
		Assert.Equal(12L, PanelMain.Instance._Hb);
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.Investments, 0);
		TestGame.Send("Inv_Item 000", "OnClick");
		AppInvestments.Instance.Click_FullView_Buy(AppInvestments.Instance.goFVButtonBuy);
		Assert.Equal("x4", AppInvestments.Instance.menuItems[0].labelQty.text);
		SmartPhone.Instance.OpenExternalApp(BBAppSelection.CloudSave, 0);

		// Restoring the unreadable snapshot shows an error and leaves the stored Hb at 12.
		Pick("Garbage");
		PopupWindow.Instance.OnButton(3);
		Player.Step();
		Assert.True(TestGame.Logged("Error Loading: The saved game could not be read."));
		Assert.Equal(12L, MySettings.Load(SaveKeys.hyperbits, 0L));
		PopupWindow.Instance.OnButton(2);

		Pick(Title);
		Assert.True(TestGame.Logged("Restore Game: This will OVERWRITE your current game."));
		PopupWindow.Instance.OnButton(3);
		Assert.NotEmpty(MySettings.Load(SaveKeys.tasksDone, string.Empty));
		// Right after confirming, the list page shows the loading text; the restore finishes on
		// the next step.
		Assert.True(App._CloudListPage.activeSelf);
		Assert.Equal("Loading Data from Cloud...", App._LabelRestoreLoading.text);
		Player.Step();
		Assert.True(TestGame.Logged("Save Game Restored!"));
		Assert.Equal(10L, PanelMain.Instance._Hb);
		Assert.Equal(10L, MySettings.Load(SaveKeys.hyperbits, 0L));
		Assert.Equal("x3", AppInvestments.Instance.menuItems[0].labelQty.text);
		Assert.NotEmpty(MySettings.Load(SaveKeys.tasksDone, string.Empty));
		Assert.True(MySettings.Load(SaveKeys.firstHbCheatCheck, false));
		PopupWindow.Instance.OnButton(2);

		// A second restore on the same day is refused without an overwrite prompt, so only the
		// garbage pick and the first restore prompted.
		Pick(Title);
		Assert.True(TestGame.Logged("Restore Not Available: You can restore again on this device after"));
		PopupWindow.Instance.OnButton(2);
		Player.Step();
		Assert.Equal(2, Count("Restore Game: This will OVERWRITE"));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void BackReturnsFromTheCloudListToTheMainPage()
	{
		OpenApp();
		SaveNow();
		// With only the main page up, the app does not handle the device back button.
		Assert.False(AppCloudSave.OnDeviceBackButtonPressed());

		Pick(Title);
		PopupWindow.Instance.OnButton(3);
		Assert.True(App._CloudListPage.activeSelf);
		App.Click_Back(App._LabelRestoreLoading.gameObject);
		Assert.True(App._MainPage.activeSelf);
		Assert.False(App._CloudListPage.activeSelf);

		Pick(Title);
		PopupWindow.Instance.OnButton(3);
		// While the list page is up, device back is handled and returns true; once back on the
		// main page it returns false.
		Assert.True(AppCloudSave.OnDeviceBackButtonPressed());
		Assert.True(App._MainPage.activeSelf);
		Assert.False(App._CloudListPage.activeSelf);
		Assert.False(AppCloudSave.OnDeviceBackButtonPressed());
		// After a second of frames the main page must be back at full scale on x.
		Player.Run(1f);
		Assert.Equal(1f, App._MainPage.transform.localScale.x);
	}
}
