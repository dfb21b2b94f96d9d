/*
 * Turns a decode result into a texture through WebpUtility.CreateTexture inside Start and passes
 * the texture to the result callback.
 */
using UnityEngine;

namespace Webp
{
    public class WebpCreateTextureJob : WebpJob
    {
        private WebpAsset asset;
        private WebpDecodeResult decodeResult;
        private Texture2D texture;

        /// <summary>
        /// Cleanup frees the given decodeResult with WebpUtility.Free, so this job is the one that
        /// releases the decoded data it receives.
        /// </summary>
        public WebpCreateTextureJob(WebpAsset asset, WebpDecodeResult decodeResult, JobResultDelegate resultCallback)
            : base(WebpJobType.CreateTexture, resultCallback)
        {
            this.asset = asset;
            this.decodeResult = decodeResult;
        }

        public override void Start()
        {
            if (!WebpUtility.CreateTexture(asset, decodeResult, out texture))
            {
                Error = 1;
                Debug.LogError("[WebpCreateTextureJob] Failed to create texture");
            }
            Done = true;
        }

        /// <summary>
        /// texture is whatever CreateTexture set through its out parameter, including after a
        /// failure.
        /// </summary>
        public override void FetchResult()
        {
            if (resultCallback != null)
            {
                resultCallback(texture);
            }
        }

        public override void Cleanup()
        {
            // Free decode data
            WebpUtility.Free(decodeResult);
            decodeResult = null;
            asset = null;
            texture = null;
        }
    }
}
