/*
 * Fills the team-play section with both players' avatars, team icons and usernames. The section is
 * shown only in team-play mode on screens taller than 1.7 times their width. The booster team
 * member avatar is hidden at setup, then shown at normal scale when a member is chosen and scaled
 * up when the booster is activated.
 */
using UnityEngine;
using UnityEngine.UI;
using DavinciConnector;
using DG.Tweening;
using Fenlera;
using Spitfire;

public class TeamPlaySectionController : MonoBehaviour 
{
	[SerializeField]
	private ToggleUserImage player1Avatar;
	[SerializeField]
	private ToggleUserImage player2Avatar;
	[SerializeField]
	private ToggleUserImage boosterTeamMember;
	[SerializeField]
	private Image player1TeamIcon;
	[SerializeField]
	private Image player2TeamIcon;
	[SerializeField]
	private Text player1Username;
	[SerializeField]
	private Text player2Username;

	public void SetupWithGame(Game game)
	{
		float aspectRatio = (float)Screen.height/(float)Screen.width;
		// Example: a 1080×1920 portrait screen gives 1.78 and shows the section; a 16:10 screen
		// gives 1.6 and hides it. The setup below runs either way.
		gameObject.SetActive(AbstractGameController.isTeamPlayMode && aspectRatio > 1.7f);

		player1Avatar.SetImage(game.player1User, false);
		player2Avatar.SetImage(game.player2User, false);

		// Both icons get the default first; an icon is replaced only when that player has team
		// details.
		player1TeamIcon.sprite = AvatarFlagResources.Instance.GetDefaultTeamAvatar();
		player2TeamIcon.sprite = AvatarFlagResources.Instance.GetDefaultTeamAvatar();
		  
		if(game.player1User.teamDetails != null)
			player1TeamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(game.player1User.teamDetails.icon);
		if(game.player2User.teamDetails != null)
			player2TeamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(game.player2User.teamDetails.icon);

		player1Username.text = game.player1User.username;
		player2Username.text = game.player2User.username;

		boosterTeamMember.gameObject.SetActive(false);
	}

	public void SetupBoosterWithTeamMember(TeamMember selectedTeamMember)
	{
		boosterTeamMember.gameObject.SetActive(true);
		boosterTeamMember.SetImage(selectedTeamMember.user, false);
		// Resetting the scale keeps an earlier AnimateBoosterActivated from carrying over.
		boosterTeamMember.transform.localScale = Vector3.one;
	}

	public void AnimateBoosterActivated()
	{
		// Tweens to scale 2 over 0.5 s from whatever scale it has now.
		boosterTeamMember.transform.DOScale(2, 0.5f);
	}
}
