// Stand-in for UnityEngine.Resources: objects the host registered (EngineLoop.RegisterResource/BuildPrefab), else the file
// Resources/<path>.* next to the assembly as a TextAsset; null when absent.
using System;
using System.IO;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { }

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineLoop.resources.TryGetValue(path, out Object o) && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(o))) return o;
			if (systemTypeInstance != null && !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, file + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == file) return new TextAsset(File.ReadAllText(f)) { name = file };
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
