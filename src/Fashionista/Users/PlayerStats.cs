using Backend.Users;

namespace Fashionista.Users
{
    /// <summary>
    /// The stats of the local player, whose rank is updated as its fans change.
    /// </summary>
    public class PlayerStats : UserStats
    {
        public PlayerStats(UserData userData)
            : base(userData)
        {
        }

        /// <summary>
        /// Recalculates the rank from the fans; answers whether it changed.
        /// </summary>
        public bool UpdateRank()
        {
            int oldRank = rank;
            rank = RankFromFans(Fans);
            return rank != oldRank;
        }
    }
}
