using UnityEngine;

/// <summary>
/// The stick and the two actions of the current player, from the keys, and the on-screen controls.
/// </summary>
public class Joypad : MonoBehaviour {

	public Vector2 joy;
	// Pressed since the match last looked
	public bool shoot;
	public bool pass;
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
		shoot |= input.GetButtonDown ("Shoot", currentJoypad);
		pass |= input.GetButtonDown ("Pass", currentJoypad);
	}

	public void OnShootClicked () {
		shoot = true;
	}

	public void OnPassClicked () {
		pass = true;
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
