using UnityEngine;
using UnityEngine.UI;

using Spitfire;

/// <summary>
/// Row of a team list (a league table or teams to join): place, shirt, name, members and score;
/// the player's own team stands out in its own colour.
/// </summary>
public class TeamLeagueCellController : MonoBehaviour
{
    [SerializeField]
    private Color colorBGLight;

    [SerializeField]
    private Color colorBGDark;

    [SerializeField]
    private Color colorBGOwnTeam;

    [SerializeField]
    private Text position;

    [SerializeField]
    private Image teamIcon;

    [SerializeField]
    private Text teamName;

    [SerializeField]
    private Text memberCount;

    [SerializeField]
    private Text score;

    Team team;

    public void SetCellData(int position, Team team)
    {
        this.team = team;
        this.position.text = position + string.Empty;
        teamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(team.icon);
        teamName.DoEmojiText(team.name ?? string.Empty);
        memberCount.text = (team.members != null ? team.members.Count : 0) + "/" + TeamplayHelper.MaxMemberCount;
        score.text = (team.stats != null ? team.stats.score : 0) + string.Empty;

        // Rows alternate light and dark starting with light at position 1, as the member rows do.
        Image background = GetComponent<Image>();
        if (TeamplayHelper.IsInTeam() && team.teamId == UserMethods.Player.teamDetails.teamId)
        {
            background.color = colorBGOwnTeam;
        }
        else
        {
            background.color = position % 2 != 0 ? colorBGLight : colorBGDark;
        }
    }

    /// <summary>
    /// Opens the team's details; they offer to join only to a player without a team.
    /// </summary>
    public void OnClick()
    {
        TeamInfoViewController.Open(team, !TeamplayHelper.IsInTeam());
    }
}
