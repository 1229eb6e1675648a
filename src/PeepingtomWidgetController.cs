/*
 * Replays the opponent's recorded moves for the current round as a running score, timed against
 * this player's ticks, and colors the label by who leads. On the first tick it orders the opponent
 * moves by time offset and checks that at least one has a positive offset. If none does, the label
 * is hidden and the widget dimmed. Each later tick adds the score of every move whose offset in
 * milliseconds has been reached. An enumerator kept between ticks makes sure each move is counted
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;
using UniRx;

public class PeepingtomWidgetController : BaseWidgetController 
{
    public Text wordcountText;
    public CanvasGroup canvasGroup;
    public Color leadingColor;
    public Color losingColor;

    /// <summary>
    /// Set on the first CheckOpponentScore, so move setup runs once per enable.
    /// </summary>
    private bool checkedForOpponentMove = false;
    private bool opponentMovesHasTimestamps = false;
    private bool lastMoveProcessed = false;

    private IOrderedEnumerable<GameRoundMove> opponentMoves = null;
    /// <summary>
    /// Points at the earliest move not yet counted; it persists across ticks.
    /// </summary>
    private IEnumerator<GameRoundMove> lastProcessed = null;

    private int opponentScore = 0;

    public void OnEnable()
    {
        this.ticksPassed = 0;
        this.wordcountText.text = "0";

        this.checkedForOpponentMove = false;
        this.opponentMovesHasTimestamps = false;
        this.lastMoveProcessed = false;
        opponentMoves = null;
        lastProcessed = null;
        this.opponentScore = 0;

        this.wordcountText.enabled = true;
        canvasGroup.alpha = 1;
    }

    public override void Tick()
    {
        ticksPassed++;
        this.CheckOpponentScore();

        // A tied score shows the losing color.
        if(Singleton<GameResultData>.Instance.totalScore > opponentScore)
            wordcountText.color = leadingColor;
        else
            wordcountText.color = losingColor;
    }

    public override void WordFound(string word, int wordScore)
    {
    }

    public override GameFeature GetFeature()
    {
        return GameFeature.WidgetGhostScore;
    }

    public void CheckOpponentScore()
    {
        if(!checkedForOpponentMove)
        {
            checkedForOpponentMove = true;
            if(   Singleton<GameResultData>.Instance.game != null
                    && Singleton<GameResultData>.Instance.game.CurrentRound != null
                    && Singleton<GameResultData>.Instance.game.CurrentRound.OpponentMoves != null)
            {
                // OrderBy is deferred, so the enumerator below and the foreach each run the
                // ordering separately.
                opponentMoves = Singleton<GameResultData>.Instance.game.CurrentRound.OpponentMoves.OrderBy(x => x.TimeOffset);
                lastProcessed = opponentMoves.GetEnumerator();
                // Moves onto the earliest move. With no moves this returns false, but the
                // timestamp check then finds none and the replay below never runs.
                lastProcessed.MoveNext();
                foreach(GameRoundMove move in opponentMoves)
                {
                    // Only a positive offset counts as a timestamp; moves that all sit at offset 0
                    // disable the replay.
                    if(move.TimeOffset > 0)
                    {
                        opponentMovesHasTimestamps = true;
                        break;
                    }
                }
            }

            if(!opponentMovesHasTimestamps)
            {
                wordcountText.enabled = false;
                canvasGroup.alpha = 0.5f;
            }
        }

        if(opponentMovesHasTimestamps && !lastMoveProcessed)
        {
            // Converts ticks to milliseconds at 30 ticks per second; example: tick 45 gives 1500.
            int currentOffset = ticksPassed * 1000 / 30;
            do
            {
                GameRoundMove move = lastProcessed.Current;
                // Returning leaves the enumerator on this move, so it is tested again on the next
                // tick.
                if(move.TimeOffset > currentOffset)
                    return;

                opponentScore += Singleton<GameResultData>.Instance.board.TotalScoreForSequence(move.Sequence);
                wordcountText.text = opponentScore.ToString();

            } while(lastProcessed.MoveNext());

            // Once every move is counted, later ticks skip the replay.
            lastMoveProcessed = true;
        }
    }
}
