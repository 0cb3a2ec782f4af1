/*
 * Concrete serializable UnityEvent subclasses for float, bool, int and string, which other classes
 * use to create their generic events.
 */
using System;
using UnityEngine.Events;

namespace DordeVel
{
    [Serializable]
    public class UnityEventFloat : UnityEvent<float>
    {
    }

    [Serializable]
    public class UnityEventBool : UnityEvent<bool>
    {
    }

    [Serializable]
    public class UnityEventInt : UnityEvent<int>
    {
    }

    [Serializable]
    public class UnityEventString : UnityEvent<string>
    {
    }
}
