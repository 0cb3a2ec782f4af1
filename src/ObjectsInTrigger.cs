/*
 * Tracks which colliders are inside this trigger and exposes one of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsInTrigger : MonoBehaviour
{
    private readonly HashSet<Collider> colliders = new HashSet<Collider>();
    
    public Collider AnyCollider
    {
        get
        {
            var enumerator = colliders.GetEnumerator();
            // Returns the first in set order, which is arbitrary, or null when the trigger is
            // empty.
            return enumerator.MoveNext() ? enumerator.Current : null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The set ignores a second enter from the same collider.
        colliders.Add(other);
    }

    private void OnTriggerExit(Collider other)
    {
        colliders.Remove(other);
    }
}
