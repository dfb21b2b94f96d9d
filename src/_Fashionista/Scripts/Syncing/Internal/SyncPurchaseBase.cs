/*
 * Abstract base that holds a purchase sync entry's change type and leaves JSON writing and reading
 * to subclasses.
 */
using Backend.Serialization;
using System;

namespace Fashionista.Syncing.Internal
{
    public abstract class SyncPurchaseBase : IJsonSerializable
    {
        public abstract void Serialize(IJsonSerializer serializer);

        public abstract void Deserialize(SerializedObject jsonObject);

        /// <summary>
        /// Leaves Type at the enum's default value until a subclass or Deserialize sets it.
        /// </summary>
        public SyncPurchaseBase()
        {

        }

        public SyncPurchaseBase(SyncPurchaseType type)
        {
            Type = type;
        }

        public SyncPurchaseType Type { get; protected set; }
    }
}
