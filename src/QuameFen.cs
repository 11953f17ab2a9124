using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using UnityEngine;

/// <summary>
/// The game's helper extensions.
/// </summary>
public static class QuameFen
{
	static readonly string[] Suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

	public static string GetTimePattern()
	{
		return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
	}

	/// <summary>
	/// The number in steps of a thousand with a suffix, the scaled value put through the format,
	/// e.g. 1234567 with "{0:0.##}" gives "1.23 M".
	/// </summary>
	public static string SizeSuffixBig(BigInteger value, string format)
	{
		int i = 0;
		BigInteger div = 1;
		while (BigInteger.Abs(value) >= div * 1000 && i < Suffixes.Length - 1)
		{
			div *= 1000;
			i++;
		}
		// Scaled in integers first so a huge value keeps its leading digits.
		double scaled = (double)(value * 1000 / div) / 1000d;
		string s = string.Format(format, scaled);
		return i == 0 ? s : s + " " + Suffixes[i];
	}

	/// <summary>
	/// A copy of the template under parent, keeping the template's local position and scale.
	/// </summary>
	public static GameObject ProperClone(this GameObject template, Transform parent)
	{
		GameObject go = Object.Instantiate(template);
		go.transform.SetParent(parent);
		go.transform.localPosition = template.transform.localPosition;
		go.transform.localScale = template.transform.localScale;
		return go;
	}

	public static string ToPrettyString<TKey, TValue>(this IDictionary<TKey, TValue> dict)
	{
		if (dict == null)
			return "null";
		return "{" + string.Join(", ", dict.Select(p => p.Key + "=" + p.Value)) + "}";
	}
}
