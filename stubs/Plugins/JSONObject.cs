// Stand-in for JSONObject (the JSON library class the in-app store bridge reads its results
// with); the parsing is done by Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	// The value of a string, without its quotes (null for other values).
	public string str;

	private readonly JToken m_Token;

	// maxDepth and storeExcessLevels only matter past the library's nesting limit; input that does
	// not parse gives a null value (strict or not), as the library does.
	public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		try
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(str ?? string.Empty)) { DateParseHandling = DateParseHandling.None })
			{
				m_Token = JToken.ReadFrom(reader);
			}
		}
		catch (JsonException)
		{
			m_Token = JValue.CreateNull();
		}
		SetString();
	}

	private JSONObject(JToken token)
	{
		m_Token = token;
		SetString();
	}

	private void SetString()
	{
		if (m_Token.Type == JTokenType.String)
			str = (string)m_Token;
	}

	// The field of an object, or null when there is none.
	public JSONObject GetField(string name)
	{
		JObject obj = m_Token as JObject;
		JToken field;
		if (obj != null && obj.TryGetValue(name, out field))
			return new JSONObject(field);
		return null;
	}

	// JSON text: a string prints with its quotes.
	public override string ToString()
	{
		return m_Token.ToString(Formatting.None);
	}
}
