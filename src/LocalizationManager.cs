/*
 * Keeps one static key-to-text table for the current app language and rewrites UI labels through
 * it. Setup maps the device language to an app language, stores it when no language key has been
 * saved yet, then switches to it. A switch reloads the table from a Resources text file named
 * after the language and relocalizes every Text in the scene. Localize falls back to the key
 * itself when there is no entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour {
	[SerializeField]
	static char s_separator = '=';
	
	static Dictionary<string, string> s_dictionary = new Dictionary<string, string>();

	/// <summary>
	/// For each label, holds the key it was localized from and the text it was given, so a later
	/// switch can translate from the original key.
	/// </summary>
	static Dictionary<Text, KeyValuePair<string, string>> s_labelKeys = new Dictionary<Text, KeyValuePair<string, string>>();

	public static BoardConstants.Language s_languageInApp
	{
		get;
		private set;
	}

	void Awake()
	{	
		SetUpLocalizer();
	}

	public static void SetUpLocalizer()
	{	
		// s_languageInApp now holds the system-derived language, which SwitchLanguage below
		// applies.
		ChangeLanguage(Application.systemLanguage);
		if(!FilePersistantManager.IsLanguageKeyPresent())
		{
			SetLanguage((int)s_languageInApp);
		}
		SwitchLanguage((int)s_languageInApp);
	}

	/// <summary>
	/// Unlisted languages fall back to English, and Catalan shares the Spanish table.
	/// </summary>
	public static void ChangeLanguage(SystemLanguage systemLanguage)
	{
		switch (systemLanguage) {
			case SystemLanguage.Swedish:
				s_languageInApp = BoardConstants.Language.Swedish;
				break;
			case SystemLanguage.Norwegian:
				s_languageInApp = BoardConstants.Language.Norwegian;
				break;
			case SystemLanguage.English:
				s_languageInApp = BoardConstants.Language.English;
				break;
			case SystemLanguage.French:
				s_languageInApp = BoardConstants.Language.French;
				break;
			case SystemLanguage.German:
				s_languageInApp = BoardConstants.Language.German;
				break;
			case SystemLanguage.Greek:
				s_languageInApp = BoardConstants.Language.Greek;
				break;
			case SystemLanguage.Italian:
				s_languageInApp = BoardConstants.Language.Italian;
				break;
			case SystemLanguage.Danish:
				s_languageInApp = BoardConstants.Language.Danish;
				break;
			case SystemLanguage.Dutch:
				s_languageInApp = BoardConstants.Language.Dutch;
				break;
			case SystemLanguage.Portuguese:
				s_languageInApp = BoardConstants.Language.BrazilianPortugese;
				break;
			case SystemLanguage.Russian:
				s_languageInApp = BoardConstants.Language.Russian;
				break;
			case SystemLanguage.Turkish:
				s_languageInApp = BoardConstants.Language.Turkish;
				break;
			case SystemLanguage.Catalan:
			case SystemLanguage.Spanish:
				s_languageInApp = BoardConstants.Language.Spanish;
				break;
			default:
				s_languageInApp = BoardConstants.Language.English;
				break;
		}
	}

	/// <summary>
	/// Matches only exact underscore locale strings such as "pt_BR"; any other form or regional
	/// variant falls back to English.
	/// </summary>
	public static void ChangeLanguage(string locale)
	{
		switch (locale) {
			case "sv_SE":
				s_languageInApp = BoardConstants.Language.Swedish;
				break;
			case "nb_NO":
			case "nn_NO":
				s_languageInApp = BoardConstants.Language.Norwegian;
				break;
			case "da_DK":
				s_languageInApp = BoardConstants.Language.Danish;
				break;
			case "nl_NL":
				s_languageInApp = BoardConstants.Language.Dutch;
				break;
			case "fr_FR":
				s_languageInApp = BoardConstants.Language.French;
				break;
			case "de_DE":
				s_languageInApp = BoardConstants.Language.German;
				break;
			case "el_GR":
				s_languageInApp = BoardConstants.Language.Greek;
				break;
			case "it_IT":
				s_languageInApp = BoardConstants.Language.Italian;
				break;
			case "pt_PT":
			case "pt_BR":
				s_languageInApp = BoardConstants.Language.BrazilianPortugese;
				break;
			case "ru_RU":
				s_languageInApp = BoardConstants.Language.Russian;
				break;
			case "tr_TR":
				s_languageInApp = BoardConstants.Language.Turkish;
				break;
			case "es_ES":
				s_languageInApp = BoardConstants.Language.Spanish;
				break;
			default:
				s_languageInApp = BoardConstants.Language.English;
				break;
		}
	}

	/// <summary>
	/// Persists the choice and sets Board.language, but leaves s_languageInApp and the loaded table
	/// unchanged; SwitchLanguage applies a language.
	/// </summary>
	public static void SetLanguage(int languageIndex)
	{
		FilePersistantManager.SetLanguage(languageIndex);
		Board.language = (BoardConstants.Language)languageIndex;
	}
	
	
	static void SetUpDictionary()
	{
		var languageKey = s_languageInApp.ToString();

		TextAsset textAsset = Resources.Load("Localization/" + languageKey, typeof(TextAsset)) as TextAsset;
		
		// A missing file leaves an empty table, so Localize returns every input unchanged.
		if (textAsset == null) 
		{
			s_dictionary = new Dictionary<string, string>(0);
		} 
		else 
		{
			string[] lines = textAsset.text.Split(new char[] {'\n'});
			s_dictionary = new Dictionary<string, string>(lines.Length);
			
			for (int i = 0; i < lines.Length; i++) 
			{
				// Splits at the first separator only: "a=b=c" yields key "a" and value "b=c".
				string[] kvp = lines[i].Split(new char[] {s_separator}, 2);
				
				if (lines[i].Length == 0 || lines[i].StartsWith("//") || lines[i].StartsWith("/*")) 
				{
					continue;
				}
				
				if (kvp.Length != 2) 
				{
					continue;
				}
				
				// The line "Hello" = "Hej"; gives key Hello and value Hej. A literal backslash-n
				// becomes a newline, and a repeated key keeps its last value.
				s_dictionary[kvp[0].Trim(new char[] {' ', '\"'})] = kvp[1].Trim(new char[] {' ', '\"', ';'}).Replace("\\n", "\n");
			}
		}
	}
	
	static void LocalizeLabels()
	{
		Object[] textObjects = FindObjectsOfType(typeof(Text));
		for(int i=0;i<textObjects.Length;i++)
		{
			Text label = (Text)textObjects[i];
			string key = label.text;
			KeyValuePair<string, string> entry;
			// If the label still shows the text set last time, the stored key is used instead of
			// that translated text. For example, "Hej" goes back to key "Hello" when the language
			// switches again.
			if (s_labelKeys.TryGetValue(label, out entry) && entry.Value == label.text)
			{
				key = entry.Key;
			}
			label.text = Localize(key);
			s_labelKeys[label] = new KeyValuePair<string, string>(key, label.text);
		}
	}

	public static string Localize(string input)
	{
		if (s_dictionary.ContainsKey(input))
		{
			return s_dictionary[input];
		}
		else 
		{
			return input;
		}
	}
	
	public static void SwitchLanguage(int languageIndex)
	{
		s_languageInApp = (BoardConstants.Language)languageIndex;
		// The table must load for the new language before the labels are rewritten from it.
		SetUpDictionary();
		
		LocalizeLabels();
	}
}
