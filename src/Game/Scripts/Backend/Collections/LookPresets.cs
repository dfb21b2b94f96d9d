/*
 * Tracks, for each item type and subtype, which item preset and which color preset a look uses,
 * plus a flat list of all preset ids for saving. SetItemPreset and SetColorPreset keep the
 * dictionary and the id list in step and raise OnPresetChanged, passing true for a color change.
 * Only the id list is serialized. Deserialize resolves those ids to templates through
 * AssetPresetsManager and replays them through the two setters, which rebuilds both structures.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Backend.Assets;
using Backend.Serialization;
using Fashionista.Assets;

namespace Backend.Collections
{
    public class LookPresets : IJsonSerializable
    {
        public OnPresetChanged OnPresetChanged;
        /// <summary>
        /// Holds both preset ids for one type and subtype; a preset never set stays 0.
        /// </summary>
        private class LookPresetData : IJsonSerializable
        {
            public int ItemPreset;
            public int ColorPreset;

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.LOOK_ITEM_PRESET, ItemPreset);
                serializer.WriteValue(JsonFields.LOOK_COLOR_PRESET, ColorPreset);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.LOOK_ITEM_PRESET, ref ItemPreset);
                jsonObject.TrySetValue(JsonFields.LOOK_COLOR_PRESET, ref ColorPreset);
            }
        }

        /// <summary>
        /// Keyed by an ItemTypeData built from the type and subtype, each cast to byte.
        /// </summary>
        private Dictionary<ItemTypeData, LookPresetData> currentPresetData = new Dictionary<ItemTypeData, LookPresetData>();
        /// <summary>
        /// The only state written by Serialize, so everything in the dictionary must be recoverable
        /// from these ids on load.
        /// </summary>
        private List<int> presetIds = new List<int>();

        public LookPresets() { }

        public void SetItemPreset(ItemType type, int subtype, int preset)
        {
            ItemTypeData key = new ItemTypeData((byte)type, (byte)subtype);
            LookPresetData presetData;
            // On an existing key the old item preset id is removed (first match only) before the
            // new one is appended; replacing 5 with 7 leaves 7 in the list and not 5.
            if (currentPresetData.TryGetValue(key, out presetData))
            {
                presetIds.Remove(presetData.ItemPreset);
                presetIds.Add(preset);
            }
            else
            {
                // A new entry adds only the id being set; the other preset of the pair stays 0 and
                // is not added to the list.
                presetData = new LookPresetData();
                presetIds.Add(preset);
                currentPresetData.Add(key, presetData);
            }
            presetData.ItemPreset = preset;

            if (OnPresetChanged != null)
                OnPresetChanged(false, type, subtype, preset);
        }

        public int GetItemPreset(ItemType type, int subtype)
        {
            ItemTypeData key = new ItemTypeData((byte)type, (byte)subtype);
            LookPresetData presetData;
            if (currentPresetData.TryGetValue(key, out presetData))
                return presetData.ItemPreset;

            // 0 is returned both for an unknown key and for an entry whose item preset was never
            // set.
            return 0;
        }

        public void SetColorPreset(ItemType type, int subtype, int preset)
        {
            ItemTypeData key = new ItemTypeData((byte)type, (byte)subtype);
            LookPresetData presetData;
            if (currentPresetData.TryGetValue(key, out presetData))
            {
                presetIds.Remove(presetData.ColorPreset);
                presetIds.Add(preset);
            }
            else
            {
                presetData = new LookPresetData();
                presetIds.Add(preset);
                currentPresetData.Add(key, presetData);
            }
            presetData.ColorPreset = preset;

            if (OnPresetChanged != null)
                OnPresetChanged(true, type, subtype, preset);
        }

        public int GetColorPreset(ItemType type, int subtype = 0)
        {
            ItemTypeData key = new ItemTypeData((byte)type, (byte)subtype);
            LookPresetData presetData;
            if (currentPresetData.TryGetValue(key, out presetData))
                return presetData.ColorPreset;

            return 0;
        }

        /// <summary>
        /// Returns a copy, so changing the array does not alter the tracked ids.
        /// </summary>
        public int[] GetPresetIds() { return presetIds.ToArray(); }

        /// <summary>
        /// Order follows the dictionary's enumeration; each key becomes its ItemTypeData.ToString
        /// text.
        /// </summary>
        public DollLookPreset[] ToArray()
        {
            DollLookPreset[] presets = new DollLookPreset[currentPresetData.Count];
            int i = 0;
            foreach (var datum in currentPresetData)
            {
                presets[i] = new DollLookPreset(datum.Key.ToString(), datum.Value.ItemPreset, datum.Value.ColorPreset);
                i++;
            }
            return presets;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.LOOK_PRESET_DATA, presetIds);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            List<int> presetIdsTemp = new List<int>();
            // SYNC_PRESETS is tried only when LOOK_PRESET_DATA could not be read.
            bool hasPresetIds = jsonObject.TrySetArray(JsonFields.LOOK_PRESET_DATA, ref presetIdsTemp, false);

            // If we did not get away with deserializing, try to setting it from sync presets.
            if (hasPresetIds == false)
                hasPresetIds = jsonObject.TrySetArray(JsonFields.SYNC_PRESETS, ref presetIdsTemp, false);

            // Existing entries are not cleared first, and each replayed setter raises
            // OnPresetChanged.
            if (hasPresetIds)
            {
                // Retrieve actual template from id
                ReadOnlyCollection<PresetTemplate> presets = AssetPresetsManager.Instance.GetPresetItems(presetIdsTemp.ToArray());
                for (int i = 0; i < presets.Count; i++)
                {
                    PresetTemplate preset = presets[i];
                    // The template decides whether an id goes to the color or the item side of its
                    // type and subtype.
                    if (preset.IsAColorPreset())
                        SetColorPreset(preset.Type, preset.SubType, preset.Id);
                    else
                        SetItemPreset(preset.Type, preset.SubType, preset.Id);
                }
            }
        }
    }
}
