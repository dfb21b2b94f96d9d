/*
 * Defines the serializable record sets for game content (items, images, presets, game settings), a
 * table of per-set integer counters, and a proxy that carries no content. All of them share a base
 * that writes a schema version and a revision under "v" and "r". Each database writes those base
 * fields first and then its own list under a short key. Each record class writes its fields under
 * short keys that Deserialize reads back with the same spelling, so round trips depend on both
 * methods in every class using identical keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Fashionista.Helpers;
using Backend.Serialization;


namespace Fashionista.Database
{
    /// <summary>
    /// Base for every database. It carries the stored schema Version, which only Deserialize can
    /// set, and a freely settable Revision. It also declares LatestVersion, through which
    /// subclasses report the schema they write.
    /// </summary>
    public abstract class DatabaseBaseData : IJsonSerializable
    {
        protected DatabaseBaseData() {

        }

        /// <summary>
        /// Starts at 0 and changes only when Deserialize reads "v", so it reflects what was loaded,
        /// not what this build writes.
        /// </summary>
        public int Version { get; private set; }
        public int Revision { get; set; }

        public abstract int LatestVersion { get; }

        public virtual void Serialize(IJsonSerializer serializer) {
            // Writes LatestVersion rather than Version, so saving a loaded record stamps it with
            // the current schema. For example, a record whose Version is 0 is saved with "v" set
            // to 1.
            serializer.WriteValue("v", LatestVersion);
            serializer.WriteValue("r", Revision);
        }
        public virtual void Deserialize(SerializedObject jsonObject) {
            int version = 0;
            // Reads into a local and assigns only when TrySetValue reports success, because
            // Version has a private setter and cannot be passed by ref.
            if(jsonObject.TrySetValue("v", ref version)) {
                this.Version = version;
            }

            int revision = 0;
            // Same pattern for Revision, so a failed read of "r" keeps whatever Revision was
            // already set.
            if(jsonObject.TrySetValue("r", ref revision)) {
                this.Revision = revision;
            }
        }
    }

    /// <summary>
    /// Holds one integer per content set. Equality uses these counters and Version, not Revision.
    /// </summary>
    public class VersionsDatabase : DatabaseBaseData
    {
        public int Items;
        public int Images;
        public int Presets;
        public int Events;
        public int Cities;
        public int Levels;
        public int Packages;
        public int Slots;
        public int GameSettings;
        public int Apartments;

        public VersionsDatabase() {

        }


        public override int LatestVersion {
            get {
                return 1;
            }
        }

        /// <summary>
        /// Compares Version and all ten counters field by field, ignoring Revision, so tables that
        /// differ only in revision compare equal. Both operands are dereferenced directly, so
        /// neither may be null. A freshly constructed table has Version 0, so it differs from a
        /// deserialized table stamped 1 even when every counter matches.
        /// </summary>
        public static bool operator ==(VersionsDatabase a, VersionsDatabase b) {
            return (
                a.Version == b.Version &&
                a.Items == b.Items &&
                a.Images == b.Images &&
                a.Presets == b.Presets &&
                a.Events == b.Events &&
                a.Cities == b.Cities &&
                a.Levels == b.Levels &&
                a.Packages == b.Packages &&
                a.Slots == b.Slots &&
                a.GameSettings == b.GameSettings &&
                a.Apartments == b.Apartments
                );
        }
        /// <summary>
        /// Exact negation of ==, so it has the same non-null requirement.
        /// </summary>
        public static bool operator !=(VersionsDatabase a, VersionsDatabase b) {
            return !(a == b);
        }

        #region IJsonSerializable
        /// <summary>
        /// Base keys are written first, then one key per counter. These keys must match the ones
        /// read in Deserialize below.
        /// </summary>
        public override void Serialize(IJsonSerializer serializer) {
            base.Serialize(serializer);

            serializer.WriteValue("itmv", Items);
            serializer.WriteValue("imgv", Images);
            serializer.WriteValue("prsv", Presets);
            serializer.WriteValue("evnv", this.Events);
            serializer.WriteValue("ctsv", Cities);
            serializer.WriteValue("lvsv", Levels);
            serializer.WriteValue("pgsv", this.Packages);
            serializer.WriteValue("slsv", Slots);
            serializer.WriteValue("gsv", GameSettings);
            serializer.WriteValue("apts", Apartments);
        }
        public override void Deserialize(SerializedObject jsonObject) {
            // Restores Version and Revision through the base before reading the counters.
            base.Deserialize(jsonObject);

            jsonObject.TrySetValue("itmv", ref Items);
            jsonObject.TrySetValue("imgv", ref Images);
            jsonObject.TrySetValue("prsv", ref Presets);
            jsonObject.TrySetValue("evnv", ref this.Events);
            jsonObject.TrySetValue("ctsv", ref Cities);
            jsonObject.TrySetValue("lvsv", ref Levels);
            jsonObject.TrySetValue("pgsv", ref this.Packages);
            jsonObject.TrySetValue("slsv", ref Slots);
            jsonObject.TrySetValue("gsv", ref GameSettings);
            jsonObject.TrySetValue("apts", ref Apartments);
        }

        #endregion
    }

    /// <summary>
    /// Carries only the inherited "v" and "r" keys and adds no fields of its own.
    /// </summary>
    public class ProxyDatabase : DatabaseBaseData
    {
        public ProxyDatabase() {

        }

        public override int LatestVersion {
            get {
                return 1;
            }
        }
    }

    public class GameSettingsDatabase : DatabaseBaseData
    {
        /// <summary>
        /// 100 is only an initial capacity; the list starts empty.
        /// </summary>
        public List<GameSetting> GameSettings = new List<GameSetting>(100);
        public GameSettingsDatabase() {

        }

        public override int LatestVersion {
            get {
                return 1;
            }
        }

        #region IJsonSerializable
        public override void Serialize(IJsonSerializer serializer) {
            base.Serialize(serializer);

            // Writes the whole list as one array under "gs", with each entry written by
            // GameSetting.Serialize.
            serializer.WriteObject("gs", GameSettings);
        }

        public override void Deserialize(SerializedObject jsonObject) {
            base.Deserialize(jsonObject);

            // Restores the list from the same "gs" key that Serialize writes.
            jsonObject.TrySetArray("gs", ref GameSettings, false);
        }
        #endregion

        /// <summary>
        /// One setting with its own id and revision. Key and Value are both kept as strings, so any
        /// typed use has to parse Value.
        /// </summary>
        public class GameSetting : IJsonSerializable
        {
            public int Id;
            public string Key;
            public string Value;
            public int Revision;
            public GameSetting() {

            }

            #region IJsonSerializable
            public void Serialize(IJsonSerializer serializer) {
                serializer.WriteValue("id", Id);
                serializer.WriteValue("k", Key);
                serializer.WriteValue("v", Value);
                serializer.WriteValue("r", Revision);
            }

            public void Deserialize(SerializedObject jsonObject) {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("k", ref Key);
                jsonObject.TrySetValue("v", ref Value);
                jsonObject.TrySetValue("r", ref Revision);
            }
            #endregion
        }
    }

    public class ItemsDatabase : DatabaseBaseData
    {
        /// <summary>
        /// 2000 is an initial capacity, not a limit; the list starts empty.
        /// </summary>
        public List<Item> Items = new List<Item>(2000);
        public ItemsDatabase() {

        }

        public override int LatestVersion {
            get {
                return 1;
            }
        }

        #region IJsonSerializable
        public override void Serialize(IJsonSerializer serializer) {
            base.Serialize(serializer);

            serializer.WriteObject("itm", Items);
        }
        public override void Deserialize(SerializedObject jsonObject) {
            base.Deserialize(jsonObject);

            // Restores the list from the "itm" array written by Serialize.
            jsonObject.TrySetArray("itm", ref Items, false);
        }
        #endregion

        /// <summary>
        /// One catalogue entry. Its short keys are the stored format, so a renamed field must keep
        /// its key, and a new field needs the same unused key on both sides. Keys are scoped per
        /// class: here "t" is Template and Type uses "it", whereas Preset uses "t" for its Type.
        /// </summary>
        public class Item : IJsonSerializable
        {
            public int Id;
            public string Name;
            public int Type;
            public int TemplateType;
            public int Template;
            public int Level;
            public int UnlockLevel;
            public int Cash;
            public int Gems;
            /// <summary>
            /// Colors and Images are stored as raw strings; this class does not parse them.
            /// </summary>
            public string Colors;
            public string Images;
            public int MainStat;
            public int Stat1;
            public int Stat2;
            public int Stat3;
            public int Stat4;
            public int Sort;
            public int Category;
            public int Subcategory;
            public int StoreId;
            public int Revision;
            public Item() {

            }

            #region IJsonSerializable
            public void Serialize(IJsonSerializer serializer) {
                serializer.WriteValue("id", Id);
                serializer.WriteValue("n", Name);
                serializer.WriteValue("it", Type);
                serializer.WriteValue("tt", TemplateType);
                serializer.WriteValue("t", Template);
                serializer.WriteValue("l", Level);
                serializer.WriteValue("iu", UnlockLevel);
                serializer.WriteValue("c", Cash);
                serializer.WriteValue("g", Gems);
                serializer.WriteValue("col", Colors);
                serializer.WriteValue("img", Images);
                serializer.WriteValue("ms", MainStat);
                serializer.WriteValue("s1", Stat1);
                serializer.WriteValue("s2", Stat2);
                serializer.WriteValue("s3", Stat3);
                serializer.WriteValue("s4", Stat4);
                serializer.WriteValue("s", Sort);
                serializer.WriteValue("ci", Category);
                serializer.WriteValue("sci", Subcategory);
                serializer.WriteValue("si", StoreId);
                serializer.WriteValue("r", Revision);
            }

            public void Deserialize(SerializedObject jsonObject) {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("n", ref Name);
                jsonObject.TrySetValue("it", ref Type);
                jsonObject.TrySetValue("tt", ref TemplateType);
                jsonObject.TrySetValue("t", ref Template);
                jsonObject.TrySetValue("l", ref Level);
                jsonObject.TrySetValue("iu", ref UnlockLevel);
                jsonObject.TrySetValue("c", ref Cash);
                jsonObject.TrySetValue("g", ref Gems);
                jsonObject.TrySetValue("col", ref Colors);
                jsonObject.TrySetValue("img", ref Images);
                jsonObject.TrySetValue("ms", ref MainStat);
                jsonObject.TrySetValue("s1", ref Stat1);
                jsonObject.TrySetValue("s2", ref Stat2);
                jsonObject.TrySetValue("s3", ref Stat3);
                jsonObject.TrySetValue("s4", ref Stat4);
                jsonObject.TrySetValue("s", ref Sort);
                jsonObject.TrySetValue("ci", ref Category);
                jsonObject.TrySetValue("sci", ref Subcategory);
                jsonObject.TrySetValue("si", ref StoreId);
                jsonObject.TrySetValue("r", ref Revision);
            }
            #endregion
        }
    }

    public class ImagesDatabase : DatabaseBaseData
    {
        /// <summary>
        /// 1500 is an initial capacity only; the list starts empty.
        /// </summary>
        public List<Image> Images = new List<Image>(1500);
        public ImagesDatabase() {

        }

        public override int LatestVersion {
            get {
                return 1;
            }
        }

        #region IJsonSerializable
        public override void Serialize(IJsonSerializer serializer) {
            base.Serialize(serializer);

            serializer.WriteObject("img", Images);
        }
        public override void Deserialize(SerializedObject jsonObject) {
            base.Deserialize(jsonObject);

            jsonObject.TrySetArray("img", ref Images, false);
        }
        #endregion

        /// <summary>
        /// An image record holding a name and a folder, plus an id and a revision.
        /// </summary>
        public class Image : IJsonSerializable
        {
            public int Id;
            public string Name;
            public string Folder;
            public int Revision;
            public Image() {

            }

            #region IJsonSerializable
            public void Serialize(IJsonSerializer serializer) {
                serializer.WriteValue("id", Id);
                serializer.WriteValue("n", Name);
                serializer.WriteValue("f", Folder);
                serializer.WriteValue("r", Revision);
            }

            public void Deserialize(SerializedObject jsonObject) {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("n", ref Name);
                jsonObject.TrySetValue("f", ref Folder);
                jsonObject.TrySetValue("r", ref Revision);
            }
            #endregion
        }
    }

    public class PresetsDatabase : DatabaseBaseData
    {
        /// <summary>
        /// 500 is an initial capacity only; the list starts empty.
        /// </summary>
        public List<Preset> Presets = new List<Preset>(500);
        public PresetsDatabase() {

        }

        public override int LatestVersion {
            get {
                return 1;
            }
        }

        #region IJsonSerializable
        public override void Serialize(IJsonSerializer serializer) {
            base.Serialize(serializer);

            serializer.WriteObject("prs", Presets);
        }

        public override void Deserialize(SerializedObject jsonObject) {
            base.Deserialize(jsonObject);

            jsonObject.TrySetArray("prs", ref Presets, false);
        }
        #endregion

        /// <summary>
        /// Preset record. It stores the unlock level under "u" rather than Item's "iu" and its Type
        /// under "t", so keys cannot be copied between record classes.
        /// </summary>
        public class Preset : IJsonSerializable
        {
            public int Id;
            public int Type;
            public int Gems;
            public int Pose;
            public int Sort;
            public int UnlockLevel;
            public int Category;
            public int Subcategory;
            /// <summary>
            /// Images, Colors and Variables are kept as raw strings and are not parsed here.
            /// </summary>
            public string Images;
            public string Colors;
            public string Variables;
            public int Revision;

            public Preset() {

            }

            #region IJsonSerializable
            public void Serialize(IJsonSerializer serializer) {
                serializer.WriteValue("id", Id);
                serializer.WriteValue("t", Type);
                serializer.WriteValue("g", Gems);
                serializer.WriteValue("p", Pose);
                serializer.WriteValue("s", Sort);
                serializer.WriteValue("u", UnlockLevel);
                serializer.WriteValue("ci", Category);
                serializer.WriteValue("sci", Subcategory);
                serializer.WriteValue("img", Images);
                serializer.WriteValue("col", Colors);
                serializer.WriteValue("var", Variables);
                serializer.WriteValue("r", Revision);
            }

            public void Deserialize(SerializedObject jsonObject) {
                jsonObject.TrySetValue("id", ref Id);
                jsonObject.TrySetValue("t", ref Type);
                jsonObject.TrySetValue("g", ref Gems);
                jsonObject.TrySetValue("p", ref Pose);
                jsonObject.TrySetValue("s", ref Sort);
                jsonObject.TrySetValue("u", ref UnlockLevel);
                jsonObject.TrySetValue("ci", ref Category);
                jsonObject.TrySetValue("sci", ref Subcategory);
                jsonObject.TrySetValue("img", ref Images);
                jsonObject.TrySetValue("col", ref Colors);
                jsonObject.TrySetValue("var", ref Variables);
                jsonObject.TrySetValue("r", ref Revision);
            }
            #endregion
        }
    }
}
