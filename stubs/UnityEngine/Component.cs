// Stand-in for UnityEngine.Component and Behaviour: the parts attached to a GameObject (with the Unity 4 shortcuts).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }

		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

		// after Instantiate copied the fields
		internal virtual void OnCloned(Component original) { }
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set { if (on == value) return; on = value; EnabledChanged(); }
		}

		internal virtual void EnabledChanged() { }
	}

	// engine components stepped each frame while their object is active
	internal interface IFrameTick { void FrameTick(float dt); }
}
