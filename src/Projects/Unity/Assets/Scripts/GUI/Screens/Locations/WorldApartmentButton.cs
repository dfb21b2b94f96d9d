/*
 * Adds a WebP sprite icon and a for-sale object to the world button base.
 */
using UnityEngine;

namespace Fashionista.GUI
{
    public class WorldApartmentButton : WorldButtonBase
    {
        public Webp.WebpSpriteRenderer Icon;
        public GameObject ForSaleImage;
    }
}
