/*
 * Sinks the building's visual root into the ground as it loses health. While alive, the target
 * depth is the missing health fraction of half the height; on death the target is 1.1 heights down
 * and the colliders are turned off. One coroutine at a time drops the view under gravity until it
 * passes the target, and it destroys the object after a death fall. Start turns off DestroyOnDie
 * so the fall can play out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class FXBuildingGoToHell : MonoBehaviour
{
    private const float deepRatio = 0.5f;
    
    private Destructable destructable;

    private Transform view;
    private float viewPositionYInitial;
    private float viewPositionYPossible;
    private Coroutine goToHellAnimationRoutine;

    /// <summary>
    /// Starts at 1 and takes the tallest collider bound, so it is never below 1.
    /// </summary>
    private float height = 1;

    private void Awake()
    {
        destructable = GetComponent<Destructable>();
        destructable.onHealthChanged.AddListener(OnHealthChanged);

        foreach (var collider in GetComponents<Collider>())
        {
            height = Mathf.Max(height, collider.bounds.size.y);
        }

        // Climbs from the first child Renderer to the direct child of this transform so the whole
        // view moves together; a missing Renderer throws here.
        view = GetComponentInChildren<Renderer>().transform;
        while (view.parent && view.parent != transform)
        {
            view = view.parent;
        }
        viewPositionYInitial = view.localPosition.y;
    }

    void Start()
    {
        destructable.DestroyOnDie = false;
    }

    private void OnHealthChanged(float health)
    {
        if (destructable.IsAlive)
        {
            // With height 10 and half health, the view target sits 2.5 below its start.
            viewPositionYPossible = viewPositionYInitial - (1 - destructable.HealthNormalized) * height * deepRatio;
        }
        else
        {
            viewPositionYPossible = viewPositionYInitial - height * 1.1f;
            var components = GetComponents<Collider>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = false;
            }
        }

        // A running fall reads the updated target each frame, so it is not restarted.
        if (goToHellAnimationRoutine == null)
        {
            goToHellAnimationRoutine = StartCoroutine(GoToHellAnimationRoutine());
        }
    }

    private IEnumerator GoToHellAnimationRoutine()
    {
        // The fall begins one frame after the health change.
        yield return null;
        var fallSpeed = Vector3.zero;
        while (viewPositionYPossible < view.localPosition.y)
        {
            fallSpeed += Physics.gravity * Time.deltaTime;
            view.localPosition += fallSpeed * Time.deltaTime;
            yield return null;
        }

        // Only the death target differs by a full height or more, since alive targets stay within
        // half the height, so only a death leads to destruction.
        if (Mathf.Abs(viewPositionYInitial - viewPositionYPossible) >= height)
        {
            Destroy(gameObject);
        }

        // Clearing the handle lets the next change start a new fall from zero speed.
        goToHellAnimationRoutine = null;
    }
}
