/*
 * Switches the music source, found or added on first use, to the looping game music, which plays
 * unless the MuteMusic preference is 1.
 */
using UnityEngine;

public class MenuSongScript : MonoBehaviour
{
	public AudioClip GameMusic;
	public AudioSource MusicSource;

	public void SwitchToGameMusic()
	{
		if (MusicSource == null)
		{
			MusicSource = GetComponent<AudioSource>();
		}
		if (MusicSource == null)
		{
			MusicSource = gameObject.AddComponent<AudioSource>();
		}

		MusicSource.Stop();
		MusicSource.clip = GameMusic;
		MusicSource.loop = true;

		if (PlayerPrefs.GetInt("MuteMusic") != 1)
		{
			MusicSource.Play();
		}
	}
}
