// Stand-in for the engine's player loop: the scene registry, the frame (life-cycle messages,
// coroutines, deferred destruction), and the hooks through which the player program and the tests
// drive the game (taps, clicks, keys, typing, pause).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Each frame advances game time by this fixed step, however long the frame really took,
		/// whereas Unity's Time.deltaTime follows the measured frame time.
		/// </summary>
		private static float s_FrameTime = 1f / 30f;
		private static string s_DataPath;
		private static string s_ResourcesPath;
		internal static double s_Time;
		internal static int s_FrameCount;
		private static long s_NextOrder;
		private static long s_NextLiveOrder;

		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		private static readonly object s_PostLock = new object();
		private static List<Action> s_Posts = new List<Action>();
		private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		private static bool s_InFrame;

		public static readonly List<string> LogLines = new List<string>();

		// Time.deltaTime of each frame.
		public static float FrameTime
		{
			get { return s_FrameTime; }
			set { s_FrameTime = value; }
		}

		// Application.persistentDataPath: GAME_DATA_PATH, else ./PlayerData; created on use.
		public static string DataPath
		{
			get
			{
				if (s_DataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					s_DataPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData") : env;
				}
				Directory.CreateDirectory(s_DataPath);
				return s_DataPath;
			}
			set
			{
				s_DataPath = value;
				PlayerPrefs.ClearCache();
			}
		}

		// Where the placeholder assets that ship with the game are (Resources.Load/LoadAll).
		public static string ResourcesPath
		{
			get { return s_ResourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_ResourcesPath = value; }
		}

		public static bool QuitRequested { get; internal set; }

		public static float GameTime { get { return (float)s_Time; } }

		public static int FrameCount { get { return s_FrameCount; } }

		// Network requests (WWW, the HTTP client) whose reply is not in yet, counted with Interlocked.
		// A test driver may hold the frames while it is above zero, so that a slow machine's reply
		// still comes within the game's frame-counted timeouts.
		public static int PendingRequests;

		// ---- running frames ----

		public static void Post(Action a)
		{
			lock (s_PostLock)
				s_Posts.Add(a);
		}

		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				s_FrameCount++;
				s_Time += s_FrameTime;

				List<Action> posts;
				lock (s_PostLock)
				{
					posts = s_Posts;
					s_Posts = new List<Action>();
				}
				foreach (Action a in posts)
				{
					try { a(); }
					catch (Exception e) { LogException(e); }
				}

				// Start runs in the order the components were added (first became live), as the
				// engine queues them, not in the order of their objects.
				List<MonoBehaviour> starting = LiveBehaviours().FindAll(mb => !mb.m_Started);
				starting.Sort((a, b) => a.m_LiveOrder.CompareTo(b.m_LiveOrder));
				foreach (MonoBehaviour mb in starting)
				{
					if (mb.m_Started || !mb.m_Live || mb.m_Destroyed)
						continue;
					mb.m_Started = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
				// Only Start, Update, LateUpdate and OnGUI are sent each frame. FixedUpdate is
				// never called here, unlike Unity, which runs it on its fixed timestep.
				Broadcast("Update");
				RunCoroutines();
				Broadcast("LateUpdate");
				// OnGUI is called once per frame here, while Unity calls it at least twice (layout
				// and repaint) and again for each input event.
				Broadcast("OnGUI");
				RunDestroys();
			}
			finally
			{
				s_InFrame = false;
				Input.EndFrame();
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		// Runs frames until s seconds of game time have passed.
		public static void Seconds(float s)
		{
			double end = s_Time + s - 1e-6;
			do
				Frame();
			while (s_Time < end);
		}

		private static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
					Call(mb, message);
			}
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					if (c is MonoBehaviour mb && mb.m_Live)
						list.Add(mb);
				}
			}
			return list;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + paramCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			s_Methods[key] = found;
			return found;
		}

		// Calls a message method by name like the engine does; an exception is logged and play goes on.
		internal static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return null;
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// Sends OnApplicationPause(paused) to all active components.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				Call(mb, "OnApplicationPause", paused);
		}

		internal static void SendQuit()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				Call(mb, "OnApplicationQuit");
		}

		// ---- objects and components ----

		internal static void Register(GameObject go)
		{
			go.m_Order = s_NextOrder++;
			s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return s_Objects.ToArray();
		}

		public static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (go.transform.parent == null && !go.m_Destroyed)
					roots.Add(go);
			}
			return roots;
		}

		internal static Component AddComponentTo(GameObject go, Type type, bool fill)
		{
			if (type == typeof(Transform))
				return go.transform;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (fill)
				Cloner.FillFields(c);
			SyncComponent(c);
			return c;
		}

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void SyncComponent(Component c)
		{
			GameObject go = c.m_GameObject;
			if (go == null || c.m_Destroyed)
				return;
			bool active = go.activeInHierarchy;
			if (active && !c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(c, "Awake");
				if (c.m_Destroyed)
					return;
				active = go.activeInHierarchy;
			}
			bool live = active && !(c is Behaviour b && !b.enabled);
			if (live && !c.m_Live)
			{
				c.m_Live = true;
				if (c.m_LiveOrder == 0)
					c.m_LiveOrder = ++s_NextLiveOrder;
				Call(c, "OnEnable");
			}
			else if (!live && c.m_Live)
			{
				c.m_Live = false;
				Call(c, "OnDisable");
			}
			if (!active)
				StopCoroutines(c);
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				SyncComponent(c);
			foreach (Transform t in go.transform.m_Children.ToArray())
				SyncTree(t.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
		}

		private static void RunDestroys()
		{
			foreach (KeyValuePair<Object, double> p in s_PendingDestroy.ToArray())
			{
				if (p.Value <= s_Time + 1e-6)
				{
					s_PendingDestroy.Remove(p);
					if (!Object.IsNull(p.Key))
						DestroyNow(p.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				go.transform.SetParentRaw(null);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				DestroyComponent(c);
				if (c.m_GameObject != null)
					c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed || go.m_Dying)
				return;
			go.m_Dying = true;  // inactive from here on, so nothing new starts on it
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			foreach (Transform t in go.transform.m_Children.ToArray())
				DestroyTree(t.gameObject);
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c.m_Live)
			{
				c.m_Live = false;
				Call(c, "OnDisable");
			}
			if (c.m_Awoken)
				Call(c, "OnDestroy");
			StopCoroutines(c);
			c.m_Destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Root = routine;
			co.m_Stack.Push(routine);
			co.m_LastFrame = s_FrameCount;
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner == (object)owner && co.m_Root == routine)
					Finish(co);
			}
		}

		private static void StopCoroutines(Component owner)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner == (object)owner)
					Finish(co);
			}
		}

		private static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		private static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done)
					return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Wait = y;
				if (y is WaitForSeconds w)
					co.m_WaitUntil = s_Time + w.m_Seconds;
				return;
			}
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (w is Coroutine other)
				return other.m_Done;
			if (w is WWW www)
				return www.isDone;
			if (w is AsyncOperation op)
				return op.isDone;
			if (w is WaitForSeconds)
				return s_Time + 1e-6 >= co.m_WaitUntil;
			// Any other yielded value, such as null or a WaitForFixedUpdate, resumes on the next
			// frame's coroutine pass. In Unity, a WaitForFixedUpdate resumes after the next
			// physics step instead.
			return true;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_LastFrame >= s_FrameCount)
					continue;
				if (Object.IsNull(co.m_Owner))
				{
					Finish(co);
					continue;
				}
				if (!Ready(co))
					continue;
				co.m_LastFrame = s_FrameCount;
				Step(co);
			}
		}

		// ---- driving the game ----

		// Destroys every object and forgets all state kept by the stand-in (for tests between cases).
		public static void Reset()
		{
			foreach (GameObject go in Roots())
			{
				try { DestroyNow(go); }
				catch (Exception e) { LogException(e); }
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			lock (s_PostLock)
				s_Posts.Clear();
			Input.Clear();
			QuitRequested = false;
			Social.Active = null;
			PlayerPrefs.ClearCache();
			Resources.ClearCache();
			Localization.ClearCache();
			lock (LogLines)
				LogLines.Clear();
			s_Time = 0;
			s_FrameCount = 0;
		}

		// An active object by a path of names from a root ("GLS/UIRoot/X"), or from any object
		// ("UIRoot/X"); the first match wins; null if none. Never creates anything.
		public static GameObject Find(string path)
		{
			string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			foreach (GameObject root in Roots())
			{
				GameObject r = Descend(root, parts, 0);
				if (r != null)
					return r;
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
					continue;
				GameObject r = Descend(go, parts, 0);
				if (r != null)
					return r;
			}
			return null;
		}

		private static GameObject Descend(GameObject go, string[] parts, int i)
		{
			if (!go.activeInHierarchy || go.name != parts[i])
				return null;
			if (i == parts.Length - 1)
				return go;
			foreach (Transform t in go.transform.m_Children.ToArray())
			{
				GameObject r = Descend(t.gameObject, parts, i + 1);
				if (r != null)
					return r;
			}
			return null;
		}

		// Fires the object's UIEventListener.onClick, then runs a frame. False if there is no such
		// active object or nothing listens to its click.
		public static bool Click(string path)
		{
			GameObject go = Find(path);
			if (go == null)
				return false;
			UIEventListener listener = go.FindComponent(typeof(UIEventListener)) as UIEventListener;
			if (listener == null || listener.onClick == null)
				return false;
			try { listener.onClick(go); }
			catch (Exception e) { LogException(e); }
			Frame();
			return true;
		}

		// A Fire1 release whose ray hits the object's collider (added if missing); runs a frame.
		public static bool Tap(string path)
		{
			GameObject go = Find(path);
			if (go == null)
				return false;
			if (go.FindComponent(typeof(Collider)) == null)
				go.AddComponent<Collider>();
			Input.s_TapTarget = go;
			Input.s_Fire1Up = true;
			Input.s_MousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
			Frame();
			return true;
		}

		// Sets the UIInput's value (and so its label's text).
		public static bool TypeText(string path, string text)
		{
			GameObject go = Find(path);
			if (go == null)
				return false;
			go.GetComponent<UIInput>().value = text;
			return true;
		}

		// GetKeyDown(k) is true for one frame; runs that frame.
		public static void Key(KeyCode k)
		{
			Input.s_KeysDown.Add(k);
			Frame();
		}

		// The active objects under root (all roots if null), one a line, indented, with label texts
		// and sprite names.
		public static string Show(GameObject root)
		{
			StringBuilder sb = new StringBuilder();
			if (root == null)
			{
				foreach (GameObject r in Roots())
					ShowTree(sb, r, 0);
			}
			else
				ShowTree(sb, root, 0);
			return sb.ToString();
		}

		private static void ShowTree(StringBuilder sb, GameObject go, int depth)
		{
			if (!go.activeInHierarchy || go.m_Destroyed)
				return;
			sb.Append(' ', depth * 2).Append(go.name);
			foreach (Component c in go.m_Components)
			{
				if (c is UILabel label)
					sb.Append("  [label \"").Append(label.text).Append("\"]");
				else if (c is UISprite sprite)
					sb.Append("  [sprite ").Append(sprite.spriteName).Append("]");
				else if (c is SpriteRenderer renderer && renderer.sprite != null)
					sb.Append("  [sprite ").Append(renderer.sprite.name).Append("]");
			}
			sb.Append('\n');
			foreach (Transform t in go.transform.m_Children.ToArray())
				ShowTree(sb, t.gameObject, depth + 1);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal double m_WaitUntil;
		internal int m_LastFrame;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// Resumes on the next frame.
	public sealed class WaitForFixedUpdate
	{
	}
}
