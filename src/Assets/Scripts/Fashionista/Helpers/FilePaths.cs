using System;
using System.IO;
using UnityEngine;

namespace Fashionista.Helpers
{
    /// <summary>
    /// The paths of the game's save, cache and database files, all under the persistent data path.
    /// </summary>
    public static class FilePaths
    {
        /// <summary>
        /// The least free space (in bytes) the game needs to write its files.
        /// </summary>
        private const long MIN_FREE_SPACE = 10 * 1024 * 1024;

        private const string DATABASE_DIRECTORY = "data";
        private const string DATABASE_EXTENSION = ".db";
        private const string NPC_RESOURCE_PATH = "Game/Data/NPCs";

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// Checks that the persistent data path exists, is writable and has enough free space.
        /// </summary>
        public static PathResult PersistentDataPathStatus
        {
            get
            {
                string path;
                try
                {
                    path = PersistentDataPath;
                }
                catch (Exception)
                {
                    return new PathResult(PathStatus.Invalid);
                }

                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                    return new PathResult(PathStatus.Invalid);

                try
                {
                    string probeFile = Path.Combine(path, "write.check");
                    File.WriteAllText(probeFile, string.Empty);
                    File.Delete(probeFile);
                }
                catch (Exception)
                {
                    return new PathResult(PathStatus.NotWritable);
                }

                try
                {
                    DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
                    if (drive.IsReady && drive.AvailableFreeSpace < MIN_FREE_SPACE)
                        return new PathResult(PathStatus.NotEnoughFreeSpace);
                }
                catch (Exception)
                {
                    // The free space can't be read on this platform; go on.
                }

                return new PathResult(PathStatus.OK);
            }
        }

        /// <summary>
        /// Creates the directories the game writes its files to.
        /// </summary>
        public static void CreateAppDataDirectories()
        {
            Directory.CreateDirectory(PersistentDataPath);
            Directory.CreateDirectory(Path.Combine(PersistentDataPath, DATABASE_DIRECTORY));
        }

        private static string SaveFilePath(string fileName)
        {
            return Path.Combine(PersistentDataPath, fileName);
        }

        #region Player
        public static string PlayerDataFilePath() { return SaveFilePath("player.dat"); }
        public static string WardrobeDataFilePath() { return SaveFilePath("wardrobe.dat"); }
        public static string EnergyPoolDataFilePath() { return SaveFilePath("energypool.dat"); }
        public static string EnlistmentDataFilePath() { return SaveFilePath("enlistment.dat"); }
        public static string ShowcaseDataFilePath() { return SaveFilePath("showcases.dat"); }
        public static string ApartmentsDataFilePath() { return SaveFilePath("apartments.dat"); }
        public static string LocalLocationDataFilePath() { return SaveFilePath("locallocation.dat"); }
        public static string PlacesVisitedFilePath() { return SaveFilePath("placesvisited.dat"); }
        public static string AlertDataFilePath() { return SaveFilePath("alerts.dat"); }
        #endregion

        #region Backend
        public static string CredentialsFilePath() { return SaveFilePath("credentials.dat"); }
        public static string SyncFilePath() { return SaveFilePath("sync.dat"); }
        public static string PrefetchDataFilePath() { return SaveFilePath("prefetch.dat"); }
        public static string CachedDataFilePath() { return SaveFilePath("cacheddata.dat"); }
        public static string AdminNewsFilePath() { return SaveFilePath("adminnews.dat"); }
        #endregion

        #region Game
        public static string SettingsFilePath() { return SaveFilePath("settings.dat"); }
        public static string AgencyDataFilePath() { return SaveFilePath("agency.dat"); }
        public static string OfferDataFilePath() { return SaveFilePath("offers.dat"); }
        public static string FirstTimeOfferDataFilePath() { return SaveFilePath("firsttimeoffers.dat"); }
        public static string FeedDataFilePath() { return SaveFilePath("feed.dat"); }
        public static string FeedBatchDataFilePath() { return SaveFilePath("feedbatch.dat"); }
        public static string BeautyFeedDataFilePath() { return SaveFilePath("beautyfeed.dat"); }
        public static string BeautyFeedBatchDataFilePath() { return SaveFilePath("beautyfeedbatch.dat"); }
        public static string OnboardingDataFilePath() { return SaveFilePath("onboarding.dat"); }
        #endregion

        #region Databases
        /// <summary>
        /// The app's copy of a database, by its app file name.
        /// </summary>
        public static string DatabaseFilePath(string appFileName)
        {
            return Path.Combine(PersistentDataPath, DATABASE_DIRECTORY, appFileName) + DATABASE_EXTENSION;
        }

        /// <summary>
        /// The Resources path of the NPC list.
        /// </summary>
        public static string NpcResourcePath()
        {
            return NPC_RESOURCE_PATH;
        }
        #endregion
    }
}
