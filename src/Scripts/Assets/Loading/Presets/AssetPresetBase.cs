using System.Collections.Generic;
using UnityEngine;

using Backend.Assets;


namespace Fashionista.Assets
{
    /// <summary>
    /// Base for color preset assets. BaseColors are exported through the ExportData overload below.
    /// </summary>
    public class AssetPresetBase : ScriptableObject
    {
        public Color[] BaseColors;

        /// <summary>
        /// Exports a top layer of color presets, without light direction.
        /// </summary>
        /// <param name="type">Item type.</param>
        /// <param name="subType">Sub Type.</param>
        /// <returns>Array of single presets, having only 1 color each.</returns>
        public PresetAsset[] ExportData(ItemType type, int subType )
        {
            // One preset per base color, each with a single color. Id, cost and sort fields stay
            // 0, and an empty BaseColors gives an empty array.
            var data = new List<PresetAsset>();
            for ( int i = 0; i < BaseColors.Length; i++ )
            {
                var color = BaseColors[i];
                var preset = new PresetAsset();
                preset.Colors = new Color[] { color };
                preset.Type = type;
                preset.SubType = subType;
                data.Add(preset);
            }

            return data.ToArray();
        }
    }   
}
