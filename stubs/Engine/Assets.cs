// Stand-in for the engine's assets and Resources: prefabs are blank objects, sprites and textures
// blank, audio clips and text assets exist only for the files shipped under EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }

		public byte[] bytes { get { return m_Bytes; } }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public enum TextureFormat
	{
		DXT1 = 0,
	}

	public sealed class Texture2D : Texture
	{
		// The encoded image last loaded into this texture (stand-in only; nothing decodes it).
		internal byte[] m_Data;

		/// <summary>
		/// Only the size is kept: the format and mip chain are ignored and no pixels are stored,
		/// unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		internal Texture2D() { }
	}

	public class AsyncOperation
	{
		public bool isDone { get { return true; } }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			s_Loaded.Clear();
		}

		public static Object Load(string path)
		{
			// Asks for a GameObject here, unlike Unity, whose untyped Load accepts an asset of any
			// type.
			return Load(path, typeof(GameObject));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// The same asset for the same path and type, as the engine gives.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (s_Loaded.TryGetValue(key, out asset) && !Object.IsNull(asset))
				return asset;
			string name = Path.GetFileName(path);
			if (systemTypeInstance == typeof(AudioClip))
			{
				string dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path) ?? "");
				asset = null;
				if (Directory.Exists(dir))
				{
					foreach (string f in Directory.GetFiles(dir, name + ".*"))
					{
						if (!f.EndsWith(".meta"))
						{
							asset = new AudioClip { name = name };
							break;
						}
					}
				}
			}
			else if (systemTypeInstance == typeof(TextAsset))
			{
				string dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path) ?? "");
				asset = null;
				if (Directory.Exists(dir))
				{
					foreach (string f in Directory.GetFiles(dir, name + ".*"))
					{
						if (!f.EndsWith(".meta"))
						{
							asset = new TextAsset { name = name, m_Bytes = File.ReadAllBytes(f) };
							break;
						}
					}
				}
			}
			else if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
				asset = new GameObject(name, true);
			else if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D))
				asset = new Texture2D { name = name };
			else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract
				&& !typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				// Any other asset type gets a blank instance for any path, even one with no file,
				// unlike Unity, which returns null for a missing asset.
				asset = (Object)Cloner.Create(systemTypeInstance);
				asset.name = name;
			}
			if (asset != null)
				s_Loaded[key] = asset;
			return asset;
		}

		// Only shipped placeholder audio clips are listed; other kinds of asset are not shipped.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(EngineHost.ResourcesPath, path);
			if (systemTypeInstance == typeof(AudioClip) && Directory.Exists(dir))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (f.EndsWith(".meta"))
						continue;
					string rel = Path.GetRelativePath(EngineHost.ResourcesPath, f);
					rel = Path.ChangeExtension(rel, null).Replace('\\', '/');
					list.Add(Load(rel, typeof(AudioClip)));
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Nothing is unloaded, and the operation reports done at once, unlike Unity, where it
		/// completes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
