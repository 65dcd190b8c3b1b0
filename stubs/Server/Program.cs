// Stand-in for the game server, run as a console program: dotnet run --project stubs/Server [port]
// Settings: GAME_SERVER_PORT (default 8765; an argument wins), GAME_SERVER_SESSION_SECONDS (how long
// a session lasts, default 3600), GAME_SERVER_BLOCKED (user ids, comma-separated, refused with
// logic 14), GAME_SERVER_FORCE_UPDATE=1 (every request answered with logic -99999999).
using System;
using System.Threading;

namespace Server
{
	internal static class Program
	{
		static int Main(string[] args)
		{
			int port;
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (string.IsNullOrEmpty(setting))
				port = 8765;
			else if (!int.TryParse(setting, out port))
			{
				Console.Error.WriteLine("Not a port: " + setting);
				return 2;
			}

			GameServer.Log = Console.WriteLine;
			GameServer.Start(port);

			int seconds;
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_SESSION_SECONDS"), out seconds))
				GameServer.SessionSeconds = seconds;
			foreach (string userId in (Environment.GetEnvironmentVariable("GAME_SERVER_BLOCKED") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				GameServer.Block(userId);
			GameServer.ForceUpdate = Environment.GetEnvironmentVariable("GAME_SERVER_FORCE_UPDATE") == "1";

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();

			Console.WriteLine("Game server stand-in on " + GameServer.Url + " (Ctrl+C stops it)");
			stop.WaitOne();
			GameServer.Stop();
			return 0;
		}
	}
}
