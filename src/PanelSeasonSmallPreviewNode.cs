/*
 * Shows a season's logo and name in a small panel. The selected flag is simply whether the
 * highlight image is enabled, so reading it reflects that image's current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonSmallPreviewNode : MonoBehaviour {

	public Button button;

	public Image imageLogo;

	public Text labelSeasonName;

	public Image imageSelected;

	private SeasonDefinition seasonDefinition_;

	public virtual SeasonDefinition seasonDefinition {
		get { return seasonDefinition_; }
		// Setting a season with no logo keeps the image's previous sprite.
		set {
			seasonDefinition_ = value;
			if (seasonDefinition_.spriteLogo != null) {
				imageLogo.sprite = seasonDefinition_.spriteLogo;
			}
			labelSeasonName.text = seasonDefinition_.seasonName;
		}
	}

	public bool selected {
		get { return imageSelected.enabled; }
		set { imageSelected.enabled = value; }
	}
}
