/*
 * Computes showcase rewards locally as static math. Normal and static events score the outfits
 * against the dresscode in GetJudgement, turn the verdict into a power rating, and split that
 * rating into cash and fame; static events add gems on top. Runway events pay from player level
 * and likes. The legacy path sums stat totals over every model's outfit, weighs them by event
 * preferences into a strength, and compares that strength with an expectation built from event
 * level and collection size. Each legacy reward is then clamped into bounds scaled by that
 * expectation. Results are packed through the ShowcaseResults factories.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Backend.Assets;
using Backend.Users;
using Fashionista.Users;
using Fashionista.Helpers;
using Fashionista.Collections;

namespace Fashionista.Game.Showcase
{
    public class ShowcaseResultManager
    {
        public static ShowcaseResults GetStaticShowcaseResults(float eventLevel, StatType[] eventDresscode, User user, UserOutfit[] outfits)
        {
            var results = GetNormalShowcaseResults(eventLevel, eventDresscode, user, outfits);
            // Gems = 30 + 10 × clamp(level/10, 0, 3), which is 30 to 60 before rounding to fives.
            // At level 15 this gives 30 + 15 = 45.
            results.Gems = MathUtility.RoundFloatToIntFives(30 + (10f * Mathf.Clamp(eventLevel / 10f, 0f, 3f)));

            return results;
        }

        public static ShowcaseResults GetRunwayShowcaseResults(int playerLevel, int likes)
        {
            // Cash grows by 2.25 per player level. Level 10 gives 50 + 22.5 = 72.5 before rounding
            // to fives.
            var cashIncrease = 50 + 1.5f * (playerLevel * 1.5f);
            // The integer Range excludes its upper bound, so this adds 0 to 3 bonus fans.
            var fansIncrease = likes + UnityEngine.Random.Range(0, 4);

            return ShowcaseResults.CreateRunwayResult(MathUtility.RoundFloatToIntFives(cashIncrease), fansIncrease, likes);
        }

        public static ShowcaseResults GetNormalShowcaseResults(float eventLevel, StatType[] eventDresscode, User user, UserOutfit[] outfits)
        {
            // Seeding with the user ID resets Unity's shared random state, so later Random calls
            // elsewhere also follow from this seed. The Range(0, 0) call below returns 0, so the
            // judgement starts from a score of 0.
            UnityEngine.Random.seed = user.ID;
            var judgement = GetJudgement(eventLevel, eventDresscode, outfits, UnityEngine.Random.Range(0, 0));

            // Example: a verdict of 50 at event level 4 gives 110 × 1.25 = 137.5, which means
            // 68.75 cash and 41.25 fame before rounding. A verdict of -100 halves the base.
            var powerRating = (90f + (5f * eventLevel)) * (1f + (judgement * 0.005f));

            var fameRatio = 0.30f; // fame percent to authorized score
            var cashRatio = 0.50f; // cash percent from authorized score

            var wonCash = MathUtility.RoundFloatToIntFives(powerRating * cashRatio);
            var wonFame = MathUtility.RoundFloatToIntFives(powerRating * fameRatio);

            return ShowcaseResults.CreateNormalResult(wonCash, wonFame, judgement);
        }

        /// <summary>
        /// Matches each dresscode stat to at most one item across all outfits and scores the
        /// matched items' levels against the event level. The total becomes a verdict from 1 to
        /// 100, or -100 if any stat stays unmatched.
        /// </summary>
        private static int GetJudgement(float eventLevel, StatType[] eventDresscode, UserOutfit[] outfits, int score)
        {
            var dresscodeWithoutMatch = new List<StatType>(eventDresscode);
            // Taken before any stats are removed, because it serves as the divisor when the score
            // is normalised.
            var dresscodeNumber = dresscodeWithoutMatch.Count; // only dresscode changes, this remains constant value
            var noMatchCount = 0;

            var bestItems = new List<UserItem>();
            var scoredCount = 0;
            // Outfits are searched in order, so an earlier outfit claims a stat before later
            // outfits see it. Null outfits are skipped.
            foreach (var outfit in outfits)
            {
                if (outfit == null)
                    continue;

                for (var iDresscode = 0; iDresscode < dresscodeWithoutMatch.Count; iDresscode++)
                {
                    var dresscode = dresscodeWithoutMatch[iDresscode];

                    // Items already chosen for an earlier stat are excluded, so one item is never
                    // counted twice.
                    var dresscodeItems = outfit.Where(x => x != null && x.ItemTemplate.MainStat == dresscode && !bestItems.Contains(x)).ToArray();

                    UserItem bestItem = null;
                    for (int i = 0; i < dresscodeItems.Length; i++)
                    {
                        // we choose best item for given dresscode based on its level
                        var dresscodeItem = dresscodeItems[i];
                        // The strict greater-than keeps the first item when several share the same
                        // level.
                        if (bestItem == null || dresscodeItem.ItemData.CurrentLevel > bestItem.ItemData.CurrentLevel)
                        {
                            bestItem = dresscodeItem;
                        }
                    }

                    if (bestItem != null)
                    {
                        bestItems.Add(bestItem);
                        dresscodeWithoutMatch.Remove(bestItem.ItemTemplate.MainStat);
                        // Removing the matched stat shifts the next stat into this index. Stepping
                        // back makes the loop check that stat on its next pass instead of skipping
                        // it.
                        --iDresscode;
                    }
                }

                // Scores only the items chosen for this outfit, starting where the previous
                // outfit's scoring stopped.
                for (int i = scoredCount; i < bestItems.Count; i++)
                {
                    var bestItem = bestItems[i];

                    // An item below the event level costs 5 points, whatever the size of the gap.
                    if (bestItem.ItemData.CurrentLevel < eventLevel)
                    {
                        if (bestItem.ItemData.CurrentLevel <= eventLevel - 3)
                        {
                            // missing 3 levels
                            score -= 5;
                        }
                        else
                        {
                            // missing 1 - 2 levels
                            score -= 5;
                        }
                    }

                    // Unused wardrobe items raise the bonus ratio below, by up to 25%.
                    if (bestItem.IsWardrobeItem && bestItem.ItemData.NumberOfUses == 0)
                        ++noMatchCount;

                    // An item above the event level earns 10 points, and one at the event level
                    // earns 5.
                    if (bestItem.ItemData.CurrentLevel > eventLevel)
                    {
                        // higher level
                        score += 10;
                    }
                    if (bestItem.ItemData.CurrentLevel == eventLevel)
                    {
                        // right level
                        score += 5;
                    }
                }
                scoredCount = bestItems.Count;
            }

            if (dresscodeWithoutMatch.Count > 0)
            {
                // no such dresscode, immediately return tragic results
                return -100;
            }

            // The score is normalised by 10 per dresscode stat, the most one item can earn.
            // Example with three stats: two items above level and one at level give 25/30. With
            // one unused wardrobe item the bonus is Lerp(1, 1.25, 1/3) ≈ 1.083, so 0.833 × 1.083 ×
            // 100 ≈ 90.3, which truncates to 90. Totals at or below zero clamp to 1.
            var scoreTotal = (score) / ((float)10 * dresscodeNumber);
            var bonusRatio = noMatchCount / (float)dresscodeNumber;
            bonusRatio = Mathf.Lerp(1f, 1.25f, bonusRatio);
            var judgment = Mathf.Clamp(bonusRatio * scoreTotal * 100, 1f, 100f);

            return (int)judgment;
        }

        /// <summary>
        /// Runs the legacy chain in this order: per-model stat totals, strength, expectation, score
        /// as strength minus expectation, reward rating, then bounded progression and cash. Fans
        /// equal likes.
        /// </summary>
        public static ShowcaseResults GetLegacyShowcaseResults(
            float eventLevel,
            float[] eventPrefs,
            float rewardMultiplyer,
            int playerLevel,
            UserData[] models,
            UserOutfit[] outfits,
            int collectionSize,
            int likes)
        {
            // get collection stats
            float[] collectionProgression = GetCollectionStats(models, outfits);

            // get showcase score
            float showcaseStrength = GetShowcaseStrength(collectionProgression, eventPrefs, likes);

            // calculate expected result, based on:
            // showcase level, collection size
            float expectation = GetExpectation(eventLevel, collectionSize);

            // get judges verdict, success or failure
            float score = showcaseStrength - expectation;

            // get reward rating
            float rewardRating = GetRewardRating(eventLevel, rewardMultiplyer, playerLevel);

            // get collection progression
            int collProgression = GetCollectionProgression(score, rewardRating, expectation);
            // get rewards
            int rCash = GetCashReward(score, rewardRating, expectation);
            int rFans = GetFansReward(likes);

            // result
            float result = showcaseStrength / expectation;

            // EventResult here is strength divided by expectation, so 1 means the show met
            // expectation exactly.
            return ShowcaseResults.CreateLegacyResult(likes, rCash, rFans, collProgression, collectionProgression, result);
        }

        /// <summary>
        /// Main calculation for showcase strength,
        /// which is result of collection stats
        /// times show preferences.
        /// </summary>
        /// <param name="collectionsTotalStats"></param>
        /// <param name="showcasePreferences"></param>
        /// <param name="likes"></param>
        public static float GetShowcaseStrength(float[] collectionsTotalStats, float[] showcasePreferences, float likes)
        {
            // These checks only log. Execution continues to the indexing below, which throws on a
            // null or shorter array.
            if (collectionsTotalStats == null || collectionsTotalStats.Length != 4)
            {
                Debug.LogErrorFormat("{0} array is either null or length != 4", "collectionsTotalStats");
            }

            if (showcasePreferences == null || showcasePreferences.Length != 4)
            {
                Debug.LogErrorFormat("{0} array is either null or length != 4", "showcasePreferences");
            }

            var result = new float[4];
            result[0] = collectionsTotalStats[0] * showcasePreferences[0];
            result[1] = collectionsTotalStats[1] * showcasePreferences[1];
            result[2] = collectionsTotalStats[2] * showcasePreferences[2];
            result[3] = collectionsTotalStats[3] * showcasePreferences[3];

            // Strength is the dot product of stats and preferences, plus likes. Stats {10, 20, 0,
            // 0} with preferences {1, 0.5, 0, 0} and 5 likes give 10 + 10 + 5 = 25.
            return result[0] + result[1] + result[2] + result[3] + likes;
        }

        /// <summary>
        /// Use this method only once all 3 user data are set.
        /// </summary>
        public static float[] GetCollectionStats(UserData[] models, UserOutfit[] outfits)
        {
            var sum = new float[4];

            // Returns null when the arrays differ in length. The legacy path passes this result
            // straight on to GetShowcaseStrength.
            if (models.Length != outfits.Length)
            {
                Debug.LogErrorFormat("[ShowcaseResultManager:GetCollectionStats] models and outfits are not equal in length");
                return null;
            }

            for (int i = 0; i < models.Length; i++)
            {
                UserData data = models[i];
                UserOutfit outfit = outfits[i];

                // individual model result
                float[] outfitStats = GetOutfitStats(outfit);
                // Each model's own stats scale that model's outfit totals in place before they are
                // added to the sum.
                ApplyModelStatsMultiplyer(data, outfitStats);

                // total result
                sum[0] += outfitStats[0];
                sum[1] += outfitStats[1];
                sum[2] += outfitStats[2];
                sum[3] += outfitStats[3];
            }

            return sum;
        }

        public static float[] GetOutfitStats(UserOutfit outfit)
        {
            var outfitStats = new float[] { 0, 0, 0, 0 };
            var itemStats = new float[4];

            foreach (var item in outfit)
            {
                if (item == null)
                    continue;

                itemStats[0] = item.ItemTemplate.Stat1;
                itemStats[1] = item.ItemTemplate.Stat2;
                itemStats[2] = item.ItemTemplate.Stat3;
                itemStats[3] = item.ItemTemplate.Stat4;

                // Items that have data and zero recorded uses get a 10% boost. Items without data
                // get no boost.
                if (item.ItemData != null && item.ItemData.NumberOfUses == 0)
                {
                    itemStats[0] = itemStats[0] * 1.1f;
                    itemStats[1] = itemStats[1] * 1.1f;
                    itemStats[2] = itemStats[2] * 1.1f;
                    itemStats[3] = itemStats[3] * 1.1f;
                }

                // record
                outfitStats[0] += itemStats[0];
                outfitStats[1] += itemStats[1];
                outfitStats[2] += itemStats[2];
                outfitStats[3] += itemStats[3];
            }

            return outfitStats;
        }

        public static void ApplyModelStatsMultiplyer(UserData model, float[] outfitStats)
        {
            if (outfitStats == null || outfitStats.Length != 4)
            {
                Debug.LogErrorFormat("[ShowcaseResultManager:OutfitStatsTimesModelStats] {0} array is either null or length != 4", "outfitStats");
            }

            // Each model stat point adds 2.5% to the matching outfit stat, so a stat01 of 4
            // multiplies stat one by 1.1. The caller's array is changed in place.
            outfitStats[0] = outfitStats[0] * (1 + ((model.stat01) * 0.025f));
            outfitStats[1] = outfitStats[1] * (1 + ((model.stat02) * 0.025f));
            outfitStats[2] = outfitStats[2] * (1 + ((model.stat03) * 0.025f));
            outfitStats[3] = outfitStats[3] * (1 + ((model.stat04) * 0.025f));
        }

        public static float GetExpectation(float showcaseLevel, float collectionSize)
        {
            float baseExpect = 85;
            float multiplyOne = showcaseLevel*4;
            float multiplyTwo = 1 + (showcaseLevel * 0.0085f);
            // At level 10: 4 × 10 × 1.085 = 43.4, plus 85 gives 128.4, which is then multiplied by
            // collectionSize.
            float expectation = (baseExpect + (multiplyOne * multiplyTwo)) * collectionSize;

            return expectation;
        }

        public static float GetRewardRating(float showcaseLevel, float rewardMultiplyer, float playerLevel)
        {
            // Each event level adds 5%, and each player level above the event level adds 10%. A
            // player below the event level gets no penalty. Example: event level 10, player level
            // 12, multiplier 1 gives 1.5 × 1.2 = 1.8.
            float ratioOne = 1 + (0.05f * showcaseLevel);
            float ratioTwo = 1 + (Mathf.Clamp(playerLevel - showcaseLevel, 0, float.MaxValue) * 0.1f);

            float result = ratioOne * ratioTwo * rewardMultiplyer;

            return result;
        }

        public static int GetFameReward(float score, float rewardRating, float expectation)
        {
            float fameByJudge   = (score * 0.01f) * rewardRating;
            float fameMinBound  = (expectation * 0.001f) * rewardRating;
            float fameMaxBoud   = (expectation * 0.01f) * rewardRating;

            // Fame is 1% of score, held between 0.1% and 1% of expectation, all scaled by the
            // reward rating. A negative score lands on the lower bound.
            return MathUtility.RoundToInt(Mathf.Clamp(fameByJudge, fameMinBound, fameMaxBoud));
        }

        public static int GetModelFansReward(float likes, float playerFans, float modelFans)
        {
            // A quarter of the likes plus 5% of how many more fans the player has than the model.
            // Example: 20 likes, 1000 against 600 fans give 5 + 20 = 25.
            likes *= 0.25f;

            float fansBonus = Mathf.Clamp(playerFans - modelFans, 0, float.MaxValue) * 0.05f;
            float result = likes + fansBonus;

            return MathUtility.RoundToInt(result);
        }

        public static float GetModelCashReward(float score, float rewardRating, float expectation)
        {
            float cashByJudge = (score * 0.05f) * rewardRating;
            float cashMinBound = (expectation * 0.025f) * rewardRating;
            float cashMaxBoud = (expectation * 0.05f) * rewardRating;

            // Cash is 5% of score, held between 2.5% and 5% of expectation, times the reward
            // rating, then rounded to fives.
            return MathUtility.RoundFloatToIntFives(Mathf.Clamp(cashByJudge, cashMinBound, cashMaxBoud));
        }

        public static int GetCollectionProgression(float score, float rewardRating, float expectation)
        {
            float progByJudge = (score * 1.5f) * rewardRating;
            float progMinBound = (expectation * 0.05f) * rewardRating;
            float progMaxBoud = (expectation * 0.5f) * rewardRating;

            // Progression is 1.5 × score, held between 5% and 50% of expectation, all times the
            // reward rating. Example: expectation 128.4, rating 1.8 and score 20 give 54, inside
            // the bounds of 11.56 to 115.56.
            return MathUtility.RoundToInt(Mathf.Clamp(progByJudge, progMinBound, progMaxBoud));
        }

        public static int GetCashReward(float score, float rewardRating, float expectation)
        {
            float cashByJudge = (score * 0.5f) * rewardRating;
            float cashMinBound = (expectation * 0.1f) * rewardRating;
            float cashMaxBoud = (expectation * 0.5f) * rewardRating;

            // Cash is half the score, held between 10% and 50% of expectation, times the reward
            // rating, so a failed show still pays the lower bound. The result is rounded to fives.
            return MathUtility.RoundFloatToIntFives(Mathf.Clamp(cashByJudge, cashMinBound, cashMaxBoud));
        }

        public static int GetFansReward(int likes)
        {
            // Fans equal likes, one for one.
            return MathUtility.RoundToInt(likes * 1f);
        }
    }
}
