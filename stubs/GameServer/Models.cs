// Stand-in for the game server's data shapes: the JSON that the game's models in
// src/RaceCentral/Azure/Models read and write (PascalCase names, enums as numbers).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public enum CupCategory { Daily, ThreeDay, Custom }
    public enum CurrencyEarnedType { Reward, Purchase, VideoAd }
    public enum MailPreviewType { CupResult, Message, Challenge }
    public enum ScoreType { TimeAttack, Cup }
    public enum SortBy { Total, BestLap }
    public enum RewardTier { First, Second, Third, Fourth }

    public class PlayerCompact
    {
        public string UserId { get; set; }
        public string Nickname { get; set; }
        public int LeaguePoints { get; set; }
        public string FacebookId { get; set; }
        public string CountryCode { get; set; }
        public string AvatarCode { get; set; }
    }

    public class Player : PlayerCompact
    {
        public string ClanId { get; set; }
        public string DeviceId { get; set; }
        public int Coins { get; set; }
        public int Tickets { get; set; }
        public int Experience { get; set; }
        public string Email { get; set; }

        [JsonIgnore] public bool IsPublic;
        public bool ShouldSerializeCoins() { return !IsPublic; }
        public bool ShouldSerializeTickets() { return !IsPublic; }
        public bool ShouldSerializeExperience() { return !IsPublic; }

        /// <summary>What other players may see: the owned and private fields are left out.</summary>
        public Player Public()
        {
            return new Player { UserId = UserId, Nickname = Nickname, LeaguePoints = LeaguePoints, FacebookId = FacebookId,
                CountryCode = CountryCode, AvatarCode = AvatarCode, ClanId = ClanId, IsPublic = true };
        }
    }

    public class PlayerPublic : PlayerCompact
    {
        public ClanData ClanData { get; set; }
        public int CupsFinishedTotal { get; set; }
        public int Cup1stPlaces { get; set; }
        public int Cup2ndPlaces { get; set; }
        public int Cup3rdPlaces { get; set; }
        public int TimeAttacksTotal { get; set; }
        public int TimeAttackGoldTiers { get; set; }
        public int TimeAttackSilverTiers { get; set; }
        public int TimeAttackBronzeTiers { get; set; }
        public int TimeAttackConsolationTiers { get; set; }
    }

    public class LevelCap
    {
        public string Id { get; set; }
        public int Level { get; set; }
        public int LevelRewardType { get; set; }
        public int ExperienceNeeded { get; set; }
    }

    public class LoginPlayerResult
    {
        public Player Player { get; set; }
        public List<LevelCap> LevelCaps { get; set; }
        public List<int> LeagueRanks { get; set; }
    }

    public class Result
    {
        public bool Success { get; set; }
        public object Data { get; set; }
        public ErrorInfo Error { get; set; }
    }

    public class ErrorInfo
    {
        public string Message { get; set; }
    }

    public class CompactMapData
    {
        public string MapId { get; set; }
        public string Name { get; set; }
        public TimeSpan? LockTime { get; set; }
    }

    public class MapData : CompactMapData
    {
        public string BlockCharacters { get; set; }
        public string RotationCharacters { get; set; }
        public string TypeCharacters { get; set; }
        public string DecorationCharacters { get; set; }
        public float TargetTime { get; set; }
    }

    public class MapRating
    {
        public int YesVotes { get; set; }
        public int NoVotes { get; set; }
    }

    public class PlayerVote
    {
        public bool GivenVote { get; set; }
        public string MapId { get; set; }
    }

    public class MapPreview
    {
        public string MapId { get; set; }
        public float TargetTime { get; set; }
        public MapData MapData { get; set; }
        public Player Creator { get; set; }
        public MapRating MapRating { get; set; }
        public RewardTier? PlayerTier { get; set; }
    }

    public class CupMapPreview : MapPreview
    {
        public bool Completed { get; set; }
    }

    public class MapHighscore
    {
        public PlayerCompact Player { get; set; }
        public string HighscoreId { get; set; }
        public string MapId { get; set; }
        public string CupId { get; set; }
        public string CupPoolId { get; set; }
        public List<float> LapTimes { get; set; }
        public JObject VehicleData { get; set; }
        public ScoreType ScoreType { get; set; }

        [JsonIgnore] public float BestLap { get { return LapTimes != null && LapTimes.Count > 0 ? LapTimes.Min() : float.MaxValue; } }
        [JsonIgnore] public float Total { get { return LapTimes != null && LapTimes.Count > 0 ? LapTimes.Sum() : float.MaxValue; } }
        public float Key(SortBy sortBy) { return sortBy == SortBy.BestLap ? BestLap : Total; }
    }

    public class GhostCarData
    {
        public MapHighscore MapHighscore { get; set; }
        public string Version { get; set; }
        public string Data { get; set; }
        public ScoreType GhostType { get; set; }
    }

    public class ScoreFilter
    {
        public SortBy SortBy { get; set; }
        public int Limit { get; set; }
        public bool LeagueOnly { get; set; }
        public string[] FriendIds { get; set; }
    }

    /// <summary>CustomQuery&lt;T, Y&gt; and CustomQuery&lt;T, Y, Z&gt; of the game.</summary>
    public class Query<T, Y, Z>
    {
        public T FirstItem { get; set; }
        public Y SecondItem { get; set; }
        public Z ThirdItem { get; set; }
    }

    public class ScoreboardItem
    {
        public Player Player { get; set; }
        public int Score { get; set; }
    }

    public class ScoreResult
    {
        public int PlayerPosition { get; set; }
        public MapHighscore PlayerScore { get; set; }
        public List<MapHighscore> MapHighscores { get; set; }
    }

    public class TimeAttackScoreResult : ScoreResult
    {
        public RewardTier RewardTier { get; set; }
        public bool Improved { get; set; }
    }

    public class CupScoreResult : ScoreResult
    {
        public List<ScoreboardItem> ScoreboardItems { get; set; }
        public bool Improved { get; set; }
    }

    public class LeagueScore
    {
        public PlayerCompact Player { get; set; }
        public int LeaguePoints { get; set; }
        public int Top3Finishes { get; set; }
    }

    public class LeagueStatistics
    {
        public int CurrentPosition { get; set; }
        public List<LeagueScore> LeagueScores { get; set; }
    }

    public class CupPreview
    {
        public string CupId { get; set; }
        public string CupPoolId { get; set; }
        public string Name { get; set; }
        public bool Participated { get; set; }
        public int EntryFee { get; set; }
        public int[] CoinPrizes { get; set; }
        public int[] TicketPrizes { get; set; }
        public int[] LeaguePointPrizes { get; set; }
        public int[] ExperiencePrizes { get; set; }
        public CupCategory Category { get; set; }
        public List<CupMapPreview> CupMapPreviews { get; set; }
        public bool Expired { get; set; }
        public TimeSpan TimeLeft { get; set; }
    }

    public class CupData
    {
        public string CupId { get; set; }
        public string CupPoolId { get; set; }
        public string CupName { get; set; }
        public List<Player> Players { get; set; }
        public List<MapPreview> MapPreviews { get; set; }
    }

    public class PlayerGameData
    {
        public JObject DeviceInfo { get; set; }
        public string TicketId { get; set; }
        public string DataString { get; set; }
        public string SerializationVersion { get; set; }
        public TimeSpan TimeLeft { get; set; }
    }

    public class RewardData
    {
        public string RewardId { get; set; }
        public bool Claimed { get; set; }
        public int Coins { get; set; }
        public int LeaguePoints { get; set; }
        public int Experience { get; set; }
        /// <summary>Server-side only: tickets a cup prize adds on claim (RewardData has no such field).</summary>
        [JsonIgnore] public int Tickets { get; set; }
    }

    public class MailPreview
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public DateTime SendDate { get; set; }
        public MailPreviewType MailPreviewType { get; set; }
    }

    /// <summary>MessageData, CupResultData and ChallengeData of the game in one shape: a mail's
    /// answer carries the fields of its type only (the others stay null and are left out).</summary>
    public class MessageData
    {
        public string Id { get; set; }
        public Player Sender { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Data { get; set; }
        public CupData CupData { get; set; }
        public List<ScoreboardItem> Scoreboards { get; set; }
        public RewardData RewardData { get; set; }
        public Player Receiver { get; set; }
        public int? ChallengeObjective { get; set; }
        public MapHighscore MapHighscore { get; set; }
        public int? DeadlineInMinutes { get; set; }
    }

    public class ClanData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<Player> Players { get; set; }
        public int Score { get; set; }
    }
}
