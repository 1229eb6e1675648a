/*
 * Shows the icon on the first child only in tournament mode on screens taller than 1.7 times their
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentIconController : MonoBehaviour 
{
	private Image tournamentIcon;
	
	void Awake () 
	{
		tournamentIcon = transform.GetChild(0).GetComponent<Image>();
	}
	
	void OnEnable ()
	{
		float aspectRatio = (float)Screen.height/(float)Screen.width;
		tournamentIcon.enabled = AbstractGameController.isTournamentMode && aspectRatio > 1.7f;
	}
}
