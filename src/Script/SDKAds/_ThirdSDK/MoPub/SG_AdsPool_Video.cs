/*
 * 广告怀池 
 * 视频
 */
using UnityEngine;

namespace SDKAds
{
    /// <summary>
    /// Rewarded-video pool. Unlike the interstitial pool, it checks HasRewardedVideo before it
    /// treats a ready unit as showable.
    /// </summary>
    public class SG_AdsPool_Video : SG_AdsPool
    {
        SG_AdsPool _instance;
        /// <summary>
        /// Same setup as the interstitial pool, under a GameObject named Pool_Video.
        /// </summary>
        public override SG_AdsPool Init(string[] adsUnits, float delayTime = 15)
        {
            GameObject go = new GameObject("Pool_Video");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<SG_AdsPool_Video>();
            IntervalTime = delayTime;
            Debug.Log("SG_AdsSDK 初始化广告池:" + adsUnits.Length + "  拉取时间间隔=" + IntervalTime);
            for (int i = 0, len = adsUnits.Length; i < len; i++)
            {
                _instance.Pool_WaitLoad.Add(adsUnits[i]);
            }
            return _instance;
        }
        public override void FetchAds()
        {
            Debug.Log("SG_AdsSDK 拉取视频广告:" + Pool_WaitLoad[0]);
            // Requests the first waiting unit; this needs a non-empty wait list.
            MoPubAndroid.RequestRewardedVideo(Pool_WaitLoad[0], null, null, null, 99999d, 99999d, null);
        }
        public override void ShowAds()
        {
            // Walks the ready list from the front. The first unit MoPub still has is shown and
            // stays ready, and each stale unit before it is moved to the end of the wait list.
            // Example: ready [a, b] with only b available leaves ready [b], adds a to the wait
            // list, and shows b.
            while (Pool_Ready.Count > 0) {
                Debug.Log("SG_AdsSDK 展示视频广告:" + Pool_Ready[0] + "状态：" + MoPubAndroid.HasRewardedVideo(Pool_Ready[0]));
                if (MoPubAndroid.HasRewardedVideo(Pool_Ready[0]))
                {
                    MoPubAndroid.ShowRewardedVideo(Pool_Ready[0], null);
                    break;
                }
                Pool_WaitLoad.Add(Pool_Ready[0]);
                Pool_Ready.RemoveAt(0);
            }
            base.ShowAds();
        }
        public override bool IsAdsReady
        {
            get 
            {
                // Reading this property changes state. Stale ready units are moved back to the
                // wait list until an available one is found, which returns true, or the list runs
                // empty, which returns false.
                while (Pool_Ready.Count > 0)
                {
                    if (MoPubAndroid.HasRewardedVideo(Pool_Ready[0]))
                    {
                        return true;
                    }
                    Debug.LogWarning("SG_AdsSDK 就绪广告未展示改变状态为未就绪，重新放回带加载队列：" + Pool_Ready[0]);
                    Pool_WaitLoad.Add(Pool_Ready[0]);
                    Pool_Ready.RemoveAt(0);
                }
                return false;

            }

        }
    }
}
