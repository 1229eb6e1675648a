using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as the Player runs it: its scene (GameScene.Load) on a manual clock, in a fresh data
/// folder, against the server stand-in on a free loopback port. Tests that use it belong to the
/// "Engine" collection, since the engine's state is static.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly GameServer.Server Server;
	/// <summary>Every message the game logs during the run (links opened, Java calls, Facebook shares).</summary>
	public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();
	readonly string m_dataDir;

	public GameRun()
	{
		EngineLoop.Reset();
		// A new process: the emoji catalogue loads again (it loads once a process).
		typeof(EmojiDB).GetField("initializing", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		Spitfire.AchievementMethods.newlyCompletedAchievements.Clear();
		Spitfire.AchievementMethods.achievementList = null;
		// The ad set-up starts empty too, so no ad counted in an earlier run counts toward today's cap.
		ObvoTec.AdSupport.Clear();
		m_dataDir = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_dataDir);
		Server = new GameServer.Server(GameServer.Server.FreePort());
		Server.Start();
		Ruzzle.Environment.Instance.parameters.First(p => p.key == "apiURL" && p.environment == Ruzzle.Environment.Instance.type)
			.value = "http://127.0.0.1:" + Server.Port + "/api/";
		ClearListeners();
		UnityEngine.Debug.Logged += KeepLog;
		GameScene.Load();
	}

	void KeepLog(string message, string stack, LogType type)
	{
		lock (Log) Log.Add(message);
	}

	// A new start of the program has no listeners on the static events where the wallet counters, the shop and the dashboard's list stay registered.
	static void ClearListeners()
	{
		typeof(Spitfire.GameMethods).GetField("GameListRefreshedEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		foreach (string name in new[] { "CoinWalletRefreshedEvent", "InkWalletRefreshedEvent", "ChipWalletRefreshedEvent", "CommerceDetailsReadEvent" })
			typeof(Spitfire.CommerceMethods).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>Runs frames (a 30th of a second each) until the condition holds; the server answers in real time.</summary>
	public void RunUntil(Func<bool> condition, float seconds = 20f)
	{
		for (float t = 0f; !condition(); t += 1f / 30f)
		{
			Assert.True(t < seconds, "timed out");
			EngineLoop.Step(1f / 30f);
			Thread.Sleep(2);
		}
	}

	public void Run(float seconds)
	{
		float end = Time.time + seconds;
		RunUntil(() => Time.time >= end, seconds + 1f);
	}

	/// <summary>Starts the game again against the same server: with keepData the stored settings stay, else they are wiped as by a reinstall on the same device.</summary>
	public void Relaunch(bool keepData)
	{
		EngineLoop.Reset();
		if (!keepData)
		{
			PlayerPrefs.DeleteAll();
			foreach (string dir in Directory.GetDirectories(m_dataDir)) Directory.Delete(dir, true);
		}
		ClearListeners();
		GameScene.Load();
	}

	/// <summary>Puts a handler in the server stand-in's place for one path, as a server that answers it otherwise, and gives back the one it had.</summary>
	public Func<GameServer.Call, Newtonsoft.Json.Linq.JToken> Route(string path, Func<GameServer.Call, Newtonsoft.Json.Linq.JToken> handler)
	{
		var routes = (System.Collections.Generic.Dictionary<string, Func<GameServer.Call, Newtonsoft.Json.Linq.JToken>>)typeof(GameServer.Server)
			.GetField("m_routes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Server);
		var old = routes[path];
		routes[path] = handler;
		return old;
	}

	/// <summary>A server error in answer to any call.</summary>
	public static Newtonsoft.Json.Linq.JToken Refuse(GameServer.Call call)
	{
		throw new GameServer.ServerError("internal error");
	}

	/// <summary>The view on top of the navigation stack.</summary>
	public static T Top<T>() where T : Component
	{
		return Fenlera.NavigationManager.Instance.CurrentView.GetComponent<T>();
	}

	/// <summary>The Facebook stand-in's user (null: nobody), friends and senders of requests ("id:name,..."); a run's end signs out and clears them.</summary>
	public static void FacebookUser(string id, string name, string friends = null, string appRequests = null)
	{
		System.Environment.SetEnvironmentVariable("FB_USER_ID", id);
		System.Environment.SetEnvironmentVariable("FB_USER_NAME", name);
		System.Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
		System.Environment.SetEnvironmentVariable("FB_APP_REQUESTS", appRequests);
	}

	public void Dispose()
	{
		UnityEngine.Debug.Logged -= KeepLog;
		FacebookUser(null, null);
		Facebook.Unity.FB.LogOut();
		EngineLoop.Reset();
		Server.Dispose();
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		try { Directory.Delete(m_dataDir, true); } catch (IOException) { }
	}
}
