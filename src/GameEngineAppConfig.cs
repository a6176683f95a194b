/*
 * Downloads a remote property-list app configuration and exposes it as appConfig. Awake builds a
 * platform-specific URL and immediately calls CheckForDownload. CheckForDownload skips the request
 * while one is running, and skips it within an hour of the last attempt once a download has
 * succeeded; otherwise it starts the DownloadAppConfig coroutine. On success AppConfigDownloaded
 * replaces appConfig, notifies GameEngineStorage and then raises the static
 * appConfigDownloadedEvent. A failed download only writes a log line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Prefab]
public class GameEngineAppConfig: GameEngineSingleton<GameEngineAppConfig>
{
	/// <summary>
	/// Full request URL, ending in the per-launch nocache query added in Awake; while it is null
	/// CheckForDownload does nothing.
	/// </summary>
	public string appConfigFile;
	/// <summary>
	/// Awake sets this to an empty list so readers never see null before the first download; each
	/// successful download replaces it wholesale.
	/// </summary>
	public GameEnginePropertyList appConfig;

	/// <summary>
	/// Only AppConfigDownloaded sets this; until it is true the hourly throttle in CheckForDownload
	/// is bypassed, so every check retries.
	/// </summary>
	public bool hasDownloaded;
	public bool isDownloading;

	// declare customized delegate
	public delegate void AppConfigDownloadedDelegate();

	// declare static event 
	private static event AppConfigDownloadedDelegate _appConfigDownloadedEvent;
	  
	// declare customized event
	public static event AppConfigDownloadedDelegate appConfigDownloadedEvent 
	{
		// Handlers live in a static field, so they stay attached independently of any instance and
		// must remove themselves.
		add { GameEngineAppConfig._appConfigDownloadedEvent += value; } 
		remove { GameEngineAppConfig._appConfigDownloadedEvent -= value; }
	}

	IEnumerator DownloadAppConfig()
	{
		WWW www = new WWW(appConfigFile);
		yield return www;

		// WWW reports success as an empty error string; only then is the text parsed.
		if (string.IsNullOrEmpty(www.error))
		{
			AppConfigDownloaded(www);
		}
		else
		{
			Debug.Log ("GameEngineAppConfig: Failed to download appconfig, " + www.error);
		}

		// Reached on both success and failure, so a later CheckForDownload can try again.
		isDownloading = false;
	}
	  
	#region public api
	/// <summary>
	/// The reason argument is not read by this method.
	/// </summary>
	public void CheckForDownload(string reason)
	{
		if(appConfigFile == null)
			return;

		if(isDownloading)
		{
			return;
		}
		
		if (hasDownloaded)
		{
			System.DateTime lastDownload = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("AppConfigLastDownloadDate", System.DateTime.MinValue);
			if (lastDownload == System.DateTime.MinValue)
			{
				lastDownload = System.DateTime.MinValue;
				GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("AppConfigLastDownloadDate",lastDownload);
			}
			// Example: an attempt stored 30 minutes ago gives 1800 seconds, under 3600, so the
			// call returns without downloading.
			if (System.DateTime.Now.Subtract(lastDownload).TotalSeconds < 3600)
			{
				Debug.Log ("GameEngineAppConfig: don't downloaded appconfig, too early");
				
				return;
			}
		}
		
		isDownloading = true;
		Debug.Log ("GameEngineAppConfig: downloading appconfig....");
		
		
		// The date is stored before the request starts, so a failed attempt also counts toward the
		// one-hour window.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("AppConfigLastDownloadDate",System.DateTime.Now);
		StartCoroutine("DownloadAppConfig");
	}
	#endregion public api

	// Use this for initialization
	void Awake ()
	{
		appConfig = new GameEnginePropertyList();
		
		// Android, Amazon and MacOS insert platformName into the file name, WSA, WebGL and XboxOne
		// use fixed suffixes, and other platforms get no suffix.
		switch(GameEngineSingleton<GameEngineDevice>.Instance.platform)
		{
		case GameEngineDevice.Platform.Android:
			appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + "." + GameEngineSingleton<GameEngineDevice>.Instance.platformName + ".plist";
			break;
        case GameEngineDevice.Platform.Amazon:
            appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + "." + GameEngineSingleton<GameEngineDevice>.Instance.platformName + ".plist";
            break;
		case GameEngineDevice.Platform.WSA:
			appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".windows.plist";
			break;
        case GameEngineDevice.Platform.WebGL:
            appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".webgl.plist";
            break;
        case GameEngineDevice.Platform.MacOS:
            appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + "." + GameEngineSingleton<GameEngineDevice>.Instance.platformName + ".plist";
            break;
        case GameEngineDevice.Platform.XboxOne:
            appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".xboxone.plist";
            break;
		default:
			appConfigFile = "http://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".plist";
			break;
		}

		// Disable caching of file to avoid loosing appconfig if download fails (like in windows ( uwp ) at every start )
		System.TimeSpan t = (System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0)));
		// The seconds value is computed once here, so every download in the same session reuses
		// the same query string.
		appConfigFile = appConfigFile + "?nocache=" + t.TotalSeconds;

		Debug.Log ("GameEngineAppConfig: appconfig file located at '" + appConfigFile + "'");
		CheckForDownload("App Start");
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}

	void AppConfigDownloaded(WWW www)
	{
		hasDownloaded = true;

		Debug.Log ("GameEngineAppConfig: appconfig file downloaded successfully");

		// A fresh list is loaded so that keys from an earlier configuration do not survive.
		appConfig = new GameEnginePropertyList();
		appConfig.LoadFromString(www.text);

		// Notify others that appconfig has been downloaded
		GameEngineSingleton<GameEngineStorage>.Instance.OnAppConfigDownloaded();
		// Storage is notified before event subscribers, so subscribers see storage already
		// updated.
		if (_appConfigDownloadedEvent != null) _appConfigDownloadedEvent();

	}

}
