/*
 * Drives the summary screen for one game. Open hands the game to the single registered view
 * controller and pushes that controller onto the navigation stack. Before each showing, the game
 * is swapped for its cached copy when one exists and shared with the bottom bar and
 * GameResultData, then the header, body and chat badge are filled in. Once the screen is shown,
 * achievements are checked, a periodic refresh starts and the won/lost handling runs; hiding the
 * screen stops the refresh.
 */
using UnityEngine;
using System;
using Fenlera;
using Ruzzle;
using Spitfire;
public class ClassicGameSummaryController : BaseGameSummaryController
{
	[SerializeField]
	private ChatButtonController m_chatButtonController;
	/// <summary>
	/// Static so that Open can reach the screen without an instance. It is assigned only in Awake,
	/// so Open works only after an instance has woken, and the last instance to wake replaces any
	/// earlier one.
	/// </summary>
	private static RuzzleViewController s_viewController;
	public static void Open(Game game)
	{
		s_viewController.GetComponent<ClassicGameSummaryController>().game = game;
		
		NavigationManager.Instance.Push(s_viewController);
	}
	
	private void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnHidden += OnHide;
	}
	
	#region controller override methods
	//view controller delegates
	private void OnWillShow()
	{
		//quick get the cached game object. if it does not exists, use the default one
		Game cachedGame = Spitfire.GameMethods.GetGameFromCache(game.id);
		// The cached copy, refreshed through UpdateRounds, is preferred over the game passed to
		// Open. Without a cache entry the passed game is used unchanged.
		if (cachedGame != null)
		{
			cachedGame.UpdateRounds();
		}
		game = cachedGame != null ? cachedGame : game;

		gameSummaryBottomController.game = game;
		GameResultData.Instance.game = game;
		// game.round must be a valid index into rounds, or this throws before the header, view and
		// chat badge are set.
		GameResultData.Instance.currentGameRound = game.rounds[game.round];

		SetHeaderData();
		SetViewData();
		SetChatNotification();
	}

	private void OnShow()
	{
		Spitfire.AchievementHelper.CheckAchivementsForGame(game);

		if(AchievementMethods.newlyCompletedAchievements.Count > 0)
		{
			Spitfire.AchievementHelper.ShowAchievementDetailPopup();
		}

		// The first refresh runs after 1 second, then every refreshFrequency seconds until OnHide.
		// CancelInvoke there stops every pending invoke on this component.
		InvokeRepeating("RefreshGameSummaryView", 1f, refreshFrequency);
		CheckWonOrLostGames();
	}
	
	private void OnHide()
	{
		CancelInvoke();
	}

	protected override void UpdateWonLostUI()
	{
		if(game.DidPlayerWin() == true)
		{
			if(!Ruzzle.Environment.IsMobile())
			{
			}
		}
		else//I did not win. show rematch popup
		{
			MessageChoiceAlertData data = new MessageChoiceAlertData();
			data.OnConfirm = RematchConfirmButtonDelegate;
			data.confirmButtonText = LocalizationManager.Localize("Rematch");
			data.cancelButtonText = LocalizationManager.Localize("Cancel");

			// Reached only when the player did not win. A draw is checked before a resignation, so
			// a drawn game never gets the resigned title.
			if(game.IsGameDraw() == true)
			{
				//its a draw
				data.titleText = LocalizationManager.Localize("MAIN_COMPLETED_GAME_DRAW").ToUpper();
			}
			else if(game.DidOpponentResign() == true)
			{
				data.titleText = string.Format(LocalizationManager.Localize("{0} resigned"), 
				                               game.Opponent.usernameStripped).ToUpper();
			}
			else
			{
				data.titleText = LocalizationManager.Localize("REMATCH_ALERT_TITLE_LOST").ToUpper();
			}
			s_viewController.ShowPopup(data);
		}
	}
	
	#endregion
	
	private void SetHeaderData()
	{
		//Set text of header
		if (game.ParsedState == GameState.RUNNING) 
		{
			s_viewController.HeaderTitle = string.Empty;
		} 
		else if (game.DidPlayerWin()) 
		{
			s_viewController.HeaderTitle = "YOU WON!";
		} 
		else if (game.DidPlayerLose()) 
		{
			s_viewController.HeaderTitle = "YOU LOST!";
		}
		else if (game.IsGameDraw()) 
		{
			s_viewController.HeaderTitle = "IT'S A DRAW";
		}
	}
	
	private void SetChatNotification()
	{
		// With a null game the badge is left untouched.
		if (game != null) 
		{
			int unreadMessages = GameHelper.GetNumberOfUnreadChatMessages(game.chatConversation);
			m_chatButtonController.SetGameChatNotification(unreadMessages, game);
		}
	}
	
	/// <summary>
	/// Refreshes only the view and the won/lost handling. The header and chat badge keep the values
	/// from the last OnWillShow.
	/// </summary>
	public void SwitchRounds(Game game)
	{
		this.game = game;
		SetViewData();  
		CheckWonOrLostGames();
	}
	
	/// <summary>
	/// Send resign request and go back to the home screen.
	/// </summary>
	public void OnResignClicked()
	{
		MessageChoiceAlertData data = new MessageChoiceAlertData();
		data.OnConfirm = ResignConfirmButtonCallback;
		data.titleText = LocalizationManager.Localize("Resign").ToUpper();
		data.bodyText = LocalizationManager.Localize("Are you sure you want to resign from this game?");
		data.confirmButtonText = LocalizationManager.Localize("Resign");
		data.cancelButtonText = LocalizationManager.Localize("Cancel");
		
		s_viewController.ShowPopup(data);
	}

	public void ResignConfirmButtonCallback()
	{
		Spitfire.GameMethods.ResignGame(game.id);
		
		//update its state
		game = Spitfire.GameMethods.GetGameFromCache(game.id);
		
		// game is re-read from the cache first, so the field holds the resigned state before the
		// screen is popped.
		NavigationManager.Instance.Pop();
	}
	
	/// <summary>
	/// Start a game with the last opponent. Pass in same language.
	/// </summary>
	public void OnRematchClicked()
	{
		MessageChoiceAlertData data = new MessageChoiceAlertData();
		data.OnConfirm = RematchConfirmButtonDelegate;
		data.titleText = LocalizationManager.Localize("Rematch").ToUpper();
		data.bodyText = string.Format(LocalizationManager.Localize("Invite {0} to a game?"), 
		                               game.Opponent.usernameStripped);
		data.confirmButtonText = LocalizationManager.Localize("Rematch");
		data.cancelButtonText = LocalizationManager.Localize("Cancel");
		s_viewController.ShowPopup(data);
	}    

	public void RematchConfirmButtonDelegate()
	{
		GameMethods.SendGameInvite(game.Opponent.userId, game.language);
		// Disabling the button stops this screen from sending a second invite to the same
		// opponent.
		gameSummaryBottomController.SetRematchButtonInteractable(false);
	}

	public void OnChatClicked()
	{
		ChatController.Open(game);
	}

	public void OnPlayClicked()
	{
		StartGame(AbstractGameController.GameMode.NormalGame);
	}
}
