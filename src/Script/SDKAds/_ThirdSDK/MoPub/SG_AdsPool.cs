/*
 * 广告怀池
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SDKAds
{
    /// <summary>
    /// Tracks ad unit strings through three lists: waiting to load, loading, and loaded and ready
    /// to show. AdsLoad moves the head of the waiting list into loading after calling FetchAds.
    /// LoadAds and LoadFail are the load result handlers that move a unit into ready or back to
    /// waiting, and AdsShown sends a shown unit back to waiting. Init, FetchAds and ShowAds do no
    /// loading or showing here, so a subclass supplies the actual requests.
    /// </summary>
    public class SG_AdsPool : MonoBehaviour
    {
        //等待加载的广告
        public List<string> Pool_WaitLoad = new List<string>();
        //加载中的广告
        public List<string> Pool_Loading = new List<string>();       
        //已经加载好待展示的广告
        public List<string> Pool_Ready = new List<string>();

        //加载广告的间隔
        public float IntervalTime = 15;

        public virtual SG_AdsPool Init(string[] adsUnits, float delayTime = 15)
        {
            return this;
        }

        public void AdsLoad()
        {
            Debug.Log("SG_AdsSDK 请求广告队列：" + Pool_WaitLoad.Count);
            if (Pool_WaitLoad.Count > 0)
            {
                // FetchAds runs while the unit is still at Pool_WaitLoad[0], so an override can
                // read it there; for waiting [A,B], loading then gains A and waiting becomes [B].
                FetchAds();               
                Pool_Loading.Add(Pool_WaitLoad[0]);
                Pool_WaitLoad.RemoveAt(0);
            }
        }

        public virtual void FetchAds()
        {
        }

        /// <summary>
        /// A loading unit moves to ready. A waiting unit moves only if MoPub reports a rewarded
        /// video for it. A unit already ready is ignored so it is not listed twice. A unit in no
        /// list falls through and is added to ready.
        /// </summary>
        public void LoadAds(string adsUnit)
        {
            if (Pool_Loading.Contains(adsUnit))
            {
                Debug.Log("SG_AdsSDK 广告加载成功，加入就绪队列：" + adsUnit + "是否视频加载好：" + MoPubAndroid.HasRewardedVideo(adsUnit));
                Pool_Loading.Remove(adsUnit);
            }
            else if (Pool_WaitLoad.Contains(adsUnit))
            {
                Debug.LogWarning("SG_AdsSDK 广告未进入加载队列（在待加载队列）但加载成功：" + adsUnit);
                if (!MoPubAndroid.HasRewardedVideo(adsUnit))//后台状态加载为FALSE
                {
                    Debug.LogError("SG_AdsSDK 后台状态未ready但返回加载成功回调：" + adsUnit);
                    return;
                }
                Pool_WaitLoad.Remove(adsUnit);
            }
            else if (Pool_Ready.Contains(adsUnit))
            {
                Debug.LogError("SG_AdsSDK 已加载队列的广告再次加载成功：" + adsUnit);
                return;
            }
            Pool_Ready.Add(adsUnit);
        }

        /// <summary>
        /// A failed loading or ready unit goes back to waiting. One already waiting is left alone
        /// to avoid a duplicate, and an unknown unit is ignored.
        /// </summary>
        public void LoadFail(string adsUnit)
        {
            if (Pool_Loading.Contains(adsUnit))
            {
                Debug.Log("SG_AdsSDK 广告加载失败，重新加入等待队列：" + adsUnit);
                Pool_WaitLoad.Add(adsUnit);
                Pool_Loading.Remove(adsUnit);
            }
            else if (Pool_Ready.Contains(adsUnit)) {
                Debug.LogError("SG_AdsSDK 广告加载失败 : 重置ready状态广告到待加载队列：" + adsUnit);
                Pool_Ready.Remove(adsUnit);
                Pool_WaitLoad.Add(adsUnit);
            } else if (Pool_WaitLoad.Contains(adsUnit)) {
                Debug.LogError("SG_AdsSDK 广告加载失败 : 目前在待加载队列：" + adsUnit);
            }
        }
        public virtual bool IsAdsReady
        {
            get {
                if (Pool_Ready.Count > 0)
                {
                    return true;
                } return false;
            }
        }
        public virtual void ShowAds()
        {
            // This only logs an empty ready list; overrides do the showing.
            if (Pool_Ready.Count < 1) {
                Debug.LogError("SG_AdsSDK 绪队队列为空请求展示广告！");
            }
        }
        public void AdsShown(string adsUnit,bool isFail=false)
        {
            
            if (Pool_Ready.Contains(adsUnit))
            {
                Debug.Log("SG_AdsSDK 广告展示"+ (isFail?"失败":"成功") + "，重新加入等待队列：" + adsUnit);
                Pool_WaitLoad.Add(adsUnit);
                Pool_Ready.Remove(adsUnit);
                // Walks backward so RemoveAt(i) does not shift entries not yet checked; a unit
                // stays ready if either the rewarded or interstitial check reports it loaded.
                int i = Pool_Ready.Count;
                while (i > 0)
                {
                    i--;
                    if (!MoPubAndroid.HasRewardedVideo(Pool_Ready[i]) && !MoPubAndroid.IsInterstitialReady(Pool_Ready[i])) {
                        Debug.LogWarning("SG_AdsSDK 就绪广告未展示改变状态为未就绪，重新放回带加载队列：" + Pool_Ready[i]);
                        Pool_WaitLoad.Add(Pool_Ready[i]);
                        Pool_Ready.RemoveAt(i);
                    }
                }
            } else {
                // A unit not in the ready list is not re-queued.
                Debug.LogError("SG_AdsSDK 未在就绪队列的广告展示：" + (isFail ? "失败" : "成功") + adsUnit);
            }
        }
    }
}
