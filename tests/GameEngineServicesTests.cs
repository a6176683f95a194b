using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[SceneLoadShouldDestroyInstance]
public class SceneOnlyService : GameEngineSingleton<SceneOnlyService>
{
}

// Singletons: kept across scene loads unless marked.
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
}
