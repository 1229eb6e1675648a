/*
 * Login panel for username and password. The username is entered through a native touch keyboard
 * opened by ShowKeyboard, not through an InputField; Update polls that keyboard and copies its
 * text into a private field and a display label. Submitting moves focus to the next input field
 * or, when there is none, runs LoginAction. LoginAction sends the credentials and disables the
 * buttons until the server callback re-enables them. The callback then opens the main view or
 * shows a wrong-username or wrong-password popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UsernameLoginView : MonoBehaviour
{

    [SerializeField]
    private GameObject usernameInputFieldEditor;

    [SerializeField]
    private Text usernameText;

    /// <summary>
    /// The value actually sent on login; the label only displays it.
    /// </summary>
    private string username;

    public InputField passwordInputField;
    public Button loginButton;
    public Button forgotPasswordButton;
    public LoginViewController loginViewController;

    UnityEngine.EventSystems.EventSystem system;

    TouchScreenKeyboard keyboard;

    /// <summary>
    /// Starts true so Update ignores any keyboard until ShowKeyboard opens one. It is set true
    /// again after the first finished result, so the text is taken once per keyboard.
    /// </summary>
    bool alreadySentMessage = true;

    // Use this for initialization
    void Start()
    {
        system = UnityEngine.EventSystems.EventSystem.current;
        passwordInputField.asteriskChar = '●';
    }

    public void ClearInputFields()
    {
        // Gray placeholder text with an empty username, so CanLoginWithCredentials fails until
        // keyboard input arrives.
        usernameText.DoEmojiText(LocalizationManager.Localize("LOGIN_USER_PLACEHOLDER_USERNAME"));
        usernameText.color = Color.gray;
        username = string.Empty;

        passwordInputField.text = string.Empty;
    }

    #region On Pressed

    public void OnSubmit()
    {
        // If the next selectable down is an InputField, it takes focus and editing starts. If it
        // is anything else, or nothing is below, the login is attempted instead.
        var selectable = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
        if (selectable != null)
        {
            // Fix to get around a bug that typing tab in the editor will not start the input.
            var inputField = selectable.GetComponent<InputField>();
            if (inputField != null)
            {
                inputField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(system));
                system.SetSelectedGameObject(selectable.gameObject, new UnityEngine.EventSystems.BaseEventData(system));

            }
            else
            {
                LoginAction();
            }
        }
        else
        {
            LoginAction();
        }
    }

    #endregion

    #region Login actions

    public void LoginAction()
    {
        // With a missing username or password, nothing happens and no message is shown.
        if (CanLoginWithCredentials())
        {
            Spitfire.UserMethods.LoginWithUsername(username, passwordInputField.text, LoggedInSpitfireCallback);
            // Buttons are disabled only after the request is sent, so a second tap cannot send
            // again until the callback runs.
            DisableButtons();
        }
    }

    public void ShowKeyboard()
    {
        TouchScreenKeyboard.hideInput = false;
        // The keyboard opens prefilled with the current username so it can be edited.
        keyboard = TouchScreenKeyboard.Open(username, TouchScreenKeyboardType.Default);
        alreadySentMessage = false;
    }

    void Update()
    {
        if (keyboard != null && keyboard.done && !alreadySentMessage)
        {
            alreadySentMessage = true;
            // An empty result leaves the previous username and its label color unchanged.
            if (!string.IsNullOrEmpty(keyboard.text))
            {
                username = keyboard.text;
                usernameText.color = Color.black;
                usernameText.DoEmojiText(username);
            }
        }
    }

    bool CanLoginWithCredentials()
    {
        // Only emptiness is checked here; any other validation is left to the server's error
        // codes.
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(passwordInputField.text))
        {
            return false;
        }

        return true;
    }

    void LoggedInSpitfireCallback(DavinciConnector.SessionUser user, DavinciConnector.Error error)
    {
        // Re-enabled first, so buttons come back on every outcome, including unmatched errors.
        EnableButtons();
        if (error != null)
        {
            if (DavinciConnector.Utils.IsServerError(error, "unknown username"))
            {
                Debug.Log("Wrong username");
                WrongUsernamePopup();
            }
            else if (DavinciConnector.Utils.IsServerError(error, "wrong password"))
            {
                Debug.Log("Wrong password");
                WrongPassWordPopup();
            }
            else
            {
                Debug.Log("Something went wrong (normally connection issues)...");
            }
        }
        else
        {
            Debug.Log("Sessions are set and you are ready to go");

            Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "FBLoginDone", string.Empty, string.Empty);
            MainViewController.Open();

            // The password is cleared after leaving; the username is kept for the next visit.
            passwordInputField.text = string.Empty;
        }
    }

    void WrongPassWordPopup()
    {
        SingleButtonAlertData popupData = new SingleButtonAlertData();
        // The title is localized and then upper-cased, so the translation's own casing is
        // overridden.
        popupData.m_titleText = LocalizationManager.Localize("Login error").ToUpper();
        popupData.m_bodyText = LocalizationManager.Localize("Incorrect password");
        popupData.m_confirmButtonText = LocalizationManager.Localize("OK");
        loginViewController.GetComponent<RuzzleViewController>().ShowPopup(popupData);
    }

    void WrongUsernamePopup()
    {
        SingleButtonAlertData popupData = new SingleButtonAlertData();
        popupData.m_titleText = LocalizationManager.Localize("Login error").ToUpper();
        popupData.m_bodyText = LocalizationManager.Localize("Unknown username");
        popupData.m_confirmButtonText = LocalizationManager.Localize("OK");
        loginViewController.GetComponent<RuzzleViewController>().ShowPopup(popupData);
    }

    #endregion

    public void ForgotPasswordAction()
    {

    }

    void DisableButtons()
    {
        loginButton.interactable = false;
        forgotPasswordButton.interactable = false;

        // Half alpha on the CanvasRenderer dims the buttons along with making them
        // non-interactive; EnableButtons restores both.
        loginButton.GetComponent<CanvasRenderer>().SetAlpha(0.5f);
        forgotPasswordButton.GetComponent<CanvasRenderer>().SetAlpha(0.5f);
    }

    void EnableButtons()
    {
        loginButton.interactable = true;
        forgotPasswordButton.interactable = true;

        loginButton.GetComponent<CanvasRenderer>().SetAlpha(1f);
        forgotPasswordButton.GetComponent<CanvasRenderer>().SetAlpha(1f);
    }
}
