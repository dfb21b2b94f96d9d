using System.Collections.Generic;
using Backend.Requests;
using Fashionista.Syncing.Internal;

namespace Fashionista.Syncing
{
    /// <summary>
    /// Applies the result of a sync to the local player.
    /// </summary>
    public interface ISyncResultModule
    {
        SyncProcessResult ProcessSyncResult(UserSyncResultData result);

        /// <summary>
        /// The purchases that the last result reported as outdated; they are to be sent again.
        /// </summary>
        List<SyncPurchaseBase> GetOutdatedItems();

        void ClearOutdatedItems();
    }
}
