/*
 * Tracks one render-to-texture job shared by every requester of the same name. The manager calls
 * Process once per frame, which moves the job through PrepareAndCreate, WaitForValidate and
 * ReadScreenPixels. The first requester sets the target size, prepares the scene and validates,
 * and later requesters only receive the result. RenderDone, called from the manager's post-render
 * callback, copies the centred pixels and marks the request Done. InformRequestDone or
 * InformRequestCancelled then notify every requester, and Cleanup drops them.
 */
using Fashionista.RenderToTexture.Internal;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.RenderToTexture
{
	public class RenderToTextureRequest
	{
		#region Private fields

		private List<IRenderToTexture> requesters;
		private Vector2 textureSize;

		private RenderToTextureSize textureTargetSize;

		#endregion Private fields

		#region Properties

		public string Name { get; private set; }
		public bool Done { get; private set; }
		public bool Cancelled { get; private set; }

		private bool Started { get; set; }
		private RenderToTextureSteps ActiveStep { get; set; }
		private RenderToTextureSteps NextStep { get; set; }

		public bool CaptureTexture
		{
			get { return ActiveStep == RenderToTextureSteps.ReadScreenPixels; }
		}

		public IRenderToTexture[] Requesters
		{
			get { return requesters.ToArray(); }
		}

		public Texture2D Texture { get; private set; }

		public RenderToTextureSize TextureTargetSize
		{
			get { return textureTargetSize; }
		}

		#endregion Properties

		#region Constructors

		public RenderToTextureRequest(IRenderToTexture requester)
		{
			Name = requester.UniqueName;
			ActiveStep = RenderToTextureSteps.None;
			NextStep = RenderToTextureSteps.None;

			Started = false;
			Cancelled = false;
			Done = false;

			requesters = new List<IRenderToTexture>();
			// Only the first requester's size is used, even if later requesters would choose
			// another.
			textureTargetSize = requester.TextureTargetSize();

			RegisterRequester(requester);
		}

		#endregion Constructors

		#region Processing

		public void Process()
		{
			if (Done || Cancelled)
			{
				//Already finished
				return;
			}

			if (!Started)
			{
				NextStep = RenderToTextureSteps.PrepareAndCreate;
				Started = true;
			}
			
			// A step set in one call takes effect on the next. Example: frame 1 prepares and
			// creates the texture, frame 2 validates, and frame 3 enters ReadScreenPixels so that
			// frame's post-render captures.
			if(NextStep != ActiveStep)
			{
				ActiveStep = NextStep;
			}

			if (ActiveStep == RenderToTextureSteps.PrepareAndCreate)
			{

				if (PrepareForRender())
				{
					CreateTexture();
					NextStep = RenderToTextureSteps.WaitForValidate;
				}
				else
				{
					Cancelled = true;
					Done = true;
				}
			}
			else if(ActiveStep == RenderToTextureSteps.WaitForValidate)
			{
				int error;
				if(Validate(out error))
				{
					NextStep = RenderToTextureSteps.ReadScreenPixels;
				}
				else if(error != 0)
				{
					Cancelled = true;
					Done = true;
				}
			}
			else if(ActiveStep == RenderToTextureSteps.ReadScreenPixels)
			{
				//Waiting until call on postrender (RenderDone)
			}
		}

		public void RegisterRequester(IRenderToTexture requester)
		{
			// When a started request has lost every requester and a new one joins, preparation
			// starts over for the newcomer.
			if (Started && requesters.Count == 0 && !Done && !Cancelled)
			{
				ActiveStep = RenderToTextureSteps.None;
				NextStep = RenderToTextureSteps.PrepareAndCreate;
			}

			if (!requesters.Contains(requester))
			{
				requesters.Add(requester);
			}
		}

		public void UnregisterRequester(IRenderToTexture requester)
		{
			if (requesters.Count > 0)
			{
				// Losing the first requester, which prepared the scene, restarts preparation with
				// the next one. With none left, PrepareForRender fails and the request is
				// cancelled.
				if (requester == requesters[0] && !Done && !Cancelled)
				{
					ActiveStep = RenderToTextureSteps.None;
					NextStep = RenderToTextureSteps.PrepareAndCreate;
				}

				requesters.Remove(requester);
			}
		}

		#region Process methods

		private bool PrepareForRender()
		{
			if (requesters.Count == 0)
			{
				return false;
			}

			return requesters[0].PrepareForRender(out textureSize);
		}

		private void CreateTexture()
		{
			// The texture is created only once, so a restarted request reuses it at the first
			// prepared size.
			if (Texture == null)
			{
				int width = (int)textureSize.x;
				int height = (int)textureSize.y;

				Texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
				Texture.name = Name;
			}
		}

		public void InformRequestCancelled()
		{
			for (int i = 0; i < requesters.Count; i++)
			{
				requesters[i].RenderCancelled();
			}
		}

		public void InformRequestDone()
		{
			for (int i = 0; i < requesters.Count; i++)
			{
				requesters[i].RenderDone(Texture);
			}
		}

		public void RenderDone(RenderTexture renderTexture)
		{
			RenderTexture activeRenderTexture = RenderTexture.active;
			RenderTexture.active = renderTexture;

			int width = Texture.width;
			int height = Texture.height;
			// Reads a rectangle centred in the render texture; for example, 512x512 taken from
			// 512x1024 starts at (0, 256).
			Rect rect = new Rect((renderTexture.width - width) * 0.5f, (renderTexture.height - height) * 0.5f, width, height);
			Texture.ReadPixels(rect, 0, 0);
			Texture.Apply();

			// Restores whichever render texture was active before the read.
			RenderTexture.active = activeRenderTexture;

			ActiveStep = RenderToTextureSteps.None;
			NextStep = RenderToTextureSteps.None;
			Done = true;
		}

		#endregion Process methods

		#endregion Processing

		public bool Validate(out int error)
		{
			if(requesters.Count == 0)
			{
				// Error 1 means no requesters remain; the manager treats any non-zero error as a
				// reason to cancel.
				error = 1;
				return false;
			}

			return requesters[0].CanRender(out error);
		}

		public void Cleanup(bool destroyTexture = true)
		{
			// False is passed once a RenderedTexture owns the texture; the reference is dropped
			// either way.
			if (destroyTexture)
			{
				if (Texture)
				{
					GameObject.Destroy(Texture);
				}
			}

			Texture = null;

			requesters.Clear();
		}
	}
}
