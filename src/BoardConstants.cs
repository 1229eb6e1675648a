/// <summary>
/// The board languages. A language's number is its index everywhere: the stored setting, the
/// language picker's rows, and the language of a game on the server.
/// </summary>
public static class BoardConstants
{
	public enum Language
	{
		English,
		Swedish,
		Norwegian,
		French,
		German,
		Greek,
		Italian,
		Danish,
		Dutch,
		BrazilianPortugese,
		Russian,
		Turkish,
		Spanish,
	}

	private static readonly string[] s_languageNames =
	{
		"English", "Svenska", "Norsk", "Français", "Deutsch", "Ελληνικά", "Italiano", "Dansk",
		"Nederlands", "Português", "Русский", "Türkçe", "Español"
	};

	/// <summary>
	/// The language's own name; an index that is no language gives an empty string.
	/// </summary>
	public static string GetLanguageStringForIndex(int index)
	{
		if (index < 0 || index >= s_languageNames.Length)
		{
			return string.Empty;
		}
		return s_languageNames[index];
	}
}
