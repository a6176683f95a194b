/*
 * Drives one court figure (player, referee or cheerleader) each physics step. Integer action
 * counters such as run, shot, pass, dunk, trip and faint act as a state machine: a do* method
 * clears them through resetStats, sets one, and fires the matching Animator trigger through
 * SetAnimationState. FixedUpdate then calls Player, Anim, Dribble, Position, Rotations, LookAt and
 * DrawShadowsArrows in that order unless playback is active. Anim advances pos3d for whichever
 * counter is set and goes back to standing or running when the clip ends; Position writes pos3d to
 * the transform, and Rotations eases rot3dnow toward rot3d. Animation clip events call the
 * Dribble* and Dunk*Event methods to mark ball contact and which hand is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stick : MonoBehaviour {

	/// <summary>
	/// Animator layer indexes; Dribble runs the dribble layer, whose weight Dribble fades in and
	/// out.
	/// </summary>
	private enum AnimLayers {
		Default = 0,
		Dribble = 1
	};

	/// <summary>
	/// Each name is also used, through ToString, as an Animator trigger or parameter name, so
	/// renaming a member changes what gets fired. Unknown never matches a real state, so the next
	/// SetAnimationState call always goes through.
	/// </summary>
	public enum AnimationState {
		Unknown = -1,
		Stand = 0,
		Run = 1,
		Walk = 2,
		ShootJump = 3,
		ShootRelease = 4,
		ShootLand = 5,
		StandUp = 6,
		Tackle = 7,
		Stumble = 8,
		ChearJump = 9,
		DanceAnimation = 10,
		RefThrowUp = 11,
		StandDribble = 12,
		Pass = 13,
		ReceiveJump = 14,
		Receive = 15,
		Dunk = 16

	}

	/// <summary>
	/// Prefabs that SetRole instantiates under this transform; the chosen instance replaces
	/// animatedCharacter.
	/// </summary>
	[Header("Assembling")]
	public GameEngineAnimatedCharacter animatedCharacterPlayer;
	public GameEngineAnimatedCharacter animatedCharacterPlayerGirl;
	public GameEngineAnimatedCharacter animatedCharacterCheerleader;
	public GameEngineAnimatedCharacter animatedCharacterReferee1;
	public GameEngineAnimatedCharacter animatedCharacterReferee2;
	public GameEngineAnimatedCharacter animatedCharacterSkeleton;
	public Transform visualParts;
	public Transform shadow1;
	public Transform control;
	public Transform arrow;
	public Transform shotMeterBack;
	public Transform shotMeterBar;
	public Transform bodyCollider;
	protected SpriteRenderer spriteRendererArrow;
	protected SpriteRenderer spriteRendererControl;


	protected Animator animator;
	/// <summary>
	/// The character being driven. Awake points it at the player prefab, and SetRole replaces it
	/// with an instance. Every hand, foot and body transform used to place the ball or the shadow
	/// is read from it.
	/// </summary>
	public GameEngineAnimatedCharacter animatedCharacter;

	[Header("Configuration")]
	public Ball ball;
	public Game game;
	/// <summary>
	/// Compared with game.hasBall and game.passTarget and passed to game.HasCtrl; a value of 0 also
	/// restarts the shared color flags in SetRole.
	/// </summary>
	public int KI;
	public Game.Team team;

	/// <summary>
	/// Holds the Animator's enabled flag from OnPlayback(true) so that OnPlayback(false) can
	/// restore it.
	/// </summary>
	[HideInInspector]
	public bool playbackAnimatorWasEnabled;

	private Game.Role _role;
	/// <summary>
	/// Assigning role goes through SetRole, so it rebuilds and recolors the model rather than only
	/// storing the value.
	/// </summary>
	public Game.Role role {
		get {
			return _role;
		}

		set {
			SetRole (value);
		}
	}

	public float speed;
	public bool active;
	public bool isWoman;
	public bool dontRun;
	public bool dontMove;
	public bool dontWalk;
	public bool rotationFixed;
	public Vector3 basePosDef;
	public Vector3 basePosOff;
	/// <summary>
	/// Logical position. Position copies it onto the transform each step, and during ragdoll it
	/// follows the pelvis instead.
	/// </summary>
	public Vector3 pos3d;
	/// <summary>
	/// Target point for running and turning; LookAt sets its y to 0 every step.
	/// </summary>
	public Vector3 runTo;
	/// <summary>
	/// Ground-plane direction: x maps to world x and y maps to world z. Most callers normalize it
	/// before use.
	/// </summary>
	public Vector2 runDir;
	public Vector3 posShadow;
	/// <summary>
	/// Target yaw in degrees. rot3dnow is the shown yaw and moves toward rot3d by rot3dspeed per
	/// step.
	/// </summary>
	public float rot3d;
	public float rot3dnow;
	public float rot3dspeed;
	public float curSpeed;
	public float interceptCnt;

	// Status
	public bool defend;
	/// <summary>
	/// Action counters, where 0 means idle. resetStats zeroes all of them at once, so a do* call
	/// normally leaves only the counter it sets. canRun needs most of them to be zero.
	/// </summary>
	public int run;
	public int faint;
	public int standup;
	public int chearJump;
	public int kickoffJump;
	public int blockJump;
	public int dance;
	/// <summary>
	/// Anim clears it once timer*100 exceeds it; a value of 50 clears when timer passes 0.5.
	/// </summary>
	public int waitMs;

	public int trip;
	public int pass;
	public int shot;
	public int dunk;
	public int steal;
	public int receive;
	public int jump;
	public int chear;
	public bool holdingBall;
	public int refthrowup;


	/// <summary>
	/// 1 after DribbleHoldEvent; 2 after a release event or a phase wrap; 3 once the bounce sound
	/// has played; 0 when not dribbling. The sound plays only from state 2.
	/// </summary>
	public int dribbleState;
	public int dribbleAnimation;

	public float dribbleSpeed;

	/// <summary>
	/// Seconds since the last resetStats, advanced in FixedUpdate. It times each phase of the
	/// jumps, shots and dunks.
	/// </summary>
	public float timer;
	public float timerEvalRun;
	public float timerDribble;
	public float timerDefend;
	/// <summary>
	/// Never reset in this class; it drives the pulsing alpha of the pass-target marker.
	/// </summary>
	public float life;

	private string gizmo;

	private Vector3 scaleArrow;
	private Joypad joypad;

	/// <summary>
	/// Number of open physics contacts. When it is nonzero, Position lets the Rigidbody own x and
	/// z.
	/// </summary>
	private int colliding;

	/// <summary>
	/// 0 both hands, 1 right, 2 left; set by the dunk animation events and read while the ball is
	/// carried during a dunk.
	/// </summary>
	private int dunkHand;
	private string dunkAnim;

	/// <summary>
	/// Seconds still to hang on the ring; doDunk sets 0.75 for hanging dunks and 0 otherwise.
	/// </summary>
	private float dunkHangOnBasket;
	private Vector3 dunkHangPos;

	public List<DunkDefinition> rewardedDunks = new List<DunkDefinition>();

	/// <summary>
	/// Static, so it is shared by every figure. It holds one flag per team and role slot so the
	/// colorizer texture is changed once, and later figures of that slot only call Colorize.
	/// </summary>
	private static bool[] teamColorSet;
	private Color teamColor;

	[Header("Audio Clips")]
	public AudioClip audioClipGrunt1;
	public AudioClip audioClipGrunt2;
	public AudioClip audioClipGrunt3;
	public AudioClip audioClipPain;
	public AudioClip audioClipGrunt1girl;
	public AudioClip audioClipGrunt2girl;
	public AudioClip audioClipGrunt3girl;
	public AudioClip audioClipPaingirl;

	public AnimationState animationState;
	/// <summary>
	/// Cache that maps an animation name to its Animator hash; filled by getHash.
	/// </summary>
	private Hashtable animationHashes = new Hashtable ();
	private static int test;

	void Awake () {
		animatedCharacter = animatedCharacterPlayer;
		animator = GetComponent<Animator> ();
		animationState = AnimationState.Unknown;

		spriteRendererArrow = arrow.GetComponent<SpriteRenderer> ();
		spriteRendererControl = control.GetComponent<SpriteRenderer> ();

		// The body collider never pushes the ball.
		Physics.IgnoreCollision (bodyCollider.GetComponent<Collider> (), ball.GetComponent<Collider> ());
	}

	/// <summary>
	/// rewardedDunks gets every definition that is active or standard, and selectDunk chooses from
	/// this list.
	/// </summary>
	void Start () {
		scaleArrow = arrow.transform.localScale;
		joypad = game.joypad;

		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;

		foreach (DunkDefinition dunkDefinition in playerProfile.dunkDefinitions) {
			if (dunkDefinition.active || dunkDefinition.isStandard) {
				rewardedDunks.Add (dunkDefinition);
			}
		}


	}

	void SetRole (Game.Role value) {

		// The Animator stays off while its avatar is replaced, and Rebind after re-enabling makes
		// it bind to the new skeleton.
		animator.enabled = false;

		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;

		TeamDefinition teamDefinition;
		int teamColorIndex;

		if (team == Game.Team.Team1) {
			teamDefinition = playerProfile.selectedTeam1;
			teamColorIndex = playerProfile.teamColors [0];
		} else {
			teamDefinition = playerProfile.selectedTeam2;
			teamColorIndex = playerProfile.teamColors [1];
		}

		// Checks run in order: referee first, then the graveyard skeleton for every other role,
		// then cheerleader, then the team's isWoman flag, then the default player.
		if (value == Game.Role.Referee) {

			// Random.value >= 0.5 chooses the second referee prefab, so each prefab is picked
			// about half the time.
			animatedCharacter = Instantiate<GameEngineAnimatedCharacter> (UnityEngine.Random.value >= 0.5f ? animatedCharacterReferee2 : animatedCharacterReferee1, transform);
		} else if (game.isGraveyard) {
			animatedCharacter = Instantiate<GameEngineAnimatedCharacter> (animatedCharacterSkeleton, transform);

		} else if (value == Game.Role.Chearleader) {
			animatedCharacter = Instantiate<GameEngineAnimatedCharacter> (animatedCharacterCheerleader, transform);

		} else if (teamDefinition.isWoman) {
			animatedCharacter = Instantiate<GameEngineAnimatedCharacter> (animatedCharacterPlayerGirl, transform);
		} else {
			animatedCharacter = Instantiate<GameEngineAnimatedCharacter> (animatedCharacterPlayer, transform);
		}

		animatedCharacter.transform.localPosition = Vector3.zero;
		animatedCharacter.transform.localRotation = Quaternion.Euler (0, 0, 0);
		animatedCharacter.parentAnimator = GetComponent<Animator> ();
		animator.avatar = animatedCharacter.avatar;

		animator.enabled = true;

		Color colorPants = Color.black;
		Color colorSocks = Color.black;
		Color colorShirt = Color.black;

		animator.Rebind ();
		isWoman = teamDefinition.isWoman;
		_role = value;

		// Indexes 0 and 1 use the team's stored kits, and 2 and 3 compute alternative colors. Any
		// other index leaves pants, shirt and socks black.
		if (teamColorIndex == 0) {
			colorPants = teamDefinition.colPants1;
			colorShirt = teamDefinition.colShirt1;
			colorSocks = teamDefinition.colSocks1;

		} else if (teamColorIndex == 1) {
			colorPants = teamDefinition.colPants2;
			colorShirt = teamDefinition.colShirt2;
			colorSocks = teamDefinition.colSocks2;

		} else if (teamColorIndex == 2) {

			teamDefinition.CalcAlternativeColor1 (ref colorPants, ref colorShirt, ref colorSocks);
		} else if (teamColorIndex == 3) {

			teamDefinition.CalcAlternativeColor2 (ref colorPants, ref colorShirt, ref colorSocks);
		}

		// teamColor tints the control marker and arrow in DrawShadowsArrows; pure white becomes
		// grey there.
		teamColor = playerProfile.GetTeamColor ((int)team - 1);

		if (teamColor == Color.white) {
			teamColor = Color.grey;
		}

		GameEngineAnimatedCharacterMeshUVColorizer  colorizer = animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer> ();
		// colorize only for teams or chearleader
		if (team != Game.Team.NotSet && colorizer != null) {

			int side = 0;
			// Team1 players and home-match cheerleaders use texture side 0; Team2 players and
			// away-match cheerleaders use side 1.
			if (team == Game.Team.Team1 || ((role == Game.Role.Chearleader) && playerProfile.homeMatch)) {
				side = 0;
			} else if (team == Game.Team.Team2 || ((role == Game.Role.Chearleader) && playerProfile.homeMatch == false)) {
				side = 1;
			}

			// A figure with KI 0 starts a new coloring pass: it clears every flag, so textures are
			// rebuilt once again.
			if (KI == 0 || teamColorSet == null) {
				teamColorSet = new bool[5];
			}

			// With team value t, players use slot t and cheerleaders use slot t+2, so the two get
			// separate flags in the 5-slot array.
			int index = (int)team + ((role != Game.Role.Chearleader) ? 0 : 2);
			if (teamColorSet [index] == false) {
				teamColorSet [index] = true;


				colorizer.ModifyColor (colorizer.GetPartIndex ("Pants"), side, colorPants, false);
				colorizer.ModifyColor (colorizer.GetPartIndex ("Socks"), side, colorSocks, false);
				colorizer.ModifyColor (colorizer.GetPartIndex ("Shirt"), side, colorShirt, false);
				colorizer.ModifyColor (colorizer.GetPartIndex ("Headband"), side, colorShirt, false);
				colorizer.ApplyTexture ();
			}
			// Colorize runs even when ModifyColor was skipped, so every instance receives its
			// side's colors.
			colorizer.Colorize (colorizer.GetPartIndex ("Pants"), side);
			colorizer.Colorize (colorizer.GetPartIndex ("Socks"), side);
			colorizer.Colorize (colorizer.GetPartIndex ("Shirt"), side);
			colorizer.Colorize (colorizer.GetPartIndex ("Headband"), side);
		}

	}

	public Game globalGame () {
		return game;
	}


	/// <summary>
	/// True for the whole fall and lie-down, while faint is 1 or 2.
	/// </summary>
	public bool isPhysics () {
		return faint != 0;
	}

	/// <summary>
	/// True only for an active figure with a game set, while some team has the ball and that team
	/// is not this figure's team.
	/// </summary>
	public bool IsDefending () {
		if (active == false || game == null) {
			return false;
		}

		Game.Team teamWithBall = game.hasBallTeam;
		if (teamWithBall == Game.Team.NotSet || teamWithBall == team) {
			return false;
		}
		return true;
	}

	public void FixedUpdate () {
		// The timers advance even during playback.
		timer += Game.deltaTime;
		timerEvalRun += Game.deltaTime;
		life += Game.deltaTime;
		timerDefend += Game.deltaTime;

		if (!Game.playbackModeActive) {
			// Anim moves pos3d before Position applies it. LookAt sets rot3d after Rotations has
			// used it, so a new facing shows on the next step.
			Player ();
			Anim ();
			Dribble ();
			Position ();
			Rotations ();
			LookAt ();
			DrawShadowsArrows ();
		}

	}

	/// <summary>
	/// x is always clamped to ±19. z is clamped to ±10 only after the match has started and before
	/// it has ended. The body collider is then switched off and the Rigidbody made kinematic, on
	/// every step.
	/// </summary>
	public void Player () {
		// Try to stay inside of the playing field
		pos3d.x = Mathf.Clamp (pos3d.x, -19.0f, 19.0f);
		runTo.x = Mathf.Clamp (runTo.x, -19.0f, 19.0f);
		if (game.start != 0 && game.end == 0) {
			pos3d.z = Mathf.Clamp (pos3d.z, -10.0f, 10.0f);
			runTo.z = Mathf.Clamp (runTo.z, -10.0f, 10.0f);
		}

		SetBodyColliderActive (false);
	}

	public void Position () {
		if (!animatedCharacter.isRagdoll) {
			// With no contacts, the transform simply follows pos3d.
			if (colliding == 0) {
				transform.position = pos3d;
			} else {
				// While in contact, the Rigidbody owns x and z: pos3d reads them back, and the
				// velocity is set to runDir times 5. Only y comes from pos3d.
				transform.position = new Vector3 (transform.position.x, pos3d.y, transform.position.z);
				pos3d = new Vector3 (GetComponent<Rigidbody> ().position.x, pos3d.y, GetComponent<Rigidbody> ().position.z);
				GetComponent<Rigidbody> ().velocity = new Vector3 (runDir.x * 5.0f, 0.0f, runDir.y * 5.0f);
				bool playing = game.HasCtrl (KI, true);
				// When the controlled figure's stick is released, runTo snaps to the current spot,
				// so the figure stops instead of pressing on toward the old target.
				if (playing && joypad.joy.x == 0 && joypad.joy.y == 0) {
					runTo = pos3d;
				}
			}
		} else {
			// pos3d follows the pelvis, so doStandUp starts from wherever the body landed.
			pos3d = animatedCharacter.bodyPelvis.position;
		}
	}

	/// <summary>
	/// The wrap loops move rot3dnow to within 180 degrees of rot3d, so the turn takes the short
	/// way. Example: rot3dnow 170 and rot3d -170 differ by 340, so rot3dnow becomes -190 and the
	/// remaining turn is 20. The loops are skipped during a dunk so its added spin plays as a full
	/// turn.
	/// </summary>
	public void Rotations () {
		// Action -> Rotation
		if (dunk == 0) {
			while (Mathf.Abs (rot3dnow - rot3d) > 180.0f && rot3dnow > 0.0f) {
				rot3dnow -= 360.0f;
			}
			while (Mathf.Abs (rot3dnow - rot3d) > 180.0f && rot3dnow < 0.0f) {
				rot3dnow += 360.0f;
			}
		}
		float step = rot3dspeed * Game.deltaTimeFactor;
		// Closer than one step, the yaw snaps to the target; this avoids overshooting back and
		// forth.
		if (Mathf.Abs (rot3dnow - rot3d) >= step) {
			rot3dnow += rot3dnow >= rot3d ? -step : step;
		} else {
			rot3dnow = rot3d;
		}

		if (!animatedCharacter.isRagdoll) {
			// The +90 offset converts the rot3d convention to the model's forward axis; doStandUp
			// undoes it with -90.
			animatedCharacter.transform.rotation = Quaternion.Euler (0.0f, rot3dnow + 90.0f, 0.0f);

		}
	}

	public void LookAt () {
		runTo.y = 0.0f;
		// A ball holder standing still keeps its facing, as do fallen, standing-up, jumping,
		// tripping and dunking figures.
		if (game.hasBall == KI && run == 0 && shot == 0 && game.freethrow == 0 && game.throwin == 0) {
			return;
		}
		if (isPhysics () || standup != 0 || chearJump != 0
			|| trip != 0 || dunk != 0 || kickoffJump != 0) {
			return;
		}

		Vector3 lookat = ball.transform.position;
		if (shot != 0) {
			// A shooter faces the basket at x = ±12.4, chosen by team.
			lookat.Set (team == Game.Team.Team1 ? 12.4f : -12.4f, 0, 0);
		} else if (dance != 0) {
			lookat.Set (0, 0, -90);
		} else if (run != 0 || isPhysics ()) {
			lookat.Set (runTo.x, 0, runTo.z);
		} else if (game.freethrow != 0) {
			lookat.Set ((game.freethrow == 1) ? 12.4f : -12.4f, 0, 0);
		}
		// A throw-in taker faces into the court according to the side line it stands on: x ≤ -14
		// gives 0, x ≥ 14 gives 180, z ≥ 7.5 gives 90, z ≤ -7.5 gives -90.
		if (game.throwin != 0 && this.holdingBall) {
			if (pos3d.x <= -14f) {
				rot3d = 0f;
			} else if (pos3d.x >= 14f) {
				rot3d = 180f;
			} else if (pos3d.z >= 7.5f) {
				rot3d = 90f;
			} else if (pos3d.z <= -7.5f) {
				rot3d = -90f;
			}
		} else {
			SetRot3d (lookat);
		}
	}

	/// <summary>
	/// Does nothing when rotationFixed is set. The yaw is the negated atan2 angle from pos3d to the
	/// point, in degrees: a point straight along +x gives 0 and one along +z gives -90. This
	/// matches the runDir formula in the pass branch of Anim.
	/// </summary>
	public void SetRot3d (Vector3 lookAt) {
		if (rotationFixed) {
			return;
		}

		rot3d = -((Mathf.Atan2 (lookAt.z - pos3d.z, lookAt.x - pos3d.x)) * 180.0f / Mathf.PI);
	}

	public void DrawShadowsArrows () {
		bool playing = game.HasCtrl (KI, true);

		posShadow = pos3d;

		// The shadow stays at pos3d for the ball holder, the controlled figure, and fallen or
		// tripping figures. Other figures use the midpoint of their feet, which follows the
		// animation.
		if (!(game.hasBall == KI || playing
			|| faint != 0 || trip != 0)) {
			posShadow = Vector3.Lerp (animatedCharacter.transformRightFoot.position, animatedCharacter.transformLeftFoot.position, 0.5f);
		}

		// Kept just above the floor so the shadow sprites do not fight with it for depth.
		posShadow.y = 0.01f;

		visualParts.position = posShadow;

		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile> .Instance;
		// The control marker shows outside demo and auto-run, during play with no match end and no
		// goal, for the controlled figure or the pass target. The arrow also needs the figure to
		// be controlled.
		control.GetComponent<SpriteRenderer> ().enabled = !playerProfile.demo && !playerProfile.autoRun &&
			game.endMatch == 0 && game.goal == 0 && (playing || KI == game.passTarget);
		arrow.GetComponent<SpriteRenderer> ().enabled = control.GetComponent<SpriteRenderer> ().enabled && playing;

		// Color Control and Arrow
		if (playerProfile.players > 1 && playing) {
			{
				if (joypad.currentJoypad == 0) {
					spriteRendererControl.color = spriteRendererArrow.color = Color.red;
				}
				if (joypad.currentJoypad == 1) {
					spriteRendererControl.color = spriteRendererArrow.color = Color.blue;
				}
				if (joypad.currentJoypad == 2) {
					spriteRendererControl.color = spriteRendererArrow.color = Color.green;
				}
				if (joypad.currentJoypad == 3) {
					spriteRendererControl.color = spriteRendererArrow.color = Color.yellow;
				}
			}
		} else {

			if (team == Game.Team.Team1 || team == Game.Team.Team2) {
				spriteRendererControl.color = spriteRendererArrow.color = (playerProfile.players <= 1) ? teamColor : Color.gray;
			}
		}

		// During kickoff the arrow is hidden, and so is the single-player pass target's marker.
		if (game.kickoff != 0) {
			if (KI == game.passTarget && playerProfile.players == 1) {
				spriteRendererControl.enabled = false;
			}
			spriteRendererArrow.enabled = false;
		}

		if (spriteRendererControl.enabled) {

			if (KI == game.passTarget) {
				// The pass target's alpha is 0.4 + 0.4·sin(life·20), which swings between 0 and
				// 0.8 about 3.2 times a second. Other figures stay at 0.4.
				spriteRendererControl.color = new Color (spriteRendererControl.color.r,
					spriteRendererControl.color.g,
					spriteRendererControl.color.b,
					0.4f + Mathf.Sin (life * 20.0f) * 0.4f);

			} else {
				spriteRendererControl.color = new Color (spriteRendererControl.color.r,
					spriteRendererControl.color.g,
					spriteRendererControl.color.b, 0.4f);
			}
		}

		if (spriteRendererArrow.enabled) {
			// Without stick input the arrow points along the team's direction. With input, c =
			// atan2(x, y) - 90: stick (1,0) gives 0, and stick (0,1) gives -90.
			float c = (team == Game.Team.Team1) ? 0 : 180;

			if (joypad.joy.x != 0 || joypad.joy.y != 0) {
				c = ((Mathf.Atan2 (joypad.joy.x, joypad.joy.y)) * 180.0f / Mathf.PI) - 90.0f;
			}

			arrow.rotation = Quaternion.Euler (90, c, 0);
			// The arrow narrows by up to 1.5 as |sin c| grows: full width at c = 0, and 1.5
			// narrower at c = ±90.
			arrow.localScale = new Vector3 (scaleArrow.x - Mathf.Abs (Mathf.Sin (c * Mathf.Deg2Rad) * 1.5f), scaleArrow.y, 1);
		}

		// Both shot meter objects are hidden on every step.
		shotMeterBack.gameObject.SetActive (false);
		shotMeterBar.gameObject.SetActive (false);

	}

	public void OnPlayback (bool playbackMode) {
		if (playbackMode) {
			playbackAnimatorWasEnabled = GetComponent<Animator> ().enabled;
			GetComponent<Animator> ().enabled = false;
		} else {
			GetComponent<Animator> ().enabled = playbackAnimatorWasEnabled;
		}
	}

	public void SetBodyColliderActive (bool active) {
		bodyCollider.gameObject.SetActive (active);
		// While the collider is off, the body is kinematic, so physics does not move it.
		GetComponent<Rigidbody> ().isKinematic = !active;

	}

	public void ResetCollision () {
		colliding = 0;
	}

	void OnCollisionEnter (Collision other) {
		// Contacts with a material whose name starts with "Bande" play the ball-stop clip; every
		// contact adds to the count.
		if (other.collider.material.name.StartsWith ("Bande")) {
			Game.PlayRecordableAudioClip (ball.audioClipBallStop, Vector3.zero, 0.5f);

		}

		colliding++;
	}

	void OnCollisionExit (Collision collision) {
		colliding--;
		// Extra exit events would make the count negative, so it is clamped back to 0.
		if (colliding < 0) {
			ResetCollision ();
		}
	}

	/// <summary>
	/// Hashtable gives null for a missing key, so the first call for a name computes and stores its
	/// hash, and later calls unbox the stored value.
	/// </summary>
	private int getHash (string anim) {

		int r;

		object unboxedInt = animationHashes [anim];
		if (unboxedInt == null) {
			r = Animator.StringToHash (anim);
			animationHashes.Add (anim, r);
		} else {
			r = (int)unboxedInt;
		}
		return r;
	}

	private bool IsAnimationRunning (AnimationState state) {
		return IsAnimationRunning (state.ToString ());
	}

	private bool IsAnimationRunning (string anim) {
		// Always true during the first 0.2 s of timer, which gives the Animator time to enter the
		// new state. After that it compares the short name hash on layer 0.
		return timer < 0.2f || animator.GetCurrentAnimatorStateInfo (0).shortNameHash == getHash (anim);
	}

	private bool CanResetAnimation (string anim) {
		// True once the named state is entered and no transition is running. Callers then zero its
		// integer parameter so the state does not start again.
		return !animator.IsInTransition (0) && animator.GetCurrentAnimatorStateInfo (0).shortNameHash == getHash (anim);
	}

	/// <summary>
	/// Does nothing when asked for the current state, so callers that need a restart first set
	/// animationState to Stand or Unknown, as Anim does. Old triggers are reset so a queued one
	/// cannot fire later.
	/// </summary>
	private void SetAnimationState (AnimationState newState, int param = 0) {

		if (animationState == newState) {
			return;
		}

		animationState = newState;

		animator.ResetTrigger (AnimationState.Stand.ToString ());

		animator.ResetTrigger (AnimationState.StandDribble.ToString ());
		animator.ResetTrigger (AnimationState.Run.ToString ());
		animator.ResetTrigger (AnimationState.Walk.ToString ());

		animator.ResetTrigger (AnimationState.ShootRelease.ToString ());
		animator.ResetTrigger (AnimationState.ShootLand.ToString ());

		animator.SetInteger (AnimationState.DanceAnimation.ToString (), 0);

		switch (animationState) {
		// ShootRelease sets its trigger and also calls Play, so it starts at once without waiting
		// for a transition.
		case AnimationState.ShootRelease:
			animator.SetTrigger (animationState.ToString ());
			animator.Play (animationState.ToString (), 0);
			break;
		// Dunk and DanceAnimation set an integer parameter (dunk number or dance index) instead of
		// a trigger.
		case AnimationState.Dunk:

			animator.SetInteger (animationState.ToString (), param);
			break;

		case AnimationState.DanceAnimation:

			animator.SetInteger (animationState.ToString (), param);

			break;

		case AnimationState.StandUp:

			// param 1 picks the get-up-from-back clip; any other value picks the front one.
			if (param == 1) {
				animator.SetTrigger ("StandUpBack");
				animator.Play ("StandUpBack", 0);
			} else {
				animator.SetTrigger ("StandUpFront");
				animator.Play ("StandUpFront", 0);
			}
			break;
		default:

			animator.SetTrigger (animationState.ToString ());
			break;
		}
	}

	private void Anim () {

		// Get Ground Position
		float[] yValues = new float[]{
			animatedCharacter.transformLeftFoot.position.y,
			animatedCharacter.transformRightFoot.position.y,
			animatedCharacter.bodyHead.position.y - 0.3f
		};
		// diffY is 0.1 minus the lowest of the two feet and the head minus 0.3. Adding half of it
		// each step eases that point to 0.1: with the lowest foot at 0.3, diffY is -0.2 and
		// pos3d.y drops by 0.1.
		float diffY = -Mathf.Min (yValues) + 0.1f;

		float dfactor = Game.deltaTimeFactor;

		if (holdingBall) {


			// The ball target is pushed past the hands' midpoint, to 1.25 times the distance from
			// the spine, and the ball closes 25% of the gap each step.
			Vector3 hand = Vector3.Lerp (animatedCharacter.transformRightHand.position, animatedCharacter.transformLeftHand.position, 0.5f);

			hand = Vector3.LerpUnclamped (animatedCharacter.bodyMiddleSpine.transform.position, hand, 1.25f);

			ball.fixedPos = Vector3.Lerp (ball.transform.position, hand, 0.25f);
		}

		// faint 1: the body slides on while its speed decays 5% per step, and the ragdoll is
		// pushed while the pelvis rises. Once the head drops below 0.5 or 3 s pass, it moves to
		// faint 2; after 0.5 s more, doStandUp runs.
		if (faint != 0) {
			if (faint == 1) {
				pos3d.x += runDir.x * curSpeed * dfactor;
				pos3d.z += runDir.y * curSpeed * dfactor;
				curSpeed *= 0.95f;

				if (animatedCharacter.bodyPelvis.velocity.y > 0) {
					float fKnee = 250.0f + UnityEngine.Random.Range (-50f, 50f);
					animatedCharacter.bodyLeftKnee.AddForce (runDir.x * fKnee, fKnee * -0.2f, runDir.y * fKnee);
					fKnee = 250.0f + UnityEngine.Random.Range (-50f, 50f);
					animatedCharacter.bodyRightKnee.AddForce (runDir.x * fKnee, fKnee * -0.2f, runDir.y * fKnee);
					animatedCharacter.bodyHead.AddForce (runDir.x * -fKnee, fKnee * 0.75f, runDir.y * -fKnee);
					animatedCharacter.bodyPelvis.AddForce (runDir.x * -fKnee, 0, runDir.y * -fKnee);
				} else {
					float fHead = 250.0f;
					animatedCharacter.bodyPelvis.AddForce (0, fHead, 0);
				}
				if (animatedCharacter.bodyHead.transform.position.y < 0.5f || timer > 3) {
					faint = 2;
					timer = 0;
				}
			} else if (faint == 2 && timer > 0.5f) {
				doStandUp ();
			}
		} else if (trip > 0) {
			pos3d.x += runDir.x * curSpeed * dfactor;
			pos3d.z += runDir.y * curSpeed * dfactor;
			// Tackle: a sine hop 1 unit high lasting 0.45 s and slowing 8% per step, then ground
			// settling until the Tackle clip ends.
			if (trip == 1) {
				curSpeed *= 0.92f;
				if (timer <= 0.45f) {
					float p = (timer / 0.45f) * Mathf.PI;
					float maxY = 1.0f;
					pos3d.y = Mathf.Sin (p) * maxY;
				} else if (IsAnimationRunning (AnimationState.Tackle)) { // Anim
					pos3d.y += diffY * 0.5f;
				} else {
					trip = 0;
				}
			} else if (trip == 2) {
				curSpeed = 0.05f;
				pos3d.y += diffY * 0.5f;
				if (!IsAnimationRunning (AnimationState.Stumble)) {
					trip = 0;
				}
			}
		} else if (standup != 0) {
			pos3d.y += diffY * 0.5f;

			if (!IsAnimationRunning ("StandUpBack") && !IsAnimationRunning ("StandUpFront")) {
				doStand ();
			}
		} else if (refthrowup != 0) {

			if (!IsAnimationRunning (AnimationState.RefThrowUp)) {
				doStand ();
			}
		} else if (receive > 0) {
			// A fast ball makes the receiver stop dead. At ball speed 14 the limit is 0.2, so a
			// curSpeed above 0.2 becomes 0; at ball speeds of 7 or below this never happens.
			float maxBallSpeedToSlowDown = ball.speed / 70.0f;
			if (maxBallSpeedToSlowDown > 0.1f && curSpeed > maxBallSpeedToSlowDown) {
				curSpeed = 0;
			}
			if (jump != 0) {
				float p = (timer / 0.5f) * Mathf.PI;
				float maxY = 1.25f;
				pos3d.y = Mathf.Sin (p) * maxY;
			}

			// Receiving moves the figure only while it is inside |x| < 13.65 and |z| < 7.3125.
			if (Mathf.Abs (pos3d.x) < 13.65) {
				pos3d.x += runDir.x * curSpeed * dfactor;
			}
			if (Mathf.Abs (pos3d.z) < 7.3125) {
				pos3d.z += runDir.y * curSpeed * dfactor;
			}
			if (jump != 0) {
				curSpeed *= 0.75f;
			} else {
				curSpeed *= 0.95f;
			}
			// The ball counts as caught within 0.777775 units, after the first 0.05 s.
			if (timer > 0.05f && game.distToBall (this) < 0.777775f) {
				holdingBall = true;
			}
			// Receiving ends after 0.1 s on the ground or 0.5 s with a jump. It clears holdingBall
			// and the dribble phase and then stands.
			if ((jump == 0 && timer > 0.1f) || (jump != 0 && timer > 0.5f)) {
				timerDribble = 0;
				holdingBall = false;
				doStand ();
			}
		} else if (shot != 0) {
			// Fix Ball in Hand
			if (shot == 1 || shot == 3) {
				Vector3 hand = Vector3.Lerp (animatedCharacter.transformRightHand.position, animatedCharacter.transformLeftHand.position, 0.5f);

				hand = Vector3.LerpUnclamped (animatedCharacter.bodyMiddleSpine.transform.position, hand, 1.75f);

				ball.fixedPos = Vector3.Lerp (ball.transform.position, hand, timer >= 1.0f ? 0.333f : 0.666f);
				ball.fixedPosRotateSpeed = 0;
			} else {
				ball.fixedPos = Vector3.zero;
				ball.fixedPosRotateSpeed = 1f;
			}


			// Shot phases: up to 0.25 s, a run-up at quarter speed; up to 0.9 s, a sine arc over a
			// 0.75 s window peaking at 1.25 when timer is 0.625; up to 1.3 s, landing; then
			// standing.
			if (timer <= 0.9f) {
				if (timer < 0.25) {
					pos3d.x += runDir.x * curSpeed * 0.25f * dfactor;
					pos3d.z += runDir.y * curSpeed * 0.25f * dfactor;
				} else {
					float p = ((timer - 0.25f) / 0.75f) * Mathf.PI;
					float maxY = 1.25f;
					pos3d.x += runDir.x * curSpeed * dfactor;
					pos3d.z += runDir.y * curSpeed * dfactor;
					pos3d.y = Mathf.Sin (p) * maxY;

				}
			} else if (timer <= 1.3f) {
				pos3d.y += diffY * 0.5f;
				SetAnimationState (AnimationState.ShootLand);
				// Adding 2 once marks landing (1 becomes 3, 2 becomes 4), so the shot is not
				// marked twice.
				if (shot <= 2) {
					shot += 2;
				}
			} else {
				doStand ();
			}
		} else if (pass > 0) {
			// A normal pass starts with a 0.25 step; a throw-in enters at pass 2 with speed 0. The
			// step follows the current facing and decays 35% per step.
			if (pass == 1) {
				curSpeed = 0.25f;
				pass++;
			}
			runDir.Set (Mathf.Cos (rot3d * Mathf.Deg2Rad), -Mathf.Sin (rot3d * Mathf.Deg2Rad));
			pos3d.x += runDir.x * curSpeed * dfactor;
			pos3d.z += runDir.y * curSpeed * dfactor;
			curSpeed *= 0.65f;
			if (!IsAnimationRunning (AnimationState.Pass)) { // Anim
				doStand ();
			}
		} else if (chearJump != 0) {
			// Cheer jump arc from 0.1 to 0.7 s, peaking at 1.5 when timer is 0.4.
			if (timer > 0.1f && timer <= 0.7f) {
				float p = (timer - 0.1f) / 0.6f * Mathf.PI;
				float maxY = 1.5f;
				pos3d.y = Mathf.Sin (p) * maxY;
				curSpeed = 0.025f;
				pos3d.x += runDir.x * curSpeed * dfactor;
				pos3d.z += runDir.y * curSpeed * dfactor;
			} else {
				pos3d.y += diffY * 0.5f;
				if (!IsAnimationRunning (AnimationState.ChearJump)) { // Anim
					chearJump = 0;
					// Clearing the state and calling doChearJump again starts the next jump, so
					// the cheer repeats.
					animationState = AnimationState.Unknown;
					doChearJump ();
				}
			}
		} else if (kickoffJump != 0) {
			// Same arc as the cheer jump but higher (1.875 peak) and slower; it ends in standing.
			if (timer > 0.1f && timer <= 0.7f) {
				float p = (timer - 0.1f) / 0.6f * Mathf.PI;
				float maxY = 1.875f;
				pos3d.y = Mathf.Sin (p) * maxY;
				curSpeed = 0.01f;
				pos3d.x += runDir.x * curSpeed * dfactor;
				pos3d.z += runDir.y * curSpeed * dfactor;
			} else {
				pos3d.y += diffY * 0.5f;
				if (!IsAnimationRunning (AnimationState.ChearJump)) { // Anim
					doStand ();
				}
			}
		} else if (blockJump != 0) {
			if (timer > 0.1f && timer <= 0.7f) {
				float p = (timer - 0.1f) / 0.6f * Mathf.PI;
				float maxY = 1.875f;
				pos3d.y = Mathf.Sin (p) * maxY;
				curSpeed = 0.01f;
				pos3d.x += runDir.x * curSpeed * dfactor;
				pos3d.z += runDir.y * curSpeed * dfactor;
			} else {
				pos3d.y += diffY * 0.5f;
				if (!IsAnimationRunning (AnimationState.ChearJump)) { // Anim
					doStand ();
				}
			}
		} else if (dance != 0) {
			pos3d.y += diffY * 0.5f;

			// Zeroing the parameter once the dance state is entered keeps it from starting again
			// by itself.
			if (CanResetAnimation ("Dancing" + dance)) {
				animator.SetInteger (AnimationState.DanceAnimation.ToString (), 0);
			}

			// When a dance clip ends, the index goes 1→2→3→4→1. doStand clears dance first so
			// doDance's guard lets the next one start.
			if (!IsAnimationRunning ("Dancing" + dance)) {
				int newIndex = dance + 1;
				if (newIndex > 4) {
					newIndex = 1;
				}
				doStand ();
				doDance (newIndex);
			}
		} else if (steal != 0) {
			pos3d.x += runDir.x * curSpeed * dfactor;
			pos3d.z += runDir.y * curSpeed * dfactor;
			// A steal glides along runDir until the Receive clip ends.
			if (!IsAnimationRunning (AnimationState.Receive)) { // Anim
				steal = 0;
			}
		} else if (dunk != 0) {
			pos3d.x += runDir.x * curSpeed * dfactor;
			pos3d.z += runDir.y * curSpeed * dfactor;


			if (CanResetAnimation (dunkAnim)) {
				animator.SetInteger (AnimationState.Dunk.ToString (), 0);
			}


			bool isHangingOnRing = false;

			holdingBall = false;
			// For the first 0.65 s the ball rides in the hand or hands picked by dunkHand, pushed
			// to 1.5 times the arm-to-hand distance.
			if (timer < 0.65f) {
				Vector3 hand;
				Vector3 arm;

				if (dunkHand == 0) {
					hand = Vector3.Lerp (animatedCharacter.transformRightHand.position, animatedCharacter.transformLeftHand.position, 0.5f);
					arm = Vector3.Lerp (animatedCharacter.bodyLeftArm.transform.position, animatedCharacter.bodyRightArm.transform.position, 0.5f);
				} else if (dunkHand == 1) {
					hand = animatedCharacter.transformRightHand.position;
					arm = animatedCharacter.bodyRightArm.transform.position;
				} else {
					hand = animatedCharacter.transformLeftHand.position;
					arm = animatedCharacter.bodyLeftArm.transform.position;
				}
				hand = Vector3.LerpUnclamped (arm, hand, 1.5f);

				ball.fixedPos = Vector3.Lerp (ball.transform.position, hand, timer >= 0.05f ? 0.666f : 0.333f);
				ball.fixedPosRotateSpeed = 0;
			} else {
				// While the ball is still held, it goes into the ring of the basket on the
				// figure's side of x = 0, speed drops to 10%, and the hang point is set 0.37 from
				// the ring center toward the figure, at height 3.1.
				if (ball.fixedPos != Vector3.zero) {
					ball.dunkIntoRing ();
					Basket basket = pos3d.x >= 0.0f ? game.basket2 : game.basket1;
					basket.DunkRing ();
					curSpeed *= 0.1f;
					Vector2 r = new Vector2 (pos3d.x - basket.ring.position.x, pos3d.z - basket.ring.position.z);
					r.Normalize ();
					dunkHangPos = new Vector3 (basket.ring.position.x + r.x * 0.37f,
						3.1f, basket.ring.position.z + r.y * 0.37f);

					game.audioSourceSlomo.Stop ();
				}

				// FixedUpdate already added deltaTime to timer, so subtracting it here freezes the
				// dunk timeline while hanging. The body is shifted so its hands sit on the hang
				// point at ring height.
				if (dunkHangOnBasket > 0f) {
					timer -= Game.deltaTime; //pause animation
					dunkHangOnBasket -= Game.deltaTime;
					Basket basket = pos3d.x >= 0.0f ? game.basket2 : game.basket1;
					dunkHangPos.y = basket.ring.position.y;

					Vector3 hand = Vector3.Lerp (animatedCharacter.transformRightHand.position, animatedCharacter.transformLeftHand.position, 0.5f);
					Vector3 arm = Vector3.Lerp (animatedCharacter.bodyLeftArm.transform.position, animatedCharacter.bodyRightArm.transform.position, 0.5f);

					hand = Vector3.LerpUnclamped (arm, hand, 1.3f);


					pos3d += (dunkHangPos - hand);

					if (dunkHangOnBasket > 0f) {
						basket.HangingOnRing ();
					} else {
						basket.LetGoRing ();
					}
					isHangingOnRing = true;

				}

				if (isHangingOnRing) {
					// fixedDeltaTime = timeScale/60 keeps 60 physics steps per scaled second; a
					// scale of 0.9 gives 0.015.
					Time.timeScale = 0.9f;
				} else {
					Time.timeScale = 1.0f;
				}

				Time.fixedDeltaTime = 1.0f / (60.0f / Time.timeScale);
			}

			// Dunk arc sin(timer·π) peaks at 2.73 when timer is 0.5 and is skipped while hanging.
			// From 0.9 to 1.3 s comes the landing; after that the figure cheer-jumps toward the
			// court center.
			if (timer <= 0.9f) {
				float p = (timer / 1.0f) * Mathf.PI;
				float maxY = 2.73f;
				if (!isHangingOnRing) {
					pos3d.y = Mathf.Sin (p) * maxY;
				}
			} else if (timer <= 1.3f) {
				curSpeed = 0;
				pos3d.y += diffY * 0.5f;
				SetAnimationState (AnimationState.ShootLand);
			} else {
				dunk = 0;
				runTo = Vector3.zero;
				runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
				runDir.Normalize ();
				doChearJump ();
			}
		} else if (waitMs != 0) {

			if (timer * 100.0f > waitMs) {
				waitMs = 0;
			}

		} else {
			// Default branch: move toward runTo unless it is within 0.0777775 or dontMove is set.
			pos3d.y += diffY * 0.5f;
			runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
			float runDist = runDir.magnitude;
			runDir.Normalize ();
			if (runDist > 0.0777775f && !dontMove) {
				float dspeed = 0.1f;
				if (dontRun && !dontWalk) {
					// If the Walk or Run clip is not yet playing, forcing Stand makes
					// SetAnimationState fire the trigger again.
					if (!IsAnimationRunning (AnimationState.Walk)) { // anim
						animationState = AnimationState.Stand;
					}
					SetAnimationState (AnimationState.Walk);
					dspeed = 0.07f;
				} else {
					if (!IsAnimationRunning (AnimationState.Run)) {// Anim
						animationState = AnimationState.Stand;
					}
					SetAnimationState (AnimationState.Run);
				}
				// Moves curSpeed one fifth of the way to speed·dspeed. With speed 1 and dspeed
				// 0.1, starting at 0, it goes 0.02, 0.036, … toward 0.1.
				curSpeed = (speed * dspeed + curSpeed * 4.0f) / 5.0f;
				pos3d.x += runDir.x * curSpeed * dfactor;
				pos3d.z += runDir.y * curSpeed * dfactor;
				// A step longer than the remaining distance snaps to runTo instead of
				// overshooting.
				if (curSpeed > runDist) {
					pos3d.x = runTo.x;
					pos3d.z = runTo.z;
				}
				doRun ();
			} else {
				if (active) {
					// On arrival, an active ball holder stand-dribbles and everyone else stands.
					if (game.hasBall == KI) {
						doStandDribble ();
					} else {
						doStand ();
					}
				} else {
					doStand ();
				}
				run = 0;
				curSpeed = 0;
			}
		}
	}

	private void Dribble () {
		// A fall cuts the dribble layer at once; other exits fade it.
		if (faint != 0) {
			dribbleState = 0;
			animator.SetLayerWeight ((int)AnimLayers.Dribble, 0);
		} else if (active && game.hasBall == KI && canRun () && !holdingBall && game.throwin == 0) {
			float len = animator.GetCurrentAnimatorStateInfo (1).length;
			// Each step advances the phase by π/(len·60), so one clip length at 60 steps per
			// second moves it by π.
			timerDribble += Mathf.PI / (len * 60);
			Vector3 hand = animatedCharacter.transformRightHand.position;
			// When running with a dribble animation set, a low ball is led further ahead of the
			// hand.
			float over = (0.44f - ball.fixedPos.y) * 0.7f;
			if (over < 0 || run == 0 || dribbleAnimation == 0) {
				over = 0;
			}
			hand.x += runDir.x * (0.132f + over);
			hand.z += runDir.y * (0.132f + over);



			ball.fixedPos = Vector3.Lerp (ball.transform.position, hand, run != 0 ? 0.9f : 0.5f);
			float dribbleRange = 0.44f * (run != 0 ? 1.6f : 1.3f);
			// The cosine wave is capped at 0.264 below the hand, and the height uses its absolute
			// value, so negative values come back as bounces. Standing range is 0.572, running
			// range 0.704.
			float result = Mathf.Cos (timerDribble + 0.1f) * dribbleRange + 0.176f;
			float threshold = animatedCharacter.transformRightHand.position.y - 0.264f;
			if (result > threshold) {
				result = threshold;
				ball.fixedPosRotateSpeed = 0.75f;
			} else {
				ball.fixedPosRotateSpeed = run != 0 ? 0.5f : 1.25f;
			}
			// A bounce below 0.22 in state 2 plays one sound, moves to state 3, and jumps the
			// phase by π so the ball rises again.
			if (dribbleState == 2 && result < 0.22f) {

				Game.PlayRecordableAudioClip (!game.isGraveyard ? ball.audioClipBallBounce : ball.audioClipBallBounceGraveyard, Vector3.zero, dribbleAnimation != 0 ? UnityEngine.Random.Range (0.5f, 1f) : 0.5f);



				dribbleState = 3;
				timerDribble += Mathf.PI;
			}
			// Going past 2π wraps the phase and allows the next bounce sound.
			if (timerDribble > Mathf.PI * 2) {
				dribbleState = 2;
				timerDribble -= Mathf.PI * 2;
			}

			ball.fixedPos.y = Mathf.Abs (result);

			float dribLayer = animator.GetLayerWeight ((int)AnimLayers.Dribble);
			// The layer weight changes by 0.1 per step factor, so a full fade takes ten steps.
			animator.SetLayerWeight ((int)AnimLayers.Dribble, Mathf.Clamp01 (dribLayer + 0.1f * Game.deltaTimeFactor));
		} else {
			dribbleState = 0;
			float dribLayer = animator.GetLayerWeight ((int)AnimLayers.Dribble);
			animator.SetLayerWeight ((int)AnimLayers.Dribble, Mathf.Clamp01 (dribLayer - 0.1f * Game.deltaTimeFactor));
		}
	}

	/// <summary>
	/// Leaves holdingBall, the dribble fields and curSpeed unchanged.
	/// </summary>
	public void resetStats () {
		run = faint = standup = receive = jump = pass = shot = dunk = trip = steal = chear = dance = chearJump = kickoffJump = blockJump = refthrowup = waitMs = 0;
		timer = 0;
	}

	/// <summary>
	/// Also needs the figure to be active; dance, waitMs and refthrowup do not block it.
	/// </summary>
	public bool canRun () {
		return faint == 0 && standup == 0 && chearJump == 0 && kickoffJump == 0 && blockJump == 0
			&& trip == 0 && pass == 0 && shot == 0 && dunk == 0 && steal == 0 && receive == 0 && jump == 0 && active;
	}

	public void doStand () {
		// Ignored while fallen, so a ragdoll cannot snap back to standing.
		if (isPhysics ()) {
			return;
		}

		resetStats ();
		rot3dspeed = 10.0f;
		// An active figure keeps holdingBall only while it owns the ball.
		if (active && KI != game.hasBall) {
			holdingBall = false;
		}

		SetAnimationState (AnimationState.Stand);
	}

	public void doRun () {
		if (isPhysics ()) {
			return;
		}
		// Returns at once while already running, so the reset and the shoe sound happen once per
		// run; "test" is the parameter that IDLE3Event sets.
		if (run != 0) {
			return;
		}
		animator.SetInteger ("test", 0);


		resetStats ();
		run = 1;
		rot3dspeed = 10.0f;
		holdingBall = false;

		game.TryPlayShoeSound ();
	}
	/// <summary>
	/// Type 0 gives a cheer jump; any other value is used as a dance index.
	/// </summary>
	public void doChear (int type) {
		if (type == 0) {
			doChearJump ();
		} else {
			doDance (type);
		}
	}

	public void doDance (int type) {
		if (dance != 0) {
			return;
		}

		resetStats ();
		dance = type;

		SetAnimationState (AnimationState.DanceAnimation, dance);

	}

	public void doChearJump () {
		if (chearJump != 0 || isPhysics () || !canRun ()) {
			return;
		}
		resetStats ();
		chearJump = 1;

		// Adds a random yaw offset in the range -180 to 180 through game.rnd.
		rot3d += game.rnd (-180, 180);
		rot3dspeed = 10.0f;
		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);

		runDir.Normalize ();

		SetAnimationState (AnimationState.ChearJump);
	}

	public void doKickoffJump () {
		if (kickoffJump != 0 || isPhysics () || !canRun ()) {
			return;
		}
		resetStats ();
		kickoffJump = 1;

		// Kickoff jumps face 90 and turn at half the usual speed.
		rot3d = 90;
		rot3dspeed = 5.0f;
		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);

		runDir.Normalize ();

		SetAnimationState (AnimationState.ChearJump);
		game.TryPlayShoeSound ();
	}
	public void doBlockJump () {
		if (blockJump != 0 || isPhysics () || !canRun ()) {
			return;
		}
		resetStats ();
		blockJump = 1;

		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);

		runDir.Normalize ();

		SetAnimationState (AnimationState.ChearJump);

		game.TryPlayShoeSound ();
	}

	/// <summary>
	/// Does nothing while already fallen. The ragdoll is launched along runDir; its upward speed is
	/// 20 if the figure is already off the ground (y ≥ 0.125) and 70 otherwise.
	/// </summary>
	public void doFaint () {
		if (isPhysics ()) {
			return;
		}
		resetStats ();

		faint = 1;

		if (!isWoman) {
			Game.PlayRecordableAudioClip (audioClipPain, Vector3.zero, 1f);

		} else {
			Game.PlayRecordableAudioClip (audioClipPaingirl, Vector3.zero, 1f);
		}

		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
		runDir.Normalize ();
		curSpeed = speed * 0.33f;

		animatedCharacter.EnableRagdoll ();
		animatedCharacter.bodyPelvis.velocity = new Vector3 (runDir.x * 10.0f, pos3d.y >= 0.125f ? 20.0f : 70.0f, runDir.y * 10.0f);
	}

	public void doStandUp () {
		if (standup > 0) {
			return;
		}

		resetStats ();

		standup = 1;

		// From ragdoll: a pelvis facing up gets the get-up-from-back clip, otherwise the front
		// one. The figure faces the pelvis's flattened up axis, and rot3d and rot3dnow both snap
		// to it so Rotations does not turn the figure.
		if (!animator.enabled) {
			Quaternion quat;

			if (animatedCharacter.bodyPelvis.transform.forward.y >= 0) {
				Vector3 up = -animatedCharacter.bodyPelvis.transform.up;
				up.y = 0;
				quat = Quaternion.LookRotation (up, Vector3.up);
				SetAnimationState (AnimationState.StandUp, 1);
			} else {
				Vector3 up = animatedCharacter.bodyPelvis.transform.up;
				up.y = 0;
				quat = Quaternion.LookRotation (up, Vector3.up);
				SetAnimationState (AnimationState.StandUp, 0);
			}

			animatedCharacter.transform.rotation = quat;
			transform.position = pos3d;

			rot3d = rot3dnow = quat.eulerAngles.y - 90.0f;

			animatedCharacter.EnableAnimation ();


			// Contacts from the ragdoll phase are dropped so Position does not keep handing
			// control to the Rigidbody.
			ResetCollision ();


		}

	}

	public void doThrowin () {
		if (pass > 0) {
			return;
		}
		resetStats ();
		curSpeed = 0;
		// Starting at pass 2 skips the 0.25 step that doPass makes.
		pass = 2;

		SetAnimationState (AnimationState.Pass);
	}

	public void doSteal () {
		if (steal > 0) {
			return;
		}
		resetStats ();
		curSpeed = 0.05f;
		steal = 1;
		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
		runDir.Normalize ();

		SetAnimationState (AnimationState.Receive);
	}

	public void doPass () {
		if (pass > 0) {
			return;
		}
		resetStats ();
		pass = 1;
		holdingBall = false;

		SetAnimationState (AnimationState.Pass);
	}

	public void doShot (bool moveFast = false) {

		if (shot > 0) {
			return;
		}
		resetStats ();
		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
		runDir.Normalize ();
		// moveFast gives a fixed 0.04; otherwise the shot keeps a quarter of the current speed.
		if (moveFast) {
			curSpeed = 0.04f;
		} else {
			curSpeed *= 0.25f;
		}
		shot = 1;
		SetAnimationState (AnimationState.ShootJump);

		game.TryPlayShoeSound ();
	}

	/// <summary>
	/// There is no resetStats here, so timer keeps running through the shot phases in Anim.
	/// </summary>
	public void doShotRelease () {
		if (shot == 2) {
			return;
		}
		shot = 2;
		holdingBall = false;
		SetAnimationState (AnimationState.ShootRelease);
	}

	public void doReceive (bool dojump) {
		if (receive > 0) {
			return;
		}
		resetStats ();
		receive = 1;
		// Turns twice as fast as usual to face the ball.
		rot3dspeed = 20.0f;
		if (dojump) {
			jump = 1;
			SetAnimationState (AnimationState.ReceiveJump);
		} else {
			SetAnimationState (AnimationState.Receive);
		}
	}

	public void doTrip (bool randomType = true) { // Tackle or Stumble
		if (trip > 0) {
			return;
		}
		resetStats ();
		// About 33% tackles when random; randomType false always stumbles. A stumble aims runTo
		// behind the figure (1.55555 in x and 1.5 in z) so it slides backward.
		float rState = UnityEngine.Random.value;
		if (!randomType) rState = 1.0f;
		if (rState < 0.33f) {
			trip = 1;
		} else {
			trip = 2;
			runTo = new Vector3 (pos3d.x - runDir.x * 1.55555f, 0, pos3d.z - runDir.y * 1.5f);
			runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
			runDir.Normalize ();
		}


		if (trip == 1) {
			SetAnimationState (AnimationState.Tackle);
		} else if (trip == 2) {
			SetAnimationState (AnimationState.Stumble);
		}
	}

	public void doRefThrowUp () {
		if (refthrowup > 0) {
			return;
		}
		resetStats ();
		refthrowup = 1;
		SetAnimationState (AnimationState.RefThrowUp);
	}

	public void doStandDribble () {
		if (isPhysics ()) {
			return;
		}
		resetStats ();

		SetAnimationState (AnimationState.StandDribble);
	}

	public void DribbleHoldEvent () {
		// Dribble events are ignored unless this figure owns the ball. Standing picks dribble
		// animation 0 or 1, since Range with ints excludes the upper bound.
		if (game.hasBall != KI) {
			return;
		}
		dribbleState = 1;

		dribbleAnimation = 1;

		if (run == 0) {
			dribbleAnimation = UnityEngine.Random.Range (0, 2);
		}
		animator.SetInteger ("DribbleAnimation", dribbleAnimation);
	}

	public void IDLE3Event () {
		// Random.Range(1, 7) gives 1 to 6.
		animator.SetInteger ("test", UnityEngine.Random.Range (1, 7));

	}

	public void DribbleReleaseEvent () {
		if (game.hasBall != KI) {
			return;
		}
		dribbleState = 2;

		// The release phase starts at 1, while the fast release starts at 0.75, so its first
		// bounce comes sooner.
		timerDribble = 1;
	}

	public void DribbleReleaseFastEvent () {
		if (game.hasBall != KI) {
			return;
		}
		dribbleState = 2;

		timerDribble = 0.75f;
	}

	public void doDunk () {
		DunkDefinition selectedDunk = selectDunk ();
		if (dunk > 0) {
			return;
		}

		// Use counts go up only for the controlled figure, which steers selectDunk toward unused
		// dunks.
		if (game.HasCtrl (KI, true)) {
			selectedDunk.dunkUsedCount++;
		}

		int newDunk = selectedDunk.dunkNo;

		runDir.Set (runTo.x - pos3d.x, runTo.z - pos3d.z);
		float length = runDir.magnitude;
		runDir.Normalize ();

		SetRot3d (runTo);
		Rotations ();
		resetStats ();
		dunk = newDunk;
		dunkHand = 0;
		// The run-in speed is derived from distance: 4.516 units to runTo gives (4.516 - 0.616)/39
		// = 0.1.
		curSpeed = (length - 0.616f) / 39f;

		// The dunk's extra spin is added away from zero, by the sign of rot3d.
		if (rot3d < 0) {
			rot3d -= selectedDunk.rotate;
		} else {
			rot3d += selectedDunk.rotate;
		}

		// The turn speed is set so the spin finishes in rotateTime·60 steps: 360 degrees with
		// rotateTime 1 gives 6 per step.
		rot3dspeed = Mathf.Abs ((rot3dnow - rot3d) / (selectedDunk.rotateTime * 60.0f));
		dunkAnim = selectedDunk.animationClip.name.ToString ();

		dunkHangOnBasket = selectedDunk.hangOnBasket ? 0.75f : 0;
		SetAnimationState (AnimationState.Dunk, newDunk);

		// The controlled figure outside the tutorial dunks at half speed with slow-motion audio,
		// and fixedDeltaTime becomes 1/120. Other figures use the dunk's own time scale.
		if (isSlowmo ()) {
			Time.timeScale = 0.5f;
			Time.fixedDeltaTime = 1.0f / (60 / Time.timeScale);
			game.audioSourceSlomo.Play ();


			Game.recorder.RecordAudioClip (game.audioSourceSlomo.clip, 1f);

		} else {
			Time.timeScale = selectedDunk.timeScale;
			Time.fixedDeltaTime = 1.0f / (60 / Time.timeScale);
			game.TryPlayShoeSound ();
		}
	}

	/// <summary>
	/// With an empty list it falls back to the profile's first definition. Otherwise the first
	/// unused dunk wins, then the last one used exactly once, then a random one: counts [2,0,1]
	/// pick the second, [2,1,1] the third.
	/// </summary>
	private DunkDefinition selectDunk () {
		if (rewardedDunks.Count == 0) {
			return GameEngineSingleton<PlayerProfile> .Instance.dunkDefinitions [0];
		}

		DunkDefinition selectedDunk = null;

		int length = rewardedDunks.Count;
		for (int i = 0; i < length; i++) {
			DunkDefinition dunkDefinition = rewardedDunks [i];
			if (dunkDefinition.dunkUsedCount == 0) {
				selectedDunk = dunkDefinition;
				break;
			} else if (dunkDefinition.dunkUsedCount == 1) {
				selectedDunk = dunkDefinition;
			}
		}
		if (selectedDunk != null) {
			return selectedDunk;
		}

		int index = UnityEngine.Random.Range (0, rewardedDunks.Count);
		return rewardedDunks [index];
	}

	private bool isSlowmo () {
		return game.HasCtrl (KI, true) && !game.isTutor;
	}

	/// <summary>
	/// Clip events that say which hands carry the ball during a dunk.
	/// </summary>
	public void DunkBallBothHandsEvent () {
		dunkHand = 0;
	}

	public void DunkBallRightHandEvent () {
		dunkHand = 1;
	}

	public void DunkBallLeftHandEvent () {
		dunkHand = 2;
	}

}
