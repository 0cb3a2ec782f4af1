/*
 * Music and sound toggles wired to the AudioController flags of the same names.
 */
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UIOptionsAudio : MonoBehaviour
{
	[SerializeField] private Toggle music = null;
	[SerializeField] private Toggle sound = null;

	private void Start()
	{
		if (music)
		{
			music.onValueChanged.AddListener((bool value) =>
				Singleton<AudioController>.Instance.Music = value);

			// Setting the negated value and then flipping it makes the toggle change twice, so the
			// listener runs and the controller ends with its original value.
			music.isOn = !Singleton<AudioController>.Instance.Music;
			music.isOn = !music.isOn;
		}

		if (sound)
		{
			sound.onValueChanged.AddListener((bool value) =>
				Singleton<AudioController>.Instance.Sound = value);

			sound.isOn = !Singleton<AudioController>.Instance.Sound;
			sound.isOn = !sound.isOn;
		}
	}
}
