/*
 * Records which item presets and which color presets a player has for each item type and subtype,
 * keyed by a "type.subtype" string in a dictionary owned by WardrobeLookPresetData. The add and
 * remove methods keep a key's entry only while it holds at least one preset, and the getters
 * return arrays of the stored ids. On load, WardrobeLookPresetData reads the keyed dictionary if
 * it is present; otherwise it reads a flat list of preset ids, which WardrobeLookPresets sorts
 * into color or item presets by looking each one up through AssetPresetsManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Backend.Assets;
using Backend.Collections;
using Backend.Serialization;
using Fashionista.Assets;

using UnityEngine;

namespace Fashionista.Collections
{
    public class WardrobeLookPresets : IJsonSerializable
    {
        private WardrobeLookPresetData lookCollectionData;

        /// <summary>
        /// Read through lookCollectionData on each access, so it follows the object that
        /// Deserialize assigns instead of the one built in the constructor.
        /// </summary>
        private Dictionary<string,WardrobeLookPresetItem> lookCollection
        {
            get { return lookCollectionData.CollectionData; }
        }

        public WardrobeLookPresets()
        {
            lookCollectionData = new WardrobeLookPresetData();
        }

        /// <summary>
        /// Adds an item (skirt, blouse, top,...) to the preset
        /// </summary>
        /// <param name="type">The type of item</param>
        /// <param name="subtype">The specific item</param>
        /// <param name="itemPreset">The preset id of the item</param>
        /// <returns>True if the item is added, false if the item already
        /// exists in the dictionary</returns>
        public bool AddItemPreset(ItemType type, int subtype, int itemPreset)
        {
            WardrobeLookPresetItem preset = null;
            // The key is built from the enum's integer value and the subtype; for example, type 3
            // with subtype 7 gives "3.7". Every method here builds it the same way, so changing
            // the format in one place would stop lookups from matching stored keys.
            string key = String.Format("{0}.{1}", (int)type, subtype);
            bool returnValue = false;
            // An existing entry gains the id only if it is new, so adding a duplicate returns
            // false and leaves the list as it is.
            if (lookCollection.TryGetValue(key, out preset))
            {
                if (!preset.ItemPresets.Contains(itemPreset))
                {
                    preset.ItemPresets.Add(itemPreset);
                    returnValue = true;
                }
            }
            else
            {
                // A missing key gets a new entry whose item list holds just this id.
                preset = new WardrobeLookPresetItem();
                preset.ItemPresets.Add(itemPreset);
                lookCollection.Add(key, preset);
                returnValue = true;
            }

            return returnValue;
        }

        public int[] GetItemPresets(ItemType type, int subtype)
        {
            WardrobeLookPresetItem preset = null;
            string key = String.Format("{0}.{1}", (int)type, subtype);
            if (lookCollection.TryGetValue(key, out preset))
            {
                // ToArray returns a new array, so callers cannot change the stored presets through
                // it; a missing key gives null, not an empty array.
                return preset.ItemPresets.ToArray();
            }

            return null;
        }
        
        public bool AddColorPreset(ItemType type, int subtype, int colorPreset)
        {
            // Works like AddItemPreset but stores the id in the color list of the same key.
            WardrobeLookPresetItem preset = null;
            string key = String.Format("{0}.{1}", (int)type, subtype);
            bool returnValue = false;
            if (lookCollection.TryGetValue(key, out preset))
            {
                if (!preset.ColorPresets.Contains(colorPreset))
                {
                    preset.ColorPresets.Add(colorPreset);
                    returnValue = true;
                }
            }
            else
            {
                preset = new WardrobeLookPresetItem();
                preset.ColorPresets.Add(colorPreset);
                lookCollection.Add(key, preset);
                returnValue = true;
            }

            return returnValue;
        }

        public bool RemoveColorPreset(ItemType type, int subtype, int preset)
        {
            WardrobeLookPresetItem item = null;
            string key = String.Format("{0}.{1}", (int)type, subtype);
            bool returnValue = false;
            if (lookCollection.TryGetValue(key, out item))
            {
                // Returns whether the id was actually present in the list.
                returnValue = item.ColorPresets.Remove(preset);

                // The entry is dropped once both lists are empty, so a removal never leaves an
                // empty key behind.
                if (item.ColorPresets.Count == 0 &&
                    item.ItemPresets.Count == 0)
                {
                    lookCollection.Remove(key);
                }
            }

            return returnValue;
        }

        public bool RemoveItemPreset(ItemType type, int subtype, int preset)
        {
            WardrobeLookPresetItem item = null;
            string key = String.Format("{0}.{1}", (int)type, subtype);
            bool returnValue = false;
            if (lookCollection.TryGetValue(key, out item))
            {
                returnValue = item.ItemPresets.Remove(preset);

                if (item.ColorPresets.Count == 0 &&
                    item.ItemPresets.Count == 0)
                {
                    lookCollection.Remove(key);
                }
            }

            return returnValue;
        }

        public int[] GetColorPresets(ItemType type, int subtype)
        {
            WardrobeLookPresetItem item = null;
            string key = String.Format("{0}.{1}", (int)type, subtype);
            if (lookCollection.TryGetValue(key, out item))
            {
                return item.ColorPresets.ToArray();
            }

            return null;
        }

        private bool HasPreset(int presetType, ItemType type, int subtype, int presetId)
        {
            WardrobeLookPresetItem item = null;
            string key = String.Format("{0}.{1}", (int)type, subtype);
            if (!lookCollection.TryGetValue(key, out item))
            {
                return false;
            }
            // presetType 0 selects the color presets and any other value selects the item presets;
            // HasColorPreset passes 0 and HasItemPreset passes 1.
            List<int> presets = presetType == 0 ? item.ColorPresets : item.ItemPresets;
            return presets.Contains(presetId);
        }

        public bool HasColorPreset(ItemType type, int subtype, int colorPreset)
        {
            return HasPreset(0, type, subtype, colorPreset);
        }

        public bool HasItemPreset(ItemType type, int subtype, int itemPreset)
        {
            return HasPreset(1, type, subtype, itemPreset);
        }

        /// <summary>
        /// Sorts a flat list of preset ids into the dictionary: a template with at least one color
        /// becomes a color preset, and any other template becomes an item preset, each under its
        /// own type and subtype. The ids are resolved through AssetPresetsManager.Instance, so that
        /// instance must exist before deserialization runs.
        /// </summary>
        private void RestorePresetData(int[] presets)
        {
            if (presets != null && presets.Length > 0)
            {
                ReadOnlyCollection<PresetTemplate> presetItems =
                    AssetPresetsManager.Instance.GetPresetItems(presets);

                for (int i = 0; i < presetItems.Count; i++)
                {
                    var item = presetItems[i];
                    if (item.Colors != null && item.Colors.Length > 0)
                    {
                        AddColorPreset(item.Type, item.SubType, item.Id);
                    }
                    else
                    {
                        AddItemPreset(item.Type, item.SubType, item.Id);
                    }
                }
            }
        }

        public void ClearAllPresets()
        {
            // Empties the live dictionary and leaves RestorePresetIds untouched.
            lookCollectionData.CollectionData.Clear();
        }

        public void Serialize(IJsonSerializer serializer)
        {
            lookCollectionData.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(string.Empty, ref lookCollectionData, false);

            // RestorePresetIds is non-null only when the keyed dictionary was missing. The flat
            // ids are converted once and then dropped, since Serialize writes only the dictionary.
            if (lookCollectionData.RestorePresetIds != null)
            {
                RestorePresetData(lookCollectionData.RestorePresetIds);
                lookCollectionData.RestorePresetIds = null;
            }
        }
    }

    /// <summary>
    /// Holds the persisted dictionary plus RestorePresetIds, which Deserialize fills only when the
    /// dictionary field cannot be read.
    /// </summary>
    public class WardrobeLookPresetData : IJsonSerializable
    {
        public Dictionary
            <string, WardrobeLookPresetItem> CollectionData =
                new Dictionary<string, WardrobeLookPresetItem>();

        public int[] RestorePresetIds;

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject<WardrobeLookPresetItem>(
                JsonFields.WARROBE_PRESET_DATA, CollectionData);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // The dictionary field takes priority: the flat LOOK_PRESET_DATA array is read only
            // when WARROBE_PRESET_DATA cannot be read, and Serialize never writes it.
            if (!jsonObject.TryGetDictionary(
                JsonFields.WARROBE_PRESET_DATA,
                out CollectionData,
                (a) => a))
            {
                jsonObject.TrySetArray(
                    JsonFields.LOOK_PRESET_DATA, ref RestorePresetIds, true);
            }
        }
    }
}
