/*
 * Builds the shared BuyItem popup in several modes: buying or upgrading an owned item, buying a
 * look preset, recycling an item and buying an avatar item. Each static factory asks PopupManager
 * for the popup, fills MainText, Button1Text and the level or owned labels, and toggles which
 * child objects show. Some factories also spawn a preview asset or a color swatch into one of the
 * image parents. Spawned objects are kept in presetButton and uiItemButton so Shutdown can despawn
 * them. Upgrades chain: each Button1 click pays currentCost and advances LevelsToUpgrade, then
 * either prices the next level or switches the popup to its owned or out-of-cash text.
 */
using Backend.Assets;
using Backend.Collections;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
    public class BuyPopup : BasicPopup
    {
        /// <summary>
        /// Color swatch spawned only for color presets; Shutdown despawns it.
        /// </summary>
        private ColorButton presetButton;
        public Text ItemLevelText;
        /// <summary>
        /// Number of upgrades paid while this popup is open. It is added to the item's stored level
        /// to get the level offered next.
        /// </summary>
        public int LevelsToUpgrade { get; private set; }
        public GUIMainStat MainStat;
        public RectTransform CircleParent;
        public GameObject ItemInfo;
        public Image BackgroundImage;
        public RectTransform ImageParent;
        public Text OwnedText;
        public Image PresetBackgroundImage;
        public RectTransform PresetImageParent;
        /// <summary>
        /// True when the popup was opened with a dresscode match other than None. Together with
        /// CurrentEventLevel, it decides whether later upgrades recompute the main stat's match.
        /// </summary>
        public bool inActiveDresscode;
        /// <summary>
        /// Alpha used by the item buy and upgrade popup; the preset, recycle and avatar popups set
        /// the background alpha to 0 instead.
        /// </summary>
        public float BackgroundAlpha = 0.7f;
        /// <summary>
        /// Preview asset spawned by the preset, recycle and avatar factories; Shutdown despawns it.
        /// </summary>
        private UIAsset uiItemButton;

        /// <summary>
        /// CreateBuyItemPopup sets this to -1, so the event check in UpdateOnUpgrade only applies
        /// once a caller stores a real level here after creation.
        /// </summary>
        public int CurrentEventLevel;
        /// <summary>
        /// Price of the upgrade step on offer. UpdateOnUpgrade charges it on each click and then
        /// replaces it with the following level's price.
        /// </summary>
        private int currentCost;

        /// <summary>
        /// Chooses one of three layouts. itemsOwned 0 shows a purchase, a nonzero cost shows an
        /// upgrade at that price, and cost 0 on an owned item shows the owned label and level with
        /// no button. For example, itemsOwned 1 and cost 300 takes the upgrade branch at the item's
        /// current level.
        /// </summary>
        public static BuyPopup CreateBuyItemPopup(UserItem item, int itemsOwned, int cost,
                                                  DresscodeMatch match = DresscodeMatch.None)
        {
            // Local delegate so the helper methods and the upgrade closure can toggle objects
            // through ActiveGameObjectManager.
            var SetActive = new Action<GameObject, bool>(ActiveGameObjectManager.Instance.SetActive);

            var popup = PopupManager.Instance.CreatePopup(PopupType.BuyItem) as BuyPopup;

            SetActive(popup.ItemInfo, true);
            SetActive(popup.PresetImageParent.gameObject, false);
            popup.SetBackgroundAlpha(popup.BackgroundAlpha);

            if (itemsOwned == 0)
            {
                SetupForPurchase(item, popup);
                ShowButtonAndText(SetActive, popup, true);
            }
            else if (cost != 0)
            {
                SetupForUpgrade(popup, cost, item.ItemData.CurrentLevel);
                ShowButtonAndText(SetActive, popup, true);
                popup.currentCost = cost;

                // The upgrade handler replaces Button1's listeners only when the player can pay
                // the first step.
                if (UserManager.LocalPlayer.HasCash(cost))
                {
                    popup.Button1.onClick.RemoveAllListeners();
                    // The closure captures item, itemsOwned and popup, so repeated clicks keep
                    // advancing the same popup's LevelsToUpgrade.
                    popup.Button1.onClick.AddListener(() => UpdateOnUpgrade(item, itemsOwned, SetActive, popup));
                }
            }
            else
            {
                ShowButtonAndText(SetActive, popup, false);
                popup.OwnedText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_owned;
                popup.ItemLevelText.text = string.Format("{0}", item.ItemData.CurrentLevel);
            }

            // The incoming match colors the main stat; UpdateOnUpgrade may replace it for later
            // levels.
            popup.MainStat.SetMainStat(item.ItemTemplate.MainStat, match);

            popup.inActiveDresscode = match != DresscodeMatch.None;

            //-1 on no event level, otherwise a positive number
            popup.CurrentEventLevel = -1;

            return popup;
        }

        /// <summary>
        /// Runs on each upgrade click. It charges currentCost, then takes the stored level plus
        /// LevelsToUpgrade as the next level. If that level is affordable and below both fame level
        /// plus UpgradeLevelCap and MaxLevel, the popup offers it; otherwise the button hides and
        /// OwnedText reads owned or not enough cash. Example: stored level 4, the first click makes
        /// LevelsToUpgrade 1 and nextLevel 5; with fame level 10 and a cap of 3, 5 &lt; 13, so
        /// level 5 is offered if affordable.
        /// </summary>
        private static void UpdateOnUpgrade(UserItem item, int itemsOwned, Action<GameObject, bool> SetActive,
                                            BuyPopup popup)
        {
            // Incremented before nextLevel is computed, so nextLevel is the level after the one
            // just paid for.
            popup.LevelsToUpgrade++;

            var player = UserManager.LocalPlayer;
            // The current step is paid before the next step is evaluated.
            player.RemoveCash(popup.currentCost);

            var playerLvl = player.Stats.FameLevel;
            var nextLevel = item.ItemData.CurrentLevel + popup.LevelsToUpgrade;
            var nextLevelUpgradeCost = ItemHelper.CalculateUpgradeCost(playerLvl, nextLevel);

            var hasCash = player.HasCash(nextLevelUpgradeCost);

            if (hasCash &&
                nextLevel < playerLvl + DynamicGameSettings.ItemSettings.UpgradeLevelCap &&
                nextLevel < DynamicGameSettings.PlayerSettings.MaxLevel)
            {
                popup.currentCost = nextLevelUpgradeCost;
                SetupForUpgrade(popup, nextLevelUpgradeCost, nextLevel);
                // The main stat's match is recomputed for the new level only when both an event
                // level and an active dresscode are set.
                if (popup.CurrentEventLevel != -1 && popup.inActiveDresscode)
                {
                    //Show warning if its a maxed out event item
                    popup.MainStat.SetMainStat(item.ItemTemplate.MainStat,
                                               ShowcaseHelper.GetMatch(nextLevel, popup.CurrentEventLevel));
                }
            }
            else
            {
                ShowButtonAndText(SetActive, popup, false);
                popup.ItemLevelText.text = string.Format("{0}", nextLevel);
                // Stopping with enough cash means a level limit was reached, so the item shows as
                // owned; otherwise an out-of-cash spending metric is raised.
                if (hasCash)
                {
                    popup.OwnedText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_owned;
                }
                else
                {
                    popup.OwnedText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_notEnoughCash;

                    EventManager.Instance.Trigger(new SpendingMetric(Spending.OutOfCash_Upgrade));
                }
            }
        }

        /// <summary>
        /// Shows the cash price followed by the cash icon quad tag, the level being offered and the
        /// upgrade button label.
        /// </summary>
        private static void SetupForUpgrade(BuyPopup popup, int cashCost, int level)
        {
            popup.MainText.text = cashCost + "<quad class=\"cash\">";
            popup.ItemLevelText.text = string.Format("{0}", level);
            popup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_upgrade;
        }

        /// <summary>
        /// Shows the template's base level, not the item's current level; this is only reached when
        /// itemsOwned is 0.
        /// </summary>
        private static void SetupForPurchase(UserItem item, BuyPopup popup)
        {
            popup.MainText.text = GUIHelper.GetCurrencyAndCost(item);
            popup.ItemLevelText.text = string.Format("{0}", item.ItemTemplate.Level);
            popup.Button1Text.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_buy;
        }

        /// <summary>
        /// OwnedText is shown exactly when Button1 and MainText are hidden, and the reverse.
        /// </summary>
        private static void ShowButtonAndText(Action<GameObject, bool> SetActive, BuyPopup popup, bool show)
        {
            SetActive(popup.OwnedText.gameObject, !show);
            SetActive(popup.Button1.gameObject, show);
            SetActive(popup.MainText.gameObject, show);
        }

        /// <summary>
        /// A color preset gets a spawned color swatch and no preview image. Any other preset gets a
        /// preview asset spawned under PresetImageParent, with a skin-tone background for face
        /// parts. The price is in gems and the background is made transparent.
        /// </summary>
        public static BuyPopup CreateBuyPresetPopup(PresetTemplate preset)
        {
            var SetActive = new Action<GameObject, bool>(ActiveGameObjectManager.Instance.SetActive);

            BuyPopup popup = PopupManager.Instance.CreatePopup(PopupType.BuyItem) as BuyPopup;

            popup.MainText.text = preset.Cost + "<quad class=\"gems\">";
            popup.Button1Text.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_buy;

            if (preset.IsAColorPreset())
            {
                popup.SpawnColorButton(preset);

                SetActive(popup.ItemInfo, false);
                SetActive(popup.PresetImageParent.gameObject, false);
            }
            else
            {
                SetActive(popup.ItemInfo, false);
                SetActive(popup.PresetImageParent.gameObject, true);

                var userPresets = UserManager.LocalPlayer.ActiveLookSlot.PresetData;
                var bType = MeshAssetUtility.ItemTypeToMeshTemplateType(preset.Type, preset.SubType);
                Color targetColor;
                // Face-part presets get a background in the player's skin tone, but only when a
                // lerped skin color can be obtained.
                if (Array.Exists(MeshAssetUtility.FaceParts(), x => x == bType) &&
                    GUIHelper.TryGetLerpedSkinColor(userPresets, out targetColor))
                {
                    popup.PresetBackgroundImage.color = targetColor;
                }

                var templateOffset = userPresets.GetColorPreset(preset.Type, preset.SubType);

                // Example: type Hair, id 7 and color offset 2 give the asset name Hair.Preset7:2.
                var assetName = string.Format("{0}.Preset{1}:{2}", preset.Type, preset.Id, templateOffset);

                UIAsset uiAsset = GUIHelper.CreateUIItem(assetName, null, popup.PresetImageParent, popup.PresetImageParent.parent as RectTransform);

                if (uiAsset != null)
                {
                    popup.uiItemButton = uiAsset;
                    // Moved to the end of the sibling list so it draws above its siblings.
                    popup.uiItemButton.gameObject.transform.SetAsLastSibling();
                }
            }

            popup.SetBackgroundAlpha(0);

            // ItemInfo ends up hidden in both branches.
            ActiveGameObjectManager.Instance.SetActive(popup.ItemInfo, false);

            return popup;
        }

        /// <summary>
        /// Keeps the tint white and changes only the opacity.
        /// </summary>
        public void SetBackgroundAlpha(float alpha)
        {
            BackgroundImage.color = new Color(1, 1, 1, alpha);
        }

        /// <summary>
        /// Despawns the swatch and the preview asset this popup spawned, then runs the base
        /// shutdown. The preview check uses Unity's object truthiness, so a destroyed asset is
        /// skipped.
        /// </summary>
        public override void Shutdown()
        {
            if (presetButton != null)
            {
                GUIManager.Instance.DespawnButton(presetButton);
            }
            if ( uiItemButton )
                AssetManager.Instance.DespawnAsset(uiItemButton);
            base.Shutdown();
        }

        /// <summary>
        /// Places the swatch in ImageParent at ItemInfo's anchors and position. With one visible
        /// color, SubImage is filled fully. If a second color with nonzero alpha exists,
        /// SecondaryImage is filled with the first color at full opacity and SubImage shows the
        /// second color at half fill, splitting the swatch.
        /// </summary>
        private void SpawnColorButton(PresetTemplate preset)
        {
            presetButton = GUIManager.Instance.SpawnColorButton() as ColorButton;

            presetButton.transform.SetParent(ImageParent, false);

            var buttonRect = presetButton.transform as RectTransform;
            var infoRect = ItemInfo.transform as RectTransform;

            buttonRect.anchorMin = infoRect.anchorMin;
            buttonRect.anchorMax = infoRect.anchorMax;
            buttonRect.anchoredPosition = infoRect.anchoredPosition;

            GUIHelper.SetupGenericButton(presetButton, string.Empty, null, showImage: true);
            presetButton.CurrentPreset = preset;

            presetButton.SubImage.enabled = true;
            presetButton.SubImage.color = preset.Colors[0];

            if (preset.Colors.Length > 1 && preset.Colors[1].a > 0)
            {
                presetButton.SecondaryImage.enabled = true;
                var secondaryImage = preset.Colors[0];
                secondaryImage.a = 1;
                presetButton.SecondaryImage.color = secondaryImage;

                presetButton.SubImage.color = preset.Colors[1];

                presetButton.SecondaryImage.fillAmount = 1;
                presetButton.SubImage.fillAmount = 0.5f;
            }
            else
            {
                presetButton.SecondaryImage.enabled = false;
                presetButton.SubImage.fillAmount = 1;
            }

            ActiveGameObjectManager.Instance.SetActive(presetButton.SelectedImage.gameObject, true);
        }

        /// <summary>
        /// The recycle reward uses gems when the template has any, otherwise cash, scaled by
        /// RecycleMultiplier and rounded. Example: 0 gems, 200 cash and a multiplier of 0.25 give
        /// 50 with the cash icon.
        /// </summary>
        public static BuyPopup CreateRecyclePopup(UserItem item, Action<UserItem> recycleCallback)
        {
            var SetActive = new Action<GameObject, bool>(ActiveGameObjectManager.Instance.SetActive);

            BuyPopup popup = PopupManager.Instance.CreatePopup(PopupType.BuyItem, false) as BuyPopup;

            bool isGems = item.ItemTemplate.Gems > 0;
            var reward = isGems ? item.ItemTemplate.Gems : item.ItemTemplate.Cash;
            var icon = isGems ? "<quad class=\"gems\">" : "<quad class=\"cash\">";
            var recycleValue = MathUtility.RoundToInt(reward * DynamicGameSettings.ItemSettings.RecycleMultiplier);

            popup.MainText.text = string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_recycleReward,
                                                recycleValue + icon);

            popup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_recycle;
            // Button1 only forwards the item; the callback does the recycling.
            popup.Button1.onClick.AddListener(() => recycleCallback(item));

            SetActive(popup.ItemInfo, false);

            // The preset background is hidden, so the item preview shows over a transparent popup.
            SetActive(popup.PresetBackgroundImage.gameObject, false);
            SetActive(popup.PresetImageParent.gameObject, true);

            popup.SetBackgroundAlpha(0);

            UIAsset uiAsset = GUIHelper.CreateUIItem(item, popup.PresetImageParent);

            if (uiAsset != null)
            {
                popup.uiItemButton = uiAsset;
                popup.uiItemButton.gameObject.transform.SetAsLastSibling();
            }

            return popup;
        }

        /// <summary>
        /// Checks gems first. If the player is short, it calls cancelCallback, opens the
        /// out-of-gems popup and returns null, so callers must handle a null result. On Button1,
        /// the template is added to the wardrobe, the gems are removed and onBuyCallback receives
        /// the wardrobe's last item; a background tap calls cancelCallback.
        /// </summary>
        public static BuyPopup CreateBuyAvatarPopup(UserItem item, Action<UserItem> onBuyCallback, Action cancelCallback)
        {
            var player = UserManager.LocalPlayer;
            if (!player.HasGems(item.ItemTemplate.Gems))
            {
                cancelCallback();
                OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Item);
                return null;
            }

            var SetActive = new Action<GameObject, bool>(ActiveGameObjectManager.Instance.SetActive);

            BuyPopup popup = PopupManager.Instance.CreatePopup(PopupType.BuyItem) as BuyPopup;

            popup.MainText.text = GUIHelper.GetCurrencyAndCost(item);
            popup.Button1Text.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_buy;
            popup.Button1.onClick.AddListener(() =>
            {
                player.Wardrobe.AddItem(item.ItemTemplate);
                player.RemoveGems(item.ItemTemplate.Gems);
                onBuyCallback(player.Wardrobe.GetLastItem());
            });

            popup.BackgroundButton.onClick.AddListener(() =>
            {
                cancelCallback();
            });

            SetActive(popup.ItemInfo, false);

            SetActive(popup.PresetImageParent.gameObject, true);

            // The preview name is the template name followed by the player's hair color preset for
            // sub-type 0.
            var assetName = item.ItemTemplate.Name + UserManager.LocalPlayer.ActiveLookSlot.PresetData.GetColorPreset(ItemType.Hair, 0);

            UIAsset uiAsset = GUIHelper.CreateUIItem(assetName, null, popup.PresetImageParent, popup.PresetImageParent.parent as RectTransform);

            if (uiAsset != null)
            {
                popup.uiItemButton = uiAsset;
                popup.uiItemButton.gameObject.transform.SetAsLastSibling();
            }

            popup.SetBackgroundAlpha(0);

            ActiveGameObjectManager.Instance.SetActive(popup.ItemInfo, false);

            return popup;
        }
    }
}
