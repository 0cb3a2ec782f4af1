/*
 * Shows or hides the player's view as Player reports its enabled state. Enabling stops any running
 * shrink, turns the collider back on and restores full scale. Disabling turns the collider off and
 * shrinks the view over 1/animationSpeed seconds along a squared curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Player))]
public class FXPlayerEnableShower : MonoBehaviour
{
    [SerializeField]
    private Transform view;
    [SerializeField]
    private Collider collider;
    
    private Coroutine hideRoutine;
    
    [SerializeField]
    [Range(0.1f, 10)]
    private float animationSpeed = 1;
    
    private void Awake()
    {
        var player = GetComponent<Player>();
        player.onEnabled.AddListener(OnPlayerEnabled);
    }

    private void OnPlayerEnabled(bool enabled)
    {
        if (enabled)
        {
            if (hideRoutine != null)
            {
                StopCoroutine(hideRoutine);
                hideRoutine = null;
            }
            collider.enabled = true;
            view.localScale = Vector3.one;
        }
        else if (gameObject.activeInHierarchy)
        {
            hideRoutine = StartCoroutine(HideRoutine());
        }
    }

    private IEnumerator HideRoutine()
    {
        collider.enabled = false;
        for (float t = 0; t < 1; t += Time.deltaTime * animationSpeed)
        {
            // At t = 0.5 the scale is 0.25; t stays below 1 inside the loop, so the last frame
            // leaves a small, nonzero scale.
            view.localScale = Vector3.one * Mathf.Pow(1 - t, 2);
            yield return null;
        }

        hideRoutine = null;
    }
}
