/*
 * Base class for UI assets that show a texture as a sprite on a child Image, track a load status
 * and notify listeners when that status becomes Ready. Subclasses call SetupInternal from Setup to
 * find the RectTransform and Image and pass them to an optional UIAssetLoader. Later they call
 * SetupImage once a texture exists, and SetStatus(Ready) to run the registered callbacks.
 * ShutdownImage undoes SetupImage and releases and cancels the render-to-texture work for the
 * given holder.
 */
using Fashionista.GUI.Helpers;
using Fashionista.RenderToTexture;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

namespace Fashionista.Assets
{
	[AddComponentMenu("")]
	public abstract class UIAsset : AssetBase
	{
		// Setup
		public override void Setup(string templateName, string name)
		{
			// The base Setup makes the image non-maskable; the subclasses shown pass true instead.
			SetupInternal(templateName, name, false);
		}

		// Shutdown
		public override void Shutdown()
		{
			base.Shutdown();
			// Callbacks are dropped before the status is reset, so listeners from an earlier use
			// are not invoked by a later Ready.
			readyCallbacks = null;
			Status = AssetStatus.None;

			if (uiLoader)
			{
				uiLoader.Shutdown();
			}
		}

		// Ready to render
		public abstract override bool ReadyToRender(out int error);

		// Types
		public override AssetType Type { get { return AssetType.UI; } }


		// Status
		public AssetStatus Status { get; private set; }
		public UIAssetLoader UILoader { get { return uiLoader; } }


		// Internal
		protected void SetupInternal(string templateName, string name, bool isMaskable)
		{
			base.Setup(templateName, name);

			// GetComponentInChildren also checks this object, so its own RectTransform or Image
			// wins over a child's.
			rectTransform = GetComponentInChildren<RectTransform>();
			uiImageComponent = GetComponentInChildren<Image>();

			if (uiImageComponent == null)
			{
				Debug.LogErrorFormat("[UIItemAsset] Template {0} is missing Image-component", TemplateName);
			}
			else
			{
				uiImageComponent.maskable = isMaskable;
				// The image does not block pointer events meant for UI underneath it.
				uiImageComponent.raycastTarget = false;
			}

			uiLoader = GetComponent<UIAssetLoader>();
			if (uiLoader)
			{
				uiLoader.Initialize(this, uiImageComponent);
			}
		}

		protected void SetupImage(Texture2D texture)
		{
			// A null texture leaves the current sprite, size and status unchanged.
			if (texture == null)
			{
				return;
			}

			Rect rect = new Rect(0.0f, 0.0f, texture.width, texture.height);
			// The pivot (0,1) is the top-left corner, at 100 pixels per unit with a full-rect
			// mesh. For example, a 256x128 texture gives sizeDelta (256,128).
			uiSprite = Sprite.Create(texture, rect, new Vector2(0.0f, 1.0f), 100.0f, 0, SpriteMeshType.FullRect);
			uiSprite.name = texture.name;

			if (rectTransform)
			{
				rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
			}
			if (uiImageComponent)
			{
				uiImageComponent.sprite = uiSprite;
			}
		}

		protected void ShutdownImage(IRenderToTexture textureHolder)
		{
			// Remove image
			if (uiSprite != null)
			{
				// The sprite came from Sprite.Create, so it is destroyed here. A clear colour
				// hides the now empty Image.
				uiImageComponent.sprite = null;
				uiImageComponent.color = Color.clear;
				GameObject.Destroy(uiSprite);
				uiSprite = null;
			}

			// Release texture & cancel doll RTT (cancel requested from IRenderToTexture interface)
			RenderToTextureManager.Instance.ReleaseTexture(textureHolder);
			RenderToTextureManager.Instance.CancelRender(textureHolder);
		}

		// Ready callbacks
		public void RegisterReadyCallback(AssetReadyCallback callback)
		{
			// When the asset is already Ready, the callback runs at once and is not stored, so
			// each callback runs at most once.
			if (Status == AssetStatus.Ready)
			{
				callback.Invoke(this);
				return;
			}
			readyCallbacks += callback;
		}

		public void UnregisterReadyCallback(AssetReadyCallback callback)
		{
			readyCallbacks -= callback;
		}

		private void TriggerReadyCallback()
		{
			if (readyCallbacks != null)
			{
				readyCallbacks(this);
				// Clearing after the call makes the registered callbacks one-shot.
				readyCallbacks = null;
			}
		}

		protected void SetStatus(AssetStatus status)
		{
			// Only a change of status acts, so setting Ready twice does not run the callbacks
			// again.
			if (Status != status)
			{
				Status = status;
				if (Status == AssetStatus.Ready)
				{
					TriggerReadyCallback();
				}
			}
		}

		// Handling
		public bool ImageReady()
		{
			// A cancelled asset counts as ready, so callers polling this do not wait for an image
			// that will never arrive.
			if (Status == AssetStatus.Cancelled) { return true; }
			return uiSprite != null;
		}


		// Members
		protected AssetReadyCallback readyCallbacks = null;
		protected RectTransform rectTransform = null;
		protected Image uiImageComponent;
		protected Sprite uiSprite = null;
		protected UIAssetLoader uiLoader = null;
	}
}
