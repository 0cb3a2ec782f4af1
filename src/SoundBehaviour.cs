/*
 * Base for components that play one clip through their AudioSource, at Awake or when Play is
 * called, and only when the AudioController exists and has sound on.
 */
using UnityEngine;
using DordeVel;

[RequireComponent(typeof(AudioSource))]
public abstract class SoundBehaviour : MonoBehaviour
{
    protected enum PlayTrigger
    {
        Manual,
        Awake,
    }

    [SerializeField]
    protected PlayTrigger playTrigger = PlayTrigger.Awake;

    [SerializeField]
    private AudioClip clip;

    private AudioSource source;

    protected virtual void Awake()
    {
        source = GetComponent<AudioSource>();
        // source is set here, so Play needs this Awake to have run first.
        if (playTrigger == PlayTrigger.Awake)
        {
            Play();
        }
    }

    public void Play()
    {
        var audio = Singleton<AudioController>.Instance;
        if (audio && audio.Sound)
        {
            source.PlayOneShot(clip);
        }
    }
}
