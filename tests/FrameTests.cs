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
			// The session runs on the tracker that GoogleAnalyticsManager instantiated.
			GoogleAnalyticsV4 tracker = GoogleAnalyticsManager.instance.m_GoogleAnalyticsMgr;
			Assert.EndsWith("(Clone)", tracker.gameObject.name);
			Assert.True(tracker.sessionActive);
		}
	}

	// ShowPopup hands the popup back before its LoadPopup runs (an alert is built only by its
	// SetMessageText), and destroying a popup that is already gone, or null, does nothing: here the
	// stale first alert must not clear the second one that its callback opened.
	[Fact]
	public void PopupLoadsAfterItsSetUpAndDestroyingAGonePopupDoesNothing()
	{
		using (var game = new GameHarness(withServer: false))
		{
			PopupManager popups = GLS.Inst.PopupMgr;
			AlertPopup second = null;
			AlertPopup first = (AlertPopup)popups.ShowPopup(PopupType.Alert);
			first.SetMessageText("first", "ok");
			first.SetDelegate(() =>
			{
				second = (AlertPopup)popups.ShowPopup(PopupType.Alert);
				second.SetMessageText("second", "ok");
			});
			EngineHost.Frames(2);
			Assert.Same(first, GameDataManager.instance.basePopup);

			Assert.True(EngineHost.Click("AlertPopup(Clone)/Popup/YesBtn"));
			EngineHost.Frames(2);
			Assert.Same(second, GameDataManager.instance.basePopup);

			popups.DestroyPopup(first);
			popups.DestroyPopup(null);
			Assert.Same(second, GameDataManager.instance.basePopup);
			Assert.True(popups.HasPopup());
		}
	}
}
