/*
 * Reply to collecting a story's rewards: the story instance id, the gem, cash, fame and Lushies
 * figures, and an error code. Serialize writes all six and Deserialize reads them from the same
 * keys in the same order.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class StoryCollectResultData : IJsonSerializable
    {
        /// <summary>
        /// Read from the story-id key, while StoryCollectSendData sends the same id under the
        /// generic id key.
        /// </summary>
        public int StoryInstanceId;
        public int Gems;
        public int Cash;
        public int Fame;
        /// <summary>
        /// Carried on the wire under the player energy-refills key, not a key of its own.
        /// </summary>
        public int Lushies;
        public BackendError Error;

        public StoryCollectResultData()
        {
        }

        public StoryCollectResultData(int storyInstanceId, int gems, int cash, int fame, int lushies, BackendError error)
        {
            StoryInstanceId = storyInstanceId;
            Gems = gems;
            Cash = cash;
            Fame = fame;
            Lushies = lushies;
            Error = error;
        }

        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {       
            serializer.WriteValue(JsonFields.STORY_ID, StoryInstanceId);
            serializer.WriteValue(JsonFields.USER_GEMS, Gems);
            serializer.WriteValue(JsonFields.USER_CASH, Cash);
            serializer.WriteValue(JsonFields.USER_FAME, Fame);
            serializer.WriteValue(JsonFields.PLAYER_ENERGY_REFILLS, Lushies);
            // The error goes out as its integer value and is read straight back into the enum
            // field.
            serializer.WriteValue(JsonFields.ERROR, (int)Error);
        }

        public void Deserialize(SerializedObject jsonObject)
        {         
            jsonObject.TrySetValue(JsonFields.STORY_ID, ref StoryInstanceId);
            jsonObject.TrySetValue(JsonFields.USER_GEMS, ref Gems);
            jsonObject.TrySetValue(JsonFields.USER_CASH, ref Cash);
            jsonObject.TrySetValue(JsonFields.USER_FAME, ref Fame);
            jsonObject.TrySetValue(JsonFields.PLAYER_ENERGY_REFILLS, ref Lushies);
            jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
        }
        #endregion
    }
}
