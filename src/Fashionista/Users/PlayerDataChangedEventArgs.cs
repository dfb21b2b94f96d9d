using Fashionista.Game;

namespace Fashionista.Users
{
    /// <summary>
    /// Tells the listeners of Player.OnPlayerDataChanged which stat changed, from what to what.
    /// </summary>
    public class PlayerDataChangedEventArgs
    {
        public PlayerDataStat StatChanged { get; private set; }
        public long OldValue { get; private set; }
        public long NewValue { get; private set; }
        public bool RankChanged { get; private set; }

        public PlayerDataChangedEventArgs(PlayerDataStat statChanged, long oldValue, long newValue, bool rankChanged)
        {
            StatChanged = statChanged;
            OldValue = oldValue;
            NewValue = newValue;
            RankChanged = rankChanged;
        }
    }
}
