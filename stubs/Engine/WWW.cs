// Stand-in for the engine's legacy WWW: a real HTTP GET on a background task (a local file for a
// file:// address or a plain path); isDone turns true when the reply is in.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private volatile bool m_Done;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url)
		{
			this.url = url;
			System.Threading.Interlocked.Increment(ref EngineHost.PendingRequests);
			Task.Run(() => Fetch(url));
		}

		public string url { get; private set; }

		public bool isDone { get { return m_Done; } }

		public string error { get { return m_Done ? m_Error : null; } }

		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			// Only the raw downloaded bytes are handed to the texture. The engine's WWW decodes a
			// PNG or JPG into the texture's pixels and resizes the texture to match.
			if (tex != null && m_Done)
				tex.m_Data = m_Bytes;
		}

		private async Task Fetch(string url)
		{
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					using (HttpResponseMessage r = await s_Client.GetAsync(url))
					{
						m_Bytes = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode)
							m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				else
				{
					string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
					if (File.Exists(path))
						m_Bytes = File.ReadAllBytes(path);
					else
						m_Error = "Couldn't open file " + path;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
			System.Threading.Interlocked.Decrement(ref EngineHost.PendingRequests);
		}
	}
}
