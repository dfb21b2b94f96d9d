/*
 * Stores preset records received from the backend and serves them as PresetTemplate objects. Load
 * reads FilePath or creates an empty PresetsDatabase, and it must come before Revision,
 * OnDataReceived or AllPresetTemplates. OnDataReceived updates or adds each preset by Id and
 * copies all its fields. It then advances the stored revision to the highest seen, clears each
 * template's cache along with the array, and saves. Unlike ItemModule, this module overrides the
 * update-event hook to do nothing.
 */
using System;
using Backend.IO;
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Events;
using Foundation.Events;

namespace Fashionista.Database
{
    public class PresetModule : DatabaseModule
    {
        /// <summary>
        /// Only the first PresetModule constructed is stored here; AllPresetTemplates reads through
        /// it.
        /// </summary>
        private static PresetModule instance;

        private PresetsDatabase database;

        public PresetModule()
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

        /// <summary>
        /// An empty override, so this module triggers no database update event from this hook.
        /// </summary>
        protected override void TriggerDatabaseUpdateEvent()
        {
        }

        public override bool Load(ISaveManager save)
        {
            if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
            {
                database = new PresetsDatabase();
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
            // The revision cannot drop: stored 10 with incoming 12 and 11 becomes 12.
            int highestRevision = Revision;
            foreach (var newPreset in d.Data.Presets)
            {
                // Id is the match key; a preset not yet stored is appended to the end of the list.
                var preset = database.Presets.Find(a => a.Id == newPreset.Id);
                if (preset == null)
                {
                    preset = new PresetsDatabase.Preset();
                    database.Presets.Add(preset);
                }

                preset.Id = newPreset.Id;
                preset.Type = newPreset.Type;
                preset.Gems = newPreset.Gems;
                preset.Pose = newPreset.Pose;
                preset.Sort = newPreset.Sort;
                preset.UnlockLevel = newPreset.UnlockLevel;
                preset.Category = newPreset.Category;
                preset.Subcategory = newPreset.Subcategory;
                preset.Images = newPreset.Images;
                preset.Colors = newPreset.Colors;
                preset.Variables = newPreset.Variables;
                preset.Revision = newPreset.Revision;

                if (newPreset.Revision > highestRevision)
                {
                    highestRevision = newPreset.Revision;
                }

                // Set for every incoming preset, so a non-empty list always leads to a save.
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
            if (presetCache != null)
            {
                // Templates handed out earlier have their own caches cleared before the array is
                // discarded.
                for (int i = 0; i < presetCache.Length; ++i)
                {
                    presetCache[i].ClearCache();
                }
                presetCache = null;
            }
        }

        private PresetTemplate[] presetCache;

        private PresetTemplate[] GetPresetCache()
        {
            if (presetCache == null)
            {
                // Templates follow the list order of the records; no sort is applied here, unlike
                // LevelModule.
                var records = database.Presets.AsReadOnly();
                var resultRecords = new PresetTemplate[records.Count];
                for (int i = 0; i < records.Count; ++i)
                {
                    resultRecords[i] = new PresetTemplate(records[i]);
                }
                presetCache = resultRecords;
            }
            return presetCache;
        }

        public static PresetTemplate[] AllPresetTemplates()
        {
            return instance.GetPresetCache();
        }
    }
}
