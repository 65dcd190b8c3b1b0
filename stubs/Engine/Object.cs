// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a scene of objects with components, run by EngineHost frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name;
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// A destroyed object compares equal to null and tests false, as in the engine.
		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// This stub uses the short type name, as in "Name (GameObject)". The engine writes the
			// full type name, as in "Name (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			EngineHost.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type == typeof(GameObject))
					return go;
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled))
						return c;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Dying;          // being destroyed: OnDisable/OnDestroy are running
		internal bool m_IsAsset;        // a prefab from Resources: not part of the scene
		internal long m_Order;          // creation order, for stable root order

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!isAsset)
				EngineHost.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_Dying || m_IsAsset || !m_ActiveSelf)
					return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			EngineHost.SyncTree(this);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c != null)
				return c;
			// No scenes or prefabs are written: a component the prefab would have had is added here.
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || m_Destroyed)
				return null;
			// Where the engine's GetComponent gives null for a component the object lacks, this
			// stub adds one.
			return EngineHost.AddComponentTo(this, type, true);
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineHost.AddComponentTo(this, componentType, false);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Live;       // OnEnable has run and OnDisable has not
		internal bool m_Started;
		internal long m_LiveOrder;  // when it first became live: the order Start runs in

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

		public override string name
		{
			get { return m_GameObject == null ? base.name : m_GameObject.name; }
			set { if (m_GameObject == null) base.name = value; else m_GameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			if (m_GameObject == null)
				return default(T);
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject == null ? null : m_GameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_GameObject != null)
					EngineHost.SyncComponent(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartCoroutine(this, m.Invoke(this, null) as IEnumerator);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Vector3 m_LocalScale = Vector3.one;
		private Vector3 m_LocalEulerAngles = Vector3.zero;

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		// World position: the parent's world position plus the local one (no rotation or scale).
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		// Read back as the engine gives it from the rotation: each angle in 0..360.
		public Vector3 localEulerAngles
		{
			get { return new Vector3(Wrap360(m_LocalEulerAngles.x), Wrap360(m_LocalEulerAngles.y), Wrap360(m_LocalEulerAngles.z)); }
			set { m_LocalEulerAngles = value; }
		}

		private static float Wrap360(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParentKeepWorld(value); }
		}

		internal void SetParentKeepWorld(Transform value)
		{
			if (value == m_Parent)
				return;
			Vector3 world = position;
			SetParentRaw(value);
			position = world;
			EngineHost.SyncTree(gameObject);
		}

		internal void SetParentRaw(Transform value)
		{
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = value;
			if (value != null)
				value.m_Children.Add(this);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		// The old engine name of Find.
		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// A path "a/b/c" of child names. No scene is written, so a missing child is made on the spot.
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform t in cur.m_Children)
				{
					if (t.gameObject.name == part && !t.m_Destroyed)
					{
						next = t;
						break;
					}
				}
				// The engine's Find returns null when a child is missing; this stub creates one
				// instead.
				if (next == null)
				{
					GameObject go = new GameObject(part, cur.gameObject.m_IsAsset);
					go.transform.SetParentRaw(cur);
					next = go.transform;
				}
				cur = next;
			}
			return cur;
		}

		public void DetachChildren()
		{
			foreach (Transform t in m_Children.ToArray())
				t.parent = null;
		}

		public void Rotate(Vector3 axis, float angle)
		{
			// The stub adds axis times angle to the stored Euler angles. The engine instead
			// composes a rotation of angle degrees about the axis in local space, so results
			// differ once rotations about several axes combine.
			m_LocalEulerAngles = m_LocalEulerAngles + axis * angle;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
