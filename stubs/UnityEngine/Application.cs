// Stand-in for the Unity engine: Application (paths under ./run/ of the current directory), PlayerPrefs kept in a
// file there, SystemInfo, Screen, QualitySettings, Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		static string s_root = Path.Combine(Directory.GetCurrentDirectory(), "run");
		static string Dir(string name) { string d = Path.Combine(s_root, name); Directory.CreateDirectory(d); return d.Replace('\\', '/'); }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		/// <summary>
		/// Always LinuxPlayer whatever the host; Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Only logs; Unity opens the URL with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		// The player program decides when the run ends: the call is logged.
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	// Kept in run/persistent/PlayerPrefs.txt, one "key<TAB>type<TAB>value" a line, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string v = Unescape(p[2]);
						if (p[1] == "i") s_values[Unescape(p[0])] = int.Parse(v);
						else if (p[1] == "f") s_values[Unescape(p[0])] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else s_values[Unescape(p[0])] = v;
					}
				return s_values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		/// <summary>
		/// Writes the whole file on every Set; Unity keeps changes in memory until Save or
		/// quitting.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				b.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class SystemInfo
	{
		static string s_id;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					string f = Path.Combine(Application.persistentDataPath, "device-id.txt");
					if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
					s_id = File.ReadAllText(f).Trim();
				}
				return s_id;
			}
		}
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed 1280 by 720 and assignable; Unity's Screen.width and height are read-only and give
		/// the real size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class QualitySettings
	{
		static int s_level = 2;
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = index; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Empty body; Unity vibrates the device on handhelds.
		/// </summary>
		public static void Vibrate() { }
	}
}
