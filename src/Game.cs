using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match: gives the figures their teams and roles, runs the clock, decides the play by its
/// rules for the human's actions and the computer's figures, counts the stats, records every fixed
/// step for the replay and sends the result where the menus expect it.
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
	// Distances to a ring over the floor
	private const float dunkDistance = 4f;
	private const float threePointDistance = 6.75f;
	private const float freethrowDistance = 4.6f;
	private const float stealDistance = 1.5f;
	// By level 0..3 (easy, normal, hard, pro): seconds between two decisions of a computer figure,
	// the farthest open shot it takes, and its chances that a try is a steal and that a steal is a foul
	private static readonly float[] reactionTime = new float[] { 0.6f, 0.45f, 0.3f, 0.2f };
	private static readonly float[] shotRange = new float[] { 9f, 7.5f, 6.5f, 6f };
	private static readonly float[] stealChance = new float[] { 0.03f, 0.05f, 0.08f, 0.1f };
	private static readonly float[] foulChance = new float[] { 0.5f, 0.35f, 0.2f, 0.1f };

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
	// A throw-in or the free throws follow the pause
	private int restart;
	private int freethrows;
	private int freethrower = -1;
	// The shot in the air: who shot it, for how many points, and whether it goes in
	private int shooter = -1;
	private int shotPoints;
	private bool shotMade;
	private float flightTime;
	// The next catch of the loose ball is a rebound
	private bool rebound;
	// The team that touched the loose ball last, and where a ball that went out is thrown in
	private Team touched;
	private Vector3 outAt;
	private float possession;
	private float[] thinkTimer;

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
		thinkTimer = new float[sticks.Count];
		start = 1;

		// The referee throws the ball up between the two centre figures
		kickoff = 1;
		Place (players [0], new Vector3 (-1, 0, 0));
		Place (players [players.Length / 2], new Vector3 (1, 0, 0));
		Place (referee, new Vector3 (0, 0, -1));
		referee.doRefThrowUp ();
		ball.transform.position = new Vector3 (0, 2, 0);
		Launch (new Vector3 (0, 2, 0), 1.2f);

		if (isTutor) {
			DialogTutor dialog = Instantiate (dialogTutorPrefab.gameObject).GetComponent<DialogTutor> ();
			dialog.labelTitle.text = tutorText;
			dialog.labelButtonLeft.text = "OK";
			dialog.onLeftButton = delegate {
				SetPause (false);
			};
			dialog.initialSelectedGameObject = dialog.panelButtonLeft;
			dialog.onCloseIsLeft = true;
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

			if (restart != 0) {
				goalTimer += deltaTime;
				// the fouled figure first gets up
				if (goalTimer >= goalPause && (freethrows == 0 || !sticks [freethrower].isPhysics () && sticks [freethrower].standup == 0)) {
					Restart ();
				}
			}

			UpdateControl ();
			Rules ();
			Computer ();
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
			controlled [team] = Nearest ((Team)team, ball.transform.position).KI;
		}

		// The joypad's actions are used up each step, by a figure or not
		bool shoot = joypad.shoot;
		bool pass = joypad.pass;
		joypad.shoot = joypad.pass = false;

		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		if (joypad.currentJoypad < playerProfile.players && endMatch == 0) {
			Team team = playerProfile.playersTeam [joypad.currentJoypad];
			Stick stick = team != Team.NotSet ? sticks [controlled [(int)team]] : null;
			if (stick == null) {
				return;
			}
			// With automatic running the computer moves the figure
			if (!playerProfile.autoRun && stick.canRun () && !stick.holdingBall && freethrow == 0 && joypad.joy != Vector2.zero) {
				stick.runTo = stick.pos3d + new Vector3 (joypad.joy.x, 0, joypad.joy.y);
			}
			if (shoot) {
				Shoot (stick);
			}
			if (pass) {
				Pass (stick);
			}
		}
	}

	/// <summary>
	/// The shoot action: with the ball a dunk near the ring the team attacks, else a shot (also the
	/// free throw); without it a block jump.
	/// </summary>
	void Shoot (Stick stick) {
		if (!stick.canRun () || throwin != 0 || kickoff != 0) {
			return;
		}
		if (hasBall != stick.KI) {
			stick.doBlockJump ();
			return;
		}
		Vector3 ring = Ring (stick.team);
		if (freethrow == 0 && Distance (stick.pos3d, ring) < dunkDistance) {
			stick.runTo = new Vector3 (ring.x, 0, ring.z);
			stick.doDunk ();
		} else {
			stick.doShot ();
		}
	}

	/// <summary>
	/// The pass action: with the ball a pass (or the throw-in) to the team-mate; without it a steal
	/// at the holder.
	/// </summary>
	void Pass (Stick stick) {
		if (hasBall == stick.KI) {
			if (freethrow == 0 && stick.canRun ()) {
				if (throwin != 0) {
					stick.doThrowin ();
				} else {
					stick.doPass ();
				}
				Stick mate = Mate (stick);
				mate.runTo = mate.pos3d;
				stick.holdingBall = false;
				hasBall = -1;
				passTarget = mate.KI;
				Launch (new Vector3 (mate.pos3d.x, 1.2f, mate.pos3d.z), 0.2f + Distance (stick.pos3d, mate.pos3d) / 14f);
			}
		} else if (hasBall >= 0 && hasBallTeam != stick.team && stick.canRun () && kickoff == 0) {
			Steal (stick, sticks [hasBall]);
		}
	}

	/// <summary>
	/// Near the holder a steal takes the ball, or by chance it is a foul; a holder in the air is
	/// always fouled. A dunk can't be stopped.
	/// </summary>
	void Steal (Stick stick, Stick holder) {
		stick.runTo = holder.pos3d;
		stick.doSteal ();
		if (Distance (stick.pos3d, holder.pos3d) > stealDistance || holder.dunk != 0 || throwin != 0 || freethrow != 0) {
			return;
		}
		if (holder.pos3d.y > 0.125f || Random.value < foulChance [Level (stick)]) {
			Foul (stick, holder);
		} else {
			stat_steal [(int)stick.team]++;
			Catch (stick);
		}
	}

	void Foul (Stick stick, Stick fouled) {
		stat_foul [(int)stick.team]++;
		if (IsHumanTeam (stick.team)) {
			GameEngineSingleton<RewardManager> .Instance.AccountForReward (RewardConditionType.FoulsPerformed);
		}
		if (IsHumanTeam (fouled.team)) {
			GameEngineSingleton<RewardManager> .Instance.AccountForReward (RewardConditionType.FoulsReceived);
		}
		fouled.holdingBall = false;
		if (fouled.pos3d.y > 0.125f) {
			fouled.doFaint ();
		} else {
			fouled.doTrip ();
		}
		ball.fixedPos = Vector3.zero;
		hasBall = passTarget = -1;
		hasBallTeam = fouled.team;
		freethrows = 2;
		freethrower = fouled.KI;
		restart = 1;
		goalTimer = 0;
	}

	/// <summary>
	/// The play of the step: the kickoff's jump and tap, the shot's release at the top of the jump and
	/// its flight to the ring, blocks, and the catch of a loose or passed ball.
	/// </summary>
	void Rules () {
		Rigidbody body = ball.GetComponent<Rigidbody> ();
		if (kickoff == 1) {
			Stick jumper1 = players [0];
			Stick jumper2 = players [players.Length / 2];
			if (jumper1.kickoffJump == 0 && body.velocity.y < 0) {
				jumper1.doKickoffJump ();
				jumper2.doKickoffJump ();
			} else if (jumper1.kickoffJump != 0 && jumper1.timer >= 0.35f) {
				// the winner taps the ball to its team-mate
				Stick winner = Random.value < 0.5f ? jumper1 : jumper2;
				Stick mate = Mate (winner);
				kickoff = 2;
				hasBallTeam = winner.team;
				passTarget = mate.KI;
				Launch (new Vector3 (mate.pos3d.x, 1.2f, mate.pos3d.z), 0.8f);
			}
			return;
		}

		if (hasBall >= 0) {
			possession += deltaTime;
			Stick holder = sticks [hasBall];
			if (holder.shot == 1 && holder.timer >= 0.625f) {
				Release (holder);
			}
			return;
		}

		if (shooter >= 0) {
			flightTime -= deltaTime;
			Stick stick = sticks [shooter];
			foreach (Stick defender in players) {
				if (freethrow == 0 && defender.team != stick.team && defender.blockJump != 0 && defender.pos3d.y > 0.5f && distToBall (defender) < 1.2f) {
					stat_block [(int)defender.team]++;
					shooter = -1;
					Loose (new Vector3 (Mathf.Sign (stick.pos3d.x - defender.pos3d.x) * 3f, 1f, 0), defender.team);
					return;
				}
			}
			if (flightTime <= 0) {
				shooter = -1;
				if (freethrow != 0) {
					freethrows--;
				}
				if (shotMade) {
					ball.transform.position = Ring (stick.team);
					body.velocity = new Vector3 (0, -3.0f, 0);
					Score (stick.team, shotPoints);
				} else {
					// off the ring, back into the court
					Loose (new Vector3 (-Mathf.Sign (ball.transform.position.x) * 2.5f, 2.5f, Random.Range (-2f, 2f)), stick.team);
					if (freethrows > 0) {
						restart = 1;
						goalTimer = 0;
					} else {
						freethrow = 0;
					}
				}
			}
			return;
		}

		if (restart != 0) {
			return;
		}
		foreach (Stick stick in players) {
			if (stick.receive != 0 && stick.holdingBall) {
				Catch (stick);
				return;
			}
		}
		// A pass is for its target until it lands; a ball that lands off the court is out
		Vector3 at = ball.transform.position;
		if (at.y < 0.3f && body.velocity.y < 0) {
			passTarget = -1;
			if (Mathf.Abs (at.x) > 14f || Mathf.Abs (at.z) > 7.5f) {
				Out (at);
				return;
			}
		}
		foreach (Stick stick in players) {
			if (stick.canRun () && (passTarget < 0 || passTarget == stick.KI) && distToBall (stick) < 1.2f && ball.transform.position.y < 2.6f) {
				stick.doReceive (ball.transform.position.y > 1.6f);
			}
		}
	}

	/// <summary>
	/// The shot leaves the hand: in or out by a chance that falls with the distance; beyond the
	/// three-point distance it counts three.
	/// </summary>
	void Release (Stick stick) {
		stick.doShotRelease ();
		Vector3 ring = Ring (stick.team);
		float distance = Distance (stick.pos3d, ring);
		shotPoints = freethrow != 0 ? 1 : (distance > threePointDistance ? 3 : 2);
		shotMade = Random.value < Mathf.Clamp (1.1f - distance * 0.08f, 0.1f, 0.9f);
		flightTime = 0.6f + distance * 0.05f;
		shooter = stick.KI;
		hasBall = passTarget = -1;
		Launch (shotMade ? ring : ring + new Vector3 (-Mathf.Sign (ring.x) * 0.4f, 0.1f, 0), flightTime);

		if (IsHumanTeam (stick.team)) {
			GameEngineSingleton<RewardManager> .Instance.AccountForReward (freethrow != 0 ? RewardConditionType.FreeThrowsTries : RewardConditionType.ThrowsOnBasket);
		}
	}

	/// <summary>
	/// Called by the ball when a dunk puts it through the ring: two points for the team that had it.
	/// </summary>
	public void OnDunk () {
		stat_dunk [(int)hasBallTeam]++;
		if (IsHumanTeam (hasBallTeam)) {
			GameEngineSingleton<RewardManager> .Instance.AccountForReward (RewardConditionType.Dunks);
		}
		Score (hasBallTeam, 2);
	}

	void Score (Team team, int points) {
		stat_score [(int)team] += points;
		if (freethrow == 0) {
			stat_fieldgoals [(int)team]++;
		}
		if (points == 3) {
			stat_3points [(int)team]++;
		}
		if (IsHumanTeam (team)) {
			RewardManager rewardManager = GameEngineSingleton<RewardManager> .Instance;
			for (int i = 0; i < points; i++) {
				rewardManager.AccountForReward (RewardConditionType.Points);
			}
			if (points == 3) {
				rewardManager.AccountForReward (RewardConditionType.ThreePointers);
			} else if (freethrow != 0) {
				rewardManager.AccountForReward (RewardConditionType.FreeThrowsCompleted);
			}
		}
		foreach (Stick cheerleader in cheerleaders) {
			if (cheerleader.team == team) {
				cheerleader.doChear (rnd (0, 4));
			}
		}

		goal = 1;
		restart = 1;
		goalTimer = 0;
		hasBall = passTarget = -1;
		hasBallTeam = team;
	}

	/// <summary>
	/// The ball is out: after the pause the team that did not touch it last throws in from the line
	/// where it went out.
	/// </summary>
	void Out (Vector3 at) {
		restart = 1;
		goalTimer = 0;
		if (hasBallTeam == Team.NotSet) {
			hasBallTeam = touched;
		}
		outAt = new Vector3 (Mathf.Clamp (at.x, -14.5f, 14.5f), 0, Mathf.Clamp (at.z, -8f, 8f));
	}

	/// <summary>
	/// After the pause: the next free throw, else the other team throws in from behind the basket it
	/// defends (after an out from where the ball went out), the mate nearby. Cheering ends.
	/// </summary>
	void Restart () {
		restart = 0;
		goal = 0;
		foreach (Stick stick in sticks) {
			if (stick.chearJump != 0 || stick.dance != 0) {
				stick.doStand ();
			}
		}

		if (freethrows > 0) {
			Stick stick = sticks [freethrower];
			Vector3 ring = Ring (stick.team);
			float side = Mathf.Sign (ring.x);
			freethrow = (int)stick.team;
			Place (stick, new Vector3 (ring.x - side * freethrowDistance, 0, 0));
			// the others line up beside the lane
			int lane = 0;
			foreach (Stick other in players) {
				if (other != stick) {
					Place (other, new Vector3 (ring.x - side * (1.5f + lane), 0, lane % 2 == 0 ? 2.5f : -2.5f));
					lane++;
				}
			}
			Hold (stick);
		} else {
			Team team = Other (hasBallTeam);
			Stick thrower = System.Array.Find (players, x => x.team == team);
			float side = Mathf.Sign (Ring (team).x);
			freethrow = 0;
			Vector3 at = outAt != Vector3.zero ? outAt : new Vector3 (-side * 14.5f, 0, 0);
			outAt = Vector3.zero;
			Place (thrower, at);
			Place (Mate (thrower), Vector3.MoveTowards (at, new Vector3 (-side * 10f, 0, 3f), 6f));
			Hold (thrower);
			throwin = 1;
		}
	}

	/// <summary>
	/// The figure holds the ball in its hands for a throw-in or free throw.
	/// </summary>
	void Hold (Stick stick) {
		rebound = false;
		Catch (stick);
		stick.holdingBall = true;
		thinkTimer [stick.KI] = 1f;
	}

	void Catch (Stick stick) {
		if (rebound) {
			stat_rebound [(int)stick.team]++;
		}
		rebound = false;
		kickoff = throwin = 0;
		possession = 0;
		hasBall = stick.KI;
		hasBallTeam = stick.team;
		passTarget = Mate (stick).KI;
		foreach (Stick other in players) {
			if (other != stick) {
				other.holdingBall = false;
			}
		}
	}

	/// <summary>
	/// The ball flies free from the ring or a blocking hand; whoever catches it has a rebound.
	/// </summary>
	void Loose (Vector3 velocity, Team team) {
		rebound = true;
		touched = team;
		hasBallTeam = Team.NotSet;
		ball.GetComponent<Rigidbody> ().velocity = velocity;
	}

	/// <summary>
	/// The ball leaves any hand and flies to the target in that many seconds.
	/// </summary>
	void Launch (Vector3 target, float time) {
		ball.fixedPos = Vector3.zero;
		Rigidbody body = ball.GetComponent<Rigidbody> ();
		body.isKinematic = false;
		body.velocity = (target - ball.transform.position) / time - Physics.gravity * (time * 0.5f);
	}

	/// <summary>
	/// The figures no human moves: the team with the ball attacks the ring, the other guards, both go
	/// for a loose ball; each decides again after its level's reaction time. With automatic running
	/// the human's figure moves by the same rules and the human only acts.
	/// </summary>
	void Computer () {
		if (kickoff == 0) {
			// the referee stays clear of play, on the side line
			referee.runTo = new Vector3 (ball.transform.position.x * 0.5f, 0, -8.5f);
		}
		if (kickoff == 1 || restart != 0) {
			return;
		}
		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		foreach (Stick stick in players) {
			bool human = HasCtrl (stick.KI, true);
			thinkTimer [stick.KI] -= deltaTime;
			// during the free throws the others keep their places
			if ((human && !playerProfile.autoRun) || thinkTimer [stick.KI] > 0 || !stick.canRun () || freethrow != 0 && hasBall != stick.KI) {
				continue;
			}
			thinkTimer [stick.KI] = reactionTime [Level (stick)];
			Think (stick, !human);
		}
	}

	void Think (Stick stick, bool acts) {
		Vector3 ring = Ring (stick.team);
		if (hasBall == stick.KI) {
			if (acts && freethrow != 0) {
				Shoot (stick);
			} else if (acts && throwin != 0) {
				Pass (stick);
			} else if (throwin == 0 && freethrow == 0) {
				float distance = Distance (stick.pos3d, ring);
				Stick defender = Nearest (Other (stick.team), stick.pos3d);
				bool open = Open (stick);
				bool blocked = !open && Distance (defender.pos3d, ring) < distance;
				if (acts && (distance < dunkDistance || open && distance < shotRange [Level (stick)] || possession > 8f || timeLeft < 2f)) {
					Shoot (stick);
				} else if (acts && blocked && Open (Mate (stick))) {
					Pass (stick);
				} else {
					// toward the ring, around a defender in the way
					stick.runTo = new Vector3 (ring.x, 0, blocked ? (stick.pos3d.z >= defender.pos3d.z ? 3f : -3f) : ring.z);
				}
			}
		} else if (hasBall >= 0 && hasBallTeam == stick.team) {
			if (throwin != 0) {
				return;
			}
			// an open place on the other side from the holder
			stick.runTo = new Vector3 (ring.x - Mathf.Sign (ring.x) * 5f, 0, sticks [hasBall].pos3d.z > 0 ? -4f : 4f);
		} else if (hasBall >= 0) {
			// each guards the opponent in its own place, between it and the ring it defends, the holder
			// closely
			Stick opponent = players [(System.Array.IndexOf (players, stick) + players.Length / 2) % players.Length];
			Stick holder = sticks [hasBall];
			Vector3 way = Ring (opponent.team) - opponent.pos3d;
			way.y = 0;
			stick.runTo = opponent.pos3d + way.normalized * (opponent == holder ? 1f : 1.8f);
			if (acts && holder.shot == 1 && Distance (stick.pos3d, holder.pos3d) < 2f) {
				Shoot (stick);
			} else if (acts && Distance (stick.pos3d, holder.pos3d) < stealDistance && Random.value < stealChance [Level (stick)]) {
				Pass (stick);
			}
		} else if ((passTarget < 0 || hasBallTeam != stick.team) && Nearest (stick.team, ball.transform.position) == stick) {
			stick.runTo = new Vector3 (ball.transform.position.x, 0, ball.transform.position.z);
		}
	}

	/// <summary>
	/// A computer team plays at the chosen level, a human's team-mates at normal.
	/// </summary>
	int Level (Stick stick) {
		return IsHumanTeam (stick.team) ? 1 : GameEngineSingleton<PlayerProfile> .Instance.level;
	}

	bool Open (Stick stick) {
		return Distance (Nearest (Other (stick.team), stick.pos3d).pos3d, stick.pos3d) > 2.5f;
	}

	Stick Nearest (Team team, Vector3 position) {
		Stick nearest = null;
		foreach (Stick stick in players) {
			if (stick.team == team && (nearest == null || Distance (stick.pos3d, position) < Distance (nearest.pos3d, position))) {
				nearest = stick;
			}
		}
		return nearest;
	}

	static Team Other (Team team) {
		return team == Team.Team1 ? Team.Team2 : Team.Team1;
	}

	void Place (Stick stick, Vector3 position) {
		stick.pos3d = stick.runTo = position;
		stick.doStand ();
	}

	Stick Mate (Stick stick) {
		return System.Array.Find (players, x => x.team == stick.team && x != stick);
	}

	/// <summary>
	/// The ring a team attacks: Team1 the one at +x.
	/// </summary>
	Vector3 Ring (Team team) {
		return (team == Team.Team1 ? basket2 : basket1).ring.position;
	}

	static float Distance (Vector3 a, Vector3 b) {
		return new Vector2 (a.x - b.x, a.z - b.z).magnitude;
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
		return Distance (ball.transform.position, stick.pos3d);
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
