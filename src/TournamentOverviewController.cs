/*
 * Runs the tournament overview screen through the ViewController lifecycle hooks wired in Awake.
 * Before showing, it subscribes to tournament refreshes, sets up both booster buttons, loads the
 * daily leaderboard and snaps all animated elements to their start state. Once shown, it plays a
 * timed chain of label, slider, table and booster animations and updates the countdown every
 * second. Hiding unsubscribes, stops the countdown and resets the table. PlayTournament uses up
 * any activated boosters in a new one-round game.
 */
using System;
using DG.Tweening;
using DavinciConnector;
using Spitfire;
using Fenlera;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ViewController))]
public class TournamentOverviewController : MonoBehaviour
{
    public Text username;
    public ToggleUserImage avatar;

    public Text level;

    public Text placeDaily;
    public Text scoreDaily;

    public Text placeTotal;
    public Text scoreTotal;

    public Text time;

    public GameObject orangeFillArea;
    public GameObject dayLabels;

    public TournamentTableViewController tableViewController;

    public BoosterButton timeBoosterButton;
    public BoosterButton bonusBoosterButton;

    public Image handle;

    private float currentDayPositionX;

    /// <summary>
    /// Static so that Open can push the screen without a reference. It is only set in Awake, so
    /// Open depends on Awake having run.
    /// </summary>
    private static RuzzleViewController s_viewController;

    public static void Open()
    {
        Singleton<NavigationManager>.Instance.Push(s_viewController);
    }

    void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
        s_viewController.OnWillHide += OnWillHide;
        s_viewController.OnHidden += OnHide;
    }

    void OnWillShow()
    {
        TournamentMethods.RegisterListener(OnTournamentRefreshed);

        timeBoosterButton.SetupBoosterButton();
        bonusBoosterButton.SetupBoosterButton();

        tableViewController.SetTableViewData(TournamentMethods.dailyLeaderboard, true);

        // Runs after the table data is set and before the animations in OnShow, so each tween
        // starts from zero.
        ResetAnimations();

        tableViewController.ResetToStart();
        SetLabels();
        SetDaySlider();
    }

    void OnShow()
    {
        tableViewController.userStartedScrolling = false;
        SetCurrentDaySliderHandle();
        StartCoroutine(StartAnimations());

        // Tick runs at once and then every second until CancelInvoke in OnWillHide.
        InvokeRepeating("Tick", 0, 1);
    }

    void OnWillHide()
    {
        TournamentMethods.TournamentRefreshedEvent -= OnTournamentRefreshed;
        // With no arguments, CancelInvoke stops every pending Invoke on this component, Tick
        // included.
        CancelInvoke();
    }

    void OnHide()
    {
        tableViewController.ResetTableView();
    }

    void SetLabels()
    {
        EmojiTextExtension.DoEmojiText(username, UserMethods.Player.usernameStripped.ToUpper());
        avatar.SetImage(UserMethods.Player);
        level.text = UserMethods.GetCurrentLevelNumber().ToString();
    }

    void SetDaySlider()
    {
        var referenceDay = TournamentHelper.GetCurrentDay();
        var counter = 1;

        foreach (Transform child in dayLabels.transform)
        {
            // Labels are counted from 1, so on day 3 the third child gets the larger font.
            if (counter == referenceDay)
            {
                child.GetComponent<Text>().fontSize = 36;
            }
            else
            {
                child.GetComponent<Text>().fontSize = 25;
            }

            // Fades the label to invisible at once. SliderStartAnimation fades it back in.
            child.GetComponent<Text>().DOFade(0, 0);

            counter++;
        }
    }

    void ResetAnimations()
    {
        // Killing running tweens first keeps an unfinished animation from an earlier showing from
        // overwriting these zero-duration resets.
        handle.transform.DOKill();
        handle.transform.DOScale(0, 0);

        time.DOKill();
        time.DOFade(0, 0);

        var rectTransform = orangeFillArea.transform as RectTransform;
        rectTransform.DOSizeDelta(new Vector2(0, rectTransform.rect.height), 0);
    }

    void SetCurrentDaySliderHandle()
    {
        // Days start at 1, so day 1 selects child 0. SliderStartAnimation reads the x stored here,
        // so this must run first.
        var child = dayLabels.transform.GetChild(TournamentHelper.GetCurrentDay() - 1).transform;
        var rectTransform = child as RectTransform;
        currentDayPositionX = rectTransform.anchoredPosition.x;
        handle.rectTransform.anchoredPosition = new Vector2(currentDayPositionX, handle.rectTransform.anchoredPosition.y);
    }

    IEnumerator StartAnimations()
    {
        AnimateLabels();
        
        yield return new WaitForSeconds(0.5f);
        SliderStartAnimation();

        yield return new WaitForSeconds(1.3f);

        var placement = TournamentHelper.GetMeDailyPlacement();
        tableViewController.AnimateToPlayer(placement);

        // Waits 0.05 seconds per place, e.g. placement 10 waits 0.5 seconds before the boosters
        // pop.
        var duration = 0.05f * placement;
        yield return new WaitForSeconds(duration);

        AnimateBoosters();
    }

    void AnimateLabels()
    {
        // Adds one to the returned placement, so 0 is shown as 1.
        placeDaily.GetComponent<AnimateLabel>().Animate(TournamentHelper.GetMeDailyPlacement() + 1);
        scoreDaily.GetComponent<AnimateLabel>().Animate(TournamentHelper.GetMyDailyTournamentParticipant().stats.dailyScore);

        placeTotal.GetComponent<AnimateLabel>().Animate(TournamentHelper.GetMeWeeklyPlacement() + 1);
        scoreTotal.GetComponent<AnimateLabel>().Animate(TournamentHelper.GetMyWeeklyTournamentParticipant().stats.score);
    }

    void SliderStartAnimation()
    {
        var rectTransform = orangeFillArea.transform as RectTransform;
        // The fill grows to the current day's x over 0.1 seconds per day, e.g. 0.3 seconds on day
        // 3.
        rectTransform.DOSizeDelta(new Vector2(currentDayPositionX, rectTransform.rect.height), 0.1f * TournamentHelper.GetCurrentDay());

        var counter = 0;
        foreach (Transform child in dayLabels.transform)
        {
            // Each label fades in 0.1 seconds after the one before it, in child order.
            child.GetComponent<Text>().DOFade(1, 0.5f).SetDelay(counter * 0.1f);
            counter++;
        }

        handle.transform.DOScale(1.0f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutElastic);

        time.rectTransform.anchoredPosition = new Vector2(currentDayPositionX, time.rectTransform.anchoredPosition.y);
        // The countdown label moves under the current day and fades in after 1.3 seconds.
        time.DOFade(1, 0.5f).SetDelay(1.3f);
    }

    void AnimateBoosters()
    {
        timeBoosterButton.transform.DOScale(0.5f, 0);
        bonusBoosterButton.transform.DOScale(0.5f, 0).SetDelay(0.1f);
        timeBoosterButton.transform.DOScale(1, 1).SetEase(Ease.OutElastic, 0.1f);
        bonusBoosterButton.transform.DOScale(1, 1).SetEase(Ease.OutElastic, 0.1f).SetDelay(0.1f);
    }

    void Tick()
    {
        var timeSpan = TournamentHelper.GetRemainingTimeSpan();

        string text = "";

        // Each part is padded to two digits, e.g. 5 h 3 min 9 s becomes "05:03:09".
        text += (timeSpan.Hours > 9) ? timeSpan.Hours.ToString() : "0" + timeSpan.Hours.ToString();
        text += ":";
        text += (timeSpan.Minutes > 9) ? timeSpan.Minutes.ToString() : "0" + timeSpan.Minutes.ToString();
        text += ":";
        text += (timeSpan.Seconds > 9) ? timeSpan.Seconds.ToString() : "0" + timeSpan.Seconds.ToString();

        time.text = text;
    }

    public void PlayTournament()
    {
		Game game = new Game { language = FilePersistantManager.GetCurrentLanguage(),  rounds = new List<GameRound>() { new GameRound() } };
        
        // Each activated booster is added to the game and marked as used in storage right away.
        if(bonusBoosterButton.IsActivated())
        {
			GameController.AddBooster(new BonusBooster());
			bonusBoosterButton.UseBooster();
        }

		if(timeBoosterButton.IsActivated())
		{
			GameController.AddBooster(new TimeBooster(20));
            timeBoosterButton.UseBooster();
		}

		GameController.Open(game, AbstractGameController.GameMode.TournamentMode);
    }

    public void OnTournamentRefreshed(Tournament tournament)
    {
        Debug.Log("Tournament was refreshed!");
    }
}
