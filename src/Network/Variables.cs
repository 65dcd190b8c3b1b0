using System.Collections;
using Newtonsoft.Json;
using UnityHTTP;

namespace Network.Common
{
	/// <summary>
	/// Request state shared by every protocol: the request in flight, the failure counter, the
	/// session cookie and the envelope of the last reply.
	/// The session: AUTH_SIGNIN answers with the header "Set-Cookie: session_id=&lt;id&gt;"; the id is
	/// kept here and in ConfigData.SESSIONId (StartScene restores it), and every later request
	/// carries it as the form field session_id.
	/// </summary>
	public static class Variables
	{
		const string COOKIE_NAME = "session_id";

		public static Request theRequest;
		// 연속 실패 횟수 (모든 요청이 같이 쓴다)
		public static int net_count;
		public static string cookie;
		public static bool is_logined;
		public static string url;
		public static Code code;

		/// <summary>
		/// Adds the session cookie to the request's form table. False when there is no session
		/// yet, in which case the table is sent as it is.
		/// </summary>
		public static bool SetCookie(ref Hashtable data)
		{
			if (string.IsNullOrEmpty(cookie))
			{
				return false;
			}

			if (data == null)
			{
				data = new Hashtable();
			}
			data[COOKIE_NAME] = cookie;
			return true;
		}

		/// <summary>
		/// Keeps the session cookie that a reply sets. True for a normal reply (status 200), with or
		/// without a new cookie; a reply without one leaves the current cookie as it is.
		/// </summary>
		public static bool GetCookie(Response response)
		{
			if (response == null || response.status != 200)
			{
				return false;
			}

			string header = response.GetHeader("Set-Cookie");
			if (!string.IsNullOrEmpty(header))
			{
				// "session_id=<id>; Path=/; HttpOnly"
				string pair = header.Split(';')[0];
				int split = pair.IndexOf('=');
				if (split > 0 && pair.Substring(0, split).Trim() == COOKIE_NAME)
				{
					cookie = pair.Substring(split + 1).Trim();
					GLS.Inst.ConfigData.SESSIONId = cookie;
				}
			}
			return true;
		}

		/// <summary>
		/// The reply text as T, or null when it is not JSON of that form.
		/// </summary>
		public static T Response<T>(string json)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(json);
			}
			catch (System.Exception)
			{
				return default(T);
			}
		}
	}
}
