/*
 * Makes sure an asset's bytes are available. An asset that already has image data finishes in
 * Start; otherwise the job asks ImageManager for the data and polls the request.
 */
using Fashionista.Assets;
using UnityEngine;

namespace Webp
{
    public class WebpFetchImageJob : WebpJob
    {
        private WebpAsset asset;
        private RawImageRequest imageRequest;

        public WebpFetchImageJob(WebpAsset asset, JobResultDelegate resultCallback)
            : base(WebpJobType.FetchImage, resultCallback)
        {
            this.asset = asset;
        }

        public override void Start()
        {
            if (asset.HasImageData)
            {
                Done = true;
            }
            else
            {
                // With no ImageManager instance no request is made, and Poll then fails the job
                // with Error 2.
                ImageManager resourceManager = ImageManager.Instance;
                if (resourceManager != null)
                {
                    imageRequest = resourceManager.RequestImageData(asset);
                }
            }
        }

        public override void Poll()
        {
            if (imageRequest == null)
            {
                Error = 2;
                Done = true;
                Debug.LogErrorFormat("[WebpFetchImageJob] Image '{0}' not found", asset.Name);
                return;
            }

            // Error 1 marks a request that finished with a non-zero error, and Done is set either
            // way.
            if (imageRequest.Done)
            {
                if (imageRequest.Error != 0)
                {
                    Error = 1;
                    Debug.LogErrorFormat("[WebpFetchImageJob] Failed to fetch image '{0}'", asset.Name);
                }
                Done = true;
            }
        }

        public override void FetchResult()
        {
            if (resultCallback != null)
            {
                // The callback gets the request's RawData, or null when no request was made, which
                // includes the case where the asset already held its data.
                resultCallback(imageRequest != null ? imageRequest.RawData : null);
            }
        }

        public override void Cleanup()
        {
            asset = null;
            imageRequest = null;
        }
    }
}
