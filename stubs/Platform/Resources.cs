// Stand-in for Unity's UnityEngine.Resources and TextAsset: text assets are the files under
// Resources/ beside the program (a path names a file without its extension); other assets (prefabs)
// are those the host has registered under a Resources path, as a build would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		internal TextAsset(byte[] tBytes) { bytes = tBytes; }
	}

	public static class Resources
	{
		private static readonly List<KeyValuePair<string, Object>> s_tAssets = new List<KeyValuePair<string, Object>>();

		// the host registers an asset (a prefab's GameObject, a sprite...) under its Resources path
		public static void Register(string sPath, Object tAsset) { s_tAssets.Add(new KeyValuePair<string, Object>(sPath, tAsset)); }

		public static T Load<T>(string path) where T : Object
		{
			T[] tFound = Find<T>(path, false);
			return tFound.Length > 0 ? tFound[0] : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return Find<T>(path, true); }

		// nothing is held that a later load would not make again
		public static void UnloadUnusedAssets() { }

		private static T[] Find<T>(string sPath, bool bFolder) where T : Object
		{
			List<T> tFound = new List<T>();
			foreach (KeyValuePair<string, Object> tPair in s_tAssets)
			{
				if (bFolder ? tPair.Key.StartsWith(sPath.Length > 0 ? sPath + "/" : "") : tPair.Key == sPath)
				{
					T tAsset = tPair.Value as T ?? (tPair.Value as GameObject)?.GetComponent<T>();
					if (tAsset != null)
					{
						tFound.Add(tAsset);
					}
				}
			}
			string sFull = Path.Combine(AppContext.BaseDirectory, "Resources", sPath);
			string sFolder = bFolder ? sFull : Path.GetDirectoryName(sFull);
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(sFolder))
			{
				SearchOption eSearch = bFolder ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
				foreach (string sFile in Directory.GetFiles(sFolder, bFolder ? "*" : Path.GetFileName(sFull) + ".*", eSearch))
				{
					// Each load reads the file into a new TextAsset, where Unity hands back the
					// asset it already loaded.
					TextAsset tText = new TextAsset(File.ReadAllBytes(sFile));
					tText.name = Path.GetFileNameWithoutExtension(sFile);
					tFound.Add((T)(Object)tText);
				}
			}
			return tFound.ToArray();
		}
	}
}
