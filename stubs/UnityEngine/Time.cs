// Stand-in for UnityEngine.Time: fixed 1/30 s frames stepped by EngineLoop; timeScale scales deltaTime and time.
// realtimeSinceStartup is the unscaled sum of frames (simulated, not the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, real;
		static float dt = EngineLoop.FrameTime, scale = 1f;

		// a change made outside a frame shows in deltaTime at once; inside a frame from the next one (as in Unity)
		public static float timeScale { get { return scale; } set { scale = value; if (!EngineLoop.inFrame) dt = EngineLoop.FrameTime * value; } }
		public static float deltaTime { get { return dt; } }
		public static float time { get { return (float)now; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance()
		{
			frameCount++;
			dt = EngineLoop.FrameTime * scale;
			now += dt;
			real += EngineLoop.FrameTime;
		}

		internal static void Reset() { now = 0; real = 0; frameCount = 0; scale = 1f; fixedDeltaTime = 0.02f; dt = EngineLoop.FrameTime; }
	}
}
