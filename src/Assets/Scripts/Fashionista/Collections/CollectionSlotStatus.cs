/*
 * Lists collection slot states: inactive, locked, empty or in use.
 */
namespace Fashionista.Collections
{
    public enum CollectionSlotStatus
    {
        Inactive,
        Locked,
        Empty,
        InUse
    }
}
