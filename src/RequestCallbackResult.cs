namespace Backend.Requests
{
	/// <summary>
	/// The outcome of a request as handed to a caller's callback: either a request error, a backend error or Ok.
	/// </summary>
	public class RequestCallbackResult
	{
		public static readonly RequestCallbackResult Ok = new RequestCallbackResult(Requests.RequestError.OK, Requests.BackendError.OK);

		private RequestCallbackResult(RequestError errorRequest, BackendError errorBackend)
		{
			ErrorRequest = errorRequest;
			ErrorBackend = errorBackend;
		}

		public RequestError ErrorRequest { get; private set; }

		public BackendError ErrorBackend { get; private set; }

		public static RequestCallbackResult RequestError(RequestError error)
		{
			return new RequestCallbackResult(error, Requests.BackendError.OK);
		}

		public static RequestCallbackResult BackendError(BackendError error)
		{
			return new RequestCallbackResult(Requests.RequestError.OK, error);
		}
	}
}
