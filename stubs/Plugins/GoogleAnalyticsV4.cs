// Stand-in for GoogleAnalyticsV4 (the Google Analytics SDK's component): it keeps the session
// state and records the events it is sent instead of uploading them.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public struct Event
	{
		public string category;
		public string action;
		public string label;
		public long value;
	}

	public bool sessionActive;
	public List<Event> events = new List<Event>();

	public void StartSession()
	{
		sessionActive = true;
	}

	public void StopSession()
	{
		sessionActive = false;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Event e = new Event();
		e.category = eventCategory;
		e.action = eventAction;
		e.label = eventLabel;
		e.value = value;
		events.Add(e);
	}
}
