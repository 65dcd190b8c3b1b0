// Stand-in for the game server: an HTTP server on a loopback address that answers the game's requests
// (Network.Define's paths) with the JSON envelope {url, code {logic, rdb}, data}, and the probe
// address with a plain 200. Start/Stop let a test run it in the same process on a free port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
	public static class GameServer
	{
		public const string ProbePath = "/probe";

		static readonly object s_Lock = new object();
		static HttpListener s_Listener;
		static GameState s_State;

		// One line per answered request when set (the console program sets it).
		public static Action<string> Log;

		public static int Port { get; private set; }

		public static string Url { get { return "http://127.0.0.1:" + Port; } }

		// Every request except the probe is answered with logic -99999999 (the app must be updated).
		public static bool ForceUpdate
		{
			get { lock (s_Lock) return s_State != null && s_State.ForceUpdate; }
			set { lock (s_Lock) s_State.ForceUpdate = value; }
		}

		// How long a session lasts; sign-in reports it as expire_second.
		public static int SessionSeconds
		{
			get { lock (s_Lock) return s_State.SessionSeconds; }
			set { lock (s_Lock) s_State.SessionSeconds = value; }
		}

		// Sign-in with this user id is refused with logic 14 (not allowed).
		public static void Block(string userId)
		{
			lock (s_Lock) s_State.Blocked.Add(userId);
		}

		// Drops every session: the next request of a signed-in player gets logic 12.
		public static void ExpireSessions()
		{
			lock (s_Lock) s_State.Sessions.Clear();
		}

		// Starts with empty accounts on 127.0.0.1:port (0 picks a free port) and returns the port.
		public static int Start(int port)
		{
			lock (s_Lock)
			{
				if (s_Listener != null)
					throw new InvalidOperationException("The game server stand-in is already running on " + Url);
				if (port == 0)
					port = FreePort();

				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();

				s_Listener = listener;
				s_State = new GameState(new ServerData());
				Port = port;
				// Its own thread: the wait for the next request would hold a pool thread for good.
				new Thread(() => Serve(listener)) { IsBackground = true }.Start();
				return port;
			}
		}

		// Stops listening; the accounts are gone with it.
		public static void Stop()
		{
			lock (s_Lock)
			{
				if (s_Listener == null)
					return;
				s_Listener.Close();
				s_Listener = null;
				s_State = null;
			}
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		static void Serve(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Task.Run(() =>
				{
					try
					{
						Answer(context);
					}
					catch (Exception e)
					{
						Write(context.Response, 500, "text/plain", e.Message);
					}
				});
			}
		}

		static void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			if (path == ProbePath)
			{
				Write(context.Response, 200, "text/plain", "OK");
				return;
			}

			string body = string.Empty;
			if (context.Request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
			}

			Reply reply;
			lock (s_Lock)
			{
				reply = s_State == null ? null : s_State.Handle(path, ParseForm(body));
			}
			if (reply == null)
			{
				Write(context.Response, 404, "text/plain", "Not found: " + path);
				return;
			}

			JsonObject envelope = new JsonObject
			{
				["url"] = path,
				["code"] = new JsonObject { ["logic"] = reply.Logic, ["rdb"] = 0 },
				["data"] = reply.Data,
			};
			if (reply.Cookie != null)
				context.Response.Headers.Add("Set-Cookie", GameState.CookieName + "=" + reply.Cookie + "; Path=/; HttpOnly");
			Write(context.Response, 200, "application/json; charset=utf-8", envelope.ToJsonString());

			if (Log != null)
				Log(context.Request.HttpMethod + " " + path + " -> logic " + reply.Logic);
		}

		// An application/x-www-form-urlencoded body as name -> value.
		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int split = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(split < 0 ? pair : pair.Substring(0, split));
				form[name] = split < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(split + 1));
			}
			return form;
		}

		static void Write(HttpListenerResponse response, int status, string contentType, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}
	}
}
