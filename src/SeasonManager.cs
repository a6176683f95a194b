/*
 * Runs season play and keeps all of its state as integer and string entries in the
 * GameEngineStorage plist, under keys built from a season name or game-mode prefix, an optional
 * team name and a StorageKey member. A season may have a round-robin stage (a single league table
 * or EM-style groups of four) followed by a knockout bracket of 8 or 16 teams. simuRound advances
 * a season by one user game and simulates the other matches at random, weighted by each team's
 * winFactor. The stored SeasonRound counter sets the phase: values up to season.rounds are
 * round-robin rounds and higher ones mean the knockout phase, which isKOPhase, getOpponent and
 * simuRound all read. The bracket is a grid of 7 columns by up to 4 rows whose cells saveSeasonKO
 * writes and nextKORound advances; when a season ends, the user's rank, a progress flag and
 * trophies are stored and storage Save is called.
 */
using System;
using System.Collections.Generic;

[Prefab]
public class SeasonManager : GameEngineSingleton<SeasonManager> {
  /// <summary>
  /// Groups A to F stand for indices 0 to 5 in the list built by sortSeasonEM, where each group
  /// fills four consecutive entries; GetGroupRank turns a group and rank into a list index on that
  /// basis.
  /// </summary>
  private enum EMGroup {
    A,
    B,
    C,
    D,
    E,
    F
  }

  /// <summary>
  /// Each member's ToString name becomes the last part of a storage key, so renaming a member
  /// changes its key and values saved under the old name are no longer found.
  /// </summary>
  public enum StorageKey {
    GameModeFingerShownNew,
    GamesWonForAchievement,
    LeaderboardWorldRankings,
    Trophy1,
    Trophy2,
    Trophy3,
    TrophyGoldCount,
    TrophySilverCount,
    TrophyBronzeCount,
    SeasonTeam,
    SeasonRound,
    SeasonPoints,
    SeasonGames,
    SeasonLost,
    SeasonWon,
    SeasonRankCurrent,
    SeasonRankPast,
    SeasonLastFinishingRank,
    SeasonLastFinishingKORound,
    SeasonQualifiedKO,
    ProgressCompleted
  }

  /// <summary>
  /// The numbers are what gets stored and compared in calcTrophies, so a higher value means a
  /// better trophy and 0 marks an empty trophy slot.
  /// </summary>
  public enum Trophy {
    None = 0,
    Bronze = 1,
    Silver = 2,
    Gold = 3
  }

  /// <summary>
  /// Each season's round table is built once here, before getOpponentRR and getOpponentRR_EM index
  /// season.roundTable.
  /// </summary>
  public void Awake() {
    foreach (var season in GameEngineSingleton<PlayerProfile>.Instance.seasonDefinitions) {
      season.BuildRoundTable();
    }
  }

  /// <summary>
  /// Global values use the bare key name and read as 0 when nothing was saved.
  /// </summary>
  public int loadValue(SeasonManager.StorageKey storageKey) {
    string str = storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str, 0);
  }

  public int saveValue(SeasonManager.StorageKey storageKey, int value) {
    string str = storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str, value);
  }

  /// <summary>
  /// Keys take the form season name, dot, key name. SeasonRound defaults to 1 rather than 0, so a
  /// season never played reads as standing at its first round.
  /// </summary>
  public int loadSeasonValue(SeasonDefinition season, SeasonManager.StorageKey storageKey) {
    string str = season.name + "." + storageKey.ToString();
    int def = storageKey != SeasonManager.StorageKey.SeasonRound ? 0 : 1;
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str, def);
  }

  public void saveSeasonValue(SeasonDefinition season, SeasonManager.StorageKey storageKey, int value) {
    string str = season.name + "." + storageKey.ToString();
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str, value);
  }

  /// <summary>
  /// The team name sits between season and key, so every team has its own stats and trophies in
  /// each season.
  /// </summary>
  public int loadSeasonTeamValue(SeasonDefinition season, TeamDefinition team, SeasonManager.StorageKey storageKey) {
    string str = season.name + "." + team.name + "." + storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str, 0);
  }

  public void saveSeasonTeamValue(SeasonDefinition season, TeamDefinition team, SeasonManager.StorageKey storageKey, int value) {
    string str = season.name + "." + team.name + "." + storageKey.ToString();
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str, value);
  }

  /// <summary>
  /// Game modes use their gameSettingsStorageKeyPrefix where seasons use their name; the rest of
  /// the key is built the same way.
  /// </summary>
  public int loadGamemodeValue(GameModeDefinition gameMode, SeasonManager.StorageKey storageKey) {
    string str = gameMode.gameSettingsStorageKeyPrefix + "." + storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str, 0);
  }

  public int saveGamemodeValue(GameModeDefinition gameMode, SeasonManager.StorageKey storageKey, int value) {
    string str = gameMode.gameSettingsStorageKeyPrefix + "." + storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str, value);
  }

  public int loadGamemodeTeamValue(GameModeDefinition gameMode, TeamDefinition team, SeasonManager.StorageKey storageKey) {
    string str = gameMode.gameSettingsStorageKeyPrefix + "." + team.name + "." + storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str, 0);
  }

  public int saveGamemodeTeamValue(GameModeDefinition gameMode, TeamDefinition team, SeasonManager.StorageKey storageKey, int value) {
    string str = gameMode.gameSettingsStorageKeyPrefix + "." + team.name + "." + storageKey.ToString();
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str, value);
  }

  /// <summary>
  /// Reads one bracket cell, with x the column and y the row. Teams are stored as numbers and found
  /// again in season.teams with List.Find, which gives null when no team has that number. wins1 and
  /// wins2 are the games each side has won so far in the series.
  /// </summary>
  public void loadSeasonKO(SeasonDefinition season, int x, int y, ref TeamDefinition team1, ref TeamDefinition team2, ref int wins1, ref int wins2) {
    string str1 = season.name + ".KO." + x + "." + y;
    int no1 = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str1 + ".team1", 0);
    int no2 = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str1 + ".team2", 0);
    team1 = season.teams.Find(i => i.no == no1);
    team2 = season.teams.Find(i => i.no == no2);
    wins1 = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str1 + ".wins1", 0);
    wins2 = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(str1 + ".wins2", 0);
  }

  /// <summary>
  /// All game scores of the cell's series as one string that simuKO extends; empty when no game was
  /// played.
  /// </summary>
  public string loadSeasonKOscores(SeasonDefinition season, int x, int y) {
    string str = season.name + ".KO." + x + "." + y;
    return GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(str + ".scores", string.Empty);
  }

  /// <summary>
  /// A null team is written as number 0. The scores string is kept under its own key and is left
  /// unchanged here.
  /// </summary>
  private void saveSeasonKO(SeasonDefinition season, int x, int y, TeamDefinition team1, TeamDefinition team2, int wins1, int wins2) {
    string str = season.name + ".KO." + x + "." + y;
    int no1 = team1 != null ? team1.no : 0;
    int no2 = team2 != null ? team2.no : 0;
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str + ".team1", no1);
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str + ".team2", no2);
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str + ".wins1", wins1);
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(str + ".wins2", wins2);
  }

  private void saveSeasonKOscores(SeasonDefinition season, int x, int y, string scores) {
    string str = season.name + ".KO." + x + "." + y;
    GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(str + ".scores", scores);
  }

  /// <summary>
  /// Bumps the stored win counter and raises the world ranking value by (150 + opponent strength -
  /// own strength) * (level + 1), strength being offense + defense. Example: own 10 + 10 = 20,
  /// opponent 15 + 12 = 27, level 2 gives (150 + 7) * 3 = 471 points added.
  /// </summary>
  public void submitScoreAndAchievement(TeamDefinition team1, TeamDefinition team2, int goalDifference, int level) {
    int gamesWon = GameEngineSingleton<SeasonManager>.Instance.loadValue(SeasonManager.StorageKey.GamesWonForAchievement) + 1;
    GameEngineSingleton<SeasonManager>.Instance.saveValue(SeasonManager.StorageKey.GamesWonForAchievement, gamesWon);
    int ranking = GameEngineSingleton<SeasonManager>.Instance.loadValue(SeasonManager.StorageKey.LeaderboardWorldRankings);
    int strength1 = team1.offense + team1.defense;
    int strengthDiff = team2.offense + team2.defense - strength1;
    int basePoints = 150 + strengthDiff;
    int points = basePoints * (level + 1);
    int newRanking = ranking + points;
    GameEngineSingleton<SeasonManager>.Instance.saveValue(SeasonManager.StorageKey.LeaderboardWorldRankings, newRanking);
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  /// <summary>
  /// Keeps the three best trophies in descending order, 0 meaning an empty slot, and inserts the
  /// new one where it belongs, pushing lower ones down. Example: slots 3, 1, 0 and a new 2 skip
  /// slot 1 (3 is not below 2), land in slot 2, and the old 1 moves to slot 3, giving 3, 2, 1.
  /// Adding 1 to 3, 2, 1 changes nothing, since slot 3 already holds at least 1.
  /// </summary>
  private void calcTrophies(int trophy, ref int trophy1, ref int trophy2, ref int trophy3) {
    if (trophy1 == 0 || trophy1 < trophy) {
      trophy3 = trophy2;
      trophy2 = trophy1;
      trophy1 = trophy;
    }
    else if (trophy2 == 0 || trophy2 < trophy) {
      trophy3 = trophy2;
      trophy2 = trophy;
    }
    else {
      if (trophy3 != 0 && trophy3 >= trophy)
        return;
      trophy3 = trophy;
    }
  }

  /// <summary>
  /// Merges one newly won trophy into the team's top three for the season, writes them back and
  /// then bumps the season's count for that medal.
  /// </summary>
  private void saveTrophy(SeasonDefinition season, TeamDefinition team, SeasonManager.Trophy trophyParam) {
    int trophy1 = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy1);
    int trophy2 = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy2);
    int trophy3 = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy3);
    this.calcTrophies((int) trophyParam, ref trophy1, ref trophy2, ref trophy3);
    this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy1, trophy1);
    this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy2, trophy2);
    this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy3, trophy3);
    // Only a medal bumps a counter; Trophy.None matches no case and counts nothing. These counts
    // are kept per season, not per team.
    switch (trophyParam) {
    case SeasonManager.Trophy.Bronze:
      int bronzeCount = this.loadSeasonValue(season, SeasonManager.StorageKey.TrophyBronzeCount);
      this.saveSeasonValue(season, SeasonManager.StorageKey.TrophyBronzeCount, bronzeCount + 1);
      break;
    case SeasonManager.Trophy.Silver:
      int silverCount = this.loadSeasonValue(season, SeasonManager.StorageKey.TrophySilverCount);
      this.saveSeasonValue(season, SeasonManager.StorageKey.TrophySilverCount, silverCount + 1);
      break;
    case SeasonManager.Trophy.Gold:
      int goldCount = this.loadSeasonValue(season, SeasonManager.StorageKey.TrophyGoldCount);
      this.saveSeasonValue(season, SeasonManager.StorageKey.TrophyGoldCount, goldCount + 1);
      break;
    }
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  /// <summary>
  /// Reads the three slots kept by calcTrophies, best first, with None for empty slots.
  /// </summary>
  public void getTrophies(SeasonDefinition season, TeamDefinition team, ref SeasonManager.Trophy trophy1, ref SeasonManager.Trophy trophy2, ref SeasonManager.Trophy trophy3) {
    trophy1 = (SeasonManager.Trophy) this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy1);
    trophy2 = (SeasonManager.Trophy) this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy2);
    trophy3 = (SeasonManager.Trophy) this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.Trophy3);
  }

  public void getTrophiesCount(SeasonDefinition season, ref int gold, ref int silver, ref int bronze) {
    gold = this.loadSeasonValue(season, SeasonManager.StorageKey.TrophyGoldCount);
    silver = this.loadSeasonValue(season, SeasonManager.StorageKey.TrophySilverCount);
    bronze = this.loadSeasonValue(season, SeasonManager.StorageKey.TrophyBronzeCount);
  }

  /// <summary>
  /// Holds the table rank after the round robin, which a finished knockout then replaces with the
  /// bracket rank from getBestKORound.
  /// </summary>
  public int getSeasonLastFinishingRank(SeasonDefinition season) {
    return this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingRank);
  }

  public int getSeasonLastFinishingKORound(SeasonDefinition season) {
    return this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingKORound);
  }

  /// <summary>
  /// Same merge and medal count as the season overload, but stored under the game mode's key
  /// prefix.
  /// </summary>
  public void saveTrophy(GameModeDefinition gameModeDefinition, TeamDefinition team, SeasonManager.Trophy trophyParam) {
    int trophy1 = this.loadGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy1);
    int trophy2 = this.loadGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy2);
    int trophy3 = this.loadGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy3);
    this.calcTrophies((int) trophyParam, ref trophy1, ref trophy2, ref trophy3);
    this.saveGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy1, trophy1);
    this.saveGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy2, trophy2);
    this.saveGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy3, trophy3);
    switch (trophyParam) {
    case SeasonManager.Trophy.Bronze:
      int bronzeCount = this.loadGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophyBronzeCount);
      this.saveGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophyBronzeCount, bronzeCount + 1);
      break;
    case SeasonManager.Trophy.Silver:
      int silverCount = this.loadGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophySilverCount);
      this.saveGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophySilverCount, silverCount + 1);
      break;
    case SeasonManager.Trophy.Gold:
      int goldCount = this.loadGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophyGoldCount);
      this.saveGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophyGoldCount, goldCount + 1);
      break;
    }
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  /// <summary>
  /// Sets the season's completed flag; submitGameProgress counts any nonzero value.
  /// </summary>
  public void saveProgress(SeasonDefinition season) {
    this.saveSeasonValue(season, SeasonManager.StorageKey.ProgressCompleted, 1);
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  public void saveProgress(GameModeDefinition gameMode) {
    this.saveGamemodeValue(gameMode, SeasonManager.StorageKey.ProgressCompleted, 1);
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  /// <summary>
  /// Adds up completion as a percentage: 20 split evenly over the two listed game modes and 80
  /// split evenly over all seasons. Example: with 4 seasons, a finished Tutorial and 2 finished
  /// seasons give 10 + 20 + 20 = 50.
  /// </summary>
  public void submitGameProgress() {
    PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile>.Instance;
    float progress = 0.0f;
    string[] gameModes = new string[2] { "Tutorial", "QuickGame" };
    float progressPerGameMode = 20f / gameModes.Length;
    for (int index = 0; index < gameModes.Length; index++) {
      string gameMode = gameModes[index];
      // List.Find returns the first definition whose name contains the text; each listed name must
      // match one, because the result is used at once for its key prefix.
      if (this.loadGamemodeValue(playerProfile.gameModeDefinitions.Find(x => x.name.Contains(gameMode)), SeasonManager.StorageKey.ProgressCompleted) > 0)
        progress += progressPerGameMode;
    }
    float progressPerSeason = 80f / playerProfile.seasonDefinitions.Count;
    foreach (SeasonDefinition season in playerProfile.seasonDefinitions) {
      if (this.loadSeasonValue(season, SeasonManager.StorageKey.ProgressCompleted) > 0)
        progress += progressPerSeason;
    }
    // The total is only logged, clamped to the range 0 to 100.
    UnityEngine.Debug.Log("### GameProgress: " + UnityEngine.Mathf.Clamp(progress, 0.0f, 100f));
  }

  public void getTrophies(GameModeDefinition gameModeDefinition, TeamDefinition team, ref SeasonManager.Trophy trophy1, ref SeasonManager.Trophy trophy2, ref SeasonManager.Trophy trophy3) {
    trophy1 = (SeasonManager.Trophy) this.loadGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy1);
    trophy2 = (SeasonManager.Trophy) this.loadGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy2);
    trophy3 = (SeasonManager.Trophy) this.loadGamemodeTeamValue(gameModeDefinition, team, SeasonManager.StorageKey.Trophy3);
  }

  public void getTrophiesCount(GameModeDefinition gameModeDefinition, ref int gold, ref int silver, ref int bronze) {
    gold = this.loadGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophyGoldCount);
    silver = this.loadGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophySilverCount);
    bronze = this.loadGamemodeValue(gameModeDefinition, SeasonManager.StorageKey.TrophyBronzeCount);
  }

  public bool hasSeasonGotRoundRobin(SeasonDefinition season) {
    return season.rounds > 0;
  }

  public bool hasSeasonGotKOphase(SeasonDefinition season) {
    return season.KoTeams > 0;
  }

  /// <summary>
  /// A season without a round robin counts as qualified at once; otherwise the flag that simuRound
  /// saves when the round robin ends decides.
  /// </summary>
  public bool qualifiedForKOphase(SeasonDefinition season) {
    return !this.hasSeasonGotRoundRobin(season) || this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonQualifiedKO) != 0;
  }

  /// <summary>
  /// Each simulated round-robin round raises SeasonRound by one, so the value passes season.rounds
  /// only after the last round has been played.
  /// </summary>
  public bool isRoundRobinFinished(SeasonDefinition season) {
    return this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound) > season.rounds;
  }

  /// <summary>
  /// True when there is no bracket, when the user did not qualify, or when the final's series is
  /// decided.
  /// </summary>
  public bool isKOFinished(SeasonDefinition season) {
    if (season.KoTeams == 0)
      return true;
    if (!this.qualifiedForKOphase(season))
      return true;

    TeamDefinition first_team = null;
    TeamDefinition second_team = null;
    int first_team_wins = 0;
    int second_team_wins = 0;
    // Only the final is read, column 3 row 0; before it is filled both win counts load as 0, so
    // the season reads as unfinished.
    this.loadSeasonKO(season, 3, 0, ref first_team, ref second_team, ref first_team_wins, ref second_team_wins);

    // Example: best of 5 needs 5 / 2 + 1 = 3 wins; best of 4 also needs 3 under integer division.
    int majority = season.KoBestof / 2 + 1;
    return first_team_wins == majority || second_team_wins == majority;
  }

  public bool isSeasonFinished(SeasonDefinition season) {
    return this.isRoundRobinFinished(season) && this.isKOFinished(season);
  }

  /// <summary>
  /// Records one user game and moves the season on. In the knockout phase it plays the user's
  /// series game and, once the final is decided, stores the reached round, rank, progress and
  /// trophy. In the round robin it simulates the whole round, skips a following bye by calling
  /// itself, and after the last round ranks the table and either seeds the bracket or hands out the
  /// table trophy.
  /// </summary>
  public void simuRound(SeasonDefinition season, TeamDefinition team1, TeamDefinition team2, Game.Team won, int score1, int score2) {
    int round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
    // A stored 0 only comes from an explicit write, since a missing value reads as 1; it is lifted
    // to 1 so the round checks below start at the first round.
    if (round == 0) {
      round = 1;
      this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, round);
    }
    // Round robin over and no bracket: nothing is left to play, so only a save happens.
    if (round > season.rounds && season.KoTeams == 0) {
      GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }
    else if (this.isKOPhase(season, team1)) {
      this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, round + 1);
      this.simuKO(season, team1, team2, won, false, score1, score2);
      if (this.isKOFinished(season)) {
        int rank = 0;
        // A rank of 999 from getBestKORound means the user did not reach the semifinals, so no
        // trophy is given; this rank replaces the table rank stored at the end of the round robin.
        int bestKoRound = this.getBestKORound(season, team1, ref rank);
        this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingKORound, bestKoRound);
        this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingRank, rank);
        this.saveProgress(season);
        switch (rank) {
        case 1:
          this.saveTrophy(season, team1, SeasonManager.Trophy.Gold);
          break;
        case 2:
          this.saveTrophy(season, team1, SeasonManager.Trophy.Silver);
          break;
        case 3:
          this.saveTrophy(season, team1, SeasonManager.Trophy.Bronze);
          break;
        }
      }
      GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }
    else {
      // Simulating the round also raises SeasonRound, which is why it is read again below.
      if (!season.isEM) {
        this.simuRR(season, team1, won);
      } else {
        this.simuRR_EM(season, team1, won);
      }
      round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
      if (round <= season.rounds) {
        bool home = true;
        // A null opponent means the user's team has a bye in the new round. The round is simulated
        // at once with no result so the user is never asked to play it. That call does the rest
        // below, the season's end included, so it is not done twice here.
        if (this.getOpponent(season, team1, ref home) == null) {
          this.simuRound(season, team1, team2, Game.Team.NotSet, 0, 0);
          return;
        }
      }
      round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
      // True only in the call that has just finished the last round-robin round.
      if (round == season.rounds + 1) {
        List<TeamDefinition> source;
        if (!season.isEM) {
          source = this.sortSeason(season, team1);
        } else {
          int myGroup = -1;
          // For EM seasons the table is the user's own group of four, found through myGroup from
          // the full sort.
          source = this.sortSeasonEM(season, team1, ref myGroup);
          source = this.sortGroupEM(season, team1, myGroup);
        }
        // rank ends as the user's 1-based table position. In EM seasons it is the position within
        // the user's own group.
        int rank = 1;
        foreach (TeamDefinition team in source) {
          if (team == team1)
            break;
          ++rank;
        }
        this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingRank, rank);
        // initKO and initKO_EM fill only the first bracket stage, so scanning all 7 by 4 cells
        // finds the user only when the table seeded them.
        if (season.KoTeams > 0) {
          if (!season.isEM) {
            this.initKO(season, team1);
          } else {
            this.initKO_EM(season, team1);
          }
          bool qualified = false;
          TeamDefinition koTeam1 = null, koTeam2 = null;
          int wins1 = 0;
          int wins2 = 0;
          for (int x = 0; x < 4; ++x) {
            for (int y = 0; y < 7; ++y) {
              this.loadSeasonKO(season, y, x, ref koTeam1, ref koTeam2, ref wins1, ref wins2);
              if (team1 == koTeam1 || team1 == koTeam2)
                qualified = true;
            }
          }
          this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonQualifiedKO, qualified ? 1 : 0);
          // Moving SeasonRound past rounds + 1 keeps this block from running again and puts the
          // season into the knockout phase for isKOPhase.
          this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, round + 1);
          // A user who did not qualify gets the whole bracket simulated now; userKO set to true
          // makes simuKO keep going until the final is decided.
          if (!qualified) {
            this.simuKO(season, team1, team2, Game.Team.NotSet, true, 0, 0);
          }
        } else {
          // Without a knockout stage the table rank alone decides the trophy: places 1 to 3 give
          // gold, silver and bronze.
          this.saveProgress(season);
          switch (rank) {
          case 1:
            this.saveTrophy(season, team1, SeasonManager.Trophy.Gold);
            break;
          case 2:
            this.saveTrophy(season, team1, SeasonManager.Trophy.Silver);
            break;
          case 3:
            this.saveTrophy(season, team1, SeasonManager.Trophy.Bronze);
            break;
          }
        }
      }
      GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }
  }

  /// <summary>
  /// Picks the opponent for the current SeasonRound: from the bracket in the knockout phase,
  /// otherwise from the round table. Null means the team has no match this round. home is only
  /// written when an opponent is found.
  /// </summary>
  public TeamDefinition getOpponent(SeasonDefinition season, TeamDefinition forTeam, ref bool home) {
    if (this.isKOPhase(season, forTeam)) {
      return this.getOpponentKO(season, forTeam, ref home);
    }
    if (!season.isEM) {
      return this.getOpponentRR(season, forTeam, ref home);
    }
    return this.getOpponentRR_EM(season, forTeam, ref home);
  }

  /// <summary>
  /// The team's index in season.teams selects its column of the round table; a team that is not
  /// found uses index 0.
  /// </summary>
  private TeamDefinition getOpponentRR(SeasonDefinition season, TeamDefinition forTeam, ref bool home) {
    int round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
    int teamIndex = 0;
    for (int index = 0; index < season.teams.Count; ++index) {
      if (season.teams[index] == forTeam) {
        teamIndex = index;
        break;
      }
    }
    // An odd team count is rounded up to even, and a full cycle then has length - 1 rounds.
    int length = season.teams.Count;
    if ((length & 1) == 1)
      ++length;
    int tableRound;
    // Wraps rounds past one cycle back into 1 to length - 1, for repeated legs. Example: 6 teams
    // give 5 rounds per cycle, so round 7 reads table row 7 - 5 = 2.
    for (tableRound = round; tableRound > length - 1; tableRound -= length - 1) {
    }
    // The entry is the opponent's index in season.teams, or -1 when the team has no opponent in
    // that round.
    int opponentIndex = season.roundTable[tableRound - 1, teamIndex];
    if (opponentIndex != -1) {
      // Home and away alternate by round: even rounds count as home.
      home = round % 2 == 0;
      return season.teams[opponentIndex];
    }
    return null;
  }

  /// <summary>
  /// Finds the team's group and its position 0 to 3 within it; the round table is indexed by that
  /// position and the opponent is taken from the same group.
  /// </summary>
  private TeamDefinition getOpponentRR_EM(SeasonDefinition season, TeamDefinition forTeam, ref bool home) {
    int round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
    int position = 0;
    int group = 0;
    for (int groupNo = 0; groupNo < season.groupPhase.groups; ++groupNo) {
      for (int teamNo = 0; teamNo < 4; ++teamNo) {
        if (season.GetGroupPhaseTeam(groupNo, teamNo) == forTeam) {
          group = groupNo;
          position = teamNo;
          break;
        }
      }
    }
    // Unlike getOpponentRR the round is not wrapped, so the table needs a row for every group
    // round.
    int opponentPosition = season.roundTable[round - 1, position];
    if (opponentPosition != -1) {
      home = round % 2 == 0;
      return season.GetGroupPhaseTeam(group, opponentPosition);
    }
    return null;
  }

  /// <summary>
  /// Scans the bracket for the latest cell that holds the team; home is true when the team is the
  /// cell's first side.
  /// </summary>
  private TeamDefinition getOpponentKO(SeasonDefinition season, TeamDefinition forTeam, ref bool home) {
    TeamDefinition opponent = null, koTeam1 = null, koTeam2 = null;
    int wins1 = 0;
    int wins2 = 0;
    // Stages in play order: left and right round of 16 (columns 0 and 6, four rows each),
    // quarterfinals (1 and 5, two rows), semifinals (2 and 4) and final (3). An 8-team bracket
    // starts at step 2, the quarterfinals.
    int[] columns = new int[7] { 0, 6, 1, 5, 2, 4, 3 };
    int[] matchesPerColumn = new int[7] { 4, 4, 2, 2, 1, 1, 1 };
    for (int step = season.KoTeams != 16 ? 2 : 0; step < 7; ++step) {
      int column = columns[step];
      for (int match = 0; match < matchesPerColumn[step]; ++match) {
        this.loadSeasonKO(season, column, match, ref koTeam1, ref koTeam2, ref wins1, ref wins2);
        // Later cells overwrite earlier ones, so the result is the team's last cell, whether or
        // not that series is already decided.
        if (koTeam1 == forTeam) {
          opponent = koTeam2;
          home = true;
        }
        else if (koTeam2 == forTeam) {
          opponent = koTeam1;
          home = false;
        }
      }
    }
    return opponent;
  }

  /// <summary>
  /// Loads every team's stored stats into its fields, sorts a copy of the team list into table
  /// order, saves each team's new rank as SeasonRankCurrent and sets rankRelative against the rank
  /// saved before the last match.
  /// </summary>
  public List<TeamDefinition> sortSeason(SeasonDefinition season, TeamDefinition selectedTeam1) {
    foreach (TeamDefinition team in season.teams) {
      team.points = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonPoints);
      team.games = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonGames);
      team.won = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonWon);
      team.lost = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonLost);
    }
    List<TeamDefinition> list = new List<TeamDefinition>(season.teams);
    // Higher points come first; on equal points the selected team goes first (its -5 outweighs the
    // ±1), then name order decides. Example: x with 3 points and y with 2 gives -30 + 20 ± 1,
    // which is negative, so x sorts first.
    list.Sort((x, y) => -x.points * 10 + (x.no == selectedTeam1.no ? -5 : 0) - (-y.points * 10 + (y.no == selectedTeam1.no ? -5 : 0)) + (string.Compare(x.nameTeam, y.nameTeam) >= 0 ? 1 : -1));
    int rank = 1;
    foreach (TeamDefinition team in list) {
      int past = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonRankPast);
      if (past == 0)
        past = rank;
      // Positive when the team moved up: fifth before and third now gives 5 - 3 = 2. A team with
      // no saved past rank gets 0.
      team.rankRelative = past - rank;
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonRankCurrent, rank++);
    }
    return list;
  }

  /// <summary>
  /// Sorts every group and joins them in group order, four teams each, so group g's rank r sits at
  /// index g * 4 + r - 1. myGroup is set to the index of the group that holds the selected team, or
  /// stays -1.
  /// </summary>
  public List<TeamDefinition> sortSeasonEM(SeasonDefinition season, TeamDefinition selectedTeam1, ref int myGroup) {
    myGroup = -1;
    List<TeamDefinition> collection = new List<TeamDefinition>();
    for (int index = 0; index < season.groupPhase.groups; ++index) {
      List<TeamDefinition> list = this.sortGroupEM(season, selectedTeam1, index);
      foreach (TeamDefinition team in list) {
        if (team == selectedTeam1)
          myGroup = index;
      }
      collection.AddRange(list);
    }
    return collection;
  }

  /// <summary>
  /// myGroup is simply the index of the group to sort. Like sortSeason, this reloads the four
  /// teams' stats into their fields and saves their new ranks.
  /// </summary>
  private List<TeamDefinition> sortGroupEM(SeasonDefinition season, TeamDefinition selectedTeam1, int myGroup) {
    List<TeamDefinition> list = new List<TeamDefinition>();
    for (int teamNo = 0; teamNo < 4; ++teamNo) {
      TeamDefinition groupPhaseTeam = season.GetGroupPhaseTeam(myGroup, teamNo);
      groupPhaseTeam.points = this.loadSeasonTeamValue(season, groupPhaseTeam, SeasonManager.StorageKey.SeasonPoints);
      groupPhaseTeam.games = this.loadSeasonTeamValue(season, groupPhaseTeam, SeasonManager.StorageKey.SeasonGames);
      groupPhaseTeam.won = this.loadSeasonTeamValue(season, groupPhaseTeam, SeasonManager.StorageKey.SeasonWon);
      groupPhaseTeam.lost = this.loadSeasonTeamValue(season, groupPhaseTeam, SeasonManager.StorageKey.SeasonLost);
      list.Add(groupPhaseTeam);
    }
    list.Sort((x, y) => -x.points * 10 + (x.no == selectedTeam1.no ? -5 : 0) - (-y.points * 10 + (y.no == selectedTeam1.no ? -5 : 0)) + (string.Compare(x.nameTeam, y.nameTeam) >= 0 ? 1 : -1));
    int rank = 1;
    foreach (TeamDefinition team in list) {
      int past = this.loadSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonRankPast);
      if (past == 0) {
        past = rank;
      }
      team.rankRelative = past - rank;
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonRankCurrent, rank++);
    }
    return list;
  }

  /// <summary>
  /// Besides answering, this seeds the bracket once for a season without a round robin: SeasonRound
  /// is moved to 2 so the check round &lt;= 1 fails on later calls and initKO does not run again.
  /// </summary>
  public bool isKOPhase(SeasonDefinition season, TeamDefinition selectedTeam1) {
    int round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
    if (round <= 1 && season.rounds == 0 && season.KoTeams > 0) {
      round = 2;
      this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, round);
      this.initKO(season, selectedTeam1);
    }
    return round > season.rounds && season.KoTeams > 0;
  }

  /// <summary>
  /// Puts a season back to its first round with all team stats, ranks and outcome values at 0.
  /// Trophies, trophy counts and the progress flag are left unchanged.
  /// </summary>
  public void ResetSeason(SeasonDefinition season) {
    this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, 1);
    this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingRank, 0);
    this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonLastFinishingKORound, 0);
    this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonQualifiedKO, 0);
    // Only the final cell is cleared, which is the cell isKOFinished reads; initKO clears the
    // whole grid again before seeding.
    this.saveSeasonKO(season, 3, 0, null, null, 0, 0);
    foreach (TeamDefinition team in season.teams) {
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonPoints, 0);
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonGames, 0);
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonWon, 0);
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonLost, 0);
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonRankCurrent, 0);
      this.saveSeasonTeamValue(season, team, SeasonManager.StorageKey.SeasonRankPast, 0);
    }
  }

  /// <summary>
  /// Plays one round robin round: each team not yet paired this round gets its opponent from the
  /// round table and the result is recorded, then SeasonRound is raised by one.
  /// </summary>
  private void simuRR(SeasonDefinition season, TeamDefinition selectedTeam1, Game.Team won) {
    int round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
    // Indexed by team number, so every number must be below 999. Marking both sides stops the
    // pairing from being played again when the loop reaches the opponent.
    bool[] played = new bool[999];
    for (int index = 0; index < season.teams.Count; ++index) {
      TeamDefinition team1 = season.teams[index];
      if (!played[team1.no]) {
        bool home = true;
        TeamDefinition opponent = this.getOpponent(season, team1, ref home);
        if (opponent != null) {
          played[team1.no] = true;
          played[opponent.no] = true;
          this.updateMatchStats(season, selectedTeam1, won, team1, opponent);
        }
      }
    }
    this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, round + 1);
  }

  /// <summary>
  /// Same as simuRR, but it walks the groups of four, so teams only meet opponents from their own
  /// group.
  /// </summary>
  private void simuRR_EM(SeasonDefinition season, TeamDefinition selectedTeam1, Game.Team won) {
    int round = this.loadSeasonValue(season, SeasonManager.StorageKey.SeasonRound);
    bool[] played = new bool[999];
    for (int groupNo = 0; groupNo < season.groupPhase.groups; ++groupNo) {
      for (int teamNo = 0; teamNo < 4; ++teamNo) {
        TeamDefinition groupPhaseTeam = season.GetGroupPhaseTeam(groupNo, teamNo);
        if (!played[groupPhaseTeam.no]) {
          bool home = true;
          TeamDefinition opponent = this.getOpponent(season, groupPhaseTeam, ref home);
          if (opponent != null) {
            played[groupPhaseTeam.no] = true;
            played[opponent.no] = true;
            this.updateMatchStats(season, selectedTeam1, won, groupPhaseTeam, opponent);
          }
        }
      }
    }
    this.saveSeasonValue(season, SeasonManager.StorageKey.SeasonRound, round + 1);
  }

  /// <summary>
  /// Records one match: both teams get a game, the winner a point and a win and the loser a loss,
  /// so points always equal wins. The user's own match follows won; other matches are drawn at
  /// random.
  /// </summary>
  private void updateMatchStats(SeasonDefinition season, TeamDefinition selectedTeam1, Game.Team won, TeamDefinition team1, TeamDefinition team2) {
    // won is read from the user's side: Team1 means the user's team won, whichever argument slot
    // it fills.
    bool userWon = won == Game.Team.Team1;
    int points1 = this.loadSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonPoints);
    int points2 = this.loadSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonPoints);
    int games1 = this.loadSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonGames);
    int games2 = this.loadSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonGames);
    int won1 = this.loadSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonWon);
    int won2 = this.loadSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonWon);
    int lost1 = this.loadSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonLost);
    int lost2 = this.loadSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonLost);
    ++games1;
    ++games2;
    if (team1 == selectedTeam1) {
      if (userWon) {
        ++points1;
        ++won1;
        ++lost2;
      }
      else {
        ++points2;
        ++won2;
        ++lost1;
      }
    }
    else if (team2 == selectedTeam1) {
      if (userWon) {
        ++points2;
        ++won2;
        ++lost1;
      }
      else {
        ++points1;
        ++won1;
        ++lost2;
      }
    }
    else {
      // Each side draws a uniform value scaled by its winFactor; team1 wins ties.
      float chance1 = UnityEngine.Random.value * team1.winFactor;
      float chance2 = UnityEngine.Random.value * team2.winFactor;
      if (chance1 >= chance2) {
        ++points1;
        ++won1;
        ++lost2;
      }
      else {
        ++points2;
        ++won2;
        ++lost1;
      }
    }
    this.saveSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonGames, games1);
    this.saveSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonGames, games2);
    this.saveSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonPoints, points1);
    this.saveSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonPoints, points2);
    this.saveSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonWon, won1);
    this.saveSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonWon, won2);
    this.saveSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonLost, lost1);
    this.saveSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonLost, lost2);
    // Current ranks become past ranks before the next sort, so sortSeason can show how far each
    // team moved.
    int rank1 = this.loadSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonRankCurrent);
    int rank2 = this.loadSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonRankCurrent);
    this.saveSeasonTeamValue(season, team1, SeasonManager.StorageKey.SeasonRankPast, rank1);
    this.saveSeasonTeamValue(season, team2, SeasonManager.StorageKey.SeasonRankPast, rank2);
  }

  /// <summary>
  /// Clears all 7 by 4 cells and their scores, then seeds the first stage from the league table.
  /// The table must hold at least KoTeams teams.
  /// </summary>
  private void initKO(SeasonDefinition season, TeamDefinition team1) {
    for (int y = 0; y < 4; ++y) {
      for (int x = 0; x < 7; ++x) {
        this.saveSeasonKO(season, x, y, null, null, 0, 0);
        this.saveSeasonKOscores(season, x, y, string.Empty);
      }
    }
    List<TeamDefinition> source = this.sortSeason(season, team1);
    if (season.KoTeams == 8) {
      // Each pair of numbers is two 1-based table ranks. With 8 teams, column 1 gets 1 v 8 and 4 v
      // 5 and column 5 gets 2 v 7 and 3 v 6, so ranks 1 and 2 can only meet in the final.
      int[,] numArray = new int[2, 4] { { 1, 8, 2, 7 }, { 4, 5, 3, 6 } };
      for (int index = 0; index < 2; ++index) {
        this.saveSeasonKO(season, 1, index, source[numArray[index, 0] - 1], source[numArray[index, 1] - 1], 0, 0);
        this.saveSeasonKO(season, 5, index, source[numArray[index, 2] - 1], source[numArray[index, 3] - 1], 0, 0);
      }
    }
    else if (season.KoTeams == 16) {
      // With 16 teams, column 0 gets 1 v 16, 8 v 9, 4 v 13 and 5 v 12, and column 6 gets 2 v 15, 7
      // v 10, 3 v 14 and 6 v 11.
      int[,] numArray = new int[4, 4] { { 1, 16, 2, 15 }, { 8, 9, 7, 10 }, { 4, 13, 3, 14 }, { 5, 12, 6, 11 } };
      for (int index = 0; index < 4; ++index) {
        this.saveSeasonKO(season, 0, index, source[numArray[index, 0] - 1], source[numArray[index, 1] - 1], 0, 0);
        this.saveSeasonKO(season, 6, index, source[numArray[index, 2] - 1], source[numArray[index, 3] - 1], 0, 0);
      }
    }
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  /// <summary>
  /// Returns how many bracket cells hold the team, which is the number of knockout stages it
  /// reached; a 16-team winner gets 4. rank becomes 1 or 2 for a decided final, 3 for a decided
  /// semifinal the team played without reaching a decided final, and otherwise stays 999.
  /// </summary>
  private int getBestKORound(SeasonDefinition season, TeamDefinition team, ref int rank) {
    int rounds = 0;
    rank = 999;
    TeamDefinition koTeam1 = null, koTeam2 = null;
    int wins1 = 0;
    int wins2 = 0;
    int winsNeeded = season.KoBestof / 2 + 1;
    // Columns run 0 to 6, so the left semifinal (2) is seen before the final (3) and the right
    // semifinal (4) after it; a final result overwrites an earlier 3, and the rank == 999 check
    // stops column 4 from undoing a 1 or 2.
    for (int y = 0; y < 7; ++y) {
      for (int x = 0; x < 4; ++x) {
        this.loadSeasonKO(season, y, x, ref koTeam1, ref koTeam2, ref wins1, ref wins2);
        if (koTeam1 == team || koTeam2 == team) {
          ++rounds;
          if (y == 3) {
            if (wins1 == winsNeeded || wins2 == winsNeeded) {
              if (team == koTeam1 && wins1 > wins2 || team == koTeam2 && wins2 > wins1) {
                rank = 1;
                continue;
              }
              if (team == koTeam1 && wins1 < wins2 || team == koTeam2 && wins2 < wins1) {
                rank = 2;
                continue;
              }
            }
          }
          if (y == 2 || y == 4)
          {
            if ((wins1 == winsNeeded || wins2 == winsNeeded) && (team == koTeam1 || team == koTeam2) && rank == 999) {
              rank = 3;
            }
          }
        }
      }
    }
    return rounds;
  }

  /// <summary>
  /// Plays one game in every open series, taking the user's own game from won and the scores, and
  /// drawing all others at random. Once the user is knocked out it calls itself until the final is
  /// decided; once the user wins a series it calls itself until the stage is done and the next one
  /// is seeded. Returns how many games were played, or 1 for a knocked-out user whenever
  /// nextKORound still had the final to fill.
  /// </summary>
  private int simuKO(SeasonDefinition season, TeamDefinition selectedTeam1, TeamDefinition selectedTeam2, Game.Team won, bool userKO, int score1, int score2) {
    int played = 0;
    bool userAdvanced = false;
    int winsNeeded = season.KoBestof / 2 + 1;
    TeamDefinition team1 = null, team2 = null;
    int wins1 = 0;
    int wins2 = 0;
    int[] columns = new int[7] { 0, 6, 1, 5, 2, 4, 3 };
    int[] matchesPerColumn = new int[7] { 4, 4, 2, 2, 1, 1, 1 };
    for (int step = season.KoTeams != 16 ? 2 : 0; step < 7; ++step) {
      int column = columns[step];
      for (int match = 0; match < matchesPerColumn[step]; ++match) {
        int scoreA;
        int scoreB;
        this.loadSeasonKO(season, column, match, ref team1, ref team2, ref wins1, ref wins2);
        // A cell is playable only with both teams known and neither at the majority yet.
        if (team1 != null && team2 != null && wins1 != winsNeeded && wins2 != winsNeeded) {
          // With won set to NotSet, the user's side loses the game.
          if (team1 == selectedTeam1) {
            if (won == Game.Team.Team1)
              ++wins1;
            else
              ++wins2;
            scoreA = score1;
            scoreB = score2;
          }
          else if (team2 == selectedTeam1) {
            if (won == Game.Team.Team1)
              ++wins2;
            else
              ++wins1;
            scoreA = score2;
            scoreB = score1;
          }
          else {
            float chance1 = UnityEngine.Random.value * team1.winFactor;
            float chance2 = UnityEngine.Random.value * team2.winFactor;
            if (chance1 > chance2) {
              ++wins1;
              // Random.Range with ints excludes the upper bound: the loser scores 50 to 59 and the
              // winner 1 to 19 more, e.g. 54 and 61.
              scoreB = UnityEngine.Random.Range(50, 60);
              scoreA = scoreB + UnityEngine.Random.Range(1, 20);
            }
            else {
              ++wins2;
              scoreA = UnityEngine.Random.Range(50, 60);
              scoreB = scoreA + UnityEngine.Random.Range(1, 20);
            }
          }
          this.saveSeasonKO(season, column, match, team1, team2, wins1, wins2);
          // Scores build up per series with a comma and two spaces between games, e.g. "61 : 54,
          // 58 : 60".
          string str = this.loadSeasonKOscores(season, column, match);
          if (str.Length > 0)
            str += ",  ";
          this.saveSeasonKOscores(season, column, match, str + scoreA.ToString() + " : " + scoreB.ToString());
          ++played;
          if (wins1 == winsNeeded && team1 == selectedTeam1 || wins2 == winsNeeded && team2 == selectedTeam1)
            userAdvanced = true;
          if (wins1 == winsNeeded && team2 == selectedTeam1 || wins2 == winsNeeded && team1 == selectedTeam1)
            userKO = true;
        }
      }
    }
    // played != 0 ends the repetition: for a user who advanced it stops once no series is open,
    // after nextKORound has seeded the next stage for the user's next game.
    if (userKO && played != 0) {
      while (this.simuKO(season, selectedTeam1, selectedTeam2, Game.Team.NotSet, userKO, 0, 0) != 0) {
      }
    }
    else if (userAdvanced && played != 0) {
      while (this.simuKO(season, selectedTeam1, selectedTeam2, Game.Team.NotSet, userKO, 0, 0) != 0) {
      }
    }
    // nextKORound returns false once the final cell is filled, so a knocked-out user's repetition
    // keeps going until the final is seeded and decided.
    if (played == 0 && this.nextKORound(season) && userKO)
      played = 1;
    return played;
  }

  /// <summary>
  /// Moves decided series into the next stage, matching the grid layout: rows 0 and 1 and rows 2
  /// and 3 of columns 0 and 6 feed columns 1 and 5, those feed semifinal columns 2 and 4, and both
  /// semifinals feed the final. Returns the result for the final cell only.
  /// </summary>
  private bool nextKORound(SeasonDefinition season) {
    this.nextPair(season, 0, 0, 0, 1, 1, 0);
    this.nextPair(season, 0, 2, 0, 3, 1, 1);
    this.nextPair(season, 6, 0, 6, 1, 5, 0);
    this.nextPair(season, 6, 2, 6, 3, 5, 1);
    this.nextPair(season, 1, 0, 1, 1, 2, 0);
    this.nextPair(season, 5, 0, 5, 1, 4, 0);
    return this.nextPair(season, 2, 0, 4, 0, 3, 0);
  }

  /// <summary>
  /// Fills cell newx, newy with the winners of the two feeding cells once both are decided and
  /// resets its scores. Returns false only when the target cell already holds a team; it returns
  /// true even when it could not fill the cell yet.
  /// </summary>
  private bool nextPair(SeasonDefinition season, int x1, int y1, int x2, int y2, int newx, int newy) {
    TeamDefinition team1 = null, team2 = null;
    int wins1 = 0;
    int wins2 = 0;
    this.loadSeasonKO(season, newx, newy, ref team1, ref team2, ref wins1, ref wins2);
    if (team1 != null || team2 != null)
      return false;
    int winsNeeded = season.KoBestof / 2 + 1;
    this.loadSeasonKO(season, x1, y1, ref team1, ref team2, ref wins1, ref wins2);
    TeamDefinition winner1 = null;
    if (wins1 == winsNeeded)
      winner1 = team1;
    else if (wins2 == winsNeeded)
      winner1 = team2;
    this.loadSeasonKO(season, x2, y2, ref team1, ref team2, ref wins1, ref wins2);
    TeamDefinition winner2 = null;
    if (wins1 == winsNeeded)
      winner2 = team1;
    else if (wins2 == winsNeeded)
      winner2 = team2;
    if (winner1 != null && winner2 != null) {
      this.saveSeasonKO(season, newx, newy, winner1, winner2, 0, 0);
      this.saveSeasonKOscores(season, newx, newy, string.Empty);
    }
    return true;
  }

  /// <summary>
  /// Seeds the round of 16 from the six groups of four: group winners and runners-up in fixed
  /// cells, plus four best third-placed teams, each chosen from three listed groups. Only columns 0
  /// and 6 are filled, which simuKO and getOpponentKO visit only when KoTeams is 16.
  /// </summary>
  private void initKO_EM(SeasonDefinition season, TeamDefinition team1) {
    for (int y = 0; y < 4; ++y) {
      for (int x = 0; x < 7; ++x) {
        this.saveSeasonKO(season, x, y, null, null, 0, 0);
        this.saveSeasonKOscores(season, x, y, string.Empty);
      }
    }
    int myGroup = -1;
    List<TeamDefinition> collection = this.sortSeasonEM(season, team1, ref myGroup);
    this.saveSeasonKO(season, 0, 0, this.GetGroupRank(collection, SeasonManager.EMGroup.A, 2), this.GetGroupRank(collection, SeasonManager.EMGroup.C, 2), 0, 0);
    this.saveSeasonKO(season, 0, 1, this.GetGroupRank(collection, SeasonManager.EMGroup.D, 1), this.GetGroupRank(collection, SeasonManager.EMGroup.B, SeasonManager.EMGroup.E, SeasonManager.EMGroup.F, team1, 3), 0, 0);
    this.saveSeasonKO(season, 0, 2, this.GetGroupRank(collection, SeasonManager.EMGroup.B, 1), this.GetGroupRank(collection, SeasonManager.EMGroup.A, SeasonManager.EMGroup.C, SeasonManager.EMGroup.D, team1, 3), 0, 0);
    this.saveSeasonKO(season, 0, 3, this.GetGroupRank(collection, SeasonManager.EMGroup.F, 1), this.GetGroupRank(collection, SeasonManager.EMGroup.E, 2), 0, 0);
    this.saveSeasonKO(season, 6, 0, this.GetGroupRank(collection, SeasonManager.EMGroup.C, 1), this.GetGroupRank(collection, SeasonManager.EMGroup.A, SeasonManager.EMGroup.B, SeasonManager.EMGroup.F, team1, 3), 0, 0);
    this.saveSeasonKO(season, 6, 1, this.GetGroupRank(collection, SeasonManager.EMGroup.E, 1), this.GetGroupRank(collection, SeasonManager.EMGroup.D, 2), 0, 0);
    this.saveSeasonKO(season, 6, 2, this.GetGroupRank(collection, SeasonManager.EMGroup.A, 1), this.GetGroupRank(collection, SeasonManager.EMGroup.C, SeasonManager.EMGroup.D, SeasonManager.EMGroup.E, team1, 3), 0, 0);
    this.saveSeasonKO(season, 6, 3, this.GetGroupRank(collection, SeasonManager.EMGroup.B, 2), this.GetGroupRank(collection, SeasonManager.EMGroup.F, 2), 0, 0);
    GameEngineSingleton<GameEngineStorage>.Instance.Save();
  }

  /// <summary>
  /// Relies on the sortSeasonEM layout of four teams per group. Example: group C rank 2 is index 2
  /// * 4 + 1 = 9.
  /// </summary>
  private TeamDefinition GetGroupRank(List<TeamDefinition> sorted, SeasonManager.EMGroup group, int rank) {
    return sorted[(int) group * 4 + (rank - 1)];
  }

  /// <summary>
  /// Picks the third-placed team with the most points among three groups. On equal points the
  /// earlier group wins, but the selected team gets a tie with the leader.
  /// </summary>
  private TeamDefinition GetGroupRank(List<TeamDefinition> sorted, SeasonManager.EMGroup group1, SeasonManager.EMGroup group2, SeasonManager.EMGroup group3, TeamDefinition selectedTeam, int rank) {
    TeamDefinition candidate1 = sorted[(int) group1 * 4 + (rank - 1)];
    TeamDefinition candidate2 = sorted[(int) group2 * 4 + (rank - 1)];
    TeamDefinition candidate3 = sorted[(int) group3 * 4 + (rank - 1)];
    int points1 = candidate1.points;
    int points2 = candidate2.points;
    int points3 = candidate3.points;
    TeamDefinition best = null;
    if (points1 >= points2 && points1 >= points3)
      best = candidate1;
    else if (points2 >= points1 && points2 >= points3)
      best = candidate2;
    else if (points3 >= points1 && points3 >= points2)
      best = candidate3;
    if (candidate1 == selectedTeam || candidate2 == selectedTeam || candidate3 == selectedTeam) {
      if (best != selectedTeam && best.points == selectedTeam.points) {
        best = selectedTeam;
      }
    }
    // Zeroing the chosen team's in-memory points makes later picks over overlapping groups prefer
    // another team, unless the others also have 0; stored points are unchanged.
    best.points = 0;
    return best;
  }

  /// <summary>
  /// Turns the stored rank into a result message and returns that rank. Places 1 to 3 congratulate,
  /// except an EM user outside the bracket, whose stored rank is only a group place. Otherwise
  /// seasons with a bracket report the missed qualification or the stage reached, and other seasons
  /// show the table rank.
  /// </summary>
  public int GetSeasonResult(SeasonDefinition season, ref string text) {
    int lastFinishingRank = this.getSeasonLastFinishingRank(season);
    text = string.Empty;
    if (lastFinishingRank >= 1 && lastFinishingRank <= 3 && (!season.isEM || this.qualifiedForKOphase(season))) {
      string[] strArray = new string[4]
      {
        string.Empty,
        "YOU ARE THE WINNER",
        "YOU WON SECOND PLACE",
        "YOU WON THIRD PLACE"
      };
      text = "CONGRATULATIONS ... " + strArray[lastFinishingRank];
    }
    else if (this.hasSeasonGotKOphase(season)) {
      if (!this.qualifiedForKOphase(season)) {
        text = "SORRY, NOT QUALIFIED FOR KO ROUNDS";
        if (!season.isEM)
          text = text + " ... YOUR RANK: " + lastFinishingRank.ToString();
      }
      else {
        // The count from getBestKORound is stored as stages reached; an 8-team bracket starts one
        // stage later, so it is shifted by one. Example: losing an 8-team quarterfinal gives 1 + 1
        // = 2, "QUARTERFINALS".
        int finishingKoRound = this.getSeasonLastFinishingKORound(season);
        if (season.KoTeams == 8)
          ++finishingKoRound;
        string[] strArray = new string[5]
        {
          string.Empty,
          "ROUND OF LAST 16",
          "QUARTERFINALS",
          "SEMIFINALS",
          "FINALS"
        };
        text = "CONGRATULATIONS ... KO ROUND REACHED: " + strArray[finishingKoRound];
      }
    }
    else
      text = "YOUR RANK: " + lastFinishingRank.ToString();
    return lastFinishingRank;
  }
}
