// Stand-in for Crosstales Bad Word Filter: a short plain list of English bad words, matched as whole words
// regardless of case. Initialisation is immediate.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Crosstales.BadWord
{
	public static class BadWordFilter
	{
		private static readonly Dictionary<string, string[]> lists = new Dictionary<string, string[]>
		{
			{ "en", new[] { "fuck", "fucker", "fucking", "shit", "bitch", "cunt", "asshole", "bastard", "dick", "whore", "slut" } },
		};

		public static bool isInitalized { get { return true; } }

		/// <summary>True if text holds a word of the given source lists (all lists when none are given).</summary>
		public static bool Contains(string text, params string[] sources)
		{
			if (string.IsNullOrEmpty(text)) return false;
			IEnumerable<string> keys = sources == null || sources.Length == 0 ? lists.Keys : sources;
			foreach (string key in keys)
			{
				string[] words;
				if (key == null || !lists.TryGetValue(key.ToLowerInvariant(), out words)) continue;
				foreach (string w in words)
					if (Regex.IsMatch(text, @"\b" + Regex.Escape(w) + @"\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
						return true;
			}
			return false;
		}
	}
}
