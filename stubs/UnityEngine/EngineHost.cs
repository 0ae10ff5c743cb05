// The host part of the engine stand-in, for the example and the tests only: settings, scene builders and
// Resources objects, stepping frames, input, and what was logged, opened or loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static int ScreenWidth = 1280;
		public static int ScreenHeight = 720;
		public static string PrefsFolder = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs");
		public static string StreamingAssetsFolder = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static float FrameTime = 0.02f;
		public static bool Echo = true;
		// A URL the code names, pointed at another address (a loopback server in tests and tries).
		public static readonly Dictionary<string, string> UrlRedirects = new Dictionary<string, string>();

		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> LoadedScenes = new List<string>();
		public static bool QuitRequested;

		internal static void Write(string message, bool error)
		{
			lock (Log)
			{
				Log.Add(message);
				if (error) Errors.Add(message);
			}
			if (Echo) Console.WriteLine(message);
		}

		// Clears every piece of engine state, settings and records, as a fresh start of the program.
		public static void Reset()
		{
			Engine.Reset();
			Engine.SceneNames = null;
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reload();
			Random.generator = new System.Random(1);
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.maximumDeltaTime = 0.3333333f;
			Time.deltaTime = 0;
			AudioListener.volume = 1f;
			Application.targetFrameRate = 0;
			Platform = RuntimePlatform.WindowsPlayer;
			SystemLanguage = SystemLanguage.English;
			ScreenWidth = 1280;
			ScreenHeight = 720;
			PrefsFolder = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs");
			StreamingAssetsFolder = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			UrlRedirects.Clear();
			Log.Clear();
			Errors.Clear();
			OpenedUrls.Clear();
			LoadedScenes.Clear();
			QuitRequested = false;
		}

		// ---- scenes and assets ----

		public static string[] SceneList
		{
			get { return Engine.SceneNames; }
			set { Engine.SceneNames = value; }
		}

		public static string LoadedScene { get { return Engine.SceneNames[Engine.loadedLevel]; } }

		public static void RegisterScene(string name, Action builder) { Engine.sceneBuilders[name] = builder; }
		public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }

		// An object outside the scene (a prefab): fill adds its components and children.
		public static GameObject Prefab(string name, Action<GameObject> fill)
		{
			Engine.creatingAssets++;
			try
			{
				GameObject go = new GameObject(name);
				fill(go);
				return go;
			}
			finally { Engine.creatingAssets--; }
		}

		// Objects made inside builder wake (Awake, OnEnable) together at its end, as a scene's objects do.
		public static void Build(Action builder) { Engine.Build(builder); }

		public static void LoadScene(string name) { Engine.LoadLevelNow(Engine.SceneIndex(name)); }

		// ---- frames ----

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
		}

		public static void Run(float seconds)
		{
			Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
		}

		// Steps until the condition holds, at most maxSeconds of game time; frames also let real time pass,
		// for work done in the background (downloads).
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; t < maxSeconds; t += FrameTime)
			{
				if (condition()) return true;
				Step();
				Thread.Sleep(1);
			}
			return condition();
		}

		// ---- input ----

		public static void SetMousePosition(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
		public static void SetMouseButton(int button, bool down) { Input.held[button] = down; }
		public static void PressKey(KeyCode key) { Input.keysQueued.Add(key); }
		public static void PressButton(string buttonName) { Input.buttonsQueued.Add(buttonName); }
		public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

		public static void SetTouches(params Touch[] touches)
		{
			Input.touches.Clear();
			Input.touches.AddRange(touches);
		}

		public static Touch Touch(int fingerId, float x, float y, TouchPhase phase)
		{
			return new Touch { id = fingerId, pos = new Vector2(x, y), touchPhase = phase };
		}

		// A press at a screen point in one frame and its release in the next.
		public static void Click(float x, float y)
		{
			SetMousePosition(x, y);
			SetMouseButton(0, true);
			Step();
			SetMouseButton(0, false);
			Step();
		}

		// Where a world point shows on the screen through a camera (the inverse of ScreenPointToRay).
		public static Vector3 ScreenPoint(Camera camera, Vector3 world)
		{
			Vector3 v = camera.ViewPoint(world);
			Rect r = camera.rect;
			return new Vector3((r.x + (v.x + 1) * 0.5f * r.width) * ScreenWidth, (r.y + (v.y + 1) * 0.5f * r.height) * ScreenHeight, 0);
		}

		// ---- components' host-side values ----

		public static AnimationState AddClip(Animation animation, string name, float length, WrapMode wrapMode = WrapMode.Once)
		{
			return animation.Add(name, length, wrapMode);
		}

		public static int TimesPlayed(AudioSource source) { return source.playCount; }
		public static int TimesPlayed(ParticleSystem particles) { return particles.playCount; }
		public static int Emitted(ParticleSystem particles) { return particles.emitted; }
		public static List<string> Requested(Font font) { return font.requested; }
		public static float GameTime { get { return Engine.time; } }
	}
}
