/*
 * Holds one look slot's change for a sync payload. The slot ID is fixed at construction. The pose,
 * outfits and presets are public fields that callers may fill in afterwards, for example after
 * using the constructor that takes only the ID.
 */
using Fashionista.Collections;
using Backend.Serialization;
using Backend.Collections;

namespace Fashionista.Syncing.Internal
{
    public class SerializedLookSlotChange : IJsonSerializable
    {
        private int lookSlotID;

        public int Pose;
        public UserOutfit LookOutfit;
        public UserOutfit ClothOutfit;
        public LookPresets LookPresets;


        // --------------------------------------------

        public SerializedLookSlotChange() : base()
        {
            // CTOR for serialization.
        }
		
		/// <summary>
		/// Only the slot ID is set here, so Pose stays 0 and the outfit and preset fields stay null
		/// until a caller assigns them.
		/// </summary>
		public SerializedLookSlotChange(int lookSlotID) : base()
		{
			this.lookSlotID = lookSlotID;
		}
		
        public SerializedLookSlotChange(int lookSlotID, int pose, UserOutfit lookOutfit, UserOutfit clothOutift, LookPresets lookPresets)
        {
            this.lookSlotID = lookSlotID;
            Pose = pose;
            LookOutfit = lookOutfit;
            ClothOutfit = clothOutift;
            LookPresets = lookPresets;
        }

        public int LookSlotID { get { return lookSlotID; } }

        // --------------------------------------------
        #region IJsonSerializable

        public void Serialize(IJsonSerializer serializer)
        {
            // The slot ID and the pose are written as plain integers. The two outfits go through
            // WriteObject, each under its own key, with the cloth outfit written before the look
            // outfit.
            serializer.WriteValue(JsonFields.LOOK_SLOT_ID, lookSlotID);
            serializer.WriteValue(JsonFields.LOOK_SLOT_POSE, Pose);
            serializer.WriteObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, ClothOutfit);
            serializer.WriteObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, LookOutfit);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
        }

        #endregion
    }
}
