using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a fresh run of the start would: a new save folder (or a given one), the
/// scene loaded, the first frames run; the log is kept for the assertions.
/// </summary>
public static class TestGame
{
	public static List<string> Logs = new List<string>();
	public static List<string> Errors = new List<string>();
	public static string SaveFolder;

	static TestGame()
	{
		Application.logMessageReceived += (text, stack, type) =>
		{
			Logs.Add(text);
			if (type == LogType.Error || type == LogType.Exception)
				Errors.Add(text);
		};
	}

	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// A new process has no static state: the scripts' own statics are set back.
	/// </summary>
	public static void Start(string folder = null, Action<string> prepareSave = null)
	{
		Player.Reset();
		typeof(MySocial).GetField("syncChecked", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		AdBannerManager.isBannerVisible = AdBannerManager.isRequesting = false;
		AdBannerManager.xAdOffset = 91;

		SaveFolder = folder ?? NewFolder();
		if (prepareSave != null)
			prepareSave(SaveFolder);
		Logs.Clear();
		Errors.Clear();
		Scene.Load(SaveFolder);
		Player.Step();
	}

	/// <summary>
	/// Writes a save before the game starts, as values the game would have saved.
	/// </summary>
	public static Action<string> Save(params (SaveKeys key, object value)[] values)
	{
		return folder =>
		{
			Application.persistentDataPath = folder;
			foreach (var v in values)
				MySettings.Save(v.key, v.value);
		};
	}

	public static void Send(string objectName, string method, params object[] args)
	{
		GameObject.Find(objectName).SendMessage(method, args);
	}

	public static bool Logged(string text)
	{
		return Logs.Any(l => l.Contains(text));
	}

	public static string Text(string objectName)
	{
		return GameObject.Find(objectName).GetComponent<UILabel>().text;
	}
}
