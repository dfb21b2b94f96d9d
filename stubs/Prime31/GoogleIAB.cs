// Stand-in for Prime31's Google IAB plugin (Prime31): a billing service, not rebuilt, that answers unpaid. Its answers
// come as GoogleIABManager's events in the next frame, as the plugin's do: init reports billing as supported,
// queryInventory succeeds with no purchases and no products, purchaseProduct fails, and so do the consume calls.
namespace Prime31
{
	public static class GoogleIAB
	{
		// The response code of a purchase that is not paid: the billing service's "error" (1 would be "cancelled").
		const int unpaidResponse = 6;

		public static void init(string publicKey)
		{
			GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
		}

		public static void enableLogging(bool shouldEnable)
		{
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.Post(GoogleIABManager.RaiseQueryInventorySucceeded);
		}

		public static void purchaseProduct(string sku)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Unpaid: the billing stand-in takes no payment for " + sku, unpaidResponse));
		}

		public static void consumeProduct(string sku)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Nothing to consume: the billing stand-in sold no " + sku));
		}

		public static void consumeProducts(string[] skus)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Nothing to consume: the billing stand-in sold no " + string.Join(", ", skus ?? new string[0])));
		}

		public static void unbindService()
		{
		}
	}
}
