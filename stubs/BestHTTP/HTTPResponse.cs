// Stand-in for BestHTTP's HTTPResponse (missing from src/Assets/BestHTTP): the answer that an HTTPRequest got.
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		string dataAsText;

		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data ?? new byte[0];
		}

		public int StatusCode { get; private set; }

		public bool IsSuccess
		{
			get { return StatusCode >= 200 && StatusCode < 300; }
		}

		public byte[] Data { get; private set; }

		public string DataAsText
		{
			get
			{
				if (dataAsText == null)
				{
					dataAsText = Encoding.UTF8.GetString(Data);
				}
				return dataAsText;
			}
		}
	}
}
