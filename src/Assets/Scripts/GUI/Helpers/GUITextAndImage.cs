/*
 * Lays out a text label followed by a resource icon, with the pair centred in the label's parent.
 * Awake indexes the inspector-set Assets list by WebpAsset name. SetImage picks an entry by
 * ResourceType or by name and stores its colour, vertical offset and image-to-text height ratio.
 * SetPositionAndScale and DisableImageAndPositionText hand their layout work to GUIManager's
 * EndOfFrameCallback instead of running it at once. The first scales the icon to the text height
 * and centres text and icon together; the second hides the icon and centres the text alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Assets;
using Fashionista.Game;
using Webp;
using Foundation.GUI;

namespace Fashionista.Helpers
{
    public class GUITextAndImage : MonoBehaviour
    {
		/// <summary>
		/// One icon entry: the image, its tint, a vertical offset relative to the text, and the
		/// icon height as a fraction of the text height.
		/// </summary>
		[Serializable]
		public class ColorAndImage
		{
			public WebpAsset WebpAsset;
			public Color Color;
			public float Offset;
			public float ImageToTextRatio;

			public ColorAndImage(WebpAsset asset, Color color, float offset, float ratio)
			{
				this.WebpAsset = asset;
				this.Color = color;
				this.Offset = offset;
				this.ImageToTextRatio = ratio;
			}
		}

        [SerializeField] private RectTransform              textTransform;
        [SerializeField] private RectTransform              imageTransform;
        [SerializeField] private ContentSizeFitter          textFitter;
        [SerializeField] private Image                      guiImage;
        [SerializeField] private WebpSpriteRenderer         spriteRenderer;
		[SerializeField] private ColorAndImage[]			Assets;

		/// <summary>
		/// Both stay 0 until SetImage finds an entry. A ratio of 0 makes InternalPositionAndScale
		/// stop right after resetting the image to native size.
		/// </summary>
		private float                                       currentOffset = 0f;
		private float                                       currentRatio = 0f;
		private ResourceType                                currentType;
		private Dictionary<string, ColorAndImage> 			iconDictionary = new Dictionary<string, ColorAndImage>();

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void Awake()
		{
			// The dictionary is filled with Add, so two assets with the same Name throw
			// ArgumentException.
			if(this.iconDictionary.Count == 0)
			{
				for (int i = 0; i < this.Assets.Length; i++)
				{
					ColorAndImage colorAndImage = this.Assets[i];
					this.iconDictionary.Add(colorAndImage.WebpAsset.Name, colorAndImage);
				}

				// currentType is set to a different value first, so the SetImage(Cash) call below
				// passes the same-type early return and actually applies the cash icon.
				this.currentType = ResourceType.Likes;
				this.SetImage(ResourceType.Cash);
			}
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void DisableImageAndPositionText()
        {
			GUIManager.Instance.EndOfFrameCallback(this.InternalDisableAndPositioning);
        }

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void InternalDisableAndPositioning()
		{
			ActiveGameObjectManager.Instance.SetActive(this.guiImage.gameObject, false);

            // Only the x of the middle point is used. The text's left edge goes to half the parent
            // width minus half the text width: a parent 200 wide and text 80 wide give x = 60. The
            // y position is kept.
            Vector2 middlePosition = this.GetMiddlePosition(textTransform.parent as RectTransform);
            Vector2 anchoredPosition = new Vector2(middlePosition.x - this.textTransform.rect.width / 2f, 
                                                   this.textTransform.anchoredPosition.y);
			this.textTransform.anchoredPosition = anchoredPosition;
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetImage(ResourceType type)
		{
            // The image is re-shown before the type check, which undoes
            // DisableImageAndPositionText even when the type has not changed.
            if (!guiImage.gameObject.activeSelf)
            {
				ActiveGameObjectManager.Instance.SetActive(this.guiImage.gameObject, true);
            }

			if(this.currentType == type)
			{
				return;
			}

			this.currentType = type;
			// A type without a case here still updates currentType but leaves the previous icon in
			// place.
			switch (type)
			{
				case ResourceType.Cash: 		this.SetImage("icon_cash"); break;
				case ResourceType.Fame: 		this.SetImage("icon_fame"); break;
				case ResourceType.Fans: 		this.SetImage("icon_fans"); break;
				case ResourceType.Gems: 		this.SetImage("icon_diamond"); break;
				case ResourceType.Likes: 		this.SetImage("icon_like"); break;
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetImage(string iconName)
		{
			ColorAndImage webpAsset;
			// An unknown name leaves the icon, colour, offset and ratio unchanged.
			if(this.iconDictionary.TryGetValue(iconName, out webpAsset))
			{
				this.spriteRenderer.ExternalSetImage(webpAsset.WebpAsset);
				this.guiImage.color = webpAsset.Color;
				this.currentOffset = webpAsset.Offset;
				this.currentRatio = webpAsset.ImageToTextRatio;
			}
		}

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void SetPositionAndScale()
        {
			GUIManager.Instance.EndOfFrameCallback(this.InternalPositionAndScale);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void InternalPositionAndScale()
        {
            // The text width is refreshed and the image is reset to its sprite's native size
            // before measuring. The scale below therefore always starts from native size instead
            // of compounding on the previous call.
            this.textFitter.SetLayoutHorizontal();
            this.guiImage.SetNativeSize();

            // This is the scale that makes the image height equal the text height times the ratio.
            // For example, text 40 high, ratio 0.8 and a native image 64 high give 40 * 0.8 / 64 =
            // 0.5, so the image becomes 32 high and half as wide.
            float sizeRatio = (this.textTransform.rect.height * this.currentRatio) / this.imageTransform.rect.height;
            // With a zero ratio the image keeps its native size and nothing is repositioned.
            if(Mathf.Approximately(sizeRatio, 0f))
            {
                return;
            }

            Vector2 imageSizeDelta   = new Vector2(this.imageTransform.sizeDelta.x * sizeRatio, this.imageTransform.sizeDelta.y * sizeRatio);
            this.imageTransform.sizeDelta = new Vector2(this.imageTransform.sizeDelta.x * sizeRatio, this.imageTransform.sizeDelta.y * sizeRatio);

            Vector2 middlePosition = this.GetMiddlePosition(textTransform.parent as RectTransform);
            // Text and scaled image are centred as one block. For example, a parent 300 wide, text
            // 100 wide and image 40 wide give a total of 140, text x = 150 - 70 = 80 and image x =
            // 80 + 100 = 180.
            float totalWidth = this.textTransform.rect.width + imageSizeDelta.x;
            Vector2 textAnchoredPosition = new Vector2(middlePosition.x - totalWidth / 2f, 
                                                       this.textTransform.anchoredPosition.y);
            this.textTransform.anchoredPosition = textAnchoredPosition;

			// The image sits directly after the text, raised or lowered by the entry's Offset.
			this.imageTransform.anchoredPosition = new Vector2(textAnchoredPosition.x + this.textTransform.rect.width, this.textTransform.anchoredPosition.y + this.currentOffset);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private Vector2 GetMiddlePosition(RectTransform parent)
        {
            return new Vector2(parent.rect.width / 2f, parent.rect.height / 2f);
        }
    }
}
