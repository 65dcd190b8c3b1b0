using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4's login jobs, from the login screen's real buttons against the server stand-in.
/// </summary>
public class LoginTests
{
	/// <summary>
	/// Hierarchy paths of scene objects, as passed to EngineHost.Click and EngineHost.Find.
	/// </summary>
	const string GUEST_BUTTON	= "LogoSceneUI/LoginObject/GuestButton";
	const string GOOGLE_BUTTON	= "LogoSceneUI/LoginObject/GooglePlayButton";
	const string NICKNAME		= "StageSceneUI/TopView/NicknameLabel";

	/// <summary>
	/// Returns false when the condition has not held within the given game seconds; callers wrap it
	/// in Assert.True.
	/// </summary>
	static bool Run(Func<bool> done, float seconds = 20f)
	{
		return GameHarness.Until(done, seconds);
	}

	/// <summary>
	/// Locks the shared log list while searching it, since replies can arrive on other threads.
	/// </summary>
	static bool Logged(string line)
	{
		lock (EngineHost.LogLines)
			return EngineHost.LogLines.Contains(line);
	}

	// The login screen once StartScene's connectivity probe has answered.
	static void AtLoginScreen(GameHarness game)
	{
		// Both must hold: being in LogoScene alone does not mean the probe has answered.
		Assert.True(Run(() => game.CurrentScene == SceneType.LogoScene && Logged("isConnectCallBack")));
	}

	static void ClickToStageScene(GameHarness game, string button)
	{
		AtLoginScreen(game);
		Assert.True(EngineHost.Click(button));
		// Waiting for the nickname label, not only the scene switch, makes sure the stage screen's
		// UI is built before labels are read.
		Assert.True(Run(() => game.CurrentScene == SceneType.StageScene && EngineHost.Find(NICKNAME) != null));
	}

	static string Label(string path)
	{
		// Throws if the path is not found, which fails the test.
		return EngineHost.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void GuestFirstStartSignsInAndReachesStageScene()
	{
		using (var game = new GameHarness())
		{
			ClickToStageScene(game, GUEST_BUTTON);

			Assert.Equal(GLConst.E_LOGIN_STATE.GUEST, GLS.Inst.ConfigData.LOGINState);
			Assert.StartsWith("GST", GLS.Inst.ConfigData.USERId);
			// The nickname is built from the guest id after its "GST" prefix, e.g. "GST42" gives
			// "USER-42".
			Assert.Equal("USER-" + GLS.Inst.ConfigData.USERId.Substring(3), Label(NICKNAME));
			Assert.NotEmpty(GameData.Instance.mStages.ToList());
		}
	}

	[Fact]
	public void GooglePlayFirstStartTakesThePlayNameAsNickname()
	{
		// A unique id per run, so that no account is left over on the server from an earlier run;
		// for id "g-ab12cd34..." the name is "Playerab12cd34".
		string id = "g-" + Guid.NewGuid().ToString("N");
		string name = "Player" + id.Substring(2, 8);
		Environment.SetEnvironmentVariable("GAME_GPG_ID", id);
		Environment.SetEnvironmentVariable("GAME_GPG_NAME", name);
		try
		{
			using (var game = new GameHarness())
			{
				ClickToStageScene(game, GOOGLE_BUTTON);

				Assert.Equal(GLConst.E_LOGIN_STATE.GOOGLE_PLAY, GLS.Inst.ConfigData.LOGINState);
				Assert.Equal(id, GLS.Inst.ConfigData.USERId);
				// The Play id becomes the user id, while the device id still carries the guest
				// "GST" prefix.
				Assert.StartsWith("GST", GLS.Inst.ConfigData.DEVICEId);
				Assert.Equal(name, Label(NICKNAME));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_GPG_ID", null);
			Environment.SetEnvironmentVariable("GAME_GPG_NAME", null);
		}
	}

	// A Play account that reached chapter 5 signs in on a new device: each open chapter's records
	// are fetched in turn and the stage screen follows, also when the server goes away meanwhile.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GooglePlayOnANewDeviceRestoresEveryOpenChapterThenPlays(bool serverGoes)
	{
		Environment.SetEnvironmentVariable("GAME_GPG_ID", "g-" + Guid.NewGuid().ToString("N"));
		try
		{
			using (var game = new GameHarness())
			{
				ClickToStageScene(game, GOOGLE_BUTTON);
				// Queues a cleared record for chapter 5, stage 241; index 4 of _openChapter is
				// that fifth chapter, and the wait also needs the loading overlay to be gone.
				GameHarness.QueueRecord(5, 241);
				Assert.True(Run(() => GameDataManager.instance._openChapter[4] && EngineHost.Find("GLS/UIRoot/Loading") == null));
			}
			// A second harness gets a fresh data folder, so only GAME_GPG_ID ties it to the first
			// account.
			using (var game = new GameHarness())
			{
				AtLoginScreen(game);
				Assert.True(EngineHost.Click(GOOGLE_BUTTON));
				if (serverGoes)
				{
					// After the first stage reply, the domain is pointed where nothing listens, so
					// the remaining chapter fetches fail.
					Assert.True(Run(() => Logged("DataStageCallBack")));
					GLS.Inst.ConfigData.Domain = GameHarness.DeadServerUrl();
				}
				Assert.True(Run(() => game.CurrentScene == SceneType.StageScene && EngineHost.Find(NICKNAME) != null));
				// Chapter 5's first mission shows as cleared only when its records were fetched,
				// so it is false when the server went away.
				Assert.Equal(!serverGoes, GameDataManager.instance._clearStageMission0[4][0]);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_GPG_ID", null);
		}
	}

	[Fact]
	public void ReturningPlayerPlayRefreshesGoodsFromTheServerInTheSameSession()
	{
		using (var game = new GameHarness())
		{
			ClickToStageScene(game, GUEST_BUTTON);
			int serverBeans = GameDataManager.instance._nowCoffeeBean;
			string session = GLS.Inst.ConfigData.SESSIONId;
			// The local value is set to 1 and saved, so after the restart the original count can
			// only come back from the server.
			GameDataManager.instance._nowCoffeeBean = 1;
			GameDataManager.instance.FileGameDataSave();

			game.Restart();
			AtLoginScreen(game);
			// A saved account turns the guest button's label into "play".
			Assert.Equal("play", Label(GUEST_BUTTON + "/Label"));
			ClickToStageScene(game, GUEST_BUTTON);

			Assert.Equal(serverBeans, GameDataManager.instance._nowCoffeeBean);
			// No new sign-in: the restored cookie carried MY_STAGE and GOODS.
			Assert.Equal(session, GLS.Inst.ConfigData.SESSIONId);
		}
	}

	[Fact]
	public void ServerDownOnFirstStartShowsTheNetworkErrorPopup()
	{
		using (var game = new GameHarness(withServer: false))
		{
			AtLoginScreen(game);
			Assert.True(EngineHost.Click(GUEST_BUTTON));
			// The condition never holds, so this just runs one game second of frames; its false
			// result is ignored.
			Run(() => false, 1f);

			Assert.NotNull(EngineHost.Find("NetworkErrorPopup(Clone)/Popup/YesBtn"));
			Assert.Equal(SceneType.LogoScene, game.CurrentScene);
			Assert.Equal(GLConst.E_LOGIN_STATE.NONE, GLS.Inst.ConfigData.LOGINState);
		}
	}

	[Fact]
	public void ServerDownForReturningPlayerPlaysOfflineWithLocalData()
	{
		using (var game = new GameHarness())
		{
			ClickToStageScene(game, GUEST_BUTTON);
			string nickname = Label(NICKNAME);

			// Restarting against a dead URL makes the probe fail, so the saved local data must
			// carry the player on.
			game.Restart(GameHarness.DeadServerUrl());
			ClickToStageScene(game, GUEST_BUTTON);

			Assert.Equal(nickname, Label(NICKNAME));
			Assert.Equal(GLConst.E_LOGIN_STATE.GUEST, GLS.Inst.ConfigData.LOGINState);
		}
	}

	// The probe answers but the requests fail: after the third failure a known player goes on
	// offline.
	[Fact]
	public void RequestsFailingThreeTimesLetAReturningPlayerPlayOffline()
	{
		using (var game = new GameHarness())
		{
			ClickToStageScene(game, GUEST_BUTTON);
			GLS.Inst.ConfigData.Domain = GameHarness.DeadServerUrl();

			game.Restart();
			ClickToStageScene(game, GUEST_BUTTON);

			Assert.Equal(GLConst.E_LOGIN_STATE.GUEST, GLS.Inst.ConfigData.LOGINState);
		}
	}

	// 12 on MY_STAGE (the saved session timer still runs) or on the sign-in itself (it ran out, the
	// dead cookie is sent): the domain and cookie are dropped and the player signs in again.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SessionGoneOnTheServerSignsInAgain(bool timerRanOut)
	{
		using (var game = new GameHarness())
		{
			ClickToStageScene(game, GUEST_BUTTON);
			string user = GLS.Inst.ConfigData.USERId;
			string session = GLS.Inst.ConfigData.SESSIONId;
			if (timerRanOut)
			{
				// A zero expiry marks the saved session timer as run out; it is saved so the
				// restart reads it.
				GameDataManager.instance._serverExpireTime = 0;
				GameDataManager.instance.FileGameDataSave();
			}
			// Drops every session on the server; the account itself is kept, so the user id must
			// stay the same.
			Server.GameServer.ExpireSessions();

			game.Restart();
			ClickToStageScene(game, GUEST_BUTTON);

			Assert.Equal(user, GLS.Inst.ConfigData.USERId);
			Assert.NotEqual(session, GLS.Inst.ConfigData.SESSIONId);
			// The new session id must also be the cookie sent with later requests.
			Assert.Equal(GLS.Inst.ConfigData.SESSIONId, Network.Common.Variables.cookie);
		}
	}

	// The server no longer knows the account (it was restarted): 11 gives a new guest account.
	[Fact]
	public void UnknownAccountGetsANewGuestAccount()
	{
		using (var game = new GameHarness())
		{
			ClickToStageScene(game, GUEST_BUTTON);
			string user = GLS.Inst.ConfigData.USERId;
			// Restarting on the same port keeps the client's URL valid while the server forgets
			// every account.
			Server.GameServer.Stop();
			Server.GameServer.Start(GameHarness.ServerPort());

			game.Restart();
			ClickToStageScene(game, GUEST_BUTTON);

			Assert.NotEqual(user, GLS.Inst.ConfigData.USERId);
			Assert.Equal("USER-" + GLS.Inst.ConfigData.USERId.Substring(3), Label(NICKNAME));
			Assert.Equal(GLConst.E_LOGIN_STATE.GUEST, GLS.Inst.ConfigData.LOGINState);
		}
	}

	[Fact]
	public void BlockedAccountIsToldSoAndTheGameQuits()
	{
		string id = "g-" + Guid.NewGuid().ToString("N");
		Environment.SetEnvironmentVariable("GAME_GPG_ID", id);
		try
		{
			using (var game = new GameHarness())
			{
				// Blocked before the click, so the first sign-in is refused.
				Server.GameServer.Block(id);
				AtLoginScreen(game);
				Assert.True(EngineHost.Click(GOOGLE_BUTTON));
				Assert.True(Run(() => EngineHost.Find("AlertPopup(Clone)/Popup/YesBtn") != null));
				Assert.Equal("allowed", Label("AlertPopup(Clone)/Popup/MessageText/Text"));

				Assert.True(EngineHost.Click("AlertPopup(Clone)/Popup/YesBtn"));
				Assert.True(EngineHost.QuitRequested);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_GPG_ID", null);
		}
	}

	// The update code on the first request, and in the middle of the const-table chain (the reply
	// must still carry the const_data object that the handler reads before the code).
	[Theory]
	[InlineData(null)]
	[InlineData("LoginCallBack")]
	public void UpdateCodeShowsTheUpdateAlert(string afterLine)
	{
		using (var game = new GameHarness())
		{
			try
			{
				AtLoginScreen(game);
				// With no line, the update code comes on the first request; otherwise only once
				// LoginCallBack has been logged.
				Server.GameServer.ForceUpdate = afterLine == null;
				Assert.True(EngineHost.Click(GUEST_BUTTON));
				if (afterLine != null)
				{
					Assert.True(Run(() => Logged(afterLine)));
					Server.GameServer.ForceUpdate = true;
				}
				Assert.True(Run(() => EngineHost.Find("AlertPopup(Clone)/Popup/YesBtn") != null, 5f));
				Assert.Equal("updateGoogle", Label("AlertPopup(Clone)/Popup/MessageText/Text"));

				Assert.True(EngineHost.Click("AlertPopup(Clone)/Popup/YesBtn"));
				Assert.Contains(EngineHost.LogLines, l => l.StartsWith("OpenURL: "));
				Assert.Equal(SceneType.LogoScene, game.CurrentScene);
			}
			finally
			{
				// ForceUpdate is static on the server, so it is cleared even when an assertion
				// fails.
				Server.GameServer.ForceUpdate = false;
			}
		}
	}
}
