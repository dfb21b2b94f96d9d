/*
 * Serializable state of one look slot: its id, lock and purchase flags, level requirement and the
 * LookPresets worn in it.
 */
using Backend.Serialization;

namespace Backend.Collections
{
    public class LookSlotData : IJsonSerializable
    {
        public int slotId;
        public LookPresets lookPresets;
        public bool isLocked;

        public bool CanBuy;
        public int LevelRequirement;

        public LookSlotData()
        {
            lookPresets = new LookPresets();
        }

        /// <summary>
        /// Keeps the given LookPresets by reference, so later edits to that object show up in this
        /// slot; the slot starts unlocked.
        /// </summary>
        public LookSlotData(int clientId, LookPresets presetData)
        {
            slotId = clientId;
            lookPresets = presetData;
        }

        /// <summary>
        /// Builds a slot that starts locked, with an empty preset set and its purchase terms.
        /// </summary>
        public LookSlotData(int clientId, bool canBuy, int levelRequirement)
        {
            slotId = clientId;
            lookPresets = new LookPresets();
            CanBuy = canBuy;
            LevelRequirement = levelRequirement;

            isLocked = true;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SLOT_ID, slotId);
            serializer.WriteValue(JsonFields.IS_LOCKED, isLocked);

            serializer.WriteValue(JsonFields.LOOK_SLOT_CAN_BUY, CanBuy);
            serializer.WriteValue(JsonFields.LOOK_SLOT_LVL_REQ, LevelRequirement);

            // Presets are written into the slot's own JSON object, which is why Deserialize passes
            // that same object to lookPresets.
            lookPresets.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SLOT_ID, ref slotId);
            jsonObject.TrySetValue(JsonFields.IS_LOCKED, ref isLocked);

            // Adds to whatever presets this slot already holds rather than replacing them.
            lookPresets.Deserialize(jsonObject);

            jsonObject.TrySetValue(JsonFields.LOOK_SLOT_CAN_BUY, ref CanBuy);
            jsonObject.TrySetValue(JsonFields.LOOK_SLOT_LVL_REQ, ref LevelRequirement);
        }
    }
}
