/*
 * Drives a sign-up form: RegisterAction checks the password length, then the email, and either
 * registers at once or shows a missing-email choice whose confirm path registers anyway. Register
 * and SelectUsernameFromPopup both send the form values to UserMethods.RegisterUser with
 * RegisteredCallback as the handler. That handler re-enables the button and branches on the server
 * error. A taken name brings up a three-choice popup of server suggestions, and picking one
 * registers again under that name. The skipEmailValidation flag is set by ValidateEmail and reset
 * by ClearInputFields, so the missing-email warning appears at most once per form session.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DavinciConnector;
using Fenlera;
using Spitfire;
using Newtonsoft.Json;

public class RegisterUserViewController : MonoBehaviour
{
	[SerializeField]
	private AlertViewNew m_usernamePopupPrefab;

	public InputField usernameInputField;
	public InputField passwordInputField;
	public InputField emailInputField;

	public Button registerButton;
	
	public LoginViewController loginViewController;

	private bool skipEmailValidation = false;
	private bool alreadySentMessage = true;

	private void Start(){
		this.passwordInputField.asteriskChar = '\u25CF';
		// The delegate returns the character to insert; returning '\0' makes Unity's InputField
		// drop the keystroke.
		this.usernameInputField.onValidateInput += delegate(string input, int charIndex, char addedChar) {
			return this.UserNameValidate(addedChar);
		};
	}

	public void ClearInputFields(){
		this.skipEmailValidation = false;

		this.usernameInputField.text = string.Empty;
		this.passwordInputField.text = string.Empty;
		this.emailInputField.text = string.Empty;
	}

	char UserNameValidate(char charToValidate) { 
		// Only characters outside all four categories, such as control characters, are replaced by
		// '\0' and so rejected.
		if (!Char.IsLetterOrDigit(charToValidate) && !Char.IsWhiteSpace(charToValidate) &&  !Char.IsPunctuation(charToValidate) &&  !Char.IsSymbol(charToValidate)) { 
			charToValidate = '\0';
         } 
         return charToValidate; 
     }

	public void RegisterAction(){
		if (this.ValidatePasswordLength()) {

			if (this.ValidateEmail()) {
				this.Register ();
				// The button stays dimmed until RegisteredCallback re-enables it.
				this.DisableButtons ();
			} else {
				MessageChoiceAlertData messageChoiceData = new MessageChoiceAlertData();
				
				// Cancel only closes the popup, but ValidateEmail has already set
				// skipEmailValidation, so the next tap registers without asking again.
				messageChoiceData.OnConfirm = this.RegisterWithoutEmailDelegate;
				
				messageChoiceData.titleText = LocalizationManager.Localize("Missing Email");
				messageChoiceData.bodyText =  LocalizationManager.Localize("MISSING_EMAIL_BODY");
				messageChoiceData.confirmButtonText =  LocalizationManager.Localize("MISSING_EMAIL_CONTINUE_ANYWAY");
				messageChoiceData.cancelButtonText = LocalizationManager.Localize("OK");
				
				this.loginViewController.GetComponent<RuzzleViewController>().ShowPopup(messageChoiceData);	
			}



			}
		else {    		
			// The text is a localization key, and its 5-character limit matches the check in
			// ValidatePasswordLength.
			this.IssuesWithPasswordPopup("Too short password", "Password must contain at least 5 characters");
			}
	}

	public void RegisterWithoutEmailDelegate(){
		this.Register ();
		this.DisableButtons ();
	}

	private void Register(){
		UserMethods.RegisterUser (this.usernameInputField.text, this.passwordInputField.text, this.emailInputField.text, this.RegisteredCallback);
	}

	private void RegisteredCallback(SessionUser user, DavinciConnector.Error error) {
		// The button is re-enabled before branching, so every outcome, including connection
		// failures, lets the user try again.
		this.EnableButtons ();

		if (error != null) {
			//Find out what happend
			if (DavinciConnector.Utils.IsServerError (error, "user already exists")) {
				Debug.Log ("User already exists");
				this.ShowSuggestUsernamePopup (error);
			} 
			else if (DavinciConnector.Utils.IsServerError (error, "wrong password")) {
				Debug.Log ("Wrong password");
				this.WrongPassWordPopup ();
			} else {
				Debug.Log ("Something went wrong (normally connection issues)...");
			}
		} else {
			Debug.Log("Sessions are set and you are ready to go");
			TutorialController.Open(true, false);
			// Stores the Android bundle version code as a string under a PlayerPrefs key at the
			// moment of successful sign-up.
			string versionCode = TrackedBundleVersion.CurrentAndroidBundleVersionCode.ToString ();
			PlayerPrefs.SetString("unityRegistrationVersion", versionCode);
		}
	}

	private void WrongPassWordPopup(){
		SingleButtonAlertData alertData = new SingleButtonAlertData();
		
		alertData.m_titleText = LocalizationManager.Localize ("Login error").ToUpper();
		alertData.m_bodyText = LocalizationManager.Localize("Incorrect password");
		alertData.m_confirmButtonText = LocalizationManager.Localize("OK");
		
		this.loginViewController.GetComponent<RuzzleViewController>().ShowPopup(alertData);
	}

	private void DisableButtons(){
		this.registerButton.interactable = false;
		this.registerButton.GetComponent<CanvasRenderer> ().SetAlpha (0.5f);
	}

	private void EnableButtons(){
		this.registerButton.interactable = true;
		this.registerButton.GetComponent<CanvasRenderer> ().SetAlpha (1f);
	}

	private void ShowSuggestUsernamePopup(DavinciConnector.Error error){
		// The description of a "user already exists" error is parsed as a JSON array of strings,
		// e.g. ["ann1","ann2","ann3"]. The code indexes its first three entries and ignores any
		// beyond that.
		string message = (error as ServerError).ServerDescription;
		
		List<string> suggestions = JsonConvert.DeserializeObject<List<string>>(message);
		
		MultipleChoiceAlertData alertData = new MultipleChoiceAlertData();
		alertData.titleText = LocalizationManager.Localize("LOGIN_NAME_SUGGESTIONS_TITLE");
		alertData.descriptionText = LocalizationManager.Localize("LOGIN_NAME_SUGGESTIONS_DESCRIPTION");
		
		alertData.choice1Text = suggestions[0];
		alertData.choice2Text = suggestions[1];
		alertData.choice3Text = suggestions[2];
		alertData.cancelButtonText =  LocalizationManager.Localize("LOGIN_NAME_SUGGESTIONS_TRY_ANOTHER");
		
		alertData.OnConfirmChoice = this.SelectUsernameFromPopup;
		
		Singleton<AlertViewManagerNew>.Instance.Show(this.m_usernamePopupPrefab, alertData);
	}
	
	private void SelectUsernameFromPopup(string username){
		// Uses the same callback, so a suggested name that is also taken opens a fresh suggestion
		// popup.
		UserMethods.RegisterUser (username, this.passwordInputField.text, this.emailInputField.text, this.RegisteredCallback);
	}
	
	private bool ValidatePasswordLength(){
		// Length counts UTF-16 characters: "abcd" gives 4 and fails, "abcde" gives 5 and passes.
		if (passwordInputField.text.Length >= 5) {
			return true;
		}
		return false;
	}
	
	private bool ValidateEmail(){
		if (this.skipEmailValidation) {
			
			return true;
		}
		// On a first call with an empty field, the flag is set and false is returned, which shows
		// the warning. Every later call returns true without reading the email.
		this.skipEmailValidation = true;
		if (this.emailInputField.text.Length >= 1) {

			return true;
		}
		return false;
	}
	
	private void IssuesWithPasswordPopup(string title, string message){
		SingleButtonAlertData alertData = new SingleButtonAlertData();
		
		alertData.m_titleText = LocalizationManager.Localize (title);
		alertData.m_bodyText = LocalizationManager.Localize(message);
		alertData.m_confirmButtonText = LocalizationManager.Localize("OK");

		this.loginViewController.GetComponent<RuzzleViewController>().ShowPopup(alertData);
	}
}
