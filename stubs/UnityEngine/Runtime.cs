// Stand-in for the engine's runtime services: Application, Time, Debug, Screen, Resources, PlayerPrefs,
// Random, GUI and WWW. Platform, language, screen size and the prefs folder are host settings (EngineHost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android }

	public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Swedish, Turkish, Unknown }

	public enum ScaleMode { StretchToFill }

	public static class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static int levelCount { get { return Engine.SceneNames.Length; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsFolder; } }
		public static int targetFrameRate { get; set; }

		public static void LoadLevel(int index) { Engine.RequestLoad(index, index.ToString()); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name), name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index, index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Engine.SceneIndex(name), name); }

		/// <summary>
		/// Nothing is opened here; the URL is only recorded and logged, where Unity hands it to the
		/// system.
		/// </summary>
		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
			Debug.Log("[engine] open URL: " + url);
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			Debug.Log("[engine] quit");
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write(message == null ? "Null" : message.ToString(), false); }
		public static void LogError(object message) { EngineHost.Write(message == null ? "Null" : message.ToString(), true); }
		internal static void LogException(Exception e) { EngineHost.Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, true); }
		/// <summary>
		/// Draws nothing, where Unity shows the ray in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}

	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			return Engine.resources.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}
	}

	// Kept in prefs.json in the folder the host sets, so that a second run reads what the first saved.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(EngineHost.PrefsFolder, "prefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		/// <summary>
		/// Each SetString rewrites the whole file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(EngineHost.PrefsFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with a fixed value, so every run draws the same numbers; Unity seeds its
		/// generator differently each run.
		/// </summary>
		internal static System.Random generator = new System.Random(1);

		public static float value { get { return (float)generator.NextDouble(); } }
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
		public static float Range(float min, float max) { return min + (max - min) * (float)generator.NextDouble(); }
		public static int Range(int min, int max) { return min >= max ? min : generator.Next(min, max); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public static class GUI
	{
		// There is no renderer: nothing is drawn.
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	// Reads file:// and http(s):// in the background; the host can point a URL the code names elsewhere.
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		volatile float loaded;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			foreach (KeyValuePair<string, string> redirect in EngineHost.UrlRedirects)
				if (url.StartsWith(redirect.Key)) url = redirect.Value + url.Substring(redirect.Key.Length);
			Task.Run(() => Fetch(url));
		}

		/// <summary>
		/// The version is ignored and nothing is cached: each call downloads again, where Unity
		/// keeps the download in its cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		async Task Fetch(string url)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					data = await File.ReadAllBytesAsync(url.Substring("file://".Length));
				}
				else
				{
					using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
					{
						if (!response.IsSuccessStatusCode)
						{
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
							return;
						}
						long total = response.Content.Headers.ContentLength ?? 0;
						MemoryStream memory = new MemoryStream();
						using (Stream stream = await response.Content.ReadAsStreamAsync())
						{
							byte[] buffer = new byte[16384];
							int read;
							while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
							{
								memory.Write(buffer, 0, read);
								if (total > 0) loaded = (float)memory.Length / total;
							}
						}
						data = memory.ToArray();
					}
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			finally
			{
				loaded = 1f;
				done = true;
			}
		}

		public bool isDone { get { return done; } }
		public float progress { get { return loaded; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && failure == null ? data : null; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
	}
}
