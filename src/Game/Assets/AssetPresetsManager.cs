/*
 * Keeps one scene-wide registry of character presets: named cloth and look outfits and doll
 * presets loaded from a resource asset, plus the preset templates from PresetModule cached by id
 * and by item type. Awake makes the first instance the shared Instance and fills the name
 * dictionaries from the asset. Start then builds the id cache, the type cache and the default
 * list, so template lookups find nothing before Start has run. Outfits and doll presets can be
 * fetched by name or by array index. Doll presets are turned into UserLookSlot objects by
 * resolving their outfit item ids through ItemsManager and copying their color and item preset
 * choices.
 */
namespace Fashionista.Assets
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using UnityEngine;
	using Fashionista.Collections;
	using Fashionista.Database;

	public class AssetPresetsManager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake by the first instance only; later instances leave it unchanged.
		/// </summary>
		public static AssetPresetsManager Instance { get; private set; }

		private AssetPresets assetPresets;
		/// <summary>
		/// These are name-keyed copies of the asset's arrays; Dictionary.Add throws on a repeated
		/// name, so names must be unique within each dictionary.
		/// </summary>
		private Dictionary<string, SimplifiedOutfit> clothOutfitPresets = new Dictionary<string, SimplifiedOutfit>();
		private Dictionary<string, SimplifiedOutfit> lookOutfitPresets = new Dictionary<string, SimplifiedOutfit>();
		/// <summary>
		/// Holds normal, story and mannequin doll presets under one name key, so a name shared
		/// across those three arrays throws during loading; preview presets are not added and are
		/// reachable only by index.
		/// </summary>
		private Dictionary<string, DollPreset> dollPresets = new Dictionary<string, DollPreset>();
		/// <summary>
		/// Filled in Start from PresetModule; on a repeated id the first template is kept.
		/// </summary>
		private Dictionary<int, PresetTemplate> presetItemsById = new Dictionary<int, PresetTemplate>();
		/// <summary>
		/// Holds every template, repeated ids included, grouped by its Type for the subtype filters
		/// below.
		/// </summary>
		private Dictionary<Backend.Assets.ItemType, List<PresetTemplate>> presetItemsByType = new Dictionary<Backend.Assets.ItemType, List<PresetTemplate>>();
		/// <summary>
		/// Stays null until Start, and while it is null TryGetDefaultItem returns false.
		/// </summary>
		private PresetTemplate[] DefaultItems; //Default preset items (sort id 1)

		private void Awake()
		{
			/// Setup Singleton Instance
			if (Instance == null)
			{
				Instance = this;
				LoadAssetPresets();
			}
			else
			{
				// Only this component is destroyed, and returning skips loading, so the existing
				// Instance keeps its dictionaries.
				Destroy(this);
				return;
			}
		}

		private void Start()
		{
			// Runs after Awake, so the template caches are built later than the name dictionaries.
			SetupPresets();
		}

		private void LoadAssetPresets()
		{
			// Loaded from a Resources path; the loops below dereference it directly, so the asset
			// must exist at that path.
			assetPresets = Resources.Load<AssetPresets>("Game/Presets/AssetPresets");
			SimplifiedOutfit outfit;

			//Cloth Outfits
			for (int i = 0; i < assetPresets.ClothOutfitPresets.Outfits.Length; i++)
			{
				outfit = assetPresets.ClothOutfitPresets.Outfits[i];
				clothOutfitPresets.Add(outfit.Name, outfit);
			}

			//Look Outfits
			for (int i = 0; i < assetPresets.LookOutfitPresets.Outfits.Length; i++)
			{
				outfit = assetPresets.LookOutfitPresets.Outfits[i];
				lookOutfitPresets.Add(outfit.Name, outfit);
			}

			//Dollpresets
			DollPreset doll;
			for (int i = 0; i < assetPresets.DollPresets.Presets.Length; i++)
			{
				doll = assetPresets.DollPresets.Presets[i];
				dollPresets.Add(doll.Name, doll);
			}

			//Storypresest
			for (int i = 0; i < assetPresets.DollPresets.StoryPresets.Length; i++)
			{
				doll = assetPresets.DollPresets.StoryPresets[i];
				dollPresets.Add(doll.Name, doll);
			}

			//Mannequinpresets
			for (int i = 0; i < assetPresets.DollPresets.MannequinPresets.Length; i++)
			{
				doll = assetPresets.DollPresets.MannequinPresets[i];
				dollPresets.Add(doll.Name, doll);
			}
		}

		/// <summary>
		/// Walks every template once, filing it by id, by type and, when SortId is 1, into the
		/// default list; for example two templates of type A and one of type B give two type lists
		/// of sizes 2 and 1.
		/// </summary>
		private void SetupPresets()
		{
			var presets = PresetModule.AllPresetTemplates();
			List<PresetTemplate> defaultItems = new List<PresetTemplate>();

			PresetTemplate item;
			//Convert and cache all presetitems
			foreach (var i in presets)
			{
				item = i;
				if (!presetItemsById.ContainsKey(item.Id))
				{
					presetItemsById.Add(item.Id, item);
				}
				else
				{
					// A repeated id is only logged; that template still goes into the default list
					// and the type lists.
					Debug.LogErrorFormat("[AssetPresetsManager:LoadAssetPresets] PresetItem with Id {0} already exists!", item.Id);
				}

				if (item.SortId == 1)
				{
					defaultItems.Add(item);
				}

				List<PresetTemplate> items;
				if (presetItemsByType.TryGetValue(item.Type, out items)) //Check if there is already a list for this itemtype
				{
					items.Add(item);
				}
				else //Create a new list
				{
					var list = new List<PresetTemplate>();
					list.Add(item);
					presetItemsByType.Add(item.Type, list);
				}
			}

			DefaultItems = defaultItems.ToArray();
		}

		/* Helper Functions */
		private UserItem[] ConvertSimplifiedOutfit(SimplifiedOutfit simpleOutfit)
		{
			// Maps each item id to a UserItem through ItemsManager, keeping the outfit's order and
			// length.
			return Array.ConvertAll(simpleOutfit.Items, a => ItemsManager.Instance.GetItemById(a));
		}

		/// <summary>
		/// With includeClothes false the cloth outfit is never looked up and the slot gets an empty
		/// cloth outfit.
		/// </summary>
		private UserLookSlot ConvertDollPreset(DollPreset dollPreset, bool includeClothes = true)
		{
			var lookOutfit = GetLookOutfitPreset(dollPreset.LookPreset);
			var clothOutfit = includeClothes ? GetClothOutfitPreset(dollPreset.ClothPreset) : null;

			return CreateLookSlot(dollPreset, lookOutfit, clothOutfit);
		}

		/// <summary>
		/// lookOutfit must be non-null because its Items are read directly; a null clothOutfit
		/// yields an empty cloth outfit.
		/// </summary>
		public UserLookSlot CreateLookSlot(DollPreset dollPreset, SimplifiedOutfit lookOutfit, SimplifiedOutfit clothOutfit)
		{
			List<UserItem> looks = new List<UserItem>();
			List<UserItem> clothes = new List<UserItem>();

			UserItem item;
			for (int i = 0; i < lookOutfit.Items.Length; i++)
			{
				item = ItemsManager.Instance.GetItemById(lookOutfit.Items[i]);
				looks.Add(item);
			}

			if (clothOutfit != null)
			{
				for (int i = 0; i < clothOutfit.Items.Length; i++)
				{
					item = ItemsManager.Instance.GetItemById(clothOutfit.Items[i]);
					clothes.Add(item);
				}
			}

			UserOutfit outfitCloth = new UserOutfit(clothes);
			UserOutfit outfitLook = new UserOutfit(looks);

			Backend.Collections.LookPresets presets = new Backend.Collections.LookPresets();
			{
				DollLookPreset lookPreset;
				int type;
				int subType;
				for (int i = 0; i < dollPreset.PresetData.Length; i++)
				{
					lookPreset = dollPreset.PresetData[i];
					// Entries whose key ConvertKey rejects are skipped; a zero ColorPreset or
					// ItemPreset leaves that part unset, so an entry with color 0 and item 5 sets
					// only the item preset.
					if (DollLookPreset.ConvertKey(lookPreset.Key, out type, out subType))
					{
						if (lookPreset.ColorPreset != 0)
						{
							presets.SetColorPreset((Backend.Assets.ItemType)type, subType, lookPreset.ColorPreset);
						}
						if (lookPreset.ItemPreset != 0)
						{
							presets.SetItemPreset((Backend.Assets.ItemType)type, subType, lookPreset.ItemPreset);
						}
					}
				}
			}

			return new UserLookSlot(new Backend.Collections.LookSlotData(1, presets), outfitLook, outfitCloth);
		}

		public SimplifiedOutfit GetClothOutfitPreset(string name)
		{
			SimplifiedOutfit outfit;
			if (clothOutfitPresets.TryGetValue(name, out outfit))
			{
				return outfit;
			}
			else
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetClothOutfitPreset] Couldn't find {0} in ClothOutfitPresets", name);
				return null;
			}
		}

		/// <summary>
		/// An out-of-range index is logged and answered with the first outfit, or null when there
		/// are none; with three outfits, index 5 or -1 returns Outfits[0].
		/// </summary>
		public SimplifiedOutfit GetClothOutfitPreset(int index)
		{
			if (index >= 0 && index < assetPresets.ClothOutfitPresets.Outfits.Length)
			{
				return assetPresets.ClothOutfitPresets.Outfits[index];
			}
			else
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetClothOutfitPreset] Couldn't find outfit with index {0} in ClothOutfitPresets", index);
				//fallbackvalue
				if (assetPresets.ClothOutfitPresets.Outfits != null &&
					assetPresets.ClothOutfitPresets.Outfits.Length > 0)
				{
					return assetPresets.ClothOutfitPresets.Outfits[0];
				}
				return null;
			}
		}

		public SimplifiedOutfit GetLookOutfitPreset(string name)
		{
			SimplifiedOutfit outfit;
			if (lookOutfitPresets.TryGetValue(name, out outfit))
			{
				return outfit;
			}
			else
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetLookOutfitPreset] Couldn't find {0} in LookOutfitPresets", name);
				return null;
			}
		}

		/// <summary>
		/// Same index rule as the cloth overload, applied to the look outfits.
		/// </summary>
		public SimplifiedOutfit GetLookOutfitPreset(int index)
		{
			if (index >= 0 && index < assetPresets.LookOutfitPresets.Outfits.Length)
			{
				return assetPresets.LookOutfitPresets.Outfits[index];
			}
			else
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetLookOutfitPreset] Couldn't find outfit with index {0} in LookOutfitPresets", index);
				//fallbackvalue
				if (assetPresets.LookOutfitPresets.Outfits != null &&
					assetPresets.LookOutfitPresets.Outfits.Length > 0)
				{
					return assetPresets.LookOutfitPresets.Outfits[0];
				}
				return null;
			}
		}

		public DollPreset GetDollPreset(string name)
		{
			DollPreset outfit;
			if (dollPresets.TryGetValue(name, out outfit))
			{
				return outfit;
			}
			else
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetDollPreset] Couldn't find {0} in DollPresets", name);
				return null;
			}
		}

		/// <summary>
		/// Picks the array for the type, falling back to the normal presets with a warning for an
		/// unlisted value; unlike the outfit overloads, an out-of-range index returns null.
		/// </summary>
		public DollPreset GetDollPreset(int index, DollPresetType type)
		{
			DollPreset[] dollPresets = null;
			switch (type)
			{
				case DollPresetType.Normal:
					dollPresets = assetPresets.DollPresets.Presets;
					break;
				case DollPresetType.Story:
					dollPresets = assetPresets.DollPresets.StoryPresets;
					break;
				case DollPresetType.Mannequin:
					dollPresets = assetPresets.DollPresets.MannequinPresets;
					break;
				case DollPresetType.Preview:
					dollPresets = assetPresets.DollPresets.PreviewPresets;
					break;
				default:
					dollPresets = assetPresets.DollPresets.Presets;
					Debug.LogWarningFormat("[DollPresetsWindow:DrawDollPresetCreation] Error finding selected preset array {0}", type);
					break;
			}

			if (index >= 0 && index < dollPresets.Length)
			{
				return dollPresets[index];
			}
			else
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetDollPreset] Couldn't find dollpreset with index {0} in dollpresets {1}", index, type);
				return null;
			}
		}

		public AssetPresets GetAllAssetPresets()
		{
			// Returns the loaded asset itself, and the array getters below return its arrays by
			// reference, so a caller changing an element changes the shared data.
			return assetPresets;
		}

		public SimplifiedOutfit[] GetLookPresets()
		{
			return assetPresets.LookOutfitPresets.Outfits;
		}

		public SimplifiedOutfit[] GetClothPresets()
		{
			return assetPresets.ClothOutfitPresets.Outfits;
		}

		public DollPreset[] GetDollPresets()
		{
			return assetPresets.DollPresets.Presets;
		}

		public DollPreset[] GetStoryDollPresets()
		{
			return assetPresets.DollPresets.StoryPresets;
		}

		public DollPreset[] GetMannequinDollPresets()
		{
			return assetPresets.DollPresets.MannequinPresets;
		}

		public DollPreset[] GetPreviewDollPresets()
		{
			return assetPresets.DollPresets.PreviewPresets;
		}

		/// <summary>
		/// An id of 0 asks for the default template of type and subType, which fails when type is
		/// None; colorPreset defaults to false here but to true in TryGetDefaultItem. Any other id
		/// is a plain id lookup.
		/// </summary>
		public bool TryGetPresetItem(int id, out PresetTemplate presetItem, Backend.Assets.ItemType type = Backend.Assets.ItemType.None, int subType = 0, bool colorPreset = false)
		{
			if (id == 0) // if id is 0 means it should get the default value
			{
				if (type == Backend.Assets.ItemType.None)
				{
					presetItem = null;
					return false;
				}
				return TryGetDefaultItem(type, subType, out presetItem, colorPreset);
			}
			return presetItemsById.TryGetValue(id, out presetItem);
		}

		/// <summary>
		/// Ids without a template are skipped, so the result can be shorter than ids; order follows
		/// ids.
		/// </summary>
		public ReadOnlyCollection<PresetTemplate> GetPresetItems(int[] ids)
		{
			List<PresetTemplate> list = new List<PresetTemplate>();

			for (int i = 0; i < ids.Length; i++)
			{
				PresetTemplate item;
				if (presetItemsById.TryGetValue(ids[i], out item))
				{
					list.Add(item);
				}
			}

			return new ReadOnlyCollection<PresetTemplate>(list);
		}

		/// <summary>All presets of a type and sub type (a sub type holds either color or item presets).</summary>
		public ReadOnlyCollection<PresetTemplate> GetPresetItems(Backend.Assets.ItemType type, int subType)
		{
			List<PresetTemplate> items;
			if (presetItemsByType.TryGetValue(type, out items))
			{
				// FindAll builds a new list, so the cached type list is not exposed; an unknown
				// type yields null rather than an empty collection.
				return new ReadOnlyCollection<PresetTemplate>(items.FindAll(x => x.SubType == subType));
			}
			Debug.LogErrorFormat("[AssetPresetsManager:GetPresetItem] PresetItems with Type {0} doesn't exists!", type);
			return null;
		}

		public ReadOnlyCollection<PresetTemplate> GetPresetItems(Backend.Assets.ItemType type, int subType, bool getColorPresets, bool removeDefaultItem = false)
		{
			List<PresetTemplate> items;
			if (presetItemsByType.TryGetValue(type, out items))
			{
				// The cached list is copied before filtering so the removals below leave the cache
				// intact.
				List<PresetTemplate> returnItems = new List<PresetTemplate>(items);
				// Keeps only templates of this subtype whose color or item kind matches
				// getColorPresets.
				returnItems.RemoveAll(x => x.SubType != subType || x.IsAColorPreset() != getColorPresets);

				if (removeDefaultItem)
				{
					//Remove the default item (sort id 1)
					for (int i = 0; i < returnItems.Count; i++)
					{
						// Only the first SortId 1 template is removed; the loop ends right after
						// RemoveAt.
						if (returnItems[i].SortId == 1)
						{
							returnItems.RemoveAt(i);
							break;
						}
					}
				}

				return new ReadOnlyCollection<PresetTemplate>(returnItems);
			}
			else //shouldnt happen :)
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetPresetItem] PresetItems with Type {0} doesn't exists!", type);
				return null;
			}
		}

		public int GetPresetItemsCount(Backend.Assets.ItemType type, int subType)
		{
			List<PresetTemplate> items;
			if (presetItemsByType.TryGetValue(type, out items))
			{
				// Counts every template of the subtype, color and item presets together; the
				// result is 0 both for no matches and for an unknown type.
				return items.FindAll(x => x.SubType == subType).Count;
			}
			else //shouldnt happen :)
			{
				Debug.LogErrorFormat("[AssetPresetsManager:GetPresetItem] PresetItems with Type {0} doesn't exists!", type);
				return 0;
			}
		}

		public ReadOnlyCollection<PresetTemplate> GetAllPresets()
		{
			// Built from PresetModule's list rather than the caches, so it does not depend on
			// Start having run.
			return new ReadOnlyCollection<PresetTemplate>(PresetModule.AllPresetTemplates());
		}

		public UserLookSlot GetDollPresetAsLookSlot(string name, bool includeClothes = true)
		{
			var preset = GetDollPreset(name);
			if (preset != null)
			{
				return ConvertDollPreset(preset, includeClothes);
			}

			return null;
		}

		public UserLookSlot GetDollPresetAsLookSlot(int index, DollPresetType type = DollPresetType.Normal, bool includeClothes = true)
		{
			var preset = GetDollPreset(index, type);
			if (preset != null)
			{
				return ConvertDollPreset(preset, includeClothes);
			}
			return null;
		}

		public UserItem[] GetOutfitPreset(OutfitType type, string name)
		{
			// Any OutfitType other than ClothOutfit is looked up among the look outfits.
			SimplifiedOutfit outfit = type == OutfitType.ClothOutfit ? GetClothOutfitPreset(name) : GetLookOutfitPreset(name);
			if (outfit != null)
			{
				return ConvertSimplifiedOutfit(outfit);
			}
			return null;
		}

		public UserItem[] GetOutfitPreset(OutfitType type, int index)
		{
			SimplifiedOutfit outfit = type == OutfitType.ClothOutfit ? GetClothOutfitPreset(index) : GetLookOutfitPreset(index);
			if (outfit != null)
			{
				return ConvertSimplifiedOutfit(outfit);
			}
			return null;
		}

		/* Default items */
		public bool TryGetDefaultItem(Backend.Assets.ItemType type, int subType, out PresetTemplate presetItem, bool colorPreset = true)
		{
			// A linear scan returning the first default template matching type, subtype and color
			// or item kind, in PresetModule order.
			presetItem = null;

			if (DefaultItems == null)
			{
				return false;
			}

			PresetTemplate item = null;
			for (int i = 0; i < DefaultItems.Length; i++)
			{
				item = DefaultItems[i];
				if (item.Type == type &&
					item.SubType == subType &&
					item.IsAColorPreset() == colorPreset)
				{
					presetItem = item;
					return true;
				}
			}

			return false;
		}

		public UserLookSlot GetDefaultLookSlot(bool includeClothes = true)
		{
			// DefaultPreset goes to the index overload, so it is an index into the normal doll
			// presets, and an out-of-range value gives null.
			return GetDollPresetAsLookSlot(assetPresets.DollPresets.DefaultPreset, DollPresetType.Normal, includeClothes);
		}
	}
}
