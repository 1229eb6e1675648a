/*
 * Drives the engine loop by hand to check timed UI behaviour: a fading activator and a delayed
 * slide animator must report completion only when their tweens end, and the practice word list
 * must order rows by score between spacer cells. Each test resets the engine loop, builds its
 * objects with SceneBuilder, then advances time in fixed steps and asserts state between them. The
 * word-list test changes the static game mode and restores it in a finally block.
 */
using Fenlera;
using Spitfire;
using UnityEngine;
using Xunit;

// The views' show and hide animations (the game moves on when a tween completes) and a word list
// built by its table view's data source.
[Collection("Engine")]
public class ThirdpartyTests
{
	[Fact]
	public void ActivatorCountsAsShownOrHiddenOnlyWhenItsFadeEnds()
	{
		EngineLoop.Reset();
		GameObject view = SceneBuilder.Create("View");
		SceneBuilder.Add<FadeInActivator>(view, "fadeDuration", 0.3f);
		CanvasGroup canvasGroup = view.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		int shown = 0, hidden = 0;

		view.CustomActivate(true, 0.5f, () => shown++);
		Assert.True(view.activeSelf);
		// With the 0.5 passed above and the 0.3 s fade, 0.7 s is before the end and 0.9 s after
		// it, so the callback fires exactly once between these runs.
		EngineLoop.Run(0.7f);
		Assert.False(view.IsActivated());
		Assert.Equal(0, shown);
		EngineLoop.Run(0.2f);
		Assert.True(view.IsActivated());
		Assert.Equal(1, shown);
		Assert.Equal(1f, canvasGroup.alpha);

		// The object stays active while it fades out.
		view.CustomActivate(false, null, () => hidden++);
		// With no extra value passed, the 0.3 s fade-out ends between 0.2 s and 0.4 s.
		EngineLoop.Run(0.2f);
		Assert.True(view.activeSelf);
		Assert.Equal(0, hidden);
		EngineLoop.Run(0.2f);
		Assert.False(view.activeSelf);
		Assert.False(view.IsActivated());
		Assert.Equal(1, hidden);
		Assert.Equal(0f, canvasGroup.alpha);
	}

	[Fact]
	public void AnimatorPlaysItsElementsAfterTheStartDelayAndReplaysOnEveryPlay()
	{
		EngineLoop.Reset();
		GameObject screen = SceneBuilder.Create("Screen");
		var item = (RectTransform)SceneBuilder.Create("Item", screen.transform).transform;
		item.anchoredPosition = new Vector2(0f, 50f);
		var element = SceneBuilder.Add<UIAnimatorElement>(item.gameObject, "m_moveFromDistance", new Vector2(0f, 100f), "m_duration", 0.5f);
		var animator = SceneBuilder.Add<UIAnimator>(screen, "m_autoStart", false, "m_elements", new[] { element }, "m_delayToStart", 0.4f);
		// Adding the element already moves the item back by its move-from distance: 50 - 100 =
		// -50.
		Assert.Equal(-50f, item.anchoredPosition.y);

		// The second pass checks that Play puts the item back at -50 before sliding again.
		for (int play = 0; play < 2; play++)
		{
			animator.Play();
			Assert.Equal(-50f, item.anchoredPosition.y);
			// At 0.3 s the 0.4 s start delay has not passed; at 0.7 s the 0.5 s slide is 0.3 s in,
			// so y lies between the ends; at 1.0 s it has arrived.
			EngineLoop.Run(0.3f);
			Assert.Equal(-50f, item.anchoredPosition.y);
			EngineLoop.Run(0.4f);
			Assert.InRange(item.anchoredPosition.y, -49f, 49f);
			EngineLoop.Run(0.3f);
			Assert.Equal(50f, item.anchoredPosition.y);
		}
	}

	[Fact]
	public void WordListShowsThePracticeWordsBestFirstBetweenTwoSpacerRows()
	{
		EngineLoop.Reset();
		AbstractGameController.GameMode mode = AbstractGameController.currentGameMode;
		try
		{
			AbstractGameController.currentGameMode = AbstractGameController.GameMode.PracticeMode;
			GameResultData result = SceneBuilder.Add<GameResultData>(SceneBuilder.Create("Result"));
			var list = SceneBuilder.Add<StatsTableViewController>(SceneBuilder.Create("Words"));

			foreach (string word in new[] { "ARE", "TEAR", "EAR" })
				result.listMoves.Add(new GameRoundMove { Word = word, TotalScore = word.Length * 2 });
			list.GenerateData();
			list.tableView.ReloadData();
			Assert.Equal(new[] { "", "TEAR", "ARE", "EAR", "" }, ShownWords(list));

			// Reloaded with fewer words, only the new rows show and the spacers stay at the ends.
			result.listMoves.RemoveAt(1);
			list.GenerateData();
			list.tableView.ReloadData();
			Assert.Equal(new[] { "", "ARE", "EAR", "" }, ShownWords(list));
		}
		finally
		{
			AbstractGameController.currentGameMode = mode;
		}
	}

	// The rows under the table, top to bottom: a word cell's word, "" for a spacer cell.
	static string[] ShownWords(StatsTableViewController list)
	{
		var words = new System.Collections.Generic.List<string>();
		foreach (Tacticsoft.TableViewCell cell in list.tableView.GetComponentsInChildren<Tacticsoft.TableViewCell>())
		{
			var wordCell = cell as StatsScrollViewCell;
			Assert.True(wordCell != null || cell is EmptyCellController);
			words.Add(wordCell != null ? wordCell.leftWord.text : "");
		}
		return words.ToArray();
	}
}
