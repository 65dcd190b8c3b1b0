// Stand-in for the engine's player: creates the root object the game's scene would hold (the one
// with GLS), runs frames in real time, and reads commands from stdin, one a line:
//   click <path> | tap <path> | type <path> <text> | key escape | wait <seconds> | pause | resume
//   | show | quit
// Paths are object names from a root, e.g. GLS/UIRoot/LogoSceneUI/LoginObject/GuestButton, or
// from any object below one. It ends when stdin ends, on quit, or when the game quits.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
	// Game time that passes after each command, so server replies arrive and screens settle.
	private const float SETTLE_SECONDS = 0.5f;
	private const float START_SECONDS = 3f;

	public static int Main(string[] args)
	{
		Console.WriteLine("Data path: " + EngineHost.DataPath);
		new GameObject("GLS").AddComponent<GLS>();
		Run(START_SECONDS);

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();

			switch (command.ToLowerInvariant())
			{
				case "click":
					Reply(EngineHost.Click(rest));
					break;
				case "tap":
					Reply(EngineHost.Tap(rest));
					break;
				case "type":
				{
					int cut = rest.IndexOf(' ');
					string path = cut < 0 ? rest : rest.Substring(0, cut);
					string text = cut < 0 ? "" : rest.Substring(cut + 1);
					Reply(EngineHost.TypeText(path, text));
					EngineHost.Frame();
					break;
				}
				case "key":
					if (rest.ToLowerInvariant() != "escape")
					{
						Console.WriteLine("> unknown key");
						continue;
					}
					EngineHost.Key(KeyCode.Escape);
					break;
				case "wait":
				{
					float seconds;
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					{
						Console.WriteLine("> wait <seconds>");
						continue;
					}
					Run(seconds);
					break;
				}
				case "pause":
					EngineHost.Pause(true);
					EngineHost.Frame();
					break;
				case "resume":
					EngineHost.Pause(false);
					EngineHost.Frame();
					break;
				case "show":
				{
					GameObject root = GLS.Inst == null ? null : GLS.Inst.UIMgrObj;
					Console.Write(EngineHost.Show(root));
					EngineHost.Frame();
					break;
				}
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("> unknown command: " + command);
					continue;
			}
			if (EngineHost.QuitRequested)
				break;
			Run(SETTLE_SECONDS);
		}
		return 0;
	}

	private static void Reply(bool ok)
	{
		Console.WriteLine(ok ? "> ok" : "> not found");
	}

	// Runs frames for that much game time, paced to the clock so that replies from the server
	// arrive in the game time they would take on a device.
	private static void Run(float seconds)
	{
		double end = EngineHost.GameTime + seconds - 1e-6;
		DateTime start = DateTime.UtcNow;
		float startGame = EngineHost.GameTime;
		while (EngineHost.GameTime < end && !EngineHost.QuitRequested)
		{
			EngineHost.Frame();
			double ahead = (EngineHost.GameTime - startGame) - (DateTime.UtcNow - start).TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
	}
}
