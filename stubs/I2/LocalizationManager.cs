// Stands in for I2 Localization's LocalizationManager (namespace I2.Loc): the translation of a
// term into the current language. The terms are read from Resources/I2Languages.json next to the
// program, in the form { "Category/Term": { "en": "text", "de": "text" } }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string DEFAULT_LANGUAGE_CODE = "en";

		private static Dictionary<string, Dictionary<string, string>> g_Terms;

		/// <summary>
		/// "en", "de", "fr" or "es".
		/// </summary>
		public static string CurrentLanguageCode { get; set; } = DEFAULT_LANGUAGE_CODE;

		/// <summary>
		/// Falls back to English, then to the term itself. Right-to-left languages are not used, so
		/// FixForRTL changes nothing.
		/// </summary>
		public static string GetTermTranslation(string Term, bool FixForRTL = true)
		{
			if (string.IsNullOrEmpty(Term))
			{
				return string.Empty;
			}

			Dictionary<string, string> translations;
			string text;
			if (GetTerms().TryGetValue(Term, out translations) &&
				((CurrentLanguageCode != null && translations.TryGetValue(CurrentLanguageCode, out text)) || translations.TryGetValue(DEFAULT_LANGUAGE_CODE, out text)))
			{
				return text;
			}

			return Term;
		}

		private static Dictionary<string, Dictionary<string, string>> GetTerms()
		{
			if (g_Terms == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
				g_Terms = File.Exists(path)
					? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
					: new Dictionary<string, Dictionary<string, string>>();
			}
			return g_Terms;
		}
	}
}
