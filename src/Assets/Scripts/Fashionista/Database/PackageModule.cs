/*
 * Mirrors the backend's package records locally and serves them as PackageTemplate objects. Load
 * reads FilePath or starts an empty PackagesDatabase, and it has to come before any other use of
 * the database. OnDataReceived finds each incoming package by Id, adding a record when none
 * exists. It overwrites every field, including both store product ids, the costs, Flags and
 * Inactive. It then raises the stored revision, clears the cache and saves. AllPackages reads
 * through the first PackageModule constructed.
 */
using System;
using Backend.IO;
using Backend.Requests;
using Fashionista.Events;
using Foundation.Events;
using Fashionista.Packages;

namespace Fashionista.Database
{
    public class PackageModule : DatabaseModule
    {
        /// <summary>
        /// Only the first constructor call assigns this, so AllPackages always reads that module's
        /// database.
        /// </summary>
        private static PackageModule instance;

        private PackagesDatabase database;

        public PackageModule()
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
            // If loading fails, the module gets an empty database rather than a null one, so Load
            // returns true in every case.
            if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
            {
                database = new PackagesDatabase();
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
            // Seeded with the stored revision so an older batch cannot lower it: stored 9 with
            // incoming 6 keeps 9.
            int highestRevision = Revision;
            foreach (var newPackage in d.Data.Packages)
            {
                // Looking up by Id turns a package sent twice into two updates of one record.
                var package = database.Packages.Find(a => a.Id == newPackage.Id);
                if (package == null)
                {
                    package = new PackagesDatabase.Package();
                    database.Packages.Add(package);
                }

                package.Id = newPackage.Id;
                package.Name = newPackage.Name;
                package.AndroidProductId = newPackage.AndroidProductId;
                package.IOSProductId = newPackage.IOSProductId;
                package.Type = newPackage.Type;
                package.CostCents = newPackage.CostCents;
                package.CostGems = newPackage.CostGems;
                package.CostCash = newPackage.CostCash;
                package.CostStars = newPackage.CostStars;
                package.Quantity = newPackage.Quantity;
                package.Flags = newPackage.Flags;
                package.Inactive = newPackage.Inactive;
                package.Revision = newPackage.Revision;

                if (newPackage.Revision > highestRevision)
                {
                    highestRevision = newPackage.Revision;
                }

                // Set for each incoming package; an empty Packages list leaves the flag as it was.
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
            if (packageCache != null)
            {
                packageCache = null;
            }
        }

        private PackageTemplate[] packageCache;

        private PackageTemplate[] GetPackageCache()
        {
            if (packageCache == null)
            {
                // The cache keeps the list order and includes packages whose Inactive flag is set;
                // nothing is filtered out here.
                var packages = database.Packages.AsReadOnly();
                var templates = new PackageTemplate[packages.Count];
                for (int i = 0; i < packages.Count; ++i)
                {
                    templates[i] = new PackageTemplate(packages[i]);
                }
                packageCache = templates;
            }
            return packageCache;
        }

        public static PackageTemplate[] AllPackages()
        {
            return instance.GetPackageCache();
        }
    }
}
