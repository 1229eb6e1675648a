/*
 * Fills one row of a team member list with rank, upper-cased name, score, coin reward and avatar,
 * and colors its background light or dark by the parity of its position. SetCellData must run
 * before any pulsing, because it sets the background image and the two colors that Update blends.
 * Only the row of the local player pulses. Clicking the row opens the info view for the stored
 * member.
 */
using Spitfire;

using UnityEngine;
using UnityEngine.UI;

using DavinciConnector;

public class TeamMemberCellController : MonoBehaviour {

    [SerializeField]
    private Color colorBGLight;

    [SerializeField]
    private Color colorBGDark;

    [SerializeField]
    private Color colorBGLightPulse;

    [SerializeField]
    private Color colorBGDarkPulse;

    [SerializeField]
    private float m_pulseLength;

    [SerializeField]
    private Text position;

    [SerializeField]
    private ToggleUserImage avatar;

    [SerializeField]
    private Text teamName;

    [SerializeField]
    private Text score;

    [SerializeField]
    private Text coinReward;

    TeamMember teamMember;

    Image m_background;

    bool m_isPulsing = false;

    Color m_color1;
    Color m_color2;

    public void SetCellData(int position, TeamMember teamMember) {
        this.teamMember = teamMember;
        this.position.text = position + string.Empty;
        teamName.DoEmojiText(teamMember.user.username.ToUpper());
        score.text = teamMember.stats.score + string.Empty;
        // The pulse is limited to the row whose user id matches the logged-in player.
        m_isPulsing = teamMember.user.userId == UserMethods.Player.userId;
        // With no reward the coin text is cleared.
        if (teamMember.reward != null) {
            coinReward.text = teamMember.reward.amount.ToString();
        } else {
            coinReward.text = string.Empty;
        }

        avatar.SetImage(teamMember.user, false);
        m_background = GetComponent<Image>();
        // Odd positions get the light colors and even ones the dark, so rank 1 is light, rank 2
        // dark, rank 3 light.
        if (position % 2 != 0) {
            m_background.color = colorBGLight;
            m_color1 = colorBGLight;
            m_color2 = colorBGLightPulse;
        } else {
            m_background.color = colorBGDark;
            m_color1 = colorBGDark;
            m_color2 = colorBGDarkPulse;
        }
    }

    public void Update() {
        if (m_isPulsing) {
            // PingPong runs from 0 up to m_pulseLength and back, and Color.Lerp clamps its factor
            // to 0..1; with a length of 2, the color holds at the pulse color for the whole
            // stretch where the factor is above 1.
            m_background.color = Color.Lerp(m_color1, m_color2, Mathf.PingPong(Time.time, m_pulseLength));
        }

    }

    public void OnClick() {
        TeamMemberInfoController.Open(teamMember, true);
    }

}
