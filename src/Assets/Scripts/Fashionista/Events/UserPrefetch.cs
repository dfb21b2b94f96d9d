/*
 * Events for an expired Facebook access token, received prefetch and data-revision results, and
 * changes to friends or cache data.
 */
using Foundation.Events;
using Backend.Requests;

namespace Fashionista.Events
{
    public class FacebookAccessTokenExpired : EventBase
    {
        public const string Name = "FacebookAccessTokenExpired";

        public FacebookAccessTokenExpired() : base("FacebookAccessTokenExpired") { }
    }

    public class PrefetchDataReceived : EventBase
    {
        /// <summary>
        /// The name differs from the class name; the literal passed to base must stay equal to it.
        /// </summary>
        public const string Name = "PrefetchData";

        public UserPrefetchResultData Data;

        public PrefetchDataReceived(UserPrefetchResultData data) : base("PrefetchData")
        {
            Data = data;
        }
    }

    public class DataRevisionDataReceived : EventBase
    {
        /// <summary>
        /// ItemModule, LevelModule, PackageModule, PresetModule and ProxyModule cast the event they
        /// receive to this type and read their arrays from Data.
        /// </summary>
        public const string Name = "DataRevisionData";

        public DataRevisionResultData Data;

        public DataRevisionDataReceived(DataRevisionResultData data) : base("DataRevisionData")
        {
            Data = data;
        }
    }

    public class FriendsDataChange : EventBase
    {
        public const string Name = "FriendsDataChange";

        public FriendsDataChange() : base("FriendsDataChange") { }
    }

    public class CacheDataUpdated : EventBase
    {
        public const string Name = "CacheDataUpdated";

        /// <summary>
        /// Carries no data; it only signals that cache data changed.
        /// </summary>
        public CacheDataUpdated() : base("CacheDataUpdated") { }
    }
}
