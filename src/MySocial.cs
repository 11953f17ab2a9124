/*
 * Connects the game to Facebook and Google Play Games. On mobile it starts the Facebook SDK and
 * reports app activation at launch and on each resume, logs events and purchases, and runs friend
 * invites that keep a de-duplicated list of invited IDs. A per-era table of DB_GameCenter rows
 * maps the game's leaderboard and achievement enums to Play Games IDs; Update pushes current stats
 * to those leaderboards every minute, and after sign-in achievements are reconciled in both
 * directions. Sharing hides some HUD items, confirms with the player, writes a screenshot PNG to
 * persistent storage, opens the Android share sheet, then restores the HUD. While the component is
 * enabled, Play Games results, including cloud snapshots, are forwarded to other game singletons.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Linq;
using BreakInfinity;

public class MySocial : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last instance to wake wins; the static methods below do not read it.
    /// </summary>
    public static MySocial Instance = null;

    /// <summary>
    /// Seconds added to Time.time after each push, so with 60 the pushes come at launch+2s,
    /// launch+62s, launch+122s and so on.
    /// </summary>
    float _timeUpdateWait = 60f;                                 //how often we should update the scores
    /// <summary>
    /// Time.time after which Update next pushes scores; Start sets it 2 seconds ahead so the first
    /// push comes just after launch.
    /// </summary>
    float _timerUpdateLeaderboards;

    /// <summary>
    /// Pairs a leaderboard enum value with its table row.
    /// </summary>
    public class LBItem
    {
        public MyLeaderboards type;
        public DB_GameCenterRow row;
    }

    /// <summary>
    /// Recipient IDs from successful app requests, kept without duplicates in memory; FBInviteNext
    /// passes them as the exclude list so the dialog does not offer them again.
    /// </summary>
    List<string> _invitedIDs = new List<string>();
    /// <summary>
    /// Set when an invite must wait for a login. It stays set after a failed or cancelled login, so
    /// a later successful login through FBLoginCallback still opens the invite dialog.
    /// </summary>
    bool _fbAutoInvite = false;

    /// <summary>
    /// Where a share began; ShareScreenshotCR picks the share text from it. FPNews and SBSale share
    /// one text, Social and Email fall to the default room text, and Stats alone skips the camera
    /// sound and one-second pause.
    /// </summary>
    public enum ShareRoomSource
    {
        Social,
        Email,
        Stats,
        News,
        Reinvest,
        FPNews,
        SBSale,
    };

    void Awake() {
        Instance = this;
        Prime31.EtceteraAndroidManager.promptCancelledEvent += EtceteraManager_promptCancelledEvent;
    }

    void EtceteraManager_promptCancelledEvent() {
    }

    // Use this for initialization
    void Start () {

        // Facebook work runs only on mobile; activation is queued right away if the SDK is ready,
        // otherwise from the Init callback once it finishes.
        if (Application.isMobilePlatform)
        {
            if (FB.IsInitialized)
            {
                StartCoroutine(FBActivateAppCR());
            }
            else
            {
                FB.Init(() =>
                {
                    StartCoroutine(FBActivateAppCR());                    
                });
            }
        }

        //did we ever try to auto-login
        if (!MySettings.HasKey(SaveKeys.GPlayAutoLogin))
        {
            // On first run the flag is stored as false before trying, so a sign-in that fails or
            // is abandoned leaves auto-login off; GPG_authenticationSucceededEvent sets it true on
            // success.
            MySettings.Save(SaveKeys.GPlayAutoLogin, false);
            D.LogD("[MySocial] First Run : PlayGames Try to auto-login");
            Prime31.PlayGameServices.authenticate();    //sign in to google play here on first run only
        }
        else
        {
            // On later runs sign-in is attempted only if the last stored outcome was true; the
            // failure and sign-out handlers write false.
            var bAutoLogin = MySettings.Load(SaveKeys.GPlayAutoLogin, false);
            D.LogD("[MySocial] PlayGamesAutoLogin={0}", bAutoLogin);
            if (bAutoLogin)
            {
                Prime31.PlayGameServices.authenticate();
            }
        }

        // First leaderboard push comes 2 seconds after start; Update then spaces pushes by
        // _timeUpdateWait.
        _timerUpdateLeaderboards = Time.time + 2f;

    }


    /// <summary>
    /// Shared by Start and OnApplicationPause; FB.ActivateApp is called after three end-of-frame
    /// yields.
    /// </summary>
    IEnumerator FBActivateAppCR()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        FB.ActivateApp();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!Application.isMobilePlatform) { return; }
        // Resumes within the first two seconds of Time.time are ignored, leaving that window to
        // the activation Start queues.
        if (Time.time < 2f) { return; }

        // Only a resume (pauseStatus false) reports activation; going to the background does
        // nothing.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                StartCoroutine(FBActivateAppCR());
            }
            else
            {
                FB.Init(() =>
                {
                    StartCoroutine(FBActivateAppCR());
                });
            }
        }
    }

    /// <summary>
    /// Passes straight to FB.LogAppEvent on mobile and drops the event elsewhere; value may be
    /// null.
    /// </summary>
    public void FBLogEvent(string eventName, float? value, Dictionary<string, object> dict)
    {
        if (!Application.isMobilePlatform) { return; }
        FB.LogAppEvent(
            eventName,
            value,
            dict
        );
    }

    /// <summary>
    /// Same mobile-only forwarding as FBLogEvent, for purchases.
    /// </summary>
    public void FBLogPurchase(float amount, string currency, Dictionary<string, object> dict)
    {
        if (!Application.isMobilePlatform) { return; }
        FB.LogPurchase(
            amount,
            currency,
            dict
        );
     }
    
    /// <summary>
    /// Invite entry point: an error popup if the SDK is not initialized, a user_friends login when
    /// logged out with the dialog deferred to FBLoginCallback, else the dialog at once.
    /// </summary>
    public void FBInviteStart()
    {
        if (!Application.isMobilePlatform) { return; }

        if (!FB.IsInitialized)
        {
            // FB.IsInitialized is false both before Init completes and after it fails, so this
            // message covers both.
            PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "ERROR", "Facebook couldn't initialize. Please try restarting app and make sure you have a data connection.");
            return;
        }
        
        if (!FB.IsLoggedIn)
        {
            _fbAutoInvite = true;

            var perms = new List<string>() { "user_friends" };
            FB.LogInWithReadPermissions(perms, FBLoginCallback);
        }
        else
        {
            FBInviteNext();
        }
    }

    /// <summary>
    /// Revokes the app's permissions through the Graph API and logs out locally; LogOut runs at
    /// once, without waiting for the API callback.
    /// </summary>
    void FBRemovePerms()
    {
        FB.API("me/permissions", HttpMethod.DELETE, FBRemovePermissionCallback);
        FB.LogOut();
    }

    void FBRemovePermissionCallback(IGraphResult result)
    {
        if (!String.IsNullOrEmpty(result.Error))
        {
            D.LogD("[MySocial] FB Error Response: {0}", result.Error);
        }
        else
        {
            D.LogD("[MySocial] FB RemovePermissionCallback was successful! Result: {0}", result.RawResult);
        }
    }

    /// <summary>
    /// Three outcomes: a non-empty error, no error while still logged out (treated as the player
    /// cancelling), or logged in.
    /// </summary>
    void FBLoginCallback(ILoginResult result)
    {
        if (!String.IsNullOrEmpty(result.Error))
        {
            D.LogD("[MySocial] FB FBLoginCallback: Error Response: {0}", result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            D.LogD("[MySocial] FB FBLoginCallback: Login cancelled by Player");
        }
        else
        {
            D.LogD("[MySocial] FB FBLoginCallback: Login was successful!");

            //was this an auto-invite legacy version login, then carry on with the invite
            if (_fbAutoInvite)
            {
                _fbAutoInvite = false;
                FBInviteNext();
            }
        }
    }


    /// <summary>
    /// Lists invitable friends; the callback sends a request only to entries whose name contains
    /// "Tester".
    /// </summary>
    void FBGetFriendsList()
    {
        FB.API("me/invitable_friends", HttpMethod.GET, FBGetFriendsListCallback);
    }

    void FBGetFriendsListCallback(IGraphResult result)
    {
        if (result == null)
        {
            return;
        }

        // Any non-null Error, even an empty string, takes the error branch here.
        if (result.Error != null)
        {
            D.LogD("[MySocial] FB FBGetFriendsListCallback: Error {0}", result.Error);
        }
        else
        {
            D.LogD("[MySocial] FB FBGetFriendsListCallback: {0}", result.RawResult);
            var json = result.RawResult;
            var dict = Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            // Expects a top-level "data" array whose entries are dictionaries holding "name" and
            // "id".
            var friendsList = (IEnumerable<object>)dict["data"];
            D.LogD("[MySocial] FB Total Friends {0}", friendsList.Count());

            //Iterate through a list of friends and see if any one of them is the test account
            foreach (Dictionary<string, object> p in friendsList)
            {
                // Each matching entry gets its own single-recipient request, so two matching names
                // make two separate AppRequest calls.
                if (p["name"].ToString().Contains("Tester"))
                {
                    D.LogD("[MySocial] FB Found Tester {0}", p.ToPrettyString());
                    
                    //only send an app request to the test account
                    var tmpIDs = new string[] { p["id"].ToString() };

                    FB.AppRequest("Come mine some virtual bitcoins in Bitcoin Billionaire with me!",
                        tmpIDs, null, null, null, string.Empty, "Invite to play Bitcoin Billionaire!", FBInviteRequestCallback);

                }
            }
        }
    }

    /// <summary>
    /// Recipients are chosen by the player; the filter limits the list to friends without the app,
    /// and IDs already recorded are excluded.
    /// </summary>
    void FBInviteNext()
    {
        //Display the invitation dialog.
        var filters = new List<object>() { "app_non_users", };
        string[] newInvites = _invitedIDs.ToArray();

        FB.AppRequest("Come mine some virtual bitcoins in Bitcoin Billionaire with me!",
            null, filters, newInvites, null, string.Empty, "Invite to play Bitcoin Billionaire!", FBInviteRequestCallback);
    }

    /// <summary>
    /// On success the recipients in result.To are merged into _invitedIDs. Example: list {a}, To
    /// {a, b} adds only b, fires one "invite" analytics event and hands {a, b} on. A null result,
    /// an error or a cancel records nothing.
    /// </summary>
    void FBInviteRequestCallback(IAppRequestResult result)
    {
        if (result == null)
        {
            return;
        }

        if (!String.IsNullOrEmpty(result.Error))
        {
            D.LogD("[MySocial] FB FBInviteRequestCallback: Error: {0}", result.Error);
        }
        else if (result.Cancelled)
        {
            D.LogD("[MySocial] FB FBInviteRequestCallback: Request cancelled");
        }
        else
        {
            D.LogD("[MySocial] FB FBInviteRequestCallback: Request sent\n{0}", result.RawResult);
            D.LogD("[MySocial] FB FBInviteRequestCallback: Total Invites {0}", result.To.Count());

            //add the newly invited to our list
            foreach (string id in result.To)
            {
                if (!_invitedIDs.Contains(id.ToString()))
                {
                    _invitedIDs.Add(id.ToString());
                    D.LogD("[MySocial] FB FBInviteRequestCallback: Added New Invites {0}", id.ToString());
                    MyAnalytics.ApplovinEvent("invite");
                }
            }

            // Called after every successful send, with the whole cumulative list, even when no new
            // ID was added.
            AppFreeStuff.Instance.OnInvitedUsers(_invitedIDs);
        }
    }

    /// <summary>
    /// For all "Leaderboards" update their scores through gamecenter / google play
    /// </summary>
    void UpdateLeaderboards()
    {
        // Row era must equal the current era exactly; unlike achievements, era 0 rows are not
        // shared across eras.
        foreach (DB_GameCenterRow row in DB_GameCenter.Instance.Rows)
        {
            if (row._Type != "Leaderboard") { continue; }
            if (row._Era != (int)EraManager.currentEra) { continue; }

            ReportScoreByGCItem(row);
        }
    }

    // Update is called once per frame
    void Update () 
	{
        // Time-gated so Play Games is hit once per interval rather than every frame.
        if (Time.time > _timerUpdateLeaderboards)
        {
            UpdateLeaderboards();
            _timerUpdateLeaderboards = Time.time + _timeUpdateWait;
        }
	}


    /// <summary>
    /// Returns the first current-era leaderboard row whose _TYPEID parses to lb, or null; rows
    /// whose _TYPEID does not parse (including null) are skipped by the empty catch.
    /// </summary>
    static DB_GameCenterRow FindGCLeaderboard(MyLeaderboards lb)
    {
        foreach (DB_GameCenterRow row in DB_GameCenter.Instance.Rows)
        {
            if (row._Era != (int)EraManager.currentEra) { continue; }   //skip online items pertaining to other era
            if (row._Type != "Leaderboard") { continue; }               //skip acheivements

            try
            {
                var enumVal = (MyLeaderboards)Enum.Parse(typeof(MyLeaderboards), row._TYPEID);
                if (enumVal == lb)
                {
                    return row;
                }
            }
            catch { }
        }

        return null;
    }

    /// <summary>
    /// Matches on _GoogleID alone, ignoring type and era; the first matching row wins.
    /// </summary>
    static DB_GameCenterRow FindByStoreID(string id)
    {
        foreach (DB_GameCenterRow row in DB_GameCenter.Instance.Rows)
        {
            if (row._GoogleID == id)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first achievement row for type in the current era or era 0 and unlocks its Play
    /// Games ID. When not signed in nothing is sent and the loop still stops at that row.
    /// </summary>
    public static void ReportAchievement(AchievementType type)
    {
        foreach (DB_GameCenterRow row in DB_GameCenter.Instance.Rows)
        {
            if (row._Era != (int)EraManager.currentEra && row._Era != 0) { continue; }  //skip online items pertaining to other era
            if (row._Type != "Achievement") { continue; }

            try
            {
                var enumVal = (AchievementType)Enum.Parse(typeof(AchievementType), row._TYPEID);
                if (enumVal == type)
                {
                    D.LogD("[MySocial] Reporting Achievement: {0} RowID: {1}", row._Name, row._ID);
                    if (Prime31.PlayGameServices.isSignedIn())
                    {
                        Prime31.PlayGameServices.unlockAchievement(row._GoogleID, true);
                    }
                    break;
                }
            }
            catch { }
         }
    }

    /// <summary>
    /// Only logs the metadata of every leaderboard while signed in.
    /// </summary>
    public static void GetLeaderboardList()
    {
        if (Prime31.PlayGameServices.isSignedIn())
        {
            var leaderboardMeta = Prime31.PlayGameServices.getAllLeaderboardMetadata();
            foreach(var item in leaderboardMeta)
            {
                D.LogD("[MySocial] LBData: title {0} order {1} leaderboardId {2} iconUrl {3}", item.title, item.order, item.leaderboardId, item.iconUrl);
            }
        }
    }

    /// <summary>
    /// Returns null and warns when the current era has no row for lb.
    /// </summary>
    public static string GetLeaderboardPlatformID(MyLeaderboards lb)
    {
        //find our leaderboard mapping
        var row = FindGCLeaderboard(lb);
        if (row == null)
        {
            Debug.LogWarning("[MySocial] Can't Find Leaderboard: " + lb);
            return null;
        }

        return row._GoogleID;
    }

    /// <summary>
    /// Starts an asynchronous load; the scores arrive through GPG_loadScoresSucceededEvent and go
    /// to AppSocial. The row is returned even when not signed in, and null only when no mapping
    /// exists. bSilent suppresses the sign-in prompt.
    /// </summary>
    public static DB_GameCenterRow GetLeaderboardScores(MyLeaderboards lb, bool showFriends, bool bSilent)
    {
        //find our leaderboard mapping
        var row = FindGCLeaderboard(lb);
        if (row == null)
        {
            Debug.LogWarning("[MySocial] Can't Find Leaderboard: " + lb);
            return null;
        }

        if (Prime31.PlayGameServices.isSignedIn())
        {
            //get the leader board stuff here
            Prime31.PlayGameServices.loadScoresForLeaderboard(row._GoogleID
                                                              , Prime31.GPGLeaderboardTimeScope.AllTime
                                                              , showFriends, true);
        }
        else
        {
            if (!bSilent)
            {
                PlayGamesLoginCheck(true);
            }
        }

        return row;
    }

    /// <summary>
    /// Unlike ReportScoreByGCItem there is no score &gt; 0 check, so zero and negative scores are
    /// submitted too.
    /// </summary>
    public static void ReportScoreByLB(MyLeaderboards lb, long score)
    {
        var row = FindGCLeaderboard(lb);
        if (row == null)
        {
            Debug.LogWarning("[MySocial] Can't Find Leaderboard: " + lb);
            return;
        }
        
        D.LogD("[MySocial] Reporting Score: {0} - {1}", row._Name, score);
        if (Prime31.PlayGameServices.isSignedIn())
        {
            Prime31.PlayGameServices.submitScore(row._GoogleID, score, string.Empty);
        }
    }

    /// <summary>
    /// Compares a stat with a ceiling derived from online play time and overwrites it when
    /// exceeded. With 1000 seconds: boxes 110, taps 82500, resets 0.83, tasks 78.33. Other
    /// leaderboards are left untouched.
    /// </summary>
    public static void CheatCheck(MyLeaderboards lb)
    {
        decimal dMin;
        decimal dTime = (decimal)PanelMain.Instance._StatTimeOnlinePlayed;

        switch (lb)
        {
            case MyLeaderboards.BoxesAllTime:
                dMin = dTime / 10.0m * 1.1m;           //every 10 seconds 1.1 boxes should be opened
                if (PanelMain.Instance._StatBoxesOpen > dMin)
                {
                    D.Log("[MySocial] *Box Cheat Detected");
                    // Random.Range with ints excludes the upper bound, so the new value is 2 to
                    // 49.
                    PanelMain.Instance._StatBoxesOpen = UnityEngine.Random.Range(2, 50);      //replace random new stat
                }
                break;
            case MyLeaderboards.MiningAllTime:
                // Allows 75 taps per second plus a 10% margin; 1000 seconds gives 82500.
                dMin = dTime * 75.0m * 1.1m;
                if (PanelMain.Instance._StatMiningTapsAllTime > dMin)
                {
                    D.Log("[MySocial] *Tap Cheat Detected");
                    PanelMain.Instance._StatMiningTapsAllTime = UnityEngine.Random.Range(100, 5000);      //replace random new stat
                }
                break;
            case MyLeaderboards.Resets25:
                dMin = dTime / 1200.0m;             //every 1200 seconds
                if (PanelMain.Instance._StatReinvests > dMin)
                {
                    D.Log("[MySocial] *Reset Cheat Detected");
                    // Truncates to the whole number of resets allowed: 3000 seconds gives 2.5,
                    // stored as 2.
                    PanelMain.Instance._StatReinvests = (int)dMin;
                }
                break;
            case MyLeaderboards.TasksCompleted:
                dMin = dTime / 15.0m * 1.1m + 5;      //every 15 seconds 1.1 tasks completed should be possible
                if (PanelMain.Instance._StatTasksCompleted > dMin)
                {
                    D.Log("[MySocial] *Task Cheat Detected");
                    // With a 78.33 ceiling the bound is min(78.33, 50) cast to 50, so the value is
                    // 2 to 49.
                    PanelMain.Instance._StatTasksCompleted = UnityEngine.Random.Range(2, (int)Math.Min(dMin, 50m));      //replace random new stat
                }
                break;
        }
    }

    /// <summary>
    /// Resolves the row's _TYPEID to a leaderboard, picks the matching stat and submits it. Rows
    /// that do not parse return quietly, and enum values outside the four cases keep score 0, so
    /// nothing is sent.
    /// </summary>
    public static void ReportScoreByGCItem(DB_GameCenterRow row)
    {
        MyLeaderboards enumVal;
        try
        {
            enumVal = (MyLeaderboards)Enum.Parse(typeof(MyLeaderboards), row._TYPEID);
        }
        catch
        {
            return;
        }

        long score = 0;
        switch (enumVal)
        {
            case MyLeaderboards.BoxesAllTime:
                score = PanelMain.Instance._StatBoxesOpen;
                break;
            case MyLeaderboards.MiningAllTime:
                score = PanelMain.Instance._StatMiningTapsAllTime;
                break;
            case MyLeaderboards.Resets25:
                score = PanelMain.Instance._StatReinvests;
                break;
            case MyLeaderboards.TasksCompleted:
                score = PanelMain.Instance._StatTasksCompleted;
                break;
        }

        //submit score for the given leaderboard
        if (score > 0)
        {
            // Missing IDs are warned about only when there is a positive score to send.
            if (string.IsNullOrEmpty(row._GoogleID))
            {
                D.LogW("[MySocial] Missing GPlay ID for {0} Era {1}", row._TYPEID, row._Era);
                return;
            }

            if (Prime31.PlayGameServices.isSignedIn())
            {
                Prime31.PlayGameServices.submitScore(row._GoogleID, score, string.Empty);
            }
        }
    }

    /// <summary>
    /// Shows every leaderboard when signed in; otherwise offers the sign-in prompt.
    /// </summary>
    public static void OpenLeaderboards()
    {
        if (Prime31.PlayGameServices.isSignedIn())
        {
            Prime31.PlayGameServices.showLeaderboards();
        }
        else
        {
            PlayGamesLoginCheck(true);
        }
    }

    /// <summary>
    /// Returns true only when already signed in. The prompt's answer arrives later, so the call
    /// returns false even when the player then taps YES and signs in.
    /// </summary>
    public static bool PlayGamesLoginCheck(bool bShowPrompt = true)
    {
        if (Prime31.PlayGameServices.isSignedIn()) { return true; }

        if (!bShowPrompt) { return false; }

        var msg = "You must be signed into Google Play Game Services for this operation.\n\n" +
                  "Would you like to try now?";

        PopupWindow.Instance.Show(PopupWindowStyle.Phone, "Not Signed In", msg, string.Empty, "NAH", string.Empty, "YES!", (btnID, btnString) =>
        {
            // 3 is the slot given the "YES!" label; any other button just closes the popup.
            if (btnID == 3)
            {
                D.LogD("[MySocial] PlayGamesLoginCheck::Trying to authenticate on GPlay");
                Prime31.PlayGameServices.authenticate();
            }
        });
        return false;
    }


    /// <summary>
    /// Unlike OpenLeaderboards, this does nothing when not signed in and shows no prompt.
    /// </summary>
    public static void OpenLeaderboard(MyLeaderboards lb)
    {
        var row = FindGCLeaderboard(lb);
        if (row == null)
        {
            Debug.LogWarning("[MySocial] Can't Find Leaderboard: " + lb);
            return;
        }

        if (Prime31.PlayGameServices.isSignedIn())
        {
            Prime31.PlayGameServices.showLeaderboard(row._GoogleID);
        }        
    }

    /// <summary>
    /// Maps a Play Games ID to a local achievement: row by ID, non-empty type ID, current era or
    /// era 0, parse to AchievementType, then AchievementSystem lookup. Any failing step returns
    /// null.
    /// </summary>
    static MenuItemAchieve FindAchievementMenuItemByStoreId(string id)
    {
        var row = MySocial.FindByStoreID(id);
        if (row == null)
        {
            Debug.LogWarning("[MySocial] FindAchievementByStoreId Can't Find id: " + id);
            return null;
        }
        if (string.IsNullOrEmpty(row._TYPEID))
        {
            Debug.LogWarning("[MySocial] FindAchievementByStoreId no type ID for " + id);
            return null;
        }
        if (row._Era != (int)EraManager.currentEra && row._Era != 0) { return null; }  //skip online items pertaining to other era

        try
        {
            //get the enum type
            var type = (AchievementType)Enum.Parse(typeof(AchievementType), row._TYPEID);
            return AchievementSystem.Instance.FindAchievementByType(type);
        }
        catch { }

        return null;
    }

    /// <summary>
    /// Clears the guard so a sync runs even if one already ran this session.
    /// </summary>
    public static void SyncAchievementsManual()
    {
        syncChecked = false;
        SyncAchievementsAndroid();
    }

    /// <summary>
    /// Static guard, so the sync after each sign-in runs only once per process unless
    /// SyncAchievementsManual clears it; it is set before fetching, so a null metadata list still
    /// counts as done.
    /// </summary>
    static bool syncChecked = false;
	static void SyncAchievementsAndroid()
	{
        if (syncChecked) return;

        syncChecked = true;
        var achievements = Prime31.PlayGameServices.getAllAchievementMetadata();
        if (achievements == null) {
            return;
        }
            
        foreach (Prime31.GPGAchievementMetadata achv in achievements)
        {
            var bUnlocked = achv.state == Prime31.GPGAchievementState.Unlocked;
            SyncCheckItem(achv.achievementId, bUnlocked);
        }
    }

    /// <summary>
    /// Client unlock means every tier is unlocked. If client and server agree nothing happens;
    /// client-only unlocks are reported, server-only unlocks are applied quietly. Example:
    /// tierUnlocked 3 of tierTotal 3 with the server locked reports it. The saved setting turns off
    /// both directions.
    /// </summary>
    public static void SyncCheckItem(string storeID, bool serverUnlocked)
    {
        //if tracking is disabled then just exit early
        if (MySettings.Load(SaveKeys.syncAchievementDisabled, false)) { return; }

        var item = MySocial.FindAchievementMenuItemByStoreId(storeID);
        if (item == null) { return; }

        var bUnlock1 = item.tierUnlocked >= item.tierTotal;
        if (!serverUnlocked && bUnlock1)
        {
            // unlocked on client but not on server, report it
            MySocial.ReportAchievement(item.type);
        }

        if (serverUnlocked && !bUnlock1)
        {
            // achievement is unlocked on server but locked on client, fire locally
            AchievementSystem.Instance.QuietUnlock(item);
        }
    }

    /// <summary>
    /// Deletes earlier shareRoom PNGs, names the new file with Time.time so shares do not reuse a
    /// name, then chains capture and share.
    /// </summary>
    public void ShareScreenshot(ShareRoomSource source, ShareToLocations shareLocation, Action<int> aComplete)
    {
        ClearOutOldScreenshots();

        var fileName = "shareRoom" + Time.time + ".png";
        StartCoroutine(takeScreenShot(fileName, pathToImage =>
        {
            //whne this is done take the screen shot and send it to our method
            StartCoroutine(ShareScreenshotCR(source, shareLocation, pathToImage, aComplete));
        }));
    }

    /// <summary>
    /// Hands the handler the written file's path, or null when writing failed.
    /// </summary>
    public IEnumerator takeScreenShot(string filename, Action<string> completionHandler)
    {
        yield return StartCoroutine(getScreenShotTexture(tex =>
        {
            var path = Path.Combine(Application.persistentDataPath, filename);

            try
            {
                File.WriteAllBytes(path, tex.EncodeToPNG());
            }
            catch (Exception e)
            {
                PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "SCREENSHOT ERROR", e.Message);
                // With no path the share step finds no file and calls aComplete(0), so the hidden
                // UI is shown again.
                path = null;
            }
            // The texture is freed once encoding is done or has failed, before the handler runs.
            Destroy(tex);

            if (completionHandler != null)
                completionHandler(path);

        }));
    }

    /// <summary>
    /// Yields to the end of the frame so ReadPixels reads the finished frame at full screen size.
    /// </summary>
    public IEnumerator getScreenShotTexture(Action<Texture2D> completionHandler)
    {
        // I'm not sure this is necessary but Unity docs use it so I'm going to leave it in situ for the moment.
        yield return new WaitForEndOfFrame();

        // RGB24 stores no alpha, so the PNG is opaque.
        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        completionHandler(tex);
    }

    /// <summary>
    /// Debug.Test
    /// </summary>
    IEnumerator Debug_Test()
    {
        // Takes ten captures, each after three end-of-frame yields; the loop index in the name
        // keeps files distinct.
        for (var i = 0; i < 10; i++)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            var fileName = "shareRoom" + Time.time + i + ".png";
            StartCoroutine(takeScreenShot(fileName, pathToImage =>
            {
                D.LogD("[MySocial] Screenshot saved to: {0}", pathToImage);
            }));
        }
    }


    /// <summary>
    /// GetFiles matches shareRoom* and the Extension check keeps only exact ".png"; a file that
    /// fails to delete is skipped so the rest are still removed.
    /// </summary>
    void ClearOutOldScreenshots()
    {
        var info = new DirectoryInfo(Application.persistentDataPath);
        var fileInfo = info.GetFiles("shareRoom*").Where(p => p.Extension == ".png").ToArray();
        foreach (var file in fileInfo)
        {
            try
            {
                file.Attributes = FileAttributes.Normal;    // make sure file has no attributes so we can delete it
                File.Delete(file.FullName);
            }
            catch { }
        }
    }

    /// <summary>
    /// Calls aComplete with 0 when the file is missing and 1 otherwise; aComplete must not be null,
    /// which ShareScreen guarantees by always passing a lambda.
    /// </summary>
    public IEnumerator ShareScreenshotCR(ShareRoomSource source, ShareToLocations shareLocation, string pathToImage, Action<int> aComplete)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Every source but Stats plays the camera sound and waits one second before the share
        // step.
        if (source != ShareRoomSource.Stats)
        {
            SoundManager.PlaySound(SoundName.CameraFocusShoot);
            yield return new WaitForSeconds(1f);    //hack let user see beep before flash - no audio mixer just extra sound clips
        }

        // let's just make sure our image is there just for good measure
        if (!File.Exists(pathToImage))
        {
            aComplete(0);
            Debug.LogWarning("[MySocial] there is no screenshot avaialable at path: " + pathToImage);
            yield break;
        }

        D.LogD("[MySocial] Screenshot saved to: {0}", pathToImage);
        // The same link ends every message body below.
        const string url = "http://play.example/share";
        string subject = string.Empty;
        string title = string.Empty;
        string msg;
        
        switch (source)
        {
            case ShareRoomSource.News:
                title = "Share News";
                msg = "Check out the news in #BitcoinBillionaire!\n\n" +
                    "Want to play? " + url;
                subject = "Check out the news in Bitcoin Billionaire!";
                
                break;
            case ShareRoomSource.Stats:
                title = "Share Stats";
                msg = "Check out my stats in #BitcoinBillionaire!\n\n" +
                    "Want to play? " + url;
                subject = "Check out my stats in Bitcoin Billionaire!";
                
                break;
            case ShareRoomSource.FPNews:
            case ShareRoomSource.SBSale:
                title = "Share Sale";
                msg = "Check out the sale in #BitcoinBillionaire!\n\n" +
                    "Want to play? " + url;
                subject = "Check out the sale in Bitcoin Billionaire!";
                
                break;
            case ShareRoomSource.Reinvest:
                title = "Share Time";
                msg = "Check out my time in #BitcoinBillionaire!\n\n" +
                "Want to play? " + url;
                subject = "Check out my time in Bitcoin Billionaire!";
                
                break;
            default:
                title = "Share Room";
                msg = "Check out my room in #BitcoinBillionaire!\n\n" +
                "Want to play? " + url;
                subject = "Check out my room in Bitcoin Billionaire!";
                
                break;
        }

        // Only Chooser opens the native share intent; any other location still reports 1 without
        // sharing.
        if (shareLocation == ShareToLocations.Chooser)
        {
            Prime31.EtceteraAndroid.shareWithNativeShareIntent(msg, subject, title, pathToImage);
        }

        aComplete(1);
    }

    /// <summary>
    /// Extends the event time by the delay plus one second, then runs the full ShareRoom flow after
    /// fDelay.
    /// </summary>
    public void ShareRoomDelayed(ShareRoomSource source, float fDelay, Action<int> aComplete)
    {
        PanelMain.Instance.EventEnsureTime(fDelay + 1f);    // give plenty of time for the user to choose where to share
        StartCoroutine(ShareRoomDelayedCR(source, fDelay, aComplete));
    }

    IEnumerator ShareRoomDelayedCR(ShareRoomSource source, float fDelay, Action<int> aComplete)
    {
        yield return new WaitForSeconds(fDelay);
        ShareRoom(source, aComplete);
    }

    /// <summary>
    /// The completion always restores the hidden HUD items before passing the result on, whether
    /// the share worked or not; aComplete is optional.
    /// </summary>
    public void ShareScreen(ShareRoomSource source, Action<int> aComplete = null)
    {
        // flurry
        MyFlurry.LogEvent(FlurryEvent.ShareStart, FlurryParams.Type, source.ToString());
        MyAnalytics.DesignEvent("Share:Start:" + source.ToString());

        ShareScreenshot(source, ShareToLocations.Chooser, iRes =>
        {
            OnHideItemsForScreenShot(false);
            if (aComplete != null)
            {
                aComplete(iRes);
            }
        });
    }

    /// <summary>
    /// Does nothing while the phone is open, so both hiding and restoring are skipped in that
    /// state.
    /// </summary>
    private void OnHideItemsForScreenShot(bool isHide)
    {
        if (SmartPhone.Instance.isPhoneOpen)
        {
            return;
        }

        ShippingBox.SetVisible(isHide == false);
        PanelMain.Instance._WidgetTaskParent.gameObject.SetActive(isHide == false);
        PanelMain.Instance._LabelInvestStatus.gameObject.SetActive(isHide == false);
    }

    /// <summary>
    /// Closes the phone, extends event time, beeps and hides HUD items before asking; SNAP goes on
    /// to ShareScreen, any other button restores the HUD and reports 0.
    /// </summary>
    public void ShareRoom(ShareRoomSource source, Action<int> aComplete = null)
	{
        SmartPhone.Instance.ClosePhone();
        PanelMain.Instance.EventEnsureTime(10f);    // give plenty of time for the user to choose where to share
        SoundManager.PlaySound(SoundName.CameraBeep);

        OnHideItemsForScreenShot(true);

        PopupWindow.Instance.Show(
            PopupWindowStyle.Share,
            string.Empty,
            "SNAP a picture of your room to share or save!",
            string.Empty,
            "NAH", string.Empty, "SNAP!", (btnID, btnStr) =>
            {
                // 3 is the slot labelled "SNAP!".
                if (btnID == 3)
                {
                    ShareScreen(source, aComplete);
                }
                else
                {
                    OnHideItemsForScreenShot(false);
                    if (aComplete != null)
                    {
                        aComplete(0);
                    }
                }
            });
	}

	#region NA Play Stuff

	/// <summary>
	/// Subscribes to the Play Games events; OnDisable removes the same handlers.
	/// </summary>
	void OnEnable() 
	{
		Prime31.GPGManager.authenticationSucceededEvent += GPG_authenticationSucceededEvent;
		Prime31.GPGManager.authenticationFailedEvent += GPG_authenticationFailedEvent;
		Prime31.GPGManager.userSignedOutEvent += GPG_userSignedOutEvent;
		Prime31.GPGManager.submitScoreFailedEvent += GPG_submitScoreFailedEvent;
		Prime31.GPGManager.submitScoreSucceededEvent += GPG_submitScoreSucceededEvent;
		Prime31.GPGManager.unlockAchievementFailedEvent += GPG_unlockAchievementFailedEvent;
		Prime31.GPGManager.unlockAchievementSucceededEvent += GPG_unlockAchievementSucceededEvent;
		Prime31.GPGManager.loadScoresFailedEvent += GPG_loadScoresFailedEvent;
		Prime31.GPGManager.loadScoresSucceededEvent += GPG_loadScoresSucceededEvent;

        // snapshot stuff
        Prime31.GPGManager.loadSnapshotFailedEvent += GPGManager_loadSnapshotFailedEvent;
        Prime31.GPGManager.loadSnapshotSucceededEvent += GPGManager_loadSnapshotSucceededEvent;
        Prime31.GPGManager.saveSnapshotFailedEvent += GPGManager_saveSnapshotFailedEvent;
        Prime31.GPGManager.saveSnapshotSucceededEvent += GPGManager_saveSnapshotSucceededEvent;
        Prime31.GPGManager.snapshotListUserSelectedSnapshotEvent += GPGManager_snapshotListUserSelectedSnapshotEvent;
    }

	void OnDisable()
	{
		Prime31.GPGManager.authenticationSucceededEvent -= GPG_authenticationSucceededEvent;
		Prime31.GPGManager.authenticationFailedEvent -= GPG_authenticationFailedEvent;
		Prime31.GPGManager.userSignedOutEvent -= GPG_userSignedOutEvent;
		Prime31.GPGManager.submitScoreFailedEvent -= GPG_submitScoreFailedEvent;
		Prime31.GPGManager.submitScoreSucceededEvent -= GPG_submitScoreSucceededEvent;
		Prime31.GPGManager.unlockAchievementFailedEvent -= GPG_unlockAchievementFailedEvent;
		Prime31.GPGManager.unlockAchievementSucceededEvent -= GPG_unlockAchievementSucceededEvent;
		Prime31.GPGManager.loadScoresFailedEvent -= GPG_loadScoresFailedEvent;
		Prime31.GPGManager.loadScoresSucceededEvent -= GPG_loadScoresSucceededEvent;

		Prime31.GPGManager.loadSnapshotFailedEvent -= GPGManager_loadSnapshotFailedEvent;
		Prime31.GPGManager.loadSnapshotSucceededEvent -= GPGManager_loadSnapshotSucceededEvent;
		Prime31.GPGManager.saveSnapshotFailedEvent -= GPGManager_saveSnapshotFailedEvent;
		Prime31.GPGManager.saveSnapshotSucceededEvent -= GPGManager_saveSnapshotSucceededEvent;
		Prime31.GPGManager.snapshotListUserSelectedSnapshotEvent -= GPGManager_snapshotListUserSelectedSnapshotEvent;
	}

    /// <summary>
    /// Restores the snapshot the player chose from the Play Games list.
    /// </summary>
    private void GPGManager_snapshotListUserSelectedSnapshotEvent(Prime31.GPGSnapshotMetadata snapShot)
    {
        AppCloudSave.Instance.CloudList_Restore(snapShot);
    }

    private void GPGManager_saveSnapshotSucceededEvent()
    {
        D.LogD("[MySocial] GPGManager_saveSnapshotSucceededEvent");
        // Success and failure both go to AppCloudSave, with an empty message on success.
        AppCloudSave.Instance.OnCloudSaveResult(true, string.Empty);
    }

    private void GPGManager_saveSnapshotFailedEvent(string error)
    {
        D.LogD("[MySocial] GPGManager_saveSnapshotFailedEvent: {0}", error);
        AppCloudSave.Instance.OnCloudSaveResult(false, error);
    }

    private void GPGManager_loadSnapshotSucceededEvent(Prime31.GPGSnapshot snapShot)
    {
        D.LogD("[MySocial] GPGManager_loadSnapshotSucceededEvent: {0}", snapShot.metadata.ToString());
        
        // Only non-empty data goes to MySettings.OnCloudDataLoaded; an empty snapshot shows no
        // popup at all.
        if (snapShot.hasDataAvailable)
        {
            var data = snapShot.snapshotData;
            if (data != null && data.Length > 0)
            {
                MySettings.OnCloudDataLoaded(data, error =>
                {
                    if (error != null)
                        PopupWindow.Instance.ShowMsg(PopupWindowStyle.Phone, "Error Loading", error);
                    else
                        PopupWindow.Instance.ShowMsg(PopupWindowStyle.Phone, string.Empty, "Save Game Restored!");
                });
            }
        }
    }

    /// <summary>
    /// Load failures are shown to the player as well as logged.
    /// </summary>
    private void GPGManager_loadSnapshotFailedEvent(string error)
    {
        PopupWindow.Instance.ShowMsg(PopupWindowStyle.Phone, "Cloud Load Error", error);
        D.LogD("[MySocial] GPGManager_loadSnapshotFailedEvent: {0}", error);
    }

    private void GPG_loadScoresFailedEvent(string leaderboardID, string error)
    {
        AppSocial.Instance.OnScoresFailed(leaderboardID, error);
    }

    /// <summary>
    /// Passes the signed-in player's ID along with the loaded scores.
    /// </summary>
    private void GPG_loadScoresSucceededEvent(List<Prime31.GPGScore> scoreList)
    {
        AppSocial.Instance.OnScoresSucceed(scoreList, Prime31.PlayGameServices.getLocalPlayerInfo().playerId);
    }

    /// <summary>
    /// Schedules the delayed sync and stores true so later launches sign in automatically.
    /// </summary>
    void GPG_authenticationSucceededEvent(string param)
	{
		D.LogD("[MySocial] GPG_authenticationSucceededEvent: {0}", param);
        StartCoroutine(SyncAchievementsAndroidCR());
	    MySettings.Save(SaveKeys.GPlayAutoLogin, true);
	}

	void GPG_authenticationFailedEvent(string error)
	{
        D.LogD("[MySocial] GPG_authenticationFailedEvent: {0}", error);
        MySettings.Save(SaveKeys.GPlayAutoLogin, false);
	}

	void GPG_userSignedOutEvent()
	{
		D.LogD("[MySocial] GPG_userSignedOutEvent");
	    MySettings.Save(SaveKeys.GPlayAutoLogin, false);
	}

    /// <summary>
    /// Runs after every successful sign-in; the sync inside is skipped after its first run unless
    /// cleared manually. In the Modern era it also loads friends' Resets25 scores silently, so no
    /// prompt appears.
    /// </summary>
    IEnumerator SyncAchievementsAndroidCR()
    {
        yield return new WaitForSeconds(5f);    //wait for auth to flow through to present account
        SyncAchievementsAndroid();
        if (EraManager.currentEra == GameEra.Modern)
        {
            GetLeaderboardScores(MyLeaderboards.Resets25, true, true);  //needed for legacy reward Innocence
        }
    }

    /// <summary>
    /// Score submit outcomes are only logged; nothing is retried.
    /// </summary>
    void GPG_submitScoreFailedEvent(string leaderboardId, string error)
	{
		Debug.Log("[MySocial] GPG_submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}

	void GPG_submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
	{
		Debug.Log("[MySocial] GPG_submitScoreSucceededEvent");
	}

	/// <summary>
	/// Unlock outcomes are only logged, the same as score submits.
	/// </summary>
	void GPG_unlockAchievementFailedEvent(string achievementId, string error)
	{
		Debug.Log("[MySocial] GPG_unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}

	void GPG_unlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
	{
		Debug.Log("[MySocial] GPG_unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}

	#endregion
}
