/*
 * Renders a user's look into a large texture. SetLookslot stores the look slot and the doll flag.
 * InitializeAssets then builds one UI asset from them under assetHolder, and PrepareUI scales the
 * widget and its assets to fit the render canvas. SetLookslot must be called before
 * InitializeAssets runs, since that method reads the stored fields.
 */
namespace Fashionista.GUI
{
    using UnityEngine;
    using UnityEngine.UI;

    using Foundation.Events;

    using Fashionista.Users;
    using Fashionista.Assets;
    using Fashionista.GUI.Helpers;
    using Fashionista.RenderToTexture;
    using Fashionista.Collections;

    public class FacebookRenderToTextureWidget : RenderToTextureWidget
    {
        /// <summary>
        /// Returned as WidgetName and used as the prefix of the asset name; for example, 'Look'
        /// gives 'Look:asset'.
        /// </summary>
        [SerializeField] string widgetName;
        public RectTransform assetHolder;

        bool useDoll;
        Fashionista.Collections.UserLookSlot lookSlot;
        MeshDollAsset dollAsset;

        protected override RenderToTextureSize TextureSize { get { return RenderToTextureSize.Large; } }
        protected override string WidgetName { get { return widgetName; } }

        public void SetLookslot(Fashionista.Collections.UserLookSlot lookSlot, bool useDoll)
        {
            this.dollAsset = null;

            this.useDoll = useDoll;
            this.lookSlot = lookSlot;
        }

        protected override void InitializeAssets()
        {
            string assetName = string.Format("{0}:asset", widgetName);

            // Setup User assets
            Fashionista.Assets.UIAsset uiasset = GUIHelper.CreateUIAssetForRenderToTexture(assetName, lookSlot, assetHolder, useDoll);

            assets.Add(uiasset);
        }

        protected override void PrepareUI(Vector2 textureSize)
        {
            RectTransform rect = this.transform as RectTransform;
            Rect objectRect = rect.rect;
            Rect canvasRect = RenderToTextureManager.Instance.CanvasRect();

            Debug.LogFormat("objectRect: {0}, canvasRect: {1}", objectRect.ToString(), canvasRect.ToString());

            // Abs guards against negative rect sizes. Taking the smaller ratio fits the rect
            // inside the canvas without distortion: an object of 200 by 100 on a 1024 by 1024
            // canvas gives ratios of 5.12 and 10.24, so sizeDelta is multiplied by 5.12.
            float objectW = System.Math.Abs(objectRect.width);
            float objectH = System.Math.Abs(objectRect.height);
            float canvasW = canvasRect.width;
            float canvasH = canvasRect.height;

            // Scale everything together with the main object rect
            float xScale = canvasW / objectW;
            float yScale = canvasH / objectH;

            float finalScale = Mathf.Min(xScale, yScale);

            rect.sizeDelta = (rect.sizeDelta * finalScale);

            for (int i = 0; i < assets.Count; ++i)
            {
                var element = assets[i];
                var elementRect = (element.transform as RectTransform);

                // Each asset is then resized relative to assetHolder, after the widget itself has
                // been scaled.
                Vector2 size = GUIHelper.CalculateScale(elementRect, assetHolder);

                elementRect.sizeDelta = size;
            }
        }
    }
}
