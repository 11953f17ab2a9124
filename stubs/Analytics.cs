// Stand-in for the analytics and error-report SDKs: Kochava (attribution), AppLovin, GameAnalytics
// and Bugsnag. Plain services that write each event they are sent to the log, one line each with
// its parameters, tagged [Kochava], [AppLovin], [GameAnalytics] or [Bugsnag].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Kochava
{
	public static class Tracker
	{
		public static void SendEvent(string eventName, string eventData)
		{
			UnityEngine.Debug.Log("[Kochava] SendEvent " + eventName + " " + eventData);
		}
	}
}

public static class AppLovin
{
	public static void SetSdkKey(string sdkKey)
	{
		UnityEngine.Debug.Log("[AppLovin] SetSdkKey " + sdkKey);
	}

	public static void InitializeSdk()
	{
		UnityEngine.Debug.Log("[AppLovin] InitializeSdk");
	}

	/// <summary>A null dictionary is an event with no parameters.</summary>
	public static void TrackEvent(string eventName, Dictionary<string, string> parameters)
	{
		string text = parameters == null || parameters.Count == 0 ? "(no parameters)"
			: string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
		UnityEngine.Debug.Log("[AppLovin] TrackEvent " + eventName + " " + text);
	}
}

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			UnityEngine.Debug.Log("[GameAnalytics] NewBusinessEventGooglePlay currency=" + currency + " amount=" + amount.ToString(CultureInfo.InvariantCulture)
				+ " itemType=" + itemType + " itemId=" + itemId + " cartType=" + cartType + " receipt=" + receipt + " signature=" + signature);
		}

		public static void NewDesignEvent(string eventName)
		{
			UnityEngine.Debug.Log("[GameAnalytics] NewDesignEvent " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			UnityEngine.Debug.Log("[GameAnalytics] NewDesignEvent " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}

public static class Bugsnag
{
	public static void Notify(Exception exception, string context)
	{
		string what = exception == null ? "null" : exception.GetType().Name + ": " + exception.Message;
		UnityEngine.Debug.Log("[Bugsnag] Notify context=\"" + context + "\" " + what.Replace("\n", "\\n"));
	}
}
