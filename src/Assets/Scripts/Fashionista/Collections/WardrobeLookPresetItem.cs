/*
 * Holds two lists of preset ids for one wardrobe look entry, color presets and item presets, which
 * are written under separate JSON keys and read back in place through TrySetArray. The array
 * constructor copies its arguments into new lists.
 */
namespace Fashionista.Collections
{
    using Backend.Serialization;
    using System.Collections.Generic;

    public class WardrobeLookPresetItem : IJsonSerializable
    {
        public List<int> ColorPresets;
        public List<int> ItemPresets;

        public WardrobeLookPresetItem()
        {
            ColorPresets = new List<int>();
            ItemPresets = new List<int>();
        }

        public WardrobeLookPresetItem(int[] colorPresets, int[] itemPresets)
        {
            ColorPresets = new List<int>(colorPresets);
            ItemPresets = new List<int>(itemPresets);
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.WARROBE_PRESET_COLOR_PRESETS, ColorPresets);
            serializer.WriteValue(JsonFields.WARROBE_PRESET_ITEM_PRESETS, ItemPresets);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.WARROBE_PRESET_COLOR_PRESETS, ref ColorPresets, false);
            jsonObject.TrySetArray(JsonFields.WARROBE_PRESET_ITEM_PRESETS, ref ItemPresets, false);
        }
    }
}
