/*
 * Serves friend requests from the in-memory data in FakeRequestDatabase: it recommends, adds,
 * removes, lists and searches users. Each public method reads its request from JSON where there is
 * one, reads or changes the user and friend collections, and writes its answer to resultJson as
 * serialized JSON. Add and remove share one pattern. A per-id helper looks up each id, runs an
 * action on each hit and records a code for that id, and then SerializeFriendData pairs the ids
 * with those codes. Every public method returns BackendError.OK, so lookup misses show up only in
 * the per-id results.
 */
using System;
using System.Collections.Generic;
using Fashionista.Users;
using UnityEngine;

namespace Backend.Requests.Internal
{
    public static class FakeFriendRequestModule
    {
        /// <summary>
        /// Looks up each id as a user and runs action on every hit. resultCodes gets one entry per
        /// id in the same order: OK when the user is found, ResourceDoesNotExist when not. A miss
        /// does not stop the loop, so later ids are still processed. Returns true only when every
        /// id was found; an empty array gives an empty result array and true.
        /// </summary>
        private static bool DoUserRequestAction(int[] userIds, out BackendError[] resultCodes, Action<User> action)
        {
            int userCount = userIds.Length;
            bool iAmAllVeryGoodInBed = true;
            resultCodes = new BackendError[userCount];

            for (int i = 0; i < userCount; i++)
            {
                var userId = userIds[i];

                User foundUser;
                if (!FakeRequestDatabase.TryGetUser(userId, out foundUser))
                {
                    resultCodes[i] = BackendError.ResourceDoesNotExist;
                    iAmAllVeryGoodInBed = false;
                    continue;
                }

                action(foundUser);

                resultCodes[i] = BackendError.OK;
            }

            return iAmAllVeryGoodInBed;
        }

        /// <summary>
        /// Pairs ids and codes by index, so results must be at least as long as userIds; both
        /// helpers build it with exactly userIds.Length entries. Always returns OK.
        /// </summary>
        private static BackendError SerializeFriendData(int[] userIds, BackendError[] results, out string resultJson)
        {
            var resultData = new List<FriendRequestResultData.RequestResultEntry>();
            for (int i = 0; i < userIds.Length; i++)
            {
                resultData.Add(new FriendRequestResultData.RequestResultEntry(userIds[i], results[i]));
            }

            var requestResultData = new FriendRequestResultData(resultData.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(requestResultData, true);
            return BackendError.OK;
        }

        /// <summary>
        /// Works like DoUserRequestAction, but it looks up ids among the stored friends and hands
        /// the friend record to action. Only misses are written into results; entries for found
        /// friends keep the array's default value.
        /// </summary>
        private static bool DoFriendRequestAction(int[] userIds, out BackendError[] results, Action<FriendStoreData> action)
        {
            int userCount = userIds.Length;
            bool iAmAllVeryGoodAtFriendship = true;
            results = new BackendError[userCount];

            for (int i = 0; i < userCount; i++)
            {
                var userId = userIds[i];

                FriendStoreData foundFriend;
                if (!FakeRequestDatabase.TryGetFriend(userId, out foundFriend))
                {
                    results[i] = BackendError.ResourceDoesNotExist;
                    iAmAllVeryGoodAtFriendship = false;
                    continue;
                }

                action(foundFriend);
            }

            return iAmAllVeryGoodAtFriendship;
        }

        /// <summary>
        /// Used by FriendsRecommended to drop users who are already friends.
        /// </summary>
        private static bool HasFriend(int userId)
        {
            FriendStoreData foundFriend;
            return FakeRequestDatabase.TryGetFriend(userId, out foundFriend);
        }

        public static BackendError FriendsRecommended(out string resultJson)
        {
            // Get users, shuffle
            var stylistas = new List<User>(FakeRequestDatabase.Users);
            // The cap is taken before friends are removed, so the loop below is also bounded by
            // the remaining count. Example: with 10 users of whom 7 are friends, resultCount is 6,
            // 3 users remain, and 3 entries are returned.
            int resultCount = Math.Min(stylistas.Count, 6);
            stylistas.QuickShuffle();

            // Filter out friends
            stylistas.RemoveAll((a) => HasFriend(a.Stats.ID));

            // Distill and add all of the data to a result set
            var resultEntries = new List<BasicUserData>();
            for (int i = 0; i < resultCount && i < stylistas.Count; i++)
            {
                var foundUser = stylistas[i];
                resultEntries.Add(new BasicUserData(foundUser.Data, foundUser.ActiveLookSlot));
            }

            // Serialize it
            var resultData = new FriendRecommendedUserResultData(resultEntries.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);

            return BackendError.OK;
        }

        public static BackendError FriendsAdd(string postJson, out string resultJson)
        {
            // Get json data
            var friendAddData = Backend.Serialization.SerializedObject.DeserializeString<FriendRequestSendData>(postJson);
            var userIds = friendAddData.UserIds;

            // Process users
            BackendError[] results;
            // Ids that resolve to a user are passed to AddOrAcceptFriend; ids with no user get
            // ResourceDoesNotExist.
            DoUserRequestAction(userIds, out results,
                (foundUser) => FakeRequestDatabase.AddOrAcceptFriend(foundUser));
            
            // Serialize output
            return SerializeFriendData(userIds, results, out resultJson);
        }

        public static BackendError FriendsRemove(string postJson, out string resultJson)
        {
            // Get json data
            var friendAddData = Backend.Serialization.SerializedObject.DeserializeString<FriendRequestSendData>(postJson);
            var userIds = friendAddData.UserIds;

            // Process users
            BackendError[] results;
            // Removal resolves ids through the friend store, not the user list, so the id of an
            // existing user who is not a friend yields ResourceDoesNotExist.
            DoFriendRequestAction(userIds, out results,
                (foundFriend) => FakeRequestDatabase.RemoveFriend(foundFriend));
            
            // Serialize output
            return SerializeFriendData(userIds, results, out resultJson);
        }

        public static BackendError FriendsGet(out string resultJson)
        {
            // Get friends list, use it
            var friendsList = FakeRequestDatabase.Friends;
            // Takes the first 10 friends in stored order, without shuffling; having no friends
            // gives an empty array.
            int resultCount = Math.Min(friendsList.Count, 10);
            
            // Distill all of the friend data down to a minimum
            var resultEntries = new List<FriendGetFriendsResultData.FriendResultEntry>();
            for (int i = 0; i < resultCount; i++)
            {
                FriendStoreData friend = friendsList[i];
                resultEntries.Add(new FriendGetFriendsResultData.FriendResultEntry(friend.Status,
                    friend.UserData, friend.LookSlot));
            }
            
            // Serialize it
            var resultData = new FriendGetFriendsResultData(resultEntries.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            
            return BackendError.OK;
        }

        public static BackendError FriendsSearch(string postJson, out string resultJson)
        {
            // Get data
            var searchUserData = Backend.Serialization.SerializedObject.DeserializeString<FriendSearchUserSendData>(postJson);
            var searchPhrase = searchUserData.UserSearchPhrase;
            
            // Get a list of all stylistas that include the search phrase then optimize to cap length
            var stylistas = new List<User>(FakeRequestDatabase.Users);
            // The match is a case-insensitive ordinal substring test on the name, and the matches
            // keep database order before being cut to the first 10.
            var filteredStylistas = stylistas.FindAll(a => a.Data.name.Contains(searchPhrase, StringComparison.OrdinalIgnoreCase));
            int resultCount = Math.Min(filteredStylistas.Count, 10);
            
            // Distill all the data and add it to a result set
            var resultEntries = new List<BasicUserData>();
            for (int i = 0; i < resultCount; i++)
            {
                var foundFriend = filteredStylistas[i];
                resultEntries.Add(new BasicUserData(foundFriend.Data, foundFriend.ActiveLookSlot));
            }
            
            // Serialize it
            var resultData = new FriendSearchUserResultData(resultEntries.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            
            return BackendError.OK;
        }
    }
}
