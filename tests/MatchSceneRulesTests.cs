using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The match rules as the human plays them with the shoot (Space) and pass (C) keys; Team1 is the human's and
// attacks the ring at +11.8.
public class MatchSceneRulesTests : MatchSceneTest
{
	[Fact]
	public void TheMatchOpensWithTheThrowUpAndTheKickoffJump()
	{
		Game game = StartMatch("GameModeQuickGame");
		Assert.Equal(1, game.kickoff);
		Assert.Equal(1, game.referee.refthrowup);
		Assert.Equal(-1, game.hasBall);
		Assert.Equal(-1, game.players[0].pos3d.x, 2);
		Assert.Equal(1, game.players[2].pos3d.x, 2);

		UnityEngine.Random.InitState(1);
		RunUntil(() => game.players[0].kickoffJump != 0);
		Assert.Equal(1, game.players[2].kickoffJump);
		Assert.True(game.ball.transform.position.y > 3);
		RunUntil(() => game.hasBall >= 0);
		Assert.Equal(0, game.kickoff);
		Assert.Equal(game.players[1].KI, game.hasBall);
		Assert.Equal(Game.Team.Team1, game.hasBallTeam);
		Assert.Equal(game.players[0].KI, game.passTarget);
	}

	[Theory]
	[InlineData(7f, 2, 0)]
	[InlineData(4.5f, 3, 1)]
	public void AMadeShotCountsTwoAndFromBeyondTheLineThree(float x, int points, int threes)
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick shooter = HumanHasTheBall(game);
		DefendersAway(game);
		Stand(shooter, x, 0);
		UnityEngine.Random.InitState(1);
		Engine.TapKey(KeyCode.Space);
		Engine.RunFrames(2);
		Assert.Equal(1, shooter.shot);
		RunUntil(() => shooter.shot == 2);
		Assert.Equal(-1, game.hasBall);
		Assert.Equal(Vector3.zero, game.ball.fixedPos);

		RunUntil(() => game.goal != 0, 2);
		Assert.Equal(points, game.stat_score[1]);
		Assert.Equal(1, game.stat_fieldgoals[1]);
		Assert.Equal(threes, game.stat_3points[1]);
		Assert.Equal(points, Plist.getInt("Points", 0));
		Assert.Equal(threes, Plist.getInt("ThreePointers", 0));
		Assert.Equal(1, Plist.getInt("ThrowsOnBasket", 0));
	}

	[Fact]
	public void AMissedShotDropsOffTheRingAndItsCatchIsARebound()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick shooter = HumanHasTheBall(game);
		DefendersAway(game);
		Stand(shooter, -2, 0);
		UnityEngine.Random.InitState(0);
		Engine.TapKey(KeyCode.Space);
		RunUntil(() => shooter.shot == 2);
		RunUntil(() => game.hasBall >= 0, 5);

		Assert.Equal(0, game.stat_score[1]);
		Assert.Equal(0, game.goal);
		Assert.Equal(1, Plist.getInt("ThrowsOnBasket", 0));
		Assert.Equal(1, game.stat_rebound[(int)game.hasBallTeam]);
		Assert.Equal(0, game.stat_rebound[3 - (int)game.hasBallTeam]);
	}

	[Fact]
	public void ADunkScoresTwoAndTheOtherTeamThrowsIn()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick dunker = HumanHasTheBall(game);
		Stand(dunker, 9, 0);
		Engine.TapKey(KeyCode.Space);
		Engine.RunFrames(2);
		Assert.Equal(11.8f, dunker.runTo.x, 3);
		Assert.NotEqual(0, dunker.dunk);
		Assert.Equal(0.5f, Time.timeScale);
		Engine.RunSeconds(1.5f);

		Assert.Equal(2, game.stat_score[1]);
		Assert.Equal(1, game.stat_dunk[1]);
		Assert.Equal(1, game.stat_fieldgoals[1]);
		Assert.Equal(1, Plist.getInt("Dunks", 0));
		Assert.Equal(2, Plist.getInt("Points", 0));
		Assert.Equal(1, game.goal);
		Assert.Equal(-1, game.hasBall);
		Assert.True(game.cheerleaders[0].chearJump != 0 || game.cheerleaders[0].dance != 0);
		Assert.Equal(0, game.cheerleaders[1].chearJump + game.cheerleaders[1].dance);

		Engine.RunSeconds(2.5f);
		Stick thrower = game.players[2];
		Assert.Equal(0, game.goal);
		Assert.Equal(1, game.throwin);
		Assert.Equal(thrower.KI, game.hasBall);
		Assert.Equal(14.5f, thrower.pos3d.x);
		Assert.True(thrower.holdingBall);
		Assert.Equal(0, game.cheerleaders[0].chearJump + game.cheerleaders[0].dance);
		RunUntil(() => thrower.pass != 0, 2);
		Assert.Equal(-1, game.hasBall);
		RunUntil(() => game.hasBall >= 0, 2);
		Assert.Equal(game.players[3].KI, game.hasBall);
		Assert.Equal(0, game.throwin);
	}

	[Fact]
	public void APassGoesToTheTeamMateWhoCatchesIt()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick holder = HumanHasTheBall(game);
		Stick mate = game.players[0];
		DefendersAway(game);
		Stand(holder, 0, 0);
		Stand(mate, 5, 3);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		Assert.NotEqual(0, holder.pass);
		Assert.Equal(mate.KI, game.passTarget);
		Assert.Equal(-1, game.hasBall);

		RunUntil(() => game.hasBall >= 0, 2);
		Assert.Equal(mate.KI, game.hasBall);
		Assert.Equal(1, mate.receive);
		Assert.Equal(holder.KI, game.passTarget);
	}

	[Fact]
	public void APassFromALowDribbleIsTheMatesAndNotTheDefendersBeside()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick holder = HumanHasTheBall(game);
		Stick mate = game.players[0];
		Stand(holder, 0, 0);
		Stand(mate, 6, 0);
		Stand(game.players[2], 1, 0);
		Stand(game.players[3], 0, 1);
		RunUntil(() => game.ball.transform.position.y < 0.3f, 2);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		RunUntil(() => game.hasBall >= 0, 2);
		Assert.Equal(mate.KI, game.hasBall);
	}

	[Fact]
	public void ABallOffTheCourtIsThrownInByTheOtherTeamFromTheLine()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick holder = HumanHasTheBall(game);
		DefendersAway(game);
		Stand(holder, 6, -2);
		Stand(game.players[0], 6, 7);
		Engine.RunFrames(10);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		// the mate leaves: the pass flies on over the side line
		Stand(game.players[0], -6, -6);
		RunUntil(() => game.throwin != 0, 5);
		Stick thrower = game.players[2];
		Assert.Equal(thrower.KI, game.hasBall);
		Assert.Equal(8f, thrower.pos3d.z);
		Assert.InRange((thrower.pos3d - game.players[3].pos3d).magnitude, 0, 6.01f);
		RunUntil(() => game.throwin == 0, 3);
		Assert.Equal(game.players[3].KI, game.hasBall);

		// the computer's shot blocked beyond the end line: the blocker touched it last, the shooter's team throws in
		game = StartMatch("GameModeQuickGame");
		RunUntil(() => game.hasBall >= 0);
		Stick shooter = game.players[game.hasBall];
		Stand(shooter, -13.5f, 5);
		RunUntil(() => shooter.shot == 1, 2);
		Stand(game.players[0], -13.1f, 3.9f);
		Engine.TapKey(KeyCode.Space);
		RunUntil(() => game.throwin != 0, 5);
		Assert.Equal(1, game.stat_block[1]);
		thrower = game.players[2];
		Assert.Equal(thrower.KI, game.hasBall);
		Assert.Equal(-14.5f, thrower.pos3d.x);
		Assert.InRange((thrower.pos3d - game.players[3].pos3d).magnitude, 0, 6.01f);
	}

	[Fact]
	public void AStealNearTheHolderTakesTheBall()
	{
		Game game = StartMatch("GameModeQuickGame");
		RunUntil(() => game.hasBall >= 0);
		Stick holder = game.players[game.hasBall];
		Stick stealer = game.players[0];
		Assert.Equal(Game.Team.Team2, holder.team);
		Stand(game.players[1], 12, 6);
		Stand(stealer, holder.pos3d.x - 3, holder.pos3d.z);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		Assert.Equal(1, stealer.steal);
		Assert.Equal(holder.KI, game.hasBall);

		Engine.RunSeconds(0.5f);
		Stand(stealer, holder.pos3d.x - 1, holder.pos3d.z);
		UnityEngine.Random.InitState(0);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		Assert.Equal(stealer.KI, game.hasBall);
		Assert.Equal(Game.Team.Team1, game.hasBallTeam);
		Assert.Equal(1, game.stat_steal[1]);
		Assert.Equal(0, game.stat_foul[1]);
	}

	[Fact]
	public void AFoulGivesTheFouledTeamTwoFreeThrows()
	{
		Profile.level = 0;
		Game game = StartMatch("GameModeQuickGame");
		Stick holder = HumanHasTheBall(game);
		Stand(holder, 0, 0);
		UnityEngine.Random.InitState(4);
		RunUntil(() => game.stat_foul[2] > 0, 5);

		Assert.Equal(1, game.stat_foul[2]);
		Assert.Equal(1, Plist.getInt("FoulsReceived", 0));
		Assert.NotEqual(0, holder.trip);
		RunUntil(() => game.freethrow != 0, 3);
		Assert.Equal(1, game.freethrow);
		Assert.Equal(7.2f, holder.pos3d.x, 3);
		Assert.Equal(holder.KI, game.hasBall);
		// the others keep their places until the free throws are over
		System.Converter<Stick, Vector2> place = p => new Vector2(p.pos3d.x, p.pos3d.z);
		Vector2[] places = System.Array.ConvertAll(game.players, place);
		Engine.RunSeconds(1);
		Assert.Equal(places, System.Array.ConvertAll(game.players, place));
		Engine.TapKey(KeyCode.Space);
		RunUntil(() => game.hasBall < 0);
		RunUntil(() => game.hasBall == holder.KI, 5);
		Engine.TapKey(KeyCode.Space);
		RunUntil(() => game.freethrow == 0, 5);

		Assert.Equal(2, Plist.getInt("FreeThrowsTries", 0));
		Assert.InRange(game.stat_score[1], 1, 2);
		Assert.Equal(game.stat_score[1], Plist.getInt("FreeThrowsCompleted", 0));
		Assert.Equal(0, game.stat_fieldgoals[1]);
	}

	[Fact]
	public void AFigureFouledInTheAirStandsUpOnTheFloorAndTheNextStealOnItIsNoFoul()
	{
		Game game = StartMatch("GameModeQuickGame");
		RunUntil(() => game.hasBall >= 0);
		Stick holder = game.players[game.hasBall];
		Stick stealer = game.players[0];
		Stand(game.players[1], 12, 6);
		// the computer's holder jumps to shoot
		Stand(holder, -7, 0);
		RunUntil(() => holder.pos3d.y > 0.3f);
		Stand(stealer, holder.pos3d.x - 1, holder.pos3d.z);
		// fouled on its way to the ring
		holder.runTo = new Vector3(-12, 0, 0);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		Assert.Equal(1, holder.faint);

		// it falls to the floor and stands up there, near the spot (inside the court)
		Vector3 spot = holder.pos3d;
		RunUntil(() => holder.standup != 0);
		Assert.InRange(holder.pos3d.y, 0, 1);
		RunUntil(() => holder.standup == 0);
		Assert.InRange(holder.pos3d.x, spot.x - 3, spot.x + 3);
		Assert.InRange(holder.pos3d.z, spot.z - 3, spot.z + 3);
		Assert.InRange(holder.transform.position.y, 0, 0.1f);

		// up again and holding the ball at the free-throw line, where the test lets play go on
		RunUntil(() => game.hasBall == holder.KI);
		game.freethrow = 0;
		Stand(stealer, holder.pos3d.x - 1, holder.pos3d.z);
		UnityEngine.Random.InitState(0);
		Engine.TapKey(KeyCode.C);
		Engine.RunFrames(2);
		Assert.Equal(1, game.stat_foul[1]);
		Assert.Equal(1, game.stat_steal[1]);
	}

	[Fact]
	public void AJumpingDefenderBlocksTheShot()
	{
		Profile.level = 3;
		Game game = StartMatch("GameModeQuickGame");
		Stick shooter = HumanHasTheBall(game);
		Stand(shooter, 5, 0);
		Stand(game.players[2], 6.2f, 0);
		Engine.TapKey(KeyCode.Space);
		RunUntil(() => game.stat_block[2] > 0, 2);

		Assert.Equal(1, game.stat_block[2]);
		Assert.NotEqual(0, game.players[2].blockJump);
		Assert.Equal(-1, game.hasBall);
		Assert.Equal(Game.Team.NotSet, game.hasBallTeam);
		RunUntil(() => game.hasBall >= 0, 5);
		Assert.Equal(0, game.stat_score[1]);
		Assert.Equal(1, game.stat_rebound[(int)game.hasBallTeam]);
	}
}
