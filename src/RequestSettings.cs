using UnityEngine;

namespace Backend.Requests
{
	/// <summary>
	/// Settings that the requests are sent with.
	/// </summary>
	public static class RequestSettings
	{
		/// <summary>
		/// The authentication type of the last request that was sent with authentication.
		/// </summary>
		public static AuthType LastUsedAuthType { get; set; }

		/// <summary>
		/// The unique id of this device, its credential for AuthType.Device.
		/// </summary>
		public static string GetDeviceID()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}
