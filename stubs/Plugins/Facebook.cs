// Stand-in for the Facebook SDK (Facebook.Unity): a local user signs in, the Graph API answers
// "me", "me/friends" and "<id>/picture" from a friend list (setting GAME_FB_FRIENDS =
// "id:name,id:name", else a small built-in list), and app requests go to those friends.
// Answers come on the game's next frame, as the SDK's do.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	internal class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public Texture2D Texture { get; set; }

		public Result(Dictionary<string, object> dictionary)
		{
			ResultDictionary = dictionary;
			RawResult = JsonConvert.SerializeObject(dictionary);
		}

		public static Result Failed(string error)
		{
			Result result = new Result(new Dictionary<string, object>());
			result.Error = error;
			return result;
		}
	}

	public static class FB
	{
		private const string LOCAL_USER_ID = "100000000000001";
		private const string LOCAL_USER_NAME = "LocalPlayer";

		private static readonly string[] s_DefaultFriends = { "100000000000002:Alice", "100000000000003:Bob", "100000000000004:Carol" };
		private static int s_RequestCount;

		public static bool IsLoggedIn { get; private set; }

		// The friends as (id, name) pairs.
		private static List<KeyValuePair<string, string>> Friends()
		{
			string setting = Environment.GetEnvironmentVariable("GAME_FB_FRIENDS");
			string[] entries = setting != null ? setting.Split(',', StringSplitOptions.RemoveEmptyEntries) : s_DefaultFriends;
			List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
			foreach (string entry in entries)
			{
				int colon = entry.IndexOf(':');
				if (colon > 0)
					friends.Add(new KeyValuePair<string, string>(entry.Substring(0, colon).Trim(), entry.Substring(colon + 1).Trim()));
			}
			return friends;
		}

		/// <summary>
		/// Sign-in succeeds at once with a new random token and every permission asked for granted,
		/// where the SDK shows a login dialog that the user can cancel.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = true;
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["user_id"] = LOCAL_USER_ID;
			answer["access_token"] = Guid.NewGuid().ToString("N");
			answer["granted_permissions"] = new List<object>(permissions);
			Answer(callback, new Result(answer));
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>
		/// formData is ignored and only GET is answered, where the SDK sends any method and its
		/// form to the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			Answer(callback, Graph(query, method));
		}

		private static Result Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn)
				return Result.Failed("An active access token must be used to query information about the current user.");
			if (method != HttpMethod.GET)
				return Result.Failed("Unsupported method: " + method);

			string path = query.Split('?')[0].Trim('/');
			List<KeyValuePair<string, string>> friends = Friends();

			if (path == "me")
			{
				return new Result(new Dictionary<string, object> { { "id", LOCAL_USER_ID }, { "name", LOCAL_USER_NAME } });
			}
			if (path == "me/friends")
			{
				List<object> data = new List<object>();
				foreach (KeyValuePair<string, string> friend in friends)
				{
					Dictionary<string, object> row = new Dictionary<string, object> { { "name", friend.Value }, { "id", friend.Key } };
					// Asked for with "fields=...picture...": the address of the friend's picture, here a
					// blank placeholder file shipped beside this assembly.
					if (query.Contains("picture"))
						row.Add("picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "file://" + System.IO.Path.Combine(AppContext.BaseDirectory, "FacebookPictures", "blank.png") } } } });
					data.Add(row);
				}
				Dictionary<string, object> summary = new Dictionary<string, object> { { "total_count", (long)friends.Count } };
				return new Result(new Dictionary<string, object> { { "data", data }, { "summary", summary } });
			}
			if (path.EndsWith("/picture"))
			{
				string id = path.Substring(0, path.Length - "/picture".Length);
				if (id == "me")
					id = LOCAL_USER_ID;
				if (id != LOCAL_USER_ID && !friends.Exists(f => f.Key == id))
					return Result.Failed("Unsupported get request. Object with ID '" + id + "' does not exist.");
				Result picture = new Result(new Dictionary<string, object>());
				// A blank 100x100 texture takes the place of the picture the SDK downloads.
				picture.Texture = new Texture2D(100, 100, TextureFormat.DXT1, false);
				return picture;
			}
			return Result.Failed("Unknown path components: /" + path);
		}

		/// <summary>
		/// No request dialog is shown, and filters, excludeIds, maxRecipients, data and title are
		/// ignored; the SDK shows a dialog the user can cancel.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			Result result;
			if (!IsLoggedIn)
			{
				result = Result.Failed("The user is not logged in.");
			}
			else
			{
				List<object> recipients = new List<object>(to);
				s_RequestCount++;
				Dictionary<string, object> answer = new Dictionary<string, object>();
				answer["request"] = s_RequestCount.ToString();
				answer["to"] = recipients;
				result = new Result(answer);
				Debug.Log("Facebook: app request \"" + message + "\" to " + string.Join(",", recipients));
			}
			Answer(callback, result);
		}

		private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
		{
			if (callback != null)
				EngineHost.Post(() => callback(result));
		}
	}
}
