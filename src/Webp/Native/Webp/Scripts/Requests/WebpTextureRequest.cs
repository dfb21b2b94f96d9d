using UnityEngine;

namespace Webp
{
    /** Fetches, decodes and uploads the image of a WebpTexture. */
    public class WebpTextureRequest : WebpRequest
    {
        private WebpTexture webpTexture;

        public WebpTextureRequest(WebpTexture webpTexture) : base(webpTexture)
        {
            this.webpTexture = webpTexture;
            AddJob(new WebpFetchImageJob(webpTexture.Asset, ImageFetched));
        }

        void ImageFetched(object result)
        {
            var bytes = result as byte[];
            AddJob(bytes != null ? new WebpDecodeJob(bytes, ImageDecoded) : new WebpDecodeJob(webpTexture.Asset, ImageDecoded));
        }

        void ImageDecoded(object result)
        {
            AddJob(new WebpCreateTextureJob(webpTexture.Asset, (WebpDecodeResult)result, TextureCreated));
        }

        void TextureCreated(object result)
        {
            webpTexture.SetTexture((Texture2D)result);
        }

        protected override void OnFailed()
        {
            var texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            texture.name = webpTexture.Asset.Name + " (Placeholder)";
            webpTexture.SetTexture(texture);
        }
    }
}
