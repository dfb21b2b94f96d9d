/*
 * Event types announcing showcase changes: one with no payload, and one naming an update kind and
 * the affected ShowcaseEvent.
 */
using System;
using Foundation.Events;
using Fashionista.Game.Showcase;

namespace Fashionista.Events
{
    public class ShowcasesUpdated : EventBase
    {
        public static string Name = "ShowcasesUpdated";

        public ShowcasesUpdated() : base (Name) {  }
    }

    public class ShowcaseUpdate : EventBase
    {
        public enum UpdateType
        {
            Add,
            /// <summary>
            /// Unlock shares Add's value, so a check for Add also matches Unlock, and a switch
            /// cannot have separate cases for both.
            /// </summary>
            Unlock = Add,
            Change,
            Remove
        }

        public static string Name = "ShowcaseUpdate";
        public UpdateType Type;
        public ShowcaseEvent Showcase;

        public ShowcaseUpdate(UpdateType updateType, ShowcaseEvent showcase) : base(Name)
        {
            Type = updateType;
            Showcase = showcase;
        }
    }
}
