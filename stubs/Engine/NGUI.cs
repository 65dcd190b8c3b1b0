// Stand-in for the NGUI widget library (global namespace, as NGUI has it): labels, sprites,
// textures, buttons, grids, inputs, popup lists, tweens, event listeners, event delegates and
// localization. Nothing is drawn; the widgets keep their state for the game and for EngineHost.Show.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback m_Callback;

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	public void Execute()
	{
		if (m_Callback != null)
			m_Callback();
	}

	// Adds the callback once; returns its entry.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
		{
			if (d.m_Callback == callback)
				return d;
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			d.Execute();
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener;
	}
}

public class UILabel : MonoBehaviour
{
	private string m_Text = "";

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	public Color color { get; set; } = Color.white;

	public Color effectColor { get; set; } = Color.black;

	public int width { get; set; } = 100;
}

public class UISprite : MonoBehaviour
{
	public string spriteName { get; set; } = "";

	public Color color { get; set; } = Color.white;

	public float fillAmount { get; set; } = 1f;

	// No atlas is loaded, so a sprite has no size of its own to take.
	public void MakePixelPerfect()
	{
	}
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture { get; set; }
}

/// <summary>
/// An empty component in this stub. NGUI's UIButton has an onClick list of EventDelegates that it
/// runs when clicked, plus hover and press colours. None of that exists here.
/// </summary>
public class UIButton : MonoBehaviour
{
}

// Lays its active children out in a row (or rows of maxPerLine) of cellWidth x cellHeight cells.
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	public bool repositionNow { get; set; }

	private void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		int i = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf)
				continue;
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			i++;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;

	private string m_Value = "";

	public string value
	{
		get { return m_Value; }
		set
		{
			m_Value = value ?? "";
			if (label != null)
				label.text = m_Value;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private string m_Value;

	// Choosing a different entry fires onChange with current set to this list.
	public string value
	{
		get { return m_Value; }
		set
		{
			if (m_Value == value)
				return;
			m_Value = value;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear = 0,
		EaseInOut = 1,
	}

	public enum Style
	{
		Once = 0,
		PingPong = 1,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool m_Running;
	private float m_Wait;
	private float m_Factor;
	private float m_Direction = 1f;

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	// Restarts from the beginning (as Begin does).
	internal void Restart()
	{
		m_Running = false;
		m_Factor = 0f;
		m_Direction = 1f;
		style = Style.Once;
		enabled = true;
	}

	protected abstract void OnUpdate(float factor);

	private void Update()
	{
		// This tween always steps by Time.deltaTime, so it follows the time scale. NGUI's tweeners
		// step by real time by default (ignoreTimeScale is on) and have a switch for it, which
		// this stub lacks.
		float dt = Time.deltaTime;
		if (!m_Running)
		{
			m_Running = true;
			m_Wait = delay;
		}
		if (m_Wait > 0f)
		{
			m_Wait -= dt;
			if (m_Wait > 0f)
				return;
			dt = -m_Wait;
			m_Wait = 0f;
		}
		m_Factor += (duration > 0f ? dt / duration : 1f) * m_Direction;
		if (style == Style.PingPong)
		{
			if (m_Factor > 1f)
			{
				m_Factor = 2f - m_Factor;
				m_Direction = -1f;
			}
			else if (m_Factor < 0f)
			{
				m_Factor = -m_Factor;
				m_Direction = 1f;
			}
			Sample(m_Factor);
			return;
		}
		if (m_Factor >= 1f)
		{
			m_Factor = 1f;
			Sample(1f);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		Sample(m_Factor);
	}

	private void OnDisable()
	{
		m_Running = false;
	}

	internal void Sample(float factor)
	{
		if (method == Method.EaseInOut)
		{
			const float pi2 = Mathf.PI * 2f;
			factor = factor - Mathf.Sin(factor * pi2) / pi2;
		}
		OnUpdate(factor);
	}

	internal static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		comp.duration = duration;
		comp.Restart();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f);
			comp.enabled = false;
		}
		return comp;
	}
}

// Strings by key from a table shipped as Resources/Localization.csv (NGUI's format: a header line
// "KEY,<language>,<language>..." then one key a line); with no table, or no entry, the key itself.
public static class Localization
{
	private static string s_Language;
	private static Dictionary<string, string[]> s_Table;
	private static string[] s_Languages;

	internal static void ClearCache()
	{
		s_Language = null;
		s_Table = null;
		s_Languages = null;
	}

	public static string language
	{
		get
		{
			if (s_Language == null)
			{
				Load();
				s_Language = PlayerPrefs.GetString("Language", s_Languages.Length > 0 ? s_Languages[0] : "English");
			}
			return s_Language;
		}
		set
		{
			s_Language = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key != null && s_Table.TryGetValue(key, out row))
		{
			int col = Array.IndexOf(s_Languages, language);
			if (col >= 0 && col < row.Length && row[col].Length > 0)
				return row[col];
		}
		return key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	private static void Load()
	{
		if (s_Table != null)
			return;
		s_Table = new Dictionary<string, string[]>();
		s_Languages = new string[0];
		string path = Path.Combine(EngineHost.ResourcesPath, "Localization.csv");
		if (!File.Exists(path))
			return;
		bool header = true;
		foreach (string line in File.ReadAllLines(path))
		{
			List<string> cells = SplitCsv(line);
			if (cells.Count == 0 || cells[0].Length == 0)
				continue;
			string[] rest = cells.GetRange(1, cells.Count - 1).ToArray();
			if (header)
			{
				s_Languages = rest;
				header = false;
			}
			else
				s_Table[cells[0]] = rest;
		}
	}

	private static List<string> SplitCsv(string line)
	{
		List<string> cells = new List<string>();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char ch = line[i];
			if (quoted)
			{
				if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
				{
					sb.Append('"');
					i++;
				}
				else if (ch == '"')
					quoted = false;
				else
					sb.Append(ch);
			}
			else if (ch == '"')
				quoted = true;
			else if (ch == ',')
			{
				cells.Add(sb.ToString().Replace("\\n", "\n"));
				sb.Clear();
			}
			else
				sb.Append(ch);
		}
		cells.Add(sb.ToString().Replace("\\n", "\n"));
		return cells;
	}
}
