/*
 * Walks each game mode of the Menu scene from the game-mode menu through its own menu: quick game,
 * season, party mode, team editor and rewards. Most continue to the game settings and some start
 * the Game scene. The tests read the menus' panels and selected fields and the stores they write
 * to: Profile, Plist, SeasonManager and the reward items. The simulate buttons play season matches
 * and party rounds without loading a match. Videos are watched by clicking their buttons, one
 * click per video. Restart shows which changes were stored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The game modes behind the game-mode menu, the game settings and the rewards menu.
public class MenuSceneModeTests : MenuSceneTest
{
	/// <summary>
	/// Orders names with the default string comparer. The team carousels are expected to list teams
	/// in this order.
	/// </summary>
	static List<string> SortedNames(SeasonDefinition season)
	{
		return season.teams.Select(t => t.nameTeam).OrderBy(n => n).ToList();
	}

	[Fact]
	public void QuickGamePicksSeasonsAndTeamsOnBothSides()
	{
		StartMenu();
		// a saved team that the season shown does not hold is not the one selected
		Plist.setInt("QuickGame_LeftTeam", 17);
		OpenMode("ButtonQuickGame");
		MenuGameModeQuickGame menu = Assert.IsType<MenuGameModeQuickGame>(Current);
		Assert.Equal("GameModeQuickGame", Profile.selectedGameModeDefinition.name);
		Assert.Equal("快速开始", menu.labelQuickGame.text);

		// eligible seasons on both sides, the SBA first; its teams by name, the right side one further
		Assert.Equal(new[] { "SBA League", "Nations Cup" }, Texts(menu.panelSeasonNodesLeft, "labelSeasonName"));
		// The right side lists the same two seasons as the left.
		Assert.Equal(2, menu.panelSeasonNodesRight.childCount);
		List<string> names = SortedNames(menu.leftSeasonSelected);
		Assert.Equal(names, Texts(menu.panelTeamNodesLeft, "labelTeamName"));
		Assert.Equal(names[0], menu.leftTeamSelected.nameTeam);
		// The left side starts on the first team by name and the right side on the second, so both
		// sides never open on the same team.
		Assert.Equal(names[1], menu.rightTeamSelected.nameTeam);

		// the carousel turns by key while it is selected
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = menu.scrollViewTeamsLeft.gameObject;
		Engine.TapKey(KeyCode.RightArrow);
		Engine.RunFrames(2);
		// One RightArrow tap moves the left selection from names[0] to names[1].
		Assert.Equal(names[1], menu.leftTeamSelected.nameTeam);

		// a team behind a video
		Click(menu.panelSeasonNodesLeft.GetChild(1));
		Assert.Equal("Nations Cup", menu.leftSeasonSelected.seasonName);
		// Nations Cup shows 24 teams. ScrollTo selects Team24, which is locked behind a video. In
		// this menu a single watched video unlocks it, so the watch panel disappears after one
		// click.
		Assert.Equal(24, menu.panelTeamNodesLeft.childCount);
		PanelTeamNode locked = menu.panelTeamNodesLeft.GetComponentsInChildren<PanelTeamNode>().First(n => n.teamDefinition.name == "Team24");
		menu.scrollViewTeamsLeft.ScrollTo(locked.transform.GetSiblingIndex(), true);
		Assert.Equal(locked.teamDefinition, menu.leftTeamSelected);
		Assert.True(locked.panelWatchVideo.gameObject.activeSelf);
		Click(locked.buttonWatchVideo);
		Assert.False(locked.panelWatchVideo.gameObject.activeSelf);
		Assert.False(locked.teamDefinition.RequiresVideoWatchToUnlock(false, true));

		// Next hands the teams over; coming back restores them
		TeamDefinition right = menu.rightTeamSelected;
		Click("MenuGameModeQuickGame", "ButtonNext");
		Assert.IsType<MenuGameSettings>(Current);
		Assert.Equal(locked.teamDefinition, Profile.selectedTeam1);
		Assert.Equal(right, Profile.selectedTeam2);
		// Next copies the two selected teams into Profile and records this menu as the return
		// target. Back returns the same menu instance with season and teams as they were.
		Assert.Equal("MenuGameModeQuickGame", Profile.returnToMenuAfterGame);
		Click("MenuGameSettings", "ButtonBack");
		Assert.Same(menu, Current);
		Assert.Equal("Nations Cup", menu.leftSeasonSelected.seasonName);
		Assert.Equal(locked.teamDefinition, menu.leftTeamSelected);
		Assert.Equal(right, menu.rightTeamSelected);
	}

	[Fact]
	public void SeasonModeRunsASeasonToItsResultAndResets()
	{
		StartMenu();
		OpenMode("ButtonSeason");
		MenuGameModeSeason menu = Assert.IsType<MenuGameModeSeason>(Current);
		SeasonManager seasons = GameEngineSingleton<SeasonManager>.Instance;
		// The season menu lists four seasons, starts on SBA League and shows team selection with
		// the start label.
		Assert.Equal(4, menu.scrollViewSeasons.content.childCount);
		Assert.Equal("SBA League", menu.selectedSeason.seasonName);
		Assert.True(menu.panelTeamSelect.gameObject.activeSelf);
		Assert.Equal("开始赛季", menu.buttonLabelNext.text);

		menu.scrollViewTeams.ScrollTo(2, true);
		TeamDefinition team = menu.selectedTeam;
		// ScrollTo(2) selects the third team by sorted name, and Next starts the season with it.
		// That shows a round table of 10 rows and picks the first opponent.
		Assert.Equal(SortedNames(menu.selectedSeason)[2], team.nameTeam);
		Click("MenuGameModeSeason", "ButtonNext");
		Assert.True(Profile.IsSeasonRunning(menu.selectedSeason));
		Assert.False(menu.panelTeamSelect.gameObject.activeSelf);
		Assert.True(menu.panelRoundTable.gameObject.activeSelf);
		Assert.Equal(10, menu.panelRoundTableContent.childCount);
		Assert.Equal(team, Profile.selectedTeam1);
		Assert.NotNull(Profile.selectedTeam2);
		Assert.Equal("继续", menu.buttonLabelNext.text);

		// the next match is set up in the game settings; back there, the season is still running
		Click("MenuGameModeSeason", "ButtonNext");
		Assert.IsType<MenuGameSettings>(Current);
		Assert.Equal(menu.selectedSeason, Profile.selectedGameModeDefinition.seasonDefinition);
		Assert.Equal("MenuGameModeSeason", Profile.returnToMenuAfterGame);
		Click("MenuGameSettings", "ButtonBack");
		Assert.Same(menu, Current);
		Assert.Equal("SBA League", menu.selectedSeason.seasonName);
		Assert.Equal(team, menu.selectedTeam);
		// On return the running season opens on its stats page instead of team selection.
		Assert.True(menu.panelSeasonStat.gameObject.activeSelf);

		// my matches won until the knockout rounds, then the bracket holds my team
		Transform statPage = menu.panelSeasonStat;
		// Each simulated win plays one of the team's matches. The cap of 30 makes a season that
		// never reaches the knockout fail at the assert instead of looping forever.
		for (int i = 0; i < 30 && !seasons.isKOPhase(menu.selectedSeason, team); i++) {
			Click(statPage.Find("ButtonSimulateWin"));
		}
		Assert.True(seasons.isKOPhase(menu.selectedSeason, team));
		Assert.Equal("破坏阶段", menu.labelSeasonInfoStat.text);
		List<PanelKnockoutNode> bracket = menu.panelKnockOut.GetComponentsInChildren<PanelKnockoutNode>().ToList();
		// The knockout bracket has 15 nodes. The team's short name must show on an enabled side
		// label of one of them.
		Assert.Equal(15, bracket.Count);
		Assert.Contains(bracket, n => n.labelTeamLeft.enabled && n.labelTeamLeft.text == team.nameShort
			|| n.labelTeamRight.enabled && n.labelTeamRight.text == team.nameShort);

		// Winning every remaining match ends the season with a result text, the team's name and
		// the gold trophy.
		for (int i = 0; i < 30 && !seasons.isSeasonFinished(menu.selectedSeason); i++) {
			Click(statPage.Find("ButtonSimulateWin"));
		}
		Assert.True(seasons.isSeasonFinished(menu.selectedSeason));
		Assert.True(menu.panelSeasonComplete.gameObject.activeSelf);
		Assert.Equal("完成", menu.buttonLabelNext.text);
		Assert.NotEqual(string.Empty, menu.labelSeasonCompleteResult.text);
		Assert.Equal(team.nameTeam, menu.labelSeasonCompleteTeamName.text);
		Assert.Equal(menu.spriteTrophyGold, menu.imageSeasonCompleteTrophy.sprite);

		// Resetting asks first. Confirming stops the season and shows team selection with the
		// start label again.
		Click(menu.panelSeasonResetButton);
		Dialog dialog = TopDialog();
		Assert.Equal("重置赛季", dialog.labelHeader.text);
		Click(dialog.panelButtonRight);
		Assert.False(Profile.IsSeasonRunning(menu.selectedSeason));
		Assert.True(menu.panelTeamSelect.gameObject.activeSelf);
		Assert.Equal("开始赛季", menu.buttonLabelNext.text);
	}

	[Fact]
	public void LockedSeasonUnlocksByRewardedVideos()
	{
		StartMenu();
		OpenMode("ButtonSeason");
		MenuGameModeSeason menu = Get<MenuGameModeSeason>("MenuGameModeSeason");

		menu.scrollViewSeasons.ScrollTo(2, true);
		Assert.Equal("Seasonmedium", menu.selectedSeason.name);
		Assert.True(menu.panelUnlockByVideo.gameObject.activeSelf);
		// Seasonmedium, at index 2, needs two videos. The label counts down after the first one,
		// and Next stays disabled until both are watched.
		Assert.Equal("观看 2个视频 开启这一赛季", menu.labelWatchVideosLeft.text);
		Assert.False(menu.buttonNext.interactable);

		Click(menu.panelSeasonUnlockByVideoButton);
		// The first watched video must record SDK call "51".
		Assert.Contains("51", sdk.calls);
		Assert.Equal("观看 1个视频 开启这一赛季", menu.labelWatchVideosLeft.text);
		Click(menu.panelSeasonUnlockByVideoButton);

		Assert.False(menu.selectedSeason.RequiresVideoWatchToUnlock());
		Assert.False(menu.panelUnlockByVideo.gameObject.activeSelf);
		Assert.True(menu.panelTeamSelect.gameObject.activeSelf);
		Assert.True(menu.buttonNext.interactable);
	}

	[Fact]
	public void SeasonTeamNeedingTwoVideosKeepsItsVideoButtonAfterOne()
	{
		StartMenu();
		OpenMode("ButtonSeason");
		MenuGameModeSeason menu = Get<MenuGameModeSeason>("MenuGameModeSeason");
		// In the season with index 1, Team24 needs two videos. One click leaves the watch panel
		// visible and Next disabled, and the second click clears both.
		menu.scrollViewSeasons.ScrollTo(1, true);
		PanelTeamNode locked = menu.scrollViewTeams.content.GetComponentsInChildren<PanelTeamNode>().First(n => n.teamDefinition.name == "Team24");
		menu.scrollViewTeams.ScrollTo(locked.transform.GetSiblingIndex(), true);

		Click(locked.buttonWatchVideo);
		Assert.True(locked.panelWatchVideo.gameObject.activeSelf);
		Assert.False(menu.buttonNext.interactable);
		Click(locked.buttonWatchVideo);
		Assert.False(locked.panelWatchVideo.gameObject.activeSelf);
		Assert.True(menu.buttonNext.interactable);
	}

	[Fact]
	public void KnockoutOnlySeasonIsPlayedInTheBracketOnly()
	{
		StartMenu();
		OpenMode("ButtonSeason");
		MenuGameModeSeason menu = Get<MenuGameModeSeason>("MenuGameModeSeason");
		SeasonManager seasons = GameEngineSingleton<SeasonManager>.Instance;
		// Harbour Cup, at index 3, starts directly in the knockout phase with the team in the
		// bracket. Ten simulated wins are enough to finish it with gold.
		menu.scrollViewSeasons.ScrollTo(3, true);
		Assert.Equal("Harbour Cup", menu.selectedSeason.seasonName);
		TeamDefinition team = menu.selectedTeam;

		Click("MenuGameModeSeason", "ButtonNext");
		Assert.True(seasons.isKOPhase(menu.selectedSeason, team));
		Assert.True(menu.panelKnockOut.gameObject.activeSelf);
		Assert.Contains(menu.panelKnockOut.GetComponentsInChildren<PanelKnockoutNode>(), n => n.labelTeamLeft.text == team.nameShort || n.labelTeamRight.text == team.nameShort);
		for (int i = 0; i < 10 && !seasons.isSeasonFinished(menu.selectedSeason); i++) {
			Click(menu.panelSeasonStat.Find("ButtonSimulateWin"));
		}
		Assert.True(menu.panelSeasonComplete.gameObject.activeSelf);
		Assert.Equal(menu.spriteTrophyGold, menu.imageSeasonCompleteTrophy.sprite);
	}

	[Fact]
	public void PartyRoundIsNeverWonByADisabledPlayer()
	{
		StartMenu();
		// The mode is unlocked directly on its definition to skip the rewards. The party is then
		// set up through the quick-game and settings menus, and players 2 and 3 are toggled off.
		Mode("GameModePartyMode").unlocked = true;
		OpenMode("ButtonPartyMode");
		MenuGameModePartyMode menu = Get<MenuGameModePartyMode>("MenuGameModePartyMode");
		Click("MenuGameModePartyMode", "ButtonNext");
		Click(menu.buttonConfigure);
		Click("MenuGameModeQuickGame", "ButtonNext");
		Click("MenuGameSettings", "ButtonNext");
		Click(menu.players[2].buttonState);
		Click(menu.players[3].buttonState);

		// rounds until one where both players lost their match
		Transform simulate = menu.panelOverview.transform.Find("ButtonSimulateWin");
		int rounds = 0;
		// A round takes two simulated matches, one for each active player. The loop stops at the
		// first round where both lost (goalsSelfRound below goalsOtherRound), with a cap of 30
		// rounds.
		do {
			Click(simulate);
			Click(simulate);
			rounds++;
		} while (rounds < 30 && menu.players.Take(2).Any(p => p.player.goalsSelfRound >= p.player.goalsOtherRound));
		Assert.True(rounds < 30);
		// Even in a round both active players lost, the round still goes to one of them: the
		// disabled players have no wins, and the active ones together have at least one win per
		// round played.
		Assert.Equal(0, menu.players[2].player.wonRounds + menu.players[3].player.wonRounds);
		Assert.True(menu.players[0].player.wonRounds + menu.players[1].player.wonRounds >= rounds);
	}

	[Fact]
	public void AFreshPlayersTeamFromTheEditorPlaysAMatch()
	{
		StartMenu();
		OpenMode("ButtonEditTeams");
		// A new team from the editor goes straight to the settings and into a match. After five
		// seconds the match is still running and no errors were logged.
		Click("MenuEditTeams", "ButtonNext");
		Click("MenuGameSettings", "ButtonNext");

		WaitForScene("Game", 2);
		Engine.RunSeconds(5);
		Assert.Equal(0, Get<Game>("Game").endMatch);
		Assert.Empty(errors);
	}

	[Fact]
	public void PartyModeUnlockedByVideosIsOpenAfterARestart()
	{
		StartMenu();
		OpenMode("ButtonRewards");
		NodeRewardItem party = Get<MenuReward>("MenuReward").scrollRect.content.GetComponentsInChildren<NodeRewardItem>().First(n => n.rewardItem.name == "GameModePartyMode");
		// Two watched videos unlock the party mode in the rewards menu. After Restart the mode
		// menu opens, so the unlock was stored.
		Click(party.buttonWatchVideo);
		Click(party.buttonWatchVideo);

		Restart();
		OpenMode("ButtonPartyMode");
		Assert.IsType<MenuGameModePartyMode>(Current);
	}

	[Fact]
	public void PartyModeConfiguresPlaysRoundsAndResets()
	{
		StartMenu();
		Mode("GameModePartyMode").unlocked = true;
		OpenMode("ButtonPartyMode");
		MenuGameModePartyMode menu = Assert.IsType<MenuGameModePartyMode>(Current);
		// The party menu opens on its info panel. Next shows the overview, which is marked as not
		// yet configured.
		Assert.True(menu.panelInfo.activeSelf);

		Click("MenuGameModePartyMode", "ButtonNext");
		Assert.True(menu.panelOverview.activeSelf);
		Assert.True(menu.labelNotConfigured.gameObject.activeSelf);
		Assert.Equal("配置", menu.buttonConfigureLabel.text);

		// configure: the teams in the quick-game menu, then the settings
		Click(menu.buttonConfigure);
		// The quick-game menu is reused with the party title. The settings menu shows its
		// configure-mode title and imageMatchTime2, which stays hidden in a quick game.
		Assert.Equal("派对模式", Get<MenuGameModeQuickGame>("MenuGameModeQuickGame").labelQuickGame.text);
		Click("MenuGameModeQuickGame", "ButtonNext");
		MenuGameSettings settings = Get<MenuGameSettings>("MenuGameSettings");
		Assert.Equal("配置模式", settings.labelConfigure.text);
		Assert.True(settings.imageMatchTime2.gameObject.activeSelf);
		Click("MenuGameSettings", "ButtonNext");
		// After the settings, control returns to the same party menu instance. The button label
		// changes, the chosen team is shown and the round counter reads round 1.
		Assert.Same(menu, Current);
		Assert.Equal("更换", menu.buttonConfigureLabel.text);
		Assert.Equal(Profile.selectedTeam1.nameTeam, menu.leftTeamName.text);
		Assert.Equal("第1轮", menu.labelGamesPlayed.text);

		// two players
		Click(menu.players[2].buttonState);
		Click(menu.players[3].buttonState);
		Assert.Equal("开启", menu.players[3].labelEnable.text);
		Assert.Equal("禁用", menu.players[0].labelEnable.text);
		// Once players 2 and 3 are turned off, player 0 is the active player and its label invites
		// it to play.
		Assert.Equal(menu.players[0], menu.activePlayer);
		Assert.Equal("继续", menu.players[0].labelNext.text);

		// The first simulated match puts player 0 into waiting and hands the turn to player 1. The
		// second completes the round: the counter moves to round 2, one active player ranks first
		// and the disabled player 2 has an empty rank.
		Click(menu.panelOverview.transform.Find("ButtonSimulateWin"));
		Assert.Equal("等待", menu.players[0].labelNext.text);
		Assert.Equal(menu.players[1], menu.activePlayer);
		Click(menu.panelOverview.transform.Find("ButtonSimulateWin"));
		Assert.Equal("第2轮", menu.labelGamesPlayed.text);
		Assert.True(menu.players[0].player.wonRounds + menu.players[1].player.wonRounds >= 1);
		Assert.Contains("第一名", new[] { menu.players[0].labelRankRound.text, menu.players[1].labelRankRound.text });
		Assert.Equal(string.Empty, menu.players[2].labelRank.text);

		// Resetting and confirming sets the counter back to round 1 and clears the won rounds.
		Click(menu.buttonReset);
		Click(TopDialog().panelButtonRight);
		Assert.Equal("第1轮", menu.labelGamesPlayed.text);
		Assert.Equal(0, menu.players[0].player.wonRounds + menu.players[1].player.wonRounds);

		Click("MenuGameModePartyMode", "ButtonNext");
		// Next starts the active player's match. Profile.partyPlayer gets its index, and
		// PartyGameNum is reported before Game loads.
		Assert.Equal(menu.players[0].player.index, Profile.partyPlayer.index);
		Assert.Contains("PartyGameNum", sdk.progress);
		// the banner query is answered (no banner here) through ThreadGetState
		Assert.Contains("updateInterval:0", log);
		WaitForScene("Game", 2);
	}

	[Fact]
	public void BeforeThePartyIsSetUpNoTeamLogoNorRoundMarkerShows()
	{
		StartMenu();
		Mode("GameModePartyMode").unlocked = true;
		OpenMode("ButtonPartyMode");
		MenuGameModePartyMode menu = Get<MenuGameModePartyMode>("MenuGameModePartyMode");
		// Before configuration the left team logo is hidden. After Next no player shows a round
		// winner or loser image.
		Assert.False(menu.leftTeamLogo.gameObject.activeInHierarchy);
		Click("MenuGameModePartyMode", "ButtonNext");
		Assert.DoesNotContain(menu.players, p => p.imageLoserRound.gameObject.activeInHierarchy || p.imageWinnerRound.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AfterAPartyResetNoTrophyCountIsShown()
	{
		StartMenu();
		Mode("GameModePartyMode").unlocked = true;
		OpenMode("ButtonPartyMode");
		MenuGameModePartyMode menu = Get<MenuGameModePartyMode>("MenuGameModePartyMode");
		Click("MenuGameModePartyMode", "ButtonNext");
		Click(menu.buttonConfigure);
		Click("MenuGameModeQuickGame", "ButtonNext");
		Click("MenuGameSettings", "ButtonNext");
		Click(menu.players[2].buttonState);
		Click(menu.players[3].buttonState);
		Click(menu.panelOverview.transform.Find("ButtonSimulateWin"));
		Click(menu.panelOverview.transform.Find("ButtonSimulateWin"));
		// After one round, one player shows a trophy count of 1. Resetting hides every trophy and
		// loser-trophy label.
		Assert.Contains(menu.players, p => p.labelTrophy.gameObject.activeInHierarchy && p.labelTrophy.text == "1");

		Click(menu.buttonReset);
		Click(TopDialog().panelButtonRight);
		Assert.DoesNotContain(menu.players, p => p.labelTrophy.gameObject.activeInHierarchy || p.labelTrophyLoser.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TeamEditorEditsNamesAndKitKeepsThemAndReverts()
	{
		StartMenu();
		OpenMode("ButtonEditTeams");
		MenuEditTeams menu = Assert.IsType<MenuEditTeams>(Current);
		TeamDefinition team = menu.leftTeamSelected;
		string original = team.nameTeam;
		Assert.Equal(original, menu.inputTeamName.text);

		menu.inputTeamName.text = "Night Owls";
		// Setting the text and then invoking onEndEdit mirrors a finished edit. The short name is
		// stored upper-cased ("nio" becomes "NIO"), and the first team label follows the new name.
		menu.inputTeamName.onEndEdit.Invoke("Night Owls");
		menu.inputTeamShort.text = "nio";
		menu.inputTeamShort.onEndEdit.Invoke("nio");
		Assert.Equal("Night Owls", team.nameTeam);
		Assert.Equal("NIO", team.nameShort);
		Assert.Equal("Night Owls", Texts(menu.panelTeamNodesLeft, "labelTeamName")[0]);
		menu.sliderShirtColor.value = 35;
		Color yellow = menu.colorArray[35];
		// The shirt slider value indexes colorArray, so 35 gives colorArray[35] as the shirt
		// colour.
		Assert.Equal(yellow, team.colShirt1);

		// no camera here
		Click("MenuEditTeams", "ButtonChangeLogo");
		Assert.True(menu.panelNoCam.gameObject.activeSelf);
		Assert.False(menu.panelDetail.gameObject.activeSelf);
		// Back first leaves the no-camera panel for the detail panel inside the same menu. Only
		// the second Back returns to the game modes.
		Click("MenuEditTeams", "ButtonBack");
		Assert.Same(menu, Current);
		Assert.True(menu.panelDetail.gameObject.activeSelf);

		Click("MenuEditTeams", "ButtonBack");
		Assert.IsType<MenuGameMode>(Current);
		Restart();
		OpenMode("ButtonEditTeams");
		menu = Get<MenuEditTeams>("MenuEditTeams");
		Assert.Contains("Night Owls", Texts(menu.panelTeamNodesLeft, "labelTeamName"));
		// After Restart the renamed team is found by its label and selected. Its name, short name
		// and slider position 35 were all stored.
		menu.scrollViewTeamsLeft.ScrollTo(Texts(menu.panelTeamNodesLeft, "labelTeamName").IndexOf("Night Owls"), true);
		Assert.Equal("Night Owls", menu.inputTeamName.text);
		Assert.Equal("NIO", menu.leftTeamSelected.nameShort);
		Assert.Equal(35, menu.sliderShirtColor.value);

		// Revert brings back the original name in both the team and the input field, and a shirt
		// colour other than the edited one.
		Click("MenuEditTeams", "ButtonRevert");
		Assert.Equal(original, menu.leftTeamSelected.nameTeam);
		Assert.Equal(original, menu.inputTeamName.text);
		Assert.NotEqual(yellow, menu.leftTeamSelected.colShirt1);
	}

	[Fact]
	public void GameSettingsStoreChoicesAndStartTheGame()
	{
		StartMenu();
		OpenMode("ButtonQuickGame");
		Click("MenuGameModeQuickGame", "ButtonNext");
		MenuGameSettings menu = Assert.IsType<MenuGameSettings>(Current);
		Assert.Equal("配置", menu.labelConfigure.text);
		// In a quick game, the settings show the plain configure title and hide imageMatchTime2.
		// The right kit shows Profile.teamColors[1].
		Assert.False(menu.imageMatchTime2.gameObject.activeSelf);
		Assert.Equal(Profile.selectedTeam1, menu.changeColorLeft.teamDefinition);
		Assert.Equal(Profile.teamColors[1], menu.changeColorRight.colorIndex);

		Click("MenuGameSettings", "ButtonHard");
		Click("MenuGameSettings", "SettingRunning/ButtonAutomatic");
		Click("MenuGameSettings", "ButtonMatchTime8");
		// Hard, automatic running and the eight-minute button set level 2, autoRun and time 2.
		// Only the chosen buttons get the active colour.
		Assert.Equal(2, Profile.level);
		Assert.True(Profile.autoRun);
		Assert.Equal(2, Profile.time);
		Assert.Equal(menu.colorActiveSettingsButton, menu.imageHard.color);
		Assert.Equal(menu.colorInactiveSettingsButton, menu.imageMedium.color);
		Assert.Equal(menu.colorActiveSettingsButton, menu.imageMatchTime8.color);

		// the player steps the left kit twice
		Assert.Equal(0, menu.changeColorLeft.colorIndex);
		Click("MenuGameSettings", "ChangeColorLeft/ButtonNextColor");
		Click("MenuGameSettings", "ChangeColorLeft/ButtonNextColor");
		// Two steps from kit 0 give kit 2.
		Assert.Equal(2, menu.changeColorLeft.colorIndex);
		// the first alternative kit, shirt and pants swapped, on the left figure's side
		GameEngineAnimatedCharacterMeshUVColorizer colorizer = menu.changeColorLeft.character.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>();
		// Both sides are cast to Color32, which rounds each channel to a byte, so small float
		// differences from the texture do not fail the comparison.
		Assert.Equal((Color32)Profile.selectedTeam1.colPants1, (Color32)colorizer.colorTexture.GetPixel(colorizer.GetPartIndex("Shirt"), 0));

		Click("MenuGameSettings", "ButtonNext");
		// Next stores the left kit 2 and one human player on Team1, then reports QuitGameNum
		// before Game loads.
		Assert.Equal(2, Profile.teamColors[0]);
		Assert.Equal(1, Profile.players);
		Assert.Equal(Game.Team.Team1, Profile.playersTeam[0]);
		Assert.Contains("QuitGameNum", sdk.progress);
		WaitForScene("Game", 2);
	}

	[Fact]
	public void AdsDueButNotAvailableStillStartTheGame()
	{
		StartMenu();
		OpenMode("ButtonQuickGame");
		Click("MenuGameModeQuickGame", "ButtonNext");
		// The flag is set only around this click. finally clears it even if Click throws, so no
		// later code sees it.
		UnityCallSDK.timeDone = true;
		try {
			Click("MenuGameSettings", "ButtonNext");
		} finally {
			UnityCallSDK.timeDone = false;
		}

		// no loading ad: the load goes on at once; the banner is closed and asked for again
		Assert.DoesNotContain("113", sdk.calls);
		Assert.Contains("112", sdk.calls);
		Assert.Contains("updateInterval:0", log);
		WaitForScene("Game", 2);
	}

	[Fact]
	public void ReturningFromAGameReopensTheModeMenu()
	{
		StartMenu();
		// The return target and the mode are set before Menu loads, so the scene opens the season
		// menu directly. The main menu stays hidden, the generic background shows and the target
		// is cleared.
		Profile.returnToMenuAfterGame = "MenuGameModeSeason";
		Profile.selectedGameModeDefinition = Mode("GameModeSeason");

		Engine.LoadScene("Menu");
		Engine.RunUntilIdle();

		Assert.IsType<MenuGameModeSeason>(Current);
		Assert.True(GameObject.Find("MenuMain") == null);
		Assert.True(Get<Background>("Background").background.gameObject.activeSelf);
		Assert.Null(Profile.returnToMenuAfterGame);
	}

	[Fact]
	public void RewardsMenuSortsUnlocksByVideoTogglesAndSimulates()
	{
		StartMenu();
		OpenMode("ButtonRewards");
		MenuReward menu = Assert.IsType<MenuReward>(Current);
		Transform content = menu.scrollRect.content;
		Assert.Equal(GameEngineSingleton<RewardManager>.Instance.rewardItems.Count, content.childCount);
		// One node is built per reward item, and opening the menu stores HasVisitedRewardsMenu.
		Assert.True(Plist.getBool("HasVisitedRewardsMenu", false));

		// all locked: the switchable ones first
		NodeRewardItem party = content.GetChild(content.childCount - 1).GetComponent<NodeRewardItem>();
		Assert.Equal("GameModePartyMode", party.rewardItem.name);
		Assert.Equal("观看 2个视频", party.labelWatchVideo.text);
		Click(party.buttonWatchVideo);
		Assert.Equal(1, party.rewardItem.videosWatched);
		Assert.Equal("观看 1个视频", party.labelWatchVideo.text);
		Click(party.buttonWatchVideo);
		Assert.True(party.rewardItem.unlocked);
		Assert.False(party.buttonWatchVideo.gameObject.activeSelf);
		Assert.False(party.imageLocked.gameObject.activeSelf);
		// An unlocked game mode gets no on/off toggle. The ball below does.
		Assert.False(party.buttonRewardOnOffState.gameObject.activeSelf);

		// three three-pointers unlock the ball, which the player switches on
		NodeRewardItem ball = content.GetComponentsInChildren<NodeRewardItem>().First(n => n.rewardItem is BallDefinition);
		Assert.False(ball.buttonRewardOnOffState.gameObject.activeSelf);
		// Three simulated three-pointers fill the ball's progress to 100 and unlock it. It starts
		// switched off, and one click turns it on.
		for (int i = 0; i < 3; i++) {
			menu.Simulate((int)RewardConditionType.ThreePointers);
		}
		Assert.True(ball.rewardItem.unlocked);
		Assert.Equal(100, ball.sliderProgress.value);
		Assert.Equal("关闭", ball.labelRewardOnOffState.text);
		Click(ball.buttonRewardOnOffState);
		Assert.True(ball.rewardItem.active);
		Assert.Equal("开启", ball.labelRewardOnOffState.text);

		// The simulate reset locks both rewards again, brings back the video button and clears
		// ThreePointers to 0.
		Click("MenuReward", "ButtonSimulateReset");
		Assert.False(ball.rewardItem.unlocked);
		Assert.False(party.rewardItem.unlocked);
		Assert.True(party.buttonWatchVideo.gameObject.activeSelf);
		Assert.Equal(0, Plist.getInt("ThreePointers", 0));
	}
}
