/*
 * Tournament start screen. Awake keeps the view for Open, and each booster button is set up again
 * every time the view is about to show. Playing builds a one-round game in the stored language,
 * adds a BonusBooster and then a TimeBooster(20) for whichever buttons are activated and uses them
 * up. It then opens the game in tournament mode and submits an empty round result to the
 * tournament service, ignoring the reply.
 */
using UnityEngine;

using Fenlera;
using Spitfire;
using System.Collections.Generic;
using DavinciConnector;

[RequireComponent(typeof(ViewController))]
public class TournamentWelcomeController : MonoBehaviour
{
	public BoosterButton timeBoosterButton;
	public BoosterButton bonusBoosterButton;
	private static RuzzleViewController s_viewController;

	public static void Open()
	{
		NavigationManager.Instance.Push(s_viewController);
	}

	private void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;

	}

	private void OnWillShow()
	{
		timeBoosterButton.SetupBoosterButton();
		bonusBoosterButton.SetupBoosterButton();
	}

	public void onClickPlayTournament()
	{
		PlayTournament();
	}

	public void onClickActivateBoosterForExtraTime()
	{
		Debug.Log("I clicked to activate the booster for extra time!");
	}

	public void onClickActivateBoosterForExtraBonus()
	{
		Debug.Log("I clicked to activate the booster for extra bonus!");
	}

	private void PlayTournament()
	{
		Game game = new Game
		{
			language = FilePersistantManager.GetCurrentLanguage(),
			rounds = new List<GameRound>
			{
			new GameRound()
			}
		};

		// Boosters are handed to GameController before Open, so they are in place when the game
		// starts.
		if (bonusBoosterButton.IsActivated())
		{
			GameController.AddBooster(new BonusBooster());
			bonusBoosterButton.UseBooster();
		}

		if (timeBoosterButton.IsActivated())
		{
			GameController.AddBooster(new TimeBooster(20));
			timeBoosterButton.UseBooster();
		}

		GameController.Open(game, AbstractGameController.GameMode.TournamentMode);
		SendEmptyTournamentData();
	}

	/// <summary>
	/// Every field of the result is zero or empty, and Moves is an empty list rather than null.
	/// </summary>
	private void SendEmptyTournamentData()
	{
		var result = new GameRoundResult();
		result.SwipeDistance = 0;
		result.LongestWord = string.Empty;
		result.BestWord = string.Empty;
		result.BestWordScore = 0;
		result.Score = 0;
		result.Moves = new List<GameRoundMove>();
		TournamentMethods.PlayTournamentRound(result, SendDataTournamentCallback);
	}

	/// <summary>
	/// Both the response and any error are ignored.
	/// </summary>
	private void SendDataTournamentCallback(GameResponse response, Error error)
	{
		//nothing to do here
	}
}
