/*
 * Gathers, for one collection, its size, a status code and the outfits that changed, so they can
 * be sent as a single sync entry. Callers construct it with the collection's values, register each
 * changed outfit and then serialize. The outfit list starts empty, so an entry with no
 * registrations writes an empty list.
 */
using Backend.Serialization;
using System.Collections.Generic;
using Fashionista.Collections;

namespace Fashionista.Syncing
{
    public class SyncCollectionSlotChange : IJsonSerializable
    {
        private int collectionID;
        private int collectionSize;
        private int collectionStatus;
        private List<UserOutfit> changedOutfits = new List<UserOutfit>();

        // --------------------------------------------

        public SyncCollectionSlotChange()
        {
            // CTOR for serialization.
        }

        public SyncCollectionSlotChange(int collectionID, int collectionSize, int collectionStatus)
        {
            this.collectionID = collectionID;
            this.collectionSize = collectionSize;
            this.collectionStatus = collectionStatus;
        }

        public int CollectionID { get { return collectionID; } }

        public void RegisterOutfit(UserOutfit outfit)
        {
            // Outfits are deduplicated by ClientID, so registering the same outfit twice, or two
            // objects that share a ClientID, keeps only the first one added.
            if(changedOutfits.Exists(a => a.ClientID == outfit.ClientID) == false)
                changedOutfits.Add(outfit);
        }

        // --------------------------------------------
        #region IJsonSerializable

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.ID, collectionID);
            serializer.WriteValue(JsonFields.COLLECTION_SIZE, collectionSize);
            serializer.WriteObject(JsonFields.SYNC_CHANGED_OUTFITS, changedOutfits);
            serializer.WriteValue(JsonFields.COLLECTION_STATUS, collectionStatus);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
        }
        #endregion
    }
}
