/*
 * Forwards game events to Kochava, AppLovin, Facebook (through MySocial), GameAnalytics and Unity
 * Analytics. Each public method picks which of these services gets an event and shapes the
 * parameters each one expects, such as Kochava JSON strings or Facebook object dictionaries.
 * Instance is set in Awake and is needed by the instance methods. AppLovin is initialised and
 * called only outside the editor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using JsonFx.Json;

/// <summary>
/// Central singleton to manage all our 3rd party analytics engines
/// </summary>

public class MyAnalytics : MonoBehaviour 
{
	public static MyAnalytics Instance = null;
	public static bool isKochavaOrganic = false;
	
	private void Awake() {Instance = this;}
	

	#region Kochava

	/// <summary>
	/// Only logs the attribution data it receives.
	/// </summary>
	private static void 	AttributionCallback(string data)
	{
		D.LogD("Kochava AttributionCallback Data = " + data);
		
	}
	#endregion





	
	
	#region Applovin Support Functions
	
	private void Start()
	{
		// The AppLovin SDK is started only on device, which is why every TrackEvent call below is
		// guarded the same way.
		if (!Application.isEditor)
		{
			AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
			AppLovin.InitializeSdk();	
		}
	}
	
	/// <summary>
	/// Builds parameters only when param1 is non-empty, and param2 is only looked at in that case;
	/// ApplovinEvent("share") passes a null dictionary.
	/// </summary>
	public static void 	ApplovinEvent(string eventType, string param1 = null, string value1 = null, string param2 = null, string value2 = null)
	{
		Dictionary<string, string> parameters = null;
		
		if (!String.IsNullOrEmpty(param1)) 
		{
			parameters = new Dictionary<string, string>();
			parameters.Add(param1, value1);
			if (!String.IsNullOrEmpty(param2))
				parameters.Add(param2, value2);
		}
		
		D.LogD("ApplovinEvent: {0} - {1}", eventType, parameters.ToPrettyString());
		if (!Application.isEditor)
			AppLovin.TrackEvent(eventType, parameters);  
	}
	
	#endregion

	
	
	
	#region Attributions
	public static void AttributionEvent(MyAttributionEvent eventName, float? FBvalue, string eventData, string param2 = "")
	{
		D.LogD("AttributionEvent {0} = {1}, {2}, {3}", eventName, FBvalue, eventData, param2);
		Dictionary<string, object> fbParams = new Dictionary<string, object>();
		fbParams["param1"] = eventData;
		// Only an exact empty string is skipped, so a null param2 is still stored under "param2".
		if (param2 != string.Empty)
			fbParams["param2"] = param2;

		string g4aEvent = string.Empty;
		string kcvEvent = string.Empty;
		Dictionary<string, object> kcvParams = new Dictionary<string, object>();		

		// Each case picks the Facebook event name and any Kochava call. ShareResult and FBInvited
		// send Kochava JSON such as {"type":eventData}. CompletedTutorial sends eventData raw.
		// AchievedLevel goes to Facebook only. Any other enum value leaves g4aEvent empty.
		switch (eventName)
		{
		case MyAttributionEvent.ShareResult: 
			g4aEvent = eventName.ToString();
			kcvParams.Clear(); kcvParams.Add("type", eventData);
			kcvEvent = JsonWriter.Serialize(kcvParams);
			Kochava.Tracker.SendEvent(g4aEvent, kcvEvent);
			ApplovinEvent("share");
			break;
		case MyAttributionEvent.FBInvited:     
			g4aEvent = eventName.ToString();
			kcvParams.Clear(); kcvParams.Add("amount", eventData);
			kcvEvent = JsonWriter.Serialize(kcvParams);
			Kochava.Tracker.SendEvent(g4aEvent, kcvEvent);
			break;
		case MyAttributionEvent.CompletedTutorial:
			Kochava.Tracker.SendEvent("completed_tutorial", eventData);
			g4aEvent = "fb_mobile_tutorial_completion";
			ApplovinEvent("tutorial");
			break;
		case MyAttributionEvent.AchievedLevel: 
			g4aEvent = "fb_mobile_level_achieved";
			break;

		}
		// Facebook is logged only when a case above chose an event name.
		if (g4aEvent != string.Empty)
		{
			MySocial.Instance.FBLogEvent(g4aEvent, FBvalue, fbParams);				
		}
	}
	#endregion
	
	
	#region Analytics
	public void AttributionPurchaseVerified(float amount, string currency, string sku, string source, bool wasOutOfMoney)
	{
		// Kochava runs inside try so that an exception is reported to Bugsnag and the Facebook
		// purchase below is still logged.
		try
		{
			// Kochava
			Dictionary<string, object> kochava = new Dictionary<string, object>();
			kochava.Add("sku",      sku.ToString());
			kochava.Add("currency", currency);
			kochava.Add("amount",   amount);
			string json = JsonWriter.Serialize(kochava);
			Kochava.Tracker.SendEvent("IAPSuccess", json);
			D.LogD("[Kochava] AttributionPurchase json = {0}", json);
		}
		catch (Exception ex)
		{
			Bugsnag.Notify(ex, "failed kochava fire event");
		}
		
		// Facebook Analytics
		Dictionary<string, object> fblogparams = new Dictionary<string, object>();
		fblogparams["sku"]        = sku;
		fblogparams["source"]     = source;
		fblogparams["outofmoney"] = wasOutOfMoney;		
		MySocial.Instance.FBLogPurchase(amount, currency, fblogparams);
	}
	
	public void Transaction(string productId, decimal amount, string currency, string transactionID, 
							string receiptData, string androidSignature, IAPSource source, bool OutOfMoney)
	{
		// Converts to thousandths and truncates: 4.99 becomes 4990, and 1.2345 becomes 1234.
		int iAmount = (int)(amount * 1000M);
		IAPsku sku = MyIAP.Instance.SkuLookup(productId);
		string oomSource = string.Empty;
		// Marks purchases made while out of money, e.g. source Shop becomes "OOM_Shop".
		if (OutOfMoney) 
			oomSource = "OOM_"+source.ToString();
		else
			oomSource = source.ToString();
		
		GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(currency, iAmount, sku.ToString(), productId, oomSource, receiptData, androidSignature);		
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("amount", amount.ToString());		
		parameters.Add("currency", currency);		
		parameters.Add("product_id", productId);		
		parameters.Add("receipt_data", receiptData);		
		parameters.Add("receipt_data_signature", androidSignature);		
		if (!Application.isEditor)
			AppLovin.TrackEvent("iap", parameters);
	}
	
	public void UnityCustomEvent(string eventName, Dictionary<string, string> eventData) {
		// Unity Analytics takes object values, so the string dictionary is copied into one.
		Dictionary<string, object> eventParameters = eventData.ToDictionary(pair => pair.Key, pair => (object) pair.Value);
		Analytics.CustomEvent(eventName, eventParameters);	
	}

	public static void DesignEvent(string eventName)
	{	    
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
	}
	
	public static void DesignEvent(string eventName, float value)
	{	    
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, value);
	}
	
	
	public void SetUserInfo(Gender gender, int birthYear)
	{
		Analytics.SetUserGender(gender);
		Analytics.SetUserBirthYear(birthYear);
	}
	#endregion
}
