/*
 * Holds fixed tuning data for the game as nested classes of compile-time constants plus a few
 * static tables: item stat and price weights, showcase event rewards and penalties, collection
 * limits, player starting values, rank thresholds, energy costs, store timers, boosters, feed
 * rewards, doll layout offsets, unlock levels and category order. Nothing here runs logic; other
 * code reads the members by name. Const values are copied into calling code when it compiles,
 * while the static arrays and dictionary are ordinary shared fields, so a change to one element at
 * runtime is seen by every reader. Several values have server-driven twins in DynamicGameSettings,
 * and ItemHelper prices items from those twins.
 */
using UnityEngine;

namespace Fashionista.Game
{
    /// <summary>
    /// Contains general settings for the game.
    /// </summary>
    public static class GameSettings
    {
        /// <summary>
        /// Some items setting
        /// </summary>
        public class ItemSettings
        {
            /// <summary>
            /// Item stat weights. The three store-tier values rise from Basic to City to Exclusive
            /// (0.3, 0.35, 0.4), and the MinQuality and DecayRate pairs also rise by tier: 0/1 for
            /// basic, 1/2 for premium, 3/3 for exclusive.
            /// </summary>
            public class Stats
            {
                public const float BaseValue = 20.0f;
                public const float ItemLevelToStatsMultiplyer = 1.0f;
                public const float BasicStore = 0.3f;
                public const float CityStore = 0.35f;
                public const float ExclusiveStore = 0.4f;
                public const float StatsMinimum = 0.15f;
                public const float RandomFactor = 0.3f;
                public const int BasicItemMinQuality = 0;
                public const int BasicItemDecayRate = 1;
                public const int PremiumItemMinQuality = 1;
                public const int PremiumItemDecayRate = 2;
                public const int ExclusiveItemMinQuality = 3;
                public const int ExclusiveItemDecayRate = 3;
            }

            /// <summary>
            /// Cash price weights for items. ItemHelper's cash price formula has the same shape
            /// (base plus level multiplier times store multiplier) but reads
            /// DynamicGameSettings.ItemSettings, not these constants.
            /// </summary>
            public class SoftCurrency
            {
                public const float BaseValue = 20.0f;
                public const float ItemLevelMultiplyer = 24.0f;
                public const float BasicStore = 1.0f;
                public const float CityStore = 1.5f;
                public const float ExclusiveStore = 2.5f;
                public const float RandomFactor = 0.2f;
                /// <summary>
                /// Recycle weights; ItemHelper.CalculateRecycleReward uses the server keys
                /// item_recycle_multiplier and item_recycle_upgr_multiplier instead of these.
                /// </summary>
                public const float RecycleMultiplyer = 0.2f;
                public const float RecycleUpgradeMultiplier = 0.2f;

                // Upgrade
                public const float UpgradeMultiplier = 0.5f;
                /// <summary>
                /// With these numbers in ItemHelper.CalculateUpgradeCost, a player three levels
                /// above the item pays 0.5 * (1 - 0.1 * 3) = 0.35 of the next level's price, before
                /// the floor of 10 and rounding.
                /// </summary>
                public const float UpgradeDecreseLevelMultiplier = 0.1f;
            }

            /// <summary>
            /// All three store multipliers are 1.0, so the store tier leaves the gem value
            /// unchanged, unlike the cash multipliers above.
            /// </summary>
            public class HardCurrency
            {
                public const float BaseValue = 15.0f;
                public const float ItemLevelMultiplyer = 0.5f;
                public const float BasicStore = 1.0f;
                public const float CityStore = 1.0f;
                public const float ExclusiveStore = 1.0f;
                public const float StatsMinimum = 0.15f;
                public const float RandomFactor = 0.1f;
            }
        }

        /// <summary>
        /// Settings for the showcase event
        /// </summary>
        public class ShowcaseEventSettings
        {
            /// <summary>
            /// Eight entries in non-decreasing order; the server-driven
            /// DynamicGameSettings.EventSettings.Timescales returns an array of the same element
            /// type.
            /// </summary>
            public static float[] EventTimescales = new[] { 1f, 1.5f, 2f, 2.5f, 3f, 3.5f, 3.5f, 4f };
            public const int NumberOfLocalizedAtIds = 32;

            // Judges
            public static int[] SuccessRateLimits = new[] { 10, 20, 30, 40 };
            /// <summary>
            /// SuccessRateLimits holds four ascending thresholds (10 to 40) in a public
            /// non-readonly field, so any code can replace or edit the array at runtime.
            /// </summary>
            public const float RewardRatingBase = 90.0f;
            public const float RewardRatingLevelMultiplyer = 5.0f;
            public const float RewardRatingJudgementMultiplyer = 0.005f;
            public const float CashMultiplyer = 0.5f;
            public const float FameMultiplyer = 0.3f;
            public const float RunwayCashBase = 50.0f;
            public const float RunwayCashMultiplyer = 1.5f;
            public const float RunwayCashLevelMultiplyer = 1.5f;
            public const int RunwayGemsCost = 30;
            /// <summary>
            /// Start delay bounds in seconds, from 10 seconds to one minute; Min stays below Max.
            /// </summary>
            public const int StartDelayMinInSeconds = 10;
            public const int StartDelayMaxInSeconds = 60;
            public const float ExpectationsBase = 85.0f;
            public const float ExpectationsMultiplyerEventLevel = 4.0f;
            public const float ExpectationsMultiplyerPercentage = 0.0085f;
            public const float ExpectationsSubtraction = 0.0f;

            // Models
            public const float ModelLevelFee = 5f;
            /// <summary>
            /// Fees and reward factors for models. Each Min/Max pair below keeps Min under Max:
            /// cash 0.025 to 0.05, fame 0.001 to 0.01.
            /// </summary>
            public const float ModelFansFee = 0.01f;
            public const float ModelStatsModifier = 0.025f;
            public const float ModelCashRewardMultiplyer = 0.05f;
            public const float ModelFameRewardMultiplyer = 0.01f;
            public const float ModelFansRewardMultiplyer = 0.25f;
            public const float ModelAndPlayerFansMultiplyer = 0.05f;
            public const float ModelCashRewardMin = 0.025f;
            public const float ModelCashRewardMax = 0.05f;
            public const float ModelFameRewardMin = 0.001f;
            public const float ModelFameRewardMax = 0.01f;

            // Player
            public const float PlayerRewardRatingEventMultiplyer = 0.05f;
            /// <summary>
            /// Player reward factors; the pairs run collection progression 0.05 to 0.5 and cash 0.1
            /// to 0.5.
            /// </summary>
            public const float PlayerRewardRatingPlayerMultiplyer = 0.1f;
            public const float PlayerCollectionProgressionMultiplyer = 1.5f;
            public const float PlayerCashRewardMultiplyer = 0.5f;
            public const float PlayerFansRewardMultiplyer = 1.0f;
            public const float PlayerCollectionProgressionMin = 0.05f;
            public const float PlayerCollectionProgressionMax = 0.5f;
            public const float PlayerCashRewardMin = 0.1f;
            public const float PlayerCashRewardMax = 0.5f;
            public const float OutfitFreshItemBonus = 0.1f;
           
            // Showcases event spawning
            public const int NewShowcaseGemCost = 5;
            /// <summary>
            /// Gem costs for a new and a hurried showcase; DynamicGameSettings reads
            /// event_new_event_gem_cost from the server, and its hurry cost getter is marked
            /// obsolete.
            /// </summary>
            public const int HurryShowcaseGemCost = 10;
            /// <summary>
            /// 600 seconds is ten minutes; this value is a float while the other second counts in
            /// this class are ints.
            /// </summary>
            public const float ShowcaseMinimumTime = 600.0f;
            public const int MaxShowcaseUsers = 100;
            public const int MaxActiveShowcases = 3;

            // Event verdict
            public const int JudgesVerdictRandomMin = 0;
            /// <summary>
            /// Both verdict bounds are 0, so the range they describe holds only 0.
            /// </summary>
            public const int JudgesVerdictRandomMax = 0;
            /// <summary>
            /// Judge points per item. Each of these has a server key in
            /// DynamicGameSettings.EventSettings (event_reward_item_*), for example
            /// event_reward_item_higher_level_bonus for this one.
            /// </summary>
            public const int JudgesItemHigherLevelBonus = 10;
            public const int JudgesItemSameLevelBonus = 5;
            public const int JudgesItemLowerLevelPenalty = 5;
            public const int JudgesItemLowerExtraPenalty = 5;
            public const int JudgesItemExtraPenaltyThresholdLevel = 3;
            public const int JudgesItemFreshBonus = 1;
        }

        public class CollectionSettings
        {
            /// <summary>
            /// Outfit size bounds: at least 3 and at most 12 items.
            /// </summary>
            public const int MaxItemsPerClothOutfit = 12;
            public const int MinItemsPerClothOutfit = 3;

            public const float ProgressionRequirementBase = 10.0f;
            public const float ProgressionRequirementMultiplyer = 30.0f;
            public const float ProgressionPercentageBase = 1.0f;
            public const float ProgressionPercentageMultiplyer = 0.5f;
            public const float FameGainBase = 53.0f;
            public const float FameGainMultiplyer = 2.0f;
            public const float RevenueMultiplyer = 0.2f;
            /// <summary>
            /// Paired bounds: the revenue multiplier runs 0.1 to 1.0 and the likes count 1 to 1000.
            /// </summary>
            public const float TotalRevenueMultiplyerMin = 0.1f;
            public const float TotalRevenueMultiplyerMax = 1.0f;
            public const float TotalRevenueMinLikes = 1.0f;
            public const float TotalRevenueMaxLikes = 1000.0f;
            /// <summary>
            /// Level thresholds in ascending order, 6 then 10.
            /// </summary>
            public const int MediumLevelRequirement = 6;
            public const int BigLevelRequirement = 10;
        }

        public class EnlistmentSettings
        {
            public const int MaxFetchEnlistmentNPCs = 50;
            public const int EnlistmentDuration = 14400;// => 4hr * 3600
        }

        /// <summary>
        /// Some player settings.
        /// </summary>
        public class PlayerSettings
        {
            /// <summary>
            /// Start values for a new player; DynamicGameSettings.PlayerSettings reads server keys
            /// user_starting_cash and user_starting_gems with the same meaning.
            /// </summary>
            public const int StartingCash = 500;
            public const int StartingGems = 300;
            public const int StartingCity = 2;
            public const int StartingApartmentTier = 0;
            public const int StartingApartmentBackground = 1;
            /// <summary>
            /// The apartment starts at tier 0 and the later tiers open at levels 13 and 23.
            /// </summary>
            public const int ApartmentTier2UnlockLevel = 13;
            public const int ApartmentTier3UnlockLevel = 23;
            public const int StartFame = 0;
            public const int StartFameLevel = 1;
            /// <summary>
            /// All four starting stats are 1.
            /// </summary>
            public const int StartStat01 = 1;
            public const int StartStat02 = 1;
            public const int StartStat03 = 1;
            public const int StartStat04 = 1;
            public const int StartBaseFans = 0;

            /// <summary>
            /// Two separate name length ranges exist: 3 to 32 here and 3 to 30 for NameLocal below.
            /// </summary>
            public const int NameMinLength = 3;
            public const int NameMaxLength = 32;

            public const int StartWardrobeMaxSize = 400;
            public const int EnergyDefaultPoolSize = 60;
            /// <summary>
            /// 10 * 60 = 600 seconds, ten minutes; the refill amount of 15 equals
            /// Energy.OneBarValue.
            /// </summary>
            public const int EnergyRefillIntervalInSeconds = 10 * 60;
            public const int EnergyRefillAmount = 15;

            /// <summary>
            /// DynamicGameSettings.PlayerSettings.MaxLevel reads the server key user_max_level.
            /// </summary>
            public const int MaxLevel = 40;
            public const int MaxFriends = 100;
            public const int NameLocalMinLength = 3;
            public const int NameLocalMaxLength = 30;
            public const int StarsConversionRate = 50;

            /// <summary>
            /// The server-driven counterpart is DynamicGameSettings.ItemSettings.UpgradeLevelCap
            /// (item_upgr_level_cap).
            /// </summary>
            public const int UpgradeLevelCap = 3;

            /// <summary>
            /// Plain mutable entry; Inactive is false wherever the initializer omits it.
            /// </summary>
            public class CollectionSlotSetting
            {
                public int ID;
                public int Cost;
                public bool Inactive;
            }

            /// <summary>
            /// Cost is 0 wherever the initializer omits it, as for the two non-buyable slots.
            /// </summary>
            public class LookSlotSetting
            {
                public int ID;
                public int LevelRequirement;
                public bool CanBuy;
                public int Cost;
            }

            /// <summary>
            /// One row of the rank table below; LocalizationKey is a lookup key, not display text.
            /// </summary>
            public class RankSettings
            {
                public int Rank;
                public int FansRequirement;
                public string LocalizationKey;
            }

            /// <summary>
            /// readonly fixes only the array reference; its elements can still be changed.
            /// </summary>
            public static readonly string[] StartingStores = new[] { "Basic" };

            /// <summary>
            /// Fourteen slots with IDs 1 to 14 in order, so index = ID - 1. Only IDs 4 to 7 are
            /// Inactive, with costs rising by 200 from 300 to 900; all others cost 0.
            /// </summary>
            public static CollectionSlotSetting[] CollectionSlotSettings =
            {
                new CollectionSlotSetting() { ID = 1, Cost = 0},
                new CollectionSlotSetting() { ID = 2, Cost = 0 },
                new CollectionSlotSetting() { ID = 3, Cost = 0 },
                new CollectionSlotSetting() { ID = 4, Cost = 300, Inactive = true },
                new CollectionSlotSetting() { ID = 5, Cost = 500, Inactive = true },
                new CollectionSlotSetting() { ID = 6, Cost = 700, Inactive = true },
                new CollectionSlotSetting() { ID = 7, Cost = 900, Inactive = true },
                new CollectionSlotSetting() { ID = 8, Cost = 0 },
                new CollectionSlotSetting() { ID = 9, Cost = 0 },
                new CollectionSlotSetting() { ID = 10, Cost = 0 },
                new CollectionSlotSetting() { ID = 11, Cost = 0 },
                new CollectionSlotSetting() { ID = 12, Cost = 0 },
                new CollectionSlotSetting() { ID = 13, Cost = 0 },
                new CollectionSlotSetting() { ID = 14, Cost = 0 }
            };

            /// <summary>
            /// Five look slots. IDs 1 and 2 cannot be bought; ID 2 needs level 8, matching
            /// LevelUnlocks.LookSlot. IDs 3 to 5 are buyable for 300, 600 and 900 with no level
            /// requirement.
            /// </summary>
            public static LookSlotSetting[] LookSlotSettings =
            {
                new LookSlotSetting() { ID = 1, LevelRequirement = 0, CanBuy = false},
                new LookSlotSetting() { ID = 2, LevelRequirement = 8, CanBuy = false},
                new LookSlotSetting() { ID = 3, LevelRequirement = 0, CanBuy = true, Cost = 300},
                new LookSlotSetting() { ID = 4, LevelRequirement = 0, CanBuy = true, Cost = 600},
                new LookSlotSetting() { ID = 5, LevelRequirement = 0, CanBuy = true, Cost = 900}
            };

            /// <summary>
            /// Twenty-eight item IDs in no sorted order; readonly keeps the reference but not the
            /// elements fixed.
            /// </summary>
            public static readonly int[] StartingItems = { 502, 506, 513, 517, 542, 546, 554, 566, 571, 742, 520, 560, 564, 557, 580, 621, 608, 612, 653, 574, 639, 648, 541, 586, 646, 582, 643, 774 };

            /// <summary>
            /// Fifteen ranks listed with Rank and FansRequirement both ascending, so index = Rank -
            /// 1. Rank 1 needs 0 fans, so every fan count from 0 up meets at least one entry.
            /// </summary>
            public static RankSettings[] StaticRanks =
            {
                new RankSettings()
                {
                    Rank=1,
                    FansRequirement=0,
                    LocalizationKey="Ranks/rank_01"
                },
                new RankSettings()
                {
                    Rank=2,
                    FansRequirement=9,
                    LocalizationKey="Ranks/rank_02"
                },
                new RankSettings()
                {
                    Rank=3,
                    FansRequirement=49,
                    LocalizationKey="Ranks/rank_03"
                },
                new RankSettings()
                {
                    Rank=4,
                    FansRequirement=100,
                    LocalizationKey="Ranks/rank_04"
                },
                new RankSettings()
                {
                    Rank=5,
                    FansRequirement=169,
                    LocalizationKey="Ranks/rank_05"
                },
                new RankSettings()
                {
                    Rank=6,
                    FansRequirement=289,
                    LocalizationKey="Ranks/rank_06"
                },
                new RankSettings()
                {
                    Rank=7,
                    FansRequirement=400,
                    LocalizationKey="Ranks/rank_07"
                },
                new RankSettings()
                {
                    Rank=8,
                    FansRequirement=529,
                    LocalizationKey="Ranks/rank_08"
                },
                new RankSettings()
                {
                    Rank=9,
                    FansRequirement=729,
                    LocalizationKey="Ranks/rank_09"
                },
                new RankSettings()
                {
                    Rank=10,
                    FansRequirement=900,
                    LocalizationKey="Ranks/rank_10"
                },
                new RankSettings()
                {
                    Rank=11,
                    FansRequirement=1089,
                    LocalizationKey="Ranks/rank_11"
                },
                new RankSettings()
                {
                    Rank=12,
                    FansRequirement=1369,
                    LocalizationKey="Ranks/rank_12"
                },
                new RankSettings()
                {
                    Rank=13,
                    FansRequirement=1600,
                    LocalizationKey="Ranks/rank_13"
                },
                new RankSettings()
                {
                    Rank=14,
                    FansRequirement=1849,
                    LocalizationKey="Ranks/rank_14"
                },
                new RankSettings()
                {
                    Rank=15,
                    FansRequirement=2025,
                    LocalizationKey="Ranks/rank_15"
                }
            };
        }

        /// <summary>
        /// Some settings for the new player status system.
        /// </summary>
        public class Fame
        {
            /// <summary>
            /// BaseValue is an int while the two multipliers are doubles, so mixed arithmetic with
            /// them is done in double.
            /// </summary>
            public const int BaseValue = 45;
            public const double SeedMultiplier = 4.0;
            public const double LevelingMultiplier = 1.1;
        }


        /// <summary>
        /// Some settings for the player energy system.
        /// </summary>
        public class Energy
        {
            /// <summary>
            /// All four costs equal OneBarValue, so each listed action uses exactly one bar.
            /// </summary>
            public const int OneBarValue = 15;          // How much one energy bar is worth.
            public const int ShowcaseEventCost = 15;    // How much energy it costs for a showcase event.
            public const int ModelEnlistmentCost = 15;    // Ho much energy it costs to enlist a model
            public const int TravelCost = 15;            // How much energy it costs to use the travel system
        }

        /// <summary>
        /// Some store settings.
        /// </summary>
        public class Stores
        {
            /// <summary>
            /// Empty class; it holds no settings.
            /// </summary>
            public class CityStore
            {
            }

            /// <summary>
            /// The timing values carry no unit here; FirstTimeSpawnTime, VisibleTime and the spawn
            /// range are floats while NotificationTime is an int.
            /// </summary>
            public class ExclusiveDesigner
            {
                public const int NumberOfItems = 1;
                public const int NumPremiumItems = 8;
                public const float FirstTimeSpawnTime = 1.0f;
                public const int NotificationTime = 6;
                public const float VisibleTime = 4.0f;
                public const float MinSpawnTime = 18.0f;
                public const float MaxSpawnTime = 24.0f;
            }
        }


        /// <summary>
        /// Some booster settings.
        /// </summary>
        public class Boosters
        {
            /// <summary>
            /// SpaTreatmentActiveTime is a double, unlike the other booster values.
            /// </summary>
            public const double SpaTreatmentActiveTime = 24.0;
            public const int SpaTreatmentCost = 45;
            public const float SpaTreatmentStatsModifier = 1.5f;

            public const int FeedBoostCost = 15;
            /// <summary>
            /// Feed boost opens at level 3.
            /// </summary>
            public const int FeedBoostLevelRequirement = 3;
        }

        public class FeedSettings
        {
            public const int NumFeedEntries = 15;

            /// <summary>
            /// Each first-batch value is twice its later-batch counterpart (cash base 10 vs 5,
            /// multiplier 5.0 vs 2.5, fans base 2 vs 1, multiplier 2.0 vs 1.0); only the first
            /// batch lists a gem reward, 30.
            /// </summary>
            public const int FirstBatchGemReward = 30;
            public const int FirstBatchCashBaseReward = 10;
            public const float FirstBatchCashRewardMultiplier = 5.0f;
            public const int FirstBatchFansBaseReward = 2;
            public const float FirstBatchFansRewardMultiplier = 2.0f;

            public const int BatchCashBaseReward = 5;
            public const float BatchCashRewardMultiplier = 2.5f;
            public const int BatchFansBaseReward = 1;
            public const float BatchFansRewardMultiplier = 1.0f;
        }

        /// <summary>
        /// Doll sizing and positioning
        /// </summary>
        public class Dolls
        {
            /// <summary>
            /// Size factor for the selected doll, 1.2.
            /// </summary>
            public const float DollSelectedSizeMultiplier = 1.2f;
            public const float SizePreset1 = 440.0f;
            public const float SizePreset2 = 370.0f;
            public const float SizePreset3 = 1.2f;
            public const float SizePreset4 = 390.0f;
            public const float SizePreset5 = 500.0f;

            /// <summary>
            /// Per-screen vertical offsets; negative values shift the doll the other way, as for
            /// the feed and beauty runway entries.
            /// </summary>
            public const float YPreset1Offset = 150.0f;
            public const float YFeedOffset = -150.0f;
            public const float FeedYOffset = -50.0f;
            public const float YRunwayWidgetOffset = 240.0f;
            public const float YBeautyRunwayWidgetOffset = -2000.0f;
            public const float YAvatarCustomizeOffset = 126.0f;
            public const float YShowcaseOffset = 80.0f;
            public const float YStudioOffset = 0.0f;
            public const float YDressupOffset = 60.0f;
            public const float YStorePopupOffset = 205.0f;
            public const float YProfileOffset = 150.0f;

            /// <summary>
            /// Horizontal offsets are ints while the vertical ones are floats.
            /// </summary>
            public const int XDressupOffset = 0;
            public const int XShowcaseOffset = -225;

            public const float FaceZoom1 = 1900.0f;
            public const float FaceOffset = -1550.0f;

            /// <summary>
            /// Zoom pairs for render to texture: 14 zoomed in, 3 zoomed out, and 3.75 for the FB
            /// variant.
            /// </summary>
            public const float RenderToTextureZoomedIn = 14f;
            public const float RenderToTextureZoomedOut = 3f;
            public const float RenderToTextureFBZoomedOut = 3.75f;
        }

        /// <summary>
        /// Level requirments for some game features.
        /// </summary>
        public static class LevelUnlocks
        {
            /// <summary>
            /// Player level needed for each feature.
            /// </summary>
            public const int MakeUpRoom = 1;
            public const int RunwayVoting = 1;
            public const int RunwayParticipation = 3;
            public const int Covergirl = 1;
            public const int Agency = 3;
            public const int Airport = 30;
            public const int Tailor = 5;
            public const int StoresInDressup = 2;       // Enables all stores in the dressup
            public const int LookSlot = 8;

            /// <summary>
            /// News is a long while the other unlocks here are int.
            /// </summary>
            public const long News = 2;

            /// <summary>
            /// Level needed per store code, ascending in listed order from 2 to 34. The indexer
            /// throws KeyNotFoundException for a code not listed, so TryGetValue suits unknown
            /// codes; the field is public and not readonly.
            /// </summary>
            public static System.Collections.Generic.Dictionary<string, int> StoreUnlocks =
            new System.Collections.Generic.Dictionary<string, int>() { { "NY1", 2 }, { "NY2", 4 }, { "NYXD1", 6 }, { "NY3", 7 }, { "NYXD2", 10 }, { "NY4", 31 }, { "NY5", 32 }, { "NYXD3", 33 }, { "NY6", 34 } };

        }

        /// <summary>
        /// Item categories ordering.
        /// </summary>
        public static class Categories
        {
            /// <summary>
            /// An element's position in this array gives its sort rank; All comes first, then None,
            /// then the clothing types.
            /// </summary>
            public static Backend.Assets.ItemType[] CategorySortingOrder =
            {
                Backend.Assets.ItemType.All,
                Backend.Assets.ItemType.None,
                Backend.Assets.ItemType.Tops,
                Backend.Assets.ItemType.Bottoms,
                Backend.Assets.ItemType.Dresses,
                Backend.Assets.ItemType.Shoes,
                Backend.Assets.ItemType.Bags,
                Backend.Assets.ItemType.Accessories
            };
        }

        public static class Achievements
        {
            /// <summary>
            /// Threshold value of 13000 for the gems achievement.
            /// </summary>
            public const int GemsAchievementUnlock = 13000;
        }

        public static class Onboarding
        {
            /// <summary>
            /// A server-driven version is read through
            /// DynamicGameSettings.Onboarding.DialogFadeOutTime (dialog_fade_out_time).
            /// </summary>
            public const int DialogFadeOutTime = 20;
        }
    }
}
