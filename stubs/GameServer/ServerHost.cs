// Stand-in for the game's server (not rebuilt): a plain in-memory server on ASP.NET Core, bound to
// loopback only. It answers the sign-in the game's MobileServices makes (POST /login/device), every
// REST route of src/RaceCentral/Azure/RaceCentralClient.cs and LoginManager.cs (/api/{route}), the
// SignalR hub PlayerHub (/signalr, PlayerHub.cs) and a host/test hook that ends a cup at once
// (POST /admin/cup/end?cupId=). The rules and the data live in Store.cs and ServerData.json.
// Start: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:PORT
// In-process: ServerHost.Start("http://127.0.0.1:0") returns the bound address; ServerHost.Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace GameServer
{
    public static class ServerHost
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        static WebApplication app;
        static Timer timer;

        /// <summary>The running server's state (for a test or host that needs to look in).</summary>
        public static Store Store { get; private set; }

        public static string Json(object value) { return JsonConvert.SerializeObject(value, settings); }

        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--urls");
            string url = i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5080";
            try { Console.WriteLine("Game server stand-in listening on " + Start(url)); }
            catch (ArgumentException e) { Console.Error.WriteLine(e.Message); Environment.Exit(2); }
            app.WaitForShutdown();
            Stop();
        }

        /// <summary>Starts a fresh server (new state) on url (port 0 picks a free port) and returns the
        /// bound address without a trailing slash. Only loopback addresses are accepted.</summary>
        public static string Start(string url)
        {
            foreach (var u in url.Split(';'))
            {
                Uri uri;
                if (!Uri.TryCreate(u, UriKind.Absolute, out uri) || !(uri.Host == "127.0.0.1" || uri.Host == "localhost" || uri.Host == "[::1]"))
                    throw new ArgumentException("Refusing to listen on " + u + ": only loopback addresses (127.0.0.1, localhost, [::1]) are served");
            }
            Stop();
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new string[0] });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            app = builder.Build();
            var store = Store = new Store();
            var hub = new PlayerHub(store, app.Lifetime.ApplicationStopping);
            var routes = Routes(store);
            app.Run(ctx => Serve(ctx, store, hub, routes));
            app.StartAsync().GetAwaiter().GetResult();
            timer = new Timer(_ =>
            {
                try { lock (store) store.Tick(); hub.Sweep(); }
                catch (Exception e) { Console.Error.WriteLine("game server tick: " + e.Message); }
            }, null, 1000, 1000);
            return app.Urls.First().TrimEnd('/');
        }

        public static void Stop()
        {
            if (app == null) return;
            timer.Dispose();
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
            app = null;
        }

        class Call
        {
            public HttpContext Ctx;
            public string Text;
            public string Me;

            public string Q(string name) { var v = (string)Ctx.Request.Query[name]; return string.IsNullOrEmpty(v) ? null : v; }
            public int Int(string name, int otherwise) { int v; return int.TryParse(Q(name), out v) ? v : otherwise; }
            public bool Bool(string name) { bool v; return bool.TryParse(Q(name), out v) && v; }
            public T Body<T>() { return JsonConvert.DeserializeObject<T>(Text ?? ""); }
            public SortBy Sort() { SortBy v; return Enum.TryParse(Q("sortBy"), true, out v) ? v : SortBy.Total; }
        }

        /// <summary>Every REST route, "METHOD route" as RaceCentralClient.cs and LoginManager.cs name it.</summary>
        static Dictionary<string, Func<Call, object>> Routes(Store s)
        {
            return new Dictionary<string, Func<Call, object>>
            {
                ["POST player/login/"] = c => s.Login(c.Me),
                ["POST player/update/"] = c => s.UpdatePlayer(c.Me, c.Body<Player>()),
                ["GET player/"] = c => s.GamerCard(c.Q("userId")),
                ["GET player/search/"] = c => s.Search(c.Q("userName")),
                ["POST map/"] = c => s.SendMap(c.Me, c.Body<Query<MapData, MapHighscore, GhostCarData>>()),
                ["GET map/"] = c => s.GetMap(c.Q("mapId")),
                ["GET map/compact/"] = c => s.GetCompact(c.Q("mapId")),
                ["GET map/preview/"] = c => c.Q("mapId") != null ? (object)s.Preview(c.Me, c.Q("mapId")) : s.Previews(c.Me, c.Int("count", 1), c.Bool("excludePlayed")),
                ["POST map/highscore/"] = c => s.PostScore(c.Me, c.Body<Query<MapHighscore, ScoreFilter, object>>()),
                ["GET map/highscore/"] = c => s.GetScores(c.Me, c.Q("mapId"), c.Int("limit", 10), c.Sort(), c.Q("cupId"), c.Q("cupPoolId"), c.Bool("leagueFilter"), c.Q("friendIds")),
                ["GET map/rating/"] = c => s.GetRating(c.Q("mapId")),
                ["POST map/rating/"] = c => s.Vote(c.Me, c.Body<PlayerVote>()),
                ["POST ghost/"] = c => s.PostGhost(c.Me, c.Body<GhostCarData>()),
                ["GET ghost/"] = c => s.GhostOf(c.Q("highscoreId")),
                ["GET ghost/target/"] = c => s.TargetGhost(c.Me, c.Q("mapId")),
                ["GET ghost/global/"] = c => s.GlobalGhost(c.Q("mapId")),
                ["GET ghost/cup/"] = c => s.CupGhost(c.Q("mapId"), c.Q("cupPoolId")),
                ["GET league/stats/"] = c => s.LeagueStats(c.Q("userId") ?? c.Me),
                ["GET league/rank/"] = c => s.LeagueRank(c.Me),
                ["GET cup/"] = c => s.CupList(c.Me),
                ["POST cup/join/"] = c => s.JoinCup(c.Me, c.Body<CupData>()),
                ["POST cup/leave/"] = c => s.LeaveCup(c.Me, c.Body<CupData>()),
                ["GET cup/scoreboards/"] = c => s.Scoreboards(c.Q("cupPoolId")),
                ["POST gamedata/"] = c => s.Backup(c.Body<PlayerGameData>()),
                ["GET gamedata/"] = c => s.Restore(c.Q("ticketId")),
                ["GET player/mailbox/"] = c => c.Q("mailId") != null ? (object)s.MailBody(c.Me, c.Q("mailId")) : s.MailList(c.Me),
                ["GET player/mailbox/cupresult/"] = c => s.CupResult(c.Me, c.Q("mailId")),
                ["POST player/mailbox/reward/claim/"] = c => s.ClaimReward(c.Me, c.Body<RewardData>()),
                ["POST player/mailbox/challenge/"] = c => s.SendChallenge(c.Me, c.Body<MessageData>()),
                ["POST player/mailbox/challenge/accept/"] = c => s.AcceptChallenge(c.Me, c.Body<MessageData>()),
                ["GET clan/"] = c => s.ClanList(),
                ["POST clan/"] = c => s.CreateClan(c.Me, c.Body<ClanData>()),
                ["POST clan/join/"] = c => s.JoinClan(c.Me, c.Body<ClanData>()),
                ["POST clan/leave/"] = c => s.LeaveClan(c.Me, c.Body<ClanData>()),
            };
        }

        /// <summary>Answers one request: 200 with the JSON of the result, or the error's status with a
        /// plain-text message. Every /api route but error/ needs a known X-ZUMO-AUTH token (else 401).</summary>
        static async Task Serve(HttpContext ctx, Store store, PlayerHub hub, Dictionary<string, Func<Call, object>> routes)
        {
            string path = ctx.Request.Path.Value ?? "", method = ctx.Request.Method, answer;
            try
            {
                if (path.StartsWith("/signalr/", StringComparison.OrdinalIgnoreCase))
                    answer = await hub.Handle(ctx, path.Substring(9).Trim('/').ToLowerInvariant());
                else
                {
                    var call = new Call { Ctx = ctx, Text = await new StreamReader(ctx.Request.Body).ReadToEndAsync() };
                    string route = path.StartsWith("/api/") ? path.Substring(5).TrimEnd('/') + "/" : null;
                    Func<Call, object> handler;
                    lock (store)
                    {
                        if (method == "POST" && path.TrimEnd('/') == "/login/device")
                            answer = Json(store.SignIn((string)Newtonsoft.Json.Linq.JObject.Parse(call.Text)["deviceId"]));
                        else if (method == "POST" && path.TrimEnd('/') == "/admin/cup/end")
                            answer = Json(store.EndCup(call.Q("cupId")));
                        else if (method == "POST" && route == "error/")
                            answer = Json(store.ReportError(call.Text));
                        else if (route != null && routes.TryGetValue(method + " " + route, out handler))
                        {
                            call.Me = store.UserOf(ctx.Request.Headers["X-ZUMO-AUTH"]);
                            if (call.Me == null) throw new ApiException(401, "Unknown or missing X-ZUMO-AUTH token");
                            answer = Json(handler(call));
                        }
                        else throw new ApiException(404, "No route " + method + " " + path);
                    }
                }
                if (answer == "null") answer = "";
                ctx.Response.ContentType = "application/json; charset=utf-8";
            }
            catch (Exception e)
            {
                ctx.Response.StatusCode = e is ApiException ? ((ApiException)e).Status : e is JsonException ? 400 : 500;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                answer = e.Message;
            }
            await ctx.Response.WriteAsync(answer);
        }
    }
}
