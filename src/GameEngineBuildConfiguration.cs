/*
 * Serializable per-build settings: target, store metadata, version strings, app-config location,
 * service identifiers and feature switches. Most feature flags are private serialized fields
 * behind properties. Many of their getters also return false when GameEngineDevice reports Android
 * TV, while the setters store the value unchanged. Copy transfers a subset of these settings from
 * another configuration.
 */
using UnityEngine;
using System;

[Serializable]
public class GameEngineBuildConfiguration 
{

	/// <summary>
	/// Unity serializes enum fields as integers, so inserting or reordering members changes the
	/// meaning of saved configurations.
	/// </summary>
	public enum ZendatorBuildTarget  // must be the same sequence in Configuration Editor
	{
		Android,
        Amazon,
		iOS,
		MacOS,
        Windows10,
        XboxOne
	};

	[Header("Build Target")]
	public string configurationName = "New configuration";

	public ZendatorBuildTarget buildTarget;

	public string buildDefines;

	[Header("Metadata")]
	public string appName;

	public string appDisplayName;

	public string appStoreID;

	public string appStoreURL;

	public string bundleID;

	[Header("Version")]
	public string gameVersion = "0.0.0";

	public string gameVersionMultiplayerBase = "0.0.0";

	[Header("AppConfig")]
	public string appConfigBucket;

	public string appConfigVersion;

	[Header("In App Products")]
	public GameEngineInAppProductDefinition[] inAppProducts;

	public GameEngineInAppObfuscator obfuscator;

	[Header("Game Center")]
	public string[] leaderboards;

	public string[] achievements;

	[Header("Cloud Storage")]
	public bool enableCloudStorage;

	[Header("Permissions")]
	public string permissionPhotoLibraryUsage;

	public string permissionCameraUsage;

	public string permissionMicrophoneUsage;

	public string permissionBluetoothUsage;

	[Header("References")]
	public string googleAnalyticsTrackingID;

	public string unityID;

	[Header("Game specific")]
	public GameConfiguration gameConfiguration;

	[Header("Icons")]
	public Texture2D[] iconTextures;

	[Header("Features")]
	[SerializeField]
	private bool IsMoreGamesSupported;
	/// <summary>
	/// The getter reads the GameEngineDevice singleton, so that instance must be available whenever
	/// this is read.
	/// </summary>
	public bool moreGamesSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsMoreGamesSupported; }
		set { IsMoreGamesSupported = value; }
	}
    
	[SerializeField]
	private bool IsInAppSupported;
	/// <summary>
	/// This flag has no Android TV check, and neither do patch download, achievements, audio
	/// settings and recording.
	/// </summary>
	public bool inAppSupported
	{
		get { return IsInAppSupported; }
		set { IsInAppSupported = value; }
	}

	[SerializeField]
	private bool IsTouchSupported;
	public bool touchSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsTouchSupported; }
		set { IsTouchSupported = value; }
	}

	[SerializeField]
	private bool IsMouseSupported;
	public bool mouseSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsMouseSupported; }
		set { IsMouseSupported = value; }
	}

	[SerializeField]
	private bool IsKeyboardSupported;
	public bool keyboardSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsKeyboardSupported; }
		set { IsKeyboardSupported = value; }
	}

	[SerializeField]
	private bool IsPatchDownloadSupported;
	public bool supportsPatchDownload
	{
		get { return IsPatchDownloadSupported; }
		set { IsPatchDownloadSupported = value; }
	}

	[SerializeField]
	private bool IsVideoSupported;
	public bool videosSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsVideoSupported; }
		set { IsVideoSupported = value; }
	}

	[SerializeField]
	private bool IsRatingSupported;
	public bool ratingSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsRatingSupported; }
		set { IsRatingSupported = value; }
	}

	[SerializeField]
	private bool IsLeaderboardSupported;
	public bool leaderboardsSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsLeaderboardSupported; }
		set { IsLeaderboardSupported = value; }
	}

	[SerializeField]
	private bool IsAchievementSupported;
	public bool achievementsSupported
	{
		get { return IsAchievementSupported; }
		set { IsAchievementSupported = value; }
	}

	[SerializeField]
	private bool IsShareSupported;
	public bool isShareSupported
	{
		get { return !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() && IsShareSupported; }
		set { IsShareSupported = value; }
	}

	[SerializeField]
	private bool IsAudioSettingSupported;
	public bool audioSettingSupported
	{
		get { return IsAudioSettingSupported; }
		set { IsAudioSettingSupported = value; }
	}

	[SerializeField]
	private bool IsEveryplayRecodingSupported;
	public bool everyplayRecordingSupported
	{
		get { return IsEveryplayRecodingSupported; }
		set { IsEveryplayRecodingSupported = value; }
	}

	public string bundleVersionCode;

	[HideInInspector]
	public string amazon_gameCircleApiKey;

	[HideInInspector]
	public string android_googleLicenseKey;

	[HideInInspector]
	public string android_googlePlayServicesId;

	[HideInInspector]
	public string macos_appStoreCategory;

	[HideInInspector]
	public bool macos_signApplication;

    [HideInInspector]
    public string xboxone_titleId;

    [HideInInspector]
    public string xboxone_scId;

    [HideInInspector]
    public string xboxone_sandboxId;

    [HideInInspector]
    public string xboxone_presenceId;



    /// <summary>
    /// Flags are read through the properties, so on Android TV the masked ones copy as false.
    /// buildDefines, products, leaderboards, achievements, permissions, icons, gameConfiguration,
    /// the cloud, share, audio-setting and recording flags, and the platform keys are not listed
    /// and keep their current values.
    /// </summary>
    public void Copy(GameEngineBuildConfiguration from)
	{
		configurationName=from.configurationName;
		buildTarget=from.buildTarget;
		appName=from.appName;
		appDisplayName=from.appDisplayName;
		appStoreID=from.appStoreID;
		appStoreURL=from.appStoreURL;
		bundleID=from.bundleID;
		gameVersion=from.gameVersion;
		gameVersionMultiplayerBase=from.gameVersionMultiplayerBase;
		appConfigBucket=from.appConfigBucket;
		appConfigVersion=from.appConfigVersion;
		googleAnalyticsTrackingID=from.googleAnalyticsTrackingID;
		moreGamesSupported=from.moreGamesSupported;
		inAppSupported=from.inAppSupported;
		touchSupported=from.touchSupported;
		mouseSupported=from.mouseSupported;
		keyboardSupported=from.keyboardSupported;
		supportsPatchDownload=from.supportsPatchDownload;
		videosSupported=from.videosSupported;
		ratingSupported=from.ratingSupported;
		leaderboardsSupported=from.leaderboardsSupported;
		achievementsSupported=from.achievementsSupported;
		bundleVersionCode=from.bundleVersionCode;
		unityID=from.unityID;
	}

}
