/*
 * Persistent singleton holding the music and sound switches in PlayerPrefs, both on when unset.
 * Setting Music also mutes or unmutes the assigned source, and Awake writes the stored value back
 * so the source matches it at start.
 */
using UnityEngine;
using DordeVel;

public class AudioController : Singleton<AudioController>
{
	private const string KeyMusic = "AudioController_Music";
	private const string KeySound = "AudioController_Sound";

	[SerializeField] private AudioSource music = null;

	public bool Music
	{
		get { return PlayerPrefs.GetInt(KeyMusic, 1) != 0; }
		set
		{
			PlayerPrefs.SetInt(KeyMusic, value ? 1 : 0);
			if (music)
			{
				music.mute = !value;
			}
		}
	}

	public bool Sound
	{
		get { return PlayerPrefs.GetInt(KeySound, 1) != 0; }
		set { PlayerPrefs.SetInt(KeySound, value ? 1 : 0); }
	}

	protected override void Awake()
	{
		base.Awake();

		Music = Music;
	}
}
