/*
 * Keeps one instance of T across scene loads: the first to wake becomes Instance and survives
 * loads, while a later copy destroys its whole GameObject.
 */
using UnityEngine;

namespace DordeVel
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            if (Instance && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
