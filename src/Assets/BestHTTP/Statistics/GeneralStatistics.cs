/*
 * Holds a snapshot of connection, request queue, cache and cookie counts, with flags selecting
 * which groups to query.
 */
using System;

namespace BestHTTP.Statistics
{
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 0x01,
        Cache = 0x02,
        Cookies = 0x04,

        /// <summary>
        /// All is 0xFF, every bit set, so it includes Connections, Cache and Cookies.
        /// </summary>
        All = 0xFF
    }

    public struct GeneralStatistics
    {
        public StatisticsQueryFlags QueryFlags;

        public int Connections;
        public int ActiveConnections;
        public int FreeConnections;
        public int RecycledConnections;
        public int RequestsInQueue;

        public int CacheEntityCount;
        public UInt64 CacheSize;

        public int CookieCount;
        public UInt32 CookieJarSize;
    }
}
