// Stand-in for UniRx's LazyTask<T>: an observable run on the engine only when Start is called, keeping its last value.
using System;
using UnityEngine;

namespace UniRx
{
    public class LazyTask<T>
    {
        readonly IObservable<T> source;

        internal LazyTask(IObservable<T> source) { this.source = source; }

        public T Result { get; private set; }

        public Exception Exception { get; private set; }

        public Coroutine Start() { return source.StartAsCoroutine(x => Result = x, e => Exception = e); }
    }
}
