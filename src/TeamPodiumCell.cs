/*
 * Shows one podium slot: SetupWithTeam activates it with a team's score, name and icon, and
 * SetupEmpty hides the slot when no team fills it.
 */
using UnityEngine;
using UnityEngine.UI;
using Spitfire;

public class TeamPodiumCell : MonoBehaviour {

    [SerializeField]
    private Text scoreText;

    [SerializeField]
    private Text teamName;

    [SerializeField]
    private Image teamIcon;

    public void SetupWithTeam(Team team) {
        gameObject.SetActive(true);
        scoreText.text = team.stats.score.ToString();
        teamName.text = team.name;
        teamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(team.icon);
    }

    public void SetupEmpty() {
        gameObject.SetActive(false);
    }
}
