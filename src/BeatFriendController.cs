/*
 * Fills a post-game victory view from a Spitfire.Game and handles its buttons. SetData must run
 * before the view is used: it looks up the FacebookIntegration on the object tagged "Facebook" and
 * picks a share layout when the opponent matches a Facebook friend, or a rematch layout otherwise.
 * It then calls SetProfileImages, which fills avatars, names, scores, the score slider and the
 * congratulation text. Open pushes the view controller stored statically by Awake, so it needs an
 * instance to have awakened first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Fenlera.ViewController))]
public class BeatFriendController : MonoBehaviour
{
	public InputField inputField;
	public Text congratsText;
	public ToggleUserImage meImage;
	public ToggleUserImage opponentImage;
	public GameObject shareButton;
	public GameObject rematchButton;
	public GameObject inputFieldGameObject;
	public Text rematchButtontext;
	public Slider slider;
	public Text meScore;
	public Text opponentScore;
	public Text meUsername;
	public Text opponentUsername;

	/// <summary>
	/// Set by FBFriendBeaten; ShareClicked skips posting while it is null.
	/// </summary>
	private string friendID;
	
	private FacebookIntegration facebook;
	/// <summary>
	/// Holds the view controller of the most recently awakened instance; Open reads it.
	/// </summary>
	private static RuzzleViewController s_viewController;
	
	public static void Open()
	{
		Fenlera.NavigationManager.Instance.Push(s_viewController);
	}

	private void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
	}
	
	public void SetData(Spitfire.Game game)
	{
		// Stored in a field because SetProfileImages queries it again for the friend lookup.
		facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();
		
		rematchButtontext.text = LocalizationManager.Localize("Rematch");

		// A non-null result means the opponent matched one of the player's Facebook friends.
		FacebookFriend fbFriend = facebook.OpponentFBFriend(game);
		if(fbFriend != null)
		{
			FBFriendBeaten(fbFriend);
		}
		else
		{
			RandomOpponentBeaten(game);
		}

		SetProfileImages(game);
	}

	private void FBFriendBeaten(FacebookFriend fbFriend)
	{
		shareButton.SetActive(true);
		rematchButton.SetActive(false);
		inputFieldGameObject.SetActive(true);

		friendID = fbFriend.id;
	}

	private void RandomOpponentBeaten(Spitfire.Game game)
	{
		rematchButton.SetActive(true);
		shareButton.SetActive(false);
		inputFieldGameObject.SetActive(false);
	}
	
	private void SetProfileImages(Spitfire.Game game)
	{
		meImage.SetImage(Spitfire.UserMethods.Player,false);
		opponentImage.SetImage(game.Opponent,false);
		meUsername.text = game.Me.usernameStripped;
		opponentUsername.text = game.Opponent.usernameStripped;

		// Winning margin for the message, e.g. 120 against 85 gives 35.
		long diff = game.MyScore - game.OpponentScore;
		
		//Show the friend
		FacebookFriend fbFriend = facebook.OpponentFBFriend(game);
		if(fbFriend != null)
		{
			// For a friend, the image is set again with true and the Facebook name replaces the
			// username.
			opponentImage.SetImage(game.Opponent, true);
			
			opponentUsername.text = fbFriend.name;
			
		}
		// A resigned game with the player's score at 300 shows the resign title, hides both scores
		// and centres the slider.
		if (game.IsGameResigned && game.MyScore == 300)
		{
			if(fbFriend != null)
			{
				congratsText.text = String.Format(LocalizationManager.Localize("REMATCH_ALERT_TITLE_WON_RESIGN_FORMAT"), fbFriend.name);
			}
			else
			{
				congratsText.text = String.Format(LocalizationManager.Localize("REMATCH_ALERT_TITLE_WON_RESIGN_FORMAT"), game.Opponent.usernameStripped);
			}
			opponentScore.gameObject.SetActive(false);
			meScore.gameObject.SetActive(false);
			slider.value = 0.5f;
		}
		else
		{
			opponentScore.gameObject.SetActive(true);
			meScore.gameObject.SetActive(true);
			
			opponentScore.text = game.OpponentScore.ToString();
			meScore.text = game.MyScore.ToString();

			// The float cast avoids integer division; e.g. 120 against 80 gives 120 / 200 = 0.6.
			slider.value = (float) game.MyScore / (game.MyScore + game.OpponentScore);
			if (fbFriend != null)
			{
				congratsText.text = string.Format(LocalizationManager.Localize("You beat {0} with {1} points."),  fbFriend.name, diff.ToString());
			}
			else
			{
				congratsText.text = string.Format(LocalizationManager.Localize("You beat {0} with {1} points."),  game.Opponent.usernameStripped, diff.ToString());
			}
		}
	}
	
	public void CloseButton()
	{
		Fenlera.NavigationManager.Instance.Pop();
	}
	
	/// <summary>
	/// Rematch just closes the view, as CloseButton does.
	/// </summary>
	public void RematchClicked()
	{
		CloseButton();
	}
	
	public void ShareClicked()
	{
		// friendID is set in the Facebook friend case; the view closes whether or not a share was
		// posted.
		if(friendID != null)
		{
			Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "BeatFBFriendView", "ShareBeatFBFriend", string.Empty);

			// Posts the text the player typed together with the friend's id.
			FacebookSharing.BeatFBFriendOpenGraph(inputField.text, friendID);
		}
		
		CloseButton();
	}
}
