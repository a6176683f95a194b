using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Starts the "Game" scene as the menus do and fails a test on any error the scene logs.
public abstract class MatchSceneTest : EngineTest
{
	readonly List<string> errors = new List<string>();

	protected MatchSceneTest()
	{
		Application.logMessageReceived += (message, stack, type) => {
			if (type == LogType.Error || type == LogType.Exception)
				errors.Add(message + "\n" + stack);
		};
	}

	public override void Dispose()
	{
		string[] seen = errors.ToArray();
		base.Dispose();
		Assert.True(seen.Length == 0, string.Join("\n----\n", seen));
	}

	protected static PlayerProfile Profile => GameEngineSingleton<PlayerProfile>.Instance;
	protected static GameEnginePropertyList Plist => GameEngineSingleton<GameEngineStorage>.Instance.plist;

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	protected static Game StartMatch(string gameMode, TeamDefinition team1 = null, TeamDefinition team2 = null)
	{
		Scenes.Register();
		Profile.selectedGameModeDefinition = Profile.gameModeDefinitions.Find(m => m.name == gameMode);
		Profile.selectedTeam1 = team1 ?? Profile.teamDefinitions[0];
		Profile.selectedTeam2 = team2 ?? Profile.teamDefinitions[1];
		Profile.players = 1;
		Profile.playersTeam[0] = Game.Team.Team1;
		Engine.LoadScene("Game");
		Engine.RunFrame();
		return Find<Game>("Game");
	}
}
