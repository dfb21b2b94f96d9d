/*
 * Scriptable asset of skin tones; ExportData gives each entry one Body subtype 2 preset with three
 * colors in the order lip, skin, shadow, so a reader asks for length 3 and index 1 to get the skin
 * color.
 */
using System.Collections.Generic;
using UnityEngine;

using Backend.Assets;

namespace Fashionista.Assets
{
    public class SkinPresets : ScriptableObject
    {
        public SkinColors[] SkinColors;

        public PresetAsset[] ExportData()
        {
            var data = new List<PresetAsset>();

            for ( int i = 0; i < SkinColors.Length; i++ )
            {
                var skin = SkinColors[i];
                var preset = new PresetAsset();
                preset.Colors = new Color[] { skin.LipColor, skin.SkinColor, skin.SkinShadow };
                preset.Type = ItemType.Body;
                preset.SubType = 2;
                data.Add(preset);
            }

            return data.ToArray();
        }
    }
}
