// Stand-in for the maker's core library: a behaviour made on first use and kept across scenes.
using UnityEngine;

namespace Cyvatix.Core
{
    public class SingletonGlobal<T> : MonoBehaviour where T : SingletonGlobal<T>
    {
        private static T instance;

        /// <summary>
        /// Made on a new GameObject the first time it is asked for.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject gameObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
