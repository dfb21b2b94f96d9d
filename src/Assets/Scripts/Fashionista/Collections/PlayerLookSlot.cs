/*
 * Holds one look slot: a look outfit with local client ID 1, a cloth outfit with ID 2, and the
 * look presets kept in lookSlotData. SetupCallbacks connects both outfits' item-change callbacks
 * and the presets' change callback to SyncManager requests keyed by the slot id. New outfit or
 * preset objects start without these callbacks, so the settings constructor, Setup, ResetAndLock
 * and Deserialize each call it after replacing objects, and SetPresetData attaches its own. Setup
 * also rebuilds cached item info from the wardrobe and restores the fixed client IDs.
 * currentSetting provides the cost and the values used to rebuild slot data.
 */
namespace Fashionista.Collections
{
    using Assets;
    using Backend.Assets;
    using Backend.Collections;
    using Backend.Serialization;
    using Fashionista.Game;
    using static Fashionista.Game.GameSettings.PlayerSettings;
    using Fashionista.Syncing;
    using System.Linq;
    using UnityEngine;

    public class PlayerLookSlot : UserLookSlot, IJsonSerializable
    {
        /// <summary>
        /// These ids are local to the slot: every look slot uses the same pair, and
        /// LookSlotOutfitChanged tells the outfits apart by them together with SlotID.
        /// </summary>
        public const int LOCAL_LOOK_OUTFIT_ID = 1;
        public const int LOCAL_CLOTH_OUTFIT_ID = 2;
        /// <summary>
        /// SetInheritedData matches these entries by Type and SubType only; their Id is always 0
        /// and plays no part in the match.
        /// </summary>
        private readonly CustomizationLookPreset[] customPresetToInherit = new CustomizationLookPreset[] {
                                                                                    //This is a list of presets that should be copied to the new look when unlocking it.
                                                                                    //These include the default body, head and hair styles from our tutorial. If any of these
                                                                                    //additional presets doesn't yet exist for the preset they should be added.
                                                                                    new CustomizationLookPreset(ItemType.Body, 1),
                                                                                    new CustomizationLookPreset(ItemType.Body, 2),
                                                                                    new CustomizationLookPreset(ItemType.Body, 3),
                                                                                    new CustomizationLookPreset(ItemType.Face, 3),
                                                                                    new CustomizationLookPreset(ItemType.Face, 2),
                                                                                    new CustomizationLookPreset(ItemType.Face, 1),
                                                                                    new CustomizationLookPreset(ItemType.Face, 5),
                                                                                    new CustomizationLookPreset(ItemType.Face, 4),
                                                                                    new CustomizationLookPreset(ItemType.Hair, 0)
                                                                                };
        /// <summary>
        /// Supplies GemCost, and the CanBuy and LevelRequirement values that ResetAndLock passes to
        /// the new LookSlotData.
        /// </summary>
        private LookSlotSetting currentSetting;

        /// <summary>
        /// Attaches no callbacks; Deserialize or Setup does that once real data is in place.
        /// </summary>
        public PlayerLookSlot()
            : base(new LookSlotData(), new PlayerOutfit(), new PlayerOutfit())
        {
        }

        public PlayerLookSlot(int lookSlotId, LookSlotSetting slotSetting) : base(new LookSlotData(lookSlotId, slotSetting.CanBuy, slotSetting.LevelRequirement), new PlayerOutfit(LOCAL_LOOK_OUTFIT_ID), new PlayerOutfit(LOCAL_CLOTH_OUTFIT_ID))
        {
            currentSetting = slotSetting;
            SetupCallbacks();
        }

        public int GemCost
        {
            get { return currentSetting.Cost; }
        }

        public void SetSlotSetting(LookSlotSetting slotSetting)
        {
            currentSetting = slotSetting;
        }

        private void SetupCallbacks()
        {
            var lookOutfit = (PlayerOutfit)LookOutfit;
            var clothOutfit = (PlayerOutfit)ClothOutfit;
            lookOutfit.OnItemsChanged = OnOutfitItemsChanged;
            clothOutfit.OnItemsChanged = OnOutfitItemsChanged;

            lookSlotData.lookPresets.OnPresetChanged = OnPresetsChanged;
        }

        /// <summary>
        /// Client IDs are set again after the wardrobe pass, so outfits loaded without the fixed
        /// ids still report as 1 and 2.
        /// </summary>
        public void Setup(Wardrobe wardrobe)
        {
            var lookOutfit = (PlayerOutfit)LookOutfit;
            var clothOutfit = (PlayerOutfit)ClothOutfit;

            lookOutfit.SetupFromWardrobe(wardrobe);
            clothOutfit.SetupFromWardrobe(wardrobe);
            clothOutfit.SetClientID(LOCAL_CLOTH_OUTFIT_ID);
            lookOutfit.SetClientID(LOCAL_LOOK_OUTFIT_ID);

            SetupCallbacks();
        }

        /// <summary>
        /// The arguments describing the change are ignored; any preset change sends one
        /// PresetChanged for the whole slot.
        /// </summary>
        private void OnPresetsChanged(bool colorPreset, ItemType type, int subtype, int preset)
        {
            SyncManager.RequestBuilder.PresetChanged(SlotID);
        }

        private void OnOutfitItemsChanged(int outfitID, int? addedItem, int? removedItem)
        {
            SyncManager.RequestBuilder.LookSlotOutfitChanged(SlotID, outfitID);
        }

        /// <summary>
        /// Only the look outfit takes over items; the cloth outfit is left alone. Clear(false)
        /// keeps its callback, so each item added by Inherit sends a LookSlotOutfitChanged, and
        /// items that Add rejects are skipped silently. Resolved presets that are null are skipped.
        /// Any other preset is copied only when its type and subtype pair appears in
        /// customPresetToInherit, going to either the color or the item table of the current
        /// presets.
        /// </summary>
        public void SetInheritedData(LookPresets inheritedPresets, UserOutfit inheritedOutfit)
        {
            var lookOutfit = (PlayerOutfit)LookOutfit;
            lookOutfit.Clear(false);
            lookOutfit.Inherit(inheritedOutfit);

            var presetItems = AssetPresetsManager.Instance.GetPresetItems(inheritedPresets.GetPresetIds());

            for (int i = 0; i < presetItems.Count; i++)
            {
                var presetItem = presetItems[i];

                if (presetItem == null)
                    continue;

                if (System.Array.Exists(customPresetToInherit, x => x.Type == presetItem.Type && presetItem.SubType == x.SubType))
                {
                    if (presetItem.IsAColorPreset())
                    {
                        lookSlotData.lookPresets.SetColorPreset(presetItem.Type, presetItem.SubType, presetItem.Id);
                    }
                    else
                    {
                        lookSlotData.lookPresets.SetItemPreset(presetItem.Type, presetItem.SubType, presetItem.Id);
                    }
                }
            }
        }

        /// <summary>
        /// The supplied object is kept by reference and gets this slot's callback; one
        /// PresetChanged is queued for the replacement.
        /// </summary>
        public void SetPresetData(LookPresets lookPresets)
        {
            lookSlotData.lookPresets = lookPresets;
            lookSlotData.lookPresets.OnPresetChanged = OnPresetsChanged;

            SyncManager.RequestBuilder.PresetChanged(SlotID);
        }

        /// <summary>
        /// Replaces the slot data and both outfits with fresh objects built from currentSetting,
        /// then reattaches callbacks. No sync request is queued here.
        /// </summary>
        public void ResetAndLock()
        {
            lookSlotData = new LookSlotData(SlotID, currentSetting.CanBuy, currentSetting.LevelRequirement);
            lookOutfit = new PlayerOutfit(LOCAL_LOOK_OUTFIT_ID);
            clothOutfit = new PlayerOutfit(LOCAL_CLOTH_OUTFIT_ID);
            SetupCallbacks();
        }

        /// <summary>
        /// Only the cloth outfit is searched; items in the look outfit do not count.
        /// </summary>
        public bool HasWardrobeItem(int wardrobeItemId)
        {
            var outfit = (PlayerOutfit)ClothOutfit;
            return outfit.ContainsWardrobeItem(wardrobeItemId);
        }

        public bool HasWardrobeItem(UserItem item)
        {
            return HasWardrobeItem(item.WardrobeID);
        }

        /// <summary>
        /// The lock flag is cleared before the purchase request is queued; an already unlocked slot
        /// logs a warning and returns false.
        /// </summary>
        public bool Unlock()
        {
            if (lookSlotData.isLocked)
            {
                lookSlotData.isLocked = false;
                SyncManager.RequestBuilder.PurchaseLookSlot(SlotID);
                return true;
            }

            Debug.LogWarning("[LookSlot:Unlock]: Called Unlock() on a slot that is not locked! Remove this message if this is not an error");
            return false;
        }

        /// <summary>
        /// The slot data writes its fields into the same JSON object, with each outfit stored under
        /// its own key beside them.
        /// </summary>
        public override void Serialize(IJsonSerializer serializer)
        {
            lookSlotData.Serialize(serializer);
            serializer.WriteObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, ClothOutfit);
            serializer.WriteObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, LookOutfit);
        }

        /// <summary>
        /// Both locals start as null and are assigned to the slot whatever TrySetObject finds, so
        /// the loaded outfits always replace the current ones before the callbacks are attached.
        /// </summary>
        public override void Deserialize(SerializedObject jsonObject)
        {
            lookSlotData.Deserialize(jsonObject);
            PlayerOutfit clothOutfit = null;
            PlayerOutfit lookOutfit = null;

            jsonObject.TrySetObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, ref clothOutfit, false);
            jsonObject.TrySetObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, ref lookOutfit, false);

            this.clothOutfit = clothOutfit;
            this.lookOutfit = lookOutfit;

            SetupCallbacks();
        }

        /// <summary>
        /// Describes one type and subtype pair to copy between looks; only Type and SubType are
        /// compared.
        /// </summary>
        public class CustomizationLookPreset
        {
            public int Id;
            public ItemType Type;
            public int SubType;

            public CustomizationLookPreset(ItemType type, int subType)
            {
                Id = 0;
                Type = type;
                SubType = subType;
            }
        }
    }
}
