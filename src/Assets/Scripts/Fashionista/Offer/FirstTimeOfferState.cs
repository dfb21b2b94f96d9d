/*
 * Lists first-time offer states: none, cooldown, waiting to spawn and spawned.
 */
namespace Fashionista.Offer
{
    public enum FirstTimeOfferState
    {
        None,
        Cooldown,
        WaitToSpawn,
        Spawned,
    }
}
