using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Starts the "Game" scene as the menus do and fails a test on any error the scene logs.
public abstract class MatchSceneTest : EngineTest
{
	public override void Dispose()
	{
		string[] seen = errors.ToArray();
		base.Dispose();
		Assert.True(seen.Length == 0, string.Join("\n----\n", seen));
	}

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	// the first figure dunks at the right basket
	protected static Stick Dunk(Game game)
	{
		Stick dunker = game.players[0];
		dunker.pos3d = new Vector3(9, 0, 0);
		dunker.runTo = new Vector3(11.8f, 0, 0);
		dunker.doDunk();
		return dunker;
	}

	protected static void RunUntil(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Engine.RunFrame();
	}

	protected static void Stand(Stick stick, float x, float z)
	{
		stick.pos3d = stick.runTo = new Vector3(x, 0, z);
	}

	// the kickoff with the seed that taps the ball to the human's team: its second figure catches it
	protected static Stick HumanHasTheBall(Game game)
	{
		UnityEngine.Random.InitState(1);
		RunUntil(() => game.hasBall >= 0 && game.players[1].canRun());
		return game.players[1];
	}

	// the computer's figures far away at the human's end
	protected static void DefendersAway(Game game)
	{
		Stand(game.players[2], -12, 6);
		Stand(game.players[3], -12, -6);
	}

	protected static Game StartMatch(string gameMode, TeamDefinition team1 = null, TeamDefinition team2 = null)
	{
		Scenes.Register();
		Profile.selectedGameModeDefinition = Mode(gameMode);
		Profile.selectedTeam1 = team1 ?? Profile.teamDefinitions[0];
		Profile.selectedTeam2 = team2 ?? Profile.teamDefinitions[1];
		Profile.players = 1;
		Profile.playersTeam[0] = Game.Team.Team1;
		Engine.LoadScene("Game");
		Engine.RunFrame();
		return Find<Game>("Game");
	}
}
