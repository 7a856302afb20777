// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleManifest. A bundle is any file, named as its
// URL's last part. The manifest bundle is a UTF-8 text file, one bundle a line: "name" or
// "name: dependency dependency ..." (dependencies apart by spaces); blank lines are skipped.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private readonly byte[] m_tData;

		internal AssetBundle(string sName, byte[] tData)
		{
			name = sName;
			m_tData = tData;
		}

		// the only asset a stand-in bundle holds is its manifest
		public T LoadAsset<T>(string name) where T : Object
		{
			return typeof(T) == typeof(AssetBundleManifest) ? new AssetBundleManifest(Encoding.UTF8.GetString(m_tData)) as T : null;
		}
	}

	public sealed class AssetBundleManifest : Object
	{
		private readonly Dictionary<string, string[]> m_tDependencies = new Dictionary<string, string[]>();
		private readonly List<string> m_tBundles = new List<string>();

		internal AssetBundleManifest(string sText)
		{
			foreach (string sLine in sText.Split('\n'))
			{
				string[] tParts = sLine.Split(':');
				string sName = tParts[0].Trim();
				if (sName.Length > 0)
				{
					m_tBundles.Add(sName);
					m_tDependencies[sName] = tParts.Length > 1 ? tParts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) : new string[0];
				}
			}
		}

		public string[] GetAllAssetBundles() { return m_tBundles.ToArray(); }

		// direct and indirect dependencies
		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> tFound = new List<string>();
			AddDependencies(assetBundleName, tFound);
			tFound.Remove(assetBundleName);
			return tFound.ToArray();
		}

		private void AddDependencies(string sName, List<string> tFound)
		{
			string[] tDirect;
			if (m_tDependencies.TryGetValue(sName, out tDirect))
			{
				foreach (string sDependency in tDirect)
				{
					if (!tFound.Contains(sDependency))
					{
						tFound.Add(sDependency);
						AddDependencies(sDependency, tFound);
					}
				}
			}
		}
	}
}
