using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using JamUtility;

/// <summary>
/// Holds UI references only and has no logic of its own.
/// </summary>
public class PanelKnockoutNode : MonoBehaviour {

    public Text labelScore;

    public Text labelTeamLeft;

    public Text labelTeamRight;

    public Image logoTeamLeft;

    public Image logoTeamRight;

}
