using System.Collections.Generic;
using Backend.Requests;
using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Sends the game's requests through the handler of the chosen backend, and hands each result
	/// to its callback from the frame loop once the request is ready.
	/// </summary>
	public class RequestManager : MonoBehaviour
	{
		public static RequestManager Instance { get; private set; }

		/// <summary>
		/// The backend the requests go to.
		/// </summary>
		public BackendType Backend = BackendType.Fake_Backend;

		private IRequestHandler handler;
		private int nextRequestID;
		private List<IRequest> requests = new List<IRequest>();
		private List<IRequest> readyRequests = new List<IRequest>();

		private void Awake()
		{
			if (Instance != null)
			{
				Debug.LogError("[RequestManager]: Multiple instances detected!");
				Destroy(this);
				return;
			}

			Instance = this;
			handler = CreateHandler(Backend);
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private static IRequestHandler CreateHandler(BackendType backend)
		{
			if (backend == BackendType.Fake_Backend)
			{
				return new FakeRequestHandler();
			}

			return new RequestHandler();
		}

		/// <summary>
		/// Queues a request; its callback is called in a later frame with the result.
		/// </summary>
		/// <param name="type">GET or POST</param>
		/// <param name="name">The name of the request, "area.action" (see Endpoints)</param>
		/// <param name="json">The json data sent with the request, or null</param>
		/// <param name="callback">Called with the result</param>
		/// <param name="needsAuth">Whether the request is sent with the active authentication</param>
		public void Request(RequestType type, string name, string json, RequestResultCallback callback, bool needsAuth = true)
		{
			var requestParams = new RequestParams(++nextRequestID, type, name, json, callback, needsAuth);

			if (needsAuth)
			{
				RequestSettings.LastUsedAuthType = RequestHeader.ActiveAuthType;
			}

			IRequest request;
			RequestStatus status = handler.Request(requestParams, out request);

			if (status == RequestStatus.NotImplemented)
			{
				Debug.LogWarningFormat("[RequestManager]: Request {0} is not implemented by the {1}", name, Backend);
			}

			if (request == null)
			{
				request = new NotImplementedRequest(requestParams.RequestID, callback);
			}

			request.Execute();
			requests.Add(request);
		}

		private void Update()
		{
			for (int i = 0; i < requests.Count; i++)
			{
				IRequest request = requests[i];
				request.Process();

				if (request.IsReady)
				{
					readyRequests.Add(request);
				}
			}

			if (readyRequests.Count == 0)
			{
				return;
			}

			// Callbacks may queue new requests; those are processed from the next frame on
			IRequest[] finished = readyRequests.ToArray();
			readyRequests.Clear();

			for (int i = 0; i < finished.Length; i++)
			{
				requests.Remove(finished[i]);
			}

			for (int i = 0; i < finished.Length; i++)
			{
				finished[i].OnReady();
			}
		}
	}
}
