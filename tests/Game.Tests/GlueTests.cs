using UnityEngine;
using Xunit;

// The game's own wrapper over the platform's sign-in (Game Center), run through its stand-in.
[Collection("Engine")]
public class GlueTests : EngineTest
{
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
}
