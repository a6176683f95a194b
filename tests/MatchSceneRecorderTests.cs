using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The match's replay buffer: the last Defs.recordFrames fixed steps, kept by the scene's Recorder.
public class MatchSceneRecorderTests : MatchSceneTest
{
	[Fact]
	public void TheRingBufferWrapsAndIsUnrolledOldestFirst()
	{
		StartMatch("GameModeQuickGame");
		Recorder recorder = Game.recorder;
		Engine.RunFrames(Defs.recordFrames + 10);
		Assert.True(recorder.wrapped);
		Assert.Equal(Defs.recordFrames, recorder.RecordSize());
		float newest = recorder.PlaybackGameTime((recorder.writePos + Defs.recordFrames - 1) % Defs.recordFrames);

		recorder.PlaybackNormalize();
		Assert.Equal(Defs.recordFrames - 1, recorder.writePos);
		Assert.Equal(newest, recorder.PlaybackGameTime(Defs.recordFrames - 1));
		for (int i = 1; i < Defs.recordFrames; i++)
			Assert.True(recorder.PlaybackGameTime(i - 1) < recorder.PlaybackGameTime(i));
		recorder.PlaybackNormalize();
		Assert.Equal(newest, recorder.PlaybackGameTime(Defs.recordFrames - 1));

		recorder.PlaybackSeek(Defs.recordFrames + 5);
		Assert.Equal(Defs.recordFrames - 1, recorder.PlaybackPosition());
		float delay;
		Assert.True(recorder.PlaybackGetDelayOfFrame(out delay));
		Assert.True(recorder.PlaybackNext());
		Assert.Equal(Defs.recordFrames - 1, recorder.PlaybackPosition());
	}

	[Fact]
	public void AnUnwrappedBufferEndsBeforeTheSlotBeingWritten()
	{
		StartMatch("GameModeQuickGame");
		Recorder recorder = Game.recorder;
		Engine.RunFrames(20);
		Game.SetPause(true);
		int last = recorder.writePos - 1;
		Assert.Equal(last, recorder.PlaybackSize());

		recorder.PlaybackSeek(last - 1);
		float delay;
		Assert.False(recorder.PlaybackGetDelayOfFrame(out delay));
		Assert.Equal(1f / 60f, delay, 4);
		Assert.False(recorder.PlaybackNext());
		Assert.True(recorder.PlaybackNext());
		Assert.Equal(last, recorder.PlaybackPosition());
		recorder.PlaybackNormalize();
		Assert.Equal(last + 1, recorder.writePos);
	}

	[Fact]
	public void AFrameKeepsItsLastClipAndPlaysItBack()
	{
		StartMatch("GameModeQuickGame");
		Recorder recorder = Game.recorder;
		Engine.RunFrames(5);
		Game.SetPause(true);
		AudioClip first = AudioClip.Create("First", 4410, 1, 44100, false);
		AudioClip second = AudioClip.Create("Second", 4410, 1, 44100, false);
		int frame = recorder.writePos;
		Game.PlayRecordableAudioClip(first, Vector3.zero, 0.5f);
		Game.PlayRecordableAudioClip(second, Vector3.zero, 0.8f);
		Game.PlayRecordableAudioClip(first, Vector3.zero, 0);
		recorder.Record(1, 1f / 60f);
		recorder.RecordNextFrame();
		AudioSource firstSource = recorder.audioSources.Find(s => s.clip == first);
		AudioSource secondSource = recorder.audioSources.Find(s => s.clip == second);

		recorder.PlaybackMuteAllAudioClips();
		recorder.PlaybackSeek(frame);
		Assert.False(secondSource.isPlaying);
		recorder.PlaybackCurrentAudioFrame();
		Assert.True(secondSource.isPlaying);
		Assert.Equal(0.8f, secondSource.volume);
		Assert.False(firstSource.isPlaying);
		recorder.PlaybackNext(true);
		recorder.PlaybackStopAllAudioClips();
		Assert.False(secondSource.isPlaying);
	}

	[Fact]
	public void LeavingTheReplayRestoresPosesAndTheBallsFlight()
	{
		Game game = StartMatch("GameModeQuickGame");
		Engine.RunFrames(20);
		game.hasBall = -1;
		game.ball.fixedPos = Vector3.zero;
		Engine.RunFrames(5);
		Rigidbody ball = game.ball.GetComponent<Rigidbody>();
		Rigidbody figure = game.players[2].GetComponent<Rigidbody>();
		Game.SetPause(true);
		ball.velocity = new Vector3(1, 2, 0);
		figure.velocity = new Vector3(0, 0, 3);
		Vector3 position = game.ball.transform.position;

		game.OnPlayback(true);
		Game.recorder.PlaybackRewind();
		Assert.NotEqual(position, game.ball.transform.position);
		ball.velocity = Vector3.zero;
		figure.velocity = Vector3.zero;
		game.OnPlayback(false);
		Assert.Equal(position, game.ball.transform.position);
		Assert.Equal(new Vector3(1, 2, 0), ball.velocity);
		Assert.Equal(Vector3.zero, figure.velocity);
	}
}
