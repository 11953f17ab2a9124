/*
 * Drives a cloud-save settings screen with a main page and a cloud-list page, backed by Google
 * Play Game Services snapshots. CloudSaveAttempt packs the game data from MySettings into a
 * snapshot and hands it to saveSnapshot. OnCloudSaveResult stores the outcome, and UpdateStatus
 * shows it in the status label. For restoring, OnCloudGotSaveList fills the restore grid, and
 * CloudList_Restore asks for confirmation before loading the chosen snapshot. OpenPage swaps the
 * two pages with a shared tween ID. It relies on _goLastPage, which OnEnable sets, already holding
 * the page on screen.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Prime31;

public class AppCloudSave : AppBase
{
	public static bool HasCloudSavesAvailable;
	/// <summary>
	/// Set in both Awake and Init; the static back-button handler reads it and returns false while
	/// it is null.
	/// </summary>
	public static AppCloudSave Instance = null;
	
	public GameObject _MainPage;
	public GameObject _CloudListPage;
	public GameObject _RestoreMenuItem;

	public UIScrollView _RestoreScrollView;
	public UILabel _LabelRestoreLoading;
	public UILabel _LabelStatus;
	public UIGrid _GridRestore;

	/// <summary>
	/// Items currently shown in the restore grid. When the grid is filled, the first entry is the
	/// template object itself, not a clone.
	/// </summary>
	List<MenuItemCloudSave> restoreList = new List<MenuItemCloudSave>();

	PageName _currentPage;
	/// <summary>
	/// The page currently active; OpenPage hides it before showing the next one.
	/// </summary>
	GameObject _goLastPage;
	
	enum PageName
	{
		Main,
		CloudList,
	}
	
	// Use this for initialization
	public void Awake()
	{
		Instance = this;
	}
	
	public override void Init()
	{
		base.Init();
		Instance = this;
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		_MainPage.SetActive(true);
		_CloudListPage.SetActive(false);
		_goLastPage = _MainPage;
		
		_currentPage = PageName.Main;
		// Passing true hides any stored error, so reopening the screen always shows the last save
		// date instead.
		UpdateStatus(true);
	}	

	/// <summary>
	/// Shows the stored error only when the screen is active, the call does not come from OnEnable,
	/// and an error is stored. In every other case it shows the last save date as "Today
	/// &lt;time&gt;" or "&lt;short date&gt; &lt;time&gt;", or "N/A" when no date was stored.
	/// </summary>
	public void UpdateStatus(bool onEnable)
	{
		string lastSave = string.Empty;
		_LabelStatus.text = string.Empty;

		long lastSaveTmp = MySettings.Load(SaveKeys.cloudSaveDate, 0L);
		string saveError = MySettings.Load(SaveKeys.cloudSaveError, string.Empty);

		if (lastSaveTmp != 0)
		{
			// The date is stored with ToBinary, so FromBinary restores it with its DateTimeKind.
			DateTime dt = DateTime.FromBinary(lastSaveTmp);

			if (dt.Date == DateTime.Today)
			{
				lastSave = string.Format("Today {0}", dt.ToString(QuameFen.GetTimePattern()));
			}
			else
			{
				lastSave = string.Format("{0} {1}", dt.ToShortDateString(), dt.ToString(QuameFen.GetTimePattern()));
			}
		}

		if (this.gameObject.activeInHierarchy && !onEnable && !string.IsNullOrEmpty(saveError)) 
		{
			_LabelStatus.text = string.Format("[ffff00]Error:[-]\n{0}", saveError);
		}
		else
		{
			if (string.IsNullOrEmpty(lastSave))
			{
				_LabelStatus.text = string.Format("[ffff00]Last Cloud Save:[-]\n{0}", "N/A");
			}
			else
			{
				_LabelStatus.text = string.Format("[ffff00]Last Cloud Save:[-]\n{0}", lastSave);
			}
		}
	}

	public void OnCloudSaveResult(bool didSucceed, string error)
	{
		D.LogD("OnCloudSaveResult didSucceed={0} error={1}", didSucceed, error);

		if (didSucceed)
		{
			// The date changes only on success. The error is saved on every call, so a later
			// success with an empty error clears an old message.
			MySettings.Save(SaveKeys.cloudSaveDate, DateTime.Now.ToBinary());
		}

		MySettings.Save(SaveKeys.cloudSaveError, error);

		UpdateStatus(false);
	}
	
	public void Click_LoadCloud(GameObject sender)
	{
		if (!CloudCheckAvailability(true))
		{
			return;
		}

		PlayGameServices.showSnapshotList(10, "Load Saved Game", false, true);
	}

	/// <summary>
	/// Always true in the editor. On a device it defers to the Play Games login check, which may
	/// prompt the user when bShowPrompt is set.
	/// </summary>
	private bool CloudCheckAvailability(bool bShowPrompt = false)
	{
		if (Application.isEditor)
		{
			return true;
		}

		return MySocial.PlayGamesLoginCheck(bShowPrompt);
	}

	void OnCloudGetListError(string error)
	{
		_LabelRestoreLoading.text = "Error: " + error;
	}

	void OnCloudGotSaveList(List<BBCloudSaveFile> saveFiles)
	{
		// With no files, the old grid items and scroll state are left untouched; only the loading
		// label changes.
		if (saveFiles.Count < 1)
		{
			_LabelRestoreLoading.text = "No Cloud Data Found.";
			return;
		}

		_RestoreScrollView.gameObject.SetActive(true);
		_RestoreScrollView.ResetPosition();
		_LabelRestoreLoading.gameObject.SetActive(false);

		// Make sure the list is ordered by most recent date
		saveFiles = saveFiles.OrderByDescending(o => o.dtModified).ToList();

		// Clones from an earlier list are destroyed; the template is kept for reuse below.
		foreach (MenuItemCloudSave oldItem in restoreList)
		{
			if (oldItem.gameObject != _RestoreMenuItem)
				Destroy(oldItem.gameObject);
		}
		restoreList.Clear();

		GameObject goTmp;
		MenuItemCloudSave mic;
		int id = 0;

		foreach (BBCloudSaveFile saveFile in saveFiles)
		{
			// The first save reuses the template item, and later saves get clones parented to the
			// grid. Three saves give items "Restore_Item 000" to "Restore_Item 002".
			if (id == 0)
			{
				goTmp = _RestoreMenuItem;
			}
			else
			{
				goTmp = _RestoreMenuItem.ProperClone(_GridRestore.transform);
			}

			goTmp.name = string.Format("Restore_Item {0:d3}", id);

			mic = goTmp.GetComponent<MenuItemCloudSave>();
			mic.LabelDevice.text = string.Format("Device:\n{0}", saveFile.deviceName);

			if (saveFile.dtModified.Date == DateTime.Today)
			{
				mic.LabelName.text = "Today " + saveFile.dtModified.ToString(QuameFen.GetTimePattern());
			}
			else
			{
				mic.LabelName.text = saveFile.dtModified.ToShortDateString() + " " + saveFile.dtModified.ToString(QuameFen.GetTimePattern());
			}

			mic.bbCloudItem = saveFile;

			id++;
			restoreList.Add(mic);
		}

		// Asks the grid to lay out the new children and scrolls back to the top.
		_GridRestore.repositionNow = true;
		_RestoreScrollView.ResetPosition();
	}

	public void Click_SaveCloud()
	{
		if (!CloudCheckAvailability(true))
		{
			return;
		}

		string msg = "Your game is automatically saved to the cloud periodically when possible, but you can attempt to create a new save now." +
			"\n\nNote: Depending on your data connection, it can take a little time to be visible on other devices.";

		PopupWindow.Instance.Show(PopupWindowStyle.Phone, "Cloud Save", msg, "IconSettings-Cloud", "NAH", string.Empty, "SAVE!",
			delegate(int btnID, string btnStr)
			{
				// Only button ID 3 starts a save; any other ID just returns.
				if (btnID != 3)
				{
					return;
				}

				CloudSaveAttempt(true);
			});
	}

	public void CloudSaveAttempt(bool bUserInitiated = false, bool bSkipTimer = false)
	{
		// Automatic calls are throttled. If the last recorded attempt is under 10 minutes old, the
		// call returns before touching the label. For example, a call 9.5 minutes after the last
		// attempt does nothing, and one at 10 minutes goes ahead.
		if (!bUserInitiated && !bSkipTimer)
		{
			long lastUserInitiatedTmp = MySettings.Load(SaveKeys.cloudSaveLastAttempt, 0L);

			if (lastUserInitiatedTmp != 0)
			{
				DateTime lastUserInitiated = DateTime.FromBinary(lastUserInitiatedTmp);
				TimeSpan ts = DateTime.Now.Subtract(lastUserInitiated);

				if (ts.TotalMinutes < 10)
				{
					return;
				}
			}
		}

		_LabelStatus.text = string.Format("Attempting To Save");

		// The attempt time is recorded before the sign-in check, so a failed sign-in also starts
		// the 10-minute wait.
		MySettings.Save(SaveKeys.cloudSaveLastAttempt, DateTime.Now.ToBinary());

		if (!PlayGameServices.isSignedIn() && !Application.isEditor)
		{
			string msg = "Not signed into Google Play Game Services. Click Save for More Info";
			OnCloudSaveResult(false, msg);
			return;
		}

		string title = string.Empty;
		byte[] data = MySettings.CloudCreateSave();

		// For a character name "Sir Bob-2!", clean1 gives "Sir Bob-2" for the description and
		// clean2 gives "SirBob2" for the title.
		Regex clean1 = new Regex("[^a-zA-Z0-9 -]"); // Preserves spaces and dashes
		Regex clean2 = new Regex("[^a-zA-Z0-9]"); // Only for file names
		
		string charNameClean1 = clean1.Replace(Avatar.Instance.CharName, string.Empty);
		string charNameClean2 = clean2.Replace(Avatar.Instance.CharName, string.Empty);

		string descr = string.Format("Device: {0} ({1})", PanelMain.Instance._DeviceModelSafe, charNameClean1);
		// Title is "<slot name>__<device file name>__<clean name>", with double underscores
		// between the parts.
		title = string.Format("{0}__{1}__{2}", MySettings.CloudGetSaveSlotName(true), PanelMain.Instance._DeviceModelSafeFileName, charNameClean2);

		PlayGameServices.saveSnapshot(title, 
			true, 
			data, 
			descr, 
			GPGSnapshotConflictPolicy.MOST_RECENTLY_MODIFIED);

		// The snapshot call is still made in the editor, but the result is then reported as a
		// failure.
		if (Application.isEditor)
		{
			OnCloudSaveResult(false, "Android Not Functional In Editor");
		}
	}
	
	public void CloudList_Restore(object item)
	{
		// No prompt here, unlike the save and load buttons.
		if (!CloudCheckAvailability())
		{
			return;
		}

		if (!MySettings.CloudRestoreTimerCheck())
		{
			return;
		}

		// Confirmation?
		string msg = string.Format("This will OVERWRITE your current game." +
		                           "\n\nNOTE: You can only perform a restore ONCE EVERY {0} HOURS per device.", GameVars.HoursPerCloudRestore);

		PopupWindow.Instance.Show(PopupWindowStyle.Phone, "Restore Game", msg, "IconSettings-Cloud", "NAH", string.Empty, "RESTORE!", 
			delegate(int btnID, string btnString)
			{
				if (btnID == 3)
				{
					// The order matters: the loading label is shown and the page switched before
					// loadSnapshot is called, so progress is visible.
					MySettings.Save(SaveKeys.firstHbCheatCheck, true);

					_RestoreScrollView.ResetPosition();
					_RestoreScrollView.gameObject.SetActive(false);
					_LabelRestoreLoading.gameObject.SetActive(true);
					
					_LabelRestoreLoading.text = "Loading Data from Cloud...";

					// Make sure we skip the tutorial
					TaskSystem.Instance.SkipTutorial(true);

					// Award offline time if we haven't done so yet.
					if (!PanelMain.Instance._hasOfflineBeenCalledFromStartup)
					{
						PanelMain.Instance.OfflineAward(true, false, "CloudList_Restore");
					}

					// Let's open the Cloud List page so we can see progress
					GameObject goOrigin = new GameObject();
					OpenPage(goOrigin, PageName.CloudList);
					Destroy(goOrigin);

					// Any item that is not a GPGSnapshotMetadata throws on this cast.
					GPGSnapshotMetadata snapshot = (GPGSnapshotMetadata)item;
					
					PlayGameServices.loadSnapshot(snapshot.name);
				}
			});
	}
	
	public void Click_Back(GameObject sender)
	{
		this.OpenPage(sender, PageName.Main);
	}
	
	/// <summary>
	/// Returns true only when it has handled the press by going from a sub-page back to Main.
	/// Otherwise the caller keeps the back press.
	/// </summary>
	public static bool OnDeviceBackButtonPressed()
	{
		if (Instance == null)
			return false;
		if (!Instance.gameObject.activeSelf)
			return false;
		if (Instance._currentPage != PageName.Main)
		{
			GameObject goOrigin = new GameObject();
			Instance.OpenPage(goOrigin, PageName.Main);
			Destroy(goOrigin);
			return true;
		}
		return false;
	}
	
	void OnPageDoneAnimating()
	{
		switch (_currentPage)
		{
		case PageName.Main:
			
			break;
			
		case PageName.CloudList:
			break;
		}
	}
	
	void OpenPage(GameObject sender, PageName page)
	{
		_currentPage = page;
		
		// Stops any unfinished page tween so it cannot keep moving a page that is being replaced.
		HOTween.Kill("_SpinPageAnimation");
		
		GameObject goTmp = null;
		
		switch (page)
		{
		case PageName.Main:
			goTmp = _MainPage;
			break;
			
		case PageName.CloudList:
			goTmp = _CloudListPage;
			break;
		}
		
		_goLastPage.SetActive(false);
		_goLastPage = goTmp;
		goTmp.SetActive(true);
		
		goTmp.transform.position = sender.transform.position;
		// The page starts at the sender's position with zero scale, then grows to full size at its
		// local origin over 0.5 seconds.
		goTmp.transform.localScale = new Vector3(0, 0, 0);
		
		// Animate!
		HOTween.To(
			goTmp.transform, 
			0.5f,
			new TweenParms()
			.Prop("localPosition", new Vector3(0,0,0), false)
			.Prop("localScale", new Vector3(1,1,1), false)
			.Ease(EaseType.EaseOutQuint)
			.Id("_SpinPageAnimation")
			.OnComplete(delegate()
			{
				OnPageDoneAnimating();
			}));
	}

	/// <summary>
	/// Data for one save entry; OnCloudGotSaveList sorts by dtModified and shows deviceName and the
	/// date on each item.
	/// </summary>
	public class BBCloudSaveFile
	{
		public string cleanFileName;
		public DateTime dtModified;
		public string deviceName;
		public FileInfo fileInfo;
	}
}
