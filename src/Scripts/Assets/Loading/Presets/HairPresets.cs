/*
 * Scriptable asset of hair colors whose ExportData gives each entry one Hair subtype 0 preset
 * holding two colors (main, gradient) and three variables (glossiness, gradient size, gradient
 * position), in that order, since PresetAsset getters read these arrays by index.
 */
using System.Collections.Generic;
using UnityEngine;

using Backend.Assets;

namespace Fashionista.Assets
{
    public class HairPresets : ScriptableObject
    {
        public HairColors[] HairColors;

        public PresetAsset[] ExportData()
        {
            var data = new List<PresetAsset>();

            
            for ( int i = 0; i < HairColors.Length; i++ )
            {
                var color = HairColors[i];
                var preset = new PresetAsset();
                preset.Colors = new Color[] { color.MainColor, color.GradientColor };
                preset.Variables = new float[] { color.Glossiness, color.GradientSize, color.GradientPosition};
                preset.Type = ItemType.Hair;
                preset.SubType = 0;
                data.Add(preset);
            }

            return data.ToArray();
        }
    }
}
