/*
 * Debug actions that change the local player's resources, unlocks and showcase timing, each
 * exposed as a public method with no return value. Start caches the local player, and most methods
 * work on that cached reference. A few methods read UserManager.LocalPlayer again instead. The
 * fame-related actions and GiveAllResources first close any open popups of type Cheats and then
 * apply their changes.
 */
using Fashionista.GUI;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.Leveling;
using Fashionista.PlayerResources;
using Fashionista.States;
using Fashionista.Users;
using UnityEngine;
using System.Collections.ObjectModel;
using Fashionista.Collections;

namespace Default.Namespace
{
    public class CheatsScript : MonoBehaviour
    {
        /// <summary>
        /// Assigned only in Start, so any method that uses it needs Start to have run first.
        /// </summary>
        private Player player;

        void Start()
        {
            player = UserManager.LocalPlayer;
        }

        //Tycoon Cheats
        public void GiveCash(int amount)
        {
            player.AddCash(amount);
        }

        public void GiveGems(int amount)
        {
            player.AddGems(amount);
        }

        public void GiveEnergy()
        {
            // Grants a fixed 999999 energy and takes no amount, unlike the other give methods.
            player.AddEnergy(999999);
        }

        public void GiveFame(int amount)
        {
            PopupManager.Instance.RemoveAllPopups(PopupType.Cheats);
            player.AddFame(amount);
        }

        public void GiveFans(int amount)
        {
            player.AddAdditionalFans(amount);
        }

        public void GiveAllResources()
        {
            PopupManager.Instance.RemoveAllPopups(PopupType.Cheats);
            // One shared amount goes to cash, gems, fame and fans. Energy is not part of this
            // grant.
            int amount = 99999;
            player.AddCash(amount);
            player.AddGems(amount);
            player.AddFame(amount);
            player.AddAdditionalFans(amount);
        }

        public void LevelUp()
        {
            PopupManager.Instance.RemoveAllPopups(PopupType.Cheats);
            // The value PlayerFameHelper returns for the current FameLevel is added to fame in a
            // single call.
            long nextLevelFame = PlayerFameHelper.FameToNextLevel(player.Stats.FameLevel);
            player.AddFame(nextLevelFame);
        }

        public void SpawnPreviousStoryInstance()
        {

        }

        public void UnlockAllLookSlots()
        {
            // The predicate keeps only locked slots, so slots that are already unlocked are never
            // touched.
            var playerLockedSlots = player.GetLookSlots(a => a.IsLocked == true);
            foreach(PlayerLookSlot ps in playerLockedSlots)
            {
                ps.Unlock();
            }
        }

        public void UnlockAllCollectionSlots()
        {
            // Reads the slots from UserManager.LocalPlayer rather than the cached player field.
            ReadOnlyCollection<UserCollectionSlot> userSlots = UserManager.LocalPlayer.GetCollectionSlots();
            for(int i = 0; i < userSlots.Count; i += 1)
            {
                // Each entry is cast with as, so an entry that is not a PlayerCollectionSlot
                // arrives at Unlock as null.
                PlayerCollectionSlot slot = userSlots[i] as PlayerCollectionSlot;
                slot.Unlock();
            }
        }

        public void UnlockAllCollectionSizes()
        {
            // Passes only ClothCollectionSize.Large to the player.
            player.UnlockCollectionSize(ClothCollectionSize.Large);
        }

        public void UnlockNewYork()
        {

        }

        public void UnlockEverything()
        {
            // Runs the unlock actions one after another in this order.
            UnlockAllLookSlots();
            UnlockAllCollectionSlots();
            UnlockAllCollectionSizes();
            UnlockNewYork();
        }

        public void GiveTickets()
        {
            // Adds a fixed three runway tickets.
            UserManager.LocalPlayer.AddRunwayTickets(3);
        }

        public void SpawnCreatedShowcases()
        {
            ReadOnlyCollection<ShowcaseEvent> events = ShowcaseManager.Instance.CurrentShowcaseEvents;

            for (int i = 0; i < events.Count; i++)
            {
                ShowcaseEvent ev = events[i];

                // Sets every current showcase event's spawn time to the present moment in UTC.
                ev.SetSpawnTime(System.DateTime.UtcNow);
            }
        }

        public void GoToTailorState()
        {
            // FindObjectOfType searches the loaded scene. When no IngameState exists, Unity's
            // implicit bool check skips the state change.
            IngameState ingameState = FindObjectOfType<IngameState>();
            if (ingameState)
            {
                ingameState.SubStateManager.ForceCreateAndChangeState("TailorState");
            }
        }

        public void FinishAllActiveShowcases()
        {
            ReadOnlyCollection<ShowcaseEvent> events = ShowcaseManager.Instance.CurrentShowcaseEvents;

            for (int i = 0; i < events.Count; i++)
            {
                ShowcaseEvent ev = events[i];

                // Sets every current event's completion time to the present moment in UTC, so the
                // events count as finished from now on.
                ev.SetCompletionTime(System.DateTime.UtcNow);
            }
        }

        public void SpawnLimitedOffers()
        {

        }

        public void ToggleShowItemId()
        {
        }

        public void SpawnPendingStores()
        {
        }

        public void TriggerCovergirlFashionReward()
        {
        }

        public void TriggerCovergirlBeautyReward()
        {
        }

        public void BuyAllShopItems()
        {
        }
    }
}
