// Stand-in for UnityEngine.PlayerPrefs: int values kept in memory and written by Save() to PlayerPrefs.txt in
// Application.persistentDataPath (read again whenever that folder changes).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Only int values are kept here, in a tab-separated text file under persistentDataPath; Unity
	/// also stores floats and strings, in a per-platform store such as the registry on Windows.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string dir;

		static Dictionary<string, int> Data
		{
			get
			{
				string d = Application.persistentDataPath;
				if (values != null && d == dir) return values;
				dir = d;
				values = new Dictionary<string, int>();
				string f = Path.Combine(d, "PlayerPrefs.txt");
				if (File.Exists(f))
					foreach (string line in File.ReadAllLines(f))
					{
						int t = line.LastIndexOf('\t');
						if (t > 0 && int.TryParse(line.Substring(t + 1), out int v)) values[line.Substring(0, t)] = v;
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Data[key] = value; }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Data) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(Path.Combine(dir, "PlayerPrefs.txt"), lines);
		}

		internal static void Reset() { values = null; dir = null; }
	}
}
