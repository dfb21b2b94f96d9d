using UnityEngine;
using UnityEngine.UI;

namespace Webp
{
    /** Shows a WebpAsset as the sprite of the Image beside it. */
    [RequireComponent(typeof(Image))]
    public class WebpSpriteRenderer : WebpRenderer
    {
        public WebpAsset Asset;

        private WebpAsset loadedAsset;
        private WebpSprite webpSprite;

        void LateUpdate()
        {
            // the asset may have been set directly
            if (Asset != loadedAsset)
                LoadSprite();
        }

        public void ExternalSetImage(WebpAsset asset)
        {
            Asset = asset;
            LoadSprite();
        }

        public override bool ReadyToRender(out int error)
        {
            error = 0;
            if (Asset != loadedAsset)
                return false;
            if (webpSprite == null)
                return true;
            return webpSprite.ReadyToRender(out error);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (webpSprite != null)
            {
                WebpManager.Instance.ReleaseSprite(webpSprite);
                webpSprite = null;
            }
        }

        void LoadSprite()
        {
            WebpSprite oldSprite = webpSprite;
            webpSprite = null;
            loadedAsset = Asset;

            if (WebpManager.Instance.CreateOrGetSprite(Asset, out webpSprite))
            {
                if (webpSprite.Request != null)
                    webpSprite.Request.RegisterCallback(SpriteReady);
                else
                    SpriteReady(webpSprite);
            }
            else
            {
                GetComponent<Image>().sprite = null;
            }

            if (oldSprite != null)
                WebpManager.Instance.ReleaseSprite(oldSprite);
        }

        void SpriteReady(WebpResource webpResource)
        {
            if (webpResource == webpSprite)
                GetComponent<Image>().sprite = webpSprite.Sprite;
        }
    }
}
