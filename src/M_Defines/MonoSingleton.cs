using UnityEngine;

namespace M_Defines
{
    /// <summary>
    /// One shared T per game: Instance finds the live T, or makes a GameObject named after T that
    /// carries it and survives scene loads. Initalize is called by the code when it is ready to set
    /// the manager up; the overrides check IsInit first and call the base last.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance = null;

        public bool IsInit = false;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        _instance = go.AddComponent<T>();
                        DontDestroyOnLoad(go);
                    }
                }
                return _instance;
            }
        }

        public virtual void Initalize()
        {
            IsInit = true;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }

        protected virtual void OnApplicationQuit()
        {
        }
    }
}
