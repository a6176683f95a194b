/*
 * Holds the score label and the team name and logo UI for one knockout pairing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelKnockoutNode : MonoBehaviour {

    public Text labelScore;

    public Text labelTeamLeft;

    public Text labelTeamRight;

    public Image logoTeamLeft;

    public Image logoTeamRight;

}
