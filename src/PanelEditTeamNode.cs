/*
 * Displays one team's logo, name, offense and defense values. Assigning teamDefinition stores it
 * and refreshes those UI elements in one step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEditTeamNode : MonoBehaviour {

    public Image imageLogo;

    public Text labelTeamName;

    public Text labelTeamValueOff;

    public Text labelTeamValueDef;

    private TeamDefinition teamDefinition_;

    public GameModeDefinition gameMode;

    public SeasonDefinition season;

    public TeamDefinition teamDefinition {
        get { return teamDefinition_; }
        set {
            this.teamDefinition_ = value;
            // Keeps the previous sprite when the team has no logo.
            if (teamDefinition_.logo != null)
            {
                imageLogo.sprite = teamDefinition_.logo;
            }
            // Concatenating with an empty string turns the ratings into text.
            labelTeamValueDef.text = "" + teamDefinition_.defense;
            labelTeamValueOff.text = "" + teamDefinition_.offense;
            labelTeamName.text = teamDefinition_.nameTeam;
        }
    }

    public void Awake()
    {
    }
}
