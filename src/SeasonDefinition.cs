using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SeasonDefinition : ScriptableObject {
	[Header("Season data")]
	public string seasonName;
	public int sortNo;
	public Sprite spriteLogo;
	public Texture2D trophyTexture;
	public bool isQuickGameEligible;
	public int videosToUnlock;
	public List<TeamDefinition> teams;
	// League rounds (0 = none) and knock-out teams (0, 8 or 16)
	public int rounds;
	public int KoTeams;
	public int KoBestof;
	public bool isEM;
	public SeasonGroupPhase groupPhase;

	// [round - 1, team index] -> opponent index, -1 = bye
	[System.NonSerialized] public int[,] roundTable;

	/// <summary>
	/// Circle method: the first team stays, the others turn one place per round. An odd count gets
	/// a dummy team, whose opponent has the bye. EM seasons play it within each group of four.
	/// </summary>
	public void BuildRoundTable() {
		int count = isEM ? 4 : teams.Count;
		int length = count + (count & 1);
		roundTable = new int[length - 1, count];
		int[] circle = new int[length];
		for (int i = 0; i < length; i++) {
			circle[i] = i;
		}
		for (int round = 0; round < length - 1; round++) {
			for (int i = 0; i < length / 2; i++) {
				int team1 = circle[i];
				int team2 = circle[length - 1 - i];
				if (team1 < count) {
					roundTable[round, team1] = team2 < count ? team2 : -1;
				}
				if (team2 < count) {
					roundTable[round, team2] = team1 < count ? team1 : -1;
				}
			}
			int last = circle[length - 1];
			for (int i = length - 1; i > 1; i--) {
				circle[i] = circle[i - 1];
			}
			circle[1] = last;
		}
	}

	public TeamDefinition GetGroupPhaseTeam(int group, int position) {
		return groupPhase.teams[group * 4 + position];
	}

	private int videosWatched {
		get { return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(name + ".VideosWatched", 0); }
	}

	public int GetVideosToWatchLeft() {
		return Mathf.Max(videosToUnlock - videosWatched, 0);
	}

	public bool RequiresVideoWatchToUnlock() {
		return GetVideosToWatchLeft() > 0;
	}

	public bool IsLocked() {
		return RequiresVideoWatchToUnlock();
	}

	public void IncWatchedVideos() {
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(name + ".VideosWatched", videosWatched + 1);
	}
}
