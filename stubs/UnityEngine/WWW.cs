// Stand-in for Unity 4's WWW: real HTTP through System.Net.Http, finished on the main thread, yieldable; sent only to this machine.
// Every request goes to this machine, never to the host the URL names: the environment variable WWW_HOST (e.g.
// "127.0.0.1:8080"; a scheme may lead) replaces the scheme, host and port of every URL, keeping its path and query;
// without WWW_HOST requests go to http://127.0.0.1 (port 80) with the URL's path. Redirects follow the same rule; no proxy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IEnumerator
    {
        sealed class Answer
        {
            public byte[] bytes = new byte[0];
            public string error;
            public readonly Dictionary<string, string> headers = NewHeaders();
        }

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            AllowAutoRedirect = false,
            UseProxy = false,
            AutomaticDecompression = DecompressionMethods.All
        });

        readonly CancellationTokenSource abort = new CancellationTokenSource();
        readonly Task<Answer> download;
        long received, expected = -1;
        Answer answer;
        bool disposed;
        float progressValue;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var sent = headers == null ? null : new Dictionary<string, string>(headers);
            download = Task.Run(() => Download(url, postData, sent));
            Engine.Post(Poll);
        }

        public string url { get; private set; }

        public bool isDone { get { return answer != null; } }

        public float progress { get { return progressValue; } }

        public string error { get { return answer == null ? null : answer.error; } }

        public byte[] bytes { get { return answer == null ? new byte[0] : answer.bytes; } }

        public Dictionary<string, string> responseHeaders { get { return answer == null ? NewHeaders() : answer.headers; } }

        public string text
        {
            get
            {
                if (answer == null) return "";
                Encoding encoding = Encoding.UTF8;
                string type;
                int at;
                if (answer.headers.TryGetValue("CONTENT-TYPE", out type) && (at = type.IndexOf("charset=", StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    try { encoding = Encoding.GetEncoding(type.Substring(at + 8).Split(';')[0].Trim(' ', '"')); }
                    catch (Exception) { }
                }
                using (var reader = new StreamReader(new MemoryStream(answer.bytes), encoding, true)) return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            abort.Cancel();
        }

        // Yielded from a coroutine, the engine polls it each frame until the download is done.
        bool IEnumerator.MoveNext() { return !isDone && !disposed; }

        object IEnumerator.Current { get { return null; } }

        void IEnumerator.Reset() { }

        static Dictionary<string, string> NewHeaders() { return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }

        internal static Uri Route(Uri requested)
        {
            var host = Environment.GetEnvironmentVariable("WWW_HOST");
            var origin = string.IsNullOrEmpty(host) ? "http://127.0.0.1" : host.Contains("://") ? host : "http://" + host;
            return new Uri(origin.TrimEnd('/') + requested.PathAndQuery);
        }

        // On the main thread, at the start of each frame until the answer is in.
        void Poll()
        {
            if (disposed) return;
            if (download.IsCompleted)
            {
                answer = download.Result;
                progressValue = 1f;
                return;
            }
            long total = Interlocked.Read(ref expected);
            if (total > 0) progressValue = Mathf.Clamp01((float)Interlocked.Read(ref received) / total);
            Engine.Post(Poll);
        }

        async Task<Answer> Download(string requested, byte[] postData, Dictionary<string, string> headers)
        {
            var result = new Answer();
            try
            {
                var current = new Uri(requested, UriKind.Absolute);
                var method = postData == null ? HttpMethod.Get : HttpMethod.Post;
                for (int hop = 0; ; hop++)
                {
                    using (var request = new HttpRequestMessage(method, Route(current)))
                    {
                        if (postData != null)
                        {
                            request.Content = new ByteArrayContent(postData);
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        }
                        if (headers != null)
                            foreach (var h in headers)
                                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                                {
                                    request.Content.Headers.Remove(h.Key);
                                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                                }
                        using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, abort.Token))
                        {
                            int code = (int)response.StatusCode;
                            if (code >= 300 && code < 400 && response.Headers.Location != null && hop < 10)
                            {
                                current = new Uri(current, response.Headers.Location);
                                if (code != 307 && code != 308) { method = HttpMethod.Get; postData = null; }
                                continue;
                            }
                            result.headers["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
                            foreach (var h in response.Headers) result.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                            foreach (var h in response.Content.Headers) result.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                            Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength ?? -1);
                            var body = new MemoryStream();
                            using (var stream = await response.Content.ReadAsStreamAsync(abort.Token))
                            {
                                var chunk = new byte[16384];
                                int n;
                                while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, abort.Token)) > 0)
                                {
                                    body.Write(chunk, 0, n);
                                    Interlocked.Add(ref received, n);
                                }
                            }
                            result.bytes = body.ToArray();
                            if (code < 200 || code >= 300) result.error = code + " " + response.ReasonPhrase;
                            return result;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result.error = e.Message;
            }
            return result;
        }
    }
}
