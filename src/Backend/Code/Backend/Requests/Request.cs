/*
 * Runs one backend call over HTTP through BestHTTP. Execute sends the request, BestHTTP's callback
 * stores a RequestResult and sets IsReady, and the owner then calls OnReady, which hands the
 * result to the callback and clears the stored state. NotImplementedRequest does no I/O and
 * reports a Timeout with an empty body to its callback whenever OnReady is called.
 */
using System;
using System.Collections.Generic;
using Backend.Requests.Internal;
using BestHTTP;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Backend.Requests
{
	public class Request : IRequest
	{
		private const double CONNECT_TIMEOUT = 15.0;
		private const double TIMEOUT = 15.0;

		public Request(int requestID, RequestType type, Dictionary<string, string> headers, byte[] postData, RequestResultCallback callback)
		{
			this.requestID = requestID;
			this.type = type;
			this.headers = headers;
			this.postData = postData;
			this.callback = callback;
		}

		/// <summary>
		/// Returns an empty string and OK both before the response arrives and after OnReady has
		/// cleared the result.
		/// </summary>
		public string Response { get { return result != null ? result.Json : string.Empty; } }
		public int RequestID { get { return requestID; } }
		public bool IsReady { get; private set; }
		public RequestError Result { get { return result?.Error ?? RequestError.OK; } }


		public void Execute()
		{
			HTTPMethods method = type == RequestType.Post ? HTTPMethods.Post : HTTPMethods.Get;
			// The base address comes from an environment variable, with a built-in default when
			// the variable is unset.
			string address = Environment.GetEnvironmentVariable("FASHIONISTA_BACKEND_URL") ?? "https://api.game-service.example/v2/";
			request = new HTTPRequest(new Uri(address), method, OnRequestCallback);
			request.UseAlternateSSL = true;
			request.ConnectTimeout = TimeSpan.FromSeconds(CONNECT_TIMEOUT);
			request.Timeout = TimeSpan.FromSeconds(TIMEOUT);
			request.RawData = postData;

			foreach (var header in headers)
				request.SetHeader(header.Key, header.Value);

			request.Send();
		}

		private void OnRequestCallback(HTTPRequest request, HTTPResponse response)
		{
			RequestError error = RequestError.OK;
			string json = string.Empty;
			// Only the Finished state counts as success; the body is then taken as-is.
			bool success = request.State == HTTPRequestStates.Finished;

			if (!success)
			{
				switch (request.State)
				{
					// Both connect and overall timeouts map to Timeout, and every other unfinished
					// state maps to Error.
					case HTTPRequestStates.ConnectionTimedOut:
					case HTTPRequestStates.TimedOut:
						error = RequestError.Timeout;
						break;
					default:
						error = RequestError.Error;
						break;
				}
			}
			else
				json = response.DataAsText;

			// A finished request with an empty body is reported as NoData.
			if (success && string.IsNullOrEmpty(json))
				error = RequestError.NoData;

			result = new RequestResult(error, json);
			IsReady = true;
		}

		public void Process()
		{
		}

		/// <summary>
		/// Does nothing until the response has arrived. After the first call the callback and
		/// result are cleared, so later calls invoke nothing.
		/// </summary>
		public void OnReady()
		{
			if (!IsReady)
				return;

			if (callback != null)
				callback(result);

			callback = null;
			request = null;
			result = null;
		}

		private int requestID;
		private RequestType type;
		private Dictionary<string, string> headers;
		private byte[] postData;
		private RequestResultCallback callback;
		private RequestResult result;
		private HTTPRequest request;
	}

	public class NotImplementedRequest : IRequest
	{
		private RequestResultCallback callback;

		public NotImplementedRequest(int requestID, RequestResultCallback callback)
		{
			this.RequestID = requestID;
			this.callback = callback;
		}

		#region IRequest

		public int RequestID { get; private set; }

		public bool IsReady { get; private set; }

		public RequestError Result { get { return RequestError.Timeout; } }

		public string Response { get { return string.Empty; } }

		public void Execute()
		{
			// Ignore execution.
		}

		public void Process()
		{
			IsReady = true;
		}

		/// <summary>
		/// This does not check IsReady and does not clear the callback, so each call reports a
		/// Timeout again.
		/// </summary>
		public void OnReady()
		{
			if (callback != null)
			{
				callback(new RequestResult(RequestError.Timeout, string.Empty));
			}
		}

		#endregion
	}
}
