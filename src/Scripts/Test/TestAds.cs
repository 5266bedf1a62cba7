/*
 * Drives a test scene: Awake initializes the ad manager, button handlers fetch and toggle banners
 * and show interstitials and videos, and a coroutine refreshes two readiness indicators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestAds : MonoBehaviour
{
    private void Awake()
    {
        SDKAds.SG_AdsSDK.Instance.InitAds();
    }

    private void Start()
    {
        StartCoroutine(refreshState());   
    }
    #region Reasy
    [SerializeField]
    private GameObject _InterReady;
    [SerializeField]
    private GameObject _VideoReady;
    #endregion

    #region Button
    public void FetchAllAds()
    {
        SDKAds.SG_AdsSDK.Instance.FetchBanner(string.Empty , false);
    }

    public void ShowBanner(bool isShow)
    {
        SDKAds.SG_AdsSDK.Instance.ShowBanner(isShow);
    }

    public void ShowInter()
    {
        SDKAds.SG_AdsSDK.Instance.ShowInter();
    }

    public void ShowVideo()
    {
        SDKAds.SG_AdsSDK.Instance.ShowVideo();
    }

    /// <summary>
    /// Every half second, each indicator is set active to match readiness. Both stay inactive until
    /// StartAdsPool creates the pools.
    /// </summary>
    IEnumerator refreshState()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            _InterReady.SetActive(SDKAds.SG_AdsSDK.Instance.isInterReady);
            _VideoReady.SetActive(SDKAds.SG_AdsSDK.Instance.isVideoReady);
        }
    }
    #endregion
}
