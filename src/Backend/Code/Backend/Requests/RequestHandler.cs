using System.Text;

namespace Backend.Requests
{
	/// <summary>
	/// Creates the HTTP requests to the game's backend, with the headers of the active authentication.
	/// </summary>
	public class RequestHandler : IRequestHandler
	{
		public RequestStatus Request(RequestParams requestParams, out IRequest request)
		{
			byte[] postData = string.IsNullOrEmpty(requestParams.Json) ? null : Encoding.UTF8.GetBytes(requestParams.Json);

			request = new Request(requestParams.RequestID, requestParams.Type, RequestHeader.Create(requestParams), postData, requestParams.Callback);
			return RequestStatus.OK;
		}
	}
}
