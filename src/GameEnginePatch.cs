/*
 * Holds the patch values and refreshes them from the app config each time the app config is
 * downloaded. Listeners are told only after plist has been replaced.
 */
using System;

public class GameEnginePatch : GameEngineSingleton<GameEnginePatch>
{
	// raised each time the patch values change
	public static Action patchDownloadedDelegate;

	public GameEnginePropertyList plist = new GameEnginePropertyList();

	void Awake()
	{
		// The handler is added in Awake, so downloads that happen before this component wakes are
		// not seen.
		GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;
	}

	void OnAppConfigDownloaded()
	{
		// The app config's list replaces the old one whole, and keys that are gone from the
		// download are gone here too.
		plist = GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig;
		if (patchDownloadedDelegate != null)
		{
			patchDownloadedDelegate();
		}
	}
}
