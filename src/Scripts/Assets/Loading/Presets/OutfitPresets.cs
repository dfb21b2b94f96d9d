/*
 * Scriptable asset that only stores an array of simplified outfits.
 */
using UnityEngine;

using Backend.Assets;

namespace Fashionista.Assets
{
    public class OutfitPresets : ScriptableObject
    {
        public SimplifiedOutfit[] Outfits;
    }
}
