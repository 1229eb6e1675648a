/*
 * Each test starts from a reset engine loop with four views, each given a half-second show and
 * hide activator, under a navigation manager whose root is the first view. The constructor runs
 * one second of frames so the root is showing before any test acts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenlera;
using UnityEngine;
using Xunit;

// The navigation jobs: NavigationManager pushing and popping the game's views on the frame loop,
// each view showing and hiding through a transition that takes time, as the scene's animated
// activators do; and the slide activator timing its clip to the panel's width. The tests share the engine's static state, so they run with the other engine tests.
[Collection("Engine")]
public class EngineCoreTests : IDisposable
{
	// Shows or hides its view over half a second.
	class TimedActivator : CustomActivator
	{
		/// <summary>
		/// Show and Hide ignore the delay and run the same coroutine, so every transition takes 0.5
		/// s of loop time.
		/// </summary>
		public override void Show(float? delay, Action callback) { StartCoroutine(After(true, callback)); }
		public override void Hide(float? delay, Action callback) { StartCoroutine(After(false, callback)); }

		IEnumerator After(bool active, Action callback)
		{
			yield return new WaitForSeconds(0.5f);
			// The state flips only when the wait is over, so for those 0.5 s the view still reads
			// as it did before.
			isActive = active;
			callback();
		}
	}

	readonly ViewController m_root, m_menu, m_settings, m_confirm;
	readonly NavigationManager m_navigation;

	public EngineCoreTests()
	{
		// The loop is reset first, because engine state is static and shared with the other tests
		// in the collection.
		EngineLoop.Reset();
		m_root = View("Root", false);
		m_menu = View("Menu", false);
		m_settings = View("Settings", false);
		// Only the confirm view is modal.
		m_confirm = View("Confirm", true);
		SceneBuilder.Add<AlertViewManagerNew>(SceneBuilder.Create("Alerts"));
		m_navigation = SceneBuilder.Add<NavigationManager>(SceneBuilder.Create("Navigation"), "rootViewController", m_root);
		// One second is enough to cover the root's 0.5 s show.
		EngineLoop.Run(1f);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	static ViewController View(string name, bool modal)
	{
		GameObject view = SceneBuilder.Create(name);
		SceneBuilder.Add<TimedActivator>(view);
		return SceneBuilder.Add<ViewController>(view, "isModal", modal);
	}

	[Fact]
	public void FirstFrameLeavesOnlyTheRootShowing()
	{
		Assert.True(m_root.gameObject.activeSelf);
		Assert.False(m_menu.gameObject.activeSelf);
		Assert.False(m_confirm.gameObject.activeSelf);
		Assert.Same(m_root, m_navigation.CurrentView);
	}

	[Fact]
	public void PushIsIgnoredWhileATransitionRuns()
	{
		// The second push comes 0.2 s into the menu's show, so it is dropped and not queued: a
		// full second later, settings has still not appeared.
		m_navigation.Push(m_menu);
		EngineLoop.Run(0.2f);
		m_navigation.Push(m_settings);
		EngineLoop.Run(1f);

		Assert.Same(m_menu, m_navigation.CurrentView);
		Assert.False(m_settings.gameObject.activeSelf);
		Assert.False(m_root.gameObject.activeSelf);

		// With no transition running, the same push goes through, and the menu beneath is hidden.
		m_navigation.Push(m_settings);
		EngineLoop.Run(1f);

		Assert.Same(m_settings, m_navigation.CurrentView);
		Assert.True(m_settings.gameObject.activeSelf);
		Assert.False(m_menu.gameObject.activeSelf);
	}

	[Fact]
	public void NewRootSetWhileATransitionRunsIsShownAndTakesPushes()
	{
		m_navigation.Push(m_menu);
		EngineLoop.Run(0.2f);
		// A root set in the middle of a transition wins over the running push and leaves the
		// manager ready for the next push.
		m_navigation.SetViewControllerAsRoot(m_settings);
		EngineLoop.Run(1f);

		Assert.Same(m_settings, m_navigation.CurrentView);
		Assert.True(m_settings.gameObject.activeSelf);

		m_navigation.Push(m_confirm);
		EngineLoop.Run(1f);

		Assert.Same(m_confirm, m_navigation.CurrentView);
	}

	[Fact]
	public void ModalStaysOverTheScreenBeneathAndPopsBackToIt()
	{
		var shown = new List<ViewController>();
		var hidden = new List<ViewController>();
		m_navigation.OnModalShown += shown.Add;
		m_navigation.OnModalHidden += hidden.Add;
		m_navigation.Push(m_menu);
		EngineLoop.Run(1f);

		// Pushing the modal keeps the view beneath it active, and OnModalShown reports it exactly
		// once.
		m_navigation.Push(m_confirm);
		EngineLoop.Run(1f);

		Assert.True(m_menu.gameObject.activeSelf);
		Assert.True(m_confirm.gameObject.activeSelf);
		Assert.Same(m_confirm, m_navigation.CurrentView);
		Assert.Equal(new[] { m_confirm }, shown);

		// Pop hides only the modal, and OnModalHidden reports it.
		m_navigation.Pop();
		EngineLoop.Run(1f);

		Assert.False(m_confirm.gameObject.activeSelf);
		Assert.True(m_menu.gameObject.activeSelf);
		Assert.Same(m_menu, m_navigation.CurrentView);
		Assert.Equal(new[] { m_confirm }, hidden);
	}

	[Fact]
	public void BackClosesTheTopViewAndSkipsViewsNotKeptInHistory()
	{
		// The menu is kept out of history, so back from settings goes straight to the root and the
		// menu is no longer in the stack.
		m_menu.shouldKeepInHistory = false;
		m_navigation.Push(m_menu);
		EngineLoop.Run(1f);
		m_navigation.Push(m_settings);
		EngineLoop.Run(1f);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Run(1f);

		Assert.Same(m_root, m_navigation.CurrentView);
		Assert.True(m_root.gameObject.activeSelf);
		Assert.False(m_settings.gameObject.activeSelf);
		Assert.False(m_navigation.HasViewControllerInStack(m_menu));
	}

	[Fact]
	public void SlideOnANarrowPanelStartsPartWayThroughItsClip()
	{
		// A panel 600 wide with a 0.9 s clip: the show has not finished after 0.5 s but has after
		// 0.7 s, so less than the whole clip is played.
		GameObject panel = SceneBuilder.Create("Panel");
		((RectTransform)panel.transform).sizeDelta = new Vector2(600f, 400f);
		var clip = new AnimationClip { name = "SlideLeft", length = 0.9f };
		var activator = SceneBuilder.Add<RuzzleSlideAnimationActivator>(panel, "m_animSlideLeft", clip);
		bool shown = false;

		activator.ShowLeft(() => shown = true);
		EngineLoop.Run(0.5f);
		Assert.False(shown);
		EngineLoop.Run(0.2f);

		Assert.True(shown);
		Assert.True(activator.isActive);
	}
}
