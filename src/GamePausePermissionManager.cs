/*
 * Decides when to open the game-pause popup, which is tied to the phone-state permission, and
 * records when the user postpones it. TryShowGamePausePopup checks eligibility at once after a
 * suspend. Otherwise it checks only when more than a week has passed since the time stored by
 * ShowPopupLaterClicked. ShouldShowPopup passes only if all of these hold: the user has not opted
 * out, the permission is missing, the experience level is at least 3, and the rounds played in
 * this bundle version reach a configured minimum.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePausePermissionManager : MonoBehaviour 
{
    static string s_popupLaterClicked = "showGamePausePopupLater";

	public static bool TryShowGamePausePopup(bool afterAppIsSuspended = false)
	{
        if (afterAppIsSuspended)
        {
            if (ShouldShowPopup())
            {
                ShowPopup();
                return true;
            }
        }
        else
        {
            long showGamePausePopupLaterTime = PlayerPrefsX.GetLong(s_popupLaterClicked);
            long timeNow = Spitfire.CommonHelper.GetCurrentUnixTimeInMilliSeconds();
            // 7 days × 24 h × 3600 s × 1000 ms.
            long timeAfterWeekInMilliSeconds = 604800000;
            // The check is strictly greater: postponing at time t ms allows the popup again only
            // once now exceeds t + 604800000.
            if((timeNow-showGamePausePopupLaterTime)> timeAfterWeekInMilliSeconds)
            {
                if (ShouldShowPopup())
                {
                    ShowPopup();
                    return true;
                }
            }
        }
        return false;
	}

    private static bool ShouldShowPopup()
    {
        bool neverShowReadPhoneStatePermissionAgain = PlayerPrefsX.GetBool("neverShowReadPhoneStatePermissionAgain");
        if (neverShowReadPhoneStatePermissionAgain)
            return false;

        if(AndroidPermissions.Instance.HasPermission(AndroidPermissions.Permission.READ_PHONE_STATE))
            return false;

        if(Spitfire.UserMethods.Player.userProgress.userExperienceLevel < 3)
            return false;

        string versionCode = TrackedBundleVersion.CurrentAndroidBundleVersionCode.ToString();
        // The key carries the version code, so a new version reads a fresh counter that defaults
        // to 0.
        string userRoundsForThisVersion = "userRoundsForThisVersion:" + versionCode;

        int unityPermissionPopupRoundsPlayed = Spitfire.CommonMethods.GetSettingProperty("unityPermissionPopupRoundsPlayed", 0);
        if(PlayerPrefs.GetInt(userRoundsForThisVersion, 0) < unityPermissionPopupRoundsPlayed)
            return false;

        return true;
    }

    private static void ShowPopup()
    {
        GamePausePopupController.Open();
    }

    public static void ShowPopupLaterClicked()
    {
        long timeNow = Spitfire.CommonHelper.GetCurrentUnixTimeInMilliSeconds();
        PlayerPrefsX.SetLong(s_popupLaterClicked, timeNow);
    }
}
