/*
 * Builds the Loading and Menu scenes in code. MenuRoot creates each scene root inactive and
 * records it in the static menuRoots list. MenuFill then calls Fill on each root, and MenuActivate
 * switches them on and clears the list, so for every scene these calls must come in that order.
 * Reusable pieces such as dialogs, season, team and reward nodes go through MenuPrefab and
 * MenuPrefabDone, which build them inactive and activate only the finished template. BuildMenu
 * wires each menu's fields, its button handlers and the links between menus before the fill.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The scenes "Loading" and "Menu".
public static partial class Scenes
{
	/// <summary>
	/// The roots of the scene being built, in creation order. The list is null between builds, is
	/// created by the first MenuRoot and is dropped by MenuActivate.
	/// </summary>
	static List<GameObject> menuRoots;

	static partial void BuildLoading()
	{
		// the loading screen goes on to the menu in its first frame
		GameObject root = MenuRoot("Loading");
		// The loader is set to load the scene named "Menu".
		OnClickLoadSomething loader = root.AddComponent<OnClickLoadSomething>();
		loader.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Scene;
		loader.ResourceToLoad = "Menu";
		// Filling and activation come before the post, so the loader's root is already active when
		// OnClick is posted.
		MenuFill();
		MenuActivate();
		Engine.Post(loader.OnClick);
	}

	static partial void BuildMenu()
	{
		// prefabs
		Dialog prefabDialog = BuildDialogPrefab<Dialog>();
		PanelSeasonSmallPreviewNode prefabSeasonSmall = BuildSeasonSmallPreviewPrefab();
		PanelTeamNode prefabTeamNode = BuildTeamNodePrefab();
		// The edit-team, table-entry and game-mode nodes need no children, so MenuPrefab goes
		// straight to MenuPrefabDone.
		PanelEditTeamNode prefabEditTeamNode = MenuPrefabDone(MenuPrefab<PanelEditTeamNode>("PanelEditTeamNode"));
		PanelSeasonNode prefabSeasonNode = BuildSeasonNodePrefab();
		PanelRoundTableEntry prefabRoundTableEntry = MenuPrefabDone(MenuPrefab<PanelRoundTableEntry>("PanelRoundTableEntry", typeof(Image), typeof(LayoutElement)));
		GameModeNode prefabGameModeNode = MenuPrefabDone(MenuPrefab<GameModeNode>("GameModeNode"));

		// Three roots are made here: MenuManager, RewardManager and Canvas. No variable keeps
		// RewardManager, but menuRoots still holds it, so it is filled and activated with the
		// others.
		GameObject managerObject = MenuRoot("MenuManager");
		MenuRoot("RewardManager", typeof(RewardManager));
		// The manager component is added after MenuRoot has made the object inactive, so it does
		// not wake before MenuActivate.
		MenuManagerMainScene menuManager = managerObject.AddComponent<MenuManagerMainScene>();
		Transform canvas = MenuRoot("Canvas", typeof(Canvas)).transform;

		Background background = Node("Background", canvas, typeof(Background)).GetComponent<Background>();
		background.backgroundMain = MenuImage("BackgroundMain", background.transform);
		background.background = MenuImage("BackgroundBlurred", background.transform);

		// All eleven menus sit under the canvas. MenuSelectSide is a plain Menu; other menus refer
		// to it, but none of its own fields are set.
		MenuMain menuMain = MenuCreate<MenuMain>("MenuMain", canvas);
		MenuGameMode menuGameMode = MenuCreate<MenuGameMode>("MenuGameMode", canvas);
		MenuGameModeQuickGame menuQuickGame = MenuCreate<MenuGameModeQuickGame>("MenuGameModeQuickGame", canvas);
		MenuGameModeSeason menuSeason = MenuCreate<MenuGameModeSeason>("MenuGameModeSeason", canvas);
		MenuGameModePartyMode menuParty = MenuCreate<MenuGameModePartyMode>("MenuGameModePartyMode", canvas);
		MenuEditTeams menuEditTeams = MenuCreate<MenuEditTeams>("MenuEditTeams", canvas);
		MenuGameSettings menuSettings = MenuCreate<MenuGameSettings>("MenuGameSettings", canvas);
		MenuReward menuReward = MenuCreate<MenuReward>("MenuReward", canvas);
		MenuOptions menuOptions = MenuCreate<MenuOptions>("MenuOptions", canvas);
		GameEngineMoreGamesMenu menuMoreGames = MenuCreate<GameEngineMoreGamesMenu>("MenuMoreGames", canvas);
		Menu menuSelectSide = MenuCreate<Menu>("MenuSelectSide", canvas);

		// manager
		menuManager.firstMenu = menuMain;
		menuManager.menuReward = menuReward;
		menuManager.rewardItemQuickgame = Resources.Load<GameModeDefinition>("GameModes/GameModeQuickGame");
		menuManager.canvasLoading = Node("CanvasLoading", canvas);
		// The more-games menu gets only a close button, which calls the manager's PopMenu.
		MenuButton("ButtonClose", menuMoreGames.transform, menuManager.PopMenu, "UICancel");

		// header: on the first-level screen, the main menu
		MenuHeader header = Node("MenuHeader", menuMain.transform, typeof(MenuHeader)).GetComponent<MenuHeader>();
		// The header is a child of the main menu. It holds the options menu and the shared dialog
		// template, and has two buttons.
		header.menuOptions = menuOptions;
		header.prefabDialog = prefabDialog;
		MenuButton("ButtonOptions", header.transform, header.OnMenuOptions);
		MenuButton("ButtonNoAds", header.transform, header.OnNoAdsClicked);

		// main menu
		menuMain.prefabDialog = prefabDialog;
		menuMain.menuMoreGames = menuMoreGames;
		menuMain.menuGameMode = menuGameMode;
		menuMain.background = background;
		// The four mode menus are quick game, season, party and team editor.
		menuMain.backToMenus = new Menu[] { menuQuickGame, menuSeason, menuParty, menuEditTeams };
		menuMain.buttonPlay = MenuButton("ButtonPlay", menuMain.transform, menuMain.OnPlayClicked);
		menuMain.buttonMoreGames = MenuButton("ButtonMoreGames", menuMain.transform, menuMain.OnMoreGamesClicked);
		menuMain.buttonAudio = MenuButton("ButtonAudio", menuMain.transform, menuMain.OnAudioClicked);
		// Both sound images are children of the audio button.
		menuMain.imageSoundOn = MenuImage("ImageSoundOn", menuMain.buttonAudio.transform);
		menuMain.imageSoundOff = MenuImage("ImageSoundOff", menuMain.buttonAudio.transform);
		MenuButton("ButtonDemo", menuMain.transform, menuMain.LoadDemo);
		MenuButton("ButtonDownloadNewVersion", menuMain.transform, menuMain.OnDownloadNewVersion);
		MenuButton("ButtonQuit", menuMain.transform, menuMain.OnQuit);

		// options
		menuOptions.prefabDialog = prefabDialog;
		menuOptions.colorInactiveSettingsButton = Color.grey;
		menuOptions.colorActiveSettingsButton = Color.white;
		// The quality buttons pass 0, 1 or 2 and the sound buttons true or false to shared
		// handlers. Only each button's Image is kept, next to the active and inactive colours set
		// above.
		menuOptions.imageQualityLow = MenuButton("ButtonQualityLow", menuOptions.transform, () => menuOptions.OnQualityChanged(0)).image;
		menuOptions.imageQualityMedium = MenuButton("ButtonQualityMedium", menuOptions.transform, () => menuOptions.OnQualityChanged(1)).image;
		menuOptions.imageQualityHigh = MenuButton("ButtonQualityHigh", menuOptions.transform, () => menuOptions.OnQualityChanged(2)).image;
		menuOptions.imageSoundOn = MenuButton("ButtonSoundOn", menuOptions.transform, () => menuOptions.OnAudioChanged(true)).image;
		menuOptions.imageSoundOff = MenuButton("ButtonSoundOff", menuOptions.transform, () => menuOptions.OnAudioChanged(false)).image;
		MenuButton("ButtonRestorePurchases", menuOptions.transform, menuOptions.OnRestorePurchases);
		MenuButton("ButtonResetGameProgress", menuOptions.transform, menuOptions.ResetGameProgress);
		MenuButton("ButtonBack", menuOptions.transform, menuOptions.OnBackClicked, "UICancel");

		// game modes
		menuGameMode.menuGameModeSeason = menuSeason;
		menuGameMode.menuMain = menuMain;
		menuGameMode.prefabGameModeNode = prefabGameModeNode;
		// panelGameModes must exist before MenuGameModeButton runs, because each button is
		// parented under it.
		menuGameMode.panelGameModes = Node("PanelGameModes", menuGameMode.transform).transform;
		// The cleanup after MenuFill depends on this order, since it addresses index 4,
		// ButtonRewards. Edit Teams reuses the quick-game definition, Rewards loads none, and
		// Tutorial opens the game settings.
		menuGameMode.menuButtonGameModes = new MenuButtonGameMode[] {
			MenuGameModeButton("ButtonQuickGame", menuGameMode, "GameModeQuickGame", menuQuickGame),
			MenuGameModeButton("ButtonSeason", menuGameMode, "GameModeSeason", menuSeason),
			MenuGameModeButton("ButtonPartyMode", menuGameMode, "GameModePartyMode", menuParty),
			MenuGameModeButton("ButtonEditTeams", menuGameMode, "GameModeQuickGame", menuEditTeams),
			MenuGameModeButton("ButtonRewards", menuGameMode, null, menuReward),
			MenuGameModeButton("ButtonTutorial", menuGameMode, "GameModeTutorial", menuSettings)
		};
		MenuButton("ButtonBack", menuGameMode.transform, menuGameMode.OnBackClicked, "UICancel");

		// quick game
		menuQuickGame.menuGameModeSelect = menuGameMode;
		menuQuickGame.menuGameSettings = menuSettings;
		menuQuickGame.prefabPanelSeasonNode = prefabSeasonSmall;
		menuQuickGame.prefabPanelTeamNode = prefabTeamNode;
		// There are two season lists and two team lists, one left and one right of each. Each
		// panel is the Content transform of its view.
		menuQuickGame.scrollViewSeasonsLeft = MenuSnapScrollView("ScrollViewSeasonsLeft", menuQuickGame.transform);
		menuQuickGame.scrollViewSeasonsRight = MenuSnapScrollView("ScrollViewSeasonsRight", menuQuickGame.transform);
		menuQuickGame.scrollViewTeamsLeft = MenuSnapScrollView("ScrollViewTeamsLeft", menuQuickGame.transform);
		menuQuickGame.scrollViewTeamsRight = MenuSnapScrollView("ScrollViewTeamsRight", menuQuickGame.transform);
		menuQuickGame.panelSeasonNodesLeft = menuQuickGame.scrollViewSeasonsLeft.content;
		menuQuickGame.panelSeasonNodesRight = menuQuickGame.scrollViewSeasonsRight.content;
		menuQuickGame.panelTeamNodesLeft = menuQuickGame.scrollViewTeamsLeft.content;
		menuQuickGame.panelTeamNodesRight = menuQuickGame.scrollViewTeamsRight.content;
		// Only the two season views get a PanelTeamSelectJoystick, with left set to true for the
		// left one.
		MenuSeasonJoystick(menuQuickGame, menuQuickGame.scrollViewSeasonsLeft, true);
		MenuSeasonJoystick(menuQuickGame, menuQuickGame.scrollViewSeasonsRight, false);
		menuQuickGame.buttonNext = MenuButton("ButtonNext", menuQuickGame.transform, menuQuickGame.OnNextClicked);
		MenuButton("ButtonBack", menuQuickGame.transform, menuQuickGame.OnBackClicked, "UICancel");

		// season
		menuSeason.menuGameModeSelect = menuGameMode;
		menuSeason.menuGameSettings = menuSettings;
		menuSeason.prefabSeasonNode = prefabSeasonNode;
		menuSeason.prefabTeamNode = prefabTeamNode;
		menuSeason.prefabRoundTableEntry = prefabRoundTableEntry;
		menuSeason.prefabDialog = prefabDialog;
		menuSeason.scrollViewSeasons = MenuSnapScrollView("ScrollViewSeasons", menuSeason.transform);
		menuSeason.panelTeamSelect = Node("PanelTeamSelect", menuSeason.transform).transform;
		// The teams view sits under PanelTeamSelect and the info view under PanelSeasonInfo.
		// MenuKey binds "UISubmit" on each view to its own handler.
		menuSeason.scrollViewTeams = MenuSnapScrollView("ScrollViewTeams", menuSeason.panelTeamSelect);
		MenuKey(menuSeason.scrollViewTeams.gameObject, "UISubmit", menuSeason.OnTeamSelectSubmit);
		menuSeason.panelSeasonInfo = Node("PanelSeasonInfo", menuSeason.transform).transform;
		menuSeason.scrollViewSeasonInfo = MenuSnapScrollView("ScrollViewSeasonInfo", menuSeason.panelSeasonInfo);
		MenuKey(menuSeason.scrollViewSeasonInfo.gameObject, "UISubmit", menuSeason.OnSeasonInfoSubmit);
		// the info pages in page order: unlock or result first, then stats, table, bracket, options
		Transform pages = menuSeason.scrollViewSeasonInfo.content;
		menuSeason.panelUnlockByVideo = Node("PanelUnlockByVideo", pages).transform;
		menuSeason.panelSeasonUnlockByVideoButton = MenuButton("ButtonUnlockByVideo", menuSeason.panelUnlockByVideo, menuSeason.OnWatchVideoClicked);
		menuSeason.labelWatchVideosLeft = MenuText("LabelWatchVideosLeft", menuSeason.panelUnlockByVideo);
		menuSeason.panelSeasonComplete = Node("PanelSeasonComplete", pages).transform;
		menuSeason.imageSeasonCompleteTrophy = MenuImage("ImageSeasonCompleteTrophy", menuSeason.panelSeasonComplete);
		menuSeason.labelSeasonCompleteResult = MenuText("LabelSeasonCompleteResult", menuSeason.panelSeasonComplete);
		menuSeason.imageSeasonCompleteTeamLogo = MenuImage("ImageSeasonCompleteTeamLogo", menuSeason.panelSeasonComplete);
		menuSeason.labelSeasonCompleteTeamName = MenuText("LabelSeasonCompleteTeamName", menuSeason.panelSeasonComplete);
		menuSeason.panelSeasonStat = Node("PanelSeasonStat", pages).transform;
		menuSeason.labelSeasonInfoStat = MenuText("LabelSeasonInfoStat", menuSeason.panelSeasonStat);
		menuSeason.imageSeasonInfoTeamLeftLogo = MenuImage("ImageSeasonInfoTeamLeftLogo", menuSeason.panelSeasonStat);
		menuSeason.imageSeasonInfoTeamRightLogo = MenuImage("ImageSeasonInfoTeamRightLogo", menuSeason.panelSeasonStat);
		menuSeason.labelSeasonInfoTeamLeftName = MenuText("LabelSeasonInfoTeamLeftName", menuSeason.panelSeasonStat);
		menuSeason.labelSeasonInfoTeamRightName = MenuText("LabelSeasonInfoTeamRightName", menuSeason.panelSeasonStat);
		menuSeason.labelSeasonInfoTeamLeftStat = MenuText("LabelSeasonInfoTeamLeftStat", menuSeason.panelSeasonStat);
		menuSeason.labelSeasonInfoTeamRightStat = MenuText("LabelSeasonInfoTeamRightStat", menuSeason.panelSeasonStat);
		// Both simulate buttons call Simulate, one with 1 and one with 2.
		MenuButton("ButtonSimulateWin", menuSeason.panelSeasonStat, () => menuSeason.Simulate(1));
		MenuButton("ButtonSimulateLoss", menuSeason.panelSeasonStat, () => menuSeason.Simulate(2));
		menuSeason.panelRoundTable = Node("PanelRoundTable", pages).transform;
		menuSeason.panelRoundTableContent = Node("PanelRoundTableContent", menuSeason.panelRoundTable).transform;
		menuSeason.panelKnockOut = Node("PanelKnockOut", pages).transform;
		// matchupDef gives the node count per column: 4, 2, 1, 1, 1, 2, 4, which is 15 nodes,
		// narrowing to one in the middle and widening again. Names carry the column and the
		// position, e.g. the second node of column 5 is "PanelKnockoutNode.5.1".
		int[] matchupDef = { 4, 2, 1, 1, 1, 2, 4 };
		for (int round = 0; round < matchupDef.Length; round++) {
			for (int index = 0; index < matchupDef[round]; index++) {
				Node("PanelKnockoutNode." + round + "." + index, menuSeason.panelKnockOut, typeof(Image), typeof(PanelKnockoutNode));
			}
		}
		// The final logo is added to the knockout panel after all the nodes.
		menuSeason.panelKnockoutNodeFinalLogo = MenuImage("PanelKnockoutNodeFinalLogo", menuSeason.panelKnockOut);
		menuSeason.panelSeasonOptions = Node("PanelSeasonOptions", pages).transform;
		menuSeason.panelSeasonResetButton = MenuButton("ButtonResetSeason", menuSeason.panelSeasonOptions, menuSeason.OnResetSeason);
		menuSeason.buttonNext = MenuButton("ButtonNext", menuSeason.transform, menuSeason.OnNextClicked);
		menuSeason.buttonLabelNext = MenuText("Label", menuSeason.buttonNext.transform);
		MenuButton("ButtonBack", menuSeason.transform, menuSeason.OnBackClicked, "UICancel");

		// party mode
		menuParty.menuQuickGameMode = menuQuickGame;
		menuParty.menuGameModeSelect = menuGameMode;
		menuParty.menuSelectSide = menuSelectSide;
		menuParty.prefabDialog = prefabDialog;
		menuParty.panelInfo = Node("PanelInfo", menuParty.transform);
		menuParty.panelOverview = Node("PanelOverview", menuParty.transform);
		// The configuration panel, with both team names and logos, sits inside the overview panel.
		menuParty.panelConfiguration = Node("PanelConfiguration", menuParty.panelOverview.transform);
		menuParty.leftTeamName = MenuText("LeftTeamName", menuParty.panelConfiguration.transform);
		menuParty.rightTeamName = MenuText("RightTeamName", menuParty.panelConfiguration.transform);
		menuParty.leftTeamLogo = MenuImage("LeftTeamLogo", menuParty.panelConfiguration.transform);
		menuParty.rightTeamLogo = MenuImage("RightTeamLogo", menuParty.panelConfiguration.transform);
		menuParty.buttonConfigure = MenuButton("ButtonConfigure", menuParty.panelOverview.transform, menuParty.OnConfigureClicked);
		menuParty.buttonConfigureLabel = MenuText("Label", menuParty.buttonConfigure.transform);
		menuParty.buttonReset = MenuButton("ButtonReset", menuParty.panelOverview.transform, menuParty.OnResetClicked);
		menuParty.buttonNext = MenuButton("ButtonNext", menuParty.transform, menuParty.OnStartClicked);
		menuParty.buttonNextLabel = MenuText("Label", menuParty.buttonNext.transform);
		MenuButton("ButtonSimulateWin", menuParty.panelOverview.transform, menuParty.SimulateWin);
		MenuButton("ButtonBack", menuParty.transform, menuParty.OnBackClicked, "UICancel");
		// Four players with indices 0 to 3. The loop passes i by value, and each player's handlers
		// capture MenuPartyPlayer's own index parameter.
		menuParty.players = new PartyModePlayer[4];
		for (int i = 0; i < 4; i++) {
			menuParty.players[i] = MenuPartyPlayer(menuParty, i);
		}

		// team editor
		menuEditTeams.menuGameModeSelect = menuGameMode;
		menuEditTeams.menuGameSettings = menuSettings;
		// The key is a fixed string, "EditTeams".
		menuEditTeams.storageKey = "EditTeams";
		menuEditTeams.prefabPanelSeasonNode = prefabSeasonSmall;
		menuEditTeams.prefabPanelEditTeamNode = prefabEditTeamNode;
		menuEditTeams.scrollViewSeasonsLeft = MenuSnapScrollView("ScrollViewSeasonsLeft", menuEditTeams.transform);
		menuEditTeams.scrollViewTeamsLeft = MenuSnapScrollView("ScrollViewTeamsLeft", menuEditTeams.transform);
		menuEditTeams.panelSeasonNodesLeft = menuEditTeams.scrollViewSeasonsLeft.content;
		menuEditTeams.panelTeamNodesLeft = menuEditTeams.scrollViewTeamsLeft.content;
		menuEditTeams.buttonNext = MenuButton("ButtonNext", menuEditTeams.transform, menuEditTeams.OnNextClicked);
		MenuButton("ButtonBack", menuEditTeams.transform, menuEditTeams.OnBackClicked, "UICancel");
		MenuButton("ButtonRevert", menuEditTeams.transform, menuEditTeams.OnRevert);
		MenuButton("ButtonChangeLogo", menuEditTeams.transform, menuEditTeams.OnChangeLogoClicked);
		// The extra RectTransform type makes the photo panel's transform available as a
		// RectTransform.
		menuEditTeams.panelPhoto = Node("PanelPhoto", menuEditTeams.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		MenuButton("ButtonPhoto", menuEditTeams.panelPhoto, menuEditTeams.OnPhotoClicked);
		menuEditTeams.characterPreview = Node("CharacterPreview", menuEditTeams.transform);
		menuEditTeams.animatedCharacter = MenuCharacter("AnimatedCharacter", menuEditTeams.characterPreview.transform);
		menuEditTeams.cameraCharacterPreview = MenuCamera("CameraCharacterPreview", menuEditTeams.characterPreview.transform);
		// Both inputs and all three sliders go through wrappers that drop the text or value, so
		// each handler has to read its control itself.
		menuEditTeams.inputTeamName = MenuInput("InputTeamName", menuEditTeams.transform, menuEditTeams.OnTeamNameEdited);
		menuEditTeams.inputTeamShort = MenuInput("InputTeamShort", menuEditTeams.transform, menuEditTeams.OnTeamShortNameEdited);
		menuEditTeams.sliderShirtColor = MenuSlider("SliderShirtColor", menuEditTeams.transform, menuEditTeams.OnShirtColorChanged);
		menuEditTeams.sliderPantsColor = MenuSlider("SliderPantsColor", menuEditTeams.transform, menuEditTeams.OnPantsColorChanged);
		menuEditTeams.sliderSocksColor = MenuSlider("SliderSocksColor", menuEditTeams.transform, menuEditTeams.OnSocksColorChanged);
		// The logo texture is 512 × 512 with a 24-bit depth buffer, twice the size of each
		// MenuCamera texture.
		menuEditTeams.renderedLogoTexture = new RenderTexture(512, 512, 24);
		menuEditTeams.photoRecorder = Node("PhotoRecorder", menuEditTeams.transform, typeof(PhotoRecorder)).GetComponent<PhotoRecorder>();
		menuEditTeams.photoRecorder.renderCamera = MenuCamera("RenderCamera", menuEditTeams.photoRecorder.transform);
		// The recorder, together with the render camera it holds, is switched off right after
		// being built.
		menuEditTeams.photoRecorder.gameObject.SetActive(false);

		// game settings
		menuSettings.menuGameModePartyMode = menuParty;
		menuSettings.menuSelectSide = menuSelectSide;
		menuSettings.colorInactiveSettingsButton = Color.grey;
		menuSettings.colorActiveSettingsButton = Color.white;
		// The difficulty buttons pass 0 to 3, from easy to pro.
		menuSettings.imageEasy = MenuButton("ButtonEasy", menuSettings.transform, () => menuSettings.OnDifficultyChanged(0)).image;
		menuSettings.imageMedium = MenuButton("ButtonMedium", menuSettings.transform, () => menuSettings.OnDifficultyChanged(1)).image;
		menuSettings.imageHard = MenuButton("ButtonHard", menuSettings.transform, () => menuSettings.OnDifficultyChanged(2)).image;
		menuSettings.imagePro = MenuButton("ButtonPro", menuSettings.transform, () => menuSettings.OnDifficultyChanged(3)).image;
		menuSettings.settingRunning = Node("SettingRunning", menuSettings.transform).transform;
		// The running-mode buttons sit under SettingRunning and pass true for automatic and false
		// for manual.
		menuSettings.imageAutomatic = MenuButton("ButtonAutomatic", menuSettings.settingRunning, () => menuSettings.OnRunningChanged(true)).image;
		menuSettings.imageManual = MenuButton("ButtonManual", menuSettings.settingRunning, () => menuSettings.OnRunningChanged(false)).image;
		// The match-time buttons pass their position in this list, not the number in their name: 4
		// gives 0, 6 gives 1, 8 gives 2, 16 gives 3, and ButtonMatchTime2 gives 4.
		menuSettings.imageMatchTime4 = MenuButton("ButtonMatchTime4", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(0)).image;
		menuSettings.imageMatchTime6 = MenuButton("ButtonMatchTime6", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(1)).image;
		menuSettings.imageMatchTime8 = MenuButton("ButtonMatchTime8", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(2)).image;
		menuSettings.imageMatchTime16 = MenuButton("ButtonMatchTime16", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(3)).image;
		menuSettings.imageMatchTime2 = MenuButton("ButtonMatchTime2", menuSettings.transform, () => menuSettings.OnMatchTimeChanged(4)).image;
		menuSettings.buttonNext = MenuButton("ButtonNext", menuSettings.transform, menuSettings.OnNextClicked);
		MenuButton("ButtonBack", menuSettings.transform, menuSettings.OnBackClicked, "UICancel");
		// There are four previews, each holding a character named "AnimatedCharacter" and a camera
		// named "Camera". The names repeat, but the parents differ.
		menuSettings.characterPreviewLeft = Node("CharacterPreviewLeft", menuSettings.transform);
		menuSettings.characterPreviewRight = Node("CharacterPreviewRight", menuSettings.transform);
		menuSettings.characterPreviewLeftGirl = Node("CharacterPreviewLeftGirl", menuSettings.transform);
		menuSettings.characterPreviewRightGirl = Node("CharacterPreviewRightGirl", menuSettings.transform);
		menuSettings.animatedCharacterLeft = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewLeft.transform);
		menuSettings.animatedCharacterRight = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewRight.transform);
		menuSettings.animatedCharacterLeftGirl = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewLeftGirl.transform);
		menuSettings.animatedCharacterRightGirl = MenuCharacter("AnimatedCharacter", menuSettings.characterPreviewRightGirl.transform);
		menuSettings.cameraCharacterPreviewLeft = MenuCamera("Camera", menuSettings.characterPreviewLeft.transform);
		menuSettings.cameraCharacterPreviewRight = MenuCamera("Camera", menuSettings.characterPreviewRight.transform);
		menuSettings.cameraCharacterPreviewLeftGirl = MenuCamera("Camera", menuSettings.characterPreviewLeftGirl.transform);
		menuSettings.cameraCharacterPreviewRightGirl = MenuCamera("Camera", menuSettings.characterPreviewRightGirl.transform);
		// Side 0 is left and side 1 is right. Only the two plain previews get a color changer; the
		// girl previews have none.
		menuSettings.changeColorLeft = MenuChangeColor("ChangeColorLeft", menuSettings.transform, 0);
		menuSettings.changeColorRight = MenuChangeColor("ChangeColorRight", menuSettings.transform, 1);
		menuSettings.changeColorLeft.character = menuSettings.animatedCharacterLeft;
		menuSettings.changeColorRight.character = menuSettings.animatedCharacterRight;

		// rewards
		menuReward.menuGameModeSelect = menuGameMode;
		menuReward.prefabNodeRewardItem = BuildRewardItemPrefab(menuReward);
		// One GameEngineScrollView fills both the scrollView and the scrollRect fields.
		GameEngineScrollView rewardScrollView = Node("ScrollView", menuReward.transform, typeof(GameEngineScrollView)).GetComponent<GameEngineScrollView>();
		rewardScrollView.content = Node("Content", rewardScrollView.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		menuReward.scrollView = rewardScrollView;
		menuReward.scrollRect = rewardScrollView;
		MenuButton("ButtonBack", menuReward.transform, menuReward.OnBackClicked, "UICancel");
		// Only the simulate button passes -1.
		MenuButton("ButtonSimulateReset", menuReward.transform, () => menuReward.Simulate(-1));

		// toasts and the ad blocker
		DialogMgr dialogMgr = Node("DialogMgr", canvas, typeof(DialogMgr)).GetComponent<DialogMgr>();
		// The dialog and mask managers are the last children of the canvas, so they draw over the
		// menus. labelText sits inside PanelDialog.
		dialogMgr.panelDialog = MenuImage("PanelDialog", dialogMgr.transform);
		dialogMgr.labelText = MenuText("LabelText", dialogMgr.panelDialog.transform);
		MaskMgr maskMgr = Node("MaskMgr", canvas, typeof(MaskMgr)).GetComponent<MaskMgr>();
		maskMgr.mask = MenuImage("Mask", maskMgr.transform);

		// The fill runs once every root and link exists.
		MenuFill();
		// what the menus keep for themselves is no scene object: no placeholders there
		UnityEngine.Object.DestroyImmediate(menuParty.activePlayer.gameObject);
		// The field is cleared after the destroy, so the menu keeps no reference to a destroyed
		// object.
		menuParty.activePlayer = null;
		// Each of these three fields already holds an object at this point. DestroyImmediate
		// removes it before MenuActivate wakes the menus.
		UnityEngine.Object.DestroyImmediate(menuSeason.selectedSeasonNode.gameObject);
		menuSeason.selectedSeasonNode = null;
		UnityEngine.Object.DestroyImmediate(menuSeason.selectedTeamNode.gameObject);
		menuSeason.selectedTeamNode = null;
		// Index 4 is ButtonRewards. Its definition is cleared after MenuFill, so it ends null, as
		// MenuGameModeButton created it.
		menuGameMode.menuButtonGameModes[4].gameModeDefinition = null;
		// Activation comes last, after the fill and the cleanup.
		MenuActivate();
	}

	// a scene root, kept inactive until the scene is complete, so no Awake runs on a half-built scene
	static GameObject MenuRoot(string name, params Type[] components)
	{
		if (menuRoots == null) {
			menuRoots = new List<GameObject>();
		}
		// The root is created inactive, with no parent, and is recorded for MenuFill and
		// MenuActivate.
		GameObject root = InactiveNode(name, components);
		menuRoots.Add(root);
		return root;
	}

	static void MenuFill()
	{
		// Roots are filled in creation order. A MenuRoot call must come first, since menuRoots is
		// null otherwise and the loop would throw.
		foreach (GameObject root in menuRoots) {
			Fill(root);
		}
	}

	static void MenuActivate()
	{
		// Roots are activated in creation order, so in the Menu scene MenuManager's components
		// wake before RewardManager and Canvas are active.
		foreach (GameObject root in menuRoots) {
			root.SetActive(true);
		}
		// Clearing the list ends the build; the next MenuRoot starts a new one.
		menuRoots = null;
	}

	// a prefab asset: built inactive, filled, then made an active template
	static T MenuPrefab<T>(string name, params Type[] components) where T : Component
	{
		// The object has no parent and gets T only after the listed components.
		return InactiveNode(name, components).AddComponent<T>();
	}

	// inactive before its components come, so none of them wakes yet
	static GameObject InactiveNode(string name, Type[] components)
	{
		// The object is created at the scene root, with no parent.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	static T MenuPrefabDone<T>(T c) where T : Component
	{
		// Fill and Prefab both run while the object is still inactive, and only the finished
		// template is activated. Prefab's result is ignored, and the same component c is returned.
		Fill(c.gameObject);
		Prefab(c);
		c.gameObject.SetActive(true);
		return c;
	}

	static Image MenuImage(string name, Transform parent)
	{
		return Node(name, parent, typeof(Image)).GetComponent<Image>();
	}

	static InputField MenuInput(string name, Transform parent, UnityAction onEndEdit)
	{
		// The InputField gets an Image beside it. onEndEdit passes the final text, which the
		// wrapper drops before calling the parameterless handler.
		InputField input = Node(name, parent, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		input.onEndEdit.AddPersistentListener(text => onEndEdit());
		return input;
	}

	static Slider MenuSlider(string name, Transform parent, UnityAction onValueChanged)
	{
		Slider slider = Node(name, parent, typeof(Slider)).GetComponent<Slider>();
		// The new value is dropped in the same way, so the handler reads slider.value itself.
		slider.onValueChanged.AddPersistentListener(value => onValueChanged());
		return slider;
	}

	static Camera MenuCamera(string name, Transform parent)
	{
		Camera camera = Node(name, parent, typeof(Camera)).GetComponent<Camera>();
		// Each camera gets its own 256 × 256 render texture with a 24-bit depth buffer, so it
		// renders into that texture instead of the screen.
		camera.targetTexture = new RenderTexture(256, 256, 24);
		return camera;
	}

	static GameEngineAnimatedCharacter MenuCharacter(string name, Transform parent)
	{
		GameEngineAnimatedCharacter character = Node(name, parent, typeof(GameEngineAnimatedCharacterMeshUVColorizer), typeof(GameEngineAnimatedCharacter)).GetComponent<GameEngineAnimatedCharacter>();
		// a column per part, a row per side
		character.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>().colorTexture = new Texture2D(4, 2);
		// the ragdoll bodies, each with its collider
		foreach (FieldInfo field in typeof(GameEngineAnimatedCharacter).GetFields()) {
			// GetFields() returns public fields, and each one of type Rigidbody gets a child named
			// after the field, with a capsule collider. For example, a public bodyPelvis becomes
			// the child "bodyPelvis". Unlike Character in the match scene, every body here sits
			// directly under the character, with no masses, joints, hands or feet.
			if (field.FieldType == typeof(Rigidbody)) {
				field.SetValue(character, Node(field.Name, character.transform, typeof(CapsuleCollider), typeof(Rigidbody)).GetComponent<Rigidbody>());
			}
		}
		return character;
	}

	static ChangeCharacterColor MenuChangeColor(string name, Transform parent, int side)
	{
		ChangeCharacterColor changeColor = Node(name, parent, typeof(ChangeCharacterColor)).GetComponent<ChangeCharacterColor>();
		// Side 0 is the left team and side 1 the right one.
		changeColor.side = side;
		MenuButton("ButtonNextColor", changeColor.transform, changeColor.OnNextColorClicked);
		return changeColor;
	}

	static GameEngineSnapScrollView MenuSnapScrollView(string name, Transform parent)
	{
		// Selectable is added to the view's own object. Content is a child RectTransform, which
		// the menus use as the parent of their nodes.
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
		// The button is parented under panelGameModes. A null gameMode skips the load and leaves
		// the definition null. Otherwise it is loaded from "GameModes/" plus the name, e.g.
		// "GameModes/GameModeSeason".
		MenuButtonGameMode button = Node(name, menuGameMode.panelGameModes, typeof(Image), typeof(Button), typeof(MenuButtonGameMode)).GetComponent<MenuButtonGameMode>();
		button.gameModeDefinition = gameMode == null ? null : Resources.Load<GameModeDefinition>("GameModes/" + gameMode);
		button.menu = menu;
		button.imageLocked = MenuImage("ImageLocked", button.transform);
		button.GetComponent<Button>().onClick.AddPersistentListener(button.OnClicked);
		return button;
	}

	static PartyModePlayer MenuPartyPlayer(MenuGameModePartyMode menu, int index)
	{
		// Node names carry the index, e.g. "PartyModePlayer2", while every label is simply
		// "Label". The PartyPlayer is created here, and its index matches the component's.
		PartyModePlayer p = Node("PartyModePlayer" + index, menu.panelOverview.transform, typeof(Image), typeof(PartyModePlayer)).GetComponent<PartyModePlayer>();
		p.index = index;
		p.player = new PartyPlayer();
		p.player.index = index;
		p.imageBackground = p.GetComponent<Image>();
		// index is this method's parameter, so each lambda keeps its own player's number.
		p.buttonState = MenuButton("ButtonState" + index, p.transform, () => menu.OnPlayerStateChanged(index));
		p.labelEnable = MenuText("Label", p.buttonState.transform);
		p.buttonNext = MenuButton("ButtonNext" + index, p.transform, () => menu.OnPlayerNextClicked(index));
		p.labelNext = MenuText("Label", p.buttonNext.transform);
		// The typed text is dropped as well, so OnNameChanged has to read inputName itself.
		p.inputName = Node("InputName" + index, p.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		p.inputName.onValueChanged.AddPersistentListener(text => p.OnNameChanged());
		p.canvasGroupContent = Node("Content" + index, p.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		// each count inside its trophy, which the menu hides with it
		p.imageTrophy = MenuImage("ImageTrophy" + index, p.transform);
		p.labelTrophy = MenuText("Label", p.imageTrophy.transform);
		p.imageTrophyLoser = MenuImage("ImageTrophyLoser" + index, p.transform);
		p.labelTrophyLoser = MenuText("Label", p.imageTrophyLoser.transform);
		// the round's markers, hidden until a round ends
		p.imageLoserRound = MenuImage("ImageLoserRound" + index, p.transform);
		p.imageWinnerRound = MenuImage("ImageWinnerRound" + index, p.transform);
		p.imageLoserRound.gameObject.SetActive(false);
		p.imageWinnerRound.gameObject.SetActive(false);
		return p;
	}

	// the menu scene's dialog and the match's tutorial dialog; in unscaled time, as it also opens over a paused match
	static T BuildDialogPrefab<T>() where T : Dialog
	{
		// The template is named after the type, such as "Dialog" or "DialogTutor". Its Canvas,
		// CanvasGroup and Animator are added while the object is still inactive.
		T dialog = MenuPrefab<T>(typeof(T).Name, typeof(Canvas), typeof(CanvasGroup), typeof(Animator));
		Animator animator = dialog.GetComponent<Animator>();
		// The controller is loaded from the MenuAnimator resource and cast; a resource of another
		// type would throw at the cast.
		animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("MenuAnimator");
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		// The three panel buttons share the "UISubmit" name, and the close button takes
		// "UICancel". For each panel button the dialog keeps its object, its image and its label.
		Button left = MenuButton("PanelButtonLeft", dialog.transform, dialog.OnLeftButtonClicked, "UISubmit");
		Button right = MenuButton("PanelButtonRight", dialog.transform, dialog.OnRightButtonClicked, "UISubmit");
		Button middle = MenuButton("PanelButtonMiddle", dialog.transform, dialog.OnMiddleButtonClicked, "UISubmit");
		dialog.panelButtonLeft = left.gameObject;
		dialog.panelButtonRight = right.gameObject;
		dialog.panelButtonMiddle = middle.gameObject;
		dialog.buttonImageLeft = left.image;
		dialog.buttonImageRight = right.image;
		dialog.buttonImageMiddle = middle.image;
		dialog.labelButtonLeft = MenuText("Label", left.transform);
		dialog.labelButtonRight = MenuText("Label", right.transform);
		dialog.labelButtonMiddle = MenuText("Label", middle.transform);
		MenuButton("ButtonClose", dialog.transform, dialog.OnCloseClicked, "UICancel");
		return MenuPrefabDone(dialog);
	}

	static PanelSeasonSmallPreviewNode BuildSeasonSmallPreviewPrefab()
	{
		PanelSeasonSmallPreviewNode node = MenuPrefab<PanelSeasonSmallPreviewNode>("PanelSeasonSmallPreviewNode", typeof(Image), typeof(Button));
		node.button = node.GetComponent<Button>();
		// The Button's target graphic is the Image on its own node.
		node.button.image = node.GetComponent<Image>();
		return MenuPrefabDone(node);
	}

	static PanelTeamNode BuildTeamNodePrefab()
	{
		PanelTeamNode node = MenuPrefab<PanelTeamNode>("PanelTeamNode");
		node.panelWatchVideo = MenuImage("PanelWatchVideo", node.transform);
		node.buttonWatchVideo = MenuButton("ButtonWatchVideo", node.panelWatchVideo.transform, node.OnWatchVideoClicked);
		node.panelTrophies = Node("PanelTrophies", node.transform, typeof(PanelTrophies)).GetComponent<PanelTrophies>();
		// The trophy list is an empty array rather than null.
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

	static NodeRewardItem BuildRewardItemPrefab(MenuReward menuReward)
	{
		NodeRewardItem node = MenuPrefab<NodeRewardItem>("NodeRewardItem");
		// Each reward item created from this template points back to the reward menu.
		node.rewardMenu = menuReward;
		node.buttonWatchVideo = MenuButton("ButtonWatchVideo", node.transform, node.OnWatchVideoClicked);
		node.labelWatchVideo = MenuText("Label", node.buttonWatchVideo.transform);
		node.buttonRewardOnOffState = MenuButton("ButtonRewardOnOffState", node.transform, node.OnRewardOnOffStateClicked);
		node.labelRewardOnOffState = MenuText("Label", node.buttonRewardOnOffState.transform);
		node.buttonForFocusNavigation = Node("ButtonForFocusNavigation", node.transform, typeof(Button)).GetComponent<Button>();
		node.sliderProgress = Node("SliderProgress", node.transform, typeof(Slider)).GetComponent<Slider>();
		// The slider runs from its default minimum to 100. With interactable off, it only shows
		// progress.
		node.sliderProgress.maxValue = 100;
		node.sliderProgress.interactable = false;
		return MenuPrefabDone(node);
	}
}
