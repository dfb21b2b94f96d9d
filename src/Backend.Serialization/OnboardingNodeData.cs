/*
 * Holds one onboarding node's id and completion flag and moves them to and from JSON under the
 * ONBOARDING_ID and ONBOARDING_DONE keys.
 */
namespace Fashionista.Onboarding.Internal
{
    using Backend.Serialization;
    public class OnboardingNodeData : IJsonSerializable
    {
        public string Id;
        public bool Done;

        /// <summary>
        /// Leaves Id null and Done false until Deserialize fills them.
        /// </summary>
        public OnboardingNodeData()
        {

        }

        public OnboardingNodeData(string id, bool done)
        {
            Id = id;
            Done = done;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.ONBOARDING_ID, Id);
            serializer.WriteValue(JsonFields.ONBOARDING_DONE, Done);
        }

        /// <summary>
        /// Reads the same two keys that Serialize writes, assigning into the fields by reference.
        /// </summary>
        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.ONBOARDING_ID, ref Id);
            jsonObject.TrySetValue(JsonFields.ONBOARDING_DONE, ref Done);
        }
    }
}
