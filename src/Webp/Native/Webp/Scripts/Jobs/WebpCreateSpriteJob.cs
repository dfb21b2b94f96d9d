/*
 * Wraps WebpUtility.CreateSprite as a job that finishes inside Start and hands the sprite to the
 * result callback.
 */
using UnityEngine;

namespace Webp
{
    public class WebpCreateSpriteJob : WebpJob
    {
        WebpAsset asset;
        Texture2D texture;
        Sprite sprite;

        public WebpCreateSpriteJob(WebpAsset asset, Texture2D texture, JobResultDelegate resultCallback)
            : base(WebpJobType.CreateSprite, resultCallback)
        {
            this.asset = asset;
            this.texture = texture;
        }

        public override void Start()
        {
            // Error 1 marks failure, and Done is set either way, so the job is finished as soon as
            // Start returns.
            if (!WebpUtility.CreateSprite(asset, texture, out sprite))
            {
                Error = 1;
                Debug.LogError("[WebpCreateTextureJob] Failed to create sprite");
            }
            Done = true;
        }

        public override void FetchResult()
        {
            if (resultCallback != null)
            {
                resultCallback(sprite);
            }
        }

        /// <summary>
        /// Only drops references; the texture and sprite are not destroyed here.
        /// </summary>
        public override void Cleanup()
        {
            asset = null;
            texture = null;
            sprite = null;
        }
    }
}
