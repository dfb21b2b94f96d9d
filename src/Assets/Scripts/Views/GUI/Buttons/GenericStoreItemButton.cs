/*
 * Store button for an item template, priced for buying or, on tailor buttons, for upgrading an
 * item the player already owns. Setup searches the local player's wardrobe for any item of the
 * template. An owned item on a tailor button goes through UpgradeSetup with its current level;
 * everything else goes through BuySetup with the template level. That level is then graded against
 * an optional showcase dress code and passed with the match to the level, main stat and golden
 * frame displays. OnReset hides the lock, sub image and upgrade badge and removes click listeners
 * before reuse.
 */
using Backend.Assets;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
    public class GenericStoreItemButton : GenericButton
    {
        [SerializeField]
        protected GUIMainStat mainStat;
        [SerializeField]
        protected GUITextAndImage storeButtonText;
        [SerializeField]
        protected GUIItemLevel itemLevel;

        [SerializeField]
        protected GameObject lockedOverlay;
        [SerializeField]
        protected Text unlockedLevelText;
        [SerializeField]
        protected GameObject upgradeImage;
        [SerializeField]
        protected GUIItemId itemId;
        [SerializeField]
        protected GameObject goldenFrame;

        /// <summary>
        /// A button counts as a tailor button only when its upgrade badge is assigned.
        /// </summary>
        public bool IsTailorItem 
        {
            get
            {
                return upgradeImage != null;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Setup(UserItem item, Game.Showcase.ShowcaseEvent showcase)
        {
            ItemTemplate template = item.ItemTemplate;
            // The wardrobe entry, if there is one, decides ownership and the shown level, rather
            // than the passed item.
            UserItem userItem = Users.UserManager.LocalPlayer.Wardrobe.GetAnyItemByItemTemplate(template);

            DresscodeMatch match = DresscodeMatch.None;           
            int showLevel = 0;
            if (userItem != null && IsTailorItem)
            {
                showLevel = userItem.ItemData.CurrentLevel;
                UpgradeSetup(userItem);
            }
            else
            { 
                showLevel = item.ItemTemplate.Level;
                BuySetup(template, userItem != null);
            }

            // Unlike the item button, a stat outside the dress code leaves the match at None
            // instead of Low, and the match is computed from the level alone.
            bool statMatchesDress = showcase != null && System.Array.Exists(showcase.DressCode, x => x == template.MainStat);
            if (showcase != null && statMatchesDress)
            {
                match = ShowcaseHelper.GetMatch(showLevel, showcase.EventLevel);
            }

            // itemId is optional.
            if (itemId != null)
            {
                itemId.SetId(template.Id);
            }

            // Hidden whenever there is no Super match, including when no showcase is given.
            ActiveGameObjectManager.Instance.SetActive(goldenFrame, match == DresscodeMatch.Super);
            itemLevel.SetLevel(showLevel, match);
            mainStat.SetMainStat(template.MainStat, match);
        }

        /// <summary>
        /// Fills the price text only while it is still empty, so text set earlier keeps priority;
        /// Reset clears it for reuse.
        /// </summary>
        void UpgradeSetup(UserItem item)
        {
            bool isUpgradable = item.IsUpgradable(Users.UserManager.LocalPlayer.Stats.FameLevel);
            if (isUpgradable)
            {
                ActiveGameObjectManager.Instance.SetActive(upgradeImage, true);

                if (string.IsNullOrEmpty(ButtonText.text))
                {
                    // An upgradable item shows its upgrade cost and the badge.
                    ButtonText.text = GUIHelper.GetCurrencyAndCost(item);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ButtonText.text))
                {
                    // An item that cannot be upgraded at the current fame level shows the owned
                    // label and no currency icon.
                    ButtonText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_owned;
                }

                ActiveGameObjectManager.Instance.SetActive(upgradeImage, false);
            }

            // Upgradable items always get the coin icon here, since gems is passed as false.
            SetIconImage(false, !isUpgradable);
        }

        void BuySetup(ItemTemplate template, bool ownsItem)
        {
            bool hasGemCost = template.Gems != 0;
            // The sub image shows only when the unlock level equals the current fame level exactly
            // and the item is not owned. Unlock 5 at fame 5 shows it; at fame 6 it does not.
            bool atlevel = (template.UnlockLevel == Users.UserManager.LocalPlayer.Stats.FameLevel);

            ActiveGameObjectManager.Instance.SetActive(SubImage.gameObject, atlevel && !ownsItem);
            SetIconImage(hasGemCost, false);
            SetLevelLock(template.UnlockLevel);
            // Owned items stay visible but cannot be tapped.
            Button.interactable = !ownsItem;
        }

        public void SetLevelLock(int unlockLevel)
        {
            // Same lock rule as GenericButtonLevelLock: locked only when the unlock level is above
            // the fame level, and a tap then shows a message instead.
            if (unlockLevel > Users.UserManager.LocalPlayer.Stats.FameLevel)
            {
                ActiveGameObjectManager.Instance.SetActive(lockedOverlay, true);
                unlockedLevelText.text = "LV. " + unlockLevel.ToString();
                Button.onClick.RemoveAllListeners();
                Button.onClick.AddListener(() => MessagePopup.Create(string.Format(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_lookSlotLocked_desc, unlockLevel), 5f));
            }
        }

        /// <summary>
        /// disableImage wins over gems: the icon is removed and the text repositioned. Otherwise a
        /// gem or coin icon is set.
        /// </summary>
        public void SetIconImage(bool gems, bool disableImage)
        {
            if (disableImage)
            {
                storeButtonText.DisableImageAndPositionText();
                return;
            }

            storeButtonText.SetImage(gems ? ResourceType.Gems : ResourceType.Coins);
            storeButtonText.SetPositionAndScale();
        }

        public override void OnReset()
        {
            base.OnReset();

            // Both branches hide the sub image and lock overlay; only tailor buttons also have an
            // upgrade badge to hide.
            if (IsTailorItem)
            {
                ActiveGameObjectManager.Instance.SetActive(upgradeImage, false);
                ActiveGameObjectManager.Instance.SetActive(SubImage.gameObject, false);
                ActiveGameObjectManager.Instance.SetActive(lockedOverlay, false);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(SubImage.gameObject, false);
                ActiveGameObjectManager.Instance.SetActive(lockedOverlay, false);
            }
            Button.onClick.RemoveAllListeners();
        }
    }
}
