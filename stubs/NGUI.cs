// Stand-in for the NGUI UI plug-in: the widgets, grid, scroll view, popup list, event delegates
// and localization the scripts use. Nothing is drawn; widgets only keep their values, the grid
// lays its children out in one column and the localization reads its language list from
// Resources/Localization.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100, height = 100;
	public Color color = Color.white;

	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIButton : MonoBehaviour
{
	public string normalSprite;
	public Color disabledColor = Color.gray;
	bool mIsEnabled = true;

	public bool isEnabled { get { return mIsEnabled; } set { mIsEnabled = value; } }
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStartPosition;
	bool mAwoken;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mAwoken = true;
	}

	/// <summary>Back to the top: the panel's clip offset to zero, the position to the one at Awake.</summary>
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset = new Vector2(0f, 0f);
		if (mAwoken)
			transform.localPosition = mStartPosition;
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Puts the active children, sorted by name, in one column going down.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf)
				children.Add(child);
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++)
			children[i].localPosition = new Vector3(0f, -i * cellHeight, 0f);
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public int manualHeight = 1280;

	public float pixelSizeAdjustment { get { return (float)manualHeight / Screen.height; } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class EventDelegate
{
	public delegate void Callback();
	Callback mCallback;

	public EventDelegate(Callback callback) { mCallback = callback; }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].mCallback != null)
				list[i].mCallback();
	}
}

public class UIPopupList : UIWidget
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelectedItem;

	public void Clear() { items.Clear(); }

	/// <summary>Setting a new value calls onChange, with current set to this list meanwhile.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
				return;
			mSelectedItem = value;
			UIPopupList before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}
}

public static class Localization
{
	static bool mLoaded;
	static string[] mLanguages;
	static string mLanguage;

	/// <summary>The header's columns after KEY; null when the file is missing.</summary>
	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			if (mLanguages == null || !mLanguages.Contains(value))
			{
				Debug.LogWarning("[Localization] unknown language " + value + ", staying with " + mLanguage);
				return;
			}
			mLanguage = value;
			Debug.Log("[Localization] language = " + value);
		}
	}

	static void Load()
	{
		if (mLoaded)
			return;
		mLoaded = true;
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
		if (!File.Exists(path))
		{
			Debug.LogError("[Localization] file not found: " + path);
			return;
		}
		string[] lines = File.ReadAllLines(path);
		if (lines.Length == 0)
		{
			Debug.LogError("[Localization] file is empty: " + path);
			return;
		}
		mLanguages = lines[0].Split(',').Skip(1).Select(s => s.Trim()).ToArray();
		if (mLanguages.Length > 0)
			mLanguage = mLanguages[0];
	}
}
