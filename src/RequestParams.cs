namespace Backend.Requests
{
	/// <summary>
	/// Everything a request handler needs to create a request.
	/// </summary>
	public class RequestParams
	{
		public RequestParams(int requestID, RequestType type, string name, string json, RequestResultCallback callback, bool needsAuth)
		{
			RequestID = requestID;
			Type = type;
			Name = name;
			Json = json;
			Callback = callback;
			NeedsAuth = needsAuth;
		}

		public int RequestID { get; private set; }

		public RequestType Type { get; private set; }

		/// <summary>
		/// The name of the request, "area.action" (see Endpoints).
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// The json sent with the request; null when it sends nothing.
		/// </summary>
		public string Json { get; private set; }

		public RequestResultCallback Callback { get; private set; }

		/// <summary>
		/// Whether the request is sent with the active user's authentication.
		/// </summary>
		public bool NeedsAuth { get; private set; }
	}
}
