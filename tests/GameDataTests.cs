using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// PlayerProfile and the shipped definitions: lookups, options, party rankings, team editing,
// video unlocks, dunk usage.
public class GameDataTests : EngineTest
{
	PlayerProfile profile;

	public GameDataTests()
	{
		profile = GameEngineSingleton<PlayerProfile>.Instance;
	}

	[Fact]
	public void ProfileFindsSeasonsByNameAndTeamsByNumber()
	{
		Assert.Equal("SeasonSBA", profile.GetSeasonByName("SBA League").name);
		Assert.Null(profile.GetSeasonByName(null));
		Assert.Null(profile.GetSeasonByName(string.Empty));
		Assert.Null(profile.GetSeasonByName("No League"));
		Assert.Equal("Zinc Zebras", profile.GetTeamByUniqueId(24).nameTeam);
		Assert.Null(profile.GetTeamByUniqueId(-1));

		var numbers = new HashSet<int>();
		foreach (SeasonDefinition season in profile.seasonDefinitions)
			foreach (TeamDefinition team in season.teams)
				Assert.Same(team, profile.GetTeamByUniqueId(team.no));
		foreach (TeamDefinition team in profile.teamDefinitions)
			Assert.True(team.no > 0 && team.no < 999 && numbers.Add(team.no));
	}

	[Fact]
	public void GameOptionsAreKeptPerGameMode()
	{
		profile.selectedGameModeDefinition = Mode("GameModeQuickGame");
		profile.level = 3;
		profile.time = 2;
		profile.autoRun = true;
		profile.teamColors[0] = 2;
		profile.teamColors[1] = 3;
		profile.SaveGameOptionsForCurrentGameMode();

		profile.selectedGameModeDefinition = Mode("GameModeSeason");
		profile.LoadGameOptionsForCurrentGameMode();
		Assert.Equal((1, 0, false, 0, 1), (profile.level, profile.time, profile.autoRun, profile.teamColors[0], profile.teamColors[1]));

		profile.selectedGameModeDefinition = Mode("GameModeQuickGame");
		profile.LoadGameOptionsForCurrentGameMode();
		Assert.Equal((3, 2, true, 2, 3), (profile.level, profile.time, profile.autoRun, profile.teamColors[0], profile.teamColors[1]));
	}

	[Fact]
	public void SeasonStateIsKeptPerSeasonAndGameMode()
	{
		SeasonDefinition cup = profile.GetSeasonByName("Nations Cup");
		GameModeDefinition season = Mode("GameModeSeason");
		GameModeDefinition quick = Mode("GameModeQuickGame");
		profile.SetSeasonRunning(cup, true);
		profile.SetLastPlayedSeason(cup, season);
		profile.SetSeasonTeam(cup, season, profile.GetTeamByUniqueId(7));

		Assert.True(profile.IsSeasonRunning(cup));
		Assert.False(profile.IsSeasonRunning(profile.GetSeasonByName("SBA League")));
		Assert.Equal("Nations Cup", profile.GetLastPlayedSeason(season));
		Assert.Equal(string.Empty, profile.GetLastPlayedSeason(quick));
		Assert.Equal(7, profile.GetSeasonTeam(cup, season));
		Assert.Equal(-1, profile.GetSeasonTeam(cup, quick));
	}

	[Fact]
	public void TeamColorIsTheShirtOfTheChosenKit()
	{
		TeamDefinition team1 = profile.selectedTeam1 = profile.GetTeamByUniqueId(1);
		TeamDefinition team2 = profile.selectedTeam2 = profile.GetTeamByUniqueId(2);
		profile.teamColors[0] = 0;
		profile.teamColors[1] = 3;
		Assert.Equal(team1.colShirt1, profile.GetTeamColor(0));
		Assert.Equal(team2.colPants2, profile.GetTeamColor(1));
		profile.teamColors[0] = 1;
		profile.teamColors[1] = 2;
		Assert.Equal(team1.colShirt2, profile.GetTeamColor(0));
		Assert.Equal(team2.colPants1, profile.GetTeamColor(1));

		Color pants = Color.black, shirt = Color.black, socks = Color.black;
		team2.CalcAlternativeColor1(ref pants, ref shirt, ref socks);
		Assert.Equal((team2.colShirt1, team2.colPants1, team2.colShirt1), (pants, shirt, socks));
	}

	[Fact]
	public void PartyRanksEnabledPlayersByGoalDifferenceWithSharedRanks()
	{
		var players = new PartyPlayer[4];
		int[,] goals = { { 10, 5 }, { 8, 3 }, { 2, 9 }, { 20, 0 } };
		for (int i = 0; i < 4; i++)
		{
			players[i] = new PartyPlayer { index = i };
			new GameObject("Player" + i).AddComponent<PartyModePlayer>().player = players[i];
			players[i].goalsSelfRound = goals[i, 0];
			players[i].goalsOtherRound = goals[i, 1];
			players[i].goalsSelfTotal = goals[3 - i, 0];
			players[i].goalsOtherTotal = goals[3 - i, 1];
		}
		players[3].isEnabled = false;

		Assert.Equal(new[] { 1, 1, 3, 1 }, System.Array.ConvertAll(players, profile.ComputeRankingRound));
		Assert.Equal(new[] { 1, 3, 2, 2 }, System.Array.ConvertAll(players, profile.ComputeRankingTotal));
	}

	[Fact]
	public void PartyProgressOutlivesThePlayerObjectUntilReset()
	{
		var player = new PartyPlayer { index = 1 };
		player.playerName = "ANNA";
		player.goalsSelfTotal += 12;
		player.wonRounds++;
		player.lastRoundPlayed = 2;

		var again = new PartyPlayer { index = 1 };
		Assert.Equal(("ANNA", 12, 1, 2), (again.playerName, again.goalsSelfTotal, again.wonRounds, again.lastRoundPlayed));
		Assert.Equal(0, new PartyPlayer { index = 2 }.goalsSelfTotal);

		again.Reset();
		Assert.Equal(("ANNA", 0, 0, 0, true), (player.playerName, player.goalsSelfTotal, player.wonRounds, player.lastRoundPlayed, player.isEnabled));
	}

	[Fact]
	public void TeamEditsAreKeptOnTheNextStartAndRevertRestoresTheDefinition()
	{
		TeamDefinition team = profile.GetTeamByUniqueId(3);
		Color ownShirt = team.colShirt1;
		team.nameTeam = "Red Rockets";
		team.nameShort = "RRK";
		team.colShirt1 = new Color32(10, 20, 30, 255);
		string path = Path.Combine(dataPath, "logo_3.png");
		File.WriteAllBytes(path, new Texture2D(4, 2).EncodeToPNG());
		team.SetSpritePath(path);
		Assert.Equal(4, team.logo.texture.width);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		Engine.Reset();
		team = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(3);
		Assert.Equal(("Red Rockets", "RRK"), (team.nameTeam, team.nameShort));
		Assert.Equal((Color)new Color32(10, 20, 30, 255), team.colShirt1);
		Assert.Equal(2, team.logo.texture.height);

		team.Revert();
		Assert.Equal(("Coral Sharks", "COR"), (team.nameTeam, team.nameShort));
		Assert.Equal(ownShirt, team.colShirt1);
		Assert.Null(team.logo);
	}

	[Fact]
	public void WatchedVideosUnlockTeamsAndSeasons()
	{
		TeamDefinition zebras = profile.GetTeamByUniqueId(24);
		Assert.True(zebras.RequiresVideoWatchToUnlock(true, false));
		Assert.True(zebras.RequiresVideoWatchToUnlock(false, true));
		Assert.False(profile.GetTeamByUniqueId(23).RequiresVideoWatchToUnlock(true, true));
		zebras.IncWatchedVideos();
		Assert.False(zebras.RequiresVideoWatchToUnlock(false, true));
		Assert.True(zebras.RequiresVideoWatchToUnlock(true, false));
		zebras.IncWatchedVideos();
		Assert.False(zebras.RequiresVideoWatchToUnlock(true, false));

		SeasonDefinition medium = profile.GetSeasonByName("City League");
		Assert.Equal(2, medium.GetVideosToWatchLeft());
		Assert.True(medium.IsLocked());
		medium.IncWatchedVideos();
		Assert.True(medium.RequiresVideoWatchToUnlock());
		medium.IncWatchedVideos();
		medium.IncWatchedVideos();
		Assert.Equal(0, medium.GetVideosToWatchLeft());
		Assert.False(medium.IsLocked());
		Assert.False(profile.GetSeasonByName("SBA League").RequiresVideoWatchToUnlock());
	}

	[Fact]
	public void StickPicksUnusedDunksFirstAndCountsEachDunkOnItsOwn()
	{
		DunkDefinition standard = profile.dunkDefinitions[0];
		DunkDefinition spin = profile.dunkDefinitions[1];
		Assert.True(standard.isStandard);
		var holder = new GameObject("Stick");
		holder.SetActive(false);
		Stick stick = holder.AddComponent<Stick>();
		MethodInfo selectDunk = typeof(Stick).GetMethod("selectDunk", BindingFlags.NonPublic | BindingFlags.Instance);
		DunkDefinition Select() => (DunkDefinition)selectDunk.Invoke(stick, null);

		Assert.Same(standard, Select());
		stick.rewardedDunks.Add(standard);
		stick.rewardedDunks.Add(spin);
		Assert.Same(standard, Select());
		standard.dunkUsedCount++;
		Assert.Equal((1, 0), (standard.dunkUsedCount, spin.dunkUsedCount));
		Assert.Same(spin, Select());
		spin.dunkUsedCount++;
		Assert.Same(spin, Select());
		standard.dunkUsedCount++;
		spin.dunkUsedCount++;
		Assert.Contains(Select(), stick.rewardedDunks);
	}
}
