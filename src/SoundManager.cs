/*
 * Plays each SoundName as a one-shot through this object's AudioSource, creating an empty named
 * clip on first request and reusing it after. PlaySound goes through Instance, so Awake must have
 * run before the first call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	AudioSource _source;
	readonly Dictionary<SoundName, AudioClip> _clips = new Dictionary<SoundName, AudioClip>();

	void Awake()
	{
		Instance = this;
		_source = GetComponent<AudioSource>();
	}

	public static void PlaySound(SoundName sound)
	{
		AudioClip clip;
		if (!Instance._clips.TryGetValue(sound, out clip))
			Instance._clips[sound] = clip = new AudioClip { name = sound.ToString() };
		Instance._source.PlayOneShot(clip);
	}
}
