/*
 * Static helpers that build the game's item, doll and portrait UI and the shop flows around them.
 * Spawn helpers ask the asset manager for a UI asset and start its loader under a parent rect.
 * Button setup fills price text and click callbacks, and face, eye and lip buttons first copy a
 * mesh item from the player's doll and fill its images or shader variables. Scroll-view lists come
 * from the local player's wardrobe, optionally merged with unowned database items. Buy popups
 * check and deduct the local player's gems or cash and report through callbacks, and the
 * collection-slot purchase waits for a sync event before it finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Foundation.Events;
using EventCallback = Foundation.Events.EventManager.EventCallback;
using Foundation.GUI;

using I2.Loc;

using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Widgets;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Users;

using Backend;
using Backend.Assets;
using Backend.Collections;

namespace Fashionista.GUI {

	/// <summary>
	/// All members are static and read UserManager.LocalPlayer and the singleton managers when
	/// called, so results follow whatever player and asset state is current at that moment.
	/// </summary>
	public class GUIHelper {
		public static bool ShowItemId { get; private set; }

		#region UI Asset Creation

		/// <summary>
		/// Returns null when the asset manager cannot spawn the item; otherwise loading starts at
		/// once. An omitted toScaleAfter falls back to the parent, so the parent rect is the
		/// default scaling reference.
		/// </summary>
		public static UIAsset CreateUIItem(UserItem item, RectTransform parent, RectTransform toScaleAfter = null) {
			UIItemAsset newItem = AssetManager.Instance.SpawnUIItem(item);
			if(newItem != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newItem.UILoader.StartLoading(parent, toScaleAfter, true);
				return newItem;
			}
			return null;
		}

		/// <summary>
		/// This overload takes a mesh asset that the caller has already copied and customised, such
		/// as one filled by SetupEyeCopy or SetupLipsCopy, under an explicit name.
		/// </summary>
		public static UIAsset CreateUIItem(string name, MeshItemAsset asset, RectTransform parent, RectTransform toScaleAfter = null) {
			UIItemAsset newItem = AssetManager.Instance.SpawnUIItem(name, asset);
			if(newItem != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newItem.UILoader.StartLoading(parent, toScaleAfter, true);
				return newItem;
			}
			return null;
		}

		/// <summary>
		/// This and the following portrait, news closeup and pose helpers share one pattern and
		/// differ only in which AssetManager spawn method they call: null on failed spawn, parent
		/// as the default scaling reference, loading started immediately.
		/// </summary>
		public static UIAsset CreateUIPortrait(string name, UserLookSlot lookSlot, RectTransform parent, RectTransform toScaleAfter = null) {
			UIDollAsset newDoll = AssetManager.Instance.SpawnUIPortrait(name, lookSlot);
			if(newDoll != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newDoll.UILoader.StartLoading(parent, toScaleAfter, true);
				return newDoll;
			}
			return null;
		}

		public static UIAsset CreateUIPortraitLarge(string name, UserLookSlot lookSlot, RectTransform parent, RectTransform toScaleAfter = null) {
			UIDollAsset newDoll = AssetManager.Instance.SpawnUIPortraitLarge(name, lookSlot);
			if(newDoll != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newDoll.UILoader.StartLoading(parent, toScaleAfter, true);
				return newDoll;
			}
			return null;
		}

		public static UIAsset CreateUINewsPortraitFashion(string name, UserLookSlot lookSlot, RectTransform parent, RectTransform toScaleAfter = null) {
			UIDollAsset newDoll = AssetManager.Instance.SpawnUINewsCloseupFashion(name, lookSlot);
			if(newDoll != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newDoll.UILoader.StartLoading(parent, toScaleAfter, true);
				return newDoll;
			}
			return null;
		}

		public static UIAsset CreateUINewsPortraitBeauty(string name, UserLookSlot lookSlot, RectTransform parent, RectTransform toScaleAfter = null) {
			UIDollAsset newDoll = AssetManager.Instance.SpawnUINewsCloseupBeauty(name, lookSlot);
			if(newDoll != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newDoll.UILoader.StartLoading(parent, toScaleAfter, true);
				return newDoll;
			}
			return null;
		}

		public static UIAsset CreateUIPose(string name, UserLookSlot lookSlot, RectTransform parent, RectTransform toScaleAfter = null) {
			// Pose -1, no outfit and no mannequin are passed, which is the same call CreateUIDoll
			// makes with its default arguments.
			UIDollAsset newDoll = AssetManager.Instance.SpawnUIDoll(name, lookSlot, -1, null, false);
			if(newDoll != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newDoll.UILoader.StartLoading(parent, toScaleAfter, true);
				return newDoll;
			}
			return null;
		}

		/// <summary>
		/// Spawns one doll per outfit under the holder and spreads them evenly around its centre.
		/// With 4 outfits and a holder 380 wide, the spacings are -1.5, -0.5, 0.5, 1.5, the step is
		/// (380 - 80) / 4 = 75, and the x positions are -112.5, -37.5, 37.5, 112.5. A null list is
		/// created, an existing one is appended to, and a failed spawn is skipped while the
		/// positions of the other dolls still follow their loop index.
		/// </summary>
		public static void CreateCollectionImage(ref List<UIDollAsset> newAssets, string name, UserCollectionSlot outfits, Transform holder) {
			newAssets = newAssets ?? new List<UIDollAsset>();

			for(int i = 0; i < outfits.NumOutfits; i++) {
				int index = i;
				UserOutfit currentOutfit = outfits.AllOutfits[index];

				UIDollAsset newDoll = AssetManager.Instance.SpawnUIDoll(name + ":Iteration" + i, null, -1, currentOutfit, true);
				if(newDoll != null) {
					newDoll.transform.SetParent(holder);
					// Dolls are enlarged 1.2 times in x and y only; z stays at 1.
					const float ScaleFactor = 1.2f;
					newDoll.transform.localScale = new Vector3(ScaleFactor, ScaleFactor, 1.0f);
					// Subtracting (count / 2 - 0.5) centres the indices on zero. With 3 outfits
					// they become -1, 0 and 1.
					float itemSpacing = i - ((outfits.NumOutfits / 2f) - 0.5f);
					// The holder must be a RectTransform; the cast throws otherwise. 80 units are
					// taken off its width before the width is split among the outfits.
					float anchorX = ((RectTransform)holder).rect.width - 80f;
					float itemXPos = anchorX / outfits.NumOutfits * itemSpacing;
					newDoll.transform.localPosition = new Vector3(itemXPos, 0.0f, 0.0f);
					newAssets.Add(newDoll);
				}
			}			
		}

		public static UIAsset CreateUIDoll(string name, UserLookSlot slot, int dollPose, RectTransform parent, RectTransform toScaleAfter = null, UserOutfit outfit = null, bool useMannequin = false) {
			UIDollAsset newDoll = AssetManager.Instance.SpawnUIDoll(name, slot, dollPose, outfit, useMannequin);
			if(newDoll != null) {
				toScaleAfter = toScaleAfter == null ? parent : toScaleAfter;
				newDoll.UILoader.StartLoading(parent, toScaleAfter, true);
				return newDoll;
			}
			return null;
		}

		/// <summary>
		/// Spawns a polaroid-style asset when useDoll is false and a full doll otherwise. Unlike
		/// the other helpers, the parent is also the scaling reference and the loader gets false
		/// instead of true.
		/// </summary>
		public static UIAsset CreateUIAssetForRenderToTexture(string name, UserLookSlot slot, RectTransform parent, bool useDoll) {
			UIAsset newDoll = !useDoll ?
				(UIAsset)AssetManager.Instance.SpawnUIFacebookPoloroid(name, slot) :
				(UIAsset)AssetManager.Instance.SpawnUIFacebookDoll(name, slot, -1, null, false);

			if(newDoll != null) {
				newDoll.UILoader.StartLoading(parent, parent, false);
				return newDoll;
			}
			return null;
		}

		/// <summary>
		/// Returns the fitted size, not a scale factor. The smaller ratio keeps the whole asset
		/// inside the button. For an asset of 200x400 in a 100x100 button, the ratios are 0.5 and
		/// 0.25, so the result is 50x100.
		/// </summary>
		public static Vector2 CalculateScale(RectTransform assetRect, RectTransform buttonRect) {
			//Math is in here as the assetRect might be negative, in that case it is flipped horizontally.
			//Values must always be positive however.
			float assetWidth = System.Math.Abs(assetRect.rect.width);
			float assetHeight = System.Math.Abs(assetRect.rect.height);

			float buttonWidth = System.Math.Abs(buttonRect.rect.width);
			float buttonHeight = System.Math.Abs(buttonRect.rect.height);

			float widthRatio = buttonWidth / assetWidth;
			float heightRatio = buttonHeight / assetHeight;


			float scale = Mathf.Min(widthRatio, heightRatio);

			Vector2 size = new Vector2(assetWidth * scale, assetHeight * scale);

			return size;
		}

		/// <summary>
		/// Uses the larger ratio, so the child covers the parent in both directions and overflows
		/// in one. The same 200x400 child in a 100x100 parent scales by 0.5 to 100x200.
		/// </summary>
		public static Vector2 CalculateEnvelopeParentScale(RectTransform childRect, RectTransform parentRect) {
			//Calculates scaling that will zoom the child and envelope (basically fill whole parent)
			//Math is in here as the assetRect might be negative, in that case it is flipped horizontally.
			//Values must always be positive however.
			float assetWidth = System.Math.Abs(childRect.rect.width);
			float assetHeight = System.Math.Abs(childRect.rect.height);

			float buttonWidth = System.Math.Abs(parentRect.rect.width);
			float buttonHeight = System.Math.Abs(parentRect.rect.height);

			float widthRatio = buttonWidth / assetWidth;
			float heightRatio = buttonHeight / assetHeight;

			float scale = Mathf.Max(widthRatio, heightRatio);

			Vector2 size = new Vector2(assetWidth * scale, assetHeight * scale);

			return size;
		}

		#endregion

		#region Scrollview Prepare

		/// <summary>
		/// Sums the four stat values from each outfit and rounds each total with
		/// MathUtility.RoundToInt. GetOutfitStats must return at least four entries; any further
		/// entries are ignored. With no outfits the four totals stay at zero before rounding.
		/// </summary>
		public static string[] GetCollectionStats(UserCollectionSlot collection) {
			float[] results = new float[4];
			string[] stringResults = new string[4];
			for(int i = 0; i < collection.NumOutfits; i++) {
				float[] outfitResults = ShowcaseResultManager.GetOutfitStats(collection.AllOutfits[i]);
				results[0] += outfitResults[0];
				results[1] += outfitResults[1];
				results[2] += outfitResults[2];
				results[3] += outfitResults[3];
			}
			for(int i = 0; i < results.Length; i++) {
				stringResults[i] = MathUtility.RoundToInt(results[i]).ToString();
			}
			return stringResults;
		}

		/// <summary>
		/// Only owned items are returned. ItemType.All switches to the full clothes list, and
		/// subCategory -1 or lower means no subcategory filter. A null wardrobe result gives an
		/// empty list. Unlike the body variant, the list is not sorted.
		/// </summary>
		public static List<UserItem> PrepareClothItemScrollView(ItemType category, int subCategory = -1) {
			Player localPlayer = UserManager.LocalPlayer;

			//Wardrobe stuff
			List<UserItem> itemList = new List<UserItem>();
			UserItem[] wardrobeItems = null;
			wardrobeItems = category != ItemType.All ? localPlayer.Wardrobe.GetItemsOfType(category) : localPlayer.Wardrobe.GetAllClothes();

			if(wardrobeItems != null && subCategory > -1) {
				wardrobeItems = Array.FindAll(wardrobeItems, x => x.ItemTemplate.Subcategory == subCategory);
			}

			if(wardrobeItems != null) {
				itemList.AddRange(wardrobeItems);
			}

			return itemList;
		}

		/// <summary>
		/// Collects the owned items of the category. When getAllItemsOfType is set, it adds
		/// database items whose template the player does not own, so locked items appear beside
		/// owned ones. The result is sorted by template id, highest first.
		/// </summary>
		public static List<UserItem> PrepareBodyItemScrollView(ItemType category, int subCategory, bool getAllItemsOfType) {
			Player localPlayer = UserManager.LocalPlayer;

			//Wardrobe stuff
			List<UserItem> itemList = new List<UserItem>();
			UserItem[] wardrobeItems = localPlayer.Wardrobe.GetItemsOfType(category);			

			if(wardrobeItems != null && subCategory > -1) {
				wardrobeItems = Array.FindAll(wardrobeItems, x => x.ItemTemplate.Subcategory == subCategory);
			}

			if(wardrobeItems != null) {
				itemList.AddRange(wardrobeItems);
			}

			if(getAllItemsOfType) {
				//Get locked items stuff
				ReadOnlyCollection<UserItem> dbItems = ItemsManager.Instance.GetItemsByItemType(category);

				UserItem[] dbItemArray = null;
				if(dbItems != null) {
					if(subCategory > -1) {
						dbItemArray = dbItems.Where(x => x.ItemTemplate.Subcategory == subCategory).ToArray();
					}
					else {
						dbItemArray = dbItems.ToArray();
					}
				}

				if(dbItemArray != null) {
					for(int i = 0; i < dbItemArray.Length; i++) {
						UserItem lockedItem = dbItemArray[i];
						// Skipping templates the wardrobe already holds keeps one entry per
						// template: either the owned copy or the database one.
						if(!localPlayer.Wardrobe.HasItemTemplate(lockedItem.ItemTemplate)) {
							itemList.Add(lockedItem);
						}
					}
				}
			}

			// Comparing y to x reverses the usual order, so template ids 3, 7 and 5 come out as 7,
			// 5, 3.
			itemList.Sort(delegate(UserItem x, UserItem y) {
				return y.ItemTemplate.Id.CompareTo(x.ItemTemplate.Id);
			});

			return itemList;
		}

		#endregion

		/// <summary>
		/// An owned copy of the same template replaces the passed item, so the label, the asset and
		/// AssignedUserItem all refer to the wardrobe item. Owned items get an empty label and
		/// unowned ones get the price with its currency quad.
		/// </summary>
		public static void SetupClothButton(GenericButton newButton, UnityAction callback, UserItem item, int siblingIndex, ShowcaseEvent showcase) {
			UserItem wardrobeItem = UserManager.LocalPlayer.Wardrobe.GetAnyItemByItemTemplate(item.ItemTemplate);
			if(wardrobeItem != null) {
				item = wardrobeItem;
			}

			SetupGenericButton(newButton, item.IsWardrobeItem ? string.Empty : GetCurrencyAndCost(item, true), callback, item, true, showcase);
			RectTransform parent = newButton.ItemImageHolder.transform as RectTransform;
			newButton.AssignedUIAsset = CreateUIItem(item, parent);
		}

		public static void SetupStoreItemButton(GenericButton newButton, UnityAction callback, UserItem item, int siblingIndex, ShowcaseEvent showcase) {
			// Store buttons always show the price, and GetCurrencyAndCost is told not to append
			// the currency quad tag.
			SetupGenericButton(newButton, GetCurrencyAndCost(item, false), callback, item, true, showcase);
			RectTransform parent = newButton.ItemImageHolder.transform as RectTransform;
			newButton.AssignedUIAsset = CreateUIItem(item, parent);
		}

		/// <summary>
		/// For non-hair items, the matching mesh item is copied from the player's doll and
		/// customised by subtype. If no copy exists, the method returns after the generic setup and
		/// the button gets no asset. Hair instead builds a look slot with the hair swapped in and
		/// renders a portrait. Eye, eyebrow, nose, mouth and lip items also show the skin-colour
		/// image.
		/// </summary>
		public static void SetupBodyButton(GenericItemButton newButton, UnityAction callback, UserItem item, int siblingIndex, MeshDollAsset playerAsset, UserLookSlot lookSlot) {
			SetupGenericButton(newButton, item.IsWardrobeItem ? string.Empty : GetCurrencyAndCost(item, true), callback, item, false);

			UserLookSlot userLookSlot = null;
			MeshItemAsset itemCopy = null;
			ItemTemplate itemTemplate = item.ItemTemplate;

			bool isHair = itemTemplate.Category == ItemType.Hair;
			if(!isHair) {
				itemCopy = playerAsset.CopyItem(MeshAssetUtility.ItemTypeToMeshTemplateType(item.ItemTemplate.Category, item.ItemTemplate.Subcategory));
				if(itemCopy == null) {
					return;
				}
			}

			bool enableSkinImage = false;

			switch(itemTemplate.Category) {

				case ItemType.Face:
					switch((ItemSubTypeFace)itemTemplate.Subcategory) {
						case ItemSubTypeFace.FaceShape:
							SetupFaceCopy(itemCopy, lookSlot, itemTemplate, null);
							break;
						case ItemSubTypeFace.Eyes:
							enableSkinImage = true;
							SetupEyeCopy(itemCopy, lookSlot, itemTemplate, null);
							break;
						case ItemSubTypeFace.Eyebrows:
							enableSkinImage = true;
							SetupEyebrowCopy(itemCopy, itemTemplate);
							break;
						case ItemSubTypeFace.Nose:
							enableSkinImage = true;
							SetupNoseCopy(itemCopy, itemTemplate);
							break;
						case ItemSubTypeFace.Mouth:
							enableSkinImage = true;
							SetupLipsCopy(itemCopy, lookSlot, itemTemplate, null);
							break;
					}
					break;
				case ItemType.Hair:
					// Hair needs no mesh copy: itemCopy stays null, and the whole look slot with
					// the new hair is rendered instead.
					userLookSlot = SetupHairCopy(lookSlot, item);
					break;
				case ItemType.Lips:
					enableSkinImage = true;
					SetupLipsCopy(itemCopy, lookSlot, itemTemplate, null);
					break;
				case ItemType.Eyes:
					enableSkinImage = true;
					SetupEyeCopy(itemCopy, lookSlot, itemTemplate, null);
					break;

			}

			if(enableSkinImage) {
				ActiveGameObjectManager.Instance.SetActive(newButton.ColorImage.gameObject, true);
				SetSkinColorOnButton(newButton, lookSlot.PresetData);
			}
			RectTransform parent = newButton.ItemImageHolder != null ? newButton.ItemImageHolder.transform as RectTransform : newButton.GetComponent<RectTransform>();
			if(isHair) {				
				// The asset name joins the template name with the active look slot's first hair
				// colour preset.
				newButton.AssignedUIAsset = CreateUIPortrait(item.ItemTemplate.Name + UserManager.LocalPlayer.ActiveLookSlot.PresetData.GetColorPreset(ItemType.Hair, 0), userLookSlot, parent);				
			}
			else {
				newButton.AssignedUIAsset = CreateUIItem(item.ItemTemplate.Name, itemCopy, parent);
			}
		}

		/// <summary>
		/// The asset name combines the preset type, preset id and the slot's current colour preset.
		/// For Lips, id 12 and colour preset 3 it is "Lips.Preset12:3". Owned presets show no
		/// price, unowned ones show the gem cost. Face presets leave the skin-colour image off.
		/// </summary>
		public static void SetupPresetButton(GenericItemButton newButton, UnityAction callback, PresetTemplate presetItem, MeshDollAsset playerAsset, UserLookSlot lookSlot, bool hasPreset) {
			LookPresets presetData = lookSlot.PresetData;
			int itemPreset = presetData.GetColorPreset(presetItem.Type, presetItem.SubType);			
			string itemName = string.Format("{0}.Preset{1}:{2}", presetItem.Type, presetItem.Id, itemPreset);

			SetupGenericButton(newButton, hasPreset ? string.Empty : presetItem.Cost + "<quad class=\"gems\">", callback);

			MeshItemAsset newAsset = playerAsset.CopyItem(MeshAssetUtility.ItemTypeToMeshTemplateType(presetItem.Type, presetItem.SubType));
			if(newAsset == null) {
				return;
			}

			bool enableSkinImage = false;
			switch(presetItem.Type) {
				case ItemType.Lips:
					SetupLipsCopy(newAsset, lookSlot, null, presetItem);
					enableSkinImage = true;
					break;
				case ItemType.Eyes:
					SetupEyeCopy(newAsset, lookSlot, null, presetItem);
					enableSkinImage = true;
					break;
				case ItemType.Face:
					SetupFaceCopy(newAsset, lookSlot, null, presetItem);
					break;
			}

			if(enableSkinImage) {
				ActiveGameObjectManager.Instance.SetActive(newButton.ColorImage.gameObject, true);
				SetSkinColorOnButton(newButton, lookSlot.PresetData);
			}

			RectTransform parent = newButton.ItemImageHolder != null ? newButton.ItemImageHolder.transform as RectTransform : newButton.GetComponent<RectTransform>();
			newButton.AssignedUIAsset = CreateUIItem(itemName, newAsset, parent);
		}

		/// <summary>
		/// Renders a whole doll in the preset's pose instead of a copied mesh item, and names it
		/// from the Body colour preset of the preset's subtype.
		/// </summary>
		public static void SetupDollPresetButton(GenericButton newButton, UnityAction callback, PresetTemplate presetItem, UserLookSlot lookSlot, bool hasPreset) {
			LookPresets presetData = lookSlot.PresetData;
			int itemPreset = presetData.GetColorPreset(ItemType.Body, presetItem.SubType);
			string itemName = string.Format("{0}.Preset{1}:{2}", ItemType.Body, presetItem.Id, itemPreset);
			SetupGenericButton(newButton, hasPreset ? string.Empty : presetItem.Cost + "<quad class=\"gems\">", callback);
			
			RectTransform parent = newButton.ItemImageHolder != null ? newButton.ItemImageHolder.transform as RectTransform : newButton.GetComponent<RectTransform>();
			newButton.AssignedUIAsset = CreateUIDoll(itemName, lookSlot, presetItem.Pose, parent);
		}

		/// <summary>
		/// The sub image is hidden first and only re-shown when there is no item and showImage is
		/// set. The text holder is visible only for non-empty text. AssignedUserItem is always
		/// overwritten, so a null item clears a previous one. AddListener adds to any listeners
		/// already on the button, so each call adds one more.
		/// </summary>
		public static void SetupGenericButton(GenericButton newButton, string buttonText, UnityAction onClickCallback, UserItem item = null, bool showImage = false, ShowcaseEvent showcase = null) {
			// These checks use Unity's object truthiness, so missing or destroyed components are
			// skipped instead of throwing.
			if(newButton.SubImage) {
				ActiveGameObjectManager.Instance.SetActive(newButton.SubImage.gameObject, false);
			}
			if(newButton.ButtonText) {
				newButton.ButtonText.text = buttonText;
				if(newButton.TextHolder) {
					ActiveGameObjectManager.Instance.SetActive(newButton.TextHolder, !string.IsNullOrEmpty(buttonText));
				}
			}

			if(item != null) {
				newButton.Setup(item, showcase);
			}
			else if(showImage) {
				ActiveGameObjectManager.Instance.SetActive(newButton.SubImage.gameObject, true);
			}
			newButton.AssignedUserItem = item;

			if(onClickCallback != null) {
				newButton.Button.onClick.AddListener(onClickCallback);
			}
		}

		public static void SetupGenericButtonLevelLock(GenericButtonLevelLock newButton, string buttonText, int level, UnityAction onClickCallback, UserItem item = null, bool showImage = false, ShowcaseEvent showcase = null) {
			// The level lock is set before the shared button setup runs.
			newButton.SetLevelLock(level);
			SetupGenericButton(newButton, buttonText, onClickCallback, item, showImage, showcase);
		}

		/// <summary>
		/// When the body preset cannot be found, the colour image is disabled instead of being
		/// tinted.
		/// </summary>
		public static void SetSkinColorOnButton(GenericItemButton button, LookPresets presetData) {
			Color lerpedColor;
			if(TryGetLerpedSkinColor(presetData, out lerpedColor)) {
				button.ColorImage.color = lerpedColor;
			}
			else {
				button.ColorImage.enabled = false;
			}
		}

		/// <summary>
		/// Reads the body colour preset of subtype 2 and blends two of its colours 69% of the way
		/// from GetColor(3, 2) toward GetColor(3, 1). A channel going from 0.0 to 1.0 ends at 0.69.
		/// On failure, the colour is Color.clear and the missing id is logged.
		/// </summary>
		public static bool TryGetLerpedSkinColor(LookPresets presetData, out Color color) {
			PresetTemplate bodyPreset;
			int currentPresetId = presetData.GetColorPreset(ItemType.Body, 2);
			if(AssetPresetsManager.Instance.TryGetPresetItem(currentPresetId, out bodyPreset, ItemType.Body, 2, true)) {
				color = Color.Lerp(bodyPreset.GetColor(3, 2), bodyPreset.GetColor(3, 1), 0.69f);
				return true;
			}
			else {
				color = Color.clear;
				Debug.Log("[GUIHelper:SetupBodyButtonColor] Couldn't find presetitem id: " + currentPresetId);
				return false;
			}
		}

		/// <summary>
		/// The category and subcategory come from the item template when one is given, and
		/// otherwise from the preset. Face items copy their images onto channels by index. Eyes set
		/// shader variables and the eye texture from preset ids. Other categories leave the copy
		/// unchanged. The same copy is returned so calls can be chained.
		/// </summary>
		public static MeshItemAsset SetupEyeCopy(MeshItemAsset itemCopy, UserLookSlot lookSlot, ItemTemplate item, PresetTemplate presetItem) {
			ItemType itemCategory;
			int itemSubCategory;
			if(item != null) {
				itemCategory = item.Category;
				itemSubCategory = item.Subcategory;
			}
			else {
				itemCategory = presetItem.Type;
				itemSubCategory = presetItem.SubType;
			}


			switch(itemCategory) {
				case ItemType.Face:
					for(int i = 0; i < item.Images.Length; i++) {
						ImageTemplate tmp;
						if(ImageManager.Instance.TryGetImageData(item.Images[i], out tmp)) {
							itemCopy.SetImage(i, tmp);
						}
					}
					break;
				case ItemType.Eyes:
					int sparkleId = 0;
					int linerId = 0;
					int mascaraId = 0;
					int shadowId = 0;
					int pencilId = 0;
					// Only the id slot that matches the subtype receives the preset id and the
					// other four stay 0. Item-only calls have no preset, so every id is 0.
					int presetId = presetItem != null ? presetItem.Id : 0;
					switch((ItemSubTypeEyes)itemSubCategory) {
						case ItemSubTypeEyes.Eyeshadow:
							shadowId = presetId;
							break;
						case ItemSubTypeEyes.Eyepencil:
							pencilId = presetId;
							break;
						case ItemSubTypeEyes.Glitter:
							sparkleId = presetId;
							break;
						case ItemSubTypeEyes.Eyeliner:
							linerId = presetId;
							break;
						case ItemSubTypeEyes.Mascara:
							mascaraId = presetId;
							break;
					}

					EyeVariables eyeVariables = MeshAssetUtility.GetEyeVariables(sparkleId, shadowId, pencilId, linerId, mascaraId);
					itemCopy.SetVariables(eyeVariables.ShaderVariables);
					ImageTemplate imgTemplate;
					if(ImageManager.Instance.TryGetImageData(eyeVariables.TextureId, out imgTemplate)) {
						// The looked-up texture goes to the channel that GetTextureChannel reports
						// for eyes with index 1; if the lookup fails, the channel keeps its
						// current image.
						itemCopy.SetImage(MeshAssetUtility.GetTextureChannel(ItemType.Eyes, 1), imgTemplate);
					}

					break;
			}
		    return itemCopy;
		}

		/// <summary>
		/// Follows the same item-or-preset selection as SetupEyeCopy. For lips, only the selected
		/// lipstick or liner id carries the preset id while the other is set to 0, and other
		/// subtypes send two zeros.
		/// </summary>
		public static MeshItemAsset SetupLipsCopy(MeshItemAsset itemCopy, UserLookSlot lookSlot, ItemTemplate item, PresetTemplate presetItem) {
			ItemType itemCategory;
			int itemSubCategory;
			if(item != null) {
				itemCategory = item.Category;
				itemSubCategory = item.Subcategory;
			}
			else {
				itemCategory = presetItem.Type;
				itemSubCategory = presetItem.SubType;
			}

			switch(itemCategory) {
				case ItemType.Face:
					for(int i = 0; i < item.Images.Length; i++) {
						ImageTemplate tmp;
						if(ImageManager.Instance.TryGetImageData(item.Images[i], out tmp)) {
							itemCopy.SetImage(i, tmp);
						}
					}
					break;
				case ItemType.Lips:
					int lipstickId = 0;
					int linerId = 0;
					int presetId = presetItem != null ? presetItem.Id : 0;

					switch((ItemSubTypeLips)itemSubCategory) {
						case ItemSubTypeLips.Lipstick:
							lipstickId = presetId;
							linerId = 0;
							break;
						case ItemSubTypeLips.Lipliner:
							linerId = presetId;
							lipstickId = 0;
							break;
					}
					itemCopy.SetVariables(MeshAssetUtility.GetLipsVariables(lipstickId, linerId));
					break;
			}

			return itemCopy;
		}

		/// <summary>
		/// Works on a copy of the look outfit, so the passed slot is not changed. The first item
		/// with the same template type is replaced by the new one, or the new one is appended if
		/// none matches. A look of [faceA, hairB] with hairC becomes [faceA, hairC]. The returned
		/// slot keeps the slot data and has an empty cloth outfit.
		/// </summary>
		public static UserLookSlot SetupHairCopy(UserLookSlot lookSlot, UserItem item) {
			List<UserItem> items = new List<UserItem>(lookSlot.LookOutfit);

			int index = items.FindIndex(a => a.ItemTemplate.TemplateType == item.ItemTemplate.TemplateType);
			if(index != -1) {
				items.RemoveAt(index);
			}
			items.Add(item);

			return new UserLookSlot(lookSlot.Data, new UserOutfit(items), new UserOutfit());			
		}

		/// <summary>
		/// FaceShape copies the item template's images by index. Every other subtype reads the
		/// preset's first texture id and places it on channel 2, 3 or 4 for Bronzer, Highlight or
		/// Rouge. Other subtypes change nothing, even when the texture is found.
		/// </summary>
		public static MeshItemAsset SetupFaceCopy(MeshItemAsset itemCopy, UserLookSlot lookSlot, ItemTemplate item, PresetTemplate presetItem) {
			int itemSubCategory;
			if(item != null) {
				itemSubCategory = item.Subcategory;
			}
			else {
				itemSubCategory = presetItem.SubType;
			}

			switch((ItemSubTypeFace)itemSubCategory) {
				case ItemSubTypeFace.FaceShape:
					for(int i = 0; i < item.Images.Length; i++) {
						ImageTemplate tmp;
						if(ImageManager.Instance.TryGetImageData(item.Images[i], out tmp)) {
							itemCopy.SetImage(i, tmp);
						}
					}
					break;
				default:
					ImageTemplate imgTemplate;
					if(ImageManager.Instance.TryGetImageData(presetItem.TextureIds[0], out imgTemplate)) {
						switch((ItemSubTypeFace)itemSubCategory) {
							case ItemSubTypeFace.Bronzer:
								itemCopy.SetImage(2, imgTemplate);
								break;
							case ItemSubTypeFace.Highlight:
								itemCopy.SetImage(3, imgTemplate);
								break;
							case ItemSubTypeFace.Rouge:
								itemCopy.SetImage(4, imgTemplate);
								break;
						}
					}
					break;
			}
			return itemCopy;
		}

		/// <summary>
		/// Image i goes to channel i. Ids that ImageManager cannot resolve are skipped, and those
		/// channels keep what the doll copy already had.
		/// </summary>
		public static MeshItemAsset SetupEyebrowCopy(MeshItemAsset itemCopy, ItemTemplate item) {
			for(int i = 0; i < item.Images.Length; i++) {
				ImageTemplate tmp;
				if(ImageManager.Instance.TryGetImageData(item.Images[i], out tmp)) {
					itemCopy.SetImage(i, tmp);
				}
			}
			return itemCopy;
		}

		/// <summary>
		/// Uses the same index-to-channel copy as the eyebrow helper.
		/// </summary>
		public static MeshItemAsset SetupNoseCopy(MeshItemAsset itemCopy, ItemTemplate item) {
			for(int i = 0; i < item.Images.Length; i++) {
				ImageTemplate tmp;
				if(ImageManager.Instance.TryGetImageData(item.Images[i], out tmp)) {
					itemCopy.SetImage(i, tmp);
				}
			}
			return itemCopy;
		}

		/// <summary>
		/// Adds one bottom-bar button per category, labelled with the localisation key
		/// "GUIGenericText/" plus the category name and placed at the loop index. Each click calls
		/// callback with that category and false.
		/// </summary>
		public static void AddCategoriesToGenericScrollView(ItemType[] categories, BottombarScrollView scrollWidget, Action<ItemType, bool> callback) {
			for(int i = 0; i < categories.Length; i++) {
				// Copying the category into a local variable gives each lambda its own value
				// instead of sharing the loop variable.
				ItemType cat = categories[i];
				scrollWidget.AddGenericButton(
					 GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.Get("GUIGenericText/" + cat, false, 0), () =>
						 callback(cat, false)
				 , i);
			}
		}

		/// <summary>
		/// Owned items show the owned label, or the upgrade cost in cash when they can still be
		/// upgraded at the player's fame level. Unowned items show nothing when both prices are
		/// zero, and gems take precedence over cash. Gems 5 and Cash 100 gives "5" plus the gems
		/// quad. Passing false drops the quad tag and leaves the bare number.
		/// </summary>
		public static string GetCurrencyAndCost(UserItem item, bool usesHyperText = true) {
			ItemTemplate itemTemplate = item.ItemTemplate;
			Player player = UserManager.LocalPlayer;

			if(item.IsWardrobeItem) {
				if(!item.IsUpgradable(player.Stats.FameLevel)) {
					return ScriptLocalization.GUIGenericText.gui_t_owned;
				}
				int cost = ItemHelper.CalculateUpgradeCost(player.Stats.FameLevel, item.ItemData.CurrentLevel);
				return cost + (usesHyperText ? "<quad class=\"cash\">" : string.Empty);
			}
			else {
				if(itemTemplate.Gems == 0 && itemTemplate.Cash == 0) {
					return string.Empty;
				}
				else if(itemTemplate.Gems > 0) {
					return itemTemplate.Gems + (usesHyperText ? "<quad class=\"gems\">" : string.Empty);
				}
				return itemTemplate.Cash + (usesHyperText ? "<quad class=\"cash\">" : string.Empty);
			}
		}

		/// <summary>
		/// The background and the second button both cancel. The first button buys: it adds the
		/// template to the wardrobe, removes the currency and passes Wardrobe.GetLastItem to
		/// onBuyCallback as the new item. If the player cannot afford it, cancelCallback runs
		/// before the out-of-resources popup opens.
		/// </summary>
		public static void WantToBuyItemPopup(UserItem item, Action<UserItem> onBuyCallback, Action cancelCallback) {
			BuyPopup popup = PopupManager.Instance.CreatePopup(PopupType.BuyItem) as BuyPopup;
			popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_wantPurchase;

			popup.SetBackgroundAlpha(0.0f);
			popup.BackgroundButton.onClick.AddListener(() => {
				cancelCallback();
			});

			popup.Button2.onClick.AddListener(() => {
				cancelCallback();
			});

			popup.Button1Text.text = GetCurrencyAndCost(item, true);

			popup.Button1.onClick.AddListener(() => {
				Player player = UserManager.LocalPlayer;

				//Gems currency
				if(item.ItemTemplate.Group == ItemGroup.Avatar || item.ItemTemplate.Gems > 0) {
					if(player.HasGems(item.ItemTemplate.Gems)) {
						player.Wardrobe.AddItem(item.ItemTemplate);
						player.RemoveGems(item.ItemTemplate.Gems);
						onBuyCallback(player.Wardrobe.GetLastItem());
					}
					else {
						cancelCallback();
						OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Item);
					}
				}
				else if(player.HasCash(item.ItemTemplate.Cash)) {
					player.Wardrobe.AddItem(item.ItemTemplate);
					player.RemoveCash(item.ItemTemplate.Cash);
					onBuyCallback(player.Wardrobe.GetLastItem());
				}
				else {
					cancelCallback();
					OutOfResourcesPopup.Create(OutOfResourceType.Cash, Spending.OutOfCash_Item);
				}
			});
		}

		/// <summary>
		/// onBuyCallback receives the preset id and a success flag. Background, second button and
		/// unaffordable purchases all report false, and only a completed gem payment reports true.
		/// </summary>
		public static void WantToBuyPresetPopup(PresetTemplate preset, Action<int, bool> onBuyCallback, IngameState ingameState) {
			BuyPopup popup = BuyPopup.CreateBuyPresetPopup(preset);
			popup.BackgroundButton.onClick.AddListener(() => {
				onBuyCallback(preset.Id, false);
			});
			popup.Button2.onClick.AddListener(() => {
				onBuyCallback(preset.Id, false);
			});

			popup.Button1.onClick.AddListener(() => {
				Player player = UserManager.LocalPlayer;

				if(player.HasGems(preset.Cost)) {
					player.Wardrobe.AddPresetItem(preset);
					player.RemoveGems(preset.Cost);
					onBuyCallback(preset.Id, true);
				}
				else {
					onBuyCallback(preset.Id, false);
					OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Preset);
				} 
			});
		}

		/// <summary>
		/// On a successful purchase, onBuyCallback runs before the preset is added and the gems are
		/// removed, so the callback sees the wardrobe and balance as they were before the purchase.
		/// </summary>
		public static void WantToBuyColorPresetPopup(PresetTemplate presetItem, UnityAction onBuyCallback, Action cancelCallback, IngameState ingameState = null) {
			BasicPopup popup = BuyPopup.CreateBuyPresetPopup(presetItem);
			popup.BackgroundButton.onClick.AddListener(() => {
				cancelCallback();
			});

			//Gems currency
			popup.Button1.onClick.AddListener(() => {
				Player player = UserManager.LocalPlayer;

				if(player.HasGems(presetItem.Cost)) {
					onBuyCallback();
					player.Wardrobe.AddPresetItem(presetItem);
					player.RemoveGems(presetItem.Cost);
				}
				else {
					cancelCallback();
					OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Color);
				}
			});
		}

		/// <summary>
		/// Applies the look slot, looks, outfit, pose and skin colour in that order. An
		/// overridePose other than -1 always wins. Otherwise the pose comes from the slot's Body
		/// item preset of subtype 1, or is 1 when that preset is not found.
		/// </summary>
		public static void SetupMeshDollAsset(UserLookSlot slot, MeshDollAsset dollAsset, int overridePose = -1) {
			dollAsset.SetLookSlot(slot);
			dollAsset.SetLooks(slot.LookOutfit.ToArray());
			dollAsset.SetOutfit(slot.ClothOutfit.ToArray());
			PresetTemplate dataItem;
			if(AssetPresetsManager.Instance.TryGetPresetItem(slot.PresetData.GetItemPreset(ItemType.Body, 1), out dataItem, ItemType.Body, 1, false)) {
				dollAsset.SetDollPose(overridePose != -1 ? overridePose : dataItem.Pose);
			}
			else {
				dollAsset.SetDollPose(overridePose != -1 ? overridePose : 1);
			}

			dollAsset.SetSkinColor(slot.PresetData);
		}

		/// <summary>
		/// The collection slot's gem cost is deducted only here, either after a successful sync or
		/// straight away when no sync was started.
		/// </summary>
		static void FinishCollectionSlotPurchase(Action boughtCallback, PlayerCollectionSlot collectionSlot) {
			Player player = UserManager.LocalPlayer;
			int cost = collectionSlot.GemCost;
			player.RemoveGems(cost);
			boughtCallback();
		}

		/// <summary>
		/// The handler unsubscribes itself and closes the loading popup before checking the event.
		/// So only the first CollectionSlotsSynced event after subscribing is considered, and if
		/// its request id differs or it reports an error, no gems are taken and boughtCallback does
		/// not run.
		/// </summary>
		static void OnCollectionPurchaseSynced(EventBase e, int requestId, Action boughtCallback, PlayerCollectionSlot collectionSlot, BasicPopup loadingPopup, EventCallback thisCallback) {
			EventManager.Instance.Unsubscribe("CollectionSlotsSynced", thisCallback);
			if(loadingPopup != null) {
				PopupManager.Instance.RemovePopup(loadingPopup, false);
			}

			Events.CollectionSlotsSynced syncEvent = e as Events.CollectionSlotsSynced;
			if(syncEvent.RequestID != requestId || syncEvent.HasError) {
				return;
			}

			FinishCollectionSlotPurchase(boughtCallback, collectionSlot);
		}

		/// <summary>
		/// The first button is labelled no and the second yes. Yes checks gems, closes the popup,
		/// unlocks the slot and starts a sync. If a sync was started, a loading popup is shown and
		/// the purchase finishes when the sync event arrives. Otherwise it finishes at once.
		/// Without enough gems, the out-of-resources popup opens and the confirm popup stays.
		/// </summary>
		public static void SetupBuyCollectionSlotPopup(Player player, PlayerCollectionSlot currentCollectionSlot, Action boughtCallback, IngameState ingameState) {
			int collectionSlotCost = currentCollectionSlot.GemCost;
			ConfirmPopup popup = ConfirmPopup.CreateConfirmPopup(string.Empty, collectionSlotCost + " <quad class=\"gems\">");
			popup.Button1Text.text = ScriptLocalization.GUI___Popups.gui_p_no;
			popup.Button2Text.text = ScriptLocalization.GUI___Popups.gui_p_yes;
			popup.Button2.onClick.AddListener(() => {
				if(player.HasGems(collectionSlotCost)) {
					PopupManager.Instance.RemovePopup(popup, true);
					// The slot is unlocked before any gems are deducted, so the sync carries the
					// unlock.
					currentCollectionSlot.Unlock();

					int requestId;
				    if(SyncManager.SyncChanges(out requestId)) {                        
                        BasicPopup loadingPopup = LoadingPopup.Create(false);
                        PlayerCollectionSlot collectionSlot = currentCollectionSlot;
                        // The callback variable is declared before the lambda is assigned to it,
                        // so the lambda can pass itself on for unsubscription.
                        EventCallback onSyncFinishedCallback = null;
                        onSyncFinishedCallback = (EventBase e) => OnCollectionPurchaseSynced(e, requestId, boughtCallback, collectionSlot, loadingPopup, onSyncFinishedCallback);
                        EventManager.Instance.Subscribe("CollectionSlotsSynced", onSyncFinishedCallback);
                    }
                    else {
						FinishCollectionSlotPurchase(boughtCallback, currentCollectionSlot);
                    }
				}
				else {
					OutOfResourcesPopup.Create(OutOfResourceType.Gems);
				}
			});
		}

		public static void CollectionSizeLockedPopup() {
		}

		/// <summary>
		/// Returns -1 when the type is not listed in the configured sorting order.
		/// </summary>
		public static int GetCategorySortingIndex(ItemType itemType) {
			return Array.FindIndex(GameSettings.Categories.CategorySortingOrder, a => a == itemType);
		}

		/// <summary>
		/// Orders categories by their position in the configured sorting order, with All and None
		/// removed. With the order [All, Tops, Shoes, Dresses] and the input [Dresses, Tops], the
		/// keys are [2, 0] and the result is [Tops, Dresses]. Categories missing from the order get
		/// key -1 and sort first. Array.Sort does not keep the input order for equal keys.
		/// </summary>
		public static ItemType[] SortCategories(List<ItemType> categories) {
			ItemType[] sortingOrder = Array.FindAll(GameSettings.Categories.CategorySortingOrder, a => a != ItemType.All && a != ItemType.None);
			int[] ints = categories.Select(a => Array.FindIndex(sortingOrder, b => b == a)).ToArray();
			ItemType[] categoryArray = categories.ToArray();
			Array.Sort(ints, categoryArray);
			return categoryArray;
		}

		/// <summary>
		/// Maps outerwear to tops, jumpsuits to dresses, and intimates and jewelry to accessories;
		/// every other type is returned unchanged.
		/// </summary>
		public static ItemType GetItemTypeToUse(ItemType type) {
			switch (type) {
				case ItemType.Outwear: return ItemType.Tops;
				case ItemType.Jumpsuits: return ItemType.Dresses;
				case ItemType.Intimates:
				case ItemType.Jewelry: return ItemType.Accessories;
			}
			return type;
		}
	};
}
