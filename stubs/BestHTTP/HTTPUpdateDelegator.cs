// Stand-in for BestHTTP's updater object: a component whose Update runs, on the frame loop, what worker threads hand back.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        static readonly ConcurrentQueue<Action> queue = new();
        static HTTPUpdateDelegator instance;

        // Called on the main thread before work starts (Send, Open, connect).
        internal static void CheckInstance()
        {
            if (instance != null)
                return;
            var go = new GameObject("HTTPUpdateDelegator");
            instance = go.AddComponent<HTTPUpdateDelegator>();
            DontDestroyOnLoad(go);
        }

        internal static void Post(Action action) => queue.Enqueue(action);

        void Update()
        {
            while (queue.TryDequeue(out var action))
                action();
        }
    }
}
