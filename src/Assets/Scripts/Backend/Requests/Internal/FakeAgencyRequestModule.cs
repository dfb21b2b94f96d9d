using System.Collections.Generic;
using Fashionista.Users;

namespace Backend.Requests.Internal
{
    public static class FakeAgencyRequestModule
    {
        private const int BATCH_SIZE = 10;
        private const int MAX_LIKES = 1000;
        private const int MIN_STARS = 1;
        private const int MAX_STARS = 5;

        // As many rated models as user.prefetch reports to collect
        private const int RATINGS_TO_COLLECT = 10;

        public static BackendError GetBatch(out string resultJson)
        {
            // Models of the other stylistas, to rate
            var stylistas = new List<User>(FakeRequestDatabase.Users);
            stylistas.QuickShuffle();

            var entries = new List<AgencyGetBatchResultData.AgencyEntry>();
            for (int i = 0; i < BATCH_SIZE && i < stylistas.Count; i++)
            {
                var stylista = stylistas[i];
                var owner = new BasicUserData(stylista.Data, stylista.ActiveLookSlot);
                int showcaseId = FakeRequestDatabase.AddShowcase(new BasicUserData[] { owner }, 0, 0);
                entries.Add(new AgencyGetBatchResultData.AgencyEntry(showcaseId, 0, UnityEngine.Random.Range(0, MAX_LIKES), owner, owner));
            }

            var resultData = new AgencyGetBatchResultData(entries.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        public static BackendError Submit(string postJson, out string resultJson)
        {
            // Every rated model brings the player a fan
            var submitData = Backend.Serialization.SerializedObject.DeserializeString<AgencySubmitSendData>(postJson);
            int fans = submitData.AgencyRatings != null ? submitData.AgencyRatings.Length : 0;

            var resultData = new AgencySubmitResultData(fans);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        public static BackendError GetRated(out string resultJson)
        {
            var player = FakeRequestDatabase.Player;
            if (player == null)
            {
                resultJson = string.Empty;
                return BackendError.ResourceDoesNotExist;
            }

            // The other stylistas rate the player's model
            var ratings = FakeRequestDatabase.AgencyRatings;
            while (ratings.Count < RATINGS_TO_COLLECT)
            {
                ratings[FakeRequestDatabase.NextID()] = UnityEngine.Random.Range(MIN_STARS, MAX_STARS + 1);
            }

            var model = new BasicUserData(player.Data, player.ActiveLookSlot);
            var entries = new List<AgencyGetRatedResultData.AgencyEntry>();
            foreach (var rating in ratings)
            {
                entries.Add(new AgencyGetRatedResultData.AgencyEntry(rating.Key, rating.Value, model));
            }

            var resultData = new AgencyGetRatedResultData(entries.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        public static BackendError Collect(string postJson, out string resultJson)
        {
            var collectData = Backend.Serialization.SerializedObject.DeserializeString<AgencyCollectSendData>(postJson);
            var ratings = FakeRequestDatabase.AgencyRatings;

            // The stars of the collected ratings
            int stars = 0;
            if (collectData.AgencyRatings != null)
            {
                for (int i = 0; i < collectData.AgencyRatings.Length; i++)
                {
                    int showcaseId = collectData.AgencyRatings[i].ShowcaseId;
                    int rating;
                    if (ratings.TryGetValue(showcaseId, out rating))
                    {
                        stars += rating;
                        ratings.Remove(showcaseId);
                    }
                }
            }

            if (stars == 0)
            {
                resultJson = string.Empty;
                return BackendError.AgencyRatedEntriesNotFound;
            }

            var resultData = new AgencyCollectResultData(stars);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }
    }
}
