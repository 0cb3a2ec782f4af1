/*
 * Turns its GameObject on or off to match whether the experiment condition holds.
 */
using UnityEngine;

public class ExperimentActivator : ExperimentDependency
{
    private void Awake()
    {
        onSatisfied.AddListener(gameObject.SetActive);
    }
}
