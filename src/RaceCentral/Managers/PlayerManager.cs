/*
 * Holds a player's coins, experience and level in plain fields with getters and setters. Level
 * changes are staged: setPlayerTempLevel records a value, and only SavePlayerLevel copies it into
 * the level that getPlayerLevel reports.
 */
using UnityEngine;

namespace RaceCentral.Managers
{
    public class PlayerManager : MonoBehaviour {
        int coins;
        int Experience;
        int level = 1;
        int tempLevel = 1;


        public int getPlayerLevel()
        {
            return level;
        }
        public int getPlayerTempLevel()
        {
            return tempLevel;
        }
        public int getPlayerCoins()
        {
            return coins;
        }

        public int getPlayerExperience()
        {
            return Experience;
        }

        public void setPlayerTempLevel(int paramLevel)
        {
            tempLevel = paramLevel;
        }
        /// <summary>
        /// Commits the staged level; until this runs, getPlayerLevel keeps returning the previous
        /// value, which is 1 for a new instance.
        /// </summary>
        public void SavePlayerLevel()
        {
            level = tempLevel;
        }

        public void setPlayerCoins(int paramCoins)
        {
            coins = paramCoins;
        }

        public void setPlayerExperience(int paramExp)
        {
            Experience = paramExp;
        }
    }
}
