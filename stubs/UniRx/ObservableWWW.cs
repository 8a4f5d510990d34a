// Stand-in for UniRx's ObservableWWW: an engine WWW request (sent to this machine, see WWW.cs) as an observable of its text.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        // Each subscription makes one request; disposing it before the answer aborts the request and sends nothing.
        public static IObservable<string> Get(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Observable.FromCoroutine<string>((observer, cancel) => Fetch(new WWW(url, null, headers), observer, progress, cancel));
        }

        static IEnumerator Fetch(WWW www, IObserver<string> observer, IProgress<float> progress, CancellationToken cancel)
        {
            float reported = -1f;
            while (!www.isDone && !cancel.IsCancellationRequested)
            {
                if (progress != null && www.progress != reported) progress.Report(reported = www.progress);
                yield return null;
            }
            if (cancel.IsCancellationRequested)
            {
                www.Dispose();
                yield break;
            }
            if (progress != null && www.progress != reported) progress.Report(www.progress);
            Exception error = string.IsNullOrEmpty(www.error) ? null : new WWWErrorException(www);
            string text = error == null ? www.text : null;
            www.Dispose();
            if (error != null) observer.OnError(error);
            else
            {
                observer.OnNext(text);
                observer.OnCompleted();
            }
        }
    }
}
