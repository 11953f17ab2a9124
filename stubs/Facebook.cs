// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, results; Facebook.MiniJSON): a plain
// social service. Each call is written to the log, tagged [Facebook]. Init completes on the next
// frame through the SDK's object in the scene (FacebookSDKPlugin on "UnityFacebookSDKPlugin");
// the login and invite dialogs wait for the user's answer, which the host sends to that object
// as a message (OnLoginComplete, OnAppRequestsComplete). There is no graph: API answers empty data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, DELETE }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult { }

	public interface ILoginResult : IResult { }

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	/// <summary>The one result type the stand-in answers with.</summary>
	public class FBResult : IGraphResult, ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public static class FB
	{
		static int initFrame = -1;
		static List<InitDelegate> initCallbacks = new List<InitDelegate>();
		static FacebookDelegate<ILoginResult> loginCallback;
		static FacebookDelegate<IAppRequestResult> requestCallback;
		static string[] requestExcluded = new string[0];
		static int requestCount;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			Debug.Log("[Facebook] Init");
			if (initFrame < 0)
				initFrame = Time.frameCount;
			initCallbacks.Add(onInitComplete);
		}

		/// <summary>FacebookSDKPlugin.Update: Init completes on the frame after it was asked for.</summary>
		internal static void OnFrame()
		{
			if (initFrame < 0 || Time.frameCount <= initFrame)
				return;
			initFrame = -1;
			IsInitialized = true;
			Debug.Log("[Facebook] Init complete");
			InitDelegate[] callbacks = initCallbacks.ToArray();
			initCallbacks.Clear();
			foreach (InitDelegate callback in callbacks)
				if (callback != null)
					callback();
		}

		/// <summary>A new plug-in object woke after an earlier one: the game started again.</summary>
		internal static void NewStart()
		{
			IsInitialized = false;
			IsLoggedIn = false;
			initFrame = -1;
			initCallbacks.Clear();
			loginCallback = null;
			requestCallback = null;
		}

		public static void ActivateApp()
		{
			Debug.Log("[Facebook] ActivateApp");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string value = valueToSum.HasValue ? valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "none";
			Debug.Log("[Facebook] LogAppEvent " + logEvent + " value=" + value + " " + Params(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("[Facebook] LogPurchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency + " " + Params(parameters));
		}

		static string Params(Dictionary<string, object> parameters)
		{
			return parameters == null ? string.Empty
				: string.Join(" ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		static string Ids(IEnumerable<string> items)
		{
			return items == null ? "none" : string.Join(",", items);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Debug.Log("[Facebook] LogInWithReadPermissions " + Ids(permissions) + " (login dialog shown)");
			loginCallback = callback;
		}

		internal static void LoginAnswered(string answer)
		{
			FacebookDelegate<ILoginResult> callback = loginCallback;
			loginCallback = null;
			FBResult result = Answered(answer);
			if (!result.Cancelled && result.Error == null)
			{
				IsLoggedIn = true;
				result.RawResult = "{\"user_id\":" + JsonSerializer.Serialize(answer) + "}";
			}
			Debug.Log("[Facebook] login answered " + answer + " loggedIn=" + IsLoggedIn);
			if (callback != null)
				callback(result);
		}

		/// <summary>A dialog's answer: "cancel", text starting "error", or the user's choice.</summary>
		static FBResult Answered(string answer)
		{
			var result = new FBResult { To = new string[0] };
			if (answer == "cancel")
			{
				result.Cancelled = true;
				result.RawResult = "{\"cancelled\":true}";
			}
			else if (answer.StartsWith("error", StringComparison.Ordinal))
				result.Error = answer;
			return result;
		}

		internal static bool LoginShown { get { return loginCallback != null; } }

		public static void LogOut()
		{
			Debug.Log("[Facebook] LogOut");
			IsLoggedIn = false;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			Debug.Log("[Facebook] API " + method + " " + query);
			if (callback != null)
				callback(new FBResult { RawResult = "{\"data\":[]}" });
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			Debug.Log("[Facebook] AppRequest (invite dialog shown) title=\"" + title + "\" message=\"" + message + "\" to=" + Ids(to)
				+ " filters=" + (filters == null ? "none" : string.Join(",", filters)) + " exclude=" + Ids(excludeIds)
				+ " max=" + (maxRecipients.HasValue ? maxRecipients.Value.ToString(CultureInfo.InvariantCulture) : "none") + " data=" + data);
			requestCallback = callback;
			requestExcluded = excludeIds == null ? new string[0] : excludeIds.ToArray();
		}

		internal static bool RequestShown { get { return requestCallback != null; } }

		internal static void AppRequestAnswered(string answer)
		{
			FacebookDelegate<IAppRequestResult> callback = requestCallback;
			requestCallback = null;
			FBResult result = Answered(answer);
			if (!result.Cancelled && result.Error == null)
			{
				string[] picked = answer.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0)
					.Except(requestExcluded).Distinct().ToArray();
				requestCount++;
				result.To = picked;
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { { "request", requestCount }, { "to", picked } });
			}
			Debug.Log("[Facebook] AppRequest answered " + answer + " to=" + string.Join(",", result.To));
			if (callback != null)
				callback(result);
		}
	}

	/// <summary>
	/// The SDK's object in the scene (a GameObject named "UnityFacebookSDKPlugin"). The host sends
	/// it the user's answers to the dialogs.
	/// </summary>
	public class FacebookSDKPlugin : MonoBehaviour
	{
		static FacebookSDKPlugin instance;

		void Awake()
		{
			if (instance != null && instance != this)
				FB.NewStart();
			instance = this;
		}

		void Update()
		{
			FB.OnFrame();
		}

		/// <summary>"cancel", "error..." or the user id that logged in.</summary>
		public void OnLoginComplete(string answer)
		{
			if (!FB.LoginShown)
			{
				Debug.LogWarning("[Facebook] OnLoginComplete with no login dialog shown: " + answer);
				return;
			}
			FB.LoginAnswered(answer ?? string.Empty);
		}

		/// <summary>"cancel", "error..." or the picked friends' ids, comma separated.</summary>
		public void OnAppRequestsComplete(string answer)
		{
			if (!FB.RequestShown)
			{
				Debug.LogWarning("[Facebook] OnAppRequestsComplete with no invite dialog shown: " + answer);
				return;
			}
			FB.AppRequestAnswered(answer ?? string.Empty);
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null;
		/// null for text that is not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Value(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = Value(p.Value);
					return dict;
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(Value).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
