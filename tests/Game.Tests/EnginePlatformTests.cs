/*
 * Covers the game's jobs that go through platform services, each checked the way the player or
 * device would notice it. These are retry schedules and saved dates in PlayerPrefs, Unix time
 * conversion, the back key with alerts and views, and share and permission answers that arrive on
 * a later frame. They also include the data path moving after a storage grant, and
 * UnityHttpExecutor posting to a local HttpListener and reporting failure once that listener has
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DavinciConnector;
using Fenlera;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// The jobs that rest on the platform services: settings kept in PlayerPrefs, the back key, the
// Android plug-ins answering the game, and the game server reached over HTTP.
// The tests share the engine's static state, so they run one at a time with the other engine tests.
[Collection("Engine")]
public class EnginePlatformTests : EngineTest
{
	[Fact]
	public void CustomRetryWaitsOutEachIntervalThenStops()
	{
		// Custom uses its intervals in order, one hour and then two days. PlayerPrefs under the
		// Key holds the time counted from, and the test moves it back instead of waiting. Nothing
		// is saved at first, so the check passes. Two hours back passes the hour. After the next
		// schedule, one day back falls short of two days while three days back passes. Once the
		// intervals are used up, even a year back does not pass.
		RetryConfig config = JsonConvert.DeserializeObject<RetryConfig>("{\"Key\":\"rateUs\",\"Type\":\"Custom\",\"Intervals\":[{\"Hours\":1},{\"Days\":2}]}");

		Assert.True(config.IsTimeToRetry());
		config.ScheduleNextRetryTime();
		Assert.False(config.IsTimeToRetry());
		PlayerPrefs.SetString("rateUs", DateTime.Now.AddHours(-2).ToString());
		Assert.True(config.IsTimeToRetry());
		config.ScheduleNextRetryTime();
		PlayerPrefs.SetString("rateUs", DateTime.Now.AddDays(-1).ToString());
		Assert.False(config.IsTimeToRetry());
		PlayerPrefs.SetString("rateUs", DateTime.Now.AddDays(-3).ToString());
		Assert.True(config.IsTimeToRetry());
		config.ScheduleNextRetryTime();
		PlayerPrefs.SetString("rateUs", DateTime.Now.AddYears(-1).ToString());
		Assert.False(config.IsTimeToRetry());
	}

	[Fact]
	public void RecurringRetryRepeatsItsIntervalUpToMaxRetries()
	{
		// Recurring repeats its one 30-minute interval. With MaxRetries 2, the first check passes,
		// and after that two checks pass with 31 minutes gone. After the third schedule the check
		// fails even with 31 minutes gone.
		RetryConfig config = JsonConvert.DeserializeObject<RetryConfig>("{\"Key\":\"promo\",\"Type\":\"Recurring\",\"Intervals\":[{\"Minutes\":30}],\"MaxRetries\":2}");

		Assert.True(config.IsTimeToRetry());
		config.ScheduleNextRetryTime();
		Assert.False(config.IsTimeToRetry());
		PlayerPrefs.SetString("promo", DateTime.Now.AddMinutes(-31).ToString());
		Assert.True(config.IsTimeToRetry());
		config.ScheduleNextRetryTime();
		PlayerPrefs.SetString("promo", DateTime.Now.AddMinutes(-31).ToString());
		Assert.True(config.IsTimeToRetry());
		config.ScheduleNextRetryTime();
		PlayerPrefs.SetString("promo", DateTime.Now.AddMinutes(-31).ToString());
		Assert.False(config.IsTimeToRetry());
	}

	// The dates that the retry and the ad interval counters keep are read the same after the device's culture changes.
	[Fact]
	public void SavedDatesAreReadTheSameAfterTheCultureChanges()
	{
		// The culture is saved and put back in finally, because CurrentCulture belongs to the
		// thread and would otherwise stay changed for later code on it.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			RetryConfig config = JsonConvert.DeserializeObject<RetryConfig>("{\"Key\":\"rateUs\",\"Type\":\"Custom\",\"Intervals\":[{\"Hours\":1}]}");
			// Values are written under de-DE and read under en-US. The two order day and month
			// differently and use different separators, so a culture-bound parse would misread or
			// reject the saved dates.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			config.ScheduleNextRetryTime();
			ObvoTec.AdInterval.Create("dashboard").Shown();
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			Assert.False(config.IsTimeToRetry());
			// The impression counted today under one culture still counts as one under the other.
			Assert.Equal(1u, ObvoTec.AdInterval.Create("dashboard").TodayImpressionCount);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void DelayConfigKeepsTheMinutesOfItsJson()
	{
		Assert.Equal(15, JsonConvert.DeserializeObject<EnableDelayConfig>("{\"Enabled\":true,\"MinuteDelay\":15}").MinuteDelay);
	}

	[Fact]
	public void NowInUnixTimeReadsBackAsNow()
	{
		DateTime now = DateTime.Now;
		// The round trip is allowed up to one second of difference, so lost fractions of a second
		// do not fail it.
		Assert.True(Math.Abs((now.ToUnixTime().ToDateTimeFromUnix() - now).TotalSeconds) < 1);
	}

	[Fact]
	public void BackKeyClosesAnOpenAlertOnlyAndAViewThatStaysOnBackIsToldButStays()
	{
		ViewController root = new GameObject("Root").AddComponent<ViewController>();
		ViewController settings = new GameObject("Settings").AddComponent<ViewController>();
		ViewController game = new GameObject("Game").AddComponent<ViewController>();
		// This view opts out of closing on the back key.
		game.closeWithAndroidBackButton = false;
		AlertViewManagerNew alerts = SceneBuilder.Add<AlertViewManagerNew>(new GameObject("Alerts"));
		AlertViewNew alertPrefab = new GameObject("Alert").AddComponent<AlertViewNew>();
		SceneBuilder.Add<NavigationManager>(new GameObject("Navigation"), "rootViewController", root);
		EngineLoop.Step(0.1f);
		EngineLoop.Step(0.1f);

		NavigationManager.Instance.Push(settings);
		alerts.Show(alertPrefab);
		Assert.True(alerts.IsShowingAlert);
		// While an alert is open, back closes only the alert and leaves the pushed settings view
		// showing.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Step(0.1f);
		Assert.False(alerts.IsShowingAlert);
		Assert.True(settings.gameObject.activeSelf);

		// A later frame does not close settings either, so the single key press was used up by the
		// alert.
		EngineLoop.Step(0.1f);
		Assert.True(settings.gameObject.activeSelf);

		bool backPressed = false;
		game.OnBackPressed += () => backPressed = true;
		NavigationManager.Instance.Push(game);
		// The game view is told about the press through OnBackPressed but stays shown; settings
		// beneath it was hidden by the push.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Step(0.1f);
		Assert.True(backPressed);
		Assert.True(game.gameObject.activeSelf);
		Assert.False(settings.gameObject.activeSelf);
	}

	[Fact]
	public void ShareResultReachesTheCallerOnceOnALaterFrame()
	{
		SocialManager social = new GameObject("RuzzleSocial").AddComponent<RuzzleSocial>();
		int results = 0;
		bool shared = false;
		// SMSShare does not answer during the call but on the next frame.
		social.SMSShare("Play with me", success => { results++; shared = success; });
		Assert.Equal(0, results);

		EngineLoop.Step(0.1f);
		Assert.Equal(1, results);
		Assert.True(shared);
		// A later SocialShareDone from the platform does not call the callback a second time.
		social.SocialShareDone("True");
		Assert.Equal(1, results);
	}

	[Fact]
	public void PhonePermissionPopupClosesOnceTheDeviceGrantsIt()
	{
		ViewController root = new GameObject("Root").AddComponent<ViewController>();
		GameObject popupObject = new GameObject("GamePausePopup");
		// The pause popup is a modal view so that it shows over the root.
		SceneBuilder.Add<RuzzleViewController>(popupObject, "isModal", true);
		GamePausePopupController popup = SceneBuilder.Add<GamePausePopupController>(popupObject);
		SceneBuilder.Add<NavigationManager>(new GameObject("Navigation"), "rootViewController", root);
		new GameObject("AndroidPermissions").AddComponent<AndroidPermissions>();
		EngineLoop.Step(0.1f);
		EngineLoop.Step(0.1f);
		GamePausePopupController.Open();
		Assert.True(popupObject.activeSelf);

		// Accepting asks for the phone-state permission, and the popup stays until the grant
		// arrives on the next frame. The grant closes the popup, leaves the root showing, and
		// saves that the request is not to be shown again.
		popup.OnAcceptClicked();
		Assert.True(popupObject.activeSelf);
		EngineLoop.Step(0.1f);

		Assert.False(popupObject.activeSelf);
		Assert.True(root.gameObject.activeSelf);
		Assert.True(AndroidPermissions.Instance.HasPermission(AndroidPermissions.Permission.READ_PHONE_STATE));
		Assert.True(PlayerPrefsX.GetBool("neverShowReadPhoneStatePermissionAgain"));
	}

	[Fact]
	public void GrantedStoragePermissionMovesGameDataToExternalStorage()
	{
		new GameObject("AndroidPermissions").AddComponent<AndroidPermissions>();
		new GameObject("AndroidFileStorageResolver").AddComponent<AndroidFileStorageResolver>();
		// Before the grant, the game's data path is the internal persistent path.
		string internalStorage = DataPathResolver.ruzzlePersistentDataPath;
		Assert.Equal(DataPathResolver.persistentDataPath, internalStorage);

		Dictionary<AndroidPermissions.Permission, bool> granted = null;
		// The grant result comes on a later frame, as a dictionary holding only the permission
		// asked for.
		AndroidPermissions.Instance.GrantPermission(AndroidPermissions.Permission.WRITE_EXTERNAL_STORAGE, result => granted = result);
		Assert.Null(granted);
		EngineLoop.Step(0.1f);

		Assert.True(granted[AndroidPermissions.Permission.WRITE_EXTERNAL_STORAGE]);
		Assert.Single(granted);
		// After the grant, the data path is the public one and its directory exists.
		Assert.Equal(DataPathResolver.publicPersistentDataPath, DataPathResolver.ruzzlePersistentDataPath);
		Assert.NotEqual(internalStorage, DataPathResolver.ruzzlePersistentDataPath);
		Assert.True(Directory.Exists(DataPathResolver.ruzzlePersistentDataPath));
	}

	[Fact]
	public void HttpExecutorPostsWithItsHeaderReadsTheAnswerAndReportsAnUnreachableServer()
	{
		// A loopback port that was free when it was probed.
		int port = FreePort();
		var seen = new List<string>();
		using (var listener = new HttpListener())
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			// For each request, the listener thread records the method, path, body,
			// X-Davinci-No-500 header and content type, then answers with a payload-session header
			// and a short body. GetContext throws HttpListenerException once the listener stops,
			// which ends the thread.
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
					string body = new StreamReader(context.Request.InputStream).ReadToEnd();
					lock (seen) seen.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body + " " + context.Request.Headers["X-Davinci-No-500"] + " " + context.Request.ContentType);
					context.Response.AddHeader("payload-session", "0011");
					byte[] answer = Encoding.UTF8.GetBytes("answer");
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();

			// Request returns at once, and Done is polled for up to ten seconds.
			var executor = new UnityHttpExecutor();
			var ok = (UnityHttpExecutor.UnityHttpResponse)executor.Request("http://127.0.0.1:" + port + "/ok", Encoding.UTF8.GetBytes("question"), new Dictionary<string, string> { { "Content-Type", "application/json" } });

			Assert.True(SpinWait.SpinUntil(() => ok.Done, 10000));
			Assert.False(ok.Error);
			Assert.Equal(200, ok.Status);
			Assert.Equal("answer", Encoding.UTF8.GetString(ok.Body));
			Assert.Equal("0011", ok.GetHeader("payload-session"));
			Assert.Null(ok.GetHeader("no-such-header"));
			// The recorded line shows the body that was posted and the no-500 header set to True,
			// which the executor adds itself, since only Content-Type was passed.
			Assert.Contains("POST /ok question True application/json", seen);
			listener.Stop();
		}

		// Once the listener has stopped, the same address cannot be reached, so the response ends
		// with Error set and a message filled in.
		HttpResponse unreachable = new UnityHttpExecutor().Request("http://127.0.0.1:" + port + "/ok", new byte[0], new Dictionary<string, string>());
		Assert.True(SpinWait.SpinUntil(() => unreachable.Done, 10000));
		Assert.True(unreachable.Error);
		Assert.False(string.IsNullOrEmpty(unreachable.ErrorMessage));
	}

	static int FreePort()
	{
		// Binding to port 0 lets the system choose a free port, and the probe is stopped so the
		// HttpListener can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}
