/*
 * Keeps one static instance for each component type T. The getter returns the stored instance, or
 * else one found in the scene, or else a new GameObject with T added, and runs Init on it once.
 * Awake lets the first component to wake claim the slot. Both destroy and OnDestroy clear it, so
 * the next access finds or builds another instance.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One component of type T per game: the one in the scene, or a new GameObject named after T.
    /// Init runs once, when the instance wakes or is first reached.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        static T _instance;
        /// <summary>
        /// This flag belongs to each component, so a replacement instance runs Init again.
        /// </summary>
        bool _initialized;

        static public T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    _instance.initOnce();
                }
                return _instance;
            }
        }

        static public bool hasInstance()
        {
            return _instance != null;
        }

        static public void destroy()
        {
            if (_instance != null)
            {
                DestroyImmediate(_instance.gameObject);
            }
            _instance = null;
        }

        public virtual void Init()
        {
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                // A later component of the same type neither replaces the stored instance nor runs
                // Init.
                _instance = (T)this;
            }
            if (_instance == this)
            {
                initOnce();
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        void initOnce()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            Init();
        }
    }
}
