/*
 * Holds the game's audio settings and its background and UI audio sources, and stores the two mute
 * flags in the shared GameEngineStorage plist. Awake reads the flags back through their property
 * setters, which also applies the listener volume. It then subscribes to storage resets so the
 * flags carry over. Background volume changes either apply at once or run as a linear fade stepped
 * in Update. One-shot sounds go through PlayOneShot, which Click calls either at once or one frame
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Prefab]
public class GameEngineAudio : GameEngineSingleton<GameEngineAudio>
{
	/// <summary>
	/// Setting this changes the global listener volume and writes storage; unmuting always sets
	/// volume to 1, not to any earlier level.
	/// </summary>
	public bool muteAllAudio
	{
		get { return _muteAllAudio; }
		set 
		{
			_muteAllAudio=value;
			AudioListener.volume = _muteAllAudio ? 0 : 1;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("MuteAllAudio",_muteAllAudio);
		}
	}
	private bool _muteAllAudio;

	/// <summary>
	/// Only stored and read by canPlayBackgroundMusic; setting it does not stop music that is
	/// already playing.
	/// </summary>
	public bool muteMusic
	{
		get { return _muteMusic; }
		set 
		{
			_muteMusic = value;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("MuteMusic",_muteMusic);
		}
	}
	private bool _muteMusic;


	

	public AudioClip clickSound;

	public AudioSource audioSourceBackground;
	
	public AudioSource audioSourceUI;
	
	public AudioListener audioListener;

	public bool canPlayBackgroundMusic
	{
		get { return !muteMusic && !muteAllAudio; }
	}

	#region MonoBehaviour methods
	// Use this for initialization
	void Awake ()
	{
		muteAllAudio = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("MuteAllAudio",false);
		muteMusic =GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("MuteMusic",false);

		GameEngineStorage.onResetStorage += OnResetStorage;
	}
	#endregion 
	#region Background music

	public void PlayBackgroundMusic()
	{
		// While muted the call does nothing; music must be started again after unmuting.
		if (canPlayBackgroundMusic) audioSourceBackground.Play();
	}

	public void StopBackgroundMusic()
	{
		audioSourceBackground.Stop();
	}

	public bool IsBackgroundMusicPlaying()
	{
		return audioSourceBackground.isPlaying;
	}


	#endregion


	/// <summary>
	/// Fade state written by SetBackGroundMusicVolume and consumed each frame by Update.
	/// </summary>
	bool audioFade;
	float audioFadeTarget;
	float audioFadeTime;
	bool audioFadeUp;
	float audioFadeDiff;

	public void Update()
	{
		if (!audioFade) 
			return;

		float newVolume;

		// Linear step: fading from 0.2 to 1.0 over 2 seconds gives a diff of 0.8, so 0.4 is added
		// per second; overshoot is clamped to the target and ends the fade.
		newVolume = audioSourceBackground.volume + (audioFadeDiff * Time.deltaTime / audioFadeTime);
		if (audioFadeUp && (newVolume > audioFadeTarget))
		{
			newVolume = audioFadeTarget;
			audioFade = false;
		}
		else if (!audioFadeUp && (newVolume < audioFadeTarget))
		{
			newVolume = audioFadeTarget;
			audioFade = false;
		}
	
		audioSourceBackground.volume = newVolume;
	}


	public void SetBackGroundMusicVolume(float volume,float fadeTime =0f)
	{
		// A zero fade time sets the volume at once and cancels any running fade.
		if (fadeTime == 0)
		{
			audioFade = false;
			audioSourceBackground.volume = volume;
		}
		else
		{
			audioFade=true;
			audioFadeTarget=volume;
			audioFadeTime = fadeTime;
			audioFadeDiff = volume - audioSourceBackground.volume;
			if (audioFadeDiff > 0) audioFadeUp=true; else audioFadeUp = false;
		}
	}

	public void PlayOneShot(AudioClip clip,bool useUIAudioSource=false)
	{
		// Some games (virtual realities) play the pause sound 
		// but can't play while in pause because timeScale = 0
		// work around
		float save = Time.timeScale;
		// The time scale is forced to 1 only around the play calls and restored right after.
		Time.timeScale = 1;

		// play simple sound
		if (useUIAudioSource && audioSourceUI!=null) audioSourceUI.PlayOneShot(clip);
		else // use same sound source that the other musics
			if (audioListener != null) AudioSource.PlayClipAtPoint(clip,audioListener.transform.position);
			else AudioSource.PlayClipAtPoint(clip,Vector3.zero);

		// Restore the timescale
		Time.timeScale = save;
	}
	
	public void Click(bool forceImmediately=false)
	{
		// The immediate path does not pass the UI flag and so plays at the listener position; the
		// deferred path uses the UI source.
		if (forceImmediately) PlayOneShot(clickSound);
		else StartCoroutine(ClickCoroutine());
	}
	
	IEnumerator ClickCoroutine()
	{
		// At the beginning of the next frame if we play another sound, it will be played with a delay
		// because Unity can't play sounds in the AudioSource because it is already playing another sound.
		// So we wait until the next frame end, so the AudioSource has the time to stop itself automatically
		// when the sound is played ( since isPlaying flag not set )
		
		yield return null;
		
		PlayOneShot(clickSound,true);
	}

	#region Storage
	/// <summary>
	/// Called with the new and the old lists on storage reset; copying the mute flags keeps audio
	/// preferences across a reset.
	/// </summary>
	public void OnResetStorage(GameEnginePropertyList plist,GameEnginePropertyList old)
	{
		plist.setBool("MuteAllAudio",old.getBool("MuteAllAudio",false));
		plist.setBool("MuteMusic",old.getBool("MuteMusic",false));
	}
	#endregion

}
