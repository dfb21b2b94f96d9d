/*
 * Builds leaderboard answers from FakeRequestDatabase. Global lists come from RandomTop100, a
 * shuffled sample of stored users headed by the player. Social lists come from FriendsAndSelf, the
 * shuffled friends headed by the player. GetStylistas and GetModels turn either list into ranked
 * entries whose scores fall with position. GetCovergirls does the same for prefetch data and
 * returns entries instead of JSON. The four public methods only choose which list feeds which
 * builder.
 */
using System.Collections.Generic;
using Fashionista.Collections;
using Fashionista.Users;
using UnityEngine;

namespace Backend.Requests.Internal
{
    public static class FakeToplistRequestModule
    {
        /// <summary>
        /// Social ranks start at a random offset between 1 and 9999, because Random.Range excludes
        /// its upper bound.
        /// </summary>
        private const int RANK_RANGE = 10000;

        // Get the overall top users (random for now)
        private static User[] RandomTop100()
        {
            // Get users, shuffle
            var list = new List<User>(FakeRequestDatabase.Users);
            list.QuickShuffle();
            
            // Allow a maximum of 15 users
            int length = Mathf.Min(list.Count, 15);

            // Add self to top of list
            if (length > 0)
            {
                list.Insert(0, FakeRequestDatabase.Player);
            }
            
            // length is taken before the player is inserted, so the result is the player followed
            // by the first length-1 shuffled users. With 20 users it holds the player and 14
            // others; with no users it is empty and the player is not added.
            return list.GetRange(0, length).ToArray();
        }

        // Get friends list (plus self)
        private static User[] FriendsAndSelf()
        {
            // Get the friends list, shuffle
            var friends = new List<FriendStoreData>(FakeRequestDatabase.Friends);
            friends.QuickShuffle();
            
            // Form a list of users and return that
            var users = new List<User>();
            for (int i = 0; i < friends.Count; i++)
            {
                var friend = friends[i];
                // Each friend becomes a User built from its stored data, with its one look slot as
                // the only slot.
                users.Add(new User(friend.UserData, new[] { friend.LookSlot }));
            }
            
            // Add self to top of list
            users.Insert(0, FakeRequestDatabase.Player);
            
            return users.ToArray();
        }

        private static BackendError GetStylistas(bool social, out string resultJson)
        {
            User[] users = social ? FriendsAndSelf() : RandomTop100();

            int count = users.Length;
            // Global ranks start at 1, while social ranks start after a random offset. Example
            // with 3 users and offset 500: ranks 501, 502, 503; second field 1, 2, 0; scores 300,
            // 200, 100.
            int placementStart = social ? UnityEngine.Random.Range(1, RANK_RANGE) : 0;
            User foundUser;
            
            var resultEntries = new List<ToplistStylistaRankResultData.UserResultEntry>();
            for (int i = 0; i < count; i++)
            {
                foundUser = users[i];
                resultEntries.Add(new ToplistStylistaRankResultData.UserResultEntry(
                    placementStart + i + 1, (i + 1) % 3, (count - i) * 100, foundUser.Data, foundUser.ActiveLookSlot));
            }
            
            // Serialize it
            ToplistStylistaRankResultData resultData = new ToplistStylistaRankResultData(resultEntries.ToArray());
            resultJson = Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        private static BackendError GetModels(bool social, out string resultJson)
        {
            User[] users = social ? FriendsAndSelf() : RandomTop100();

            int count = users.Length;
            // Ranks the same way as GetStylistas, but scores step by 5: with 4 users the scores
            // are 20, 15, 10, 5.
            int placementStart = social ? UnityEngine.Random.Range(1, RANK_RANGE) : 0;
            User foundUser;
            
            var resultEntries = new List<ToplistModelRankResultData.UserResultEntry>();
            for (int i = 0; i < count; i++)
            {
                foundUser = users[i];
                resultEntries.Add(new ToplistModelRankResultData.UserResultEntry(
                    placementStart + i + 1, (i + 1) % 3, (count - i) * 5, foundUser.Data, foundUser.ActiveLookSlot));
            }
            
            // Serialize it
            ToplistModelRankResultData resultData = new ToplistModelRankResultData(resultEntries.ToArray());
            resultJson = Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        public static UserPrefetchResultData.CovergirlToplistData.CovergirlEntry[] GetCovergirls()
        {
            //Get users, shuffle
            User[] users = RandomTop100();
            int count = users.Length;
            User foundUser;
            
            var resultCovergirls = new UserPrefetchResultData.CovergirlToplistData.CovergirlEntry[count];
            for (int i = 0; i < count; i++)
            {
                foundUser = users[i];
                // Rank is the position plus 1 with no random offset, and scores step by 5 from the
                // top.
                resultCovergirls[i] = new UserPrefetchResultData.CovergirlToplistData.CovergirlEntry(
                    i + 1, (count - i) * 5, foundUser.Data, foundUser.ActiveLookSlot);
            }

            return resultCovergirls;
        }

        public static BackendError ToplistStylistasTop100(out string resultJson)
        {
            return GetStylistas(false, out resultJson);
        }

        public static BackendError ToplistStylistasSocial(out string resultJson)
        {
            return GetStylistas(true, out resultJson);
        }

        public static BackendError ToplistModelsTop100(out string resultJson)
        {
            return GetModels(false, out resultJson);
        }

        public static BackendError ToplistModelsSocial(out string resultJson)
        {
            return GetModels(true, out resultJson);
        }
    }
}
