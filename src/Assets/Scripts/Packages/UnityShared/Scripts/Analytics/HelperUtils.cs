/*
 * Time and hashing helpers for analytics: Unix-epoch time in UTC, and an MD5 digest of text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityShared.Analytics
{
	public static class HelperUtils
	{
		// Time since 1970-01-01 UTC
		public static TimeSpan UnixTimeSpan()
		{
			return DateTime.UtcNow - DateTime.UnixEpoch;
		}

		// Seconds since 1970-01-01 UTC
		public static double UnixTimeStamp()
		{
			return UnixTimeSpan().TotalSeconds;
		}

		public static string HashString_MD5(string i_str)
		{
			// MD5 of the UTF-8 bytes, as 32 lowercase hex characters.
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(i_str))).ToLowerInvariant();
		}
	}
}
