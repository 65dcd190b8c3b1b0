// Stand-in for the engine's input, camera ray and physics raycast: a tap from EngineHost.Tap is a
// Fire1 release whose ray hits the tapped object's collider; EngineHost.Key presses a key for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 0,
	}

	public static class Input
	{
		internal static bool s_Fire1Up;
		internal static GameObject s_TapTarget;
		internal static Vector3 s_MousePosition;
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonName == "Fire1" && s_Fire1Up;
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		internal static void EndFrame()
		{
			s_Fire1Up = false;
			s_TapTarget = null;
			s_KeysDown.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			s_MousePosition = Vector3.zero;
		}
	}

	public sealed class Camera : Behaviour
	{
		public Ray ScreenPointToRay(Vector3 pos)
		{
			return new Ray(pos, new Vector3(0f, 0f, 1f));
		}
	}

	public static class Physics
	{
		// Hits the collider of the object being tapped this frame, if it is still there and active.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			GameObject target = Input.s_TapTarget;
			if (target == null || !target.activeInHierarchy)
				return false;
			Collider c = target.FindComponent(typeof(Collider)) as Collider;
			if (c == null)
				return false;
			hitInfo.m_Collider = c;
			return true;
		}
	}

	public class Collider : Component
	{
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class Animator : Behaviour
	{
		// The triggers set so far, oldest first (stand-in only: lets a test see what was fired).
		public readonly List<string> Triggers = new List<string>();

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
		}
	}

	// Plays nothing: a clip "plays" from Play until Stop, or, when not looping, for one frame.
	public sealed class AudioSource : Behaviour
	{
		private bool m_Playing;
		private int m_PlayFrame;
		private int m_OneShotFrame = -2;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && EngineHost.s_FrameCount > m_PlayFrame + 1)
					m_Playing = false;
				return m_Playing || EngineHost.s_FrameCount <= m_OneShotFrame + 1;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			m_Playing = true;
			m_PlayFrame = EngineHost.s_FrameCount;
		}

		public void Stop()
		{
			m_Playing = false;
			m_OneShotFrame = -2;
		}

		// A one-shot plays for a frame, as a non-looping Play does, beside whatever the source plays.
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
				m_OneShotFrame = EngineHost.s_FrameCount;
		}

		private void OnEnable()
		{
			if (playOnAwake)
				Play();
		}

		private void OnDisable()
		{
			m_Playing = false;
		}
	}
}
