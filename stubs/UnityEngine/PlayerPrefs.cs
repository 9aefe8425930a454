// Stand-in for UnityEngine.PlayerPrefs: a typed key-value store kept in a JSON file. The file's path is
// the environment variable PLAYERPREFS_PATH (default: PlayerPrefs.json in the working directory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private sealed class Data
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Dictionary<string, object> g_Values;
		private static string g_Path;

		private static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json") : path;
			}
		}

		// Loaded from the file on first use, and again when the path setting changes.
		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (g_Values == null || path != g_Path)
				{
					g_Path = path;
					g_Values = new Dictionary<string, object>();
					if (File.Exists(path))
					{
						Data data = JsonSerializer.Deserialize<Data>(File.ReadAllText(path));
						foreach (KeyValuePair<string, int> pair in data.ints)
						{
							g_Values[pair.Key] = pair.Value;
						}
						foreach (KeyValuePair<string, float> pair in data.floats)
						{
							g_Values[pair.Key] = pair.Value;
						}
						foreach (KeyValuePair<string, string> pair in data.strings)
						{
							g_Values[pair.Key] = pair.Value;
						}
					}
				}
				return g_Values;
			}
		}

		private static T Get<T>(string in_Key, T in_Default)
		{
			return Values.TryGetValue(in_Key, out object value) && value is T typed ? typed : in_Default;
		}

		public static int GetInt(string in_Key, int in_Default = 0)
		{
			return Get(in_Key, in_Default);
		}

		public static float GetFloat(string in_Key, float in_Default = 0f)
		{
			return Get(in_Key, in_Default);
		}

		public static string GetString(string in_Key, string in_Default = "")
		{
			return Get(in_Key, in_Default);
		}

		public static void SetInt(string in_Key, int in_Value)
		{
			Values[in_Key] = in_Value;
		}

		public static void SetFloat(string in_Key, float in_Value)
		{
			Values[in_Key] = in_Value;
		}

		public static void SetString(string in_Key, string in_Value)
		{
			Values[in_Key] = in_Value ?? "";
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// <summary>
		/// Only this method writes the file; Unity also writes preferences when the application
		/// quits, but here any value set after the last Save is lost when Forget drops the values
		/// in memory.
		/// </summary>
		public static void Save()
		{
			Data data = new Data();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				switch (pair.Value)
				{
					case int i:
						data.ints[pair.Key] = i;
						break;
					case float f:
						data.floats[pair.Key] = f;
						break;
					case string s:
						data.strings[pair.Key] = s;
						break;
				}
			}
			string directory = Path.GetDirectoryName(Path.GetFullPath(g_Path));
			Directory.CreateDirectory(directory);
			File.WriteAllText(g_Path, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
		}

		// Drops the values in memory, so the next use reads the file again (a restart).
		internal static void Forget()
		{
			g_Values = null;
		}
	}
}
