/*
 * Runs a party mode menu in which several players take turns, one match each per round, with a
 * fixed pair of teams, and tracks rounds, goals and rounds won or lost. The round number and the
 * seat of the last player to start a game are kept in the storage plist. On opening,
 * InitializeStorage restores them and picks who plays next, and the configuration check then
 * chooses between the info panel and the overview panel. UpdatePlayers redraws every player row
 * from the enabled flag, the rankings and the round state. Starting a game stamps the active
 * player with the current round and saves, and when every enabled player has played,
 * SelectNextPlayer closes the round, counts round wins and losses, and opens the next round.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGameModePartyMode : Menu
{
	/// <summary>
	/// Found by object name in Awake and used for ShowMenu, PushMenu and StartGame.
	/// </summary>
	private MenuManagerMainScene menuManager;

	public MenuGameModeQuickGame menuQuickGameMode;

	public Menu menuGameModeSelect;

	public Menu menuSelectSide;

	[HideInInspector]
	public TeamDefinition leftTeamSelected;

	[HideInInspector]
	public TeamDefinition rightTeamSelected;

	[HideInInspector]
	public SeasonDefinition leftSeasonSelected;

	[HideInInspector]
	public SeasonDefinition rightSeasonSelected;

	public GameObject panelInfo;

	public GameObject panelOverview;

	public Button buttonConfigure;

	public Button buttonNext;

	public Text buttonNextLabel;

	public PartyModePlayer[] players;

	public Text labelNotConfigured;

	public GameObject panelConfiguration;

	public Text buttonConfigureLabel;

	public Button buttonReset;

	public Text leftTeamName;

	public Text rightTeamName;

	public Image leftTeamLogo;

	public Image rightTeamLogo;

	public Text labelGamesPlayed;

	public Text labelLeader;

	public Text labelLoser;

	/// <summary>
	/// Round counter that starts at 1 and is stored under PartyMode_CurrentRound. A player has
	/// played this round when lastRoundPlayed equals it.
	/// </summary>
	private int currentRound;

	/// <summary>
	/// Index into players of the last player who started a game, or -1 when none is stored.
	/// </summary>
	private int lastPlayedPlayer;

	/// <summary>
	/// The player the next start will launch. It is null when fewer than two players are enabled or
	/// when nobody is left to pick.
	/// </summary>
	public PartyModePlayer activePlayer;

	/// <summary>
	/// Set when a round closes. While it is true, UpdatePlayers keeps showing the finished round's
	/// ranks and markers, and the next start or simulated win zeroes the per-round goals first.
	/// </summary>
	public bool clearRoundOnStart;

	public Dialog prefabDialog;

	public override void Awake()
	{
		base.Awake();
		// GameObject.Find returns null when no object has this name, so the scene needs a
		// MenuManager before Awake runs.
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManagerMainScene>();
	}

	private void InitializeStorage()
	{
		activePlayer = null;
		currentRound = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("PartyMode_CurrentRound", 1);
		lastPlayedPlayer = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("PartyMode_LastPlayedPlayer", -1);
		if (lastPlayedPlayer != -1)
		{
			// The last player is made active only so that SelectNextPlayer searches onward from
			// that seat. That player already has lastRoundPlayed equal to currentRound, so the
			// search moves past them.
			activePlayer = players[lastPlayedPlayer];
			SelectNextPlayer();
		}
		else
		{
			SelectFirstPlayer();
		}
	}

	/// <summary>
	/// Searches the seats in a circle, starting just after index and wrapping to 0. It returns the
	/// first enabled player who has not played this round, or -1 once it gets back to index. The
	/// starting seat itself is never returned. Example: with 4 seats and index 2, it checks 3, then
	/// 0, then 1, then stops at 2.
	/// </summary>
	private int FindNextPlayer(int index)
	{
		int start = index;
		while (true)
		{
			index++;
			if (index >= players.Length)
			{
				index = 0;
			}
			if (index == start)
			{
				break;
			}
			if (players[index].player.isEnabled && players[index].player.lastRoundPlayed < currentRound)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Only enabled players can hold a round open, so disabled seats never block it from
	/// completing.
	/// </summary>
	private bool IsRoundComplete()
	{
		foreach (PartyModePlayer partyModePlayer in players)
		{
			if (partyModePlayer.player.isEnabled && partyModePlayer.player.lastRoundPlayed < currentRound)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Picks the lowest seat that is enabled and still owes a game this round, or null if there is
	/// none.
	/// </summary>
	private void SelectFirstPlayer()
	{
		foreach (PartyModePlayer partyModePlayer in players)
		{
			if (partyModePlayer.player.isEnabled && partyModePlayer.player.lastRoundPlayed < currentRound)
			{
				activePlayer = partyModePlayer;
				return;
			}
		}
		activePlayer = null;
	}

	/// <summary>
	/// Counts enabled seats whether or not they have played this round.
	/// </summary>
	private int CountPlayersActive()
	{
		int count = 0;
		foreach (PartyModePlayer partyModePlayer in players)
		{
			if (partyModePlayer.player.isEnabled)
			{
				count++;
			}
		}
		return count;
	}

	private void SelectNextPlayer()
	{
		if (activePlayer != null && CountPlayersActive() > 1)
		{
			// The active player is moved on only if they have already played this round or were
			// just disabled. Otherwise the current choice stays.
			if (activePlayer.player.lastRoundPlayed == currentRound || !activePlayer.player.isEnabled)
			{
				int index = FindNextPlayer(activePlayer.index);
				// -1 means no other seat is eligible. The round is closed only if no one at all
				// still owes a game.
				if (index == -1)
				{
					if (IsRoundComplete())
					{
						// The new round number is written to storage at once. Per-round goals stay
						// untouched until the next start or simulated win.
						currentRound++;
						GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("PartyMode_CurrentRound", currentRound);
						// Computed before any counters change, so every seat is judged against the
						// same worst rank.
						int worstRankInRound = GetWorstRankInRound();
						foreach (PartyModePlayer partyModePlayer in players)
						{
							// Every seat ranked 1 in the round gets a win, so a tie at the top
							// gives several wins. This loop covers every seat, not only the
							// enabled ones.
							if (GameEngineSingleton<PlayerProfile>.Instance.ComputeRankingRound(partyModePlayer.player) == 1)
							{
								partyModePlayer.player.wonRounds++;
							}
							// A worst rank of 1 means everyone tied for first, so no loss is
							// recorded.
							if (worstRankInRound != 1 && GameEngineSingleton<PlayerProfile>.Instance.ComputeRankingRound(partyModePlayer.player) == worstRankInRound)
							{
								partyModePlayer.player.lostRounds++;
							}
							clearRoundOnStart = true;
						}
						UpdateStats();
						SelectFirstPlayer();
					}
				}
				else
				{
					activePlayer = players[index];
				}
			}
		}
		// Also covers the case where the previous active player was cleared.
		if (activePlayer == null)
		{
			SelectFirstPlayer();
		}
		// A game needs at least two enabled players, so with fewer there is no active player.
		if (CountPlayersActive() < 2)
		{
			activePlayer = null;
		}
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		// Storage comes first so that activePlayer is set before the panels render the rows.
		InitializeStorage();
		if (!IsConfigurationValid())
		{
			ShowPanelInfo();
		}
		else
		{
			ShowPanelOverview();
		}
		Validate();
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
		if (panelInfo.activeSelf)
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
		else
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonConfigure.gameObject;
		}
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
	}

	/// <summary>
	/// Reloads both seasons and both teams from storage on each call and stores them in the four
	/// public fields as a side effect. Other methods read those fields only after calling this. A
	/// team that still needs a video watched to unlock counts as not set.
	/// </summary>
	public bool IsConfigurationValid()
	{
		leftSeasonSelected = GameEngineSingleton<PlayerProfile>.Instance.GetSeasonByName(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("PartyMode_LeftSeason", null));
		rightSeasonSelected = GameEngineSingleton<PlayerProfile>.Instance.GetSeasonByName(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("PartyMode_RightSeason", null));
		leftTeamSelected = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("PartyMode_LeftTeam", -1));
		rightTeamSelected = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("PartyMode_RightTeam", -1));
		if (leftTeamSelected != null && leftTeamSelected.RequiresVideoWatchToUnlock(false, true))
		{
			leftTeamSelected = null;
		}
		if (rightTeamSelected != null && rightTeamSelected.RequiresVideoWatchToUnlock(false, true))
		{
			rightTeamSelected = null;
		}
		if (leftSeasonSelected == null || rightSeasonSelected == null || leftTeamSelected == null || rightTeamSelected == null)
		{
			return false;
		}
		return true;
	}

	public bool IsPlayerConfigurationValid()
	{
		return CountPlayersActive() >= 2;
	}

	public void ShowPanelInfo()
	{
		panelInfo.SetActive(true);
		panelOverview.SetActive(false);
		buttonNext.gameObject.SetActive(true);
		buttonNextLabel.text = "开始";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		buttonNext.interactable = true;
	}

	/// <summary>
	/// Returns the highest rank number among enabled players, starting from 1. Example: round ranks
	/// 1, 2, 2 give 2, and all players tied at 1 give 1.
	/// </summary>
	public int GetWorstRankInRound()
	{
		int worstRank = 1;
		foreach (PartyModePlayer partyModePlayer in players)
		{
			if (partyModePlayer.player.isEnabled && GameEngineSingleton<PlayerProfile>.Instance.ComputeRankingRound(partyModePlayer.player) > worstRank)
			{
				worstRank = GameEngineSingleton<PlayerProfile>.Instance.ComputeRankingRound(partyModePlayer.player);
			}
		}
		return worstRank;
	}

	public void UpdatePlayers()
	{
		// Every row first gets the dimmed, inactive look. If the configuration is invalid the
		// method returns here and leaves all rows like that.
		foreach (PartyModePlayer partyModePlayer in players)
		{
			partyModePlayer.inputName.text = partyModePlayer.player.playerName;
			partyModePlayer.labelRank.text = string.Empty;
			partyModePlayer.labelRankRound.text = string.Empty;
			partyModePlayer.labelGoals.text = string.Empty;
			partyModePlayer.labelGoalsRound.text = string.Empty;
			partyModePlayer.labelEnable.text = string.Empty;
			partyModePlayer.imageBackground.color = new Color(1f, 1f, 1f, 0.3f);
			partyModePlayer.canvasGroupContent.alpha = 0.5f;
			partyModePlayer.buttonState.interactable = false;
			partyModePlayer.buttonNext.gameObject.SetActive(false);
			partyModePlayer.imageTrophy.gameObject.SetActive(false);
			partyModePlayer.imageTrophyLoser.gameObject.SetActive(false);
		}
		if (!IsConfigurationValid())
		{
			return;
		}
		foreach (PartyModePlayer partyModePlayer2 in players)
		{
			partyModePlayer2.buttonState.interactable = true;
			if (partyModePlayer2.player.isEnabled)
			{
				partyModePlayer2.imageBackground.color = Color.white;
				partyModePlayer2.canvasGroupContent.alpha = 1f;
				partyModePlayer2.labelEnable.text = "禁用";
				partyModePlayer2.labelGoalsRound.gameObject.SetActive(true);
				// A rank outside 1 to 4 leaves the label empty from the reset above.
				switch (GameEngineSingleton<PlayerProfile>.Instance.ComputeRankingTotal(partyModePlayer2.player))
				{
				case 1:
					partyModePlayer2.labelRank.text = "第一名";
					break;
				case 2:
					partyModePlayer2.labelRank.text = "第二名";
					break;
				case 3:
					partyModePlayer2.labelRank.text = "第三名";
					break;
				case 4:
					partyModePlayer2.labelRank.text = "第四名";
					break;
				}
				// lastRoundPlayed of 0 means this player has never played, so no overall rank is
				// shown.
				if (partyModePlayer2.player.lastRoundPlayed == 0)
				{
					partyModePlayer2.labelRank.text = string.Empty;
				}
				int rankRound = GameEngineSingleton<PlayerProfile>.Instance.ComputeRankingRound(partyModePlayer2.player);
				switch (rankRound)
				{
				case 1:
					partyModePlayer2.labelRankRound.text = "第一名";
					break;
				case 2:
					partyModePlayer2.labelRankRound.text = "第二名";
					break;
				case 3:
					partyModePlayer2.labelRankRound.text = "第三名";
					break;
				case 4:
					partyModePlayer2.labelRankRound.text = "第四名";
					break;
				}
				// During a round, players who have not played yet hide their round rank and round
				// goals. After the round closes, every player shows them.
				if (partyModePlayer2.player.lastRoundPlayed < currentRound && !clearRoundOnStart)
				{
					partyModePlayer2.labelRankRound.text = string.Empty;
					partyModePlayer2.labelGoalsRound.gameObject.SetActive(false);
				}
				partyModePlayer2.imageLoserRound.gameObject.SetActive(false);
				partyModePlayer2.imageWinnerRound.gameObject.SetActive(false);
				if (clearRoundOnStart)
				{
					// On a round where all tie at rank 1 nobody lost, as in the stats above, so
					// every player shows the winner marker.
					if (rankRound != 1 && rankRound == GetWorstRankInRound())
					{
						partyModePlayer2.imageLoserRound.gameObject.SetActive(true);
					}
					else if (rankRound == 1)
					{
						partyModePlayer2.imageWinnerRound.gameObject.SetActive(true);
					}
				}
				partyModePlayer2.labelGoals.text = "总数  " + partyModePlayer2.player.goalsSelfTotal + " : " + partyModePlayer2.player.goalsOtherTotal;
				partyModePlayer2.labelGoalsRound.text = string.Empty + partyModePlayer2.player.goalsSelfRound + " : " + partyModePlayer2.player.goalsOtherRound + string.Empty;
				// Players who have played this round get the first label. Eligible players who are
				// not active get the second. The active player gets the third and a green
				// background.
				if (partyModePlayer2.player.lastRoundPlayed == currentRound)
				{
					partyModePlayer2.buttonNext.gameObject.SetActive(true);
					partyModePlayer2.labelNext.text = "等待";
				}
				else if (partyModePlayer2 != activePlayer)
				{
					partyModePlayer2.buttonNext.gameObject.SetActive(true);
					partyModePlayer2.labelNext.text = "选择";
				}
				else if (partyModePlayer2 == activePlayer)
				{
					partyModePlayer2.buttonNext.gameObject.SetActive(true);
					partyModePlayer2.labelNext.text = "继续";
					partyModePlayer2.imageBackground.color = new Color(0f, 1f, 0f, 1f);
				}
				// Trophy counters are shown only when nonzero.
				if (partyModePlayer2.player.wonRounds > 0)
				{
					partyModePlayer2.imageTrophy.gameObject.SetActive(true);
					partyModePlayer2.labelTrophy.text = string.Empty + partyModePlayer2.player.wonRounds;
				}
				if (partyModePlayer2.player.lostRounds > 0)
				{
					partyModePlayer2.imageTrophyLoser.gameObject.SetActive(true);
					partyModePlayer2.labelTrophyLoser.text = string.Empty + partyModePlayer2.player.lostRounds;
				}
			}
			else
			{
				partyModePlayer2.labelEnable.text = "开启";
			}
		}
	}

	/// <summary>
	/// The focused object is saved and put back because redrawing the rows can move the selection.
	/// </summary>
	public void OnPlayerStateChanged(int index)
	{
		GameObject selectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		players[index].player.isEnabled = !players[index].player.isEnabled;
		// Disabling the active player hands the turn on. Example: with two enabled players,
		// disabling one leaves one, so SelectNextPlayer sets activePlayer to null.
		if (players[index] == activePlayer && !players[index].player.isEnabled)
		{
			SelectNextPlayer();
		}
		// Covers enabling a second player when nobody was active, so a turn becomes available.
		if (activePlayer == null)
		{
			SelectNextPlayer();
		}
		UpdatePlayers();
		Validate();
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedGameObject;
	}

	public void OnPlayerNextClicked(int index)
	{
		GameObject selectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// Only an enabled player who still owes a game this round can take the turn. Clicks on
		// anyone else only redraw the rows.
		if (players[index].player.isEnabled && players[index].player.lastRoundPlayed < currentRound)
		{
			activePlayer = players[index];
		}
		UpdatePlayers();
		Validate();
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedGameObject;
	}

	/// <summary>
	/// Shows the team names and logos only after IsConfigurationValid has refreshed the team
	/// fields.
	/// </summary>
	public void UpdateConfiguration()
	{
		if (!IsConfigurationValid())
		{
			labelNotConfigured.gameObject.SetActive(true);
			panelConfiguration.SetActive(false);
			buttonConfigureLabel.text = "配置";
			buttonReset.gameObject.SetActive(false);
			return;
		}
		labelNotConfigured.gameObject.SetActive(false);
		panelConfiguration.SetActive(true);
		buttonConfigureLabel.text = "更换";
		buttonReset.gameObject.SetActive(true);
		leftTeamName.text = leftTeamSelected.nameTeam;
		rightTeamName.text = rightTeamSelected.nameTeam;
		leftTeamLogo.sprite = leftTeamSelected.logo;
		rightTeamLogo.sprite = rightTeamSelected.logo;
	}

	public void UpdateStats()
	{
		labelGamesPlayed.text = "第" + currentRound + "轮";
		labelLeader.text = string.Empty;
		labelLoser.text = string.Empty;
	}

	public void ShowPanelOverview()
	{
		panelInfo.SetActive(false);
		panelOverview.SetActive(true);
		buttonNextLabel.text = "开始";
		UpdateConfiguration();
		UpdateStats();
		UpdatePlayers();
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonConfigure.gameObject;
		buttonNext.interactable = true;
	}

	public void OnConfigureClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuQuickGameMode);
	}

	/// <summary>
	/// Opens a confirmation dialog. The stats are reset only through its right button, which gets
	/// the initial focus.
	/// </summary>
	public void OnResetClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		Dialog dialog = Object.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
		dialog.labelHeader.text = "重置起点";
		dialog.labelButtonLeft.text = "取消";
		dialog.labelButtonRight.text = "重置";
		dialog.labelTitle.text = "请确认您想要停止统计！";
		dialog.labelText.text = string.Empty;
		dialog.onRightButton = OnResetConfirm;
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		menuManager.PushMenu(dialog);
	}

	public void OnResetConfirm()
	{
		// With these keys removed, InitializeStorage falls back to round 1 and no last player. The
		// stored seasons and teams are kept.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.Remove("PartyMode_CurrentRound");
		GameEngineSingleton<GameEngineStorage>.Instance.plist.Remove("PartyMode_LastPlayedPlayer");
		foreach (PartyModePlayer partyModePlayer in players)
		{
			partyModePlayer.player.Reset();
		}
		clearRoundOnStart = false;
		InitializeStorage();
		ShowPanelOverview();
		Validate();
	}

	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuGameModeSelect);
	}

	public void OnStartClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// From the info panel, the first press only switches to the overview.
		if (panelInfo.activeSelf)
		{
			ShowPanelOverview();
		}
		else if (IsConfigurationValid() && IsPlayerConfigurationValid() && activePlayer != null)
		{
			GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 = leftTeamSelected;
			GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 = rightTeamSelected;
			GameEngineSingleton<PlayerProfile>.Instance.demo = false;
			GameEngineSingleton<PlayerProfile>.Instance.returnToMenuAfterGame = base.name;
			GameEngineSingleton<PlayerProfile>.Instance.homeMatch = true;
			GameEngineSingleton<PlayerProfile>.Instance.partyPlayer = activePlayer.player;
			GameEngineSingleton<PlayerProfile>.Instance.LoadGameOptionsForCurrentGameMode();
			// The player is marked as having played, and their seat is saved before the game
			// starts, so the menu moves on to the next player when it reopens after the match.
			activePlayer.player.lastRoundPlayed = currentRound;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("PartyMode_LastPlayedPlayer", activePlayer.index);
			// The first game of a new round zeroes every player's round goals and marks them all
			// as still to play.
			if (clearRoundOnStart)
			{
				foreach (PartyModePlayer partyModePlayer in players)
				{
					partyModePlayer.player.goalsSelfRound = 0;
					partyModePlayer.player.goalsOtherRound = 0;
					partyModePlayer.player.toPlay = true;
				}
			}
			clearRoundOnStart = false;
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
			activePlayer.player.toPlay = false;
			// One human player is placed on Team1, and the other three slots are left unset.
			GameEngineSingleton<PlayerProfile>.Instance.players = 1;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[0] = Game.Team.Team1;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[1] = Game.Team.NotSet;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[2] = Game.Team.NotSet;
			GameEngineSingleton<PlayerProfile>.Instance.playersTeam[3] = Game.Team.NotSet;
			// With two or more connected controllers the side selection menu comes next. Otherwise
			// the game starts from the current menu.
			if (GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2)
			{
				menuManager.ShowMenu(menuSelectSide);
			}
			else
			{
				menuManager.StartGame(menuManager.CurrentMenu);
			}
			UnityCallSDK.U3dCallSDKGameProgress("PartyGameNum", null, null, null, null);
			Debug.Log("执行派对埋点 =PartyGameNum");
			// The PartyGame flag in PlayerPrefs lets this second event fire only while the flag is
			// still 0.
			if (PlayerPrefs.GetInt("PartyGame") == 0)
			{
				PlayerPrefs.SetInt("PartyGame", 1);
				UnityCallSDK.U3dCallSDKGameProgress("PartyGame", null, null, null, null);
			}
			SingleData<UnityCallSDK>.Instance.CloseBanner();
			SingleData<UnityCallSDK>.Instance.banner = "126";
			SingleData<UnityCallSDK>.Instance.OpenBanner();
		}
	}

	public void Validate()
	{
		buttonNext.interactable = true;
		if (panelInfo.activeSelf)
		{
			buttonNext.interactable = true;
		}
		else if (IsConfigurationValid() && IsPlayerConfigurationValid() && activePlayer != null)
		{
			buttonNext.interactable = true;
		}
	}

	/// <summary>
	/// Follows the start path without launching a match. It adds random goals to both the round and
	/// total counters, saves, and reruns the opening logic so the next player is picked.
	/// Random.Range with int bounds excludes the maximum, so each side gets 0 to 59 goals.
	/// </summary>
	public void SimulateWin()
	{
		if (activePlayer != null)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.Click();
			if (clearRoundOnStart)
			{
				foreach (PartyModePlayer partyModePlayer in players)
				{
					partyModePlayer.player.goalsSelfRound = 0;
					partyModePlayer.player.goalsOtherRound = 0;
					partyModePlayer.player.toPlay = true;
				}
			}
			clearRoundOnStart = false;
			activePlayer.player.toPlay = false;
			activePlayer.player.lastRoundPlayed = currentRound;
			int goalsSelf = Random.Range(0, 60);
			int goalsOther = Random.Range(0, 60);
			activePlayer.player.goalsSelfRound += goalsSelf;
			activePlayer.player.goalsOtherRound += goalsOther;
			activePlayer.player.goalsSelfTotal += goalsSelf;
			activePlayer.player.goalsOtherTotal += goalsOther;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("PartyMode_LastPlayedPlayer", activePlayer.index);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
			// Reloads from storage, which treats the seat saved just above as the last player and
			// advances from there.
			InitializeStorage();
			if (!IsConfigurationValid())
			{
				ShowPanelInfo();
			}
			else
			{
				ShowPanelOverview();
			}
			Validate();
		}
	}
}
