using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[SceneLoadShouldDestroyInstance]
public class SceneOnlyService : GameEngineSingleton<SceneOnlyService>
{
}

// Singletons, purchases, quality, recording and the input actions.
public class GameEngineServicesTests : EngineTest
{
	[Fact]
	public void SingletonsSurviveSceneLoadsUnlessMarked()
	{
		Engine.RegisterScene("Empty", () => { });
		GameEngineAudio audio = GameEngineSingleton<GameEngineAudio>.Instance;
		SceneOnlyService sceneOnly = SceneOnlyService.Instance;
		Assert.NotNull(audio.audioSourceUI);

		Engine.LoadScene("Empty");
		Assert.Same(audio, GameEngineSingleton<GameEngineAudio>.Instance);
		Assert.True(sceneOnly == null);
		Assert.True(SceneOnlyService.Instance != null);
	}

	[Fact]
	public void QualityLevelIsAppliedAndRestoredOnTheNextStart()
	{
		GameEngineSingleton<GameEngine>.Initialize();
		Assert.Equal(GameEngineQuality.QualityLevel.High, GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum());
		GameEngineSingleton<GameEngineQuality>.Instance.SetQualityLevel(0);
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		Engine.Reset();
		GameEngineSingleton<GameEngine>.Initialize();
		Assert.Equal(GameEngineQuality.QualityLevel.Low, GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum());
	}

	[Fact]
	public void RecordingStartsPausesAndStops()
	{
		GameEngineRecord record = GameEngineSingleton<GameEngineRecord>.Instance;
		int started = 0, stopped = 0;
		Action onStarted = () => started++, onStopped = () => stopped++;
		GameEngineRecord.onRecordStarted += onStarted;
		GameEngineRecord.onRecordStopped += onStopped;
		try
		{
			Assert.True(record.IsRecordingSupported());
			record.StartRecording();
			Assert.Equal(1, started);
			Engine.RunSeconds(1f);
			record.PauseRecording();
			Assert.True(record.IsPaused());
			Engine.RunSeconds(5f);
			record.ResumeRecording();
			Assert.False(record.IsPaused());
			Engine.RunSeconds(1f);
			record.StopRecording();
			Assert.False(record.IsRecording());
			Assert.Equal(1, stopped);
			Assert.InRange(ScreenRecorder.lastRecordingLength, 1.9f, 2.1f);

			// stopping again is no new stop
			record.StopRecording();
			Assert.Equal(1, stopped);
		}
		finally
		{
			GameEngineRecord.onRecordStarted -= onStarted;
			GameEngineRecord.onRecordStopped -= onStopped;
		}
	}

	[Fact]
	public void InputActionsFollowKeysAndSelection()
	{
		GameEngineInput input = GameEngineSingleton<GameEngineInput>.Instance;
		GameObject panel = new GameObject("Panel");
		GameObject button = new GameObject("Button");
		button.transform.SetParent(panel.transform);

		input.selectedGameObject = button;
		Assert.True(input.IsObjectSelected(panel));
		Assert.False(input.IsObjectSelected(panel, false));
		Assert.True(input.IsObjectSelected(button, false));

		Engine.PressKey(KeyCode.LeftArrow);
		Engine.RunFrame();
		Assert.True(input.GetButtonDown("UIScrollLeft", -1));
		Assert.True(input.GetButton("UIScrollLeft", -1));
		Assert.False(input.GetButtonDown("UIScrollRight", -1));
		Assert.False(input.GetButtonDown("NoSuchAction"));
		Engine.RunFrame();
		Assert.False(input.GetButtonDown("UIScrollLeft", -1));
		Assert.True(input.GetButton("UIScrollLeft", -1));
		Assert.Equal(0, input.ConnectedControllersCount());
	}
}
