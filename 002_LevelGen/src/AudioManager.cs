using UnityEngine;

/// <summary>
/// Plays the sound effects named in AudioClips. There are no sound files in this build, so each
/// sound is written to the log instead.
/// </summary>
public class AudioManager {

	static AudioManager instance = new AudioManager();
	public static AudioManager Instance { get { return instance; } }

	public void PlayOne(AudioClips.Clip clip) {
		PlayOne(clip, 1f, 1f, 0f);
	}

	/// <summary>
	/// pan runs from -1 (left) to 1 (right); values past that are held at the ends.
	/// </summary>
	public void PlayOne(AudioClips.Clip clip, float volume, float pitch, float pan) {
		Debug.Log("sound: " + clip + (pan != 0f ? " pan " + Mathf.Clamp(pan, -1f, 1f).ToString("0.00") : ""));
	}
}
