/*
 * Extends RewardItem with the data for one game mode: its mode value, party flag, storage key
 * prefix, menu title and seasons.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameModeDefinition : RewardItem {
	[Header("Game mode data")]
	public Game.GameMode gameMode;
	public bool partyMode;
	public string gameSettingsStorageKeyPrefix;
	public string seasonsMenuTitle;
	public List<SeasonDefinition> filterSeasons;
	public SeasonDefinition seasonDefinition;
}
