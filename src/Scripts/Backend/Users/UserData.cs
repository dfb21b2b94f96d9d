/*
 * Defines the shared user record that players and NPCs extend, together with integer constants for
 * the user type. Serialize writes every field under a JsonFields key. Deserialize reads them back,
 * also accepts alternative keys for id, name, fame level and city, and converts an active look
 * slot id to the zero-based index kept in memory. Subclasses override both methods and call the
 * base so the common fields travel with their own.
 */
using System;

namespace Backend.Users
{
    /// <summary>
    /// Plain integer constants for the type field: UserData defaults to Player and NpcData sets
    /// NPC.
    /// </summary>
    public struct UserTypes {
        public const int Player = 1;
        public const int NPC = 2;
    }

    public class UserData : Serialization.IJsonSerializable {
        public int id;
        public int type;
        
        /// <summary>
        /// Round-tripped as the last key written and read; nothing else in this class sets it.
        /// </summary>
        public DateTime lastSync;
        public string name;
        public long fame;
        public int fameLevel;
        public long additionalFans;
        public long baseFans;
        
        public int likes;

        //covergirl wins count
        public int covergirlFashionDailyWins;
        /// <summary>
        /// Eight win counters, covering fashion and beauty across daily, weekly, monthly and
        /// all-time periods, each with its own key.
        /// </summary>
        public int covergirlFashionWeeklyWins;
        public int covergirlFashionMonthlyWins;
        public int covergirlFashionAlltimeWins;
        public int covergirlBeautyDailyWins;
        public int covergirlBeautyWeeklyWins;
        public int covergirlBeautyMonthlyWins;
        public int covergirlBeautyAlltimeWins;

        public int vip;

        public int stat01;
        public int stat02;
        public int stat03;
        public int stat04;

        /// <summary>
        /// This is the index value, NOT the id! The backend's id is lookslotIndex + 1.
        /// </summary>
        public int activeLookSlotIndex;
        public int currentCityId;
        public int currentApartmentTier;
        public int currentApartmentBackground;

        public UserData() {
            // Default for every instance; subclass constructors or a stored user type can replace
            // it.
            type = UserTypes.Player;
        }

        #region IJsonSerializable
        /// <summary>
        /// Writes id, type and every shared field into the current object, so a subclass that calls
        /// base.Serialize adds them alongside its own keys.
        /// </summary>
        public virtual void Serialize(Serialization.IJsonSerializer serializer) {
            serializer.WriteValue(Serialization.JsonFields.USER_ID, id);
            serializer.WriteValue(Serialization.JsonFields.USER_TYPE, type);
            serializer.WriteValue(Serialization.JsonFields.USER_NAME, name);
            serializer.WriteValue(Serialization.JsonFields.USER_FAME, fame);
            serializer.WriteValue(Serialization.JsonFields.USER_LEVEL, fameLevel);
            serializer.WriteValue(Serialization.JsonFields.USER_BASE_FANS, baseFans);
            serializer.WriteValue(Serialization.JsonFields.USER_ADD_FANS, additionalFans);

            serializer.WriteValue(Serialization.JsonFields.USER_LIKES, likes);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_DAILY_WINS, covergirlFashionDailyWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_WEEKLY_WINS, covergirlFashionWeeklyWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_MONTHLY_WINS, covergirlFashionMonthlyWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_ALLTIME_WINS, covergirlFashionAlltimeWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_DAILY_WINS, covergirlBeautyDailyWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_WEEKLY_WINS, covergirlBeautyWeeklyWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_MONTHLY_WINS, covergirlBeautyMonthlyWins);
            serializer.WriteValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_ALLTIME_WINS, covergirlBeautyAlltimeWins);

            serializer.WriteValue(Serialization.JsonFields.USER_VIP, vip);

            serializer.WriteValue(Serialization.JsonFields.USER_STAT01, stat01);
            serializer.WriteValue(Serialization.JsonFields.USER_STAT02, stat02);
            serializer.WriteValue(Serialization.JsonFields.USER_STAT03, stat03);
            serializer.WriteValue(Serialization.JsonFields.USER_STAT04, stat04);

            // Only the zero-based index is written. The id form under USER_ACTIVE_LOOKSLOT_ID is
            // accepted by Deserialize but never written here.
            serializer.WriteValue(Serialization.JsonFields.USER_ACTIVE_LOOKSLOT_INDEX, activeLookSlotIndex);

            // Written under CITY_ID only; CURRENT_CITY_ID is an alternate key accepted on read.
            serializer.WriteValue(Serialization.JsonFields.CITY_ID, currentCityId);
            serializer.WriteValue(Serialization.JsonFields.APARTMENT_TIER, currentApartmentTier);
            serializer.WriteValue(Serialization.JsonFields.APARTMENT_BACKGROUND_ID, currentApartmentBackground);

            serializer.WriteValue(Serialization.JsonFields.LAST_SYNC, lastSync);
        }

        public virtual void Deserialize(Serialization.SerializedObject jsonObject) {
            jsonObject.TrySetValue(Serialization.JsonFields.USER_ID, ref id);
            // A second key for the same field. When both USER_ID and ID are read successfully, ID
            // is read later and decides the result.
            jsonObject.TrySetValue(Serialization.JsonFields.ID, ref id);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_TYPE, ref type);

            jsonObject.TrySetValue(Serialization.JsonFields.USER_NAME, ref name);
            // NAME is read after USER_NAME, so it decides the name when both are present.
            jsonObject.TrySetValue(Serialization.JsonFields.NAME, ref name);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_FAME, ref fame);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_LEVEL, ref fameLevel);
            // Serialize writes USER_LEVEL, but USER_FAME_LEVEL is also accepted and wins when both
            // are present.
            jsonObject.TrySetValue(Serialization.JsonFields.USER_FAME_LEVEL, ref fameLevel);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_BASE_FANS, ref baseFans);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_ADD_FANS, ref additionalFans);

            jsonObject.TrySetValue(Serialization.JsonFields.USER_LIKES, ref likes);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_DAILY_WINS, ref covergirlFashionDailyWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_WEEKLY_WINS, ref covergirlFashionWeeklyWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_MONTHLY_WINS, ref covergirlFashionMonthlyWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_FASHION_ALLTIME_WINS, ref covergirlFashionAlltimeWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_DAILY_WINS, ref covergirlBeautyDailyWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_WEEKLY_WINS, ref covergirlBeautyWeeklyWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_MONTHLY_WINS, ref covergirlBeautyMonthlyWins);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_COVERGIRL_BEAUTY_ALLTIME_WINS, ref covergirlBeautyAlltimeWins);

            jsonObject.TrySetValue(Serialization.JsonFields.USER_VIP, ref vip);

            jsonObject.TrySetValue(Serialization.JsonFields.USER_STAT01, ref stat01);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_STAT02, ref stat02);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_STAT03, ref stat03);
            jsonObject.TrySetValue(Serialization.JsonFields.USER_STAT04, ref stat04);

            jsonObject.TrySetValue(Serialization.JsonFields.USER_ACTIVE_LOOKSLOT_INDEX, ref activeLookSlotIndex);
            // The id key overrides any index read just above. For example, id 3 gives index 2, id
            // 1 gives index 0, and ids of 0 or -4 clamp to index 0. When the id key is absent, the
            // index from USER_ACTIVE_LOOKSLOT_INDEX stands.
            int activeLookSlotId = 0;
            if (jsonObject.TrySetValue(Serialization.JsonFields.USER_ACTIVE_LOOKSLOT_ID, ref activeLookSlotId)) {
                //the backend uses the id system (id == index + 1), so we convert the inputed value to the index system here

                activeLookSlotIndex = activeLookSlotId - 1;
                //an id of 0 or below is saved as index "0"
                if (activeLookSlotIndex < 0) {
                    activeLookSlotIndex = 0;
                }
            }

            jsonObject.TrySetValue(Serialization.JsonFields.CITY_ID, ref currentCityId);
            // CURRENT_CITY_ID is read after CITY_ID, so it wins when both are present.
            jsonObject.TrySetValue(Serialization.JsonFields.CURRENT_CITY_ID, ref currentCityId);

            jsonObject.TrySetValue(Serialization.JsonFields.APARTMENT_TIER, ref currentApartmentTier);
            jsonObject.TrySetValue(Serialization.JsonFields.APARTMENT_BACKGROUND_ID, ref currentApartmentBackground);

            jsonObject.TrySetValue(Serialization.JsonFields.LAST_SYNC, ref lastSync);
        }
        #endregion
    }
}
