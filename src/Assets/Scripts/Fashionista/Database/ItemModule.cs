/*
 * Keeps the locally saved item records in step with revision data from the backend, and hands them
 * out as ItemTemplate objects. Load reads the database from FilePath, or starts an empty one if
 * that fails. Load must run before Revision, OnDataReceived or the template accessors touch the
 * database. OnDataReceived adds or updates each incoming item by Id, raises the stored revision to
 * the highest one seen, drops the template cache and saves. The static accessors go through the
 * first ItemModule constructed, and they rebuild the cache from the records on the first call
 * after a change.
 */
using System;
using Backend.IO;
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Events;
using Foundation.Events;

namespace Fashionista.Database
{
    public class ItemModule : DatabaseModule
    {
        /// <summary>
        /// Only the first constructor call sets this; later instances leave it alone, so
        /// NumItemTemplates and AllItemTemplates always read the first module and need one to
        /// exist.
        /// </summary>
        private static ItemModule instance;

        private ItemsDatabase database;

        public ItemModule()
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

        protected override void TriggerDatabaseUpdateEvent()
        {
            // Only the trigger is defined here; when it runs is up to DatabaseModule.
            EventManager.Instance.Trigger(new ItemDatabaseUpdated());
        }


        public override bool Load(ISaveManager save)
        {
            // A failed or missing load leaves a fresh empty database, so Load reports true in
            // every case.
            if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
            {
                database = new ItemsDatabase();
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
            // Starting from the stored revision means it never goes down: stored 5 with incoming 3
            // and 8 gives 8, while incoming 2 and 4 keeps 5.
            int highestRevision = Revision;
            foreach (var newItem in d.Data.Items)
            {
                // Matching by Id makes a repeated Id update the same record instead of adding a
                // second one.
                var item = database.Items.Find(a => a.Id == newItem.Id);
                if (item == null)
                {
                    item = new ItemsDatabase.Item();
                    database.Items.Add(item);
                }

                item.Id = newItem.Id;
                item.Name = newItem.Name;
                item.Type = newItem.Type;
                item.TemplateType = newItem.TemplateType;
                item.Template = newItem.Template;
                item.Level = newItem.Level;
                item.UnlockLevel = newItem.UnlockLevel;
                item.Cash = newItem.Cash;
                item.Gems = newItem.Gems;
                item.Colors = newItem.Colors;
                item.Images = newItem.Images;
                item.MainStat = newItem.MainStat;
                item.Stat1 = newItem.Stat1;
                item.Stat2 = newItem.Stat2;
                item.Stat3 = newItem.Stat3;
                item.Stat4 = newItem.Stat4;
                item.Sort = newItem.Sort;
                item.Category = newItem.Category;
                item.Subcategory = newItem.Subcategory;
                item.StoreId = newItem.StoreId;
                item.Revision = newItem.Revision;

                if (newItem.Revision > highestRevision)
                {
                    highestRevision = newItem.Revision;
                }

                // Set for every incoming item, whether or not any field differs, so any non-empty
                // Items list leads to a save.
                DataChanged = true;
            }

            if (DataChanged)
            {
                database.Revision = highestRevision;
                // The cache is cleared before saving, so the next template request is rebuilt from
                // the updated records.
                ClearCache();
                SaveDatabase();
            }
        }

        private void ClearCache()
        {
            if (itemCache != null)
            {
                for (int i = 0; i < itemCache.Length; ++i)
                {
                    // Templates handed out earlier are not replaced, so their own caches are
                    // cleared here before the array is dropped.
                    itemCache[i].ClearCache();
                }
                itemCache = null;
            }
        }

        private ItemTemplate[] itemCache;

        private ItemTemplate[] GetItemCache()
        {
            if (itemCache == null)
            {
                // Builds one template per record in list order: the loaded order, followed by
                // items appended in OnDataReceived.
                var items = database.Items.AsReadOnly();
                var templates = new ItemTemplate[items.Count];
                for (int i = 0; i < items.Count; ++i)
                {
                    templates[i] = new ItemTemplate(items[i]);
                }
                itemCache = templates;
            }
            return itemCache;
        }

        public static int NumItemTemplates()
        {
            var items = instance.GetItemCache();
            return items.Length;
        }

        public static ItemTemplate[] AllItemTemplates()
        {
            return instance.GetItemCache();
        }
    }
}
