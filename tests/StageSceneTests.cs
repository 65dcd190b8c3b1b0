/*
 * Tests of the stage screen, each driving the whole game through a fresh GameHarness: a guest
 * login through the logo screen's button, then clicks, key presses and timed frames, with
 * GameDataManager fields set directly where a test needs a given state. Views are found by
 * hierarchy path under the UI prefix, and popups are found as clones under GLS/UIRoot. Every test
 * calls LoginAsGuest first, and a test needs OpenReadyPopup before it can use any ReadyPopup
 * button.
 */
using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage screen (issue 7): StageScene as SceneManager runs it, reached by a guest login through
/// the real buttons against the server stand-in.
/// </summary>
public class StageSceneTests
{
	/// <summary>
	/// The trailing slash lets child names be appended directly, and TrimEnd('/') gives the
	/// StageSceneUI object itself.
	/// </summary>
	const string UI = "GLS/UIRoot/StageSceneUI/";

	// Guest login from the logo screen; the basic lesson counts as done unless asked otherwise
	// (else LessonPopup opens on every load of the screen).
	static void LoginAsGuest(GameHarness game, bool basicLessonDone = true)
	{
		// Waits for both the guest button and the network-connected flag before clicking, within
		// Run's default 20 game seconds.
		Assert.True(Run(() => EngineHost.Find("LogoSceneUI/LoginObject/GuestButton") != null && GameDataManager.instance.m_bNetworkConnect));
		// Set before the click so that the value is in place when the stage screen loads.
		GLS.Inst.ConfigData.TUTORIALBasic = basicLessonDone;
		Assert.True(EngineHost.Click("LogoSceneUI/LoginObject/GuestButton"));
		Assert.True(Run(() => game.CurrentScene == SceneType.StageScene && EngineHost.Find(UI + "ChapterView") != null));
		// Adds the same 0.6 s that Click adds, so the test's first click on the stage screen comes
		// after that pause.
		EngineHost.Seconds(0.6f);
	}

	static bool Run(Func<bool> done, float seconds = 20f)
	{
		// Returns false if the game seconds run out, and every caller asserts on that result.
		return GameHarness.Until(done, seconds);
	}

	// Clicks and lets the 0.5 s input block of chapter/stage/back clicks run out.
	static void Click(string path)
	{
		// The path is the assertion message, so a failed click names the button that was missed.
		Assert.True(EngineHost.Click(path), path);
		EngineHost.Seconds(0.6f);
	}

	static void OpenReadyPopup(int stage)
	{
		// Stage numbers in the paths start at 1, unlike the zero-based data arrays.
		Click(UI + "ChapterView/Chapter_1");
		Click(UI + "StageView/StageList/Stage_" + stage);
		Assert.NotNull(EngineHost.Find(UI + "ReadyPopup/Popup/StartBtn"));
	}

	static string Label(string path)
	{
		return EngineHost.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		return EngineHost.Find(path) != null;
	}

	static SceneBase Scene(SceneType type)
	{
		// Reads SceneManager's private scene array through reflection and indexes it by the
		// SceneType value, so the enum order must match the array order.
		SceneBase[] scenes = (SceneBase[])typeof(SceneManager).GetField("m_Scenes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GLS.Inst.SceneMgr);
		return scenes[(int)type];
	}

	[Fact]
	public void ChaptersAndStagesShowTheirLocksAndStars()
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			Assert.False(Shown(UI + "ChapterView/Chapter_1/LockSprite"));
			Assert.True(Shown(UI + "ChapterView/Chapter_2/LockSprite"));

			// Stages 1 and 2 cleared with 3 and 2 stars: stage 3 is the next to play.
			GameDataManager.instance._openStage[0] = 1;
			// The indexes are zero-based, so [0][0] is chapter 1 stage 1 and [0][1] is stage 2.
			GameDataManager.instance._clearStageStar[0][0] = 3;
			GameDataManager.instance._clearStageStar[0][1] = 2;
			// The chapter is opened after the data is set, so the stage list is built from these
			// values.
			Click(UI + "ChapterView/Chapter_1");
			Assert.Equal("3/3", Label(UI + "StageView/StageList/Stage_1/StarLabel"));
			Assert.Equal("2/3", Label(UI + "StageView/StageList/Stage_2/StarLabel"));
			Assert.False(Shown(UI + "StageView/StageList/Stage_3/LockSprite"));
			Assert.True(Shown(UI + "StageView/StageList/Stage_4/LockSprite"));

			// A locked stage opens no ready popup.
			Click(UI + "StageView/StageList/Stage_4");
			Assert.False(Shown(UI + "ReadyPopup"));

			Click(UI + "StageView/BackBtn");
			Assert.False(Shown(UI + "StageView"));
			// 5 is the 3 + 2 stars set above, and 180 is the chapter total as the label shows it.
			Assert.Equal("5/180", Label(UI + "ChapterView/Chapter_1/StarLabel"));
		}
	}

	[Fact]
	public void StartPaysThePlayAndEntersGameScene()
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			OpenReadyPopup(1);
			int beans = GameDataManager.instance._nowCoffeeBean;
			int cost = GameDataManager.instance.StageGoldMinus();
			// A zero cost would let the bean check below pass without anything being paid.
			Assert.True(cost > 0);

			Click(UI + "ReadyPopup/Popup/StartBtn");
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.GameScene, 5f));
			Assert.Equal(beans - cost, GameDataManager.instance._nowCoffeeBean);
			// Once the round runs, the whole StageSceneUI object is gone.
			Assert.False(Shown(UI.TrimEnd('/')));
			Assert.Equal(0, GameDataManager.instance.m_nChapterSelect);
			Assert.Equal(0, GameDataManager.instance.m_nStageSelect);
		}
	}

	// The round's end (GameManager/GameUIManager set m_nStageSceneChange, then GameScene.SceneChange).
	[Theory]
	[InlineData(1, false, 0, "StageView")]                                          // left the round
	[InlineData(GLConst.E_SCENE_CHANGE_TYPE.GAME_SCENE, false, 0, "ReadyPopup")]    // next stage
	[InlineData(GLConst.E_SCENE_CHANGE_TYPE.CHAPTER_SCENE, true, 0, "ChapterClearPopup(Clone)")]
	[InlineData(GLConst.E_SCENE_CHANGE_TYPE.CHAPTER_SCENE, true, 4, "ChapterComplePopup(Clone)")]
	public void RoundEndBringsBackTheScreenAsked(int change, bool chapterComplete, int chapter, string shown)
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			OpenReadyPopup(1);
			Click(UI + "ReadyPopup/Popup/StartBtn");
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.GameScene, 5f));
			// Gives the game scene half a second before its end is forced below.
			EngineHost.Seconds(0.5f);

			GameDataManager.instance.m_nChapterSelect = chapter;
			GameDataManager.instance.m_nStageSelect = 1;
			// Test data 1 is a raw value that stands for leaving the round, with no enum member
			// named for it.
			GameDataManager.instance.m_nStageSceneChange = change;
			GameDataManager.instance.m_bChapterComplete = chapterComplete;
			((GameScene)Scene(SceneType.GameScene)).SceneChange();
			// Waits for TopView, so the stage screen is built before the popups are looked for.
			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene && Shown(UI + "TopView"), 5f));
			EngineHost.Frames(3);

			// Cloned popups sit under UIRoot while views sit under StageSceneUI, so both places
			// are tried.
			Assert.NotNull(EngineHost.Find("GLS/UIRoot/" + shown) ?? EngineHost.Find(UI + shown));
			// StageView stays open in the "left the round" and "next stage" cases; in the two
			// chapter-end cases only ChapterView is left.
			Assert.Equal(shown == "StageView" || shown == "ReadyPopup", Shown(UI + "StageView"));
			Assert.Equal(shown == "ReadyPopup", Shown(UI + "ReadyPopup"));
			// With chapter 0 and stage 1 selected, the title ends "1-2", which is each zero-based
			// index plus one.
			if (shown == "ReadyPopup")
				Assert.EndsWith("1-2", Label(UI + "ReadyPopup/Popup/TitleLabel"));
			// The chapter-complete flag must read false once the popup has been chosen.
			Assert.False(GameDataManager.instance.m_bChapterComplete);
			// The stage music plays again.
			AudioSource music = (AudioSource)typeof(SoundManager).GetField("m_CurrLoopAudioSrc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GLS.Inst.SoundMgr);
			// Reads SoundManager's private looping source through reflection; the stage screen's
			// music is the clip named BGMLogoScene.
			Assert.Equal("BGMLogoScene", music.clip.name);
			Assert.True(music.isPlaying);
		}
	}

	[Theory]
	[InlineData("TopView/ProfileBtn", "NickCountryChangePopup(Clone)")]
	[InlineData("TopView/CoffeeBeanBtn", "CoffeeBeansPopUp(Clone)")]
	[InlineData("TopView/CashBtn", "CashPopup(Clone)")]
	[InlineData("MenuView/FreeShopBtn", "FreeShopPopup(Clone)")]
	[InlineData("MenuView/SettingsBtn", "SettingsPopup(Clone)")]
	[InlineData("MenuView/LessonBtn", "LessonPopup(Clone)")]
	[InlineData("MenuView/RatingBtn", "RatingPopup(Clone)")]
	[InlineData("ReadyPopup/Popup/WildCardBtn", "WildCardPopup(Clone)")]
	[InlineData("ReadyPopup/Popup/UnlockBtn", "UnlockPopup(Clone)")]
	[InlineData("ReadyPopup/Popup/UndoBtn", "UndoPopup(Clone)")]
	[InlineData("ReadyPopup/Popup/CostBtn", "CostPopup(Clone)")]
	public void EachButtonOpensItsPopup(string button, string popup)
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			// The ready-popup buttons exist only after stage 1's popup is open.
			if (button.StartsWith("ReadyPopup"))
				OpenReadyPopup(1);
			Click(UI + button);
			Assert.True(game.RunUntil(() => Shown("GLS/UIRoot/" + popup), 3f), popup);
		}
	}

	[Fact]
	public void FriendButtonLogsInToFacebookAndOpensTheFriendPopup()
	{
		// Logging out before the game starts makes the friend button go through a Facebook login.
		Facebook.Unity.FB.LogOut();
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			Click(UI + "MenuView/FriendBtn");
			// The popup opens once every friend's picture is loaded (the stand-in's three friends).
			Assert.True(game.RunUntil(() => Shown("GLS/UIRoot/FriendsPopup(Clone)"), 5f));
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			// The scene's count and the stored friend list must both match the three friends.
			Assert.Equal(3, ((StageScene)Scene(SceneType.StageScene)).friendCount);
			Assert.Equal(3, GameData.Instance.mFriends.ToList().Count);
		}
	}

	[Fact]
	public void LockedChapterShowsOneNoticeAndNoStages()
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			Click(UI + "ChapterView/Chapter_2");
			// A second click on the locked chapter must not add a second notice.
			Click(UI + "ChapterView/Chapter_2");
			Assert.Equal("chapterLock", Label(UI + "ChapterUnlockLabel(Clone)"));
			int notices = 0;
			// Counts only the direct children of StageSceneUI, which is where the notice is
			// placed.
			foreach (Transform child in EngineHost.Find(UI.TrimEnd('/')).transform)
				notices += child.name == "ChapterUnlockLabel(Clone)" ? 1 : 0;
			Assert.Equal(1, notices);
			Assert.False(Shown(UI + "StageView"));
			Assert.True(Shown(UI + "ChapterView"));
		}
	}

	[Fact]
	public void TooFewCoffeeBeansOpenTheCoffeeBeansPopupInsteadOfTheRound()
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			OpenReadyPopup(1);
			// One bean short: if the cost is c, the player has c - 1.
			GameDataManager.instance._nowCoffeeBean = GameDataManager.instance.StageGoldMinus() - 1;

			Click(UI + "ReadyPopup/Popup/StartBtn");
			Assert.True(game.RunUntil(() => Shown("GLS/UIRoot/CoffeeBeansPopUp(Clone)"), 3f));
			// Two more seconds check that no late switch to the round follows the popup.
			EngineHost.Seconds(2f);
			Assert.Equal(SceneType.StageScene, game.CurrentScene);
			// The bean count is unchanged, so nothing was charged.
			Assert.Equal(GameDataManager.instance.StageGoldMinus() - 1, GameDataManager.instance._nowCoffeeBean);
		}
	}

	[Fact]
	public void EscapeClosesPopupsThenAsksAndQuits()
	{
		using (var game = new GameHarness())
		{
			// Before the basic lesson the lesson popup opens with the screen.
			LoginAsGuest(game, basicLessonDone: false);
			Assert.True(Shown("GLS/UIRoot/LessonPopup(Clone)"));

			EngineHost.Key(KeyCode.Escape);
			EngineHost.Frames(2);
			Assert.False(Shown("GLS/UIRoot/LessonPopup(Clone)"));
			// The first Escape only closes the lesson popup and leaves no popup open.
			Assert.False(GLS.Inst.PopupMgr.HasPopup());

			EngineHost.Key(KeyCode.Escape);
			// With no popup left, the second Escape asks to exit.
			Assert.True(game.RunUntil(() => Shown("GLS/UIRoot/ConfirmPopup(Clone)/Popup/YesBtn"), 1f));
			Assert.Equal("gameExit", Label("GLS/UIRoot/ConfirmPopup(Clone)/Popup/MessageText/Text"));
			Click("GLS/UIRoot/ConfirmPopup(Clone)/Popup/YesBtn");
			Assert.True(game.RunUntil(() => EngineHost.QuitRequested, 2f));
			// Confirming the exit stamps a logout time.
			Assert.NotEqual(0L, GameDataManager.instance._lastLogoutTime);
		}
	}

	// m_fCheckEscTime (set by leaving a round or by the shop) and the free coffee-bean timer run
	// down on the stage screen.
	[Fact]
	public void StageSceneRunsDownTheEscapeBlockAndTheFreeCoffeeTimer()
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			// A 0.5 s Escape block and a 1 s free-coffee timer, both shorter than the 1.1 s run
			// below.
			GameDataManager.instance.m_fCheckEscTime = 0.5f;
			GameDataManager.instance.m_bFreeCoinGet = false;
			GameDataManager.instance._coffeeBeanTime = 1f;

			// Escape inside the block opens no confirm popup.
			EngineHost.Key(KeyCode.Escape);
			EngineHost.Frames(2);
			Assert.False(GLS.Inst.PopupMgr.HasPopup());
			Assert.False(GameDataManager.instance.m_bFreeCoinGet);

			EngineHost.Seconds(1.1f);
			// The block counts down to exactly 0 and does not go below it.
			Assert.Equal(0f, GameDataManager.instance.m_fCheckEscTime);
			Assert.True(GameDataManager.instance.m_bFreeCoinGet);
			// Once the timer runs out, the free-shop label reads "collect".
			Assert.Equal("collect", Label(UI + "MenuView/FreeShopBtn/TimeLabel"));
			EngineHost.Key(KeyCode.Escape);
			Assert.True(game.RunUntil(() => Shown("GLS/UIRoot/ConfirmPopup(Clone)"), 1f));
		}
	}

	[Fact]
	public void PauseStampsTheLogoutTimeAndResumeAfterRatingYesReadiesTheReward()
	{
		using (var game = new GameHarness())
		{
			LoginAsGuest(game);
			Click(UI + "MenuView/RatingBtn");
			Assert.True(game.RunUntil(() => Shown("GLS/UIRoot/RatingPopup(Clone)"), 3f));
			Click("GLS/UIRoot/RatingPopup(Clone)/Popup/YesBtn");
			// Answering Yes in the rating popup sets the rate to 1, and resuming afterwards raises
			// it to 2.
			Assert.Equal(1, GameDataManager.instance.m_nGooglePlayRate);

			// Zeroed first, so that a stamp written by the pause shows up as a change.
			GameDataManager.instance._lastLogoutTime = 0;
			EngineHost.Pause(true);
			Assert.NotEqual(0L, GameDataManager.instance._lastLogoutTime);
			Assert.Equal(1, GameDataManager.instance.m_nGooglePlayRate);
			EngineHost.Pause(false);
			Assert.Equal(2, GameDataManager.instance.m_nGooglePlayRate);
		}
	}
}
