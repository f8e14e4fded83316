using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalviNor
{
	/// <summary>
	/// The texts, fonts and font size offset of the current language, read from
	/// Resources/Localization/{language}. A key with no text in any language gives the key itself.
	/// </summary>
	public class Localization
	{
		public static event MethodVoid LocalizeUpdate;

		private const string DefaultLanguage = "English";

		private static Localization current;

		private string languageName;
		[JsonProperty("Font")] private string fontPath;
		[JsonProperty("TMProFont")] private string tmproFontPath;
		[JsonProperty("Texts")] private Dictionary<string, string> texts = new Dictionary<string, string>();

		[JsonProperty("FontSizeOffset")]
		public int CurrentFontSizeOffset { get; private set; }

		/// <summary>
		/// Starts in the language the save holds (English when none is saved).
		/// </summary>
		public static Localization instance
		{
			get
			{
				if (current == null)
				{
					current = Load(string.IsNullOrEmpty(GameSave.GameLanguage) ? DefaultLanguage : GameSave.GameLanguage);
				}
				return current;
			}
		}

		/// <summary>
		/// Setting it loads that language and tells every listener to refresh.
		/// </summary>
		public static string language
		{
			get { return instance.languageName; }
			set
			{
				current = Load(value);
				if (LocalizeUpdate != null)
				{
					LocalizeUpdate();
				}
			}
		}

		/// <summary>
		/// A language with no data file reads the English texts but keeps its name; a key its file
		/// lacks reads the English text.
		/// </summary>
		private static Localization Load(string language)
		{
			TextAsset data = Resources.Load<TextAsset>("Localization/" + language);
			if (data == null)
			{
				data = Resources.Load<TextAsset>("Localization/" + DefaultLanguage);
			}
			Localization localization = JsonConvert.DeserializeObject<Localization>(data.text);
			localization.languageName = language;
			if (language != DefaultLanguage)
			{
				foreach (KeyValuePair<string, string> text in Load(DefaultLanguage).texts)
				{
					if (!localization.texts.ContainsKey(text.Key))
					{
						localization.texts[text.Key] = text.Value;
					}
				}
			}
			return localization;
		}

		public static string Get(string key)
		{
			string text;
			if (!string.IsNullOrEmpty(key) && instance.texts.TryGetValue(key, out text))
			{
				return text;
			}
			return key;
		}

		/// <summary>
		/// Replaces each {key} inside a text with that key's text; numbered places such as {0} stay
		/// for string.Format.
		/// </summary>
		public static string InsideLocalize(string text)
		{
			return Regex.Replace(text, @"\{([A-Za-z_]\w*)\}", match => Get(match.Groups[1].Value));
		}

		public static void SetText(string key, ref Text textField)
		{
			textField.text = Get(key);
		}

		public static void SetText(string key, ref TextMeshProUGUI textField)
		{
			textField.text = Get(key);
		}

		public static void SetTextWithParameters(string key, ref Text textField, object[] parameters)
		{
			textField.text = string.Format(Get(key), parameters);
		}

		public static void SetTextWithParameters(string key, ref TextMeshProUGUI textField, object[] parameters)
		{
			textField.text = string.Format(Get(key), parameters);
		}

		public static void SetFont(Text textField)
		{
			textField.font = Resources.Load<Font>(instance.fontPath);
		}

		public static void SetFont(TextMeshProUGUI textField)
		{
			textField.font = Resources.Load<TMP_FontAsset>(instance.tmproFontPath);
		}
	}
}
