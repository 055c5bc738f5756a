// Stand-in for a plugin's VelmeFen.Singleton<T>: a MonoBehaviour singleton; Instance
// returns the live component, creating a GameObject named after T (kept across scenes) on first use.
using UnityEngine;

namespace VelmeFen
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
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

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }
}
