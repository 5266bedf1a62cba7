/*
 * 广告怀池 
 * 插屏
 */
using System;
using UnityEngine;

namespace SDKAds
{
    /// <summary>
    /// Interstitial pool that fetches and shows MoPub interstitials by ad unit id, using the wait
    /// and ready lists from SG_AdsPool.
    /// </summary>
    public class SG_AdsPool_Inter : SG_AdsPool
    {
        SG_AdsPool _instance;
        /// <summary>
        /// Creates a hidden GameObject that survives scene loads and adds a new SG_AdsPool_Inter to
        /// it. It queues every given unit id in that component's wait list in order and returns
        /// that component.
        /// </summary>
        public override SG_AdsPool Init(string[] adsUnits, float delayTime = 15)
        {
            GameObject go = new GameObject("Pool_Inter");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<SG_AdsPool_Inter>();
            IntervalTime = delayTime;
            Debug.Log("SG_AdsSDK 初始化广告池:" + adsUnits.Length + " 拉取时间间隔=" + IntervalTime);
            for (int i = 0, len = adsUnits.Length; i < len; i++)
            {
                _instance.Pool_WaitLoad.Add(adsUnits[i]);
            }
            Debug.Log(Pool_WaitLoad.Count);
            return _instance;
        }
        public override void FetchAds()
        {
            Debug.Log("SG_AdsSDK 拉取插屏广告:" + Pool_WaitLoad[0]);
            // Requests the first waiting unit and passes two empty strings; this needs at least
            // one unit in the wait list.
            MoPubAndroid.RequestInterstitialAd(Pool_WaitLoad[0], string.Empty, string.Empty);
        }
        public override void ShowAds()
        {
            if (Pool_Ready.Count > 0)
            {
                Debug.Log("SG_AdsSDK 展示插屏广告:" + Pool_Ready[0]);
                // Shows the first ready unit without asking MoPub whether it is still available.
                // base.ShowAds runs whether or not anything was shown.
                MoPubAndroid.ShowInterstitialAd(Pool_Ready[0]);
            }
            base.ShowAds();
        }
    }
}
