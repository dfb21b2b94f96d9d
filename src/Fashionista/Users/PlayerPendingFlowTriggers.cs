namespace Fashionista.Users
{
    /// <summary>
    /// Flows the player has earned while the game couldn't show them (a level up at login),
    /// kept until the game triggers them.
    /// </summary>
    public class PlayerPendingFlowTriggers
    {
        bool levelUpPending;
        int levelUpOldLevel;
        int levelUpNewLevel;

        public void LevelUp(int oldLevel, int newLevel)
        {
            if (!levelUpPending)
            {
                levelUpOldLevel = oldLevel;
            }
            levelUpNewLevel = newLevel;
            levelUpPending = true;
        }

        public bool HandleLevelUp(out int oldLevel, out int newLevel)
        {
            oldLevel = levelUpOldLevel;
            newLevel = levelUpNewLevel;

            if (!levelUpPending)
            {
                return false;
            }

            CancelLevelUp();
            return true;
        }

        public void CancelLevelUp()
        {
            levelUpPending = false;
            levelUpOldLevel = 0;
            levelUpNewLevel = 0;
        }
    }
}
