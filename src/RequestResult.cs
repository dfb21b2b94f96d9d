namespace Backend.Requests
{
	/// <summary>
	/// What a request ended with: its transport error, and the json the backend answered.
	/// </summary>
	public class RequestResult
	{
		public RequestResult(RequestError error, string json)
		{
			Error = error;
			Json = json;
		}

		public RequestError Error { get; private set; }

		public string Json { get; private set; }
	}
}
