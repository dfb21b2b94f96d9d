/*
 * Wraps one items-database record read-only, casting its integer fields to the backend enums. Its
 * packed color and image strings are parsed lazily into arrays that stay cached until ClearCache.
 */
namespace Fashionista.Assets
{
	using Fashionista.Helpers;
	using UnityEngine;
	using Database = Fashionista.Database.ItemsDatabase;

	public class ItemTemplate
	{
		private Database.Item data;

		private Color[] colorCache;
		private int[] imageCache;

		private const string UNIQUE_CALLER_ID = "ItemTemplate";

		public ItemTemplate(Database.Item data)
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

		public string Name
		{
			get
			{
				return data.Name;
			}
		}

		public Backend.Assets.ItemGroup Group
		{
			get
			{
				// Group is taken from the record's Type field, while Category below comes from its
				// Category field; the casts do no range check, so an unknown number becomes an
				// unnamed enum value.
				return (Backend.Assets.ItemGroup)data.Type;
			}
		}

		public Backend.Assets.MeshTemplateType TemplateType
		{
			get
			{
				return (Backend.Assets.MeshTemplateType)data.TemplateType;
			}
		}

		public int Template
		{
			get
			{
				return data.Template;
			}
		}

		public int Level
		{
			get
			{
				return data.Level;
			}
		}

		public int UnlockLevel
		{
			get
			{
				return data.UnlockLevel;
			}
		}

		public int Cash
		{
			get
			{
				return data.Cash;
			}
		}

		public int Gems
		{
			get
			{
				return data.Gems;
			}
		}

		public Color[] Colors
		{
			get
			{
				if (colorCache == null)
				{
					// Parsed on first read only; an empty source gives an empty, non-null array,
					// which is cached too. The caller id and Id only label parse errors in the
					// log.
					colorCache = AssetTemplateHelper.ConvertColorData(data.Colors, UNIQUE_CALLER_ID, data.Id);
				}
				return colorCache;
			}
		}

		public int[] Images
		{
			get
			{
				if (imageCache == null)
				{
					// Image ids are parsed with int.TryParse; an unparsable entry is logged and
					// stored as 0.
					imageCache = AssetTemplateHelper.ConvertImageData(data.Images, UNIQUE_CALLER_ID, data.Id);
				}
				return imageCache;
			}
		}

		public Backend.Assets.StatType MainStat
		{
			get
			{
				return (Backend.Assets.StatType)data.MainStat;
			}
		}

		public int Stat1
		{
			get
			{
				return data.Stat1;
			}
		}

		public int Stat2
		{
			get
			{
				return data.Stat2;
			}
		}

		public int Stat3
		{
			get
			{
				return data.Stat3;
			}
		}

		public int Stat4
		{
			get
			{
				return data.Stat4;
			}
		}

		public int SortId
		{
			get
			{
				// SortId reads the record's Sort field.
				return data.Sort;
			}
		}

		public Backend.Assets.ItemType Category
		{
			get
			{
				return (Backend.Assets.ItemType)data.Category;
			}
		}

		public int Subcategory
		{
			get
			{
				return data.Subcategory;
			}
		}

		public int StoreId
		{
			get
			{
				return data.StoreId;
			}
		}

		/// <summary>
		/// Clears the variable cache. this causes a re-read from the database (which can be useful when the database object has been changed externally)
		/// </summary>
		public void ClearCache()
		{
			imageCache = null;
			colorCache = null;
		}
	}
}
