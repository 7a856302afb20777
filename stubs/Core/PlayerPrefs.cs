// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in a file under Application.persistentDataPath,
// written on every change, so that a second run of the program sees what the first saved.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_tValues;
		private static string s_sLoadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				string sPath = FilePath;
				// The store is read again whenever persistentDataPath names another folder, so a
				// changed GAME_PERSISTENT_DATA_PATH switches to that folder's file; Unity's store
				// does not follow persistentDataPath.
				if (s_tValues == null || s_sLoadedFrom != sPath)
				{
					s_sLoadedFrom = sPath;
					s_tValues = File.Exists(sPath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(sPath)) : new Dictionary<string, string>();
				}
				return s_tValues;
			}
		}

		// each value is kept with its type's letter in front: i, f or s
		private static void Set(string sKey, char cType, string sValue)
		{
			Values[sKey] = cType + sValue;
			Save();
		}

		private static string Get(string sKey, char cType)
		{
			string sValue;
			return Values.TryGetValue(sKey, out sValue) && sValue.Length > 0 && sValue[0] == cType ? sValue.Substring(1) : null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string sValue = Get(key, 'i');
			return sValue != null ? int.Parse(sValue, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			string sValue = Get(key, 'f');
			return sValue != null ? float.Parse(sValue, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
