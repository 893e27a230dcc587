// Stand-in for UnityEngine.GameObject: components, active state, tag, layer; Find/FindWithTag over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, activeH, keepOnLoad;
		internal bool selfActive = true;
		string tagName = "Untagged";
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, !EngineLoop.BuildingTemplate) { }
		internal GameObject(string name, bool scene)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			activeH = true;
			if (scene) EngineLoop.EnterScene(this);
		}

		public Transform transform { get { return tr; } }
		public int layer { get; set; }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return activeH && !destroyed; } }

		public string tag
		{
			get { return tagName; }
			set { if (inScene) EngineLoop.Retag(this, tagName, value); tagName = value; }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Transform p = tr.parent;
			EngineLoop.RefreshActive(this, ReferenceEquals(p, null) || p.gameObject.activeH);
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < components.Count; i++) if (components[i] is T t && !components[i].destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			for (int i = 0; i < components.Count; i++) if (type.IsInstanceOfType(components[i]) && !components[i].destroyed) return components[i];
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (c is T t) l.Add(t); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> l)
		{
			if (!inactive && !g.activeH) return;
			foreach (Component c in g.components) if (c is T t && !c.destroyed) l.Add(t);
			foreach (Transform ch in g.tr.children) Collect(ch.gameObject, inactive, l);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (inScene) EngineLoop.EnterScene(c, true);
			return c;
		}

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// active scene objects only
		public static GameObject Find(string name)
		{
			// Only an exact name matches here, while Unity's Find also takes a path through the
			// hierarchy with '/' separators.
			foreach (GameObject g in EngineLoop.SceneObjects) if (!g.destroyed && g.activeH && g.name == name) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, and any tag string can be set,
			// while Unity throws for a tag missing from its tag list.
			List<GameObject> l = EngineLoop.Tagged(tag);
			if (l != null) foreach (GameObject g in l) if (!g.destroyed && g.activeH) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var r = new List<GameObject>();
			List<GameObject> l = EngineLoop.Tagged(tag);
			if (l != null) foreach (GameObject g in l) if (!g.destroyed && g.activeH) r.Add(g);
			return r.ToArray();
		}
	}
}
