/*
 * Runs the avatar editor screen on top of the shared customization base. The base OnEnter calls
 * the AddBaseCategories override, which builds Face, Hair and Body buttons; each one rebuilds the
 * bottom bar with its own subcategory buttons. Face and hair subcategories fill the item scroll
 * view through FillCategory, and body subcategories list presets through FillBodyCategory. The
 * inherited currentCategory and currentSubCategory record what is shown, so a repeated click on
 * the same subcategory is skipped. The back button listener is switched between GoToApartment and
 * AddBaseCategories as the user moves between levels.
 */
using System;
using System.Collections.Generic;
using Backend.Assets;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Widgets;
using Fashionista.Onboarding;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using I2.Loc;
using UnityEngine.Events;

namespace Fashionista.States
{
    public class AvatarCustomizationState : CustomizationState
    {
        /// <summary>
        /// The base call must come first: it creates customizationWidget and the bottom bar, and it
        /// runs this class's AddBaseCategories before the onboarding setup uses the widget.
        /// </summary>
        public override void OnEnter(StateParams stateParams)
        {
            base.OnEnter(stateParams);
            
            customizationWidget.SetUpOnboarding(firstStart, GoToDressingRoom);
            
            EventManager.Instance.Trigger(new ScreenChange(Metrics.Screens.Apartment_DressingRoom));
        }

        /// <summary>
        /// Passed to the widget's onboarding setup as a callback. It opens DressUpState in
        /// onboarding mode with the other three parameters left null, then reports an Apartment
        /// button click with the value 2.
        /// </summary>
        private void GoToDressingRoom()
        {
            CreateAndChangeState("DressUpState", new DressUpState.Params(DressupType.Onboarding, null, null, null));
            EventManager.Instance.Trigger(new ButtonClicked(Game.ButtonType.Apartment, 2));
        }

        protected override void FillCategory(ItemType category, int subCategory, bool keepScrollPosition = true)
        {
            // Both values must match to skip. Callers that need a forced refill reset
            // currentCategory first; BoughtItem sets it to None and -1, and AddFaceCategories and
            // AddHairCategory set it to None.
            if (currentCategory == category && subCategory == currentSubCategory)
                return;

            scrollView.Clear();
            // Redraws the now empty view at once, keeping the scroll offset only when the caller
            // asks for it.
            scrollView.ForceUpdate(keepScrollPosition);
            
            // The color button and widget are decided before the items are listed, so each
            // category switch starts with the color widget closed.
            SetupColorSelectionBasedOnTemplate(category, subCategory);
            var scrollItems = GUIHelper.PrepareBodyItemScrollView(category, subCategory, true);

            if (category == ItemType.Hair)
            {
                // Hair is ordered by ascending unlock level, so levels 5, 1 and 3 become 1, 3 and
                // 5. List.Sort is not stable, so items that share a level may appear in any order.
                scrollItems.Sort(delegate(UserItem x, UserItem y) { return x.ItemTemplate.UnlockLevel.CompareTo(y.ItemTemplate.UnlockLevel); });
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "EnteredHair"));
            }

            scrollView.ChangeItems(scrollItems,category, subCategory, false);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ScrollbarSpawned"));
            // The shown category is stored only after the view has been filled, so the guard above
            // compares against what is actually on screen.
            currentCategory = category;
            currentSubCategory = subCategory;
        }

        /// <summary>
        /// Handles only the three body subcategories. The guard compares the subcategory alone,
        /// because AddBodyCategories has already set currentCategory to Body.
        /// </summary>
        private void FillBodyCategory(ItemSubTypeBody category)
        {
            if ((int) category == currentSubCategory)
                return;

            // This is set before the fill because FillPoses and FillPresetColors read
            // currentSubCategory to look up their presets.
            currentSubCategory = (int)category;
            scrollView.Clear();
            
            switch (category)
            {
                case ItemSubTypeBody.Poses:
                    FillPoses();
                    // Poses and skin color put back the clothes from the assigned look slot, which
                    // undoes the ClearOutfit done by the underwear color tab.
                    customizationWidget.CurrentMeshDollAsset.SetOutfit(customizationWidget.CurrentMeshDollAsset.AssignedLookSlot.ClothOutfit.ToArray());
                    break;
                case ItemSubTypeBody.SkinColor:
                    FillPresetColors();
                    customizationWidget.CurrentMeshDollAsset.SetOutfit(customizationWidget.CurrentMeshDollAsset.AssignedLookSlot.ClothOutfit.ToArray());
                    break;
                case ItemSubTypeBody.UnderwearColor:
                    // The doll's outfit is cleared before the underwear colors are listed, and it
                    // stays cleared until another body tab restores it.
                    customizationWidget.CurrentMeshDollAsset.ClearOutfit();
                    FillPresetColors();
                    break;
                default:
                    break;
            }

            scrollView.ForceUpdate(true);
        }

        /// <summary>
        /// Lists the pose presets for the current category and subcategory. Tapping a pose calls
        /// AssignPose, and buying one goes through BuyPreset.
        /// </summary>
        private void FillPoses()
        {
            var presets = AssetPresetsManager.Instance.GetPresetItems(currentCategory, currentSubCategory);
            // On a first start only presets with a cost of zero are offered. For example, costs 0,
            // 50 and 0 leave two entries.
            if (firstStart)
            {
                var freePresets = new List<PresetTemplate>();
                for (int i = 0; i < presets.Count; ++i)
                {
                    if(presets[i].Cost == 0)
                        freePresets.Add(presets[i]);
                }

                presets = freePresets.AsReadOnly();
            }

            scrollView.SetupScrollView(presets, currentCategory, currentSubCategory, AssignPose, BuyPreset);
        }

        /// <summary>
        /// Saves the chosen pose on the active look slot under Body subtype 1, then shows the pose
        /// on the doll.
        /// </summary>
        private void AssignPose(int presetId)
        {
            customizationWidget.ShowColorWidget(false);
            
            var player = UserManager.LocalPlayer;
            var look = player.ActiveLookSlot as PlayerLookSlot;
            
            // The id is stored before the lookup below. A template that is not found still leaves
            // the id saved; only the pose change and the events are skipped.
            look.PresetData.SetItemPreset(ItemType.Body, 1, presetId);

            PresetTemplate presetItem;
            if (AssetPresetsManager.Instance.TryGetPresetItem(presetId, out presetItem, ItemType.Body, 1))
            {
                customizationWidget.CurrentMeshDollAsset.SetDollPose(presetItem.Pose);
                
                EventManager.Instance.Trigger(new ButtonClicked(Game.ButtonType.Customization, 1));
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "Assignment"));
            }

            scrollView.ForceUpdate(true);
        }

        /// <summary>
        /// Works like FillPoses, but passes true as the third lookup argument and uses
        /// AssignPresetColor for taps. It serves both skin color and underwear color, depending on
        /// currentSubCategory.
        /// </summary>
        private void FillPresetColors()
        {
            var presets = AssetPresetsManager.Instance.GetPresetItems(currentCategory, currentSubCategory, true);
            
            if (firstStart)
            {
                var freePresets = new List<PresetTemplate>();
                for (int i = 0; i < presets.Count; ++i)
                {
                    if(presets[i].Cost == 0)
                        freePresets.Add(presets[i]);
                }

                presets = freePresets.AsReadOnly();
            }

            scrollView.SetupScrollView(presets, currentCategory, currentSubCategory, AssignPresetColor, BuyPreset);
        }

        private void AssignPresetColor(int presetId)
        {
            var look = UserManager.LocalPlayer.ActiveLookSlot;
            // The preset is keyed by the current category and subcategory, which FillBodyCategory
            // has set to Body and the chosen color tab.
            look.PresetData.SetColorPreset(currentCategory, currentSubCategory, presetId);
            
            EventManager.Instance.Trigger(new ButtonClicked(Game.ButtonType.Customization, 1));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "Assignment"));
            
            // The doll's colors are reapplied from the whole preset data, not only from the entry
            // just changed.
            customizationWidget.CurrentMeshDollAsset.SetSkinColor(look.PresetData);
            scrollView.ForceUpdate(true);
        }

        /// <summary>
        /// Changes back button visibility only during a first start; otherwise the button is left
        /// as it is.
        /// </summary>
        private void SetBackbuttonOnbording(bool show)
        {
            if (firstStart)
            {
                ActiveGameObjectManager.Instance.SetActive(bottomScrollWidget.BackButton.gameObject, show);
            }
        }

        /// <summary>
        /// Only the Eyes and Eyebrows face subcategories and every hair subcategory get a color
        /// button. Every other case hides the button and returns before any color setup.
        /// </summary>
        private void SetupColorSelectionBasedOnTemplate(ItemType type, int subCategory)
        {
            customizationWidget.ShowColorWidget(false);
            switch (type)
            {
                case ItemType.Face:
                    switch ((ItemSubTypeFace)subCategory)
                    {
                        case ItemSubTypeFace.Eyes:
                        case ItemSubTypeFace.Eyebrows:
                            break;
                        default:
                            customizationWidget.ShowColorWidgetButton(false);
                            return;
                    }
                    break;
                case ItemType.Hair:
                    break;
                default:
                    customizationWidget.ShowColorWidgetButton(false);
                    return;
            }
            
            // The button is only turned on when it is currently off, so an already visible button
            // is not switched again.
            if(!customizationWidget.IsShowColorButtonEnabled())
                customizationWidget.ShowColorWidgetButton(true);
            
            // The widget is closed, and SetupColorWidget is passed as a callback to that call,
            // with OnColorChange as the handler for color changes.
            customizationWidget.ShowColorWidget(false, () => customizationWidget.SetupColorWidget(type, subCategory, OnColorChange, firstStart, true, false));
        }

        /// <summary>
        /// Builds the top level of the menu. It resets the scroll view to ItemType.None and hides
        /// both color controls before adding the three category buttons.
        /// </summary>
        protected override void AddBaseCategories()
        {
            bottomScrollWidget.Clear();
            scrollView.Clear();
            scrollView.ChangeItemType(null, ItemType.None);
            scrollView.ForceUpdate(false);
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "BaseCategories"));
            // Each button rebuilds its subcategory level and only then shows the back button. This
            // order matters, because the Add*Categories methods hide the button at their end.
            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Face, delegate
            {
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarCustomizationPicking"));
                scrollView.Clear();
                AddFaceCategories();
                customizationWidget.SetModelState(GUICustomizationWidget.WidgetState.Face);
                SetBackbuttonOnbording(true);
            },1);

            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Hair, delegate
            {
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarCustomizationPicking"));
                scrollView.Clear();
                AddHairCategory();
                customizationWidget.SetModelState(GUICustomizationWidget.WidgetState.Hair);
                SetBackbuttonOnbording(true);
            },2);

            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Body, delegate
            {
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarCustomizationPicking"));
                scrollView.Clear();
                AddBodyCategories();
                customizationWidget.SetModelState(GUICustomizationWidget.WidgetState.Body);
                SetBackbuttonOnbording(true);
            },0);
            
            // Face is the model state shown when the top level opens, even though the Body button
            // is added with index 0.
            customizationWidget.SetModelState(GUICustomizationWidget.WidgetState.Face);
            
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarCustomizationBase"));
            bottomScrollWidget.DisableFocusImage();
            // The sub-levels add AddBaseCategories to the back button, so it is removed here. In a
            // normal session the back button then leads to the apartment; on a first start it has
            // no listener.
            bottomScrollWidget.BackButton.onClick.RemoveListener(AddBaseCategories);
            if (!firstStart)
            {
                bottomScrollWidget.BackButton.onClick.AddListener(GoToApartment);
            }
            SetBackbuttonOnbording(false);
        }

        /// <summary>
        /// Sets currentSubCategory to -1 so the guard in FillBodyCategory lets the first Poses fill
        /// through.
        /// </summary>
        private void AddBodyCategories()
        {
            bottomScrollWidget.Clear();
            scrollView.Clear();
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            currentCategory = ItemType.Body;
            currentSubCategory = -1;

            var bodySubCategories = new[]
            {
                ItemSubTypeBody.Poses, ItemSubTypeBody.SkinColor, ItemSubTypeBody.UnderwearColor
            };
            for (var i = 0; i < bodySubCategories.Length; i++)
            {
                var category = bodySubCategories[i];
                // category is declared inside the loop body, so each lambda captures its own
                // value. The label key is built from the enum name, for example
                // "GUIGenericText/SkinColor".
                bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.Get("GUIGenericText/" + category.ToString()), () => FillBodyCategory(category), i);
            }

            // Poses is shown first, before the back button is pointed at the top level.
            FillBodyCategory(bodySubCategories[0]);
            
            bottomScrollWidget.BackButton.onClick.RemoveListener(GoToApartment);
            bottomScrollWidget.BackButton.onClick.AddListener(AddBaseCategories);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarBody"));
            
            SetBackbuttonOnbording(false);
        }

        private void AddFaceCategories()
        {
            bottomScrollWidget.Clear();
            scrollView.Clear();
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            // Setting None makes sure the FillCategory call below is not skipped by its
            // same-category guard.
            currentCategory = ItemType.None;

            var faceCategories = new[]
            {
                ItemSubTypeFace.Eyes, ItemSubTypeFace.Eyebrows, ItemSubTypeFace.Nose, ItemSubTypeFace.Mouth,
                ItemSubTypeFace.FaceShape
            };
            for (var i = 0; i < faceCategories.Length; i++)
            {
                // The subcategory is copied into a loop-local variable because the delegates run
                // later. If they captured i directly, they would all see its final value, one past
                // the last index.
                var subCategory = (int)faceCategories[i];
                bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.Get("GUIGenericText/" + faceCategories[i].ToString()), delegate {
                    FillCategory(ItemType.Face, subCategory, true);
                }, i);
            }
            
            // Binds the scroll view to Face and the first subcategory, with AssignItem and BuyItem
            // as callbacks, before FillCategory lists the items.
            scrollView.SetupScrollView(null, ItemType.Face, (int)faceCategories[0], false, AssignItem, BuyItem);
            FillCategory(ItemType.Face, (int)faceCategories[0], true);
            
            bottomScrollWidget.BackButton.onClick.RemoveListener(GoToApartment);
            bottomScrollWidget.BackButton.onClick.AddListener(AddBaseCategories);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarFace"));
            
            SetBackbuttonOnbording(false);
        }

        private void AddHairCategory()
        {
            bottomScrollWidget.Clear();
            scrollView.Clear();
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            currentCategory = ItemType.None;

            // The loop runs to this constant, not to the array length, so it must match the three
            // entries below.
            const int length = 3;
            var hairCategories = new[]
            {
                ItemSubTypeHair.Short, ItemSubTypeHair.Medium, ItemSubTypeHair.Long
            };
            for (var i = 0; i < length; i++)
            {
                var subCategory = (int)hairCategories[i];
                bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.Get("GUIGenericText/" + hairCategories[i].ToString()), delegate {
                    FillCategory(ItemType.Hair, subCategory, true);
                }, i);
            }

            // Same sequence as the face level: bind the scroll view to Hair with the item
            // callbacks, then fill the first subcategory, Short.
            scrollView.SetupScrollView(null, ItemType.Hair, (int)hairCategories[0], false, AssignItem, BuyItem);
            FillCategory(ItemType.Hair, (int)hairCategories[0], true);
            
            bottomScrollWidget.BackButton.onClick.RemoveListener(GoToApartment);
            bottomScrollWidget.BackButton.onClick.AddListener(AddBaseCategories);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AvatarHair"));
            
            SetBackbuttonOnbording(false);
        }
    }
}
