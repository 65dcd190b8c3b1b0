/*
 * Drives the whole game through a GameHarness and checks what it keeps in GameDataManager,
 * GameData tables and StageDataManager queues. Play is the shared path into a session: it waits
 * for the logo scene and the connection callback log line, taps the guest button, then waits until
 * the stage scene is up with no loading overlay. Tests that restart first pause the engine, then
 * call Restart with a dead server URL to simulate the server going down. A new GameDataManager or
 * StageDataManager reads back what the previous one saved.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
	const string GUEST = "LogoSceneUI/LoginObject/GuestButton";

	/// <summary>
	/// Forwards to RunUntil, and callers assert its result, so a wait that never succeeds shows up
	/// as a failed Assert.True.
	/// </summary>
	static bool Wait(GameHarness game, Func<bool> done)
	{
		return game.RunUntil(done);
	}

	static void Play(GameHarness game)
	{
		// the connection probe's answer (or failure) is in before the player taps Play
		Assert.True(Wait(game, () => game.CurrentScene == SceneType.LogoScene && EngineHost.LogLines.Contains("isConnectCallBack")));
		Assert.True(EngineHost.Click(GUEST));
		// Play counts as finished only once Find returns null for the loading overlay, not merely
		// when the scene changes.
		Assert.True(Wait(game, () => game.CurrentScene == SceneType.StageScene && EngineHost.Find("GLS/UIRoot/Loading") == null));
	}

	[Fact]
	public void LoginFillsAndSavesTablesAndGoodsAndARestartKeepsThem()
	{
		using (var game = new GameHarness())
		{
			Play(game);
			var data = GameDataManager.instance;
			Assert.NotEmpty(GameData.Instance.mStages.ToList());
			Assert.NotEmpty(GameData.Instance.mShops.ToList());
			Assert.True(data._nowCoffeeBean > 0);
			Assert.Equal(60, data.m_nChapterInStage[0]);
			int beans = data._nowCoffeeBean;
			string nick = data._nickname;
			EngineHost.Pause(true);

			// Beans are read right after Restart and before Play, so they must come from the saved
			// file rather than from a server.
			game.Restart(GameHarness.DeadServerUrl());
			Assert.Equal(beans, GameDataManager.instance._nowCoffeeBean);
			Play(game);
			data = GameDataManager.instance;
			Assert.False(data.m_bNetworkConnect);
			Assert.Equal(beans, data._nowCoffeeBean);
			Assert.Equal(nick, data._nickname);
			// The range is 14340 to 14400 seconds, so the value must sit less than a minute below
			// 4 × 3600.
			Assert.InRange(data._serverDataUpdateTime, 4 * 3600 - 60, 4 * 3600);
			// Each chapter must own exactly 60 stage rows; for example, 5 chapter rows need 300
			// stage rows.
			Assert.Equal(GameData.Instance.mStages.ToList().Count, GameData.Instance.mChapters.ToList().Count * 60);
		}
	}

	[Fact]
	public void SavedFieldsComeBackInANewGameDataManager()
	{
		using (var game = new GameHarness(withServer: false, start: false))
		{
			var data = GameDataManager.instance;
			// The loaded array is expected to be [true, false, true, false, false, false], so
			// index 0 is true in any fresh manager and the array has six entries.
			data._openChapter[2] = true;
			data._openStage[1] = 7;
			data._clearStageStar[1][7] = 3;
			// 123456789012 is larger than an int can hold, so the score must round-trip as a
			// 64-bit value.
			data._clearStageScore[4][99] = 123456789012L;
			data._openCardCollection[3][4] = true;
			data._nowCoffeeBean = 1234;
			data._nowCash = 56;
			data._nowItem[2] = 9;
			data._nickname = "Nick";
			data._country = "FRA";
			data._coffeeBeanTime = 321.5f;
			data._countryTime = 77f;
			data._lastLogoutTime = DateTime.UtcNow.ToBinary();
			// This field is expected to read back as 0, so the stage selection is not part of the
			// save.
			data.m_nStageSelect = 5;
			data.FileGameDataSave();

			// Constructing a new manager loads the file that FileGameDataSave wrote.
			var loaded = new GameDataManager();
			Assert.Equal(new[] { true, false, true, false, false, false }, loaded._openChapter);
			Assert.Equal(7, loaded._openStage[1]);
			Assert.Equal(3, loaded._clearStageStar[1][7]);
			Assert.Equal(123456789012L, loaded._clearStageScore[4][99]);
			Assert.True(loaded._openCardCollection[3][4]);
			Assert.Equal(new[] { 1234, 56, 9 }, new[] { loaded._nowCoffeeBean, loaded._nowCash, loaded._nowItem[2] });
			Assert.Equal("Nick FRA", loaded._nickname + " " + loaded._country);
			Assert.Equal(321.5f, loaded._coffeeBeanTime);
			Assert.Equal(77f, loaded._countryTime);
			Assert.Equal(data._lastLogoutTime, loaded._lastLogoutTime);
			Assert.Equal(0, loaded.m_nStageSelect);
			// The nickname must not appear as plain text in GameDataFile.txt.
			Assert.DoesNotContain("Nick", File.ReadAllText(Path.Combine(game.DataPath, "GameDataFile.txt")));
		}
	}

	[Fact]
	public void GetTakesTheSortNoAndAddOfTheSameSortNoReplaces()
	{
		// ToList returns rows ordered by sortNo, and adding a row with an existing sortNo replaces
		// it: "b" gives way to "c", so the result is "a c". Get returns null for a sortNo that has
		// no row.
		var list = new GameData().mShops;
		list.Add(new DataFormShop { sortNo = 1, index = "b" });
		list.Add(new DataFormShop { sortNo = 0, index = "a" });
		list.Add(new DataFormShop { sortNo = 1, index = "c" });
		Assert.Equal("a c", string.Join(" ", list.ToList().ConvertAll(r => r.index)));
		Assert.Equal("c", list.Get(1).index);
		Assert.Null(list.Get(2));
	}

	[Fact]
	public void PopLeavesTheHeadUntilMetaClearAndTheQueuesSurviveARestart()
	{
		using (var game = new GameHarness(withServer: false, start: false))
		{
			var queues = StageDataManager.instance;
			queues.AddMetaDataSettingTable(Network.Define.SHOP_RECHARGE);
			queues.AddMetaDataSettingTable(Network.Define.RECORDER_SET);
			queues.AddStageRecorderSettingTable(new Network.Common.RequestRecorder { cst_index = 1 });
			queues.AddStageRecorderSettingTable(new Network.Common.RequestRecorder { cst_index = 2 });
			// Pop peeks at the head without removing it, so a second call returns the same entry
			// until MetaClear drops it.
			Assert.Equal(Network.Define.SHOP_RECHARGE, queues.PopMetaDataSettingTable());
			Assert.Equal(Network.Define.SHOP_RECHARGE, queues.PopMetaDataSettingTable());
			Assert.Equal(1, queues.PopStageRecorderSettingTable().cst_index);
			queues.MetaClearMetaDataTable();
			queues.MetaClearStageRecorderTable();

			// A new StageDataManager sees the persisted queues with their cleared heads gone, so
			// only RECORDER_SET and cst_index 2 remain.
			var restarted = new StageDataManager();
			Assert.Equal(Network.Define.RECORDER_SET, restarted.PopMetaDataSettingTable());
			Assert.Equal(2, restarted.PopStageRecorderSettingTable().cst_index);
			restarted.MetaClearMetaDataTable();
			// An empty meta queue pops string.Empty, and an empty recharge queue pops null.
			Assert.Equal(string.Empty, restarted.PopMetaDataSettingTable());
			Assert.Null(new StageDataManager().PopReChargeTable());
		}
	}

	[Fact]
	public void StageCardSettingReadsTheRowOfTheSelectedChapterAndStage()
	{
		using (var game = new GameHarness(withServer: false, start: false))
		{
			// With two chapters of 2 stages each, chapter 1 stage 0 maps to row 1 × 2 + 0 = 2. Row
			// 2 gives row max 6, column_6 = 2, 32 cards, 12 jokers and 2 keys.
			for (int c = 0; c < 2; c++)
				GameData.Instance.mChapters.Add(new DataFormChapter { sortNo = c, stage = "2" });
			for (int r = 0; r < 4; r++)
				GameData.Instance.mStages.Add(new DataFormStage { sortNo = r, tabluea_column_length = (4 + r).ToString(),
					column_0 = "1", column_1 = "2", column_2 = "3", column_3 = "4", column_4 = "5", column_5 = "6", column_6 = r.ToString(),
					out_cards = (30 + r).ToString(), out_jokers = (10 + r).ToString(), out_keys = r.ToString() });
			var data = GameDataManager.instance;
			data.SetStageCardData();
			data.m_nChapterSelect = 1;
			data.m_nStageSelect = 0;
			data.StageCardSetting();
			Assert.Equal(new[] { 6, 2, 32, 12, 2 }, new[] { data.m_nRowMax, data.m_nRowTotal[6], data.m_nCardTotal, data.m_nJokerTotal, data.m_nKeyTotal });
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, data.m_nRowTotal[..6]);
		}
	}

	// The server goes away as a queued record is sent, or after it was taken and before the goods
	// came back: the loading overlay that the stage screen put up comes down again.
	[Theory]
	[InlineData("RecorderCallBack Error", null)]
	[InlineData("GoodsCallBack Error Delay", "MyStageCallBack")]
	public void AFailedUploadOrGoodsRefreshTakesTheLoadingOverlayDown(string failure, string after)
	{
		using (var game = new GameHarness())
		{
			Play(game);
			// The log is cleared under its lock so that lines from the login cannot satisfy the
			// waits below.
			lock (EngineHost.LogLines)
				EngineHost.LogLines.Clear();
			GameHarness.QueueRecord(1, 1);
			// In the goods case, the test waits for MyStageCallBack before killing the server, so
			// the failure hits the goods refresh instead of the upload.
			if (after != null)
				Assert.True(Wait(game, () => EngineHost.LogLines.Contains(after)));
			GLS.Inst.ConfigData.Domain = GameHarness.DeadServerUrl();

			Assert.True(Wait(game, () => EngineHost.LogLines.Contains(failure) && EngineHost.Find("GLS/UIRoot/Loading") == null));
		}
	}

	[Fact]
	public void OfflineRecordAndFreeBeansSurviveARestartAndAreSentWhenTheServerIsBack()
	{
		using (var game = new GameHarness())
		{
			Play(game);
			int serverBeans = GameDataManager.instance._nowCoffeeBean;
			EngineHost.Pause(true);

			// Server down: the free beans, and a round's record as GameUIManager queues it offline.
			game.Restart(GameHarness.DeadServerUrl());
			Play(game);
			// The free-bean timer is zeroed before the free shop button and its sprite are
			// clicked.
			GameDataManager.instance._coffeeBeanTime = 0f;
			EngineHost.Frames(2);
			Assert.True(EngineHost.Click("StageSceneUI/MenuView/FreeShopBtn"));
			EngineHost.Frames(3);
			Assert.True(EngineHost.Click("FreeShopPopup(Clone)/Popup/FreeSprite/OnSprite"));
			// The head of the recharge queue holds the offline free charge, and its first count is
			// the number of beans granted.
			int free = StageDataManager.instance.PopReChargeTable().coffee_bean.history.charge[0].count;
			GameHarness.QueueRecord(1, 1, beansUsed: 100);
			EngineHost.Pause(true);

			game.Restart("http://127.0.0.1:" + GameHarness.ServerPort());
			// After the restart, the meta queue lists the two offline actions in the order they
			// happened: the recharge, then the record.
			Assert.Equal(new[] { Network.Define.SHOP_RECHARGE, Network.Define.RECORDER_SET }, StageDataManager.instance.m_ListMetaDataSettingTable.netWorkUrl);
			Play(game);
			var queues = StageDataManager.instance;
			Assert.True(Wait(game, () => queues.m_ListMetaDataSettingTable.netWorkUrl.Count == 0 && EngineHost.Find("GLS/UIRoot/Loading") == null));
			Assert.Empty(queues.m_ListReChargeSettingTable.reCharge);
			Assert.Empty(queues.m_ListStageRecorderSettingTable.recorder);
			// With, say, 500 server beans and 50 free beans, the expected total is 500 + 50 − 100
			// = 450.
			Assert.Equal(serverBeans + free - 100, GameDataManager.instance._nowCoffeeBean);
			// The stage screen's top bar shows the goods the server sent back.
			Assert.True(Wait(game, () => EngineHost.Find("StageSceneUI/TopView/CoffeeBeanBtn/CountLabel").GetComponent<UILabel>().text == (serverBeans + free - 100).ToString("###,##0")));
			Assert.Equal(0, GameDataManager.instance._openStage[0]);
			// The uploaded record appears as one star on chapter 0, stage 0.
			Assert.Equal(1, GameDataManager.instance._clearStageStar[0][0]);
		}
	}
}
