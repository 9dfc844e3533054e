// Stands in for BestHTTP.SignalR.Hubs.Hub (BestHTTP Pro plug-in): one hub of a Connection, over the classic
// Microsoft.AspNet.SignalR.Client hub proxy. Server calls and call results are delivered on the game's main thread.
using System;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SignalR.Messages;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);

    public class Hub
    {
        IHubProxy proxy;

        public Hub(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal void Attach(IHubProxy hubProxy)
        {
            proxy = hubProxy;
        }

        /// <summary>callback runs for every call of method the server makes on this hub.</summary>
        public void On(string method, OnMethodCallCallbackDelegate callback)
        {
            proxy.Subscribe(method).Received += arguments =>
            {
                var message = new MethodCallMessage(arguments.Select(Plain).ToArray());
                EngineHost.Post(() => callback(this, message));
            };
        }

        /// <summary>
        /// Calls method on the server. onResult gets the return value; when the call fails (or the connection is not
        /// open, then false is returned) no callback runs.
        /// </summary>
        public bool Call(string method, OnMethodResultDelegate onResult, params object[] args)
        {
            Task<JToken> call;
            try
            {
                call = proxy.Invoke<JToken>(method, args);
            }
            catch (InvalidOperationException e)
            {
                Debug.Log("Hub call " + method + " not sent: " + e.Message);
                return false;
            }
            call.ContinueWith(t =>
            {
                if (t.Status != TaskStatus.RanToCompletion)
                {
                    string reason = t.IsCanceled ? "canceled" : t.Exception.GetBaseException().Message;
                    EngineHost.Post(() => Debug.Log("Hub call " + method + " failed: " + reason));
                    return;
                }
                var result = new ResultMessage(Plain(t.Result));
                if (onResult != null)
                    EngineHost.Post(() => onResult(this, new ClientMessage(), result));
            });
            return true;
        }

        /// <summary>A JSON string arrives as the string itself, anything else as the token.</summary>
        static object Plain(JToken token)
        {
            return token != null && token.Type == JTokenType.String ? token.Value<string>() : (object)token;
        }
    }
}
