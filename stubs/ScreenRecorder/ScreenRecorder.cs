// Stand-in for the device's screen video recorder behind GameEngineRecord. Nothing is captured:
// it keeps the recording state and, on stop, the last recording's length; playing it back is logged.
using UnityEngine;

public static class ScreenRecorder
{
	public static bool isRecording { get; private set; }
	public static bool isPaused { get; private set; }
	public static float lastRecordingLength { get; private set; }

	// seconds recorded so far, and the time recording last started or resumed
	private static float recorded;
	private static float runningSince;

	public static void StartRecording()
	{
		isRecording = true;
		isPaused = false;
		recorded = 0f;
		runningSince = Time.realtimeSinceStartup;
	}

	public static void PauseRecording()
	{
		if (!isRecording || isPaused)
		{
			return;
		}
		recorded += Time.realtimeSinceStartup - runningSince;
		isPaused = true;
	}

	public static void ResumeRecording()
	{
		if (!isRecording || !isPaused)
		{
			return;
		}
		isPaused = false;
		runningSince = Time.realtimeSinceStartup;
	}

	public static void StopRecording()
	{
		if (!isRecording)
		{
			return;
		}
		PauseRecording();
		lastRecordingLength = recorded;
		isRecording = false;
		isPaused = false;
	}

	public static void PlayLastRecording()
	{
		Debug.Log("ScreenRecorder: playing last recording (" + lastRecordingLength.ToString("0.0") + " s)");
	}

	public static void Reset()
	{
		isRecording = false;
		isPaused = false;
		recorded = 0f;
		lastRecordingLength = 0f;
	}
}
