// Stand-in for BestHTTP's HTTPRequest (missing from src/Assets/BestHTTP): a real request through System.Net.Http.
// Send runs it on a worker thread; when it ends, State is Finished (with its Response, whatever the status code),
// ConnectionTimedOut, TimedOut or Error. The callback is then called on the main thread, in the next frame's Update
// of a hidden object, as BestHTTP calls it from Unity's update: the game reads what the callback set from the frame
// loop (Backend.Requests.Request.IsReady), so nothing of the game runs on the worker.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public class HTTPRequest
	{
		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly OnRequestFinishedDelegate callback;
		volatile HTTPRequestStates state = HTTPRequestStates.Initial;
		volatile HTTPResponse response;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			this.callback = callback;
			ConnectTimeout = TimeSpan.FromSeconds(20);
			Timeout = TimeSpan.FromSeconds(60);
		}

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; private set; }

		/// <summary>How long connecting may take.</summary>
		public TimeSpan ConnectTimeout { get; set; }

		/// <summary>How long the whole request may take, connecting included.</summary>
		public TimeSpan Timeout { get; set; }

		public byte[] RawData { get; set; }

		/// <summary>Kept as set; System.Net.Http does the TLS either way.</summary>
		public bool UseAlternateSSL { get; set; }

		public HTTPRequestStates State
		{
			get { return state; }
		}

		public HTTPResponse Response
		{
			get { return response; }
		}

		public void SetHeader(string name, string value)
		{
			headers[name] = value;
		}

		public HTTPRequest Send()
		{
			if (state != HTTPRequestStates.Initial)
			{
				return this;
			}
			state = HTTPRequestStates.Processing;
			ConcurrentQueue<HTTPRequest> finished = HTTPUpdateDelegator.FinishedQueue();
			HttpRequestMessage message = CreateMessage();
			Task.Run(async () =>
			{
				await Run(message);
				finished.Enqueue(this);
			});
			return this;
		}

		HttpRequestMessage CreateMessage()
		{
			HttpRequestMessage message = new HttpRequestMessage(ToHttpMethod(MethodType), Uri);
			if (RawData != null)
			{
				message.Content = new ByteArrayContent(RawData);
			}
			foreach (KeyValuePair<string, string> header in headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
				{
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			return message;
		}

		async Task Run(HttpRequestMessage message)
		{
			HTTPRequestStates end;
			using (CancellationTokenSource timeout = new CancellationTokenSource(Timeout))
			using (HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout }))
			{
				client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
				try
				{
					using (message)
					using (HttpResponseMessage answer = await client.SendAsync(message, timeout.Token))
					{
						byte[] data = await answer.Content.ReadAsByteArrayAsync(timeout.Token);
						response = new HTTPResponse((int)answer.StatusCode, data);
						end = HTTPRequestStates.Finished;
					}
				}
				catch (Exception) when (timeout.IsCancellationRequested)
				{
					end = HTTPRequestStates.TimedOut;
				}
				catch (Exception e) when (IsTimeout(e))
				{
					end = HTTPRequestStates.ConnectionTimedOut;
				}
				catch (Exception)
				{
					end = HTTPRequestStates.Error;
				}
			}
			state = end;
		}

		static bool IsTimeout(Exception e)
		{
			for (; e != null; e = e.InnerException)
			{
				if (e is TimeoutException)
				{
					return true;
				}
			}
			return false;
		}

		static HttpMethod ToHttpMethod(HTTPMethods method)
		{
			switch (method)
			{
				case HTTPMethods.Head:
					return HttpMethod.Head;
				case HTTPMethods.Post:
					return HttpMethod.Post;
				case HTTPMethods.Put:
					return HttpMethod.Put;
				case HTTPMethods.Delete:
					return HttpMethod.Delete;
				case HTTPMethods.Patch:
					return HttpMethod.Patch;
				default:
					return HttpMethod.Get;
			}
		}

		internal void CallCallback()
		{
			if (callback != null)
			{
				callback(this, response);
			}
		}
	}

	/// <summary>The hidden object whose Update calls the callbacks of the requests that ended, on the main thread.</summary>
	sealed class HTTPUpdateDelegator : MonoBehaviour
	{
		static HTTPUpdateDelegator instance;
		readonly ConcurrentQueue<HTTPRequest> finished = new ConcurrentQueue<HTTPRequest>();

		/// <summary>Called on the main thread: the queue of the current scene's delegator, made when there is none.</summary>
		internal static ConcurrentQueue<HTTPRequest> FinishedQueue()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("HTTP Update Delegator");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<HTTPUpdateDelegator>();
			}
			return instance.finished;
		}

		void Update()
		{
			HTTPRequest request;
			while (finished.TryDequeue(out request))
			{
				try
				{
					request.CallCallback();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
