/*
 * Drives the Menu scene with the MenuSceneTest helpers. StartMenu loads it, Click presses a button
 * by menu and path, Current is the top menu, and Get, TopDialog, Restart and WaitForScene cover
 * the rest. The tests check the audio, quality, ads and storage singletons, the Plist and
 * PlayerPrefs stores, and the sdk.calls and sdk.progress lists that record what the menus report.
 * Settings meant to last are checked after Restart, which reloads the menu from what was stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Main menu, header and options.
public class MenuSceneMainTests : MenuSceneTest
{
	[Fact]
	public void StartUpShowsMainMenuWithMusicAndSoundState()
	{
		StartMenu();

		MenuMain menuMain = Assert.IsType<MenuMain>(Current);
		// On start-up the main menu plays the background music, shows the sound-on icon and uses
		// the main background instead of the generic one.
		Assert.True(GameEngineSingleton<GameEngineAudio>.Instance.IsBackgroundMusicPlaying());
		Assert.True(menuMain.imageSoundOn.enabled);
		Assert.False(menuMain.imageSoundOff.enabled);
		Assert.True(menuMain.background.backgroundMain.gameObject.activeSelf);
		Assert.False(menuMain.background.background.gameObject.activeSelf);
		Assert.Contains("904", sdk.calls);
	}

	[Fact]
	public void SoundOnOffFromMainMenuAndOptionsIsKeptAfterRestart()
	{
		StartMenu();
		GameEngineAudio audio = GameEngineSingleton<GameEngineAudio>.Instance;

		// The main menu's audio button sets muteAllAudio. That also stops the background music and
		// swaps the on and off icons.
		Click("MenuMain", "ButtonAudio");
		MenuMain menuMain = Get<MenuMain>("MenuMain");
		Assert.True(audio.muteAllAudio);
		Assert.False(audio.IsBackgroundMusicPlaying());
		Assert.True(menuMain.imageSoundOff.enabled);
		Assert.False(menuMain.imageSoundOn.enabled);

		Click("MenuHeader", "ButtonOptions");
		MenuOptions options = Assert.IsType<MenuOptions>(Current);
		// The options menu opens showing the current mute state: the off button gets the active
		// colour.
		Assert.Equal(options.colorActiveSettingsButton, options.imageSoundOff.color);
		Click("MenuOptions", "ButtonSoundOn");
		Assert.False(audio.muteAllAudio);
		Assert.True(audio.IsBackgroundMusicPlaying());
		Assert.Equal(options.colorActiveSettingsButton, options.imageSoundOn.color);
		Assert.Equal(options.colorInactiveSettingsButton, options.imageSoundOff.color);
		// The state is left muted on purpose, so the restart has to prove that muting was kept.
		Click("MenuOptions", "ButtonSoundOff");
		Assert.True(audio.muteAllAudio);
		Click("MenuOptions", "ButtonBack");
		Assert.IsType<MenuMain>(Current);

		// the flag lives in the storage, written when the app quits
		Application.Quit();
		Restart();

		Assert.True(GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio);
		Assert.False(GameEngineSingleton<GameEngineAudio>.Instance.IsBackgroundMusicPlaying());
		Assert.True(Get<MenuMain>("MenuMain").imageSoundOff.enabled);
	}

	[Fact]
	public void QualityLevelIsShownAndKeptAfterRestart()
	{
		StartMenu();
		Click("MenuHeader", "ButtonOptions");
		MenuOptions options = Get<MenuOptions>("MenuOptions");

		// Quality Low and High are single clicks. High maps to Unity quality level 2, and only the
		// chosen button gets the active colour.
		Click("MenuOptions", "ButtonQualityLow");
		Assert.Equal(GameEngineQuality.QualityLevel.Low, GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum());
		Assert.Equal(options.colorActiveSettingsButton, options.imageQualityLow.color);
		Click("MenuOptions", "ButtonQualityHigh");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(options.colorActiveSettingsButton, options.imageQualityHigh.color);
		Assert.Equal(options.colorInactiveSettingsButton, options.imageQualityLow.color);

		// After Restart the options still mark High, so the quality level was stored.
		Restart();
		Click("MenuHeader", "ButtonOptions");
		options = Get<MenuOptions>("MenuOptions");
		Assert.Equal(options.colorActiveSettingsButton, options.imageQualityHigh.color);
		Assert.Equal(options.colorInactiveSettingsButton, options.imageQualityMedium.color);
	}

	[Fact]
	public void ResetGameProgressAsksThenClearsStorageAndReloadsThroughLoading()
	{
		StartMenu();
		// GamesPlayed 7 is saved first, so the reset has stored progress to clear.
		Plist.setInt("GamesPlayed", 7);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		Click("MenuHeader", "ButtonOptions");

		Click("MenuOptions", "ButtonResetGameProgress");
		Dialog ask = TopDialog();
		Assert.Equal("重置游戏进度", ask.labelHeader.text);
		// While the confirm dialog is open the options menu cannot be used. Confirming with the
		// right button swaps the dialog for a wait message.
		Assert.False(Get<MenuOptions>("MenuOptions").GetComponent<CanvasGroup>().interactable);
		Click(ask.panelButtonRight);
		Assert.Equal("请稍候...", TopDialog().labelTitle.text);

		// The reset passes through the Loading scene and comes back to Menu, after which
		// GamesPlayed reads 0.
		WaitForScene("Loading", 6);
		WaitForScene("Menu", 1);
		Engine.RunUntilIdle();
		Assert.IsType<MenuMain>(Current);
		Assert.Equal(0, Plist.getInt("GamesPlayed", 0));
	}

	[Fact]
	public void RestorePurchasesUnlocksOnlyWhatTheStoreOwns()
	{
		StartMenu();
		GameModeDefinition party = Mode("GameModePartyMode");
		Click("MenuHeader", "ButtonOptions");

		// With nothing owned in the store, restore keeps the party mode locked. The same click
		// after marking the first in-app product owned unlocks it. AppStore.Reset comes before the
		// assert so the owned mark is cleared even though the check runs afterwards.
		Click("MenuOptions", "ButtonRestorePurchases");
		Assert.False(party.unlocked);

		AppStore.MarkOwned(GameEngine.buildConfiguration.inAppProducts[0].identifier);
		Click("MenuOptions", "ButtonRestorePurchases");
		AppStore.Reset();
		Assert.True(party.unlocked);
	}

	[Fact]
	public void TheHeaderShowsOnlyOnTheMainMenuSoOptionsLeadsBack()
	{
		StartMenu();
		Click("MenuHeader", "ButtonOptions");
		// GameObject.Find returns only active objects, so null means the header is hidden.
		Assert.True(GameObject.Find("MenuHeader") == null);
		Click("MenuOptions", "ButtonBack");
		OpenGameModes();
		Assert.True(GameObject.Find("MenuHeader") == null);
	}

	[Fact]
	public void BecomeProDialogDisablesAdsOnYes()
	{
		StartMenu();

		Click("MenuHeader", "ButtonNoAds");
		Dialog dialog = TopDialog();
		// The offer dialog uses the left and right buttons and hides the middle one. The right
		// button accepts, turns off ads for good and destroys the dialog.
		Assert.Equal("成为职业选手", dialog.labelHeader.text);
		Assert.Contains("立即解锁所有奖励", dialog.labelTitle.text);
		Assert.True(dialog.panelButtonLeft.activeSelf);
		Assert.False(dialog.panelButtonMiddle.activeSelf);
		Click(dialog.panelButtonRight);

		Assert.True(GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently);
		Assert.IsType<MenuMain>(Current);
		Assert.True(dialog == null);
	}

	[Fact]
	public void PlayShowsGameModesAndTheTutorialHintOnce()
	{
		// With the tutorial state GameModeTut, the first visit to the game modes shows the unlock
		// hint once and moves the state on to GameplayTut.
		PlayerPrefs.SetInt("Tutorial", (int)TutorialState.GameModeTut);
		StartMenu();

		OpenGameModes();
		MenuGameMode menu = Get<MenuGameMode>("MenuGameMode");
		Assert.Equal(menu.audioClipStandard, GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip);
		Assert.True(Get<DialogMgr>("DialogMgr").panelDialog.gameObject.activeSelf);
		Assert.Equal("进入奖励界面解锁更多模式", DialogMgr._Instance.labelText.text);
		Assert.Equal((int)TutorialState.GameplayTut, PlayerPrefs.GetInt("Tutorial"));
		Assert.Contains("101", sdk.calls);
		// The first visit reports mainNum and main. A later visit adds only mainNum and shows no
		// hint.
		Assert.Equal(new[] { "mainNum", "main" }, sdk.progress);
		Assert.True(Get<Background>("Background").background.gameObject.activeSelf);

		// the locked party mode stays put
		Assert.True(menu.menuButtonGameModes[2].imageLocked.gameObject.activeSelf);
		Assert.False(menu.menuButtonGameModes[0].imageLocked.gameObject.activeSelf);
		Click("MenuGameMode", "PanelGameModes/ButtonPartyMode");
		Assert.IsType<MenuGameMode>(Current);

		// The hint panel closes by itself within five seconds.
		Engine.RunSeconds(5);
		Assert.False(DialogMgr._Instance.panelDialog.gameObject.activeSelf);
		Click("MenuGameMode", "ButtonBack");
		Assert.IsType<MenuMain>(Current);
		Assert.True(Get<Background>("Background").backgroundMain.gameObject.activeSelf);
		OpenGameModes();
		Assert.False(DialogMgr._Instance.panelDialog.gameObject.activeSelf);
		Assert.Equal(new[] { "mainNum", "main", "mainNum" }, sdk.progress);
	}

	[Fact]
	public void TheTutorialGameFromItsButtonEndsWithTheGameModeHint()
	{
		StartMenu();
		// The Tutorial preference is not preset here. Leaving the tutorial match is what makes the
		// next game-mode visit show the hint.
		OpenMode("ButtonTutorial");
		Click("MenuGameSettings", "ButtonNext");
		WaitForScene("Game", 2);
		Engine.RunUntilIdle();
		Assert.Equal("GameModeTutorial", Profile.selectedGameModeDefinition.name);

		Click(Object.FindObjectOfType<DialogTutor>().panelButtonLeft);
		Click("Hud", "ButtonPause");
		Click("MenuPause", "ButtonBack");
		WaitForScene("Menu", 1);
		Engine.RunUntilIdle();
		OpenGameModes();
		Assert.True(DialogMgr._Instance.panelDialog.gameObject.activeSelf);
		Assert.Equal("进入奖励界面解锁更多模式", DialogMgr._Instance.labelText.text);
	}

	[Fact]
	public void EscapeClosesAMenuAndADialog()
	{
		StartMenu();
		Click("MenuHeader", "ButtonOptions");
		// Escape closes the options menu. On the ads dialog it closes without accepting, so ads
		// stay enabled.
		Engine.TapKey(KeyCode.Escape);
		Engine.RunUntilIdle();
		Assert.IsType<MenuMain>(Current);

		Click("MenuHeader", "ButtonNoAds");
		Engine.TapKey(KeyCode.Escape);
		Engine.RunUntilIdle();
		Assert.IsType<MenuMain>(Current);
		Assert.False(GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently);
	}

	[Fact]
	public void TheDemoIsAComputerMatchThatPlaysToTheEnd()
	{
		StartMenu();

		Click("MenuMain", "ButtonDemo");

		// The demo sets demo mode with no human players, picks the quick game and team 1, then
		// loads Game.
		Assert.True(Profile.demo);
		Assert.Equal(0, Profile.players);
		Assert.Equal("GameModeQuickGame", Profile.selectedGameModeDefinition.name);
		Assert.NotNull(Profile.selectedTeam1);
		WaitForScene("Game", 2);
		Game game = Get<Game>("Game");
		// Runs ten seconds at a time until endMatch is no longer 0. Both computer teams must have
		// scored, and the score is given as the failure message.
		while (game.endMatch == 0)
			Engine.RunSeconds(10);
		Assert.True(game.stat_score[1] > 0 && game.stat_score[2] > 0, game.stat_score[1] + ":" + game.stat_score[2]);
	}

	[Fact]
	public void TheTutorialAfterTheDemoCountsItsGame()
	{
		StartMenu();
		Click("MenuMain", "ButtonDemo");
		WaitForScene("Game", 2);
		Engine.RunUntilIdle();
		Click("Hud", "ButtonPause");
		Click("MenuPause", "ButtonBack");
		WaitForScene("Menu", 1);
		Engine.RunUntilIdle();

		OpenMode("ButtonTutorial");
		Click("MenuGameSettings", "ButtonNext");
		WaitForScene("Game", 2);
		Engine.RunUntilIdle();
		// After a demo left through the pause menu and then the tutorial, GamesPlayed is 1, so
		// only one of the two starts was counted.
		Assert.Equal(1, Plist.getInt("GamesPlayed", 0));
		Assert.Equal(1, Plist.getInt("TutorialStarted", 0));
	}

	[Fact]
	public void MoreGamesOpensOnTopAndCloses()
	{
		StartMenu();

		Click("MenuMain", "ButtonMoreGames");
		Assert.IsType<GameEngineMoreGamesMenu>(Current);
		// The more-games menu opens on top while the main menu is kept but made non-interactable.
		// Closing it makes the main menu usable again.
		Assert.False(Get<MenuMain>("MenuMain").GetComponent<CanvasGroup>().interactable);
		Click("MenuMoreGames", "ButtonClose");

		Assert.IsType<MenuMain>(Current);
		Assert.True(Get<MenuMain>("MenuMain").GetComponent<CanvasGroup>().interactable);
	}

	[Fact]
	public void QuitEndsTheApp()
	{
		StartMenu();

		Click("MenuMain", "ButtonQuit");

		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void DownloadNewVersionOpensTheStorePage()
	{
		StartMenu();

		Click("MenuMain", "ButtonDownloadNewVersion");

		// log collects the lines the engine writes. One OpenURL line must carry the build
		// configuration's store URL.
		Assert.Contains(log, l => l.Contains("OpenURL") && l.Contains(GameEngine.buildConfiguration.appStoreURL));
	}
}
