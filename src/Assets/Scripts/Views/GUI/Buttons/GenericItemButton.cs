/*
 * Button for a wardrobe item that can show the item's level, main stat, a golden frame and an
 * optional sub button. Setup grades the item against an optional showcase dress code and passes
 * that match to the level and stat displays. DressupSetup then decides which of those parts are
 * visible for the current dressup screen. OnReset, run from GenericButton.Reset, hides the
 * optional parts and removes the sub button's listeners so the button can be reused.
 */
using Backend.Assets;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Fashionista.States;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
    public class GenericItemButton : GenericButton
    {
        [SerializeField]
        protected GUIMainStat mainStat;
        [SerializeField]
        protected GUIItemLevel itemLevel;
        public Button Subbutton;
        public GameObject SelectedSpriteHolder;
        public Image ColorImage;
        public GameObject EmptyPresetCross;
        public GameObject GoldenFrame;

        protected override void Awake()
        {
            // Sub button and main stat start hidden; DressupSetup turns them on where the screen
            // needs them.
            base.Awake();

            if (Subbutton != null)
            {
                ActiveGameObjectManager.Instance.SetActive(Subbutton.gameObject, false);
            }
            if (mainStat != null)
                ActiveGameObjectManager.Instance.SetActive(mainStat.gameObject, false);
        }

        public override void OnReset()
        {
            if (Subbutton)
            {
                Subbutton.onClick.RemoveAllListeners();
                ActiveGameObjectManager.Instance.SetActive(Subbutton.gameObject, false);
                ActiveGameObjectManager.Instance.SetActive(SelectedSpriteHolder.gameObject, false);
            }

            // ColorImage is hidden only when the button has an image, and that image's tint goes
            // back to white.
            if (Button.image != null)
            {
                ActiveGameObjectManager.Instance.SetActive(ColorImage.gameObject, false);
                Button.image.color = Color.white;
            }

            if (mainStat != null)
            {
                ActiveGameObjectManager.Instance.SetActive(mainStat.gameObject, false);
            }

            if (itemLevel != null)
            {
                ActiveGameObjectManager.Instance.SetActive(itemLevel.gameObject, false);
            }

            if (SubImage)
            {
                ActiveGameObjectManager.Instance.SetActive(SubImage.gameObject, false);
            }
            
            if(GoldenFrame)
            {
                ActiveGameObjectManager.Instance.SetActive(GoldenFrame, false);
            }

            // Also hides the empty-preset cross.
            SetItemAsDefault(false);
        }

        /// <summary>
        /// Toggles the cross that marks an empty preset slot; does nothing when no cross is
        /// assigned.
        /// </summary>
        public void SetItemAsDefault(bool enable)
        {
            if (EmptyPresetCross)
            {
                ActiveGameObjectManager.Instance.SetActive(EmptyPresetCross, enable);
            }
        }
        
        public override void Setup(UserItem item, Game.Showcase.ShowcaseEvent showcase)
        {
            // Stays None when no showcase is given, and the golden frame is then left as it was.
            DresscodeMatch match = DresscodeMatch.None;
            if(showcase != null)
            {
                // An item whose main stat is not in the dress code is graded Low without asking
                // ShowcaseHelper.
                bool statMatchesDress = System.Array.Exists(showcase.DressCode, x => x == item.ItemTemplate.MainStat);

                if (statMatchesDress)
                {
                    match = ShowcaseHelper.GetMatch(item, showcase.EventLevel);
                }
                else
                {
                    match = DresscodeMatch.Low;
                }

                // The golden frame appears only for a Super match.
                ActiveGameObjectManager.Instance.SetActive(GoldenFrame, match == DresscodeMatch.Super);
            }

            // Only clothing gets its level and main stat filled in; other groups keep whatever
            // those displays held.
            if (item.ItemTemplate.Group == ItemGroup.Clothing)
            {    
                itemLevel.SetLevel(item.ItemData.CurrentLevel, match);
                mainStat.SetMainStat(item.ItemTemplate.MainStat, match);   
            }
        }

        /// <summary>
        /// Chooses which optional parts are visible for the given dressup screen; unlisted types
        /// change nothing.
        /// </summary>
        public void DressupSetup(System.Action<UserItem> openInfo, DressupType typeOfDressup)
        {
            switch (typeOfDressup)
            {
                case DressupType.Apartment:
                    // In the apartment, the sub button opens item info and reads AssignedUserItem
                    // at tap time; with no callback the sub button is left as it was.
                    if (openInfo != null)
                    {
                        Game.ActiveGameObjectManager.Instance.SetActive(Subbutton.gameObject, true);
                        Subbutton.onClick.AddListener(() => openInfo(AssignedUserItem));
                    }
                    // Continues into the studio case, so the apartment also shows level and main
                    // stat.
                    goto case DressupType.Studio;

                // Onboarding hides the sub button, level and main stat.
                case DressupType.Onboarding:
                    Game.ActiveGameObjectManager.Instance.SetActive(Subbutton.gameObject, false);
                    Game.ActiveGameObjectManager.Instance.SetActive(mainStat.gameObject, false);
                    Game.ActiveGameObjectManager.Instance.SetActive(itemLevel.gameObject, false);
                    break;

                case DressupType.Studio:
                case DressupType.Showcase:
                    Game.ActiveGameObjectManager.Instance.SetActive(itemLevel.gameObject, true);
                    Game.ActiveGameObjectManager.Instance.SetActive(mainStat.gameObject, true);
                    break;

                default:
                    break;
            }
        }
    }
}
