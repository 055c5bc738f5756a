/*
 * Gives each type T one shared instance, created with new T() the first time Instance is read and
 * reused after that.
 */
using UnityEngine;

namespace M_Defines
{
    public class Singleton<T> where T : new()
    {
        private static T _instance = default(T);
        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new T();
                return _instance;
            }
        }

    }

}
