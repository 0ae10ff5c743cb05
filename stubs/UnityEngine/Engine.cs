// Stand-in for the engine's player loop: the scene's objects, messages found by name, coroutines,
// Instantiate and Destroy, scene loads, and the order of one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static int creatingAssets;
		internal static int building;
		internal static int frame;
		internal static int fixedStepCount;
		internal static float time;
		internal static float fixedAccumulator;
		internal static int loadedLevel;
		internal static int pendingLevel = -1;
		internal static AsyncOperation pendingOperation;
		static string[] sceneNames;

		internal static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			awakeQueue.Clear();
			pendingDestroy.Clear();
			sceneBuilders.Clear();
			resources.Clear();
			creatingAssets = building = frame = fixedStepCount = 0;
			time = fixedAccumulator = 0;
			loadedLevel = 0;
			pendingLevel = -1;
			pendingOperation = null;
		}

		internal static GameObject[] SceneObjects()
		{
			return objects.Where(o => !o.destroyed).ToArray();
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed) yield return mb;
				}
		}

		// The build's scene list and the nav mesh layers, shipped with the scripts as plain text.
		internal static string[] ProjectSetting(string file)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file);
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray() : new string[0];
		}

		internal static string[] SceneNames
		{
			get { return sceneNames ?? (sceneNames = ProjectSetting("EditorBuildSettings.txt")); }
			set { sceneNames = value; }
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod);
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		internal static object Invoke(MonoBehaviour target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null && args.Length > 0)
			{
				m = FindMethod(mb.GetType(), message, 0);
				args = new object[0];
			}
			if (m == null) return;
			IEnumerator routine = Invoke(mb, m, args) as IEnumerator;
			// Any message whose method returns IEnumerator starts a coroutine here, Update
			// included; Unity allows this only for some messages, such as Start, and reports an
			// error for Update.
			if (routine != null) StartCoroutine(mb, routine, null);
		}

		// Physics messages reach every script on the object, enabled or not, as in the engine.
		internal static void SendToObject(GameObject go, string message, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) Send(mb, message, arg);
			}
		}

		// ---- life cycle ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.go.isAsset) return;
			if (building > 0) awakeQueue.Add(mb);
			else if (c.go.activeInHierarchy) Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building == 0) FlushAwake();
		}

		static void FlushAwake()
		{
			while (awakeQueue.Count > 0)
			{
				MonoBehaviour[] queue = awakeQueue.ToArray();
				awakeQueue.Clear();
				foreach (MonoBehaviour mb in queue)
					if (!mb.destroyed && !mb.awoken && mb.go.activeInHierarchy) Awake(mb);
			}
		}

		internal static void SetActive(GameObject go, bool value, bool recursive = false)
		{
			List<Transform> all = go.tr.SelfAndDescendants().ToList();
			Dictionary<GameObject, bool> before = all.ToDictionary(t => t.go, t => t.go.activeInHierarchy);
			go.activeSelf = value;
			if (recursive) foreach (Transform t in all) t.go.activeSelf = value;
			foreach (Transform t in all)
				if (t.go.activeInHierarchy != before[t.go]) Activated(t.go, t.go.activeInHierarchy);
		}

		internal static void Activated(GameObject go, bool now)
		{
			if (go.isAsset) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (now)
				{
					if (!mb.awoken)
					{
						if (building > 0) awakeQueue.Add(mb);
						else Awake(mb);
					}
					else if (mb.enabled) Send(mb, "OnEnable");
				}
				else
				{
					if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
					StopCoroutines(mb);
				}
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == mb) c.done = true;
		}

		// ---- Instantiate and Destroy ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			creatingAssets++;
			GameObject copy;
			try { copy = CloneHierarchy(source.tr, map).go; }
			finally { creatingAssets--; }
			copy.objName = source.objName + "(Clone)";
			foreach (Object o in map.Values)
			{
				GameObject g = o as GameObject;
				if (g != null) { g.isAsset = false; objects.Add(g); }
			}
			foreach (Object o in map.Values)
			{
				Component c = o as Component;
				if (c == null) continue;
				if (c.GetType().Namespace != typeof(Engine).Namespace) RemapFields(c, map);
				c.Cloned(map);
			}
			if (position.HasValue) copy.tr.position = position.Value;
			if (rotation.HasValue) copy.tr.rotation = rotation.Value;
			foreach (Transform t in copy.tr.SelfAndDescendants())
				foreach (Component c in t.go.components.ToArray())
					ComponentAdded(c);
			return map[original];
		}

		static Transform CloneHierarchy(Transform source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.go.objName);
			go.tag = source.go.tag;
			go.layer = source.go.layer;
			go.activeSelf = source.go.activeSelf;
			go.tr.localPos = source.localPos;
			go.tr.localRot = source.localRot;
			go.tr.localScl = source.localScl;
			map[source.go] = go;
			map[source] = go.tr;
			foreach (Component c in source.go.components)
			{
				if (c is Transform || c.destroyed) continue;
				// Every field is copied, private and non-serialized ones included, where Unity's
				// Instantiate copies only serialized fields and leaves the others at their initial
				// values.
				Component copy = (Component)c.ShallowCopy();
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.children)
			{
				Transform childCopy = CloneHierarchy(child, map);
				childCopy.parentT = go.tr;
				go.tr.children.Add(childCopy);
			}
			return go.tr;
		}

		// Serialized references into the copied hierarchy point into the copy; arrays are copied.
		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t.Namespace != typeof(Engine).Namespace; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					Object o = value as Object;
					Array array = value as Array;
					Object mapped;
					if (o != null && map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
					else if (array != null && array.Rank == 1)
					{
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							Object item = copy.GetValue(i) as Object;
							if (item != null && map.TryGetValue(item, out mapped)) copy.SetValue(mapped, i);
						}
						f.SetValue(c, copy);
					}
				}
		}

		internal static void Destroy(Object obj)
		{
			if (Object.Alive(obj) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				// A Transform passed to Destroy is dropped silently here; Unity logs an error
				// instead.
				foreach (Object o in list)
				{
					GameObject go = o as GameObject;
					if (go != null) DestroyNow(go);
					else if (o is Component && !(o is Transform)) DestroyNow((Component)o);
					else if (!(o is Transform)) o.destroyed = true;
				}
			}
		}

		/// <summary>
		/// Sends OnDisable but never OnDestroy, which Unity sends to each awoken script of a
		/// destroyed object; scene loads go through here too.
		/// </summary>
		internal static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			List<Transform> all = go.tr.SelfAndDescendants().ToList();
			foreach (Transform t in all)
				if (t.go.activeInHierarchy) Activated(t.go, false);
			if (go.tr.parentT != null) go.tr.parentT.children.Remove(go.tr);
			foreach (Transform t in all)
			{
				t.go.destroyed = true;
				foreach (Component c in t.go.components) c.destroyed = true;
				objects.Remove(t.go);
			}
		}

		/// <summary>
		/// As for whole objects, no OnDestroy is sent here.
		/// </summary>
		static void DestroyNow(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.go.activeInHierarchy)
			{
				if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
				StopCoroutines(mb);
			}
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			return Array.IndexOf(SceneNames, name);
		}

		internal static AsyncOperation RequestLoad(int index, string asked)
		{
			if (index < 0 || index >= SceneNames.Length)
			{
				Debug.LogError("Level '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation();
			}
			pendingLevel = index;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		internal static void LoadLevelNow(int index)
		{
			pendingLevel = -1;
			foreach (GameObject go in SceneObjects())
				if (go.tr.parentT == null && !go.kept) DestroyNow(go);
			coroutines.RemoveAll(c => c.done);
			loadedLevel = index;
			string name = SceneNames[index];
			EngineHost.LoadedScenes.Add(name);
			Debug.Log("[engine] scene loaded: " + name);
			Action builder;
			if (sceneBuilders.TryGetValue(name, out builder)) Build(builder);
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				if (mb.go.activeInHierarchy) Send(mb, "OnLevelWasLoaded", index);
			if (pendingOperation != null) { pendingOperation.done = true; pendingOperation = null; }
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return new Coroutine { done = true };
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (more)
				{
					object current = e.Current;
					IEnumerator nested = current as IEnumerator;
					if (nested != null) { c.stack.Push(nested); continue; }
					c.waitFor = current;
					WaitForSeconds seconds = current as WaitForSeconds;
					if (seconds != null) c.resumeTime = time + seconds.seconds;
					c.fixedStep = fixedStepCount;
					c.resumeFrame = frame + 1;
					return;
				}
				c.stack.Pop();
				if (c.stack.Count == 0) { c.done = true; return; }
			}
		}

		static bool Ready(Coroutine c, bool fixedPhase)
		{
			object w = c.waitFor;
			if (w is WaitForFixedUpdate) return fixedPhase && fixedStepCount > c.fixedStep;
			if (fixedPhase) return false;
			if (w is WaitForSeconds) return time >= c.resumeTime - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).done;
			return frame >= c.resumeFrame;
		}

		static void RunCoroutines(bool fixedPhase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, fixedPhase)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- the frame ----

		internal static void Frame(float dt)
		{
			frame++;
			Input.BeginFrame();
			float scaled = dt * Time.timeScale;
			Time.deltaTime = scaled;
			time += scaled;
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			fixedAccumulator += Math.Min(scaled, Time.maximumDeltaTime);
			while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				fixedStepCount++;
				RunCoroutines(true);
			}
			Time.deltaTime = scaled;
			Call("Update");
			RunCoroutines(false);
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed) c.Advance(scaled);
			Call("LateUpdate");
			// OnGUI runs once a frame here, with no events; Unity calls it once for each GUI
			// event, at least layout and repaint.
			Call("OnGUI");
			ProcessDestroys();
			if (pendingLevel >= 0) LoadLevelNow(pendingLevel);
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, message);
		}
	}
}
