/*
 * Tracks the player's level from experience against the supplied level caps and hands out level
 * rewards. Init stores the caps, builds the unlock tables and subscribes to player updates. Each
 * update compares the current level with the last recorded one. When the level is higher, it
 * grants the reached level's rewards, adds currency through CurrencyApi, raises LevelUpEvent and
 * recounts class levels from ProgressionUnlocks. Experience and currencies are read live from
 * RaceCentralClient.CurrentPlayer, while class levels and owned blocks are kept in static fields
 * here.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using RaceCentral.Managers;
using static RaceCentral.Enums;
using RaceCentral.System;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
public static class PlayerProgression
{
    public delegate void LevelUpHandler(List<LevelReward> rewards);
    public static event LevelUpHandler LevelUpEvent;
    public static List<LevelCap> Levels { get; private set; }
    public static List<LevelReward> LevelRewards { get; private set; }
    public static bool Initialized { get; set; }
    /// <summary>
    /// Levels[i].ExperienceNeeded is the threshold for level i, and the result is the highest index
    /// passed in an unbroken run. For example, with thresholds 0, 100, 300 and 150 experience,
    /// index 1 passes and index 2 fails, giving level 1. The first threshold is never compared, so
    /// level 0 needs no experience. Levels must already be set by Init.
    /// </summary>
    public static int CurrentLevel
    {
        get
        {
            var levelResult = 0;

            for (var i = 0; i < Levels.Count; i++)
            {
                var nextLevel = i + 1;
                if (nextLevel < Levels.Count)
                {
                    if (Experience >= Levels.Select(x => x.ExperienceNeeded).ToList()[nextLevel])
                    {
                        levelResult = nextLevel;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return levelResult;
        }
    }

    public static int Experience
    {
        get
        {
            return RaceCentralClient.CurrentPlayer.Experience;
        }
    }
    public static int LeaguePoints
    {
        get
        {
            return RaceCentralClient.CurrentPlayer.LeaguePoints;
        }
    }

    public static int Tickets
    {
        get
        {
            return RaceCentralClient.CurrentPlayer.Tickets;
        }
    }

    public static int Coins
    {
        get
        {
            return RaceCentralClient.CurrentPlayer.Coins;
        }
    }

    public static List<CarData> PurchasedCars = new List<CarData>();
    public static List<string> UnlockedCars = new List<string>();
    public static List<TrackBlockData> TrackeditorBlocks = new List<TrackBlockData>();

    public static int StreetClassLevel { get; set; }
    public static int RallyClassLevel { get; set; }
    public static int RaceClassLevel { get; set; }
    public static int TrackEditorLevel { get; set; }

    public static string LastUsedCar { get; set; }

    /// <summary>
    /// Levels is assigned before InitUnlocks because ProgressionUnlocks builds its track editor
    /// table from GetLevelsForType, which reads Levels. previousLevel starts at the current level
    /// so that an existing level does not trigger rewards.
    /// </summary>
    public static void Init(List<LevelCap> levelCaps)
    {
        if (!Initialized)
        {
            RaceCentralClient.OnPlayerUpdateEvent += OnStatsUpdated;
            Levels = levelCaps;
            ProgressionUnlocks.InitUnlocks();
            Initialized = true;
            previousLevel = CurrentLevel;
        }
    }

    private static void OnStatsUpdated(RaceCentral.Azure.Models.Player value)
    {
        CheckLevelProgression(value);
    }

    /// <summary>
    /// After this, the next player update with a level above 0 triggers LevelUp.
    /// </summary>
    public static void ResetLevel()
    {
        previousLevel = 0;
    }

    static bool levelUp = false;
    static int previousLevel = 0;

    /// <summary>
    /// Fires LevelUp once however many levels were gained, and only the reached level's reward
    /// entry is granted.
    /// </summary>
    public static void CheckLevelProgression(RaceCentral.Azure.Models.Player value)
    {
        if (CurrentLevel > previousLevel)
        {
            LevelUp();
        }
    }

    /// <summary>
    /// Splits a flag set into single flags in a fixed order; for example, Car | Tickets gives [Car,
    /// Tickets]. Flags other than these six are dropped.
    /// </summary>
    private static LevelRewardType[] GetRewards(LevelRewardType reward)
    {
        List<LevelRewardType> result = new List<LevelRewardType>();

        if ((reward & LevelRewardType.Car) == LevelRewardType.Car)
        {
            result.Add(LevelRewardType.Car);
        }
        if ((reward & LevelRewardType.Money) == LevelRewardType.Money)
        {
            result.Add(LevelRewardType.Money);
        }
        if ((reward & LevelRewardType.TrackTheme) == LevelRewardType.TrackTheme)
        {
            result.Add(LevelRewardType.TrackTheme);
        }
        if ((reward & LevelRewardType.TrackBlock) == LevelRewardType.TrackBlock)
        {
            result.Add(LevelRewardType.TrackBlock);
        }
        if ((reward & LevelRewardType.TrackSizeUpgrade) == LevelRewardType.TrackSizeUpgrade)
        {
            result.Add(LevelRewardType.TrackSizeUpgrade);
        }
        if ((reward & LevelRewardType.Tickets) == LevelRewardType.Tickets)
        {
            result.Add(LevelRewardType.Tickets);
        }

        return result.ToArray();
    }

    /// <summary>
    /// True only when every bit of type is set in the cap's integer flags.
    /// </summary>
    public static bool ContainsReward(LevelCap cap, LevelRewardType type)
    {
        bool result = false;
        if ((cap.LevelRewardType & (int)type) == (int)type)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns indices into Levels, which are the same numbers CurrentLevel reports.
    /// </summary>
    public static int[] GetLevelsForType(LevelRewardType type)
    {
        int i = 0;
        List<int> result = new List<int>();
        foreach (LevelCap cap in Levels)
        {
            if (ContainsReward(cap, type))
            {
                result.Add(i);
            }
            i++;
        }

        return result.ToArray();
    }

    // Calculate level rewards and unlockables
    private static void LevelUp()
    {
        var newLevel = CurrentLevel;

        var rewards = GetRewards((LevelRewardType)Levels[newLevel].LevelRewardType);

        int money = 0;
        int tickets = 0;

        var levelRewards = new List<LevelReward>();
        // For each level reward the level will contain
        foreach (var reward in rewards)
        {
            LevelReward levelReward = new LevelReward();
            levelReward.LevelRewardType = reward;
            switch (levelReward.LevelRewardType)
            {
                case LevelRewardType.Money:
                    if (newLevel == 1)  // Give 1000 on level 1...
                    {
                        money = 1000;
                    }
                    else// otherwise level times 200
                    {
                        // CurrentLevel equals newLevel here; for example, level 4 gives 800.
                        money = (CurrentLevel * 200);
                    }
                    levelReward.RewardValue = money;
                    break;
                case LevelRewardType.Tickets:
                    tickets = 5;

                    levelReward.RewardValue = tickets;
                    break;

                case LevelRewardType.TrackBlock:
                    // Picks a random block code and a theme of 0 or 1, then adds 5 pieces to the
                    // owned entry with that code and type.
                    levelReward.TrackBlockSprite = RandomTrackBlockNum();
                    levelReward.TrackBlockType = RandomTrackTheme();
                    AddNewTrackBlock(levelReward.TrackBlockSprite, levelReward.TrackBlockType, 5);
                    break;
                case LevelRewardType.TrackSizeUpgrade:
                    // CheckClassLevels at the end of LevelUp recounts TrackEditorLevel from the
                    // unlock table, so that count is the value left afterwards.
                    TrackEditorLevel++;
                    break;
            }

            levelRewards.Add(levelReward);
        }

        // One currency call covers both amounts, and it is skipped when neither was granted.
        if (money != 0 || tickets != 0)
            RaceCentralClient.CurrencyApi.AddCurrency(money, tickets);

        // Recorded before the event is raised, so a CheckLevelProgression call made from a handler
        // does not enter LevelUp again.
        previousLevel = CurrentLevel;
        // Needs at least one subscriber; with none, invoking the null delegate throws.
        LevelUpEvent(levelRewards);
        // Handlers that keep the list must copy it, because it is emptied here.
        levelRewards.Clear();

        CheckClassLevels();
    }

    /// <summary>
    /// Only logs the time since the level loaded.
    /// </summary>
    private static void CurrencyCallback(Bellaria.Azure.Result<Player> result)
    {
        Debug.Log("test, timestamp: " + Time.timeSinceLevelLoad);
    }

    /// <summary>
    /// Classes other than Street, Rally and Race give 0.
    /// </summary>
    public static int GetClassLevel(CarClass paramCarClass)
    {
        int theClassLevel = 0;
        switch (paramCarClass)
        {
            case CarClass.Street:
                theClassLevel = StreetClassLevel;
                break;
            case CarClass.Rally:
                theClassLevel = RallyClassLevel;
                break;
            case CarClass.Race:
                theClassLevel = RaceClassLevel;
                break;
            default:
                break;
        }

        return theClassLevel;

    }

    /// <summary>
    /// Recomputes each class level as the number of unlock keys at or below CurrentLevel. For
    /// example, street keys 1, 2, 3, 4 and 8 at level 5 give 4.
    /// </summary>
    public static void CheckClassLevels()
    {
        StreetClassLevel = 0;
        RallyClassLevel = 0;
        RaceClassLevel = 0;
        TrackEditorLevel = 0;

        for (int i = 0; i <= CurrentLevel; i++)
        {
            if (ProgressionUnlocks.StreetClassUnlocks.ContainsKey(i))
            {
                StreetClassLevel++;
            }
            if (ProgressionUnlocks.RallyClassUnlocks.ContainsKey(i))
            {
                RallyClassLevel++;
            }
            if (ProgressionUnlocks.RaceClassUnlocks.ContainsKey(i))
            {
                RaceClassLevel++;
            }
            if (ProgressionUnlocks.TrackeditorClassUnlocks.ContainsKey(i))
            {
                TrackEditorLevel++;
            }
        }


    }

    /// <summary>
    /// Only raises counts of entries already in TrackeditorBlocks; an unknown code and type pair
    /// adds nothing and saves nothing. Player data is saved after each matching entry.
    /// </summary>
    public static void AddNewTrackBlock(int paramBlockNum, int paramBlockType, int paramNumOfPieces = 1)
    {
        for (int i = 0; i < TrackeditorBlocks.Count; i++)
        {
            if (TrackeditorBlocks[i].Code == paramBlockNum && TrackeditorBlocks[i].Type == paramBlockType)
            {
                TrackeditorBlocks[i].Own += paramNumOfPieces;
                DataUtils.SavePlayerData();
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so it is one past the last entry in
    /// USINGBLOCKS. The loop retries until the value is one that is listed.
    /// </summary>
    public static int RandomTrackBlockNum()
    {
        // The first and last entries of USINGBLOCKS act as the bounds, so they must be its
        // smallest and largest values for every entry to be drawable.
        bool isUsingBlock = false;
        int theRandomNum = 0;


        while (!isUsingBlock)
        {
            theRandomNum = UnityEngine.Random.Range(Constants.USINGBLOCKS[0], Constants.USINGBLOCKS[Constants.USINGBLOCKS.Length - 1] + 1);
            for (int i = 0; i < Constants.USINGBLOCKS.Length; i++)
            {
                if (Constants.USINGBLOCKS[i] == theRandomNum)
                {
                    isUsingBlock = true;
                }
            }
        }


        return theRandomNum;
    }
    public static int RandomTrackTheme()
    {
        // Yields 0 or 1, the asphalt and gravel types in DragHandeler.SetPrefab, and never 2, the
        // decoration type.
        int theRandomNum = UnityEngine.Random.Range(0, 2);

        return theRandomNum;
    }
}
