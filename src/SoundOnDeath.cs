/*
 * Plays its sound when the Destructable on the same object dies.
 */
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class SoundOnDeath : SoundBehaviour
{
    private void OnValidate()
    {
        // Forced to Manual in the editor, so the sound plays from onDie rather than any automatic
        // trigger.
        playTrigger = PlayTrigger.Manual;
    }

    protected override void Awake()
    {
        base.Awake();

        GetComponent<Destructable>().onDie.AddListener(Play);
    }
}
