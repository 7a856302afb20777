using System.Text;

namespace UnityShared.Utils
{
	public static class HashUtils
	{
		// 64-bit FNV-1a of the UTF-8 bytes: the same value on every run and platform
		public static ulong Hash(string i_str)
		{
			ulong hash = 14695981039346656037UL;
			foreach (byte b in Encoding.UTF8.GetBytes(i_str))
			{
				hash = (hash ^ b) * 1099511628211UL;
			}
			return hash;
		}
	}
}
