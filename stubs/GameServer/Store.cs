// Stand-in for the game server's state and rules: players, maps, highscores, ghosts, ratings,
// leagues, cups, mail, clans and backups, all kept in memory and computed from what the game sends.
// ServerData.json (shipped beside this file) holds its data: the level table, league ranks, the
// time-attack tier rule's factors and rewards, the cup kinds and the community maps it starts with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public class ApiException : Exception
    {
        public readonly int Status;
        public ApiException(int status, string message) : base(message) { Status = status; }
    }

    public class ServerData
    {
        public Player NewPlayer;
        public List<LevelCap> LevelCaps;
        public List<int> LeagueRanks;
        public float[] TierFactors;
        public List<RewardData> TierRewards;
        public int CupPoolSize;
        public int MapLockHours = 24;
        public int BackupHours = 24;
        public List<CupKind> Cups;
        public List<MapData> Maps;
    }

    public class CupKind
    {
        public string Name;
        public CupCategory Category;
        public int Hours, EntryFee, MapCount;
        public int[] CoinPrizes, TicketPrizes, LeaguePointPrizes, ExperiencePrizes;
    }

    public class Store
    {
        class MapEntry { public MapData Map; public string CreatorId; public DateTime Created; public Dictionary<string, bool> Votes = new Dictionary<string, bool>(); }
        class Score { public MapHighscore H; public string UserId; public GhostCarData Ghost; public bool GhostPending; }
        class Pool { public string Id; public List<string> Players = new List<string>(); }
        class Cup { public string Id; public CupKind Kind; public DateTime Ends; public List<string> MapIds; public List<Pool> Pools = new List<Pool>(); public bool Ended; }
        class Mail { public string OwnerId; public MailPreview Preview; public MessageData Body; public bool Earned, Accepted, Closed; public DateTime AcceptedAt; }
        class Stats { public int Cups, First, Second, Third; }
        class Saved { public PlayerGameData Data; public DateTime Ends; }

        public readonly ServerData Data;
        /// <summary>Server-to-client push: user id, hub method, arguments.</summary>
        public Action<string, string, object[]> Push = delegate { };

        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        readonly Dictionary<string, Stats> stats = new Dictionary<string, Stats>();
        readonly List<MapEntry> maps = new List<MapEntry>();
        readonly List<Score> scores = new List<Score>();
        readonly List<Cup> cups = new List<Cup>();
        readonly List<Mail> mails = new List<Mail>();
        readonly List<ClanData> clans = new List<ClanData>();
        readonly Dictionary<string, Saved> backups = new Dictionary<string, Saved>();
        readonly Random random = new Random();
        int lastId;

        public Store()
        {
            using (var stream = typeof(Store).Assembly.GetManifestResourceStream("GameServer.ServerData.json"))
                Data = JsonConvert.DeserializeObject<ServerData>(new StreamReader(stream).ReadToEnd());
            var crew = NewPlayer("server:trackcrew", null);
            crew.Nickname = "Track Crew";
            foreach (var m in Data.Maps)
            {
                m.MapId = NewId("map");
                maps.Add(new MapEntry { Map = m, CreatorId = crew.UserId, Created = DateTime.UtcNow.AddDays(-1) });
            }
            foreach (var kind in Data.Cups) StartCup(kind);
        }

        static DateTime Now { get { return DateTime.UtcNow; } }
        string NewId(string kind) { return kind + "-" + (++lastId); }
        static ApiException Fail(int status, string message) { return new ApiException(status, message); }
        static void Require(bool ok, string message) { if (!ok) throw Fail(400, message); }

        // ---------------------------------------------------------------- players

        Player NewPlayer(string userId, string deviceId)
        {
            var p = new Player { UserId = userId, DeviceId = deviceId, Nickname = "Driver" + players.Count,
                Coins = Data.NewPlayer.Coins, Tickets = Data.NewPlayer.Tickets };
            players[userId] = p;
            stats[userId] = new Stats();
            return p;
        }

        /// <summary>POST /login/device: the device's user (made on first sign-in) and a new token.</summary>
        public object SignIn(string deviceId)
        {
            Require(!string.IsNullOrEmpty(deviceId), "deviceId missing");
            string userId = "device:" + deviceId;
            if (!players.ContainsKey(userId)) NewPlayer(userId, deviceId);
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = userId;
            return new { user = new { userId = userId }, authenticationToken = token };
        }

        public string UserOf(string token)
        {
            string userId;
            return token != null && tokens.TryGetValue(token, out userId) ? userId : null;
        }

        Player P(string userId)
        {
            Player p;
            if (userId == null || !players.TryGetValue(userId, out p)) throw Fail(404, "Player not found");
            return p;
        }

        public static string ResultJson(Player p, string error = null)
        {
            var r = error == null ? new Result { Success = true, Data = p } : new Result { Success = false, Error = new ErrorInfo { Message = error } };
            return ServerHost.Json(r);
        }

        void Changed(Player p) { Push(p.UserId, "updatePlayer", new object[] { ResultJson(p) }); }

        public LoginPlayerResult Login(string me)
        {
            return new LoginPlayerResult { Player = P(me), LevelCaps = Data.LevelCaps, LeagueRanks = Data.LeagueRanks };
        }

        /// <summary>Only the public profile fields are the player's to change; currencies stay the server's.</summary>
        public Player UpdatePlayer(string me, Player sent)
        {
            Require(sent != null, "player missing");
            var p = P(me);
            p.Nickname = sent.Nickname ?? p.Nickname;
            p.AvatarCode = sent.AvatarCode;
            p.CountryCode = sent.CountryCode ?? p.CountryCode;
            p.FacebookId = sent.FacebookId;
            p.Email = sent.Email ?? p.Email;
            return p;
        }

        public PlayerPublic GamerCard(string userId)
        {
            var p = P(userId);
            var s = stats[userId];
            var tiers = scores.Where(x => x.UserId == userId && x.H.ScoreType == ScoreType.TimeAttack)
                .Select(x => TierOf(x.H.BestLap, Map(x.H.MapId).Map.TargetTime)).ToList();
            return new PlayerPublic { UserId = p.UserId, Nickname = p.Nickname, LeaguePoints = p.LeaguePoints, FacebookId = p.FacebookId,
                CountryCode = p.CountryCode, AvatarCode = p.AvatarCode, ClanData = p.ClanId == null ? null : ClanOut(Clan(p.ClanId)),
                CupsFinishedTotal = s.Cups, Cup1stPlaces = s.First, Cup2ndPlaces = s.Second, Cup3rdPlaces = s.Third,
                TimeAttacksTotal = tiers.Count, TimeAttackGoldTiers = tiers.Count(t => t == RewardTier.First),
                TimeAttackSilverTiers = tiers.Count(t => t == RewardTier.Second), TimeAttackBronzeTiers = tiers.Count(t => t == RewardTier.Third),
                TimeAttackConsolationTiers = tiers.Count(t => t == RewardTier.Fourth) };
        }

        public List<Player> Search(string userName)
        {
            Require(!string.IsNullOrEmpty(userName), "userName missing");
            return players.Values.Where(p => p.DeviceId != null && p.Nickname.IndexOf(userName, StringComparison.OrdinalIgnoreCase) >= 0)
                .Take(20).Select(p => p.Public()).ToList();
        }

        // ---------------------------------------------------------------- currency (hub methods)

        /// <summary>Spends coins and tickets; a spend past the balance is refused and changes nothing.</summary>
        public string UseCurrency(string me, int coins, int tickets)
        {
            var p = P(me);
            string error = coins < 0 || tickets < 0 ? "Invalid amount!" : p.Coins < coins ? "Not enough coins!" : p.Tickets < tickets ? "Not enough tickets!" : null;
            if (error != null) return ResultJson(p, error);
            p.Coins -= coins;
            p.Tickets -= tickets;
            Changed(p);
            return ResultJson(p);
        }

        /// <summary>Credits currency the game earned (level rewards, tutorial, shop, ads: CurrencyEarnedType).</summary>
        public string ReclaimCurrency(string me, int coins, int tickets, CurrencyEarnedType type)
        {
            var p = P(me);
            if (coins < 0 || tickets < 0) return ResultJson(p, "Invalid amount!");
            p.Coins += coins;
            p.Tickets += tickets;
            Changed(p);
            return ResultJson(p);
        }

        public string CheatCurrency(string me, int coins, int tickets)
        {
            var p = P(me);
            p.Coins = Math.Max(0, p.Coins + coins);
            p.Tickets = Math.Max(0, p.Tickets + tickets);
            Changed(p);
            return ResultJson(p);
        }

        /// <summary>Adds experience; the level follows from the level table (the game claims the level
        /// rewards itself through ReclaimCurrency, so none are credited here).</summary>
        public string CheatExperience(string me, int experience)
        {
            var p = P(me);
            p.Experience = Math.Max(0, p.Experience + experience);
            Changed(p);
            return ResultJson(p);
        }

        public string ResetStats(string me)
        {
            var p = P(me);
            p.Coins = Data.NewPlayer.Coins;
            p.Tickets = Data.NewPlayer.Tickets;
            p.Experience = 0;
            p.LeaguePoints = 0;
            stats[me] = new Stats();
            Changed(p);
            return ResultJson(p);
        }

        void Reward(Player p, RewardData r)
        {
            p.Coins += r.Coins;
            p.Tickets += r.Tickets;
            p.Experience += r.Experience;
            p.LeaguePoints += r.LeaguePoints;
            Changed(p);
        }

        // ---------------------------------------------------------------- maps and ratings

        MapEntry Map(string mapId)
        {
            var m = maps.FirstOrDefault(x => x.Map.MapId == mapId);
            if (m == null) throw Fail(404, "Map not found");
            return m;
        }

        TimeSpan? LockLeft(MapEntry m)
        {
            var left = m.Created.AddHours(Data.MapLockHours) - Now;
            return left > TimeSpan.Zero ? left : (TimeSpan?)null;
        }

        MapData MapOut(MapEntry m)
        {
            var d = m.Map;
            return new MapData { MapId = d.MapId, Name = d.Name, LockTime = LockLeft(m), BlockCharacters = d.BlockCharacters, RotationCharacters = d.RotationCharacters,
                TypeCharacters = d.TypeCharacters, DecorationCharacters = d.DecorationCharacters, TargetTime = d.TargetTime };
        }

        MapRating Rating(MapEntry m)
        {
            return new MapRating { YesVotes = m.Votes.Values.Count(v => v), NoVotes = m.Votes.Values.Count(v => !v) };
        }

        T PreviewOut<T>(string me, MapEntry m) where T : MapPreview, new()
        {
            var best = scores.FirstOrDefault(x => x.UserId == me && x.H.MapId == m.Map.MapId && x.H.ScoreType == ScoreType.TimeAttack);
            return new T { MapId = m.Map.MapId, TargetTime = m.Map.TargetTime, MapData = MapOut(m), Creator = P(m.CreatorId).Public(),
                MapRating = Rating(m), PlayerTier = best == null ? (RewardTier?)null : TierOf(best.H.BestLap, m.Map.TargetTime) };
        }

        /// <summary>POST map/: a new map (no MapId) or its creator's update of an unlocked one, with the
        /// creator's first time-attack score and ghost. The target time is that run's best lap.</summary>
        public MapData SendMap(string me, Query<MapData, MapHighscore, GhostCarData> q)
        {
            var d = q == null ? null : q.FirstItem;
            Require(d != null && !string.IsNullOrEmpty(d.Name) && !string.IsNullOrEmpty(d.BlockCharacters) && !string.IsNullOrEmpty(d.RotationCharacters)
                && !string.IsNullOrEmpty(d.TypeCharacters) && !string.IsNullOrEmpty(d.DecorationCharacters), "map data missing");
            Require(q.SecondItem != null && q.SecondItem.LapTimes != null && q.SecondItem.LapTimes.Count > 0, "lap times missing");
            Require(q.ThirdItem != null && !string.IsNullOrEmpty(q.ThirdItem.Data) && !string.IsNullOrEmpty(q.ThirdItem.Version), "ghost missing");
            MapEntry m;
            if (string.IsNullOrEmpty(d.MapId))
            {
                m = new MapEntry { CreatorId = me };
                d.MapId = NewId("map");
                maps.Add(m);
            }
            else
            {
                m = Map(d.MapId);
                if (m.CreatorId != me) throw Fail(403, "Not your map");
                if (LockLeft(m) != null) throw Fail(409, "Map is locked");
                scores.RemoveAll(x => x.H.MapId == d.MapId && x.H.ScoreType == ScoreType.TimeAttack);
            }
            d.TargetTime = q.SecondItem.LapTimes.Min();
            m.Map = d;
            m.Created = Now;
            var h = q.SecondItem;
            h.MapId = d.MapId;
            h.ScoreType = ScoreType.TimeAttack;
            h.HighscoreId = NewId("score");
            var ghost = q.ThirdItem;
            ghost.GhostType = ScoreType.TimeAttack;
            scores.Add(new Score { H = h, UserId = me, Ghost = ghost });
            return MapOut(m);
        }

        public MapData GetMap(string mapId) { return MapOut(Map(mapId)); }

        public CompactMapData GetCompact(string mapId)
        {
            var m = Map(mapId);
            return new CompactMapData { MapId = mapId, Name = m.Map.Name, LockTime = LockLeft(m) };
        }

        public MapPreview Preview(string me, string mapId) { return PreviewOut<MapPreview>(me, Map(mapId)); }

        /// <summary>count maps in random order; excludePlayed leaves out maps the player has a time-attack score on.</summary>
        public List<MapPreview> Previews(string me, int count, bool excludePlayed)
        {
            return maps.Where(m => !excludePlayed || !scores.Any(x => x.UserId == me && x.H.MapId == m.Map.MapId && x.H.ScoreType == ScoreType.TimeAttack))
                .OrderBy(m => random.Next()).Take(count).Select(m => PreviewOut<MapPreview>(me, m)).ToList();
        }

        public MapRating GetRating(string mapId) { return Rating(Map(mapId)); }

        /// <summary>One vote per player and map; a later vote replaces the earlier one.</summary>
        public MapRating Vote(string me, PlayerVote v)
        {
            Require(v != null, "vote missing");
            var m = Map(v.MapId);
            m.Votes[me] = v.GivenVote;
            return Rating(m);
        }

        // ---------------------------------------------------------------- highscores and ghosts

        /// <summary>The reward-tier rule, the game's own (HighscoreDialog.GetCurrentRewardTier): the first
        /// factor f of TierFactors (1, 1.15, 1.25) with bestLap &lt; targetTime * f gives First, Second,
        /// Third; a lap slower than all of them gives Fourth.</summary>
        public RewardTier TierOf(float bestLap, float targetTime)
        {
            int i = 0;
            while (i < Data.TierFactors.Length && !(bestLap < targetTime * Data.TierFactors[i])) i++;
            return (RewardTier)i;
        }

        MapHighscore Out(Score s)
        {
            var h = s.H;
            var p = P(s.UserId);
            return new MapHighscore { Player = new PlayerCompact { UserId = p.UserId, Nickname = p.Nickname, LeaguePoints = p.LeaguePoints, FacebookId = p.FacebookId,
                CountryCode = p.CountryCode, AvatarCode = p.AvatarCode }, HighscoreId = h.HighscoreId, MapId = h.MapId, CupId = h.CupId,
                CupPoolId = h.CupPoolId, LapTimes = h.LapTimes, VehicleData = h.VehicleData, ScoreType = h.ScoreType };
        }

        List<Score> Board(string mapId, ScoreType type, string cupId, string poolId, SortBy sortBy)
        {
            return scores.Where(x => x.H.MapId == mapId && x.H.ScoreType == type && (cupId == null || x.H.CupId == cupId) && (poolId == null || x.H.CupPoolId == poolId))
                .OrderBy(x => x.H.Key(sortBy)).ToList();
        }

        T Answer<T>(string me, List<Score> board, int limit) where T : ScoreResult, new()
        {
            var mine = board.FirstOrDefault(x => x.UserId == me);
            return new T { PlayerPosition = board.IndexOf(mine), PlayerScore = mine == null ? null : Out(mine),
                MapHighscores = board.Take(limit > 0 ? limit : board.Count).Select(Out).ToList() };
        }

        /// <summary>POST map/highscore/: keeps the player's best run per board (time attack: per map; cup:
        /// per map and pool) by the filter's SortBy. A time-attack tier better than the one held before
        /// pays that tier's reward (TierRewards, the amounts the game's result panel shows).</summary>
        public ScoreResult PostScore(string me, Query<MapHighscore, ScoreFilter, object> q)
        {
            var h = q == null ? null : q.FirstItem;
            Require(h != null && h.LapTimes != null && h.LapTimes.Count > 0, "lap times missing");
            var filter = q.SecondItem ?? new ScoreFilter { Limit = 10 };
            var m = Map(h.MapId);
            string cupId = null, poolId = null;
            if (h.ScoreType == ScoreType.Cup)
            {
                var cup = CupById(h.CupId);
                if (cup.Ended) throw Fail(409, "Cup has ended");
                if (!cup.Pools.Any(x => x.Id == h.CupPoolId && x.Players.Contains(me))) throw Fail(403, "Not in this cup");
                Require(cup.MapIds.Contains(h.MapId), "Map is not in this cup");
                cupId = h.CupId;
                poolId = h.CupPoolId;
            }
            var board = Board(h.MapId, h.ScoreType, cupId, poolId, filter.SortBy);
            var old = board.FirstOrDefault(x => x.UserId == me);
            bool improved = old == null || h.Key(filter.SortBy) < old.H.Key(filter.SortBy);
            RewardTier? oldTier = old == null ? (RewardTier?)null : TierOf(old.H.BestLap, m.Map.TargetTime);
            if (improved)
            {
                if (old == null) scores.Add(old = new Score { UserId = me, H = new MapHighscore { HighscoreId = NewId("score"), MapId = h.MapId, ScoreType = h.ScoreType, CupId = cupId, CupPoolId = poolId } });
                old.H.LapTimes = h.LapTimes;
                old.H.VehicleData = h.VehicleData;
                old.GhostPending = true;
                board = Board(h.MapId, h.ScoreType, cupId, poolId, filter.SortBy);
            }
            board = Filtered(me, board, filter.LeagueOnly, filter.FriendIds);
            if (h.ScoreType == ScoreType.Cup)
            {
                var cupAnswer = Answer<CupScoreResult>(me, board, filter.Limit);
                cupAnswer.Improved = improved;
                cupAnswer.ScoreboardItems = Standings(CupById(cupId), poolId);
                return cupAnswer;
            }
            var tier = TierOf(old.H.BestLap, m.Map.TargetTime);
            if (oldTier == null || tier < oldTier) Reward(P(me), Data.TierRewards[(int)tier]);
            CheckChallenges(me, h);
            var answer = Answer<TimeAttackScoreResult>(me, board, filter.Limit);
            answer.RewardTier = tier;
            answer.Improved = improved;
            return answer;
        }

        List<Score> Filtered(string me, List<Score> board, bool leagueOnly, IEnumerable<string> friendIds)
        {
            int league = LeagueOf(P(me).LeaguePoints);
            var friends = friendIds == null ? null : new HashSet<string>(friendIds.Where(x => x.Length > 0));
            return board.Where(x => (!leagueOnly || LeagueOf(P(x.UserId).LeaguePoints) == league)
                && (friends == null || friends.Contains(P(x.UserId).FacebookId ?? ""))).ToList();
        }

        /// <summary>GET map/highscore/: the time-attack board of a map, or with cupId the cup board (of
        /// one pool with cupPoolId); leagueFilter keeps the requester's league, friendIds (Facebook ids,
        /// comma separated) those players.</summary>
        public ScoreResult GetScores(string me, string mapId, int limit, SortBy sortBy, string cupId, string poolId, bool leagueOnly, string friendIds)
        {
            Require(!string.IsNullOrEmpty(mapId), "mapId missing");
            Map(mapId);
            var board = Board(mapId, cupId == null ? ScoreType.TimeAttack : ScoreType.Cup, cupId, cupId == null ? null : poolId, sortBy);
            return Answer<ScoreResult>(me, Filtered(me, board, leagueOnly, friendIds == null ? null : friendIds.Split(',')), limit);
        }

        /// <summary>POST ghost/: a ghost is kept once for each new or improved score (the run that set it).</summary>
        public string PostGhost(string me, GhostCarData g)
        {
            Require(g != null && g.MapHighscore != null && g.Data != null && g.Data.Length >= 5 && !string.IsNullOrEmpty(g.Version), "ghost data missing");
            var s = scores.FirstOrDefault(x => x.H.HighscoreId == g.MapHighscore.HighscoreId);
            if (s == null) throw Fail(404, "Highscore not found");
            if (s.UserId != me) throw Fail(403, "Not your highscore");
            if (s.GhostPending || s.Ghost == null)
            {
                s.Ghost = new GhostCarData { Data = g.Data, Version = g.Version, GhostType = s.H.ScoreType };
                s.GhostPending = false;
            }
            return s.H.HighscoreId;
        }

        GhostCarData GhostOut(Score s)
        {
            if (s == null) throw Fail(404, "No ghost found");
            return new GhostCarData { MapHighscore = Out(s), Version = s.Ghost.Version, Data = s.Ghost.Data, GhostType = s.Ghost.GhostType };
        }

        List<Score> Ghosts(string mapId, ScoreType type, string poolId, SortBy sortBy)
        {
            return Board(mapId, type, null, poolId, sortBy).Where(x => x.Ghost != null).ToList();
        }

        /// <summary>The ghost to beat: the slowest one still faster than the player's best lap; the
        /// fastest one when the player has no score or none is faster.</summary>
        public GhostCarData TargetGhost(string me, string mapId)
        {
            var ghosts = Ghosts(mapId, ScoreType.TimeAttack, null, SortBy.BestLap);
            var mine = scores.FirstOrDefault(x => x.UserId == me && x.H.MapId == mapId && x.H.ScoreType == ScoreType.TimeAttack);
            var ahead = mine == null ? null : ghosts.LastOrDefault(x => x.H.BestLap < mine.H.BestLap);
            return GhostOut(ahead ?? ghosts.FirstOrDefault());
        }

        public GhostCarData GlobalGhost(string mapId) { return GhostOut(Ghosts(mapId, ScoreType.TimeAttack, null, SortBy.BestLap).FirstOrDefault()); }

        public GhostCarData CupGhost(string mapId, string poolId) { return GhostOut(Ghosts(mapId, ScoreType.Cup, poolId, SortBy.Total).FirstOrDefault()); }

        public GhostCarData GhostOf(string highscoreId) { return GhostOut(scores.FirstOrDefault(x => x.H.HighscoreId == highscoreId && x.Ghost != null)); }

        // ---------------------------------------------------------------- leagues

        /// <summary>League index: the last LeagueRanks entry (lowest points of a league) the points reach.</summary>
        public int LeagueOf(int points) { return Math.Max(0, Data.LeagueRanks.FindLastIndex(r => points >= r)); }

        public LeagueStatistics LeagueStats(string userId)
        {
            var league = LeagueOf(P(userId).LeaguePoints);
            var list = players.Values.Where(p => p.DeviceId != null && LeagueOf(p.LeaguePoints) == league).OrderByDescending(p => p.LeaguePoints).ToList();
            return new LeagueStatistics { CurrentPosition = list.FindIndex(p => p.UserId == userId), LeagueScores = list.Select(p => new LeagueScore {
                Player = p.Public(), LeaguePoints = p.LeaguePoints, Top3Finishes = stats[p.UserId].First + stats[p.UserId].Second + stats[p.UserId].Third }).ToList() };
        }

        public int LeagueRank(string me) { return LeagueOf(P(me).LeaguePoints); }

        // ---------------------------------------------------------------- cups

        void StartCup(CupKind kind)
        {
            var order = kind.Category == CupCategory.Custom ? maps.OrderByDescending(m => m.Created) : maps.OrderBy(m => random.Next());
            var cup = new Cup { Id = NewId("cup"), Kind = kind, Ends = Now.AddHours(kind.Hours), MapIds = order.Take(kind.MapCount).Select(m => m.Map.MapId).ToList() };
            cup.Pools.Add(new Pool { Id = NewId("pool") });
            cups.Add(cup);
        }

        Cup CupById(string cupId)
        {
            var cup = cups.FirstOrDefault(c => c.Id == cupId);
            if (cup == null) throw Fail(404, "Cup not found");
            return cup;
        }

        Pool PoolOf(Cup cup, string me) { return cup.Pools.FirstOrDefault(p => p.Players.Contains(me)); }

        Pool OpenPool(Cup cup)
        {
            var pool = cup.Pools.FirstOrDefault(p => p.Players.Count < Data.CupPoolSize);
            if (pool == null) cup.Pools.Add(pool = new Pool { Id = NewId("pool") });
            return pool;
        }

        public List<CupPreview> CupList(string me)
        {
            return cups.Where(c => !c.Ended).Select(c =>
            {
                var pool = PoolOf(c, me);
                var left = c.Ends - Now;
                return new CupPreview { CupId = c.Id, CupPoolId = (pool ?? OpenPool(c)).Id, Name = c.Kind.Name, Participated = pool != null,
                    EntryFee = c.Kind.EntryFee, CoinPrizes = c.Kind.CoinPrizes, TicketPrizes = c.Kind.TicketPrizes, LeaguePointPrizes = c.Kind.LeaguePointPrizes,
                    ExperiencePrizes = c.Kind.ExperiencePrizes, Category = c.Kind.Category, Expired = false, TimeLeft = left > TimeSpan.Zero ? left : TimeSpan.Zero,
                    CupMapPreviews = c.MapIds.Select(id =>
                    {
                        var preview = PreviewOut<CupMapPreview>(me, Map(id));
                        preview.Completed = pool != null && scores.Any(x => x.UserId == me && x.H.MapId == id && x.H.CupPoolId == pool.Id);
                        return preview;
                    }).ToList() };
            }).ToList();
        }

        CupData CupOut(string me, Cup cup, Pool pool)
        {
            return new CupData { CupId = cup.Id, CupPoolId = pool.Id, CupName = cup.Kind.Name, Players = pool.Players.Select(id => P(id).Public()).ToList(),
                MapPreviews = cup.MapIds.Select(id => PreviewOut<MapPreview>(me, Map(id))).ToList() };
        }

        /// <summary>Joining charges the cup's entry fee in tickets (refused past the balance).</summary>
        public CupData JoinCup(string me, CupData sent)
        {
            Require(sent != null, "cup missing");
            var cup = CupById(sent.CupId);
            if (cup.Ended) throw Fail(409, "Cup has ended");
            var pool = PoolOf(cup, me);
            if (pool == null)
            {
                var p = P(me);
                if (p.Tickets < cup.Kind.EntryFee) throw Fail(409, "Not enough tickets!");
                p.Tickets -= cup.Kind.EntryFee;
                (pool = OpenPool(cup)).Players.Add(me);
                Changed(p);
            }
            return CupOut(me, cup, pool);
        }

        /// <summary>Leaving keeps no fee back; the player is no longer ranked when the cup ends.</summary>
        public CupData LeaveCup(string me, CupData sent)
        {
            Require(sent != null, "cup missing");
            var cup = CupById(sent.CupId);
            var pool = PoolOf(cup, me);
            if (pool == null) throw Fail(409, "Not in this cup");
            pool.Players.Remove(me);
            return CupOut(me, cup, pool);
        }

        /// <summary>Race points, the game's rule (HighscoreDialog.GetRacePoints): place 1 gets 10, place n
        /// gets 11 - n, none below 0.</summary>
        static int RacePoints(int place) { return Math.Max(0, 11 - place); }

        /// <summary>A pool's standings: on each cup map its members' runs ranked by total time give race
        /// points; the sum is the score, highest first.</summary>
        List<ScoreboardItem> Standings(Cup cup, string poolId)
        {
            var pool = cup.Pools.First(p => p.Id == poolId);
            var points = pool.Players.ToDictionary(id => id, id => 0);
            foreach (var mapId in cup.MapIds)
            {
                var ranked = Board(mapId, ScoreType.Cup, cup.Id, poolId, SortBy.Total).Where(x => points.ContainsKey(x.UserId)).ToList();
                for (int i = 0; i < ranked.Count; i++) points[ranked[i].UserId] += RacePoints(i + 1);
            }
            return pool.Players.OrderByDescending(id => points[id]).Select(id => new ScoreboardItem { Player = P(id).Public(), Score = points[id] }).ToList();
        }

        public List<ScoreboardItem> Scoreboards(string poolId)
        {
            var cup = cups.FirstOrDefault(c => c.Pools.Any(p => p.Id == poolId));
            if (cup == null) throw Fail(404, "Cup pool not found");
            return Standings(cup, poolId);
        }

        /// <summary>Ends a cup: each pool's members are ranked, mailed a CupResult with the prizes of
        /// their place (unclaimed), told cupEnded, updateCups and messageReceived; a new cup of the same
        /// kind starts.</summary>
        public string EndCup(string cupId)
        {
            var cup = CupById(cupId);
            if (cup.Ended) throw Fail(409, "Cup has ended");
            cup.Ended = true;
            foreach (var pool in cup.Pools)
            {
                var standings = Standings(cup, pool.Id);
                for (int place = 0; place < standings.Count; place++)
                {
                    var p = P(standings[place].Player.UserId);
                    var k = cup.Kind;
                    var reward = new RewardData { RewardId = NewId("reward"), Coins = Prize(k.CoinPrizes, place), Tickets = Prize(k.TicketPrizes, place),
                        LeaguePoints = Prize(k.LeaguePointPrizes, place), Experience = Prize(k.ExperiencePrizes, place) };
                    var s = stats[p.UserId];
                    if (scores.Any(x => x.UserId == p.UserId && x.H.CupPoolId == pool.Id))
                    {
                        s.Cups++;
                        if (place == 0) s.First++;
                        if (place == 1) s.Second++;
                        if (place == 2) s.Third++;
                    }
                    AddMail(p.UserId, MailPreviewType.CupResult, k.Name + " results", true, new MessageData { Content = "You finished " + (place + 1) + ". in " + k.Name,
                        CupData = CupOut(p.UserId, cup, pool), Scoreboards = standings, RewardData = reward });
                    Push(p.UserId, "cupEnded", new object[0]);
                    Push(p.UserId, "updateCups", new object[] { ResultJson(p) });
                    Push(p.UserId, "messageReceived", new object[0]);
                }
            }
            StartCup(cup.Kind);
            return cups.Last().Id;
        }

        static int Prize(int[] prizes, int place) { return prizes != null && place < prizes.Length ? prizes[place] : 0; }

        /// <summary>Runs every second: ends cups whose time is over and closes challenges past their deadline.</summary>
        public void Tick()
        {
            foreach (var cup in cups.Where(c => !c.Ended && c.Ends <= Now).ToList()) EndCup(cup.Id);
            foreach (var mail in mails.Where(x => x.Preview.MailPreviewType == MailPreviewType.Challenge && !x.Earned && !x.Closed
                && x.Body.DeadlineInMinutes != null && (x.Accepted ? x.AcceptedAt : x.Preview.SendDate).AddMinutes(x.Body.DeadlineInMinutes.Value) <= Now).ToList())
            {
                mail.Closed = true;
                var sender = mail.Body.Sender.UserId;
                AddMail(sender, MailPreviewType.Message, mail.Accepted ? "Challenge won" : "Challenge not accepted", true,
                    new MessageData { Content = mail.Body.Receiver.Nickname + (mail.Accepted ? " did not beat your time" : " did not accept your challenge"),
                        RewardData = new RewardData { RewardId = NewId("reward"), Coins = mail.Body.RewardData.Coins } });
                Push(sender, "messageReceived", new object[0]);
            }
        }

        // ---------------------------------------------------------------- mail

        Mail AddMail(string owner, MailPreviewType type, string title, bool earned, MessageData body)
        {
            var mail = new Mail { OwnerId = owner, Earned = earned, Body = body, Preview = new MailPreview { Id = NewId("mail"), Title = title, SendDate = Now, MailPreviewType = type } };
            body.Id = mail.Preview.Id;
            body.Title = title;
            mails.Add(mail);
            return mail;
        }

        Mail MailOf(string me, string mailId)
        {
            var mail = mails.FirstOrDefault(x => x.OwnerId == me && x.Preview.Id == mailId);
            if (mail == null) throw Fail(404, "Mail not found");
            return mail;
        }

        public List<MailPreview> MailList(string me)
        {
            return mails.Where(x => x.OwnerId == me).Select(x => x.Preview).OrderByDescending(x => x.SendDate).ToList();
        }

        /// <summary>GET player/mailbox/?mailId: the mail's body (CupResultData, MessageData or ChallengeData by its type).</summary>
        public MessageData MailBody(string me, string mailId) { return MailOf(me, mailId).Body; }

        public MessageData CupResult(string me, string mailId)
        {
            var mail = MailOf(me, mailId);
            if (mail.Preview.MailPreviewType != MailPreviewType.CupResult) throw Fail(404, "Not a cup result");
            return mail.Body;
        }

        /// <summary>Adds a mail's reward once: coins, league points, experience (and a cup prize's tickets).</summary>
        public RewardData ClaimReward(string me, RewardData sent)
        {
            Require(sent != null, "reward missing");
            var mail = mails.FirstOrDefault(x => x.OwnerId == me && x.Body.RewardData != null && x.Body.RewardData.RewardId == sent.RewardId);
            if (mail == null) throw Fail(404, "Reward not found");
            var reward = mail.Body.RewardData;
            if (!mail.Earned) throw Fail(409, "Reward not earned yet");
            if (reward.Claimed) throw Fail(409, "Reward already claimed");
            reward.Claimed = true;
            Reward(P(me), reward);
            return reward;
        }

        /// <summary>The sender bets coins (charged now) that the receiver can't beat the sent score on its map.</summary>
        public MessageData SendChallenge(string me, MessageData c)
        {
            Require(c != null && c.Receiver != null && c.RewardData != null && c.RewardData.Coins >= 0, "challenge missing");
            Require(c.MapHighscore != null && c.MapHighscore.LapTimes != null && c.MapHighscore.LapTimes.Count > 0, "score missing");
            Map(c.MapHighscore.MapId);
            var sender = P(me);
            var receiver = P(c.Receiver.UserId);
            Require(receiver != sender, "Can't challenge yourself");
            if (sender.Coins < c.RewardData.Coins) throw Fail(409, "Not enough coins!");
            sender.Coins -= c.RewardData.Coins;
            Changed(sender);
            var mail = AddMail(receiver.UserId, MailPreviewType.Challenge, "Challenge from " + sender.Nickname, false, new MessageData { Sender = sender.Public(),
                Receiver = receiver.Public(), Content = c.Content, Data = c.Data, ChallengeObjective = c.ChallengeObjective, MapHighscore = c.MapHighscore,
                DeadlineInMinutes = c.DeadlineInMinutes, RewardData = new RewardData { RewardId = NewId("reward"), Coins = c.RewardData.Coins } });
            Push(receiver.UserId, "messageReceived", new object[0]);
            return mail.Body;
        }

        /// <summary>The receiver matches the bet; beating the score's best lap on that map in time attack
        /// (before the deadline) earns both bets, else they go to the sender when the deadline passes.</summary>
        public MessageData AcceptChallenge(string me, MessageData c)
        {
            Require(c != null, "challenge missing");
            var mail = MailOf(me, c.Id);
            if (mail.Preview.MailPreviewType != MailPreviewType.Challenge) throw Fail(404, "Not a challenge");
            if (mail.Closed) throw Fail(409, "Challenge is over");
            if (!mail.Accepted)
            {
                var p = P(me);
                int bet = mail.Body.RewardData.Coins;
                if (p.Coins < bet) throw Fail(409, "Not enough coins!");
                p.Coins -= bet;
                mail.Body.RewardData.Coins = 2 * bet;
                mail.Accepted = true;
                mail.AcceptedAt = Now;
                Changed(p);
            }
            return mail.Body;
        }

        void CheckChallenges(string me, MapHighscore run)
        {
            foreach (var mail in mails.Where(x => x.OwnerId == me && x.Accepted && !x.Earned && !x.Closed && x.Body.MapHighscore.MapId == run.MapId))
                mail.Earned = run.BestLap < mail.Body.MapHighscore.BestLap;
        }

        // ---------------------------------------------------------------- clans

        ClanData Clan(string clanId)
        {
            var clan = clans.FirstOrDefault(c => c.Id == clanId);
            if (clan == null) throw Fail(404, "Clan not found");
            return clan;
        }

        ClanData ClanOut(ClanData c)
        {
            var members = players.Values.Where(p => p.ClanId == c.Id).ToList();
            return new ClanData { Id = c.Id, Name = c.Name, Description = c.Description, Players = members.Select(p => p.Public()).ToList(), Score = members.Sum(p => p.LeaguePoints) };
        }

        public List<ClanData> ClanList() { return clans.Select(ClanOut).ToList(); }

        public ClanData CreateClan(string me, ClanData sent)
        {
            Require(sent != null && !string.IsNullOrEmpty(sent.Name), "clan name missing");
            if (clans.Any(c => string.Equals(c.Name, sent.Name, StringComparison.OrdinalIgnoreCase))) throw Fail(409, "Clan name taken");
            var clan = new ClanData { Id = NewId("clan"), Name = sent.Name, Description = sent.Description };
            clans.Add(clan);
            return JoinClan(me, clan);
        }

        public ClanData JoinClan(string me, ClanData sent)
        {
            Require(sent != null, "clan missing");
            var clan = Clan(sent.Id);
            var p = P(me);
            p.ClanId = clan.Id;
            Changed(p);
            return ClanOut(clan);
        }

        public ClanData LeaveClan(string me, ClanData sent)
        {
            Require(sent != null, "clan missing");
            var clan = Clan(sent.Id);
            var p = P(me);
            if (p.ClanId != clan.Id) throw Fail(409, "Not in this clan");
            p.ClanId = null;
            Changed(p);
            return ClanOut(clan);
        }

        // ---------------------------------------------------------------- backups and error reports

        public PlayerGameData Backup(PlayerGameData sent)
        {
            Require(sent != null && !string.IsNullOrEmpty(sent.DataString), "data missing");
            string ticket;
            do ticket = random.Next(0x10000000, int.MaxValue).ToString("X8"); while (backups.ContainsKey(ticket));
            sent.TicketId = ticket;
            backups[ticket] = new Saved { Data = sent, Ends = Now.AddHours(Data.BackupHours) };
            return Restore(ticket);
        }

        public PlayerGameData Restore(string ticketId)
        {
            Saved b;
            if (ticketId == null || !backups.TryGetValue(ticketId, out b) || b.Ends <= Now) throw Fail(404, "Backup not found");
            b.Data.TimeLeft = b.Ends - Now;
            return b.Data;
        }

        public readonly List<string> ErrorReports = new List<string>();

        public object ReportError(string body)
        {
            ErrorReports.Add(body);
            Console.Error.WriteLine("error report: " + body);
            return null;
        }
    }
}
