/*
 * Tests the social layer against plugins whose calls show up as log lines. Facebook answers are
 * delivered as messages to the UnityFacebookSDKPlugin object and Play Games answers to GPGManager.
 * Each test acts, sends the plugin's answer, and then counts or searches the log. Timing is
 * checked by running chosen spans of frames with Player.Run, and settings such as GPlayAutoLogin
 * are read back through MySettings.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class SocialTests
{
	static int Count(string text)
	{
		return TestGame.Logs.Count(l => l.Contains(text));
	}

	/// <summary>
	/// Read fresh on each use, false when the key is absent.
	/// </summary>
	static bool AutoLogin { get { return MySettings.Load(SaveKeys.GPlayAutoLogin, false); } }

	static MenuItemAchieve Achieve(AchievementType type)
	{
		return AchievementSystem.Instance.FindAchievementByType(type);
	}

	static void Facebook(string method, string answer)
	{
		TestGame.Send("UnityFacebookSDKPlugin", method, answer);
	}

	[Fact]
	public void FacebookActivatesThreeFramesAfterInitAndOnResumeAfterTwoSecondsAndGetsEvents()
	{
		TestGame.Start();
		Player.Step();
		Assert.True(TestGame.Logged("[Facebook] Init complete"));
		// Two frames after init is logged, ActivateApp has still not run; it runs on the next
		// frame.
		Player.Step();
		Assert.Equal(0, Count("[Facebook] ActivateApp"));
		Player.Step();
		Assert.Equal(1, Count("[Facebook] ActivateApp"));

		// Two seconds after a resume is not yet enough. A further 0.2 s, across a second pause and
		// resume, brings the second ActivateApp, so the second resume does not restart the wait.
		Player.Pause(true);
		Player.Pause(false);
		Player.Run(2f);
		Assert.Equal(1, Count("[Facebook] ActivateApp"));
		Player.Pause(true);
		Player.Pause(false);
		Player.Run(0.2f);
		Assert.Equal(2, Count("[Facebook] ActivateApp"));

		// Attribution events reach Facebook as app events and verified purchases as LogPurchase,
		// with the values seen in the log.
		MyAnalytics.AttributionEvent(MyAttributionEvent.AchievedLevel, 5f, "lvl");
		MyAnalytics.Instance.AttributionPurchaseVerified(2.99f, "USD", "OfflinePermModern", "InvestMakePerm", false);
		Assert.True(TestGame.Logged("[Facebook] LogAppEvent fb_mobile_level_achieved value=5 param1=lvl"));
		Assert.True(TestGame.Logged("[Facebook] LogPurchase 2.99 USD sku=OfflinePermModern source=InvestMakePerm outofmoney=False"));
	}

	[Fact]
	public void InviteLogsInFirstThenKeepsNewIdsOnceAndCancelOrErrorChangeNothing()
	{
		TestGame.Start();
		Player.Run(0.5f);
		// Inviting needs a Facebook login first, and a cancelled login sends no app request.
		MySocial.Instance.FBInviteStart();
		Facebook("OnLoginComplete", "cancel");
		Assert.False(TestGame.Logged("[Facebook] AppRequest"));

		MySocial.Instance.FBInviteStart();
		// After login the first request excludes nobody; the two returned ids are kept, counted,
		// and each tracked as one invite event.
		Facebook("OnLoginComplete", "user1");
		Assert.True(TestGame.Logged("exclude= "));
		Facebook("OnAppRequestsComplete", "f1,f2");
		Assert.Equal("Friends invited: 2", TestGame.Text("LabelInvited"));
		Assert.Equal(2, Count("[AppLovin] TrackEvent invite"));

		// Cancel and error answers add nothing. Both later requests exclude f1,f2, and no new
		// login is asked for after the first success.
		MySocial.Instance.FBInviteStart();
		Facebook("OnAppRequestsComplete", "cancel");
		MySocial.Instance.FBInviteStart();
		Facebook("OnAppRequestsComplete", "error: network");
		Assert.Equal(2, Count("exclude=f1,f2 "));
		Assert.Equal(2, Count("LogInWithReadPermissions"));
		Assert.Equal("Friends invited: 2", TestGame.Text("LabelInvited"));
		Assert.Equal(2, Count("[AppLovin] TrackEvent invite"));

		// Only f3 is new in f2,f3, so the count becomes 3 with one more invite event.
		MySocial.Instance.FBInviteStart();
		Facebook("OnAppRequestsComplete", "f2,f3");
		Assert.Equal("Friends invited: 3", TestGame.Text("LabelInvited"));
		Assert.Equal(3, Count("[AppLovin] TrackEvent invite"));
	}

	[Fact]
	public void NewSaveSignsInAFailureStopsTheNextAutoSignInAndThePromptSignsIn()
	{
		TestGame.Start();
		Player.Run(0.5f);
		// A fresh save signs in at start and turns auto login on; a failed sign-in turns it off.
		Assert.True(TestGame.Logged("[PlayGames] authenticationSucceeded"));
		Assert.True(AutoLogin);
		TestGame.Send("GPGManager", "authenticationFailed", "network down");
		Assert.False(AutoLogin);

		// Restarting on the same folder with auto login off makes no sign-in attempt. The login
		// check then fails and prompts, and confirming the prompt signs in and turns auto login
		// back on.
		TestGame.Start(TestGame.SaveFolder);
		Player.Run(0.5f);
		Assert.False(TestGame.Logged("[PlayGames] authenticate"));
		Assert.False(MySocial.PlayGamesLoginCheck(true));
		Assert.True(TestGame.Logged("PopupWindow: [Phone] Not Signed In"));
		PopupWindow.Instance.OnButton(3);
		Player.Run(0.2f);
		Assert.True(AutoLogin);
		Assert.True(MySocial.PlayGamesLoginCheck(true));

		// Signing out turns auto login off again.
		PlayGameServices.signOut();
		Player.Run(0.2f);
		Assert.False(AutoLogin);
	}

	[Fact]
	public void LeaderboardsSubmittedAfterTwoSecondsAndEveryMinuteAndScoresListed()
	{
		TestGame.Start(null, TestGame.Save((SaveKeys.statBoxesOpen, 5L), (SaveKeys.statTasksCompleted, 7L)));
		// Scores are first submitted between 1.8 and 2.2 seconds after start, for boxes and tasks;
		// mining and resets are not set here and are not submitted. A further 60 seconds submits
		// boxes again.
		Player.Run(1.8f);
		Assert.False(TestGame.Logged("submitScore"));
		Player.Run(0.4f);
		Assert.True(TestGame.Logged("[PlayGames] submitScore CgkIlb_boxes 5"));
		Assert.True(TestGame.Logged("[PlayGames] submitScore CgkIlb_tasks 7"));
		Assert.False(TestGame.Logged("submitScore CgkIlb_mining"));
		Assert.False(TestGame.Logged("submitScore CgkIlb_resets"));
		Player.Run(60f);
		Assert.Equal(2, Count("[PlayGames] submitScore CgkIlb_boxes 5"));

		// A reported 42 comes back as the local player's first row, highlighted with colour
		// markup.
		MySocial.ReportScoreByLB(MyLeaderboards.MiningAllTime, 42);
		Player.Step();
		MySocial.GetLeaderboardScores(MyLeaderboards.MiningAllTime, false, false);
		Player.Step();
		Assert.Equal("[ffff00]> 1. Local Player 42[-]", TestGame.Text("LabelScores"));
		MySocial.OpenLeaderboards();
		Assert.True(TestGame.Logged("[PlayGames] showLeaderboards (UI shown): CgkIlb_boxes, CgkIlb_mining, CgkIlb_resets, CgkIlb_tasks"));
		MySocial.OpenLeaderboard(MyLeaderboards.MiningAllTime);
		Assert.True(TestGame.Logged("[PlayGames] showLeaderboard CgkIlb_mining (UI shown) best=42"));
		// GetLeaderboardList logs each board's data; the platform id of a board is looked up from
		// the enum.
		MySocial.GetLeaderboardList();
		Assert.True(TestGame.Logged("[MySocial] LBData: title CgkIlb_tasks order LARGER_IS_BETTER leaderboardId CgkIlb_tasks"));
		Assert.Equal("CgkIlb_mining", MySocial.GetLeaderboardPlatformID(MyLeaderboards.MiningAllTime));

		// Once signed out, opening leaderboards gives the Not Signed In popup instead.
		PlayGameServices.signOut();
		Player.Step();
		MySocial.OpenLeaderboards();
		Assert.True(TestGame.Logged("PopupWindow: [Phone] Not Signed In"));
	}

	[Fact]
	public void LeaderboardOfAnotherEraHasNoRowAndNothingIsSubmitted()
	{
		// In era 2 the boxes board has no platform id, and nothing is submitted even after three
		// seconds.
		TestGame.Start(null, TestGame.Save((SaveKeys.currentEra, 2), (SaveKeys.statBoxesOpen, 5L)));
		Player.Run(3f);
		Assert.Null(MySocial.GetLeaderboardPlatformID(MyLeaderboards.BoxesAllTime));
		Assert.False(TestGame.Logged("submitScore"));
	}

	[Fact]
	public void CheatCheckReplacesEachImpossibleStat()
	{
		TestGame.Start(null, TestGame.Save((SaveKeys.statTimeOnlinePlayed, 1000d), (SaveKeys.statBoxesOpen, 500L),
			(SaveKeys.statMiningTapsAllTime, 90000L), (SaveKeys.statReinvests, 3L), (SaveKeys.statTasksCompleted, 100L)));
		// With 1000 seconds played, each CheatCheck replaces its stat: boxes and tasks with a
		// value from 2 to 49, mining taps with 100 to 4999, and reinvests with 0.
		foreach (MyLeaderboards lb in new[] { MyLeaderboards.BoxesAllTime, MyLeaderboards.MiningAllTime, MyLeaderboards.Resets25, MyLeaderboards.TasksCompleted })
			MySocial.CheatCheck(lb);

		PanelMain p = PanelMain.Instance;
		Assert.InRange(p._StatBoxesOpen, 2, 49);
		Assert.InRange(p._StatMiningTapsAllTime, 100, 4999);
		Assert.Equal(0, p._StatReinvests);
		Assert.InRange(p._StatTasksCompleted, 2, 49);
	}

	[Fact]
	public void AchievementsUnlockOnTheServiceAndTheSyncReconcilesBothSides()
	{
		TestGame.Start(null, TestGame.Save((SaveKeys.achievementTiers, "BoxesOpened:3")));
		// The saved tiers give BoxesOpened tier 3, and reporting MiningTaps unlocks it on the
		// service at once. Within five more seconds the sync unlocks boxes there and raises the
		// local MiningTaps tier to 2.
		Player.Run(0.5f);
		MySocial.ReportAchievement(AchievementType.MiningTaps);
		Player.Step();
		Assert.True(TestGame.Logged("[PlayGames] unlockAchievementSucceeded CgkIach_taps newlyUnlocked=True"));

		Player.Run(5f);
		Assert.True(TestGame.Logged("[PlayGames] unlockAchievement CgkIach_boxes"));
		Assert.Equal(2, Achieve(AchievementType.MiningTaps).tierUnlocked);

		MySocial.ReportAchievement(AchievementType.InvestmentsOwned);
		Player.Step();
		// A manual sync after reporting InvestmentsOwned raises its tier to 2 and saves it into
		// achievementTiers.
		MySocial.SyncAchievementsManual();
		Assert.Equal(2, Achieve(AchievementType.InvestmentsOwned).tierUnlocked);
		Assert.Contains("InvestmentsOwned:2", MySettings.Load(SaveKeys.achievementTiers, string.Empty));
	}

	[Fact]
	public void NoAchievementSyncWhenDisabled()
	{
		// With syncAchievementDisabled set, nothing reaches the boxes achievement, and the
		// MiningTaps tier stays 0 even after a manual sync.
		TestGame.Start(null, TestGame.Save((SaveKeys.achievementTiers, "BoxesOpened:3"), (SaveKeys.syncAchievementDisabled, true)));
		Player.Run(0.5f);
		MySocial.ReportAchievement(AchievementType.MiningTaps);
		Player.Run(5.5f);
		MySocial.SyncAchievementsManual();

		Assert.False(TestGame.Logged("CgkIach_boxes"));
		Assert.Equal(0, Achieve(AchievementType.MiningTaps).tierUnlocked);
	}

	[Fact]
	public void ShareRoomSnapWritesAPngAndSharesItNahGivesZero()
	{
		// An old shareRoom file is placed first; after sharing, exactly one shareRoom file is
		// left.
		TestGame.Start(null, folder => File.WriteAllText(Path.Combine(folder, "shareRoomOld.png"), "old"));
		Player.Run(0.5f);
		GameObject tasks = PanelMain.Instance._WidgetTaskParent.gameObject;
		int result = -1;
		// While the share popup is up, the tasks and the box are hidden. Confirming writes a PNG
		// as tall as the screen, opens the native share with the Share Stats chooser, reports 1
		// and shows them again.
		MySocial.Instance.ShareRoom(MySocial.ShareRoomSource.Stats, r => result = r);
		Assert.False(tasks.activeSelf);
		Assert.False(GameObject.Find("ShippingBox").activeSelf);
		PopupWindow.Instance.OnButton(3);
		Player.Run(0.5f);

		string[] shots = Directory.GetFiles(TestGame.SaveFolder, "shareRoom*");
		Assert.Single(shots);
		var tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
		Assert.True(tex.LoadImage(File.ReadAllBytes(shots[0]), false));
		Assert.Equal(Screen.height, tex.height);
		Assert.True(TestGame.Logged("[Share] shareWithNativeShareIntent chooser=\"Share Stats\""));
		Assert.Equal(1, result);
		Assert.True(tasks.activeSelf);
		Assert.True(GameObject.Find("ShippingBox").activeSelf);

		// The delayed share hides them after its 1 s delay. Button 1 cancels, reports 0, shows
		// them again and shares nothing more.
		MySocial.Instance.ShareRoomDelayed(MySocial.ShareRoomSource.News, 1f, r => result = r);
		Player.Run(1.1f);
		Assert.False(tasks.activeSelf);
		PopupWindow.Instance.OnButton(1);
		Assert.Equal(0, result);
		Assert.True(tasks.activeSelf);
		Assert.Equal(1, Count("[Share] share"));
	}
}
