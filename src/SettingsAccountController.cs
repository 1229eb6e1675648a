/*
 * Edits the signed-in player's account: username, e-mail, password, and either a chosen avatar or
 * the social profile picture. When the screen opens, changes go into a separate edit user copied
 * from the player. Two dirty flags, one for the username and one for everything else, drive the
 * header save button and the save prompt shown on back. Saving runs from the header button or from
 * the back-confirmation popup. The username goes to the server in its own request, while password,
 * e-mail and avatar choices are copied onto the player and sent in one update. The avatar pickers
 * set a flag so that returning from them keeps unsaved edits.
 */
using Fenlera;
using Spitfire;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using DavinciConnector;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using DUtility = DavinciConnector.Utils;

[RequireComponent(typeof(ViewController))]
public class SettingsAccountController : MonoBehaviour
{
    #region Public Fields

    public ToggleUserImage avatar;
    public ToggleUserImage facebookAvatar;
    public Text usernameText;
    public InputField usernameField;
    public InputField emailField;
    public InputField passwordField;
    public InputField retypePasswordField;
    public Text changeEmailTitle;
    public Text selectProfileImageTitle;
    public Toggle useFacebookProfile;

    #endregion Public Fields

    #region Protected Fields

    [SerializeField] private GameObject m_saveHeaderButton;
    [SerializeField] private AlertViewNew m_usernamePopupPrefab;

    #endregion Protected Fields

    #region Private Fields

    /// <summary>
    /// Set by password, e-mail and avatar changes; settingsUsernameDirty tracks the username alone
    /// because Save sends it in a separate request.
    /// </summary>
    private bool settingsDirty;
    private bool settingsUsernameDirty;
    private RuzzleSessionUser editUser;
    private int avatarId;
    /// <summary>
    /// Set before the avatar picker opens so the next OnWillShow keeps the pending edit user
    /// instead of reloading it from the player; OnWillShow clears it after every show.
    /// </summary>
    public bool comingFromAvatarSelection;
    /// <summary>
    /// Set by the confirm button of the back popup and read once that popup hides;
    /// ConfirmSavePopupClosed resets it after every close.
    /// </summary>
    private bool saveSettings;

    /// <summary>
    /// Static so Open can push this screen without an instance; it is filled in Awake, so Open
    /// works only after this object has awoken.
    /// </summary>
    private static RuzzleViewController s_viewController;
    #endregion Private Fields

    #region Public Methods

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    #endregion Public Methods

    #region Private Methods

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnBackPressed += OnBack;
    }

    private void Start()
    {
        // The InputField calls this for every typed character and inserts whatever char it
        // returns.
        usernameField.onValidateInput += delegate (string input, int charIndex, char addedChar)
        {
            return UserNameValidate(addedChar);
        };
    }

    private char UserNameValidate(char charToValidate)
    {
        if (char.IsLetterOrDigit(charToValidate) ||
            char.IsWhiteSpace(charToValidate) ||
            char.IsPunctuation(charToValidate) ||
            char.IsSymbol(charToValidate))
        {
            return charToValidate;
        }
        // Returning '\0' makes the InputField drop the character, so anything outside the four
        // categories, such as a control character that is not whitespace, is never typed.
        return '\0';
    }


    private void OnWillShow()
    {
        // Checked before the reload below, so returning from the avatar picker with pending edits
        // still shows the save button; a fresh open starts without it.
        if (comingFromAvatarSelection && (settingsDirty || settingsUsernameDirty))
            m_saveHeaderButton.CustomActivate(true);
        else
            m_saveHeaderButton.SetActive(false);

        passwordField.asteriskChar = '●';
        retypePasswordField.asteriskChar = '●';
        // Reload only on a fresh open; after the avatar picker the edit user already holds the
        // chosen avatar and must not be overwritten.
        if (!comingFromAvatarSelection)
        {
            // Only id, social id, avatar and image choice are copied; username, e-mail and
            // password stay null until their setters run, which the ShouldUpdate checks rely on.
            editUser = new RuzzleSessionUser();
            editUser.userId = UserMethods.Player.userId;
            editUser.facebookId = UserMethods.Player.facebookId;
            editUser.avatarId = UserMethods.Player.avatarId;
            editUser.useFacebookImage = UserMethods.Player.useFacebookImage;
            passwordField.text = string.Empty;
            retypePasswordField.text = string.Empty;
            usernameField.text = string.Empty;
            usernameText.DoEmojiText(UserMethods.Player.usernameStripped);
			avatar.SetImage(editUser, false);
            if (!string.IsNullOrEmpty(editUser.facebookId))
                facebookAvatar.SetImage(editUser, true);
            // The social picture counts as selected only while the social session is logged in,
            // even when the stored flag is true.
            useFacebookProfile.isOn = FB.IsLoggedIn && editUser.useFacebookImage;
            emailField.text = UserMethods.Player.email != null ? UserMethods.Player.email : string.Empty;
            settingsDirty = false;
            settingsUsernameDirty = false;
            changeEmailTitle.text = LocalizationManager.Localize("Change e-mail or password").ToUpper();
            selectProfileImageTitle.text = LocalizationManager.Localize("Select profile picture").ToUpper();
        }
        comingFromAvatarSelection = false;
    }

    private void OnBack()
    {
        if (settingsDirty || settingsUsernameDirty)
        {
            MessageChoiceAlertData confirmSavePopup = new MessageChoiceAlertData();
            // OnConfirm only records the choice; saving and navigation wait for OnHidden so they
            // run after the popup is gone. Cancel leaves saveSettings false, so the screen closes
            // and the edits are discarded.
            confirmSavePopup.OnConfirm = TrySaveAndClose;
            confirmSavePopup.OnHidden = ConfirmSavePopupClosed;
            confirmSavePopup.titleText = LocalizationManager.Localize("Account settings modified");
            confirmSavePopup.bodyText = LocalizationManager.Localize("Do you want to save your settings?");
            confirmSavePopup.confirmButtonText = LocalizationManager.Localize("Save");
            confirmSavePopup.cancelButtonText = LocalizationManager.Localize("Cancel");
            s_viewController.ShowPopup(confirmSavePopup);
        }
        else
        {
            NavigationManager.Instance.Pop();
        }
    }

    private void TrySaveAndClose()
    {
        saveSettings = true;
    }

    private void ConfirmSavePopupClosed()
    {
        if (saveSettings)
        {
            // If password validation fails, the screen stays open behind the error popup and the
            // dirty flags stay set.
            if (Save() == true)
            {
                NavigationManager.Instance.Pop();
            }
        }
        else
        {
            NavigationManager.Instance.Pop();
        }

        saveSettings = false;
    }

    public void OnSave()
    {
        Save();
    }

    /// <summary>
    /// Returns false only when password validation fails; otherwise it returns true as soon as the
    /// requests are sent, and server results arrive later through the callbacks.
    /// </summary>
    private bool Save()
    {
	    // The dirty flag alone is not enough: a username edited back to the current one is
	    // skipped.
	    if (settingsUsernameDirty && ShouldUpdateUsername())
	    {
			UserMethods.UpdateUsername(editUser, CallbackUpdateUsername);
        }

        if (settingsDirty)
        {
            if (ShouldUpdatePassword())
            {
                // Runs only when both password fields are filled; for example, 'abcd' in both
                // fails here before matching is tested.
                if (!ValidatePasswordLength())
                {
                    IssuesWithPasswordPopup("Too short password", "Password must contain at least 5 characters");
                    // By this point any username request above has already been sent; the early
                    // return keeps the dirty flags and save button so the user can correct the
                    // fields.
                    return false;
                }
                if (!ValidatePasswordMatching())
                {
                    IssuesWithPasswordPopup("Wrong password", "Passwords does not match");
                    return false;
                }
                // Stored encoded on the player before the update request below carries it.
                UserMethods.Player.password = Encryption.Encode(editUser.password);
            }
            if (ShouldUpdateEmail())
                UserMethods.Player.email = editUser.email;

            // Copied even when unchanged, because settingsDirty covers all of these fields
            // together.
            UserMethods.Player.useFacebookImage = editUser.useFacebookImage;
            UserMethods.Player.avatarId = editUser.avatarId;

            UserMethods.UpdateUser(UserMethods.Player, CallbackUpdateUser);
        }
        settingsDirty = false;
        settingsUsernameDirty = false;
        m_saveHeaderButton.CustomActivate(false);
        return true;
    }

    private bool ValidatePasswordMatching()
    {
        if (string.Equals(passwordField.text, retypePasswordField.text))
            return true;
        return false;
    }

    private bool ValidatePasswordLength()
    {
        // Both fields need at least 5 characters; a 4-character entry in either one fails.
        if (passwordField.text.Length >= 5 && retypePasswordField.text.Length >= 5)
            return true;
        return false;
    }

    private bool ShouldUpdatePassword()
    {
        // An empty box on either side means no password change at all, so Save skips the length
        // and match checks.
        if (!string.IsNullOrEmpty(passwordField.text) && !string.IsNullOrEmpty(retypePasswordField.text))
            return true;
        return false;
    }

    private bool ShouldUpdateUsername()
    {
        // editUser.username stays null until UpdateUsername runs, so an untouched field never
        // triggers a rename.
        if (!string.IsNullOrEmpty(editUser.username) && !UserMethods.Player.username.Equals(editUser.username))
            return true;
        return false;
    }

    private bool ShouldUpdateEmail()
    {
        if (!string.IsNullOrEmpty(editUser.email))
        {
            // A player with no e-mail yet counts as changed once any address is entered.
            if (UserMethods.Player.email == null)
                return true;

            if (!UserMethods.Player.email.Equals(editUser.email))
                return true;
        }
        return false;
    }

    public void SetPassword(string password)
    {
        m_saveHeaderButton.CustomActivate(true);
        editUser.password = password;
        settingsDirty = true;
    }

    public void SetEmail(string email)
    {
        m_saveHeaderButton.CustomActivate(true);
        editUser.email = email;
        settingsDirty = true;
    }

    /// <summary>
    /// Marks the username dirty on every edit, but shows the save button only when the text differs
    /// from the current name.
    /// </summary>
    public void UpdateUsername(string username)
    {
        editUser.username = username;
		if (ShouldUpdateUsername())
            m_saveHeaderButton.CustomActivate(true);
        settingsUsernameDirty = true;
    }

    private void CallbackUpdateUser(SessionUser user, Error error)
    {
        // A failed update marks the settings dirty again and shows the save button so they can be
        // resent.
        if (error != null)
        {
            settingsDirty = true;
            m_saveHeaderButton.CustomActivate(true);
        }
    }

    private void CallbackUpdateUsername(SessionUser user, Error error)
    {
        if(error != null)
        {
            // The already-exists server error gets the suggestions popup; other errors mark the
            // username dirty again and show the save button so it can be resent.
            if (DUtility.IsServerError(error, "user already exists"))
            {
                Debug.Log("User already exists");
                ShowSuggestUsernamePopup(error);
            }
            else
            {
                settingsUsernameDirty = true;
                m_saveHeaderButton.CustomActivate(true);
            }
        }
        else
        {
            usernameText.DoEmojiText(UserMethods.Player.username);
        }
    }

    /// <summary>
    /// Ends the game session, then the social session if one is open, clears the main view and
    /// opens login.
    /// </summary>
    public void LogoutClicked()
    {
        UserMethods.Logout();
        if (FB.IsLoggedIn)
            FB.LogOut();
        MainViewController.Clear();
        LoginViewController.Open();
    }

    /// <summary>
    /// Passes category 0 to the picker (the next two handlers pass 1 and 2); the flag keeps this
    /// screen's edits when it shows again.
    /// </summary>
    public void AvatarsMalesClicked()
    {
        comingFromAvatarSelection = true;
        SelectAvatarController.Open(ImageSet.MaleAvatars, AvatarSelected);
    }

    public void AvatarsFemalesClicked()
    {
        comingFromAvatarSelection = true;
        SelectAvatarController.Open(ImageSet.FemaleAvatars, AvatarSelected);
    }

    public void AvatarsHalloweenClicked()
    {
        comingFromAvatarSelection = true;
        SelectAvatarController.Open(ImageSet.HalloweenAvatars, AvatarSelected);
    }

    /// <summary>
    /// Turning on logs in first when needed and applies the picture only after a successful login
    /// through onFacebookLoginDone; turning off switches back to the chosen avatar.
    /// </summary>
    public void FacebookAvatarSelected(bool isOn)
    {
        if (isOn)
        {
            if (!FB.IsLoggedIn)
            {
                FacebookIntegration facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();
                facebook.Login(onFacebookLoginDone);
            }
            else
            {
                onFacebookLoginDone(true);
            }
        }
        else
        {
            editUser.useFacebookImage = false;
            avatar.SetImage(editUser, false);
            settingsDirty = true;
        }
    }

    /// <summary>
    /// Also the callback of the login started above; on failure the edit user is left unchanged.
    /// </summary>
    public void onFacebookLoginDone(bool success)
    {
        if (success)
        {
            m_saveHeaderButton.CustomActivate(true);
            editUser.useFacebookImage = true;
            avatar.SetImage(editUser, false);
            settingsDirty = true;
        }
    }

    public void AvatarSelected(int avatarId)
    {
        // Set again here so the OnWillShow that follows the picker keeps this pick.
        comingFromAvatarSelection = true;
        editUser.useFacebookImage = false;
        editUser.avatarId = avatarId;
        avatar.SetImage(editUser, false);
        settingsDirty = true;
    }

    private void ShowSuggestUsernamePopup(DavinciConnector.Error error)
    {
        // The server description of this error holds a JSON array of suggested names; the first
        // three fill the popup's choices.
        String jsonString = (error as ServerError).ServerDescription;
        List<String> suggestions = JsonConvert.DeserializeObject<List<String>>(jsonString);

        MultipleChoiceAlertData usernamePopup = new MultipleChoiceAlertData();
        usernamePopup.titleText = LocalizationManager.Localize("LOGIN_NAME_SUGGESTIONS_TITLE");
        usernamePopup.descriptionText = LocalizationManager.Localize("LOGIN_NAME_SUGGESTIONS_DESCRIPTION");
        usernamePopup.choice1Text = suggestions[0];
        usernamePopup.choice2Text = suggestions[1];
        usernamePopup.choice3Text = suggestions[2];
        usernamePopup.cancelButtonText = LocalizationManager.Localize("LOGIN_NAME_SUGGESTIONS_TRY_ANOTHER");
        usernamePopup.OnConfirmChoice = SelectUsernameFromPopup;
        AlertViewManagerNew.Instance.Show(m_usernamePopupPrefab, usernamePopup);
    }

    /// <summary>
    /// Puts the chosen name on the edit user and resends it with the same callback, so
    /// another clash opens a new suggestions popup.
    /// </summary>
    private void SelectUsernameFromPopup(string username)
    {
        editUser.username = username;
        UserMethods.UpdateUsername(editUser, CallbackUpdateUsername);
    }

    private void IssuesWithPasswordPopup(string title, string message)
    {
        SingleButtonAlertData popupData = new SingleButtonAlertData();
        // title and message are localization keys, not display text.
        popupData.m_titleText = LocalizationManager.Localize(title);
        popupData.m_bodyText = LocalizationManager.Localize(message);
        popupData.m_confirmButtonText = LocalizationManager.Localize("OK");
        s_viewController.ShowPopup(popupData);
    }

    #endregion Private Methods
}
