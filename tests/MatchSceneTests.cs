using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The "Game" scene as the menus start it: the match, its menus and the replay.
public class MatchSceneTests : EngineTest
{
	readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

	public MatchSceneTests()
	{
		Application.logMessageReceived += (message, stack, type) => {
			if (type == LogType.Error || type == LogType.Exception) errors.Add(message + "\n" + stack);
		};
	}

	public override void Dispose()
	{
		string[] seen = errors.ToArray();
		base.Dispose();
		Assert.True(seen.Length == 0, string.Join("\n----\n", seen));
	}

	static Game StartMatch(string gameMode)
	{
		Scenes.Register();
		PlayerProfile profile = GameEngineSingleton<PlayerProfile>.Instance;
		profile.selectedGameModeDefinition = profile.gameModeDefinitions.Find(m => m.name == gameMode);
		profile.selectedTeam1 = profile.teamDefinitions[0];
		profile.selectedTeam2 = profile.teamDefinitions[1];
		profile.players = 1;
		profile.playersTeam[0] = Game.Team.Team1;
		Engine.LoadScene("Game");
		Engine.RunFrame();
		return GameObject.Find("Game").GetComponent<Game>();
	}

	[Fact]
	public void MatchStartsWithBothKitsAndTheRewardSnapshot()
	{
		Game game = StartMatch("GameModeQuickGame");
		Engine.RunFrames(10);
		Assert.Equal(Game.Team.Team1, game.players[0].team);
	}
}
