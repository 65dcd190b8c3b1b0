// Stand-in for the engine's static services: Application, Time, Screen, Debug, PlayerPrefs and the
// legacy Network.player address; settings come from EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 0,
		OSXWebPlayer = 1,
		IPhonePlayer = 2,
	}

	public enum SystemLanguage
	{
		Chinese = 0,
		ChineseSimplified = 1,
		ChineseTraditional = 2,
		French = 3,
		German = 4,
		Indonesian = 5,
		Japanese = 6,
		Portuguese = 7,
		Spanish = 8,
		Thai = 9,
		English = 10,
	}

	public static class Application
	{
		public static string persistentDataPath { get { return EngineHost.DataPath; } }

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>
		/// Always Android in this stub, whatever the host, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isEditor { get { return false; } }

		/// <summary>
		/// Always English here, unlike Unity, which reads the language of the device.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		/// <summary>
		/// Only logs the address in this stub, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			string line = "OpenURL: " + url;
			Console.WriteLine(line);
			lock (EngineHost.LogLines)
				EngineHost.LogLines.Add(line);
		}

		public static void Quit()
		{
			if (EngineHost.QuitRequested)
				return;
			EngineHost.QuitRequested = true;
			EngineHost.SendQuit();
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return EngineHost.FrameTime; } }

		public static float time { get { return EngineHost.GameTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 here, unlike Unity, which reports the current window or display
		/// size.
		/// </summary>
		public static int width { get { return 720; } }

		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Write("[Warning] " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogError(object message)
		{
			Write("[Error] " + (message == null ? "Null" : message.ToString()));
		}

		private static void Write(string line)
		{
			Console.WriteLine(line);
			lock (EngineHost.LogLines)
				EngineHost.LogLines.Add(line);
		}
	}

	// Kept in PlayerPrefs.json under persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> s_Prefs;

		private static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

		internal static void ClearCache()
		{
			s_Prefs = null;
		}

		private static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (s_Prefs == null)
				{
					s_Prefs = new Dictionary<string, JsonElement>();
					if (File.Exists(FilePath))
					{
						try
						{
							s_Prefs = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Prefs;
						}
						catch (Exception e)
						{
							Debug.LogError("PlayerPrefs: " + e.Message);
						}
					}
				}
				return s_Prefs;
			}
		}

		private static void Set(string key, object value)
		{
			Prefs[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			int v;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JsonElement e;
			// Any stored number is read back, so a key set by SetInt still gives its value here,
			// unlike Unity, which returns the default when the stored type differs.
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}

	public sealed class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public struct NetworkPlayer
	{
		/// <summary>
		/// Always the loopback address in this stub.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
	}

	public sealed class Ping
	{
	}
}
