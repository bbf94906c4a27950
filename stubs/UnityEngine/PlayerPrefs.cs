// Stand-in for Unity's PlayerPrefs: one key=value a line in the file that PLAYERPREFS names, else playerprefs.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Only an explicit Save writes the file in this stub, unlike Unity, which also writes
	/// preferences when the application quits.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string path => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
		static Dictionary<string, string> all => prefs ??= File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static bool HasKey(string key) {
			return all.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return all.TryGetValue(key, out string value) && int.TryParse(value, out int i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") {
			return all.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			all[key] = value.ToString();
		}

		public static void SetString(string key, string value) {
			all[key] = value;
		}

		public static void Save() {
			File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
		}
	}
}
