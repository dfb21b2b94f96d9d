/*
 * Keeps the saved level records in step with backend revision data and exposes them as
 * LevelTemplate objects sorted by Id. Load must run first; it reads FilePath or falls back to an
 * empty LevelsDatabase. OnDataReceived adds or updates each level by Id, copying Fame, BaseFans
 * and Revision. It then lifts the stored revision to the highest seen, drops the cache and saves.
 * AllLevelTemplates goes through the first LevelModule constructed and rebuilds the sorted array
 * lazily.
 */
using System;
using System.Collections.Generic;
using Backend.IO;
using Backend.Requests;
using Fashionista.Events;
using Foundation.Events;
using Fashionista.PlayerResources;

namespace Fashionista.Database
{
    public class LevelModule : DatabaseModule
    {
        private static LevelModule instance;

        private LevelsDatabase database;

        public LevelModule()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public override int Revision
        {
            get { return database.Revision; }
        }

        public override bool Load(ISaveManager save)
        {
            if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
            {
                database = new LevelsDatabase();
            }
            return true;
        }

        public override void Save(ISaveManager save)
        {
            save.SaveToFile(FilePath, string.Empty, database, Backend.Serialization.JsonSerializerMode.SkipWriteRoot);
        }

        protected override void OnDataReceived(EventBase e)
        {
            DataRevisionDataReceived d = e as DataRevisionDataReceived;
            // The revision only rises: stored 4 with incoming 2 and 7 becomes 7.
            int highestRevision = Revision;
            foreach (var newLevel in d.Data.Levels)
            {
                var level = database.Levels.Find(a => a.Id == newLevel.Id);
                if (level == null)
                {
                    level = new LevelsDatabase.Level();
                    database.Levels.Add(level);
                }

                level.Id = newLevel.Id;
                level.Fame = newLevel.Fame;
                level.BaseFans = newLevel.BaseFans;
                level.Revision = newLevel.Revision;

                if (newLevel.Revision > highestRevision)
                {
                    highestRevision = newLevel.Revision;
                }

                // Any incoming level marks the data changed, even one identical to what is already
                // stored.
                DataChanged = true;
            }

            if (DataChanged)
            {
                database.Revision = highestRevision;

                ClearCache();

                SaveDatabase();
            }
        }

        private void ClearCache()
        {
            if (levelCache != null)
            {
                // The cached templates are simply dropped here; no per-template clear is done,
                // unlike the item and preset modules.
                levelCache = null;
            }
        }

        private LevelTemplate[] levelCache;

        private LevelTemplate[] GetLevelCache()
        {
            if (levelCache == null)
            {
                // Sorting a copy keeps database.Levels in its stored order while the templates
                // come out by ascending Id; for example, Ids 3, 1, 2 give templates 1, 2, 3.
                List<LevelsDatabase.Level> records = new List<LevelsDatabase.Level>(database.Levels.AsReadOnly());
                records.Sort((a, b) => a.Id.CompareTo(b.Id));
                LevelTemplate[] resultRecords = new LevelTemplate[records.Count];
                for (int i = 0; i < records.Count; ++i)
                {
                    resultRecords[i] = new LevelTemplate(records[i]);
                }
                levelCache = resultRecords;
            }
            return levelCache;
        }

        public static LevelTemplate[] AllLevelTemplates()
        {
            return instance.GetLevelCache();
        }
    }
}
