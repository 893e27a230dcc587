// Stand-in for UnityEngine.Collider, BoxCollider, Physics, RaycastHit and LayerMask: box colliders as world bounds for
// OnTriggerEnter (two colliders start to overlap, one a trigger, one with a Rigidbody) and as oriented boxes for Physics.Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		public bool isTrigger { get; set; }

		internal virtual void WorldBounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
		internal virtual bool Hit(Vector3 origin, Vector3 dir, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);

		// the axis-aligned world box around the scaled, rotated box
		internal override void WorldBounds(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(Vector3.zero), h = size * 0.5f;
			Vector3 ax = t.TransformPoint(new Vector3(h.x, 0, 0)) - c, ay = t.TransformPoint(new Vector3(0, h.y, 0)) - c, az = t.TransformPoint(new Vector3(0, 0, h.z)) - c;
			var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			min = c - e; max = c + e;
		}

		// ray in the box's local space (the affine map keeps the ray parameter); a ray starting inside does not hit
		internal override bool Hit(Vector3 origin, Vector3 dir, out float distance)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformPoint(origin + dir) - o, h = size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			distance = 0;
			if (!Slab(o.x, d.x, Math.Abs(h.x), ref tmin, ref tmax) || !Slab(o.y, d.y, Math.Abs(h.y), ref tmin, ref tmax)
				|| !Slab(o.z, d.z, Math.Abs(h.z), ref tmin, ref tmax) || tmin < 0) return false;
			distance = tmin;
			return true;
		}

		static bool Slab(float o, float d, float h, ref float tmin, ref float tmax)
		{
			if (Math.Abs(d) < 1e-9f) return o >= -h && o <= h;
			float t1 = (-h - o) / d, t2 = (h - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
			return tmin <= tmax;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the project's Terrain
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Terrain" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		internal static readonly List<Collider> colliders = new List<Collider>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			Vector3 d = direction.normalized;
			Collider best = null;
			float bestDist = maxDistance;
			foreach (Collider c in colliders)
				if (c.on && !c.destroyed && c.go.activeH && ((1 << c.go.layer) & layerMask) != 0 && c.Hit(origin, d, out float dist) && dist <= bestDist)
				{ best = c; bestDist = dist; }
			hitInfo = default(RaycastHit);
			if (ReferenceEquals(best, null)) return false;
			hitInfo.point = origin + d * bestDist;
			hitInfo.distance = bestDist;
			return true;
		}

		// ---- triggers: sweep on x over the world bounds of enabled colliders on active objects

		static Collider[] act = new Collider[64];
		static Vector3[] mins = new Vector3[64], maxs = new Vector3[64];
		static float[] keys = new float[64];
		static int[] order = new int[64];
		static bool[] body = new bool[64];
		static HashSet<long> prev = new HashSet<long>(), cur = new HashSet<long>();
		static readonly List<Collider> enters = new List<Collider>();

		internal static void Triggers()
		{
			int n = 0;
			foreach (Collider c in colliders)
			{
				if (!c.on || c.destroyed || !c.go.activeH) continue;
				if (n == act.Length)
				{
					Array.Resize(ref act, n * 2); Array.Resize(ref mins, n * 2); Array.Resize(ref maxs, n * 2);
					Array.Resize(ref keys, n * 2); Array.Resize(ref order, n * 2); Array.Resize(ref body, n * 2);
				}
				act[n] = c;
				c.WorldBounds(out mins[n], out maxs[n]);
				keys[n] = mins[n].x;
				body[n] = HasBody(c.transform);
				order[n] = n;
				n++;
			}
			Array.Sort(keys, order, 0, n);
			cur.Clear();
			for (int a = 0; a < n; a++)
			{
				int i = order[a];
				for (int b = a + 1; b < n; b++)
				{
					int j = order[b];
					if (mins[j].x > maxs[i].x) break;
					if ((!act[i].isTrigger && !act[j].isTrigger) || (!body[i] && !body[j])) continue;
					if (mins[j].y > maxs[i].y || mins[i].y > maxs[j].y || mins[j].z > maxs[i].z || mins[i].z > maxs[j].z) continue;
					if (Under(act[i].transform, act[j].transform) || Under(act[j].transform, act[i].transform)) continue;
					int lo = Math.Min(act[i].id, act[j].id), hi = Math.Max(act[i].id, act[j].id);
					long key = ((long)lo << 32) | (uint)hi;
					cur.Add(key);
					if (!prev.Contains(key)) { enters.Add(act[i]); enters.Add(act[j]); }
				}
			}
			HashSet<long> s = prev; prev = cur; cur = s;
			Array.Clear(act, 0, n);
			for (int k = 0; k < enters.Count; k += 2) { Send(enters[k], enters[k + 1]); Send(enters[k + 1], enters[k]); }
			enters.Clear();
		}

		// as in Unity, a pair needs a Rigidbody on one side (on the collider's object or a parent: its attached body)
		static bool HasBody(Transform t)
		{
			for (; !ReferenceEquals(t, null); t = t.parent) if (!ReferenceEquals(t.gameObject.GetComponent<Rigidbody>(), null)) return true;
			return false;
		}

		// colliders of one object or of a parent and its child belong to one body: no trigger between them
		static bool Under(Transform t, Transform p)
		{
			for (; !ReferenceEquals(t, null); t = t.parent) if (ReferenceEquals(t, p)) return true;
			return false;
		}

		static void Send(Collider self, Collider other)
		{
			if (self.destroyed) return;
			List<Component> cs = self.go.components;
			for (int i = 0; i < cs.Count; i++)
				if (cs[i] is MonoBehaviour mb && !mb.destroyed && mb.msgs != null && mb.msgs.trigger != null)
					try { mb.msgs.trigger(mb, other); } catch (Exception e) { EngineLoop.Report(e); }
		}

		internal static void Reset() { colliders.Clear(); prev.Clear(); cur.Clear(); enters.Clear(); }
	}
}
