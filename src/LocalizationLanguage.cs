/// <summary>
/// The language numbers the tutorial switches on: the same numbers as BoardConstants.Language.
/// </summary>
public static class LocalizationLanguage
{
	/// <summary>
	/// Each constant is the enum value cast to int, which is still a compile-time constant, so code
	/// that switches on an int language number can use these as case labels.
	/// </summary>
	public const int Swedish = (int)BoardConstants.Language.Swedish;
	public const int Norwegian = (int)BoardConstants.Language.Norwegian;
	public const int French = (int)BoardConstants.Language.French;
	public const int German = (int)BoardConstants.Language.German;
	public const int Greek = (int)BoardConstants.Language.Greek;
	public const int Italian = (int)BoardConstants.Language.Italian;
	public const int Danish = (int)BoardConstants.Language.Danish;
	public const int Dutch = (int)BoardConstants.Language.Dutch;
	/// <summary>
	/// Portugese takes the number of BrazilianPortugese, so a case on it matches the Brazilian
	/// language number.
	/// </summary>
	public const int Portugese = (int)BoardConstants.Language.BrazilianPortugese;
	public const int Russian = (int)BoardConstants.Language.Russian;
	public const int Turkish = (int)BoardConstants.Language.Turkish;
	public const int Spanish = (int)BoardConstants.Language.Spanish;
}
