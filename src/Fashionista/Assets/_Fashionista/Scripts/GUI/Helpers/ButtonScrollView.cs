/*
 * Drives a pooled, scrolling list of buttons for either user items (store stock or wardrobe
 * clothes) or preset templates, built on the base ScrollView. A SetupScrollView overload stores
 * the click callbacks, gives the base its create and destroy callbacks, and picks a State. When
 * the State changes or no buttons exist yet, ResetScrollview despawns the pool and spawns the kind
 * of button that State needs. ChangeItems or ChangeItemType then replaces the data list and
 * reports its count to the base. Buttons move between the inactiveButtons queue and the
 * activeButtons list, tagged with a SortId. When the last item is created, the list is sorted and
 * the selection highlight is refreshed from LookSlot or ClothOutfits.
 */
namespace Fashionista.GUI.Helpers
{
    #region Using Statements

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Backend.Assets;

    using Fashionista;
    using Fashionista.Assets;
    using Fashionista.Collections;
    using Fashionista.GUI.Buttons;
    using Fashionista.Game;
    using Fashionista.Game.Showcase;
    using Fashionista.States;
    using Fashionista.Users;

    using Foundation.GUI;

    #endregion

    public class ButtonScrollView : ScrollView
    {
        #region Properties
        /// <summary>
        /// Type and sub type of the list now shown; ChangeItems compares new values against these
        /// before overwriting them.
        /// </summary>
        public ItemType ItemType { get; private set; }
        public int SubItemType { get; private set; }
        public System.Action<UserItem> ItemCallback { get; private set; }
        public System.Action<int> PresetCallback { get; private set; }
        public System.Action<UserItem> BuyItemCallback { get; private set; }
        public System.Action<int> BuyPresetCallback { get; private set; }
        public bool IsStoreTailor { get; private set; }
        public System.Action<UserItem> OpenInfoCallback { get; private set; }

        public ShowcaseEvent Showcase { get; private set; }
        public DressupType TypeOfDressup { get; private set; }
        public UserLookSlot LookSlot { get; private set; }
        public MeshDollAsset DollAsset { get; private set; }
        public UserOutfit[] ClothOutfits { get; private set; }
        #endregion

        #region Non-Public Variables
        /// <summary>
        /// A button's SortId is its index into userItemsToShow for user items, but the preset's own
        /// SortId for presets.
        /// </summary>
        private List<UserItem> userItemsToShow = new List<UserItem>();
        private List<PresetTemplate> presetItemsToShow = new List<PresetTemplate>();

        /// <summary>
        /// Spawned buttons wait in inactiveButtons and move to activeButtons while shown.
        /// </summary>
        private List<GenericButton> activeButtons = new List<GenericButton>();
        private Queue<GenericButton> inactiveButtons = new Queue<GenericButton>();

        private ButtonScrollView.State currentState;
        /// <summary>
        /// True when the current item type maps to a doll body part; body items are highlighted one
        /// at a time instead of from the outfits.
        /// </summary>
        private bool bodyItems;
        private bool isStoreItems;
        private RectTransform leftOffset;
        #endregion

        /// <summary>
        /// Also refreshes the highlight from the new outfits, which does nothing until buttons
        /// exist.
        /// </summary>
        public void SetOutfit(UserOutfit[] outfit)
        {
            ClothOutfits = outfit;
            SetupSelectedOutfitItems();
        }

        public void SetLookSlot(UserLookSlot lookSlot)
        {
            LookSlot = lookSlot;
        }

        public void SetDollAsset(MeshDollAsset asset)
        {
            DollAsset = asset;
        }

        #region Public Functions
        #region Setup and Updating
        public void SetupScrollView(IEnumerable<UserItem> userItems, ItemType type, int subType, bool isStoreItems, System.Action<UserItem> itemCallback, System.Action<UserItem> buyCallback,
            bool isStoreTailor = false, System.Action<UserItem> openInfo = null, DressupType typeOfDressup = DressupType.None,  ShowcaseEvent showcase = null, RectTransform leftOffset = null)
        {
            // currentState starts as StoreItems, its zero value, so a first call with store items
            // relies on the empty-pool test below to trigger a reset.
            ButtonScrollView.State buttonState = (isStoreItems ? ButtonScrollView.State.StoreItems : ButtonScrollView.State.ClothItems);

            IsStoreTailor = isStoreTailor;
            this.leftOffset = leftOffset;
            ItemCallback = itemCallback;
            BuyItemCallback = buyCallback;
            this.isStoreItems = isStoreItems;
            OpenInfoCallback = openInfo;
            TypeOfDressup = typeOfDressup;
            Showcase = showcase;
            // These are the callbacks the base ScrollView is given for building and removing
            // buttons; the preset overload replaces them.
            createButtonCallback = CreateUserItemButton;
            destroyButtonCallback = DestroyUserItemButton;

            if (buttonState != currentState || (inactiveButtons.Count == 0 && activeButtons.Count == 0))
            {
                currentState = buttonState;
                // currentState is set first because SpawnButtons picks the button prefab from it.
                ResetScrollview();
            }

            ChangeItems(userItems, type, subType);
        }

        public void SetupScrollView(IEnumerable<PresetTemplate> presetItems, ItemType type, int subType, System.Action<int> presetCallback, System.Action<int> buyCallback)
        {
            ButtonScrollView.State buttonState = ButtonScrollView.State.PresetItems;

            PresetCallback = presetCallback;
            BuyPresetCallback = buyCallback;
            createButtonCallback = CreateItemPreset;
            destroyButtonCallback = InactivateItemPreset;

            if (buttonState != currentState || (inactiveButtons.Count == 0 && activeButtons.Count == 0))
            {
                currentState = buttonState;
                ResetScrollview();
            }

            // ChangeItemType may replace the create callback chosen above, depending on type and
            // sub type.
            ChangeItemType(presetItems, type, subType);
        }

        private void ResetScrollview()
        {
            // NumberOfElements is zeroed here; the real count reaches the base later through
            // UpdateScrollHandling in ChangeItems or ChangeItemType.
            ScrollViewSettings settings = currentScrollView;
            settings.NumberOfElements = 0;
            Reset();
            // Fills the inactive queue with numberOfItemsToShow buttons after Reset has despawned
            // the old ones.
            SpawnButtons(numberOfItemsToShow);
            SetupScrollViewHandling(scrollRect, settings);
        }

        public void ChangeItems(IEnumerable<UserItem> userItems, ItemType type, int subType = -1, bool forceResetPos = false)
        {
            // Clear the old Items
            Clear();

            userItemsToShow.Clear();
            if (userItems != null)
            {
                userItemsToShow.AddRange(userItems);
            }

            // The flag is true only when type and sub type equal the ones already shown and
            // forceResetPos is false. It must be computed before ItemType and SubItemType are
            // overwritten below. Example: while type A sub 2 is shown, calling with A, 2 passes
            // true and calling with A, 3 passes false.
            UpdateScrollHandling(userItemsToShow.Count, (type == ItemType && subType == SubItemType && !forceResetPos), leftOffset);

            ItemType = type;
            SubItemType = subType;
            bodyItems = false;

            // ItemType.All is never treated as body items; otherwise bodyItems is set when the
            // mapped mesh template type is one of the doll body parts.
            if (type != ItemType.All)
            {
                var meshType = MeshAssetUtility.ItemTypeToMeshTemplateType(type, subType);
                var bodyParts = MeshAssetUtility.DollBodyParts();
                for (int idx = 0; idx < bodyParts.Length; idx++)
                {
                    if (bodyParts[idx] == meshType)
                    {
                        bodyItems = true;
                        break;
                    }
                }
            }
        }

        public void ChangeItemType(IEnumerable<PresetTemplate> presetItems, ItemType type, int subtype = -1)
        {
            Clear();

            ItemType = type;
            SubItemType = subtype;

            presetItemsToShow.Clear();

            if (presetItems != null)
            {
                presetItemsToShow.AddRange(presetItems);
                // Presets are shown in ascending SortId order, not in the order given.
                presetItemsToShow.Sort((PresetTemplate x, PresetTemplate y) => x.SortId.CompareTo(y.SortId));
            }

            // Unlike ChangeItems, the position flag is always false and no left offset is passed.
            UpdateScrollHandling(presetItemsToShow.Count, false);

            // Body poses get doll preset buttons, and skin or underwear colors get color swatches.
            // Other body sub types keep whichever create callback was already set, and
            // ItemType.All clears it.
            if (type == ItemType.Body)
            {
                switch ((ItemSubTypeBody)subtype)
                {
                    case ItemSubTypeBody.Poses:
                        createButtonCallback = CreateDollPreset;
                        break;
                    case ItemSubTypeBody.SkinColor:
                    case ItemSubTypeBody.UnderwearColor:
                        createButtonCallback = CreateBodyColorPreset;
                        break;
                }
            }
            else if (type == ItemType.All)
            {
                createButtonCallback = null;
            }
            else
            {
                createButtonCallback = CreateItemPreset;
            }
        }

        /// <summary>
        /// Treats every active button as a GenericStoreItemButton, as spawned in the store state;
        /// buttons holding an item are set up again, with tailor buttons' text emptied first.
        /// </summary>
        public void UpdateButtonStoreInfo()
        {
            GenericStoreItemButton currButton = null;
            for (int idx = 0; idx < activeButtons.Count; idx++)
            {
                currButton = activeButtons[idx] as GenericStoreItemButton;
                if (currButton.AssignedUserItem != null)
                {
                    if (currButton.IsTailorItem)
                    {
                        currButton.ButtonText.text = string.Empty;
                    }
                    currButton.Setup(currButton.AssignedUserItem, Showcase);
                }
            }
        }

        public void UpdateSelected(UserItem item)
        {
            // Body items get one highlighted item. Other clothes highlight each button whose item
            // is in any of ClothOutfits, so the item argument is not used in that case.
            if (bodyItems)
            {
                SetupSelectedButton(item);
            }
            else
            {
                SetupSelectedOutfitItems();
            }
        }

        public void UpdateSelected(int id)
        {
            // Delegate equality matches when the create callback is this instance's
            // CreateUserItemButton, that is in user item mode, where preset ids do not apply.
            if (createButtonCallback == CreateUserItemButton)
            {
                return;
            }

            if (currentState == ButtonScrollView.State.PresetItems)
            {
                SetupSelectedButton(id);
            }
        }
        #endregion
        #region Spawning
        private void SpawnButtons(int numberOfButtons)
        {
            switch (currentState)
            {
                // Store lists spawn tailor buttons when IsStoreTailor is set and store buttons
                // otherwise; cloth and preset lists share the plain item button.
                case ButtonScrollView.State.StoreItems:
                    System.Func<GenericButton> previewSpawnCallback = Foundation.GUI.GUIManager.Instance.SpawnStoreItemButton;
                    if (IsStoreTailor)
                    {
                        previewSpawnCallback = Foundation.GUI.GUIManager.Instance.SpawnTailorItemButton;
                    }
                    ScrollViewHelper.SpawnItems<GenericButton>(inactiveButtons, numberOfButtons, previewSpawnCallback, InactiveContainer);
                    break;
                case ButtonScrollView.State.ClothItems:
                case ButtonScrollView.State.PresetItems:
                    ScrollViewHelper.SpawnItems<GenericButton>(inactiveButtons, numberOfButtons, Foundation.GUI.GUIManager.Instance.SpawnItemButton, InactiveContainer);
                    break;
            }
        }
        #endregion
        #region List functionality
        /// <summary>
        /// Moves a button from the queue into the visible container and tags it with sortId, which
        /// the destroy callbacks and selection use to find it again.
        /// </summary>
        private T GetAndAddToList<T>(Queue<T> queue, List<T> buttonList, int sortId) where T : GenericButton
        {
            T buttonFromList = ScrollViewHelper.GetAndAddToList<T>(queue, buttonList, currentScrollView.Container);
            buttonFromList.SortId = sortId;
            return buttonFromList;
        }

        private void CreateUserItemButton(int index, bool lastItem)
        {
            if (userItemsToShow.Count == 0)
            {
                return;
            }

            UserItem currentItem = userItemsToShow[index];
            // Defaults to a no-op, so items above the player's fame level do nothing when clicked.
            // Example: FameLevel 3 with UnlockLevel 5 keeps the no-op; at FameLevel 5 a wardrobe
            // item calls ItemCallback and any other item calls BuyItemCallback.
            System.Action<UserItem> callback = (UserItem a) => { };
            if (UserManager.LocalPlayer.Stats.FameLevel >= currentItem.ItemTemplate.UnlockLevel)
            {
                callback = ((currentItem.IsWardrobeItem) ? ItemCallback : BuyItemCallback);
            }

            // The SortId is the item's index in userItemsToShow, which DestroyUserItemButton
            // relies on.
            GenericButton button = GetAndAddToList<GenericButton>(inactiveButtons, activeButtons, index);
            switch (currentState)
            {
                case ButtonScrollView.State.StoreItems:
                    GenericStoreItemButton storeItemButton = button as GenericStoreItemButton;
                    GUIHelper.SetupStoreItemButton(button, () => callback(currentItem), currentItem, index, Showcase);
                    break;
                case ButtonScrollView.State.ClothItems:
                    GenericItemButton itemButton = button as GenericItemButton;
                    if (bodyItems)
                    {
                        GUIHelper.SetupBodyButton(itemButton, () => callback(currentItem), currentItem, index, DollAsset, LookSlot);
                    }
                    else
                    {
                        GUIHelper.SetupClothButton(itemButton, () =>
                        {
                            callback(currentItem);
                        }, currentItem, index, Showcase);
                        // Only non-body cloth buttons receive the info callback and dressup type.
                        itemButton.DressupSetup(OpenInfoCallback, TypeOfDressup);
                    }
                    break;
                default: break;
            }

            // The rest runs only once the base creates the last item.
            if (!lastItem)
                return;

            ScrollViewHelper.SortScrollViewTemplates<GenericButton>(activeButtons);
            // Store lists get no highlight; body items highlight the first listed item found in
            // LookSlot.LookOutfit.
            if (!isStoreItems)
            {
                if (!bodyItems)
                {
                    SetupSelectedOutfitItems();
                }
                else
                {
                    for (int idx = 0; idx < userItemsToShow.Count; idx++)
                    {
                        UserItem userItem = userItemsToShow[idx];
                        if (LookSlot.LookOutfit.Contains(userItem))
                        {
                            UpdateSelected(userItem);
                            break;
                        }
                    }
                }
            }
        }

        private void DestroyUserItemButton(int index)
        {
            if (userItemsToShow.Count == 0)
            {
                return;
            }

            // Finds the active button by the SortId given at creation, which equals the item
            // index.
            int active = activeButtons.FindIndex(x => x.SortId == index);
            ScrollViewHelper.ResetAndAddToQueue(inactiveButtons, activeButtons, active, InactiveContainer);
        }

        private void CreateItemPreset(int index, bool lastItem)
        {
            var preset = presetItemsToShow[index];

            Wardrobe wardrobe = UserManager.LocalPlayer.Wardrobe;
            // Owned presets call PresetCallback and others call BuyPresetCallback, both with the
            // preset's Id.
            bool ownItem = wardrobe.GetLookPresets(ItemType, SubItemType).Contains(preset.Id);

            System.Action<int> callback = (ownItem ? PresetCallback : BuyPresetCallback);

            // Preset buttons carry the preset's SortId rather than the list index, so
            // InactivateItemPreset maps the index to its preset first.
            GenericItemButton presetButton = GetAndAddToList<GenericButton>(inactiveButtons, activeButtons, preset.SortId) as GenericItemButton;
            // The preset with SortId 1 is marked as the default.
            if (preset.SortId == 1)
            {
                presetButton.SetItemAsDefault(true);
            }
            GUIHelper.SetupPresetButton(presetButton, () => { callback(preset.Id);}, preset, DollAsset, LookSlot, ownItem);

            if (!lastItem)
                return;

            ScrollViewHelper.SortScrollViewTemplates<GenericButton>(activeButtons);

            int currentEntry = LookSlot.PresetData.GetItemPreset(ItemType, SubItemType);
            PresetTemplate preSet;
            // A stored preset of 0 means none is chosen, so the default item preset's Id is used
            // when one exists. Otherwise 0 is passed and SetupSelectedButton does nothing.
            if (currentEntry == 0)
            {
                if (AssetPresetsManager.Instance.TryGetDefaultItem(ItemType, SubItemType, out preSet, false))
                {
                    currentEntry = preSet.Id;
                }
            }

            SetupSelectedButton(currentEntry);
        }

        private void CreateDollPreset(int index, bool lastItem)
        {
            var presetItem = presetItemsToShow[index];

            Wardrobe wardrobe = UserManager.LocalPlayer.Wardrobe;
            bool ownItem = wardrobe.GetLookPresets(ItemType, SubItemType).Contains(presetItem.Id);

            System.Action<int> callback = (ownItem ? PresetCallback : BuyPresetCallback);

            GenericButton button = GetAndAddToList<GenericButton>(inactiveButtons, activeButtons, presetItem.SortId);
            GUIHelper.SetupDollPresetButton(button, () => { callback(presetItem.Id); }, presetItem, LookSlot, ownItem);

            if (!lastItem)
                return;

            ScrollViewHelper.SortScrollViewTemplates<GenericButton>(activeButtons);
            // Highlights the pose preset currently stored on the look slot.
            SetupSelectedButton(LookSlot.PresetData.GetItemPreset(ItemType.Body, (int)ItemSubTypeBody.Poses));
        }

        private void CreateBodyColorPreset(int index, bool lastItem)
        {
            var presetItem = presetItemsToShow[index];
            Wardrobe wardrobe = UserManager.LocalPlayer.Wardrobe;
            // Color presets check ownership against the wardrobe's color presets, not its look
            // presets.
            bool ownItem = wardrobe.GetColorPresets(ItemType, SubItemType).Contains(presetItem.Id);

            System.Action<int> callback = (ownItem ? PresetCallback : BuyPresetCallback);

            GenericItemButton button = GetAndAddToList<GenericButton>(inactiveButtons, activeButtons, presetItem.SortId) as GenericItemButton;
            // Owned swatches have empty text; others show the cost followed by a gems quad tag.
            GUIHelper.SetupGenericButton(button, ownItem ? string.Empty : presetItem.Cost + "<quad class=\"gems\">", () => { callback(presetItem.Id); }, null, false, null);
            ActiveGameObjectManager.Instance.SetActive(((Graphic)button.ColorImage).gameObject, true);

            if (presetItem.IsAColorPreset())
            {
                // Underwear swatches blend the mid and dark underwear colors 69% of the way toward
                // dark: Lerp(a, b, 0.69) = a + 0.69 × (b − a), so a mid channel of 1.0 and a dark
                // channel of 0.0 give 0.31. Skin swatches show the skin tone.
                if (presetItem.SubType == (int)ItemSubTypeBody.UnderwearColor)
                {
                    ((Graphic)button.ColorImage).color = Color.Lerp(presetItem.GetColor((byte)MeshDollPreset.ColorType.Underwear, (byte)MeshDollPreset.ColorTypeUnderwear.Mid),
                        presetItem.GetColor((byte)MeshDollPreset.ColorType.Underwear, (byte)MeshDollPreset.ColorTypeUnderwear.Dark), 0.69f);
                }
                else
                {
                    ((Graphic)button.ColorImage).color = presetItem.GetColor((byte)MeshDollPreset.ColorType.Skin, (byte)MeshDollPreset.ColorTypeSkin.SkinTone);
                }
            }

            if (!lastItem)
                return;

            ScrollViewHelper.SortScrollViewTemplates<GenericButton>(activeButtons);

            // Reads the look slot's stored color preset for the sub type of the last created
            // preset.
            SetupSelectedButton(LookSlot.PresetData.GetColorPreset(ItemType.Body, presetItem.SubType));
        }

        private void InactivateItemPreset(int index)
        {
            if (presetItemsToShow.Count == 0)
            {
                return;
            }

            PresetTemplate preset = presetItemsToShow[index];
            // index is a position in presetItemsToShow, while the button carries the preset's
            // SortId, so the lookup goes through the preset.
            int active = activeButtons.FindIndex(x => x.SortId == preset.SortId);
            ScrollViewHelper.ResetAndAddToQueue(inactiveButtons, activeButtons, active, InactiveContainer);
        }
        #endregion
        #region Scroll View State
        public override void Clear()
        {
            // The base state is cleared first, then every active button returns to the inactive
            // queue.
            base.Clear();
            ScrollViewHelper.ClearTemplates<GenericButton>(inactiveButtons, activeButtons, InactiveContainer);
        }

        public override void Reset()
        {
            // Returns early when GUIManager is gone, since despawning goes through it.
            if (Foundation.GUI.GUIManager.Instance == null)
            {
                return;
            }

            base.Reset();
            ScrollViewHelper.ResetScrollView<GenericButton>(inactiveButtons, activeButtons, Foundation.GUI.GUIManager.Instance.DespawnButton);
        }
        #endregion
        #endregion
        #region Private Functions
        private void SetupSelectedButton(int id)
        {
            // An id of 0 means no preset is selected; existing highlights are left as they are.
            if (activeButtons.Count == 0 || id == 0)
            {
                return;
            }

            // The preset is matched by Id, then its button by SortId; only the matching button's
            // selected sprite stays shown.
            var preset = presetItemsToShow.Find(x => x.Id == id);
            if (preset == null)
            {
                return;
            }
            GenericItemButton itemButton;
            for (int idx = 0; idx < activeButtons.Count; idx++)
            {
                itemButton = activeButtons[idx] as GenericItemButton;
                if (itemButton.SelectedSpriteHolder != null)
                {
                    ActiveGameObjectManager.Instance.SetActive(itemButton.SelectedSpriteHolder, (itemButton.SortId == preset.SortId));
                }
            }
        }

        private void SetupSelectedOutfitItems()
        {
            if (activeButtons.Count == 0 || ClothOutfits == null)
            {
                return;
            }

            GenericItemButton itemButton;
            for (int buttonIdx = 0; buttonIdx < activeButtons.Count; buttonIdx++)
            {
                // Each button's highlight is hidden first, then shown if any outfit, cast to
                // PlayerOutfit, holds its item.
                itemButton = (activeButtons[buttonIdx] as GenericItemButton);
                ActiveGameObjectManager.Instance.SetActive(itemButton.SelectedSpriteHolder, false);
                bool itemExists = false;
                for (int outfitIdx = 0; outfitIdx < ClothOutfits.Length; outfitIdx++)
                {
                    var outfit = (ClothOutfits[outfitIdx] as PlayerOutfit);
                    itemExists = outfit.HasWardrobeItem(itemButton.AssignedUserItem);
                    if (itemExists)
                    {
                        ActiveGameObjectManager.Instance.SetActive(itemButton.SelectedSpriteHolder, true);
                        break;
                    }
                }
            }
        }

        private void SetupSelectedButton(UserItem item)
        {
            if (activeButtons.Count == 0)
                return;

            GenericItemButton itemButton;
            for (int idx = 0; idx < activeButtons.Count; idx++)
            {
                itemButton = (activeButtons[idx] as GenericItemButton);
                if (itemButton.SelectedSpriteHolder == null)
                    continue;
                // When a wardrobe item is selected and a button still holds a non-wardrobe item of
                // the same template, the button takes the wardrobe item so the == test below
                // highlights it.
                if (item.IsWardrobeItem && !itemButton.AssignedUserItem.IsWardrobeItem && itemButton.AssignedUserItem.ItemTemplate.Id == item.ItemTemplate.Id)
                {
                    itemButton.AssignedUserItem = item;
                }
                ActiveGameObjectManager.Instance.SetActive(itemButton.SelectedSpriteHolder, (itemButton.AssignedUserItem == item));
            }
        }
        #endregion

        /// <summary>
        /// StoreItems is 0, the starting value of currentState.
        /// </summary>
        private enum State
        {
            StoreItems = 0,
            ClothItems,
            PresetItems
        }
    }

    /// <summary>
    /// Serializable data for how a button looks in one state: its sprite and text changes.
    /// </summary>
    [System.Serializable]
    public class ButtonStateInformation
    {
        public List<ButtonSprite> Sprites;
        public List<ButtonText> Texts;
    }

    [System.Serializable]
    public class ButtonSprite
    {
        public Webp.WebpSpriteRenderer SpriteRenderer;
        public WebpAsset NewSprite;
        public bool Enabled = true;
        public Color Color = Color.white;

        public ButtonSprite(Webp.WebpSpriteRenderer spriteRenderer, WebpAsset newSprite, Color color, bool enabled)
        {
            SpriteRenderer = spriteRenderer;
            NewSprite = newSprite;
            Enabled = enabled;
            Color = color;
        }
    }

    [System.Serializable]
    public class ButtonText
    {
        public Text TextComponent;
        public Font ww;
        public Color Color = Color.white;

        public ButtonText(Text textComponent, Color color)
        {
            TextComponent = textComponent;
            Color = color;
        }
    }
}
