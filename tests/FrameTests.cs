using UnityEngine;
using Xunit;

public class FrameTests
{
	[Fact]
	public void StartRunsStartSceneThenLogoSceneWithLoginButtons()
	{
		using (var game = new GameHarness(withServer: false))
		{
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.LogoScene));
			Assert.NotNull(EngineHost.Find("GLS/UIRoot/LogoSceneUI/LoginObject/GuestButton"));
			Assert.NotNull(EngineHost.Find("GLS/UIRoot/LogoSceneUI/LoginObject/GooglePlayButton"));
		}
	}
}
