using UnityEngine;

[Prefab("GameEngineDebugSupport")]
public class GameEngineDebugSupport : GameEngineSingleton<GameEngineDebugSupport>
{
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GameEngineDebugSupport"/> debug analytics.
	/// </summary>
	public bool debugAnalytics = false;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GameEngineDebugSupport"/> send analytics events in editor mode.
	/// </summary>
	public bool sendAnalyticsInEditorMode = false;

	/// <summary>
	/// Editor application simulates device FPS limit.
	/// </summary>
	public int limitFPSInEditor = 0;

	public void Awake()
	{
		// Zero or a negative value leaves the frame rate and vSync untouched.
		if (limitFPSInEditor > 0)
		{
			Application.targetFrameRate = limitFPSInEditor;
			// vSync overrides targetFrameRate, so it must be off for the cap to apply.
			QualitySettings.vSyncCount = 0;
		}
	}
}
