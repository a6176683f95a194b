using System.IO;
using UnityEngine.StandIn;
using Xunit;

// The start as a user runs it: its commands from a file, the app closing at their end, the cloud save.
public class StartTests : EngineTest
{
	void Start(params string[] commands)
	{
		string file = Path.Combine(dataPath, "commands.txt");
		File.WriteAllLines(file, commands);
		Engine.Reset();
		Program.Main(new[] { file });
	}

	static bool Muted => GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio;

	[Fact]
	public void TheAppClosesAtTheEndOfTheCommandsAndKeepsTheUnsavedSetting()
	{
		Start("call MenuMain OnAudioClicked");
		Assert.True(Engine.quitRequested);
		Engine.Reset();
		Assert.True(Muted);
	}

	[Fact]
	public void TheCloudSaveRestoresTheProgressAfterTheLocalStorageIsDeleted()
	{
		Start("call MenuMain OnAudioClicked", "quit");
		Directory.Delete(Path.Combine(dataPath, "Storage"), true);
		Start();
		Assert.True(Muted);
	}
}
