/*
 * Passes recording commands to ScreenRecorder and raises static events when a recording starts or
 * stops. Support is decided by a flag in the build configuration.
 */
using System;
using UnityEngine;

public class GameEngineRecord : GameEngineSingleton<GameEngineRecord>
{
	public static event Action onRecordStarted;
	public static event Action onRecordStopped;

	public bool IsRecordingSupported()
	{
		return GameEngine.buildConfiguration.everyplayRecordingSupported;
	}

	public bool IsRecording()
	{
		return ScreenRecorder.isRecording;
	}

	public bool IsPaused()
	{
		return ScreenRecorder.isPaused;
	}

	public void StartRecording()
	{
		// onRecordStarted fires after every call, even if a recording was already running.
		ScreenRecorder.StartRecording();
		if (onRecordStarted != null)
		{
			onRecordStarted();
		}
	}

	public void PauseRecording()
	{
		ScreenRecorder.PauseRecording();
	}

	public void ResumeRecording()
	{
		ScreenRecorder.ResumeRecording();
	}

	public void StopRecording()
	{
		// Stop is guarded, so onRecordStopped fires only when a recording was actually running.
		if (!IsRecording())
		{
			return;
		}
		ScreenRecorder.StopRecording();
		if (onRecordStopped != null)
		{
			onRecordStopped();
		}
	}

	public void PlayLastRecording()
	{
		ScreenRecorder.PlayLastRecording();
	}
}
