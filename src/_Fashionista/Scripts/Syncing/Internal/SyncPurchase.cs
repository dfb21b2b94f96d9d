/*
 * Describes one purchase to sync as a change type plus an object id, and writes it to and reads it
 * from JSON under the shared sync field names. Equality and hashing compare both values.
 */
using Backend.Serialization;

namespace Fashionista.Syncing.Internal
{
    public class SyncPurchase : SyncPurchaseBase, IJsonSerializable
    {
        protected int objectID;

        public SyncPurchase()
        {

        }

        public SyncPurchase(SyncPurchaseType changeType, int id) : base(changeType)
        {
            Type = changeType;
            ObjectID = id;
        }

        public int ObjectID 
        { 
            get { return objectID; }
            set { objectID = value; }
        }

        public override void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SYNC_CHANGE_TYPE, (int)Type);
            serializer.WriteValue(JsonFields.ID, ObjectID);
        }

        public override void Deserialize(SerializedObject jsonObject)
        {
            int value = 0;
            // Type is assigned only when TrySetValue reports success; otherwise it keeps its
            // previous value. The id is read straight into the backing field by reference.
            if (jsonObject.TrySetValue(JsonFields.SYNC_CHANGE_TYPE, ref value))
            {
                Type = (SyncPurchaseType)value;
            }
            jsonObject.TrySetValue(JsonFields.ID, ref objectID);
        }

        public override bool Equals(object obj)
        {
            // Any SyncPurchase, including a subclass instance, with the same type and id counts as
            // equal.
            var castedObj = obj as SyncPurchase;
            if (castedObj == null)
            {
                return false;
            }
            return Type == castedObj.Type && ObjectID == castedObj.ObjectID;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap on overflow. For example, type value 2 and id 10
            // give 794 ^ 10 = 784; equal objects always share a hash.
            return unchecked(((int)Type * 397) ^ ObjectID);
        }
    }
}
