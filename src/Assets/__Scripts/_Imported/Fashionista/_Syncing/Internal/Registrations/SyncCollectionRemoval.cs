/*
 * Marks a collection for removal in sync: only the object ID and the RemoveCollection type go to
 * the base, and no fields of its own are added.
 */
using Backend.Serialization;

namespace Fashionista.Syncing.Internal
{
    public class SyncCollectionRemoval : SyncRegistrationBase
    {
        // --------------------------------------------

        public SyncCollectionRemoval() : base()
        {
            // CTOR for serialization.
        }

        public SyncCollectionRemoval(int objectID) : base(SyncRegistrationType.RemoveCollection, objectID)
        {

        }
    }
}
