/*
 * Binds one party-mode player's UI slot, with labels for name, rank, goals and trophies, to a
 * PartyPlayer. Edits in the name field are copied onto that player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyModePlayer : MonoBehaviour {

    public Text labelName;
    public Text labelNext;
    public Text labelRank;
    public Text labelRankRound;
    public Text labelGoals;
    public Text labelGoalsRound;
    public Text labelEnable;
    public Image imageBackground;
    public int index;
    public Button buttonState;
    public Button buttonNext;
    public CanvasGroup canvasGroupContent;
    public InputField inputName;
    public Image imageTrophy;
    public Text labelTrophy;
    public Image imageTrophyLoser;
    public Text labelTrophyLoser;
    public PartyPlayer player;

    public Image imageLoserRound;
    public Image imageWinnerRound;

    #region UIEvents

    /// <summary>
    /// Copies the field's current text into the player's name, so player must be assigned
    /// beforehand.
    /// </summary>
    public void OnNameChanged()
    {
        player.playerName = inputName.text;
    }
    #endregion
}
