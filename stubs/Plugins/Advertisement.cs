// Stand-in for Unity Ads (UnityEngine.Advertisements, the rewarded-video service): an ad is ready
// unless the setting GAME_ADS_READY is "0", and a shown ad finishes on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId)
		{
			return Environment.GetEnvironmentVariable("GAME_ADS_READY") != "0";
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Ads: " + placementId + " " + result);
			EngineHost.Post(() =>
			{
				if (options != null && options.resultCallback != null)
					options.resultCallback(result);
			});
		}
	}
}
