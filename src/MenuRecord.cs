/*
 * Replay screen over a Recorder. It drives frame playback from its own clock in Update, keeps the
 * position slider and time labels in step, and switches between four cameras. Where the platform
 * supports it, it also records the replay through GameEngineRecord. autoplayBack is the single
 * playing flag, and PlaybackStart and PlaybackStop set it and refresh the buttons. Opening
 * subscribes UpdateButtonState to the record start and stop events and closing removes it, so the
 * two must stay paired. While recording, the transport buttons are disabled and running out of
 * frames ends the recording through Record.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuRecord : Menu
{
	// buttons
	public Button buttonClose;
	public Button buttonPlayPause;
	public Button buttonPrev;
	public Button buttonNext;
	public Button buttonRewind;
	public Button buttonRecord;

	// images
	public Sprite imageRecordOn;
	public Sprite imageRecordOff;
	public Sprite imagePause;
	public Sprite imagePlay;
	
	// components
	public Hud hud;
	public Recorder recorder;
	
	// properties
	public bool autoplayBack = false;
	public Game game;

	// camera
	public Slider sliderPosition;
	
	public float playbackTime = 0;
	
	public Text labelTimeStart;
	public Text labelTimeEnd;
	public Camera cameraGoalLeft;
	public Camera cameraGoalRight;
	public Camera cameraTop;
	
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonPlayPause.gameObject;

		GameEngineRecord.onRecordStarted += UpdateButtonState;
		GameEngineRecord.onRecordStopped += UpdateButtonState;
		
		UpdateButtonState();
		
		// Normalizing comes before PlaybackSize is read for the slider range and the end label.
		recorder.PlaybackNormalize();
		
		sliderPosition.maxValue = recorder.PlaybackSize();
		
		float gameTimeInSeconds = recorder.PlaybackGameTime(0);
		// Times show hours and two-digit minutes, with seconds dropped: 3725 seconds gives 1 and
		// 2, shown as 1:02.
		int hours = ((int) gameTimeInSeconds / 3600);
		int minutes = ((int) (gameTimeInSeconds % 3600) / 60);
		labelTimeStart.text = System.String.Format("{0}:{1:00}", hours, minutes);
		
		gameTimeInSeconds = recorder.PlaybackGameTime(recorder.PlaybackSize());
		hours = ((int) gameTimeInSeconds / 3600);
		minutes = ((int) (gameTimeInSeconds % 3600) / 60);
		labelTimeEnd.text = System.String.Format("{0}:{1:00}", hours, minutes);
		
		PlaybackSeek(0);
		
		game.joypad.UpdateControls();
		
		hud.buttonPause.gameObject.SetActive(false);
		hud.buttonRecord.gameObject.SetActive(false);
	}

	public override void OnMenuClose()
	{
		hud.buttonPause.gameObject.SetActive(true);

		// Closing restores the follow camera and turns off the other three, whatever
		// OnCameraSelected picked.
		game.mainCamera.gameObject.SetActive(true);
		cameraGoalLeft.gameObject.SetActive(false);
		cameraGoalRight.gameObject.SetActive(false);
		cameraTop.gameObject.SetActive(false);
		
		GameEngineRecord.onRecordStarted -= UpdateButtonState;
		GameEngineRecord.onRecordStopped -= UpdateButtonState;
		
		recorder.PlaybackStopAllAudioClips();
		
		base.OnMenuClose();
		
		game.joypad.UpdateControls();
	}

	public void OnPlayback(bool playback)
	{
		// Entering playback pauses the game and rewinds the recorder; leaving stops autoplay and
		// any recording before returning the game to live play.
		if(playback == true)
		{
			Game.SetPause(true);
			game.OnPlayback(true);
			recorder.PlaybackRewind();
		}
		else
		{
			PlaybackStop();
			GameEngineSingleton<GameEngineRecord>.Instance.StopRecording();
			game.OnPlayback(false);
		}
	}
	
	public void PlaybackPrev()
	{
		playbackTime = 0;
		recorder.PlaybackPrev();
	}
	
	public void PlaybackNext()
	{
		playbackTime = 0;
		recorder.PlaybackNext(false);
	}
	
	public void PlaybackSeek(float value)
	{
		playbackTime = 0;
		recorder.PlaybackStopAllAudioClips();
		// Seeks to the slider value truncated to an int, after silencing clips and clearing the
		// frame clock.
		recorder.PlaybackSeek((int) sliderPosition.value);
		UpdatePlaybackTime();
	}
	
	public void PlaybackStart()
	{
		autoplayBack = true;
		playbackTime = 0;
		UpdateButtonState();
	}

	public void PlaybackStop()
	{
		autoplayBack = false;
		UpdateButtonState();
	}
	
	public void Play()
	{
		// While recording, this button pauses or resumes the recording together with autoplay;
		// otherwise it just toggles autoplay.
		if(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
		{
			if(GameEngineSingleton<GameEngineRecord>.Instance.IsPaused())
			{
				GameEngineSingleton<GameEngineRecord>.Instance.ResumeRecording();
				PlaybackStart();
			}
			else
			{
				GameEngineSingleton<GameEngineRecord>.Instance.PauseRecording();
				PlaybackStop();
			}
		}
		else
		{
			GameEngineSingleton<GameEngineAudio>.Instance.Click();
			
			if(autoplayBack == true)
			{
				PlaybackStop();
			}
			else
			{
				PlaybackStart();
			}
		}

		UpdateButtonState();
	}
	
	public void PlayRewind()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		recorder.PlaybackRewind();
		PlaybackStart();
		UpdateButtonState();
	}
	
	public void UpdatePlaybackTime()
	{
		float gameTimeInSeconds = recorder.PlaybackGameTime();
		int hours = ((int) gameTimeInSeconds / 3600);
		int minutes = ((int) (gameTimeInSeconds % 3600) / 60);
		hud.timeText.text = System.String.Format("{0}:{1:00}", hours, minutes);
	}
	
	public override void Update()
	{
		base.Update();
		
		// handle playback autoplay
		if(autoplayBack == true && Game.playbackModeActive == true)
		{
			// Unscaled time advances whatever Time.timeScale is, so the replay clock keeps
			// running.
			playbackTime = playbackTime + Time.unscaledDeltaTime;
			
			float delay = 0;
			// During a recording, running out of frames ends it through Record; otherwise autoplay
			// simply stops.
			if(recorder.PlaybackGetDelayOfFrame(out delay))
			{
				// no more frames
				if(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
				{
					// recording stopped, last frame?
					Record();
					return;
				}
				
				PlaybackStop();
				return;
			}
			
			// frames to advance at sixty frames per second
			const float SIXTYFPS = 0.016666668f;
			// next counts the whole 60 fps frames still to wait, truncated toward zero. With delay
			// 0.05 and playbackTime 0.01 it is 2, so nothing advances. With playbackTime 0.11 it
			// is -3, so the loop advances four frames to catch up.
			int next = (int)((delay - playbackTime) / SIXTYFPS);
			if(next >= 1)
			{
				// last frame, wait
				return;
			}

			for(; next <= 0; next++)
			{
				bool end = recorder.PlaybackNext(true);
				if(end)
				{
					if(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
					{
						Record();
						return;
					}
					
					PlaybackStop();
					return;
				}
			}

			// rewind delay
			playbackTime = 0;
			// Because playbackTime was zeroed after advancing, the next frame's delay is measured
			// from this update.
			UpdatePlaybackTime();
		}
		
		// update position slider
		sliderPosition.onValueChanged.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
		sliderPosition.value = recorder.PlaybackPosition();
		sliderPosition.onValueChanged.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
	}
	
	public void LateUpdate()
	{
		if(Game.playbackModeActive == true)
		{
			// Runs in LateUpdate so the recorded frame is applied after other scripts' Update
			// calls in the same frame.
			recorder.PlaybackCurrentFrame();
		}
	}
	
	public void UpdateButtonState()
	{
		if(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
		{
			// disable outher buttons while recording
			buttonPlayPause.interactable = false;
			buttonPrev.interactable = false;
			buttonNext.interactable = false;
			buttonRewind.interactable = false;
			
			buttonRecord.image.sprite = imageRecordOn;
		}
		else
		{
			// enable all buttons
			buttonPlayPause.interactable = true;
			buttonPrev.interactable = true;
			buttonNext.interactable = true;
			buttonRewind.interactable = true;
			
			buttonRecord.image.sprite = imageRecordOff;

			if(!GameEngineSingleton<GameEngineRecord>.Instance.IsRecordingSupported())
			{
				buttonRecord.interactable = false;
			}
			else
			{
				buttonRecord.interactable = true;
			}
		}
		
		if(autoplayBack == true)
		{
			buttonPlayPause.image.sprite = imagePause;
		}
		else
		{
			buttonPlayPause.image.sprite = imagePlay;
		}
	}
	
	public void Record()
	{
		if(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording())
		{
			// stop recording
			PlaybackStop();
			GameEngineSingleton<GameEngineRecord>.Instance.StopRecording();
			
			// start playing and recording last video (for preview)
			GameEngineSingleton<GameEngineRecord>.Instance.PlayLastRecording();
		}
		else
		{
			// start recording
			
			// playing back?
			float delay = 0;
			// If no frame is left the replay is rewound first; both branches start autoplay, so
			// recording begins with playback running.
			if(recorder.PlaybackGetDelayOfFrame(out delay))
			{
				PlayRewind();
			}
			else
			{
				// already playing back
				PlaybackStart();
			}
			
			GameEngineSingleton<GameEngineRecord>.Instance.StartRecording();
		}
		
		UpdateButtonState();
	}
	
	public void OnCameraSelected(string camera)
	{
		// All four cameras are turned off first, so a name other than Follow, GoalLeft, GoalRight
		// or Top leaves none active.
		game.mainCamera.gameObject.SetActive(false);
		cameraGoalLeft.gameObject.SetActive(false);
		cameraGoalRight.gameObject.SetActive(false);
		cameraTop.gameObject.SetActive(false);

		if(camera == "Follow")
		{
			game.mainCamera.gameObject.SetActive(true);
		}
		
		if(camera == "GoalLeft")
		{
			cameraGoalLeft.gameObject.SetActive(true);
		}

		if(camera == "GoalRight")
		{
			cameraGoalRight.gameObject.SetActive(true);
		}
		
		if(camera == "Top")
		{
			cameraTop.gameObject.SetActive(true);
		}
	}
	
	public void OnCloseClicked()
	{
		hud.OnRecordClicked();
	}
}
