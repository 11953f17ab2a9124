/*
 * Shows a Heyzap banner at the bottom of the screen, converts its height into an on-screen offset,
 * and closes it once a timed display window has passed. A request starts in ShowBannerAd, which
 * calls CreateBanner on device or fakes a 300-pixel load in the editor. The SDK then answers
 * through OnHeyzapBannerCallback, which routes to the load, click or failure handlers. The first
 * load of a request starts the timer that Update checks. Failures are retried after a 10-second
 * wait before EmailRewards is told the banner failed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Heyzap;

public class AdBannerManager : MonoBehaviour 
{	
	/// <summary>
	/// Set in Awake, so callers must not use it before this component has awoken.
	/// </summary>
	public static AdBannerManager Instance;
	public static bool isBannerVisible = false;
	public static bool isRequesting = false;
	public static float xAdOffset = 91;
	
	private bool _gotFirstAd;
	/// <summary>
	/// Counts retries, not attempts: with 2, a request gets three tries in all (_retryCount 0, 1,
	/// 2) before it is treated as failed.
	/// </summary>
	private int _retryMax = 2;
	private int _retryCount;
	private bool _bDisableReward = false;
	private float _timerAd;
	
	
	private void Awake() 
	{
		Instance = this;		
	}

	// Use this for initialization
	private void Start() 
	{
		HZBannerAd.SetDisplayListener(OnHeyzapBannerCallback);
	}

	public void ShowBannerAd(bool bRetry = false, bool bDisableReward = false)
	{			
		D.LogD("HeyzapBannerManager: ShowBannerAd(bRetry={0}, bDisableReward={1})", bRetry, bDisableReward);
		isRequesting      = true;
		_gotFirstAd       = false;
		_bDisableReward   = bDisableReward;
		
		// A fresh request resets the retry count, and each retry from RetryAd increments it.
		if (!bRetry)
			_retryCount     = 0;
		else
			_retryCount++;
				
		if (Application.isEditor)
		{
			onAdLoadedEvent(300f);
			return;
		}
		
		CreateBanner();
	}
	
	public void CreateBanner()
	{
		D.LogD("HeyzapBannerManager: CreateBanner()");
		
		HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = "bottom" });
	}

	
	public void CloseBannerAd()
	{
		D.LogD("HeyzapBannerManager: CloseBannerAd()");
		isBannerVisible = false;
		isRequesting    = false;
		_gotFirstAd     = false;
		
		PanelMain.Instance.OnBannerVisible(false);
		
		if (Application.isEditor)
			return;
			
		HZBannerAd.Destroy();
	}
	
	
	void Update()
	{
		// The timer only runs while a banner is both shown and still requested; CloseBannerAd
		// clears both flags, so the timeout fires once.
		if (!isBannerVisible || !isRequesting)
			return;
		
		if (Time.time >= _timerAd)
		{			
			CloseBannerAd();
			if (!_bDisableReward)
				EmailRewards.Instance.OnBannerComplete(true);
			
			// Cleared after every timeout so the next request starts with rewards enabled unless
			// it passes true again.
			_bDisableReward = false;
		}
	}
	
	private void onAdLoadedEvent(float height) 
    {
		D.LogD("HeyzapBannerManager: onAdLoadedEvent(height={0})", height);
		isBannerVisible = true;
		
		// Only the first load of a request sets the offset and timer; any later "loaded" callback
		// for the same request only marks the banner visible.
		if (isRequesting && !_gotFirstAd)
		{			
            if (height > 0)
			{
				xAdOffset = height;
				// Example: height 90, pixelSizeAdjustment 2, orthographic size 1 gives Ceil(180) =
				// 180, then 181 after the next line.
				xAdOffset = Mathf.Ceil(xAdOffset * UIRoot.list[0].pixelSizeAdjustment * PanelMain.Instance._CameraMain.orthographicSize);
				xAdOffset += 1;
			}
			
			D.LogD("HeyzapBannerManager: height={0} xAddOffset={1} PixelSize={2}", height, xAdOffset, UIRoot.list[0].pixelSizeAdjustment);
			_gotFirstAd = true;
			PanelMain.Instance.OnBannerVisible(true);
			EmailRewards.Instance.OnNewBannerVisible();
			_timerAd = Time.time + (GameVars.BannerAdSeconds + 5f);    // extra 5 sec for Ads to load
		}
    }
	
	private IEnumerator RetryAd()
	{
		D.LogD("HeyzapBannerManager: Retrying in 10 Seconds");
        yield return new WaitForSeconds(10);

		// Abandons the retry if the request was closed during the wait.
		if (!isRequesting)
			yield break;
			
		D.LogD("HeyzapBannerManager: Retrying Attempt={0}", _retryCount);
        ShowBannerAd(true, _bDisableReward);
	}
		
	private void onAdFailedEvent() 
    {
		D.LogW("HeyzapBannerManager: onAdFailedEvent");
		
		// Retries before giving up; isRequesting is still true here, so RetryAd will go ahead.
		if (_retryCount < _retryMax)
		{
			StartCoroutine(RetryAd());
			return;
		}
		
		if (isRequesting && !_gotFirstAd)
		{
			_bDisableReward = false;
			EmailRewards.Instance.OnBannerComplete(false);
			CloseBannerAd();
		}
    }

    private void onAdClickedEvent() 
    {
		Debug.Log("HeyzapBannerManager: onAdClickedEvent");
    }
	
	private void OnHeyzapBannerCallback(string adState, string adTag)
	{
		D.LogD("HeyzapBannerManager: OnBannerCallback(adState={0} adTag={1})", adState, adTag);
		Rect rect = new Rect();
		switch (adState)
		{
		case "loaded":
			HZBannerAd.GetCurrentBannerDimensions(ref rect);
			onAdLoadedEvent(rect.height);
			break;
		case "click":
			onAdClickedEvent();
			break;
		// Hides and destroys the failed banner before deciding whether to retry.
		case "error":
			PanelMain.Instance.OnBannerVisible(false);
			isBannerVisible = false;
			HZBannerAd.Destroy();
			onAdFailedEvent();
			break;
		}
	}


	
}
