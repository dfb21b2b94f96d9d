namespace Fashionista.Syncing
{
    /// <summary>
    /// The kinds of data that user.prefetch brings, each with its own timestamp.
    /// </summary>
    public enum PrefetchType
    {
        FriendList,
        RecommendedFriends,
        LikedUsers,
        EnlistedFriends,
        EnlistedRecommendedFriends,
        EnlistedNPCs,
        EnlistmentsToCollect,
        GlobalToplists,
        SocialToplists,
        AgencyRatingsToCollect,
        CovergirlToplistFashionDaily,
        CovergirlToplistFashionWeekly,
        CovergirlToplistFashionMonthly,
        CovergirlToplistFashionAlltime,
        CovergirlToplistBeautyDaily,
        CovergirlToplistBeautyWeekly,
        CovergirlToplistBeautyMonthly,
        CovergirlToplistBeautyAlltime,
        CovergirlFashionReward,
        CovergirlBeautyReward
    }
}
