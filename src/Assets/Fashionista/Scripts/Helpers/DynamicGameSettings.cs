/*
 * Typed getters for settings held by GameSettingModule, grouped by feature: each property reads
 * its value by string key on every access, with no caching here. Two private helpers turn
 * list-shaped string settings into arrays or dictionaries. PlayerSettings.RunwayTicketStarCost is
 * the one value that comes from PackageModule's package list instead.
 */
using System;
using System.Collections.Generic;
using Fashionista.Database;
using Fashionista.Packages;
using UnityEngine;

namespace Fashionista.Helpers
{
    public static class DynamicGameSettings
    {
        /// <summary>
        /// Splits on ':' and converts each piece with the given function. Example: "1:5:10" with
        /// int.Parse gives {1, 5, 10}. Null or empty input gives an empty array; an exception from
        /// the converter on a bad piece propagates.
        /// </summary>
        private static T[] ConvertCommaSeparatedData<T>(string data, Func<string, T> converter)
        {
            if(string.IsNullOrEmpty(data))
                return new T[0];

            // Expects format A:B:C:D... E.g. 1.1:2.3:4.5
            var elements = data.Split(':');
            T[] result = new T[elements.Length];
            for(int i = 0; i < elements.Length; ++i)
                result[i] = converter(elements[i]);

            return result;
        }

        private static Dictionary<K, V> ConvertPairedCommaSeparatedData<K, V>(string data, Func<string, K> keyConverter, Func<string, V> valueConverter)
        {
            if (string.IsNullOrEmpty(data))
                return new Dictionary<K, V>();

            // Expects format A|B:C|D:E|F:... E.g. 4|10.3:5|23.9
            var elements = data.Split(':');
            // Example: "3|20:7|40:x" gives {3: 20, 7: 40}; "x" does not split into two parts and
            // is skipped.
            var result = new Dictionary<K, V>(elements.Length);
            for(int i = 0; i < elements.Length; ++i)
            {
                var subelements = elements[i].Split('|');
                if(subelements.Length != 2)
                    continue;

                // Dictionary.Add throws ArgumentException on a repeated key, so the setting must
                // not list a key twice.
                result.Add(keyConverter(subelements[0]), valueConverter(subelements[1]));
            }

            return result;
        }

        public static class Features
        {
            /// <summary>
            /// True only when the stored int is exactly 1; 0, 2 or any other value reads as false.
            /// </summary>
            public static bool LimitedOffers { get { return GameSettingModule.GetInt("feature_limited_offers") == 1; } }
            public static bool VIP { get { return GameSettingModule.GetInt("feature_vip") == 1; } }
            public static bool Ads { get { return GameSettingModule.GetInt("feature_ads") == 1; } }
        }

        public static class Onboarding
        {
            /// <summary>
            /// Read fresh on each access, so a change in GameSettingModule shows up on the next
            /// read.
            /// </summary>
            public static int NumFeedBatches { get { return GameSettingModule.GetInt("onboarding_num_feed_batches"); } }
            public static int DialogFadeOutTime { get { return GameSettingModule.GetInt("dialog_fade_out_time"); } }
       }

        public static class Misc
        {
            public static int AdsStartingLevel { get { return GameSettingModule.GetInt("ads_starting_level"); } }
            public static float GemPerCash { get { return GameSettingModule.GetFloat("gem_per_cash"); } }
        }

        public static class ItemSettings
        {
            public static float BaseCost { get { return GameSettingModule.GetFloat("item_base_cost"); } }
            public static float LevelMultiplier { get { return GameSettingModule.GetFloat("item_level_multiplier"); } }
            public static float StoreMultiplier { get { return GameSettingModule.GetFloat("item_store_multiplier"); } }
            public static float UpgradeMultiplier { get { return GameSettingModule.GetFloat("item_upgr_multiplier"); } }
            public static float UpgradeDecreaseLevelMultiplier { get { return GameSettingModule.GetFloat("item_upgr_decr_lvl_multiplier"); } }
            public static int UpgradeLevelCap { get { return GameSettingModule.GetInt("item_upgr_level_cap"); } }
            public static float RecycleMultiplier { get { return GameSettingModule.GetFloat("item_recycle_multiplier"); } }
            public static float RecycleUpgradedMultiplier { get { return GameSettingModule.GetFloat("item_recycle_upgr_multiplier"); } }
        }

        public static class EventSettings
        {
            public static int RunwayEventGemCost { get { return GameSettingModule.GetInt("event_runway_gem_cost"); } }
            public static int NewEventGemCost { get { return GameSettingModule.GetInt("event_new_event_gem_cost"); } }
            /// <summary>
            /// With the error flag set to true, any reference to this property is a compile-time
            /// error.
            /// </summary>
            [Obsolete("Migrated. See ShowcaseHelper.CalculateHurryGemCost", true)]
            public static int HurryEventGemCost { get { return GameSettingModule.GetInt("event_hurry_gem_cost"); } }
            /// <summary>
            /// InvariantCulture makes '.' the decimal separator whatever the device locale, so
            /// "1.5:2" parses as {1.5, 2}.
            /// </summary>
            public static float[] Timescales { get { return ConvertCommaSeparatedData(GameSettingModule.GetString("event_timescales"), a => float.Parse(a, System.Globalization.CultureInfo.InvariantCulture)); } }
            public static Dictionary<int, int> DynamicHurryPairs
            {
                get
                {
                    // The same converter parses both the key and the value of each pair.
                    Func<string, int> converter = s => int.Parse(s);
                    return ConvertPairedCommaSeparatedData(GameSettingModule.GetString("event_dynamic_hurry_pairs"), converter, converter);
                }
            }
            /// <summary>
            /// Uses the same ':'-separated format; an empty setting yields an empty array.
            /// </summary>
            public static int[] GiftboxThresholds { get { return ConvertCommaSeparatedData(GameSettingModule.GetString("event_giftbox_thresholds"), a => int.Parse(a)); } }

            // Judges pontuation
            public static int ItemFreshBonus { get { return GameSettingModule.GetInt("event_reward_item_fresh_bonus"); } }
            /// <summary>
            /// Judge point values read from the server; GameSettings.ShowcaseEventSettings holds
            /// constant counterparts.
            /// </summary>
            public static int HighLevelBonus { get { return GameSettingModule.GetInt("event_reward_item_higher_level_bonus"); } }
            public static int SameLevelBonus { get { return GameSettingModule.GetInt("event_reward_item_same_level_bonus"); } }
            public static int LowerLevelPenalty { get { return GameSettingModule.GetInt("event_reward_item_lower_level_penalty"); } }
            public static int LowerLevelExtraPenalty { get { return GameSettingModule.GetInt("event_reward_item_lower_level_extra_penalty"); } }
            public static int LowerLevelExtraPenaltyThreshold { get { return GameSettingModule.GetInt("event_reward_item_lower_level_threshold_extra_penalty"); } }

            public static float FreshBonusPercentageMax { get { return GameSettingModule.GetFloat("fresh_bonus_percentage_max"); } }
            public static float FreshBonusPercentageMin { get { return GameSettingModule.GetFloat("fresh_bonus_percentage_min"); } }
        }

        public static class PlayerSettings
        {
            public static int StartingCash { get { return GameSettingModule.GetInt("user_starting_cash"); } }
            public static int StartingGems { get { return GameSettingModule.GetInt("user_starting_gems"); } }
            public static int MaxLevel { get { return GameSettingModule.GetInt("user_max_level"); } }
            public static int MaxStars { get { return GameSettingModule.GetInt("user_max_stars"); } }
            public static int MaxWardrobeSize { get { return GameSettingModule.GetInt("user_max_wardrobe_size"); } }
            /// <summary>
            /// Scans the full package list on each read for the entry whose PackageId equals
            /// RUNWAY_TICKET_STAR and returns its CostStars.
            /// </summary>
            public static int RunwayTicketStarCost
            {
                get
                {
                    var allPackages = PackageModule.AllPackages();
                    var packageConstant = Array.Find(allPackages, a => a.PackageId == (int)Enums.PackageConstants.RUNWAY_TICKET_STAR);
                    return packageConstant.CostStars;
                }
            }
        }

        public static class LimitedOfferSettings
        {
            public static int SpawnTime { get { return GameSettingModule.GetInt("limited_offer_spawn_time"); } }
            public static int Lifetime { get { return GameSettingModule.GetInt("limited_offer_lifetime"); } }
            public static int GemThreshold { get { return GameSettingModule.GetInt("limited_offer_gem_threshold"); } }
        }
    }
}
