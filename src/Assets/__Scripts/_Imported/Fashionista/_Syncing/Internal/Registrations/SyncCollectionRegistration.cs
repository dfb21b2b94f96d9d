/*
 * Registers the creation of a collection with the sync layer: a client ID, plus the collection's
 * slot, its size and the client IDs of its outfits. The constructor tags the base with
 * CreateCollection. Serialize and Deserialize place the slot ID before the base fields and the
 * size and outfit list after them, using the same keys in the same order on both sides.
 */
using Backend.Serialization;

namespace Fashionista.Syncing.Internal
{
    public class SyncCollectionRegistration : SyncRegistrationBase
    {
        private int collectionSize;
        private int collectionSlotID;
        /// <summary>
        /// Arrays are reference types, so the caller's array is stored without a copy, and changes
        /// made to it after construction appear in the serialized output.
        /// </summary>
        private int[] outfitClientIDs;


        // --------------------------------------------

        public SyncCollectionRegistration() : base()
        {
            // CTOR for serialization.
        }

        public SyncCollectionRegistration(int clientID, int collectionSlotId, int collectionSize, int[] outfitClientIds) : base(SyncRegistrationType.CreateCollection, clientID)
        {
            this.collectionSize = collectionSize;
            this.collectionSlotID = collectionSlotId;
            this.outfitClientIDs = outfitClientIds;
        }
        public int CollectionSize { get { return collectionSize; } }
        public int CollectionSlotClientID { get { return collectionSlotID; } }
        public int[] OutfitClientIDs { get { return outfitClientIDs; } }
        

        // --------------------------------------------
        #region IJsonSerializable

        public override void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SLOT_ID, collectionSlotID);
            base.Serialize(serializer);
            serializer.WriteValue(JsonFields.COLLECTION_SIZE, collectionSize);
            serializer.WriteValue(JsonFields.COLLECTION_OUTFITS, outfitClientIDs);
        }

        public override void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SLOT_ID, ref collectionSlotID);
            base.Deserialize(jsonObject);
            jsonObject.TrySetValue(JsonFields.COLLECTION_SIZE, ref collectionSize);
            jsonObject.TrySetArray(JsonFields.COLLECTION_OUTFITS, ref outfitClientIDs);
        }

        #endregion
    }
}
