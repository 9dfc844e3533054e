// Stand-in for the game server's SignalR hub "PlayerHub" at /signalr, written by hand in the classic
// ASP.NET SignalR wire protocol (protocol 1.5) for the one transport the game's client uses,
// longPolling: negotiate, connect, start, poll, reconnect, send, abort, ping.
// The connection's player is the one named by the X-ZUMO-AUTH token sent with negotiate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class PlayerHub
    {
        class Connection
        {
            public string Id, Token, UserId;
            public long LastId;
            public readonly List<KeyValuePair<long, string>> Messages = new List<KeyValuePair<long, string>>();
            public readonly SemaphoreSlim Signal = new SemaphoreSlim(0);
            public DateTime LastSeen = DateTime.UtcNow;
            public int Polling;
            public bool Aborted;
        }

        /// <summary>How long a poll waits for a message before it answers empty.</summary>
        public static TimeSpan PollWait = TimeSpan.FromSeconds(20);
        readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
        readonly Store store;
        readonly CancellationToken stopping;

        public PlayerHub(Store store, CancellationToken stopping)
        {
            this.store = store;
            this.stopping = stopping;
            store.Push = Push;
        }

        /// <summary>Queues {"H":"PlayerHub","M":method,"A":args} for every connection of the player.</summary>
        public void Push(string userId, string method, object[] args)
        {
            string message = ServerHost.Json(new { H = "PlayerHub", M = method, A = args });
            lock (connections)
                foreach (var c in connections.Values.Where(x => x.UserId == userId && !x.Aborted))
                {
                    c.Messages.Add(new KeyValuePair<long, string>(++c.LastId, message));
                    c.Signal.Release();
                }
        }

        /// <summary>Forgets connections that neither polled nor sent for a minute (aborted ones are kept
        /// that long too, so a poll still in flight is told to disconnect, "D":1).</summary>
        public void Sweep()
        {
            lock (connections)
                foreach (var c in connections.Values.Where(x => x.Polling == 0 && DateTime.UtcNow - x.LastSeen > TimeSpan.FromMinutes(1)).ToList())
                    connections.Remove(c.Token);
        }

        public async Task<string> Handle(HttpContext ctx, string action)
        {
            // POST bodies (send's data, poll's messageId) are form-encoded, sent with or without a content type.
            var form = QueryHelpers.ParseQuery(await new StreamReader(ctx.Request.Body).ReadToEndAsync());
            Func<string, string> arg = name => (string)ctx.Request.Query[name] ?? (form.ContainsKey(name) ? (string)form[name] : null);
            if (action == "negotiate") return Negotiate(ctx);
            if (action == "ping") return "{\"Response\":\"pong\"}";
            Connection c;
            lock (connections) connections.TryGetValue(arg("connectionToken") ?? "", out c);
            if (c == null) throw new ApiException(400, "Unknown connection token");
            // Any transport other than longPolling is refused here with a 400, while an ASP.NET
            // SignalR server also serves webSockets, serverSentEvents and foreverFrame; only abort
            // skips this check.
            if (action != "abort" && arg("transport") != "longPolling") throw new ApiException(400, "Only the longPolling transport is served");
            c.LastSeen = DateTime.UtcNow;
            switch (action)
            {
                case "connect":
                    lock (connections) return "{\"C\":\"" + (c.Messages.Count > 0 ? c.Messages[0].Key - 1 : c.LastId) + "\",\"S\":1,\"M\":[]}";
                case "start":
                    return "{\"Response\":\"started\"}";
                case "poll":
                case "reconnect":
                    long since;
                    long.TryParse(arg("messageId"), out since);
                    return await Poll(c, since, ctx.RequestAborted);
                case "send":
                    return Invoke(c, arg("data"));
                case "abort":
                    c.Aborted = true;
                    c.Signal.Release();
                    return "";
            }
            throw new ApiException(404, "Unknown SignalR request " + action);
        }

        string Negotiate(HttpContext ctx)
        {
            string userId;
            lock (store) userId = store.UserOf(ctx.Request.Headers["X-ZUMO-AUTH"]);
            if (userId == null) throw new ApiException(401, "Unknown or missing X-ZUMO-AUTH token");
            var c = new Connection { Id = Guid.NewGuid().ToString(), Token = Guid.NewGuid().ToString("N"), UserId = userId };
            lock (connections) connections[c.Token] = c;
            // TryWebSockets is always false in this stub, unlike ASP.NET SignalR, which offers
            // WebSockets where the host supports them. The timeouts are fixed numbers here rather
            // than values read from the server's configuration.
            return ServerHost.Json(new { Url = "/signalr", ConnectionToken = c.Token, ConnectionId = c.Id, KeepAliveTimeout = 20.0, DisconnectTimeout = 30.0,
                ConnectionTimeout = PollWait.TotalSeconds, TryWebSockets = false, ProtocolVersion = "1.5", TransportConnectTimeout = 5.0, LongPollDelay = 0.0 });
        }

        /// <summary>Answers the messages after the client's cursor (messageId), waiting for one up to PollWait.</summary>
        async Task<string> Poll(Connection c, long since, CancellationToken aborted)
        {
            Interlocked.Increment(ref c.Polling);
            try
            {
                var until = DateTime.UtcNow + PollWait;
                using (var cancel = CancellationTokenSource.CreateLinkedTokenSource(aborted, stopping))
                    while (true)
                    {
                        lock (connections)
                        {
                            c.Messages.RemoveAll(m => m.Key <= since);
                            bool gone = c.Aborted;
                            if (c.Messages.Count > 0 || gone || cancel.IsCancellationRequested || DateTime.UtcNow >= until)
                                return "{\"C\":\"" + c.LastId + "\"" + (gone ? ",\"D\":1" : "") + ",\"M\":[" + string.Join(",", c.Messages.Select(m => m.Value)) + "]}";
                        }
                        var wait = until - DateTime.UtcNow;
                        try { await c.Signal.WaitAsync(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, cancel.Token); }
                        catch (OperationCanceledException) { }
                    }
            }
            finally
            {
                Interlocked.Decrement(ref c.Polling);
                c.LastSeen = DateTime.UtcNow;
            }
        }

        /// <summary>A hub invocation {"H":"PlayerHub","M":method,"A":[...],"I":id} answered {"I":id,"R":result}
        /// (or {"I":id,"E":error}); every result is a JSON string holding a Result&lt;Player&gt;.</summary>
        string Invoke(Connection c, string data)
        {
            var call = JObject.Parse(data ?? "{}");
            var id = (string)call["I"];
            var a = call["A"] as JArray ?? new JArray();
            Func<int, int> n = i => a.Count > i ? a[i].Value<int>() : 0;
            string result;
            lock (store)
                switch ((string)call["M"])
                {
                    case "UseCurrency": result = store.UseCurrency(c.UserId, n(0), n(1)); break;
                    case "ReclaimCurrency": result = store.ReclaimCurrency(c.UserId, n(0), n(1), (CurrencyEarnedType)n(2)); break;
                    case "CheatCurrency": result = store.CheatCurrency(c.UserId, n(0), n(1)); break;
                    case "CheatExperience": result = store.CheatExperience(c.UserId, n(0)); break;
                    case "ResetStats": result = store.ResetStats(c.UserId); break;
                    default: return JsonConvert.SerializeObject(new { I = id, E = "Unknown hub method '" + call["M"] + "'" });
                }
            return JsonConvert.SerializeObject(new { I = id, R = result });
        }
    }
}
