/*
 * Shared base for customization screens. OnEnter reads a first-start flag, creates the
 * customization widget and bottom bar, binds the scroll view to the player's active look slot, and
 * then calls the virtual AddBaseCategories so a subclass can build its menus. Purchases go through
 * a preview: BuyItem and BuyPreset show an edited JSON copy of the look slot on the doll and open
 * a popup, and RemovePreviewLookslot puts the real slot back. AssignItem changes the real outfit
 * and refreshes the doll and scroll view. OnExit releases what OnEnter set up and ends the
 * wardrobe event subscription.
 */
using Backend.Assets;
using Backend.Serialization;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Fashionista.Game;
using Fashionista.Onboarding;

namespace Fashionista.States
{
    public class CustomizationState: LocationState
    {
        /// <summary>
        /// Carries the first-start flag into OnEnter. Null or any other StateParams type gives
        /// false.
        /// </summary>
        public class Params : StateParams
        {
            public bool FirstStart;

            public Params(bool firstStart)
            {
                FirstStart = firstStart;
            }
        }
        
        /// <summary>
        /// When true, the back button gets no apartment listener, free presets are the only ones
        /// offered, and GoToApartment opens the apartment in its Void internal state.
        /// </summary>
        protected bool firstStart;
        protected GUICustomizationWidget customizationWidget;
        protected BottombarScrollView bottomScrollWidget;
        protected ItemType currentCategory;
        protected int currentSubCategory;
        /// <summary>
        /// The player's real look slot. Previews edit copies of it, and RemovePreviewLookslot
        /// restores the doll from it.
        /// </summary>
        protected PlayerLookSlot currentLookSlot;
        protected ButtonScrollView scrollView;
        
        /// <summary>
        /// Stores the color button's visibility from before a preview, so RemovePreviewLookslot can
        /// restore it.
        /// </summary>
        protected bool wasColorButtonShow;
        /// <summary>
        /// Makes RemovePreviewLookslot act only once per preview, although both popup outcomes and
        /// the color widget can call it.
        /// </summary>
        protected bool wasPreviewed;

        public override void OnEnter(StateParams stateParams)
        {
            var parameter = stateParams as Params;
            firstStart = parameter != null && parameter.FirstStart;
            
            // The widget must exist before SetupScrollView, because the scroll view handler is
            // read from its ItemWidget.
            customizationWidget = WidgetManager.CreateWidget("Customization", 2) as GUICustomizationWidget;

            bottomScrollWidget = BottombarScrollView.GetBottombar(this.gameObject, 2);
            bottomScrollWidget.Initialize(false);
            bottomScrollWidget.AddBackButtonSoundCallback();

            if (!firstStart)
            {
                bottomScrollWidget.BackButton.onClick.AddListener(GoToApartment);    
            }

            var player = UserManager.LocalPlayer;
            currentLookSlot = player.ActiveLookSlot as PlayerLookSlot;
            currentCategory = ItemType.None;
            
            customizationWidget.SetupModel(player.ActiveLookSlot);
            // The scroll view is set up before AddBaseCategories, because the subclass clears it
            // and changes its item type there.
            SetupScrollView();
            
            scrollView.SetLookSlot(player.ActiveLookSlot);
            AddBaseCategories();
            
            customizationWidget.ColorWidget.BackButton.onClick.AddListener(() => customizationWidget.ShowColorWidget(false));
            customizationWidget.ColorWidget.ShowButton.onClick.AddListener(() => customizationWidget.ShowColorWidget(true));
            
            customizationWidget.Setup(ParentStateAs<IngameState>());
            // Color previews from the color widget use the same copy-and-restore path as preset
            // purchases.
            customizationWidget.ColorWidget.PreviewColor = PreviewPreset;
            customizationWidget.ColorWidget.RemovePreview = RemovePreviewLookslot;
            
            // Every Subscribe here needs the matching Unsubscribe in OnExit, or updates would
            // reach a state that has exited.
            EventManager.Instance.Subscribe("WardrobeUpdated", OnWardrobeUpdate);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));
        }

        public override void OnExit()
        {
            scrollView.Reset();
            customizationWidget.Clear(false);
            BottombarScrollView.ReturnBottombar(gameObject);
            WidgetManager.DestroyAllWidgets();
            EventManager.Instance.Unsubscribe("WardrobeUpdated", OnWardrobeUpdate);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }
        
        /// <summary>
        /// An item button is spawned only to read its preferred layout size and is despawned right
        /// away. That size becomes the cell size in the scroll view settings.
        /// </summary>
        private void SetupScrollView()
        {
            var scrollViewWidget = customizationWidget.ItemWidget;
            scrollView = scrollViewWidget.ScrollViewHandler as ButtonScrollView;
                
            var itemButtonPrefab = GUIManager.Instance.SpawnItemButton();
            var item = itemButtonPrefab.GetComponent<LayoutElement>();
            GUIManager.Instance.DespawnButton(itemButtonPrefab);

            var scrollViewSettings = new ScrollViewSettings(scrollViewWidget.ContentTransform,
                scrollViewWidget.GetScrollRect.transform as RectTransform,
                new Vector2(item.preferredWidth, item.preferredHeight), Vector2.zero,1, false);
            scrollView.SetupScrollViewHandling(scrollViewWidget.GetScrollRect, scrollViewSettings);
            scrollView.SetupScrollView(null, ItemType.None, 0, false, AssignItem, BuyItem);
            scrollView.SetDollAsset(customizationWidget.CurrentMeshDollAsset);
        }

        /// <summary>
        /// Color collection changes rebuild the color widget for the current category. Item and
        /// look collection changes redraw the scroll view. Any other change type is ignored.
        /// </summary>
        private void OnWardrobeUpdate(EventBase e)
        {
            WardrobeUpdated wardrobeUpdate = e as WardrobeUpdated;
            switch (wardrobeUpdate.TypeOfChange)
            {
                case WardrobeChange.ColorCollection:
                    customizationWidget.SetupColorWidget(currentCategory, currentSubCategory, OnColorChange, firstStart, false, false);
                    break;
                case WardrobeChange.Items:
                case WardrobeChange.LookCollection:
                    scrollView.Clear();
                    scrollView.ForceUpdate(true);
                    break;
            }
        }

        protected void OnColorChange()
        {
            // Clears the widget, redraws the scroll view and reports a Customization button click
            // with the value 2.
            customizationWidget.Clear(true);

            scrollView.Clear();
            scrollView.ForceUpdate(true);
            
            EventManager.Instance.Trigger(new ButtonClicked(Game.ButtonType.Customization, 2));
        }

        /// <summary>
        /// Shows an avatar item on the doll without changing the player's look. For example, if the
        /// outfit has hair A and hair B is previewed, the copy drops A (the first entry with the
        /// same template type) and adds B.
        /// </summary>
        protected void PreviewItem(UserItem item)
        {
            wasPreviewed = true;
            wasColorButtonShow = customizationWidget.IsShowColorButtonEnabled();
            
            customizationWidget.ShowColorWidgetButton(false);
            customizationWidget.ShowColorWidget(false);

            UserLookSlot look = Backend.Serialization.JsonUtility.Copy(currentLookSlot);
            
            if (item.ItemTemplate.Group == ItemGroup.Avatar)
            {
                var nextLookOutfitList = new List<UserItem>(look.LookOutfit);

                var templateIndex = nextLookOutfitList.FindIndex(a => a.ItemTemplate.TemplateType == item.ItemTemplate.TemplateType);
                
                if (templateIndex != -1)
                {
                    nextLookOutfitList.RemoveAt(templateIndex);
                }
                
                nextLookOutfitList.Add(item);

                look = new UserLookSlot(look.Data, new UserOutfit(nextLookOutfitList), look.ClothOutfit);                
            }
            else
            {
                // A clothing item logs an error, and the unchanged copy is still put on the doll
                // below.
                Debug.LogError("[CustomizationState:PreviewItem] DOESN'T SUPPORT PREVIEW OF CLOTHITEMS");
            }
            
            customizationWidget.CurrentMeshDollAsset.SetLookSlot(look);
            customizationWidget.CurrentMeshDollAsset.SetLooks(look.LookOutfit.ToArray());
         }
        
        /// <summary>
        /// Color presets and item presets write to different entries in the copy. After that, only
        /// the mesh template type that the preset maps to is updated on the doll.
        /// </summary>
        protected void PreviewPreset(PresetTemplate presetItem)
        {
            wasPreviewed = true;
            wasColorButtonShow = customizationWidget.IsShowColorButtonEnabled();
            
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            
            var look = Backend.Serialization.JsonUtility.Copy(currentLookSlot);
            
            if (presetItem.IsAColorPreset())
            {
                look.PresetData.SetColorPreset(presetItem.Type, presetItem.SubType, presetItem.Id);
            }
            else
            {
                look.PresetData.SetItemPreset(presetItem.Type, presetItem.SubType, presetItem.Id);
            }
            
            customizationWidget.CurrentMeshDollAsset.SetLookSlot(look);
            customizationWidget.CurrentMeshDollAsset.UpdatePresetsOnMeshItem(MeshAssetUtility.ItemTypeToMeshTemplateType(presetItem.Type, presetItem.SubType));
        }
        
        /// <summary>
        /// Puts the doll back to the real look slot and body presets, and restores the color button
        /// as it was before the preview.
        /// </summary>
        protected void RemovePreviewLookslot()
        {
            if (!wasPreviewed)
                return;

            wasPreviewed = false;
            
            customizationWidget.ShowColorWidgetButton(wasColorButtonShow);
            
            customizationWidget.CurrentMeshDollAsset.SetLookSlot(currentLookSlot);
            customizationWidget.CurrentMeshDollAsset.SetLooks(currentLookSlot.LookOutfit.ToArray());
            customizationWidget.CurrentMeshDollAsset.SetBodyPresets();
        }

        /// <summary>
        /// The preview comes first, so the popup opens with the item already on the doll.
        /// BoughtItem runs after a purchase, and RemovePreviewLookslot is the popup's other
        /// callback.
        /// </summary>
        protected void BuyItem(UserItem item)
        {
            PreviewItem(item);
            BuyPopup.CreateBuyAvatarPopup(item, BoughtItem, RemovePreviewLookslot);
        }
        
        private void BoughtItem(UserItem item)
        {
            RemovePreviewLookslot();
            AssignItem(item);
            // The current category is saved and then reset, so that the subclass's same-category
            // guard does not skip this refill. For example, Hair with subcategory Short is saved,
            // reset to None and -1, and then listed again.
            var oldCategory = currentCategory;
            var oldSubCategory = currentSubCategory;
            currentCategory = ItemType.None;
            currentSubCategory = -1;
            FillCategory(oldCategory, oldSubCategory);
        }
        
        private void BuyPresetCallback(int id, bool boughtPreset)
        {
            // The preview is removed whatever the popup outcome. Only a purchase goes on to the
            // scroll view's stored preset callback with the id.
            RemovePreviewLookslot();
            if (boughtPreset)
            {
                scrollView.PresetCallback.Invoke(id);
            }
        }

        protected void BuyPreset(int id)
        {
            PresetTemplate presetTemplate;
            // An id with no preset template does nothing: there is no preview and no popup.
            if (AssetPresetsManager.Instance.TryGetPresetItem(id, out presetTemplate))
            {
                PreviewPreset(presetTemplate);
                
                GUIHelper.WantToBuyPresetPopup(presetTemplate, BuyPresetCallback, ParentStateAs<IngameState>());
            }    
        }
        
        /// <summary>
        /// Hooks for subclasses; both do nothing by default.
        /// </summary>
        protected virtual void AddBaseCategories() {}

        protected virtual void FillCategory(ItemType category, int subCategory, bool keepScrollPosition = true) {}

        /// <summary>
        /// Changes the real outfit in currentLookSlot, not a copy.
        /// </summary>
        protected void AssignItem(UserItem item)
        {
            customizationWidget.ShowColorWidget(false);
            
            var look = currentLookSlot.LookOutfit as PlayerOutfit;
            // An item that is already worn returns here, before the selection update and the
            // events.
            if (look.Contains(item))
            {
                Debug.LogFormat("[CustomizationState:AssignItem] Item already exists in lookoutfit, id: {0}", item.WardrobeID);
                return;
            }
            
            // When the outfit cannot take the item, it is only logged. The doll keeps its current
            // look, but the selection and events below still run.
            if (look.ReplaceByMeshTemplateType(item))
            {
                customizationWidget.CurrentMeshDollAsset.SetLooks(currentLookSlot.LookOutfit.ToArray());
                customizationWidget.CurrentMeshDollAsset.SetSkinColor(currentLookSlot.PresetData);
            }
            else
            {
                Debug.LogFormat("[CustomizationState:AssignItem] Lookoutfit didn't contain item but couldn't add it either, id: {0}", item.WardrobeID);
            }

            scrollView.UpdateSelected(item);
            
            EventManager.Instance.Trigger(new ButtonClicked(Game.ButtonType.Customization, 1));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "Assignment"));
        }

        protected void GoToApartment()
        {
            // On a first start the apartment opens in its Void internal state; otherwise it opens
            // in the Default state.
            CreateAndChangeState("ApartmentState", new ApartmentState.Params(firstStart ? ApartmentState.InternalState.Void : ApartmentState.InternalState.Default));
        }

        private void GoToWorld()
        {
            CreateAndChangeState("WorldState", null);
        }
    }
}
