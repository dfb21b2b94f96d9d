/*
 * Gathers a scene's world-map buttons (tailor, both covergirl buttons, airport and the store list)
 * into AllWorldButtons, initializes each with the shared ButtonAnimator and deactivates them at
 * startup. Callers show buttons through SpawnWorldButton or SpawnWorldButtons, which bind one
 * click callback and pass the button to the animator. They hide them again through
 * DespawnWorldButtons.
 */
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Leveling;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Fashionista.Locations
{
    public class WorldLocation : MonoBehaviour
    {
        public
            List<WorldShowcaseButton> AllShowcaseButtons { get; set; }
        public
            List<WorldButtonBase> AllWorldButtons { get; set; }

        public WorldButtonAnimator ButtonAnimator;

        public ModelAvatar CovergirlAvatarFashion;
        public ModelAvatar CovergirlAvatarBeauty;

        public WorldButtonBase CovergirlFashionButton;

        public WorldButtonBase CovergirlBeautyButton;

        public WorldButtonBase AirportButton;

        public WorldButtonBase TailorButton;
        
        public List<WorldStoreButton> StoreLocations = new List<WorldStoreButton>();

        /// <summary>
        /// The inspector fields must be assigned before Awake runs, because every entry added to
        /// AllWorldButtons is dereferenced to call Initialize.
        /// </summary>
        private void Awake()
        {
            AllWorldButtons = new List<WorldButtonBase>();
            AllShowcaseButtons = new List<WorldShowcaseButton>();
            AllWorldButtons.Add(TailorButton);
            AllWorldButtons.Add(CovergirlFashionButton);
            AllWorldButtons.Add(CovergirlBeautyButton);
            AllWorldButtons.Add(AirportButton);
            AllWorldButtons.AddRange(StoreLocations.ToArray());
            AllWorldButtons.AddRange(AllShowcaseButtons.ToArray());

            for (var i = 0; i < AllWorldButtons.Count; i++)
            {
                var button = AllWorldButtons[i];
                button.Initialize(ButtonAnimator);
                // Every button starts inactive until a spawn call hands it to the animator.
                ActiveGameObjectManager.Instance.SetActive(button.gameObject, false);
            }
        }

        public void DespawnWorldButtons(List<WorldButtonBase> buttons)
        {
            for (var i = 0; i < buttons.Count;i++)
            {
                var button = buttons[i];
                button.Button.onClick.RemoveAllListeners();
                ActiveGameObjectManager.Instance.SetActive(button.GameObject, false);
            }
        }

        public void SpawnWorldButtons(UnityAction callback, List<WorldButtonBase> buttons)
        {
            for (var i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                // Clearing listeners first means a button fires only the latest callback, however
                // many times it is spawned.
                button.Button.onClick.RemoveAllListeners();
                button.Button.onClick.AddListener(callback);
                // List spawning never flags buttons as new. Use SpawnWorldButton to pass
                // flagAsNew.
                ButtonAnimator.CheckWorldButton(button, false, string.Empty, 0);
            }
        }

        public void SpawnWorldButton(UnityAction callback, WorldButtonBase button, bool flagAsNew)
        {
            button.Button.onClick.RemoveAllListeners();
            button.Button.onClick.AddListener(callback);
            ButtonAnimator.CheckWorldButton(button, flagAsNew, string.Empty, 0);
        }

        /// <summary>
        /// Returns null instead of throwing for any out-of-range index. With three stores, indices
        /// 0 to 2 return a button, and 3 or -1 return null.
        /// </summary>
        public WorldStoreButton StoreButtonAt(int index)
        {
            var count = StoreLocations.Count;
            if (count == 0 || index >= count || index < 0)
            {
                return null;
            }

            return StoreLocations[index];
        }
    }
}
