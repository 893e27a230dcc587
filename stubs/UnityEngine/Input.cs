// Stand-in for UnityEngine.Input (+ Touch, TouchPhase, KeyCode): keys and touches the host sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	// Escape is read; A and D through GetKey("a"/"d")
	public enum KeyCode { Escape = 27, A = 97, D = 100 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		sealed class Finger { public int id; public Vector2 pos, last; public bool began, up, done; }

		static readonly List<Finger> fingers = new List<Finger>();
		static readonly List<KeyCode> pending = new List<KeyCode>(), down = new List<KeyCode>();
		static Touch[] touches = new Touch[4];
		static int count;

		public static int touchCount { get { return count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(string name)
		{
			foreach (KeyCode k in down) if (k.ToString().ToLowerInvariant() == name) return true;
			return false;
		}

		// down for the next frame only
		public static void PressKey(KeyCode key) { pending.Add(key); }
		// finger down (or moved) at screen pixels from the next frame on
		public static void TouchDown(int fingerId, Vector2 screenPos)
		{
			foreach (Finger f in fingers) if (f.id == fingerId && !f.up) { f.pos = screenPos; return; }
			fingers.Add(new Finger { id = fingerId, pos = screenPos, last = screenPos });
		}
		// Ended on the next frame, then gone
		public static void TouchUp(int fingerId) { foreach (Finger f in fingers) if (f.id == fingerId) f.up = true; }

		internal static void BeginFrame()
		{
			down.Clear(); down.AddRange(pending); pending.Clear();
			if (touches.Length < fingers.Count) touches = new Touch[fingers.Count];
			count = 0;
			foreach (Finger f in fingers)
			{
				TouchPhase ph = !f.began ? TouchPhase.Began : f.up ? TouchPhase.Ended : f.pos.x != f.last.x || f.pos.y != f.last.y ? TouchPhase.Moved : TouchPhase.Stationary;
				f.done = ph == TouchPhase.Ended;
				touches[count++] = new Touch { fingerId = f.id, position = f.pos, deltaPosition = new Vector2(f.pos.x - f.last.x, f.pos.y - f.last.y), phase = ph };
				f.began = true;
				f.last = f.pos;
			}
		}

		internal static void EndFrame()
		{
			down.Clear();
			fingers.RemoveAll(f => f.done);
		}

		internal static void Reset() { fingers.Clear(); pending.Clear(); down.Clear(); count = 0; }
	}
}
