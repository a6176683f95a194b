/*
 * Drives the match settings screen: it highlights the stored difficulty, running mode and match
 * length, shows live previews of both selected teams, and on Next saves the choices and moves on
 * to the party menu, side selection or the match itself. OnMenuOpen loads the current game mode's
 * options into the PlayerProfile singleton, picks a male or girl preview model for each side, and
 * points that side's ChangeCharacterColor at it. It also creates four render textures using the
 * size and format captured in Awake. Each option handler writes one profile field and calls
 * UpdateOptions to redraw the highlights. The render textures live from OnMenuOpen until
 * DestroyRenderTextures, which runs on Next and on close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏设置页
/// </summary>
public class MenuGameSettings : Menu
{
	
	// 游戏难度 - 简单
	public Image imageEasy;
	// 游戏难度 - 普通
	public Image imageMedium;
	// 游戏难度 - 困难
	public Image imageHard;
	// 游戏难度 - 专业
	public Image imagePro;

	// 单机 - 自动跑
	public Image imageAutomatic;
	// 单机 - 手动跑
	public Image imageManual;

	// 比赛时间 - 2 分钟
	public Image imageMatchTime2;
	// 比赛时间 - 4 分钟
	public Image imageMatchTime4;
	// 比赛时间 - 6 分钟
	public Image imageMatchTime6;
	// 比赛时间 - 8 分钟
	public Image imageMatchTime8;
	// 比赛时间 - 16 分钟
	public Image imageMatchTime16;

	// menu manager
	private MenuManagerMainScene menuManager;

	// 不可选的游戏设置按钮颜色
	public Color colorInactiveSettingsButton;
	// 可选的游戏设置按钮颜色
	public Color colorActiveSettingsButton;

	// game character preview left
	public GameObject characterPreviewLeft;
	// game character preview right
	public GameObject characterPreviewRight;

	// game character preview left girl
	public GameObject characterPreviewLeftGirl;
	// game character preview right girl
	public GameObject characterPreviewRightGirl;

	/// <summary>
	/// Models the left color changer is pointed at in OnMenuOpen; the girl one is used when
	/// selectedTeam1.isWoman is true.
	/// </summary>
	public GameEngineAnimatedCharacter animatedCharacterLeftGirl;
	public GameEngineAnimatedCharacter animatedCharacterLeft;

	/// <summary>
	/// Same pair for the right side, chosen by selectedTeam2.isWoman.
	/// </summary>
	public GameEngineAnimatedCharacter animatedCharacterRightGirl;
	public GameEngineAnimatedCharacter animatedCharacterRight;

	/// <summary>
	/// Color changers for each side: OnMenuOpen gives them a character, a team and a color index,
	/// and OnNextClicked reads their colorIndex back into the profile.
	/// </summary>
	public ChangeCharacterColor changeColorLeft;
	public ChangeCharacterColor changeColorRight;

	// camera for character preview left
	public Camera cameraCharacterPreviewLeft;
	// camera for character preview right
	public Camera cameraCharacterPreviewRight;

	// camera for character preview - girl - left
	public Camera cameraCharacterPreviewLeftGirl;
	// camera for character preview - girl - right
	public Camera cameraCharacterPreviewRightGirl;

	// raw image to render camera to for preview left
	public RawImage rawImageCharacterPreviewLeft;
	// raw image to render camera to for preview right
	public RawImage rawImageCharacterPreviewRight;

	// image to render the teams logo - left
	public Image imageLogoTeamLeft;
	// image to render the teams logo - right
	public Image imageLogoTeamRight;

	// loadin panel
	public Transform panelLoading;

	/// <summary>
	/// Texture settings are captured once in Awake from the left preview camera's scene texture and
	/// reused for every texture created in OnMenuOpen, so all four previews share one size, depth
	/// and format.
	/// </summary>
	private RenderTextureFormat renderTextureFormat;
	private int renderTextureDepth;
	private int renderTextureWidth;
	private int renderTextureHeight;

	// optinos label
	public Text labelConfigure;

/// <summary>
/// Next target when the selected game mode is in party mode.
/// </summary>
public Menu menuGameModePartyMode;
	/// <summary>
	/// Next target for single player when two or more controllers are connected.
	/// </summary>
	public Menu menuSelectSide;
	
	/// <summary>
	/// Given initial focus in OnMenuOpened, but only while it is interactable.
	/// </summary>
	public Button buttonNext;
	/// <summary>
	/// Row holding the automatic/manual running choice; OnMenuOpen hides it when the build has no
	/// touch support.
	/// </summary>
	public Transform settingRunning;

	/// <summary>
	/// awake
	/// </summary>
	public override void Awake()
	{
		// The left preview camera must already have a target texture assigned in the scene here,
		// since its settings are read below.
		base.Awake();

		// get menu manager
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManagerMainScene>();

		// RenderTexture settings
		renderTextureFormat = cameraCharacterPreviewLeft.targetTexture.format;
		renderTextureDepth = cameraCharacterPreviewLeft.targetTexture.depth;
		renderTextureWidth = cameraCharacterPreviewLeft.targetTexture.width;
		renderTextureHeight = cameraCharacterPreviewLeft.targetTexture.height;
	}

	/// <summary>
	/// on menu open
	/// </summary>
	public override void OnMenuOpen()
	{
		// Party mode adds the 2-minute match length (time index 4) and the longer label; otherwise
		// that option is hidden.
		if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.partyMode) {
			// 切换Label文案
			labelConfigure.text = "配置模式";
			// 显示 2分钟
			imageMatchTime2.gameObject.SetActive(true);
		} else {
			// 隐藏 2分钟
			imageMatchTime2.gameObject.SetActive(false);
			// 切换Label文案
			labelConfigure.text = "配置";
		}

		panelLoading.gameObject.SetActive(false);

		// 当前设备是否支持 自动跑, 手动跑
		if (GameEngine.buildConfiguration.touchSupported == false) {
			// 自动跑 || 手动跑选项, 隐藏
			settingRunning.gameObject.SetActive(false);
		}

		// call base
		base.OnMenuOpen();

		// Stored options for the selected game mode are loaded first, so UpdateOptions below
		// highlights them and not values left over from another mode.
		GameEngineSingleton<PlayerProfile>.Instance.LoadGameOptionsForCurrentGameMode();

		// update options
		UpdateOptions();
			
		// The team's isWoman flag decides which preview model is active and which animated
		// character the left color changer recolors; selectedTeam1 must already be set, as its
		// flag is read directly.
		if (GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.isWoman) {
	
			// show girl preview 
			characterPreviewLeftGirl.gameObject.SetActive(true);
			// hide man preview 
			characterPreviewLeft.gameObject.SetActive(false);
			// change color left
			changeColorLeft.character = animatedCharacterLeftGirl;
		} else {
			// hide girl preview 
			characterPreviewLeftGirl.gameObject.SetActive(false);
			characterPreviewLeft.gameObject.SetActive(true);
			// change color left
			changeColorLeft.character = animatedCharacterLeft;
		}
			
		// 设置右边队伍展示
		if (GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.isWoman) {
			// show girl preview
			characterPreviewRightGirl.gameObject.SetActive(true);
			// hide man preview
			characterPreviewRight.gameObject.SetActive(false);
			// change color right
			changeColorRight.character = animatedCharacterRightGirl;
		} else {
			characterPreviewRightGirl.gameObject.SetActive(false);
			characterPreviewRight.gameObject.SetActive(true);
			// change color right
			changeColorRight.character = animatedCharacterRight;
		}
		
		// 设置team定义
		changeColorLeft.teamDefinition = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1;
		// Team definitions are assigned before any SetColor call, so the colors applied come from
		// the selected teams.
		changeColorRight.teamDefinition = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2;

		// 设置颜色
		changeColorLeft.SetColor(0);
		// Both sides get color 0 here; the saved indices are applied at the end of this method,
		// once any clash has been resolved.
		changeColorRight.SetColor(0);
		
		// side logo left

		if (GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 == null || GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.logo == null) {
			// hide logo left
			imageLogoTeamLeft.gameObject.SetActive(false);
		} else {
			// show logo left
			imageLogoTeamLeft.gameObject.SetActive(true);
			// change logo left
			imageLogoTeamLeft.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.logo;
		}

		// side logo right
		if (GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 == null || GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.logo == null) {
			// hide logo right
			imageLogoTeamRight.gameObject.SetActive(false);
		} else {
			// show logo right
			imageLogoTeamRight.gameObject.SetActive(true);
			// change logo right
			imageLogoTeamRight.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.logo;
		}

		// render texture
		cameraCharacterPreviewLeft.targetTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, renderTextureDepth, renderTextureFormat);
		// New textures are made on every open because DestroyRenderTextures releases and destroys
		// them on close and on Next; Create allocates each one right away.
		cameraCharacterPreviewLeft.targetTexture.Create();

		cameraCharacterPreviewRight.targetTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, renderTextureDepth, renderTextureFormat);
		cameraCharacterPreviewRight.targetTexture.Create();

		cameraCharacterPreviewLeftGirl.targetTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, renderTextureDepth, renderTextureFormat);
		cameraCharacterPreviewLeftGirl.targetTexture.Create();

		cameraCharacterPreviewRightGirl.targetTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, renderTextureDepth, renderTextureFormat);
		cameraCharacterPreviewRightGirl.targetTexture.Create();

		
		// Each raw image shows the texture of the camera that matches the active preview model, so
		// a woman's team is shown through the girl camera.
		if (GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.isWoman) {
			rawImageCharacterPreviewLeft.texture = cameraCharacterPreviewLeftGirl.targetTexture;
		} else {
			rawImageCharacterPreviewLeft.texture = cameraCharacterPreviewLeft.targetTexture;
		}

		if (GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.isWoman) {
			rawImageCharacterPreviewRight.texture = cameraCharacterPreviewRightGirl.targetTexture;
		} else {
			rawImageCharacterPreviewRight.texture = cameraCharacterPreviewRight.targetTexture;
		}
		// When both sides use the same team and the same color index, the right side is moved to a
		// different index so the two previews differ. For example, teamColors {0,0} becomes {0,1},
		// {1,1} becomes {1,0}, and {3,3} becomes {3,1}.
		if (changeColorLeft.teamDefinition == changeColorRight.teamDefinition && GameEngineSingleton<PlayerProfile>.Instance.teamColors[0] == GameEngineSingleton<PlayerProfile>.Instance.teamColors[1]) {
			GameEngineSingleton<PlayerProfile>.Instance.teamColors[1] = GameEngineSingleton<PlayerProfile>.Instance.teamColors[1] != 1 ? 1 : 0;
		}

		// left
		changeColorLeft.colorIndex = GameEngineSingleton<PlayerProfile>.Instance.teamColors[0];
		// right
		changeColorRight.colorIndex = GameEngineSingleton<PlayerProfile>.Instance.teamColors[1];

		// left
		changeColorLeft.SetColor(GameEngineSingleton<PlayerProfile>.Instance.teamColors[0]);
		// right
		changeColorRight.SetColor(GameEngineSingleton<PlayerProfile>.Instance.teamColors[1]);
	}
	
	/// <summary>
	/// on menu opened
	/// </summary>
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();

		// check if button is interactable
		if (buttonNext.interactable) {
			// set next button to initial selected
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
	}

	/// <summary>
	/// destroy render textures
	/// </summary>
	public void DestroyRenderTextures()
	{
		// check if render texture was set
		if (cameraCharacterPreviewLeft.targetTexture != null) {
			// get ref
			RenderTexture rtLeft = cameraCharacterPreviewLeft.targetTexture;
			// All four references are taken before anything is detached; checking only the left
			// camera above relies on the four textures always being created and cleared together.
			RenderTexture rtRight = cameraCharacterPreviewRight.targetTexture;

			RenderTexture rtLeftGirl = cameraCharacterPreviewLeftGirl.targetTexture;
			RenderTexture rtRightGirl = cameraCharacterPreviewRightGirl.targetTexture;


			// The cameras are detached before their textures are released and destroyed, so no
			// camera is left rendering into a destroyed texture.
			cameraCharacterPreviewLeft.targetTexture = null;
			cameraCharacterPreviewRight.targetTexture = null;

			cameraCharacterPreviewLeftGirl.targetTexture = null;
			cameraCharacterPreviewRightGirl.targetTexture = null;

			// release and destroy
			rtLeft.Release();
			// Release frees the texture's GPU memory and Destroy removes the texture object
			// itself.
			Destroy(rtLeft);

			rtRight.Release();
			Destroy(rtRight);

			rtLeftGirl.Release();
			Destroy(rtLeftGirl);

			rtRightGirl.Release();
			Destroy(rtRightGirl);



			// set not set
			cameraCharacterPreviewLeft.targetTexture = null;
			cameraCharacterPreviewRight.targetTexture = null;

			cameraCharacterPreviewLeftGirl.targetTexture = null;
			cameraCharacterPreviewRightGirl.targetTexture = null;
		}
	}

	/// <summary>
	/// on menu closed
	/// </summary>
	public override void OnMenuClosed()
	{
		// call base
		base.OnMenuClosed();

		// hide character preview left
		characterPreviewLeft.gameObject.SetActive(false);
		// hide character preview right
		characterPreviewRight.gameObject.SetActive(false);

		// hide girl preview left
		characterPreviewLeftGirl.gameObject.SetActive(false);
		// hide girl preview right
		characterPreviewRightGirl.gameObject.SetActive(false);

		// destroy render textures
		DestroyRenderTextures();
	}

	/// <summary>
	/// update options
	/// </summary>
	public void UpdateOptions()
	{
		// All eleven buttons are reset to the inactive color first, so after the checks below at
		// most one button per group shows the active color.
		imageEasy.color = colorInactiveSettingsButton;
		imageMedium.color = colorInactiveSettingsButton;
		imageHard.color = colorInactiveSettingsButton;
		imagePro.color = colorInactiveSettingsButton;
		imageAutomatic.color = colorInactiveSettingsButton;
		imageManual.color = colorInactiveSettingsButton;
		imageMatchTime4.color = colorInactiveSettingsButton;
		imageMatchTime6.color = colorInactiveSettingsButton;
		imageMatchTime8.color = colorInactiveSettingsButton;
		imageMatchTime16.color = colorInactiveSettingsButton;
		imageMatchTime2.color = colorInactiveSettingsButton;

		// automatic
		if (GameEngineSingleton<PlayerProfile>.Instance.autoRun) {
			imageAutomatic.color = colorActiveSettingsButton;
		} else {
			imageManual.color = colorActiveSettingsButton;
		}

		
		// level
		if (GameEngineSingleton<PlayerProfile>.Instance.level == 0) {
			// Levels 0 to 3 map to easy, medium, hard and pro; any other value leaves all four
			// inactive.
			imageEasy.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.level == 1) {
			imageMedium.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.level == 2) {
			imageHard.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.level == 3) {
			imagePro.color = colorActiveSettingsButton;
		}

		// time
		if (GameEngineSingleton<PlayerProfile>.Instance.time == 0) {
			// time is an index, not minutes: 0 to 3 select 4, 6, 8 and 16 minutes, and 4 selects 2
			// minutes, the option shown only in party mode; any other value highlights nothing.
			imageMatchTime4.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.time == 1) {
			imageMatchTime6.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.time == 2) {
			imageMatchTime8.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.time == 3) {
			imageMatchTime16.color = colorActiveSettingsButton;
		} else if (GameEngineSingleton<PlayerProfile>.Instance.time == 4) {
			imageMatchTime2.color = colorActiveSettingsButton;
		}
	}

	/// <summary>
	/// on running arrow button clicked
	/// </summary>
	public void OnRunningChanged(bool isAutomatic)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// The choice is only written into the profile here; the options are saved only through
		// SaveGameOptionsForCurrentGameMode in OnNextClicked.
		GameEngineSingleton<PlayerProfile>.Instance.autoRun = isAutomatic;

		// update options
		UpdateOptions();
	}

	/// <summary>
	/// on difficulty arrow button clicked
	/// </summary>
	public void OnDifficultyChanged(int difficulty)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// No range check is made, so a value outside 0 to 3 is stored as given and leaves every
		// difficulty button unhighlighted.
		GameEngineSingleton<PlayerProfile>.Instance.level = difficulty;

		// update options
		UpdateOptions();
	}

	/// <summary>
	/// on match time arrow button clicked
	/// </summary>
	public void OnMatchTimeChanged(int time)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Likewise unchecked: only 0 to 4 light a match-time button.
		GameEngineSingleton<PlayerProfile>.Instance.time = time;

		// update options
		UpdateOptions();
	}

	/// <summary>
	/// on next
	/// </summary>
	public void OnNextClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
			
		// 取左右队伍的颜色
		GameEngineSingleton<PlayerProfile>.Instance.teamColors[0] = changeColorLeft.colorIndex;
		// The color indices chosen on the color changers are copied back into the profile before
		// SaveGameOptionsForCurrentGameMode runs.
		GameEngineSingleton<PlayerProfile>.Instance.teamColors[1] = changeColorRight.colorIndex;
		GameEngineSingleton<PlayerProfile>.Instance.SaveGameOptionsForCurrentGameMode();

		// destroy render textures
		DestroyRenderTextures();

		// Party mode goes on to its own menu and leaves the profile's player setup as it is;
		// otherwise a one-player setup is written before moving on.
		if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.partyMode) {   //点击下一步 如果游戏模式的类型是“party mode”
			menuManager.ShowMenu(menuGameModePartyMode, true, -1f);
		} else { 
			// update start menu for 1 player
			GameEngineSingleton<PlayerProfile>.Instance.players = 1;
			// Only slot 0 joins Team1; the other three slots are set to NotSet so no earlier
			// multiplayer assignment remains.
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[0] = Game.Team.Team1;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[1] = Game.Team.NotSet;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[2] = Game.Team.NotSet;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[3] = Game.Team.NotSet;
			// demo is cleared because LoadDemo in MenuMain sets it to true.
			GameEngineSingleton<PlayerProfile>.Instance.demo = false;

			// check game mode
			if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.gameMode == Game.GameMode.SinglePlayer && GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2) {

				// show next menu
				menuManager.ShowMenu(menuSelectSide, true, -1f);

			} else {
				Debug.Log("模式 = " + menuManager.CurrentMenu);
				
				
				// start the game
				menuManager.StartGame(menuManager.CurrentMenu);

			}


			// Tracking is keyed on the game mode's name: each mode sends its count event on every
			// start, plus a second event only the first time, gated by a PlayerPrefs flag that
			// reads 0 until it is set to 1. Quick game uses "QuitGame" as its flag key, while the
			// other modes reuse their count event's name. This runs after ShowMenu or StartGame
			// has already been called.
			if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.name == "GameModeQuickGame") //埋点快速比赛
			{
				UnityCallSDK.U3dCallSDKGameProgress("QuitGameNum", null, null, null, null);
				Debug.Log("执行快速开始埋点 =QuitGameNum");
				if (PlayerPrefs.GetInt("QuitGame") == 0)
				{
					PlayerPrefs.SetInt("QuitGame", 1);
					UnityCallSDK.U3dCallSDKGameProgress("QuitGame", null, null, null, null);
				}
			}
			else if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.name == "GameModeCup") //埋点冠军赛
			{
				UnityCallSDK.U3dCallSDKGameProgress("cupNum", null, null, null, null);
				Debug.Log("执行冠军赛埋点 =cupNum");
				if (PlayerPrefs.GetInt("cupNum") == 0)
				{
					PlayerPrefs.SetInt("cupNum", 1);
					UnityCallSDK.U3dCallSDKGameProgress("cup", null, null, null, null);
				}
			}
			else if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.name == "GameModeSeason") //埋点连赛模式
			{
				UnityCallSDK.U3dCallSDKGameProgress("liansaiNum", null, null, null, null);
				Debug.Log("执行冠军赛埋点 =liansaiNum");
				if (PlayerPrefs.GetInt("liansaiNum") == 0)
				{
					PlayerPrefs.SetInt("liansaiNum", 1);
					UnityCallSDK.U3dCallSDKGameProgress("liansai", null, null, null, null);
				}
			}
			else if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.name == "GameModeWBCBL") //埋点新赛制
			{
				UnityCallSDK.U3dCallSDKGameProgress("NZLSNum", null, null, null, null);
				Debug.Log("执行冠军赛埋点 =NZLSNum");
				if (PlayerPrefs.GetInt("NZLSNum") == 0)
				{
					PlayerPrefs.SetInt("NZLSNum", 1);
					UnityCallSDK.U3dCallSDKGameProgress("NZLS", null, null, null, null);
				}
			}
			

			// When UnityCallSDK.timeDone is set, the banner is closed, its id set to "126", and it
			// is reopened.
			if (UnityCallSDK.timeDone)  //开局后关闭banner
			{
				SingleData<UnityCallSDK>.Instance.CloseBanner();
				SingleData<UnityCallSDK>.Instance.banner = "126";
				SingleData<UnityCallSDK>.Instance.OpenBanner();
			}
		}
	}

	/// <summary>
	/// on back
	/// </summary>
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		menuManager.BackMenu();
	}

	/// <summary>
	/// on options clicked
	/// </summary>
	public void OnOptionsClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
	}

}
