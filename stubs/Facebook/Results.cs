// Stand-in for the Facebook SDK (Facebook.Unity): the results that its calls answer with.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	class Result : IResult
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public bool Cancelled { get; set; }
		public string Error { get; set; }

		public string RawResult
		{
			get { return JsonConvert.SerializeObject(values); }
		}

		public IDictionary<string, object> ResultDictionary
		{
			get { return values; }
		}

		public void Set(string key, object value)
		{
			values[key] = value;
		}
	}

	class LoginResult : Result, ILoginResult
	{
		public LoginResult(AccessToken token)
		{
			AccessToken = token;
		}

		public AccessToken AccessToken { get; private set; }
	}

	class GraphResult : Result, IGraphResult
	{
	}
}
