/*
 * Lists purchase results with Ok as 0; NONE aliases Ok and IAPNotSupported aliases NotSupported.
 */
namespace Fashionista.IAP
{
	/// <summary>
	/// Purchase errors returned from the backend.
	/// </summary>
	public enum PurchaseError
	{
        Ok,
        NONE = Ok,
        Error,
        TimedOut,
        Cancelled,
        Failed,
        NotSupported,
        IAPNotSupported = NotSupported,
		/// <summary>
		/// Members after an alias keep counting from the aliased value, so NonValidProduct is 6,
		/// one past NotSupported at 5.
		/// </summary>
		NonValidProduct,
		SyncFailed,
		PreviousPurchaseFailed,
		MultiplePreviousPurchasesFailed,
		AppStoreProcessingPurchase,
		NotInitialized,
		RefreshingReceipt
	}
}
