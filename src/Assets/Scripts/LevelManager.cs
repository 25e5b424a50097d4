/*
 * Holds the fixed level tables and applies XP gains to the player level stored in PlayerPrefs.
 * UpdateXP adds XP; on crossing the next level's threshold it raises the level, keeps the
 * remainder, grants that level's cones and candy, reports the level-up and sets two public flags.
 * The getters expose thresholds, rewards and per-level unlock rows to UI code such as the progress
 * wheel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{

    /// <summary>
    /// Set true on level-up here and never cleared in this class.
    /// </summary>
    public bool updateLevel;
    public bool delayUpdatingCandyIceCream;

    /// <summary>
    /// XP needed to move from the previous level to this one, since UpdateXP subtracts the
    /// threshold on level-up; keys run 1 to 20.
    /// </summary>
    readonly Dictionary<int, int> levels = new Dictionary<int, int>()
    {
        { 1, 50 },{ 2, 75},{ 3, 110},{ 4, 160 },{ 5, 235 },{ 6, 345 },{ 7, 500 },{ 8, 725 },{ 9, 1055 },{ 10, 1530 },{ 11, 2200 },
        { 12, 3200 },{ 13, 4640 },{ 14, 6750 },{ 15, 9800 },{ 16, 14220 },{ 17, 20620 },{ 18, 23000 },{ 19, 33400 },{ 20, 48500 }
    };

    /// <summary>
    /// Cones granted on reaching a level, looked up by the new level number.
    /// </summary>
    readonly Dictionary<int, int> iceCreamReward = new Dictionary<int, int>()
    {
        { 1, 10 },{ 2, 10},{ 3, 10},{ 4, 10},{ 5, 10},{ 6, 10},{ 7, 10},{ 8, 10 },{ 9, 10 },{ 10, 15 },{ 11, 15 },
        { 12, 15 },{ 13, 15},{ 14, 15},{ 15, 15},{ 16, 15},{ 17, 15},{ 18, 15},{ 19, 15 },{ 20, 15 }
    };

    readonly Dictionary<int, int> candyReward = new Dictionary<int, int>()
    {
        { 1, 2 },{ 2, 2},{ 3, 2},{ 4, 2},{ 5, 2},{ 6, 2},{ 7, 2},{ 8, 2 },{ 9, 2 },{ 10, 3 },{ 11, 3 },
        { 12, 3 },{ 13, 3},{ 14, 3},{ 15, 3},{ 16, 3},{ 17, 3},{ 18, 3},{ 19, 3 },{ 20, 5 }
    };

    /// <summary>
    /// One row per level 0 to 20 (21 entries); columns 0, 1 and 2 feed the smooshy, bestie and
    /// costume getters, with -1 entries passed through unchanged. LevelProgressWheel treats Count -
    /// 1 as the top level.
    /// </summary>
    readonly Dictionary<int, int[]> Unlocks = new Dictionary<int, int[]>()
    {
        { 0, new int[] { 1, -1, -1 } },
        { 1, new int[] { 8, -1, 1 } },
        { 2, new int[] { -1, 0, -1 } },
        { 3, new int[] { 5, 3, -1 } },
        { 4, new int[] { -1, 13, -1 } },
        { 5, new int[] { -1, 20, -1 } },
        { 6, new int[] { 0, 10, -1 } },
        { 7, new int[] { -1, -1, 3 } },
        { 8, new int[] { -1, 6, -1 } },
        { 9, new int[] { 4, 11, -1 } },
        { 10, new int[] { -1, -1, 4 } },
        { 11, new int[] { -1, 8, -1 } },
        { 12, new int[] { 2, 16, -1 } },
        { 13, new int[] { -1, 18, 5 } },
        { 14, new int[] { -1, 12, -1 } },
        { 15, new int[] { 7, 19, -1 } },
        { 16, new int[] { -1, -1, 2 } },
        { 17, new int[] { -1, 9, -1 } },
        { 18, new int[] { 3, 15, -1 } },
        { 19, new int[] { -1, 2, -1 } },
        { 20, new int[] { 6, 5, -1 } }
    };

    /// <summary>
    /// Writes defaults only when a key is missing, so calling it again never resets progress.
    /// </summary>
    public void InitialiseLevelPlayerPrefs()
    {
        if (!PlayerPrefs.HasKey("PlayerLevel"))
        {
            PlayerPrefs.SetInt("PlayerLevel", 1);
        }

        if (!PlayerPrefs.HasKey("CurrentXP"))
        {
            PlayerPrefs.SetInt("CurrentXP", 0);
        }
    }

    /// <summary>
    /// At most one level per call: level 1 with 40 XP plus 40 gives 80 ≥ levels[2]=75, so the
    /// player becomes level 2 with 5 XP, +10 cones and +2 candy.
    /// </summary>
    public void UpdateXP(int value)
    {
        print("[LevelManager] - UpdateXP: Added " + value);

        int currentLevel = PlayerPrefs.GetInt("PlayerLevel");
        int currentXP = PlayerPrefs.GetInt("CurrentXP");
        currentXP += value;

        // levels.Count is 20, so at level 20 there is no next threshold and XP just accumulates.
        if (currentLevel != levels.Count)
        {
            if (currentXP >= levels[currentLevel + 1])
            {
                updateLevel = true;
                delayUpdatingCandyIceCream = true;

                currentLevel += 1;
                PlayerPrefs.SetInt("PlayerLevel", currentLevel);
                // Subtracts the threshold of the level just reached, which is the one tested
                // above.
                currentXP -= levels[currentLevel];
                PlayerPrefs.SetInt("CurrentXP", currentXP);

                //update ice cream reward
                int iceCreamCones = PlayerPrefs.GetInt("IceCreamCones");
                iceCreamCones += this.iceCreamReward[currentLevel];
                PlayerPrefs.SetInt("IceCreamCones", iceCreamCones);

                //update candy reward
                int candy = PlayerPrefs.GetInt("Candy");
                candy += this.candyReward[currentLevel];
                PlayerPrefs.SetInt("Candy", candy);

                AppManager.instance.GetAnalyticsManager().ReportLevelUp(currentLevel);
            }
            else
            {
                PlayerPrefs.SetInt("CurrentXP", currentXP);
            }
        }
        else
        {
            PlayerPrefs.SetInt("CurrentXP", currentXP);
        }
    }

    public int GetLevelXP(int value)
    {
        return levels[value];
    }

    public int GetCurrentPlayerLevel()
    {
        return PlayerPrefs.GetInt("PlayerLevel");
    }

    public Dictionary<int, int[]> GetUnlocks()
    {
        return Unlocks;
    }

    public List<int> GetSmooshyUnlockInfo()
    {
        List<int> retVal = new List<int>();

        // One entry per level row, in the dictionary's enumeration order.
        foreach (int[] level in Unlocks.Values)
        {
            retVal.Add(level[0]);
        }

        return retVal;
    }

    public List<int> GetBestieUnlockInfo()
    {
        List<int> retVal = new List<int>();

        foreach (int[] level in Unlocks.Values)
        {
            retVal.Add(level[1]);
        }

        return retVal;
    }

    public List<int> GetCostumeUnlockInfo()
    {
        List<int> retVal = new List<int>();

        foreach (int[] level in Unlocks.Values)
        {
            retVal.Add(level[2]);
        }

        return retVal;
    }

    public int[] GetUnlockArray(int lvl)
    {
        return Unlocks[lvl];
    }

    public int GetIceCreamReward(int value)
    {
        return iceCreamReward[value];
    }

    public int GetCandyReward(int value)
    {
        return candyReward[value];
    }
}
