// Plays Unity's part for the host and tests: the scene's live objects, the frame loop with MonoBehaviour messages, Invoke and
// coroutines, end-of-frame Destroy and level loads, prefab templates and Resources registrations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 30f;

		sealed class InvokeCall { public MonoBehaviour mb; public string name; public Action<MonoBehaviour> fn; public double due; public float rate; public bool repeat, dead; }

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> ticking = new List<Component>();
		static readonly Dictionary<string, List<GameObject>> tags = new Dictionary<string, List<GameObject>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static string pendingLevel;
		static int templateDepth;
		static bool loading, dirty;
		internal static bool inFrame;

		public static bool QuitRequested;
		internal static string LoadedLevel;
		// live scene objects, inactive ones too, in creation order
		public static IReadOnlyList<GameObject> SceneObjects { get { return scene; } }
		internal static bool BuildingTemplate { get { return templateDepth > 0; } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object obj) { resources[path] = obj; }

		// objects made by build are templates (not in the scene, no messages); the root is registered under path unless null
		public static GameObject BuildPrefab(string path, Func<GameObject> build)
		{
			GameObject g;
			templateDepth++;
			try { g = build(); } finally { templateDepth--; }
			if (path != null) resources[path] = g;
			return g;
		}

		// loads now, outside a frame
		public static void LoadLevel(string name) { ProcessDestroy(); DoLoad(name); ProcessDestroy(); Compact(); }
		internal static void RequestLevel(string name) { pendingLevel = name; }

		public static void Run(float seconds) { for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Step(); }

		public static void Step()
		{
			inFrame = true;
			Time.Advance();
			Input.BeginFrame();
			float dt = Time.deltaTime;
			if (dt > 0)
			{
				for (int i = 0; i < ticking.Count; i++)
				{
					Component c = ticking[i];
					if (!c.destroyed && c.go.activeH) try { ((IFrameTick)c).FrameTick(dt); } catch (Exception e) { Report(e); }
				}
				Physics.Triggers();
			}
			// No FixedUpdate message is sent by this loop, while Unity calls FixedUpdate on its
			// own fixed timestep ahead of Update.
			int n = behaviours.Count;
			for (int i = 0; i < n; i++) { MonoBehaviour mb = behaviours[i]; if (Runs(mb) && !mb.started) { mb.started = true; Call(mb.msgs.start, mb); } }
			n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!Runs(mb)) continue;
				if (!mb.started) { mb.started = true; Call(mb.msgs.start, mb); }
				if (mb.msgs.update != null && Runs(mb)) Call(mb.msgs.update, mb);
			}
			RunInvokes();
			RunCoroutines();
			n = behaviours.Count;
			for (int i = 0; i < n; i++) { MonoBehaviour mb = behaviours[i]; if (mb.msgs.lateUpdate != null && mb.started && Runs(mb)) Call(mb.msgs.lateUpdate, mb); }
			ProcessDestroy();
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; DoLoad(l); ProcessDestroy(); }
			Compact();
			Input.EndFrame();
			inFrame = false;
		}

		// forgets everything, sending no messages
		public static void Reset()
		{
			foreach (GameObject g in scene) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			scene.Clear(); behaviours.Clear(); deferred.Clear(); ticking.Clear(); tags.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
			scenes.Clear(); resources.Clear(); Physics.Reset();
			pendingLevel = null; LoadedLevel = null; templateDepth = 0; loading = false; dirty = false; inFrame = false; QuitRequested = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		static bool Runs(MonoBehaviour mb) { return mb.on && !mb.destroyed && mb.go.activeH && mb.awoken; }

		internal static void Call(Action<MonoBehaviour> a, MonoBehaviour mb)
		{
			if (a == null) return;
			try { a(mb); } catch (Exception e) { Report(e); }
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.WriteLine("Exception: " + e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		internal static void EnterScene(GameObject g)
		{
			g.inScene = true;
			scene.Add(g);
			if (g.tag != "Untagged") Retag(g, "Untagged", g.tag);
		}

		internal static void EnterScene(Component c, bool wake)
		{
			if (c is MonoBehaviour mb) { mb.msgs = Messages.For(mb.GetType()); behaviours.Add(mb); if (wake && c.go.activeH) Wake(mb); }
			else if (c is Collider col) Physics.colliders.Add(col);
			if (c is IFrameTick) ticking.Add(c);
		}

		internal static List<GameObject> Tagged(string tag) { tags.TryGetValue(tag, out List<GameObject> l); return l; }

		internal static void Retag(GameObject g, string old, string tag)
		{
			if (old != "Untagged" && tags.TryGetValue(old, out List<GameObject> l)) l.Remove(g);
			if (tag == "Untagged") return;
			if (!tags.TryGetValue(tag, out l)) tags[tag] = l = new List<GameObject>();
			l.Add(g);
		}

		// Awake once, then OnEnable when enabled and active (deferred to the end of a scene build)
		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (loading && !mb.awoken) { deferred.Add(mb); return; }
			if (!mb.awoken) { mb.awoken = true; Call(mb.msgs.awake, mb); }
			if (mb.on && !mb.enableSent && !mb.destroyed && mb.go.activeH) { mb.enableSent = true; Call(mb.msgs.onEnable, mb); }
		}

		static void Sleep(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (mb.enableSent) { mb.enableSent = false; Call(mb.msgs.onDisable, mb); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.go.inScene || !mb.go.activeH || mb.destroyed) return;
			if (mb.on) Wake(mb);
			else if (mb.enableSent) { mb.enableSent = false; Call(mb.msgs.onDisable, mb); }
		}

		// after activeSelf or the parent changed: update activeInHierarchy below g, then send Awake/OnEnable or OnDisable
		internal static void RefreshActive(GameObject g, bool parentActive)
		{
			bool now = g.selfActive && parentActive;
			if (now == g.activeH) return;
			var changed = new List<GameObject>();
			Mark(g, now, changed);
			if (!g.inScene) return;
			foreach (GameObject c in changed)
				for (int i = 0; i < c.components.Count; i++)
					if (c.components[i] is MonoBehaviour mb) { if (now) { if (c.activeH) Wake(mb); } else Sleep(mb); }
		}

		static void Mark(GameObject g, bool now, List<GameObject> changed)
		{
			g.activeH = now;
			changed.Add(g);
			foreach (Transform t in g.transform.children)
			{
				bool cn = now && t.go.selfActive;
				if (cn != t.go.activeH) Mark(t.go, cn, changed);
			}
		}

		static void Subtree(GameObject g, List<GameObject> l)
		{
			l.Add(g);
			foreach (Transform t in g.transform.children) Subtree(t.go, l);
		}

		// ---- Destroy (end of frame)

		internal static void Destroy(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed."); return; }
			destroyQueue.Add(o);
		}

		static void ProcessDestroy()
		{
			for (int i = 0; i < destroyQueue.Count; i++) DestroyNow(destroyQueue[i]);
			destroyQueue.Clear();
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			dirty = true;
			if (o is GameObject g)
			{
				var all = new List<GameObject>();
				Subtree(g, all);
				if (g.inScene)
				{
					foreach (GameObject x in all) for (int i = 0; i < x.components.Count; i++) if (x.components[i] is MonoBehaviour mb) Sleep(mb);
					foreach (GameObject x in all) for (int i = 0; i < x.components.Count; i++) if (x.components[i] is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb.msgs.onDestroy, mb);
				}
				g.transform.Detach();
				foreach (GameObject x in all)
				{
					x.destroyed = true;
					foreach (Component c in x.components) c.destroyed = true;
					if (x.inScene && x.tag != "Untagged") Retag(x, x.tag, "Untagged");
				}
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && c.go.inScene) { Sleep(mb); if (mb.awoken) Call(mb.msgs.onDestroy, mb); }
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static readonly Predicate<GameObject> deadGo = g => g.destroyed;
		static readonly Predicate<MonoBehaviour> deadMb = m => m.destroyed;
		static readonly Predicate<Component> deadC = c => c.destroyed;
		static readonly Predicate<Collider> deadCol = c => c.destroyed;
		static readonly Predicate<InvokeCall> deadCall = c => c.dead;
		static readonly Predicate<Coroutine> deadCo = c => c.done;

		static void Compact()
		{
			invokes.RemoveAll(deadCall);
			coroutines.RemoveAll(deadCo);
			if (!dirty) return;
			dirty = false;
			scene.RemoveAll(deadGo); behaviours.RemoveAll(deadMb); ticking.RemoveAll(deadC); Physics.colliders.RemoveAll(deadCol);
		}

		static void DoLoad(string name)
		{
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && ReferenceEquals(g.transform.parent, null) && !g.keepOnLoad) Destroy(g);
			ProcessDestroy();
			if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered."); return; }
			LoadedLevel = name;
			loading = true;
			try { build(); } catch (Exception e) { Report(e); } finally { loading = false; }
			// This loop sends no OnLevelWasLoaded message after a load, while Unity sends it to
			// behaviours once Application.LoadLevel has finished.
			MonoBehaviour[] woken = deferred.ToArray();
			deferred.Clear();
			foreach (MonoBehaviour mb in woken) if (mb.go.activeH) Wake(mb);
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (ReferenceEquals(src, null)) return original.CloneAsset();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var all = new List<GameObject>();
			GameObject root = CloneTree(src, null, map, all);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (var kv in map)
				if (kv.Key is Component sc && !(sc is Transform)) { Cloner.CopyFields(sc, kv.Value, map, 0); ((Component)kv.Value).OnCloned(sc); }
			if (!BuildingTemplate)
			{
				foreach (GameObject g in all) { EnterScene(g); foreach (Component c in g.components) EnterScene(c, false); }
				foreach (GameObject g in all)
					for (int i = 0; i < g.components.Count; i++) if (g.activeH && g.components[i] is MonoBehaviour mb) Wake(mb);
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<GameObject> all)
		{
			var g = new GameObject(src.name, false);
			g.selfActive = src.selfActive;
			g.tag = src.tag;
			g.layer = src.layer;
			g.transform.CopyLocal(src.transform);
			if (!ReferenceEquals(parent, null)) g.transform.AttachLocal(parent.transform);
			g.activeH = g.selfActive && (ReferenceEquals(parent, null) || parent.activeH);
			map[src] = g;
			map[src.transform] = g.transform;
			all.Add(g);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.go = g;
				if (c is Behaviour b) ((Behaviour)d).on = b.on;
				g.components.Add(d);
				map[c] = d;
			}
			foreach (Transform t in src.transform.children) CloneTree(t.go, g, map, all);
			return g;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (mb.destroyed || !mb.go.activeH) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = mb, routine = routine };
			(mb.routines ??= new List<Coroutine>()).Add(c);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			if (mb.routines == null) return;
			foreach (Coroutine c in mb.routines) c.done = true;
			mb.routines.Clear();
		}

		static void Advance(Coroutine c)
		{
			c.frame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception e) { Report(e); more = false; }
			if (!more) { c.done = true; c.owner.routines?.Remove(c); return; }
			// Only WaitForSeconds delays a routine here, and any other yielded value, a Coroutine
			// included, resumes it the next frame. Unity waits for a yielded coroutine to finish.
			if (c.routine.Current is WaitForSeconds w) c.wakeTime = Time.now + w.seconds;
		}

		static void RunCoroutines()
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done || c.frame == Time.frameCount || c.wakeTime > Time.now) continue;
				Advance(c);
			}
		}

		// ---- Invoke (scaled time, by method name)

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate, bool repeat)
		{
			Action<MonoBehaviour> fn = (mb.msgs ?? Messages.For(mb.GetType())).Named(name);
			if (fn == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
			invokes.Add(new InvokeCall { mb = mb, name = name, fn = fn, due = Time.now + time, rate = rate, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (InvokeCall c in invokes) if (ReferenceEquals(c.mb, mb) && (name == null || c.name == name)) c.dead = true;
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			foreach (InvokeCall c in invokes) if (!c.dead && ReferenceEquals(c.mb, mb) && c.name == name) return true;
			return false;
		}

		static void RunInvokes()
		{
			int n = invokes.Count;
			for (int i = 0; i < n; i++)
			{
				InvokeCall c = invokes[i];
				if (c.dead) continue;
				if (c.mb.destroyed) { c.dead = true; continue; }
				if (c.due > Time.now) continue;
				if (c.repeat) { c.due += c.rate; if (c.due < Time.now) c.due = Time.now; } else c.dead = true;
				Call(c.fn, c.mb);
			}
		}
	}
}
