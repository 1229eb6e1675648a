/*
 * Stores player settings in PlayerPrefs under fixed string keys, with on/off flags kept as the
 * ints onValue and offValue. Some keys carry an id: booster names and tournament ids are appended,
 * and widget slots are prefixed with the current user id so each user keeps separate slots. The
 * GetMigratable methods and the widget slot getters fall back to legacy Android preferences read
 * through SolneRel whenever the PlayerPrefs value is missing, so older settings are still read
 * until a new value is written.
 */
using UnityEngine;
using Spitfire;
using static Spitfire.UserMethods;

public static class FilePersistantManager
{
	private const string languageKey = "language";
	public const string soundKey = "sound";
	public const string tutorialKey = "tutorialPlayed";
	public const string boosterActivatedKey = "boosterActivated";
	public const string tournamentRewardClaimedKey = "tournamentRewardClaimed";
	public const string gameCenterIsActive = "gameCenterIsActive";
	public const string widgetSlot1Key = "widgetSlot1";
	public const string widgetSlot2Key = "widgetSlot2";
	/// <summary>
	/// Legacy Android widget ids, which GetAndroidWidgetSlot translates to GameFeature names.
	/// </summary>
	const int widgetSpeedometerAndroidId = 21;
	const int widgetWordcountAndroidId = 20;
	const int widgetGhostScoreAndroidId = 24;
	const int widgetEqualizerAndroidId = 22;
	public const int onValue = 1;
	public const int offValue = 0;

	public static bool IsLanguageKeyPresent()
	{
		return PlayerPrefs.HasKey(languageKey);
	}

	public static int GetCurrentLanguage()
	{
		return PlayerPrefs.GetInt(languageKey, 0);
	}

	public static void SetLanguage(int language)
	{
		PlayerPrefs.SetInt(languageKey, language);
	}

	public static void SetSoundOn()
	{
		PlayerPrefs.SetInt(soundKey, onValue);
	}

	public static void SetSoundOff()
	{
		PlayerPrefs.SetInt(soundKey, offValue);
	}

	public static bool IsSoundOn()
	{
		// An unset sound key counts as on, whereas an unset tutorial key counts as not played.
		return PlayerPrefs.GetInt(soundKey, onValue) == onValue;
	}

	public static void SetTutorialPlayed()
	{
		PlayerPrefs.SetInt(tutorialKey, onValue);
	}

	public static void SetTutorialNotPlayed()
	{
		PlayerPrefs.SetInt(tutorialKey, offValue);
	}

	public static bool IsTutorialPlayed()
	{  
		return PlayerPrefs.GetInt(tutorialKey, offValue) == onValue;
	}

	/// <summary>
	/// Returns the raw stored int rather than a bool: 1 after SetBoosterPurchased, and 0 after
	/// SetBoosterUsed or when never set. The key is the prefix plus the name, so booster "X" uses
	/// "boosterActivatedX".
	/// </summary>
	public static int IsBoosterActivated(string boosterName)
	{  
		return PlayerPrefs.GetInt(boosterActivatedKey+boosterName, 0);
	}
	public static void SetBoosterPurchased(string boosterName)
	{
		PlayerPrefs.SetInt(boosterActivatedKey+boosterName, 1);
	}
	public static void SetBoosterUsed(string boosterName)
	{
		PlayerPrefs.SetInt(boosterActivatedKey+boosterName, 0);
	}
	/// <summary>
	/// Each tournament gets its own flag; id 42 reads "tournamentRewardClaimed42".
	/// </summary>
	public static bool IsTournamentRewardClaimed(long tournamentId)
	{  
		return PlayerPrefs.GetInt(tournamentRewardClaimedKey+tournamentId, offValue) == onValue;
	}

	public static void SetTournamentRewardClaimed(long tournamentId)
	{
		PlayerPrefs.SetInt(tournamentRewardClaimedKey+tournamentId, onValue);
	}

	public static void SetGameCenterActive()
	{
		PlayerPrefs.SetInt(gameCenterIsActive, onValue);
	}

	public static bool IsGameCenterActive()
	{
		return PlayerPrefs.GetInt(gameCenterIsActive, offValue) == onValue;
	}


	public static string GetWidgetSlot1(){
		// For user 7 the key is "7widgetSlot1", and an absent or empty value falls back to legacy
		// Android slot 0.
		string widgetString = PlayerPrefs.GetString (Player.userId.ToString() + widgetSlot1Key, string.Empty);

		if (string.IsNullOrEmpty(widgetString)) {
			widgetString = GetAndroidWidgetSlot (0);
		}
		return widgetString;
	}

	public static void SetWidgetSlot1(string feature){
		PlayerPrefs.SetString (Player.userId.ToString() + widgetSlot1Key, feature);
	}

	public static string GetWidgetSlot2(){
		string widgetString = PlayerPrefs.GetString (Player.userId.ToString() + widgetSlot2Key, string.Empty);

		if (string.IsNullOrEmpty(widgetString)) {
			widgetString = GetAndroidWidgetSlot (1);
		}
		return widgetString;
	}

	public static void SetWidgetSlot2(string feature){
		PlayerPrefs.SetString (Player.userId.ToString() + widgetSlot2Key, feature);
	}

	public static int GetMigratableIntSetting(string playerPrefKey, string androidLegacyKey, int defaultValue)
	{
		// A missing key reads the legacy Android int with 0 as its fallback, so defaultValue only
		// reaches the PlayerPrefs read.
		if (!PlayerPrefs.HasKey(playerPrefKey))
			return SolneRel.GetAndroidPreferenceInt(androidLegacyKey, 0);

		return PlayerPrefs.GetInt(playerPrefKey, defaultValue);
	}

	public static int GetMigratableIntSettingAndroidBool(string playerPrefKey, string androidLegacyKey, int defaultValue)
	{
		if (!PlayerPrefs.HasKey(playerPrefKey))
			return SolneRel.GetAndroidPreferenceBool(androidLegacyKey, false) ? onValue : offValue;

		return PlayerPrefs.GetInt(playerPrefKey, defaultValue);
	}

	public static long GetMigratableLongSetting(string playerPrefKey, string androidLegacyKey, long defaultValue)
	{
		if (!PlayerPrefs.HasKey(playerPrefKey))
			return SolneRel.GetAndroidPreferenceLong(androidLegacyKey, defaultValue);

		return PlayerPrefsX.GetLong(playerPrefKey, defaultValue);
	}

	public static string GetMigratableStringSetting(string playerPrefKey, string androidLegacyKey, string defaultValue)
	{
		if (!PlayerPrefs.HasKey(playerPrefKey))
			return SolneRel.GetAndroidPreferenceString(androidLegacyKey, defaultValue);

		return PlayerPrefs.GetString(playerPrefKey, defaultValue);
	}

	public static float GetMigratableFloatSettingAndroidLong(string playerPrefKey, string androidLegacyKey, float defaultValue)
	{
		// The legacy value is a long converted to float, and defaultValue is truncated to long for
		// that read, so 2.7 becomes 2.
		if (!PlayerPrefs.HasKey(playerPrefKey))
			return (float)SolneRel.GetAndroidPreferenceLong(androidLegacyKey, (long)defaultValue);

		return PlayerPrefs.GetFloat(playerPrefKey, defaultValue);
	}

	/// <summary>
	/// Builds the legacy key from slot id, user id and the "WIDGET_SLOTS" suffix, so slot 0 for
	/// user 7 gives "07WIDGET_SLOTS", with user id 0 used when Player is null. A missing value (-1)
	/// or any unmapped id yields an empty string.
	/// </summary>
	static string GetAndroidWidgetSlot(int slotId){
		int slotValue = -1;
		long currentPlayerId = 0;

		if (Player != null) {
			currentPlayerId = Player.userId;
		}

		slotValue = SolneRel.GetAndroidPreferenceInt (slotId.ToString () + currentPlayerId.ToString () + "WIDGET_SLOTS", -1);

		switch (slotValue) {
		case widgetEqualizerAndroidId:
			return GameFeature.WidgetEqualizerSpeedometer.ToString();
		case widgetGhostScoreAndroidId:
			return GameFeature.WidgetGhostScore.ToString ();
		case widgetSpeedometerAndroidId:
			return GameFeature.WidgetSpeedometer1.ToString ();
		case widgetWordcountAndroidId:
			return GameFeature.WidgetWordCount.ToString ();
		default:
			return string.Empty;
		}


	}

}
