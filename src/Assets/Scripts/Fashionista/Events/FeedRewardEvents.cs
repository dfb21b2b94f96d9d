/*
 * Event carrying the cash, fans, gems and fame granted by a feed reward; the constructor takes
 * them in that order.
 */
using Foundation.Events;

namespace Fashionista.Events
{
    public class FeedReward : EventBase
    {
        public const string Name = "FeedReward";
        public int CashReward;
        public int FansReward;
        public int GemsReward;
        public int FameReward;

        public FeedReward(int cash, int fans, int gems, int fame) : base("FeedReward")
        {
            CashReward = cash;
            FansReward = fans;
            GemsReward = gems;
            FameReward = fame;
        }
    }
}
