/*
 * Holds the trophy Image slots, which SetTrophiesForSeason loops over for a season.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTrophies : MonoBehaviour {

    public Image[] imageTrophies;

	public void SetTrophiesForSeason(SeasonDefinition seasonDefinition)
    {
        foreach(Image i in imageTrophies)
        {

        }
    }
}
