/*
 * Checks the game's banner ads and its analytics, attribution and purchase tracking by reading
 * what the stubs write to the log. Each test first calls TestGame.Start, then calls game code
 * directly and, where timing matters, advances the frame loop with Player.Run, whose fixed 1/30 s
 * frames make waits exact. Asserts read logged lines, the task panel's height through TaskY, and
 * _Hb in PanelMain and the saved hyperbits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class BannerAnalyticsTests
{
	/// <summary>
	/// Expected at 51 while a banner shows and back at 0 once it is gone, in the banner tests
	/// below.
	/// </summary>
	static float TaskY { get { return PanelMain.Instance._WidgetTaskParent.transform.localPosition.y; } }

	static int Count(string text)
	{
		// Matches by substring, so every show request counts whatever options follow its name.
		return TestGame.Logs.Count(l => l.Contains(text));
	}

	[Fact]
	public void BannerRaisesTheUiAndPaysTheRewardWhenItEnds()
	{
		TestGame.Start();
		AdBannerManager.Instance.ShowBannerAd();
		Player.Run(1.5f);

		Assert.True(TestGame.Logged("[Heyzap] ShowWithOptions position=bottom"));
		Assert.Equal(51f, TaskY);
		Assert.StartsWith("Ad showing", TestGame.Text("LabelReward"));

		// BannerAdSeconds plus 5 s takes the banner past its full time, so it must be destroyed,
		// the panel lowered and the reward of 2 held both in PanelMain and in the save.
		Player.Run(GameVars.BannerAdSeconds + 5f);
		Assert.True(TestGame.Logged("[Heyzap] Destroy"));
		Assert.Equal(0f, TaskY);
		Assert.Equal(2L, PanelMain.Instance._Hb);
		Assert.Equal(2L, MySettings.Load(SaveKeys.hyperbits, 0L));
	}

	[Fact]
	public void BannerWithRewardOffOrClosedEarlyPaysNothing()
	{
		TestGame.Start();
		// Neither a full-length banner shown with these arguments nor one closed after 2 s may pay
		// anything or leave the panel raised.
		AdBannerManager.Instance.ShowBannerAd(false, true);
		Player.Run(GameVars.BannerAdSeconds + 7f);
		Assert.True(TestGame.Logged("[Heyzap] Destroy"));

		AdBannerManager.Instance.ShowBannerAd();
		Player.Run(2f);
		AdBannerManager.Instance.CloseBannerAd();
		Player.Run(GameVars.BannerAdSeconds + 7f);

		Assert.Equal(0f, TaskY);
		Assert.Equal(0L, PanelMain.Instance._Hb);
		Assert.Equal(0L, MySettings.Load(SaveKeys.hyperbits, 0L));
	}

	[Fact]
	public void BannerErrorsRetryTwiceTenSecondsApartThenFail()
	{
		TestGame.Start();
		AdBannerManager.Instance.ShowBannerAd();
		// Each error must bring a new request about 10 s later: after 9.9 s (297 frames) the count
		// is still attempt, after 0.2 s more it is attempt + 1, so two errors make 3 requests.
		for (int attempt = 1; attempt <= 2; attempt++)
		{
			TestGame.Send("HZBannerAd", "SetCallback", "error");
			Player.Run(9.9f);
			Assert.Equal(attempt, Count("[Heyzap] ShowWithOptions"));
			Player.Run(0.2f);
			Assert.Equal(attempt + 1, Count("[Heyzap] ShowWithOptions"));
		}
		// A third error brings no fourth request; instead the NO AD popup is logged, requesting
		// stops and nothing is paid.
		TestGame.Send("HZBannerAd", "SetCallback", "error");
		Player.Run(GameVars.BannerAdSeconds + 7f);

		Assert.Equal(3, Count("[Heyzap] ShowWithOptions"));
		Assert.True(TestGame.Logged("PopupWindow: [Main] NO AD"));
		Assert.False(AdBannerManager.isRequesting);
		Assert.Equal(0f, TaskY);
		Assert.Equal(0L, PanelMain.Instance._Hb);
	}

	[Fact]
	public void AnalyticsEventsReachTheirServices()
	{
		TestGame.Start();
		// An event without parameters is expected in Flurry only; with parameters it goes to Unity
		// Analytics too, its pairs logged in the order given.
		MyFlurry.LogEvent(FlurryEvent.ResetGame);
		MyFlurry.LogEvent(FlurryEvent.ShareStart, FlurryParams.Type, "Chooser");
		MyFlurry.LogEvent(FlurryEvent.HbSpend, FlurryParams.Type, "a", FlurryParams.Source, "b", FlurryParams.Amount, "c",
			FlurryParams.Era, "d", FlurryParams.Level, "e");
		MyAnalytics.DesignEvent("Share:Start");
		MyAnalytics.DesignEvent("Reinvest", 2.5f);
		MyAnalytics.Instance.SetUserInfo(Gender.Female, 1990);
		MyAnalytics.ApplovinEvent("share");
		MyAnalytics.ApplovinEvent("invite", "count", "3", "era", "Modern");

		Assert.True(TestGame.Logged("[Flurry] logEvent ResetGame timed=False"));
		Assert.False(TestGame.Logged("[UnityAnalytics] CustomEvent ResetGame"));
		Assert.True(TestGame.Logged("[Flurry] logEvent ShareStart timed=False Type=Chooser"));
		Assert.True(TestGame.Logged("[UnityAnalytics] CustomEvent ShareStart Type=Chooser"));
		Assert.True(TestGame.Logged("[Flurry] logEvent HbSpend timed=False Type=a Source=b Amount=c Era=d Level=e"));
		Assert.True(TestGame.Logged("[UnityAnalytics] CustomEvent HbSpend Type=a Source=b Amount=c Era=d Level=e"));
		Assert.True(TestGame.Logged("[GameAnalytics] NewDesignEvent Share:Start"));
		Assert.True(TestGame.Logged("[GameAnalytics] NewDesignEvent Reinvest 2.5"));
		Assert.True(TestGame.Logged("[UnityAnalytics] SetUserGender Female"));
		Assert.True(TestGame.Logged("[UnityAnalytics] SetUserBirthYear 1990"));
		Assert.True(TestGame.Logged("[AppLovin] TrackEvent share (no parameters)"));
		Assert.True(TestGame.Logged("[AppLovin] TrackEvent invite count=3 era=Modern"));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void AttributionEventsReachTheServicesTheirSwitchNames()
	{
		TestGame.Start();
		// Kochava must log 3 of these four events and AppLovin only the share and tutorial ones,
		// while Facebook gets all four, the level event with its value 5.
		MyAnalytics.AttributionEvent(MyAttributionEvent.ShareResult, null, "Chooser");
		MyAnalytics.AttributionEvent(MyAttributionEvent.FBInvited, null, "3");
		MyAnalytics.AttributionEvent(MyAttributionEvent.CompletedTutorial, null, "done");
		MyAnalytics.AttributionEvent(MyAttributionEvent.AchievedLevel, 5f, "Modern", "level2");

		Assert.True(TestGame.Logged("[Kochava] SendEvent ShareResult {\"type\":\"Chooser\"}"));
		Assert.True(TestGame.Logged("[AppLovin] TrackEvent share"));
		Assert.True(TestGame.Logged("[Facebook] LogAppEvent ShareResult value=none param1=Chooser"));
		Assert.True(TestGame.Logged("[Kochava] SendEvent FBInvited {\"amount\":\"3\"}"));
		Assert.True(TestGame.Logged("[Facebook] LogAppEvent FBInvited value=none param1=3"));
		Assert.True(TestGame.Logged("[Kochava] SendEvent completed_tutorial done"));
		Assert.True(TestGame.Logged("[AppLovin] TrackEvent tutorial"));
		Assert.True(TestGame.Logged("[Facebook] LogAppEvent fb_mobile_tutorial_completion value=none param1=done"));
		Assert.True(TestGame.Logged("[Facebook] LogAppEvent fb_mobile_level_achieved value=5 param1=Modern param2=level2"));
		Assert.Equal(3, Count("[Kochava]"));
		Assert.Equal(2, Count("[AppLovin] TrackEvent"));
	}

	[Fact]
	public void OnlyAPaidPurchaseIsTracked()
	{
		TestGame.Start();
		// With no paid purchase the attempt fails and must track nothing; OnButton(2) answers the
		// failure popup before the retry.
		MyIAP.PurchaseSku(IAPsku.OfflinePermModern, IAPSource.InvestMakePerm);
		Assert.True(TestGame.Logged("PopupWindow: [Main] PURCHASE FAILED"));
		Assert.False(TestGame.Logged("[GameAnalytics] NewBusinessEventGooglePlay"));
		Assert.False(TestGame.Logged("[Kochava] SendEvent IAPSuccess"));
		PopupWindow.Instance.OnButton(2);

		// Once paid, the same purchase is tracked by four services; GameAnalytics gets 2990, 1000
		// times the 2.99 the others get.
		Unibiller.PayNextPurchaseForTest();
		MyIAP.PurchaseSku(IAPsku.OfflinePermModern, IAPSource.InvestMakePerm);

		Assert.True(TestGame.Logged("[GameAnalytics] NewBusinessEventGooglePlay currency=USD amount=2990 itemType=OfflinePermModern"));
		Assert.True(TestGame.Logged("[AppLovin] TrackEvent iap amount=2.99 currency=USD"));
		Assert.True(TestGame.Logged("[Kochava] SendEvent IAPSuccess {\"sku\":\"OfflinePermModern\",\"currency\":\"USD\",\"amount\":2.99}"));
		Assert.True(TestGame.Logged("[Facebook] LogPurchase 2.99 USD sku=OfflinePermModern source=InvestMakePerm outofmoney=False"));
		Assert.True(MySettings.Load(SaveKeys.offlinePermOwned, false));
	}
}
