// Stand-in for UnityEngine.Transform: local position/rotation/scale under a parent; world values composed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform par;
		Vector3 lpos, lscale = new Vector3(1, 1, 1);
		Quaternion lrot = Quaternion.identity;

		internal void CopyLocal(Transform t) { lpos = t.lpos; lrot = t.lrot; lscale = t.lscale; }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return ReferenceEquals(par, null) ? lpos : par.TransformPoint(lpos); }
			set { lpos = ReferenceEquals(par, null) ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return ReferenceEquals(par, null) ? lrot : par.rotation * lrot; }
			set { lrot = ReferenceEquals(par, null) ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return ReferenceEquals(par, null) ? lscale : Mul(par.lossyScale, lscale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = lrot * Mul(lscale, p) + lpos;
			return ReferenceEquals(par, null) ? w : par.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!ReferenceEquals(par, null)) p = par.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lrot) * (p - lpos), lscale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Transform parent
		{
			get { return par; }
			set
			{
				if (ReferenceEquals(par, value)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (!ReferenceEquals(par, null)) par.children.Remove(this);
				par = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
				position = p; rotation = r;
				lscale = ReferenceEquals(par, null) ? s : Div(s, par.lossyScale);
				EngineLoop.RefreshActive(go, ReferenceEquals(par, null) || par.go.activeH);
			}
		}
		internal void AttachLocal(Transform p) { par = p; p.children.Add(this); }
		internal void Detach() { if (!ReferenceEquals(par, null)) par.children.Remove(this); par = null; }

		public Transform root { get { Transform t = this; while (!ReferenceEquals(t.par, null)) t = t.par; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// a child by name, or a slash path of names from here
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if (ReferenceEquals(next, null)) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
		}
		public void Rotate(Vector3 eulerAngles) { lrot = lrot * Quaternion.Euler(eulerAngles); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}
}
