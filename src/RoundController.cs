/*
 * Draws one round row of a game summary: a title, then one of four layouts chosen by
 * SetRoundsData, which are resigned, both players done with a score slider, waiting for the
 * opponent, and not yet played. Score texts inside hideForResignGame are found by child name
 * (LeftScore, LeftNumberOfWords, RightScore, RightNumberOfWords), and notYetPlayed's first two
 * children are read by index, so the prefab hierarchy must match. SetSliderData fills those texts
 * and tweens the slider to the left player's share.
 */
using DG.Tweening;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class RoundController : MonoBehaviour
{
    public Text roundText;
    public GameObject slidergameObject;
    public GameObject notYetPlayed;
    public GameObject hideForResignGame;
    public Text waitingText;

    /// <summary>
    /// The title shows round + 1, so round 0 reads Round 1. Resignation is checked first and wins
    /// even when both players are done.
    /// </summary>
    public void SetRoundsData(GameRound gameRound, int currentRound, bool gameIsResigned)
    {
        Slider slider = slidergameObject.GetComponent<Slider>();

        if (roundText != null)
        {
            roundText.text = string.Format(LocalizationManager.Localize("Round {0}"), (gameRound.round + 1)).ToUpper();
        }

        if (gameIsResigned)
        {
            ResignedGame(gameRound, slider);
        }
        else if (gameRound.MeDone && gameRound.OpponentDone)
        {
            notYetPlayed.SetActive(false);
            slidergameObject.SetActive(true);
            hideForResignGame.SetActive(true);
            waitingText.gameObject.SetActive(false);

            Image leftImage = slider.transform.GetChild(0).GetComponent<Image>();

            // When both scores are 0 the slider is centred at 0.5, which also avoids dividing by
            // zero below.
            if (gameRound.MyScore == 0 && gameRound.OpponentScore == 0)
            {
                leftImage.enabled = true;
                SetSliderData(slider, 0.5f, gameRound);
            }
            else
            {
                // My share of the combined score, clamped to 0.2–0.9. For example 30 vs 70 gives
                // 0.3, 5 vs 95 gives 0.05 and is raised to 0.2, and 95 vs 5 gives 0.95 and is
                // lowered to 0.9.
                float sliderValue = (float)gameRound.MyScore / (gameRound.MyScore + gameRound.OpponentScore);

                if (sliderValue < 0.2f)
                {
                    sliderValue = 0.2f;
                }
                else if (sliderValue > 0.9f)
                {
                    sliderValue = 0.9f;
                }

                leftImage.enabled = true;

                SetSliderData(slider, sliderValue, gameRound);
            }
        }
        else if (gameRound.WaitingForOpponent)
        {
            WaitingForOpponent(gameRound, currentRound, slider);
        }
        else
        {
            NotYetPlayed(gameRound, currentRound);
        }
    }

    /// <summary>
    /// Only toggles visibility: the slider stays visible with whatever value and texts it already
    /// had, and the score group is hidden.
    /// </summary>
    private void ResignedGame(GameRound gameRound, Slider slider)
    {
        notYetPlayed.SetActive(false);
        slidergameObject.SetActive(true);
        hideForResignGame.SetActive(false);
    }

    /// <summary>
    /// The slider sits at a fixed 0.25. SetSliderData enables the right-side texts, so the loop
    /// below must run after it to hide them again and to re-enable the left ones. It also disables
    /// notYetPlayed's first text, which NotYetPlayed turns back on.
    /// </summary>
    private void WaitingForOpponent(GameRound gameRound, int currentRound, Slider slider)
    {
        slidergameObject.SetActive(true);

        notYetPlayed.SetActive(false);
        hideForResignGame.SetActive(true);
        Text anotherWaitingText = notYetPlayed.transform.GetChild(0).GetComponent<Text>();
        anotherWaitingText.enabled = false;

        waitingText.text = LocalizationManager.Localize("WAITING");
        waitingText.gameObject.SetActive(true);

        SetSliderData(slider, 0.25f, gameRound);
        Image leftImage = slider.transform.GetChild(0).GetComponent<Image>();
        leftImage.enabled = true;

        foreach (Transform child in hideForResignGame.transform)
        {
            if (child.name == "LeftScore")
            {
                child.GetComponent<Text>().text = gameRound.MyScore.ToString();
                child.GetComponent<Text>().enabled = true;
            }
            else if (child.name == "LeftNumberOfWords")
            {
                child.GetComponent<Text>().text = string.Format(LocalizationManager.Localize("{0} WORDS").ToLower(), gameRound.MyMoves.Count.ToString());
                child.GetComponent<Text>().enabled = true;
            }
            else if (child.name == "RightScore")
            {
                child.GetComponent<Text>().enabled = false;
            }
            else if (child.name == "RightNumberOfWords")
            {
                child.GetComponent<Text>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Rounds after the current one, up to round 2, show dashes; for example round 2 while the
    /// current round is 0. The current round shows YOUR TURN and HIDDEN. Earlier unfinished rounds
    /// keep the texts they already had.
    /// </summary>
    private void NotYetPlayed(GameRound gameRound, int currentRound)
    {
        notYetPlayed.SetActive(true);
        slidergameObject.SetActive(false);

        Text currentText = notYetPlayed.transform.GetChild(0).GetComponent<Text>();
        currentText.enabled = true;
        Text anotherText = notYetPlayed.transform.GetChild(1).GetComponent<Text>();


        if ((gameRound.round == 2 || gameRound.round == 1) && currentRound == 0 ||
            (gameRound.round == 2 && currentRound == 1))
        {
            currentText.text = "-";
            anotherText.text = "-";
        }

        if (gameRound.round == currentRound)
        {
            anotherText.text = LocalizationManager.Localize("HIDDEN");
            currentText.text = LocalizationManager.Localize("YOUR TURN");

        }
    }

    /// <summary>
    /// The opponent's word count reads 0 whenever OpponentScore is 0, whatever OpponentMoves holds.
    /// The left texts get new values but are not re-enabled here.
    /// </summary>
    private void SetSliderData(Slider slider, float sliderValue, GameRound game)
    {
        foreach (Transform child in hideForResignGame.transform)
        {
            if (child.name == "LeftScore")
            {
                child.GetComponent<Text>().text = game.MyScore.ToString();

            }
            else if (child.name == "LeftNumberOfWords")
            {
                child.GetComponent<Text>().text = string.Format(LocalizationManager.Localize("{0} WORDS").ToLower(), game.MyMoves.Count.ToString());
            }
            else if (child.name == "RightScore")
            {
                child.GetComponent<Text>().text = game.OpponentScore.ToString();
                child.GetComponent<Text>().enabled = true;
            }
            else if (child.name == "RightNumberOfWords")
            {
                if (game.OpponentScore == 0)
                {
                    child.GetComponent<Text>().text = string.Format(LocalizationManager.Localize("{0} WORDS").ToLower(), "0");
                }
                else
                {
                    child.GetComponent<Text>().text = string.Format(LocalizationManager.Localize("{0} WORDS").ToLower(), game.OpponentMoves.Count.ToString());
                }
                child.GetComponent<Text>().enabled = true;
            }
        }
        // Only a changed value restarts the 1-second tween from 0, so redrawing with the same
        // value doesn't replay the animation.
        if (slider.value != sliderValue)
        {
            slider.value = 0;
            slider.DOValue(sliderValue, 1);
        }
    }
}
