// Part of the UniRx stand-in: an Rx scheduler on the engine's scaled clock, run by the hidden runner each frame (no sleeping).
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Queues each piece of work with its due time and a running order number. Each frame, Tick
    /// runs whatever is due, earliest first, with ties going in queue order. Work queued during a
    /// tick waits for the next one.
    /// </summary>
    internal sealed class EngineScheduler : IScheduler
    {
        sealed class Item
        {
            public DateTimeOffset due;
            public long order;
            public Action run;
        }

        internal static readonly EngineScheduler Instance = new EngineScheduler();
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly List<Item> queue = new List<Item>();
        long nextOrder;

        public DateTimeOffset Now { get { return Epoch + TimeSpan.FromSeconds(Time.time); } }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, Now + (dueTime < TimeSpan.Zero ? TimeSpan.Zero : dueTime), action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            EngineRunner.Ensure();
            var result = new SingleAssignmentDisposable();
            var item = new Item { due = dueTime, order = nextOrder++ };
            item.run = () => { if (!result.IsDisposed) result.Disposable = action(this, state); };
            queue.Add(item);
            return System.Reactive.Disposables.Disposable.Create(() => { queue.Remove(item); result.Dispose(); });
        }

        internal void Clear() { queue.Clear(); }

        // Runs, earliest first, the work due by now that was queued before this tick began.
        internal void Tick()
        {
            var now = Now;
            long limit = nextOrder;
            while (true)
            {
                Item next = null;
                foreach (var item in queue)
                    if (item.due <= now && item.order < limit && (next == null || item.due < next.due || item.due == next.due && item.order < next.order))
                        next = item;
                if (next == null) return;
                queue.Remove(next);
                try { next.run(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
