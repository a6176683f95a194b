/// <summary>
/// One party-mode player. Everything lives in storage under "PartyMode_Player&lt;index&gt;_" keys,
/// so a party survives leaving the menu.
/// </summary>
[System.Serializable]
public class PartyPlayer {
	/// <summary>
	/// Selects which storage keys this player uses, so two players with the same index read and
	/// write the same values.
	/// </summary>
	public int index;

	/// <summary>
	/// Every property reads or writes this shared property list on each access. Nothing is cached
	/// here, and nothing in this class calls Save.
	/// </summary>
	private GameEnginePropertyList plist {
		get {
			return GameEngineSingleton<GameEngineStorage>.Instance.plist;
		}
	}

	/// <summary>
	/// Example: index 2 with "Name" gives "PartyMode_Player2_Name".
	/// </summary>
	private string Key(string value) {
		return "PartyMode_Player" + index + "_" + value;
	}

	public string playerName {
		// The default name is 1-based: index 0 shows "PLAYER 1" until a name is stored.
		get { return plist.getString(Key("Name"), "PLAYER " + (index + 1)); }
		set { plist.setString(Key("Name"), value); }
	}

	public bool isEnabled {
		// A player counts as enabled until it is explicitly disabled.
		get { return plist.getBool(Key("Enabled"), true); }
		set { plist.setBool(Key("Enabled"), value); }
	}

	public int goalsSelfRound {
		get { return plist.getInt(Key("GoalsSelfRound"), 0); }
		set { plist.setInt(Key("GoalsSelfRound"), value); }
	}

	public int goalsOtherRound {
		get { return plist.getInt(Key("GoalsOtherRound"), 0); }
		set { plist.setInt(Key("GoalsOtherRound"), value); }
	}

	public int goalsSelfTotal {
		get { return plist.getInt(Key("GoalsSelfTotal"), 0); }
		set { plist.setInt(Key("GoalsSelfTotal"), value); }
	}

	public int goalsOtherTotal {
		get { return plist.getInt(Key("GoalsOtherTotal"), 0); }
		set { plist.setInt(Key("GoalsOtherTotal"), value); }
	}

	public int wonRounds {
		get { return plist.getInt(Key("WonRounds"), 0); }
		set { plist.setInt(Key("WonRounds"), value); }
	}

	public int lostRounds {
		get { return plist.getInt(Key("LostRounds"), 0); }
		set { plist.setInt(Key("LostRounds"), value); }
	}

	// 0 = never played
	public int lastRoundPlayed {
		get { return plist.getInt(Key("LastRoundPlayed"), 0); }
		set { plist.setInt(Key("LastRoundPlayed"), value); }
	}

	public bool toPlay {
		get { return plist.getBool(Key("ToPlay"), false); }
		set { plist.setBool(Key("ToPlay"), value); }
	}

	/// <summary>
	/// Clears the party progress; name and enabled flag stay.
	/// </summary>
	public void Reset() {
		// Removing the keys, rather than storing zeros, makes every getter fall back to its
		// default of 0 or false. Name and Enabled are not in the list, so they are kept.
		string[] keys = { "GoalsSelfRound", "GoalsOtherRound", "GoalsSelfTotal", "GoalsOtherTotal", "WonRounds", "LostRounds", "LastRoundPlayed", "ToPlay" };
		foreach (string key in keys) {
			plist.Remove(Key(key));
		}
	}
}
