// Stand-in for the web-view plug-in (a native browser view over the game): it prints the address
// it would show and keeps it until the view is destroyed.
using UnityEngine;

public static class WebView
{
	public static string Url { get; private set; }

	public static void Show(string url)
	{
		Url = url;
		Debug.Log("WebView: " + url);
	}

	public static void Destroy()
	{
		if (Url != null)
			Debug.Log("WebView: closed");
		Url = null;
	}
}
