/*
 * Starts a Flurry session in Start and offers static LogEvent overloads taking from zero to five
 * enum key/value pairs. The overloads with pairs turn the keys into strings, build a dictionary
 * and pass it to LogEventWithParams. That method sends every such event to Flurry and also sends a
 * fixed set of them to Unity Analytics through MyAnalytics.Instance. _EnableLogging only controls
 * debug output, never what is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;


public class MyFlurry : MonoBehaviour 
{
    public static MyFlurry Instance = null;
    public static bool _EnableLogging = false;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
    }

    #region Flurry Event Logging   

	/// <summary>
	/// Calls Flurry directly without LogEventWithParams, so events without parameters are never
	/// sent to Unity Analytics.
	/// </summary>
	public static void 	LogEvent(FlurryEvent eventName)
    {
        if (_EnableLogging) { D.LogD("Flurry Logging: {0}", eventName); }
        FlurryAnalytics.logEvent(eventName.ToString(), false);		
    }

    public static void LogEvent(FlurryEvent eventName, FlurryParams param1, string value1)
    {
        // Dictionary.Add throws on a duplicate key, so passing the same FlurryParams twice in any
        // overload throws before anything is sent.
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(param1.ToString(), value1);
        LogEventWithParams(eventName, parameters);
    }

    public static void LogEvent(FlurryEvent eventName, FlurryParams param1, string value1, FlurryParams param2, string value2)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(param1.ToString(), value1);
        parameters.Add(param2.ToString(), value2);
        LogEventWithParams(eventName, parameters);
    }

    public static void LogEvent(FlurryEvent eventName, FlurryParams param1, string value1, FlurryParams param2, string value2, FlurryParams param3, string value3)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(param1.ToString(), value1);
        parameters.Add(param2.ToString(), value2);
        parameters.Add(param3.ToString(), value3);
        LogEventWithParams(eventName, parameters);
    }

    public static void LogEvent(FlurryEvent eventName, FlurryParams param1, string value1, FlurryParams param2, string value2, FlurryParams param3, string value3, FlurryParams param4, string value4)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(param1.ToString(), value1);
        parameters.Add(param2.ToString(), value2);
        parameters.Add(param3.ToString(), value3);
        parameters.Add(param4.ToString(), value4);
        LogEventWithParams(eventName, parameters);
    }

    public static void LogEvent(FlurryEvent eventName, FlurryParams param1, string value1, FlurryParams param2, string value2, FlurryParams param3, string value3, FlurryParams param4, string value4, FlurryParams param5, string value5)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(param1.ToString(), value1);
        parameters.Add(param2.ToString(), value2);
        parameters.Add(param3.ToString(), value3);
        parameters.Add(param4.ToString(), value4);
        parameters.Add(param5.ToString(), value5);
        LogEventWithParams(eventName, parameters);
    }

    private static void LogEventWithParams(FlurryEvent eventName, Dictionary<string, string> parameters)
    {
        if (_EnableLogging)
        {
            D.LogD("Flurry Logging: {0} {1}", eventName.ToString(), parameters.ToPrettyString());
        }

        // These seven events are also sent to Unity Analytics; this needs MyAnalytics.Instance,
        // which is set in its Awake.
        switch (eventName)
        {
        case FlurryEvent.ResetGame:
        case FlurryEvent.FreeStuff:
        case FlurryEvent.ShareStart:
        case FlurryEvent.ShareResult:
        case FlurryEvent.Achievement:
        case FlurryEvent.Reinvest:
        case FlurryEvent.HbSpend:
            MyAnalytics.Instance.UnityCustomEvent(eventName.ToString(), parameters);
            break;
        } //switch

        // Flurry
        FlurryAnalytics.logEvent(eventName.ToString(), parameters, false);
    }
    #endregion //Flurry Analytics
}
