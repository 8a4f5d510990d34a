// Stand-in for UniRx's Observable: Rx operators hand on to System.Reactive, the Unity parts run on the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }

        public static IObservable<int> Range(int start, int count) { return Rx.Range(start, count); }

        public static IObservable<T> Return<T>(T value) { return Rx.Return(value); }

        // Runs the function on the engine's main thread at the next frame (not on a thread pool).
        public static IObservable<T> Start<T>(Func<T> function) { return Rx.Start(function, EngineScheduler.Instance); }

        // One array of every source's last value, in the order the sources were given, once all have completed.
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            return Rx.Select(Rx.TakeLast(Rx.CombineLatest(sources), 1), values => new List<T>(values).ToArray());
        }

        // The frame number counted from the subscription, once in every Update after it.
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(observer =>
            {
                long count = 0;
                return EngineRunner.EveryFrame(() => observer.OnNext(count++));
            });
        }

        // Each subscription runs the coroutine on the engine's hidden runner; disposing it cancels the token.
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return Rx.Create<T>(observer =>
            {
                var cancel = new BooleanDisposable();
                EngineRunner.Instance.StartCoroutine(coroutine(observer, new CancellationToken(cancel)));
                return cancel;
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Select(source, selector); }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.SelectMany(source, selector);
        }

        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IObservable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
        {
            return Rx.SelectMany(source, collectionSelector, resultSelector);
        }

        public static IObservable<IList<T>> Buffer<T, TWindowBoundary>(this IObservable<T> source, IObservable<TWindowBoundary> windowBoundaries)
        {
            return Rx.Buffer<T, TWindowBoundary>(source, windowBoundaries);
        }

        // On the engine's clock (scaled time), advanced frame by frame.
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Throttle(source, dueTime, EngineScheduler.Instance);
        }

        // Every frameCount frames, the latest value if one arrived since the last sample; completes with the source.
        public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount)
        {
            return Rx.Create<T>(observer =>
            {
                bool fresh = false;
                T latest = default(T);
                int frames = 0;
                var tick = EngineRunner.EveryFrame(() =>
                {
                    if (++frames < frameCount) return;
                    frames = 0;
                    if (!fresh) return;
                    fresh = false;
                    observer.OnNext(latest);
                });
                var subscription = ObservableExtensions.Subscribe(source,
                    x => { latest = x; fresh = true; },
                    e => { tick.Dispose(); observer.OnError(e); },
                    () => { tick.Dispose(); observer.OnCompleted(); });
                return new CompositeDisposable(tick, subscription);
            });
        }

        // Runs the action on an error of type TException, then ends the stream quietly.
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction) where TException : Exception
        {
            return Rx.Catch(source, (TException e) =>
            {
                errorAction(e);
                return Rx.Empty<T>();
            });
        }

        // A coroutine on the engine's hidden runner that ends when the source does, passing its last value to onResult.
        public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError = null)
        {
            return EngineRunner.Instance.StartCoroutine(RunToEnd(source, onResult, onError));
        }

        static IEnumerator RunToEnd<T>(IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            bool done = false, hasValue = false;
            T last = default(T);
            Exception error = null;
            var subscription = ObservableExtensions.Subscribe(source,
                x => { last = x; hasValue = true; },
                e => { error = e; done = true; },
                () => done = true);
            while (!done) yield return null;
            subscription.Dispose();
            if (error != null)
            {
                if (onError == null) throw error;
                onError(error);
            }
            else if (hasValue) onResult(last);
        }

        public static LazyTask<T> ToLazyTask<T>(this IObservable<T> source) { return new LazyTask<T>(source); }
    }
}
