using UnityEngine;

using System;

[Prefab]
public partial class GameEngineAds : GameEngineSingleton<GameEngineAds> {

    public GameObject gameEngineBannerCanvasPrefab = null;
    public GameObject gameEngineInterstitialCanvasPrefab = null;
    public GameObject gameEngineRewardedInterstitialCanvasPrefab = null;

    private int videosWatched = 0;
    private int videosToWatch = 3;

    private int videosWatchDisableForSeconds = 3 * 60 * 60; // 3 hours

    private string showLocations = string.Empty;
    private string hideLocations = string.Empty;
    private string showLocationsBanner = string.Empty;
    private string hideLocationsBanner = string.Empty;



    private float timeUntilBannerStateCheck = 0f;

    private bool ignoreReward = false;


    private bool allowRewardedAsIntersitial = false;

    /// The time between interstitial ads. IE an interstital will only show every X minutes. 
    [HideInInspector] public float pacingOneInterstitialAdPerMinute;
    /// The time between rewarded videos. Like pacingOneInterstitialAdPerMinute except for RV. 
    [HideInInspector] public int pacingOneRewardedVideoPerMinute;
    /// Means that the first interstial on fresh install could possibly show after X minutes from the first startup. 
    [HideInInspector] public int pacingFirstInterstitialAfterMinutes;
    /// Hidden banner until shows after X minutes from first startup. 
    [HideInInspector] public int pacingBannerHiddenUntilMinutes;
    /// If true, subsequent banner will have to reload. Otherwise will just show the banner again. 
    [HideInInspector] public bool reloadBannerAfterHide;

    [HideInInspector] public bool bannerAdsEnabled;

    [HideInInspector] public bool bannerShouldBeVisible;
    [HideInInspector] public bool bannerOnTop = true;

    [HideInInspector] public bool forceBannerHidden;
    private bool forceReload;

    [HideInInspector] public DateTime lastInterstitialAd = DateTime.MinValue;
    private Rect lastBannerRect = new Rect(0f, 0f, 0f, 0f);

    // Events
    public static event Action OnRewardedInterstitialComplete;
    // Whenever something major to do with the ads changes. This is just a notidification when something changes.
    public static event Action OnAdStatusChanged;
    public static event Action OnAdBannerChanged;
    public static event Action OnShowInterstitial;
    public static event Action OnHideInterstitial;

    public GameEngineAds() {
    }

    // Startup Methods ---------

    // Initial Awake method.
    private void Awake() {
        // Task down the line when the app config file has been loaded
        GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;
        // Listen to console to identify app location
        GameEngine.locationChangedEvent += OnLocationChanged;
        // Monitor screen orientation
        GameEngine.screenPropertiesChanged += OnScreenPropertiesChanged;

        OnAdStatusChanged += OnBannerAdStatusChanged;

        GameEngineStorage.onResetStorage += OnResetStorage;

    }

    // App Config methods ---------

    private void OnAppConfigDownloaded () {
        videosToWatch = System.Convert.ToInt32( GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath("Pricing/VideoWatchAmountRequired", videosToWatch));
        videosWatchDisableForSeconds = System.Convert.ToInt32( GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath("Pricing/VideoWatchRemoveAdsForSeconds",videosWatchDisableForSeconds));

        if (GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.getBool("Ads/Networks/Heyzap/Enabled")) {
            // Heyzap
        } else {
            Debug.Log("GameEngineAds: No Ad Adapter active");
        }

        GameEnginePropertyList adsValues = (GameEnginePropertyList)GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath("Ads");
        if (adsValues != null) {
            showLocations = adsValues.getString("ShowLocations");
            hideLocations = adsValues.getString("HideLocations");
            showLocationsBanner = adsValues.getString("ShowLocationsBanner");
            hideLocationsBanner = adsValues.getString("HideLocationsBanner");
            allowRewardedAsIntersitial = adsValues.getBool("AllowRewardedAsIntersitial");
            if (allowRewardedAsIntersitial) {
                Debug.Log("GameEngineAds: Will allow rewarded as intersitital");
            }

            // Pacing
            GameEnginePropertyList pacing = (GameEnginePropertyList)GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath("Ads/Pacing");
            if (pacing != null) {
                pacingOneInterstitialAdPerMinute = pacing.getFloat("OneInterstitialPerMinutes");
                pacingOneRewardedVideoPerMinute = pacing.getInt("OneRewardedPerMinutes");
                pacingFirstInterstitialAfterMinutes = pacing.getInt("FirstInterstitialAfterMinutes");
                pacingBannerHiddenUntilMinutes = pacing.getInt("BannerHiddenUntilMinutes");
            }

            reloadBannerAfterHide = adsValues.getBool("ReloadBannerAfterHide");
            bannerOnTop = adsValues.getBool("BannerOnTop", true);
            bannerAdsEnabled = adsValues.getBool("BannerAdsEnabled");
        }

        if (!string.IsNullOrEmpty(GameEngineSingleton<GameEngine>.Instance.location)) {
            OnLocationChanged(GameEngineSingleton<GameEngine>.Instance.location);
        }
    } // OnAppConfigDownloaded


    public bool adsActive {
        get {
            return
                GameEngineSingleton<GameEngineStorage>.Instance.appFirstInstallType == GameEngineStorage.InstallType.FREE &&
                !adsDisabled;
        }
    }

    // AD VIDEO REMOVAL METHODS

    public bool adsDisabled {
        get {
            return adsDisabledPermanently || adsDisabledTemporarly;
        }
    }

    public bool adsDisabledPermanently {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("AdsDisabledPermanently", false);
        }
        set {
            Debug.Log("GameEngineAds: Disable Ads permanently");
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("AdsDisabledPermanently", value);
            GameEngineSingleton<GameEngineStorage>.Instance.Save();
            if (OnAdStatusChanged != null) OnAdStatusChanged();
        }
    }

    public void OnResetStorage (GameEnginePropertyList plist, GameEnginePropertyList old) {
        plist.setBool("AdsDisabledPermanently", old.getBool("AdsDisabledPermanently", false));
    }

    public void adsDisableTemporarlyForSeconds(int seconds) {
        DateTime till = DateTime.Now.AddSeconds(seconds);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("AdsDisabledUntil", till);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        if (OnAdStatusChanged != null) OnAdStatusChanged();
    }

    public void AdsRemoveVideoWatched() {
        // Already removed
        if (adsDisabledTemporarly) return;

        videosWatched++;
        if (videosWatched >= videosToWatch) {
            videosWatched = 0;
            adsDisableTemporarlyForSeconds(videosWatchDisableForSeconds);
        }
    }

    public int adsRemoveVideosToWatchLeft => Mathf.Max(videosToWatch - videosWatched, 0);

    public int adsRemoveWillRemoveForSeconds => videosWatchDisableForSeconds;

    public bool adsDisabledTemporarly {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("AdsDisabledUntil", DateTime.MinValue).CompareTo(DateTime.Now) > 0;
        }
    }

    public string GetTimeStringFor (float seconds) {
        if (seconds >= 3600) {
            int hours = (int)Mathf.Round(seconds / 3600f);
            if (hours == 1) return "1 hour";
            return hours + " hours";
        }

        if (seconds < 60) return "1 minute";

        int minutes = (int)Mathf.Round(seconds / 60f);
        if (minutes == 1) return "1 minute";
        return minutes + " minutes";
    }

    public string adsDisabledOfferedTime {
        get {
            return GetTimeStringFor(videosWatchDisableForSeconds);
        }
    }

    public string adsDisabledRemainingTime {
        get {
            if (!adsDisabledTemporarly) return "0 hours";
            DateTime disabledUntil = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("AdsDisabledUntil", DateTime.MinValue);
            float remains = (float)(disabledUntil - DateTime.Now).TotalSeconds;
            return GetTimeStringFor(remains);
        }
    }

    public string adsRemoveVideoText {
        get {
            if (GameEngineSingleton<GameEngineStorage>.Instance.appFirstInstallType == GameEngineStorage.InstallType.PAID) {
                return "Ads disabled permanently";
            } else if (GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently) {
                return "Ads disabled permanently";
            } else if (GameEngineSingleton<GameEngineAds>.Instance.adsDisabledTemporarly) {
                return "Ads disabled for " + GameEngineSingleton<GameEngineAds>.Instance.adsDisabledRemainingTime;
            } else {
                if (GameEngineSingleton<GameEngineAds>.Instance.adsRemoveVideosToWatchLeft == 1) {
                    return "Watch " + GameEngineSingleton<GameEngineAds>.Instance.adsRemoveVideosToWatchLeft + " video to disable Ads for " + GameEngineSingleton<GameEngineAds>.Instance.adsDisabledOfferedTime;
                } else {
                    return "Watch " + GameEngineSingleton<GameEngineAds>.Instance.adsRemoveVideosToWatchLeft + " videos to disable Ads for " + GameEngineSingleton<GameEngineAds>.Instance.adsDisabledOfferedTime;
                }
            }
        }
    }

    private bool ShouldPaceInterstitial()
    {
        // First interstitial pacing
        if (pacingFirstInterstitialAfterMinutes > 0)
        {
            DateTime firstInterstialTime = GameEngineSingleton<GameEngineStorage>.Instance.installDate.AddMinutes(pacingFirstInterstitialAfterMinutes);
            if (DateTime.Compare(firstInterstialTime, DateTime.Now) > 0)
            {
                Debug.Log("GameEngineAds: Pacing first interstitial, too early");
                // Cancel interstital, it's too early. 
                return true;
            }
        }

        // Interstitial pacing
        if (pacingOneInterstitialAdPerMinute != 0)
        {
            DateTime adTimePassed = lastInterstitialAd.AddMinutes(pacingOneInterstitialAdPerMinute);
            // Next interstitial shows before time to show it
            if (DateTime.Compare(adTimePassed, DateTime.Now) > 0)
            {
                Debug.Log("GameEngineAds: Pacing interstitial, too early");
                // Cancel interstital, it's too early. 
                return true;
            }
        }
        return false; // Not pacing
    }

    private bool ShouldPaceBanner () {
        // Banner pacing
        if (pacingBannerHiddenUntilMinutes > 0) {
            DateTime nextTime = GameEngineSingleton<GameEngineStorage>.Instance.installDate.AddMinutes(pacingBannerHiddenUntilMinutes);
            if (DateTime.Compare(nextTime, DateTime.Now) > 0) {
                Debug.Log("GameEngineAds: Pacing banner, too early");
                // Cancel banner, because it's too early. 
                return true;
            }
        }
        return false; // Not pacing
    }

    // Banner Methods -----------

    public void OnBannerAdStatusChanged () {
        if (GameEngineSingleton<GameEngineAds>.Instance.adsDisabled) {
            bannerShouldBeVisible = false;
            HideBanner();
        }
    }

    public void NotifyAddBannerChanged() {
        if (OnAdBannerChanged != null) OnAdBannerChanged();
    }

    public void ShowBanner () {
        if (GameEngineSingleton<GameEngineAds>.Instance.adsDisabled) return;
    }

    public void HideBanner (bool wasForced = false) {
    }

    public void ForceHideBanner (bool force) {
        if (force) {
            forceBannerHidden = true;
            HideBanner(true);
        } else {
            forceBannerHidden = false;
            if (bannerShouldBeVisible == true) {
                ShowBanner();
            }
        }
    }

    // Screen info detection
    public void OnScreenPropertiesChanged () {

    }

    // ------------------------------------------------------------------

    private bool _ShowInterstitial (string tag) {
        return false;
    }
    
    public bool ShowVideo() {
        return false;
    }

    public bool ShowRewardedVideo(Action action) {
        action();
        return true;
    }

    public void RewardedInterstitialComplete() {
        if (OnRewardedInterstitialComplete != null) OnRewardedInterstitialComplete();
    }

    public void OnLocationChanged (string location) {
        bool enabled = (
            (!string.IsNullOrEmpty(showLocations) && showLocations.Contains(location)) ||
            (!string.IsNullOrEmpty(hideLocations) && !hideLocations.Contains(location))
            );
        bool enabledBanner = (
            (!string.IsNullOrEmpty(showLocationsBanner) && showLocationsBanner.Contains(location)) ||
            (!string.IsNullOrEmpty(hideLocationsBanner) && !hideLocationsBanner.Contains(location))
            )
#if UNITY_EDITOR
        && false
#endif
        ;

        bannerShouldBeVisible = enabledBanner;
        MonitorBannerState();
    }

    public void ShowInterstitial(string tag) {
        GameEngineSingleton<GameEngineNewsfeed>.Instance.OnShowNewsfeed(tag);
    }

    // GameEngine started the show showing interstitial, like show newsfeed
    // it gives you chance to do something like hide UI
    public void WillShowInterstitial () {
        if (OnShowInterstitial != null) OnShowInterstitial();
    }

    // The showing of interstitial controller is over, your UI is gone and back.
    public void WillHideInterstitial () {
        if (OnHideInterstitial != null) OnHideInterstitial();
    }

    public void Update () {

        timeUntilBannerStateCheck -= Time.unscaledDeltaTime;
        if (timeUntilBannerStateCheck < 0f) {
            timeUntilBannerStateCheck = 0.25f;
            MonitorBannerState();
        }
    }

    public void MonitorBannerState() {
        Rect rect;
        if (bannerShouldBeVisible == false || forceBannerHidden == true) {
            rect = new Rect(0f, 0f, 0f, 0f);
        } else {
            GetCurrentBannerDimensions(out rect);
        }
        if (!rect.Equals(lastBannerRect)) {
            lastBannerRect = rect;
            NotifyAddBannerChanged();
        }
    }
}
