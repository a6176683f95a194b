/*
 * Main first-level menu. Awake initializes the engine and patch singletons, starts the background
 * music and hides buttons the build does not support. Each time the menu is shown it refreshes the
 * sound icons, and when the profile names a menu in returnToMenuAfterGame it jumps straight to
 * that menu and deactivates itself. Its buttons open the game mode menu or the more-games menu,
 * toggle all audio, or start a demo match with random teams through MenuManagerMainScene. OnEnable
 * and OnDisable send fixed codes through UnityCallSDK.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 菜单主界面 - 一级界面
/// </summary>
public class MenuMain : Menu
{
	
	// dialog prefab
	public Dialog prefabDialog;

	// 开关声音
	public Image imageSoundOn;
	public Image imageSoundOff;


	public GameEngineMoreGamesMenu menuMoreGames;
	public MenuGameMode menuGameMode;

	// menu manager
	private MenuManagerMainScene menuManager;

	// background
	public Background background;

	// back to menus
	public Menu[] backToMenus;
	/// <summary>
	/// Becomes false after the first OnMenuShow, so background.ShowNormal is skipped only on that
	/// first show.
	/// </summary>
	private bool firstShow = true;


	// play
	public Button buttonPlay;
	// more games
	public Button buttonMoreGames;
	// audio
	public Button buttonAudio;


	// Quit Dialog
	public bool quitDialogOpen = false;

	/// <summary>
	/// awake
	/// </summary>
	public override void Awake()
	{
		// init game engine
		GameEngineSingleton<GameEngine>.Initialize();

		// init game engine patch
		GameEngineSingleton<GameEnginePatch>.Initialize();

		// call base
		base.Awake();

		// get main menu
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManagerMainScene>();

		// 播放声音
		GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
		GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.volume = 1f;

		// show background main
		background.backgroundMain.gameObject.SetActive(true);
		// hide background
		background.background.gameObject.SetActive(false);

		// check if more games is supported
		if (GameEngine.buildConfiguration.moreGamesSupported == false || GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV()) {
			// hide more games
			buttonMoreGames.gameObject.SetActive(false);
		}

		// check if audio setting is supported
		if (GameEngine.buildConfiguration.audioSettingSupported == false) {
			// hide audio setting
			buttonAudio.gameObject.SetActive(false);
		}

		
	}
	


	/// <summary>
	/// on menu show
	/// </summary>
	public override void OnMenuShow()
	{
		// check if we should show blurred
		if (firstShow == false) {
			background.ShowNormal();
		}
		firstShow = false;

		base.OnMenuShow();


		// update options
		UpdateOptions();

		// return to menu after game
		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile>.Instance;
		// A null value also passes this check; it matches no menu name and is simply reset to null
		// below.
		if (playerProfile.returnToMenuAfterGame != string.Empty) {
			// find it  
			for (int i = 0; i < backToMenus.Length; i++) {
				// compare name
				if (backToMenus[i].name == playerProfile.returnToMenuAfterGame) {
					// reset it off
					playerProfile.returnToMenuAfterGame = null;
					// back to the menu
					background.backgroundMain.gameObject.SetActive(false);
					background.background.gameObject.SetActive(true);
					// The field was cleared above, so the jump happens once; deactivating this
					// object afterwards also fires OnDisable.
					menuManager.ShowMenu(backToMenus[i], true, -1);
					// need to disable main
					gameObject.SetActive(false);
					// break out
					return;
				}
			}
			// reset it off
			playerProfile.returnToMenuAfterGame = null;
		}
		
	}
	private void ShowRewardsHint()
	{
		DialogMgr._Instance.ShowDialog("进入奖励界面解锁更多模式", 5);
	}
	/// <summary>
	/// on menu closed
	/// </summary>
	public override void OnMenuClosed()
	{
		// call base
		base.OnMenuClosed();

		// show background blurred
		background.ShowBlurred();
	}

	/// <summary>
	/// on menu open
	/// </summary>
	public override void OnMenuOpen()
	{
		// call base
		base.OnMenuOpen();
	}

	/// <summary>
	/// on menu opened
	/// </summary>
	public override void OnMenuOpened()
	{
		// call base
		base.OnMenuOpened();

		// The latest version for this platform is read from the patch plist and falls back to the
		// running version, so a missing entry compares as equal; CompareTo returns -1 when the
		// running version is older, and a string System.Version cannot parse throws here.
		System.Version latestAppVersion = new System.Version(GameEngineSingleton<GameEnginePatch>.Instance.plist.getString("Global/LatestVersion_" + GameEngineSingleton<GameEngineDevice>.Instance.platformReadableName, GameEngine.buildConfiguration.gameVersion));
		System.Version runningAppVersion = new System.Version(GameEngine.buildConfiguration.gameVersion);
		if (runningAppVersion.CompareTo(latestAppVersion) == -1) {
		}
	
	}

	/// <summary>
	/// on download new version
	/// </summary>
	public void OnDownloadNewVersion()
	{
		// click sound
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// download new version
		string appStoreURL = GameEngine.buildConfiguration.appStoreURL;
		// A null or empty store URL makes the button do nothing.
		if (appStoreURL == null || appStoreURL == string.Empty) {
			return;
		}

		Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(appStoreURL));
	}


	/// <summary>
	/// update options
	/// </summary>
	public void UpdateOptions()
	{
		// audio
		imageSoundOn.enabled = !GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio;
		// Exactly one of the two icons is enabled, mirroring muteAllAudio.
		imageSoundOff.enabled = GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio;
	}

	/// <summary>
	/// on more games clicked
	/// </summary>
	public void OnMoreGamesClicked()
	{
		// click
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		menuManager.PushMenu(menuMoreGames);
	}

	/// <summary>
	/// on audio clicked
	/// </summary>
	public void OnAudioClicked()
	{
		// click
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// mute audio
		GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio = !GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio;

		// refresh UI
		UpdateOptions();

		// 关闭声音
		if (GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio) {
			// stop background
			GameEngineSingleton<GameEngineAudio>.Instance.StopBackgroundMusic();
		} 
		else {
			// start background
			GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
		}
	}

	/// <summary>
	/// on play clicked
	/// </summary>
	public void OnPlayClicked()
	{
		// button click sound
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// show menu
		menuManager.ShowMenu(menuGameMode, true, -1);

		// Sends code "101" with no arguments, then main-screen tracking: "mainNum" on every click
		// and "main" only the first time, gated by the "main" PlayerPrefs flag that reads 0 until
		// it is set.
		UnityCallSDK.U3dCallSDK("101", new object[0]);

		UnityCallSDK.U3dCallSDKGameProgress("mainNum", null, null, null, null);   //埋点主界面
		Debug.Log("执行主界面埋点 =mainNum");
		if(PlayerPrefs.GetInt("main") == 0)
        {
			PlayerPrefs.SetInt("main", 1);
			UnityCallSDK.U3dCallSDKGameProgress("main", null, null, null, null);
		}
	
	}

	/// <summary>
	/// show demo
	/// </summary>
	public void LoadDemo()
	{
		// click
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// get player profile
		PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile>.Instance;

		// set game mode to single player
		playerProfile.selectedGameModeDefinition = playerProfile.gameModeDefinitions.Find(x => x.name.Contains("QuickGame"));

		// set teams
		playerProfile.selectedTeam1 = playerProfile.teamDefinitions[Random.Range(0, playerProfile.teamDefinitions.Count)];
		// The two picks are independent, so both sides can get the same team; the int overload of
		// Random.Range excludes its upper bound, giving indices 0 to Count - 1.
		playerProfile.selectedTeam2 = playerProfile.teamDefinitions[Random.Range(0, playerProfile.teamDefinitions.Count)];

		// set colors
		playerProfile.teamColors[0] = 0;
		// Different color indices keep the two sides apart even when the teams match.
		playerProfile.teamColors[1] = 1;

		// set level
		playerProfile.level = 2;

		// set no players
		playerProfile.players = 0;
		// No player is assigned to any team, and demo is set to true below.
		playerProfile.playersTeam[0] = Game.Team.NotSet;
		playerProfile.playersTeam[1] = Game.Team.NotSet;
		playerProfile.playersTeam[2] = Game.Team.NotSet;
		playerProfile.playersTeam[3] = Game.Team.NotSet;

		// set it to a demo game
		playerProfile.demo = true;

		// not auto run
		playerProfile.autoRun = false;

		// reset return to menu
		playerProfile.returnToMenuAfterGame = string.Empty;

		// start game
		menuManager.StartGame(this);
	}

	/// <summary>
	/// on back clicked
	/// </summary>
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
	}


	void OnEnable()
	{
		// Codes "904" and "905" are sent whenever this object is enabled or disabled, including
		// the deactivation in OnMenuShow.
		UnityCallSDK.U3dCallSDK("904");
	}

	void OnDisable()
	{
		UnityCallSDK.U3dCallSDK("905");
	}


	/// <summary>
	/// 弹出询问是否退出游戏的对话框
	/// </summary>
	public void OnAskQuit()
	{
	  
	}

	/// <summary>
	/// 退出当前应用并返回桌面
	/// </summary>
	public void OnQuit()
	{
		// The flag is cleared before Application.Quit, which is ignored when running in the Unity
		// editor.
		quitDialogOpen = false;
		Application.Quit();
	}
 
	/// <summary>
	/// 取消退出当前应用程序
	/// </summary>
	public void OnQuitCancel()
	{
		quitDialogOpen = false;
	}
}
