// Stand-in for NGUI's Localization: reads the game's table Resources/Localization.csv (beside the
// program) once. Its header is KEY followed by language codes (EN, TR, DE, FR, ...), then one row a
// key. Get gives the current language's text, else the first language's, else the key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mTable;
	static string mLanguage;

	static Localization()
	{
		Engine.Resetting += delegate { mLanguage = null; };
	}

	/// <summary>The current language code; the table's first language until one is set.</summary>
	public static string language
	{
		get
		{
			Load();
			if (mLanguage != null) return mLanguage;
			return mLanguages.Length > 0 ? mLanguages[0] : "";
		}
		set { mLanguage = value; }
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		Load();
		string[] row;
		if (!mTable.TryGetValue(key, out row)) return key;
		int column = Array.FindIndex(mLanguages, l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
		if (column >= 0 && column < row.Length && row[column].Length > 0) return row[column];
		if (row.Length > 0 && row[0].Length > 0) return row[0];
		return key;
	}

	static void Load()
	{
		if (mTable != null) return;
		mTable = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv");
		if (!File.Exists(path))
		{
			Debug.LogWarning("Localization table not found: " + path);
			return;
		}
		List<List<string>> rows = ReadCsv(File.ReadAllText(path));
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ConvertAll(s => s.Trim()).ToArray();
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> fields = rows[i];
			if (fields.Count == 0 || fields[0].Trim().Length == 0) continue;
			string[] values = new string[mLanguages.Length];
			for (int c = 0; c < values.Length; c++)
				values[c] = c + 1 < fields.Count ? fields[c + 1].Replace("\\n", "\n") : "";
			mTable[fields[0].Trim()] = values;
		}
	}

	// Splits CSV text into rows of fields: quoted fields may hold commas, line breaks and "" for a
	// quote.
	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else quoted = false;
				continue;
			}
			if (c == '"') { quoted = true; any = true; }
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Clear();
				any = true;
			}
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (any || field.Length > 0) row.Add(field.ToString());
				if (row.Count > 0) rows.Add(row);
				row = new List<string>();
				field.Clear();
				any = false;
			}
			else
			{
				field.Append(c);
				any = true;
			}
		}
		if (any || field.Length > 0) row.Add(field.ToString());
		if (row.Count > 0) rows.Add(row);
		return rows;
	}
}
