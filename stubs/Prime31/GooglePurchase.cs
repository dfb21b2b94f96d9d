// Stand-in for Prime31's Google IAB plugin (Prime31): a purchase, as the billing service reports it. The stand-in
// makes none itself; a test builds one for GoogleIABManager.RaisePurchaseSucceededForTest.
namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased
		}

		public string orderId { get; set; }
		public string originalJson { get; set; }
		public string packageName { get; set; }
		public string productId { get; set; }
		public GooglePurchaseState purchaseState { get; set; }
		public string signature { get; set; }

		public override string ToString()
		{
			return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, purchaseState: {3}", packageName, orderId, productId, purchaseState);
		}
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public string price { get; set; }
		public long priceAmountMicros { get; set; }
		public string priceCurrencyCode { get; set; }

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
		}
	}
}
