/*
 * Scriptable asset of eye makeup settings whose ExportData flattens every list into PresetAsset
 * entries. Color lists become presets with a single color, and alpha or shape lists become presets
 * with only Variables (plus TextureIds for shadow). Each of these is tagged ItemType.Eyes with a
 * fixed subtype: 1 shadow, 2 liner, 3 mascara, 4 glitter, 5 pencil. The inherited BaseColors list
 * is exported first through the base class, but as Face subtype 2. The serializable classes below
 * hold the per-entry values that the inspector edits.
 */
using System.Collections.Generic;
using UnityEngine;

using Backend.Assets;

namespace Fashionista.Assets
{
    public class EyesPresets : AssetPresetBase
    {
        public EyeShadowColor[] EyeShadowColors;
        public EyePencilColor[] EyePencilColors;
        public Color[] EyeLinerColors;
        public Color[] MascaraColors;
        public Color[] EyeGlitterColors;

        [Range(0f, 1f)]
        public float[] EyeLinerAlphas;
        [Range(0f, 1f)]
        public float[] MascaraAlphas;

        public EyeGlitterPreset[] GlitterPresets;
        public EyeShadowPreset[] EyeShadowPresets;
        public EyePencilPreset[] EyePencilPresets;

        /// <summary>
        /// Builds one list in a fixed order: base colors, then each color list, then each value
        /// list. A subtype therefore gets both color presets and item presets, which
        /// PresetAsset.IsAColorPreset and IsAItemPreset tell apart. Every array field must be
        /// non-null, since each loop reads Length; an empty array just adds nothing.
        /// </summary>
        public PresetAsset[] ExportData()
        {
            var data = new List<PresetAsset>();
            PresetAsset preset;

            // Calls the inherited two-argument overload, so BaseColors come out tagged Face
            // subtype 2 rather than Eyes, one color per preset.
            var shadowData = ExportData(ItemType.Face, 2);
            data.AddRange(shadowData);

            for ( int i = 0; i < EyeShadowColors.Length; i++ )
            {
                var shadow = EyeShadowColors[i];
                preset = new PresetAsset();
                preset.Colors = new Color[] { shadow.Shadow };
                preset.Type= ItemType.Eyes;
                preset.SubType = 1;
                data.Add(preset);
            }

            for ( int i = 0; i < EyePencilColors.Length; i++ )
            {
                var pencil = EyePencilColors[i];
                preset = new PresetAsset();
                preset.Colors = new Color[] { pencil.Pencil };
                preset.Type = ItemType.Eyes; 
                preset.SubType = 5;
                data.Add(preset);
            }

            for ( int i = 0; i < EyeLinerColors.Length; i++ )
            {
                var liner = EyeLinerColors[i];
                preset = new PresetAsset();
                preset.Colors = new Color[] { liner };
                preset.Type = ItemType.Eyes; ;
                preset.SubType = 2;
                data.Add(preset);
            }

            for ( int i = 0; i < MascaraColors.Length; i++ )
            {
                var mascara = MascaraColors[i];
                preset = new PresetAsset();
                preset.Colors = new Color[] { mascara };
                preset.Type = ItemType.Eyes; 
                preset.SubType = 3;
                data.Add(preset);
            }

            for ( int i = 0; i < EyeGlitterColors.Length; i++ )
            {
                var glitter = EyeGlitterColors[i];
                preset = new PresetAsset();
                preset.Colors = new Color[] { glitter };
                preset.Type = ItemType.Eyes; 
                preset.SubType = 4;
                data.Add(preset);
            }

            // From here on the presets carry Variables and no Colors; liner alphas reuse subtype
            // 2, the same subtype as the liner colors above.
            for ( int i = 0; i < EyeLinerAlphas.Length; i++ )
            {
                var alpha = EyeLinerAlphas[i];
                preset = new PresetAsset();
                preset.Variables = new float[] { alpha };
                preset.Type = ItemType.Eyes; 
                preset.SubType = 2;
                data.Add(preset);
            }

            for ( int i = 0; i < MascaraAlphas.Length; i++ )
            {
                var alpha = MascaraAlphas[i];
                preset = new PresetAsset();
                preset.Variables = new float[] { alpha };
                preset.Type = ItemType.Eyes; 
                preset.SubType = 3;
                data.Add(preset);
            }

            for ( int i = 0; i < GlitterPresets.Length; i++ )
            {
                var glitter = GlitterPresets[i];
                preset = new PresetAsset();
                // Variable order is alpha, area, tiling, which differs from the field order in
                // EyeGlitterPreset; code indexing Variables depends on this order, e.g. index 1 is
                // SparkleArea.
                preset.Variables = new float[] { glitter.SparkleAlpha, glitter.SparkleArea, glitter.SparklesTiling };    
                preset.Type = ItemType.Eyes; 
                preset.SubType = 4;
                data.Add(preset);
            }

            for ( int i = 0; i < EyeShadowPresets.Length; i++ )
            {
                var shadow = EyeShadowPresets[i];
                preset = new PresetAsset();
                // Three variables (intensity, position, area) plus one texture id, so
                // PresetAsset.ValidItemPreset accepts this entry for a length of 3 or of 1.
                preset.Variables = new float[] { shadow.Intensity, shadow.Position, shadow.Area };
                preset.TextureIds = new int[] { shadow.TextureId }; 
                preset.Type = ItemType.Eyes; 
                preset.SubType = 1;
                data.Add(preset);
            }

            for ( int i = 0; i < EyePencilPresets.Length; i++ )
            {
                var pencil = EyePencilPresets[i];
                preset = new PresetAsset();
                preset.Variables = new float[] { pencil.Intensity};    
                preset.Type = ItemType.Eyes; 
                preset.SubType = 5;
                data.Add(preset);
            }

            return data.ToArray();
        }
    }
    

    [System.Serializable]
    public class EyeShadowColor
    {
        public Color Shadow;

        public EyeShadowColor( Color shadow)
        {
            Shadow = shadow;
        }
    }

    [System.Serializable]
    public class EyeShadowPreset
    {
        [Range(0f, 1f)]
        public float Intensity;
        [Range(0f, 1f)]
        public float Position;
        /// <summary>
        /// Area runs from 1 to 5, unlike the 0–1 ranges of the other shadow values.
        /// </summary>
        [Range(1f, 5f)]
        public float Area;
        [DatabaseTexture]
        public int TextureId;
    }

    [System.Serializable]
    public class EyePencilColor
    {
        public Color Pencil;
    }

    [System.Serializable]
    public class EyePencilPreset
    {
        [Range(0f, 1f)]
        public float Intensity;
    }

    [System.Serializable]
    public class EyeGlitterPreset
    {

        [Range(0f, 10f)]
        public float SparkleArea;
        [Range(0f, 1f)]
        public float SparkleAlpha;
        [Range(0f, 5f)]
        public float SparklesTiling;
    }
}
