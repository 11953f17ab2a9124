/*
 * Builds the game's scene in code: a root object named Scene with one child per game object,
 * plug-in manager and phone app, each wired to the labels, grids and panels its script reads. The
 * root stays switched off while Load adds components and sets their fields, and is switched on
 * once at the end, so the engine's Awake calls run only after every reference is in place. Objects
 * carry the names the scripts and the host look up, since host commands reach them with
 * GameObject.Find.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using Google2u;
using Heyzap;
using Prime31;
using UnityEngine;

/// <summary>
/// The scene, as the engine would load it: the game's objects, the plug-in managers and the
/// references a scene holds. Built switched off, then switched on, so every Awake sees its
/// references. The start and the tests load it.
/// </summary>
public static class Scene
{
	public static GameObject Load(string savePath)
	{
		Player.Reset();
		// The save folder must exist before MySettings writes save.json into it. Pointing
		// persistentDataPath at it makes MySettings read that file again, because it reloads
		// whenever the folder changes.
		Directory.CreateDirectory(savePath);
		Application.persistentDataPath = savePath;

		var root = new GameObject("Scene");
		// Off from here until the end of Load, so the scripts added below do not wake while their
		// fields are still empty.
		root.SetActive(false);
		Transform r = root.transform;

		Add<UIRoot>(r, "UI Root");
		var cam = Add<Camera>(r, "Camera");
		Add<GameVars>(r, "GameVars");
		Add<SoundManager>(r, "SoundManager");

		var panel = Add<PanelMain>(r, "PanelMain");
		panel._CameraMain = cam;
		panel._WidgetTaskParent = Add<UIWidget>(panel.transform, "TaskParent");
		panel._LabelInvestStatus = Label(panel.transform, "LabelInvestStatus", string.Empty);
		Add<ShippingBox>(r, "ShippingBox");

		// These managers need no fields set. Each one gets a child named after its type name,
		// which is the name a host command uses to reach it.
		foreach (System.Type t in new[] { typeof(MyAnalytics), typeof(MyFlurry), typeof(MySocial), typeof(MyIAP),
			typeof(AdBannerManager), typeof(TaskSystem), typeof(Avatar), typeof(AchievementSystem) })
			Child(r, t.Name).AddComponent(t);
		var email = Add<EmailRewards>(r, "EmailRewards");
		email._LabelReward = Label(email.transform, "LabelReward", string.Empty);

		var popup = Add<PopupWindow>(r, "PopupWindow");
		popup.goWindow = Child(popup.transform, "Window");
		Transform w = popup.goWindow.transform;
		popup.labelTitle = Label(w, "Title", string.Empty);
		popup.labelMsg = Label(w, "Message", string.Empty);
		popup.labelButtons = new[] { Label(w, "Button1", string.Empty), Label(w, "Button2", string.Empty), Label(w, "Button3", string.Empty) };

		// The plug-ins' objects; the online services' console holds the game's ids.
		var gpg = Add<GPGManager>(r, "GPGManager");
		// The online ids are copied in table order, chosen by the row's type text. Here that gives
		// four leaderboard ids and four achievement ids. A row whose type text is spelled any
		// other way is left out.
		gpg.leaderboardIds = DB_GameCenter.Instance.Rows.Where(row => row._Type == "Leaderboard").Select(row => row._GoogleID).ToArray();
		gpg.achievementIds = DB_GameCenter.Instance.Rows.Where(row => row._Type == "Achievement").Select(row => row._GoogleID).ToArray();
		Add<FacebookSDKPlugin>(r, "UnityFacebookSDKPlugin");
		Add<HZBannerAd>(r, "HZBannerAd");

		var phone = Add<SmartPhone>(r, "SmartPhone");
		Transform p = phone.transform;
		var social = App<AppSocial>(p, "AppSocial");
		social._LabelScores = Label(social.transform, "LabelScores", string.Empty);
		var freeStuff = App<AppFreeStuff>(p, "AppFreeStuff");
		freeStuff._LabelInvited = Label(freeStuff.transform, "LabelInvited", string.Empty);
		// Seven slots in the order of the BBAppSelection values. The seventh slot, MoreHelp, gets
		// no app.
		phone.apps = new AppBase[] { Investments(p), CloudSave(p), More(p), social, freeStuff, App<AppSupercharge>(p, "AppSupercharge"), null };

		// Switching the root on wakes everything under it except objects switched off on their
		// own, such as the apps and the investments template row. Those wake only when they are
		// switched on.
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// Builds the Investments app: a full-screen background, a scroll view holding a grid with one
	/// template row, and the full view of a single investment with its buy and upgrade buttons.
	/// </summary>
	static AppInvestments Investments(Transform phone)
	{
		var app = App<AppInvestments>(phone, "AppInvestments");
		Transform t = app.transform;
		app.Background = Add<UIWidget>(t, "Background");
		// The background is 720 by 1280, and the scroll view sits 594 units above the app's
		// origin.
		app.Background.SetDimensions(720, 1280);
		app.ScrollView = Add<UIPanel>(t, "ScrollView");
		app.ScrollView.transform.localPosition = new Vector3(0f, 594f, 0f);
		app.uiScrollView = app.ScrollView.gameObject.AddComponent<UIScrollView>();
		app.gridMenu = Add<UIGrid>(app.ScrollView.transform, "Grid");

		var item = Add<MenuItemInvestments>(app.gridMenu.transform, "MenuItem");
		item.labelName = Label(item.transform, "Name", string.Empty);
		item.labelQty = Label(item.transform, "Qty", string.Empty);
		item.labelEarning = Label(item.transform, "Earning", string.Empty);
		item.sprIcon = Add<UISprite>(item.transform, "Icon");
		// The only row under the grid is switched off and handed to the app as goMenuItem, so it
		// shows nothing by itself.
		item.gameObject.SetActive(false);
		app.goMenuItem = item.gameObject;

		app.FullView = Add<UIPanel>(t, "FullView");
		app.FullViewBG = Add<UISprite>(app.FullView.transform, "FullViewBG");
		Transform fv = app.FullViewBG.transform;
		app.labelFVTitle = Label(fv, "Title", string.Empty);
		app.labelFVEarning = Label(fv, "Earning", string.Empty);
		app.labelFVQty = Label(fv, "Qty", string.Empty);
		app.labelFVLevel = Label(fv, "Level", string.Empty);
		app.labelFVTip = Label(fv, "Tip", string.Empty);
		app.sprFVIcon = Add<UISprite>(fv, "Icon");
		app.buttonBuy = Add<UIButton>(fv, "ButtonBuy");
		app.goFVButtonBuy = app.buttonBuy.gameObject;
		app.labelButtonBuy = Label(app.buttonBuy.transform, "Label", string.Empty);
		app.goFVButtonUpgradeParent = Child(fv, "ButtonUpgradeParent");
		app.goFVButtonUpgrade = Child(app.goFVButtonUpgradeParent.transform, "ButtonUpgrade");
		app.labelFVButtonUpgrade = Label(app.goFVButtonUpgrade.transform, "Label", "UPGRADE");
		app.labelFVLevelCost = Label(app.goFVButtonUpgrade.transform, "Cost", string.Empty);
		// The permanent button is a bare label, and its object is what the app receives.
		app.goFVButtonPerm = Label(fv, "ButtonPerm", "MAKE PERMANENT").gameObject;
		return app;
	}

	/// <summary>
	/// Builds the cloud save app's two pages. The main page has a status label. The list page has a
	/// loading label and a restore list with one row, handed to the app as _RestoreMenuItem.
	/// </summary>
	static AppCloudSave CloudSave(Transform phone)
	{
		var app = App<AppCloudSave>(phone, "AppCloudSave");
		app._MainPage = Child(app.transform, "MainPage");
		app._LabelStatus = Label(app._MainPage.transform, "LabelStatus", string.Empty);
		app._CloudListPage = Child(app.transform, "CloudListPage");
		app._LabelRestoreLoading = Label(app._CloudListPage.transform, "LabelLoading", string.Empty);
		app._RestoreScrollView = Add<UIScrollView>(app._CloudListPage.transform, "RestoreScrollView");
		app._GridRestore = Add<UIGrid>(app._RestoreScrollView.transform, "Grid");
		var row = Add<MenuItemCloudSave>(app._GridRestore.transform, "RestoreItem");
		row.LabelDevice = Label(row.transform, "Device", string.Empty);
		row.LabelName = Label(row.transform, "Name", string.Empty);
		app._RestoreMenuItem = row.gameObject;
		return app;
	}

	/// <summary>
	/// Builds the three tiles of the More grid. Only the Debug tile's object goes to the app, and
	/// the language tile is a LanguageSelection with no label.
	/// </summary>
	static AppMore More(Transform phone)
	{
		var app = App<AppMore>(phone, "AppMore");
		app.goGrid = Add<UIGrid>(app.transform, "Grid");
		Label(app.goGrid.transform, "Tile 1 Help", "Help");
		app.goDebugApp = Label(app.goGrid.transform, "Tile 2 Debug", "Debug").gameObject;
		Add<LanguageSelection>(app.goGrid.transform, "Tile 3 Language");
		return app;
	}

	/// <summary>
	/// Every app starts switched off. Its OnEnable, which starts AppBase's wait for the scroll
	/// view, therefore runs only when the phone switches it on.
	/// </summary>
	static T App<T>(Transform phone, string name) where T : AppBase
	{
		var app = Add<T>(phone, name);
		app.gameObject.SetActive(false);
		return app;
	}

	static GameObject Child(Transform parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		return go;
	}

	static T Add<T>(Transform parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// Adds a UILabel child and sets its text. Most labels here start empty.
	/// </summary>
	static UILabel Label(Transform parent, string name, string text)
	{
		var label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}
}
