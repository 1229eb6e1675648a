using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The resources the screens rest on: the English texts, the achievements' names and descriptions,
// and the emoji catalogue that texts with emoji in them are laid out with.
[Collection("Engine")]
public class ResourcesTests : EngineTest
{
	[Fact]
	public void EnglishTextsLoadToTheLastLineAndKeepTheirPlaceholders()
	{
		SceneBuilder.Add<LocalizationManager>(SceneBuilder.Create("LocalizationManager"));

		Assert.Equal("Remove Ann from the team?", string.Format(LocalizationManager.Localize("TEAM_KICK_TEXT"), "Ann"));
		Assert.Equal("Ann from team Owls has invited you to a game (Language: English)",
			string.Format(LocalizationManager.Localize("TEAM_INVITE_DIALOG_LANGUAGE"), "Ann", "Owls", "English"));
		Assert.Equal("Shows how many words you have found.", LocalizationManager.Localize("FEATURE_WIDGET_WORD_COUNT_DESCRIPTION"));
		// Text that is already English is its own key.
		Assert.Equal("Cancel", LocalizationManager.Localize("Cancel"));
	}

	[Fact]
	public void EveryAchievementHasANameAndADescriptionForItsTarget()
	{
		AchievementInfoData data = Resources.Load<AchievementInfoData>("AchievementData");

		foreach (Spitfire.GameAchievement key in Enum.GetValues(typeof(Spitfire.GameAchievement)))
		{
			if (key == Spitfire.GameAchievement.Unknown)
				continue;
			AchievementInfo info = Assert.Single(data.achievementInfo, i => i.achivement == key);
			Assert.False(string.IsNullOrEmpty(LocalizationManager.Localize(info.title)));
			Assert.NotNull(info.icon);
		}
		AchievementInfo speedster = data.achievementInfo.First(i => i.achivement == Spitfire.GameAchievement.SPEEDSTER);
		Assert.Equal("Find 45 words in the first 45 seconds of a round", string.Format(LocalizationManager.Localize(speedster.description), 45, 45));
	}

	[Fact]
	public void AnEmojiInATextGetsItsImageAndTheTextTakesNewContentAfterwards()
	{
		if (EmojiDB.Instance == null)
			UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EmojisDB", typeof(GameObject)));
		Text text = SceneBuilder.Add<Text>(SceneBuilder.Create("Name"));

		text.DoEmojiText("Ann \U0001F604!");
		EngineLoop.Run(0.5f);

		Assert.Equal("Ann \u3000!", text.text);
		EmojiImage image = text.GetComponentInChildren<EmojiImage>();
		Assert.Equal(":smile:", image.emoji.shortCode);
		Assert.True(image.gameObject.activeInHierarchy);

		text.DoEmojiText("Bob");
		Assert.Equal("Bob", text.text);

		// The label is hidden before its layout is built, so the image comes first; shown again,
		// it places the image and still takes new content.
		text.DoEmojiText("Ann \U0001F604!");
		text.gameObject.SetActive(false);
		EngineLoop.Run(0.5f);
		text.gameObject.SetActive(true);
		EngineLoop.Run(0.5f);
		Assert.True(text.GetComponentInChildren<EmojiImage>().gameObject.activeInHierarchy);
		text.DoEmojiText("Bob");
		Assert.Equal("Bob", text.text);
	}
}
