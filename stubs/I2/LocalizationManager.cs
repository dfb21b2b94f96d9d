// Stand-in for I2 Localization (I2.Loc): translates a term from the language file Resources/I2/Languages (under
// src/Assets/Resources; JSON, term to text) when there is one, and otherwise answers the term itself, so that a
// screen shows which text it means. No language file is shipped.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		const string LanguageFile = "I2/Languages";

		static TextAsset loadedFile;
		static Dictionary<string, string> translations = new Dictionary<string, string>();

		public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL)
		{
			string text;
			if (!string.IsNullOrEmpty(Term) && Translations().TryGetValue(Term, out text) && text != null)
			{
				return text;
			}
			return Term;
		}

		static Dictionary<string, string> Translations()
		{
			TextAsset file = Resources.Load<TextAsset>(LanguageFile);
			if (!ReferenceEquals(file, loadedFile))
			{
				loadedFile = file;
				translations = new Dictionary<string, string>();
				if (file != null && !string.IsNullOrWhiteSpace(file.text))
				{
					try
					{
						translations = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text) ?? translations;
					}
					catch (JsonException e)
					{
						Debug.LogError("[LocalizationManager] " + LanguageFile + " is not a JSON object of term to text: " + e.Message);
					}
				}
			}
			return translations;
		}
	}
}
