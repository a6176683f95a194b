/*
 * Shows one team's logo, name and offence and defence values, along with a watch-video panel and a
 * trophy panel that callers switch on and off. A click on the video button is passed on to
 * whatever was assigned to onWatchVideoClicked. If nothing was assigned, the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeamNode : MonoBehaviour {

	public Image imageLogo;

	public Text labelTeamName;

	public Text labelTeamValueOff;

	public Text labelTeamValueDef;

	public Image panelWatchVideo;

	public Button buttonWatchVideo;

	public PanelTrophies panelTrophies;

	private TeamDefinition teamDefinition_;

	public GameModeDefinition gameMode;

	public SeasonDefinition season;

	public delegate void onWatchVideoClickedDelegate();
	public onWatchVideoClickedDelegate onWatchVideoClicked;

	/// <summary>
	/// Setting the team rewrites all the labels at once. A team with no logo keeps the image's
	/// previous sprite.
	/// </summary>
	public TeamDefinition teamDefinition {
		get { return teamDefinition_; }
		set {
			teamDefinition_ = value;
			if (teamDefinition_.logo != null) {
				imageLogo.sprite = teamDefinition_.logo;
			}
			labelTeamValueDef.text = "" + teamDefinition_.defense;
			labelTeamValueOff.text = "" + teamDefinition_.offense;
			labelTeamName.text = teamDefinition_.nameTeam;
		}
	}

	/// <summary>
	/// The video panel shows while the team still needs videos in this mode (season or quick game).
	/// </summary>
	public void UpdateWatchVideo(bool seasonMode, bool quickGame)
	{
		// Needs teamDefinition set beforehand, because it reads teamDefinition_ directly.
		panelWatchVideo.gameObject.SetActive(teamDefinition_.RequiresVideoWatchToUnlock(seasonMode, quickGame));
	}

	public void HideTrophies(bool hide)
	{
		panelTrophies.gameObject.SetActive(!hide);
	}

	public void OnWatchVideoClicked()
	{
		if (onWatchVideoClicked != null) {
			onWatchVideoClicked();
		}
	}
}
