// Stand-in for UniRx's ObservableUpdateTrigger: fires on each Update of its object, completes when it is destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        [NonSerialized] Subject<Unit> update;

        public IObservable<Unit> UpdateAsObservable() { return update ?? (update = new Subject<Unit>()); }

        void Update()
        {
            if (update != null) update.OnNext(Unit.Default);
        }

        void OnDestroy()
        {
            if (update != null) update.OnCompleted();
        }
    }
}
