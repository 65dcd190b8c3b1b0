using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does (the root object with GLS), on a fresh data folder and fresh
/// singletons, and runs frames. Optionally starts the server stand-in on a free loopback port.
/// </summary>
public class GameHarness : IDisposable
{
	public readonly string DataPath;
	private static int s_Port;

	public GameHarness(bool withServer = true, bool start = true)
	{
		EngineHost.Reset();
		DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		EngineHost.DataPath = DataPath;
		ResetStatics();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", withServer ? "http://127.0.0.1:" + ServerPort() : DeadServerUrl());
		if (start)
			Start();
	}

	public static int ServerPort()
	{
		if (s_Port == 0)
		{
			s_Port = FreePort();
			Server.GameServer.Start(s_Port);
		}
		return s_Port;
	}

	/// <summary>An address on this machine where no server listens.</summary>
	public static string DeadServerUrl()
	{
		return "http://127.0.0.1:" + FreePort();
	}

	/// <summary>The game started again on the same data folder, as a new process would.</summary>
	public void Restart(string serverUrl = null)
	{
		AwaitReplies();
		EngineHost.Reset();
		EngineHost.DataPath = DataPath;
		ResetStatics();
		if (serverUrl != null)
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
		Start();
	}

	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>The singletons a new process would start with.</summary>
	public static void ResetStatics()
	{
		GameDataManager.instance = new GameDataManager();
		GameData.Instance = new GameData();
		StageDataManager.instance = new StageDataManager();
		TestDataManager.instance = new TestDataManager();
		CardDataManager.instance = new CardDataManager();
		GLS.Inst = null;
		DataManager.s_Instance = null;
		GoogleAnalyticsManager.instance = null;
		typeof(CardUtility).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Network.Common.Variables.theRequest = null;
		Network.Common.Variables.net_count = 0;
		Network.Common.Variables.cookie = null;
		Network.Common.Variables.is_logined = false;
		Network.Common.GameNetworkData.loginData = null;
		Network.Common.GameNetworkData.constData = null;
	}

	/// <summary>A cleared round's record queued for upload, as GameUIManager queues one offline.</summary>
	public static void QueueRecord(int chapter, int stage, int beansUsed = 0)
	{
		string now = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
		StageDataManager.instance.AddStageRecorderSettingTable(new Network.Common.RequestRecorder {
			cch_index = chapter, cst_index = stage, is_stage_clear = 1, score_total = 5000, play_time_second = 60, use_coffee_bean_count = beansUsed,
			array_poker = new List<Network.Common.Array>(), array_combo = new List<Network.Common.Array>(), create_time = now, close_time = now });
		StageDataManager.instance.AddMetaDataSettingTable(Network.Define.RECORDER_SET);
	}

	public void Start()
	{
		new GameObject("GLS").AddComponent<GLS>();
		Run(3f);
	}

	/// <summary>
	/// Runs frames for the given game time at four times real time: fast, yet slow enough that
	/// replies the stand-ins give on other threads (the WWW probe) arrive before the game's
	/// frame-counted timeouts run out, as they do on a device.
	/// </summary>
	public void Run(float seconds)
	{
		RunUntil(() => false, seconds);
	}

	public SceneType CurrentScene { get { return GLS.Inst.SceneMgr.m_CurrScene; } }

	/// <summary>Runs frames as Run does until the condition holds, at most the given game seconds.</summary>
	public bool RunUntil(Func<bool> done, float seconds = 20f)
	{
		return Until(done, seconds);
	}

	/// <summary>RunUntil, for helpers that have no harness at hand.</summary>
	public static bool Until(Func<bool> done, float seconds = 20f)
	{
		float end = EngineHost.GameTime + seconds;
		while (!done())
		{
			if (EngineHost.GameTime > end)
				return false;
			// Game time stands still while a reply is on its way, so a loaded machine cannot run
			// the game's request timeouts out.
			AwaitReplies();
			EngineHost.Frame();
			System.Threading.Thread.Sleep((int)(EngineHost.FrameTime * 250f));
		}
		return true;
	}

	/// <summary>Lets replies still on their way come in (up to the client's own 10 s), before the
	/// next frame or the next start.</summary>
	static void AwaitReplies()
	{
		DateTime end = DateTime.UtcNow.AddSeconds(10);
		while (EngineHost.PendingRequests > 0 && DateTime.UtcNow < end)
			System.Threading.Thread.Sleep(1);
	}

	public void Dispose()
	{
		AwaitReplies();
		EngineHost.Reset();
		try { Directory.Delete(DataPath, true); } catch { }
	}
}
