// Stand-in for UniRx's Subject<T>, handing on to System.Reactive's subject.
using System;

namespace UniRx
{
    public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) { inner.OnNext(value); }

        public void OnError(Exception error) { inner.OnError(error); }

        public void OnCompleted() { inner.OnCompleted(); }

        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }

        // An instance form too, so callers without `using System;` (e.g. _Health.cs, TrashManager.cs) reach it.
        public IDisposable Subscribe(Action<T> onNext) { return ObservableExtensions.Subscribe(inner, onNext); }

        public void Dispose() { inner.Dispose(); }
    }
}
