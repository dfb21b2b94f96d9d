/*
 * Describes a purchased look preset, keyed by item type, subtype and preset number, as a sync
 * purchase that round-trips through the JSON serializer. Both constructors pass LookPreset to the
 * base. Because of that, an instance built empty for deserialization already carries its purchase
 * type before its fields are filled in.
 */
using Backend.Serialization;
using Backend.Assets;
using Backend.Collections;

namespace Fashionista.Syncing.Internal
{
    public class SyncPresetPurchase : SyncPurchaseBase, IJsonSerializable
    {
        private ItemType itemType;
        private int subType;
        private int preset;

        // --------------------------------------------

        public SyncPresetPurchase() : base (SyncPurchaseType.LookPreset)
        {

        }

        public SyncPresetPurchase(ItemType itemType, int subType, int preset) : base(SyncPurchaseType.LookPreset)
        {
            this.itemType = itemType;
            this.subType = subType;
            this.preset = preset;
        }

        public int Preset { get { return preset; } }
        public ItemType ItemType { get { return itemType; } }
        public int SubType { get { return subType; } }

        // --------------------------------------------
        #region IJsonSerializable

        public override void Serialize(IJsonSerializer serializer)
        {
            // The enum is written as its integer value and cast back in Deserialize, so
            // renumbering ItemType members would change how stored entries are read.
            serializer.WriteValue(JsonFields.SYNC_LOOK_PRESET_TYPE, (int)itemType);
            serializer.WriteValue(JsonFields.SYNC_LOOK_PRESET_SUB_TYPE, subType);
            serializer.WriteValue(JsonFields.SYNC_LOOK_PRESET, preset);
        }

        public override void Deserialize(SerializedObject jsonObject)
        {
            // A local int is needed because an ItemType field cannot be passed by ref where an int
            // is expected. The field changes only when TrySetValue reports that it read the key.
            int itemType = 0;
            if (jsonObject.TrySetValue(JsonFields.SYNC_LOOK_PRESET_TYPE, ref itemType))
                this.itemType = (ItemType)itemType;
            jsonObject.TrySetValue(JsonFields.SYNC_LOOK_PRESET_SUB_TYPE, ref subType);
            jsonObject.TrySetValue(JsonFields.SYNC_LOOK_PRESET, ref preset);
        }

        #endregion
    }
}
