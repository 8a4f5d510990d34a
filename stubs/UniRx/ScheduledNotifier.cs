// Stand-in for UniRx's ScheduledNotifier<T>: an IProgress<T> whose reports are sent to its subscribers at once.
using System;

namespace UniRx
{
    public class ScheduledNotifier<T> : IObservable<T>, IProgress<T>
    {
        readonly Subject<T> trigger = new Subject<T>();

        public void Report(T value) { trigger.OnNext(value); }

        public IDisposable Subscribe(IObserver<T> observer) { return trigger.Subscribe(observer); }
    }
}
