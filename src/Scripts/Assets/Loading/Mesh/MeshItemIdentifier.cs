using UnityEngine;

using Fashionista.Collections;

namespace Fashionista.Assets
{
    /// <summary>
    /// Component that should add any game object loaded from the database to be identified with the
    /// wardrobe item id. This way, we can equipment and controller other scripts know when he item.
    /// </summary>
    public class MeshItemIdentifier : MonoBehaviour {

        public int WardrobeItemID { get; private set; }

        /// <summary>
        /// Sets the wardrobe id with the given user item.
        /// </summary>
        /// <param name="userItem">Any user item.</param>
        public void SetItemId( UserItem userItem )
        {
            // The argument is dereferenced, so a null user item throws.
            WardrobeItemID = userItem.WardrobeID;
        }
    }
}
