namespace Pelteto
{
    /// <summary>
    /// One plain object of type T, made on first use and dropped by destroy.
    /// </summary>
    public class Singleton<T> where T : Singleton<T>, new()
    {
        static T _instance;

        static public T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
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
            _instance = null;
        }
    }
}
