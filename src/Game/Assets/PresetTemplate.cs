/*
 * Wraps one presets-database record as a read-only template and lazily parses its color, image and
 * variable strings into cached arrays. A template counts as a color preset when it has colors, and
 * as an item preset when it has variables or texture ids. The getters for colors, variables and
 * texture ids check the expected array length; the longer overloads also check type and subtype. A
 * failed check returns Color.clear or 0 with a warning. AssetTemplateHelper does the parsing for
 * this class and for ItemTemplate, splitting each string on ':' and converting each piece.
 */
namespace Fashionista.Assets
{
	using Fashionista.Helpers;
	using UnityEngine;
	using Database = Fashionista.Database.PresetsDatabase;

	public class PresetTemplate
	{
		/// <summary>
		/// These byte constants match the length and index parameters of GetColor, GetVariable and
		/// GetTextureId. A length is an exact size check, so length 6 with a preset holding 5
		/// variables returns 0.
		/// </summary>
		public const byte COLOR_DEFAULT_INDEX = 0;
		public const byte COLOR_DEFAULT_LENGTH = 1;

		// Eye Mascara
		public const byte EYE_MASCARA_VARIABLE_LENGTH = 1;
		public const byte EYE_MASCARA_INTENSITY = 0;

		// Eye Liner
		public const byte EYE_LINER_VARIABLE_LENGTH = 1;
		public const byte EYE_LINER_INTENSITY = 0;

		// Eye Shadow
		public const byte EYE_SHADOW_VARIABLE_LENGTH = 3;
		public const byte EYE_SHADOW_AREA = 2;
		public const byte EYE_SHADOW_INTENSITY = 0;
		public const byte EYE_SHADOW_POSITION = 1;
		public const byte EYE_SHADOW_TEXTURE_LENGTH = 1;
		public const byte EYE_SHADOW_TEXTURE = 0;

		// Eye Glitter
		public const byte EYE_GLITTER_VARIABLE_LENGTH = 3;
		public const byte EYE_GLITTER_SPARKLEAREA = 1;
		public const byte EYE_GLITTER_SPARKLETILING = 2;
		public const byte EYE_GLITTER_SPARKLEINTENSITY = 0;

		// Eye Color
		public const byte EYE_COLOR_BASE_LENGTH = 1;
		public const byte EYE_COLOR_SHADOW_LENGTH = 1;
		public const byte EYE_COLOR_PENCIL_LENGTH = 1;
		public const byte EYE_COLOR_LINER_LENGTH = 1;
		public const byte EYE_COLOR_MASCARA_LENGTH = 1;
		public const byte EYE_COLOR_GLITTER_LENGTH = 1;

		public const byte EYE_COLOR_BASE = 0;
		public const byte EYE_COLOR_SHADOW = 0;
		public const byte EYE_COLOR_PENCIL = 0;
		public const byte EYE_COLOR_LINER = 0;
		public const byte EYE_COLOR_MASCARA = 0;
		public const byte EYE_COLOR_GLITTER = 0;

		// Lip Lipstick
		public const byte LIP_LIPSTICK_VARIABLE_LENGTH = 6;
		public const byte LIP_LIPSTICK_GLOSSINESS = 0;
		public const byte LIP_LIPSTICK_GLOSSINESS_INTENSITY = 1;
		public const byte LIP_LIPSTICK_SPARKLE_INTENSITY = 2;
		public const byte LIP_LIPSTICK_SPARKLE_TILING = 3;
		public const byte LIP_LIPSTICK_HIGHLIGHT = 4;
		public const byte LIP_LIPSTICK_INTENSITY = 5;

		// Lip Liner
		public const byte LIP_LINER_VARIABLE_LENGTH = 2;
		public const byte LIP_LINER_PEN_INTENSITY = 0;
		public const byte LIP_LINER_GRADIENT_INTENSITY = 1;

		// Lip colors
		public const byte LIP_COLOR_LIPSTICK_LENGTH = 2;
		public const byte LIP_COLOR_LINER_LENGTH = 2;

		public const byte LIP_COLOR_LIPSTICK = 0;
		public const byte LIP_COLOR_LIPSTICK_GLITTER = 1;
		public const byte LIP_COLOR_LINER_PEN = 0;
		public const byte LIP_COLOR_LINER_GRADIENT = 1;

		// Body
		public const byte BODY_COLOR_SKIN_LENGTH = 3;
		public const byte BODY_COLOR_SKIN_LIPBASE = 0;
		public const byte BODY_COLOR_SKIN_SKIN = 1;
		public const byte BODY_COLOR_SKIN_SHADOW = 2;
		public const byte BODY_COLOR_UNDERWEAR_LENGTH = 1;
		public const byte BODY_COLOR_UNDERWEAR = 0;

		// Face
		public const byte FACE_COLOR_BRONZER_LENGTH = 1;
		public const byte FACE_COLOR_HIGHLIGHT_LENGTH = 1;
		public const byte FACE_COLOR_ROUGE_LENGTH = 1;
		public const byte FACE_COLOR_BRONZER = 0;
		public const byte FACE_COLOR_HIGHLIGHT = 0;
		public const byte FACE_COLOR_ROUGE = 0;

		// Hair
		public const byte HAIR_VARIABLE_LENGTH = 3;
		public const byte HAIR_COLOR_LENGTH = 2;
		public const byte HAIR_COLOR_MAIN = 0;
		public const byte HAIR_COLOR_GRADIENT = 1;

		private Database.Preset data;

		private Color[] colorCache;
		private int[] imageCache;
		private float[] variableCache;

		private const string UNIQUE_CALLER_ID = "PresetTemplate";

		public PresetTemplate(Database.Preset data)
		{
			this.data = data;
		}

		public int Id
		{
			get
			{
				return data.Id;
			}
		}

		public int SortId
		{
			get
			{
				return data.Sort;
			}
		}

		/// <summary>
		/// Cost is read from the record's Gems field.
		/// </summary>
		public int Cost
		{
			get
			{
				return data.Gems;
			}
		}

		public int Pose
		{
			get
			{
				return data.Pose;
			}
		}

		public Backend.Assets.ItemType Type
		{
			get
			{
				return (Backend.Assets.ItemType)data.Category;
			}
		}

		public int SubType
		{
			get
			{
				return data.Subcategory;
			}
		}

		public int UnlockLevel
		{
			get
			{
				return data.UnlockLevel;
			}
		}

		public Color[] Colors
		{
			get
			{
				if (colorCache == null)
				{
					// Parsed once on first read; an empty source caches an empty array, not null.
					colorCache = AssetTemplateHelper.ConvertColorData(data.Colors, UNIQUE_CALLER_ID, data.Id);
				}
				return colorCache;
			}
		}

		public int[] TextureIds
		{
			get
			{
				if (imageCache == null)
				{
					imageCache = AssetTemplateHelper.ConvertImageData(data.Images, UNIQUE_CALLER_ID, data.Id);
				}
				return imageCache;
			}
		}

		public float[] Variables
		{
			get
			{
				if (variableCache == null)
				{
					variableCache = AssetTemplateHelper.ConvertVariableData(data.Variables, UNIQUE_CALLER_ID, data.Id);
				}
				return variableCache;
			}
		}

		/// <summary>
		/// Clears the variable cache. this causes a re-read from the database (which can be useful when the database object has been changed externally)
		/// </summary>
		public void ClearCache()
		{
			imageCache = null;
			colorCache = null;
			variableCache = null;
		}

		public bool IsAColorPreset()
		{
			// A record with no color string yields an empty array here, so this is false.
			return Colors != null && Colors.Length > 0;
		}

		public bool IsAItemPreset()
		{
			// True when either variables or texture ids are present, so one template can count as
			// both a color and an item preset.
			return (Variables != null && Variables.Length > 0) || (TextureIds != null && TextureIds.Length > 0);
		}

		public bool ValidColorPreset(byte length)
		{
			return Colors != null && Colors.Length == length;
		}

		public bool ValidItemPreset(byte length)
		{
			// Passes when either array has exactly length entries, so a template with 3 variables
			// and 1 texture id passes for length 3 and for length 1.
			return (Variables != null && Variables.Length == length) || (TextureIds != null && TextureIds.Length == length);
		}

		public bool ValidType(Backend.Assets.ItemType type, int subType)
		{
			return Type == type && SubType == subType;
		}

		/// <summary>
		/// Only the length is checked, so index must be below length.
		/// </summary>
		public Color GetColor(byte length, byte index)
		{
			if (ValidColorPreset(length))
			{
				return Colors[index];
			}
			else
			{
				Debug.LogWarningFormat("[PresetItem:GetColor] Invalid color length returning Color.clear, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
				return Color.clear;
			}
		}

		public Color GetColor(Backend.Assets.ItemType type, int subType, byte length, byte index)
		{
			// Adds a type and subtype match to the length check; either mismatch returns
			// Color.clear.
			if (ValidType(type, subType) && ValidColorPreset(length))
			{
				return Colors[index];
			}
			else
			{
				Debug.LogWarningFormat("[PresetItem:GetColor] Incorrect PresetItem TYPE returning Color.clear, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
				return Color.clear;
			}
		}

		public float  GetVariable(byte length, byte index)
		{
			// Unlike the typed overload, this checks only the Variables length.
			if (Variables != null && Variables.Length == length)
			{
				return Variables[index];
			}
			else
			{
				Debug.LogWarningFormat("[PresetItem:GetTextureId] Invalid variable length returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
				return 0;
			}
		}

		public float  GetVariable(Backend.Assets.ItemType type, int subType, byte length, byte index)
		{
			if (ValidType(type, subType) && ValidItemPreset(length))
			{
				return Variables[index];
			}
			else
			{
				Debug.LogWarningFormat("[PresetItem:GetVariable] Incorrect PresetItem TYPE returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
				return 0;
			}
		}

		public int GetTextureId(byte length, byte index)
		{
			// Returns 0 when neither array has exactly length entries.
			if (ValidItemPreset(length))
			{
				return TextureIds[index];
			}
			else
			{
				Debug.LogWarningFormat("[PresetItem:GetTextureId] Invalid textureids length returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
				return 0;
			}
		}

		public int GetTextureId(Backend.Assets.ItemType type, int subType, byte length, byte index)
		{
			if (ValidType(type, subType) && ValidItemPreset(length))
			{
				return TextureIds[index];
			}
			else
			{
				Debug.LogWarningFormat("[PresetItem:GetTextureId] Incorrect PresetItem TYPE returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
				return 0;
			}
		}
	}

	/// <summary>
	/// Small helper set that takes care of conversion of asset data from the database
	/// </summary>
	public static class AssetTemplateHelper
	{
		public static Color[] ConvertColorData(string data, string callerId, int dataId)
		{
			// Each piece is parsed as a hex color; a failure is logged and the piece keeps
			// whatever the parser left in result.
			return ConvertCommaSeparatedData(data, x =>
			{
				Color result;
				if(!ColorHelper.TryParseHexString(x, out result))
				{
					Debug.LogErrorFormat("[AssetTemplateHelper] Failed to parse color-hex! Caller: {0} -> DataId: {1}", callerId, dataId);
				}

				return result;
			});
		}

		public static int[] ConvertImageData(string data, string callerId, int dataId)
		{
			return ConvertCommaSeparatedData(data, x =>
			{
				int result;
				// A non-numeric piece is logged and stored as 0, the value int.TryParse leaves on
				// failure.
				if(!int.TryParse(x, out result))
				{
					Debug.LogErrorFormat("[AssetTemplateHelper] Failed to parse image-id! Caller: {0} -> DataId: {1}", callerId, dataId);
				}

				return result;
			});
		}

		public static float[] ConvertVariableData(string data, string callerId, int dataId)
		{
			return ConvertCommaSeparatedData(data, x =>
			{
				float result;
				// Invariant culture makes '.' the decimal separator on every device locale, so
				// "0.5:1" gives 0.5 and 1; a failure is logged and stored as 0.
				if(!float.TryParse(x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
				{
					Debug.LogErrorFormat("[ConvertVariableData] Failed to parse variable! Caller: {0} -> DataId: {1}", callerId, dataId);
				}

				return result;
			});
		}
	
		/// <summary>
		/// Null or empty input gives a zero-length array rather than null. Otherwise the string is
		/// split on ':' and each piece is converted in order, so "a:b:c" gives three elements, and
		/// a trailing ':' passes an empty last piece to the converter.
		/// </summary>
		private static T[] ConvertCommaSeparatedData<T>(string data, System.Func<string, T> converter)
		{
			if (string.IsNullOrEmpty(data))
			{
				return new T[0];
			}

			string[] splitted = data.Split(':');

			T[] items = new T[splitted.Length];
			for (int i = 0; i < splitted.Length; i++)
			{
				items[i] = converter(splitted[i]);
			}

			return items;
		}
	}
}
