// Stand-in for the MoPub ads SDK (MoPubBase, MoPubAndroid, MoPubManager): no ad network here, so ads never load;
// the SDK comes up a tick after it is started, and each request is answered a tick later on its failure event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum LogLevel
    {
        MPLogLevelDebug = 20,
    }

    public enum AdPosition
    {
        BottomCenter,
    }

    public static class Consent
    {
        public enum Status
        {
        }
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
        public LogLevel LogLevel;
        public MediatedNetwork[] MediatedNetworks;
    }

    public class MediatedNetwork
    {
    }

    public static class SupportedNetwork
    {
        public class AdMob : MediatedNetwork
        {
        }

        public class IronSource : MediatedNetwork
        {
        }

        public class Unity : MediatedNetwork
        {
        }

        public class Vungle : MediatedNetwork
        {
        }

        public class Facebook : MediatedNetwork
        {
        }
    }
}

public class MoPubAndroid : MoPubBase
{
    public const string NoFill = "No fill: there is no ad network here";

    static MoPubAndroid()
    {
        Engine.Resetting += () =>
        {
            Configuration = null;
            IsSdkInitialized = false;
            CanCollectPersonalInfo = false;
        };
    }

    // The configuration the game started the SDK with.
    public static SdkConfiguration Configuration { get; private set; }

    public static bool IsSdkInitialized { get; private set; }

    // Follows the consent given through PartnerApi.
    public static bool CanCollectPersonalInfo { get; private set; }

    public static class PartnerApi
    {
        public static void GrantConsent()
        {
            CanCollectPersonalInfo = true;
        }

        public static void RevokeConsent()
        {
            CanCollectPersonalInfo = false;
        }
    }

    public static void InitializeSdk(SdkConfiguration configuration)
    {
        Configuration = configuration;
        MoPubManager.Post(() =>
        {
            IsSdkInitialized = true;
            MoPubManager.RaiseSdkInitialized(configuration.AdUnitId);
        });
    }

    // The network adapters are not here: nothing to load.
    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        MoPubManager.Post(() => MoPubManager.RaiseAdFailed(adUnitId, NoFill));
    }

    // No banner is ever loaded, so there is none to show, hide or destroy.
    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
    }

    public static void DestroyBanner(string adUnitId)
    {
    }

    /// <summary>
    /// The dialog always fails to load here, a tick later, unlike MoPub, which raises
    /// OnConsentDialogLoadedEvent once the dialog has loaded.
    /// </summary>
    public static void LoadConsentDialog()
    {
        MoPubManager.Post(() => MoPubManager.RaiseConsentDialogFailed("The consent dialog can't load: no network here"));
    }

    // The consent dialog never loads, so there is none to show.
    public static void ShowConsentDialog()
    {
    }

    public static void RequestInterstitialAd(string adUnitId, string keywords, string userDataKeywords)
    {
        MoPubManager.Post(() => MoPubManager.RaiseInterstitialFailed(adUnitId, NoFill));
    }

    // No interstitial is ever loaded, so there is none to show.
    public static void ShowInterstitialAd(string adUnitId)
    {
    }

    public static void RequestRewardedVideo(string adUnitId, List<object> mediationSettings, string keywords, string userDataKeywords,
        double latitude, double longitude, string customerId)
    {
        MoPubManager.Post(() => MoPubManager.RaiseRewardedVideoFailed(adUnitId, NoFill));
    }

    /// <summary>
    /// Always false here, as no rewarded video ever loads, unlike MoPub, where this is true once
    /// one has loaded for the ad unit.
    /// </summary>
    public static bool HasRewardedVideo(string adUnitId)
    {
        return false;
    }

    /// <summary>
    /// Always false here, as no interstitial ever loads, unlike MoPub, where this is true once one
    /// has loaded.
    /// </summary>
    public static bool IsInterstitialReady(string adUnitId)
    {
        return false;
    }

    public static void ShowRewardedVideo(string adUnitId, string customData)
    {
        MoPubManager.Post(() => MoPubManager.RaiseRewardedVideoFailedToPlay(adUnitId, "No rewarded video is loaded"));
    }
}

public static class MoPubManager
{
    /// <summary>
    /// Only six of these events ever fire here, through the Raise methods below: SDK initialized,
    /// banner failed, consent dialog failed, interstitial failed, rewarded video failed and
    /// rewarded video failed to play. The loaded, shown, clicked, dismissed and reward events never
    /// fire, unlike MoPub, which raises them as an ad loads and plays.
    /// </summary>
    public static event Action<string> OnSdkInitializedEvent;
    public static event Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action<string> OnConsentDialogFailedEvent;
    public static event Action OnConsentDialogShownEvent;

    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnAdClickedEvent;
    public static event Action<string> OnAdExpandedEvent;
    public static event Action<string> OnAdCollapsedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;

    // Answers waiting for the next tick of the player loop, as a network answer comes after the request returns.
    private static readonly List<Action> pending = new List<Action>();

    static MoPubManager()
    {
        Engine.Ticking += (deltaTime, unscaledDeltaTime) => Deliver();
        Engine.Resetting += () => pending.Clear();
    }

    internal static void Post(Action answer)
    {
        pending.Add(answer);
    }

    private static void Deliver()
    {
        if (pending.Count == 0)
        {
            return;
        }
        Action[] answers = pending.ToArray();
        pending.Clear();
        foreach (Action answer in answers)
        {
            try
            {
                answer();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    internal static void RaiseSdkInitialized(string adUnitId)
    {
        if (OnSdkInitializedEvent != null)
        {
            OnSdkInitializedEvent(adUnitId);
        }
    }

    internal static void RaiseAdFailed(string adUnitId, string error)
    {
        if (OnAdFailedEvent != null)
        {
            OnAdFailedEvent(adUnitId, error);
        }
    }

    internal static void RaiseConsentDialogFailed(string error)
    {
        if (OnConsentDialogFailedEvent != null)
        {
            OnConsentDialogFailedEvent(error);
        }
    }

    internal static void RaiseInterstitialFailed(string adUnitId, string error)
    {
        if (OnInterstitialFailedEvent != null)
        {
            OnInterstitialFailedEvent(adUnitId, error);
        }
    }

    internal static void RaiseRewardedVideoFailed(string adUnitId, string error)
    {
        if (OnRewardedVideoFailedEvent != null)
        {
            OnRewardedVideoFailedEvent(adUnitId, error);
        }
    }

    internal static void RaiseRewardedVideoFailedToPlay(string adUnitId, string error)
    {
        if (OnRewardedVideoFailedToPlayEvent != null)
        {
            OnRewardedVideoFailedToPlayEvent(adUnitId, error);
        }
    }
}
