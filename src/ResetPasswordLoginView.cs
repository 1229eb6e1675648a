/*
 * Requests a password reset for an e-mail address. A non-empty address is sent to the server, and
 * the callback turns known server error codes into an error popup or shows a confirmation popup on
 * success. All popups go through the RuzzleViewController on the serialized login controller's
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetPasswordLoginView : MonoBehaviour {

    public InputField emailInputField;

    [SerializeField]
    private LoginViewController m_loginViewController;

    public void ClearInputFields()
    {
        emailInputField.text = string.Empty;
    }

    #region Reset Password

    public void OnSubmit()
    {
        // An empty field never reaches the server; the user gets the reset error popup with a
        // localized prompt instead.
        if (!string.IsNullOrEmpty(emailInputField.text))
        {
            Spitfire.UserMethods.RequestResetPassword(emailInputField.text, LoggedInSpitfireCallback);
        }
        else
        {
            ShowPasswordResetErrorPopup("LOGIN_USER_TEXT_RESET");
        }
    }

    /// <summary>
    /// Errors are matched by server code in this order. Any other error is only logged, so the user
    /// sees no popup. The response value is not read.
    /// </summary>
    public void LoggedInSpitfireCallback(DavinciConnector.SessionUser response, DavinciConnector.Error error)
    {
        if (error != null)
        {
            if (DavinciConnector.Utils.IsServerError(error, "user_not_found"))
            {
                Debug.Log("User not found");
                ShowPasswordResetErrorPopup("No user found with this email address");
            }
            else if (DavinciConnector.Utils.IsServerError(error, "user_has_no_email"))
            {
                Debug.Log("User has no email");
                ShowPasswordResetErrorPopup("Your user has no registered email address");
            }
            else if (DavinciConnector.Utils.IsServerError(error, "cannot_send_mail"))
            {
                Debug.Log("Email sending failed");
                ShowPasswordResetErrorPopup("Email could not be sent to your email address");
            }
            else
            {
                Debug.Log("Something went wrong (normally connection issues)...");
            }
        }
        else
        {
            ShowPopup("SETTINGS_EMAIL_CONFIRMATION_BUTTON", "An email has been sent to your email address with a link to your new password");
            Debug.Log("Sessions are set and you are ready to go");
        }
    }

    void ShowPasswordResetErrorPopup(string message)
    {
        ShowPopup("Failed to reset password", message);
    }

    /// <summary>
    /// Title and body both pass through Localize, so callers may pass either keys or literal text.
    /// </summary>
    void ShowPopup(string title, string message)
    {
        SingleButtonAlertData popupData = new SingleButtonAlertData();
        popupData.m_titleText = LocalizationManager.Localize(title);
        popupData.m_bodyText = LocalizationManager.Localize(message);
        popupData.m_confirmButtonText = LocalizationManager.Localize("OK");
        m_loginViewController.GetComponent<RuzzleViewController>().ShowPopup(popupData);
    }

    #endregion

}
