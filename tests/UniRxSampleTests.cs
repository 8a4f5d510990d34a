/*
 * Runs UniRx example components inside the engine's test host and checks what they log. Loopback
 * serves HTTP on a random local port from 20000 to 39999 and sets WWW_HOST for as long as it
 * lives. It answers /404 with status 404 and "gone", answers every other path with a 200 page that
 * starts "page of this machine", and records each path it is asked for. RunUntil advances engine
 * frames until a condition holds or 500 frames have passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UniRx.Examples;
using UnityEngine;
using Xunit;

public class UniRxSampleTests
{
    /// A web server on this machine; WWW is pointed at it by its WWW_HOST setting.
    sealed class Loopback : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Asked = new List<string>();

        public Loopback()
        {
            var port = new System.Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose stops the listener, the pending GetContextAsync throws, and the
                // catch ends the serve loop.
                try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
                var path = context.Request.Url.AbsolutePath;
                // Asked is locked because Serve runs on a thread-pool thread while the test reads
                // the list.
                lock (Asked) Asked.Add(path);
                context.Response.StatusCode = path == "/404" ? 404 : 200;
                var body = Encoding.UTF8.GetBytes(path == "/404" ? "gone" : "page of this machine " + new string('.', 120));
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Clearing WWW_HOST keeps later code from being pointed at the stopped listener.
        /// </summary>
        public void Dispose() { listener.Stop(); Environment.SetEnvironmentVariable("WWW_HOST", null); }
    }

    static void RunUntil(Func<bool> done)
    {
        // At most 500 rounds of one frame plus a 10 ms sleep, about five seconds, then it returns
        // without failing and leaves the verdict to the asserts that follow.
        for (int i = 0; i < 500 && !done(); i++) { Engine.Frame(); Thread.Sleep(10); }
    }

    [Fact]
    public void ObservableWwwSampleFetchesFromThisMachine()
    {
        using (var server = new Loopback())
        {
            var play = new Play();
            new GameObject("sample").AddComponent<Sample01_ObservableWWW>();
            RunUntil(() => play.Logged("404") && Engine.Log.Count(l => l.StartsWith("page of this machine")) >= 4);
            // Exactly four page responses are expected, not merely at least four, together with
            // one 404.
            Assert.Equal(4, Engine.Log.Count(l => l.StartsWith("page of this machine")));
            Assert.True(play.Logged("404"));
            Assert.Contains(Engine.Log, l => l == "1");
            lock (server.Asked) Assert.Contains("/404", server.Asked);

            string text = null;
            Sample05_ConvertFromCoroutine.GetWWW("http://example.org/page").Subscribe(t => text = t);
            RunUntil(() => text != null);
            // The URL names another host, but the text must be this machine's page, which shows
            // the request went to Loopback.
            Assert.StartsWith("page of this machine", text);
        }
    }

    [Fact]
    public void FrameAndCoroutineSamplesLogWhatTheySay()
    {
        var play = new Play();
        new GameObject("triggers").AddComponent<Sample02_ObservableTriggers>();
        new GameObject("coroutines").AddComponent<Sample06_ConvertToCoroutine>();
        new GameObject("clicks").AddComponent<Sample08_DetectDoubleClick>();
        play.Host.Wait(1.5f);
        // After 1.5 seconds "cube" must have been logged once, before "10".
        Assert.Equal(new[] { "cube", "10" }, Engine.Log.Where(l => l == "cube" || l == "10"));
        Input.BeginTouch(Vector2.zero);
        Input.EndTouch();
        play.Host.Wait(0.1f);
        // Two touches 0.1 seconds apart make the double click, which the sample logs with count 2.
        Input.BeginTouch(Vector2.zero);
        Input.EndTouch();
        play.Host.Wait(3.5f);
        Assert.Equal(3, Engine.Log.Count(l => l == "cube"));
        Assert.True(play.Logged("destroy"));
        Assert.True(play.Logged("100"));
        Assert.True(play.Logged("DoubleClick Detected! Count:2"));
    }
}
