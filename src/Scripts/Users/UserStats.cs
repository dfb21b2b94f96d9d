using Backend.Users;
using Fashionista.Game;

namespace Fashionista.Users
{
    /// <summary>
    /// The stats of a user, read from its data; the rank follows the fans.
    /// </summary>
    public class UserStats
    {
        protected UserData userData;
        protected int rank;

        public UserStats(UserData userData)
        {
            this.userData = userData;
            rank = RankFromFans(Fans);
        }

        #region Properties

        public int ID { get { return userData.id; } }
        public string Name { get { return userData.name; } }
        public long Fame { get { return userData.fame; } }
        public int FameLevel { get { return userData.fameLevel; } }
        public long Fans { get { return userData.baseFans + userData.additionalFans; } }
        public int Likes { get { return userData.likes; } }
        public int VIP { get { return userData.vip; } }
        public bool IsVIP { get { return userData.vip > 0; } }

        public int Stat01 { get { return userData.stat01; } }
        public int Stat02 { get { return userData.stat02; } }
        public int Stat03 { get { return userData.stat03; } }
        public int Stat04 { get { return userData.stat04; } }

        public int CovergirlFashionDailyWins { get { return userData.covergirlFashionDailyWins; } }
        public int CovergirlFashionWeeklyWins { get { return userData.covergirlFashionWeeklyWins; } }
        public int CovergirlFashionMonthlyWins { get { return userData.covergirlFashionMonthlyWins; } }
        public int CovergirlFashionAlltimeWins { get { return userData.covergirlFashionAlltimeWins; } }
        public int CovergirlBeautyDailyWins { get { return userData.covergirlBeautyDailyWins; } }
        public int CovergirlBeautyWeeklyWins { get { return userData.covergirlBeautyWeeklyWins; } }
        public int CovergirlBeautyMonthlyWins { get { return userData.covergirlBeautyMonthlyWins; } }
        public int CovergirlBeautyAlltimeWins { get { return userData.covergirlBeautyAlltimeWins; } }

        public int Rank { get { return rank; } }

        public string RankName
        {
            get { return I2.Loc.ScriptLocalization.Get(RankSetting(rank).LocalizationKey); }
        }

        #endregion

        /// <summary>
        /// The highest rank whose fans requirement the given fans meet.
        /// </summary>
        protected static int RankFromFans(long fans)
        {
            int result = 1;
            foreach (GameSettings.PlayerSettings.RankSettings setting in GameSettings.PlayerSettings.StaticRanks)
            {
                if (fans >= setting.FansRequirement && setting.Rank > result)
                {
                    result = setting.Rank;
                }
            }
            return result;
        }

        static GameSettings.PlayerSettings.RankSettings RankSetting(int rank)
        {
            return System.Array.Find(GameSettings.PlayerSettings.StaticRanks, a => a.Rank == rank);
        }
    }
}
