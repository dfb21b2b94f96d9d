/*
 * Answers a story collect request with random rewards for the story instance named in the request,
 * storing nothing.
 */
using System;

namespace Backend.Requests.Internal
{
    public static class FakeStoryRequestModule
    {
        public static BackendError Collect(string postJson, out string resultJson)
        {
            var data = Serialization.SerializedObject.DeserializeString<StoryCollectSendData>(postJson);
            // The upper bounds are exclusive: fans 0 to 24, cash 0 to 199, fame 0 to 499, star 0
            // to 2.
            int fans = UnityEngine.Random.Range(0, 25);
            int cash = UnityEngine.Random.Range(0, 200);
            int fame = UnityEngine.Random.Range(0, 500);
            int star = UnityEngine.Random.Range(0, 3);
            var resultData = new StoryCollectResultData(data.StoryInstanceId, fans, cash, fame, star, BackendError.OK);
            resultJson = Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }
    }
}
