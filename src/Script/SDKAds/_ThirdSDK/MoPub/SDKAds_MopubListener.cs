/*
 * Relays MoPub SDK callbacks into the game's ad manager SG_AdsSDK. While this component is enabled
 * it holds handlers on MoPubManager's static events, and it removes the same set when disabled.
 * Most handlers only log. The rest forward the ad unit id to SG_AdsSDK: they update the
 * interstitial and rewarded-video pools on load, failure, show and close, and call CallBackAction
 * with Show, Complete or Dismiss so game code is told. SDK initialization starts the ad pools and,
 * if GDPR consent is missing, loads the consent dialog. When that load finishes, the dialog is
 * shown and SG_AdsSDK's _GDPRCallBack runs if it is set.
 */
using System;
using UnityEngine;
namespace SDKAds
{
    class SG_AdsListener : MonoBehaviour {
        /// <summary>
        /// Prefix for the log lines written here; the trailing space separates it from the message.
        /// </summary>
        private string TAG = "SG_AdsSDK ";
        // Subscribe to events upon activation.

        void OnEnable() {
            // The MoPubManager events are static, so a handler added here keeps this component
            // referenced until OnDisable removes it. Every += in this method has a matching -=
            // there, and the two lists must be edited together.
            MoPubManager.OnSdkInitializedEvent += OnSdkInitializedEvent;
            MoPubManager.OnConsentStatusChangedEvent += OnConsentStatusChangedEvent;
            MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoadedEvent;
            MoPubManager.OnConsentDialogFailedEvent += OnConsentDialogFailedEvent;
            MoPubManager.OnConsentDialogShownEvent += OnConsentDialogShownEvent;

            MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
            MoPubManager.OnAdFailedEvent += OnAdFailedEvent;
            MoPubManager.OnAdClickedEvent += OnAdClickedEvent;
            MoPubManager.OnAdExpandedEvent += OnAdExpandedEvent;
            MoPubManager.OnAdCollapsedEvent += OnAdCollapsedEvent;

            MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
            MoPubManager.OnInterstitialClickedEvent += OnInterstitialClickedEvent;
            MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
            MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

            MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplicationEvent;

            // A second handler on the same consent-dialog-loaded event. It runs after the logging
            // handler added above and is the one that actually shows the dialog.
            MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoaded;
        }

        // Unsubscribe from events upon deactivation.
        void OnDisable() {
            MoPubManager.OnSdkInitializedEvent -= OnSdkInitializedEvent;
            MoPubManager.OnConsentStatusChangedEvent -= OnConsentStatusChangedEvent;
            MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoadedEvent;
            MoPubManager.OnConsentDialogFailedEvent -= OnConsentDialogFailedEvent;
            MoPubManager.OnConsentDialogShownEvent -= OnConsentDialogShownEvent;

            MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
            MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;
            MoPubManager.OnAdClickedEvent -= OnAdClickedEvent;
            MoPubManager.OnAdExpandedEvent -= OnAdExpandedEvent;
            MoPubManager.OnAdCollapsedEvent -= OnAdCollapsedEvent;

            MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
            MoPubManager.OnInterstitialClickedEvent -= OnInterstitialClickedEvent;
            MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
            MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

            MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnRewardedVideoLeavingApplicationEvent;

            // Removed on its own because it was added as a second handler on the same event.
            MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoaded;
        }

        // 打印错误信息
        private void AdFailed(string adUnitId, string action, string error) {
            // Example: unit "u1", action "load banner" and error "timeout" log "SG_AdsSDK Failed
            // to load banner ad unit u1: timeout". A null or empty error leaves out the colon
            // part.
            var path = "Failed to " + action + " ad unit " + adUnitId;
            if (!String.IsNullOrEmpty(error))
                path += ": " + error;

            Debug.LogError(TAG + path);
        }

        /// 事件
        private void OnSdkInitializedEvent(string adUnitId) {
            Debug.Log(TAG + "OnSdkInitializedEvent: " + adUnitId);
            // The pools are started before the consent check, whatever the consent state is.
            SG_AdsSDK.Instance.StartAdsPool();
            if (!SG_AdsSDK.Instance.IsGdprConsentGiven) {
                // This only loads the dialog. It is shown later by OnConsentDialogLoaded, once the
                // SDK reports that loading finished.
                MoPubAndroid.LoadConsentDialog();
            }
        }
        private void OnConsentStatusChangedEvent(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo) {
            Debug.Log(TAG + "OnConsetStatusChangedEvent: old=" + oldStatus + " new=" + newStatus + " personalInfoOk=" + canCollectPersonalInfo);
        }
        private void OnConsentDialogLoadedEvent() {
            Debug.Log(TAG + "OnConsentDialogLoadedEvent: dialog loaded");
        }
        private void OnConsentDialogFailedEvent(string err) {
            Debug.Log(TAG + "OnConsentDialogFailedEvent: " + err);
        }
        private void OnConsentDialogShownEvent() {
            Debug.Log(TAG + "OnConsentDialogShownEvent: dialog shown");
        }



        private void OnAdLoadedEvent(string adUnitId, float height) {
            Debug.Log(TAG + "OnAdLoadedEvent: " + adUnitId + " height: " + height);
            // Both SG_AdsSDK hooks get the same banner unit id, with AdsLoad called before
            // BannerLoaded.
            SG_AdsSDK.Instance.AdsLoad(adUnitId);
            SG_AdsSDK.Instance.BannerLoaded(adUnitId);
        }
        private void OnAdFailedEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "load banner", error);
            // A failed banner load at once asks SG_AdsSDK to fetch that banner again, passing true
            // as the second argument.
            SG_AdsSDK.Instance.FetchBanner(adUnitId,true);
        }
        private void OnAdClickedEvent(string adUnitId) {
            Debug.Log(TAG + "OnAdClickedEvent: " + adUnitId);
        }
        private void OnAdExpandedEvent(string adUnitId) {
            Debug.Log(TAG + "OnAdExpandedEvent: " + adUnitId);
        }
        private void OnAdCollapsedEvent(string adUnitId) {
            Debug.Log(TAG + "OnAdCollapsedEvent: " + adUnitId);
        }

        private void OnInterstitialLoadedEvent(string adUnitId) {
            Debug.Log(TAG + "OnInterstitialLoadedEvent: " + adUnitId);
            // Hands the loaded unit id to the interstitial pool.
            SG_AdsSDK.Instance.Pool_Inter.LoadAds(adUnitId);
        }
        private void OnInterstitialFailedEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "load interstitial", error);
            // The failure goes to the pool through LoadFail, keyed by the same unit id.
            SG_AdsSDK.Instance.Pool_Inter.LoadFail(adUnitId);
        }
        private void OnInterstitialShownEvent(string adUnitId) {
            Debug.Log(TAG + "OnInterstitialShownEvent: " + adUnitId);
            // The game callback fires before the pool is told that the unit was shown.
            SG_AdsSDK.Instance.CallBackAction(AdsType.Inter, CallBackType.Show);
            SG_AdsSDK.Instance.Pool_Inter.AdsShown(adUnitId);
        }
        private void OnInterstitialClickedEvent(string adUnitId) {
            Debug.Log("OnInterstitialClickedEvent: " + adUnitId);
        }
        private void OnInterstitialDismissedEvent(string adUnitId) {
            Debug.Log(TAG + "OnInterstitialDismissedEvent: " + adUnitId);
            // Dismissal only notifies the game; the interstitial pool is updated when the ad is
            // shown, not here.
            SG_AdsSDK.Instance.CallBackAction(AdsType.Inter, CallBackType.Dismiss);
        }
        private void OnInterstitialExpiredEvent(string adUnitId) {
            Debug.Log(TAG + "OnInterstitialExpiredEvent: " + adUnitId);
        }

        private void OnRewardedVideoLoadedEvent(string adUnitId) {
            Debug.Log(TAG + "OnRewardedVideoLoadedEvent: " + adUnitId);
            SG_AdsSDK.Instance.Pool_Video.LoadAds(adUnitId);
        }
        private void OnRewardedVideoFailedEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "load rewarded video", error);
            SG_AdsSDK.Instance.Pool_Video.LoadFail(adUnitId);
        }
        private void OnRewardedVideoExpiredEvent(string adUnitId) {
            Debug.Log(TAG + "OnRewardedVideoExpiredEvent: " + adUnitId);
        }
        private void OnRewardedVideoShownEvent(string adUnitId) {
            Debug.Log(TAG + "OnRewardedVideoShownEvent: " + adUnitId);
            // Showing only notifies the game; the video pool is updated on close or on a failure
            // to play.
            SG_AdsSDK.Instance.CallBackAction(AdsType.Video, CallBackType.Show);
        }
        private void OnRewardedVideoClickedEvent(string adUnitId) {
            Debug.Log(TAG + "OnRewardedVideoClickedEvent: " + adUnitId);
        }
        private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "play rewarded video", error);
            // The pool gets the same AdsShown call as on a normal close, but with true instead of
            // false.
            SG_AdsSDK.Instance.Pool_Video.AdsShown(adUnitId, true);
        }
        private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount) {
            Debug.Log(TAG + "OnRewardedVideoReceivedRewardEvent for ad unit id " + adUnitId + " currency:" + label + " amount:" + amount);
            // The reward label and amount are only logged; the game receives Complete without
            // them.
            SG_AdsSDK.Instance.CallBackAction(AdsType.Video, CallBackType.Complete);
        }
        private void OnRewardedVideoClosedEvent(string adUnitId) {
            Debug.Log(TAG + "OnRewardedVideoClosedEvent: " + adUnitId);
            SG_AdsSDK.Instance.CallBackAction(AdsType.Video, CallBackType.Dismiss);
            // The game hears Dismiss before the pool is told the unit was shown.
            SG_AdsSDK.Instance.Pool_Video.AdsShown(adUnitId, false);
        }
        private void OnRewardedVideoLeavingApplicationEvent(string adUnitId) {
            Debug.Log(TAG + "OnRewardedVideoLeavingApplicationEvent: " + adUnitId);

        }
        private void OnConsentDialogLoaded() {
            // The consent dialog is shown first. Then _GDPRCallBack is invoked if set, right after
            // ShowConsentDialog returns rather than after the user answers.
            MoPubAndroid.ShowConsentDialog();
            if (SG_AdsSDK.Instance._GDPRCallBack != null)
            {
                SG_AdsSDK.Instance._GDPRCallBack();
            }
        }

    }
}
