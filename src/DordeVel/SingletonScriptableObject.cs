/*
 * Loads the asset of type T from Resources by the type's name on first use; while none is found,
 * each access tries again and yields null.
 */
using UnityEngine;

namespace DordeVel
{
    public abstract class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                }

                return instance;
            }
        }
    }
}
