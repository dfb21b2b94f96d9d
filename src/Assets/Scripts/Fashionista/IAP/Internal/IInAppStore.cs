using Fashionista.Packages;

namespace Fashionista.IAP.Internal
{
    internal interface IInAppStore
	{
		/// <summary>
		/// Init reports completion through initCallback, and RetryInit covers a failed first
		/// attempt.
		/// </summary>
		void Init(System.Action initCallback, string publicKey = "");
		/// <summary>
		/// Reinitialize the store if a previous initialization attempt failed.
		/// This can happen when there is no connectivity at the time of the store initialization.
		/// </summary>
		void RetryInit();
		bool IsInitialized();
        bool IsIAPSupported { get; }
		void PurchaseItem(string productId);
        void Shutdown();
		void SyncPreviousTransations();
		void ResumeTransations();

        /// <summary>
        /// These are set-only properties, so callers can assign the callbacks but never read them
        /// back.
        /// </summary>
        System.Action<Fashionista.Packages.PackageTemplate> SetPurchaseSuccessCallback { set; }
        System.Action<PurchaseError, Fashionista.Packages.PackageTemplate> SetPurchaseFailedCallback { set; }
        string GetFormattedCurrency(string productId);
    }
}
