/*
 * Drives single figures of a started quick-game match through their actions, either by setting
 * fields on a Stick or by calling its do methods. After each action the engine is advanced by
 * frames or seconds. The tests then check the figure's animator state, its counters (run, shot,
 * pass, trip, standup), its position and the sounds the match recorder captured. Every test starts
 * its own match through StartMatch. The In and Recorded helpers are the only shared code, and they
 * only read state.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The figures' actions in the match: each drives the Stick's animator states, its events and its motion.
public class MatchSceneStickTests : MatchSceneTest
{
	/// <summary>
	/// Reads animator layer 0 only, so a state that plays on another layer would not count as the
	/// figure being in it.
	/// </summary>
	static bool In(Stick stick, string state) => stick.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	/// <summary>
	/// Looks through every audio source the recorder has captured. It reports whether the clip
	/// played at any point, not whether it is playing now or how often it played.
	/// </summary>
	static bool Recorded(AudioClip clip) => Game.recorder.audioSources.Exists(s => s.clip == clip);

	[Fact]
	public void AFigureRunsToItsTargetAndStands()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick stick = game.cheerleaders[0];
		// The target lies about 3.16 units away on the ground (the square root of 3² + 1²), far
		// enough that the figure is still running five frames later.
		stick.runTo = stick.pos3d + new Vector3(3, 0, -1);
		Engine.RunFrames(5);
		Assert.Equal(1, stick.run);
		Assert.True(In(stick, "Run"));
		Assert.True(game.audioSourceShoe.isPlaying);

		// Two seconds covers the roughly 3.16 units, so by then run must have dropped back to 0
		// and the figure must be standing.
		Engine.RunSeconds(2);
		Assert.Equal(0, stick.run);
		// Only x and z are compared, so the figure's height does not matter. It must stop within
		// 0.08 of the target.
		Assert.True(new Vector2(stick.runTo.x - stick.pos3d.x, stick.runTo.z - stick.pos3d.z).magnitude < 0.08f);
		Assert.True(In(stick, "Stand"));
	}

	[Fact]
	public void TheArrowKeysRunTheHumansFigure()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick stick = game.players[0];
		float x = stick.pos3d.x;
		// The second player's x is kept to prove that the key moves only the human's figure.
		float other = game.players[1].pos3d.x;
		Engine.PressKey(KeyCode.RightArrow);
		Engine.RunFrames(30);
		Assert.Equal(new Vector2(1, 0), game.joypad.joy);
		Assert.True(stick.pos3d.x > x + 1);
		Assert.Equal(other, game.players[1].pos3d.x);
		Engine.ReleaseKey(KeyCode.RightArrow);
		// One frame after the key is released, the joystick is already back to zero, so the
		// direction is not latched.
		Engine.RunFrame();
		Assert.Equal(Vector2.zero, game.joypad.joy);
	}

	[Fact]
	public void AShotJumpsWithTheBallAndReleasesIt()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick stick = game.players[0];
		stick.doShot();
		Engine.RunSeconds(0.5f);
		Assert.True(In(stick, "ShootJump"));
		Assert.True(stick.pos3d.y > 0.5f);
		// While the shooter jumps, the ball is pinned to it, which shows as a non-zero fixedPos.
		Assert.NotEqual(Vector3.zero, game.ball.fixedPos);

		stick.doShotRelease();
		Engine.RunFrames(2);
		Assert.True(In(stick, "ShootRelease"));
		// Within two frames the release clears fixedPos back to zero, and that is how the ball
		// leaves the hand.
		Assert.Equal(Vector3.zero, game.ball.fixedPos);
		Engine.RunSeconds(1);
		Assert.Equal(0, stick.shot);
	}

	[Fact]
	public void APassEndsWithItsAnimationAndAThrowInFacesIntoTheCourt()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick passer = game.players[2];
		passer.doPass();
		Engine.RunFrames(3);
		Assert.True(In(passer, "Pass"));
		Engine.RunSeconds(0.5f);
		Assert.Equal(0, passer.pass);

		Stick holder = game.players[0];
		// Setting throwin to 1 and placing the holder outside at x = -15 sets up a throw-in. The
		// throw-in sets pass to 2, turns the holder to rotation 0 (into the court) and keeps x at
		// -15.
		game.throwin = 1;
		holder.holdingBall = true;
		holder.pos3d = new Vector3(-15, 0, 3);
		holder.doThrowin();
		Engine.RunFrames(3);
		Assert.Equal(2, holder.pass);
		Assert.Equal(0, holder.rot3d);
		Assert.Equal(-15, holder.pos3d.x);
	}

	[Fact]
	public void AJumpingReceiverCatchesTheBallAndAStealEnds()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick stick = game.players[2];
		// Setting hasBall to -1 and fixedPos to zero frees the ball. It is then placed 0.3 to the
		// side and 2 above the receiver, so only a jumping catch reaches it.
		game.hasBall = -1;
		game.ball.fixedPos = Vector3.zero;
		game.ball.transform.position = stick.pos3d + new Vector3(0.3f, 2, 0);
		stick.doReceive(true);
		Engine.RunSeconds(0.25f);
		Assert.True(In(stick, "ReceiveJump"));
		Assert.True(stick.pos3d.y > 1);
		Assert.True(stick.holdingBall);
		Engine.RunSeconds(0.5f);
		Assert.Equal(0, stick.receive);

		// A steal reuses the Receive animation state and clears its counter when that ends.
		stick.doSteal();
		Engine.RunFrames(3);
		Assert.True(In(stick, "Receive"));
		Engine.RunSeconds(0.5f);
		Assert.Equal(0, stick.steal);
	}

	[Fact]
	public void AStumbleBacksAwayUntilItsAnimationEnds()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick stick = game.players[2];
		stick.runDir = new Vector2(1, 0);
		float x = stick.pos3d.x;
		stick.doTrip(false);
		// Both values are checked before any frame runs, so doTrip sets them at once. With runDir
		// (1, 0) the stumble target is x − 1.55555, compared to four decimal places.
		Assert.Equal(2, stick.trip);
		Assert.Equal(x - 1.55555f, stick.runTo.x, 4);
		Engine.RunFrames(3);
		Assert.True(In(stick, "Stumble"));
		Engine.RunSeconds(1);
		Assert.Equal(0, stick.trip);
	}

	[Fact]
	public void AFaintingFigureFallsAsARagdollAndStandsUp()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick stick = game.players[2];
		// Fainting switches to the ragdoll at once: the animator is off, the pelvis body is no
		// longer kinematic and the pain clip has been recorded.
		stick.doFaint();
		Assert.True(stick.animatedCharacter.isRagdoll);
		Assert.False(stick.GetComponent<Animator>().enabled);
		Assert.False(stick.animatedCharacter.bodyPelvis.isKinematic);
		Assert.True(Recorded(stick.audioClipPain));

		Engine.RunSeconds(3.6f);
		Assert.Equal(1, stick.standup);
		Assert.False(stick.animatedCharacter.isRagdoll);
		Assert.True(stick.GetComponent<Animator>().enabled);
		// Either stand-up state is accepted, since the test does not fix which way the ragdoll
		// came to rest.
		Assert.True(In(stick, "StandUpBack") || In(stick, "StandUpFront"));
		Engine.RunSeconds(1.5f);
		Assert.Equal(0, stick.standup);
		Assert.Equal(0, stick.faint);
	}

	[Fact]
	public void CheerleadersJumpAgainAndDanceOneDanceAfterTheOther()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick jumper = game.cheerleaders[0];
		Stick dancer = game.cheerleaders[1];
		// doChear(0) starts a jumping cheer and doChear(2) starts dance 2. By 1.4 s the jumper has
		// begun another jump (chearJump 1), and by 2.4 s the dancer has moved on to dance 3.
		jumper.doChear(0);
		dancer.doChear(2);
		Engine.RunSeconds(0.4f);
		Assert.True(jumper.pos3d.y > 1);
		Assert.True(In(dancer, "Dancing2"));

		Engine.RunSeconds(1.0f);
		Assert.Equal(1, jumper.chearJump);
		Assert.True(In(jumper, "ChearJump"));
		Engine.RunSeconds(1.0f);
		Assert.Equal(3, dancer.dance);
		Assert.True(In(dancer, "Dancing3"));
	}

	[Fact]
	public void TheDribbleFollowsTheAnimationEvents()
	{
		Game game = StartMatch("GameModeQuickGame");
		Stick holder = HumanHasTheBall(game);
		Engine.RunFrames(12);
		Assert.True(In(holder, "StandDribble"));
		Assert.Equal(1, holder.dribbleState);

		Engine.RunSeconds(0.6f);
		// By 0.6 s later the dribble has moved past its first state, and the bounce sound played
		// from an animation event. The ball never goes below the floor.
		Assert.True(holder.dribbleState >= 2);
		Assert.True(Recorded(game.ball.audioClipBallBounce));
		Assert.True(game.ball.fixedPos.y >= 0);
	}

	[Fact]
	public void TheFirstUnusedDunkIsChosenAndHangsOnTheRing()
	{
		// The profile's dunk definitions are changed before the match starts. DunkSpin is switched
		// on and DunkStandard is marked as used once, so the choice falls on the spin dunk,
		// numbered 2, and its use count goes from 0 to 1.
		DunkDefinition standard = Profile.dunkDefinitions.Find(d => d.name == "DunkStandard");
		DunkDefinition spin = Profile.dunkDefinitions.Find(d => d.name == "DunkSpin");
		spin.active = true;
		standard.dunkUsedCount = 1;
		Game game = StartMatch("GameModeQuickGame");
		Stick dunker = Dunk(game);
		Assert.Equal(2, dunker.dunk);
		Assert.Equal(1, spin.dunkUsedCount);
		Engine.RunFrames(3);
		Assert.True(In(dunker, "Dunk2"));

		// At 1.5 s the dunker hangs on the ring: time is slowed to 0.9 and basket2's ring is bent
		// to 20 degrees. By 3 s time is back at 1 and the ring is under 1 degree.
		Engine.RunSeconds(1.5f);
		Assert.Equal(0.9f, Time.timeScale);
		Assert.Equal(20, game.basket2.ring.localEulerAngles.x, 2);
		Engine.RunSeconds(1.5f);
		Assert.Equal(1, Time.timeScale);
		Assert.True(game.basket2.ring.localEulerAngles.x < 1);
	}
}
