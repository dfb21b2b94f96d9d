using Fashionista.RenderToTexture.Internal;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.RenderToTexture
{
	[RequireComponent(typeof(Camera))]
	public class RenderToTextureManager : MonoBehaviour
	{
		#region Private fields

		private Camera renderCamera;
		private RenderTexture renderTexture;

		[SerializeField] private RenderTexture[] targetTextures;
		[SerializeField] private Canvas uiCanvas;

		private RenderToTextureRequest activeRequest;
		private List<RenderToTextureRequest> requestQueue = new List<RenderToTextureRequest>();
		private Dictionary<string, RenderToTextureRequest> requestLookup = new Dictionary<string, RenderToTextureRequest>();
		private List<int> requestRemoveQueue = new List<int>();

		private List<RenderedTexture> renderedTextures = new List<RenderedTexture>();
		private Dictionary<string, RenderedTexture> renderedTextureLookup = new Dictionary<string, RenderedTexture>();
		private bool dirtyRenderedTexture;

		#endregion Private fields

		#region Properties

		public static RenderToTextureManager Instance { get; set; }

		public bool IsIdling
		{
			get { return activeRequest == null && requestQueue.Count == 0; }
		}
		#endregion Properties

		#region Unity methods

		private void Awake()
		{
			if(Instance == null)
			{
				Instance = this;

				renderCamera = gameObject.GetComponent<Camera>();

				if(targetTextures == null || targetTextures.Length != 4)
				{
					Debug.LogError("[RenderToTextureManager] targetTextures is either null or length isn't 3!");
				}

				renderCamera.targetTexture = targetTextures[0];
				renderTexture = renderCamera.targetTexture;

				if(renderTexture == null)
				{
					Debug.LogError("[RenderToTextureManager] Camera is missing RenderTexture!");
				}
			}
			else
			{
				Debug.LogError ("[RenderToTextureManager] Deplicated instance found!");
				Destroy(this);
			}
		}

		private void Update()
		{
			// Free rendered textures (and respective textures) which has no holders

			if(dirtyRenderedTexture)
			{
				RenderedTexture rt;
				for(var i = renderedTextures.Count - 1; i >= 0; i--)
				{
					rt = renderedTextures[i];

					if(rt.NumTextureHolders == 0)
					{
						rt.Cleanup();
						renderedTextureLookup.Remove(rt.Name);
						renderedTextures.RemoveAt(i);
					}
				}

				dirtyRenderedTexture = false;
			}

			// No request being processed

			if(activeRequest == null && requestQueue.Count > 0)
			{
				int error;
				RenderToTextureRequest request;
				for(int i = 0; i < requestQueue.Count; i++)
				{
					request = requestQueue[i];
					if(request.Validate(out error))
					{
						// Select the request to process

						activeRequest = request;
						requestRemoveQueue.Add(i);
						break;
					}
					else if(error != 0)
					{
						request.InformRequestCancelled();
						requestRemoveQueue.Add(i);
					}
				}

				if(requestRemoveQueue.Count > 0)
				{
					int index;
					RenderToTextureRequest removeRequest;
					for(var i = requestRemoveQueue.Count - 1; i >= 0; i--)
					{
						index = requestRemoveQueue[i];
						removeRequest = requestQueue[index];

						// Don't remove or unlink requester from active request
						if(removeRequest != activeRequest)
						{
							removeRequest.Cleanup();
							requestLookup.Remove(removeRequest.Name);
						}

						requestQueue.RemoveAt(index);
					}

					requestRemoveQueue.Clear();
				}
			}

			// Process the active request

			if (activeRequest != null)
			{
				if (!renderCamera.enabled)
				{
					renderCamera.enabled = true;
				}

				RenderTexture target = targetTextures[(int)activeRequest.TextureTargetSize];

				if(target != renderTexture)
				{
					renderCamera.targetTexture = target;
					renderTexture = renderCamera.targetTexture;
				}

				activeRequest.Process();

				if (activeRequest.Done)
				{
					if (activeRequest.Cancelled)
					{
						activeRequest.InformRequestCancelled();
						activeRequest.Cleanup();
					}
					else
					{
						activeRequest.InformRequestDone();

						MigrateRequestToRenderedTexture(activeRequest);
						activeRequest.Cleanup(false);
					}

					requestLookup.Remove(activeRequest.Name);
					activeRequest = null;
				}
			}
			else if (renderCamera.enabled)
			{
				renderCamera.enabled = false;
			}
		}

		#endregion Unity methods

		#region Handle requests

		public void RequestRender(IRenderToTexture requester)
		{
			if(renderedTextureLookup.ContainsKey(requester.UniqueName))
			{
				Debug.LogErrorFormat("[RenderToTextureManager] A texture with name {0} already exists", requester.UniqueName);
				return;
			}

			RenderToTextureRequest request;
			if(requestLookup.TryGetValue(requester.UniqueName, out request))
			{
				request.RegisterRequester(requester);
			}
			else
			{
				request = new RenderToTextureRequest(requester);
				requestQueue.Add(request);
				requestLookup.Add(requester.UniqueName, request);
			}
		}

		public void CancelRender(IRenderToTexture requester)
		{
			RenderToTextureRequest request;
			if(requestLookup.TryGetValue(requester.UniqueName, out request))
			{
				request.UnregisterRequester(requester);
			}
		}

		#endregion Handle requests

		#region Handle rendered textures and there users

		private void MigrateRequestToRenderedTexture(RenderToTextureRequest request)
		{
			if(!request.Done || request.Cancelled)
			{
				return;
			}

			RenderedTexture rt = new RenderedTexture(request);
			renderedTextures.Add(rt);
			renderedTextureLookup.Add(rt.Name, rt);
		}

		public bool TryGetTexture(IRenderToTexture holder, out Texture2D texture)
		{
			RenderedTexture rt;
			if(renderedTextureLookup.TryGetValue(holder.UniqueName, out rt))
			{
				rt.RegisterHolder(holder);
				texture = rt.Texture;
				return true;
			}

			texture = null;

			return false;
		}

		public void ReleaseTexture(IRenderToTexture holder)
		{
			RenderedTexture rt;
			if(renderedTextureLookup.TryGetValue(holder.UniqueName, out rt))
			{
				rt.UnregisterHolder(holder);

				if(rt.NumTextureHolders == 0)
				{
					dirtyRenderedTexture = true;
				}
			}
		}

		#endregion Handle rendered textures and there users

		#region Help methods

		/// <returns>rect with position rounded to nearest pixel</returns>
		public Rect GetUIPixelRect(RectTransform rectTransform)
		{
			return RectTransformUtility.PixelAdjustRect(rectTransform, uiCanvas);
		}

		/// <returns>pixelRect from the UI canvas.</returns>
		public Rect CanvasPixelRect()
		{
			return uiCanvas.pixelRect;
		}

		/// <returns>UI Canvas rect.</returns>
		public Rect CanvasRect()
		{
			return ((RectTransform)uiCanvas.transform).rect;
		}

		#endregion Help methods

		#region Callbacks

		private void OnPostRender()
		{
			if (activeRequest != null && activeRequest.CaptureTexture)
			{
				activeRequest.RenderDone(renderTexture);
			}
		}

		#endregion Callbacks
	}
}
