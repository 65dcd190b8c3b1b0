using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The five lessons as the player runs them: LessonPopup, the steps GameUIManager and GameManager
/// script on the lesson deals, TutorialComplePopup; the reward of a first completion (online, and
/// given offline then uploaded from the stage screen), the round that follows it, and the skip.
/// </summary>
public class LessonTests
{
	const string NEXT = "GameSceneUI/TutotialView/TouchNext";
	const string SKIP = "GameSceneUI/TutotialView/SpeechkView/SpeechkBox/Skip";
	const string DONE = "TutorialComplePopup(Clone)/Popup/CloseSprite";
	const string REWARD = "ItemBuyResultPopup(Clone)/Popup/CloseBtn";
	static readonly string[] Buttons = { "BasicSprite", "CardsSprite", "WildCardSprite", "UnlockSprite", "UndoSprite" };
	static readonly string[] AllDone = { "TUTORIALBasic", "TUTORIALCards", "TUTORIALWildCard", "TUTORIALUnlock", "TUTORIALUndo" };

	// Each lesson as the player plays it: seconds to wait, then TouchNext, a tap on a column or the
	// stock, or an item button.
	static readonly string[] Scripts =
	{
		"1.2 next|3.2 next|2.2 next|1.2 next|1.2 next|0.2 deck_1|0.5 deck_1|3 dealer|0.6 deck_3|2.5 next",
		"1.2 next|1.2 next|1.2 next|4.2 next|0.2 deck_1|1.5 next|1.2 next|0.2 deck_1|0.5 deck_3|2.5 next",
		"0.2 WildCardSprite|0.2 deck_4|3.5 next",
		"2.2 next|0.2 UnlockSprite|2.5 next",
		"2.2 next|0.2 deck_1|0.6 UndoSprite|3.2 next",
	};

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void LessonRunsFromLessonPopupToItsEnd(int lesson)
	{
		// LessonPopup offers lessons 2 to 5 once they are done, so those run here as repeats.
		using (GameHarness game = lesson == 0 ? StageScreen() : StageScreen(AllDone))
		{
			GameDataManager.instance._nowItem = new int[] { 2, 3, 4 };
			int beans = GameDataManager.instance._nowCoffeeBean;
			if (lesson > 0)
			{
				Assert.True(EngineHost.Click("StageSceneUI/MenuView/LessonBtn"));
			}
			string button = "LessonPopup(Clone)/Popup/" + Buttons[lesson] + "/OnSprite";
			Assert.True(game.RunUntil(() => EngineHost.Find(button) != null));
			Assert.True(EngineHost.Click(button));

			GameUIManager ui = Enter(game);
			// Only a player who did the basic lesson before this session may skip.
			Assert.Equal(lesson > 0, EngineHost.Find(SKIP) != null);
			Play(game, lesson);

			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene));
			Assert.False(GameDataManager.instance.m_bTutorialStart);
			Assert.True(GLS.Inst.ConfigData.TUTORIALBasic);
			Assert.Equal(new int[] { 2, 3, 4 }, GameDataManager.instance._nowItem);
			Assert.Equal(beans, GameDataManager.instance._nowCoffeeBean);
			Assert.NotNull(EngineHost.Find("StageSceneUI/ReadyPopup"));
		}
	}

	[Fact]
	public void FirstCompletionRewardsOnceAndTheChosenStageStartsOnItsColumns()
	{
		using (GameHarness game = StageScreen("TUTORIALBasic"))
		{
			// The player had a seven-column stage chosen; the lesson plays on six.
			GameDataManager.instance.m_nChapterSelect = 2;
			GameDataManager.instance.m_nStageSelect = 0;
			int beans = GameDataManager.instance._nowCoffeeBean;
			StartLesson(1);
			GameUIManager ui = Enter(game);
			Assert.Equal(6, ui.m_GameScene.GameMgr.deckSlot.Length);
			Play(game, 1);

			Assert.True(Online(game, () => EngineHost.Find(REWARD) != null));
			Assert.Equal(beans + 300 - GameDataManager.instance.StageGoldMinus(), GameDataManager.instance._nowCoffeeBean);
			Assert.True(EngineHost.Click(REWARD));
			Assert.True(GLS.Inst.ConfigData.TUTORIALCards && GLS.Inst.ConfigData.TUTORIALUndo);
			Assert.False(GLS.Inst.ConfigData.TUTORIALCardsReward);

			GameManager gm = ui.m_GameScene.GameMgr;
			Assert.Equal(GameSceneState.GameReady, ui.m_GameScene.GameState);
			Assert.Equal(7, gm.deckSlot.Length);
			for (int c = 0; c < 7; c++)
			{
				Assert.Equal(GameDataManager.instance.m_nRowTotal[c], gm.deckSlot[c].CardCount);
			}
		}
	}

	[Fact]
	public void RewardGivenOfflineIsUploadedOnceFromTheStageScreen()
	{
		using (GameHarness game = StageScreen("TUTORIALBasic", "TUTORIALCards"))
		{
			int beans = GameDataManager.instance._nowCoffeeBean;
			StartLesson(3);
			GameUIManager ui = Enter(game);
			GameDataManager.instance.m_bNetworkConnect = false;
			Play(game, 3);

			Assert.True(game.RunUntil(() => EngineHost.Find(REWARD) != null));
			Assert.True(GLS.Inst.ConfigData.TUTORIALUnlockReward);
			Assert.Equal(beans + 300, GameDataManager.instance._nowCoffeeBean);
			Assert.True(EngineHost.Click(REWARD));

			// Back online, the player leaves the round for the stage screen, which sends the reward.
			// The server answers the first send with the update code: the reward is sent again.
			GameDataManager.instance.m_bNetworkConnect = true;
			try
			{
				Server.GameServer.ForceUpdate = true;
				ui.m_GameScene.SceneChange();
				Assert.True(Online(game, () => EngineHost.LogLines.Contains("ShopBuyCallBack")));
			}
			finally
			{
				Server.GameServer.ForceUpdate = false;
			}
			Assert.True(Online(game, () => game.CurrentScene == SceneType.StageScene && !GLS.Inst.ConfigData.TUTORIALUnlockReward));
			Online(game, () => false, 2f);
			Assert.Equal(beans + 300, GameDataManager.instance._nowCoffeeBean);
		}
	}

	[Fact]
	public void StartingTheThirdStageFirstRunsTheWildCardLessonThenTheStage()
	{
		using (GameHarness game = StageScreen("TUTORIALBasic"))
		{
			GameDataManager.instance._openStage[0] = 1;
			int beans = GameDataManager.instance._nowCoffeeBean;
			foreach (string button in new[] { "ChapterView/Chapter_1", "StageView/StageList/Stage_3", "ReadyPopup/Popup/StartBtn" })
			{
				Assert.True(EngineHost.Click("StageSceneUI/" + button), button);
				game.Run(0.6f);
			}
			GameUIManager ui = Enter(game);
			Assert.Equal(2, GameDataManager.instance.m_nTutotialIndex);
			Play(game, 2);

			Assert.True(Online(game, () => EngineHost.Find(REWARD) != null));
			Assert.True(EngineHost.Click(REWARD));
			Assert.True(GLS.Inst.ConfigData.TUTORIALWildCard);
			Assert.Equal(-1, GameDataManager.instance.m_nTutotialIndex);
			Assert.Equal(2, GameDataManager.instance.m_nStageSelect);
			Assert.Equal(beans + 300 - GameDataManager.instance.StageGoldMinus(), GameDataManager.instance._nowCoffeeBean);
			Assert.Equal(GameSceneState.GameReady, ui.m_GameScene.GameState);
		}
	}

	[Fact]
	public void SkipAsksThenEndsTheLessonAndGivesTheItemsBack()
	{
		using (GameHarness game = StageScreen("TUTORIALBasic"))
		{
			GameDataManager.instance._nowItem = new int[] { 2, 3, 4 };
			Assert.True(EngineHost.Click("StageSceneUI/MenuView/LessonBtn"));
			Assert.True(game.RunUntil(() => EngineHost.Find("LessonPopup(Clone)/Popup/BasicSprite/OnSprite") != null));
			Assert.True(EngineHost.Click("LessonPopup(Clone)/Popup/BasicSprite/OnSprite"));
			GameUIManager ui = Enter(game);
			Assert.Equal(new int[] { 0, 0, 0 }, GameDataManager.instance._nowItem);

			// Declined, the lesson goes on as it was: the stock stays shut during the opening.
			Assert.True(EngineHost.Click(SKIP));
			Assert.True(game.RunUntil(() => EngineHost.Find("ConfirmPopup(Clone)/Popup/NoBtn") != null));
			Assert.True(EngineHost.Click("ConfirmPopup(Clone)/Popup/NoBtn"));
			Assert.True(EngineHost.Tap("TimeAttack/Up/dealer/Card(Clone)"));
			EngineHost.Seconds(1f);
			Assert.Equal(1, ui.m_GameScene.GameMgr.lockSlot[0].CardCount);

			Assert.True(EngineHost.Click(SKIP));
			Assert.True(game.RunUntil(() => EngineHost.Find("ConfirmPopup(Clone)/Popup/YesBtn") != null));
			Assert.True(EngineHost.Click("ConfirmPopup(Clone)/Popup/YesBtn"));

			Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.StageScene));
			Assert.False(GameDataManager.instance.m_bTutorialStart);
			Assert.Equal(new int[] { 2, 3, 4 }, GameDataManager.instance._nowItem);
			Assert.NotNull(EngineHost.Find("StageSceneUI/ReadyPopup"));
		}
	}

	/// <summary>A guest on the stage screen, with the named ConfigData flags set before the game starts.</summary>
	static GameHarness StageScreen(params string[] flags)
	{
		GameHarness game = new GameHarness(start: false);
		foreach (string flag in flags)
		{
			PlayerPrefs.SetInt(flag, 1);
		}
		game.Start();
		Assert.True(Online(game, () => GameDataManager.instance.m_bNetworkConnect && EngineHost.Find("LogoSceneUI/LoginObject/GuestButton") != null));
		Assert.True(EngineHost.Click("LogoSceneUI/LoginObject/GuestButton"));
		Assert.True(Online(game, () => game.CurrentScene == SceneType.StageScene, 30f));
		Online(game, () => false, 1f);
		return game;
	}

	static bool Online(GameHarness game, System.Func<bool> done, float seconds = 20f)
	{
		return game.RunUntil(done, seconds);
	}

	/// <summary>
	/// What LessonPopup's lesson buttons and a stage's first lesson do (StageScene.GameStart).
	/// </summary>
	static void StartLesson(int index)
	{
		SceneBase[] scenes = (SceneBase[])typeof(SceneManager).GetField("m_Scenes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GLS.Inst.SceneMgr);
		GameDataManager.instance.m_bTutorialStart = true;
		GameDataManager.instance.m_nTutotialIndex = index;
		((StageScene)scenes[(int)SceneType.StageScene]).TutorialGameStart();
	}

	/// <summary>The lesson's round, once its first step has begun.</summary>
	static GameUIManager Enter(GameHarness game)
	{
		Assert.True(game.RunUntil(() => game.CurrentScene == SceneType.GameScene));
		GameUIManager ui = EngineHost.Find("UIRoot/GameSceneUI").GetComponent<GameUIManager>();
		Assert.True(game.RunUntil(() => ui.m_nTutorialOnce));
		return ui;
	}

	/// <summary>Plays the lesson's script and closes TutorialComplePopup.</summary>
	static void Play(GameHarness game, int lesson)
	{
		foreach (string move in Scripts[lesson].Split('|'))
		{
			string[] part = move.Split(' ');
			EngineHost.Seconds(float.Parse(part[0], CultureInfo.InvariantCulture));
			bool done;
			if (part[1] == "next")
			{
				done = EngineHost.Click(NEXT);
			}
			else if (part[1] == "dealer")
			{
				done = EngineHost.Tap("TimeAttack/Up/dealer/Card(Clone)");
			}
			else if (part[1].StartsWith("deck_"))
			{
				done = EngineHost.Tap("TimeAttack/Down_6/" + part[1] + "/Card(Clone)");
			}
			else
			{
				done = EngineHost.Click("GameSceneUI/ItemView/" + part[1]);
			}
			Assert.True(done, move);
		}
		Assert.True(game.RunUntil(() => EngineHost.Find(DONE) != null, 1f));
		Assert.True(EngineHost.Click(DONE));
	}
}
