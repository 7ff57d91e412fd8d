/*
 * At start, adds four looping audio sources, one per clip field. Each has minimum distance 5 and
 * no Doppler effect. The engine source is played at volume 0.5, and the brake, throttle and skid
 * sources are created at 0.3 without playing.
 */
using UnityEngine;

public class CarAudio : MonoBehaviour
{
	public AudioClip EngineClip;
	public AudioClip BrakeClip;
	public AudioClip ThrottleClip;
	public AudioClip SkidClip;

	public AudioSource EngineSource;
	public AudioSource BrakeSource;
	public AudioSource ThrottleSource;
	public AudioSource skidSource;

	AudioSource SetUpEngineAudioSource(AudioClip clip, float vol = 0.5f)
	{
		// Each call adds a new AudioSource to the object; none is reused.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = vol;
		source.loop = true;
		source.minDistance = 5;
		source.dopplerLevel = 0f;
		return source;
	}

	void Start()
	{
		EngineSource = SetUpEngineAudioSource(EngineClip, 0.5f);
		BrakeSource = SetUpEngineAudioSource(BrakeClip, 0.3f);
		ThrottleSource = SetUpEngineAudioSource(ThrottleClip, 0.3f);
		skidSource = SetUpEngineAudioSource(SkidClip, 0.3f);
		EngineSource.Play();
	}
}
