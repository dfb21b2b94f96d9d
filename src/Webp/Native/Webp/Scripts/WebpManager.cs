/*
 * Scene singleton that owns one WebpUtilityData and forwards every texture and sprite call to
 * WebpUtility with it, so all callers share the same data. Update passes that data to
 * WebpUtility.Process every frame.
 */
using UnityEngine;

namespace Webp
{
    public class WebpManager : MonoBehaviour
    {
        public static WebpManager Instance { get; private set; }

        private WebpUtilityData utilityData = new WebpUtilityData();

        /// <summary>
        /// Decode settings are set up only by the first instance; a later instance destroys its own
        /// component.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                WebpUtility.SetupDecodeSettings();
            }
            else
            {
                Debug.LogError("[WebpManager] Multiple instances detected!");
                Destroy(this);
            }
        }

        /// <summary>
        /// Not called from any Unity callback here, so resources are shut down only when a caller
        /// invokes it.
        /// </summary>
        public void Shutdown()
        {
            WebpUtility.ShutdownResources(utilityData);
        }

        void Update()
        {
            WebpUtility.Process(utilityData);
        }

        public bool CreateOrGetTexture(WebpAsset asset, out WebpTexture webpTexture)
        {
            return WebpUtility.CreateOrGetTexture(utilityData, asset, out webpTexture);
        }

        public bool CreateOrGetSprite(WebpAsset asset, out WebpSprite webpSprite)
        {
            return WebpUtility.CreateOrGetSprite(utilityData, asset, out webpSprite);
        }

        public void ReleaseTexture(WebpTexture webpTexture)
        {
            WebpUtility.ReleaseTexture(utilityData, webpTexture);
        }

        public void ReleaseSprite(WebpSprite webpSprite)
        {
            WebpUtility.ReleaseSprite(utilityData, webpSprite);
        }

        public bool AllReadyToRender()
        {
            return WebpUtility.AllReadyToRender(utilityData);
        }
    }
}
