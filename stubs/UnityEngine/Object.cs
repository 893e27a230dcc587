// Stand-in for UnityEngine.Object: name, Unity's "fake null" (destroyed objects compare equal to null), Destroy/Instantiate/DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineLoop.Instantiate(original, position, rotation); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			// The stub marks the root of the target's hierarchy even when the target is a child,
			// whereas Unity applies DontDestroyOnLoad only to root objects and logs a warning for
			// any other object.
			if (!ReferenceEquals(g, null)) g.transform.root.gameObject.keepOnLoad = true;
		}

		// Unity's: the components of that type on active scene objects, in creation order
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in EngineLoop.SceneObjects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}

		internal Object CloneAsset() { var o = (Object)MemberwiseClone(); o.id = ++nextId; o.destroyed = false; return o; }
	}
}
