// Stand-in for the iTween animation library (global namespace): MoveTo, ScaleTo and RotateBy run
// as a component on the target over game time, then send the "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private enum Kind { Move, Scale, Rotate }

	private Kind m_Kind;
	private Hashtable m_Args;
	private float m_Time = 1f;
	private float m_Delay;
	private float m_Elapsed;
	private bool m_Running;
	private bool m_IsLocal;
	private Vector3 m_From;
	private Vector3 m_To;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
			table.Add(args[i], args[i + 1]);
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_Args = args;
		// A "speed" entry is not read here, so the time stays at 1 second unless "time" is given.
		// iTween derives the time from the speed and the distance when "speed" is given.
		tween.m_Time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
		tween.m_Delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
		tween.m_IsLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
	}

	private static float ToFloat(object o)
	{
		return Convert.ToSingle(o);
	}

	private Vector3 Current
	{
		get
		{
			switch (m_Kind)
			{
				case Kind.Move: return m_IsLocal ? transform.localPosition : transform.position;
				case Kind.Scale: return transform.localScale;
				default: return transform.localEulerAngles;
			}
		}
		set
		{
			switch (m_Kind)
			{
				case Kind.Move:
					if (m_IsLocal)
						transform.localPosition = value;
					else
						transform.position = value;
					break;
				case Kind.Scale: transform.localScale = value; break;
				default: transform.localEulerAngles = value; break;
			}
		}
	}

	// Values are taken when the delay is over, as the library does; a newer tween of the same kind
	// on the object replaces an older one.
	private void Begin()
	{
		m_Running = true;
		foreach (iTween other in GetComponentsOf(gameObject))
		{
			if (other != this && other.m_Kind == m_Kind && other.m_Running)
				Destroy(other);
		}
		m_From = Current;
		Vector3 to = m_From;
		if (m_Kind == Kind.Rotate)
		{
			// RotateBy amounts are whole turns.
			to = m_From + new Vector3(Axis("x", 0f), Axis("y", 0f), Axis("z", 0f)) * 360f;
		}
		else
		{
			if (m_Args.ContainsKey("position"))
				to = m_Args["position"] is Transform t ? (m_IsLocal ? t.localPosition : t.position) : (Vector3)m_Args["position"];
			else if (m_Args.ContainsKey("scale"))
				to = m_Args["scale"] is Transform t ? t.localScale : (Vector3)m_Args["scale"];
			to = new Vector3(Axis("x", to.x), Axis("y", to.y), Axis("z", to.z));
		}
		m_To = to;
		Send("onstart", "onstarttarget", "onstartparams");
	}

	private float Axis(string key, float otherwise)
	{
		return m_Args.ContainsKey(key) ? ToFloat(m_Args[key]) : otherwise;
	}

	private static System.Collections.Generic.List<iTween> GetComponentsOf(GameObject go)
	{
		System.Collections.Generic.List<iTween> list = new System.Collections.Generic.List<iTween>();
		foreach (Component c in go.m_Components)
		{
			if (c is iTween t && !t.m_Destroyed)
				list.Add(t);
		}
		return list;
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		if (!m_Running)
		{
			m_Delay -= dt;
			if (m_Delay > 0f)
				return;
			dt = -m_Delay;
			Begin();
		}
		m_Elapsed += dt;
		float t = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		// The motion is always linear because no "easetype" entry is read. iTween's default ease
		// type is easeOutExpo, not linear.
		Current = m_From + (m_To - m_From) * t;
		if (t >= 1f)
		{
			Destroy(this);
			enabled = false;
			Send("oncomplete", "oncompletetarget", "oncompleteparams");
		}
	}

	// Like the engine's SendMessage without a required receiver: every component of the target
	// object that has the method gets the call.
	private void Send(string key, string targetKey, string paramsKey)
	{
		if (!m_Args.ContainsKey(key))
			return;
		string method = m_Args[key] as string;
		GameObject target = m_Args.ContainsKey(targetKey) ? m_Args[targetKey] as GameObject : gameObject;
		if (method == null || target == null)
			return;
		bool hasParams = m_Args.ContainsKey(paramsKey);
		object[] args = hasParams ? new object[] { m_Args[paramsKey] } : new object[0];
		foreach (Component c in target.m_Components.ToArray())
		{
			if (EngineHost.FindMethod(c.GetType(), method, args.Length) != null)
				EngineHost.Call(c, method, args);
		}
	}
}
