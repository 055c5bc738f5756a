// Stand-in for the SA plugin's SA.Common.Pattern.Singleton<T>: a MonoBehaviour singleton; Instance
// returns the live component, creating a GameObject named after T (kept across scenes) on first use.
// Also declares the SA.Common.Models and SA.Common.Pattern.Template namespaces the game imports.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }

        // True while a live instance exists (reading Instance would create one).
        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }
}

namespace SA.Common.Pattern.Template
{
}

namespace SA.Common.Models
{
}
