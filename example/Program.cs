using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game's scripts. Loads the scene with the save folder
/// given, runs the player loop, and reads the player's input a line at a time:
///   Object.Method args...   a tap or a native answer: a public method or parameterless message
///                           of that object, or a public static method of the class of that name
///   wait N                  runs the game for N seconds
///   print Object            the text of every active label under that object
/// At the end of input the game quits.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- <save folder>");
			return 2;
		}
		Scene.Load(Path.GetFullPath(args[0]));
		Player.Step();

		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line.Trim());
		Player.Quit();
		return 0;
	}

	static void Command(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		Console.WriteLine("> " + line);
		if (line.StartsWith("wait "))
		{
			Player.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
			return;
		}
		if (line.StartsWith("print "))
		{
			Print(line.Substring(6).Trim());
			return;
		}

		Match m = Regex.Match(line, @"^(.+?)\.(\w+)(?:\s+(.*))?$");
		if (!m.Success)
		{
			Console.WriteLine("? expected Object.Method args, wait N or print Object");
			return;
		}
		string name = m.Groups[1].Value, method = m.Groups[2].Value;
		object[] values = Regex.Matches(m.Groups[3].Value, "\"[^\"]*\"|\\S+").Select(a => (object)a.Value.Trim('"')).ToArray();

		// The host's part only: public methods, and the engine's parameterless messages.
		GameObject go = GameObject.Find(name);
		if (go != null && go.activeInHierarchy && Player.Send(go, method, values))
			return;
		Type type = typeof(PanelMain).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && t.GetMethods(BindingFlags.Public | BindingFlags.Static).Any(m => m.Name == method));
		if (type == null || !Player.Call(type, null, method, values, true))
			Console.WriteLine("? no active object or class {0} with {1} for those arguments", name, method);
	}

	static void Print(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("? no object " + name);
			return;
		}
		PrintLabels(go.transform);
	}

	static void PrintLabels(Transform t)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		UILabel label = t.gameObject.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text))
			Console.WriteLine("  {0}: {1}", t.name, label.text.Replace("\n", "\n    "));
		foreach (Transform child in t)
			PrintLabels(child);
	}
}
