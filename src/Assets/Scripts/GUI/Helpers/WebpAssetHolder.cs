/*
 * Looks up WebpAsset entries, configured in the inspector, by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.GUI.Helpers
{
    [System.Serializable]
    public class WebpAssetInformation
    {
        public WebpAsset Asset;
        public string Name;
    }

    public class WebpAssetHolder : MonoBehaviour
    {
        public List<WebpAssetInformation> WebpAssets;

        /// <summary>
        /// Returns the first entry whose Name matches exactly, or null when none does.
        /// </summary>
        public WebpAsset GetAsset(string name)
        {
            var asset = WebpAssets.Find((x) => x.Name == name);

            if(asset != null)
            {
                return asset.Asset;
            }

            return null;
        }
    }
}
