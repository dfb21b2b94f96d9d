/*
 * Pairs a collection's CollectionData with its outfit array so both can be written to and read
 * from one JSON object. CollectionLaunch uses it with UserOutfit to persist the launched slot.
 */
using Backend.Collections;
using Fashionista.PlayerResources;
using Backend.Serialization;

namespace Fashionista.Collections
{
    public class CollectionSerializer<T> : IJsonSerializable
        where T : UserOutfit, new()
    {
        public CollectionData CollectionData;
        public T[] Outfits;

        public CollectionSerializer() { }

        public CollectionSerializer(CollectionData collectionData, T[] outfits)
        {
            CollectionData = collectionData;
            Outfits = outfits;
        }

        public virtual void Serialize(IJsonSerializer serializer)
        {
            CollectionData.Serialize(serializer);
            // The outfits go under COLLECTION_OUTFITS, while CollectionData writes its own fields
            // directly into the serializer.
            serializer.WriteObject<T>(JsonFields.COLLECTION_OUTFITS, Outfits);
        }

        public virtual void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(string.Empty, ref CollectionData, false);
            jsonObject.TrySetArray(
                JsonFields.COLLECTION_OUTFITS, ref Outfits, false);
        }
    }
}
