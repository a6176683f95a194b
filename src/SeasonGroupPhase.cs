using System.Collections.Generic;

[System.Serializable]
public class SeasonGroupPhase {
	public int groups;
	// Four teams per group, group after group.
	public List<TeamDefinition> teams;
}
