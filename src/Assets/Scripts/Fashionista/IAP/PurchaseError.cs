namespace Fashionista.IAP
{
	/// <summary>
	/// Purchase errors returned from the backend.
	/// </summary>
	public enum PurchaseError
	{
        Ok,
        Error,
        TimedOut,
        Cancelled,
        Failed,
        NotSupported,
		NonValidProduct,
		SyncFailed,
		PreviousPurchaseFailed,
		MultiplePreviousPurchasesFailed,
		AppStoreProcessingPurchase,
		NotInitialized,
		RefreshingReceipt
	}
}
