using System.Collections.Generic;
using Backend.Assets;

namespace Fashionista.Assets
{
    /// <summary>
    /// Compares item types by type and sub type.
    /// </summary>
    public class ItemTypeEqualityComparer : IEqualityComparer<ItemTypeData>
    {
        public bool Equals(ItemTypeData x, ItemTypeData y)
        {
            return x.Type == y.Type && x.SubType == y.SubType;
        }

        public int GetHashCode(ItemTypeData obj)
        {
            return obj.GetHashCode();
        }
    }
}
