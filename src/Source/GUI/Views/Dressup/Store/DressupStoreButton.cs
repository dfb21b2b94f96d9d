/*
 * A store-selection button in the dressup view. SetStore binds it either to an item store or, when
 * given null, to the tailor, setting its label, icon and unlock level. SetLocked then swaps
 * between the locked and store visuals and writes the level label. IsLocked and IsTailor read the
 * active state of their objects, so they follow the last SetLocked and SetStore calls. The
 * explicit IResetable Reset clears both flags and the click listeners.
 */
namespace Fashionista.GUI
{
    using System;
    using Stores;
    using UnityEngine;
    using UnityEngine.UI;
    using Webp;
    using Game;
    using I2.Loc;

    public class DressupStoreButton : MonoBehaviour, Fashionista.Helpers.IResetable
    {
        string Fashionista.Helpers.IResetable.Name => gameObject.name;
        GameObject Fashionista.Helpers.IResetable.GameObject => gameObject;
        public ItemStore Store { get; private set; }
        public int UnlockLevel { get; private set; }
        public bool IsLocked { get { return components.LockedGo.activeSelf; } }
        public bool IsTailor { get { return components.TailorGo.activeSelf; } }
        public bool IsTailorAndUnlocked { get { return IsTailor && !IsLocked; } }

        [SerializeField]
        private Components components;

        public void SetStore(ItemStore itemStore, Action<DressupStoreButton> callback)
        {
            Store = itemStore;

            var button = components.Button;
            // The callback receives this button, so one handler can serve many buttons.
            if (callback != null) button.onClick.AddListener(() => callback(this));

            if (itemStore == null)
            {
                // A null store stands for the tailor, which gets a fixed unlock level of 5 and
                // keeps the icon renderer hidden.
                UnlockLevel = 5;
                SetText(ScriptLocalization.GUI___Map_Locations.gui_l_tailor);
                ActiveGameObjectManager.Instance.SetActive(components.TailorGo, true);
                ActiveGameObjectManager.Instance.SetActive(components.Renderer.gameObject, false);
            }
            else
            {
                int unlockLevel;
                // The unlock level is looked up by store name in the game's level-unlock settings.
                GameSettings.LevelUnlocks.StoreUnlocks.TryGetValue(Store.Name, out unlockLevel);
                UnlockLevel = unlockLevel;

                // The label and icon come from the city entry found for this store's name, with
                // the localized text keyed as "Stores/" plus that entry's name.
                var cityInfo = CityManager.Instance.FindStore(itemStore.Name);
                SetText(ScriptLocalization.Get("Stores/" + cityInfo.Name));
                ActiveGameObjectManager.Instance.SetActive(components.Renderer.gameObject, true);
                components.Renderer.ExternalSetImage(cityInfo.CityIcon);
            }
        }

        public void SetLocked(bool locked)
        {
            // The Text's implicit bool check skips the label when none is assigned.
            if (locked && components.UnlockLevel)
            {
                // A level of 1 or below shows the generic locked text; otherwise a level of 5, for
                // example, shows "LV. 5".
                components.UnlockLevel.text = UnlockLevel <= 1 ? ScriptLocalization.GUIGenericText.gui_t_locked :
                    string.Format("LV. {0}", UnlockLevel);
            }

            ActiveGameObjectManager.Instance.SetActive(components.LockedGo, locked);
            ActiveGameObjectManager.Instance.SetActive(components.StoreGo, !locked);
        }

        private void SetText(string text)
        {
            components.StoreName.text = text;
        }

        void Fashionista.Helpers.IResetable.Reset()
        {
            // SetLocked(false) hides the lock and shows the store object before the tailor object
            // is hidden.
            SetLocked(false);
            ActiveGameObjectManager.Instance.SetActive(components.TailorGo, false);
            components.Button.onClick.RemoveAllListeners();
        }

        [Serializable]
        public class Components
        {
            public GameObject LockedGo;
            public Text UnlockLevel;
            public GameObject StoreGo;
            public GameObject TailorGo;
            public Text StoreName;
            public Button Button;
            public WebpSpriteRenderer Renderer;
        }
    }
}
