/*
 * Runs an investments screen. It builds one menu row per investment entry from the game database
 * and, every frame, hides rows that are neither owned nor affordable. Choosing a row opens a
 * sliding detail pane that shows earnings scaled by the bonus modifier, buy state and
 * offline-earning upgrade text, and the pane is refreshed after each buy or upgrade. The list's
 * scroll offset is saved on disable and restored once after the scroll view is ready; an era
 * change rebuilds the rows and re-arms that restore. Init sets the static Instance used by the
 * back-button hook and fills menuItems, which the scroll restore and visibility check read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class AppInvestments : AppBase
{
    public UIPanel FullView;
    public UISprite	FullViewBG;		// Backdrop for the FullView
    public UILabel labelFVTitle;
	public UILabel labelFVEarning;
	public UILabel labelFVQty;
	public UILabel labelFVLevel;
	public UILabel labelFVLevelCost;
    public UILabel labelFVButtonUpgrade;
    public UILabel labelFVTip;
    public UISprite sprFVIcon;
	public GameObject goFVButtonBuy;
    public GameObject goFVButtonUpgrade;
    public GameObject goFVButtonPerm;               // Make Perm
    public GameObject goFVButtonUpgradeParent;
    public UIButton buttonBuy;
	public UILabel labelButtonBuy;

    // Menu List
    public GameObject goMenuItem;			// Clone of this item
    public UIGrid gridMenu;

	/// <summary>
	/// Entry shown in the detail pane, set by FullView_Show; the update, buy and upgrade handlers
	/// all act on whichever entry was opened last.
	/// </summary>
	InvestmentEntry ieCurrentFullView;
	public List<MenuItemInvestments> menuItems = new List<MenuItemInvestments>();
	/// <summary>
	/// Read by OnDeviceBackButtonPressed to decide whether a back press is consumed; not
	/// serialized, so it is never stored with the scene.
	/// </summary>
	[System.NonSerialized]
	public bool isFullViewVisible = false;
	/// <summary>
	/// Set once the saved scroll offset has been applied; OnEraChange clears it so the next
	/// ScrollToLastCR applies it again to the rebuilt list.
	/// </summary>
	public bool _haveScrolledToSaved = false;

    /// <summary>
    /// Assigned in Init; stays null until then, which makes the back-button hook return false.
    /// </summary>
    public static AppInvestments Instance = null;


    /// <summary>
    /// Returns true only when the detail pane was open and a close was started, telling the caller
    /// the press was handled.
    /// </summary>
    public static bool OnDeviceBackButtonPressed()
    {
        // We use a static function for Android back button so we can 
        // do it from the Panel Main to cut the extra overhead because this user
        // doesn't have this thing up.
        if (Instance == null)
            return false;
        if (!Instance.gameObject.activeSelf)
            return false;

        if (Instance.isFullViewVisible)
        {
            Instance.Click_FullView_Back();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each time the app is shown, the pane starts hidden regardless of its state when the app was
    /// last closed.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        FullView.gameObject.SetActive(false);
        isFullViewVisible = false;

        UpdateAllBonuses();
    }


    /// <summary>
    /// The stored value is the negated clip offset, which is the same sign convention
    /// ScrollToLastCR uses when it sets clipOffset to -fYOffset.
    /// </summary>
    public void OnDisable()
    {
        // Save the scroll view position so it starts where left next time
        MySettings.Save(SaveKeys.investLastScrollY, -ScrollView.clipOffset.y);
    }



	public override void OnScrollViewReady()
	{
		base.OnScrollViewReady();

		// Scroll to the last saved offset
		StartCoroutine(ScrollToLastCR());
	}

    public void UpdateAllBonuses()
    {
        foreach (MenuItemInvestments m in menuItems)
        {
            m.UpdateBonus();
        }
    }


	/// <summary>
	/// Reads row positions only after three end-of-frame waits. It clamps the saved offset to the
	/// range spanned by the first and last rows and applies it only if not yet done for this list.
	/// </summary>
	IEnumerator ScrollToLastCR()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// See what the last save position was
		float fYOffset = MySettings.Load(SaveKeys.investLastScrollY, 0f);
		// The while loops act as a clamp and run at most once each. Example: first row at y 0 and
		// last at y -900 give a range of 0 to 900, so a saved 1200 becomes 900 and a saved -50
		// becomes 0.
		float yMin = -menuItems[0].transform.localPosition.y;
		float yMax = -menuItems[menuItems.Count - 1].transform.localPosition.y;
		while (fYOffset < yMin)
			fYOffset = yMin;
		while (fYOffset > yMax)
			fYOffset = yMax;

        if (!_haveScrolledToSaved)
        {
            _haveScrolledToSaved = true;
            // Moves the panel up by fYOffset and the clip region by the opposite amount, keeping
            // the two in step.
            ScrollView.transform.localPosition = new Vector3(0f, 594f + fYOffset, 0f);
            ScrollView.clipOffset = new Vector2(0f, -fYOffset);
        }
	}

	/// <summary>
	/// A row is shown if it is owned or its price passes BitcoinCheck. The first hidden row is
	/// remembered and forced visible when no unowned row is affordable. Example: with three owned
	/// rows and nothing affordable, the fourth row appears as a locked preview. Called every frame
	/// from Update.
	/// </summary>
	void CheckViewableItems()
	{
		bool bViewable = false;
		bool bHaveBuyable = false;
		MenuItemInvestments miLocked = null;

		foreach (MenuItemInvestments m in menuItems)
		{
			bViewable = false;
			if (m.ie.qty > 0)
				bViewable = true;

			// Set viewable if we can buy it
			if (!bViewable && PanelMain.Instance.BitcoinCheck(m.ie.price, true))
			{
				bViewable = true;

				bHaveBuyable = true;
			}

			// Save locked item so we can show it if all items are hidden
			if (!bViewable && miLocked == null)
			{
				miLocked = m;
			}

			// Set viewable state
			m.gameObject.SetActive(bViewable);
		}

		// If we didn't show anything, show the locked item so this panel isn't empty
		if (miLocked != null && !bHaveBuyable)
			miLocked.gameObject.SetActive(true);

		// Hidden rows leave gaps until the grid repositions its active children.
		gridMenu.repositionNow = true;
	}


	/// <summary>
	/// The item is cast straight to MenuItemInvestments, so any other type throws
	/// InvalidCastException.
	/// </summary>
	public override void Clicked(object item)
	{
        base.Clicked(item);
		MenuItemInvestments miWhich = (MenuItemInvestments)item;

		FullView_Show(miWhich.ie);
	}


	/// <summary>
	/// Fills the labels before sliding, then places the backdrop one background width to the right
	/// and tweens it to zero over 0.5 seconds.
	/// </summary>
	public void FullView_Show(InvestmentEntry ie)
	{
		GameObject panelMovingBad = FullViewBG.gameObject;

		FullView.gameObject.SetActive(true);

		ieCurrentFullView = ie;
        isFullViewVisible = true;


		// Init
		FullView_UpdateItem();

        // Tween in
        Vector3 vLocalPos = Background.transform.localPosition;
        FullViewBG.SetDimensions((int)Background.localSize.x, (int)Background.localSize.y); // make sure its up to date
        panelMovingBad.transform.localPosition = new Vector3(vLocalPos.x + Background.localSize.x, 0f, 0f);
        // Killing by id cancels a running close tween, whose OnComplete would otherwise deactivate
        // the pane just opened.
        HOTween.Kill("FullViewAnimation");
        HOTween.To(panelMovingBad.transform, 0.5f, new TweenParms()
            .Prop("localPosition", Vector3.zero)
            .Ease(EaseType.EaseOutQuint)
            .Id("FullViewAnimation"));
    }


	/// <summary>
	/// Closes the full view pane.
	/// </summary>


	public void FullView_Close(bool animate)
	{
		GameObject panelMovingBad = FullViewBG.gameObject;
        // Cleared at once rather than when the slide finishes, so a back press during the
        // slide-out is not consumed again.
        isFullViewVisible = false;

        // Tween out
        Vector3 vLocalPos = Background.transform.localPosition;
        // The animated path slides off to the right and deactivates the pane on completion; the
        // other path only sets the position.
        if (animate)
        {
            HOTween.Kill("FullViewAnimation");
            HOTween.To(panelMovingBad.transform, 0.5f, new TweenParms()
                .Prop("localPosition", new Vector3(vLocalPos.x + Background.localSize.x, 0f, 0f))
                .Ease(EaseType.EaseOutQuint)
                .Id("FullViewAnimation")
                .OnComplete(() => FullView.gameObject.SetActive(false)));
		}
		else
		{
			panelMovingBad.transform.localPosition = new Vector3(vLocalPos.x + Background.localSize.x, 0f, 0f);
		}

	}


	/// <summary>
	/// Requires ieCurrentFullView to be set by FullView_Show first. Rebuilds every label and button
	/// for that entry, then refreshes the entry's own list row.
	/// </summary>
	public void FullView_UpdateItem()
	{
        // Make sure this shiny item is updated and go
		InvestmentEntry ie = ieCurrentFullView;
		labelFVTitle.text = ie.name.ToUpper();
		sprFVIcon.spriteName = ie.icon;


        // Indicate if we don't own it
        if (ie.qty == 0)
            sprFVIcon.color = Color.gray;
        else
            sprFVIcon.color = Color.white;


		// Show earning rate
        System.Numerics.BigInteger biEarning = ie.value * (System.Numerics.BigInteger)ie.qty;
        // Also adjust based on upgrade earnings
        double dBonus = PanelMain.Instance.GetBonusModifier(false);
        // The bonus is applied only when above 1, through a BigFloat multiply and back to
        // BigInteger. Example: earning 1000 with bonus 1.5 shows 1500/sec.
        if (dBonus > 1d)
        {
            BigNum2.BigFloat bfrat = BF.FromBigInt(biEarning);
            biEarning = BF.ToBigInt(bfrat * BF.num(dBonus));
            labelFVEarning.text = $"EARNING: [00FF00]{QuameFen.SizeSuffixBig(biEarning, "{0:0.##}")}/sec";
        }
        else
        {
            labelFVEarning.text = $"EARNING: [00FF00]{QuameFen.SizeSuffixBig(biEarning, "{0:0.##}")}/sec";
        }



		// At the quantity cap the button is disabled, with white as its disabled colour so the
		// gray sprite shows untinted.
		if (ie.qty >= GameVars.MaxInvestmentQty)
		{
			buttonBuy.normalSprite = "Button-Gray";
			buttonBuy.disabledColor = Color.white;
			buttonBuy.isEnabled = false;
			labelButtonBuy.text = "MAX OWNED";

			labelFVQty.text = $"Quantity: [00FF00]{ie.qty}\n[FFFFFF]Price: N/A";
		}
		else
		{
			buttonBuy.normalSprite = "Button-Green";
			buttonBuy.isEnabled = true;
			labelButtonBuy.text = "INVEST";

			// Show purchase info
			labelFVQty.text = $"Quantity: [00FF00]{ie.qty}\n[FFFFFF]Price: {QuameFen.SizeSuffixBig(ie.price, "{0:0.##}")}";
		}


		// ======
		// LEVELS
		// ======
		System.TimeSpan tsMaxOffline;
		float fCurrRate, fLvlRate;
		int iMins;
		string sCurrMax, sLvlMax;
		string sMsg = string.Empty;
		// The version check picks which cap is written into the shared
		// GameVars.CurrentOfflineLevelMax, which the upgrade test below reads.
		bool bOfflineLvlHigh = PanelMain.Instance._softwareVersion.Version >= 25f;

        if (bOfflineLvlHigh)
            GameVars.CurrentOfflineLevelMax = GameVars.OfflineLevelMaxAfter25;
        else
            GameVars.CurrentOfflineLevelMax = GameVars.OfflineLevelMax;

        // The rate is level times levelPercent, and the next rate is one level higher. Example:
        // level 2 at 5 gives 10% now and 15% next.
        fCurrRate = (float)ie.offlineLevel * (float)ie.levelPercent;
		fLvlRate = (float)(ie.offlineLevel + 1) * (float)ie.levelPercent;

		// The duration is level times levelMins. Up to 60 it is shown in minutes; above that it is
		// whole hours when the minute part is zero, else hours and minutes. Example: 2 × 45 = 90
		// gives "1h 30m", and 4 × 30 = 120 gives "2 hours".
		iMins = ie.offlineLevel * ie.levelMins;
		if (iMins <= 60)
			sCurrMax = string.Format("{0:D1} mins", iMins);
		else
		{
			tsMaxOffline = System.TimeSpan.FromMinutes(iMins);
			if (tsMaxOffline.Minutes < 1)
				sCurrMax = string.Format("{0:0} hours", tsMaxOffline.TotalHours);
			else
				sCurrMax = string.Format("{0:D1}h {1:D1}m", tsMaxOffline.Hours, tsMaxOffline.Minutes);
		}

		iMins = (ie.offlineLevel + 1) * ie.levelMins;
		if (iMins <= 60)
			sLvlMax = string.Format("{0:D1} mins", iMins);
		else
		{
			tsMaxOffline = System.TimeSpan.FromMinutes(iMins);
            if (tsMaxOffline.Minutes < 1)
                sLvlMax = string.Format("{0:0} hours", tsMaxOffline.TotalHours);
            else
			    sLvlMax = string.Format("{0:D1}h {1:D1}m", tsMaxOffline.Hours, tsMaxOffline.Minutes);
		}

        labelFVLevel.color = Color.white;
        labelFVTip.gameObject.SetActive(true);
        // The tip wording depends only on whether the permanent-offline purchase is owned.
        if (MenuItemStoreSupercharge.OfflinePermIsOwned())
            labelFVTip.text = "[ffff00]Upgrades are now permanent in this era!";
        else
            labelFVTip.text = "Upgrades stay with you until you Reinvest or Reset.";


		// The upgrade controls appear only for an owned entry below the current cap.
		if (ie.offlineLevel < GameVars.CurrentOfflineLevelMax && ie.qty > 0)
		{
            goFVButtonUpgradeParent.SetActive(true);

            // From level 2 on, without the permanent purchase, the upgrade button shifts left to
            // sit beside the perm button; otherwise it is centred alone.
            if (ie.offlineLevel >= 2 && !MenuItemStoreSupercharge.OfflinePermIsOwned())
            {
                goFVButtonUpgradeParent.transform.localPosition = new Vector3(-80f, 18f, 0f);
                goFVButtonPerm.transform.localPosition = new Vector3(114f, 18f, 0f);
                goFVButtonPerm.gameObject.SetActive(true);
            }
            else
            {
                goFVButtonUpgradeParent.transform.localPosition = new Vector3(0f, 18f, 0f);
                goFVButtonPerm.gameObject.SetActive(false);
            }

			if (ie.offlineLevel == 0)
			{
				sMsg += $"[ff0000]No Current Offline Earning[-]\n\n";
                sMsg += $"First Upgrade:\n";
                sMsg += $"[00FF00]{fLvlRate}% for a maximum of {sLvlMax}\nwhile the game is closed[-]\n\n";
            }
			else
			{
				sMsg += $"Current Offline Earning:\n";
				sMsg += $"[00FF00]{fCurrRate}% for a maximum of {sCurrMax}\nwhile the game is closed[-]\n\n";
                sMsg += $"Next Upgrade: ";
				sMsg += $"{fLvlRate}% for {sLvlMax}\n\n";
			}
			labelFVLevel.text = sMsg;

            // Levels at or above OfflineLevelMax add OfflineCostAddAfter25 to the shown
            // upgradeCost.
            if (ie.offlineLevel >= GameVars.OfflineLevelMax)
                labelFVLevelCost.text = $"x{ie.upgradeCost + GameVars.OfflineCostAddAfter25}";
            else
                labelFVLevelCost.text = $"x{ie.upgradeCost}";
        }
		else
		{
            // Reached either when the entry is unowned, which hides the tip and perm button and
            // shows an unlock hint, or when it is at the cap, which shows the current rate and a
            // MAX notice.
            if (ie.qty == 0)
            {
                goFVButtonPerm.gameObject.SetActive(false);
                labelFVTip.gameObject.SetActive(false);
                labelFVLevel.color = Color.yellow;
                sMsg += "\n\n\nBuy an Investment to Unlock Offline Earning";
            }
            else
            {
                sMsg += $"Current Offline Earning:\n";
                sMsg += $"[00FF00]{fCurrRate}% for a maximum of {sCurrMax}\nwhile the game is closed[-]\n\n";
                if (!MenuItemStoreSupercharge.OfflinePermIsOwned())
                {
                    goFVButtonPerm.gameObject.SetActive(true);
                    goFVButtonPerm.transform.localPosition = new Vector3(0f, 18f, 0f);
                    sMsg += $"MAX OFFLINE LEVEL\n\n";
                }
                else
                {
                    goFVButtonPerm.gameObject.SetActive(false);
                    sMsg += $"\nMAX OFFLINE LEVEL\n\n";
                }
            }
			labelFVLevel.text = sMsg;

            // The upgrade buttons are hidden in both cases of this branch.
            goFVButtonUpgradeParent.SetActive(false);
        }

        // Keeps the list row in step with quantity or level changes made from the pane.
        ieCurrentFullView.menuItem.UpdateItem();
    }



	/// <summary>
	/// Re-checking visibility each frame makes rows appear as soon as the balance can afford them.
	/// </summary>
	public void Update()
	{
		CheckViewableItems();
	}


    /// <summary>
    /// Shows the store price if known, else an empty string. On confirm it closes the pane, then
    /// shows the IAP-disabled notice, a free debug confirm that grants the item directly through
    /// OnOfflinePermPurchased, or starts a real purchase, in that order of precedence.
    /// </summary>
    public void Click_FullView_MakePerm()
    {
        IAPsku sku = AppSupercharge.OfflinePermSkuFromEra();
        string sCost = string.Empty;
        PurchasableItem pItem = MyIAP.GetItemDetails(sku);
        if (pItem != null && !string.IsNullOrEmpty(pItem.localizedPriceString))
            sCost = pItem.localizedPriceString;

        // DEBUG
        if (Application.isEditor)
            sCost = "$0.00";

        string msg = $"Would you like to make Offline investment levels never reset in {EraManager.GetFriendlyName(GameEra.none)} era for {sCost}?";
        PopupWindow.Instance.Show(PopupWindowStyle.Main,
            "BUY OFFLINE PERMANENT", msg, "IconSC_OfflinePermanentBig",
            "NAH", string.Empty, "SURE!",
            delegate (int btnID, string btnStr)
            {
                // Only button id 3 proceeds; any other id just dismisses the popup.
                if (btnID == 3)
                {
                    Click_FullView_Back();
                    if (GameVars.Instance.DebugIAPDisabled)
                        PopupWindow.Instance.ShowIAPDisabled();
                    else if (GameVars.Instance.DebugIAPFree)
                    {
                        msg = $"Buy {"OFFLINE PERMANENT"}?\n\nNOTE: IAP is free in this build.";
                        PopupWindow.Instance.Show(PopupWindowStyle.Phone, "DEBUG", msg, string.Empty,
                            "NO", string.Empty, "YES!", delegate (int btnID2, string btnStr2)
                            {
                                if (btnID2 == 3)
                                    AppSupercharge.Instance.OnOfflinePermPurchased(sku);
                            }
                        );
                    }
                    else
                        MyIAP.PurchaseSku(sku, IAPSource.InvestMakePerm);
                }
            }
        );

    }




	/// <summary>
	/// The pane refreshes only when Inv_Buy reports success, so a failed buy leaves the labels
	/// unchanged.
	/// </summary>
	public void Click_FullView_Buy(GameObject sender)
	{
		if (PanelMain.Instance.Inv_Buy(ieCurrentFullView))
		{
			sprFVIcon.color = Color.white;		//  Show color regardless just so we immediately see our purchased item
			PanelMain.Instance.ParticleCoinBuy(sprFVIcon.gameObject);
			FullView_UpdateItem();
		}
	}


    /// <summary>
    /// The upgrade button object is passed along to Inv_Uprade, and the pane refreshes only on
    /// success.
    /// </summary>
    public void Click_FullView_Upgrade()
	{
        if (PanelMain.Instance.Inv_Uprade(ieCurrentFullView, goFVButtonUpgrade))
            FullView_UpdateItem();
    }


    /// <summary>
    /// Confirming opens the help app at index 3; Click_HelpMain uses index 2.
    /// </summary>
    public void Click_UpgradeHelp()
    {
        string msg = "View Offline Income in the Help App?";
        PopupWindow.Instance.Show(PopupWindowStyle.Phone, string.Empty, msg, string.Empty,
            "NAH", string.Empty, "YES!", delegate (int btnId, string btnStr)
            {
                if (btnId == 3)
                    SmartPhone.Instance.OpenExternalApp(BBAppSelection.MoreHelp, 3);
            }
        );
    }


    public void Click_HelpMain()
    {
        string msg = "View Investments in the Help App?";
        PopupWindow.Instance.Show(PopupWindowStyle.Phone, string.Empty, msg, string.Empty,
            "NAH", string.Empty, "YES!", delegate (int btnId, string btnStr)
            {
                if (btnId == 3)
                    SmartPhone.Instance.OpenExternalApp(BBAppSelection.MoreHelp, 2);
            }
        );
    }


	/// <summary>
	/// Close our modal window.
	/// </summary>
    public void Click_FullView_Back()
	{
		FullView_Close(true);
	}



	/// <summary>
	/// Instance must be set before CreateItemList so the back-button hook works once the list
	/// exists.
	/// </summary>
	public override void Init()
	{
		base.Init();
        Instance = this;
		CreateItemList();
	}


	/// <summary>
	/// The template is activated while cloning so clones start active, then hidden again. Rows
	/// follow database order, which ScrollToLastCR relies on for its first and last positions.
	/// Names are padded to three digits, for example "Inv_Item 007".
	/// </summary>
	void CreateItemList()
	{
		int p = 0;
		GameObject goTempItem;
		MenuItemInvestments miTemp;

		goMenuItem.SetActive(true);
		List<InvestmentEntry> lu = PanelMain.Instance._ControllerGameDB._dbInvestments;

		foreach (InvestmentEntry u in lu)
		{
			goTempItem = QuameFen.ProperClone(goMenuItem, gridMenu.transform);
			goTempItem.name = string.Format("Inv_Item {0:d3}", p);
			miTemp = goTempItem.GetComponent<MenuItemInvestments>();
			miTemp.SetEntry(u);
			menuItems.Add(miTemp);

			p++;
		}
		goMenuItem.SetActive(false);

		gridMenu.repositionNow = true;
	}


    /// <summary>
    /// Unity defers Destroy to the end of the frame, while menuItems is cleared at once, so the
    /// rebuilt list holds only new rows. The scroll view is reset before and after the rebuild, and
    /// the cleared flag lets the saved offset be restored again.
    /// </summary>
    public void OnEraChange()
    {
        // Destroy item list
        foreach (MenuItemInvestments m in menuItems)
        {
            Destroy(m.gameObject);
        }
        menuItems.Clear();

        uiScrollView.ResetPosition();
        CreateItemList();
        uiScrollView.ResetPosition();

        _haveScrolledToSaved = false;
    }


}
