/*
 * Destroys its GameObject when the experiment variant is not one of the listed ones.
 */
using UnityEngine;
using UnityEngine.Events;

public class ExperimentDestroyer : ExperimentDependency
{
    private void Awake()
    {
        onSatisfied.AddListener(DestroySelf);
    }

    private void DestroySelf(bool mustExist)
    {
        // A satisfied result leaves the object in place.
        if (!mustExist)
        {
            Destroy(gameObject);
        }
    }
}
