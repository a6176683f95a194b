using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match overlay: the clock and the buttons that open the pause and replay menus.
/// </summary>
public class Hud : MonoBehaviour {

	public Game game;
	public GameEngineMenuManager menuManager;
	public MenuPause menuPause;
	public MenuRecord menuRecord;

	public Button buttonPause;
	public Button buttonRecord;
	public Text timeText;

	void Update () {
		// During a replay the replay menu shows the recorded time here
		if (!Game.playbackModeActive) {
			int seconds = Mathf.CeilToInt (game.timeLeft);
			timeText.text = string.Format ("{0}:{1:00}", seconds / 60, seconds % 60);
		}
	}

	public void OnPauseClicked () {
		GameEngineSingleton<GameEngineAudio> .Instance.Click ();
		menuManager.ShowMenu (menuPause);
	}

	/// <summary>
	/// Opens the replay, or closes it and lets the match go on; after the match the end screen
	/// stays under it.
	/// </summary>
	public void OnRecordClicked () {
		GameEngineSingleton<GameEngineAudio> .Instance.Click ();
		if (!Game.playbackModeActive) {
			menuRecord.OnPlayback (true);
			if (game.end != 0) {
				menuManager.PushMenu (menuRecord);
			} else {
				menuManager.ShowMenu (menuRecord);
			}
		} else {
			menuRecord.OnPlayback (false);
			Game.SetPause (false);
			buttonRecord.gameObject.SetActive (true);
			menuManager.PopMenu ();
		}
	}

	/// <summary>
	/// Leaves the season result for the end screen.
	/// </summary>
	public void HideSeasonDoneMenu () {
		menuPause.HideResumeButtonAndDontPause ();
		menuManager.ShowMenu (menuPause);
	}
}
