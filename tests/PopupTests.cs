/*
 * Drives each popup through the running game by its object path. A GameHarness starts with or
 * without its server, and helpers wait for the logo or stage screen. Each test clicks the calling
 * button, waits for the popup's buttons to appear, answers, and checks labels, ConfigData, GPGSMgr
 * and GameDataManager. Helpers poll frames until a visible object or flag appears instead of
 * sleeping. The server address and Google Play id are set in environment variables by the tests
 * around their harness.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The five popups ConfirmPopup, NetworkErrorPopup, NickCountryChangePopup, NickNameErrorPopup and
/// LogoutPopup, each opened by its caller's job and answered with its buttons.
/// </summary>
public class PopupTests
{
	/// <summary>
	/// A missing path gives false here, while Label below throws, since Find's null result has no
	/// component to read.
	/// </summary>
	static bool Has(string path) { return EngineHost.Find(path) != null; }

	static string Label(string path) { return EngineHost.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Hands GameHarness.Until twice the given seconds, so the default 15 allows 30.
	/// </summary>
	static bool Until(Func<bool> done, double seconds = 15)
	{
		return GameHarness.Until(done, (float)seconds * 2f);
	}

	/// <summary>Clicks, then runs frames until the popup that answers is up and updating.</summary>
	static void Click(string path, string next)
	{
		// The path is the assertion message, so a failed click names the button that could not be
		// clicked.
		Assert.True(EngineHost.Click(path), path);
		Assert.True(Until(() => Has(next)), next);
		// Three frames let the new popup run its updates before the caller reads or clicks it.
		EngineHost.Frames(3);
	}

	/// <summary>
	/// Waits for the logo scene, then runs five more frames before the test touches it.
	/// </summary>
	static void ToLogo(GameHarness game)
	{
		Assert.True(Until(() => game.CurrentScene == SceneType.LogoScene));
		EngineHost.Frames(5);
	}

	static void ToStage(GameHarness game, string loginButton)
	{
		ToLogo(game);
		// The start's probe of the server answers in real time (the player waits 3 s for it).
		Assert.True(Until(() => GameDataManager.instance.m_bNetworkConnect));
		// The login button is pressed only once the probe has connected. The stage screen counts
		// as reached once its profile button exists.
		Assert.True(EngineHost.Click("LogoSceneUI/LoginObject/" + loginButton));
		Assert.True(Until(() => game.CurrentScene == SceneType.StageScene && Has("StageSceneUI/TopView/ProfileBtn")));
		EngineHost.Frames(5);
	}

	[Fact]
	public void EscapeOnLoginScreenAsksToQuit_NoStays_YesQuits()
	{
		using (var game = new GameHarness(withServer: false))
		{
			ToLogo(game);

			// Escape on the logo screen opens ConfirmPopup with the gameExit message.
			EngineHost.Key(KeyCode.Escape);
			Assert.True(Until(() => Has("ConfirmPopup(Clone)/Popup/NoBtn")));
			Assert.Equal("gameExit", Label("ConfirmPopup(Clone)/Popup/MessageText/Text"));
			// LogoSceneUI is already present, so this waits only for the click and three frames.
			// The next lines check that No closed the popup without a quit request.
			Click("ConfirmPopup(Clone)/Popup/NoBtn", "LogoSceneUI");
			EngineHost.Frames(2);
			Assert.False(Has("ConfirmPopup(Clone)"));
			Assert.False(EngineHost.QuitRequested);

			EngineHost.Key(KeyCode.Escape);
			Assert.True(Until(() => Has("ConfirmPopup(Clone)/Popup/YesBtn")));
			// Yes sets the quit request at once, with no frames run in between.
			EngineHost.Click("ConfirmPopup(Clone)/Popup/YesBtn");
			Assert.True(EngineHost.QuitRequested);
		}
	}

	[Fact]
	public void FirstStartWithServerDown_RetryReachesServer_ThenGuestLoginGoesOn()
	{
		using (var game = new GameHarness(withServer: false))
		{
			ToLogo(game);
			// With no server the start's probe fails, so the guest button opens NetworkErrorPopup
			// with a retry button instead of logging in.
			Assert.False(GameDataManager.instance.m_bNetworkConnect);

			Click("LogoSceneUI/LoginObject/GuestButton", "NetworkErrorPopup(Clone)/Popup/YesBtn");
			Assert.Equal("networkError", Label("NetworkErrorPopup(Clone)/Popup/MessageText/Text"));
			Assert.Equal("retry", Label("NetworkErrorPopup(Clone)/Popup/YesBtn/Text"));

			// The server comes up; Yes retries the connection through LogoScene's delegate.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameHarness.ServerPort());
			Assert.True(EngineHost.Click("NetworkErrorPopup(Clone)/Popup/YesBtn"));
			// The retry sets the connect flag, and the popup has closed by then. Guest login then
			// reaches the stage screen.
			Assert.True(Until(() => GameDataManager.instance.m_bNetworkConnect));
			Assert.False(Has("NetworkErrorPopup(Clone)"));

			Assert.True(EngineHost.Click("LogoSceneUI/LoginObject/GuestButton"));
			Assert.True(Until(() => game.CurrentScene == SceneType.StageScene));
		}
	}

	[Fact]
	public void ProfileOpensHub_ShowsAccount_OpensNicknameAndCountry_RefusesDuringWait()
	{
		using (var game = new GameHarness())
		{
			ToStage(game, "GuestButton");
			const string hub = "NickCountryChangePopup(Clone)/Popup/";

			// The hub shows the logged-in nickname with a guest's USER- prefix, the country Korea,
			// and an empty wait label while no change is pending.
			Click("StageSceneUI/TopView/ProfileBtn", hub + "CloseBtn");
			Assert.Equal(GameDataManager.instance._nickname, Label(hub + "NicknameView/NickLabel"));
			Assert.StartsWith("USER-", Label(hub + "NicknameView/NickLabel"));
			Assert.Equal("Korea", Label(hub + "CountryView/CountryLabel"));
			Assert.Equal("", Label(hub + "NicknameView/TimeLabel"));

			// Nickname entry, and its close comes back to the hub.
			Click(hub + "NicknameView/ChangeBtn", "NicknameChangePopup(Clone)/Popup/NoBtn");
			// The nickname entry replaces the hub. Closing it with No reopens the hub, found by
			// its country button, and the country popup's close does the same.
			Assert.False(Has("NickCountryChangePopup(Clone)"));
			Click("NicknameChangePopup(Clone)/Popup/NoBtn", hub + "CountryView/ChangeBtn");

			Click(hub + "CountryView/ChangeBtn", "CountryChangePopup(Clone)/Popup/CloseBtn");
			Click("CountryChangePopup(Clone)/Popup/CloseBtn", hub + "CloseBtn");

			// While the wait from the last change runs, the hub shows it and stays.
			GameDataManager.instance._nicknameTime = 90f;
			EngineHost.Frame();
			Assert.Equal("01:30", Label(hub + "NicknameView/TimeLabel"));
			// The click succeeds but opens nothing: the hub stays and no entry popup appears.
			Assert.True(EngineHost.Click(hub + "NicknameView/ChangeBtn"));
			EngineHost.Frames(3);
			Assert.True(Has(hub + "CloseBtn"));
			Assert.False(Has("NicknameChangePopup(Clone)"));

			Assert.True(EngineHost.Click(hub + "CloseBtn"));
			EngineHost.Frames(2);
			Assert.False(Has("NickCountryChangePopup(Clone)"));
		}
	}

	[Fact]
	public void ShortNicknameIsRefused_OkReturnsToEntry()
	{
		using (var game = new GameHarness(withServer: false))
		{
			ToLogo(game);
			// Opened straight from PopupManager on the logo screen with no server running, so the
			// refusal here comes without a reply.
			GLS.Inst.PopupMgr.ShowPopup(PopupType.NicknameChange);
			Assert.True(Until(() => Has("NicknameChangePopup(Clone)/Popup/Input")));
			EngineHost.Frames(3);

			Assert.True(EngineHost.TypeText("NicknameChangePopup(Clone)/Popup/Input", "ab!"));
			EngineHost.Frame();
			// "ab!" is refused with nickNameError before any confirmation popup opens.
			Click("NicknameChangePopup(Clone)/Popup/YesBtn", "NickNameErrorPopup(Clone)/Popup/YesBtn");
			Assert.Equal("nickNameError", Label("NickNameErrorPopup(Clone)/Popup/MessageText/Text"));
			Assert.False(Has("NicknameConfirmPopup(Clone)"));

			// OK closes the error and brings the entry's input back into view.
			Click("NickNameErrorPopup(Clone)/Popup/YesBtn", "NicknameChangePopup(Clone)/Popup/Input");
			EngineHost.Frames(2);
			Assert.False(Has("NickNameErrorPopup(Clone)"));
		}
	}

	[Fact]
	public void GooglePlaySwitchWhileSignedIn_NoBackToSettings_YesSignsOutWipesAndGoesToLogin()
	{
		// GAME_GPG_REFUSE is cleared before the harness starts.
		Environment.SetEnvironmentVariable("GAME_GPG_REFUSE", null);
		// A Play id of its own: the server keeps the accounts other tests signed in.
		Environment.SetEnvironmentVariable("GAME_GPG_ID", "g-" + Guid.NewGuid().ToString("N"));
		using (var game = new GameHarness())
		{
			// Signing in with the Google Play button sets GPGSMgr.bLogin and the GOOGLE_PLAY login
			// state.
			ToStage(game, "GooglePlayButton");
			Assert.True(GLS.Inst.GPGSMgr.bLogin);
			Assert.Equal(GLConst.E_LOGIN_STATE.GOOGLE_PLAY, GLS.Inst.ConfigData.LOGINState);
			const string logout = "LogoutPopup(Clone)/Popup/";

			// Settings' on switch opens LogoutPopup. No returns to settings and keeps the sign-in.
			Click("StageSceneUI/MenuView/SettingsBtn", "SettingsPopup(Clone)/Popup/GooglePlayView/OnSprite");
			Click("SettingsPopup(Clone)/Popup/GooglePlayView/OnSprite", logout + "NoBtn");
			Click(logout + "NoBtn", "SettingsPopup(Clone)/Popup/GooglePlayView/OnSprite");
			Assert.True(GLS.Inst.GPGSMgr.bLogin);

			Click("SettingsPopup(Clone)/Popup/GooglePlayView/OnSprite", logout + "YesBtn");
			// Yes signs out and leaves for the logo screen, which counts as reached once the guest
			// button is back.
			Assert.True(EngineHost.Click(logout + "YesBtn"));
			Assert.True(Until(() => game.CurrentScene == SceneType.LogoScene && Has("LogoSceneUI/LoginObject/GuestButton")));

			// The sign-out resets the login state to NONE and empties the user id, the nickname
			// and the network cookie.
			Assert.False(GLS.Inst.GPGSMgr.bLogin);
			Assert.Equal(GLConst.E_LOGIN_STATE.NONE, GLS.Inst.ConfigData.LOGINState);
			Assert.Equal("", GLS.Inst.ConfigData.USERId);
			Assert.Equal("", GameDataManager.instance._nickname);
			Assert.Null(Network.Common.Variables.cookie);
			Assert.False(Has("LogoutPopup(Clone)"));
		}
		// Cleared after the harness is disposed, so later tests do not get this Play id.
		Environment.SetEnvironmentVariable("GAME_GPG_ID", null);
	}
}
