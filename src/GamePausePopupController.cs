/*
 * Shows a popup that asks for Android's READ_PHONE_STATE permission. `Open` pushes it at most once
 * onto the navigation stack. Cancel and Later behave the same: both report a postpone and close
 * the popup. Accept requests the permission only when it is missing. The callback stores whether
 * the system dialog can no longer be shown, and closes the popup once the permission is granted or
 * can no longer be asked for.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenlera;

[RequireComponent(typeof(ViewController))]
public class GamePausePopupController : MonoBehaviour
{
    private static RuzzleViewController s_viewController;

    public static void Open()
    {
        // The dashboard asks again each time it shows, also while this popup is open beneath another.
        if (NavigationManager.Instance.HasViewControllerInStack(s_viewController)) return;
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
    }

    public void OnCancelClicked()
    {
        GamePausePermissionManager.ShowPopupLaterClicked();
        NavigationManager.Instance.Pop();
    }

    public void OnLaterClicked()
    {
        GamePausePermissionManager.ShowPopupLaterClicked();
        NavigationManager.Instance.Pop();
    }

    public void OnAcceptClicked()
    {
        // If the permission is already held, Accept does nothing and the popup stays open.
        if (!AndroidPermissions.Instance.HasPermission(AndroidPermissions.Permission.READ_PHONE_STATE))
        {
            AndroidPermissions.Instance.GrantPermission(AndroidPermissions.Permission.READ_PHONE_STATE, PermissionCallback);
        }
    }

    private void PermissionCallback(Dictionary<AndroidPermissions.Permission, bool> grantedDict)
    {
        var canShowAndroidPermissionDialog = AndroidPermissions.Instance.CanShowAndroidPermissionDialog(AndroidPermissions.Permission.READ_PHONE_STATE);
        // The stored flag is the inverse of whether the system dialog can still appear.
        PlayerPrefsX.SetBool("neverShowReadPhoneStatePermissionAgain", !canShowAndroidPermissionDialog);

        bool granted;
        // If the permission is absent from the dictionary, `granted` stays false.
        grantedDict.TryGetValue(AndroidPermissions.Permission.READ_PHONE_STATE, out granted);

        // The popup stays open after a denial that can still be asked again.
        if (granted || !canShowAndroidPermissionDialog)
        {
            NavigationManager.Instance.Pop();
        }
    }
}
