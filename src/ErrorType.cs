namespace Backend.Requests
{
	/// <summary>
	/// The request error as some callers name it.
	/// </summary>
	public static class ErrorType
	{
		public const RequestError NoError = RequestError.OK;
	}
}
