// Stand-in for I2 Localization: the languages and terms are read from one CSV file that ships
// with the game (term, then one column per language); a missing term returns the term itself.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string SourcePath = Path.Combine(AppContext.BaseDirectory, "data", "I2Languages.csv");
		static List<string> languages;
		static Dictionary<string, string[]> terms;
		static string current;

		internal static void Load()
		{
			if (terms != null)
				return;
			terms = new Dictionary<string, string[]>();
			languages = new List<string>();
			string[] lines = File.ReadAllLines(SourcePath);
			languages.AddRange(Split(lines[0]));
			languages.RemoveAt(0);
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				List<string> cells = Split(lines[i]);
				terms[cells[0]] = cells.GetRange(1, cells.Count - 1).ToArray();
			}
		}

		static List<string> Split(string line)
		{
			List<string> cells = new List<string>();
			string cell = string.Empty;
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
				{
					cell += '"';
					i++;
				}
				else if (c == '"')
					quoted = !quoted;
				else if (c == ',' && !quoted)
				{
					cells.Add(cell);
					cell = string.Empty;
				}
				else
					cell += c;
			}
			cells.Add(cell);
			return cells;
		}

		/// <summary>The first language of the file until one is chosen.</summary>
		public static string CurrentLanguage
		{
			get
			{
				Load();
				return current ?? languages[0];
			}
			set
			{
				if (HasLanguage(value))
					current = value;
			}
		}

		public static bool HasLanguage(string language)
		{
			Load();
			return languages.Contains(language);
		}

		internal static string Get(string term)
		{
			Load();
			string[] translations;
			int column = languages.IndexOf(CurrentLanguage);
			if (term != null && terms.TryGetValue(term, out translations) && column < translations.Length && translations[column].Length > 0)
				return translations[column];
			return term;
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term) { return LocalizationManager.Get(term); }
	}
}
