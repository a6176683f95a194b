/*
 * Builds the match scene in code. BuildGame creates everything under one GameScene root, then
 * links the Game, Ball, baskets, figures, hud and the three in-game menus by setting their fields
 * and button handlers, and calls Fill only once all of that is in place. The figures are clones of
 * one Stick template, whose character models come from Character and whose animator controller
 * comes from StickAnimatorController. That controller's states carry three behaviours defined
 * here: AnyStateTransitions jumps to dances and dunks from integer parameters, StandUpPose resets
 * the bones when a stand-up starts, and AnimationEvents sends timed messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The "Game" scene: the court with ball, baskets and figures, the match, the hud and the in-game menus.
public static partial class Scenes
{
	static partial void BuildGame()
	{
		GameObject scene = new GameObject("GameScene");
		Transform root = scene.transform;

		// Only the main camera is left active. The three replay cameras come back inactive from
		// ReplayCamera and are handed to menuRecord further down.
		Camera mainCamera = Node("Main Camera", root, typeof(Camera)).GetComponent<Camera>();
		Camera cameraGoalLeft = ReplayCamera("CameraGoalLeft", root);
		Camera cameraGoalRight = ReplayCamera("CameraGoalRight", root);
		Camera cameraTop = ReplayCamera("CameraTop", root);

		// Recorder and Game are added to one object, so game.GetComponent<Recorder>() finds the
		// recorder that menuRecord is given later.
		Game game = Node("Game", root, typeof(Recorder), typeof(Game)).GetComponent<Game>();
		Recorder recorder = game.GetComponent<Recorder>();
		game.mainCamera = mainCamera;
		// Both audio sources have playOnAwake switched off, so neither plays when the scene wakes.
		game.audioSourceSlomo = Node("AudioSlomo", game.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		game.audioSourceSlomo.playOnAwake = false;
		game.audioSourceShoe = Node("AudioShoe", game.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		game.audioSourceShoe.playOnAwake = false;
		// 11025 samples at 44100 Hz on one channel make a clip of 0.25 seconds. The final false
		// creates it as a non-streamed clip.
		game.audioClipShoe = AudioClip.Create("Shoe", 11025, 1, 44100, false);
		game.tutorText = "Run with the arrow keys. Get to the basket and dunk!";

		// Ball and Game hold references to each other. The ball starts 1 unit above the centre of
		// the court.
		Ball ball = Node("Ball", root, typeof(Rigidbody), typeof(Collider), typeof(Ball)).GetComponent<Ball>();
		ball.transform.position = new Vector3(0, 1, 0);
		ball.game = game;
		game.ball = ball;
		// The baskets sit at x = -12.4 and x = 12.4, mirrored about the centre. Basket moves each
		// ring 0.6 towards the middle.
		game.basket1 = Basket("Basket1", root, -12.4f);
		game.basket2 = Basket("Basket2", root, 12.4f);

		// Figures: two players a side, a referee and a cheerleader for each team
		Stick figure = FigurePrefab(game, ball);
		Transform figures = Node("Figures", root).transform;
		// The order in this array is the order Game receives. Players 1 and 2 stand at x = -3 and
		// players 3 and 4 at x = 3, each pair at z = 2 and z = -2.
		game.players = new Stick[] {
			Figure(figure, "Player1", figures, new Vector3(-3, 0, 2)),
			Figure(figure, "Player2", figures, new Vector3(-3, 0, -2)),
			Figure(figure, "Player3", figures, new Vector3(3, 0, 2)),
			Figure(figure, "Player4", figures, new Vector3(3, 0, -2))
		};
		// The referee starts at z = -6. The cheerleaders start at x = -6 and x = 6, both at z =
		// 9.5, on the other side of the court.
		game.referee = Figure(figure, "Referee", figures, new Vector3(0, 0, -6));
		game.cheerleaders = new Stick[] {
			Figure(figure, "Cheerleader1", figures, new Vector3(-6, 0, 9.5f)),
			Figure(figure, "Cheerleader2", figures, new Vector3(6, 0, 9.5f))
		};

		// The hud, the on-screen controls and the in-game menus
		Transform canvas = Node("Canvas", root, typeof(Canvas)).transform;
		// The joypad object hangs under the scene root, while its Controls node and the shoot and
		// pass buttons go under the canvas. Those buttons call the joypad's own handlers.
		Joypad joypad = Node("Joypad", root, typeof(Joypad)).GetComponent<Joypad>();
		joypad.controls = Node("Controls", canvas);
		MenuButton("ButtonShoot", joypad.controls.transform, joypad.OnShootClicked);
		MenuButton("ButtonPass", joypad.controls.transform, joypad.OnPassClicked);
		game.joypad = joypad;

		Hud hud = Node("Hud", canvas, typeof(Hud)).GetComponent<Hud>();
		// Outside the filled scene: its first menu stays unset
		MenuManager menuManager = Node("MenuManager", null, typeof(Canvas), typeof(MenuManager)).GetComponent<MenuManager>();
		// InGameMenu puts each menu's animator on unscaled time. MenuSeasonDone also gets an
		// AudioSource, whose playOnAwake is switched off further down.
		MenuPause menuPause = InGameMenu<MenuPause>("MenuPause", menuManager.transform);
		MenuRecord menuRecord = InGameMenu<MenuRecord>("MenuRecord", menuManager.transform);
		MenuSeasonDone menuSeasonDone = InGameMenu<MenuSeasonDone>("MenuSeasonDone", menuManager.transform, typeof(AudioSource));
		game.menuManager = menuManager;
		game.menuPause = menuPause;
		game.menuSeasonDone = menuSeasonDone;
		// The tutorial dialog template is built by the same BuildDialogPrefab that the menu scene
		// uses for its plain Dialog.
		game.dialogTutorPrefab = BuildDialogPrefab<DialogTutor>();

		// The hud holds the game, the manager and the two menus it has buttons for.
		hud.game = game;
		hud.menuManager = menuManager;
		hud.menuPause = menuPause;
		hud.menuRecord = menuRecord;
		hud.buttonPause = MenuButton("ButtonPause", hud.transform, hud.OnPauseClicked);
		hud.buttonRecord = MenuButton("ButtonRecord", hud.transform, hud.OnRecordClicked);
		hud.timeText = MenuText("TimeText", hud.transform);

		// Resume calls the manager's PopMenu rather than a pause-menu method, and takes the
		// "UICancel" name that every back and close button gets. It is also the pause menu's first
		// selection.
		menuPause.buttonResume = MenuButton("ButtonResume", menuPause.transform, menuManager.PopMenu, "UICancel");
		menuPause.initialSelectedGameObject = menuPause.buttonResume.gameObject;
		menuPause.buttonBack = MenuButton("ButtonBack", menuPause.transform, menuPause.OnBackToMenuClicked);
		menuPause.buttonShowControls = MenuButton("ButtonShowControls", menuPause.transform, menuPause.OnControlsClicked);
		Node("Text", menuPause.buttonShowControls.transform, typeof(Text));
		// Each statistic gets a left and a right text from StatTexts, so the nine rows make 18
		// texts on the pause menu.
		menuPause.points = StatTexts("Points", menuPause.transform);
		menuPause.fieldgoals = StatTexts("FieldGoals", menuPause.transform);
		menuPause.pointers3 = StatTexts("Pointers3", menuPause.transform);
		menuPause.dunks = StatTexts("Dunks", menuPause.transform);
		menuPause.rebounds = StatTexts("Rebounds", menuPause.transform);
		menuPause.steals = StatTexts("Steals", menuPause.transform);
		menuPause.blocks = StatTexts("Blocks", menuPause.transform);
		menuPause.fouls = StatTexts("Fouls", menuPause.transform);
		menuPause.possession = StatTexts("Possession", menuPause.transform);

		menuRecord.hud = hud;
		menuRecord.recorder = recorder;
		menuRecord.game = game;
		menuRecord.cameraGoalLeft = cameraGoalLeft;
		menuRecord.cameraGoalRight = cameraGoalRight;
		menuRecord.cameraTop = cameraTop;
		menuRecord.buttonClose = MenuButton("ButtonClose", menuRecord.transform, menuRecord.OnCloseClicked, "UICancel");
		// All three camera buttons go to one handler and differ only in the string they pass:
		// "GoalLeft", "GoalRight" or "Top".
		MenuButton("ButtonCameraGoalLeft", menuRecord.transform, () => menuRecord.OnCameraSelected("GoalLeft"));
		MenuButton("ButtonCameraGoalRight", menuRecord.transform, () => menuRecord.OnCameraSelected("GoalRight"));
		MenuButton("ButtonCameraTop", menuRecord.transform, () => menuRecord.OnCameraSelected("Top"));
		menuRecord.buttonPlayPause = MenuButton("ButtonPlayPause", menuRecord.transform, menuRecord.Play);
		menuRecord.initialSelectedGameObject = menuRecord.buttonPlayPause.gameObject;
		menuRecord.buttonPrev = MenuButton("ButtonPrev", menuRecord.transform, menuRecord.PlaybackPrev);
		menuRecord.buttonNext = MenuButton("ButtonNext", menuRecord.transform, menuRecord.PlaybackNext);
		menuRecord.buttonRewind = MenuButton("ButtonRewind", menuRecord.transform, menuRecord.PlayRewind);
		menuRecord.buttonRecord = MenuButton("ButtonRecord", menuRecord.transform, menuRecord.Record);
		// Changes to the slider's value reach PlaybackSeek through a persistent listener.
		menuRecord.sliderPosition = Node("SliderPosition", menuRecord.transform, typeof(Slider)).GetComponent<Slider>();
		menuRecord.sliderPosition.onValueChanged.AddPersistentListener(menuRecord.PlaybackSeek);

		menuSeasonDone.hud = hud;
		menuSeasonDone.GetComponent<AudioSource>().playOnAwake = false;
		menuSeasonDone.buttonShare = MenuButton("ButtonShare", menuSeasonDone.transform, menuSeasonDone.OnShareClicked);
		// The back button is created inline. Only its game object is kept, as the menu's first
		// selection.
		menuSeasonDone.initialSelectedGameObject = MenuButton("ButtonBack", menuSeasonDone.transform, menuSeasonDone.OnBackClicked, "UICancel").gameObject;

		// Fill runs after all linking is done: first on the scene, then on each of the three
		// menus. The menus sit under MenuManager, which has no parent and so lies outside the
		// scene, and the manager itself is never passed to Fill.
		Fill(scene);
		Fill(menuPause.gameObject);
		Fill(menuRecord.gameObject);
		Fill(menuSeasonDone.gameObject);
	}

	/// <summary>
	/// The camera's object is deactivated before the component is returned, so it renders nothing
	/// until something activates it again.
	/// </summary>
	static Camera ReplayCamera(string name, Transform parent)
	{
		GameObject camera = Node(name, parent, typeof(Camera));
		camera.SetActive(false);
		return camera.GetComponent<Camera>();
	}

	/// <summary>
	/// Example: x = 12.4 puts the basket at (12.4, 0, 0) and, with Mathf.Sign(12.4) = 1, the ring
	/// at (11.8, 3.05, 0). x = -12.4 gives a ring at (-11.8, 3.05, 0). The ring's world position is
	/// set after the basket has moved.
	/// </summary>
	static Basket Basket(string name, Transform parent, float x)
	{
		Basket basket = Node(name, parent, typeof(Basket)).GetComponent<Basket>();
		basket.transform.position = new Vector3(x, 0, 0);
		basket.ring = Node("Ring", basket.transform).transform;
		basket.ring.position = new Vector3(x - Mathf.Sign(x) * 0.6f, 3.05f, 0);
		return basket;
	}

	// In unscaled time: the menus also open and close while the match is paused
	static T InGameMenu<T>(string name, Transform parent, params Type[] more) where T : GameEngineMenu
	{
		// MenuCreate has to give the menu an Animator, since its updateMode is set here without a
		// null check.
		T menu = MenuCreate<T>(name, parent, more);
		menu.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
		return menu;
	}

	// One text per team, left then right
	static Text[] StatTexts(string name, Transform parent)
	{
		// Index 0 is the left text and index 1 the right one. The names get "Left" or "Right"
		// appended, e.g. "PointsLeft" and "PointsRight".
		return new Text[] {
			MenuText(name + "Left", parent),
			MenuText(name + "Right", parent)
		};
	}

	// A figure: the Stick with its animator, markers and body collider, and its character models
	static Stick FigurePrefab(Game game, Ball ball)
	{
		// The template has no parent and starts with an Animator and a Rigidbody. Stick is added
		// only after the animator has its controller.
		GameObject figure = Node("Stick", null, typeof(Animator), typeof(Rigidbody));
		figure.GetComponent<Animator>().runtimeAnimatorController = StickAnimatorController();
		Stick stick = figure.AddComponent<Stick>();
		stick.game = game;
		stick.ball = ball;
		stick.speed = 1;
		// The shadow, control, arrow and shot meter markers go under VisualParts. The body
		// collider hangs directly under the figure, outside VisualParts.
		stick.visualParts = Node("VisualParts", figure.transform).transform;
		stick.shadow1 = Node("Shadow", stick.visualParts, typeof(SpriteRenderer)).transform;
		stick.control = Node("Control", stick.visualParts, typeof(SpriteRenderer)).transform;
		stick.arrow = Node("Arrow", stick.visualParts, typeof(SpriteRenderer)).transform;
		stick.shotMeterBack = Node("ShotMeterBack", stick.visualParts, typeof(SpriteRenderer)).transform;
		stick.shotMeterBar = Node("ShotMeterBar", stick.visualParts, typeof(SpriteRenderer)).transform;
		stick.bodyCollider = Node("BodyCollider", figure.transform, typeof(Collider)).transform;
		// Each of the six models is its own template from Character. The player model is the one
		// set as current, and StandUpPose also reads it as the reference pose.
		stick.animatedCharacterPlayer = Character("CharacterPlayer");
		stick.animatedCharacterPlayerGirl = Character("CharacterPlayerGirl");
		stick.animatedCharacterCheerleader = Character("CharacterCheerleader");
		stick.animatedCharacterReferee1 = Character("CharacterReferee1");
		stick.animatedCharacterReferee2 = Character("CharacterReferee2");
		stick.animatedCharacterSkeleton = Character("CharacterSkeleton");
		stick.animatedCharacter = stick.animatedCharacterPlayer;
		// The template goes through Fill and Prefab only after every field is set. Figure clones
		// the Stick returned here.
		Fill(figure);
		return Prefab(stick);
	}

	static Stick Figure(Stick prefab, string name, Transform parent, Vector3 position)
	{
		// Instantiate copies the template at the given position, with no rotation, under parent.
		// The rename replaces the "(Clone)" name Unity gives a copy.
		Stick stick = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity, parent);
		stick.name = name;
		return stick;
	}

	// A character model: eleven ragdoll bodies (each with its collider, joined to the body above) of 75 kg together, hands and feet
	static GameEngineAnimatedCharacter Character(string name)
	{
		GameObject model = Node(name, null);
		GameEngineAnimatedCharacter character = model.AddComponent<GameEngineAnimatedCharacter>();
		// a colour column per part, a row per side
		model.AddComponent<GameEngineAnimatedCharacterMeshUVColorizer>().colorTexture = new Texture2D(4, 2);
		// Every Body call takes a parent that already exists, and the joint it adds links to that
		// parent's Rigidbody. Masses: 2 × 11.72 (pelvis, spine) + 4 × 7.03 (hips, knees) + 5 ×
		// 4.69 (head, arms, elbows) = 23.44 + 28.12 + 23.45 = 75.01.
		character.bodyPelvis = Body("Pelvis", model.transform, new Vector3(0, 1.0f, 0), 11.72f);
		// Left parts sit at positive z and right parts at negative z. Hips are 0.12 to either side
		// and arms 0.2 to either side.
		character.bodyLeftHips = Body("LeftHips", character.bodyPelvis.transform, new Vector3(0, -0.1f, 0.12f), 7.03f);
		character.bodyLeftKnee = Body("LeftKnee", character.bodyLeftHips.transform, new Vector3(0, -0.45f, 0), 7.03f);
		character.bodyRightHips = Body("RightHips", character.bodyPelvis.transform, new Vector3(0, -0.1f, -0.12f), 7.03f);
		character.bodyRightKnee = Body("RightKnee", character.bodyRightHips.transform, new Vector3(0, -0.45f, 0), 7.03f);
		character.bodyMiddleSpine = Body("MiddleSpine", character.bodyPelvis.transform, new Vector3(0, 0.3f, 0), 11.72f);
		character.bodyHead = Body("Head", character.bodyMiddleSpine.transform, new Vector3(0, 0.5f, 0), 4.69f);
		character.bodyLeftArm = Body("LeftArm", character.bodyMiddleSpine.transform, new Vector3(0, 0.3f, 0.2f), 4.69f);
		character.bodyLeftElbow = Body("LeftElbow", character.bodyLeftArm.transform, new Vector3(0, -0.3f, 0), 4.69f);
		character.bodyRightArm = Body("RightArm", character.bodyMiddleSpine.transform, new Vector3(0, 0.3f, -0.2f), 4.69f);
		character.bodyRightElbow = Body("RightElbow", character.bodyRightArm.transform, new Vector3(0, -0.3f, 0), 4.69f);
		// Hands and feet are plain transforms with no Rigidbody, so they add no mass or joint.
		// They hang below the elbows and knees.
		character.transformLeftHand = Limb("LeftHand", character.bodyLeftElbow.transform, new Vector3(0.1f, -0.25f, 0));
		character.transformRightHand = Limb("RightHand", character.bodyRightElbow.transform, new Vector3(0.1f, -0.25f, 0));
		character.transformLeftFoot = Limb("LeftFoot", character.bodyLeftKnee.transform, new Vector3(0, -0.4f, 0));
		character.transformRightFoot = Limb("RightFoot", character.bodyRightKnee.transform, new Vector3(0, -0.4f, 0));
		Fill(model);
		return Prefab(character);
	}

	/// <summary>
	/// The pelvis's parent is the model, which has no Rigidbody, so the pelvis gets no joint and is
	/// the root of the ragdoll. Every other body is joined to its parent's Rigidbody.
	/// </summary>
	static Rigidbody Body(string name, Transform parent, Vector3 localPosition, float mass)
	{
		Rigidbody body = Node(name, parent, typeof(Rigidbody), typeof(Collider)).GetComponent<Rigidbody>();
		body.transform.localPosition = localPosition;
		body.mass = mass;
		Rigidbody above = parent.GetComponent<Rigidbody>();
		if (above != null) body.gameObject.AddComponent<CharacterJoint>().connectedBody = above;
		return body;
	}

	static Transform Limb(string name, Transform parent, Vector3 localPosition)
	{
		Transform limb = Node(name, parent).transform;
		limb.localPosition = localPosition;
		return limb;
	}

	// The states the figures play: triggers and Play name them; the DanceAnimation and Dunk numbers lead
	// to the dances and the dunks from any state; the clips' events go to the Stick.
	static RuntimeAnimatorController StickAnimatorController()
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.name = "StickAnimator";
		controller.defaultState = "Stand";
		// One AnyStateTransitions instance serves every state. It is filled with four dance
		// entries (DanceAnimation 1 to 4 lead to Dancing1 to Dancing4) and one Dunk entry per dunk
		// definition.
		AnyStateTransitions transitions = ScriptableObject.CreateInstance<AnyStateTransitions>();
		for (int dance = 1; dance <= 4; dance++)
		{
			transitions.Add("DanceAnimation", dance, "Dancing" + dance);
		}
		// Each dunk's number leads to the state named after its clip. The loop at the end adds
		// states under exactly those names.
		foreach (DunkDefinition dunk in GameEngineSingleton<PlayerProfile>.Instance.dunkDefinitions)
		{
			transitions.Add("Dunk", dunk.dunkNo, dunk.animationClip.name);
		}

		// The arguments after the transitions are the state's name, its length, the next state,
		// and then event pairs. Stand names itself as next and calls IDLE3Event at 0.95 of the
		// clip.
		AddState(controller, transitions, "Stand", 2.0f, "Stand", "IDLE3Event", 0.95f);
		// Both dribbling states call DribbleHoldEvent at 0.1. StandDribble then calls
		// DribbleReleaseEvent at 0.5, while Run calls DribbleReleaseFastEvent at 0.5.
		AddState(controller, transitions, "StandDribble", 0.5f, "StandDribble", "DribbleHoldEvent", 0.1f, "DribbleReleaseEvent", 0.5f);
		AddState(controller, transitions, "Run", 0.6f, "Run", "DribbleHoldEvent", 0.1f, "DribbleReleaseFastEvent", 0.5f);
		AddState(controller, transitions, "Walk", 1.0f, "Walk");
		// The two shoot states pass null as next, unlike the states that name Stand.
		AddState(controller, transitions, "ShootJump", 0.9f, null);
		AddState(controller, transitions, "ShootRelease", 0.4f, null);
		AddState(controller, transitions, "ShootLand", 0.4f, "Stand");
		AddState(controller, transitions, "StandUpBack", 1.2f, "Stand");
		AddState(controller, transitions, "StandUpFront", 1.2f, "Stand");
		// A single StandUpPose goes to the states whose names start with "StandUp". The search
		// runs once both stand-up states exist, so StandUpBack and StandUpFront each get it.
		StandUpPose pose = ScriptableObject.CreateInstance<StandUpPose>();
		controller.states.FindAll(s => s.name.StartsWith("StandUp")).ForEach(s => s.behaviours.Add(pose));
		AddState(controller, transitions, "Tackle", 0.8f, "Stand");
		AddState(controller, transitions, "Stumble", 0.8f, "Stand");
		AddState(controller, transitions, "ChearJump", 0.8f, "Stand");
		AddState(controller, transitions, "RefThrowUp", 1.0f, "Stand");
		AddState(controller, transitions, "Pass", 0.4f, "Stand");
		AddState(controller, transitions, "ReceiveJump", 0.5f, "Stand");
		AddState(controller, transitions, "Receive", 0.3f, "Stand");
		// These Dancing states are the targets of the DanceAnimation entries above.
		for (int dance = 1; dance <= 4; dance++)
		{
			AddState(controller, transitions, "Dancing" + dance, 2.0f, "Stand");
		}
		// The hand is hands[dunkNo % 3]: dunk 0 uses both hands, 1 the right, 2 the left, and 5
		// the left again. A negative dunkNo would give a negative index and throw.
		string[] hands = { "DunkBallBothHandsEvent", "DunkBallRightHandEvent", "DunkBallLeftHandEvent" };
		foreach (DunkDefinition dunk in GameEngineSingleton<PlayerProfile>.Instance.dunkDefinitions)
		{
			AddState(controller, transitions, dunk.animationClip.name, 1.3f, "Stand", hands[dunk.dunkNo % hands.Length], 0.1f);
		}
		return controller;
	}

	// events: pairs of the Stick's method and the normalized time it is called at
	static void AddState(RuntimeAnimatorController controller, AnyStateTransitions transitions, string name, float length, string next, params object[] events)
	{
		// Every state gets the shared transitions. The events array is read in pairs, a name then
		// a time. An odd count, or a time passed as a double or an int, fails at the cast.
		AnimatorStateDefinition state = new AnimatorStateDefinition { name = name, length = length, next = next };
		state.behaviours.Add(transitions);
		// States without events get no AnimationEvents. Each state with events gets its own
		// instance, so each keeps its own count of sent events.
		if (events.Length > 0)
		{
			AnimationEvents animationEvents = ScriptableObject.CreateInstance<AnimationEvents>();
			for (int i = 0; i < events.Length; i += 2)
			{
				animationEvents.functions.Add((string)events[i]);
				animationEvents.times.Add((float)events[i + 1]);
			}
			state.behaviours.Add(animationEvents);
		}
		controller.states.Add(state);
	}

	// Transitions from any state: an integer parameter at a value moves to a state.
	public class AnyStateTransitions : StateMachineBehaviour
	{
		/// <summary>
		/// Three parallel lists with one entry per Add call: entry i means that parameters[i] at
		/// values[i] leads to states[i].
		/// </summary>
		public List<string> parameters = new List<string>();
		public List<int> values = new List<int>();
		public List<string> states = new List<string>();

		public void Add(string parameter, int value, string state)
		{
			parameters.Add(parameter);
			values.Add(value);
			states.Add(state);
		}

		/// <summary>
		/// Runs every frame in every state. The first entry whose parameter holds its value wins,
		/// and nothing happens if the animator is already in that entry's state. Example:
		/// DanceAnimation set to 3 while running calls Play("Dancing3", 0); the next frame Dancing3
		/// is current and is skipped. While the parameter keeps its value, leaving that state sends
		/// the figure back. The jump always plays on layer 0.
		/// </summary>
		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			for (int i = 0; i < parameters.Count; i++)
			{
				if (animator.GetInteger(parameters[i]) == values[i] && !stateInfo.IsName(states[i]))
				{
					animator.Play(states[i], 0);
					return;
				}
			}
		}
	}

	// The stand-up clips take the bodies from where the ragdoll left them back into the model's pose.
	public class StandUpPose : StateMachineBehaviour
	{
		/// <summary>
		/// On entering a stand-up state, each local position and rotation is copied from the player
		/// model into the current model. Transforms are paired by their index in
		/// GetComponentsInChildren, and index 0, the model root, is skipped. Both lists must have
		/// the same order and length. The current model is searched among active objects only, the
		/// reference also among inactive ones.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Stick stick = animator.GetComponent<Stick>();
			Transform[] bones = stick.animatedCharacter.GetComponentsInChildren<Transform>();
			Transform[] pose = stick.animatedCharacterPlayer.gameObject.GetComponentsInChildren<Transform>(true);
			for (int i = 1; i < bones.Length; i++)
			{
				bones[i].localPosition = pose[i].localPosition;
				bones[i].localRotation = pose[i].localRotation;
			}
		}
	}

	// A clip's animation events: each function is sent to the animator's object once per pass.
	public class AnimationEvents : StateMachineBehaviour
	{
		/// <summary>
		/// The two lists are parallel, and times are normalized clip times in ascending order.
		/// </summary>
		public List<string> functions = new List<string>();
		public List<float> times = new List<float>();
		/// <summary>
		/// The number of functions already sent since the state was entered, which is also the
		/// index of the next one to send.
		/// </summary>
		private int sent;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			sent = 0;
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// The loop sends each function whose time has passed, in order, and stops at the first
			// time not yet reached. Example with StandDribble (0.1, 0.5): a frame at 0.3 sends
			// DribbleHoldEvent, and a frame at 0.55 sends DribbleReleaseEvent. A jump from 0.05 to
			// 0.6 sends both in one frame. After the last one nothing is sent until the state is
			// entered again.
			while (sent < functions.Count && stateInfo.normalizedTime >= times[sent])
			{
				animator.SendMessage(functions[sent]);
				sent++;
			}
		}
	}
}
