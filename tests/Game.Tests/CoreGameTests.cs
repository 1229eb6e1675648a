/*
 * Checks the settings the game reads for its environment: which environment is current, how
 * parameters are looked up by name, how ad configuration keys are built, and how an environment
 * picks or drops its ad configuration id.
 */
using System.Text.RegularExpressions;
using DavinciConnector;
using Ruzzle;
using UnityEngine;
using Xunit;

public class CoreGameTests
{
	[Fact]
	public void SettingsGiveTheParametersOfTheCurrentEnvironment()
	{
		Assert.Equal(EnvironmentType.Development, Ruzzle.Environment.CurrentEnvironmentType);
		Assert.True(Ruzzle.Environment.IsDevelopment());
		// The Production entry for apiURL comes first and is passed over.
		Assert.Equal("http://127.0.0.1:8080/api/", Ruzzle.Environment.GetParameterValue("apiURL"));
		Assert.Equal("on", Ruzzle.Environment.GetParameterValue("debug.log"));
		Assert.Null(Ruzzle.Environment.GetParameterValue("missing"));

		// The shared key has to be exactly 32 hex digits; StringToByteArray reads two digits per
		// byte, so it gives 16 bytes.
		string sharedKey = Ruzzle.Environment.GetParameterValue("sharedKey");
		Assert.Matches(new Regex("^[0-9a-fA-F]{32}$"), sharedKey);
		Assert.Equal(16, Encryption.StringToByteArray(sharedKey).Length);
	}

	[Fact]
	public void AdConfigKeyNamesEnvironmentPlatformAndMarket()
	{
		// The Android key is environment, colon, platform and market run together, colon. The
		// iPhone key leaves out the google market it was passed and carries the tablet flag
		// instead, here False.
		Assert.Equal("Production:Androidamazon:", Ruzzle.Environment.GetCombinedAdConfigKey(EnvironmentType.Production, RuntimePlatform.Android, AndroidMarket.amazon, false));
		Assert.Equal("Staging:IPhonePlayerisTablet:False:", Ruzzle.Environment.GetCombinedAdConfigKey(EnvironmentType.Staging, RuntimePlatform.IPhonePlayer, AndroidMarket.google, false));
	}

	[Fact]
	public void AdConfigIdFallsBackToProductionAndAnEmptyValueRemovesIt()
	{
		Ruzzle.Environment environment = ScriptableObject.CreateInstance<Ruzzle.Environment>();
		environment.type = EnvironmentType.Development;
		environment.androidMarket = AndroidMarket.google;

		environment.SetAdConfig("Production:Androidgoogle:", "production-id");
		Assert.Equal("production-id", environment.GetAdConfigId());

		environment.SetAdConfig("Development:Androidgoogle:", "development-id");
		Assert.Equal("development-id", environment.GetAdConfigId());

		// An empty id removes the Development entry instead of storing it, so the lookup falls
		// back to the Production id and only one entry is left.
		environment.SetAdConfig("Development:Androidgoogle:", "");
		Assert.Equal("production-id", environment.GetAdConfigId());
		Assert.Single(environment.adConfigIds);
	}
}
