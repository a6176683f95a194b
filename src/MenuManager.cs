/*
 * Menu manager for these scenes, adding a helper that plays a button click clip through the
 * GameEngineAudio singleton.
 */
using UnityEngine;


/// <summary>
/// 菜单管理
/// </summary>
public class MenuManager : GameEngineMenuManager
{

	/// <summary>
	/// awake
	/// </summary>
	public override void Awake()
	{
		// call base
		base.Awake();

	}

	/// <summary>
	/// play button click sound
	/// </summary>
	/// <param name="clip"></param>
	public void PlayButtonClickSound(AudioClip clip)
	{
		if (clip == null) {
			// A null clip falls back to ButtonClickSound.
			clip = this.ButtonClickSound;
		}
		GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(clip, false);
	}
}
