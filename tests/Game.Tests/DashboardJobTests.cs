/*
 * Drives the dashboard and the ways to start a game from start to finish. Each test logs a new
 * player in, then writes games, invites and friendships straight into the server's state. It then
 * pulls to refresh or presses a button and runs frames until the screen or the server shows the
 * outcome. The helpers read the screen through scene lookups: dashboard rows as joined texts, the
 * confirm popup, and list rows found by prefab name. They read the server through its game records
 * and their decline marks.
 */
using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dashboard and the ways to start a game, as a new player reaches them: the game's scene
// (GameRun) against the server stand-in, the player registered through the game's own UserMethods.
[Collection("Engine")]
public class DashboardJobTests : System.IDisposable
{
	// A new process starts with no listeners and no achievements waiting to be shown: the
	// dashboards of other tests leave theirs behind.
	static void DropGameListListeners()
	{
		// The event has no public way to drop every handler, so its private static field is set to
		// null by reflection. The field name must match the one in GameMethods, or GetField
		// returns null and the call fails.
		typeof(GameMethods).GetField("GameListRefreshedEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		AchievementMethods.newlyCompletedAchievements.Clear();
	}

	/// <summary>
	/// xUnit disposes the class after each test, so no test hands its listeners or waiting
	/// achievements to the next.
	/// </summary>
	public void Dispose()
	{
		DropGameListListeners();
	}

	// Registers a new player through the game's client and opens the dashboard, as the end of the
	// tutorial does; other players (others) are registered on the server.
	static JObject LogIn(GameRun game, string name, params string[] others)
	{
		// This is cleared again before logging in, so the dashboard about to open is the only
		// listener left.
		DropGameListListeners();
		// The other players get one fixed password and exist only on the server; none of them logs
		// in through the client.
		foreach (string other in others)
			game.Server.State.NewUser(other, "pw");
		// Waits for the login view, then lets one more second of frames pass before registering.
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		bool done = false;
		// RegisterUser answers through a callback on a later frame. The flag lets RunUntil wait
		// for it, and a non-null error fails the test inside the callback.
		UserMethods.RegisterUser(name, "secret", name + "@example.com", (user, error) => { Assert.Null(error); done = true; });
		game.RunUntil(() => done);
		// The dashboard is opened directly, and the helper waits until it is the top view before
		// returning.
		MainViewController.Open();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null);
		game.Run(1f);
		// Returns the server's record for the new player; tests pass it to the server's game and
		// invite helpers.
		return game.Server.State.UserByName(name);
	}

	// A label's text; one that can show emoji holds it as its source (the same when the emoji
	// catalogue is loaded).
	static string Shown(Text text)
	{
		EmojiText emoji = text.GetComponent<EmojiText>();
		return emoji != null ? emoji.SourceText : text.text;
	}

	// The dashboard's rows, each as its texts joined by " | ".
	static List<string> Cells()
	{
		// The list is found by its path in the scene, so this only works while the dashboard
		// exists. Inactive children are skipped, and empty texts are left out, so a row with a
		// title and a blank subtitle reads as the title alone.
		Transform content = GameObject.Find("MainView").transform.Find("GameList/Content");
		var rows = new List<string>();
		for (int i = 0; i < content.childCount; i++)
			if (content.GetChild(i).gameObject.activeSelf)
				rows.Add(string.Join(" | ", content.GetChild(i).GetComponentsInChildren<Text>().Select(Shown).Where(t => !string.IsNullOrEmpty(t))));
		return rows;
	}

	/// <summary>
	/// This is a substring match over whole rows, so section headers and game rows are told apart
	/// only by their wording.
	/// </summary>
	static bool HasCell(string text)
	{
		return Cells().Any(c => c.Contains(text));
	}

	// Pulls the list down past the refresh cell and lets go.
	static void PullToRefresh()
	{
		RectTransform content = Object.FindObjectOfType<MainTableViewContoller>().GetComponent<ScrollRect>().content;
		Vector2 rest = content.anchoredPosition;
		// Moving the content 300 units down, past the refresh cell, and then ending the drag
		// imitates a finger pulling the list.
		content.anchoredPosition = rest - new Vector2(0f, 300f);
		Object.FindObjectOfType<PullToRefreshController>().OnEndDrag(null);
		// The position is put back so later pulls and row lookups start from the resting place.
		content.anchoredPosition = rest;
	}

	[Fact]
	public void DashboardShowsTheProfileAndEachSectionAndPullToRefreshFetchesNewGames()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora");
			// The profile shows the registered name with a capital first letter.
			Assert.Contains("Ann", GameObject.Find("MainView").GetComponentsInChildren<Text>().Select(Shown));
			Assert.True(HasCell("Random opponent"));

			GameServer.State state = game.Server.State;
			// One running game, one sent invite and one finished game are written straight into
			// the server's state; the client sees none of them until the pull below.
			state.NewGame(me, state.UserByName("Bea"), 0, 0, GameServer.State.Running);
			GameServer.Games.Invite(state, me, (long)state.UserByName("Dora")["userId"], 0, 0);
			JObject finished = state.NewGame(me, state.UserByName("Cleo"), 0, 0, GameServer.State.Finished);
			// The logged-in player, passed first to NewGame, gets the higher score, so the
			// completed row reports a win of 120 - 80.
			finished["player1Score"] = 120;
			finished["player2Score"] = 80;
			PullToRefresh();
			game.RunUntil(() => HasCell("Playing with Bea"));
			List<string> cells = Cells();
			// Order is checked by row index: the running game comes before the
			// waiting-for-opponent section, and the completed section header comes before its game
			// row.
			Assert.True(cells.FindIndex(c => c.Contains("Playing with Bea")) < cells.FindIndex(c => c.Contains("WAITING FOR OPPONENT")));
			// A sent invite is summed up in one row with a count, in the singular for one friend.
			Assert.True(HasCell("Waiting for 1 friend to accept game"));
			Assert.True(cells.FindIndex(c => c.Contains("COMPLETED GAMES")) < cells.FindIndex(c => c.Contains("You won! Score: 120 - 80")));
		}
	}
	// The confirm-or-cancel popup on screen, if any.
	static MessageChoiceAlertView Popup()
	{
		return Object.FindObjectOfType<MessageChoiceAlertView>();
	}

	/// <summary>
	/// First throws if no card of that kind exists, so call this only after the dashboard has built
	/// its rows.
	/// </summary>
	static GameCardCellController Cell(MainTableViewContoller.CellKind kind)
	{
		return Object.FindObjectsOfType<GameCardCellController>().First(c => c.cellKind == kind);
	}

	/// <summary>
	/// A declined game stays in the server's state with a _declined mark, so the helper checks for
	/// the mark and not for the game being gone.
	/// </summary>
	static bool Declined(GameRun game, JObject invite)
	{
		return game.Server.State.GameById((long)invite["id"])["_declined"] != null;
	}

	[Fact]
	public void AnIncomingInviteAsksOnceAndAcceptStartsTheGameWhileDeclineRemovesIt()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora", "Eve");
			GameServer.State state = game.Server.State;
			// Two incoming invites are created in this order. The dashboard asks about them one
			// popup at a time, and the first popup belongs to the first invite.
			JObject fromDora = GameServer.Games.Invite(state, state.UserByName("Dora"), (long)me["userId"], 0, 0);
			JObject fromEve = GameServer.Games.Invite(state, state.UserByName("Eve"), (long)me["userId"], 0, 0);
			PullToRefresh();
			game.RunUntil(() => Popup() != null);
			Assert.Equal("Dora has invited you to a game (Language: English)", Popup().GetComponentsInChildren<Text>().Select(t => t.text).First(t => t.Contains("invited")));
			// Accepting closes the first popup. The wait then looks for a popup whose text starts
			// with the second sender's name.
			Popup().Confirm();
			game.RunUntil(() => Popup() != null && Popup().GetComponentsInChildren<Text>().Any(t => t.text.StartsWith("Eve")));
			// Cancelling declines the second invite on the server. The accepted invite turns into
			// a running game listed on the dashboard.
			Popup().Cancel();
			game.RunUntil(() => Declined(game, fromEve) && HasCell("Playing with Dora"));
			Assert.Equal(GameServer.State.Running, (int)state.GameById((long)fromDora["id"])["state"]);

		}
	}

	// A team invite while team play is still locked is declined without asking, and the game invite after it is offered.
	[Fact]
	public void ATeamInviteWhileTeamPlayIsLockedIsDeclinedAndTheNextInviteOffered()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora", "Eve");
			GameServer.State state = game.Server.State;
			// Passing TeamInvite as the last argument makes this invite a team invite.
			JObject toTeam = GameServer.Games.Invite(state, state.UserByName("Dora"), (long)me["userId"], 0, GameServer.Games.TeamInvite);
			GameServer.Games.Invite(state, state.UserByName("Eve"), (long)me["userId"], 0, 0);
			PullToRefresh();
			// Both conditions are waited on together: the team invite gets its decline mark
			// without a popup, and the popup that does appear is for the plain invite that follows
			// it.
			game.RunUntil(() => Declined(game, toTeam) && Popup() != null);
			Assert.Contains(Popup().GetComponentsInChildren<Text>(), t => t.text.StartsWith("Eve has invited you"));
		}
	}

	[Fact]
	public void SentInvitesAreListedAndCancelledOneByOne()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora", "Eve");
			GameServer.State state = game.Server.State;
			JObject toDora = GameServer.Games.Invite(state, me, (long)state.UserByName("Dora")["userId"], 0, 0);
			JObject toEve = GameServer.Games.Invite(state, me, (long)state.UserByName("Eve")["userId"], 0, 0);
			PullToRefresh();
			// Two sent invites are merged into one summary row, in the plural.
			game.RunUntil(() => HasCell("Waiting for 2 friends to accept game"));
			// Clicking the pending-invitation card opens the invited list, with one row per
			// invite.
			Cell(MainTableViewContoller.CellKind.PendingInvitation).OnClick();
			game.RunUntil(() => GameRun.Top<InvitedListController>() != null);
			InvitedListController list = GameRun.Top<InvitedListController>();
			Assert.Equal(2, list.GetNumberOfRowsForTableView(list.tableView));

			// A row's play button cancels only that invite. Only its game gets the decline mark,
			// and the list drops to one row.
			Rows<GenericUserCellController>("GeneralCell_").First(c => Shown(c.playerName) == "Dora").playButton.onClick.Invoke();
			game.RunUntil(() => Declined(game, toDora));
			Assert.False(Declined(game, toEve));
			Assert.Equal(1, list.GetNumberOfRowsForTableView(list.tableView));
			game.Run(1f);
			// Removing the last row cancels the remaining invite. With no rows left, the game goes
			// back to the dashboard.
			list.RemoveCell(0);
			game.RunUntil(() => Declined(game, toEve) && GameRun.Top<MainViewController>() != null);
		}
	}

	[Fact]
	public void ClearingFinishedGamesAsksFirstThenHidesThem()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann");
			GameServer.State state = game.Server.State;
			JObject finished = state.NewGame(me, state.UserByName("Cleo"), 0, 0, GameServer.State.Finished);
			finished["lastUpdated"] = GameServer.State.Now - 60000;
			PullToRefresh();
			game.RunUntil(() => HasCell("Game with Cleo"));

			// The clear button is taken from whichever header is showing it, here the
			// completed-games header. Pressing it first brings up a confirm popup.
			Object.FindObjectsOfType<HeaderCellController>().First(h => h.clearAllGamesButton.gameObject.activeSelf).clearAllGamesButton.onClick.Invoke();
			game.RunUntil(() => Popup() != null);
			// Cancelling leaves the finished game listed.
			Popup().Cancel();
			game.Run(1f);
			Assert.True(HasCell("Game with Cleo"));

			Object.FindObjectsOfType<HeaderCellController>().First(h => h.clearAllGamesButton.gameObject.activeSelf).clearAllGamesButton.onClick.Invoke();
			game.RunUntil(() => Popup() != null);
			Popup().Confirm();
			// After confirming, both the game row and its section header disappear.
			game.RunUntil(() => !HasCell("Game with Cleo") && !HasCell("COMPLETED GAMES"));
			// A fresh pull must not bring the cleared game back, so the hiding lasts beyond a
			// refresh.
			PullToRefresh();
			game.Run(2f);
			Assert.False(HasCell("Game with Cleo"));
		}
	}
	// The games the server holds between the two players, in any state.
	static List<JObject> GamesBetween(GameRun game, JObject me, string other)
	{
		GameServer.State state = game.Server.State;
		JObject them = state.UserByName(other);
		// IsIn is asked for both players, so every record they share counts, whatever its state.
		// Tests use the count to see a new game or invite appear.
		return state.Games.Where(g => state.IsIn(g, me) && state.IsIn(g, them)).ToList();
	}

	// The rows of a list view (copies of its cell prefab), by the name the list gives them.
	static T[] Rows<T>(string name) where T : Component
	{
		// Rows are matched by name prefix, because each copy of the prefab is named with the
		// prefix followed by more text.
		return Object.FindObjectsOfType<T>().Where(c => c.name.StartsWith(name)).ToArray();
	}

	/// <summary>
	/// Opens the new-game menu, waits until it is the top view, then lets one more second of frames
	/// pass.
	/// </summary>
	static void OpenNewGameMenu(GameRun game)
	{
		NewGameController.Open();
		game.RunUntil(() => GameRun.Top<NewGameController>() != null);
		game.Run(1f);
	}

	[Fact]
	public void ARandomOpponentFromTheDashboardOrTheMenuGivesARunningGame()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann");
			// The dashboard's random-opponent card starts a game at once, and exactly one server
			// game then includes the player.
			Cell(MainTableViewContoller.CellKind.ChallengeRandomOpponent).OnClick();
			game.RunUntil(() => HasCell("Playing with"));
			Assert.Single(game.Server.State.Games, g => game.Server.State.IsIn(g, me));

			// The random opponent chosen from the menu sends the player back to the dashboard. The
			// second game appears there only after a refresh.
			OpenNewGameMenu(game);
			GameRun.Top<NewGameController>().GetRandomOpponent();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			PullToRefresh();
			game.RunUntil(() => Cells().Count(c => c.Contains("Playing with")) == 2);
		}
	}

	[Fact]
	public void AFriendFoundByNameIsAddedThenInvited()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora");
			OpenNewGameMenu(game);
			GameRun.Top<NewGameController>().RuzzleFriendsClicked();
			game.RunUntil(() => GameRun.Top<RuzzleFriendsController>() != null);
			game.Run(1f);
			// The friends screen has exactly one search-field row.
			SearchFieldCellController search = Rows<SearchFieldCellController>("RuzzleSearchCellController_").Single();

			// A name that nobody has finds nobody.
			search.inputField.text = "Nobody";
			search.OnFinishedTyping();
			game.Run(1f);
			Assert.Empty(Rows<UserCellController>("RuzzleFriendCellController_"));

			// A lower-case search still finds the player, as one row.
			search.inputField.text = "dora";
			search.OnFinishedTyping();
			game.RunUntil(() => Rows<UserCellController>("RuzzleFriendCellController_").Length == 1);
			// Pressing play on a player who is not yet a friend adds them as a friend first; the
			// searcher's friend list on the server grows to one.
			Rows<UserCellController>("RuzzleFriendCellController_").Single().OnPlayClicked();
			game.RunUntil(() => ((JArray)game.Server.State.UserByName("ann")["_friends"]).Count == 1);

			// Now a friend: the row asks to invite.
			game.RunUntil(() => Rows<UserCellController>("RuzzleFriendCellController_").Any(c => Shown(c.playerName) == "Dora" && c.playButton.GetComponentInChildren<Text>().text == "Play"));
			// Play now leads to an invite prompt, and confirming it creates one game record
			// between the two players.
			Rows<UserCellController>("RuzzleFriendCellController_").First(c => Shown(c.playerName) == "Dora").OnPlayClicked();
			game.RunUntil(() => Popup() != null);
			Popup().Confirm();
			game.RunUntil(() => GamesBetween(game, me, "Dora").Count == 1);
			// Back to the dashboard once the popup has gone.
			game.RunUntil(() => !AlertViewManagerNew.Instance.IsShowingAlert);
			game.Run(1f);
			// PopTo goes back to the dashboard. The wait needs it both on top and active in the
			// hierarchy before any rows are read.
			MainViewController.PopTo();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null && GameRun.Top<MainViewController>().gameObject.activeInHierarchy);
			game.RunUntil(() => HasCell("Waiting for 1 friend to accept game"));
		}
	}

	// The friends come back while the invite prompt of a found friend is open: the prompt still
	// invites that friend.
	[Fact]
	public void AFoundFriendIsInvitedThoughTheListIsRebuiltUnderThePrompt()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora", "Bea");
			// The friendship is written into both records directly while holding the lock on the
			// state object, so the friends screen lists that friend from the start.
			lock (game.Server.State)
			{
				JObject dora = game.Server.State.UserByName("Dora");
				((JArray)me["_friends"]).Add(dora["userId"]);
				((JArray)dora["_friends"]).Add(me["userId"]);
			}
			OpenNewGameMenu(game);
			GameRun.Top<NewGameController>().RuzzleFriendsClicked();
			game.RunUntil(() => Rows<UserCellController>("RuzzleFriendCellController_").Any(c => Shown(c.playerName) == "Dora"));
			game.Run(1f);
			SearchFieldCellController search = Rows<SearchFieldCellController>("RuzzleSearchCellController_").Single();
			search.inputField.text = "bea";
			search.OnFinishedTyping();
			game.RunUntil(() => Rows<UserCellController>("RuzzleFriendCellController_").Any(c => Shown(c.playerName) == "Bea"));
			// Bea is added, and Dora found and asked before the friends list comes back.
			Rows<UserCellController>("RuzzleFriendCellController_").Single(c => Shown(c.playerName) == "Bea").OnPlayClicked();
			search.inputField.text = "dora";
			search.OnFinishedTyping();
			// The friend now has two rows, one from the friends list and one from the search, and
			// the first of them is pressed.
			game.RunUntil(() => Rows<UserCellController>("RuzzleFriendCellController_").Count(c => Shown(c.playerName) == "Dora") == 2);
			Rows<UserCellController>("RuzzleFriendCellController_").First(c => Shown(c.playerName) == "Dora").OnPlayClicked();
			// While the prompt is open the list is rebuilt and one of the two rows goes away.
			// Confirming must still invite the friend whose row was pressed.
			game.RunUntil(() => Popup() != null && Rows<UserCellController>("RuzzleFriendCellController_").Count(c => Shown(c.playerName) == "Dora") == 1);
			Popup().Confirm();
			game.RunUntil(() => GamesBetween(game, me, "Dora").Count == 1);
			// The player added just before must get no game from this prompt.
			Assert.Empty(GamesBetween(game, me, "Bea"));
		}
	}

	[Fact]
	public void APreviousOpponentIsListedAndInvitedAgain()
	{
		using (var game = new GameRun())
		{
			JObject me = LogIn(game, "ann", "Dora");
			// A game that is run and then finished makes the other player a previous opponent.
			GameServer.Games.Finish(game.Server.State, game.Server.State.NewGame(me, game.Server.State.UserByName("Dora"), 0, 0, GameServer.State.Running));
			OpenNewGameMenu(game);
			GameRun.Top<NewGameController>().PreviousOpponentsClicked();
			game.RunUntil(() => GameRun.Top<PreviousOpponentsController>() != null);
			game.RunUntil(() => Rows<GenericUserCellController>("PreviousOpponentCellController_").Any(c => Shown(c.playerName) == "Dora"));
			Rows<GenericUserCellController>("PreviousOpponentCellController_").First(c => Shown(c.playerName) == "Dora").playButton.onClick.Invoke();
			game.RunUntil(() => Popup() != null);
			Popup().Confirm();
			// The count reaches two: the finished game plus the new invite.
			game.RunUntil(() => GamesBetween(game, me, "Dora").Count == 2);
		}
	}
	[Fact]
	public void InvitesOutsideTheGameReachTheDeviceWithTheMessage()
	{
		using (var game = new GameRun())
		{
			LogIn(game, "ann");
			OpenNewGameMenu(game);
			NewGameController menu = GameRun.Top<NewGameController>();
			menu.SendWhatsAppMessage();
			// Each share action is read back from game.Log. For the first one, the log holds the
			// Android intent that was started, with its send action, plain-text type and the
			// message as the extra text.
			Assert.Contains(game.Log, l => l.StartsWith("Android: android.app.Activity.startActivity(android.content.Intent{")
				&& l.Contains("action=android.intent.action.SEND") && l.Contains("type=text/plain")
				&& l.Contains("android.intent.extra.TEXT=Play a word game with me! My username is ann."));
			menu.SendTextMessage();
			// SMS and email are opened as URLs with the message percent-encoded; the SMS subject
			// is left empty.
			Assert.Contains(game.Log, l => l.StartsWith("Application.OpenURL: sms:?subject=&body=Play%20a%20word%20game%20with%20me") && l.EndsWith("My%20username%20is%20ann."));
			menu.SendEmailMessage();
			Assert.Contains(game.Log, l => l.StartsWith("Application.OpenURL: mailto:?subject=Play%20a%20word%20game%20with%20me") && l.EndsWith("&body=Play%20a%20word%20game%20with%20me!%20My%20username%20is%20ann."));
			menu.TwitterFollowersClicked();
			// The follower share goes out as an Android plug-in call carrying the plain message.
			Assert.Contains(game.Log, l => l.StartsWith("Android: se.meldenix.twitter.TwitterShareActivity.share(\"Play a word game with me! My username is ann.\""));
		}
	}

	[Fact]
	public void APracticeGameIsPlayedOnALocalBoardAndEndsInItsStats()
	{
		using (var game = new GameRun())
		{
			LogIn(game, "ann");
			// This records the number of server games before the practice game. It must be the
			// same after the practice, because the practice board is played locally.
			int calls = game.Server.State.Games.Count;
			OpenNewGameMenu(game);
			GameRun.Top<NewGameController>().PracticeModeClicked();
			game.RunUntil(() => GameRun.Top<GameController>() != null);
			// Five seconds of frames let the board come up; it must show 16 active tiles.
			game.Run(5f);
			Assert.Equal(16, Object.FindObjectsOfType<TileController>().Count(t => t.gameObject.activeInHierarchy));
			// Ending the game opens its stats screen.
			GameRun.Top<GameController>().OnDoneButton();
			game.RunUntil(() => GameRun.Top<StatsController>() != null);
			Assert.Equal(calls, game.Server.State.Games.Count);
		}
	}
	[Fact]
	public void AFacebookFriendWhoPlaysIsInvitedAfterTheFacebookSignIn()
	{
		using (var game = new GameRun())
		{
			// The social sign-in gets the player's id and display name plus one friend in id:name
			// form. The matching id is then put on that friend's server record, so the client can
			// find the friend among the game's players.
			GameRun.FacebookUser("1000123", "Ann Example", "2000456:Dora Example");
			JObject me = LogIn(game, "ann", "Dora");
			game.Server.State.UserByName("Dora")["facebookId"] = "2000456";
			OpenNewGameMenu(game);
			GameRun.Top<NewGameController>().FacebookButtonClicked();
			game.RunUntil(() => GameRun.Top<FacebookInvitesController>() != null);
			game.RunUntil(() => Rows<UserCellController>("Friend_").Any(c => Shown(c.playerName) == "Dora"));
			Rows<UserCellController>("Friend_").First(c => Shown(c.playerName) == "Dora").OnPlayClicked();
			game.RunUntil(() => Popup() != null);
			Popup().Confirm();
			game.RunUntil(() => GamesBetween(game, me, "Dora").Count == 1);
		}
	}
}
