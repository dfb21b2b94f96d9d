/*
 * Pairs an item template with optional wardrobe data. Items without data are templates the player
 * does not own: they report NO_ID as their wardrobe ID and never count as upgradable.
 */
using Backend.Users;
using Backend.Assets;
using Fashionista.Assets;
using Fashionista.Helpers;

namespace Fashionista.Collections
{
    public class UserItem
    {
        public const int NO_ID = -1;

        public UserItem(ItemTemplate itemTemplate)
        {
            ItemTemplate = itemTemplate;
        }

        public UserItem(ItemTemplate itemTemplate, WardrobeItemData itemData)
        {
            this.ItemTemplate = itemTemplate;
            this.ItemData = itemData;
        }

        public int WardrobeID
        {
            get { return (ItemData == null ? NO_ID : ItemData.ClientID); }
        }

        public bool IsWardrobeItem
        {
            get { return ItemData != null; }
        }

        public WardrobeItemData ItemData { get; private set; }
        public ItemTemplate ItemTemplate { get; private set; }

        /// <summary>
        /// Free only when both prices are zero; a template with 0 gems but 50 cash is not free.
        /// </summary>
        public bool IsFree { get { return ItemTemplate.Gems == 0 && ItemTemplate.Cash == 0; } }

        public bool IsUpgradable(int playerLevel)
        {
            // Example: at player level 10 with an upgrade cap of 3, the item's level must be below
            // 13 and also below the global max level.
            return IsWardrobeItem && ItemData.CurrentLevel < playerLevel + DynamicGameSettings.ItemSettings.UpgradeLevelCap && ItemData.CurrentLevel < DynamicGameSettings.PlayerSettings.MaxLevel;
        }

        public void TryValidate()
        {
            // Only clothing still at level 0 is raised to the template's level; other groups and
            // already levelled items are left as they are.
            if (ItemTemplate.Group == ItemGroup.Clothing && ItemData.CurrentLevel == 0)
            {
                ItemData.CurrentLevel = ItemTemplate.Level;
            }
        }
    }
}
