// Stand-in for the engine's social API (UnityEngine.Social and SocialPlatforms): Social forwards
// to the active platform, which a plug-in (Google Play Games) sets.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active == null ? null : Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			// With no platform set, the callback gets false at once. In the engine, Social.Active
			// falls back to a built-in default platform, so it is never null there.
			if (Active == null)
				callback?.Invoke(false);
			else
				Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active == null)
				callback?.Invoke(false);
			else
				Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active?.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active?.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
}
