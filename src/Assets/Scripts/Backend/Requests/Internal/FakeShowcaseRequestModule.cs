/*
 * Serves showcase requests from FakeRequestDatabase: starting a showcase with chosen models,
 * collecting its rewards, polling likes, recording a Facebook post, and listing the models and
 * NPCs that can be booked. ShowcaseStart resolves each requested model to a look slot (the player,
 * an enlisted user, an NPC enlistment or a story NPC). It builds that model's look from the slot
 * plus an outfit from the player's collection, then registers the showcase. ShowcaseCollect later
 * reads those models back and scores their outfits through ShowcaseResultManager according to the
 * event type. Likes build up on the stored showcase across ShowcaseLikes calls and feed runway
 * scoring. A lookup failure returns ResourceDoesNotExist with an empty resultJson.
 */
using System;
using System.Collections.Generic;
using Backend.Collections;
using Backend.Requests.Internal;
using Backend.Users;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.Users;

namespace Backend.Requests
{
    public static class FakeShowcaseRequestModule
    {
        /// <summary>
        /// Builds one showcase model. Its new look slot holds LookSlotData(0, false, 0), the look
        /// outfit from the user's slot lookSlotID, and the outfit from collection whose server id
        /// the request mapped to this model. Always returns OK.
        /// </summary>
        private static BackendError TryCreateShowcaseUser(User foundUser, ShowcaseStartSendData.ShowcaseUser showcaseUser, int lookSlotID,
            UserCollectionSlot collection, out BasicUserData user)
        {
            var mappedOutfit = collection.GetOutfitByServerID(showcaseUser.MappedOutfit);
            
            var lookOutfit = foundUser.GetLookSlot(lookSlotID).LookOutfit;
            var userLookSlot = new UserLookSlot(new LookSlotData(0, false, 0), lookOutfit, mappedOutfit);

            user = new BasicUserData(foundUser.Data, userLookSlot);
            return BackendError.OK;
        }

        /// <summary>
        /// Stores the post id on the kept showcase, replacing any earlier one, and echoes the
        /// showcase id. An unknown showcase id gives ResourceDoesNotExist with an empty result.
        /// </summary>
        public static BackendError ShowcaseShareFacebook(string postJson, out string resultJson)
        {
            var showcaseShareFacebookData = Backend.Serialization.SerializedObject.DeserializeString<ShowcaseShareFacebookSendData>(postJson);
            int showcaseId = showcaseShareFacebookData.ShowcaseId;

            // Try to get the showcase, return an error if it does not exist
            ShowcaseStoreData foundShowcase;
            if (!FakeRequestDatabase.TryGetShowcase(showcaseId, out foundShowcase))
            {
                resultJson = string.Empty;
                return BackendError.ResourceDoesNotExist;
            }
            
            // Add the post to the showcase
            foundShowcase.FacebookPostId = showcaseShareFacebookData.FacebookPostId;

            // give the output
            var resultData = new ShowcaseShareFacebookResultData(showcaseShareFacebookData.ShowcaseId);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }
        
        public static BackendError ShowcaseStart(string postJson, out string resultJson)
        {
            // Parse the Json data
            var showcaseStartData = Backend.Serialization.SerializedObject.DeserializeString<ShowcaseStartSendData>(postJson);
            int eventId = showcaseStartData.EventID;

            // Gather data outcomes
            List<EnlistmentStoreData> playerEnlistments = new List<EnlistmentStoreData>();
            // Any failure in the loop sets errorResult and breaks out. No showcase is registered
            // in that case, and the method returns that code with an empty result.
            BackendError errorResult = BackendError.OK;
            
            // Get all of the needed look data for this new showcase
            var collection = FakeRequestDatabase.Player.GetCollectionByServerId(showcaseStartData.CollectionServerID);

            var showcaseUsers = showcaseStartData.ShowcaseUsers;
            // userResults is indexed like showcaseUsers, so the registered showcase keeps the
            // request's model order.
            BasicUserData[] userResults = new BasicUserData[showcaseUsers.Length];
            for (int i = 0; i < showcaseUsers.Length; i++)
            {
                var showcaseUser = showcaseUsers[i];
                BasicUserData newUser = null;
                int foundLookSlotId = -1;

                // Try to get the user
                User foundUser;
                // A miss is detected through the null out value rather than through the return
                // value.
                FakeRequestDatabase.TryGetUser(showcaseUser.UserID, out foundUser);
                if (foundUser == null)
                {
                    errorResult = BackendError.ResourceDoesNotExist;
                    break;
                }
                
                // Handle pulling any missing data for the user
                if (foundUser.Stats.ID == FakeRequestDatabase.Player.Stats.ID)
                {
                    // The player is always shown in whichever look slot is active at this moment.
                    foundLookSlotId = FakeRequestDatabase.Player.ActiveLookSlot.SlotID;
                }
                else if (foundUser.Type == UserType.User)
                {
                    EnlistmentStoreData foundEnlistment;
                    // A real user needs a confirmed, free enlistment. It is collected in
                    // playerEnlistments so the new showcase id can be added to it after
                    // AddShowcase has produced that id.
                    if (FakeRequestDatabase.TryGetEnlistment(showcaseUser.UserID, RequestFilterType.Confirmed, UnlockType.Free, out foundEnlistment))
                    {
                        playerEnlistments.Add(foundEnlistment);
                        foundLookSlotId = foundEnlistment.LookSlotId;
                    }
                    else
                    {
                        // Do an emergency enlistment
                        var emergencyEnlistment = FakeRequestDatabase.AddEnlistment(showcaseUser.UserID,
                            RequestFilterType.Confirmed, UnlockType.Free);
                        // When no such enlistment exists, one is created on the spot with the same
                        // filter and unlock type. A null result means none could be made, and the
                        // start fails.
                        if (emergencyEnlistment != null)
                        {
                            playerEnlistments.Add(emergencyEnlistment);
                            foundLookSlotId = emergencyEnlistment.LookSlotId;
                        }
                        else
                        {
                            errorResult = BackendError.ResourceDoesNotExist;
                            break;
                        }
                    }
                }
                else if (foundUser.Type == UserType.Npc)
                {
                    NpcEnlistmentStoreData foundEnlistment;
                    // NPCs are found by the request's EnlistmentID rather than by UserID, and the
                    // look slot comes from that NPC enlistment.
                    if (FakeRequestDatabase.TryGetNpcEnlistment(showcaseUser.EnlistmentID, out foundEnlistment))
                    {
                        foundLookSlotId = foundEnlistment.LookSlotID;
                    }
                    else
                    {
                        errorResult = BackendError.ResourceDoesNotExist;
                        break;
                    }
                }
                else if (foundUser.Type == UserType.StoryNpc)
                {
                    // Story NPCs always use look slot 1.
                    foundLookSlotId = 1;
                }

                // Check for error result
                if (errorResult != BackendError.OK)
                {
                    break;
                }

                // Create the user for the showcase
                BackendError error = TryCreateShowcaseUser(foundUser, showcaseUser, foundLookSlotId, collection, out newUser);
                if (error != BackendError.OK)
                {
                    errorResult = error;
                    break;
                }

                // Add it to the result data set
                userResults[i] = newUser;
            }

            // Check for an error, return it
            if (errorResult != BackendError.OK)
            {
                resultJson = string.Empty;
                return errorResult;
            }

            // Create a new showcase, register it, get the ID
            int newShowcaseID = FakeRequestDatabase.AddShowcase(userResults, showcaseStartData.CollectionServerID, eventId);

            // Output it
            var resultData = new ShowcaseStartResultData(newShowcaseID, eventId);
            
            // Add this showcase ID to all the enlistments
            playerEnlistments.ForEach((a) => a.ShowcaseIds.Add(newShowcaseID));
            
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);

            return BackendError.OK;
        }

        public static BackendError ShowcaseCollect(string postJson, out string resultJson)
        {
            // Get json data
            var collectData = Backend.Serialization.SerializedObject.DeserializeString<ShowcaseCollectSendData>(postJson);
            var showcaseId = collectData.ShowcaseId;
            ShowcaseStoreData showcase;
            if (!FakeRequestDatabase.TryGetShowcase(showcaseId, out showcase))
            {
                resultJson = string.Empty;
                return BackendError.ResourceDoesNotExist;
            }

            // Get the player
            var player = FakeRequestDatabase.Player;

            // Calculate the result data
            // Build collections
            UserData[] userData = new UserData[showcase.SelectedModels.Length];
            // Both arrays follow the order of SelectedModels. Outfits are looked up again in the
            // player's current collection by server id.
            UserOutfit[] userOutfits = new UserOutfit[showcase.SelectedModels.Length];
            var collection = player.GetCollectionByServerId(showcase.CollectionId);
            for (int i = 0; i < userData.Length; i++)
            {
                userData[i] = showcase.SelectedModels[i].UserData;
                // The outfit of the player's collection, with the player's own items (a kept showcase holds only their ids)
                userOutfits[i] = collection.GetOutfitByServerID(showcase.SelectedModels[i].LookSlot.ClothOutfit.ServerID);
            }

            // Make a result data set
            ShowcaseEvent showcaseEvent = UserManager.LocalPlayer.Showcases.GetEvent(showcase.EventID);
            ShowcaseResults results = null;
            // The event comes from the local player's showcase data, not from FakeRequestDatabase.
            // Normal and Special score the outfits against event level and dress code. Runway and
            // BeautyRunway score from the player's fame level and the accumulated likes. Static
            // uses its own rule on the outfits. Story and Tutorial leave results null.
            switch (showcaseEvent.Type)
            {
                case ShowcaseEventType.Normal:
                case ShowcaseEventType.Special:
                    results = ShowcaseResultManager.GetNormalShowcaseResults(showcaseEvent.EventLevel, showcaseEvent.DressCode, player, userOutfits);
                    break;
                case ShowcaseEventType.Runway:
                case ShowcaseEventType.BeautyRunway:
                    results = ShowcaseResultManager.GetRunwayShowcaseResults(player.Stats.FameLevel, showcase.Likes);
                    break;
                case ShowcaseEventType.Static:
                    results = ShowcaseResultManager.GetStaticShowcaseResults(showcaseEvent.EventLevel, showcaseEvent.DressCode, player, userOutfits);
                    break;
                case ShowcaseEventType.Story:
                case ShowcaseEventType.Tutorial:
                    break;
            }

            // Serialize data into an object that is comprehensible by the UI
            var rewardData = new ShowcaseCollectResultData.RewardData();
            // When results is null, the reward stays as freshly constructed and the verdict is 0;
            // this is what Story and Tutorial showcases return.
            int judgesVerdict = 0;
            if (results != null)
            {
                rewardData.Likes = results.Likes;
                rewardData.Cash = results.Cash;
                rewardData.Fans = results.Fans;
                rewardData.Fame = results.Fame;
                rewardData.Gems = results.Gems;
                rewardData.Tickets = results.Tickets;
                rewardData.Stars = results.Stars;
                judgesVerdict = results.JudgesVerdict;
            }
            
            var resultData = new ShowcaseCollectResultData(showcaseId, judgesVerdict, rewardData);
            
            // Serialize the prepared data
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            
            return BackendError.OK;
        }

        /// <summary>
        /// Returns true for any input, so the validity checks in both listing methods never drop a
        /// model.
        /// </summary>
        private static bool IsUserValidForEnlistment(User user, int playerLevel, bool friend)
        {
            // We don't want to filter out users based on level as the fake request database has
            // only a few users with the strong likelihood that they will not be in range
            return true;
        }

        public static BackendError ShowcaseGetAvailableModels(out string resultJson)
        {
            List<ShowcaseGetModelsResultData.ModelEntry> resultModels = new List<ShowcaseGetModelsResultData.ModelEntry>();

            var player = FakeRequestDatabase.Player;
            
            int playerLevel = player.Stats.FameLevel;
            int cityId = player.CurrentCityID;
            var enlistments = FakeRequestDatabase.Enlistments.Values;
            // Lists every enlistment in the player's current city except the player's own, with no
            // count limit. Enlistments whose user cannot be found are skipped.
            foreach (var enlistment in enlistments)
            {
                if (enlistment.UserId == player.Stats.ID)
                {
                    continue;
                }
                
                if (enlistment.CityID != cityId)
                {
                    continue;
                }

                // Check if user is valid
                User foundUser;
                if (FakeRequestDatabase.TryGetUser(enlistment.UserId, out foundUser))
                {
                    bool isFriend = FakeRequestDatabase.IsFriend(enlistment.UserId);
                    if (!IsUserValidForEnlistment(foundUser, playerLevel, isFriend))
                    {
                        continue;
                    }

                    var returnModel = new ShowcaseGetModelsResultData.ModelEntry(foundUser.Data,
                        foundUser.GetLookSlot(enlistment.LookSlotId), enlistment.EnlistmentID);
                    resultModels.Add(returnModel);
                }
            }

            var resultData = new ShowcaseGetModelsResultData(resultModels.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        public static BackendError ShowcaseGetAvailableNPCs(out string resultJson)
        {
            List<ShowcaseGetModelsResultData.ModelEntry> resultModels = new List<ShowcaseGetModelsResultData.ModelEntry>();

            var player = FakeRequestDatabase.Player;

            int playerLevel = player.Stats.FameLevel;
            int showcaseGetModelsLimit = 50;
            var enlistments = FakeRequestDatabase.NpcEnlistments.Values;
            foreach (var enlistment in enlistments)
            {
                // Check if user is valid
                Npc foundUser;
                if (FakeRequestDatabase.TryGetNpc(enlistment.NpcID, out foundUser))
                {
                    if (!IsUserValidForEnlistment(foundUser, playerLevel, false))
                    {
                        continue;
                    }

                    var returnModel = new ShowcaseGetModelsResultData.ModelEntry(foundUser.Data,
                        foundUser.GetLookSlot(enlistment.LookSlotID), enlistment.EnlistmentID);
                    resultModels.Add(returnModel);
                }

                // The limit is checked after every enlistment, found or not, so the list never
                // grows past 50 entries.
                if (resultModels.Count >= showcaseGetModelsLimit)
                {
                    break;
                }
            }

            var resultData = new ShowcaseGetModelsResultData(resultModels.ToArray());
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        /// <summary>
        /// Always reports true; no event data is read or created.
        /// </summary>
        public static BackendError ShowcaseNewEvent(out string resultJson)
        {
            var resultData = new ShowcaseNewEventResultData(true);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            
            return BackendError.OK;
        }

        /// <summary>
        /// Each call adds 0 to 19 likes to the stored showcase and returns the running total, so
        /// repeated polls can only raise it. ShowcaseCollect passes this total to runway scoring.
        /// </summary>
        public static BackendError ShowcaseLikes(string postJson, out string resultJson)
        {
            // Get the request
            var requestData = Backend.Serialization.SerializedObject.DeserializeString<ShowcaseLikesSendData>(postJson);
            
            // Try to get the showcase, return an error if it does not exist
            ShowcaseStoreData foundShowcase;
            if (!FakeRequestDatabase.TryGetShowcase(requestData.ShowcaseId, out foundShowcase))
            {
                resultJson = string.Empty;
                return BackendError.ResourceDoesNotExist;
            }

            // Roll for the likes the show got since it was last asked
            foundShowcase.Likes += UnityEngine.Random.Range(0, 20);
            
            // Return the new like count
            var resultData = new ShowcaseLikesResultData(requestData.ShowcaseId, foundShowcase.Likes);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            
            return BackendError.OK;
        }
    }
}
