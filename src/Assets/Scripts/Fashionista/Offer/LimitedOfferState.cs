/*
 * Lists limited offer states in the same order as the first-time offer states.
 */
namespace Fashionista.Offer
{
    public enum LimitedOfferState
    {
        None,
        Cooldown,
        WaitToSpawn,
        Spawned,
    }
}
