// Stand-in for the engine's cameras, renderers, text, sounds, particles and legacy animations: plain values
// that advance once a frame; ScreenPointToRay and a renderer's visibility are the real projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		internal float aspect
		{
			get { return Screen.height * rect.height == 0 ? 1 : Screen.width * rect.width / (Screen.height * rect.height); }
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = ((position.x - rect.x * Screen.width) / (rect.width * Screen.width)) * 2 - 1;
			float y = ((position.y - rect.y * Screen.height) / (rect.height * Screen.height)) * 2 - 1;
			Quaternion r = transform.rotation;
			if (orthographic)
			{
				Vector3 local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
				return new Ray(transform.position + r * local, r * Vector3.forward);
			}
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 direction = r * new Vector3(x * tan * aspect, y * tan, 1);
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}

		// Where a world point falls in the view: x and y from -1 to 1 across it, z its depth.
		internal Vector3 ViewPoint(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			if (orthographic) return new Vector3(local.x / (orthographicSize * aspect), local.y / orthographicSize, local.z);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(local.x / (local.z * tan * aspect), local.y / (local.z * tan), local.z);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		internal Material Copy()
		{
			Material m = new Material();
			foreach (KeyValuePair<string, Color> pair in colors) m.colors[pair.Key] = pair.Value;
			m.objName = objName + " (Instance)";
			return m;
		}
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material shared;
		Material instance;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		// Seen by an enabled camera whose culling mask holds its layer: in front of it, within its clip
		// planes and within its view.
		public bool isVisible
		{
			get
			{
				if (!isEnabled || !go.activeInHierarchy) return false;
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
				{
					if (!c.enabled || (c.cullingMask & (1 << go.layer)) == 0) continue;
					Vector3 v = c.ViewPoint(transform.position);
					// Only the renderer's position is tested here, so one whose centre is out of
					// view reads false; Unity tests its bounds.
					if (v.z >= c.nearClipPlane && v.z <= c.farClipPlane && Math.Abs(v.x) <= 1 && Math.Abs(v.y) <= 1) return true;
				}
				return false;
			}
		}
		/// <summary>
		/// A box of the object's lossy scale around its position, unlike Unity, which gives the
		/// mesh's bounds in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return instance ?? (shared ?? (shared = new Material())); }
			set { shared = value; instance = null; }
		}

		// The first read gives this renderer a copy of its own, as the engine does.
		public Material material
		{
			get { return instance ?? (instance = (shared ?? new Material()).Copy()); }
			set { instance = value; }
		}

		internal override void Cloned(Dictionary<Object, Object> map)
		{
			if (instance != null) instance = instance.Copy();
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Font : Object
	{
		internal readonly List<string> requested = new List<string>();

		public void RequestCharactersInTexture(string characters) { requested.Add(characters); }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public Font font;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public float clipLength = 1f;
		public bool loop;
		internal int playCount;
		float playedFor;
		bool playing;

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			playedFor = 0;
			playCount++;
		}

		public void Stop() { playing = false; }
		public void Pause() { playing = false; }

		internal override void Advance(float deltaTime)
		{
			if (!playing) return;
			playedFor += deltaTime * Math.Abs(pitch);
			if (!loop && playedFor >= clipLength) playing = false;
		}
	}

	public class ParticleSystem : Component
	{
		internal int emitted;
		internal int playCount;
		bool stopped = true;

		public bool loop { get; set; } = true;
		public float time { get; set; }
		public bool isStopped { get { return stopped; } }

		public void Play() { stopped = false; playCount++; }
		public void Stop() { stopped = true; }
		/// <summary>
		/// Only counts here; no particles are made, unlike Unity.
		/// </summary>
		public void Emit(int count) { emitted += count; }

		internal override void Advance(float deltaTime)
		{
			if (!stopped) time += deltaTime;
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class AnimationState
	{
		internal string clipName;
		internal float length;
		internal float t;
		internal bool playing;

		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float normalizedTime { get { return length > 0 ? t / length : 0; } set { t = value * length; } }

		internal void Advance(float deltaTime)
		{
			t += deltaTime * speed;
			bool ended = speed >= 0 ? t >= length : t <= 0;
			if (!ended) return;
			// PingPong wraps like Loop here, while Unity plays every other pass backwards.
			if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong)
				t = length > 0 ? ((t % length) + length) % length : 0;
			else if (wrapMode == WrapMode.ClampForever)
				t = speed >= 0 ? length : 0;
			else
			{
				playing = false;
				t = 0;
			}
		}
	}

	public class Animation : Behaviour
	{
		internal List<AnimationState> states = new List<AnimationState>();

		public AnimationCullingType cullingType { get; set; }

		internal AnimationState Add(string name, float length, WrapMode wrapMode)
		{
			AnimationState state = this[name] ?? new AnimationState { clipName = name };
			if (!states.Contains(state)) states.Add(state);
			state.length = length;
			state.wrapMode = wrapMode;
			return state;
		}

		public AnimationState this[string name]
		{
			get { return states.FirstOrDefault(s => s.clipName == name); }
		}

		public bool isPlaying { get { return states.Any(s => s.playing); } }

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.playing;
		}

		public bool Play()
		{
			// Plays the first clip added, where Unity plays the component's default clip.
			return states.Count > 0 && Play(states[0].clipName);
		}

		// Stops the others and plays this clip on from where its time stands.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in states)
				if (other != state && other.playing) { other.playing = false; other.t = 0; }
			state.playing = true;
			return true;
		}

		/// <summary>
		/// Switches at once and ignores fadeLength, unlike Unity, which blends over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in states) { s.playing = false; s.t = 0; }
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) { s.playing = false; s.t = 0; }
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.t = 0;
		}

		/// <summary>
		/// Does nothing here, while Unity applies the current states' poses to the object.
		/// </summary>
		public void Sample() { }

		internal override void Advance(float deltaTime)
		{
			if (!enabled) return;
			foreach (AnimationState s in states)
				if (s.playing) s.Advance(deltaTime);
		}

		internal override void Cloned(Dictionary<Object, Object> map)
		{
			states = states.Select(s => new AnimationState { clipName = s.clipName, length = s.length, t = s.t, playing = s.playing, speed = s.speed, wrapMode = s.wrapMode }).ToList();
		}
	}
}
