using System;
using System.Collections.Generic;
using Fashionista.Game;
using Fashionista.Users;

namespace Backend.Requests.Internal
{
    public static class FakeFeedRequestModule
    {
        private const int MAX_LIKES = 1000;

        // A showcase of the stylista, with her own look on the runway
        private static FeedGetBatchResultData.FeedEntry.FeedShowcase CreateShowcase(User owner)
        {
            var ownerData = new BasicUserData(owner.Data, owner.ActiveLookSlot);
            var model = new SnapshotUserData(owner.Data, owner.ActiveLookSlot);
            model.Fans = (int)owner.Stats.Fans;

            // Register it, so the votes can find it
            int showcaseId = FakeRequestDatabase.AddShowcase(new BasicUserData[] { model }, 0, 0);
            ShowcaseStoreData showcase;
            FakeRequestDatabase.TryGetShowcase(showcaseId, out showcase);
            showcase.Likes = UnityEngine.Random.Range(0, MAX_LIKES);

            return new FeedGetBatchResultData.FeedEntry.FeedShowcase(ownerData, showcaseId, showcase.Likes, 0, new SnapshotUserData[] { model });
        }

        private static BackendError CreateBatch(out string resultJson)
        {
            // Pairs of showcases of two different stylistas
            var stylistas = new List<User>(FakeRequestDatabase.Users);
            var entries = new List<FeedGetBatchResultData.FeedEntry>();

            for (int i = 0; i < GameSettings.FeedSettings.NumFeedEntries && stylistas.Count >= 2; i++)
            {
                stylistas.QuickShuffle();
                var showcasePair = new FeedGetBatchResultData.FeedEntry.FeedShowcase[] { CreateShowcase(stylistas[0]), CreateShowcase(stylistas[1]) };
                entries.Add(new FeedGetBatchResultData.FeedEntry(showcasePair));
            }

            var resultData = new FeedGetBatchResultData(entries.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        private static BackendError SubmitBatch(string postJson, bool firstOfTheDay, out string resultJson)
        {
            // Count the votes
            var submitData = Backend.Serialization.SerializedObject.DeserializeString<FeedSubmitSendData>(postJson);
            for (int i = 0; i < submitData.ShowcaseIds.Length; i++)
            {
                ShowcaseStoreData showcase;
                if (FakeRequestDatabase.TryGetShowcase(submitData.ShowcaseIds[i], out showcase))
                {
                    showcase.Likes++;
                }
            }

            // The first batch of the day is rewarded with gems
            int level = FakeRequestDatabase.Player != null ? FakeRequestDatabase.Player.Stats.FameLevel : 1;
            FeedSubmitResultData resultData;
            if (firstOfTheDay)
            {
                resultData = new FeedSubmitResultData(
                    (int)(GameSettings.FeedSettings.FirstBatchFansBaseReward + GameSettings.FeedSettings.FirstBatchFansRewardMultiplier * level),
                    (int)(GameSettings.FeedSettings.FirstBatchCashBaseReward + GameSettings.FeedSettings.FirstBatchCashRewardMultiplier * level),
                    GameSettings.FeedSettings.FirstBatchGemReward, 0, 0);
            }
            else
            {
                resultData = new FeedSubmitResultData(
                    (int)(GameSettings.FeedSettings.BatchFansBaseReward + GameSettings.FeedSettings.BatchFansRewardMultiplier * level),
                    (int)(GameSettings.FeedSettings.BatchCashBaseReward + GameSettings.FeedSettings.BatchCashRewardMultiplier * level),
                    0, 0, 0);
            }

            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        private static bool IsFirstOfTheDay(DateTime lastReward)
        {
            return lastReward.Date != DateTime.UtcNow.Date;
        }

        public static BackendError GetBatch(out string resultJson)
        {
            return CreateBatch(out resultJson);
        }

        public static BackendError Submit(string postJson, out string resultJson)
        {
            bool firstOfTheDay = IsFirstOfTheDay(FakeRequestDatabase.LastFeedReward);
            FakeRequestDatabase.LastFeedReward = DateTime.UtcNow;
            return SubmitBatch(postJson, firstOfTheDay, out resultJson);
        }

        public static BackendError GetBatchBeauty(out string resultJson)
        {
            return CreateBatch(out resultJson);
        }

        public static BackendError SubmitBeauty(string postJson, out string resultJson)
        {
            bool firstOfTheDay = IsFirstOfTheDay(FakeRequestDatabase.LastBeautyFeedReward);
            FakeRequestDatabase.LastBeautyFeedReward = DateTime.UtcNow;
            return SubmitBatch(postJson, firstOfTheDay, out resultJson);
        }
    }
}
