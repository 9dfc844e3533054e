/*
 * Maps player levels to unlocks. In each table the key is a level and the value is the unlock
 * step, and InitUnlocks fills the tables once from parallel arrays.
 * PlayerProgression.CheckClassLevels counts the keys at or below the current level to get each
 * class level.
 */
using UnityEngine;
using System.Collections.Generic;
using RaceCentral.Azure.Models;
using RaceCentral.Azure;

public static class ProgressionUnlocks
{

    public static Dictionary<int, string> CarUnlocks = new Dictionary<int, string>();

    public static Dictionary<int, int> StreetClassUnlocks = new Dictionary<int, int>();
    public static Dictionary<int, int> RallyClassUnlocks = new Dictionary<int, int>();
    public static Dictionary<int, int> RaceClassUnlocks = new Dictionary<int, int>();
    public static Dictionary<int, int> TrackeditorClassUnlocks = new Dictionary<int, int>();

    static int[] ClassUpgradeLevels = new int[] { 1, 2, 3, 4, 5 };
    static int[] StreetClassUnlockLevels = new int[] { 1, 2, 3, 4, 8 }; //LevelCAP IDS
    static int[] RallyClassUnlockLevels = new int[] { 1, 6, 7, 9, 10 };
    static int[] RaceClassUnlockLevels = new int[] { 1, 11, 12, 13, 14 };
    static int[] TrackEditorLevels = new int[] { 1, 2, 3, 4, 5 };
    /// <summary>
    /// Computed at static initialization from PlayerProgression.Levels, so Levels must be set
    /// before this class is first used. The result needs at least five entries for InitUnlocks.
    /// </summary>
    static int[] TrackEditorUnlockLevels = PlayerProgression.GetLevelsForType(LevelRewardType.TrackSizeUpgrade);
    static int[] TrackBlockUnlockLevels = new int[] { };

    static int[] CarUnlockLevels = new int[] { 0, 1 };
    static string[] UnlockableCars = new string[] { "STREET1", "STREET2" };

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so this must run only once, and each level array
    /// must hold distinct levels. For example, the street table ends up mapping 1, 2, 3, 4 and 8 to
    /// steps 1 through 5.
    /// </summary>
    public static void InitUnlocks()
    {
        for (int i = 0; i < CarUnlockLevels.Length; i++)
        {
            CarUnlocks.Add(CarUnlockLevels[i], UnlockableCars[i]);
        }

        for (int i = 0; i < ClassUpgradeLevels.Length; i++)
        {
            StreetClassUnlocks.Add(StreetClassUnlockLevels[i], ClassUpgradeLevels[i]);
            RallyClassUnlocks.Add(RallyClassUnlockLevels[i], ClassUpgradeLevels[i]);
            RaceClassUnlocks.Add(RaceClassUnlockLevels[i], ClassUpgradeLevels[i]);
            TrackeditorClassUnlocks.Add(TrackEditorUnlockLevels[i], TrackEditorLevels[i]);
        }
    }
}
