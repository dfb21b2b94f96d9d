using Fashionista.Database;
using Fashionista.Helpers;
using UnityEngine;

namespace Fashionista.PlayerResources
{
	public static class PlayerFameHelper
	{
		/// <summary>
		/// Figure out what level the provided fame status would indicate
		/// </summary>
		public static int LevelFromFame(long fame)
		{
			// levels[n-1] is the template for level n, so its Fame is the fame needed to reach
			// that level.
			LevelTemplate[] levels = LevelModule.AllLevelTemplates();

			int maxLevel = DynamicGameSettings.PlayerSettings.MaxLevel;
			// Needs at least MaxLevel templates.
			if (fame >= levels[maxLevel - 1].Fame)
				return maxLevel;

			for (int i = 1; i < levels.Length; i++)
			{
				// Finds the band holding the fame. With Fame values 0, 100, 250, a fame of 120
				// gives level 2. Fame below the first template gives 0.
				if (fame >= levels[i-1].Fame && fame < levels[i].Fame)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Provides the amount of fame a player needs to obtain to progress to the next level.
		/// </summary>
		public static long FameToNextLevel(int currentLevel)
		{
			currentLevel = Mathf.Clamp(currentLevel, 1, DynamicGameSettings.PlayerSettings.MaxLevel);

			LevelTemplate[] levels = LevelModule.AllLevelTemplates();
			// Reads the template after currentLevel, so at MaxLevel the table needs one entry
			// beyond MaxLevel. With level 1 at 0 fame and level 2 at 100, level 1 needs 100.
			return levels[currentLevel].Fame - levels[currentLevel - 1].Fame;
		}

		/// <summary>
		/// Get the amount of fame required for a certain level
		/// </summary>
		public static long FameForLevel(int level)
		{
            level = Mathf.Clamp(level, 1, DynamicGameSettings.PlayerSettings.MaxLevel);
            return Level(level).Fame;
		}

		/// <summary>
		/// Returns how many base fans we have from a certain level.
		/// </summary>
		public static int BaseFansForLevel(int level)
		{
			level = Mathf.Clamp(level, 1, DynamicGameSettings.PlayerSettings.MaxLevel);
			return Level(level).BaseFans;
		}

		/// <summary>
		/// Get the sum of all the base fans after the start level up to and including the end level
		/// </summary>
		public static int BaseFansForLevels(int startLevel, int endLevel)
		{
			int fans = 0;
			// Sums levels startLevel+1 through endLevel, so (2, 4) adds levels 3 and 4. A
			// startLevel at or above endLevel gives 0.
			while(startLevel < endLevel)
			{
				fans += BaseFansForLevel(++startLevel);
			}
			return fans;
		}

		/// <summary>
		/// Get the level template instance from the given level
		/// </summary>
		private static LevelTemplate Level(int level)
		{
			LevelTemplate[] levels = LevelModule.AllLevelTemplates();
			return levels[level - 1];
		}
	}
}
