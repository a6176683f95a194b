/*
 * Drives SeasonManager through whole seasons with the shipped definitions. Play asks getOpponent
 * for the user's next opponent and reports the outcome with simuRound, which also plays the other
 * pairings of the round, until isSeasonFinished. Results are then read back through the storage
 * getters, the KO bracket, the result text and the trophies. Deterministic sets every winFactor to
 * 0 so that simulated games follow fixed rules and brackets can be written out exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// SeasonManager on the shipped seasons: SeasonSBA (10 teams, 9 rounds, KO of 8, best of 3),
// SeasonNationsCup (six groups of four, KO of 16, single games), Seasonmedium (7 teams, no KO).
public class SeasonManagerTests : EngineTest
{
	readonly PlayerProfile profile;
	readonly SeasonManager manager;

	public SeasonManagerTests()
	{
		profile = GameEngineSingleton<PlayerProfile>.Instance;
		manager = GameEngineSingleton<SeasonManager>.Instance;
	}

	/// <summary>
	/// Teams are looked up by their unique number, the value that no reports.
	/// </summary>
	TeamDefinition Team(int no) => profile.GetTeamByUniqueId(no);

	// With every winFactor 0 the first team of a pairing wins league games and the second KO games.
	void Deterministic()
	{
		foreach (TeamDefinition team in profile.teamDefinitions)
			team.winFactor = 0;
	}

	// Plays the user's games (won(n) for its n-th game) until the season is finished.
	void Play(SeasonDefinition season, TeamDefinition user, Func<int, bool> won, int maxGames = 100)
	{
		// maxGames bounds the loop, and a cap of 1 plays exactly one game of the user's.
		for (int n = 0; n < maxGames && !manager.isSeasonFinished(season); n++)
		{
			bool home = true;
			// getOpponent reports through the ref parameter whether the user plays at home.
			TeamDefinition opponent = manager.getOpponent(season, user, ref home);
			bool win = won(n);
			// A win is reported as Team1 winning 10 : 5 and a loss as Team2 winning 5 : 10, so
			// scores read from the user's side.
			manager.simuRound(season, user, opponent, win ? Game.Team.Team1 : Game.Team.Team2, win ? 10 : 5, win ? 5 : 10);
		}
	}

	string Result(SeasonDefinition season)
	{
		string text = string.Empty;
		manager.GetSeasonResult(season, ref text);
		return text;
	}

	(TeamDefinition, TeamDefinition, int, int) KO(SeasonDefinition season, int x, int y)
	{
		TeamDefinition team1 = null, team2 = null;
		int wins1 = 0, wins2 = 0;
		manager.loadSeasonKO(season, x, y, ref team1, ref team2, ref wins1, ref wins2);
		return (team1, team2, wins1, wins2);
	}

	[Fact]
	public void UserWinningEveryGameWinsTheSeasonAndItsTrophy()
	{
		SeasonDefinition sba = Season("SeasonSBA");
		TeamDefinition user = Team(4);

		Play(sba, user, n => true);

		Assert.True(manager.isSeasonFinished(sba));
		Assert.Equal("CONGRATULATIONS ... YOU ARE THE WINNER", Result(sba));
		SeasonManager.Trophy t1 = 0, t2 = 0, t3 = 0;
		manager.getTrophies(sba, user, ref t1, ref t2, ref t3);
		Assert.Equal(SeasonManager.Trophy.Gold, t1);
		int gold = 0, silver = 0, bronze = 0;
		manager.getTrophiesCount(sba, ref gold, ref silver, ref bronze);
		Assert.Equal((1, 0, 0), (gold, silver, bronze));
		// Winning the season records ProgressCompleted as 1.
		Assert.Equal(1, manager.loadSeasonValue(sba, SeasonManager.StorageKey.ProgressCompleted));
	}

	[Fact]
	public void RoundTablesMeetEveryOpponentOnceWithOneByePerRoundForOddCounts()
	{
		foreach (SeasonDefinition season in profile.seasonDefinitions)
		{
			int count = season.isEM ? 4 : season.teams.Count;
			int rounds = season.roundTable.GetLength(0);
			// A round table covers the whole league, or one group of four in EM seasons. An even
			// count needs count - 1 rounds and an odd count needs count: 10 teams give 9, 7 teams
			// give 7, and a group of 4 gives 3.
			Assert.Equal(count - 1 + (count & 1), rounds);
			for (int team = 0; team < count; team++)
			{
				var met = new HashSet<int>();
				int byes = 0;
				for (int round = 0; round < rounds; round++)
				{
					int other = season.roundTable[round, team];
					if (other == -1) { byes++; continue; }
					// Pairings are symmetric: if a meets b in a round, b meets a.
					Assert.Equal(team, season.roundTable[round, other]);
					Assert.True(met.Add(other));
				}
				Assert.Equal(count - 1, met.Count);
				// Odd counts give each team exactly one bye (-1), even counts none.
				Assert.Equal(count & 1, byes);
			}
		}
	}

	[Fact]
	public void UserByeRoundIsPlayedWithoutTheUser()
	{
		SeasonDefinition medium = Season("Seasonmedium");
		// Prairie Dogs (index 5 of 7) sit out round 2
		TeamDefinition user = Team(16);
		bool home = true;
		Assert.NotNull(manager.getOpponent(medium, user, ref home));

		// The null opponent still counts the user's round-1 game. Because the user sits out round
		// 2, that round is simulated too, so the round moves from 1 to 3. Seven teams play three
		// pairings per round, so two rounds log 12 team-games.
		manager.simuRound(medium, user, null, Game.Team.Team1, 10, 5);

		Assert.Equal(3, manager.loadSeasonValue(medium, SeasonManager.StorageKey.SeasonRound));
		Assert.Equal(1, manager.loadSeasonTeamValue(medium, user, SeasonManager.StorageKey.SeasonGames));
		Assert.Equal(1, manager.loadSeasonTeamValue(medium, user, SeasonManager.StorageKey.SeasonPoints));
		int games = 0;
		foreach (TeamDefinition team in medium.teams)
			games += manager.loadSeasonTeamValue(medium, team, SeasonManager.StorageKey.SeasonGames);
		Assert.Equal(12, games);
	}

	[Fact]
	public void UserByeInTheLastRoundEndsTheSeasonOnce()
	{
		SeasonDefinition medium = Season("Seasonmedium");
		// Maple Moose (index 2 of 7) sit out round 7, the last
		TeamDefinition user = Team(13);
		Play(medium, user, n => true);

		// Sitting out the final round still ends the season exactly once, with a single gold
		// counted.
		Assert.Equal("CONGRATULATIONS ... YOU ARE THE WINNER", Result(medium));
		int gold = 0, silver = 0, bronze = 0;
		manager.getTrophiesCount(medium, ref gold, ref silver, ref bronze);
		Assert.Equal((1, 0, 0), (gold, silver, bronze));
	}

	[Fact]
	public void StandingsSortByPointsUserFirstOnTiesAndShowRankMovement()
	{
		SeasonDefinition sba = Season("SeasonSBA");
		TeamDefinition user = Team(5);
		manager.saveSeasonTeamValue(sba, Team(3), SeasonManager.StorageKey.SeasonPoints, 5);
		manager.saveSeasonTeamValue(sba, Team(3), SeasonManager.StorageKey.SeasonRankPast, 4);
		manager.saveSeasonTeamValue(sba, user, SeasonManager.StorageKey.SeasonPoints, 2);
		manager.saveSeasonTeamValue(sba, Team(2), SeasonManager.StorageKey.SeasonPoints, 2);
		manager.saveSeasonTeamValue(sba, Team(2), SeasonManager.StorageKey.SeasonRankPast, 1);

		List<TeamDefinition> table = manager.sortSeason(sba, user);

		// Team 3 leads on 5 points. The user and Team 2 are tied on 2, and the user is listed
		// first. The teams without points follow in number order.
		Assert.Equal(new[] { 3, 5, 2, 1, 4, 6, 7, 8, 9, 10 }, table.ConvertAll(t => t.no));
		// rankRelative is past rank minus current rank: Team 3 goes 4 → 1 = 3 and Team 2 goes 1 →
		// 3 = -2. The user has no stored past rank and shows 0.
		Assert.Equal((3, 0, -2), (Team(3).rankRelative, user.rankRelative, Team(2).rankRelative));
		Assert.Equal(3, manager.loadSeasonTeamValue(sba, Team(2), SeasonManager.StorageKey.SeasonRankCurrent));
	}

	[Fact]
	public void LeagueSeedsTheKnockoutOfEightAndBestOfThreeSeriesAdvance()
	{
		Deterministic();
		SeasonDefinition sba = Season("SeasonSBA");
		TeamDefinition user = Team(4);
		// One won game per call for each league round puts the user on top of the table.
		for (int round = 0; round < sba.rounds; round++)
			Play(sba, user, n => true, 1);

		List<TeamDefinition> table = manager.sortSeason(sba, user);
		Assert.Same(user, table[0]);
		Assert.True(manager.qualifiedForKOphase(sba));
		Assert.True(manager.isKOPhase(sba, user));
		Assert.Equal((table[0], table[7], 0, 0), KO(sba, 1, 0));
		Assert.Equal((table[3], table[4], 0, 0), KO(sba, 1, 1));
		Assert.Equal((table[1], table[6], 0, 0), KO(sba, 5, 0));
		// Seeding pairs 1v8 and 4v5 under x 1, and 2v7 and 3v6 under x 5. Their winners meet in x
		// 2 and x 4 respectively.
		Assert.Equal((table[2], table[5], 0, 0), KO(sba, 5, 1));

		// home starts false to show that getOpponent sets it: the top seed plays at home.
		bool home = false;
		Assert.Same(table[7], manager.getOpponent(sba, user, ref home));
		Assert.True(home);
		// n != 1 wins, loses and wins, giving the 2 : 1 series and the three listed scores.
		Play(sba, user, n => n != 1, 3);

		Assert.Equal((user, table[7], 2, 1), KO(sba, 1, 0));
		Assert.Equal("10 : 5,  5 : 10,  10 : 5", manager.loadSeasonKOscores(sba, 1, 0));
		// every quarterfinal is decided (the second team wins simulated games), the semifinals are set
		Assert.Equal((table[4], 0, 2), (KO(sba, 1, 1).Item2, KO(sba, 1, 1).Item3, KO(sba, 1, 1).Item4));
		Assert.Equal((user, table[4], 0, 0), KO(sba, 2, 0));
		Assert.Equal((table[6], table[5], 0, 0), KO(sba, 4, 0));
		Assert.Same(table[4], manager.getOpponent(sba, user, ref home));

		// losing the semifinal ends the season in third place
		Play(sba, user, n => false);
		Assert.Equal("CONGRATULATIONS ... YOU WON THIRD PLACE", Result(sba));
		Assert.Equal(3, manager.getSeasonLastFinishingRank(sba));
		// The user was knocked out at KO round 2, the semifinal.
		Assert.Equal(2, manager.getSeasonLastFinishingKORound(sba));
	}

	[Fact]
	public void GroupPhaseKeepsItsGroupsAndSeedsTheBestThirdsIntoTheLastSixteen()
	{
		Deterministic();
		SeasonDefinition cup = Season("SeasonNationsCup");
		// Reversing the team list shows the groups don't follow list order. Groups step by six
		// team numbers, so team 17 falls in index 4, group E.
		cup.teams.Reverse();
		// Quartz Kings, third of group E: lose to the first two, beat the last
		TeamDefinition user = Team(17);
		// n == 2 loses the first two group games and wins the third.
		Play(cup, user, n => n == 2, 3);

		int group = -1;
		List<TeamDefinition> groups = manager.sortSeasonEM(cup, user, ref group);
		Assert.Equal(4, group);
		Assert.Equal(new[] { 1, 7, 13, 19, 2, 8, 14, 20 }, groups.GetRange(0, 8).ConvertAll(t => t.no));
		// Groups are concatenated four teams each in standings order. Index 16 starts group E,
		// with the user third.
		Assert.Equal(new[] { 5, 11, 17, 23 }, groups.GetRange(16, 4).ConvertAll(t => t.no));
		Assert.Equal(3, manager.getSeasonLastFinishingRank(cup));
		Assert.True(manager.qualifiedForKOphase(cup));

		// All thirds have one point: the user wins its tie, otherwise the earlier group does.
		int[,] expected = { { 7, 9 }, { 4, 17 }, { 2, 13 }, { 6, 11 }, { 3, 14 }, { 5, 10 }, { 1, 15 }, { 8, 12 } };
		for (int slot = 0; slot < 8; slot++)
		{
			// Slots 0 to 3 come from KO index 0 and slots 4 to 7 from index 6.
			var (team1, team2, _, _) = KO(cup, slot < 4 ? 0 : 6, slot % 4);
			Assert.Equal((expected[slot, 0], expected[slot, 1]), (team1.no, team2.no));
		}
		bool home = true;
		Assert.Same(Team(4), manager.getOpponent(cup, user, ref home));
		// In the last sixteen the user meets team 4 away.
		Assert.False(home);
	}

	[Fact]
	public void SeasonResultTextsForEachWayASeasonEnds()
	{
		Deterministic();
		SeasonDefinition sba = Season("SeasonSBA");
		SeasonDefinition cup = Season("SeasonNationsCup");
		SeasonDefinition medium = Season("Seasonmedium");

		Play(sba, Team(4), n => false);
		// Losing every game leaves the user last of ten and outside the knockout, and the season
		// is finished.
		Assert.Equal("SORRY, NOT QUALIFIED FOR KO ROUNDS ... YOUR RANK: 10", Result(sba));
		Assert.True(manager.isSeasonFinished(sba));

		manager.ResetSeason(sba);
		// Winning only the league rounds and then losing ends the season in the quarterfinals.
		Play(sba, Team(4), n => n < sba.rounds);
		Assert.Equal("CONGRATULATIONS ... KO ROUND REACHED: QUARTERFINALS", Result(sba));

		Play(cup, Team(17), n => false);
		Assert.Equal("SORRY, NOT QUALIFIED FOR KO ROUNDS", Result(cup));

		manager.ResetSeason(cup);
		// cup.rounds counts only the group games, so the user loses its first knockout game.
		Play(cup, Team(17), n => n < cup.rounds);
		Assert.Equal("CONGRATULATIONS ... KO ROUND REACHED: ROUND OF LAST 16", Result(cup));

		Play(medium, Team(16), n => false);
		Assert.Equal("YOUR RANK: 7", Result(medium));
		Assert.True(manager.isSeasonFinished(medium));
		// Seasonmedium has no knockout, so the text gives only the rank, and last place earns no
		// trophy.
		Assert.Equal(0, manager.loadSeasonTeamValue(medium, Team(16), SeasonManager.StorageKey.Trophy1));
	}

	[Fact]
	public void TrophiesKeepTheBestThreeAndCountEveryOne()
	{
		GameModeDefinition mode = Mode("GameModeQuickGame");
		TeamDefinition team = Team(1);
		foreach (SeasonManager.Trophy trophy in new[] { SeasonManager.Trophy.Gold, SeasonManager.Trophy.Bronze, SeasonManager.Trophy.Silver, SeasonManager.Trophy.Bronze })
			manager.saveTrophy(mode, team, trophy);

		SeasonManager.Trophy t1 = 0, t2 = 0, t3 = 0;
		manager.getTrophies(mode, team, ref t1, ref t2, ref t3);
		// getTrophies returns the best three in order, so the duplicate bronze falls off the list.
		Assert.Equal((SeasonManager.Trophy.Gold, SeasonManager.Trophy.Silver, SeasonManager.Trophy.Bronze), (t1, t2, t3));
		int gold = 0, silver = 0, bronze = 0;
		manager.getTrophiesCount(mode, ref gold, ref silver, ref bronze);
		// The counts include every saved trophy, so both bronzes count.
		Assert.Equal((1, 1, 2), (gold, silver, bronze));
	}

	[Fact]
	public void WorldRankingPointsGrowWithOpponentStrengthAndLevel()
	{
		// Amber Hawks 67+71, Blue Comets 74+82: (150 + 18) * (2 + 1)
		manager.submitScoreAndAchievement(Team(1), Team(2), 5, 2);
		manager.submitScoreAndAchievement(Team(2), Team(1), 5, 0);

		// The reverse game adds 132, and the ranking sums both games; each call also counts one
		// win for the achievement.
		Assert.Equal(504 + 132, manager.loadValue(SeasonManager.StorageKey.LeaderboardWorldRankings));
		Assert.Equal(2, manager.loadValue(SeasonManager.StorageKey.GamesWonForAchievement));
	}

	[Fact]
	public void GameProgressCountsTutorialQuickGameAndSeasons()
	{
		manager.saveProgress(Mode("GameModeTutorial"));
		manager.saveProgress(Season("SeasonNationsCup"));
		// The submitted total is checked through its log line.
		manager.submitGameProgress();
		// 10 for the tutorial, 80 / 4 for one of four seasons
		Assert.Contains(log, l => l.StartsWith("### GameProgress: 30"));
	}

	[Fact]
	public void ResetSeasonStartsItAgain()
	{
		SeasonDefinition sba = Season("SeasonSBA");
		TeamDefinition user = Team(4);
		profile.SetSeasonRunning(sba, true);
		Play(sba, user, n => true);

		// ResetSeason clears the running flag and finished state, puts the round back to 1, zeroes
		// the last rank and every team's points, and lets the user draw a fresh opponent.
		profile.ResetSeason(sba);

		Assert.False(profile.IsSeasonRunning(sba));
		Assert.False(manager.isSeasonFinished(sba));
		Assert.Equal(1, manager.loadSeasonValue(sba, SeasonManager.StorageKey.SeasonRound));
		Assert.Equal(0, manager.getSeasonLastFinishingRank(sba));
		foreach (TeamDefinition team in sba.teams)
			Assert.Equal(0, manager.loadSeasonTeamValue(sba, team, SeasonManager.StorageKey.SeasonPoints));
		bool home = true;
		Assert.NotNull(manager.getOpponent(sba, user, ref home));
	}
}
