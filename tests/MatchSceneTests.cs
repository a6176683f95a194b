/*
 * Starts the Game scene with a chosen game mode and follows the match from its start to its end
 * screens, the pause menu and the replay. Most tests write a value directly (timeLeft, stat_score,
 * throwin) and then call Engine.RunUntilIdle so the match reacts by itself. Buttons are pressed by
 * invoking onClick or the menus' handler methods. Results are read from the Hud and the menus and
 * from the stores the match writes to: Plist counters, Profile, the party player and the
 * SeasonManager. Time.timeScale serves as the common signal: 0 while the pause menu, the replay or
 * a dialog holds the game, and 1 when it runs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;

// The jobs of the "Game" scene: the match from its start to its end screens, the pause menu and the replay.
public class MatchSceneTests : MatchSceneTest
{
	[Fact]
	public void MatchStartsWithBothKitsAndTheRewardSnapshot()
	{
		// ThreePointers is written before the start, so the reward snapshot taken at the start
		// must read 12.
		Plist.setInt("ThreePointers", 12);
		Profile.teamColors[0] = 0;
		Profile.teamColors[1] = 1;
		Game game = StartMatch("GameModeQuickGame");

		// Players 0 and 1 belong to Team1 and players 2 and 3 to Team2.
		Assert.Equal(new[] { Game.Team.Team1, Game.Team.Team1, Game.Team.Team2, Game.Team.Team2 }, System.Array.ConvertAll(game.players, p => p.team));
		Assert.Equal(Game.Role.Referee, game.referee.role);
		Assert.Equal(Game.Role.Chearleader, game.cheerleaders[1].role);
		Assert.Equal(Game.Team.Team2, game.cheerleaders[1].team);
		GameEngineAnimatedCharacterMeshUVColorizer kit = game.players[2].animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>();
		int shirt = kit.GetPartIndex("Shirt");
		// In the colorizer texture, row 0 holds Team1's shirt colour and row 1 holds Team2's, read
		// at the Shirt part's column. With teamColors 0 and 1, these are colShirt1 and colShirt2.
		Assert.Equal(Profile.selectedTeam1.colShirt1, kit.colorTexture.GetPixel(shirt, 0));
		Assert.Equal(Profile.selectedTeam2.colShirt2, kit.colorTexture.GetPixel(shirt, 1));

		RewardItem ball = GameEngineSingleton<RewardManager>.Instance.rewardItems.Find(i => i.name == "BallFire");
		Assert.Equal(12, ball.conditions[0].valueOnGameStart);
		// Starting a quick game raises both GamesPlayed and QuickgameStarted from 0 to 1.
		Assert.Equal(1, Plist.getInt("GamesPlayed", 0));
		Assert.Equal(1, Plist.getInt("QuickgameStarted", 0));
		Assert.Equal("4:00", Find<Hud>("Hud").timeText.text);
		Engine.RunSeconds(1.5f);
		// The clock starts at 4:00 and shows one second less after 1.5 s.
		Assert.Equal("3:59", Find<Hud>("Hud").timeText.text);
	}

	[Fact]
	public void PauseShowsTheStatsAndPossessionAndStopsTheTime()
	{
		Game game = StartMatch("GameModeQuickGame");
		// The stats are indexed by team number 1 and 2. Possession of 30 against 10 gives 30 / 40
		// = 75% for team 1 and 25% for team 2.
		game.stat_score[1] = 6;
		game.stat_dunk[2] = 2;
		game.stat_ball[1] = 30;
		game.stat_ball[2] = 10;
		Find<Hud>("Hud").buttonPause.onClick.Invoke();
		Engine.RunUntilIdle();

		MenuPause pause = Find<MenuPause>("MenuPause");
		Assert.Equal("6", pause.points[0].text);
		Assert.Equal("2", pause.dunks[1].text);
		Assert.Equal("75%", pause.possession[0].text);
		Assert.Equal("25%", pause.possession[1].text);
		Assert.Equal(0, Time.timeScale);
		// timeLeft is unchanged after ten frames, which proves the paused clock does not run.
		float clock = game.timeLeft;
		Engine.RunFrames(10);
		Assert.Equal(clock, game.timeLeft);

		pause.buttonResume.onClick.Invoke();
		Engine.RunUntilIdle();
		Assert.False(pause.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.True(game.timeLeft < clock);
	}

	[Fact]
	public void OnATouchScreenTheControlsShootAndThePauseMenuHidesAndShowsThem()
	{
		// Touch mode is set before the match starts, so the on-screen controls and ButtonShoot
		// exist.
		Engine.touchScreen = true;
		Game game = StartMatch("GameModeQuickGame");
		Stick shooter = HumanHasTheBall(game);
		DefendersAway(game);
		Find<Button>("ButtonShoot").onClick.Invoke();
		Engine.RunFrames(2);
		Assert.Equal(1, shooter.shot);

		Find<Hud>("Hud").buttonPause.onClick.Invoke();
		Engine.RunUntilIdle();
		MenuPause pause = Find<MenuPause>("MenuPause");
		// The toggle hides the joypad controls and changes its own label. A second press shows the
		// controls again.
		pause.buttonShowControls.onClick.Invoke();
		Assert.False(game.joypad.controls.activeSelf);
		Assert.Equal("显示控制", pause.buttonShowControls.GetComponentInChildren<Text>(true).text);
		pause.buttonShowControls.onClick.Invoke();
		Assert.True(game.joypad.controls.activeSelf);
	}

	[Fact]
	public void LeavingAPartyMatchCountsFiftyForTheOthersAndReturnsToTheMenu()
	{
		// Leaving a party match through the pause menu counts as a 0:50 loss: 50 goals go to the
		// others for the round and in total, and 0 to the player. PartyMode.ProgressCompleted goes
		// to 1.
		Profile.partyPlayer = new PartyPlayer();
		Game game = StartMatch("GameModePartyMode");
		Find<Hud>("Hud").OnPauseClicked();
		Engine.RunUntilIdle();

		Find<MenuPause>("MenuPause").OnBackToMenuClicked();
		Assert.Equal(50, Profile.partyPlayer.goalsOtherRound);
		Assert.Equal(50, Profile.partyPlayer.goalsOtherTotal);
		Assert.Equal(0, Profile.partyPlayer.goalsSelfRound);
		Assert.Equal(1, Plist.getInt("PartyMode.ProgressCompleted", 0));
		Engine.RunFrames(2);
		Assert.Equal("Menu", Engine.activeSceneName);
		// Leaving a party match leaves the Tutorial preference at 0. Only leaving the tutorial
		// marks it.
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
	}

	[Fact]
	public void LeavingTheTutorialMarksItPlayedAndAnEndedPartyMatchCostsNothing()
	{
		StartMatch("GameModeTutorial");
		Engine.RunUntilIdle();
		// The tutorial dialog holds the game on start and must be closed before the pause menu can
		// open.
		Object.FindObjectOfType<DialogTutor>().OnLeftButtonClicked();
		Find<Hud>("Hud").OnPauseClicked();
		Engine.RunUntilIdle();
		Find<MenuPause>("MenuPause").OnBackToMenuClicked();
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
		Engine.RunFrames(2);

		Profile.partyPlayer = new PartyPlayer();
		Game game = StartMatch("GameModePartyMode");
		// With timeLeft 0 the party match ends first. Leaving from the end screen then adds no
		// penalty goals.
		game.timeLeft = 0;
		Engine.RunUntilIdle();
		Find<MenuPause>("MenuPause").OnBackToMenuClicked();
		Assert.Equal(0, Profile.partyPlayer.goalsOtherRound);
	}

	[Fact]
	public void ReplayStepsSeeksSwitchesCamerasAndRecords()
	{
		Game game = StartMatch("GameModeQuickGame");
		// Frames run both before and after the new runTo, so the recording holds frames where the
		// figure moves. live is where it must be put back when the replay closes.
		Engine.RunFrames(30);
		Stick figure = game.players[3];
		figure.runTo = new Vector3(8, 0, 0);
		Engine.RunFrames(30);
		Vector3 live = figure.transform.position;
		Hud hud = Find<Hud>("Hud");
		hud.buttonRecord.onClick.Invoke();
		Engine.RunUntilIdle();

		MenuRecord menu = Find<MenuRecord>("MenuRecord");
		Recorder recorder = Game.recorder;
		Assert.True(Game.playbackModeActive);
		Assert.Equal(0, Time.timeScale);
		Assert.False(figure.GetComponent<Animator>().enabled);
		Assert.False(hud.buttonPause.gameObject.activeSelf);
		// The slider's range equals the number of recorded frames. On entry the figure is moved to
		// a recorded position that differs from its live one.
		Assert.Equal(recorder.PlaybackSize(), menu.sliderPosition.maxValue);
		Assert.NotEqual(live, figure.transform.position);

		// Starting from frame 0, two steps forward and one back land on frame 1.
		menu.PlaybackNext();
		menu.PlaybackNext();
		menu.PlaybackPrev();
		Assert.Equal(1, recorder.PlaybackPosition());
		// Setting the slider seeks the playback directly. After one frame the figure stands at its
		// recorded position for frame 40.
		menu.sliderPosition.value = 40;
		Assert.Equal(40, recorder.PlaybackPosition());
		Engine.RunFrame();
		Assert.Equal(recorder.objects.Find(o => o.transform == figure.transform).position[40], figure.transform.position);
		// After PlayRewind and ten frames, the position lies between 9 and 11. Playback restarted
		// near the start instead of stepping back from 40, it advances about one frame per engine
		// frame, and the slider follows it.
		menu.PlayRewind();
		Engine.RunFrames(10);
		Assert.InRange(recorder.PlaybackPosition(), 9, 11);
		Assert.Equal(recorder.PlaybackPosition(), menu.sliderPosition.value);
		// Play while playback is running stops it: autoplayBack becomes false and the position
		// stays put for five frames.
		menu.Play();
		Assert.False(menu.autoplayBack);
		int stopped = recorder.PlaybackPosition();
		Engine.RunFrames(5);
		Assert.Equal(stopped, recorder.PlaybackPosition());

		menu.OnCameraSelected("Top");
		Assert.True(menu.cameraTop.gameObject.activeSelf);
		Assert.False(game.mainCamera.gameObject.activeSelf);

		// Record plays to the end while capturing the screen, and the play button is locked
		// meanwhile. Within 1.5 s recording stops by itself with the position at the last frame,
		// and the clip lasts 0.8 to 1.0 s.
		menu.Record();
		Assert.True(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording());
		Assert.False(menu.buttonPlayPause.interactable);
		Engine.RunSeconds(1.5f);
		Assert.False(GameEngineSingleton<GameEngineRecord>.Instance.IsRecording());
		Assert.Equal(recorder.PlaybackSize(), recorder.PlaybackPosition());
		Assert.InRange(ScreenRecorder.lastRecordingLength, 0.8f, 1.0f);

		// Closing through the Hud puts the figure back at live at once, before any frame runs.
		// Time, cameras and animators come back after RunUntilIdle.
		hud.OnRecordClicked();
		Assert.Equal(live, figure.transform.position);
		Engine.RunUntilIdle();
		Assert.False(Game.playbackModeActive);
		Assert.Equal(1, Time.timeScale);
		Assert.True(game.mainCamera.gameObject.activeSelf);
		Assert.False(menu.cameraTop.gameObject.activeSelf);
		Assert.True(figure.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void TheClockEndsAWonMatchWithTheEndScreenAndTheResult()
	{
		Profile.time = 4;
		Game game = StartMatch("GameModeQuickGame");
		// Profile.time 4 gives 120 seconds on the clock at the start.
		Assert.Equal(120, game.timeLeft, 0);
		game.stat_score[1] = 10;
		game.stat_score[2] = 4;
		// With 0.05 s left, the clock runs out within the next frames. The score of 10:4 for team
		// 1 makes this a win.
		game.timeLeft = 0.05f;
		Engine.RunUntilIdle();

		Assert.Equal(1, game.endMatch);
		MenuPause pause = Find<MenuPause>("MenuPause");
		// The end screen is the pause menu without its resume button, and time keeps running at 1.
		// A win raises GamesWon and the season manager's achievement counter, and gives a world
		// ranking above 0.
		Assert.False(pause.buttonResume.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Plist.getInt("GamesWon", 0));
		SeasonManager seasons = GameEngineSingleton<SeasonManager>.Instance;
		Assert.Equal(1, seasons.loadValue(SeasonManager.StorageKey.GamesWonForAchievement));
		Assert.True(seasons.loadValue(SeasonManager.StorageKey.LeaderboardWorldRankings) > 0);
	}

	[Fact]
	public void ClosingTheReplayAfterTheEndShowsTheEndScreenAndTheReplayButton()
	{
		Game game = StartMatch("GameModeQuickGame");
		game.timeLeft = 0;
		Engine.RunUntilIdle();
		Hud hud = Find<Hud>("Hud");
		// The match is already over when the replay opens. Closing the replay must bring back the
		// end screen as the current menu, interactable, with the record button still shown.
		hud.buttonRecord.onClick.Invoke();
		Engine.RunUntilIdle();
		Find<MenuRecord>("MenuRecord").buttonClose.onClick.Invoke();
		Engine.RunUntilIdle();

		MenuPause pause = Find<MenuPause>("MenuPause");
		Assert.Same(pause, hud.menuManager.CurrentMenu);
		Assert.True(pause.GetComponent<CanvasGroup>().interactable);
		Assert.True(hud.buttonRecord.gameObject.activeSelf);
	}

	[Fact]
	public void TheEndOfAPartyMatchAddsTheGoalsAndALostMatchCountsNoWin()
	{
		Profile.partyPlayer = new PartyPlayer();
		Game game = StartMatch("GameModePartyMode");
		// A 4:10 party loss adds both scores to the party player and leaves GamesWon at 0.
		game.stat_score[1] = 4;
		game.stat_score[2] = 10;
		game.timeLeft = 0;
		Engine.RunUntilIdle();

		Assert.Equal(4, Profile.partyPlayer.goalsSelfRound);
		Assert.Equal(10, Profile.partyPlayer.goalsOtherTotal);
		Assert.Equal(0, Plist.getInt("GamesWon", 0));
	}

	[Fact]
	public void TheLastSeasonGameAdvancesTheSeasonAndOpensTheTrophyScreen()
	{
		GameModeDefinition mode = Mode("GameModeSeason");
		SeasonDefinition season = Season("Seasonmedium");
		// The mode is pointed at Seasonmedium. Every round is then simulated with the first team
		// winning 50:40 until SeasonRound reaches the season's rounds, which leaves the final
		// match to be played. getOpponent also updates home through ref.
		mode.seasonDefinition = season;
		SeasonManager seasons = GameEngineSingleton<SeasonManager>.Instance;
		TeamDefinition team = season.teams[0];
		bool home = true;
		while (seasons.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound) < season.rounds)
		{
			seasons.simuRound(season, team, seasons.getOpponent(season, team, ref home), Game.Team.Team1, 50, 40);
		}
		TeamDefinition opponent = seasons.getOpponent(season, team, ref home);

		Game game = StartMatch("GameModeSeason", team, opponent);
		// Team 1's 12 points against nothing win the last match. That finishes the season with the
		// gold trophy and SeasonsWon at 1.
		game.stat_score[1] = 12;
		game.timeLeft = 0;
		Engine.RunUntilIdle();

		Assert.True(seasons.isSeasonFinished(season));
		MenuSeasonDone done = Find<MenuSeasonDone>("MenuSeasonDone");
		Assert.Equal("YOU ARE THE WINNER", done.labelText.text);
		Assert.Same(done.spriteTrophyGold, done.imageTrophySmall.sprite);
		Assert.Same(season.trophyTexture, done.imageTrophyBig.texture);
		Assert.Equal(1, Plist.getInt("SeasonsWon", 0));
		done.OnShareClicked();
		// Sharing writes shareImage.png into the persistent data path.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "shareImage.png")));

		done.OnBackClicked();
		Engine.RunUntilIdle();
		Assert.False(done.gameObject.activeSelf);
		// Back closes the season screen and leaves the end screen, without resume, in its place.
		Assert.False(Find<MenuPause>("MenuPause").buttonResume.gameObject.activeSelf);
	}

	[Fact]
	public void TheTutorialDialogPausesTheGameUntilItIsClosed()
	{
		Game game = StartMatch("GameModeTutorial");
		Engine.RunUntilIdle();
		DialogTutor dialog = Object.FindObjectOfType<DialogTutor>();
		Assert.Equal(game.tutorText, dialog.labelTitle.text);
		// The dialog stops time, and its title is the match's tutorText. TutorialStarted goes from
		// 0 to 1.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, Plist.getInt("TutorialStarted", 0));

		// Return presses the selected OK
		Engine.TapKey(KeyCode.Return);
		Engine.RunUntilIdle();
		Assert.Equal(1, Time.timeScale);
		// Comparing with == null uses Unity's destroyed-object check, so this is true once the
		// dialog object has been destroyed.
		Assert.True(dialog == null);
	}
}
