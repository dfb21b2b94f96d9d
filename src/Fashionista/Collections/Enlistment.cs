/*
 * Keeps a list of enlistment items, each tied to a city and a look slot. It answers lookups by
 * that pair and removes items by server ID. All state lives in EnlistmentData, which is what gets
 * serialized.
 */
using System;

using Backend.Collections;
using Backend.Serialization;

namespace Fashionista.Collections
{
    public class Enlistment : IJsonSerializable
    {
        private EnlistmentData enlistmentData;

        public Enlistment()
        {
            enlistmentData = new EnlistmentData();
        }

        public Enlistment(EnlistmentData data)
        {
            enlistmentData = data;
        }

        /// <summary>
        /// Appends without checking for an existing item with the same city and slot.
        /// </summary>
        public void Add(EnlistmentItem newItem)
        {
            enlistmentData.enlistmentItems.Add(newItem);
        }

        /// <summary>
        /// Lookups by city and slot match the first item with both values equal, so if the pair
        /// repeats, later items are never returned.
        /// </summary>
        public bool IsLookSlotEnlisted(int city, int slotIndex)
        {
            return enlistmentData.enlistmentItems.Exists(
                (x) => x.City == city && x.SlotIndex == slotIndex);
        }

        public DateTime GetItemTime(int city, int slotIndex)
        {
            var item = enlistmentData.enlistmentItems.Find(
                (x) => x.City == city && x.SlotIndex == slotIndex);

            // A missing enlistment yields DateTime.MinValue here, while GetEnlistment returns null
            // for the same case.
            return item != null ? item.EnlistmentTime : DateTime.MinValue;
        }

        public EnlistmentItem GetEnlistment(int city, int slotIndex)
        {
            var item = enlistmentData.enlistmentItems.Find(
                (x) => x.City == city && x.SlotIndex == slotIndex);

            return item;
        }

        /// <summary>
        /// Removes only the first item whose ID matches; an unknown ID leaves the list unchanged.
        /// </summary>
        public void RemoveEnlistment(int serverID)
        {
            var index = enlistmentData.enlistmentItems.FindIndex(
                (a) => a.ID == serverID);

            if (index > -1)
            {
                enlistmentData.enlistmentItems.RemoveAt(index);
            }
        }

        public void Serialize(IJsonSerializer serializer)
        {
            enlistmentData.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(string.Empty, ref enlistmentData, false);
        }
    }
}
