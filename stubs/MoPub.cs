// Stand-in for the MoPub ad SDK (MoPubBase, MoPubAndroid, MoPubManager): no ads are served. Every
// event arrives on a later frame: a request loads its ad a frame later (or fails, while the test
// switch requestsFail is on); an interstitial that is shown reports shown, then dismissed a second
// later; a rewarded video reports shown, then the reward and closed (closed alone, without the
// reward, while the test switch closeEarly is on); showing an ad that is not loaded fails to play.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum LogLevel
    {
        MPLogLevelDebug
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
        public LogLevel LogLevel;
    }
}

public class MoPubAndroid : MoPubBase
{
    internal static bool requestsFail;
    internal static bool closeEarly;
    private const int AdFrames = 60;
    internal static readonly HashSet<string> loadedAds = new HashSet<string>();

    public static void EnableLocationSupport(bool shouldUseLocation)
    {
    }

    public static void InitializeSdk(SdkConfiguration sdkConfiguration)
    {
        Debug.Log("MoPub: initializing the SDK");
        Engine.Later(() => MoPubManager.OnSdkInitializedEvent?.Invoke(sdkConfiguration.AdUnitId));
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void RequestInterstitialAd(string adUnitId)
    {
        Request(adUnitId, false);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        Request(adUnitId, true);
    }

    private static void Request(string adUnitId, bool rewarded)
    {
        Debug.Log("MoPub: requesting " + adUnitId);
        bool fail = requestsFail;
        Engine.Later(() =>
        {
            if (fail)
            {
                (rewarded ? MoPubManager.OnRewardedVideoFailedEvent : MoPubManager.OnInterstitialFailedEvent)?.Invoke(adUnitId, "NETWORK_NO_FILL");
            }
            else
            {
                loadedAds.Add(adUnitId);
                (rewarded ? MoPubManager.OnRewardedVideoLoadedEvent : MoPubManager.OnInterstitialLoadedEvent)?.Invoke(adUnitId);
            }
        });
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        if (!loadedAds.Remove(adUnitId))
        {
            Engine.Later(() => MoPubManager.OnInterstitialFailedEvent?.Invoke(adUnitId, "AD_NOT_LOADED"));
            return;
        }
        Debug.Log("MoPub: showing interstitial " + adUnitId);
        Engine.Later(() => MoPubManager.OnInterstitialShownEvent?.Invoke(adUnitId));
        Engine.Later(() => MoPubManager.OnInterstitialDismissedEvent?.Invoke(adUnitId), AdFrames);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        if (!loadedAds.Remove(adUnitId))
        {
            Engine.Later(() => MoPubManager.OnRewardedVideoFailedToPlayEvent?.Invoke(adUnitId, "AD_NOT_LOADED"));
            return;
        }
        Debug.Log("MoPub: showing rewarded video " + adUnitId);
        Engine.Later(() => MoPubManager.OnRewardedVideoShownEvent?.Invoke(adUnitId));
        if (!closeEarly)
        {
            Engine.Later(() => MoPubManager.OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "Coins", 1f), AdFrames);
        }
        Engine.Later(() => MoPubManager.OnRewardedVideoClosedEvent?.Invoke(adUnitId), AdFrames + 1);
    }
}

public static class MoPubManager
{
    public static Action<string> OnSdkInitializedEvent;
    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string, string> OnInterstitialFailedEvent;
    public static Action<string> OnInterstitialShownEvent;
    public static Action<string> OnInterstitialDismissedEvent;
    public static Action<string> OnRewardedVideoLoadedEvent;
    public static Action<string, string> OnRewardedVideoFailedEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string> OnRewardedVideoShownEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static Action<string> OnRewardedVideoClosedEvent;

    /// <summary>Forgets the subscribers and loaded ads, as a new start of the program would.</summary>
    internal static void Clear()
    {
        OnSdkInitializedEvent = OnInterstitialLoadedEvent = OnInterstitialShownEvent = OnInterstitialDismissedEvent = null;
        OnRewardedVideoLoadedEvent = OnRewardedVideoShownEvent = OnRewardedVideoClosedEvent = null;
        OnInterstitialFailedEvent = OnRewardedVideoFailedEvent = OnRewardedVideoFailedToPlayEvent = null;
        OnRewardedVideoReceivedRewardEvent = null;
        MoPubAndroid.loadedAds.Clear();
    }
}
