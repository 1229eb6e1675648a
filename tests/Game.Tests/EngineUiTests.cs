/*
 * Checks two UI behaviours on the empty engine that EngineTest sets up for each test: where
 * ScrollViewSnapper settles and which page it reports after a drag is released, and what
 * PlayerPrefs value SettingsButton stores as its Toggle or Button is tapped. Each test builds its
 * objects with SceneBuilder, steps EngineLoop by hand, and asserts on the components and on
 * PlayerPrefs.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The UI rules the jobs rest on: the tutorial's pages (ScrollViewSnapper) settle on a page and
// report it; the settings controls (SettingsButton) keep their PlayerPrefs value as they are tapped.
[Collection("Engine")]
public class EngineUiTests : EngineTest
{
	// Three 400-wide pages side by side in a 400-wide view; content at contentX when released.
	static RectTransform ReleaseAt(float contentX, int maxSnapAhead, float maxDistance, out int[] finished)
	{
		// Page i sits at x = 400·i, so settling on page i leaves the content at x = −400·i; page 1
		// is at −400.
		GameObject view = SceneBuilder.Create("Pages");
		((RectTransform)view.transform).sizeDelta = new Vector2(400f, 300f);
		var content = (RectTransform)SceneBuilder.Create("Content", view.transform).transform;
		for (int i = 0; i < 3; i++)
			((RectTransform)SceneBuilder.Create("Page" + i, content).transform).anchoredPosition = new Vector2(400f * i, 0f);
		var snapper = SceneBuilder.Add<ScrollViewSnapper>(view, "isVertical", false, "maxSnapAhead", maxSnapAhead, "maxDistance", maxDistance);
		view.GetComponent<ScrollRect>().content = content;
		// A lambda cannot capture an out parameter, so the page is written into this one-element
		// array instead. −1 stays in it if no page is ever reported.
		var pages = new int[] { -1 };
		snapper.onMoveToSnapFinished += page => pages[0] = page;
		finished = pages;

		EngineLoop.Step(1f / 30f);
		content.anchoredPosition = new Vector2(contentX, 0f);
		// Begin and end come with no drag movement between them, so the release happens exactly at
		// contentX.
		snapper.OnBeginDrag(new PointerEventData(null));
		snapper.OnEndDrag(new PointerEventData(null));
		// Ten seconds of frames give the snap time to finish before the caller asserts.
		EngineLoop.Run(10f);
		return content;
	}

	[Fact]
	public void ReleasedNearAPageSettlesOnItAndReportsIt()
	{
		int[] finished;
		RectTransform content = ReleaseAt(-380f, 0, 50f, out finished);

		// −380 is 20 from page 1, well within maxDistance 50, so the content moves to page 1 and
		// reports it.
		Assert.Equal(1, finished[0]);
		Assert.InRange(content.anchoredPosition.x, -401f, -399f);
	}

	[Fact]
	public void OneReleaseMovesNoFurtherThanMaxSnapAheadPages()
	{
		int[] finished;
		RectTransform content = ReleaseAt(-780f, 1, 1000f, out finished);

		// −780 is nearest page 2 (−800), but the drag started on page 0 and maxSnapAhead is 1, so
		// the snap stops at page 1.
		Assert.Equal(1, finished[0]);
		Assert.InRange(content.anchoredPosition.x, -401f, -399f);
	}

	[Fact]
	public void SettingsToggleStartsOnForANewKeyAndStoresEachTap()
	{
		GameObject go = SceneBuilder.Create("Sound");
		Toggle toggle = SceneBuilder.Add<Toggle>(go);
		SceneBuilder.Add<SettingsButton>(go, "settingKey", "sound", "setValue", 1, "unsetValue", 0);

		EngineLoop.Step(1f / 30f);
		Assert.True(toggle.isOn);
		// The default of −1 can only come back if the key is missing, so this proves the first
		// frame stored setValue for the new key.
		Assert.Equal(1, PlayerPrefs.GetInt("sound", -1));
		toggle.OnPointerClick(new PointerEventData(null));
		Assert.Equal(0, PlayerPrefs.GetInt("sound", -1));
		toggle.OnPointerClick(new PointerEventData(null));
		Assert.Equal(1, PlayerPrefs.GetInt("sound", -1));
	}

	[Fact]
	public void SettingsButtonStepsThroughItsValuesAndWraps()
	{
		GameObject go = SceneBuilder.Create("Speed");
		Button button = SceneBuilder.Add<Button>(go);
		SettingsButton settings = SceneBuilder.Add<SettingsButton>(go, "settingKey", "speed", "valueRotateList", new[] { 1, 2, 4 });
		EngineLoop.Step(1f / 30f);

		// The value list is 1, 2, 4; each tap moves to the next entry, so the taps give 2, then 4,
		// then wrap back to 1.
		button.OnPointerClick(new PointerEventData(null));
		Assert.Equal("2", settings.valueText.text);
		button.OnPointerClick(new PointerEventData(null));
		Assert.Equal(4, PlayerPrefs.GetInt("speed"));
		button.OnPointerClick(new PointerEventData(null));
		Assert.Equal(1, PlayerPrefs.GetInt("speed"));
		// 3 is not in the list, and the test expects the next tap to go to the first entry, 1.
		PlayerPrefs.SetInt("speed", 3);
		button.OnPointerClick(new PointerEventData(null));
		Assert.Equal(1, PlayerPrefs.GetInt("speed"));
	}
}
