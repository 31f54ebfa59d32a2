// Replacement of the UnityHTTP-style third-party HTTP client: real HTTP through one HttpClient, answered on the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SimpleJson;
using UnityEngine;

namespace UnityHttp
{
    public class Request
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string method;
        private readonly string uri;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly byte[] body;

        public Response response;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = uri;
        }

        /// <summary>A raw body with its own headers (Content-Type among them).</summary>
        public Request(string method, string uri, Dictionary<string, string> headers, byte[] bytes) : this(method, uri)
        {
            if (headers != null)
            {
                foreach (var h in headers) this.headers[h.Key] = h.Value;
            }
            body = bytes;
        }

        /// <summary>The form's encoded body and the headers it asks for (its Content-Type).</summary>
        public Request(string method, string uri, WWWForm form) : this(method, uri)
        {
            foreach (DictionaryEntry h in form.headers) headers[(string)h.Key] = (string)h.Value;
            body = form.data;
        }

        /// <summary>The object written as compact JSON.</summary>
        public Request(string method, string uri, JsonClass data) : this(method, uri)
        {
            headers["Content-Type"] = "application/json";
            body = Encoding.UTF8.GetBytes(data.ToString());
        }

        /// <summary>Sends in the background. The callback runs on the thread that called Send, through
        /// its SynchronizationContext (the engine's frame loop); without one, Send waits and calls back
        /// before returning.</summary>
        public void Send(Action<Request> callback)
        {
            var context = SynchronizationContext.Current;
            var task = Task.Run(Fetch);
            if (context == null)
            {
                task.Wait();
                Finish(task.Result, callback);
            }
            else
            {
                task.ContinueWith(t => context.Post(_ => Finish(t.Result, callback), null), TaskScheduler.Default);
            }
        }

        private void Finish(Response r, Action<Request> callback)
        {
            response = r;
            callback?.Invoke(this);
        }

        private async Task<Response> Fetch()
        {
            // A device without internet gets no answer.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
                return new Response(0, "No internet connection", new byte[0]);
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                    }
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            if (message.Content != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                        }
                        else if (!h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        {
                            message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using (var answer = await Client.SendAsync(message).ConfigureAwait(false))
                    {
                        byte[] bytes = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        return new Response((int)answer.StatusCode, answer.ReasonPhrase ?? "", bytes);
                    }
                }
            }
            catch (Exception e)
            {
                return new Response(0, e.GetBaseException().Message, new byte[0]);
            }
        }
    }

    public class Response
    {
        /// <summary>The HTTP status code; 0 when no answer came (connection refused, time-out).</summary>
        public int status;
        public string message;
        private readonly byte[] data;
        private string text;

        public Response(int status, string message, byte[] bytes)
        {
            this.status = status;
            this.message = message;
            data = bytes ?? new byte[0];
        }

        public byte[] bytes => data;
        public string Text => text ?? (text = Encoding.UTF8.GetString(data));
        public bool Okay => status >= 200 && status < 300;
        public bool Error => !Okay;

        /// <summary>The body parsed as JSON; null when it is empty or not JSON.</summary>
        public JsonNode AsJson
        {
            get
            {
                try
                {
                    return Json.Parse(Text);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
        }
    }
}
