// Stands in for BestHTTP.SignalR's Connection (BestHTTP Pro plug-in): a facade over the classic
// Microsoft.AspNet.SignalR.Client HubConnection on the long-polling transport. Every event is raised on the game's
// main thread (EngineHost.Post).
using System;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SignalR.Authentication;
using BestHTTP.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public enum ConnectionStates { Initial, Connecting, Connected, Reconnecting, Closed }

    /// <summary>The facade prepares one header set per Open, used by every request of that session.</summary>
    public enum RequestTypes { Connect }

    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    public class Connection
    {
        readonly Uri uri;
        readonly HubConnection connection;
        readonly Hub[] hubs;
        bool opened;

        public Connection(Uri uri, params Hub[] hubs)
        {
            this.uri = uri;
            this.hubs = hubs;
            connection = new HubConnection(uri.ToString(), false);
            foreach (var hub in hubs)
                hub.Attach(connection.CreateHubProxy(hub.Name));

            connection.StateChanged += change => EngineHost.Post(() =>
            {
                if (OnStateChanged != null)
                    OnStateChanged(this, Map(change.OldState), Map(change.NewState));
                if (change.OldState == ConnectionState.Connecting && change.NewState == ConnectionState.Connected && OnConnected != null)
                    OnConnected(this);
            });
            connection.Closed += () => Raise(OnClosed);
            connection.Reconnecting += () => Raise(OnReconnecting);
            connection.Reconnected += () => Raise(OnReconnected);
            connection.Error += RaiseError;
            connection.Received += data =>
            {
                if (IsHubMessage(data))
                    return;
                EngineHost.Post(() =>
                {
                    if (OnNonHubMessage != null)
                        OnNonHubMessage(this, data);
                });
            };
        }

        public IAuthenticationProvider AuthenticationProvider { get; set; }
        public OnPrepareRequestDelegate RequestPreparator { get; set; }

        public event OnConnectedDelegate OnConnected;
        public event OnConnectedDelegate OnClosed;
        public event OnConnectedDelegate OnReconnecting;
        public event OnConnectedDelegate OnReconnected;
        public event OnErrorDelegate OnError;
        public event OnNonHubMessageDelegate OnNonHubMessage;
        public event OnStateChanged OnStateChanged;

        public ConnectionStates State
        {
            get { return opened ? Map(connection.State) : ConnectionStates.Initial; }
        }

        public Hub this[string hubName]
        {
            get { return hubs.FirstOrDefault(h => h.Name == hubName); }
        }

        /// <summary>
        /// Starts (or restarts after Close) the connection. The request preparator and the authentication
        /// provider are asked for the headers and timeout first, so a changed token is picked up.
        /// </summary>
        public void Open()
        {
            var request = new HTTPRequest(uri, HTTPMethods.Get, null);
            if (RequestPreparator != null)
                RequestPreparator(this, request, RequestTypes.Connect);
            if (AuthenticationProvider != null)
                AuthenticationProvider.PrepareRequest(request, RequestTypes.Connect);
            connection.Headers.Clear();
            foreach (var header in request.Headers)
                connection.Headers[header.Key] = header.Value;
            connection.TransportConnectTimeout = request.Timeout;
            // BestHTTP's Connection negotiates with the server and may choose WebSockets or
            // Server-Sent Events; this stub always connects with long polling.
            opened = true;
            // A start that fails (server down, refused) only closes the connection; the reason goes to OnError.
            connection.Start(new LongPollingTransport()).ContinueWith(start => RaiseError(start.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
        }

        public void Close()
        {
            connection.Stop();
        }

        void RaiseError(Exception error)
        {
            EngineHost.Post(() =>
            {
                if (OnError != null)
                    OnError(this, error.Message);
            });
        }

        void Raise(OnConnectedDelegate handler)
        {
            EngineHost.Post(() =>
            {
                if (handler != null)
                    handler(this);
            });
        }

        /// <summary>Hub invocations ({"H","M","A"}) and call results ({"I"}) come through Received too; they belong to the hubs.</summary>
        static bool IsHubMessage(string data)
        {
            try
            {
                var message = JToken.Parse(data) as JObject;
                return message != null && (message["H"] != null || message["I"] != null);
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        static ConnectionStates Map(ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Connecting: return ConnectionStates.Connecting;
                case ConnectionState.Connected: return ConnectionStates.Connected;
                case ConnectionState.Reconnecting: return ConnectionStates.Reconnecting;
                default: return ConnectionStates.Closed;
            }
        }
    }
}
