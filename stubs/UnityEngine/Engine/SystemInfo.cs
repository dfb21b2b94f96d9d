// Stand-in for Unity: SystemInfo, the device's description, taken from this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int systemMemorySize
		{
			get { return 4096; }
		}

		/// <summary>A stable id of this machine: a hash of its name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string deviceModel
		{
			get { return "Stand-in"; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}
	}
}
