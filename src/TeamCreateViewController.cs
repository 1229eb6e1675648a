/*
 * Runs one form both for creating a team and for editing the current shared team. Open sets the
 * mode before pushing the view, so SetEditMode fills the fields from TeamplayMethods.team or from
 * defaults, and OnWillShow then sets the title and language label. Saving checks the name length,
 * disables the save button and sends either a new Team or the edited shared team to the server.
 * CreateTeamDone re-enables the button, undoes the edit on failure and shows the matching popup.
 * Closing in edit mode with unsaved differences first asks whether to save.
 */
using UnityEngine;
using UnityEngine.UI;

using Spitfire;
using Fenlera;
using DavinciConnector;

[RequireComponent(typeof(ViewController))]
public class TeamCreateViewController : MonoBehaviour
{
    [SerializeField]
    private InputField m_teamName;
    [SerializeField]
    private InputField m_description;
    [SerializeField]
    private Image m_icon;

    [SerializeField]
    private Text m_title;

    [SerializeField]
    private Text m_language;

    [SerializeField]
    private Text m_privacy;

    [SerializeField]
    private Text m_save;

    [SerializeField]
    private Button m_languageButton;

    [SerializeField]
    private Image m_languageButtonImage;

    [SerializeField]
    private GameObject m_saveButton;

    [SerializeField]
    private Color m_disabledButtonColor;
    private Color m_savedButtonColor;

    private bool m_isEditMode;

    private string m_prevName;
    private int m_prevIcon;
    private string m_prevDescription;
    private int m_prevPrivacy;

    /// <summary>
    /// Static so Open can reach the view without an instance. It is set in Awake, so Open works
    /// only once this component has woken.
    /// </summary>
    private static RuzzleViewController s_viewController;

    /// <summary>
    /// Defaults for a new team: icon 1010 and privacy 1, which PrivacyChanged shows as open.
    /// </summary>
    private int m_iconId = 1010;
    private int m_visibilityOpen = 1;

    public static void Open(bool isEditMode = false)
    {
        if (isEditMode)
        { 
            if (TeamplayMethods.team == null)
            {
                // NOTE
                // If we are editing a team and TeamplayMethods.team is null
                // that means we cannot (or should not) open this view
                return;
            }    
        }

        // Edit mode is set before the push so the fields are filled before OnWillShow runs.
        TeamCreateViewController controller = s_viewController.GetComponent<TeamCreateViewController>();
        controller.SetEditMode(isEditMode);
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        // The starting colour is kept so the button can be restored after being greyed out during
        // a request.
        m_savedButtonColor = m_saveButton.GetComponent<Image>().color;
    }

    private void OnWillShow()
    {
        // A button left disabled by an earlier showing is restored here.
        m_saveButton.GetComponent<Button>().interactable = true;
        m_saveButton.GetComponent<Image>().color = m_savedButtonColor;

        if (m_isEditMode)
        { 
            int langId = TeamplayMethods.team.language;
            string langString = BoardConstants.GetLanguageStringForIndex(langId);
            m_language.text = langString;
            m_title.text = LocalizationManager.Localize("TEAM_CREATE_EDIT_TITLE");
        }
        else
        {
            // In create mode the label shows the language stored on the device, which is also the
            // language a new team is created with.
            LanguageUpdated(FilePersistantManager.GetCurrentLanguage());
            m_title.text = LocalizationManager.Localize("TEAM_CREATE_CREATE_TITLE");
        }

        PrivacyChanged();
    }

    public void SetEditMode(bool editMode)
    {
        m_isEditMode = editMode;

        m_teamName.text = m_isEditMode ? TeamplayMethods.team.name : "";
        m_description.text = m_isEditMode ? TeamplayMethods.team.description : "";
        // The shirt id also updates the preview sprite through ShirtSelected.
        ShirtSelected(m_isEditMode ? TeamplayMethods.team.icon : 1010);
        m_language.color = m_isEditMode ? new Color(0.49019608f, 0.49019608f, 0.49019608f) : new Color(0.19607843f, 0.19607843f, 0.19607843f);

        // In edit mode the language cannot be picked, and its label is drawn in a lighter grey.
        m_languageButton.enabled = !m_isEditMode;
        m_languageButtonImage.enabled = !m_isEditMode;

        // Edit mode copies the team's privacy value as it is; PrivacyChanged shows any nonzero
        // value as open.
        m_visibilityOpen = m_isEditMode ? TeamplayMethods.team.privacy : 1;
        PrivacyChanged();

        m_save.text = m_isEditMode ? LocalizationManager.Localize("Save") : LocalizationManager.Localize("TEAM_CREATE_BUTTON");
    }

    public void ClosePopup()
    {
        NavigationManager.Instance.Pop();
    }

    public void OnClickSelectShirt()
    {
        TeamSelectShirtController.Open(delegate(int avatarId)
        {
            ShirtSelected(avatarId);
        });
    }

    public void OnClickCreateTeam()
    {
        // Names shorter than TeamplayHelper.MinTeamNameLength never reach the server.
        if (m_teamName.text.Length >= TeamplayHelper.MinTeamNameLength)
        {
            // The button stays disabled until CreateTeamDone, so a second tap cannot send another
            // request in the meantime.
            m_saveButton.GetComponent<Button>().interactable = false;
            m_saveButton.GetComponent<Image>().color = m_disabledButtonColor;
            m_save.text = LocalizationManager.Localize(m_isEditMode ? "TEAM_SAVING" : "TEAM_CREATING");

            if (m_isEditMode)
            {
                // The shared team object is changed before the server answers; CreateTeamDone puts
                // the previous values back if the update fails.
                m_prevName = TeamplayMethods.team.name;
                m_prevIcon = TeamplayMethods.team.icon;
                m_prevDescription = TeamplayMethods.team.description;
                m_prevPrivacy = TeamplayMethods.team.privacy;
                TeamplayMethods.team.name = m_teamName.text;
                TeamplayMethods.team.icon = m_iconId;
                TeamplayMethods.team.description = m_description.text;
                TeamplayMethods.team.privacy = m_visibilityOpen;
                // The team's stored language is kept, as shown on screen.
                TeamplayMethods.UpdateTeam(TeamplayMethods.team, CreateTeamDone);
            }
            else
            {
                Team team = new Team();
                team.name = m_teamName.text;

                team.icon = m_iconId;
                team.description = m_description.text;
                team.privacy = m_visibilityOpen;
                // The language is read from the device setting at the moment of the tap, not from
                // the label text.
                team.language = FilePersistantManager.GetCurrentLanguage();

                TeamplayMethods.CreateTeam(team, CreateTeamDone);
            }
        }
        else // Too few characters
        {
            NameTooShortPopup();
        }
    }

    public void OnClickPickLanguage()
    {
        LanguagePickerViewController.Open();
    }

    public void OnClickPrivacy()
    {
        // Toggles between 1 and 0: 1 gives 0 and 0 gives 1.
        m_visibilityOpen = 1 - m_visibilityOpen;
        PrivacyChanged();
    }

    public void OnClickClose()
    {
        if (m_isEditMode)
        {
            // Compares the form against the shared team. After a failed save these are the
            // restored values, so the edit still counts as unsaved.
            if (TeamplayMethods.team.name != m_teamName.text ||
                TeamplayMethods.team.icon != m_iconId ||
                TeamplayMethods.team.description != m_description.text ||
                TeamplayMethods.team.privacy != m_visibilityOpen)
            {
                // Confirm saves through SaveChanges; cancel closes without saving.
                SaveChangesPopup();
                return;
            }
        }
        ClosePopup();
    }

    private void CreateTeamDone(TeamResult result, Error error)
    {
        // The button is restored on both success and failure.
        m_saveButton.GetComponent<Button>().interactable = true;
        m_saveButton.GetComponent<Image>().color = m_savedButtonColor;
        m_save.text = LocalizationManager.Localize(m_isEditMode ? "Save" : "TEAM_CREATE_BUTTON");

        if (error != null)
        {
            // Undoes the change made to the shared team before the request, using the values
            // stored in OnClickCreateTeam.
            if (m_isEditMode && TeamplayMethods.team != null)
            {
                TeamplayMethods.team.name = m_prevName;
                TeamplayMethods.team.icon = m_prevIcon;
                TeamplayMethods.team.description = m_prevDescription;
                TeamplayMethods.team.privacy = m_prevPrivacy;
            }

            // Only the server error for an invalid team name gets its own popup; every other error
            // shows the generic connection popup.
            if (Utils.IsServerError(error, "invalid teamname"))
            {
                Debug.Log("Error: invalid teamname");
                NameAlreadyTakenPopup();
            }
            else
            {
                s_viewController.ShowConnectionErrorPopup();
            }
        }
        else
        {
            // After a new team is created, the team view is opened and the navigation stack
            // trimmed before this view is popped; after an edit, the view is just popped.
            if (m_isEditMode == false)
            {
                TeamViewController.Open();
                NavigationManager.Instance.ClearStackExceptRootAndCurrent();
            }

            ClosePopup();
        }
    }

    public void ShirtSelected(int avatarId) 
    {
        m_iconId = avatarId;
        // If no WorldScripts object exists, the id is still stored but the preview sprite stays
        // unchanged.
        GameObject worldScriptGo = GameObject.Find("WorldScripts");
        if (worldScriptGo != null)
        {
            m_icon.sprite = worldScriptGo.GetComponent<AvatarFlagResources>().GetTeamAvatarFromId(m_iconId);
        }
    }

    public void LanguageUpdated(int languageId)
    {
        m_language.text = BoardConstants.GetLanguageStringForIndex(languageId);
    }

    public void PrivacyChanged()
    {
        m_privacy.text = m_visibilityOpen != 0 ? LocalizationManager.Localize("TEAM_VISIBILITY_OPEN") : LocalizationManager.Localize("TEAM_VISIBILITY_INVITE");
    }

    private void NameAlreadyTakenPopup()
    {
        SingleButtonAlertData singleButtonAlertData = new SingleButtonAlertData();
        singleButtonAlertData.m_titleText = LocalizationManager.Localize("TEAM_CREATE_NAME_ALREADY_TAKEN_TITLE");
        singleButtonAlertData.m_bodyText = LocalizationManager.Localize("TEAM_CREATE_NAME_ALREADY_TAKEN");
        singleButtonAlertData.m_confirmButtonText = LocalizationManager.Localize("OK");
        s_viewController.ShowPopup(singleButtonAlertData);
    }

    private void NameTooShortPopup()
    {
        SingleButtonAlertData singleButtonAlertData = new SingleButtonAlertData();
        singleButtonAlertData.m_titleText = LocalizationManager.Localize("TEAM_CREATE_NAME_TOO_SHORT_TITLE");
        singleButtonAlertData.m_bodyText = LocalizationManager.Localize("TEAM_CREATE_NAME_TOO_SHORT");
        singleButtonAlertData.m_confirmButtonText = LocalizationManager.Localize("OK");
        s_viewController.ShowPopup(singleButtonAlertData);
    }

    public void SaveChanges()
    {
        // Runs the full save path, so the name length check and its popups apply here too.
        OnClickCreateTeam();
    }

    private void SaveChangesPopup()
    {
        MessageChoiceAlertData data = new MessageChoiceAlertData();

        data.OnConfirm = SaveChanges;
        data.OnCancel = ClosePopup;

        data.titleText = LocalizationManager.Localize("TEAM_CREATE_ALERT_TITLE_UNSAVED");
        data.bodyText = LocalizationManager.Localize("TEAM_CREATE_ALERT_TEXT_UNSAVED");
        data.confirmButtonText = LocalizationManager.Localize("Save");
        data.cancelButtonText = LocalizationManager.Localize("Cancel");

        s_viewController.ShowPopup(data);
    }
}
