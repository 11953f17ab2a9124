using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's save: key-value pairs kept in one file, save.json, in the persistent data folder.
/// </summary>
public static class MySettings
{
	const string SlotName = "Save Slot 1";
	static Dictionary<string, string> _data;
	static string _loadedFrom;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

	/// <summary>
	/// The save is read again whenever the data folder changes.
	/// </summary>
	static Dictionary<string, string> Data
	{
		get
		{
			if (_data == null || _loadedFrom != FilePath)
			{
				_loadedFrom = FilePath;
				_data = File.Exists(FilePath) ? Parse(File.ReadAllBytes(FilePath)) : new Dictionary<string, string>();
			}
			return _data;
		}
	}

	static Dictionary<string, string> Parse(byte[] bytes)
	{
		return JsonSerializer.Deserialize<Dictionary<string, string>>(bytes) ?? new Dictionary<string, string>();
	}

	static void Write()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
	}

	public static bool HasKey(SaveKeys key)
	{
		return Data.ContainsKey(key.ToString());
	}

	public static T Load<T>(SaveKeys key, T defaultValue)
	{
		string s;
		if (!Data.TryGetValue(key.ToString(), out s))
			return defaultValue;
		if (typeof(T) == typeof(string))
			return (T)(object)s;
		if (typeof(T) == typeof(BigInteger))
			return (T)(object)BigInteger.Parse(s, CultureInfo.InvariantCulture);
		return (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture);
	}

	public static void Save<T>(SaveKeys key, T value)
	{
		Data[key.ToString()] = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		Write();
	}

	public static string CloudGetSaveSlotName(bool bNoSpaces)
	{
		return bNoSpaces ? SlotName.Replace(" ", string.Empty) : SlotName;
	}

	/// <summary>
	/// The whole save as bytes. The last restore time stays with the device, so it is left out.
	/// </summary>
	public static byte[] CloudCreateSave()
	{
		var save = new Dictionary<string, string>(Data);
		save.Remove(SaveKeys.cloudRestoreTime.ToString());
		return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(save));
	}

	/// <summary>
	/// Writes the loaded keys over the save (keys the snapshot lacks keep their values) and has the
	/// game read it again; done gets null, or the error and the old save is kept.
	/// </summary>
	public static void OnCloudDataLoaded(byte[] bytes, Action<string> done)
	{
		Dictionary<string, string> loaded;
		try
		{
			loaded = Parse(bytes);
		}
		catch (Exception e)
		{
			D.LogW("MySettings: cloud data unreadable: {0}", e.Message);
			done("The saved game could not be read.");
			return;
		}

		foreach (KeyValuePair<string, string> kv in loaded)
			Data[kv.Key] = kv.Value;
		Data[SaveKeys.cloudRestoreTime.ToString()] = DateTime.Now.ToBinary().ToString(CultureInfo.InvariantCulture);
		Write();

		PanelMain.Instance.LoadSave();
		AchievementSystem.Instance.LoadSave();
		done(null);
	}

	/// <summary>
	/// False, with a popup saying when, while the last restore on this device is too recent.
	/// </summary>
	public static bool CloudRestoreTimerCheck()
	{
		long last = Load(SaveKeys.cloudRestoreTime, 0L);
		if (last == 0)
			return true;

		DateTime next = DateTime.FromBinary(last).AddHours(GameVars.HoursPerCloudRestore);
		if (DateTime.Now >= next)
			return true;

		PopupWindow.Instance.ShowMsg(PopupWindowStyle.Phone, "Restore Not Available",
			string.Format("You can restore again on this device after {0} {1}.", next.ToShortDateString(), next.ToString(QuameFen.GetTimePattern())));
		return false;
	}
}
