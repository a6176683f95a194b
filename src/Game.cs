using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match: gives the figures their teams and roles, runs the clock, counts the stats, records
/// every fixed step for the replay and sends the result where the menus expect it.
/// </summary>
public class Game : MonoBehaviour {

	public enum Team {
		NotSet = 0,
		Team1 = 1,
		Team2 = 2,
		Left = 1,
		Right = 2
	}

	public enum Role {
		Player = 0,
		Chearleader = 1,
		Referee = 2
	}

	public enum GameMode {
		SinglePlayer = 0
	}

	// Game time of one fixed step, and that step relative to 60 steps a second
	public static float deltaTime;
	public static float deltaTimeFactor = 1f;
	public static Recorder recorder;
	public static bool playbackModeActive;

	// 0..4 = 4, 6, 8, 16, 2 minutes
	private static readonly int[] matchMinutes = new int[] { 4, 6, 8, 16, 2 };

	[Header("Assembling")]
	public Ball ball;
	public Basket basket1;
	public Basket basket2;
	public Joypad joypad;
	public Camera mainCamera;
	// The first half plays for Team1, the rest for Team2; cheerleaders likewise
	public Stick[] players;
	public Stick referee;
	public Stick[] cheerleaders;

	[Header("Menus")]
	public GameEngineMenuManager menuManager;
	public MenuPause menuPause;
	public MenuSeasonDone menuSeasonDone;
	public DialogTutor dialogTutorPrefab;
	public string tutorText;

	[Header("Audio")]
	public AudioSource audioSourceSlomo;
	public AudioSource audioSourceShoe;
	public AudioClip audioClipShoe;

	[Header("State")]
	public int start;
	public int end;
	public int endMatch;
	public int goal;
	public int kickoff;
	public int freethrow;
	public int throwin;
	public int hasBall = -1;
	public Team hasBallTeam;
	public int passTarget = -1;
	public bool isGraveyard;
	public bool isTutor;
	public float timeLeft;
	public float goalPause = 2f;

	public int[] stat_score = new int[3];
	public int[] stat_fieldgoals = new int[3];
	public int[] stat_3points = new int[3];
	public int[] stat_dunk = new int[3];
	public int[] stat_rebound = new int[3];
	public int[] stat_steal = new int[3];
	public int[] stat_block = new int[3];
	public int[] stat_foul = new int[3];
	public float[] stat_ball = new float[3];

	private List<Stick> sticks;
	// The figure each team's control follows, by team
	private int[] controlled = new int[3];
	private float goalTimer;
	private float gameTime;

	void Awake () {
		Time.fixedDeltaTime = 1.0f / 60.0f;
		deltaTime = Time.fixedDeltaTime;
		deltaTimeFactor = 1f;
		playbackModeActive = false;
		recorder = GetComponent<Recorder> ();
	}

	void Start () {
		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		GameModeDefinition gameMode = playerProfile.selectedGameModeDefinition;
		isTutor = gameMode.name == "GameModeTutorial";

		sticks = new List<Stick> (players);
		sticks.Add (referee);
		sticks.AddRange (cheerleaders);
		for (int i = 0; i < sticks.Count; i++) {
			Stick stick = sticks [i];
			stick.KI = i;
			if (i < players.Length) {
				stick.team = i < players.Length / 2 ? Team.Team1 : Team.Team2;
				stick.role = Role.Player;
			} else if (stick == referee) {
				stick.team = Team.NotSet;
				stick.role = Role.Referee;
			} else {
				stick.team = i - players.Length - 1 < cheerleaders.Length / 2 ? Team.Team1 : Team.Team2;
				stick.role = Role.Chearleader;
			}
			stick.active = true;
			stick.pos3d = stick.runTo = stick.transform.position;

			recorder.AddObject (stick.transform);
			recorder.AddObject (stick.animatedCharacter.transform);
			recorder.AddObject (stick.visualParts);
			recorder.AddObject (stick.control, RecordObject.RecordFlags.RecordSpriteRendererActive);
			recorder.AddObject (stick.arrow, RecordObject.RecordFlags.RecordSpriteRendererActive);
		}
		recorder.AddObject (ball.transform, RecordObject.RecordFlags.SavePhysics);
		recorder.AddObject (basket1.ring);
		recorder.AddObject (basket2.ring);

		if (!playerProfile.demo) {
			RewardManager rewardManager = GameEngineSingleton<RewardManager> .Instance;
			rewardManager.StartNewGame ();
			rewardManager.AccountForReward (RewardConditionType.GamesPlayed);
			if (isTutor) {
				rewardManager.AccountForReward (RewardConditionType.TutorialStarted);
			} else if (gameMode.name.Contains ("QuickGame")) {
				rewardManager.AccountForReward (RewardConditionType.QuickgameStarted);
			}
		}

		timeLeft = matchMinutes [playerProfile.time] * 60f;
		GiveBall (Team.Team1);
		start = 1;

		if (isTutor) {
			DialogTutor dialog = Instantiate (dialogTutorPrefab.gameObject).GetComponent<DialogTutor> ();
			dialog.labelTitle.text = tutorText;
			dialog.labelButtonLeft.text = "OK";
			dialog.onLeftButton = delegate {
				SetPause (false);
			};
			menuManager.PushMenu (dialog);
		}
	}

	void FixedUpdate () {
		deltaTime = Time.fixedDeltaTime;
		deltaTimeFactor = deltaTime * 60.0f;

		if (playbackModeActive) {
			return;
		}

		if (endMatch == 0) {
			gameTime += deltaTime;
			timeLeft = Mathf.Max (0, timeLeft - deltaTime);
			if (hasBall >= 0) {
				stat_ball [(int)hasBallTeam] += deltaTime;
			}

			if (goal != 0) {
				goalTimer += deltaTime;
				if (goalTimer >= goalPause) {
					goal = 0;
					GiveBall (hasBallTeam == Team.Team1 ? Team.Team2 : Team.Team1);
				}
			}

			UpdateControl ();
			if (timeLeft <= 0) {
				EndMatch ();
			}
		}

		// A slow-motion step still takes 1/60 s of real time, so the replay shows it slowed too
		recorder.Record (gameTime, Time.fixedDeltaTime / Time.timeScale);
		recorder.RecordNextFrame ();
	}

	/// <summary>
	/// The ball holder carries each team's control; without the ball it is the team's player
	/// nearest to the ball. The human's figure runs where the joypad points.
	/// </summary>
	void UpdateControl () {
		for (int team = (int)Team.Team1; team <= (int)Team.Team2; team++) {
			if (hasBall >= 0 && hasBallTeam == (Team)team) {
				controlled [team] = hasBall;
				continue;
			}
			float nearest = float.MaxValue;
			foreach (Stick stick in players) {
				if ((int)stick.team == team && distToBall (stick) < nearest) {
					nearest = distToBall (stick);
					controlled [team] = stick.KI;
				}
			}
		}

		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		if (joypad.currentJoypad < playerProfile.players && endMatch == 0) {
			Team team = playerProfile.playersTeam [joypad.currentJoypad];
			Stick stick = team != Team.NotSet ? sticks [controlled [(int)team]] : null;
			if (stick != null && stick.canRun () && joypad.joy != Vector2.zero) {
				stick.runTo = stick.pos3d + new Vector3 (joypad.joy.x, 0, joypad.joy.y);
			}
		}
	}

	void GiveBall (Team team) {
		hasBallTeam = team;
		hasBall = sticks [team == Team.Team1 ? 0 : players.Length / 2].KI;
		UpdateControl ();
	}

	/// <summary>
	/// Called by the ball when a dunk puts it through the ring: two points for the team that had it.
	/// </summary>
	public void OnDunk () {
		Team team = hasBallTeam;
		stat_score [(int)team] += 2;
		stat_fieldgoals [(int)team]++;
		stat_dunk [(int)team]++;

		if (IsHumanTeam (team)) {
			RewardManager rewardManager = GameEngineSingleton<RewardManager> .Instance;
			rewardManager.AccountForReward (RewardConditionType.Dunks);
			rewardManager.AccountForReward (RewardConditionType.Points);
			rewardManager.AccountForReward (RewardConditionType.Points);
		}

		goal = 1;
		goalTimer = 0;
		hasBall = -1;
	}

	void EndMatch () {
		end = 1;
		endMatch = 1;

		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		GameModeDefinition gameMode = playerProfile.selectedGameModeDefinition;
		SeasonManager seasonManager = GameEngineSingleton<SeasonManager> .Instance;
		int score1 = stat_score [(int)Team.Team1];
		int score2 = stat_score [(int)Team.Team2];
		Team won = score1 > score2 ? Team.Team1 : (score2 > score1 ? Team.Team2 : Team.NotSet);
		bool seasonDone = false;

		if (!playerProfile.demo) {
			if (gameMode.partyMode) {
				playerProfile.partyPlayer.goalsSelfRound += score1;
				playerProfile.partyPlayer.goalsOtherRound += score2;
				playerProfile.partyPlayer.goalsSelfTotal += score1;
				playerProfile.partyPlayer.goalsOtherTotal += score2;
				GameEngineSingleton<GameEngineStorage> .Instance.Save ();
			} else if (gameMode.seasonDefinition != null) {
				bool wasFinished = seasonManager.isSeasonFinished (gameMode.seasonDefinition);
				seasonManager.simuRound (gameMode.seasonDefinition, playerProfile.selectedTeam1, playerProfile.selectedTeam2, won, score1, score2);
				seasonDone = !wasFinished && seasonManager.isSeasonFinished (gameMode.seasonDefinition);
			}
			if (won == Team.Team1) {
				seasonManager.submitScoreAndAchievement (playerProfile.selectedTeam1, playerProfile.selectedTeam2, score1 - score2, playerProfile.level);
				GameEngineSingleton<RewardManager> .Instance.AccountForReward (RewardConditionType.GamesWon);
			}
		}

		if (seasonDone) {
			menuManager.ShowMenu (menuSeasonDone);
		} else {
			menuPause.HideResumeButtonAndDontPause ();
			menuManager.ShowMenu (menuPause);
		}
	}

	bool IsHumanTeam (Team team) {
		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		for (int i = 0; i < playerProfile.players; i++) {
			if (playerProfile.playersTeam [i] == team) {
				return true;
			}
		}
		return false;
	}

	public static void SetPause (bool pause) {
		Time.timeScale = pause ? 0f : 1f;
	}

	public void OnPlayback (bool on) {
		// The live poses are saved before the replay moves the objects, and put back after it.
		if (on) {
			recorder.SaveObjects ();
		}
		playbackModeActive = on;
		recorder.playbackMode = on;
		foreach (Stick stick in sticks) {
			stick.OnPlayback (on);
		}
		if (!on) {
			recorder.RestoreObjects ();
		}
	}

	public static void PlayRecordableAudioClip (AudioClip clip, Vector3 position, float volume) {
		AudioSource.PlayClipAtPoint (clip, position, volume);
		recorder.RecordAudioClip (clip, volume);
	}

	/// <summary>
	/// A squeak is skipped while the previous one still plays.
	/// </summary>
	public void TryPlayShoeSound () {
		if (audioSourceShoe.isPlaying) {
			return;
		}
		audioSourceShoe.clip = audioClipShoe;
		audioSourceShoe.Play ();
		recorder.RecordAudioClip (audioClipShoe, audioSourceShoe.volume);
	}

	public int rnd (int min, int max) {
		return Random.Range (min, max + 1);
	}

	/// <summary>
	/// Distance over the floor, so a ball above the figure counts as near.
	/// </summary>
	public float distToBall (Stick stick) {
		return new Vector2 (ball.transform.position.x - stick.pos3d.x, ball.transform.position.z - stick.pos3d.z).magnitude;
	}

	public bool HasCtrl (int ki, bool onlyHuman) {
		for (int team = (int)Team.Team1; team <= (int)Team.Team2; team++) {
			if (controlled [team] == ki) {
				return !onlyHuman || IsHumanTeam ((Team)team);
			}
		}
		return false;
	}

	public void RemoveDelegates () {
	}
}
