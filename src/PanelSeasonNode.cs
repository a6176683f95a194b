using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonNode : MonoBehaviour {

	public Image imageLogo;

	public Text labelSeasonName;

	public PanelTrophies panelTrophies;

	private SeasonDefinition seasonDefinition_;

	public SeasonDefinition seasonDefinition {
		get { return seasonDefinition_; }
		set {
			seasonDefinition_ = value;
			if (seasonDefinition_.spriteLogo != null) {
				imageLogo.sprite = seasonDefinition_.spriteLogo;
			}
			labelSeasonName.text = seasonDefinition_.seasonName;
			panelTrophies.SetTrophiesForSeason(seasonDefinition_);
		}
	}
}
