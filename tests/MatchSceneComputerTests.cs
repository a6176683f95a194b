using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The computer's figures: they play by the level, and with automatic running also move the human's figure.
public class MatchSceneComputerTests : MatchSceneTest
{
	// a match of two minutes in which the human only throws in (with the pass key)
	int ComputerPoints(int level)
	{
		Engine.Reset();
		Profile.time = 4;
		Profile.level = level;
		Game game = StartMatch("GameModeQuickGame");
		while (game.endMatch == 0) {
			if (game.throwin != 0)
				Engine.TapKey(KeyCode.C);
			Engine.RunSeconds(0.5f);
		}
		return game.stat_score[2];
	}

	[Fact]
	public void TheProComputerScoresMoreThanTheEasyOne()
	{
		int easy = ComputerPoints(0);
		int pro = ComputerPoints(3);
		Assert.True(easy > 0);
		Assert.True(pro > easy, pro + " > " + easy);
	}

	[Fact]
	public void WithAutomaticRunningTheHumansFigureRunsByItself()
	{
		Profile.autoRun = true;
		Game game = StartMatch("GameModeQuickGame");
		Stick holder = HumanHasTheBall(game);
		float x = holder.pos3d.x;
		Engine.RunSeconds(1);

		Assert.True(holder.pos3d.x > x + 2);
		Assert.Equal(holder.KI, game.hasBall);
		Assert.Equal(0, holder.shot + holder.dunk);
	}
}
