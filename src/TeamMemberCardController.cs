using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Spitfire;

/// <summary>
/// A player card: the opponent of an offered team game (with the game's odds) or a member of the
/// player's team, each with avatar, level, team and match record.
/// </summary>
public class TeamMemberCardController : MonoBehaviour
{
    [SerializeField]
    private ToggleUserImage m_avatar;

    [SerializeField]
    private Text m_username;

    [SerializeField]
    private Text m_level;

    [SerializeField]
    private Text m_teamName;

    [SerializeField]
    private Image m_teamShirt;

    [SerializeField]
    private Text m_wins;

    [SerializeField]
    private Text m_losses;

    [SerializeField]
    private Text m_odds;

    [SerializeField]
    private CanvasGroup m_content;

    /// <summary>
    /// The card face fades in after contentDelay seconds, once the card has flown into place.
    /// </summary>
    public void SetupWithTeamGame(TeamGame game, float contentDelay)
    {
        SetUser(game.Opponent, game.statistics);
        m_odds.gameObject.SetActive(true);
        m_odds.text = "x" + game.odds.ToString("0.##");

        m_content.DOKill();
        m_content.alpha = 0f;
        m_content.DOFade(1f, 0.2f).SetDelay(contentDelay);
    }

    public void SetupWithTeamMember(TeamMember teamMember)
    {
        SetUser(teamMember.user, teamMember.memberStatistics);
        m_odds.gameObject.SetActive(false);

        m_content.DOKill();
        m_content.alpha = 1f;
    }

    private void SetUser(RuzzleUser user, UserStatistic statistics)
    {
        m_avatar.SetImage(user, false);
        m_username.DoEmojiText(user.usernameStripped ?? string.Empty);
        m_level.text = user.GetLevel().ToString();

        // A player without team details shows the default shirt and no team name.
        m_teamShirt.sprite = AvatarFlagResources.Instance.GetDefaultTeamAvatar();
        m_teamName.DoEmojiText(string.Empty);
        if (user.teamDetails != null)
        {
            m_teamShirt.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(user.teamDetails.icon);
            m_teamName.DoEmojiText(user.teamDetails.name ?? string.Empty);
        }

        m_wins.text = string.Format(LocalizationManager.Localize("TEAM_TABLE_WINS_NUMBER"), statistics != null ? statistics.won : 0);
        m_losses.text = string.Format(LocalizationManager.Localize("TEAM_TABLE_LOSSES_NUMBER"), statistics != null ? statistics.lost : 0);
    }
}
