/*
 * Fetches pages as observables with ObservableWWW: one request logging its first 100 characters,
 * two chained with query syntax, three run together with WhenAll, one reporting download progress
 * through a ScheduledNotifier, and a failing one whose WWWErrorException is logged and then
 * swallowed.
 */
using System;
using UnityEngine;

namespace UniRx.Examples
{
    public class Sample01_ObservableWWW : MonoBehaviour
    {
        void Start()
        {
            // get google
            ObservableWWW.Get("http://google.co.jp/")
                .Subscribe(x => Debug.Log(x.Substring(0, 100)), ex => Debug.Log(ex));

            // get google and bing
            var zipped = from google in ObservableWWW.Get("http://google.com/")
                         from bing in ObservableWWW.Get("http://bing.com/")
                         select new { google, bing };
            // The query form is SelectMany, so the second request starts only after the first one
            // returns its text.
            var zippedSubscribe = zipped.Subscribe(x => Debug.Log(x.google.Substring(0, 100) + ":" + x.bing.Substring(0, 100)));
            zippedSubscribe.Dispose();

            // get three site
            var parallel = Observable.WhenAll(
                    ObservableWWW.Get("http://google.com/"),
                    ObservableWWW.Get("http://bing.com/"),
                    ObservableWWW.Get("http://unity3d.com/")
                );
            // WhenAll emits one array once all three finish, ordered as the sources were given,
            // not as they complete.
            parallel.Subscribe(xs =>
            {
                Debug.Log(xs[0].Substring(0, 100));
                Debug.Log(xs[1].Substring(0, 100));
                Debug.Log(xs[2].Substring(0, 100));
            });

            // Receives progress values from the request below while it downloads; the empty
            // Subscribe is what starts that request.
            ScheduledNotifier<float> progressPublisher = new ScheduledNotifier<float>();
            progressPublisher.Subscribe(x => Debug.Log(x));
            ObservableWWW.Get("http://google.com/", progress: progressPublisher)
                .Subscribe();

            // error handling
            ObservableWWW.Get("http://www.google.com/404")
                .CatchIgnore((WWWErrorException ex) =>
                {
                    // CatchIgnore runs this handler on a WWWErrorException, then ends the stream
                    // quietly instead of passing the error on.
                    Debug.Log(ex.RawErrorMessage);
                    // StatusCode is logged only when a response arrived.
                    if (ex.HasResponse)
                    {
                        Debug.Log(ex.StatusCode);
                    }

                    foreach (var item in ex.ResponseHeaders)
                    {
                        Debug.Log(item.Key + ":" + item.Value);
                    }
                })
                .Subscribe();
        }
    }
}
