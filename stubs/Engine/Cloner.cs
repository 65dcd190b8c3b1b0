// Stand-in for the engine's serializer as far as Instantiate and prefab references need it: a deep
// copy of an object tree with its components, and the blank references a prefab would have held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const int BlankArrayLength = 64;

		internal static Object Clone(Object original)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null)
				go = comp.gameObject;
			if (go == null)
			{
				// Another Clone call on the same object gives a new copy, since the map is built
				// fresh for each call.
				Object copy = (Object)Create(original.GetType());
				CopyFields(original, copy, null);
				copy.m_Destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(go, null, map, pairs);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map);
			EngineHost.SyncTree(root);
			return comp != null ? (Object)map[comp] : root;
		}

		private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.SetParentRaw(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.localEulerAngles = src.transform.localEulerAngles;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = (Component)Create(c.GetType());
				copy.m_GameObject = dst;
				dst.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform t in src.transform.m_Children)
			{
				if (!t.m_Destroyed)
					CopyTree(t.gameObject, dst.transform, map, pairs);
			}
			return dst;
		}

		internal static object Create(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Transform) || t == typeof(MonoBehaviour);
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsEngineBase(t))
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
			}
		}

		// What the engine's serializer keeps: the stand-in's own state, and the game's public fields
		// of serializable kinds. Delegates are never kept.
		private static bool Serialized(FieldInfo f)
		{
			if (typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly)
				return true;
			// Private fields of game types are skipped even when marked SerializeField, so
			// Instantiate here leaves them at their defaults, unlike Unity, which copies them.
			if (!f.IsPublic || f.IsNotSerialized || f.IsInitOnly)
				return false;
			Type t = f.FieldType;
			if (t.IsArray)
				t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				t = t.GetGenericArguments()[0];
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				return true;
			return !t.IsGenericType && t.IsSerializable;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (!Serialized(f))
					continue;
				f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		private static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			object mapped;
			if (map != null && map.TryGetValue(v, out mapped))
				return mapped;
			if (v is Array arr)
			{
				Array copy = (Array)arr.Clone();
				if (!arr.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Remap(arr.GetValue(i), map), i);
				}
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v)
					copy.Add(Remap(o, map));
				return copy;
			}
			// An instance of a serializable class is passed through as the same reference, so the
			// original and the clone share it, unlike Unity, which copies such fields by value.
			return v;
		}

		// A component added because no prefab is written gets what its prefab would have held: blank
		// objects in its null public fields of engine object types, and the serializer's defaults.
		internal static void FillFields(Component c)
		{
			GameObject owner = c.gameObject;
			for (Type t = c.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetValue(c) != null)
						continue;
					object blank = Blank(f.FieldType, f.Name, owner);
					if (blank != null)
						f.SetValue(c, blank);
				}
			}
		}

		private static object Blank(Type type, string name, GameObject owner)
		{
			if (type == typeof(string))
				return "";
			if (type == typeof(AnimationCurve))
				return new AnimationCurve();
			if (type == typeof(GameObject))
				return Child(owner, name);
			if (type == typeof(Transform))
				return Child(owner, name).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
					return null;
				return EngineHost.AddComponentTo(Child(owner, name), type, false);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
					return null;
				Object o = (Object)Create(type);
				o.name = name;
				return o;
			}
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				// Arrays of assets (sprites, clips) get blank entries; arrays of objects stay empty.
				if (typeof(Object).IsAssignableFrom(e) && e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e) && !e.IsAbstract)
				{
					Array a = Array.CreateInstance(e, BlankArrayLength);
					for (int i = 0; i < a.Length; i++)
					{
						Object o = (Object)Create(e);
						o.name = name + "_" + i;
						a.SetValue(o, i);
					}
					return a;
				}
				return Array.CreateInstance(e, 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			return null;
		}

		// A referenced object: a child of the owner, or a prefab asset when the field names a prefab.
		private static GameObject Child(GameObject owner, string name)
		{
			bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			GameObject go = new GameObject(name, prefab || owner.m_IsAsset);
			if (!prefab)
				go.transform.SetParentRaw(owner.transform);
			return go;
		}
	}
}
