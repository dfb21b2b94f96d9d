using UnityEngine;

namespace Webp
{
    /** Waits for the texture of a WebpSprite, then makes the sprite from it. */
    public class WebpSpriteRequest : WebpRequest
    {
        private WebpSprite webpSprite;

        public WebpSpriteRequest(WebpSprite webpSprite, WebpRequest textureRequest) : base(webpSprite)
        {
            this.webpSprite = webpSprite;
            AddJob(new WebpWaitForRequestJob(textureRequest, TextureReady));
        }

        void TextureReady(object result)
        {
            AddJob(new WebpCreateSpriteJob(webpSprite.Asset, webpSprite.Texture.Texture, SpriteCreated));
        }

        void SpriteCreated(object result)
        {
            webpSprite.SetSprite((Sprite)result);
        }

        protected override void OnFailed()
        {
            Sprite sprite;
            if (WebpUtility.CreateSprite(webpSprite.Asset, webpSprite.Texture.Texture, out sprite))
                webpSprite.SetSprite(sprite);
        }
    }
}
