/*
 * Holds the definition lists and the choices for the next game, and reads and writes per-mode
 * options and season state in the shared storage property list. Awake turns the Inspector values
 * of the options into defaults, so LoadGameOptionsForCurrentGameMode falls back to them for a mode
 * that has nothing stored. That method and its save counterpart both need
 * selectedGameModeDefinition set first. Party rankings are counted over every PartyModePlayer in
 * the scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's definitions and the player's current choices. Options and season progress per game
/// mode are kept in storage under the mode's gameSettingsStorageKeyPrefix.
/// </summary>
[Prefab]
public class PlayerProfile : GameEngineSingleton<PlayerProfile> {
	[Header("Definitions")]
	public List<GameModeDefinition> gameModeDefinitions;
	public List<SeasonDefinition> seasonDefinitions;
	public List<TeamDefinition> teamDefinitions;
	public List<BallDefinition> ballDefinitions;
	public List<DunkDefinition> dunkDefinitions;

	[Header("Options")]
	public int level;
	public int time;
	public bool autoRun;
	// Kit per side: 0 kit 1, 1 kit 2, 2 and 3 the alternatives
	public int[] teamColors = new int[2] { 0, 1 };

	[Header("Current game")]
	public GameModeDefinition selectedGameModeDefinition;
	public TeamDefinition selectedTeam1;
	public TeamDefinition selectedTeam2;
	public bool homeMatch;
	public bool demo;
	public int players;
	public Game.Team[] playersTeam = new Game.Team[4];
	public PartyPlayer partyPlayer;
	public string returnToMenuAfterGame;

	private int defaultLevel;
	private int defaultTime;
	private bool defaultAutoRun;
	private int[] defaultTeamColors;

	/// <summary>
	/// Clone keeps the defaults separate from teamColors, which the load method overwrites in
	/// place. Without it, the defaults would change with every load.
	/// </summary>
	void Awake() {
		defaultLevel = level;
		defaultTime = time;
		defaultAutoRun = autoRun;
		defaultTeamColors = (int[])teamColors.Clone();
	}

	private GameEnginePropertyList plist {
		get {
			return GameEngineSingleton<GameEngineStorage>.Instance.plist;
		}
	}

	/// <summary>
	/// A null or empty name gives null without searching. An unknown name also gives null, because
	/// List.Find returns the default value.
	/// </summary>
	public SeasonDefinition GetSeasonByName(string seasonName) {
		if (string.IsNullOrEmpty(seasonName)) {
			return null;
		}
		return seasonDefinitions.Find(x => x.seasonName == seasonName);
	}

	public TeamDefinition GetTeamByUniqueId(int no) {
		return teamDefinitions.Find(x => x.no == no);
	}

	/// <summary>
	/// The shirt colour of side 0 (team 1) or 1 (team 2) in the kit chosen for it.
	/// </summary>
	public Color GetTeamColor(int side) {
		// Any side other than 0 is treated as team 2. Pants and socks are computed too, but only
		// the shirt colour is returned.
		TeamDefinition team = side == 0 ? selectedTeam1 : selectedTeam2;
		Color pants = Color.black;
		Color shirt = Color.black;
		Color socks = Color.black;
		team.CalcColor(teamColors[side == 0 ? 0 : 1], ref pants, ref shirt, ref socks);
		return shirt;
	}

	public bool IsSeasonRunning(SeasonDefinition season) {
		// The running flag is keyed by the season asset's name alone, so it is shared across game
		// modes, unlike the season team below.
		return plist.getBool(season.name + ".Running", false);
	}

	public void SetSeasonRunning(SeasonDefinition season, bool running) {
		plist.setBool(season.name + ".Running", running);
	}

	public string GetLastPlayedSeason(GameModeDefinition gameMode) {
		return plist.getString(gameMode.gameSettingsStorageKeyPrefix + ".LastPlayedSeason", string.Empty);
	}

	public void SetLastPlayedSeason(SeasonDefinition season, GameModeDefinition gameMode) {
		// Stores seasonName rather than the asset name, so the stored value can be passed to
		// GetSeasonByName.
		plist.setString(gameMode.gameSettingsStorageKeyPrefix + ".LastPlayedSeason", season.seasonName);
	}

	public int GetSeasonTeam(SeasonDefinition season, GameModeDefinition gameMode) {
		// A result of -1 means no team has been stored yet. Any other value is a
		// TeamDefinition.no, which GetTeamByUniqueId resolves.
		return plist.getInt(gameMode.gameSettingsStorageKeyPrefix + "." + season.name + "." + SeasonManager.StorageKey.SeasonTeam, -1);
	}

	public void SetSeasonTeam(SeasonDefinition season, GameModeDefinition gameMode, TeamDefinition team) {
		plist.setInt(gameMode.gameSettingsStorageKeyPrefix + "." + season.name + "." + SeasonManager.StorageKey.SeasonTeam, team.no);
	}

	public void ResetSeason(SeasonDefinition season) {
		GameEngineSingleton<SeasonManager>.Instance.ResetSeason(season);
		SetSeasonRunning(season, false);
	}

	public void LoadGameOptionsForCurrentGameMode() {
		string prefix = selectedGameModeDefinition.gameSettingsStorageKeyPrefix;
		level = plist.getInt(prefix + ".Level", defaultLevel);
		time = plist.getInt(prefix + ".Time", defaultTime);
		autoRun = plist.getBool(prefix + ".AutoRun", defaultAutoRun);
		teamColors[0] = plist.getInt(prefix + ".TeamColor1", defaultTeamColors[0]);
		teamColors[1] = plist.getInt(prefix + ".TeamColor2", defaultTeamColors[1]);
	}

	public void SaveGameOptionsForCurrentGameMode() {
		string prefix = selectedGameModeDefinition.gameSettingsStorageKeyPrefix;
		plist.setInt(prefix + ".Level", level);
		plist.setInt(prefix + ".Time", time);
		plist.setBool(prefix + ".AutoRun", autoRun);
		plist.setInt(prefix + ".TeamColor1", teamColors[0]);
		plist.setInt(prefix + ".TeamColor2", teamColors[1]);
	}

	/// <summary>
	/// Rank among the enabled party players by goal difference in the current round; equal
	/// differences share a rank, and a disabled player ranks behind them all.
	/// </summary>
	public int ComputeRankingRound(PartyPlayer player) {
		return ComputeRanking(player, p => p.goalsSelfRound - p.goalsOtherRound);
	}

	public int ComputeRankingTotal(PartyPlayer player) {
		return ComputeRanking(player, p => p.goalsSelfTotal - p.goalsOtherTotal);
	}

	/// <summary>
	/// The rank is 1 plus the number of enabled players strictly ahead. Example: round differences
	/// of 3, 3 and 1 give ranks 1, 1 and 3, and a disabled player alongside two enabled ones gets
	/// rank 3. The player's own entry never counts, because its difference is not greater than
	/// itself.
	/// </summary>
	private int ComputeRanking(PartyPlayer player, System.Func<PartyPlayer, int> difference) {
		int rank = 1;
		foreach (PartyModePlayer other in FindObjectsOfType<PartyModePlayer>()) {
			if (other.player.isEnabled && (!player.isEnabled || difference(other.player) > difference(player))) {
				rank++;
			}
		}
		return rank;
	}
}
