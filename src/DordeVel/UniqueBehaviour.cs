/*
 * Makes the most recently awakened T the Instance, without destroying others or surviving loads,
 * and announces each change through an event shared by all objects of that T. On destroy, Instance
 * clears only if it is still this object, so a newer one stays.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DordeVel
{
    public abstract class UniqueBehaviour<T> : MonoBehaviour where T : UniqueBehaviour<T>
    {
        public static T Instance { get; private set; }

        public static readonly UnityEvent<T> onInstanceChanged = new UnityEventInstance();

        protected virtual void Awake()
        {
            onInstanceChanged.Invoke(Instance = (T)this);
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                onInstanceChanged.Invoke(Instance = null);
            }
        }

        private class UnityEventInstance : UnityEvent<T>
        {
        }
    }
}
