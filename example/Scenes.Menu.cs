using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The scenes "Loading" and "Menu".
public static partial class Scenes
{
	static RuntimeAnimatorController menuAnimator;
	static List<GameObject> menuRoots;

	static partial void BuildLoading()
	{
		// the loading screen goes on to the menu in its first frame
		GameObject root = MenuRoot("Loading");
		OnClickLoadSomething loader = root.AddComponent<OnClickLoadSomething>();
		loader.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Scene;
		loader.ResourceToLoad = "Menu";
		MenuActivate();
		Engine.Post(loader.OnClick);
	}

	static partial void BuildMenu()
	{
		menuAnimator = Resources.Load("MenuAnimator") as RuntimeAnimatorController;
		Console.Error.WriteLine("L1");

		// prefabs
		Dialog prefabDialog = BuildDialogPrefab();
		Console.Error.WriteLine("L2");
		PanelSeasonSmallPreviewNode prefabSeasonSmall = BuildSeasonSmallPreviewPrefab();
		Console.Error.WriteLine("L3");
		PanelTeamNode prefabTeamNode = BuildTeamNodePrefab();
		Console.Error.WriteLine("L4");
		PanelEditTeamNode prefabEditTeamNode = MenuPrefabDone(MenuPrefab<PanelEditTeamNode>("PanelEditTeamNode"));
		Console.Error.WriteLine("L5");
		PanelSeasonNode prefabSeasonNode = BuildSeasonNodePrefab();
		Console.Error.WriteLine("L6");
		PanelRoundTableEntry prefabRoundTableEntry = MenuPrefabDone(MenuPrefab<PanelRoundTableEntry>("PanelRoundTableEntry", typeof(Image), typeof(LayoutElement)));
		Console.Error.WriteLine("L7");
		NodeRewardItem prefabRewardItem = BuildRewardItemPrefab();
		Console.Error.WriteLine("L8");
		GameModeNode prefabGameModeNode = MenuPrefabDone(MenuPrefab<GameModeNode>("GameModeNode"));
		Console.Error.WriteLine("L9");

		GameObject managerObject = MenuRoot("MenuManager");
		Console.Error.WriteLine("L10");
		MenuManagerMainScene menuManager = managerObject.AddComponent<MenuManagerMainScene>();
		Console.Error.WriteLine("L11");
		Transform canvas = MenuRoot("Canvas", typeof(Canvas)).transform;
		Console.Error.WriteLine("L12");

		Background background = Node("Background", canvas, typeof(Background)).GetComponent<Background>();
		Console.Error.WriteLine("L13");
		background.backgroundMain = MenuImage("BackgroundMain", background.transform);
		Console.Error.WriteLine("L14");
		background.background = MenuImage("BackgroundBlurred", background.transform);
		Console.Error.WriteLine("L15");

		MenuMain menuMain = MenuCreate<MenuMain>("MenuMain", canvas);
		Console.Error.WriteLine("L16");
		MenuGameMode menuGameMode = MenuCreate<MenuGameMode>("MenuGameMode", canvas);
		Console.Error.WriteLine("L17");
		MenuGameModeQuickGame menuQuickGame = MenuCreate<MenuGameModeQuickGame>("MenuGameModeQuickGame", canvas);
		Console.Error.WriteLine("L18");
		MenuGameModeSeason menuSeason = MenuCreate<MenuGameModeSeason>("MenuGameModeSeason", canvas);
		Console.Error.WriteLine("L19");
		MenuGameModePartyMode menuParty = MenuCreate<MenuGameModePartyMode>("MenuGameModePartyMode", canvas);
		Console.Error.WriteLine("L20");
		MenuEditTeams menuEditTeams = MenuCreate<MenuEditTeams>("MenuEditTeams", canvas);
		Console.Error.WriteLine("L21");
		MenuGameSettings menuSettings = MenuCreate<MenuGameSettings>("MenuGameSettings", canvas);
		Console.Error.WriteLine("L22");
		MenuReward menuReward = MenuCreate<MenuReward>("MenuReward", canvas);
		Console.Error.WriteLine("L23");
		MenuOptions menuOptions = MenuCreate<MenuOptions>("MenuOptions", canvas);
		Console.Error.WriteLine("L24");
		GameEngineMoreGamesMenu menuMoreGames = MenuCreate<GameEngineMoreGamesMenu>("MenuMoreGames", canvas);
		Console.Error.WriteLine("L25");
		Menu menuSelectSide = MenuCreate<Menu>("MenuSelectSide", canvas);
		Console.Error.WriteLine("L26");

		// manager
		menuManager.firstMenu = menuMain;
		Console.Error.WriteLine("L27");
		menuManager.menuReward = menuReward;
		Console.Error.WriteLine("L28");
		menuManager.rewardItemQuickgame = Resources.Load<GameModeDefinition>("GameModes/GameModeQuickGame");
		Console.Error.WriteLine("L29");
		menuManager.canvasLoading = Node("CanvasLoading", canvas);
		Console.Error.WriteLine("L30");
		MenuButton("ButtonClose", menuMoreGames.transform, menuManager.PopMenu);
		Console.Error.WriteLine("L31");

		// header
		MenuHeader header = Node("MenuHeader", canvas, typeof(MenuHeader)).GetComponent<MenuHeader>();
		Console.Error.WriteLine("L32");
		header.menuOptions = menuOptions;
		Console.Error.WriteLine("L33");
		header.prefabDialog = prefabDialog;
		Console.Error.WriteLine("L34");
		MenuButton("ButtonOptions", header.transform, header.OnMenuOptions);
		Console.Error.WriteLine("L35");
		MenuButton("ButtonNoAds", header.transform, header.OnNoAdsClicked);
		Console.Error.WriteLine("L36");

		// main menu
		menuMain.prefabDialog = prefabDialog;
		Console.Error.WriteLine("L37");
		menuMain.menuMoreGames = menuMoreGames;
		Console.Error.WriteLine("L38");
		menuMain.menuGameMode = menuGameMode;
		Console.Error.WriteLine("L39");
		menuMain.background = background;
		Console.Error.WriteLine("L40");
		menuMain.backToMenus = new Menu[] { menuQuickGame, menuSeason, menuParty, menuEditTeams };
		Console.Error.WriteLine("L41");
		menuMain.buttonPlay = MenuButton("ButtonPlay", menuMain.transform, menuMain.OnPlayClicked);
		Console.Error.WriteLine("L42");
		menuMain.buttonMoreGames = MenuButton("ButtonMoreGames", menuMain.transform, menuMain.OnMoreGamesClicked);
		Console.Error.WriteLine("L43");
		menuMain.buttonAudio = MenuButton("ButtonAudio", menuMain.transform, menuMain.OnAudioClicked);
		Console.Error.WriteLine("L44");
		menuMain.imageSoundOn = MenuImage("ImageSoundOn", menuMain.buttonAudio.transform);
		Console.Error.WriteLine("L45");
		menuMain.imageSoundOff = MenuImage("ImageSoundOff", menuMain.buttonAudio.transform);
		Console.Error.WriteLine("L46");
		MenuButton("ButtonDemo", menuMain.transform, menuMain.LoadDemo);
		Console.Error.WriteLine("L47");
		MenuButton("ButtonDownloadNewVersion", menuMain.transform, menuMain.OnDownloadNewVersion);
		Console.Error.WriteLine("L48");
		MenuButton("ButtonQuit", menuMain.transform, menuMain.OnQuit);
		Console.Error.WriteLine("L49");

		// options
		menuOptions.prefabDialog = prefabDialog;
		Console.Error.WriteLine("L50");
		menuOptions.colorInactiveSettingsButton = Color.grey;
		Console.Error.WriteLine("L51");
		menuOptions.colorActiveSettingsButton = Color.white;
		Console.Error.WriteLine("L52");
		menuOptions.imageQualityLow = MenuButton("ButtonQualityLow", menuOptions.transform, () => menuOptions.OnQualityChanged(0)).image;
		Console.Error.WriteLine("L53");
		menuOptions.imageQualityMedium = MenuButton("ButtonQualityMedium", menuOptions.transform, () => menuOptions.OnQualityChanged(1)).image;
		Console.Error.WriteLine("L54");
		menuOptions.imageQualityHigh = MenuButton("ButtonQualityHigh", menuOptions.transform, () => menuOptions.OnQualityChanged(2)).image;
		Console.Error.WriteLine("L55");
		menuOptions.imageSoundOn = MenuButton("ButtonSoundOn", menuOptions.transform, () => menuOptions.OnAudioChanged(true)).image;
		Console.Error.WriteLine("L56");
		menuOptions.imageSoundOff = MenuButton("ButtonSoundOff", menuOptions.transform, () => menuOptions.OnAudioChanged(false)).image;
		Console.Error.WriteLine("L57");
		MenuButton("ButtonRestorePurchases", menuOptions.transform, menuOptions.OnRestorePurchases);
		Console.Error.WriteLine("L58");
		MenuButton("ButtonResetGameProgress", menuOptions.transform, menuOptions.ResetGameProgress);
		Console.Error.WriteLine("L59");
		MenuButton("ButtonBack", menuOptions.transform, menuOptions.OnBackClicked);
		Console.Error.WriteLine("L60");

		// game modes
		menuGameMode.menuGameModeSeason = menuSeason;
		Console.Error.WriteLine("L61");
		menuGameMode.menuMain = menuMain;
		Console.Error.WriteLine("L62");
		menuGameMode.perfabGameModeNode = prefabGameModeNode;
		Console.Error.WriteLine("L63");
		menuGameMode.panelGameModes = Node("PanelGameModes", menuGameMode.transform).transform;
		Console.Error.WriteLine("L64");
		menuGameMode.menuButtonGameModes = new MenuButtonGameMode[] {
			MenuGameModeButton("ButtonQuickGame", menuGameMode, "GameModeQuickGame", menuQuickGame),
			MenuGameModeButton("ButtonSeason", menuGameMode, "GameModeSeason", menuSeason),
			MenuGameModeButton("ButtonPartyMode", menuGameMode, "GameModePartyMode", menuParty),
			MenuGameModeButton("ButtonEditTeams", menuGameMode, "GameModeQuickGame", menuEditTeams),
			MenuGameModeButton("ButtonRewards", menuGameMode, null, menuReward)
		};
		Console.Error.WriteLine("L65");
		MenuButton("ButtonBack", menuGameMode.transform, menuGameMode.OnBackClicked);
		Console.Error.WriteLine("L66");

		// quick game
		menuQuickGame.menuGameModeSelect = menuGameMode;
		Console.Error.WriteLine("L67");
		menuQuickGame.menuGameSettings = menuSettings;
		Console.Error.WriteLine("L68");
		menuQuickGame.prefabPanelSeasonNode = prefabSeasonSmall;
		Console.Error.WriteLine("L69");
		menuQuickGame.prefabPanelTeamNode = prefabTeamNode;
		Console.Error.WriteLine("L70");
		menuQuickGame.scrollViewSeasonsLeft = MenuSnapScrollView("ScrollViewSeasonsLeft", menuQuickGame.transform);
		Console.Error.WriteLine("L71");
		menuQuickGame.scrollViewSeasonsRight = MenuSnapScrollView("ScrollViewSeasonsRight", menuQuickGame.transform);
		Console.Error.WriteLine("L72");
		menuQuickGame.scrollViewTeamsLeft = MenuSnapScrollView("ScrollViewTeamsLeft", menuQuickGame.transform);
		Console.Error.WriteLine("L73");
		menuQuickGame.scrollViewTeamsRight = MenuSnapScrollView("ScrollViewTeamsRight", menuQuickGame.transform);
		Console.Error.WriteLine("L74");
		menuQuickGame.panelSeasonNodesLeft = menuQuickGame.scrollViewSeasonsLeft.content;
		Console.Error.WriteLine("L75");
		menuQuickGame.panelSeasonNodesRight = menuQuickGame.scrollViewSeasonsRight.content;
		Console.Error.WriteLine("L76");
		menuQuickGame.panelTeamNodesLeft = menuQuickGame.scrollViewTeamsLeft.content;
		Console.Error.WriteLine("L77");
		menuQuickGame.panelTeamNodesRight = menuQuickGame.scrollViewTeamsRight.content;
		Console.Error.WriteLine("L78");
		MenuSeasonJoystick(menuQuickGame, menuQuickGame.scrollViewSeasonsLeft, true);
		Console.Error.WriteLine("L79");
		MenuSeasonJoystick(menuQuickGame, menuQuickGame.scrollViewSeasonsRight, false);
		Console.Error.WriteLine("L80");
		menuQuickGame.buttonNext = MenuButton("ButtonNext", menuQuickGame.transform, menuQuickGame.OnNextClicked);
		Console.Error.WriteLine("L81");
		MenuButton("ButtonBack", menuQuickGame.transform, menuQuickGame.OnBackClicked);
		Console.Error.WriteLine("L82");

		// season
		menuSeason.menuGameModeSelect = menuGameMode;
		Console.Error.WriteLine("L83");
		menuSeason.menuGameSettings = menuSettings;
		Console.Error.WriteLine("L84");
		menuSeason.prefabSeasonNode = prefabSeasonNode;
		Console.Error.WriteLine("L85");
		menuSeason.prefabTeamNode = prefabTeamNode;
		Console.Error.WriteLine("L86");
		menuSeason.prefabRoundTableEntry = prefabRoundTableEntry;
		Console.Error.WriteLine("L87");
		menuSeason.prefabDialog = prefabDialog;
		Console.Error.WriteLine("L88");
		menuSeason.scrollViewSeasons = MenuSnapScrollView("ScrollViewSeasons", menuSeason.transform);
		Console.Error.WriteLine("L89");
		menuSeason.panelTeamSelect = Node("PanelTeamSelect", menuSeason.transform).transform;
		Console.Error.WriteLine("L90");
		menuSeason.scrollViewTeams = MenuSnapScrollView("ScrollViewTeams", menuSeason.panelTeamSelect);
		Console.Error.WriteLine("L91");
		menuSeason.panelSeasonInfo = Node("PanelSeasonInfo", menuSeason.transform).transform;
		Console.Error.WriteLine("L92");
		menuSeason.scrollViewSeasonInfo = MenuSnapScrollView("ScrollViewSeasonInfo", menuSeason.panelSeasonInfo);
		Console.Error.WriteLine("L93");
		// the info pages in page order: unlock or result first, then stats, table, bracket, options
		Transform pages = menuSeason.scrollViewSeasonInfo.content;
		Console.Error.WriteLine("L94");
		menuSeason.panelUnlockByVideo = Node("PanelUnlockByVideo", pages).transform;
		Console.Error.WriteLine("L95");
		menuSeason.panelSeasonUnlockByVideoButton = MenuButton("ButtonUnlockByVideo", menuSeason.panelUnlockByVideo, menuSeason.OnWatchVideoClicked);
		Console.Error.WriteLine("L96");
		menuSeason.panelSeasonComplete = Node("PanelSeasonComplete", pages).transform;
		Console.Error.WriteLine("L97");
		menuSeason.imageSeasonCompleteTrophy = MenuImage("ImageSeasonCompleteTrophy", menuSeason.panelSeasonComplete);
		Console.Error.WriteLine("L98");
		menuSeason.pabelSeasonStat = Node("PanelSeasonStat", pages).transform;
		Console.Error.WriteLine("L99");
		MenuButton("ButtonSimulateWin", menuSeason.pabelSeasonStat, () => menuSeason.Simulate(1));
		Console.Error.WriteLine("L100");
		MenuButton("ButtonSimulateLoss", menuSeason.pabelSeasonStat, () => menuSeason.Simulate(2));
		Console.Error.WriteLine("L101");
		menuSeason.pabelRoundTable = Node("PanelRoundTable", pages).transform;
		Console.Error.WriteLine("L102");
		menuSeason.panelRoundTableContent = Node("PanelRoundTableContent", menuSeason.pabelRoundTable).transform;
		Console.Error.WriteLine("L103");
		menuSeason.panelKnockOut = Node("PanelKnockOut", pages).transform;
		Console.Error.WriteLine("L104");
		int[] matchupDef = { 4, 2, 1, 1, 1, 2, 4 };
		Console.Error.WriteLine("L105");
		for (int round = 0; round < matchupDef.Length; round++) {
			for (int index = 0; index < matchupDef[round]; index++) {
				Node("PanelKnockoutNode." + round + "." + index, menuSeason.panelKnockOut, typeof(Image), typeof(PanelKnockoutNode));
		Console.Error.WriteLine("L106");
			}
		}
		menuSeason.panelKnockoutNodeFinalLogo = MenuImage("PanelKnockoutNodeFinalLogo", menuSeason.panelKnockOut);
		Console.Error.WriteLine("L107");
		menuSeason.panelSeasonOptions = Node("PanelSeasonOptions", pages).transform;
		Console.Error.WriteLine("L108");
		menuSeason.panelSeasonResetButton = MenuButton("ButtonResetSeason", menuSeason.panelSeasonOptions, menuSeason.OnResetSeason);
		Console.Error.WriteLine("L109");
		menuSeason.buttonNext = MenuButton("ButtonNext", menuSeason.transform, menuSeason.OnNextClicked);
		Console.Error.WriteLine("L110");
		menuSeason.buttonLabelNext = MenuText("Label", menuSeason.buttonNext.transform);
		Console.Error.WriteLine("L111");
		MenuButton("ButtonBack", menuSeason.transform, menuSeason.OnBackClicked);
		Console.Error.WriteLine("L112");

		// party mode
		menuParty.menuQuickGameMode = menuQuickGame;
		Console.Error.WriteLine("L113");
		menuParty.menuGameModeSelect = menuGameMode;
		Console.Error.WriteLine("L114");
		menuParty.menuSelectSide = menuSelectSide;
		Console.Error.WriteLine("L115");
		menuParty.prefabDialog = prefabDialog;
		Console.Error.WriteLine("L116");
		menuParty.panelInfo = Node("PanelInfo", menuParty.transform);
		Console.Error.WriteLine("L117");
		menuParty.panelOverview = Node("PanelOverview", menuParty.transform);
		Console.Error.WriteLine("L118");
		menuParty.panelConfiguration = Node("PanelConfiguration", menuParty.panelOverview.transform);
		Console.Error.WriteLine("L119");
		menuParty.buttonConfigure = MenuButton("ButtonConfigure", menuParty.panelOverview.transform, menuParty.OnConfigureClicked);
		Console.Error.WriteLine("L120");
		menuParty.buttonConfigureLabel = MenuText("Label", menuParty.buttonConfigure.transform);
		Console.Error.WriteLine("L121");
		menuParty.buttonReset = MenuButton("ButtonReset", menuParty.panelOverview.transform, menuParty.OnResetClicked);
		Console.Error.WriteLine("L122");
		menuParty.buttonNext = MenuButton("ButtonNext", menuParty.transform, menuParty.OnStartClicked);
		Console.Error.WriteLine("L123");
		menuParty.buttonNextLabel = MenuText("Label", menuParty.buttonNext.transform);
		Console.Error.WriteLine("L124");
		MenuButton("ButtonSimulateWin", menuParty.panelOverview.transform, menuParty.SimulateWin);
		Console.Error.WriteLine("L125");
		MenuButton("ButtonBack", menuParty.transform, menuParty.OnBackClicked);
		Console.Error.WriteLine("L126");
		menuParty.players = new PartyModePlayer[4];
		Console.Error.WriteLine("L127");
		for (int i = 0; i < 4; i++) {
			menuParty.players[i] = MenuPartyPlayer(menuParty, i);
		Console.Error.WriteLine("L128");
		}

		// team editor
		menuEditTeams.menuGameModeSelect = menuGameMode;
		Console.Error.WriteLine("L129");
		menuEditTeams.menuGameSettings = menuSettings;
		Console.Error.WriteLine("L130");
		menuEditTeams.storageKey = "EditTeams";
		Console.Error.WriteLine("L131");
		menuEditTeams.prefabPanelSeasonNode = prefabSeasonSmall;
		Console.Error.WriteLine("L132");
		menuEditTeams.prefabPanelEditTeamNode = prefabEditTeamNode;
		Console.Error.WriteLine("L133");
		menuEditTeams.scrollViewSeasonsLeft = MenuSnapScrollView("ScrollViewSeasonsLeft", menuEditTeams.transform);
		Console.Error.WriteLine("L134");
		menuEditTeams.scrollViewTeamsLeft = MenuSnapScrollView("ScrollViewTeamsLeft", menuEditTeams.transform);
		Console.Error.WriteLine("L135");
		menuEditTeams.panelSeasonNodesLeft = menuEditTeams.scrollViewSeasonsLeft.content;
		Console.Error.WriteLine("L136");
		menuEditTeams.panelTeamNodesLeft = menuEditTeams.scrollViewTeamsLeft.content;
		Console.Error.WriteLine("L137");
		menuEditTeams.buttonNext = MenuButton("ButtonNext", menuEditTeams.transform, menuEditTeams.OnNextClicked);
		Console.Error.WriteLine("L138");
		MenuButton("ButtonBack", menuEditTeams.transform, menuEditTeams.OnBackClicked);
		Console.Error.WriteLine("L139");
		MenuButton("ButtonRevert", menuEditTeams.transform, menuEditTeams.OnRevert);
		Console.Error.WriteLine("L140");
		MenuButton("ButtonChangeLogo", menuEditTeams.transform, menuEditTeams.OnChangeLogoClicked);
		Console.Error.WriteLine("L141");
		MenuButton("ButtonPhoto", menuEditTeams.transform, menuEditTeams.OnPhotoClicked);
		Console.Error.WriteLine("L142");
		menuEditTeams.characterPreview = Node("CharacterPreview", menuEditTeams.transform);
		Console.Error.WriteLine("L143");
		menuEditTeams.animatedCharacter = MenuCharacter("AnimatedCharacter", menuEditTeams.characterPreview.transform);
		Console.Error.WriteLine("L144");
		menuEditTeams.cameraCharacterPreview = MenuCamera("CameraCharacterPreview", menuEditTeams.characterPreview.transform);
		Console.Error.WriteLine("L145");
		menuEditTeams.inputTeamName = MenuInput("InputTeamName", menuEditTeams.transform, menuEditTeams.OnTeamNameEdited);
		Console.Error.WriteLine("L146");
		menuEditTeams.inputTeamShort = MenuInput("InputTeamShort", menuEditTeams.transform, menuEditTeams.OnTeamShortNameEdited);
		Console.Error.WriteLine("L147");
		menuEditTeams.sliderShirtColor = MenuSlider("SliderShirtColor", menuEditTeams.transform, menuEditTeams.OnShirtColorChanged);
		Console.Error.WriteLine("L148");
		menuEditTeams.sliderPantsColor = MenuSlider("SliderPantsColor", menuEditTeams.transform, menuEditTeams.OnPantsColorChanged);
		Console.Error.WriteLine("L149");
		menuEditTeams.sliderSocksColor = MenuSlider("SliderSocksColor", menuEditTeams.transform, menuEditTeams.OnSocksColorChanged);
		Console.Error.WriteLine("L150");
		menuEditTeams.renderedLogoTexture = new RenderTexture(512, 512, 24);
		Console.Error.WriteLine("L151");
		menuEditTeams.photoRecorder = Node("PhotoRecorder", menuEditTeams.transform, typeof(PhotoRecorder)).GetComponent<PhotoRecorder>();
		Console.Error.WriteLine("L152");
		menuEditTeams.photoRecorder.renderCamera = MenuCamera("RenderCamera", menuEditTeams.photoRecorder.transform);
		Console.Error.WriteLine("L153");
		menuEditTeams.photoRecorder.gameObject.SetActive(false);
		Console.Error.WriteLine("L154");

		// game settings
		menuSettings.menuGameModePartyMode = menuParty;
		Console.Error.WriteLine("L155");
		menuSettings.menuSelectSide = menuSelectSide;
		Console.Error.WriteLine("L156");
		menuSettings.colorInactiveSettingsButton = Color.grey;
		Console.Error.WriteLine("L157");
		menuSettings.colorActiveSettingsButton = Color.white;
		Console.Error.WriteLine("L158");
		menuSettings.imageEasy = MenuButton("ButtonEasy", menuSettings.transform, () => menuSettings.OnDifficultyChanged(0)).image;
		Console.Error.WriteLine("L159");
		menuSettings.imageMedium = MenuButton("ButtonMedium", menuSettings.transform, () => menuSettings.OnDifficultyChanged(1)).image;
		Console.Error.WriteLine("L160");
		menuSettings.imageHard = MenuButton("ButtonHard", menuSettings.transform, () => menuSettings.OnDifficultyChanged(2)).image;
		Console.Error.WriteLine("L161");
		menuSettings.imagePro = MenuButton("ButtonPro", menuSettings.transform, () => menuSettings.OnDifficultyChanged(3)).image;
		Console.Error.WriteLine("L162");
		menuSettings.settingRunning = Node("SettingRunning", menuSettings.transform).transform;
		Console.Error.WriteLine("L163");
		menuSettings.imageAutomatic = MenuButton("ButtonAutomatic", menuSettings.settingRunning, () => menuSettings.OnRunningChanged(true)).image;
		Console.Error.WriteLine("L164");
		menuSettings.imageManual = MenuButton("ButtonManual", menuSettings.settingRunning, () => menuSettings.OnRunningChanged(false)).image;
		Console.Error.WriteLine("L165");
		menuSettings.imageMatchTime4 = MenuButton("ButtonMatchTime4", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(0)).image;
		Console.Error.WriteLine("L166");
		menuSettings.imageMatchTime6 = MenuButton("ButtonMatchTime6", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(1)).image;
		Console.Error.WriteLine("L167");
		menuSettings.imageMatchTime8 = MenuButton("ButtonMatchTime8", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(2)).image;
		Console.Error.WriteLine("L168");
		menuSettings.imageMatchTime16 = MenuButton("ButtonMatchTime16", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(3)).image;
		Console.Error.WriteLine("L169");
		menuSettings.imageMatchTime2 = MenuButton("ButtonMatchTime2", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(4)).image;
		Console.Error.WriteLine("L170");
		menuSettings.buttonNext = MenuButton("ButtonNext", menuSettings.transform, menuSettings.OnNextClicked);
		Console.Error.WriteLine("L171");
		MenuButton("ButtonBack", menuSettings.transform, menuSettings.OnBackClicked);
		Console.Error.WriteLine("L172");
		menuSettings.characterPreviewLeft = Node("CharacterPreviewLeft", menuSettings.transform);
		Console.Error.WriteLine("L173");
		menuSettings.characterPreviewRight = Node("CharacterPreviewRight", menuSettings.transform);
		Console.Error.WriteLine("L174");
		menuSettings.characterPreviewLeftGirl = Node("CharacterPreviewLeftGirl", menuSettings.transform);
		Console.Error.WriteLine("L175");
		menuSettings.characterPreviewRightGirl = Node("CharacterPreviewRightGirl", menuSettings.transform);
		Console.Error.WriteLine("L176");
		menuSettings.animatedCharacterLeft = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewLeft.transform);
		Console.Error.WriteLine("L177");
		menuSettings.animatedCharacterRight = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewRight.transform);
		Console.Error.WriteLine("L178");
		menuSettings.animatedCharacterLeftGirl = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewLeftGirl.transform);
		Console.Error.WriteLine("L179");
		menuSettings.animatedCharacterRightGirl = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewRightGirl.transform);
		Console.Error.WriteLine("L180");
		menuSettings.cameraCharacterPreviewLeft = MenuCamera("Camera", menuSettings.characterPreviewLeft.transform);
		Console.Error.WriteLine("L181");
		menuSettings.cameraCharacterPreviewRight = MenuCamera("Camera", menuSettings.characterPreviewRight.transform);
		Console.Error.WriteLine("L182");
		menuSettings.cameraCharacterPreviewLeftGirl = MenuCamera("Camera", menuSettings.characterPreviewLeftGirl.transform);
		Console.Error.WriteLine("L183");
		menuSettings.cameraCharacterPreviewRightGirl = MenuCamera("Camera", menuSettings.characterPreviewRightGirl.transform);
		Console.Error.WriteLine("L184");
		menuSettings.changeColorLeft = MenuChangeColor("ChangeColorLeft", menuSettings.transform, 0);
		Console.Error.WriteLine("L185");
		menuSettings.changeColorRight = MenuChangeColor("ChangeColorRight", menuSettings.transform, 1);
		Console.Error.WriteLine("L186");

		// rewards
		menuReward.menuGameModeSelect = menuGameMode;
		Console.Error.WriteLine("L187");
		menuReward.prefabNodeRewardItem = prefabRewardItem;
		Console.Error.WriteLine("L188");
		GameEngineScrollView rewardScrollView = Node("ScrollView", menuReward.transform, typeof(GameEngineScrollView)).GetComponent<GameEngineScrollView>();
		Console.Error.WriteLine("L189");
		rewardScrollView.content = Node("Content", rewardScrollView.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		Console.Error.WriteLine("L190");
		menuReward.scrollView = rewardScrollView;
		Console.Error.WriteLine("L191");
		menuReward.scrollRect = rewardScrollView;
		Console.Error.WriteLine("L192");
		MenuButton("ButtonBack", menuReward.transform, menuReward.OnBackClicked);
		Console.Error.WriteLine("L193");
		MenuButton("ButtonSimulateReset", menuReward.transform, () => menuReward.Simulate(-1));
		Console.Error.WriteLine("L194");

		// toasts and the ad blocker
		DialogMgr dialogMgr = Node("DialogMgr", canvas, typeof(DialogMgr)).GetComponent<DialogMgr>();
		Console.Error.WriteLine("L195");
		dialogMgr.panelDialog = MenuImage("PanelDialog", dialogMgr.transform);
		Console.Error.WriteLine("L196");
		dialogMgr.labelText = MenuText("LabelText", dialogMgr.panelDialog.transform);
		Console.Error.WriteLine("L197");
		MaskMgr maskMgr = Node("MaskMgr", canvas, typeof(MaskMgr)).GetComponent<MaskMgr>();
		Console.Error.WriteLine("L198");
		maskMgr.mask = MenuImage("Mask", maskMgr.transform);
		Console.Error.WriteLine("L199");

		MenuActivate();
		Console.Error.WriteLine("L200");
	}

	// a scene root, kept inactive until the scene is complete, so no Awake runs on a half-built scene
	static GameObject MenuRoot(string name, params Type[] components)
	{
		if (menuRoots == null) {
			menuRoots = new List<GameObject>();
		}
		GameObject root = new GameObject(name);
		root.SetActive(false);
		foreach (Type type in components) {
			root.AddComponent(type);
		}
		menuRoots.Add(root);
		return root;
	}

	static void MenuActivate()
	{
		foreach (GameObject root in menuRoots) {
			Fill(root);
		}
		foreach (GameObject root in menuRoots) {
			root.SetActive(true);
		}
		menuRoots = null;
	}

	// a prefab asset: built inactive, filled, then made an active template
	static T MenuPrefab<T>(string name, params Type[] components) where T : Component
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		foreach (Type type in components) {
			root.AddComponent(type);
		}
		return root.AddComponent<T>();
	}

	static T MenuPrefabDone<T>(T c) where T : Component
	{
		Fill(c.gameObject);
		Prefab(c);
		c.gameObject.SetActive(true);
		return c;
	}

	static T MenuCreate<T>(string name, Transform parent) where T : GameEngineMenu
	{
		GameObject go = Node(name, parent, typeof(CanvasGroup), typeof(Animator), typeof(T));
		go.GetComponent<Animator>().runtimeAnimatorController = menuAnimator;
		go.SetActive(false);
		return go.GetComponent<T>();
	}

	static Image MenuImage(string name, Transform parent)
	{
		return Node(name, parent, typeof(Image)).GetComponent<Image>();
	}

	static Text MenuText(string name, Transform parent)
	{
		return Node(name, parent, typeof(Text)).GetComponent<Text>();
	}

	static Button MenuButton(string name, Transform parent, UnityAction onClick)
	{
		Button button = Node(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		button.image = button.GetComponent<Image>();
		button.onClick.AddPersistentListener(onClick);
		return button;
	}

	static InputField MenuInput(string name, Transform parent, UnityAction onEndEdit)
	{
		InputField input = Node(name, parent, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		input.onEndEdit.AddPersistentListener(text => onEndEdit());
		return input;
	}

	static Slider MenuSlider(string name, Transform parent, UnityAction onValueChanged)
	{
		Slider slider = Node(name, parent, typeof(Slider)).GetComponent<Slider>();
		slider.onValueChanged.AddPersistentListener(value => onValueChanged());
		return slider;
	}

	static Camera MenuCamera(string name, Transform parent)
	{
		Camera camera = Node(name, parent, typeof(Camera)).GetComponent<Camera>();
		camera.targetTexture = new RenderTexture(256, 256, 24);
		return camera;
	}

	static GameEngineAnimatedCharacter MenuCharacter(string name, Transform parent)
	{
		return Node(name, parent, typeof(GameEngineAnimatedCharacterMeshUVColorizer), typeof(GameEngineAnimatedCharacter)).GetComponent<GameEngineAnimatedCharacter>();
	}

	static ChangeCharacterColor MenuChangeColor(string name, Transform parent, int side)
	{
		ChangeCharacterColor changeColor = Node(name, parent, typeof(ChangeCharacterColor)).GetComponent<ChangeCharacterColor>();
		changeColor.side = side;
		MenuButton("ButtonNextColor", changeColor.transform, changeColor.OnNextColorClicked);
		return changeColor;
	}

	static GameEngineSnapScrollView MenuSnapScrollView(string name, Transform parent)
	{
		GameEngineSnapScrollView scrollView = Node(name, parent, typeof(Selectable), typeof(GameEngineSnapScrollView)).GetComponent<GameEngineSnapScrollView>();
		scrollView.content = Node("Content", scrollView.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		return scrollView;
	}

	static void MenuSeasonJoystick(MenuGameModeQuickGame menu, GameEngineSnapScrollView scrollView, bool left)
	{
		PanelTeamSelectJoystick joystick = scrollView.gameObject.AddComponent<PanelTeamSelectJoystick>();
		joystick.menuGameModeQuickGameMode = menu;
		joystick.left = left;
	}

	static MenuButtonGameMode MenuGameModeButton(string name, MenuGameMode menuGameMode, string gameMode, Menu menu)
	{
		MenuButtonGameMode button = Node(name, menuGameMode.panelGameModes, typeof(Image), typeof(Button), typeof(MenuButtonGameMode)).GetComponent<MenuButtonGameMode>();
		button.gameModeDefinition = gameMode == null ? null : Resources.Load<GameModeDefinition>("GameModes/" + gameMode);
		button.menu = menu;
		button.imageLocked = MenuImage("ImageLocked", button.transform);
		button.GetComponent<Button>().onClick.AddPersistentListener(button.OnClicked);
		return button;
	}

	static PartyModePlayer MenuPartyPlayer(MenuGameModePartyMode menu, int index)
	{
		PartyModePlayer p = Node("PartyModePlayer" + index, menu.panelOverview.transform, typeof(Image), typeof(PartyModePlayer)).GetComponent<PartyModePlayer>();
		p.index = index;
		p.player = new PartyPlayer();
		p.player.index = index;
		p.imageBackground = p.GetComponent<Image>();
		p.buttonState = MenuButton("ButtonState", p.transform, () => menu.OnPlayerStateChanged(index));
		p.labelEnable = MenuText("Label", p.buttonState.transform);
		p.buttonNext = MenuButton("ButtonNext", p.transform, () => menu.OnPlayerNextClicked(index));
		p.labelNext = MenuText("Label", p.buttonNext.transform);
		p.inputName = Node("InputName", p.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		p.inputName.onValueChanged.AddPersistentListener(text => p.OnNameChanged());
		p.canvasGroupContent = Node("Content", p.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		return p;
	}

	static Dialog BuildDialogPrefab()
	{
		Dialog dialog = MenuPrefab<Dialog>("Dialog", typeof(CanvasGroup), typeof(Animator));
		dialog.GetComponent<Animator>().runtimeAnimatorController = menuAnimator;
		Button left = MenuButton("PanelButtonLeft", dialog.transform, dialog.OnLeftButtonClicked);
		Button right = MenuButton("PanelButtonRight", dialog.transform, dialog.OnRightButtonClicked);
		Button middle = MenuButton("PanelButtonMiddle", dialog.transform, dialog.OnMiddleButtonClicked);
		dialog.panelButtonLeft = left.gameObject;
		dialog.panelButtonRight = right.gameObject;
		dialog.panelButtonMiddle = middle.gameObject;
		dialog.buttonImageLeft = left.image;
		dialog.buttonImageRight = right.image;
		dialog.buttonImageMiddle = middle.image;
		dialog.labelButtonLeft = MenuText("Label", left.transform);
		dialog.labelButtonRight = MenuText("Label", right.transform);
		dialog.labelButtonMiddle = MenuText("Label", middle.transform);
		MenuButton("ButtonClose", dialog.transform, dialog.OnCloseClicked);
		return MenuPrefabDone(dialog);
	}

	static PanelSeasonSmallPreviewNode BuildSeasonSmallPreviewPrefab()
	{
		PanelSeasonSmallPreviewNode node = MenuPrefab<PanelSeasonSmallPreviewNode>("PanelSeasonSmallPreviewNode", typeof(Image), typeof(Button));
		node.button = node.GetComponent<Button>();
		node.button.image = node.GetComponent<Image>();
		return MenuPrefabDone(node);
	}

	static PanelTeamNode BuildTeamNodePrefab()
	{
		PanelTeamNode node = MenuPrefab<PanelTeamNode>("PanelTeamNode");
		node.panelWatchVideo = MenuImage("PanelWatchVideo", node.transform);
		node.buttonWatchVideo = MenuButton("ButtonWatchVideo", node.panelWatchVideo.transform, node.OnWatchVideoClicked);
		node.panelTrophies = Node("PanelTrophies", node.transform, typeof(PanelTrophies)).GetComponent<PanelTrophies>();
		node.panelTrophies.imageTrophies = new Image[0];
		return MenuPrefabDone(node);
	}

	static PanelSeasonNode BuildSeasonNodePrefab()
	{
		PanelSeasonNode node = MenuPrefab<PanelSeasonNode>("PanelSeasonNode");
		node.panelTrophies = Node("PanelTrophies", node.transform, typeof(PanelTrophies)).GetComponent<PanelTrophies>();
		node.panelTrophies.imageTrophies = new Image[0];
		return MenuPrefabDone(node);
	}

	static NodeRewardItem BuildRewardItemPrefab()
	{
		NodeRewardItem node = MenuPrefab<NodeRewardItem>("NodeRewardItem");
		node.buttonWatchVideo = MenuButton("ButtonWatchVideo", node.transform, node.OnWatchVideoClicked);
		node.labelWatchVideo = MenuText("Label", node.buttonWatchVideo.transform);
		node.buttonRewardOnOffState = MenuButton("ButtonRewardOnOffState", node.transform, node.OnRewardOnOffStateClicked);
		node.labelRewardOnOffState = MenuText("Label", node.buttonRewardOnOffState.transform);
		node.buttonForFocusNavigation = Node("ButtonForFocusNavigation", node.transform, typeof(Button)).GetComponent<Button>();
		node.sliderProgress = Node("SliderProgress", node.transform, typeof(Slider)).GetComponent<Slider>();
		node.sliderProgress.maxValue = 100;
		return MenuPrefabDone(node);
	}
}
