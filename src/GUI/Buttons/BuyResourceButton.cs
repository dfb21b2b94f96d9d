/*
 * Drives one purchasable resource offer in a shop list: icon, amount, price, button label and
 * optional popular or special banners. SetButton fills the entry and replaces its click action.
 * Update watches for the asynchronously loaded icon so the aspect-ratio fitter can match its
 * shape. The nested LimitedOverlay and FirstTimeOverlay add optional timed-offer panels. Reset
 * hides banners and overlays so the pooled entry can be filled again.
 */
using System;
using Fashionista.Game;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Foundation.GUI;
using I2.Loc;
using Fashionista.Users;
using Fashionista.GUI.Popups;
using UnityEngine.SceneManagement;
using Fashionista.GUI.Extensions;
using Object = UnityEngine.Object;

namespace Fashionista.GUI.Buttons
{
	public class BuyResourceButton : MonoBehaviour, IResetable
	{
		// Offer components
		public Text PopularOfferText;
		public Text SpecialOfferText;

		// Button components
		public Text AmountOfResource;
		public Text Cost;
		public Text ButtonText;
		public Webp.WebpSpriteRenderer IconRenderer;
		public Image IconImage;
		public AspectRatioFitter Fitter;
		public GameObject PopularBanner;
		public GameObject SpecialBanner;
		public Button BuyButton;
		public LayoutElement LayoutElement;
		public LimitedOverlay LimitedOffer;
		public FirstTimeOverlay FirstTimeOffer;

		/// <summary>
		/// Set when a new icon is assigned and cleared once its aspect ratio has been applied, so
		/// Update does that work only once per icon.
		/// </summary>
		private bool checkForWebpCompletion;

		// Called by the display group
		public string Name
		{
			get { return gameObject.name; }
		}

		public GameObject GameObject
		{
			get { return gameObject; }
		}
        /// <summary>
        /// Serialized panel for a time-limited offer. It stores its id, price text and expiry, and
        /// swaps the panel background colour while shown.
        /// </summary>
        [Serializable]
        public class LimitedOverlay
        {
            public GameObject Parent;
            public Image Background;
            public Color BackgroundColor = Color.white;
            public Color OriginalColor;
            public int Id;
            
            public DateTime Despawn;

            public Text LimitedOfferText;
            public Text Timeleft;
            public Text TimeleftCounter;
            public Text Cost;

            public void SetupLimited(int id, string cost, DateTime despawn)
            {
                ActiveGameObjectManager.Instance.SetActive(Parent, true);

                LimitedOfferText.text = ScriptLocalization.GUIGenericText.gui_t_limitedTime;
                Timeleft.text = ScriptLocalization.GUIGenericText.gui_t_timeLeft;

                Id = id;
                Cost.text = cost;
                Despawn = despawn;

                // The countdown is filled once here. It changes again only when UpdateTimeleft is
                // called.
                UpdateTimeleft();

                Background.color = BackgroundColor;
            }

            public void UpdateTimeleft()
            {
                TimeSpan time = Despawn - DateTime.UtcNow;
                // Hours is only the hour part of the span: 45 minutes uses the short format and 2
                // h 10 min uses the long one.
                TimeleftCounter.text = time.Hours == 0 ? GUIManager.Instance.ShortFormatTime(time, true) : GUIManager.Instance.LongFormatTime(time, true);
            }

            public void Reset()
            {
                ActiveGameObjectManager.Instance.SetActive(Parent, false);
                // Restores OriginalColor, undoing the BackgroundColor applied in SetupLimited.
                Background.color = OriginalColor;
            }
        }

        /// <summary>
        /// Serialized panel for a first-time offer, holding its id, amount text and expiry. Unlike
        /// the limited panel it has no countdown or colour change.
        /// </summary>
        [Serializable]
        public class FirstTimeOverlay
        {
            public GameObject Parent;
            public int Id;
            public DateTime Despawn;
            public Text FirstTimeOfferText;
            public Text Amount;

            public void SetupFirstTime(int id, string amount, DateTime despawn)
            {
                ActiveGameObjectManager.Instance.SetActive(Parent, true);

                FirstTimeOfferText.text = ScriptLocalization.GUIGenericText.gui_t_specialOffer;

                Id = id;
                Amount.text = amount;
                Despawn = despawn;
            }

            public void Reset()
            {
                ActiveGameObjectManager.Instance.SetActive(Parent, false);
            }
        }

		public void SetButton(WebpAsset icon, string amountAndType, string cost, string buttonText, UnityEngine.Events.UnityAction callback, float width, bool popular, bool special = false)
		{
			LayoutElement.preferredWidth = width;

			if (icon != null)
			{
				checkForWebpCompletion = true;
				IconRenderer.ExternalSetImage(icon);
			}

			// Old listeners are removed first, so only the latest callback fires on a reused
			// entry.
			BuyButton.onClick.RemoveAllListeners();
			BuyButton.onClick.AddListener(callback);

			AmountOfResource.text = amountAndType;
			Cost.text = cost;
			ButtonText.text = buttonText;

			// Banners are only turned on here, never off, so a reused entry depends on Reset to
			// hide them.
			if (popular)
			{
				ActiveGameObjectManager.Instance.SetActive(PopularBanner, true);
				if (PopularOfferText != null)
				{
					PopularOfferText.text = ScriptLocalization.GUIGenericText.gui_t_popular;
				}
			}

			if (special)
			{
				ActiveGameObjectManager.Instance.SetActive(SpecialBanner, true);
				SpecialOfferText.text = ScriptLocalization.GUIGenericText.gui_t_specialOffer;
			}
		}

		//ScrollView loop
		void Update()
		{
			// Polls each frame until the WebP icon has produced a sprite, then sizes the fitter
			// from the texture. For example, 256 by 128 gives 2.0.
			if (checkForWebpCompletion && IconImage && IconImage.sprite != null)
			{
				checkForWebpCompletion = false;
				Fitter.aspectRatio = (float)IconImage.mainTexture.width / IconImage.mainTexture.height;
			}
		}

		public void Reset()
		{
			// The banners are hidden only when both references are assigned.
			if (PopularBanner && SpecialBanner)
			{
				ActiveGameObjectManager.Instance.SetActive(PopularBanner, false);
				ActiveGameObjectManager.Instance.SetActive(SpecialBanner, false);
			}

			if (LimitedOffer != null && LimitedOffer.Parent != null)
			{
				LimitedOffer.Reset();
			}

			if (FirstTimeOffer != null && FirstTimeOffer.Parent != null)
			{
				FirstTimeOffer.Reset();
			}
		}
	}
}
