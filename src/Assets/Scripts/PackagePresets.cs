using UnityEngine;

namespace Fashionista.Packages
{
    /// <summary>
    /// ScriptableObject for preset packages
    /// </summary>
    public class PackagePresets : ScriptableObject {
        /// <summary>
        /// Package data stored as an asset and edited in the inspector through PackageItem's
        /// serialized fields.
        /// </summary>
        public PackageItem[] Packages;
    }
}
