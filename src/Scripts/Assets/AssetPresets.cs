/*
 * Holds doll presets, two outfit preset sets and the preset item array as one ScriptableObject.
 * Export returns the array itself, and Import replaces it with the given array.
 */
using Backend.Assets;
using Fashionista.Collections;
using Fashionista.Users;
using UnityEngine;

namespace Fashionista.Assets
{
	public class AssetPresets : ScriptableObject
	{
		public DollPresets DollPresets;
		public OutfitPresets ClothOutfitPresets;
		public OutfitPresets LookOutfitPresets;
		public PresetAsset[] PresetItems;

		public PresetAsset[] ExportData()
		{
			return PresetItems;
		}

		public void ImportData(PresetAsset[] items)
		{
			PresetItems = items;
		}
	}
}
