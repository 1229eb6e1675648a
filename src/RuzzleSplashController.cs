/*
 * Runs the startup login flow behind the splash screen. Start initialises Spitfire with the phone
 * locale, waits two seconds and counts the launch. It then tries auto-login, or a device login on
 * the first launch, or otherwise opens the login view. After a successful device login, the user
 * is asked whether to use the account tied to the device: confirming stores that user for
 * auto-login and logs in, while cancelling opens the login view. A failed auto-login also opens
 * the login view, and a successful one opens the main view.
 */
using Fenlera;
using Spitfire;
using System.Collections;
using UnityEngine;

public class RuzzleSplashController : MonoBehaviour
{
    private DavinciConnector.SessionUser m_deviceLoginUser;

	// Use this for initialization
	private void Awake ()
    {
        // Resets the splash object to its parent's origin.
        gameObject.transform.localPosition = Vector3.zero;

        ViewController viewController = GetComponent<ViewController>();
	}
	
	private IEnumerator Start()
    {
        SpitfireGameObject.Instance.InitSpitfire(SolneRel.GetPhoneLocale());

		yield return new WaitForSeconds(2.0f);
        // The count is incremented before launchCount is read below, so the first launch reads 1.
        UserMethods.IncrementLaunchCount();

        if (UserMethods.CanAutologin())
        {
            UserMethods.AutoLogin(LoggedInSpitfireCallback);
        }
        else
        {
            // On the first launch try device login, otherwise show the login view.
            if (UserMethods.launchCount <= 1)
            {
                UserMethods.DeviceLogin(DeviceLoginCallback);
            }
            else
            {
                LoginViewController.Open();
            }
        }
    }

    private void LoggedInSpitfireCallback(DavinciConnector.SessionUser user, DavinciConnector.Error error)
    {
        if (error != null)
        {
            LoginViewController.Open();
        }
        else
        {
            MainViewController.Open();
        }
    }



    private void DeviceLoginCallback(DavinciConnector.SessionUser user, DavinciConnector.Error error)
    {
        if (error == null)
        {
            MessageChoiceAlertData alertData = new MessageChoiceAlertData();
            // Both answers close out the flow: confirm goes through TryAutoLogin and cancel goes
            // to the login view.
            alertData.OnConfirm = TryAutoLogin;
            alertData.OnCancel = GoToLogin;
            alertData.bodyText = string.Format(LocalizationManager.Localize("This device have previously been used by user '{0}', do you want to use this account?"), user.usernameStripped);
            alertData.confirmButtonText = LocalizationManager.Localize("Login");
            alertData.cancelButtonText = LocalizationManager.Localize("Cancel");
            GetComponent<RuzzleViewController>().ShowPopup(alertData);
            // TryAutoLogin reads this field, so it must be set before the user confirms the
            // prompt.
            m_deviceLoginUser = user;
        }
        else
        {
            // Assume error == invalid device id. Go to login.
            GoToLogin();
        }
    }

    private void TryAutoLogin()
    {
        // Records the device user for auto-login first, then logs in through the same callback as
        // the normal startup path.
        UserMethods.UpdateAutoLogin(m_deviceLoginUser);
        UserMethods.AutoLogin(LoggedInSpitfireCallback);
    }

    private void GoToLogin()
    {
        LoginViewController.Open();
    }
}
