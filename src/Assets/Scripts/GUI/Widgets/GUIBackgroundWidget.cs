using Foundation;
using Foundation.GUI;
using Foundation.Events;
using UnityEngine.UI;
using UnityEngine;
using Webp;
using Fashionista.Events;
using Fashionista.Game;

namespace Fashionista.GUI.Widgets
{
	/// <summary>
	/// Full-screen background that swaps images on UpdateBackground events.
	/// </summary>
	public class GUIBackgroundWidget : GUIWidgetBase
	{
		public Image UIImage;
		public WebpSpriteRenderer 	ImageRenderer;
		public AspectRatioFitter	Fitter;

		bool hasResized = false;

		int currentLayer;

		void Awake()
		{
			// Subscribed by event name; ChangeBackground assumes the event is an UpdateBackground.
			EventManager.Instance.Subscribe("UpdateGUIBackground", ChangeBackground);
			ActiveGameObjectManager.Instance.SetActive(UIImage.gameObject, false);
		}

		/// <summary>
		/// Swaps out the backgrounds according to the event that is passed in.
		/// </summary>
		/// <param name="eventBase">Event base, assumed to be UpdateBackground.</param>
		void ChangeBackground(EventBase eventBase)
		{
			//Protecting against destroyed objects here. 
			if (this == null)
				return;
			
			var e = eventBase as UpdateBackground;
			// A null asset hides the image and disables the script, so Update stops polling.
			if (e.BackgroundAsset == null)
			{
				ActiveGameObjectManager.Instance.SetActive(UIImage.gameObject, false);

				//Disable just this script!
				this.enabled = false;
			}
			else
			{
				// Cleared so Update recomputes the aspect ratio once the new image is ready.
				hasResized = false;

				//Switch to the fetch the new canvas.
				if (e.CanvasLayer != currentLayer)
				{
					SetCanvasLayer(e.CanvasLayer);
				}

				ActiveGameObjectManager.Instance.SetActive(UIImage.gameObject, true);

				//Update the background
				ImageRenderer.ExternalSetImage(e.BackgroundAsset);

				this.enabled = true;
			}
		}

		public void SetCanvasLayer(int canvasLayer = 0)
		{
			//Set the new canvases.
			currentLayer = canvasLayer;
			transform.SetParent(CanvasManager.Instance.FetchCanvas(canvasLayer).transform, false);

			//If it's the background layer, have it behind all the graphics. 
			if (canvasLayer == 0)
			{
				// Layer 0 is moved to the first sibling so it draws behind other graphics.
				transform.SetAsFirstSibling();
			}
		}

		void Update()
		{
			int id;

			//Deal with aspectratio changes.
			if (!hasResized && ImageRenderer.ReadyToRender(out id))
			{
				hasResized = true;

				// The float cast avoids integer division; 1920x1080 gives 1.78. This runs once per
				// image.
				float spriteRatio = (float)UIImage.sprite.texture.width / UIImage.sprite.texture.height;
				Fitter.aspectRatio = spriteRatio;
			}
		}

	}
}
