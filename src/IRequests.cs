/*
 * Request-layer contracts: IRequestHandler builds an IRequest from RequestParams and reports
 * through RequestStatus whether it could. Results surface as RequestError values.
 */
namespace Backend.Requests
{
	public enum PaymentPlatformType
	{
		Android = 1,
		IOS = 2
	}

	public delegate void RequestResultCallback(RequestResult result);

	/// <summary>
	/// OK, None, NoError, NONE and Ok all equal zero, so a comparison against any of them gives the
	/// same answer.
	/// </summary>
	public enum RequestError
	{
		OK = 0,
		None = OK,
		NoError = OK,
		NONE = OK,
		Ok = OK,

		Error = 1,
		Timeout = 2,

		Unknown = 1000,
		NoData = 1001
	}

	public enum RequestStatus
	{
		OK = 0,
		NotImplemented = 1
	}

	public interface IRequest
	{
		int RequestID { get; }
		bool IsReady { get; }
		RequestError Result { get; }
		string Response { get; }

		void Execute();
		void Process();
		void OnReady();
	}

	public enum RequestType
	{
		POST,
		GET,
		Post = POST
	}

	public interface IRequestHandler
	{
		RequestStatus Request(RequestParams requestParams, out IRequest request);
	}
}
