/*
 * Event types for metric reporting: resource and item purchases, item use and equipping, screen
 * changes, checkpoints, in-app purchase transactions and items, and ad results. Each constructor
 * passes a string literal equal to its Name constant to EventBase and stores its arguments in
 * public fields without checking them. IAPTransaction and IAPItem both carry a TransactionId, so
 * an item event can be matched to its transaction.
 */
using Foundation.Events;
using Fashionista.Collections;
using Fashionista.Metrics;

namespace Fashionista.Events
{
    public class ResourcePurchase : EventBase
    {
        public const string Name = "ResourcePurchase";

        public PlayerResource Resource;
        public int Amount;


        /// <summary>
        /// Amount is stored as given; nothing here limits its sign or range.
        /// </summary>
        public ResourcePurchase(PlayerResource resource, int amount) : base("ResourcePurchase")
        {
            Resource = resource;
            Amount = amount;
        }
    }

    public class ItemPurchase : EventBase
    {
        public const string Name = "ItemPurchase";

        public UserItem PurchasedItem;

        public ItemPurchase(UserItem item) : base("ItemPurchase")
        {
            PurchasedItem = item;
        }
    }

    /// <summary>
    /// Raised when an item is equipped; it holds the UserItem together with an outfit count.
    /// </summary>
    public class ItemEquipped : EventBase
    {
        public const string Name = "ItemEquipped";

        public UserItem EquippedItem;

        /// <summary>
        /// The caller supplies the outfit count; this event does not compute it.
        /// </summary>
        public int OutfitCount;

        public ItemEquipped(UserItem item, int outfitCount) : base("ItemEquipped")
        {
            EquippedItem = item;
            OutfitCount = outfitCount;
        }
    }

    public class ResourceUsed : EventBase
    {
        public const string Name = "ResourceUsed";

        public PlayerResource Resource;

        public ResourceUsed(PlayerResource resource) : base("ResourceUsed")
        {
            Resource = resource;
        }
    }

    public class ItemUsed : EventBase
    {
        public const string Name = "ItemUsed";

        public UserItem UsedItem;

        public ItemUsed(UserItem item) : base("ItemUsed")
        {
            UsedItem = item;
        }
    }

    public class ScreenChange : EventBase
    {
        public const string Name = "ScreenChange";

        public Screens Screen;

        public ScreenChange(Screens newScreen) : base("ScreenChange")
        {
            Screen = newScreen;
        }
    }

    public class CheckpointReached : EventBase
    {
        public const string Name = "CheckpointReached";

        public PlayerCheckpoint Checkpoint;
        public string SubCheckpoint;

        /// <summary>
        /// Only the checkpoint is required; the sub-checkpoint argument is optional.
        /// </summary>
        public CheckpointReached(PlayerCheckpoint checkpoint, string subCheckpoint = "") : base("CheckpointReached")
        {
            Checkpoint = checkpoint;
            SubCheckpoint = subCheckpoint;
        }
    }

    public class IAPTransaction : EventBase
    {
        public const string Name = "IAPTransaction";

        public string TransactionId;
        public string Affiliation;
        /// <summary>
        /// Revenue, tax and shipping are doubles taken as given, with CurrencyCode naming their
        /// currency; no totals are computed here.
        /// </summary>
        public double Revenue;
        public double Tax;
        public double Shipping;
        public string CurrencyCode;

        public IAPTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode) : base("IAPTransaction")
        {
            TransactionId = transactionId;
            Affiliation = affiliation;
            Revenue = revenue;
            Tax = tax;
            Shipping = shipping;
            CurrencyCode = currencyCode;
        }
    }

    public class IAPItem : EventBase
    {
        public const string Name = "IAPItem";

        public string TransactionId;
        public string ItemName;
        public string SKU;
        public string Category;
        public double Price;
        /// <summary>
        /// Quantity is a long while Price is a double, and both are stored unchanged.
        /// </summary>
        public long Quantity;
        public string CurrencyCode;

        public IAPItem(string transactionId, string itemName, string sku, string category, double price, long quantity, string currencyCode) : base("IAPItem")
        {
            TransactionId = transactionId;
            ItemName = itemName;
            SKU = sku;
            Category = category;
            Price = price;
            Quantity = quantity;
            CurrencyCode = currencyCode;
        }
    }

    public class AdResult : EventBase
    {
        public const string Name = "AdResult";

        /// <summary>
        /// Status and Value are independent; the constructor does not relate them.
        /// </summary>
        public AdStatus Status;
        public int Value;

        /// <summary>
        /// Value defaults to 1 when the caller omits it.
        /// </summary>
        public AdResult(AdStatus status, int value = 1) : base("AdResult")
        {
            Status = status;
            Value = value;
        }
    }
}
