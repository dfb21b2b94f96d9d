/*
 * Decides, for the local player, whether each UI button is locked or unlocked from fame level,
 * visited places, onboarding progress and current showcases, and records which places and
 * showcases the player has visited. A single component instance registers itself as Instance in
 * Awake; everything else reads UserManager.LocalPlayer, so that player must exist before any
 * query. IsButtonLocked and IsButtonUnlocked answer the same question side by side, and both lean
 * on IsWorldUnLocked, whose result latches true in a private flag, and on IsPlaceVisited, which
 * maps a button to a place name through GetPlaceName. GetVisitedRestoreData rebuilds a
 * visited-place list from a fame level alone.
 */
using UnityEngine;
using Fashionista.Game;
using Fashionista.Users;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Cache;
using Foundation.Events;
using Fashionista.Onboarding;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using System.Collections.Generic;

namespace Fashionista.Leveling
{
    public class UnlockManager : MonoBehaviour
    {
        public static UnlockManager Instance { get; private set; }

        /*
            // ==================================================================
             * PLACES
            // ==================================================================
         */
        private static string[] placesWorldUnlocked = new string[] {
            "apartment_0", "studio", "Basic", "airport"
        };
        /// <summary>
        /// These names, like placesWorldUnlocked, are only read by GetVisitedRestoreData and must
        /// equal the strings GetPlaceName produces (for example Apartment with context 0 gives
        /// "apartment_0"), or restored data will not match later IsPlaceVisited checks.
        /// </summary>
        private static string[] placesLevel2 = new string[] {
            "agency", "showcase_1", "tailor"
        };
        private static string[] placesLevel3 = new string[] {
            "apartment_1", "feed"
        };
        private static string[] placesLevel10 = new string[] {
            "apartment_2"
        };

        /// <summary>
        /// Read again on every access, so it always follows whichever player
        /// UserManager.LocalPlayer holds at that moment.
        /// </summary>
        private PlacesVisitedData visitedData { get { return UserManager.LocalPlayer.PlacesVisitedData; } }
        
        private void Awake()
        {
            // A second instance removes only its own component and leaves the first registered one
            // in place.
            if (Instance != null)
            {
                Debug.LogError("[UnlockManager] Multiple instances detected!");
                Destroy(this);
                return;
            }
            Instance = this;
            // Kept across scene loads only when it sits at the root, because Unity's
            // DontDestroyOnLoad acts on root objects.
            if (gameObject.transform.parent == null) DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Cache for IsWorldUnLocked; once set it is never cleared here, so the world stays
        /// unlocked for this instance's lifetime.
        /// </summary>
        private bool isWorldUnlocked;

        /*
            // ==================================================================
             * LOCK BUTTONS
            // ==================================================================
         */

        /// <summary>
		/// Returns whether the button is locked and places the unlock
        /// level in unlockLevel.
		/// </summary>
		public bool IsButtonLocked(ButtonType buttonType, int contextId, out int unlockLevel)
        {
			Player player = UserManager.LocalPlayer;

			bool isButtonLocked = false;
			// Stays 0 for branches that are not gated by a level (ModelingReward, Showcase,
			// Covergirl, BasicStore, default), so callers get no level to display there.
			unlockLevel = 0;

            switch (buttonType)
            {
                // Current Outfit Box
                case ButtonType.Apartment:
					switch(contextId)
					{
						case 1: // Locker
							{
								// The assignment inside the comparison both reports the threshold
								// and tests it: at fame level 12 this gives 12 < 13, so locked
								// with unlockLevel 13.
								isButtonLocked = player.Stats.FameLevel < (unlockLevel = 13);
								return isButtonLocked;
							}

						case 2: // Recycle
							{
								isButtonLocked = player.Stats.FameLevel < (unlockLevel = 23);
								return isButtonLocked;
							}

						default:
							// Apartment contexts other than Locker and Recycle are never locked.
							return false;
					}

                case ButtonType.ModelingReward:
                    {
                        return isButtonLocked = (EnlistmentCollectCache.NumEnlistments == 0);
                    }
                case ButtonType.Makeup:
                    {
                        return isButtonLocked = player.Stats.FameLevel < (unlockLevel = 1);
                    }
                case ButtonType.Showcase:
                    {
                        // Normally open once the world is unlocked and the showcase count is
                        // anything but exactly one; otherwise it can still open through onboarding
                        // when the basic store is open, "Basic" has been visited and an onboarding
                        // showcase exists in a state before Claimed.
                        isButtonLocked = !(this.IsWorldUnLocked() && ShowcaseManager.Instance.CurrentShowcaseEvents.Count != 1);
                        if (isButtonLocked)
                        {
                            ShowcaseEventState _showcaseState;

                            isButtonLocked = !(this.IsButtonUnlocked(ButtonType.BasicStore) &&
                                this.IsPlaceVisited(ButtonType.Store, 0) && ShowcaseManager.Instance.HasOnboardingEvent(out _showcaseState) &&
                                _showcaseState < ShowcaseEventState.Claimed);
                        }
                        return isButtonLocked;
                    }

                case ButtonType.Feed:
                    {
                        return player.Stats.FameLevel < (unlockLevel = 1);
                    }

				case ButtonType.WalkTheRunwayBooster:
					{
						return player.Stats.FameLevel < (unlockLevel = 3);
					}

				case ButtonType.Agency:
					{
						return player.Stats.FameLevel < (unlockLevel = 3);
					}

                case ButtonType.Airport:
                    {
						return player.Stats.FameLevel < (unlockLevel = 30);
					}

				case ButtonType.Tailor:
					{
						return player.Stats.FameLevel < (unlockLevel = 5);
					}

                case ButtonType.CovergirlFashion:
                    {
                        // Needs both fame level 1 and a prior visit to the feed place.
                        return isButtonLocked = player.Stats.FameLevel < 1 || !this.IsPlaceVisited(ButtonType.Feed, 0);
                    }

                case ButtonType.CovergirlBeauty:
                    {
                        return isButtonLocked = player.Stats.FameLevel < 1 || !this.IsPlaceVisited(ButtonType.Feed, 0);
                    }

                case ButtonType.BasicStore:
					{
						// Open as soon as either the world is unlocked or the fashion covergirl
						// place has been visited.
						isButtonLocked = !(this.IsWorldUnLocked() || this.IsPlaceVisited(ButtonType.CovergirlFashion, 0));

						return isButtonLocked;
					}

                case ButtonType.RunwayParticipation:
                    {
                        return player.Stats.FameLevel < (unlockLevel = 3);
                    }

                default:
                    {
                        // Every button type without its own case follows the world unlock state.
                        return isButtonLocked = !(this.IsWorldUnLocked());
                    }
            }

        }

        /// <summary>
		/// Returns whether the buttontype is unlocked or not, -Assuming- the topbar is accessible.
		/// </summary>
		public bool IsButtonUnlocked(ButtonType buttonType, int contextId = 0)
        {
			// Thresholds here repeat those in IsButtonLocked; a change to one level gate has to be
			// made in both methods to keep them consistent.
			Player player = UserManager.LocalPlayer;
			switch (buttonType)
            {
                // Current Outfit Box
                case ButtonType.Apartment:
                    {
                        switch (contextId)
                        {
                            case 1: // Locker
                                return player.Stats.FameLevel >= 13;
                            case 2: // Recycle
                                return player.Stats.FameLevel >= 23;
                            default:
                                return true;
                        }

                    }

                case ButtonType.ModelingReward:
                    {
                        return EnlistmentCollectCache.NumEnlistments > 0;
                    }

                case ButtonType.Makeup:
                    {
                        return player.Stats.FameLevel >= 1;
                    }

                case ButtonType.Studio:
                    {
                        // Studio is reported as never unlocked here, while IsButtonLocked sends
                        // Studio to its default case instead.
                        return false;
                    }

                case ButtonType.Showcase:
                    {
                        // Same two-stage test as the Showcase case in IsButtonLocked, written in
                        // positive form.
                        bool unlocked = IsWorldUnLocked() && !(ShowcaseManager.Instance.CurrentShowcaseEvents.Count == 1);
                        if (!unlocked)
                        {
                            ShowcaseEventState _showcaseState;

                            unlocked = this.IsButtonUnlocked(ButtonType.BasicStore) &&
                                this.IsPlaceVisited(ButtonType.Store, 0) && ShowcaseManager.Instance.HasOnboardingEvent(out _showcaseState) &&
                                _showcaseState < ShowcaseEventState.Claimed;
                        }
                        return unlocked;
                    }

                case ButtonType.Feed:
                    {
                        return player.Stats.FameLevel >= 1;
                    }

                case ButtonType.WalkTheRunwayBooster:
                    {
                        return player.Stats.FameLevel >= 3;
                    }

                case ButtonType.Agency:
                    {
                        return player.Stats.FameLevel >= 3;
                    }

                case ButtonType.Airport:
                    {
                        return player.Stats.FameLevel >= 30;
                    }

                case ButtonType.Tailor:
                    {
                        return player.Stats.FameLevel >= 5;
                    }

                case ButtonType.CovergirlFashion:
                    {
                        return player.Stats.FameLevel >= 1 && this.IsPlaceVisited(ButtonType.Feed, 0);
                    }

                case ButtonType.CovergirlBeauty:
                    {
                        return player.Stats.FameLevel >= 1 && this.IsPlaceVisited(ButtonType.Feed, 0);
                    }

                case ButtonType.BasicStore:
                    {
                        return IsWorldUnLocked() || this.IsPlaceVisited(ButtonType.CovergirlFashion, 0);
                    }

                case ButtonType.RunwayParticipation:
                    {
                        return player.Stats.FameLevel >= 3;
                    }

                default:
                    {
                        return IsWorldUnLocked();
                    }
            }
        }

        /// <summary>
        /// Returns if the world should be unlocked.
        /// 
        /// Checks if it has been unlocked once before using onboarding and level.
        /// Level also checks if the world is unlocked from having a popup in the queue, this should let them see the world immediately.
        /// </summary>
        public bool IsWorldUnLocked()
        {
            // Checks run in order: cached flag, completed onboarding node "node3", fame level
            // above 1, then a queued ShowcaseReward popup; the first success sets the cache so
            // later calls stop at this line.
            if (isWorldUnlocked)
                return true;

            // onboarded
            if (OnboardingManager.Instance.IsNodeCompleted("node3"))
                return (isWorldUnlocked = true);

            if (UserManager.LocalPlayer.Stats.FameLevel > 1)
                return (isWorldUnlocked = true);

            // A pending showcase reward popup counts as unlocked, so the world opens before that
            // popup is shown.
            if (PopupManager.Instance.HasPopup(PopupType.ShowcaseReward))
                return (isWorldUnlocked = true);

            return false;
        }

        /*
            // ==================================================================
             * KEEP TRACK OF PLAYER VISITED LOCATIONS
            // ==================================================================
         */

        /// <summary>
        /// Adds a visited place for the player
        /// </summary>
        public bool AddPlaceVisited(ButtonType type, int contextId = 0)
        {
            string place = GetPlaceName(type, contextId);

            // This overload always fires the onboarding event when the place is new, since
            // triggerEvent keeps its default.
            return AddPlaceVisited(place);
        }

        /// <summary>
        /// Adds a visited place for the player
        /// </summary>
        public bool AddPlaceVisited(string place, bool triggerEvent = true)
        {
            // The onboarding event is fired only when the visited data reports the place as newly
            // added, so a repeat visit returns false and triggers nothing.
            if (visitedData.AddPlaceVisited(place))
            {
                if (triggerEvent)
                    EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnPlaceVisited, place));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove a visited place for the player
        /// </summary>
        public void RemovePlaceVisited(string place)
        {
            visitedData.RemovePlaceVisited(place);
        }

        /// <summary>
        /// Adds a visited showcase for the player.
        /// </summary>
        public void AddPlaceVisited(int showcaseId)
        {
            // Showcase visits go to a separate store keyed by id and raise no onboarding event.
            visitedData.AddShowcaseVisited(showcaseId);
        }

        /// <summary>
        /// Removes a visited showcase for the player.
        /// </summary>
        public void RemovePlaceVisited(int showcaseId)
        {
            visitedData.RemoveShowcaseVisited(showcaseId);
        }

        /// <summary>
        /// Returns if the given place has been visited already
        /// </summary>
        public bool IsPlaceVisited(string placeName)
        {
            return visitedData.IsPlaceVisited(placeName);
        }

        /// <summary>
        /// Returns if the given showcase has been visited already
        /// </summary>
        public bool IsPlaceVisited(int showcaseId)
        {
            return visitedData.IsShowcaseVisited(showcaseId);
        }
        public bool IsPlaceVisited(ButtonType type, int contextId = 0)
        {
            // A button type with no mapping yields an empty name, and the check then runs against
            // that empty string.
            var placeName = GetPlaceName(type, contextId);
            return visitedData.IsPlaceVisited(placeName);
        }

        public bool IsLastUnlockedStore(string placeName)
        {
            // Looks up the player's unlocked city for the current city id and asks it whether the
            // named store is its last unlocked one.
            var city = UserManager.LocalPlayer.GetUnlockedCity(UserManager.LocalPlayer.CurrentCityID);
            return city.IsLastStoreUnlocked(placeName);
        }

        /// <summary>
        /// Maps a button and context to the stored place key; Store maps to "Basic", Apartment and
        /// Showcase append the context id, and unmapped types give an empty string.
        /// </summary>
        public string GetPlaceName(ButtonType buttonType, int contextId) {
            switch (buttonType)
            {
                case ButtonType.Apartment:
                    return "apartment_" + contextId;
                case ButtonType.Agency:
                    return "agency";
                case ButtonType.Airport:
                    return "airport";
                case ButtonType.Store: // City button for outfits
                    return "Basic";
                case ButtonType.Studio:
                    return "studio";
                case ButtonType.Showcase:
                    return "showcase_" + contextId;
                case ButtonType.Feed:
                    return "feed";
                case ButtonType.Toplist:
                    return "toplist";
                case ButtonType.CovergirlFashion:
                    return "covergirlFashion";
                case ButtonType.CovergirlBeauty:
                    return "covergirlBeauty";
                case ButtonType.Tailor:
                    return "tailor";
                case ButtonType.News:
                    return "News";
                default:
                    return string.Empty;
            }
        }

		/// <summary>
		/// Provides a string array with the list of visited menu buttons.
		/// </summary>
        public static string[] GetVisitedRestoreData(int fameLevel)
        {
            // The list is cumulative by fame level: level 1 gives the 4 world places, level 3 adds
            // the level 2 and level 3 sets for 9 entries, and level 10 or higher gives all 10.
            List<string> buttons = new List<string>();

            // Always unlocked from level 1
            buttons.AddRange(placesWorldUnlocked);

            // Level data
            if (fameLevel >= 2)
                buttons.AddRange(placesLevel2);

            if (fameLevel >= 3)
                buttons.AddRange(placesLevel3);

            if (fameLevel >= 10)
                buttons.AddRange(placesLevel10);

            return buttons.ToArray();
        }
    }
}
