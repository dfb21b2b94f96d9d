/*
 * Renders requested objects or UI into textures with the attached camera, one request at a time,
 * and shares the finished textures among their holders. RequestRender queues a
 * RenderToTextureRequest keyed by the requester's UniqueName, or joins an existing one. Each
 * Update frees textures with no holders, picks the first queued request that validates, points the
 * camera at the render texture for its size and advances it with Process. OnPostRender lets the
 * request copy pixels at its capture step. A finished request becomes a RenderedTexture that
 * holders reach through TryGetTexture and give back through ReleaseTexture.
 */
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

		/// <summary>
		/// Indexed by the integer value of a request's RenderToTextureSize, so entry order must
		/// follow that enum; Awake checks for four entries.
		/// </summary>
		[SerializeField] private RenderTexture[] targetTextures;
		[SerializeField] private Canvas uiCanvas;

		/// <summary>
		/// When chosen, this request leaves requestQueue but stays in requestLookup until it
		/// finishes, so RequestRender with the same name joins it.
		/// </summary>
		private RenderToTextureRequest activeRequest;
		private List<RenderToTextureRequest> requestQueue = new List<RenderToTextureRequest>();
		private Dictionary<string, RenderToTextureRequest> requestLookup = new Dictionary<string, RenderToTextureRequest>();
		private List<int> requestRemoveQueue = new List<int>();

		private List<RenderedTexture> renderedTextures = new List<RenderedTexture>();
		private Dictionary<string, RenderedTexture> renderedTextureLookup = new Dictionary<string, RenderedTexture>();
		/// <summary>
		/// Set by ReleaseTexture when a texture loses its last holder, so Update sweeps the list
		/// only when needed.
		/// </summary>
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

				// Without the scene's render textures, blank ones of each RenderToTextureSize stand in
				if(targetTextures == null || targetTextures.Length == 0)
				{
					targetTextures = new RenderTexture[] { new RenderTexture(256, 512, 24), new RenderTexture(512, 1024, 24), new RenderTexture(1024, 2048, 24), new RenderTexture(1024, 1024, 24) };
				}

				// A wrong length is only logged; Awake carries on and binds index 0.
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
				// Destroy(this) removes only this component, leaving the camera and its GameObject
				// in place.
				Destroy(this);
			}
		}

		private void Update()
		{
			// Free rendered textures (and respective textures) which has no holders

			if(dirtyRenderedTexture)
			{
				RenderedTexture rt;
				// Walks backwards so RemoveAt does not skip entries. Holder counts are checked
				// again here, so a TryGetTexture call between ReleaseTexture and this sweep keeps
				// the texture.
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
				// Scans in queue order. A valid request becomes active and ends the scan, a zero
				// error leaves the request queued for next frame, and a non-zero error cancels it.
				// Example: a queue of A with error 2, B with error 0 and C valid cancels A, keeps
				// B and activates C.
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
					// Indices were collected in ascending order, so removing them in reverse keeps
					// earlier removals from shifting later ones.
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

						// Every collected index leaves the queue, the active request's included,
						// which is why IsIdling also checks activeRequest.
						requestQueue.RemoveAt(index);
					}

					requestRemoveQueue.Clear();
				}
			}

			// Process the active request

			if (activeRequest != null)
			{
				// The camera renders only while a request is active; the else branch below
				// switches it off when idle.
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

				// Advances the request one step per frame; the capture itself happens in
				// OnPostRender.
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

						// Migration must run before Cleanup, which clears the requesters and drops
						// the texture reference. The RenderedTexture copies the requesters as
						// holders, and Cleanup(false) leaves the texture alive for it.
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

		/// <summary>
		/// A name that already has a finished texture is rejected, and callers get that texture
		/// through TryGetTexture. Otherwise the requester joins a pending or active request of the
		/// same name, or starts a new request at the end of the queue.
		/// </summary>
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

		/// <summary>
		/// Only detaches the requester. A request left with none fails Validate with error 1, or
		/// fails PrepareForRender, and is then cancelled.
		/// </summary>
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
			// Each successful call registers the holder, which keeps the texture alive until that
			// holder calls ReleaseTexture.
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

				// Destruction is deferred to the next Update sweep.
				if(rt.NumTextureHolders == 0)
				{
					dirtyRenderedTexture = true;
				}
			}
		}

		#endregion Handle rendered textures and there users

		#region Prepare for render

		/// <summary>
		/// Places a 3D object halfway into the view of the render camera.
		/// </summary>
		/// <param name="textureSize">The size of the current target texture, scaled by the scale mode.</param>
		/// <returns>false if there is no object to render</returns>
		public bool PrepareObjectForRender(GameObject target, RenderToTextureScaleMode scaleMode, out Vector2 textureSize)
		{
			// The size comes from the currently bound render texture and is set even when target
			// is null.
			textureSize = ScaleToTarget(new Vector2(renderTexture.width, renderTexture.height), scaleMode);
			if (target == null)
			{
				return false;
			}

			Transform cameraTransform = renderCamera.transform;
			// Places the object midway between the clip planes; for example, near 0.3 and far 1000
			// put it 500.15 units along the camera's forward axis.
			target.transform.position = cameraTransform.position + cameraTransform.forward * ((renderCamera.nearClipPlane + renderCamera.farClipPlane) * 0.5f);
			return true;
		}

		/// <summary>
		/// Moves UI onto the UI canvas that the render camera sees.
		/// </summary>
		/// <param name="textureSize">The pixel size of the rect, scaled by the scale mode.</param>
		/// <returns>false if there is no UI or its rect is empty</returns>
		public bool PrepareUIForRender(GameObject target, RectTransform rectTransform, RenderToTextureScaleMode scaleMode, out Vector2 textureSize)
		{
			textureSize = Vector2.zero;
			if (target == null || rectTransform == null)
			{
				return false;
			}

			// Reparenting with worldPositionStays false keeps the local layout under the canvas.
			// It happens before the rect check, so an empty rect still leaves the object moved.
			target.transform.SetParent(uiCanvas.transform, false);

			Rect rect = GetUIPixelRect(rectTransform);
			if (rect.width <= 0.0f || rect.height <= 0.0f)
			{
				return false;
			}

			textureSize = ScaleToTarget(new Vector2(rect.width, rect.height), scaleMode);
			return true;
		}

		/// <returns>None: the size cut to the target texture. Fit: the size scaled to fit the target texture, keeping its aspect.</returns>
		private Vector2 ScaleToTarget(Vector2 size, RenderToTextureScaleMode scaleMode)
		{
			float targetWidth = renderTexture.width;
			float targetHeight = renderTexture.height;

			if (scaleMode == RenderToTextureScaleMode.Fit)
			{
				// Fit example: 256x256 into a 512x1024 target scales by min(2, 4) = 2, giving
				// 512x512.
				float scale = Mathf.Min(targetWidth / size.x, targetHeight / size.y);
				size *= scale;
			}

			// Both modes then clamp to the target and floor; with None, 600x300 into 512x1024
			// becomes 512x300.
			return new Vector2(Mathf.Floor(Mathf.Min(size.x, targetWidth)), Mathf.Floor(Mathf.Min(size.y, targetHeight)));
		}

		#endregion Prepare for render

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
			// Unity calls this after the camera renders. Pixels are copied only while the request
			// is in its ReadScreenPixels step.
			if (activeRequest != null && activeRequest.CaptureTexture)
			{
				activeRequest.RenderDone(renderTexture);
			}
		}

		#endregion Callbacks
	}
}
