/*
 * Events signalling either that the wardrobe changed, carrying the kind of change, or that the
 * energy pool was updated, with no payload.
 */
using Fashionista.Collections;
using Foundation.Events;

namespace Fashionista.Events
{
    public class WardrobeUpdated : EventBase
    {
        public const string Name = "WardrobeUpdated";

        public WardrobeUpdated(WardrobeChange type)
            : base("WardrobeUpdated")
        {
            // The WardrobeChange value is this event's only payload.
            TypeOfChange = type;
        }

        public WardrobeChange TypeOfChange;
    }

    public class EnergyPoolUpdated : EventBase
    {
        public const string Name = "EnergyPoolUpdated";

        public EnergyPoolUpdated()
            : base("EnergyPoolUpdated")
        {
        }
    }
}
