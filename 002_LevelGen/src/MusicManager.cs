/*
 * Plays looping background music on an AudioSource that Awake adds at zero volume. Each play call
 * stops the source, swaps the clip and calls resumeMusic, which plays only when the player's music
 * setting is on and starts the fade-in that Update runs.
 */
using UnityEngine;

/** Class that play the music, the Sound can be activated and deactivated **/
public class MusicManager : MonoBehaviour {

	private const float musicVolume = 0.5f;
	public AudioClip musicMenuClip;
	public AudioClip[] musicInGameClip;

	private AudioSource soundSource;
	private bool mustFadeMusic;

	void Awake()
	{
		soundSource = gameObject.AddComponent<AudioSource>();
		soundSource.loop = true;
		soundSource.playOnAwake = false;
		mustFadeMusic = false;
		soundSource.volume = 0;
		soundSource.rolloffMode = AudioRolloffMode.Logarithmic;
	}

	void Start()
	{
		soundSource.clip = musicMenuClip;
		resumeMusic();
	}

	// Update is called once per frame
	void Update () {
		if ( mustFadeMusic ) {
			// Volume is never reset to zero after Awake, so only the first play fades in; from 0
			// it takes about 50 frames to reach 0.5.
			if ( soundSource.volume < musicVolume ) {
				soundSource.volume += 0.01f;
			}
		}
	}


	void OnDestroy()
	{
		soundSource.Stop();
		Destroy(soundSource.gameObject);
	}

	public void playIngameMusic()
	{
		soundSource.Stop();
		soundSource.clip = musicInGameClip[0];
		resumeMusic();
	}

	public void playMenuMusic()
	{
		soundSource.Stop();
		soundSource.clip = musicMenuClip;
		resumeMusic();
	}

	public void playInterMusic()
	{
		soundSource.Stop();
		soundSource.clip = musicMenuClip;
		resumeMusic();
	}
	

	public void pauseMusic()
	{
		soundSource.Pause();
	}

	public void resumeMusic()
	{
		if ( PlayerInfo.Instance.isMusicOn() ) {
			soundSource.Play();
			mustFadeMusic = true;
		}
	}

	public void stopMusic()
	{
		soundSource.Stop();
	}

}
