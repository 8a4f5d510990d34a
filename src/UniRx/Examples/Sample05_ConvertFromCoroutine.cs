/*
 * Wraps a coroutine that polls a WWW request as an observable through Observable.FromCoroutine, so
 * GetWWW yields the page text once or yields an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace UniRx.Examples
{
    public class Sample05_ConvertFromCoroutine
    {
        // simulate IEnumerator coroutine service
        public static IObservable<string> GetWWW(string url)
        {
            return Observable.FromCoroutine<string>((observer, cancellationToken) => GetWWWCore(url, observer, cancellationToken));
        }

        static IEnumerator GetWWWCore(string url, IObserver<string> observer, CancellationToken cancellationToken)
        {
            var www = new WWW(url);
            // Polls each frame until the download finishes or the subscription is cancelled.
            while (!www.isDone && !cancellationToken.IsCancellationRequested)
            {
                // return from FromCoroutine's inner is current yield return value;
                yield return null;
            }

            // After cancellation nothing is sent: no value, no error and no completion.
            if (cancellationToken.IsCancellationRequested) yield break;

            // A non-null error becomes OnError; otherwise the text is sent once, followed by
            // OnCompleted.
            if (www.error != null)
            {
                observer.OnError(new Exception(www.error));
            }
            else
            {
                observer.OnNext(www.text);
                observer.OnCompleted();
            }
        }
    }
}
