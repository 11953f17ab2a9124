// Stand-in for the Heyzap ads SDK's banner (Heyzap.HZBannerAd): a plain ad service. Each call is
// written to the log, tagged [Heyzap]. A requested banner reports "loaded" to the display listener
// one second (of Time.time) later, through the SDK's object in the scene (an HZBannerAd component
// on a GameObject named "HZBannerAd"); other native answers such as "error" are messages the
// host sends to that object (SetCallback).
using System.Globalization;
using UnityEngine;

namespace Heyzap
{
	public class HZBannerShowOptions
	{
		public string Position;
	}

	public class HZBannerAd : MonoBehaviour
	{
		public delegate void AdDisplayListener(string state, string tag);

		const float LoadSeconds = 1f;
		const string DefaultTag = "default";
		const float BannerWidth = 320f;
		const float BannerHeight = 50f;

		static HZBannerAd instance;
		static AdDisplayListener listener;
		static bool showing;
		static bool loadPending;
		static float loadAt;

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			Debug.Log("[Heyzap] SetDisplayListener");
			listener = displayListener;
		}

		public static void ShowWithOptions(HZBannerShowOptions showOptions)
		{
			string position = showOptions == null ? "default" : showOptions.Position;
			Debug.Log("[Heyzap] ShowWithOptions position=" + position);
			loadPending = true;
			loadAt = Time.time + LoadSeconds;
		}

		/// <summary>The showing banner's size (320 x 50), or zero size when none is showing.</summary>
		public static bool GetCurrentBannerDimensions(ref Rect banner)
		{
			banner = showing ? new Rect(0f, 0f, BannerWidth, BannerHeight) : new Rect(0f, 0f, 0f, 0f);
			Debug.Log("[Heyzap] GetCurrentBannerDimensions " + banner.width.ToString(CultureInfo.InvariantCulture)
				+ "x" + banner.height.ToString(CultureInfo.InvariantCulture));
			return showing;
		}

		public static void Destroy()
		{
			Debug.Log("[Heyzap] Destroy");
			showing = false;
			loadPending = false;
		}

		static void Report(string state, string tag)
		{
			Debug.Log("[Heyzap] listener " + state + " " + tag);
			if (listener != null)
				listener(state, tag);
		}

		void Awake()
		{
			if (instance != null && instance != this)
			{
				// A new object after an earlier one: the game started again.
				showing = false;
				loadPending = false;
			}
			instance = this;
		}

		void Update()
		{
			if (loadPending && Time.time >= loadAt)
			{
				loadPending = false;
				showing = true;
				Report("loaded", DefaultTag);
			}
		}

		/// <summary>A native answer: "state" or "state,tag", e.g. "error" (the load failed).</summary>
		public void SetCallback(string message)
		{
			string text = message ?? string.Empty;
			int comma = text.IndexOf(',');
			string state = comma < 0 ? text : text.Substring(0, comma);
			string tag = comma < 0 ? DefaultTag : text.Substring(comma + 1);
			if (state == "error")
			{
				loadPending = false;
				showing = false;
			}
			else if (state == "loaded")
			{
				loadPending = false;
				showing = true;
			}
			Report(state, tag);
		}
	}
}
