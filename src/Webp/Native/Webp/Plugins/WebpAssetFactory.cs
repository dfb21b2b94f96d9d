using System;
using System.Collections.Generic;
using UnityEngine;

namespace Webp
{
    /// <summary>
    /// Reference-counted cache of runtime WebpAssets keyed by name. Each CreateAsset or TryAddRef
    /// must be matched by one DestroyAsset.
    /// </summary>
    public static class WebpAssetFactory
    {
        private class WebpAssetHolder
        {
            public string Name;
            public WebpAsset Asset;
            public int Count;

            public WebpAssetHolder(WebpAsset asset)
            {
                Name = asset.Name;
                Asset = asset;
            }
        }

        private static Dictionary<string, WebpAssetHolder> assets;

        static WebpAssetFactory()
        {
            assets = new Dictionary<string, WebpAssetHolder>();
        }

        /// <summary>
        /// Destroys every cached asset regardless of outstanding references.
        /// </summary>
        public static void Shutdown()
        {
            foreach (var kvp in assets)
            {
                UnityEngine.Object.Destroy(kvp.Value.Asset);
                kvp.Value.Asset = null;
            }

            assets.Clear();
        }

        /// <summary>
        /// Adds one reference per call, also when the asset already exists.
        /// </summary>
        public static WebpAsset CreateAsset(string name)
        {
            WebpAssetHolder holder;
            if (!assets.TryGetValue(name, out holder))
            {
                // Doesn't exist, create one
                WebpAsset asset = ScriptableObject.CreateInstance<WebpAsset>();
                asset.name = name;
                asset.Name = name;

                holder = new WebpAssetHolder(asset);

                assets.Add(name, holder);
            }

            holder.Count++;

            return holder.Asset;
        }

        /// <summary>
        /// Try to add a reference to this asset. With this feature you never have to rely on the fact that an asset is still loaded.
        /// Instead add a reference before you use it and release it after usage (similar to standard Unity Resources behaviour)
        /// </summary>
        /// <param name="name">The name of the asset.</param>
        public static void TryAddRef(string name)
        {
            // Does nothing for names not currently cached; it never creates an asset.
            WebpAssetHolder holder;
            if (assets.TryGetValue(name, out holder))
            {
                holder.Count++;
            }
        }

        /// <summary>
        /// Destroy an asset. This does not mean that it is really destroyed as we use smart ref-counting here.
        /// </summary>
        /// <param name="asset">The asset to destroy</param>
        /// <returns>true if asset was actually destroyed</returns>
        public static bool DestroyAsset(WebpAsset asset)
        {
            if (asset == null)
            {
                return false;
            }

            WebpAssetHolder holder;
            if (assets.TryGetValue(asset.Name, out holder))
            {
                // Check correct asset
                if (holder.Asset != asset)
                {
                    return false;
                }

                // The asset is destroyed and its name freed only when the last reference is
                // released. Later calls for it return false.
                if (--holder.Count == 0)
                {
                    // Destroy asset
                    UnityEngine.Object.Destroy(holder.Asset);
                    holder.Asset = null;

                    assets.Remove(holder.Name);
                    return true;
                }
            }
            return false;
        }
    }
}
