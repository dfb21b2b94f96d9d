/*
 * Holds a registration type and object id and writes both to JSON under the registration-type and
 * id fields. Serialize and Deserialize are virtual, so subclasses can add fields around them.
 */
using Backend.Serialization;

namespace Fashionista.Syncing.Internal
{
    public abstract class SyncRegistrationBase : IJsonSerializable
    {
        private int objectID;

        public SyncRegistrationBase()
        {

        }

        public SyncRegistrationBase(SyncRegistrationType type, int objectID)
        {
            ObjectID = objectID;
            Type = type;
        }

        public int ObjectID
        {
            get { return objectID; }
            protected set { objectID = value; }
        }

        public SyncRegistrationType Type { get; protected set; }

        public virtual void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SYNC_REGISTRATION_TYPE, (int)Type);
            serializer.WriteValue(JsonFields.ID, ObjectID);
        }

        /// <summary>
        /// Type changes only when TrySetValue succeeds. The id is read into the backing field by
        /// reference, because a property cannot be passed by ref.
        /// </summary>
        public virtual void Deserialize(SerializedObject jsonObject)
        {
            int value = 0;
            if (jsonObject.TrySetValue(JsonFields.SYNC_REGISTRATION_TYPE, ref value))
            {
                Type = (SyncRegistrationType)value;
            }
            jsonObject.TrySetValue(JsonFields.ID, ref objectID);
        }
    }
}
