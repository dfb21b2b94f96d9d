/*
 * Scriptable asset of lip presets whose ExportData emits Lips presets: subtype 1 for lipstick and
 * subtype 2 for lipliner. Each has a color list giving two-color presets and a value list giving
 * variable-only presets, so both kinds share a subtype and are told apart by
 * PresetAsset.IsAColorPreset and IsAItemPreset.
 */
using System.Collections.Generic;
using UnityEngine;

using Fashionista.Collections;
using Backend.Assets;

namespace Fashionista.Assets
{
    public class LipsPresets : ScriptableObject
    {
        public LipstickColors[] LipstickColors;
        public LiplinerColors[] LiplinerColors;
        public LipstickPreset[] LipstickPresets;
        public LiplinerPreset[] LiplinerPresets;

        /// <summary>
        /// Order is lipstick colors, liner colors, lipstick values, liner values; every array must
        /// be non-null because each loop reads Length.
        /// </summary>
        public PresetAsset[] ExportData()
        {
            var data = new List<PresetAsset>();
            PresetAsset preset;
            for ( int i = 0; i < LipstickColors.Length; i++ )
            {
                var lipstick = LipstickColors[i];
                preset = new PresetAsset();
                // Lipstick at index 0, glitter at index 1.
                preset.Colors = new Color[] { lipstick.Lipstick, lipstick.Glitter };
                preset.Type = ItemType.Lips; 
                preset.SubType = 1;
                data.Add(preset);
            }

            for ( int i = 0; i < LiplinerColors.Length; i++ )
            {
                var liner = LiplinerColors[i];
                preset = new PresetAsset();
                preset.Colors = new Color[] { liner.Pen, liner.Gradient };
                preset.Type = ItemType.Lips; 
                preset.SubType = 2;
                data.Add(preset);
            }

            for ( int i = 0; i < LipstickPresets.Length; i++ )
            {
                var lipstick = LipstickPresets[i];
                preset = new PresetAsset();
                // Six variables in the order glossiness, glossiness intensity, sparkle intensity,
                // sparkle tiling, highlight, alpha, which is not the field order of
                // LipstickPreset; index 5 is Alpha, for example.
                preset.Variables = new float[] { lipstick.Glossiness, lipstick.GlossinessIntensity, lipstick.SparkleIntensity, lipstick.SparkleTiling, lipstick.Highlight, lipstick.Alpha };
                preset.Type = ItemType.Lips; 
                preset.SubType = 1;
                data.Add(preset);
            }
            
            for ( int i = 0; i < LiplinerPresets.Length; i++ )
            {
                var liner = LiplinerPresets[i];
                preset = new PresetAsset();
                // Two variables: pen alpha at index 0 and gradient alpha at index 1, matching the
                // order of the Pen and Gradient colors exported for liner colors.
                preset.Variables = new float[] { liner.PenAlpha, liner.GradientAlpha };
                preset.Type = ItemType.Lips; 
                preset.SubType = 2;
                data.Add(preset);

            }
            return data.ToArray();
        }

    }
    
    [System.Serializable]
    public class LipstickPreset
    {
        [Range(0f, 1f)]
        public float Alpha;
        /// <summary>
        /// Glossiness reaches 6, wider than the 0–1 range of most lip values.
        /// </summary>
        [Range(0f, 6f)]
        public float Glossiness;
        [Range(0f, 1f)]
        public float GlossinessIntensity;
        [Range(0f, 1f)]
        public float Highlight;
        [Range(0f, 1f)]
        public float SparkleIntensity;
        [Range(0f, 5f)]
        public float SparkleTiling;
    }

    [System.Serializable]
    public class LiplinerPreset
    {
        [Range(0f, 1f)]
        public float PenAlpha;
        [Range(0f, 1f)]
        public float GradientAlpha;
    }

    [System.Serializable]
    public class LiplinerColors
    {
        public Color Pen;
        public Color Gradient;
    }

    [System.Serializable]
    public class LipstickColors
    {
        public Color Lipstick;
        public Color Glitter;
    }
}
