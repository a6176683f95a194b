using UnityEngine;

/// <summary>
/// The stick of the current player, from the arrow keys, and the on-screen controls.
/// </summary>
public class Joypad : MonoBehaviour {

	public Vector2 joy;
	public int currentJoypad;
	public GameObject controls;

	void Start () {
		UpdateControls ();
	}

	void Update () {
		GameEngineInput input = GameEngineSingleton<GameEngineInput> .Instance;
		joy.x = (input.GetButton ("UIScrollRight", currentJoypad) ? 1 : 0) - (input.GetButton ("UIScrollLeft", currentJoypad) ? 1 : 0);
		joy.y = (input.GetButton ("UIScrollUp", currentJoypad) ? 1 : 0) - (input.GetButton ("UIScrollDown", currentJoypad) ? 1 : 0);
		joy.Normalize ();
	}

	/// <summary>
	/// Shown when the stored "ShowControls" flag says so (by default on touch screens), never
	/// during a replay.
	/// </summary>
	public void UpdateControls () {
		bool show = GameEngineSingleton<GameEngineStorage> .Instance.plist.getBool ("ShowControls", GameEngineSingleton<GameEngineInput> .Instance.hasTouch);
		controls.SetActive (show && !Game.playbackModeActive);
	}
}
