// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, ScriptableObject.
// Plain: a scene is a list of game objects; messages are found by name (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal string objName = "";

		public string name
		{
			get { Component c = this as Component; return c != null ? c.go.objName : objName; }
			set { Component c = this as Component; if (c != null) c.go.objName = value; else objName = value; }
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a), aliveB = Alive(b);
			if (!aliveA || !aliveB) return !aliveA && !aliveB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).go;
			go.transform.Root().go.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool activeSelf = true;
		internal bool kept;
		internal bool isAsset;
		string objTag = "Untagged";
		int objLayer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			objName = name;
			isAsset = Engine.creatingAssets > 0;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!isAsset) Engine.objects.Add(this);
		}

		/// <summary>
		/// Any string is taken as a tag, and CompareTag only compares strings, whereas Unity throws
		/// when a script sets a tag that is not defined in the Tag Manager.
		/// </summary>
		public string tag { get { return objTag; } set { objTag = value; } }
		/// <summary>
		/// Any int is stored as the layer, whereas Unity accepts only layers 0 to 31. A larger
		/// value here makes the 1 &lt;&lt; layer masks in Physics wrap around.
		/// </summary>
		public int layer { get { return objLayer; } set { objLayer = value; } }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		internal bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { Engine.SetActive(this, value); }
		}

		public bool CompareTag(string tag) { return objTag == tag; }

		public void SetActiveRecursively(bool state)
		{
			Engine.SetActive(this, state, true);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (Transform t in tr.SelfAndDescendants())
			{
				if (!t.go.activeInHierarchy) continue;
				Component c = t.go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		internal T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Transform t in tr.SelfAndDescendants())
				foreach (Component c in t.go.components)
					if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		// By name, or by path: "A/B" matches B under a parent named A, "/A" a root named A.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.objName != parts[parts.Length - 1]) continue;
				Transform t = go.tr;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parentT;
					match = t != null && t.go.objName == parts[i];
				}
				if (match && (!rooted || t.parentT == null)) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy && go.objTag == tag) found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public Animation animation { get { return go.GetComponent<Animation>(); } }

		public bool active
		{
			get { return go.active; }
			set { go.active = value; }
		}

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }

		// Called on the copy that Instantiate makes, to give it state of its own.
		internal virtual void Cloned(Dictionary<Object, Object> map) { }

		// Called once a frame on the components of active objects: animations, sounds, agents.
		internal virtual void Advance(float deltaTime) { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!destroyed && go.activeInHierarchy) EnabledChanged();
			}
		}

		// Called when a script switches this behaviour on or off on an active object.
		internal virtual void EnabledChanged() { }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped; in Unity it only places the script in the editor's Add
		/// Component menu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
