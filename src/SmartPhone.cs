using UnityEngine;

/// <summary>
/// The in-game phone: opens one app at a time.
/// </summary>
public class SmartPhone : MonoBehaviour
{
	public static SmartPhone Instance;

	public AppBase[] apps;			// one per BBAppSelection, in its order; null for apps not here
	public bool isPhoneOpen;
	public BBAppSelection currentApp;
	public int currentPage;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		foreach (AppBase app in apps)
			if (app != null)
				app.Init();
	}

	/// <summary>
	/// Opens the phone on that app and page; the app shown before is hidden.
	/// </summary>
	public void OpenExternalApp(BBAppSelection app, int page)
	{
		HideCurrentApp();
		isPhoneOpen = true;
		currentApp = app;
		currentPage = page;
		D.LogD("SmartPhone: open {0} page {1}", app, page);
		AppBase appBase = apps[(int)app];
		if (appBase != null)
			appBase.gameObject.SetActive(true);
	}

	public void ClosePhone()
	{
		HideCurrentApp();
		isPhoneOpen = false;
	}

	void HideCurrentApp()
	{
		if (isPhoneOpen && apps[(int)currentApp] != null)
			apps[(int)currentApp].gameObject.SetActive(false);
	}
}
