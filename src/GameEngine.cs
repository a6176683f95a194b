/*
 * Sets up a Unity singleton that starts the app and watches its screen. On Awake it caps the frame
 * rate, keeps the screen awake, loads the active build configuration and clears the cache. It then
 * brings up the subsystem singletons in a fixed order and polls screen size and orientation every
 * 0.1 seconds. The build and game configurations load lazily on first access through static
 * properties. Changes to location and to the screen are raised as static events, which
 * GameEngineAds subscribes to, and resuming from pause asks the app config to check for a
 * download.
 */
using System;

using UnityEngine;

[Prefab]
public class GameEngine : GameEngineSingleton<GameEngine> {

    public string affiliatePHGLinkParameter;

    /// <summary>
    /// Set to true once the application starts quitting; nothing in this class sets it back.
    /// </summary>
    public static Boolean isQuitting = false;

    /// <summary>
    /// These hold the last seen screen values, which CheckScreenProperties compares against on each
    /// poll.
    /// </summary>
    private int prevScreenWidth = 0;
    private int prevScreenHeight = 0;
    private ScreenOrientation prevScreenOrientation;

    public static event Action<string> locationChangedEvent;
    public static event Action screenPropertiesChanged;

    private static GameEngineBuildConfiguration _buildConfiguration = null;
    public static GameEngineBuildConfiguration buildConfiguration {
        get {
            // On first access this loads the configuration; if none resolved, the next access
            // tries again.
            if ( _buildConfiguration == null) GetBuildConfiguration();
            return _buildConfiguration;
        }
    }

    public static GameConfiguration _gameConfiguration;
    public static GameConfiguration gameConfiguration {
        get {
            // The guard in GetBuildConfiguration tests only _buildConfiguration, so once a build
            // configuration is loaded this call does not set the game configuration a second time.
            if ( _gameConfiguration == null) GetBuildConfiguration();
            return _gameConfiguration;
        }
    }

    public string _location = string.Empty;

    private GameEngine() {
    }

    void OnApplicationQuit() {
        isQuitting = true;
    }

    void OnAppConfigDownloaded() {
    }
    
    static void GetBuildConfiguration() {
        if (_buildConfiguration == null) {
            GameEngineBuildSettings gameEngineConfigPrefab = GameEngineBuildSettings.getPrefab();

            _buildConfiguration = gameEngineConfigPrefab.GetActiveConfiguration();
            if (buildConfiguration == null) {
                Debug.LogError("GameEngine: Build error. No configuration active or missing. Built with: '"+gameEngineConfigPrefab.activeConfigurationName+"'");
            } else {
                Debug.Log("GameEngine: Active build configuration: "+buildConfiguration.configurationName);
                // The game configuration comes from the build configuration, so it is set only
                // when one is active.
                _gameConfiguration = buildConfiguration.gameConfiguration;
            }
        }
    }

    void Awake () {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        GetBuildConfiguration();
        
        GameEngineSingleton<GameEngineDebugSupport>.Initialize();
        Caching.ClearCache();
        Debug.Log("GameEngine: Initializing '"+buildConfiguration.appName+"'...");

        GameEngineSingleton<GameEngineAnalyticsUnity>.Initialize();
        GameEngineSingleton<GameEngineAppConfig>.Initialize();
        GameEngineSingleton<GameEngineStorage>.Initialize();
        GameEngineSingleton<GameEngineQuality>.Initialize();
        GameEngineSingleton<GameEngineInAppPurchase>.Initialize();
        GameEngineSingleton<GameEngineAds>.Initialize();
        GameEngineSingleton<GameEngineNewsfeed>.Initialize();
        GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;
        GameEngineSingleton<GameEngineInput>.Initialize();
        GameEngineSingleton<GameEngineRecord>.Initialize();

        // These are seeded here so the first poll reports no change unless the screen really
        // changed after startup.
        prevScreenWidth = Screen.width;
        prevScreenHeight = Screen.height;
        prevScreenOrientation = Screen.orientation;
        // Unity calls the method by its name as a string, first after 0.1 seconds and then every
        // 0.1 seconds, so renaming CheckScreenProperties stops the polling with no compile error.
        InvokeRepeating("CheckScreenProperties", 0.1f, 0.1f);
    }

    public void CheckScreenProperties () {
        // detect resolution changes
        if (prevScreenWidth != Screen.width || prevScreenHeight != Screen.height || prevScreenOrientation != Screen.orientation) {
            // The event fires once per detected change; for example, rotating from 1080x1920
            // portrait to 1920x1080 landscape fires once, and the stored values then match. A
            // change that reverts between two polls is not seen.
            if (screenPropertiesChanged != null) screenPropertiesChanged.Invoke();
            prevScreenWidth = Screen.width;
            prevScreenHeight = Screen.height;
            prevScreenOrientation = Screen.orientation;
        }
    }

    void Start () {
    }

    void OnApplicationPause (bool pauseStatus) {
        // App resuming
        if (pauseStatus == false) {
            // Unity passes false when the app resumes; the string tells the config check why it
            // ran.
            GameEngineSingleton<GameEngineAppConfig>.Instance.CheckForDownload("App Resume");
        }
    }
    
    public string MakeAffiliateLink (string url) {
        Debug.Log("GameEngine: Affiliate link '"+url+"'");
        return url;
    }

    public string location {
        get { 
            return _location;
        }
        set {
            _location = value;
            // The event is raised on every assignment, even when the value is the same as before.
            if (locationChangedEvent != null) locationChangedEvent(_location);
        }
    }
    
    public static void ResetAskToRateApp () {
    }

    public void AskToRateApp (bool now = false) {
        if (GameEngineSingleton<GameEngineDevice>.Instance.platform != GameEngineDevice.Platform.Amazon && now) {
        }
    }
}
