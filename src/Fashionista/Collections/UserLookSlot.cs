/*
 * Wraps a look slot's stored data together with two outfits, one for clothes and one for the look.
 * It exposes the slot's fields read-only and serializes all three into a single JSON object.
 */
using UnityEngine;
using Backend.Serialization;
using Backend.Assets;
using Backend.Collections;

namespace Fashionista.Collections
{
    public class UserLookSlot : IJsonSerializable
    {
        protected LookSlotData lookSlotData;
        protected UserOutfit clothOutfit;
        protected UserOutfit lookOutfit;

        public UserLookSlot()
        {
            // The default constructor builds empty data and empty outfits, so Deserialize always
            // has objects to fill.
            lookSlotData = new LookSlotData();
            clothOutfit = new UserOutfit();
            lookOutfit = new UserOutfit();
        }

        /// <summary>
        /// The look outfit is the second argument and the cloth outfit the third, the reverse of
        /// the field order.
        /// </summary>
        public UserLookSlot(LookSlotData lookSlotData, UserOutfit lookOutfit, UserOutfit clothOutfit)
        {
            this.lookSlotData = lookSlotData;
            this.clothOutfit = clothOutfit;
            this.lookOutfit = lookOutfit;
        }

        public int SlotID
        {
            get { return lookSlotData.slotId; }
        }

        public bool CanBuy
        {
            get { return lookSlotData.CanBuy; }
        }

        public int LevelRequirement
        {
            get { return lookSlotData.LevelRequirement; }
        }

        public UserOutfit ClothOutfit
        {
            get { return clothOutfit; }
        }

        public UserOutfit LookOutfit
        {
            get { return lookOutfit; }
        }

        public LookPresets PresetData
        {
            get { return lookSlotData.lookPresets; }
        }

        public bool IsLocked
        {
            get { return this.lookSlotData.isLocked; }
        }

        public LookSlotData Data
        {
            get { return lookSlotData; }
        }

        public virtual void Serialize(IJsonSerializer serializer)
        {
            // Slot data writes its own fields straight into this object, while each outfit nests
            // under its own key. Deserialize reads them back in the same layout and order.
            lookSlotData.Serialize(serializer);
            serializer.WriteObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, clothOutfit);
            serializer.WriteObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, lookOutfit);
        }

        public virtual void Deserialize(SerializedObject jsonObject)
        {
            lookSlotData.Deserialize(jsonObject);
            // The outfits are passed by ref, so these fields may be replaced by the instances that
            // get read.
            jsonObject.TrySetObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, ref clothOutfit);
            jsonObject.TrySetObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, ref lookOutfit);
        }
    }
}
