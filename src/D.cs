using UnityEngine;

/// <summary>
/// The game's log helpers: a format and its arguments, written through the engine's log.
/// </summary>
public static class D
{
	public static void LogD(string format, params object[] args)
	{
		Debug.Log(Format(format, args));
	}

	public static void LogW(string format, params object[] args)
	{
		Debug.LogWarning(Format(format, args));
	}

	public static void Log(string format, params object[] args)
	{
		Debug.Log(Format(format, args));
	}

	static string Format(string format, object[] args)
	{
		// A message with no arguments is written as it is, so braces in it need no escaping.
		return args == null || args.Length == 0 ? format : string.Format(format, args);
	}
}
