// Stand-in for UnityEngine.Application: level loading through EngineLoop, data folders from GAME_DATA_DIR (else ~/GameData),
// reachability settable by tests, OpenURL/Quit print a line (Quit sets EngineLoop.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return EngineLoop.LoadedLevel; } }

		public static string persistentDataPath
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "GameData");
				Directory.CreateDirectory(d);
				return d;
			}
		}
		public static string dataPath { get { return persistentDataPath; } }

		public static void LoadLevel(string name) { EngineLoop.RequestLevel(name); }
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); EngineLoop.QuitRequested = true; }
	}
}
