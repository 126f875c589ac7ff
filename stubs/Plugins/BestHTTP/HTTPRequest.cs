// Stand-in for the BestHTTP plug-in (HTTP client): a request sent for real with System.Net.Http.HttpClient.
// Send() works in the background; the callback runs on the main thread during a frame (through
// UnityEngine.EngineHost.Post). When no response arrives (an error or a timeout) the callback gets null.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private static readonly Dictionary<TimeSpan, HttpClient> clients = new Dictionary<TimeSpan, HttpClient>();

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        /// <summary>The body; when null, the fields added with AddField are sent url-encoded.</summary>
        public byte[] RawData { get; set; }

        public TimeSpan ConnectTimeout { get; set; }

        public TimeSpan Timeout { get; set; }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            HttpRequestMessage message = BuildMessage();
            HttpClient client = ClientFor(ConnectTimeout);
            TimeSpan timeout = Timeout;
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
                {
                    try
                    {
                        using (HttpResponseMessage reply = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                        {
                            byte[] data = await reply.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                            response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, data);
                        }
                    }
                    catch (Exception)
                    {
                        // No response: the request failed, or it or its connection timed out.
                    }
                    finally
                    {
                        message.Dispose();
                    }
                }
                EngineHost.Post(() => Finish(response));
            });
            return this;
        }

        private void Finish(HTTPResponse response)
        {
            if (Callback == null)
            {
                return;
            }
            try
            {
                Callback(this, response);
            }
            catch (Exception ex)
            {
                // As the plug-in does, an exception thrown by the callback is logged and goes no further.
                Debug.LogError("HTTPRequest callback of " + Uri + ": " + ex);
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            else if (fields.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(fields);
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                // Content headers (Content-Type, ...) belong to the body; a body-less request drops them.
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private static HttpClient ClientFor(TimeSpan connectTimeout)
        {
            lock (clients)
            {
                HttpClient client;
                if (!clients.TryGetValue(connectTimeout, out client))
                {
                    // Like the plug-in, no system proxy is used.
                    SocketsHttpHandler handler = new SocketsHttpHandler { ConnectTimeout = connectTimeout, UseProxy = false };
                    client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                    clients.Add(connectTimeout, client);
                }
                return client;
            }
        }
    }
}
