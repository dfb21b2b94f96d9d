namespace Backend.Assets
{
	/// <summary>
	/// An item type and sub type together, as one key ("type.subtype").
	/// Equals an item template of the same category and sub category.
	/// </summary>
	public struct ItemTypeData
	{
		public readonly int Type;
		public readonly int SubType;

		public ItemTypeData(int type, int subType)
		{
			Type = type;
			SubType = subType;
		}

		public override bool Equals(object obj)
		{
			if (obj is ItemTypeData)
			{
				ItemTypeData other = (ItemTypeData)obj;
				return other.Type == Type && other.SubType == SubType;
			}

			Fashionista.Assets.ItemTemplate template = obj as Fashionista.Assets.ItemTemplate;
			return template != null && (int)template.Category == Type && template.Subcategory == SubType;
		}

		public override int GetHashCode()
		{
			return (Type << 16) ^ SubType;
		}

		public override string ToString()
		{
			return Type + "." + SubType;
		}
	}
}
