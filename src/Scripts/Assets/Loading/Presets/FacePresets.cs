/*
 * Scriptable asset of face makeup texture presets; ExportData turns each bronzer, highlight and
 * rouge entry into a PresetAsset holding only one texture id, tagged ItemType.Face with subtypes
 * 6, 7 and 8. The serializable preset classes report the same type and subtype through virtual
 * getters, so the numbers in ExportData and in each subclass override must stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

using Backend.Assets;

namespace Fashionista.Assets
{
    public class FacePresets : ScriptableObject
    {
        public BronzerPreset[] BronzerPresets;
        public HighlightPreset[] HighlightPresets;
        public RougePreset[] RougePresets;

        /// <summary>
        /// Exports bronzers, then highlights, then rouges; none of these presets get Colors or
        /// Variables, so only IsAItemPreset is true for them. A null array throws on Length.
        /// </summary>
        public PresetAsset[] ExportData()
        {
            var data = new List<PresetAsset>();


            PresetAsset preset;

            for ( int i = 0; i < BronzerPresets.Length; i++ )
            {
                var bronzer = BronzerPresets[i];
                preset = new PresetAsset();
                preset.TextureIds = new int[] { bronzer.TextureId };
                preset.Type = ItemType.Face;
                preset.SubType = 6;
                data.Add(preset);
            }

            for ( int i = 0; i < HighlightPresets.Length; i++ )
            {
                var highlight = HighlightPresets[i];
                preset = new PresetAsset();
                preset.TextureIds = new int[] { highlight.TextureId };
                preset.Type = ItemType.Face;
                preset.SubType = 7;
                data.Add(preset);
            }

            for ( int i = 0; i < RougePresets.Length; i++ )
            {
                var rogue = RougePresets[i];
                preset = new PresetAsset();
                preset.TextureIds = new int[] { rogue.TextureId };
                preset.Type = ItemType.Face;
                preset.SubType = 8;
                data.Add(preset);
            }

            return data.ToArray();
        }
    }

    [System.Serializable]
    public class FacePresetItem
    {
        [DatabaseTexture]
        public int TextureId;

        public virtual ItemType GetItemType()
        {
            return ItemType.Face;
        }

        /// <summary>
        /// Returns -1 unless a subclass overrides it; the overrides below return the same numbers
        /// ExportData writes for their arrays.
        /// </summary>
        public virtual int GetItemSubType()
        {
            return -1;
        }
    }

    [System.Serializable]
    public class BronzerPreset : FacePresetItem
    {
        public override int GetItemSubType()
        {
            return 6;
        }
    }

    [System.Serializable]
    public class HighlightPreset : FacePresetItem
    {
        public override int GetItemSubType()
        {
            return 7;
        }
    }

    [System.Serializable]
    public class RougePreset : FacePresetItem
    {
        public override int GetItemSubType()
        {
            return 8;
        }
    }
}
