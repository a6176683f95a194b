using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GameEngineAudioTests : EngineTest
{
	static GameEngineAudio Audio => GameEngineSingleton<GameEngineAudio>.Instance;

	[Fact]
	public void MusicFadesToTheTargetVolume()
	{
		Audio.SetBackGroundMusicVolume(1f);
		Audio.SetBackGroundMusicVolume(0.2f, 2f);
		// an eighth of the way after a quarter second, there after the fade time
		Engine.RunSeconds(0.25f);
		float partway = Audio.audioSourceBackground.volume;
		Assert.InRange(partway, 0.85f, 0.95f);
		Engine.RunSeconds(1.8f);
		Assert.Equal(0.2f, Audio.audioSourceBackground.volume);

		// a volume without fade time is set at once and stops a running fade
		Audio.SetBackGroundMusicVolume(1f, 2f);
		Audio.SetBackGroundMusicVolume(0.5f);
		Engine.RunSeconds(1f);
		Assert.Equal(0.5f, Audio.audioSourceBackground.volume);
	}

	[Fact]
	public void ClickPlaysOnTheUISourceOnTheNextFrame()
	{
		Audio.Click();
		Assert.False(Audio.audioSourceUI.isPlaying);
		Engine.RunFrame();
		Assert.True(Audio.audioSourceUI.isPlaying);

		// forced clicks play at once, even while the game is paused
		Time.timeScale = 0f;
		Audio.Click(true);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("One shot audio"));
	}
}
