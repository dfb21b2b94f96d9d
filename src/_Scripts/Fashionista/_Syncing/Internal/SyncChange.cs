/*
 * Identifies one sync change by its type, an object ID and an optional sub-object ID, and
 * round-trips these through the JSON serializer. Equality and hashing both use all three values.
 * This lets instances serve as keys in hash-based sets and dictionaries, where two changes to the
 * same object and sub-object count as duplicates.
 */
using System;
using Backend.Serialization;

namespace Fashionista.Syncing.Internal
{
    public class SyncChange : IJsonSerializable
    {
        private int objectID;
        private int subObjectID;

        // --------------------------------------------

        public SyncChange()
        {
            // CTOR for serialization
        }

        /// <summary>
        /// subID defaults to 0, so a change built without a sub-ID compares equal to one built with
        /// an explicit 0.
        /// </summary>
        public SyncChange(SyncChangesType changeType, int id, int subID = 0)
        {
            Type = changeType;
            ObjectID = id;
            SubObjectID = subID;
        }

        // --------------------------------------------

        public SyncChangesType Type { get; private set; }
        public int ObjectID { get { return objectID; } private set { objectID = value; } }
        public int SubObjectID { get { return subObjectID; } private set { subObjectID = value; } }

        // --------------------------------------------

        public override bool Equals(object obj)
        {
            SyncChange change = obj as SyncChange;
            if (change == null)
                return false;
            return (Type == change.Type && objectID == change.objectID && subObjectID == change.subObjectID);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing under
            // checked arithmetic. For example, Type 2, objectID 5 and subObjectID 0 give 17*31+2 =
            // 529, then 529*31+5 = 16404, then 16404*31+0 = 508524.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (int)Type;
                hash = hash * 31 + objectID;
                hash = hash * 31 + subObjectID;
                return hash;
            }
        }

        // --------------------------------------------
        #region IJsonSerializable

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SYNC_CHANGE_TYPE, (int)Type);
            serializer.WriteValue(JsonFields.ID, ObjectID);
            serializer.WriteValue(JsonFields.SYNC_SUB_ID, SubObjectID);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // Type is an auto-property and cannot be passed by ref, so its value is read into a
            // local and assigned only when TrySetValue reports that it found the key.
            int tempType = 0;
            if (jsonObject.TrySetValue(JsonFields.SYNC_CHANGE_TYPE, ref tempType))
                Type = (SyncChangesType)tempType;
            jsonObject.TrySetValue(JsonFields.ID, ref objectID);
            jsonObject.TrySetValue(JsonFields.SYNC_SUB_ID, ref subObjectID);
        }

        #endregion
    }
}
