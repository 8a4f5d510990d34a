// Part of the UniRx stand-in: the hidden MonoBehaviour, kept across scene loads, that runs its coroutines and per-frame work.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal sealed class EngineRunner : MonoBehaviour
    {
        sealed class FrameAction
        {
            public Action action;
            public bool removed;
        }

        static EngineRunner instance;
        static readonly List<FrameAction> frameActions = new List<FrameAction>();

        internal static EngineRunner Instance { get { Ensure(); return instance; } }

        internal static void Ensure()
        {
            if (instance != null) return;
            // A dead runner means the engine was restarted: what was waiting belonged to the old run.
            frameActions.Clear();
            EngineScheduler.Instance.Clear();
            var go = new GameObject("UniRx.EngineRunner");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<EngineRunner>();
        }

        // Runs an action in every Update of the runner until the returned handle is disposed.
        internal static IDisposable EveryFrame(Action action)
        {
            Ensure();
            var entry = new FrameAction { action = action };
            frameActions.Add(entry);
            return Disposable.Create(() => { entry.removed = true; frameActions.Remove(entry); });
        }

        void Update()
        {
            foreach (var entry in frameActions.ToArray())
            {
                if (entry.removed) continue;
                try { entry.action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            EngineScheduler.Instance.Tick();
        }
    }
}
