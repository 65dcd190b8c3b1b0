// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform, the engine Social API's
// platform): a local player signs in with the id and name of the settings GAME_GPG_ID and
// GAME_GPG_NAME, or is refused when GAME_GPG_REFUSE is "1"; achievements and scores are kept for
// the signed-in player.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		private bool m_Authenticated;
		private string m_Id = string.Empty;
		private string m_UserName = string.Empty;
		private Texture2D m_Image;

		public bool authenticated { get { return m_Authenticated; } }
		public string id { get { return m_Id; } }
		public string userName { get { return m_UserName; } }
		public Texture2D image { get { return m_Image; } }

		// The answer comes on the game's next frame, as the sign-in service's does.
		public void Authenticate(Action<bool> callback)
		{
			if (Environment.GetEnvironmentVariable("GAME_GPG_REFUSE") == "1")
			{
				SignOut();
			}
			else
			{
				m_Authenticated = true;
				m_Id = Environment.GetEnvironmentVariable("GAME_GPG_ID") ?? "g-local-player";
				m_UserName = Environment.GetEnvironmentVariable("GAME_GPG_NAME") ?? "LocalPlayer";
				m_Image = new Texture2D(96, 96, TextureFormat.DXT1, false);
			}
			bool result = m_Authenticated;
			Debug.Log("GooglePlayGames: sign-in " + (result ? "as " + m_UserName + " (" + m_Id + ")" : "refused"));
			if (callback != null)
				EngineHost.Post(() => callback(result));
		}

		internal void SignOut()
		{
			m_Authenticated = false;
			m_Id = string.Empty;
			m_UserName = string.Empty;
			m_Image = null;
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		private readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();

		// Achievement progress and best scores reported by the signed-in player.
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser { get { return m_LocalUser; } }

		// Makes Play Games the engine's social platform (the one already active, if it is).
		public static PlayGamesPlatform Activate()
		{
			PlayGamesPlatform platform = Social.Active as PlayGamesPlatform;
			if (platform == null)
			{
				platform = new PlayGamesPlatform();
				Social.Active = platform;
			}
			return platform;
		}

		public void SignOut()
		{
			m_LocalUser.SignOut();
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = m_LocalUser.authenticated;
			if (ok)
			{
				double old;
				achievements.TryGetValue(achievementID, out old);
				achievements[achievementID] = Math.Max(old, progress);
			}
			if (callback != null)
				callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = m_LocalUser.authenticated;
			if (ok)
			{
				long old;
				if (!scores.TryGetValue(board, out old) || score > old)
					scores[board] = score;
			}
			if (callback != null)
				callback(ok);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("GooglePlayGames: achievements " + achievements.Count);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("GooglePlayGames: leaderboards " + scores.Count);
		}
	}
}
