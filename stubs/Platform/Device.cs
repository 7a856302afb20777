// Stand-in for Unity's Handheld and SystemInfo: the device is this machine,
// a handheld by type; its identifier is made from the machine's id, the same in every run on it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum DeviceType
	{
		Handheld
	}

	public static class Handheld
	{
		/// <summary>
		/// This only logs, where Unity vibrates the device.
		/// </summary>
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceUniqueIdentifier { get { return Convert.ToHexString(MachineHash()).ToLowerInvariant(); } }

		// SHA-1 of /etc/machine-id, else of the machine's name
		internal static byte[] MachineHash()
		{
			string sId = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			return SHA1.HashData(Encoding.UTF8.GetBytes(sId));
		}
	}
}
