using System.Collections.Generic;
using System.Globalization;

namespace Backend.Requests
{
	/// <summary>
	/// The authentication that requests are sent with, and the headers made from it.
	/// </summary>
	public static class RequestHeader
	{
		public const string CONTENT_TYPE = "Content-Type";
		public const string REQUEST_NAME = "X-Request";
		public const string AUTH_TYPE = "X-Auth-Type";
		public const string USER_ID = "X-User-Id";
		public const string DEVICE_ID = "X-Device-Id";

		public static AuthType ActiveAuthType { get; private set; }

		public static int ActiveUserId { get; private set; }

		/// <summary>
		/// Sets how the following requests authenticate: with which credential, as which user.
		/// </summary>
		public static void SetActiveAuthentication(AuthType authType, int userId)
		{
			ActiveAuthType = authType;
			ActiveUserId = userId;
		}

		/// <summary>
		/// Sets the user the following requests are sent as, keeping the credential.
		/// </summary>
		public static void SetActiveUser(int userId)
		{
			ActiveUserId = userId;
		}

		/// <summary>
		/// The headers of a request: its name, and the active authentication when it needs one.
		/// </summary>
		public static Dictionary<string, string> Create(RequestParams requestParams)
		{
			var headers = new Dictionary<string, string>();
			headers[CONTENT_TYPE] = "application/json";
			headers[REQUEST_NAME] = requestParams.Name;
			headers[DEVICE_ID] = RequestSettings.GetDeviceID();

			if (requestParams.NeedsAuth)
			{
				headers[AUTH_TYPE] = ((int)ActiveAuthType).ToString(CultureInfo.InvariantCulture);
				headers[USER_ID] = ActiveUserId.ToString(CultureInfo.InvariantCulture);
			}

			return headers;
		}
	}
}
