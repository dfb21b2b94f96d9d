/*
 * Declares serializable preset data edited in the inspector: outfits as item id lists, doll look
 * presets keyed by a dotted type string, whole doll presets, and skin, hair and start-up colour
 * settings.
 */
using UnityEngine;
using Backend.Assets;
using Fashionista.Collections;

namespace Fashionista.Assets
{
	[System.Serializable]
	public class SimplifiedOutfit
	{
		public string Name;
        /// <summary>
        /// The marker attribute tags these ints as database item ids for property drawers.
        /// </summary>
        [DatabaseItem]
        public int[] Items;
	}


	[System.Serializable]
	public class DollLookPreset
	{
		public string Key;
		public int ItemPreset;
		public int ColorPreset;

		public DollLookPreset() { }

		public DollLookPreset(string key, int item, int color)
		{
			Key = key;
			ItemPreset = item;
			ColorPreset = color;
		}

		/// <summary>
		/// Splits the key on '.' and parses the first two parts; for example "3.7" yields type 3
		/// and subType 7. Any further parts are ignored. It returns true only if both parts parse,
		/// and a failed part comes out as 0.
		/// </summary>
		public static bool ConvertKey(string key, out int type, out int subType)
		{
			string[] k = key.Split('.');

			bool typeResult = int.TryParse(k[0], out type);
			bool subTypeResult = int.TryParse(k[1], out subType);
			return typeResult && subTypeResult;
		}
	}

	[System.Serializable]
	public class DollPreset
	{
        public string Name;
		public int LookPreset;
		public int ClothPreset;
		public DollLookPreset[] PresetData;
	}

	[System.Serializable]
	public class SkinColors
	{
		public Color SkinColor;
		public Color SkinShadow;
		public Color LipColor;
	}

	[System.Serializable]
	public class HairColors
	{
		public Color MainColor;
		public Color GradientColor;
		public float Glossiness;
		public float GradientSize;
		public float GradientPosition;
    }

    /// <summary>
    /// Each array lists colour indices offered at start-up for one colour category.
    /// </summary>
    [System.Serializable]
    public class StartUpColorCollection
    {
        public int[] SkinColors;
        public int[] EyeColors;
        public int[] EyebrowColors;
        public int[] HairColors;
        public int[] UnderwearColors;

        public int[] LipStickColors;
        public int[] LipLinerColors;
        public int[] LipGlitterColors;

        public int[] EyeShadowColors;
        public int[] EyeLinerColors;
        public int[] MascaraColors;
        public int[] EyeGlitterColors;

        public int[] RougeColors;
        public int[] FaceMaskColors;
    }
}
