using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks texts up by code in one translation table, the text asset Languages/&lt;table&gt;, one
/// "CODE=text" a line. Each table is read once and kept; a missing code or table gives null.
/// </summary>
[Serializable]
public class TextManager
{
	[NonSerialized]
	public static Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();
	[NonSerialized]
	public Dictionary<string, string> texts;

	public TextManager(string table)
	{
		// No language saved yet gives "", which reads as English.
		if (table == "")
			table = "English";
		if (!tables.TryGetValue(table, out texts))
		{
			texts = new Dictionary<string, string>();
			TextAsset file = (TextAsset)Resources.Load("Languages/" + table, typeof(TextAsset));
			if (file != null)
			{
				foreach (string line in file.text.Split('\n'))
				{
					int split = line.IndexOf('=');
					if (split > 0)
						texts[line.Substring(0, split)] = line.Substring(split + 1);
				}
			}
			tables[table] = texts;
		}
	}

	public virtual string GetText(string code)
	{
		string text;
		texts.TryGetValue(code, out text);
		return text;
	}
}
