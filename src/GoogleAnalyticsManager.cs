using UnityEngine;

/// <summary>
/// 구글 에널리틱스에 필요한 전역 변수
/// </summary>
public class GoogleAnalyticsManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it stays null until this component's Start has run; callers in an earlier
	/// Awake or Start can see null.
	/// </summary>
	public static GoogleAnalyticsManager instance = null;

	public GoogleAnalyticsV4 m_GoogleAnalyticsMgr;

	void Start ()
	{
		instance = this;

		// The session and events below go to the instantiated tracker, which replaces the
		// assigned original.
		m_GoogleAnalyticsMgr = Instantiate (m_GoogleAnalyticsMgr);
		m_GoogleAnalyticsMgr.StartSession ();
	}

	void OnApplicationQuit ()
	{
		m_GoogleAnalyticsMgr.StopSession ();
	}

	public void SetLogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
		m_GoogleAnalyticsMgr.LogEvent (eventCategory, eventAction, eventLabel, value);
	}
}
