namespace Fashionista.Game
{
    /// <summary>
    /// The different stats that are available in PlayerData.
    /// </summary>
    public enum PlayerDataStat
    {
        /// <summary>
        /// None is 0 and Rank is 18, so inserting a stat renumbers every later one.
        /// </summary>
        None,
        Stat01,
        Stat02,
        Stat03,
        Stat04,
        Fame,
        FameLevel,
        BaseFans,
        Cash,
        Gems,
        RunwayTickets,
        Stars,
        Energy,
        AdditionalFans,
        Likes,
        CollectionProgress,
        CollectionLaunch,
        CollectionSlotUnlock,
        Rank
    };
}
