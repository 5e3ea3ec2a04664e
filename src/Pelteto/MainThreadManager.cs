/*
 * Lets any thread queue actions that run later on the Unity main thread. Run appends to a static
 * list under a lock, and each Update moves that list into a per-instance copy and runs the copied
 * actions outside the lock. Init records the main thread id used by IsMainThread and keeps the
 * object across scene loads.
 */
namespace Pelteto
{
    using System.Threading;
    using System.Collections.Generic;
    public class MainThreadManager : MonoSingleton<MainThreadManager>
    {
        static List<System.Action> mainThreadActions = new List<System.Action>();
        static object mutex = new object();
        List<System.Action> _copiedActions = new List<System.Action>();

        public static int MainThreadId
        {
            get;
            private set;
        }

        public static int GetCurrentThreadId()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }

        public static bool IsMainThread
        {
            get { return GetCurrentThreadId() == MainThreadId; }
        }

        public static void Create()
        {
            if (MonoSingleton<MainThreadManager>.hasInstance())
            {
                return;
            }

            var instance = MonoSingleton<MainThreadManager>.instance;
            if (instance == null)
                return;
            instance.GetComponent<MainThreadManager>();
        }

        public override void Init()
        {
            MainThreadId = GetCurrentThreadId();
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// An instance is created only from the recorded main thread; other threads just enqueue.
        /// </summary>
        public static void Run(System.Action action)
        {
            if (!MonoSingleton<MainThreadManager>.hasInstance() && IsMainThread)
            {
                Create();
            }

            lock (mutex)
            {
                mainThreadActions.Add(action);
            }
        }

        public static void Reset()
        {
            lock (mutex)
            {
                mainThreadActions.Clear();
            }
        }

       /// <summary>
       /// Actions run after the lock is released, so other threads are not blocked while they
       /// execute, and anything queued during this loop waits for the next frame. An exception from
       /// one action skips the remaining copied actions, and those are not requeued.
       /// </summary>
       void HandleActions()
        {
            _copiedActions.Clear();
            lock (mutex)
            {
                if (mainThreadActions.Count > 0)
                {
                    _copiedActions.AddRange(mainThreadActions);
                    mainThreadActions.Clear();
                }
            }
            
            if (_copiedActions.Count > 0)
            {
                for (int i = 0, len = _copiedActions.Count; i < len; ++i)
                {
                    var action = _copiedActions[i];
                    action();
                }
            }
        }

        void Update()
        {
            HandleActions();
        }
    }
}
