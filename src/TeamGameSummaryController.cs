/*
 * Shows the state of one team game and starts its next round with the chosen boosters. Open stores
 * the game and clears the won/lost flag before pushing the view. While the view is shown, it
 * listens for team game updates and applies each one to the header, result data, achievements and
 * booster buttons. When the game is already finished on showing, the result popup appears once and
 * the shared team game is cleared. Play adds the activated boosters to GameController and starts
 * the round in team play mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Spitfire;
using Fenlera;
using DavinciConnector;

public class TeamGameSummaryController : BaseGameSummaryController
{
    /// <summary>
    /// Member picked in the team help booster list; when it is null, Play picks one at random.
    /// </summary>
    TeamMember selectedTeamHelp = null;

    public TeamDataController teamDataController;
    public TeamBoostersController teamHelpBoostersController;
    public BoosterButton timeBoosterButton;
    public BoosterButton teamHelpBoosterButton;

    /// <summary>
    /// Set after the first pass of UpdateWonLostUI, so the result popup appears at most once per
    /// Open.
    /// </summary>
    public Boolean WonLostShown { get; set; }

    private static RuzzleViewController s_viewController;

    public static void Open(Game game)
    {
        TeamGameSummaryController controller = s_viewController.GetComponent<TeamGameSummaryController>();
        controller.game = game;
        controller.WonLostShown = false;
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
        s_viewController.OnWillHide += OnWillHide;
        s_viewController.OnHidden += OnHide;
    }

    private void OnWillShow()
    {
        timeBoosterButton.SetupBoosterButton();
        teamHelpBoosterButton.SetupBoosterButton();

        teamHelpBoostersController.onTeamMemberSelected = OnTeamBoosterActivated;
        teamHelpBoostersController.ResetBooster();

        TeamplayMethods.RegisterTeamGameListener(TeamGameRefreshed);
        // Applies the current shared team game at once instead of waiting for the next update; a
        // null game leaves the view as it is.
        TeamGameRefreshed(TeamplayMethods.teamGame);
    }

    private void OnShow()
    {
        if (game.ParsedState == GameState.FINISHED)
        {
            SetHeaderData();
            UpdateWonLostUI();
            // Once the result has been shown, the finished game is cleared from TeamplayMethods.
            TeamplayMethods.ClearTeamGame();
        }
    }

    private void OnWillHide()
    {
        TeamplayMethods.UnregisterTeamGameListener(TeamGameRefreshed);
    }

    private void OnHide()
    {
        s_viewController.HeaderTitle = string.Empty;
        // Stops any Invoke calls still pending on this component once the view is gone.
        CancelInvoke();
    }

    protected override void UpdateWonLostUI()
    {
        if (WonLostShown == false)
        {
            if (game != null && game is TeamGame)
            {
                if (game.DidPlayerWin())
                {
                    TeamGameWonPopup.OpenWin(game as TeamGame);
                }
                else if (game.DidPlayerLose())
                {
                    TeamGameWonPopup.OpenDefeat(game as TeamGame);
                }
                else if (game.IsGameDraw())
                {
                    TeamGameWonPopup.OpenDraw(game as TeamGame);
                }

                // Set even when no outcome matched, so the check is not repeated.
                WonLostShown = true;
            }
        }
    }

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

    private void ResignConfirmButtonCallback()
    {
        // Confirming clears the shared team game and leaves the view.
        TeamplayMethods.ClearTeamGame();
        NavigationManager.Instance.Pop();
    }

    private void SetHeaderData()
    {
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

    private void TeamGameRefreshed(Game game)
    {
        if (game == null)
        {
            return;
        }
        this.game = game;

        teamDataController.RefreshTeamInfo(game.player1User.teamDetails, game.player2User.teamDetails);

        gameSummaryBottomController.game = game;
        GameResultData.Instance.game = game;
        // The current round is looked up by game.round, so that index must lie within game.rounds.
        GameResultData.Instance.currentGameRound = game.rounds[game.round];


        SetViewData();

        SetHeaderData();

        AchievementHelper.CheckAchivementsForGame(game);
        if (AchievementMethods.newlyCompletedAchievements.Count > 0)
        {
            AchievementHelper.ShowAchievementDetailPopup();
        }

        if (game.ParsedState != GameState.FINISHED)
        {
            // Team help is offered only when game.round is 2 and at least two members qualify; the
            // time booster is offered in any unfinished game.
            if (game.round == 2 && TeamplayHelper.GetMembersForBooster().Count >= 2)
            {
                teamHelpBoosterButton.gameObject.SetActive(true);
            }
            else
            {
                teamHelpBoosterButton.gameObject.SetActive(false);
            }

            timeBoosterButton.gameObject.SetActive(true);
        }
        else
        {
            teamHelpBoosterButton.gameObject.SetActive(false);
            timeBoosterButton.gameObject.SetActive(false);            
        }
    }

    public void OnTeamBoosterActivated(TeamMember teamMember)
    {
        selectedTeamHelp = teamMember;
    }

    public void OnPlayClicked()
    {
        if (timeBoosterButton.IsActivated())
        {
            GameController.AddBooster(new TimeBooster(20));
            timeBoosterButton.UseBooster();
        }
        if (teamHelpBoosterButton.IsActivated())
        {
            List<TeamMember> teamMembers = TeamplayHelper.GetMembersForBooster();
            // A random qualifying member is chosen first, then replaced by the member picked in
            // the list, if there is one.
            TeamMember teamMember = teamMembers[UnityEngine.Random.Range(0, teamMembers.Count)];
            if (selectedTeamHelp != null)
            {
                teamMember = selectedTeamHelp;
            }
            TeamHelpBooster teamHelpBooster = new TeamHelpBooster();
            teamHelpBooster.selectedTeamMember = teamMember;
            GameController.AddBooster(teamHelpBooster);
            teamHelpBoosterButton.UseBooster();
        }

        StartGame(AbstractGameController.GameMode.TeamPlayMode);
    }
}
