using System;

/// <summary>
/// Reward kinds of a level, as the bits of LevelCap.LevelRewardType.
/// </summary>
[Flags]
public enum LevelRewardType
{
    Car = 1,
    Money = 2,
    TrackTheme = 4,
    TrackBlock = 8,
    TrackSizeUpgrade = 16,
    Tickets = 32
}

/// <summary>
/// One reward given on a level-up.
/// </summary>
public class LevelReward
{
    public LevelRewardType LevelRewardType;
    public int RewardValue;
    public int TrackBlockSprite;
    public int TrackBlockType;
}
