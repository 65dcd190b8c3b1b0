/*
 * Logs in as a guest on a fresh GameHarness and opens the stage screen's settings popup or the
 * profile hub. Each test clicks a switch and checks the ConfigData flags, engine state such as
 * playing AudioSources, OneSignal and WebView, and GameDataManager's account values. Open is the
 * step most tests repeat: click, wait up to three seconds for the expected popup path, then run
 * two frames. Sound sources are read by reflection from SoundManager's private dictionary.
 * Nickname and country changes go through entry, confirmation and the server's reply before the
 * hub returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 10: the settings popup of the stage screen and the account hub, after a guest login
/// against the server stand-in.
/// </summary>
public class SettingsTests
{
	/// <summary>
	/// Path prefix of the settings popup's controls.
	/// </summary>
	const string SETTINGS = "SettingsPopup(Clone)/Popup/";
	/// <summary>
	/// Path prefix of the profile hub's controls.
	/// </summary>
	const string HUB = "NickCountryChangePopup(Clone)/Popup/";

	/// <summary>
	/// Twenty seconds by default, while Open waits three for a popup.
	/// </summary>
	static bool Until(Func<bool> done, float seconds = 20f)
	{
		return GameHarness.Until(done, seconds);
	}

	static void GuestLogin(GameHarness game)
	{
		// The button is pressed once the server's probe has answered, as a player would see it.
		Assert.True(Until(() => GameDataManager.instance.m_bNetworkConnect && EngineHost.Find("LogoSceneUI/LoginObject/GuestButton") != null));
		// Success is judged by the wait below: the stage screen and its settings button must
		// appear.
		EngineHost.Click("LogoSceneUI/LoginObject/GuestButton");
		Assert.True(Until(() => game.CurrentScene == SceneType.StageScene && EngineHost.Find("StageSceneUI/MenuView/SettingsBtn") != null));
	}

	static void Open(string button, string popup)
	{
		// The button or popup path is the assertion message, so a failure names the step that
		// stopped.
		Assert.True(EngineHost.Click(button), button);
		Assert.True(Until(() => EngineHost.Find(popup) != null, 3f), popup);
		// Two frames let the opened popup run its update before it is clicked.
		EngineHost.Frames(2);
	}

	static GameHarness StageScreen()
	{
		GameHarness game = new GameHarness();
		GuestLogin(game);
		return game;
	}

	static AudioSource GlobalSource(GlobalSound clip)
	{
		// Reads SoundManager's private m_GlobalSoundList. Entries are keyed by the GlobalSound
		// name, so a clip with no source throws KeyNotFoundException.
		FieldInfo list = typeof(SoundManager).GetField("m_GlobalSoundList", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((Dictionary<string, AudioSource>)list.GetValue(GLS.Inst.SoundMgr))[clip.ToString()];
	}

	static string Sprite(string path)
	{
		// Throws when the path is missing, since Find then gives null.
		return EngineHost.Find(path).GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void MusicSwitchStopsAndStartsTheMusicAndEffectsSwitchMutesEffects()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			// The logo scene's music is still the one playing on the stage screen. The first click
			// clears MUSICOn and stops it, and the second click starts it again.
			AudioSource music = GlobalSource(GlobalSound.BGMLogoScene);
			Assert.True(music.isPlaying);
			EngineHost.Click(SETTINGS + "MusicView/MusicSprite");
			Assert.False(GLS.Inst.ConfigData.MUSICOn);
			Assert.False(music.isPlaying);
			EngineHost.Click(SETTINGS + "MusicView/MusicSprite");
			Assert.True(music.isPlaying);

			// Effects off: closing the popup makes no click; turning them on again clicks.
			EngineHost.Click(SETTINGS + "SoundEffectsView/EffectsSprite");
			// The switch's sprite shows the off state right after the click.
			Assert.Equal("setting_toggle_circle_off", Sprite(SETTINGS + "SoundEffectsView/OnSprite"));
			EngineHost.Frames(2);
			EngineHost.Click(SETTINGS + "QuitSprite");
			Assert.False(GlobalSource(GlobalSound.button_close).isPlaying);
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			EngineHost.Click(SETTINGS + "SoundEffectsView/EffectsSprite");
			Assert.True(GLS.Inst.ConfigData.SOUNDEFFECTOn);
			// Both checks read the button_close source, so its playing state tells whether a click
			// was sounded.
			Assert.True(GlobalSource(GlobalSound.button_close).isPlaying);
		}
	}

	[Fact]
	public void LanguageChoiceIsStoredAndSwitchesTheLanguage()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			// Opening the language popup waits for its entry named 3. Clicking it stores
			// LOCALIZATIONType 2 and switches Localization to Español at once.
			Open(SETTINGS + "LanguageSprite", "LanguagePopup(Clone)/Popup/NationView/3");
			EngineHost.Click("LanguagePopup(Clone)/Popup/NationView/3");
			Assert.Equal(2, GLS.Inst.ConfigData.LOCALIZATIONType);
			Assert.Equal("Español", Localization.language);
			Open("LanguagePopup(Clone)/Popup/QuitSprite", SETTINGS);

			// The next start keeps the choice.
			game.Restart();
			Assert.Equal(2, GLS.Inst.ConfigData.LOCALIZATIONType);
			Assert.Equal("Español", Localization.language);
		}
	}

	[Fact]
	public void NotificationSwitchSetsThePushSubscription()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			// A new guest starts subscribed. Each click on the switch flips both
			// OneSignal.Subscribed and NOTIFICATIONOn.
			Assert.True(OneSignal.Subscribed);
			EngineHost.Click(SETTINGS + "NotificationView/NotificationSprite");
			Assert.False(OneSignal.Subscribed);
			Assert.False(GLS.Inst.ConfigData.NOTIFICATIONOn);
			EngineHost.Click(SETTINGS + "NotificationView/NotificationSprite");
			Assert.True(OneSignal.Subscribed);
		}
	}

	[Fact]
	public void GooglePlaySwitchSignsInThenOffersLogoutAndOfflineShowsNetworkError()
	{
		// GAME_GPG_REFUSE is cleared before the harness starts.
		Environment.SetEnvironmentVariable("GAME_GPG_REFUSE", null);
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			// The off switch starts sign-in, which must finish within two seconds and leave
			// Social.localUser authenticated.
			EngineHost.Click(SETTINGS + "GooglePlayView/OffSprite");
			Assert.True(Until(() => GLS.Inst.GPGSMgr.bLogin, 2f));
			Assert.True(Social.localUser.authenticated);

			// Settings reopens showing the on switch, whose click offers LogoutPopup. No brings
			// settings back.
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS + "GooglePlayView/OnSprite");
			Open(SETTINGS + "GooglePlayView/OnSprite", "LogoutPopup(Clone)/Popup/NoBtn");
			Open("LogoutPopup(Clone)/Popup/NoBtn", SETTINGS);

			// With the network flag cleared, the same switch opens NetworkErrorPopup and the
			// sign-in stays.
			GameDataManager.instance.m_bNetworkConnect = false;
			Open(SETTINGS + "GooglePlayView/OnSprite", "NetworkErrorPopup(Clone)/Popup/YesBtn");
			Assert.True(GLS.Inst.GPGSMgr.bLogin);
		}
	}

	[Fact]
	public void FacebookLogsInListsTheFriendsAndInvitesOne()
	{
		// Two friends as id:name pairs. Facebook is logged out first, so the friends button must
		// log in before it lists them.
		Environment.SetEnvironmentVariable("GAME_FB_FRIENDS", "7001:Dana,7002:Eve");
		Facebook.Unity.FB.LogOut();
		try
		{
			using (GameHarness game = StageScreen())
			{
				const string LIST = "FriendsPopup(Clone)/Popup/FriendView/FriendList/grid_item/";
				// Waits for the second row, so both friends are listed before the count is read.
				Open("StageSceneUI/MenuView/FriendBtn", LIST + "friend_item_00001");
				Assert.True(Facebook.Unity.FB.IsLoggedIn);
				Assert.Equal(2, GameData.Instance.mFriends.ToList().Count);
				List<string> names = new List<string> {
					EngineHost.Find(LIST + "friend_item_00000/nickName").GetComponent<UILabel>().text,
					EngineHost.Find(LIST + "friend_item_00001/nickName").GetComponent<UILabel>().text };
				// Sorted so the check does not depend on the order of the rows.
				names.Sort();
				Assert.Equal(new[] { "Dana", "Eve" }, names);

				EngineHost.Click(LIST + "friend_item_00000/inviteObj");
				EngineHost.Frame();
				// The invite logs an app request ending in either id, since the first row may hold
				// either friend.
				Assert.Contains(EngineHost.LogLines, l => l.Contains("app request") && (l.EndsWith(" to 7001") || l.EndsWith(" to 7002")));
			}
		}
		finally
		{
			// Cleared in finally, so later tests start without these friends even if this one
			// fails.
			Environment.SetEnvironmentVariable("GAME_FB_FRIENDS", null);
		}
	}

	/// <summary>
	/// Types the name and presses Yes. The confirmation or error popup that answers is left for the
	/// caller to check.
	/// </summary>
	static void ChangeNickname(string name)
	{
		Open(HUB + "NicknameView/ChangeBtn", "NicknameChangePopup(Clone)/Popup/YesBtn");
		EngineHost.TypeText("NicknameChangePopup(Clone)/Popup/Input", name);
		EngineHost.Frame();
		EngineHost.Click("NicknameChangePopup(Clone)/Popup/YesBtn");
		EngineHost.Frames(2);
	}

	[Fact]
	public void NicknameChangeIsSentThenRefusedUntilTheWaitRunsDown()
	{
		using (GameHarness game = StageScreen())
		{
			// An 8-character suffix from a new Guid gives a different name on each run.
			string name = "Nick" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Open("StageSceneUI/TopView/ProfileBtn", HUB);
			ChangeNickname(name);
			// Confirming sends the change. Once the hub is back, the nickname is set in data and
			// in the top bar, and a wait has started.
			Open("NicknameConfirmPopup(Clone)/Popup/YesBtn", HUB);
			Assert.Equal(name, GameDataManager.instance._nickname);
			Assert.Equal(name, EngineHost.Find("StageSceneUI/TopView/NicknameLabel").GetComponent<UILabel>().text);
			Assert.True(GameDataManager.instance._nicknameTime > 0);

			// While that wait runs, the change button opens no entry.
			EngineHost.Click(HUB + "NicknameView/ChangeBtn");
			EngineHost.Frames(3);
			Assert.Null(EngineHost.Find("NicknameChangePopup(Clone)"));

			// One second of wait and 1.5 s of play run it down to exactly zero, after which the
			// entry opens again.
			GameDataManager.instance._nicknameTime = 1f;
			EngineHost.Seconds(1.5f);
			Assert.Equal(0f, GameDataManager.instance._nicknameTime);
			Open(HUB + "NicknameView/ChangeBtn", "NicknameChangePopup(Clone)/Popup/YesBtn");
		}
	}

	[Fact]
	public void NicknameTheServerStillRefusesRestoresTheWait()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/TopView/ProfileBtn", HUB);
			ChangeNickname("Nick" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Open("NicknameConfirmPopup(Clone)/Popup/YesBtn", HUB);
			// The name the server accepted, kept to check that it survives the refused change.
			string name = GameDataManager.instance._nickname;

			// The local wait lost (as after a reinstall): the server answers 15 with its own wait.
			GameDataManager.instance._nicknameTime = 0f;
			ChangeNickname("Other" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Open("NicknameConfirmPopup(Clone)/Popup/YesBtn", HUB);
			// The refused change keeps the old name and takes over the server's wait of more than
			// 80000 seconds.
			Assert.Equal(name, GameDataManager.instance._nickname);
			Assert.True(GameDataManager.instance._nicknameTime > 80000f);
		}
	}

	[Fact]
	public void NicknameOfThreeBytesAfterFilteringGivesTheNicknameError()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/TopView/ProfileBtn", HUB);
			ChangeNickname("a b!c");
			// The error popup appears in place of the confirmation, which never opens.
			Assert.NotNull(EngineHost.Find("NickNameErrorPopup(Clone)/Popup/YesBtn"));
			Assert.Null(EngineHost.Find("NicknameConfirmPopup(Clone)"));
		}
	}

	[Fact]
	public void CountryChangeIsSentThenRefusedDuringTheWait()
	{
		using (GameHarness game = StageScreen())
		{
			const string LIST = "CountryChangePopup(Clone)/Popup/CountryView/CountryList/grid_item/";
			Open("StageSceneUI/TopView/ProfileBtn", HUB);
			// The country list is ready once row 3's select object exists. Selecting it and
			// pressing Select opens CountryConfirmPopup.
			Open(HUB + "CountryView/ChangeBtn", LIST + "country_item_00003/selectObj");
			EngineHost.Click(LIST + "country_item_00003/selectObj");
			Open("CountryChangePopup(Clone)/Popup/SelectBtn", "CountryConfirmPopup(Clone)/Popup/YesBtn");
			Open("CountryConfirmPopup(Clone)/Popup/YesBtn", HUB);
			// Row 3 stores the code3 of nation 3, and the stage screen's flag sprite is named by
			// that code.
			Assert.Equal(GameData.Instance.mNations.Get(3).code3, GameDataManager.instance._country);
			Assert.Equal(GameDataManager.instance._country, Sprite("StageSceneUI/TopView/NationSprite"));
			Assert.True(GameDataManager.instance._countryTime > 0);

			// As with the nickname, the change button opens nothing while _countryTime runs.
			EngineHost.Click(HUB + "CountryView/ChangeBtn");
			EngineHost.Frames(3);
			Assert.Null(EngineHost.Find("CountryChangePopup(Clone)"));
		}
	}

	[Fact]
	public void HelpShowsTheHelpPageUntilClosed()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			// The help page opens on a fixed URL, and closing the popup clears WebView.Url.
			Open(SETTINGS + "HelpView/HelpSprite", "WebViewPopup(Clone)/Popup/CloseBtn");
			Assert.Equal("https://support.example/support/home", WebView.Url);
			Open("WebViewPopup(Clone)/Popup/CloseBtn", SETTINGS);
			Assert.Null(WebView.Url);

			// Escape closes the popup, and the page with it.
			Open(SETTINGS + "HelpView/HelpSprite", "WebViewPopup(Clone)/Popup/CloseBtn");
			EngineHost.Key(KeyCode.Escape);
			Assert.True(Until(() => EngineHost.Find("WebViewPopup(Clone)") == null, 3f));
			Assert.Null(WebView.Url);
		}
	}

	[Fact]
	public void AdsSwitchAsksBeforeTurningAdsOffAndTurnsThemOnAtOnce()
	{
		using (GameHarness game = StageScreen())
		{
			Open("StageSceneUI/MenuView/SettingsBtn", SETTINGS);
			// Turning ads off goes through ConfirmPopup, and ADSOn stays set until Yes.
			Open(SETTINGS + "AdsView/AdsSprite", "ConfirmPopup(Clone)/Popup/YesBtn");
			Assert.True(GLS.Inst.ConfigData.ADSOn);
			EngineHost.Click("ConfirmPopup(Clone)/Popup/YesBtn");
			Assert.False(GLS.Inst.ConfigData.ADSOn);
			Assert.Equal("setting_toggle_circle_off", Sprite(SETTINGS + "AdsView/OnSprite"));
			// Yes also sets the stage screen's m_bAdjustAdOff and shows the off sprite.
			Assert.True(GLS.Inst.ADSMgr.m_StageScene.m_bAdjustAdOff);

			// Turning ads back on needs no confirmation: ADSOn is set on the click and no
			// ConfirmPopup appears.
			EngineHost.Click(SETTINGS + "AdsView/AdsSprite");
			Assert.True(GLS.Inst.ConfigData.ADSOn);
			Assert.Null(EngineHost.Find("ConfirmPopup(Clone)"));
		}
	}
}
