/*
 * Drives the setup step before a showcase starts. OnPreparationBegin clears earlier picks, builds
 * the selectable models for the event type and the player's finished collections, and flags the
 * event as preparing in ShowcaseManager. The UI then adds models through AddShowcaseModel and
 * picks a collection through SetShowcaseCollection. OnPreparationEnd sends the chosen models, the
 * event id and the collection's server id to ShowcaseManager. ModelsReady becomes true once the
 * model list is sorted and false again after the show starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Backend.Assets;
using Backend.Requests;
using Foundation.Events;
using Fashionista.Users;
using Fashionista.Collections;
using Fashionista.Cache;
using Fashionista.Events;

namespace Fashionista.Game.Showcase
{
    public class ShowcasePreparationManager
    {
        public bool ModelsReady = false;

        private ShowcaseEvent       currentShowcase;
        /// <summary>
        /// Models chosen for the start request. ShowcaseModels wraps this same list, so readers see
        /// later adds and clears without a copy being made.
        /// </summary>
        private List<ShowcaseStartSendData.ShowcaseUser> addedModels;

        public PlayerCollectionSlot      ShowcaseCollection { get; private set; }
        public ReadOnlyCollection<ShowcaseStartSendData.ShowcaseUser>    ShowcaseModels { get; private set; }

        public EnlistedModel[] AvailableModels { get; private set; }
        public PlayerCollectionSlot[] AvailableCollections { get; private set; }

        public ShowcasePreparationManager()
        {
            this.addedModels = new List<ShowcaseStartSendData.ShowcaseUser>();
            this.ShowcaseModels = new ReadOnlyCollection<ShowcaseStartSendData.ShowcaseUser>(this.addedModels);
        }

        /// <summary>
        /// Normal, Special and Static events offer friends followed by NPCs. Story, Runway and
        /// Tutorial events offer only the local player. Any other type leaves the list empty.
        /// </summary>
        private void RequestAvailableModels()
        {
            var mergedModels = new List<EnlistedModel>(200);

            bool cacheInfoUsers = false;
            bool cachePlayer = false;

            switch (currentShowcase.Type)
            {
                case ShowcaseEventType.Normal:
                case ShowcaseEventType.Special:
                case ShowcaseEventType.Static:
                    cacheInfoUsers = true;
                    break;

                case ShowcaseEventType.Story:
                case ShowcaseEventType.Runway:
                case ShowcaseEventType.Tutorial:
                    cachePlayer = true;
                    break;
                default:
                    break;
            }

            if (cacheInfoUsers)
            {
                // All friends
                ReadOnlyCollection<User> allInfoUsers = FriendCache.Users(true);
                ReadOnlyCollection<EnlistedModel> modelsFromCache = EnlistedModelCache.UserModels();
                for (int i = 0; i < allInfoUsers.Count; i++)
                {
                    User user = allInfoUsers[i];
                    // A cached model with the same user and the same active look slot is reused,
                    // so its enlistment ID and sort index carry over. Otherwise the friend gets
                    // enlistment ID 0 and a freshly computed sort index.
                    var enlistedModel = modelsFromCache.FirstOrDefault(a => a.User.ID == user.ID && a.User.ActiveLookSlot.SlotID == user.ActiveLookSlot.SlotID);
                    if (enlistedModel != null)
                        mergedModels.Add(enlistedModel);
                    else
                        mergedModels.Add(new EnlistedModel(0, user));
                }

                // All NPCs
                mergedModels.AddRange(EnlistedModelCache.NPCs());
            }

            // Only have player
            if (cachePlayer)
                mergedModels.Insert(0, new EnlistedModel(-10, UserManager.LocalPlayer));

            // Keeps only the first 100 entries. Friends were added before NPCs, so NPCs are
            // dropped first. This cut happens before the look filter below, so fewer than 100
            // models may remain.
            if (mergedModels.Count >= 100)
            {
                // remove last duplicates
                var deleteRange = mergedModels.Count - 100;
                mergedModels.RemoveRange(100, deleteRange);
            }

            // Drops any model whose active look does not hold exactly 7 outfit entries.
            mergedModels.RemoveAll(x => x.User.ActiveLookSlot.LookOutfit.Count != 7);

            SortAvailableModels(mergedModels);
        }

        private void SortAvailableModels(List<EnlistedModel> models)
        {
            // Ascending SortIndex puts the player (1) first, friends (2) next, and everyone else
            // by user type + 2. List.Sort is not stable, so models with equal indexes may change
            // order.
            models.Sort((a, b) => a.GetSortValue().CompareTo(b.GetSortValue()));
            this.AvailableModels = models.ToArray();

            ModelsReady = true;
        }

        private void RequestAvailableCollections()
        {
            var player = UserManager.LocalPlayer;

            // grab all finished collections
            var allCollections = player.GetCollectionSlots(a => a.CollectionStatus == CollectionStatus.Finished);
            // Only collection slots whose status is Finished can be chosen for a show.
            this.AvailableCollections = allCollections.Cast<PlayerCollectionSlot>().ToArray();
        }

        public void AddShowcaseModel(ShowcaseStartSendData.ShowcaseUser model, EnlistedModel enlistedModel)
        {
            this.addedModels.Add(model);
            // Also hands the user to the showcase event, so the request list and the event receive
            // the same models.
            this.currentShowcase.SetModel(enlistedModel.User);
        }

        #region Flow methods
        /// <summary>
        /// Clearing first drops models picked during an earlier preparation before the new lists
        /// are built.
        /// </summary>
        public void OnPreparationBegin(ShowcaseEvent showcase)
        {
            this.addedModels.Clear();
            this.currentShowcase = showcase;

            // request
            RequestAvailableModels();
            RequestAvailableCollections();

            // tell the inner showcase
            ShowcaseManager.Instance.SetPreparingEvent(currentShowcase, true);
        }

        public void OnPreparationEnd()
        {
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.SubmitEvent));

            // SetShowcaseCollection must have been called before this, because the collection's
            // CollectionServerID is read here.
            ShowcaseManager.Instance.StartShowcaseEvent(this.addedModels.ToArray(), this.currentShowcase.EventId, this.ShowcaseCollection.CollectionServerID);
            ModelsReady = false;
        }

        public void SetShowcaseCollection(PlayerCollectionSlot collection)
        {
            this.ShowcaseCollection = collection;
        }
        #endregion
    }
}
