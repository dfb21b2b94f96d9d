/*
 * Turns DynamicGameSettings item values into cash prices, upgrade costs and recycle rewards.
 * CalculateUpgradeCost prices each level from CalculateItemCostCash, and
 * CalculateUpgradeCostForLevels adds up those per-level costs. Results pass through MathUtility
 * rounding helpers.
 */
using Fashionista.Collections;
using Fashionista.Database;

namespace Fashionista.Helpers
{
    public static class ItemHelper
    {
        public static int CalculateItemCostCash(int itemLevel)
        {
            // Example: BaseCost 20, LevelMultiplier 24, StoreMultiplier 1.0 and level 3 give 20 +
            // 24 * 3 * 1.0 = 92 before RoundUpToFives.
            float raw = DynamicGameSettings.ItemSettings.BaseCost + DynamicGameSettings.ItemSettings.LevelMultiplier * itemLevel * DynamicGameSettings.ItemSettings.StoreMultiplier;
            return MathUtility.RoundUpToFives(raw);
        }

        public static int CalculateUpgradeCost(int playerLevel, int itemLevel)
        {
            int itemCost = CalculateItemCostCash(itemLevel + 1);
            // The level gap scales the cost; the floor of 10 catches a gap large enough to make
            // the factor negative. Example: next-level price 120, multiplier 0.5, decrease 0.1,
            // player 5 and item 2 give 120 * 0.5 * 0.7 = 42. An item above the player's level
            // gives a factor over 1.
            float raw = UnityEngine.Mathf.Max(10f, itemCost * DynamicGameSettings.ItemSettings.UpgradeMultiplier * (1f - DynamicGameSettings.ItemSettings.UpgradeDecreaseLevelMultiplier * (playerLevel - itemLevel)));
            return MathUtility.RoundUpToFives(raw);
        }

        public static int CalculateUpgradeCostForLevels(int playerLevel, int itemLevel, int levelsToUpgrade)
        {
            int sum = 0;
            // Each step prices one level above the last, so three levels from item level 2 add the
            // costs at levels 2, 3 and 4; zero or negative counts give 0.
            for(int i = 0; i < levelsToUpgrade; i++)
                sum += CalculateUpgradeCost(playerLevel, itemLevel + i);

            return sum;
        }

        /// <summary>
        /// Calculates the recycle reward and populates the two out variables with the cash / gems rewards
        /// </summary>
        /// <param name="item">User item to be recycled</param>
        /// <param name="cash">Cash output</param>
        /// <param name="gems">Gems output</param>
        public static void CalculateRecycleReward(UserItem item, out int cash, out int gems)
        {
            // An item counts as a gem item when its template gem price is above 0. Upgrade
            // spending is refunded in cash in both cases. Example: cash item priced 100,
            // TotalUpgradeCost 50, both multipliers 0.2, gives cash 20 + 10 = 30 and gems 0.
            var isGemItem = item.ItemTemplate.Gems > 0;
            var baseReward = isGemItem ? item.ItemTemplate.Gems : item.ItemTemplate.Cash;
            var recycleResult = MathUtility.RoundToInt(baseReward * DynamicGameSettings.ItemSettings.RecycleMultiplier);
            var recycleUpgradeResult = MathUtility.RoundToInt(item.ItemData.TotalUpgradeCost * DynamicGameSettings.ItemSettings.RecycleUpgradedMultiplier);
            if(isGemItem)
            {
                cash = recycleUpgradeResult;
                gems = recycleResult;
            }
            else
            {
                cash = recycleResult + recycleUpgradeResult;
                gems = 0;
            }
        }
    }
}
