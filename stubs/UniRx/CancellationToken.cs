// Stand-in for UniRx's CancellationToken: tells a coroutine behind an observable that its subscription was disposed.
using System.Reactive.Disposables;

namespace UniRx
{
    public struct CancellationToken
    {
        readonly ICancelable source;

        internal CancellationToken(ICancelable source) { this.source = source; }

        public bool IsCancellationRequested { get { return source != null && source.IsDisposed; } }
    }
}
