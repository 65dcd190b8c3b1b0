// Stand-in for UnityHTTP (the HTTP client library the game sends its server requests with):
// real HTTP through HttpClient; a request posts its table as a form and reports its state,
// response and headers to a callback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityHTTP
{
	public enum RequestState
	{
		Waiting,
		Reading,
		Done,
		Error,
		Delay,
	}

	public class Response
	{
		public int status;
		public string Text;
		public Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		// The first value of a header, or null when the reply has none.
		public string GetHeader(string name)
		{
			List<string> values;
			if (headers.TryGetValue(name, out values) && values.Count > 0)
				return values[0];
			return null;
		}

		public List<string> GetHeaders(string name)
		{
			List<string> values;
			if (headers.TryGetValue(name, out values))
				return values;
			return new List<string>();
		}
	}

	public class Request
	{
		// Cookies are left to the caller (Cookie / Set-Cookie headers), not kept by the client.
		private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false })
		{
			Timeout = TimeSpan.FromSeconds(10),
		};

		public string method;
		public string uri;
		public Hashtable data;
		public bool synchronous = false;
		public RequestState state = RequestState.Waiting;
		public Response response;
		public Exception exception;

		private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private volatile bool m_IsDone;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public Request(string method, string uri, Hashtable data)
		{
			this.method = method;
			this.uri = uri;
			this.data = data;
		}

		public void AddHeader(string name, string value)
		{
			m_Headers[name] = value;
		}

		public string GetHeader(string name)
		{
			string value;
			return m_Headers.TryGetValue(name, out value) ? value : null;
		}

		// Synchronous: the request runs on the calling thread and the callback follows at once.
		// Otherwise it runs on a background task and the callback comes on the game's next frame.
		public void Send(Action<Request> callback)
		{
			if (synchronous)
			{
				Perform();
				if (callback != null)
					callback(this);
				return;
			}

			Interlocked.Increment(ref EngineHost.PendingRequests);
			Task.Run(() =>
			{
				Perform();
				if (callback != null)
					EngineHost.Post(() => callback(this));
				Interlocked.Decrement(ref EngineHost.PendingRequests);
			});
		}

		private void Perform()
		{
			state = RequestState.Reading;
			try
			{
				HttpMethod httpMethod = new HttpMethod(method.ToUpperInvariant());
				using (HttpRequestMessage message = new HttpRequestMessage(httpMethod, uri))
				{
					if (data != null && httpMethod != HttpMethod.Get && httpMethod != HttpMethod.Head)
					{
						List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
						foreach (DictionaryEntry entry in data)
						{
							form.Add(new KeyValuePair<string, string>(entry.Key.ToString(), entry.Value == null ? string.Empty : entry.Value.ToString()));
						}
						message.Content = new FormUrlEncodedContent(form);
					}
					foreach (KeyValuePair<string, string> header in m_Headers)
					{
						message.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}

					using (HttpResponseMessage reply = s_Client.Send(message))
					{
						Response result = new Response();
						result.status = (int)reply.StatusCode;
						result.Text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
						foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Headers)
							result.headers[header.Key] = new List<string>(header.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Content.Headers)
							result.headers[header.Key] = new List<string>(header.Value);
						response = result;
					}
				}
				state = RequestState.Done;
			}
			catch (Exception e)
			{
				// No connection, a timeout or a bad address: an error with an empty reply.
				exception = e;
				response = new Response();
				response.Text = string.Empty;
				state = RequestState.Error;
			}
			m_IsDone = true;
		}
	}
}
