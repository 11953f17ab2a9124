// Stand-in for UnityEngine.Analytics (the engine's analytics service): each call is written to the
// log, tagged [UnityAnalytics], with its parameters.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum Gender { Male, Female, Unknown }

	/// <summary>
	/// Every call here returns Ok; Unity's AnalyticsResult also has failure values, such as
	/// NotInitialized.
	/// </summary>
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? string.Empty
				: string.Join(" ", eventData.Select(p => p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			Debug.Log("[UnityAnalytics] CustomEvent " + customEventName + " " + data);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserGender(Gender gender)
		{
			Debug.Log("[UnityAnalytics] SetUserGender " + gender);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserBirthYear(int birthYear)
		{
			Debug.Log("[UnityAnalytics] SetUserBirthYear " + birthYear.ToString(CultureInfo.InvariantCulture));
			return AnalyticsResult.Ok;
		}
	}
}
