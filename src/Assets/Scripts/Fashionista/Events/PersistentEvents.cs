/*
 * Events that ask for a resource panel to be shown, or report that a displayed stat changed. Both
 * index events map 0 to gems and 1 to cash through their factory methods.
 */
using System;
using Foundation.Events;
using Fashionista.PlayerResources;
using Fashionista.Game;

namespace Fashionista.Events
{
    public class ChangeResource : EventBase
    {
        public const string Name = "ChangeResource";

        /// <summary>
        /// Public, so callers may pass indices other than the 0 and 1 used by the factories.
        /// </summary>
        public ChangeResource(int index) : base("ChangeResource")
        {
            Index = index;
        }

        public int Index {get; private set;}

        public static ChangeResource OpenGems()
        {
            return new ChangeResource(0);
        }

        public static ChangeResource OpenCash()
        {
            return new ChangeResource(1);
        }
    }

    public class OpenBuyResources : EventBase
    {
        public const string Name = "OpenBuyResources";

        /// <summary>
        /// Private, so OpenGems and OpenCash are the only ways to create one, and Index is always 0
        /// or 1.
        /// </summary>
        private OpenBuyResources(int index) : base("OpenBuyResources")
        {
            Index = index;
        }

        public int Index {get; private set;}

        public static OpenBuyResources OpenGems()
        {
            return new OpenBuyResources(0);
        }

        public static OpenBuyResources OpenCash()
        {
            return new OpenBuyResources(1);
        }
    }

    public class DisplayStatChange : EventBase
    {
        public const string Name = "DisplayStatChange";
        public PlayerDataStat Stat;
        public long Value;

        /// <summary>
        /// The stat and its value are stored as given; the value is a long.
        /// </summary>
        public DisplayStatChange(PlayerDataStat stat, long value) : base("DisplayStatChange")
        {
            Stat = stat;
            Value = value;
        }
    }
}
