/*
 * Shows the unlocked popup for one feature, chosen by an UnlockedType value through one static
 * factory per type. Each factory passes CreatePopup the type plus an id or a name, using 0 or an
 * empty string for the unused one. CreatePopup asks PopupManager for the Unlocked popup, sets the
 * shared title, activates the matching child from Components and fills its text; for Store,
 * Apartment and CollectionSize it also looks up an inspector-set image by name or id. It then
 * fires an onboarding event carrying the type's integer value, so reordering UnlockedType changes
 * the values onboarding receives.
 */
namespace Fashionista.GUI.Popups
{
    using UnityEngine;
    using UnityEngine.UI;
    using Webp;

    using Game;
    using Leveling;
    using Users;
    using Database;
    using Events;
    using Foundation.Events;

    public class UnlockedPopup : BasicPopup
    {
        /// <summary>
        /// None has no case in CreatePopup, so a None popup gets only the title while the
        /// onboarding event still fires.
        /// </summary>
        public enum UnlockedType
        {
            Makeup,
            Store,
            Apartment,
            Agency,
            Feed,
            CollectionSize,
            LookSlot,
            Items,
            Hair,
            Tailor,
            Airport,
            None
        }

        #region Nested classes

        /// <summary>
        /// Inspector-assigned children: CreatePopup activates one GameObject per type, and the
        /// renderer and text pairs show the image and caption for the types that have them.
        /// </summary>
        [System.Serializable]
        internal class UnlockComponents
        {
            public GameObject Makeup;
            public GameObject Store;
            public GameObject Apartment;
            public GameObject Agency;
            public GameObject Feed;
            public GameObject CollectionSize;
            public GameObject LookSlot;
            public GameObject Items;
            public GameObject Hairs;
            public GameObject Tailor;
            public GameObject Airport;

            public WebpSpriteRenderer StoreRenderer;
            public Text StoreText;
            public WebpSpriteRenderer ApartmentRenderer;
            public Text ApartmentText;
            public WebpSpriteRenderer CollectionSizeRenderer;
            public Text CollectionSizeText;
            public WebpSpriteRenderer ItemsRenderer;
            public Text ItemsText;
        }

        /// <summary>
        /// Links a store name passed to StoreUnlocked with its image; names must match exactly.
        /// </summary>
        [System.Serializable]
        internal class StoreUnlock
        {
            public string Name;
            public WebpAsset Asset;
        }

        /// <summary>
        /// Links an id with an image; collection entries are keyed by the size passed to
        /// CollectionSizeUnlocked, apartment entries by apartment id.
        /// </summary>
        [System.Serializable]
        internal class Unlock
        {
            public int Id;
            public WebpAsset Asset;
        }

        #endregion

        #region Variables

        [SerializeField] UnlockComponents Components;
        /// <summary>
        /// Searched linearly with Array.Find, so if entries repeat a name or id the first one wins.
        /// </summary>
        [SerializeField] StoreUnlock[] storeUnlocks;
        [SerializeField] Unlock[] collectionUnlocks;
        [SerializeField] Unlock[] apartmentUnlocks;
        [SerializeField] Unlock[] itemsUnlocks;

        #endregion

        #region Static

        public static UnlockedPopup MakeupUnlocked()
        {
            return     CreatePopup(UnlockedType.Makeup, 0, string.Empty);
        }

        public static UnlockedPopup StoreUnlocked(string name)
        {
            return     CreatePopup(UnlockedType.Store, 0, name);
        }

        public static UnlockedPopup ApartmentUnlocked(int id)
        {
            return     CreatePopup(UnlockedType.Apartment, id, string.Empty);
        }

        public static UnlockedPopup AgencyUnlocked()
        {
            return     CreatePopup(UnlockedType.Agency, 0, string.Empty);
        }

        public static UnlockedPopup FeedUnlocked()
        {
            return     CreatePopup(UnlockedType.Feed, 0, string.Empty);
        }

        public static UnlockedPopup CollectionSizeUnlocked(int size)
        {
            // The size doubles as the lookup id in collectionUnlocks.
            return     CreatePopup(UnlockedType.CollectionSize, size, string.Empty);
        }

        public static UnlockedPopup LookSlotUnlocked()
        {
            return     CreatePopup(UnlockedType.LookSlot, 0, string.Empty);
        }

        public static UnlockedPopup ItemsUnlocked(string name)
        {
            // This name is not searched in storeUnlocks; it becomes part of a localization key
            // under Stores/.
            return     CreatePopup(UnlockedType.Items, 0, name);
        }

        public static UnlockedPopup HairsUnlocked()
        {
            return CreatePopup(UnlockedType.Hair, 0, string.Empty);
        }

        public static UnlockedPopup TailorUnlocked()
        {
            return CreatePopup(UnlockedType.Tailor, 0, string.Empty);
        }

        public static UnlockedPopup AirportUnlocked()
        {
            return CreatePopup(UnlockedType.Airport, 0, string.Empty);
        }
        #endregion

        #region Methods

        private static UnlockedPopup CreatePopup(UnlockedType type, int id, string name)
        {
            UnlockedPopup popup         = PopupManager.Instance.CreatePopup(PopupType.Unlocked, false, false) as UnlockedPopup;
            // The title is the same for every type; only the body text and the active child
            // differ.
            popup.Title.text            = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlocked;

            switch (type)
            {
                case UnlockedType.Makeup:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Makeup, true);
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlockedMakeup;
                    break;
                }
                case UnlockedType.Store:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Store, true);
                    UnlockManager.Instance.RemovePlaceVisited(name);

                    // A missing entry only logs a warning, and the popup still shows with the
                    // store name but no image set here.
                    StoreUnlock unlock = System.Array.Find<StoreUnlock>(popup.storeUnlocks, x => x.Name == name);

                    if (unlock != null)
                    {
                        popup.Components.StoreRenderer.ExternalSetImage(unlock.Asset);
                    }
                    else
                    {
                        Debug.LogWarning("[UnlockedPopup:CreatePopup]Couldn't find store image for unlocked!");
                    }

                    popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlockedStore;
                    popup.Components.StoreText.text = name;

                    break;
                }
                case UnlockedType.Apartment:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Apartment, true);

                    // Same lookup as the store case, but by id against apartmentUnlocks.
                    Unlock unlock = System.Array.Find<Unlock>(popup.apartmentUnlocks, x => x.Id == id);
                    if (unlock != null)
                    {
                        popup.Components.ApartmentRenderer.ExternalSetImage(unlock.Asset);
                    }
                    else
                    {
                        Debug.LogWarning("[UnlockedPopup:CreatePopup] Couldn't find apartment image for unlocked!");
                    }

                    popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlockedApp;
                    // The apartment caption is cleared, leaving the image to identify the
                    // apartment.
                    popup.Components.ApartmentText.text = string.Empty;
                    break;
                }
                case UnlockedType.Agency:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Agency, true);
                    // The localized agency name is shown in upper case.
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Map_Locations.gui_l_agency.ToUpper();
                    break;
                }
                case UnlockedType.Feed:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Feed, true);
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Menu.gui_m_feed;
                    break;
                }
                case UnlockedType.CollectionSize:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.CollectionSize, true);

                    // The id here is the collection size given to CollectionSizeUnlocked.
                    Unlock unlock = System.Array.Find<Unlock>(popup.collectionUnlocks, x => x.Id == id);
                    if (unlock != null)
                    {
                        popup.Components.CollectionSizeRenderer.ExternalSetImage(unlock.Asset);
                    }
                    else
                    {
                        Debug.LogWarning("[UnlockedPopup:CreatePopup] Couldn't find collectionsize image for unlocked!");
                    }

                    // This case sets no MainText and only blanks the caption.
                    popup.Components.CollectionSizeText.text = string.Empty;
                    break;
                }
                case UnlockedType.LookSlot:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.LookSlot, true);
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlockedLookSlot;
                    break;
                }
                case UnlockedType.Items:
                {
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Items, true);

                    // A name such as Shoes looks up the localized term Stores/Shoes and inserts it
                    // into the gui_t_unlockedNew format string.
                    string itemString = string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlockedNew, I2.Loc.ScriptLocalization.Get("Stores/" + name));
                    popup.MainText.text = itemString;
                    break;
                }
                case UnlockedType.Hair:
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Hairs, true);
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.Hair;
                    break;

                case UnlockedType.Tailor:
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Tailor, true);
                    // Joins the unlocked title and the tailor location name with a space.
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlocked + " " + I2.Loc.ScriptLocalization.GUI___Map_Locations.gui_l_tailor;
                    break;

                case UnlockedType.Airport:
                    Game.ActiveGameObjectManager.Instance.SetActive(popup.Components.Airport, true);
                    // The airport unlock shows the London location name as its body text.
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Map_Locations.gui_l_london;
                    break;

                default:
                    break;
            }

            // Fires for every type, including None, after the popup is filled in.
            EventManager.Instance.Trigger(new OnboardingEvent(Onboarding.NodeConditionType.OnUnlockPopup, (int)type));
            return popup;
        }

        #endregion
    }
}
