/*
 * The UI strings. Init reads the resource "lang", one KEY=value a line; "\n" in a value stands for a
 * line break. GetString gives the value, or the key itself when the file has no such line.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Lang
{
	static Dictionary<string, string> list = new Dictionary<string, string>();

	public static void Init()
	{
		list.Clear();
		TextAsset ta = Resources.Load("lang") as TextAsset;
		if(ta == null)
		{
			Debug.Log("Lang: no lang file");
			return;
		}
		string[] lines = ta.text.Split('\n');
		for(int i = 0; i < lines.Length; i++)
		{
			string s = lines[i].TrimEnd('\r');
			int p = s.IndexOf('=');
			if(p <= 0) continue;
			list[s.Substring(0, p).Trim()] = s.Substring(p + 1).Replace("\\n", "\n");
		}
	}

	public static string GetString(string key)
	{
		string s;
		if(list.TryGetValue(key, out s)) return s;
		return key;
	}
}
