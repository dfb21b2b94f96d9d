/*
 * Extends UserData with the player's currencies, counters and progress flags, plus a UTC
 * last-modified stamp, and provides CreateDefault for a fresh player. Serialize and Deserialize
 * handle these fields under JsonFields keys, then hand off to the base for the shared user fields.
 */
using System;

namespace Backend.Users {
    public class PlayerUserData : UserData {
        public int cash;
        public int gems;
        public int energyRefills;
        public int runwayTickets;
        public int stars;
        public uint hasStartedGame;
        public int unlockedCollectionSize;
        public bool hasMadePurchases;
        /// <summary>
        /// Set when the object is constructed, so every new instance is stamped with its creation
        /// time until Deserialize overwrites it.
        /// </summary>
        public DateTime LastModified = DateTime.UtcNow;

        public PlayerUserData() {
            // Marks the stamp's kind as Utc. DateTime is a value type, so the result has to be
            // assigned back to the field.
            LastModified = DateTime.SpecifyKind(LastModified, DateTimeKind.Utc);
        }

        /// <summary>
        /// Builds a starting player. Cash and gems are copied from
        /// DynamicGameSettings.PlayerSettings at call time, stats and fame level start at 1, and
        /// fame and base fans start at 0. Fields not listed here, such as stars, runway tickets,
        /// energy refills, id and the look slot, keep their zero defaults.
        /// </summary>
        public static PlayerUserData CreateDefault() {
            var playerData = new PlayerUserData() {
                name = string.Empty,
                cash = Fashionista.Helpers.DynamicGameSettings.PlayerSettings.StartingCash,
                gems = Fashionista.Helpers.DynamicGameSettings.PlayerSettings.StartingGems,
                fame = 0,
                fameLevel = 1,
                stat01 = 1,
                stat02 = 1,
                stat03 = 1,
                stat04 = 1,
                baseFans = 0,
                currentCityId = 2,
                currentApartmentTier = 0,//by default they will start in the 1st tier
                currentApartmentBackground = 1,

                hasStartedGame = 0,
                unlockedCollectionSize = 1,
                hasMadePurchases = false
            };
            
            return playerData;
        }

        #region IJsonSerializable
        public override void Serialize(Serialization.IJsonSerializer serializer) {
            // Player fields are written first and base.Serialize runs last; Deserialize follows
            // the same order.
            serializer.WriteValue(Serialization.JsonFields.LAST_MODIFIED, LastModified);
            serializer.WriteValue(Serialization.JsonFields.USER_CASH, cash);
            serializer.WriteValue(Serialization.JsonFields.USER_GEMS, gems);
            serializer.WriteValue(Serialization.JsonFields.PLAYER_RUNWAY_TICKETS, runwayTickets);
            serializer.WriteValue(Serialization.JsonFields.PLAYER_STARS, stars);
            serializer.WriteValue(Serialization.JsonFields.PLAYER_ENERGY_REFILLS, energyRefills);
            serializer.WriteValue(Serialization.JsonFields.PLAYER_HAS_STARTED_GAME, hasStartedGame);
            serializer.WriteValue(Serialization.JsonFields.PLAYER_UNLOCKED_COLLECTION_SIZES, unlockedCollectionSize);
            serializer.WriteValue(Serialization.JsonFields.PLAYER_MADE_PURCHASES, hasMadePurchases);
            base.Serialize(serializer);
        }
        public override void Deserialize(Serialization.SerializedObject jsonObject) {
            jsonObject.TrySetValue(Serialization.JsonFields.LAST_MODIFIED, ref LastModified);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_CASH, ref cash);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_GEMS, ref gems);
            jsonObject.TrySetValue(Serialization.JsonFields.PLAYER_RUNWAY_TICKETS, ref runwayTickets);
            jsonObject.TrySetValue(Serialization.JsonFields.PLAYER_STARS, ref stars);
            jsonObject.TrySetValue(Serialization.JsonFields.PLAYER_ENERGY_REFILLS, ref energyRefills);
            jsonObject.TrySetValue(Serialization.JsonFields.PLAYER_HAS_STARTED_GAME, ref hasStartedGame);
            jsonObject.TrySetValue(Serialization.JsonFields.PLAYER_UNLOCKED_COLLECTION_SIZES, ref unlockedCollectionSize);
            jsonObject.TrySetValue(Serialization.JsonFields.PLAYER_MADE_PURCHASES, ref hasMadePurchases);
            base.Deserialize(jsonObject);
        }
        #endregion
    }
}
