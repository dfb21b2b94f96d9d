/*
 * Reads a catalogue of game data records into typed arrays. The arrays are keyed by short literal
 * strings rather than JsonFields constants. Deserialize fills each array with TrySetArray, which
 * hands each element to the nested class's own Deserialize. Every record type the outer class
 * reads carries a Revision taken from the "r" key. Cities and Slots are both read as ProxyData,
 * which keeps only that revision, while the other groups keep full records.
 */
using System;
using Backend.Serialization;

namespace Backend.Requests
{
    public class DataRevisionResultData : IJsonSerializable
    {
        public ItemData[] Items;
        public PresetData[] Presets;
        public EventData[] Events;
        /// <summary>
        /// Cities arrive as ProxyData, so only each city's revision is kept here, not a full city
        /// record.
        /// </summary>
        public ProxyData[] Cities;
        public LevelData[] Levels;
        public PackageData[] Packages;
        /// <summary>
        /// Slots are read the same way as Cities, keeping only the revision of each slot.
        /// </summary>
        public ProxyData[] Slots;
        public GameSettingData[] GameSettings;
        public ApartmentData[] Apartments;

        public void Serialize(IJsonSerializer serializer)
        {
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // These keys are literal strings, so any change must match the incoming payload
            // exactly. The order of the calls does not matter, because each call reads only its
            // own key.
            jsonObject.TrySetArray("itm", ref Items);
            jsonObject.TrySetArray("prs", ref Presets);
            jsonObject.TrySetArray("evn", ref Events);
            jsonObject.TrySetArray("cts", ref Cities);
            jsonObject.TrySetArray("lvs", ref Levels);
            jsonObject.TrySetArray("pgs", ref Packages);
            jsonObject.TrySetArray("sls", ref Slots);
            jsonObject.TrySetArray("gs", ref GameSettings);
            jsonObject.TrySetArray("apts", ref Apartments);
        }

        /// <summary>
        /// One item record. Some short keys mean different things in sibling records: "t" is
        /// Template here but Type in PresetData and PackageData, and "l" is Level here but Location
        /// in EventData.
        /// </summary>
        public class ItemData : IJsonSerializable
        {
            public int Id;
            public string Name;
            public int Type;
            public int TemplateType;
            public int Template;
            public int Level;
            public int UnlockLevel;
            public int Cash;
            public int Gems;
            /// <summary>
            /// Colors and Images are stored as whole strings, and no parsing is done on them in
            /// this class.
            /// </summary>
            public string Colors;
            public string Images;
            public int MainStat;
            public int Stat1;
            public int Stat2;
            public int Stat3;
            public int Stat4;
            public int Sort;
            public int Category;
            public int Subcategory;
            public int StoreId;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("n", ref Name);
                jsonObject.TrySetValue("it", ref Type);
                jsonObject.TrySetValue("tt", ref TemplateType);
                jsonObject.TrySetValue("t", ref Template);
                jsonObject.TrySetValue("l", ref Level);
                jsonObject.TrySetValue("iu", ref UnlockLevel);
                // Cash and gems are read from "c2" and "g2". PresetData reads its Gems from the
                // same "g2" key.
                jsonObject.TrySetValue("c2", ref Cash);
                jsonObject.TrySetValue("g2", ref Gems);
                jsonObject.TrySetValue("col", ref Colors);
                jsonObject.TrySetValue("img", ref Images);
                jsonObject.TrySetValue("ms", ref MainStat);
                jsonObject.TrySetValue("s1", ref Stat1);
                jsonObject.TrySetValue("s2", ref Stat2);
                jsonObject.TrySetValue("s3", ref Stat3);
                jsonObject.TrySetValue("s4", ref Stat4);
                jsonObject.TrySetValue("s", ref Sort);
                jsonObject.TrySetValue("ci", ref Category);
                jsonObject.TrySetValue("sci", ref Subcategory);
                jsonObject.TrySetValue("si", ref StoreId);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        /// <summary>
        /// One preset record. Its unlock level comes from "u", whereas ItemData reads its unlock
        /// level from "iu".
        /// </summary>
        public class PresetData : IJsonSerializable
        {
            public int Id;
            public int Type;
            public int Gems;
            public int Pose;
            public int Sort;
            public int UnlockLevel;
            public int Category;
            public int Subcategory;
            public string Images;
            public string Colors;
            public string Variables;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("t", ref Type);
                jsonObject.TrySetValue("g2", ref Gems);
                jsonObject.TrySetValue("p", ref Pose);
                jsonObject.TrySetValue("s", ref Sort);
                jsonObject.TrySetValue("u", ref UnlockLevel);
                jsonObject.TrySetValue("ci", ref Category);
                jsonObject.TrySetValue("sci", ref Subcategory);
                jsonObject.TrySetValue("img", ref Images);
                jsonObject.TrySetValue("col", ref Colors);
                jsonObject.TrySetValue("var", ref Variables);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        /// <summary>
        /// An event record linked to a city through CityId. Its level comes from "sl" and its
        /// unlock level from "ul", unlike the "l" and "iu" keys in ItemData.
        /// </summary>
        public class EventData : IJsonSerializable
        {
            public int Id;
            public int CityId;
            public int TypeId;
            public string Key;
            public int Location;
            public string Image;
            public int Level;
            public int UnlockLevel;
            public int Lifetime;
            public int CompletionTime;
            /// <summary>
            /// Four separate dress-code values, read from "d1" through "d4".
            /// </summary>
            public int DressCode1;
            public int DressCode2;
            public int DressCode3;
            public int DressCode4;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("ci", ref CityId);
                jsonObject.TrySetValue("ti", ref TypeId);
                jsonObject.TrySetValue("k", ref Key);
                jsonObject.TrySetValue("l", ref Location);
                jsonObject.TrySetValue("img", ref Image);
                jsonObject.TrySetValue("sl", ref Level);
                jsonObject.TrySetValue("ul", ref UnlockLevel);
                jsonObject.TrySetValue("lt", ref Lifetime);
                jsonObject.TrySetValue("ct", ref CompletionTime);
                jsonObject.TrySetValue("d1", ref DressCode1);
                jsonObject.TrySetValue("d2", ref DressCode2);
                jsonObject.TrySetValue("d3", ref DressCode3);
                jsonObject.TrySetValue("d4", ref DressCode4);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        public class CityData : IJsonSerializable
        {
            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
            }
        }

        /// <summary>
        /// Fame is the only long field in this file, so values beyond int range fit in it. Id,
        /// BaseFans and Revision stay int.
        /// </summary>
        public class LevelData : IJsonSerializable
        {
            public int Id;
            public long Fame;
            public int BaseFans;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("f", ref Fame);
                jsonObject.TrySetValue("fb", ref BaseFans);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        /// <summary>
        /// A package record with separate Android and iOS product id strings and one cost field per
        /// currency, each read from its own key.
        /// </summary>
        public class PackageData : IJsonSerializable
        {
            public int Id;
            public string Name;
            public string AndroidProductId;
            public string IOSProductId;
            public int Type;
            public int CostCents;
            public int CostGems;
            public int CostCash;
            public int CostStars;
            public int Quantity;
            public int Flags;
            public int Inactive;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("n", ref Name);
                jsonObject.TrySetValue("ai", ref AndroidProductId);
                jsonObject.TrySetValue("ii", ref IOSProductId);
                jsonObject.TrySetValue("t", ref Type);
                jsonObject.TrySetValue("cc", ref CostCents);
                jsonObject.TrySetValue("cg", ref CostGems);
                jsonObject.TrySetValue("cic", ref CostCash);
                jsonObject.TrySetValue("cs", ref CostStars);
                jsonObject.TrySetValue("q", ref Quantity);
                jsonObject.TrySetValue("f", ref Flags);
                jsonObject.TrySetValue("ini", ref Inactive);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        public class SlotData : IJsonSerializable
        {
            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
            }
        }

        /// <summary>
        /// A key/value setting pair. Value is kept as a string whatever the setting holds, and no
        /// conversion is done here.
        /// </summary>
        public class GameSettingData : IJsonSerializable
        {
            public int Id;
            public string Key;
            public string Value;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("k", ref Key);
                jsonObject.TrySetValue("v", ref Value);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        /// <summary>
        /// Holds only a revision and serves as the element type for both Cities and Slots.
        /// </summary>
        public class ProxyData : IJsonSerializable
        {
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
                // Writes the revision under the same "r" key that Deserialize reads, so a
                // ProxyData survives a round trip.
                serializer.WriteValue("r", Revision);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("r", ref Revision);
            }
        }

        /// <summary>
        /// An apartment record. The cost is read from "ic" and the image string from "g".
        /// </summary>
        public class ApartmentData : IJsonSerializable
        {
            public int Id;
            public int Cost;
            public string Image;
            public int Revision;

            public void Serialize(IJsonSerializer serializer)
            {
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("ic", ref Cost);
                jsonObject.TrySetValue("g", ref Image);
                jsonObject.TrySetValue("r", ref Revision);
            }
        }
    }
}
