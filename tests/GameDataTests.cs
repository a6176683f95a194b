/*
 * Checks PlayerProfile against the definitions the game ships. The profile is taken from the
 * singleton once, in the constructor, after EngineTest has reset the engine. The team test resets
 * the engine again partway through to show that saved edits are read back on a new start.
 */
using System.Collections.Generic;
using System.IO;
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
		// Null, an empty string and an unknown league name must all give null rather than throw.
		Assert.Null(profile.GetSeasonByName(null));
		Assert.Null(profile.GetSeasonByName(string.Empty));
		Assert.Null(profile.GetSeasonByName("No League"));
		Assert.Equal("Zinc Zebras", profile.GetTeamByUniqueId(24).nameTeam);
		Assert.Null(profile.GetTeamByUniqueId(-1));

		// Filled only by the second loop, where Add returns false on a repeated number and so
		// fails the assertion.
		var numbers = new HashSet<int>();
		foreach (SeasonDefinition season in profile.seasonDefinitions)
			foreach (TeamDefinition team in season.teams)
				Assert.Same(team, profile.GetTeamByUniqueId(team.no));
		foreach (TeamDefinition team in profile.teamDefinitions)
			Assert.True(team.no > 0 && team.no < 999 && numbers.Add(team.no));
	}

	[Fact]
	public void PartyRanksEnabledPlayersByGoalDifferenceWithSharedRanks()
	{
		var players = new PartyPlayer[4];
		// Rows are (own, other) goals, giving differences of 5, 5, -7 and 20. Players take row i
		// for the round and row 3 - i for the total.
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

		// Round: players 0 and 1 both have +5 and share rank 1, and player 2 at -7 is third. The
		// disabled player 3 ranks last, 4, despite the best difference of +20.
		Assert.Equal(new[] { 1, 1, 3, 4 }, System.Array.ConvertAll(players, profile.ComputeRankingRound));
		// Total: player 0 has +20 (rank 1), player 2 has +5 (rank 2) and player 1 has -7 (rank 3).
		// The disabled player 3, also at +5, still ranks 4.
		Assert.Equal(new[] { 1, 3, 2, 4 }, System.Array.ConvertAll(players, profile.ComputeRankingTotal));
	}

	[Fact]
	public void TeamEditsAreKeptOnTheNextStartAndRevertRestoresTheDefinition()
	{
		TeamDefinition team = profile.GetTeamByUniqueId(3);
		// Kept so that Revert can later be checked against the shirt colour the definition had
		// before any edit.
		Color ownShirt = team.colShirt1;
		team.nameTeam = "Red Rockets";
		team.nameShort = "RRK";
		team.colShirt1 = new Color32(10, 20, 30, 255);
		string path = Path.Combine(dataPath, "logo_3.png");
		File.WriteAllBytes(path, new Texture2D(4, 2).EncodeToPNG());
		team.SetSpritePath(path);
		// A width of 4 shows that SetSpritePath loaded the PNG file at once, not just stored the
		// path.
		Assert.Equal(4, team.logo.texture.width);
		// The edits are saved explicitly before the reset, and the assertions after the reset
		// check that they survived.
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		Engine.Reset();
		// Looked up again through the singleton after the reset, not through the profile field,
		// which was captured before it.
		team = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(3);
		Assert.Equal(("Red Rockets", "RRK"), (team.nameTeam, team.nameShort));
		// The cast makes both sides the same Color type, so Assert.Equal compares colour values
		// rather than objects of different types.
		Assert.Equal((Color)new Color32(10, 20, 30, 255), team.colShirt1);
		// A height of 2 shows that the logo was read back from the saved file after the restart.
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
		// Team 24 needs a video in both flag cases, while team 23 needs none even with both flags
		// set.
		Assert.True(zebras.RequiresVideoWatchToUnlock(true, false));
		Assert.True(zebras.RequiresVideoWatchToUnlock(false, true));
		Assert.False(profile.GetTeamByUniqueId(23).RequiresVideoWatchToUnlock(true, true));
		zebras.IncWatchedVideos();
		// After one video the (false, true) case no longer needs a video but (true, false) still
		// does; the second video below clears that case too.
		Assert.False(zebras.RequiresVideoWatchToUnlock(false, true));
		Assert.True(zebras.RequiresVideoWatchToUnlock(true, false));
		zebras.IncWatchedVideos();
		Assert.False(zebras.RequiresVideoWatchToUnlock(true, false));

		SeasonDefinition medium = profile.GetSeasonByName("City League");
		// City League starts with 2 videos left and is locked.
		Assert.Equal(2, medium.GetVideosToWatchLeft());
		Assert.True(medium.IsLocked());
		medium.IncWatchedVideos();
		Assert.True(medium.RequiresVideoWatchToUnlock());
		medium.IncWatchedVideos();
		medium.IncWatchedVideos();
		// The test expects 0 left after three calls against a start of 2, so the count does not go
		// below zero.
		Assert.Equal(0, medium.GetVideosToWatchLeft());
		Assert.False(medium.IsLocked());
		Assert.False(profile.GetSeasonByName("SBA League").RequiresVideoWatchToUnlock());
	}

}
