/*
 * Request payload naming the story instance whose rewards to collect; the id is written and read
 * under the generic id key, whereas the matching result uses the story-id key.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class StoryCollectSendData : IJsonSerializable
    {
        public int StoryInstanceId;

        public StoryCollectSendData()
        {
        }

        public StoryCollectSendData(int storyInstanceId)
        {
            StoryInstanceId = storyInstanceId;
        }

        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.ID, StoryInstanceId);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.ID, ref StoryInstanceId);
        }
        #endregion
    }
}
