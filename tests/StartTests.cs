using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The start as a user runs it: its commands from a file, the app closing at their end, the cloud save, and a
// player's taps, keys and view.
public class StartTests : EngineTest
{
	// runs the start on the commands and gives what it printed
	string Start(params string[] commands)
	{
		string file = Path.Combine(dataPath, "commands.txt");
		File.WriteAllLines(file, commands);
		Engine.Reset();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			Program.Main(new[] { file });
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static bool Muted => GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio;

	[Fact]
	public void TheAppClosesAtTheEndOfTheCommandsAndKeepsTheUnsavedSetting()
	{
		Start("tap ButtonAudio");
		Assert.True(Engine.quitRequested);
		Engine.Reset();
		Assert.True(Muted);
	}

	[Fact]
	public void TheCloudSaveRestoresTheProgressAfterTheLocalStorageIsDeleted()
	{
		Start("tap ButtonAudio", "quit");
		Directory.Delete(Path.Combine(dataPath, "Storage"), true);
		Start();
		Assert.True(Muted);
	}

	[Fact]
	public void ATapReachesOnlyWhatIsShownSwitchedOnAndNotUnderADialog()
	{
		string output = Start("tap ButtonNoAds", "tap ButtonNoAds", "key Escape", "tap ButtonPlay", "tap ButtonTutorial",
			"tap ButtonMatchTime2", "tap ButtonNext", "tap ButtonPause");
		Assert.Contains("ButtonNoAds is off", output);
		Assert.Contains("no ButtonMatchTime2 on the screen", output);
		Assert.Contains("ButtonPause is under the dialog", output);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Dialog>());
	}

	[Fact]
	public void ATapNamesTheRowThatShowNumbers()
	{
		string output = Start("tap ButtonPlay", "tap ButtonRewards", "tap ButtonForFocusNavigation", "show",
			"tap NodeRewardItem(Clone)#3/ButtonWatchVideo", "tap NodeRewardItem(Clone)#3/ButtonWatchVideo");
		Assert.Contains("which ButtonForFocusNavigation?", output);
		Assert.Contains("NodeRewardItem(Clone)#3\n        ButtonWatchVideo: button", output);
		Assert.True(GameEngineSingleton<RewardManager>.Instance.rewardItems.Find(i => i.name == "GameModePartyMode").unlocked);
	}

	[Fact]
	public void EachKeyPressCountsAndAHeldKeyRuns()
	{
		Start("tap ButtonPlay", "tap ButtonQuickGame", "tap ScrollViewTeamsRight", "key RightArrow", "key RightArrow");
		Assert.Equal("Desert Foxes", GameObject.Find("MenuGameModeQuickGame").GetComponent<MenuGameModeQuickGame>().rightTeamSelected.nameTeam);
		Start("tap ButtonPlay", "tap ButtonQuickGame", "tap ButtonNext", "tap ButtonManual", "tap ButtonNext", "frames 240");
		float x = GameObject.Find("Player1").transform.position.x;
		Start("tap ButtonPlay", "tap ButtonQuickGame", "tap ButtonNext", "tap ButtonManual", "tap ButtonNext", "frames 240", "key RightArrow 60");
		Assert.True(GameObject.Find("Player1").transform.position.x > x + 3);
	}

	[Fact]
	public void AHandlersExceptionIsLoggedAndTheStartGoesOn()
	{
		// the storage can't be written: the rewards' back button fails to save
		Directory.CreateDirectory(Path.Combine(dataPath, "Storage", "GameEngineStorage.plist"));
		string output = Start("tap ButtonPlay", "tap ButtonRewards", "tap ButtonBack", "show");
		Assert.Contains(errors, e => e.Contains("UnauthorizedAccessException"));
		Assert.Contains("[MenuReward]", output);
	}

	[Fact]
	public void TypeWithoutTextEmptiesTheField()
	{
		Start("tap ButtonPlay", "tap ButtonEditTeams", "type InputTeamName");
		Assert.Equal("", GameObject.Find("MenuEditTeams").GetComponent<MenuEditTeams>().leftTeamSelected.nameTeam);
	}
}
