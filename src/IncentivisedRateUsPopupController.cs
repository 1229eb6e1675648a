/*
 * Gates the rate-us popup and opens the store page for either the premium or the free app.
 * ShouldShowRateUs requires a setting that enables it, the configured number of days since the
 * stored date, and no earlier showing in this bundle version. It also requires enough rounds in
 * this version. When every check passes it records this version and today's date. So a true result
 * also marks the popup as shown and blocks it until the next version and interval.
 */
using System;
using UnityEngine;

public class IncentivisedRateUsPopupController : MonoBehaviour 
{

    public static void TryShowRateUs()
    {
        if (ShouldShowRateUs())
        {
            ShowRateUsPopup();
        }
    }

    static void ShowRateUsPopup()
    {
        RateUsController.Open();
    }

    public static void OpenAppStorePage()
    {
        string storeUri = string.Empty;
        if (Spitfire.UserMethods.IsPremium())
        {
            storeUri = "market://details?id=se.meldenix.rumble";
        }
        else
        {
            storeUri = "market://details?id=se.meldenix.rumble.free";
        }

        Application.OpenURL(storeUri);
    }
    public static bool ShouldShowRateUs()
    {
        bool enabled = false;
        // If the setting fails to parse, enabled stays false and nothing is shown.
        bool.TryParse(Spitfire.CommonMethods.GetSettingProperty("unityRateUsPopupEnabled"), out enabled);
        if (!enabled)
        {
            return false;
        }

        int rateUsPopupDayInterval = Spitfire.CommonMethods.GetSettingProperty("unityRateUsPopupDayInterval", 0);
        // The stored value is DateTime ticks; a missing key gives 0 ticks (year 1), so the day
        // check passes on first use.
        long registrationDateTimeTicks = System.Convert.ToInt64(PlayerPrefs.GetString("lastTimeRatedApp", "0"));
        DateTime registrationDateTime = new DateTime(registrationDateTimeTicks);

        if(DateTime.Today < registrationDateTime.AddDays(rateUsPopupDayInterval))
        {
            return false;
        }

        string versionCode = TrackedBundleVersion.CurrentAndroidBundleVersionCode.ToString();
        string rateAppPopupForThisVersion = "didShowRateAppForThisVersion:" + versionCode;

        if(PlayerPrefs.GetInt(rateAppPopupForThisVersion, 0) == 1)
        {
            return false;
        }

        string registeredVersionCode = PlayerPrefs.GetString("unityRegistrationVersion", string.Empty);

        string userRoundsForThisVersion = "userRoundsForThisVersion:" + versionCode;
        // If the current version differs from the one stored at registration, the returning-user
        // round threshold applies; if they match, the new-user threshold applies.
        int rateAppPopupAftervalue = !string.Equals(versionCode, registeredVersionCode) ?
                Spitfire.CommonMethods.GetSettingProperty("unityRateUsPopupReturningUserRoundInterval", 0) :
                Spitfire.CommonMethods.GetSettingProperty("unityRateUsPopupNewUserRoundInterval", 0);

        if(PlayerPrefs.GetInt(userRoundsForThisVersion, 0) < rateAppPopupAftervalue)
        {
            return false;
        }

        PlayerPrefs.SetInt(rateAppPopupForThisVersion, 1);
        PlayerPrefs.SetString("lastTimeRatedApp", DateTime.Today.Ticks.ToString());
        return true;
    }
}
