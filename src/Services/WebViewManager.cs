using UnityEngine;

/// <summary>
/// The web view shown over the game (the help page of WebViewPopup); it stays up until
/// WebViewDestroy.
/// </summary>
public class WebViewManager : MonoBehaviour
{
	public void WebViewUpdate(string url)
	{
		WebView.Show(url);
	}

	public void WebViewDestroy()
	{
		WebView.Destroy();
	}
}
