/*
 * Holds the UI references for one standings row: team logo and name, record figures, highlight and
 * rank image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRoundTableEntry : MonoBehaviour {

    public Image imageLogo;
    public Text labelTeam;
    public Text labelGames;
    public Text labelPoints;
    public Text labelWin;
    public Text labelLoss;
    public Text labelWinPercent;
    public Image panelHighlight;
    public Image imageRank;
}
