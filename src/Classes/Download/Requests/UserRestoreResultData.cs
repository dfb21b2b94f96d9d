/*
 * Bundles the full player state returned for a restore, from user data and slots through wardrobe,
 * energy, showcases, cities, boosters and backgrounds. Serialize writes each part under its own
 * restore key and Deserialize reads them back in the same order. ShowcaseData is handled
 * differently: it is not a nested object but writes its two keys straight into the parent payload
 * and reads them from the same parent object. Every read in the outer Deserialize passes true as
 * its third argument, where the smaller payloads pass false.
 */
using System;
using Backend.Users;
using Backend.Serialization;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.PlayerResources;

namespace Backend.Requests
{
    public class UserRestoreResultData : IJsonSerializable
    {
        public PlayerUserData UserData;
        public PlayerCollectionSlot[] CollectionSlots;
        public CollectionLaunch[] LaunchedCollections;
        public PlayerLookSlot[] LookSlots;
        public Wardrobe Wardrobe;
        public EnergyPool EnergyPool;
        public Enlistment Enlistment;
        public ShowcaseData Showcases;
        public City[] UnlockedCities;
        public Boosters Boosters;
        public int[] ApartmentBackgrounds;
        
        /// <summary>
        /// Not an IJsonSerializable: it has no key of its own and is driven by the outer class,
        /// which hands it the parent serializer or parent object.
        /// </summary>
        public class ShowcaseData
        {
            public ShowcaseEventData[] Events;
            public int[] StaticEventsCompleted;

            /// <summary>
            /// Events starts empty but StaticEventsCompleted stays null until the other constructor
            /// or Deserialize sets it.
            /// </summary>
            public ShowcaseData()
            {
                Events = new ShowcaseEventData[0];
            }

            public ShowcaseData(ShowcaseEventData[] events, int[] staticEventsCompleted)
            {
                Events = events;
                StaticEventsCompleted = staticEventsCompleted;
            }

            /// <summary>
            /// Writes into whatever object the caller is building, so both keys land beside the
            /// other restore fields rather than inside a nested showcase object.
            /// </summary>
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.RESTORE_SHOWCASES, Events);
                serializer.WriteValue(JsonFields.RESTORE_STATIC_EVENTS_COMPLETED, StaticEventsCompleted);
            }

            /// <summary>
            /// Reads the completed static events first, then returns only the result of reading the
            /// showcase events, so a payload with completed events but no showcase array still
            /// reports false.
            /// </summary>
            public bool Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.RESTORE_STATIC_EVENTS_COMPLETED, ref StaticEventsCompleted, false);
                return jsonObject.TrySetArray(JsonFields.RESTORE_SHOWCASES, ref Events, false);
            }

            /// <summary>
            /// One showcase event with its ids, timing and models; its fields are written and read
            /// in the same order under showcase-event keys, with the showcase id alone using
            /// SHOWCASE_ID.
            /// </summary>
            public class ShowcaseEventData : IJsonSerializable
            {
                public int CityId;
                public int EventId;
                public int EventLevel; // current event level
                public int ShowcaseId;
                public int CollectionId;
                public DateTime StartTime;
                public DateTime CompletionTime;
                public BasicUserData[] Models; // basic data of all the models in the showcase

                /// <summary>
                /// Models starts as an empty array, so a default event never holds null models.
                /// </summary>
                public ShowcaseEventData()
                {
                    Models = new BasicUserData[0];
                }

                public ShowcaseEventData(int cityId, int eventId, int eventLevel, int showcaseId, int collectionId, DateTime startTime, DateTime completionTime,
                                         BasicUserData[] models)
                {
                    CityId = cityId;
                    EventId = eventId;
                    EventLevel = eventLevel;
                    ShowcaseId = showcaseId;
                    CollectionId = collectionId;
                    StartTime = startTime;
                    CompletionTime = completionTime;
                    Models = models;
                }

                #region IJsonSerializable
                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.SHOWCASE_EVENT_CITY_ID, CityId);
                    serializer.WriteValue(JsonFields.SHOWCASE_EVENT_EVENT_ID, EventId);
                    serializer.WriteValue(JsonFields.SHOWCASE_EVENT_EVENT_LEVEL, EventLevel);
                    serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
                    serializer.WriteValue(JsonFields.SHOWCASE_EVENT_COLLECTION_ID, CollectionId);
                    // Both times are passed as DateTime values, leaving their wire form to the
                    // serializer.
                    serializer.WriteValue(JsonFields.SHOWCASE_EVENT_START_TIME, StartTime);
                    serializer.WriteValue(JsonFields.SHOWCASE_EVENT_COMPLETION_TIME, CompletionTime);
                    serializer.WriteObject(JsonFields.SHOWCASE_EVENT_MODELS, Models);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_CITY_ID, ref CityId);
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_EVENT_ID, ref EventId);
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_EVENT_LEVEL, ref EventLevel);
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_COLLECTION_ID, ref CollectionId);
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_START_TIME, ref StartTime);
                    jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_COMPLETION_TIME, ref CompletionTime);
                    // Models is read as an array of BasicUserData with false as its third
                    // argument, unlike the restore-level reads.
                    jsonObject.TrySetArray(JsonFields.SHOWCASE_EVENT_MODELS, ref Models, false);
                }
                #endregion
            }
        }

        public UserRestoreResultData()
        {
        }

        public UserRestoreResultData(PlayerUserData userData, PlayerCollectionSlot[] collectionSlots, CollectionLaunch[] launchedCollections, 
                                     PlayerLookSlot[] lookSlots, Wardrobe wardrobe, EnergyPool energyPool, Enlistment enlistment, ShowcaseData showcases,
                                     City[] unlockedCities, Boosters boosters, int[] apartmentBackgrounds)
        {
            UserData = userData;
            CollectionSlots = collectionSlots;
            LaunchedCollections = launchedCollections;
            LookSlots = lookSlots;
            Wardrobe = wardrobe;
            EnergyPool = energyPool;
            Enlistment = enlistment;
            Showcases = showcases;
            UnlockedCities = unlockedCities;
            Boosters = boosters;
            ApartmentBackgrounds = apartmentBackgrounds;
        }

        #region IJsonSerializable Implementation
        /// <summary>
        /// Parts are written in a fixed order, with the showcase keys between enlistment and
        /// unlocked cities.
        /// </summary>
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.RESTORE_USER_DATA, UserData);
            serializer.WriteObject(JsonFields.RESTORE_COLLECTIONS, CollectionSlots);
            serializer.WriteObject(JsonFields.RESTORE_LAUNCHED_COLLECTIONS, LaunchedCollections);
            serializer.WriteObject(JsonFields.RESTORE_LOOKSLOTS, LookSlots);
            serializer.WriteObject(JsonFields.RESTORE_WARDROBE, Wardrobe);
            serializer.WriteObject(JsonFields.RESTORE_ENERGY_POOL, EnergyPool);
            serializer.WriteObject(JsonFields.RESTORE_ENLISTMENTS, Enlistment);

            // With no showcase data neither showcase key is written; the null check avoids calling
            // Serialize on a null instance.
            if (Showcases != null)
                Showcases.Serialize(serializer);

            serializer.WriteObject(JsonFields.RESTORE_UNLOCKED_CITIES, UnlockedCities);
            serializer.WriteObject(JsonFields.RESTORE_BOOSTERS, Boosters);
            serializer.WriteValue(JsonFields.RESTORE_APARTMENT_BACKGROUNDS, ApartmentBackgrounds);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // The same flag is passed to every read below and also gates clearing Showcases; as a
            // local set to true, it makes that gate depend only on the showcase read.
            bool required = true;

            jsonObject.TrySetObject(JsonFields.RESTORE_USER_DATA, ref UserData, required);
            jsonObject.TrySetArray(JsonFields.RESTORE_COLLECTIONS, ref CollectionSlots, required);
            jsonObject.TrySetArray(JsonFields.RESTORE_LAUNCHED_COLLECTIONS, ref LaunchedCollections, required);
            jsonObject.TrySetArray(JsonFields.RESTORE_LOOKSLOTS, ref LookSlots, required);
            jsonObject.TrySetObject(JsonFields.RESTORE_WARDROBE, ref Wardrobe, required);
            jsonObject.TrySetObject(JsonFields.RESTORE_ENERGY_POOL, ref EnergyPool, required);
            jsonObject.TrySetObject(JsonFields.RESTORE_ENLISTMENTS, ref Enlistment, required);

            // A fresh ShowcaseData is built so its Deserialize can read both showcase keys from
            // this same parent object.
            Showcases = new ShowcaseData();
            // When the showcase array cannot be read, Showcases is set back to null, so callers
            // see null rather than an instance with an empty Events array; completed static events
            // read in that call are dropped with it.
            if (!Showcases.Deserialize(jsonObject)
                && required)
                Showcases = null;

            jsonObject.TrySetArray(JsonFields.RESTORE_UNLOCKED_CITIES, ref UnlockedCities, required);
            jsonObject.TrySetObject(JsonFields.RESTORE_BOOSTERS, ref Boosters, required);
            jsonObject.TrySetArray(JsonFields.RESTORE_APARTMENT_BACKGROUNDS, ref ApartmentBackgrounds, required);
        }
        #endregion
    }
}
