/*
 * Tracks only the revision of one proxy data set, choosing Cities or Slots from the inherited
 * Type. OnDataReceived reads the matching array, takes the highest revision among the stored value
 * and the incoming entries, and saves. The entries themselves are not copied into the database.
 * There is no static accessor or template cache.
 */
using Backend.IO;
using Backend.Requests;
using Fashionista.Events;
using Foundation.Events;
using System;

namespace Fashionista.Database
{
    public class ProxyModule : DatabaseModule
    {
        private ProxyDatabase database;

        public override int Revision
        {
            get { return database.Revision; }
        }

        public override bool Load(ISaveManager save)
        {
            // As in the other modules, a failed load leaves an empty ProxyDatabase and Load still
            // returns true.
            if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
            {
                database = new ProxyDatabase();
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
            int highestRevision = Revision;

            DataRevisionResultData.ProxyData[] proxies;
            // Any Type other than Cities or Slots throws NotImplementedException before any data
            // is read.
            switch (Type)
            {
                case DatabaseType.Cities:
                    proxies = d.Data.Cities;
                    break;

                case DatabaseType.Slots:
                    proxies = d.Data.Slots;
                    break;

                default:
                    throw new NotImplementedException();
            }

            // Only the revisions are read: stored 3 with entries at 5 and 4 saves 5.
            foreach (var newProxy in proxies)
            {
                if (newProxy.Revision > highestRevision)
                {
                    highestRevision = newProxy.Revision;
                }

                DataChanged = true;
            }

            if (DataChanged)
            {
                database.Revision = highestRevision;

                SaveDatabase();
            }
        }
    }
}
