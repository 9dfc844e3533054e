// Stands in for BestHTTP's HTTPRequest (BestHTTP Pro plug-in): one HTTP request sent on HttpClient; its callback
// runs on the game's main thread (EngineHost.Post) with the response, or with null when the request could not be made.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Only Get and Post exist in this stub, while BestHTTP's HTTPMethods also has Head, Put,
    /// Delete and Patch, among others.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
        }

        public TimeSpan Timeout { get; set; }
        /// <summary>The request body (POST).</summary>
        public byte[] RawData { get; set; }
        /// <summary>Headers by name; AddHeader replaces a value of the same name.</summary>
        internal Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public void AddHeader(string name, string value)
        {
            // Setting a name again replaces its value here; BestHTTP's AddHeader keeps the earlier
            // values of that name too, and its SetHeader is the call that replaces them.
            Headers[name] = value;
        }

        public HTTPRequest Send()
        {
            Task.Run(Exchange);
            return this;
        }

        async Task Exchange()
        {
            HTTPResponse response = null;
            string failure = null;
            try
            {
                using (var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri))
                using (var timeout = new CancellationTokenSource(Timeout))
                {
                    if (RawData != null)
                        message.Content = new ByteArrayContent(RawData);
                    foreach (var header in Headers)
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    using (var answer = await client.SendAsync(message, timeout.Token))
                        response = new HTTPResponse((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync(timeout.Token));
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                failure = "HTTPRequest " + uri + " failed: " + e.Message;
            }
            EngineHost.Post(() =>
            {
                if (failure != null)
                    Debug.Log(failure);
                if (callback != null)
                    callback(this, response);
            });
        }
    }
}
