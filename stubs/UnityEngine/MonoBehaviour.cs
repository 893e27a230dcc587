// Stand-in for UnityEngine.MonoBehaviour (messages found by reflection, Invoke, coroutines), Coroutine, YieldInstruction, WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal Messages msgs;
		internal bool awoken, started, enableSent;
		internal List<Coroutine> routines;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, 0f, false); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate, true); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

		internal override void EnabledChanged() { EngineLoop.EnabledChanged(this); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wakeTime;
		internal int frame;
		internal bool done;
	}

	// the messages a MonoBehaviour type answers, as delegates (cached per type)
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		readonly Type type;
		readonly Dictionary<string, Action<MonoBehaviour>> named = new Dictionary<string, Action<MonoBehaviour>>();
		internal readonly Action<MonoBehaviour> awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;
		internal readonly Action<MonoBehaviour, Collider> trigger;

		internal static Messages For(Type t)
		{
			if (!cache.TryGetValue(t, out Messages m)) cache[t] = m = new Messages(t);
			return m;
		}

		Messages(Type t)
		{
			type = t;
			awake = Named("Awake"); onEnable = Named("OnEnable"); start = Named("Start"); update = Named("Update");
			lateUpdate = Named("LateUpdate"); onDisable = Named("OnDisable"); onDestroy = Named("OnDestroy");
			MethodInfo mi = Find(t, "OnTriggerEnter", 1);
			if (mi != null && mi.GetParameters()[0].ParameterType == typeof(Collider))
				trigger = (Action<MonoBehaviour, Collider>)typeof(Messages).GetMethod(nameof(Wrap1), BindingFlags.NonPublic | BindingFlags.Static)
					.MakeGenericMethod(mi.DeclaringType).Invoke(null, new object[] { mi });
		}

		// the most derived instance method of that name and parameter count, any access
		static MethodInfo Find(Type t, string name, int argc)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) return m;
			return null;
		}

		internal Action<MonoBehaviour> Named(string name)
		{
			if (named.TryGetValue(name, out Action<MonoBehaviour> a)) return a;
			MethodInfo m = Find(type, name, 0);
			if (m != null) a = (Action<MonoBehaviour>)typeof(Messages).GetMethod(nameof(Wrap0), BindingFlags.NonPublic | BindingFlags.Static)
				.MakeGenericMethod(m.DeclaringType).Invoke(null, new object[] { m });
			named[name] = a;
			return a;
		}

		static Action<MonoBehaviour> Wrap0<T>(MethodInfo m) where T : MonoBehaviour
		{
			if (m.ReturnType == typeof(void)) { var d = m.CreateDelegate<Action<T>>(); return b => d((T)b); }
			// A message that returns IEnumerator, such as a coroutine Start, is only called here
			// and its enumerator is dropped, so its body never runs. Unity starts such a message
			// as a coroutine.
			return b => m.Invoke(b, null);
		}

		static Action<MonoBehaviour, Collider> Wrap1<T>(MethodInfo m) where T : MonoBehaviour
		{
			if (m.ReturnType == typeof(void)) { var d = m.CreateDelegate<Action<T, Collider>>(); return (b, c) => d((T)b, c); }
			return (b, c) => m.Invoke(b, new object[] { c });
		}
	}
}
