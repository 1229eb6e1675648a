using UnityEngine;
using UnityEngine.UI;

using Spitfire;
using Fenlera;
using DavinciConnector;

/// <summary>
/// The player's team: shirt, name, description, language and privacy, with editing for the
/// captain, inviting, and leaving the team.
/// </summary>
[RequireComponent(typeof(ViewController))]
public class TeamSettingsController : MonoBehaviour
{
    [SerializeField]
    private Image m_teamIcon;

    [SerializeField]
    private Text m_teamName;

    [SerializeField]
    private Text m_description;

    [SerializeField]
    private Text m_language;

    [SerializeField]
    private Text m_privacy;

    [SerializeField]
    private GameObject m_editButton;

    [SerializeField]
    private Button m_leaveButton;

    private static RuzzleViewController s_viewController;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnWillHide += OnWillHide;
    }

    private void OnWillShow()
    {
        m_leaveButton.interactable = true;
        TeamplayMethods.RegisterTeamListener(TeamUpdated);
        TeamUpdated(TeamplayMethods.team);
    }

    private void OnWillHide()
    {
        TeamplayMethods.UnregisterTeamListener(TeamUpdated);
    }

    /// <summary>
    /// Also shown again after an edit; without a team (not yet read, or left) the old data stays.
    /// </summary>
    private void TeamUpdated(Team team)
    {
        if (team == null)
        {
            return;
        }
        m_teamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(team.icon);
        m_teamName.DoEmojiText(team.name ?? string.Empty);
        m_description.DoEmojiText(team.description ?? string.Empty);
        m_language.text = BoardConstants.GetLanguageStringForIndex(team.language);
        m_privacy.text = team.privacy != 0 ? LocalizationManager.Localize("TEAM_VISIBILITY_OPEN") : LocalizationManager.Localize("TEAM_VISIBILITY_INVITE");
        // Only the captain may change the team.
        m_editButton.SetActive(TeamplayHelper.IsTeamCaptain());
    }

    public void OnClickEdit()
    {
        TeamCreateViewController.Open(true);
    }

    public void OnClickInvite()
    {
        TeamInviteController.Open();
    }

    public void OnClickClose()
    {
        NavigationManager.Instance.Pop();
    }

    public void OnClickLeave()
    {
        if (TeamplayMethods.team == null)
        {
            return;
        }
        MessageChoiceAlertData data = new MessageChoiceAlertData();
        data.OnConfirm = LeaveConfirmed;
        data.titleText = LocalizationManager.Localize("TEAM_LEAVE_TITLE");
        data.bodyText = string.Format(LocalizationManager.Localize("TEAM_LEAVE_TEXT"), TeamplayMethods.team.name);
        data.confirmButtonText = LocalizationManager.Localize("TEAM_LEAVE_BUTTON");
        data.cancelButtonText = LocalizationManager.Localize("Cancel");
        s_viewController.ShowPopup(data);
    }

    private void LeaveConfirmed()
    {
        // LeaveTeam forgets the team at once, so the button stays off until the view shows again.
        m_leaveButton.interactable = false;
        TeamplayMethods.LeaveTeam(TeamplayMethods.team.teamId, LeaveTeamDone);
    }

    /// <summary>
    /// The team screens need a team, so both outcomes go back to the main view.
    /// </summary>
    private void LeaveTeamDone(TeamResult result, Error error)
    {
        NavigationManager.Instance.PopToRoot();
        if (error != null)
        {
            s_viewController.ShowConnectionErrorPopup();
        }
    }
}
