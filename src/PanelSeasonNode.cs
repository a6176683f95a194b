/*
 * A season preview that, every time its season is set, also passes that season to its trophy
 * panel.
 */
using UnityEngine;

public class PanelSeasonNode : PanelSeasonSmallPreviewNode {

	public PanelTrophies panelTrophies;

	public override SeasonDefinition seasonDefinition {
		get { return base.seasonDefinition; }
		set {
			base.seasonDefinition = value;
			panelTrophies.SetTrophiesForSeason(value);
		}
	}
}
