// Stand-in for the Prime31 Android plug-ins: Flurry analytics, Etcetera (the share sheet) and
// Play Game Services (sign-in, leaderboards, achievements, saved-game snapshots). Each call is
// written to the log, tagged [Flurry], [Share] or [PlayGames]. Play Games is a plain service on
// this device: its account (scores, achievements, snapshots) is kept in playgames.json under
// Application.persistentDataPath; answers come, as the native side's do, through the GPGManager
// object in the scene on the next frame. Answers only the user or the device can give (the
// snapshot picked, a failure) are messages the host sends to that object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		/// <summary>
		/// Only writes the key and flag to the log; unlike the Flurry SDK, no session is started
		/// and nothing is sent anywhere, and the logEvent overloads below likewise only log.
		/// </summary>
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			Debug.Log("[Flurry] startSession " + apiKey + " crashReporting=" + enableCrashReporting);
		}

		public static void logEvent(string eventName, bool isTimed)
		{
			Debug.Log("[Flurry] logEvent " + eventName + " timed=" + isTimed);
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
		{
			string text = parameters == null ? string.Empty : string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
			Debug.Log("[Flurry] logEvent " + eventName + " timed=" + isTimed + " " + text);
		}
	}

	public static class EtceteraAndroid
	{
		/// <summary>The share sheet: reports what would be shared.</summary>
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
		{
			// No share chooser opens here, unlike the plug-in, which hands the text and image to
			// Android's share intent; this only logs them, marking an image path whose file is
			// absent as "(missing)".
			string image = string.IsNullOrEmpty(fullPathToImage) ? "none"
				: fullPathToImage + (File.Exists(fullPathToImage) ? string.Empty : " (missing)");
			Debug.Log("[Share] shareWithNativeShareIntent chooser=\"" + chooserText + "\" subject=\"" + subject
				+ "\" text=\"" + OneLine(text) + "\" image=" + image);
		}

		static string OneLine(string s)
		{
			return s == null ? string.Empty : s.Replace("\r", "\\r").Replace("\n", "\\n");
		}
	}

	public static class EtceteraAndroidManager
	{
#pragma warning disable 0067 // no prompt is ever shown here, so none is cancelled
		public static event Action promptCancelledEvent;
#pragma warning restore 0067
	}

	public enum GPGLeaderboardTimeScope { AllTime }

	public enum GPGSnapshotConflictPolicy { MOST_RECENTLY_MODIFIED }

	public enum GPGAchievementState { Revealed, Unlocked }

	public class GPGPlayerInfo
	{
		public string playerId;
	}

	public class GPGScore
	{
		public long rank;
		public long value;
		public string displayName;
		public string playerId;
	}

	public class GPGLeaderboardMetadata
	{
		public string title;
		public string order;
		public string leaderboardId;
		public string iconUrl;
	}

	public class GPGAchievementMetadata
	{
		public string achievementId;
		public GPGAchievementState state;
		public string name;
	}

	public class GPGSnapshotMetadata
	{
		public string name;
		public string description;
		/// <summary>Milliseconds since 1970 (UTC).</summary>
		public long lastModifiedTimestamp;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "[GPGSnapshotMetadata] name: {0}, description: {1}, lastModifiedTimestamp: {2}",
				name, description, lastModifiedTimestamp);
		}
	}

	public class GPGSnapshot
	{
		public GPGSnapshotMetadata metadata;
		public bool hasDataAvailable;
		public byte[] snapshotData;
	}

	/// <summary>The account as kept in playgames.json.</summary>
	internal class GPGAccount
	{
		public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
		public List<string> achievements { get; set; } = new List<string>();
		public Dictionary<string, GPGSavedSnapshot> snapshots { get; set; } = new Dictionary<string, GPGSavedSnapshot>();
	}

	internal class GPGSavedSnapshot
	{
		public byte[] data { get; set; }
		public string description { get; set; }
		public long lastModified { get; set; }
	}

	public static class PlayGameServices
	{
		const string PlayerId = "local-player";
		const string PlayerName = "Local Player";
		const string FileName = "playgames.json";

		class Answer
		{
			public int frame;
			public string kind;
			public Action fire;
		}

		static bool signedIn;
		static bool authPending;
		static List<Answer> answers = new List<Answer>();
		static GPGAccount account;
		static string accountPath;

		static void Queue(string kind, Action fire)
		{
			answers.Add(new Answer { frame = Time.frameCount, kind = kind, fire = fire });
		}

		/// <summary>GPGManager.Update: fires the answers queued before this frame.</summary>
		internal static void DeliverAnswers()
		{
			List<Answer> due = answers.Where(a => a.frame < Time.frameCount).ToList();
			answers.RemoveAll(due.Contains);
			foreach (Answer a in due)
			{
				try
				{
					a.fire();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		/// <summary>A native failure replaces the pending answers of that kind.</summary>
		internal static void CancelAnswers(string kind)
		{
			answers.RemoveAll(a => a.kind == kind);
			if (kind == "auth")
				authPending = false;
		}

		/// <summary>A new GPGManager woke after an earlier one: the game started again.</summary>
		internal static void NewStart()
		{
			signedIn = false;
			authPending = false;
			answers.Clear();
			account = null;
		}

		internal static void SignOutLocal()
		{
			signedIn = false;
			CancelAnswers("auth");
		}

		static GPGAccount Account()
		{
			// The account is a local JSON file, not Google's servers, so scores, achievements and
			// snapshots exist only on this device and survive sign-out.
			string path = Path.Combine(Application.persistentDataPath, FileName);
			if (account != null && accountPath == path)
				return account;
			accountPath = path;
			account = null;
			if (File.Exists(path))
			{
				try
				{
					account = JsonSerializer.Deserialize<GPGAccount>(File.ReadAllText(path));
				}
				catch (Exception e)
				{
					Debug.LogWarning("[PlayGames] " + FileName + " unreadable, starting a new account: " + e.Message);
				}
			}
			if (account == null)
				account = new GPGAccount();
			return account;
		}

		static void SaveAccount()
		{
			GPGAccount acc = Account();
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(accountPath)));
			File.WriteAllText(accountPath, JsonSerializer.Serialize(acc, new JsonSerializerOptions { WriteIndented = true }));
		}

		static string[] LeaderboardIds()
		{
			GPGManager m = GPGManager.instance;
			return m == null || m.leaderboardIds == null ? new string[0] : m.leaderboardIds;
		}

		static string[] AchievementIds()
		{
			GPGManager m = GPGManager.instance;
			return m == null || m.achievementIds == null ? new string[0] : m.achievementIds;
		}

		static GPGSnapshotMetadata Metadata(string name, GPGSavedSnapshot s)
		{
			return new GPGSnapshotMetadata { name = name, description = s.description, lastModifiedTimestamp = s.lastModified };
		}

		internal static GPGSnapshotMetadata FindSnapshot(string name)
		{
			GPGSavedSnapshot s;
			return name != null && Account().snapshots.TryGetValue(name, out s) ? Metadata(name, s) : null;
		}

		public static void authenticate()
		{
			Debug.Log("[PlayGames] authenticate");
			authPending = true;
			Queue("auth", () =>
			{
				if (!authPending)
					return;
				authPending = false;
				signedIn = true;
				GPGManager.RaiseAuthenticationSucceeded(PlayerName);
			});
		}

		public static void signOut()
		{
			Debug.Log("[PlayGames] signOut");
			SignOutLocal();
			Queue("signOut", GPGManager.RaiseUserSignedOut);
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		/// <summary>The device's account (also while signed out).</summary>
		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			// The id is fixed at "local-player" whether or not anyone is signed in, unlike the
			// plug-in, which reports the signed-in player's own id.
			return new GPGPlayerInfo { playerId = PlayerId };
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			Debug.Log("[PlayGames] submitScore " + leaderboardId + " " + score.ToString(CultureInfo.InvariantCulture) + " tag=" + scoreTag);
			string error = !signedIn ? "Not signed in"
				: !LeaderboardIds().Contains(leaderboardId) ? "Unknown leaderboard " + leaderboardId : null;
			if (error != null)
			{
				Queue("score", () => GPGManager.RaiseSubmitScoreFailed(leaderboardId, error));
				return;
			}
			Dictionary<string, long> scores = Account().scores;
			long best;
			bool newBest = !scores.TryGetValue(leaderboardId, out best) || score > best;
			if (newBest)
			{
				scores[leaderboardId] = score;
				SaveAccount();
			}
			var report = new Dictionary<string, object>
			{
				{ "leaderboardId", leaderboardId },
				{ "score", score },
				{ "best", newBest ? score : best },
				{ "newBest", newBest },
			};
			Queue("score", () => GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, report));
		}

		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
		{
			Debug.Log("[PlayGames] loadScoresForLeaderboard " + leaderboardId + " " + timeScope + " social=" + isSocial + " personalWindow=" + personalWindow);
			string error = !signedIn ? "Not signed in"
				: !LeaderboardIds().Contains(leaderboardId) ? "Unknown leaderboard " + leaderboardId : null;
			if (error != null)
			{
				Queue("scores", () => GPGManager.RaiseLoadScoresFailed(leaderboardId, error));
				return;
			}
			// Unlike a real leaderboard, which returns other players' scores as well, this list
			// holds at most one entry: the device's own best, always at rank 1.
			var list = new List<GPGScore>();
			long best;
			if (Account().scores.TryGetValue(leaderboardId, out best))
				list.Add(new GPGScore
				{
					rank = 1,
					value = best,
					displayName = PlayerName,
					playerId = PlayerId,
				});
			Queue("scores", () => GPGManager.RaiseLoadScoresSucceeded(list));
		}

		/// <summary>One per leaderboard configured on the GPGManager; empty while signed out.</summary>
		public static List<GPGLeaderboardMetadata> getAllLeaderboardMetadata()
		{
			Debug.Log("[PlayGames] getAllLeaderboardMetadata");
			if (!signedIn)
				return new List<GPGLeaderboardMetadata>();
			// Fixed values where the plug-in returns the console's metadata: the title is just the
			// id, the order is always "LARGER_IS_BETTER" and there is no icon.
			return LeaderboardIds().Select(id => new GPGLeaderboardMetadata
			{
				title = id,
				order = "LARGER_IS_BETTER",
				leaderboardId = id,
				iconUrl = string.Empty,
			}).ToList();
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Debug.Log("[PlayGames] unlockAchievement " + achievementId + " notification=" + showsCompletionNotification);
			string error = !signedIn ? "Not signed in"
				: !AchievementIds().Contains(achievementId) ? "Unknown achievement " + achievementId : null;
			if (error != null)
			{
				Queue("achievement", () => GPGManager.RaiseUnlockAchievementFailed(achievementId, error));
				return;
			}
			List<string> unlocked = Account().achievements;
			bool newlyUnlocked = !unlocked.Contains(achievementId);
			if (newlyUnlocked)
			{
				unlocked.Add(achievementId);
				SaveAccount();
			}
			Queue("achievement", () => GPGManager.RaiseUnlockAchievementSucceeded(achievementId, newlyUnlocked));
		}

		/// <summary>Every achievement configured on the GPGManager; null while signed out.</summary>
		public static List<GPGAchievementMetadata> getAllAchievementMetadata()
		{
			Debug.Log("[PlayGames] getAllAchievementMetadata");
			if (!signedIn)
				return null;
			List<string> unlocked = Account().achievements;
			return AchievementIds().Select(id => new GPGAchievementMetadata
			{
				achievementId = id,
				state = unlocked.Contains(id) ? GPGAchievementState.Unlocked : GPGAchievementState.Revealed,
				name = id,
			}).ToList();
		}

		public static void showLeaderboards()
		{
			// No leaderboard screen opens, unlike the plug-in; the configured ids are only logged.
			Debug.Log("[PlayGames] showLeaderboards (UI shown): " + string.Join(", ", LeaderboardIds()));
		}

		public static void showLeaderboard(string leaderboardId)
		{
			long best;
			string score = Account().scores.TryGetValue(leaderboardId ?? string.Empty, out best)
				? best.ToString(CultureInfo.InvariantCulture) : "none";
			// No leaderboard screen opens here either; only the device's best score for that id is
			// logged, or "none" if no score is stored.
			Debug.Log("[PlayGames] showLeaderboard " + leaderboardId + " (UI shown) best=" + score);
		}

		/// <summary>The native picker: the user's pick arrives later as GPGManager.snapshotListUserSelectedSnapshot.</summary>
		public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete)
		{
			// No picker appears, unlike the plug-in; the saved names, newest first and capped at
			// the given maximum (a negative maximum counts as zero), are only logged, and a pick
			// arrives only if the host sends snapshotListUserSelectedSnapshot.
			IEnumerable<string> names = Account().snapshots.OrderByDescending(p => p.Value.lastModified)
				.Take(Math.Max(maxSavedGamesToShow, 0)).Select(p => p.Key);
			Debug.Log("[PlayGames] showSnapshotList \"" + title + "\" max=" + maxSavedGamesToShow + " add=" + allowAddButton
				+ " delete=" + allowDelete + " (picker shown): " + string.Join(" | ", names));
		}

		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
			Debug.Log("[PlayGames] saveSnapshot " + snapshotName + " create=" + createIfMissing + " bytes=" + (data == null ? 0 : data.Length)
				+ " description=\"" + description + "\" policy=" + conflictPolicy);
			string error = !signedIn ? "Not signed in"
				: string.IsNullOrEmpty(snapshotName) ? "No snapshot name"
				: !createIfMissing && FindSnapshot(snapshotName) == null ? "Snapshot not found: " + snapshotName : null;
			if (error != null)
			{
				Queue("save", () => GPGManager.RaiseSaveSnapshotFailed(error));
				return;
			}
			byte[] copy = data == null ? new byte[0] : (byte[])data.Clone();
			Queue("save", () =>
			{
				Dictionary<string, GPGSavedSnapshot> snapshots = Account().snapshots;
				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				long latest = snapshots.Count == 0 ? 0 : snapshots.Values.Max(s => s.lastModified);
				snapshots[snapshotName] = new GPGSavedSnapshot { data = copy, description = description, lastModified = Math.Max(now, latest + 1) };
				SaveAccount();
				GPGManager.RaiseSaveSnapshotSucceeded();
			});
		}

		public static void loadSnapshot(string snapshotName)
		{
			Debug.Log("[PlayGames] loadSnapshot " + snapshotName);
			GPGSavedSnapshot saved;
			if (!signedIn)
				Queue("load", () => GPGManager.RaiseLoadSnapshotFailed("Not signed in"));
			else if (snapshotName == null || !Account().snapshots.TryGetValue(snapshotName, out saved))
				Queue("load", () => GPGManager.RaiseLoadSnapshotFailed("Snapshot not found: " + snapshotName));
			else
			{
				var snapshot = new GPGSnapshot
				{
					metadata = Metadata(snapshotName, saved),
					hasDataAvailable = saved.data != null && saved.data.Length > 0,
					snapshotData = saved.data == null ? new byte[0] : (byte[])saved.data.Clone(),
				};
				Queue("load", () => GPGManager.RaiseLoadSnapshotSucceeded(snapshot));
			}
		}
	}

	/// <summary>
	/// The plug-in's object in the scene (a GameObject named "GPGManager"): its Update fires the
	/// service's answers; its fields are the service console's configuration; its public
	/// one-string methods are the native answers that the host sends as messages.
	/// </summary>
	public class GPGManager : MonoBehaviour
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<string, string> submitScoreFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<string> loadSnapshotFailedEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action<string> saveSnapshotFailedEvent;
		public static event Action saveSnapshotSucceededEvent;
		public static event Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;

		/// <summary>The leaderboards and achievements the service's console holds for the game.</summary>
		public string[] leaderboardIds = new string[0];
		public string[] achievementIds = new string[0];

		internal static GPGManager instance;

		void Awake()
		{
			if (instance != null && instance != this)
				PlayGameServices.NewStart();
			instance = this;
		}

		void Update()
		{
			PlayGameServices.DeliverAnswers();
		}

		// Native answers, sent by the host as messages.

		/// <summary>The user picked a saved game in the snapshot list.</summary>
		public void snapshotListUserSelectedSnapshot(string snapshotName)
		{
			GPGSnapshotMetadata metadata = PlayGameServices.FindSnapshot(snapshotName);
			if (metadata == null)
			{
				Debug.LogWarning("[PlayGames] snapshotListUserSelectedSnapshot: no saved snapshot named " + snapshotName);
				return;
			}
			Debug.Log("[PlayGames] snapshotListUserSelectedSnapshot " + snapshotName);
			if (snapshotListUserSelectedSnapshotEvent != null)
				snapshotListUserSelectedSnapshotEvent(metadata);
		}

		public void authenticationFailed(string error)
		{
			PlayGameServices.SignOutLocal();
			Debug.Log("[PlayGames] authenticationFailed " + error);
			if (authenticationFailedEvent != null)
				authenticationFailedEvent(error);
		}

		public void saveSnapshotFailed(string error)
		{
			PlayGameServices.CancelAnswers("save");
			RaiseSaveSnapshotFailed(error);
		}

		// The service's answers.

		internal static void RaiseAuthenticationSucceeded(string playerName)
		{
			Debug.Log("[PlayGames] authenticationSucceeded " + playerName);
			if (authenticationSucceededEvent != null)
				authenticationSucceededEvent(playerName);
		}

		internal static void RaiseUserSignedOut()
		{
			Debug.Log("[PlayGames] userSignedOut");
			if (userSignedOutEvent != null)
				userSignedOutEvent();
		}

		internal static void RaiseSubmitScoreFailed(string leaderboardId, string error)
		{
			Debug.Log("[PlayGames] submitScoreFailed " + leaderboardId + " " + error);
			if (submitScoreFailedEvent != null)
				submitScoreFailedEvent(leaderboardId, error);
		}

		internal static void RaiseSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
		{
			Debug.Log("[PlayGames] submitScoreSucceeded " + leaderboardId + " best=" + report["best"]);
			if (submitScoreSucceededEvent != null)
				submitScoreSucceededEvent(leaderboardId, report);
		}

		internal static void RaiseUnlockAchievementFailed(string achievementId, string error)
		{
			Debug.Log("[PlayGames] unlockAchievementFailed " + achievementId + " " + error);
			if (unlockAchievementFailedEvent != null)
				unlockAchievementFailedEvent(achievementId, error);
		}

		internal static void RaiseUnlockAchievementSucceeded(string achievementId, bool newlyUnlocked)
		{
			Debug.Log("[PlayGames] unlockAchievementSucceeded " + achievementId + " newlyUnlocked=" + newlyUnlocked);
			if (unlockAchievementSucceededEvent != null)
				unlockAchievementSucceededEvent(achievementId, newlyUnlocked);
		}

		internal static void RaiseLoadScoresFailed(string leaderboardId, string error)
		{
			Debug.Log("[PlayGames] loadScoresFailed " + leaderboardId + " " + error);
			if (loadScoresFailedEvent != null)
				loadScoresFailedEvent(leaderboardId, error);
		}

		internal static void RaiseLoadScoresSucceeded(List<GPGScore> scores)
		{
			Debug.Log("[PlayGames] loadScoresSucceeded " + scores.Count + " scores");
			if (loadScoresSucceededEvent != null)
				loadScoresSucceededEvent(scores);
		}

		internal static void RaiseLoadSnapshotFailed(string error)
		{
			Debug.Log("[PlayGames] loadSnapshotFailed " + error);
			if (loadSnapshotFailedEvent != null)
				loadSnapshotFailedEvent(error);
		}

		internal static void RaiseLoadSnapshotSucceeded(GPGSnapshot snapshot)
		{
			Debug.Log("[PlayGames] loadSnapshotSucceeded " + snapshot.metadata.name + " bytes=" + snapshot.snapshotData.Length);
			if (loadSnapshotSucceededEvent != null)
				loadSnapshotSucceededEvent(snapshot);
		}

		internal static void RaiseSaveSnapshotFailed(string error)
		{
			Debug.Log("[PlayGames] saveSnapshotFailed " + error);
			if (saveSnapshotFailedEvent != null)
				saveSnapshotFailedEvent(error);
		}

		internal static void RaiseSaveSnapshotSucceeded()
		{
			Debug.Log("[PlayGames] saveSnapshotSucceeded");
			if (saveSnapshotSucceededEvent != null)
				saveSnapshotSucceededEvent();
		}
	}
}
