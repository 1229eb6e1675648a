using UnityEngine;
using UnityEngine.UI;

using Spitfire;

/// <summary>
/// One of the six member slots of a team: a member with avatar, name and score, an invite slot on
/// the captain's own team, or a vacant slot.
/// </summary>
public class TeamPlayerAvatarController : MonoBehaviour
{
    [SerializeField]
    private ToggleUserImage m_avatar;

    [SerializeField]
    private Text m_username;

    [SerializeField]
    private Text m_score;

    [SerializeField]
    private GameObject m_inviteIcon;

    private TeamMember m_teamMember;

    private bool m_isInviteSlot;

    public void SetUserData(TeamMember teamMember, int score)
    {
        m_teamMember = teamMember;
        m_isInviteSlot = false;
        m_avatar.gameObject.SetActive(true);
        m_avatar.SetImage(teamMember.user, false);
        m_username.DoEmojiText(teamMember.user.usernameStripped ?? string.Empty);
        m_score.text = score.ToString();
        m_inviteIcon.SetActive(false);
    }

    public void SetInvitePlayer()
    {
        SetEmpty();
        m_isInviteSlot = true;
        m_inviteIcon.SetActive(true);
        m_username.text = LocalizationManager.Localize("Invite");
    }

    public void SetVacantPlayer()
    {
        SetEmpty();
    }

    private void SetEmpty()
    {
        m_teamMember = null;
        m_isInviteSlot = false;
        m_avatar.gameObject.SetActive(false);
        m_username.text = string.Empty;
        m_score.text = string.Empty;
        m_inviteIcon.SetActive(false);
    }

    /// <summary>
    /// A member opens the member view, an invite slot the invite view; a vacant slot or the blank
    /// member of a team-less view does nothing.
    /// </summary>
    public void OnClick()
    {
        if (m_isInviteSlot)
        {
            TeamInviteController.Open();
        }
        else if (m_teamMember != null && m_teamMember.user != null && m_teamMember.user.userId > 0)
        {
            TeamMemberInfoController.Open(m_teamMember, true);
        }
    }
}
