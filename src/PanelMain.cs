using System;
using System.Numerics;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The main game screen: the balances, the investments held, the stats, and the offline award.
/// </summary>
public class PanelMain : MonoBehaviour
{
	public static PanelMain Instance;

	public Camera _CameraMain;
	public UIWidget _WidgetTaskParent;
	public UILabel _LabelInvestStatus;

	public BigInteger _Bitcoins;
	public long _Hb;
	public double _BonusModifier = 1d;
	public SoftwareVersion _softwareVersion = new SoftwareVersion();
	public ControllerGameDB _ControllerGameDB = new ControllerGameDB();

	public double _StatTimeOnlinePlayed;
	public long _StatBoxesOpen;
	public long _StatMiningTapsAllTime;
	public long _StatReinvests;
	public long _StatTasksCompleted;

	[NonSerialized]
	public string _DeviceModelSafe;
	[NonSerialized]
	public string _DeviceModelSafeFileName;
	[NonSerialized]
	public bool _hasOfflineBeenCalledFromStartup = false;

	float _timeEnsureUntil;
	float _bannerRaisedBy;

	void Awake()
	{
		Instance = this;
		// The same two rules AppCloudSave uses for the character name.
		_DeviceModelSafe = new Regex("[^a-zA-Z0-9 -]").Replace(SystemInfo.deviceModel, string.Empty);
		_DeviceModelSafeFileName = new Regex("[^a-zA-Z0-9]").Replace(SystemInfo.deviceModel, string.Empty);
		LoadSave();
	}

	void Start()
	{
		OfflineAward(true, true, "Startup");
	}

	void Update()
	{
		_StatTimeOnlinePlayed += Time.deltaTime;
	}

	/// <summary>
	/// Reads everything the screen holds from the save.
	/// </summary>
	public void LoadSave()
	{
		_Bitcoins = MySettings.Load(SaveKeys.bitcoins, BigInteger.Zero);
		_Hb = MySettings.Load(SaveKeys.hyperbits, 0L);
		_BonusModifier = MySettings.Load(SaveKeys.bonusModifier, 1d);
		_softwareVersion.Version = MySettings.Load(SaveKeys.softwareVersion, 1f);
		_StatTimeOnlinePlayed = MySettings.Load(SaveKeys.statTimeOnlinePlayed, 0d);
		_StatBoxesOpen = MySettings.Load(SaveKeys.statBoxesOpen, 0L);
		_StatMiningTapsAllTime = MySettings.Load(SaveKeys.statMiningTapsAllTime, 0L);
		_StatReinvests = MySettings.Load(SaveKeys.statReinvests, 0L);
		_StatTasksCompleted = MySettings.Load(SaveKeys.statTasksCompleted, 0L);
		_ControllerGameDB.LoadSave();
	}

	public void Save()
	{
		MySettings.Save(SaveKeys.bitcoins, _Bitcoins);
		MySettings.Save(SaveKeys.hyperbits, _Hb);
		MySettings.Save(SaveKeys.statTimeOnlinePlayed, _StatTimeOnlinePlayed);
		MySettings.Save(SaveKeys.statBoxesOpen, _StatBoxesOpen);
		MySettings.Save(SaveKeys.statMiningTapsAllTime, _StatMiningTapsAllTime);
		MySettings.Save(SaveKeys.statReinvests, _StatReinvests);
		MySettings.Save(SaveKeys.statTasksCompleted, _StatTasksCompleted);
		_ControllerGameDB.Save();
	}

	/// <summary>
	/// Leaving the game saves, and marks the time the offline award counts from, unless the
	/// pause falls in a time EventEnsureTime asked for (a share sheet).
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && Time.time >= _timeEnsureUntil)
			SaveLeaving();
	}

	void OnApplicationQuit()
	{
		SaveLeaving();
	}

	void SaveLeaving()
	{
		Save();
		MySettings.Save(SaveKeys.lastPlayedTime, DateTime.UtcNow.ToBinary());
	}

	public void EventEnsureTime(float seconds)
	{
		_timeEnsureUntil = Math.Max(_timeEnsureUntil, Time.time + seconds);
	}

	public bool BitcoinCheck(BigInteger amount, bool bSilent)
	{
		if (_Bitcoins >= amount)
			return true;
		if (!bSilent)
			PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "NOT ENOUGH BITCOINS",
				string.Format("You need {0} more bitcoins.", QuameFen.SizeSuffixBig(amount - _Bitcoins, "{0:0.##}")));
		return false;
	}

	public bool Inv_Buy(InvestmentEntry ie)
	{
		if (ie.qty >= GameVars.MaxInvestmentQty || !BitcoinCheck(ie.price, false))
			return false;
		_Bitcoins -= ie.price;
		ie.qty++;
		Save();
		return true;
	}

	/// <summary>
	/// Pays the Hb cost AppInvestments shows for the next offline level.
	/// </summary>
	public bool Inv_Uprade(InvestmentEntry ie, GameObject goButton)
	{
		long cost = ie.upgradeCost + (ie.offlineLevel >= GameVars.OfflineLevelMax ? GameVars.OfflineCostAddAfter25 : 0);
		string error = null;
		if (ie.qty <= 0)
			error = "Buy an Investment to Unlock Offline Earning.";
		else if (ie.offlineLevel >= GameVars.CurrentOfflineLevelMax)
			error = "This investment is at its max offline level.";
		else if (_Hb < cost)
			error = string.Format("You need {0} Hb for this upgrade.", cost);
		if (error != null)
		{
			PopupWindow.Instance.ShowMsg(PopupWindowStyle.Phone, "CAN'T UPGRADE", error);
			return false;
		}

		_Hb -= cost;
		ie.offlineLevel++;
		Save();
		D.LogD("PanelMain: {0} offline level {1} for {2} Hb ({3})", ie.name, ie.offlineLevel, cost, goButton.name);
		return true;
	}

	public double GetBonusModifier(bool bLog)
	{
		if (bLog)
			D.LogD("PanelMain: bonus x{0}", _BonusModifier);
		return _BonusModifier;
	}

	public void ParticleCoinBuy(GameObject go)
	{
		SoundManager.PlaySound(SoundName.CoinBuy);
	}

	/// <summary>
	/// Income earned while the game was closed: each investment with an offline level earns its
	/// level's percent of its rate, for at most its level's minutes.
	/// </summary>
	public void OfflineAward(bool bShowPopup, bool bStartup, string source)
	{
		_hasOfflineBeenCalledFromStartup = true;
		long last = MySettings.Load(SaveKeys.lastPlayedTime, 0L);
		if (last == 0)
			return;

		double secondsAway = (DateTime.UtcNow - DateTime.FromBinary(last)).TotalSeconds;
		BigInteger earned = 0;
		foreach (InvestmentEntry ie in _ControllerGameDB._dbInvestments)
		{
			if (ie.offlineLevel <= 0 || ie.qty <= 0)
				continue;
			double seconds = Math.Min(secondsAway, ie.offlineLevel * ie.levelMins * 60d);
			double percent = ie.offlineLevel * ie.levelPercent;
			earned += ie.value * ie.qty * new BigInteger(percent * seconds) / 100;
		}

		D.LogD("PanelMain: OfflineAward source={0} startup={1} away={2:0}s earned={3}", source, bStartup, secondsAway, earned);
		MySettings.Save(SaveKeys.lastPlayedTime, DateTime.UtcNow.ToBinary());
		if (earned <= 0)
			return;

		_Bitcoins += earned;
		Save();
		if (bShowPopup)
			PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "WELCOME BACK",
				string.Format("While you were away you earned {0} bitcoins!", QuameFen.SizeSuffixBig(earned, "{0:0.##}")));
	}

	/// <summary>
	/// Raises the tasks above the banner while it shows, and lowers them back when it hides.
	/// </summary>
	public void OnBannerVisible(bool bVisible)
	{
		if (bVisible == (_bannerRaisedBy != 0f))
			return;
		float offset = bVisible ? AdBannerManager.xAdOffset : -_bannerRaisedBy;
		_bannerRaisedBy += offset;
		_WidgetTaskParent.transform.localPosition += new UnityEngine.Vector3(0f, offset, 0f);
	}
}

/// <summary>
/// The miner software's version.
/// </summary>
[Serializable]
public class SoftwareVersion
{
	public float Version = 1f;
}
