using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Spitfire;
using UnityEngine;
using Xunit;

// The game's own wrappers over Facebook and the store, run through the service stand-ins and the
// game server stand-in: a Facebook login through FacebookIntegration and FacebookLogin, and the
// store set up through RuzzleIABManager and IABManager.
[Collection("Engine")]
public class GlueTests : EngineTest
{
	readonly GameServer.Server m_server;
	readonly string m_apiUrl;

	public GlueTests()
	{
		GameRun.FacebookUser(null, null);
		m_server = new GameServer.Server(GameServer.Server.FreePort());
		m_server.Start();
		m_apiUrl = SetParameter("apiURL", "http://127.0.0.1:" + m_server.Port + "/api/");
		FacebookIntegration.profile = null;
		FacebookIntegration.ruzzleUsers = null;
		FacebookIntegration.invitableFriends = null;
	}

	public override void Dispose()
	{
		Facebook.Unity.FB.LogOut();
		GameRun.FacebookUser(null, null);
		SetParameter("apiURL", m_apiUrl);
		m_server.Dispose();
		base.Dispose();
	}

	[Fact]
	public void FacebookLoginIsCancelledWithoutAnIdentityAndRegistersThePlayerWithOne()
	{
		StartSpitfire();
		var facebook = new GameObject("Facebook") { tag = "Facebook" }.AddComponent<FacebookIntegration>();
		var login = new GameObject("Login").AddComponent<FacebookLogin>();
		bool allData = false;
		facebook.onFacebookReceivedAllDataDone = () => allData = true;
		EngineLoop.Step(0.1f);

		login.LoginWithFacebookClicked();
		EngineLoop.Step(0.1f);
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.False(UserMethods.IsLoggedIn);
		Assert.Null(FacebookIntegration.profile);
		Assert.False(allData);

		// The cancelled login left the button usable: the same tap now signs in.
		GameRun.FacebookUser("1000123", "Ann Lee");
		login.LoginWithFacebookClicked();
		Assert.Equal("Ann Lee", FacebookIntegration.profile["name"]);
		Assert.True(allData);
		Assert.Empty(FacebookIntegration.ruzzleUsers);
		Assert.Empty(FacebookIntegration.invitableFriends);

		// The server does not know the Facebook id, so the player is registered under the first
		// name of the profile.
		RunUntil(() => UserMethods.IsLoggedIn, 10000);
		Assert.False(facebook.userDontHaveUsername);
		Assert.Equal("Ann", UserMethods.Player.username);
		Assert.Equal("1000123", UserMethods.Player.facebookId);
	}

	[Fact]
	public void StoreIsSetUpAfterTheLoginAndRestoresNoPremium()
	{
		StartSpitfire();
		new GameObject("IAB").AddComponent<RuzzleIABManager>();
		EngineLoop.Step(0.1f);

		// The commerce details that follow the login list the store products; IABManager maps
		// them to store SKUs, starts the store and asks it for the products and purchases.
		Assert.False(RuzzleIABManager.instance.IsInited());
		UserMethods.RegisterUser("Buyer", "secret", "buyer@example.com", (user, error) => Assert.Null(error));
		RunUntil(() => RuzzleIABManager.instance.IsInited(), 10000);
		Assert.True(RuzzleIABManager.instance.IsInited());
		Assert.Contains("Premium", RuzzleIABManager.instance.productIds);
		Assert.Contains("RuzzleCoinStack1", RuzzleIABManager.instance.productIds);

		// Nothing was bought in the store, so restoring leaves the game without premium.
		RuzzleIABManager.instance.RestoreLegacyPremium();
		Assert.False(UserMethods.IsPremium());
	}

	[Fact]
	public void GameCenterButtonSignsInOnceAndTheSignInIsKept()
	{
		GameObject view = new GameObject("Profile");
		view.AddComponent<RuzzleViewController>();
		ProfileController profile = view.AddComponent<ProfileController>();
		Assert.False(FilePersistantManager.IsGameCenterActive());

		profile.GameCenterClicked();
		Assert.True(FilePersistantManager.IsGameCenterActive());
		Assert.True(Social.localUser.authenticated);
	}

	static void StartSpitfire()
	{
		new GameObject("AdTracker").AddComponent<AdTracker>();
		new GameObject("AndroidPermissions").AddComponent<AndroidPermissions>();
		new GameObject("AndroidFileStorageResolver").AddComponent<AndroidFileStorageResolver>();
		new GameObject("Spitfire").AddComponent<SpitfireGameObject>().InitSpitfire("en_US");
	}

	/// <summary>
	/// Sets a parameter of the build's environment and returns its old value.
	/// </summary>
	static string SetParameter(string key, string value)
	{
		foreach (Ruzzle.EnvironmentParameter parameter in Ruzzle.Environment.Instance.parameters)
		{
			if (parameter.environment == Ruzzle.Environment.Instance.type && parameter.key == key)
			{
				string old = parameter.value;
				parameter.value = value;
				return old;
			}
		}
		throw new InvalidOperationException("no parameter " + key);
	}

	/// <summary>
	/// Runs frames in real time (the server answers on other threads) until done or the time is up.
	/// </summary>
	static void RunUntil(Func<bool> done, int milliseconds)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < milliseconds)
		{
			EngineLoop.Step(0.02f);
			Thread.Sleep(5);
		}
	}
}
