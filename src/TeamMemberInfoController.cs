/*
 * Open writes the member and the captain flag onto the one view instance before pushing it, and
 * OnWillShow fills the card from them. The captain mark and the kick and make-captain buttons
 * depend on the loaded team in TeamplayMethods.team, matched by userId. Each action asks for
 * confirmation in a popup and then sends a request, with both buttons locked until ActionDone
 * reopens them. On success the card closes, and on failure a connection error is shown.
 */
using UnityEngine;
using UnityEngine.UI;

using Spitfire;
using Fenlera;
using DavinciConnector;

/// <summary>
/// A team member's card: avatar, level and season record. The captain can kick the member or
/// hand the captaincy over to them.
/// </summary>
[RequireComponent(typeof(ViewController))]
public class TeamMemberInfoController : MonoBehaviour
{
    [SerializeField]
    private ToggleUserImage m_avatar;

    [SerializeField]
    private Text m_username;

    [SerializeField]
    private Text m_level;

    [SerializeField]
    private Text m_score;

    [SerializeField]
    private Text m_matches;

    [SerializeField]
    private Text m_wins;

    [SerializeField]
    private Text m_losses;

    [SerializeField]
    private GameObject m_captainIcon;

    [SerializeField]
    private Button m_kickButton;

    [SerializeField]
    private Button m_makeCaptainButton;

    /// <summary>
    /// Set only by Open; OnWillShow reads m_teamMember.user without a null check.
    /// </summary>
    private TeamMember m_teamMember;
    private bool m_showCaptainActions;

    private static RuzzleViewController s_viewController;

    /// <summary>
    /// showCaptainActions lets the captain act on the member, if the member is in the player's
    /// team and is not the player.
    /// </summary>
    public static void Open(TeamMember teamMember, bool showCaptainActions)
    {
        // s_viewController comes from Awake, so Open needs this view to have awoken first.
        TeamMemberInfoController controller = s_viewController.GetComponent<TeamMemberInfoController>();
        controller.m_teamMember = teamMember;
        controller.m_showCaptainActions = showCaptainActions;
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
    }

    private void OnWillShow()
    {
        RuzzleUser user = m_teamMember.user;
        // A member without a record falls back to a new LeagueStats, so the lines below need no
        // null checks.
        LeagueStats stats = m_teamMember.stats ?? new LeagueStats();

        m_avatar.SetImage(user, false);
        m_username.DoEmojiText(user.usernameStripped ?? string.Empty);
        m_level.text = user.GetLevel().ToString();
        m_score.text = stats.score.ToString();
        m_matches.text = string.Format(LocalizationManager.Localize("TEAM_TABLE_MATCHES_NUMBER"), stats.played);
        m_wins.text = string.Format(LocalizationManager.Localize("TEAM_TABLE_WINS_NUMBER"), stats.won);
        m_losses.text = string.Format(LocalizationManager.Localize("TEAM_TABLE_LOSSES_NUMBER"), stats.lost);

        // captainId is read from the loaded team, so the mark only shows for members of the
        // player's own team.
        m_captainIcon.SetActive(IsInMyTeam() && TeamplayMethods.team.captainId == user.userId);

        // Example: the captain opening their own card with the flag set still gets no buttons,
        // because the userId check fails.
        bool captainActions = m_showCaptainActions && TeamplayHelper.IsTeamCaptain() && IsInMyTeam() && user.userId != UserMethods.Player.userId;
        m_kickButton.gameObject.SetActive(captainActions);
        m_makeCaptainButton.gameObject.SetActive(captainActions);
    }

    private bool IsInMyTeam()
    {
        // IsTeamFetched comes before the use of TeamplayMethods.team.members; membership is
        // decided by userId alone.
        return TeamplayHelper.IsTeamFetched() && TeamplayMethods.team.members.Exists(member => member.user.userId == m_teamMember.user.userId);
    }

    public void OnClickClose()
    {
        NavigationManager.Instance.Pop();
    }

    public void OnClickKick()
    {
        // The kick runs only from the popup's confirm, through KickConfirmed.
        MessageChoiceAlertData data = new MessageChoiceAlertData();
        data.OnConfirm = KickConfirmed;
        data.titleText = LocalizationManager.Localize("TEAM_KICK_TITLE");
        data.bodyText = string.Format(LocalizationManager.Localize("TEAM_KICK_TEXT"), m_teamMember.user.usernameStripped);
        data.confirmButtonText = LocalizationManager.Localize("TEAM_KICK_BUTTON");
        data.cancelButtonText = LocalizationManager.Localize("Cancel");
        s_viewController.ShowPopup(data);
    }

    public void OnClickMakeCaptain()
    {
        MessageChoiceAlertData data = new MessageChoiceAlertData();
        data.OnConfirm = MakeCaptainConfirmed;
        data.titleText = LocalizationManager.Localize("TEAM_MAKE_CAPTAIN_TITLE");
        data.bodyText = string.Format(LocalizationManager.Localize("TEAM_MAKE_CAPTAIN_TEXT"), m_teamMember.user.usernameStripped);
        data.confirmButtonText = LocalizationManager.Localize("TEAM_MAKE_CAPTAIN_BUTTON");
        data.cancelButtonText = LocalizationManager.Localize("Cancel");
        s_viewController.ShowPopup(data);
    }

    private void KickConfirmed()
    {
        // Locks both buttons so that no second request goes out while one is pending.
        SetActionsEnabled(false);
        TeamplayMethods.KickFromTeam(TeamplayMethods.team.teamId, m_teamMember.user.userId, ActionDone);
    }

    private void MakeCaptainConfirmed()
    {
        SetActionsEnabled(false);
        // Sends the member's id, handing the captaincy to them.
        TeamplayMethods.ResignCaptain(TeamplayMethods.team.teamId, m_teamMember.user.userId, ActionDone);
    }

    private void SetActionsEnabled(bool enabled)
    {
        m_kickButton.interactable = enabled;
        m_makeCaptainButton.interactable = enabled;
    }

    /// <summary>
    /// The team listeners already have the changed team; the card closes on success.
    /// </summary>
    private void ActionDone(TeamResult result, Error error)
    {
        // Unlocked before the outcome, so after a failure the buttons can be used again.
        SetActionsEnabled(true);
        if (error == null)
        {
            NavigationManager.Instance.Pop();
        }
        else
        {
            s_viewController.ShowConnectionErrorPopup();
        }
    }
}
