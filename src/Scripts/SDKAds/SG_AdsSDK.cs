/*
 * Runs one ad manager, created on first use from a Resources prefab and kept across scene loads.
 * InitAds registers the unit ids of the chosen platform group in loaded and shown maps. It then
 * starts the MoPub SDK with mediated networks, loads the format plugins, builds the callback lists
 * and starts OneSignal push. StartAdsPool should run after it: it creates the interstitial and
 * video pools, starts one reload loop per pool and requests banners. Banner visibility is tracked
 * per unit id, and callbacks are kept per ad type and event, either run every time or run once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SDKAds
{
    public class SG_AdsSDK : MonoBehaviour
    {
        #region 广告基础数据，url，unitId
        #region UnitIds

        /// <summary>
        /// Chooses which AdsUnits set _currentAdsUnits returns.
        /// </summary>
        public enum AdsUnitsGroup
        {
            // AdGroup
            Android,
            IOS,
            Test
        }

        [System.Serializable]
        public class AdsUnits
        {
            public string[] _bannerAdUnits              = { "YOUR_BANNER_AD_UNIT_ID" };
            public string[] _interstitialAdUnits        = { "YOUR_INTERSTITIAL_AD_UNIT_ID" };
            public string[] _rewardedVideoAdUnits       = { "YOUR_REWARDED_VIDEO_AD_UNIT_ID" };
            public string[] _rewardedRichMediaAdUnits   = { };
        }

        /// <summary>
        /// Android and IOS map to their own fields, and any other value, Test included, falls back
        /// to adsUnits_Test. It is read fresh on every access, so _AdsUnitsGroup should stay fixed
        /// once InitAds has keyed the state maps by this set's ids.
        /// </summary>
        [HideInInspector]
        public AdsUnits _currentAdsUnits
        {
            get
            {
                switch (_AdsUnitsGroup)
                {
                    case AdsUnitsGroup.Android: return adsUnits_Android;
                    case AdsUnitsGroup.IOS: return adsUnits_IOS;
                    default: return adsUnits_Test;
                }
            }
        }

        #endregion

        #endregion

        #region Inspector

        public AdsUnitsGroup _AdsUnitsGroup;
        public AdsUnits      adsUnits_Android;
        public AdsUnits      adsUnits_IOS;
        /// <summary>
        /// Only the test set has a default in code; the Android and iOS sets come from serialized
        /// Inspector data.
        /// </summary>
        public AdsUnits      adsUnits_Test = new AdsUnits();
        /// <summary>
        /// Also names the prefab loaded from Resources/LevelRes by Instance.
        /// </summary>
        public const string GONAME = "SG_AdsSDK";

        #endregion

        #region 对象池 等待广告加载完毕

        /// <summary>
        /// Both pools stay null until StartAdsPool runs, so isInterReady and isVideoReady report
        /// false before then.
        /// </summary>
        [HideInInspector]
        public SG_AdsPool Pool_Inter;
        [HideInInspector]
        public SG_AdsPool Pool_Video;

        #endregion

        #region Sigleton

        public const string TAG = "SG_AdsSDK ";
        private static SG_AdsSDK instance = null;

        /// <summary>
        /// On first access this loads the prefab, throws UnityException if it is missing,
        /// instantiates it, hides it from the hierarchy and keeps it through scene loads. It then
        /// caches the component, so every later call returns the same object.
        /// </summary>
        public static SG_AdsSDK Instance
        {
            get
            {
                //SDK only
                if (instance == null)
                {
                    var pfb = Resources.Load<GameObject>("LevelRes/" + GONAME);
                    if (pfb == null)
                    {
                        throw new UnityException("no " + GONAME + " pfb");
                    }
                    var go = Instantiate(pfb);
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    instance  = go.GetComponent<SG_AdsSDK>();
                }
                return instance;
            }
        }

        #endregion

        #region Init

        private int VideoFetchTime;
        private int InterFetchTime;
        private int BannerFetchTime;
        [SerializeField]
        private float CONST_FetchDelay = 5f;
        /// <summary>
        /// Upper bound on counted banner fetches in FetchBanner.
        /// </summary>
        [SerializeField]
        private int CONST_FetchTimes = 3;

        private bool isStarted;
        /// <summary>
        /// The isStarted guard turns repeated calls into no-ops. Each unit id must be unique across
        /// the three lists, because Dictionary.Add throws on a repeated key. The interstitial list
        /// needs at least one entry, because element 0 is read.
        /// </summary>
        public void InitAds(bool isNoadsPlayer = false)
        {
            if (isStarted) return;
            isStarted = true;
            Debug.Log(TAG + "initAds");
            AddAdUnitsToStateMaps(_currentAdsUnits._bannerAdUnits);
            AddAdUnitsToStateMaps(_currentAdsUnits._interstitialAdUnits);
            AddAdUnitsToStateMaps(_currentAdsUnits._rewardedVideoAdUnits);
            // The first interstitial unit is the id passed to the SDK configuration.
            var unitId = _currentAdsUnits._interstitialAdUnits[0];
            MoPubAndroid.InitializeSdk(new MoPubBase.SdkConfiguration
            {
                AdUnitId = unitId,
                LogLevel = MoPubBase.LogLevel.MPLogLevelDebug,
                MediatedNetworks = new MoPubBase.MediatedNetwork[]
                {
                    new MoPubBase.SupportedNetwork.AdMob(),
                    new MoPubBase.SupportedNetwork.IronSource(),
                    new MoPubBase.SupportedNetwork.Unity(),
                    new MoPubBase.SupportedNetwork.Vungle(),
                    new MoPubBase.SupportedNetwork.Facebook(),
                }
            });

            // Loads the mediation plugins for each format's units.
            MoPubAndroid.LoadBannerPluginsForAdUnits(_currentAdsUnits._bannerAdUnits);
            MoPubAndroid.LoadInterstitialPluginsForAdUnits(_currentAdsUnits._interstitialAdUnits);
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_currentAdsUnits._rewardedVideoAdUnits);

            //添加回调池
            InitCallBacks();

            //无广告用户
            isNoAds = isNoadsPlayer;


            //========================   OneSignal   ================================
            OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
               .HandleNotificationOpened(HandleNotificationOpened)
               .Settings(new Dictionary<string, bool>
               {
                    {OneSignal.kOSSettingsAutoPrompt, true},
                     {OneSignal.kOSSettingsInAppLaunchURL, true}
               }).EndInit();

            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
            //========================   OneSignal   ================================
        }

        /// <summary>
        /// 在初始化广告后调用 2017-09-07
        /// </summary>
        public void StartAdsPool()
        {
            Debug.Log(TAG + "启动广告对象池！");
            // Each pool gets its unit list and 15f. Calling this again creates new pools, while
            // the earlier coroutines keep looping over the old ones.
            Pool_Inter = new SG_AdsPool_Inter().Init(_currentAdsUnits._interstitialAdUnits, 15f);
            Pool_Video = new SG_AdsPool_Video().Init(_currentAdsUnits._rewardedVideoAdUnits, 15f);
            Debug.Log(Pool_Inter + "/" + Pool_Video);
            // The reload loops start after a 0.1f delay through Common_Expand.delayCall.
            Common_Expand.delayCall(this, () =>
            {
                StartCoroutine(adsLoad(Pool_Inter));
                StartCoroutine(adsLoad(Pool_Video));
            }, 0.1f);
            // With default arguments this resets the banner counter and creates every configured
            // banner unit.
            Instance.FetchBanner();
        }

        #region 循环刷新广告
        /// <summary>
        /// Loops for as long as this component runs coroutines. IntervalTime is read on each pass,
        /// so a change applies from the next wait.
        /// </summary>
        private IEnumerator adsLoad(SG_AdsPool pool)
        {
            while (true)
            {
                pool.AdsLoad();
                yield return new WaitForSeconds(pool.IntervalTime);
            }
        }
        #endregion

        // Gets called when the player opens the notification.
        private static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            Debug.Log("OSNotificationOpenedResult:" + result.ToString());
        }

        /// <summary>
        /// Inside this class only FetchBanner reads this flag; the interstitial and video show
        /// paths do not.
        /// </summary>
        public bool isNoAds
        {
            get
            {
                return _isNoAds;
            }
            set
            {
                _isNoAds = value;
            }
        }

        private bool _isNoAds;

        /// <summary>
        /// Starts every id as not loaded and not shown.
        /// </summary>
        private void AddAdUnitsToStateMaps(IEnumerable<string> adUnits)
        {
            foreach (var adUnit in adUnits)
            {
                _adUnitToLoadedMapping.Add(adUnit, false);
                _adUnitToShownMapping.Add(adUnit, false);
            }
        }

        #endregion

        #region GDPR

        /// <summary>
        /// Both maps are keyed by unit id: loaded is set by AdsLoad, and shown by ShowBanner and
        /// BannerLoaded. ShowBanner indexes them directly, so a banner id missing from them throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, bool> _adUnitToLoadedMapping = new Dictionary<string, bool>();
        private Dictionary<string, bool> _adUnitToShownMapping = new Dictionary<string, bool>();

        /// <summary>
        /// Kept only as a value here; SetPrivacy is what passes consent to the SDK.
        /// </summary>
        private bool _isGdprConsentGiven = true;

        public bool IsGdprConsentGiven
        {
            get
            {
                return _isGdprConsentGiven;
            }
            set
            {
                _isGdprConsentGiven = value;
            }
        }

        public System.Action _GDPRCallBack;


        /// <summary>
        /// Does nothing when no _GDPRCallBack is assigned.
        /// </summary>
        public void ShowGDPR()
        {
            if (_GDPRCallBack != null)
            {
                _GDPRCallBack();
            }
        }

        /// <summary>
        /// Grants or revokes consent through the SDK's partner API, then logs whether personal info
        /// may now be collected.
        /// </summary>
        public void SetPrivacy(bool isAccept)
        {
            if (isAccept)
            {
                MoPubAndroid.PartnerApi.GrantConsent();
            }
            else
            {
                MoPubAndroid.PartnerApi.RevokeConsent();
            }

            Debug.Log(TAG + isAccept + " : cancollectinfo = " + MoPubAndroid.CanCollectPersonalInfo);
        }

        #endregion

        #region Banner

        /// <summary>
        /// The guards run in order: no-ads user, SDK not initialized, then no banner units. When
        /// isCount is set, calls are counted. With CONST_FetchTimes 3, counted calls 1 to 3 create
        /// banners, and the 4th resets the count to 0 and returns, so the 5th starts over. An
        /// uncounted call resets the count. An empty adUnitId creates every configured unit, and
        /// any other value creates only that one.
        /// </summary>
        public void FetchBanner(string adUnitId = "", bool isCount = false)
        {
            if (isNoAds)
            {
                return;
            }
            if (!MoPubAndroid.IsSdkInitialized)
            {
                Debug.Log(TAG + "广告sdk未启动！@ FetchBanner");
                return;
            }
            Debug.Log(TAG + "FetchBanner");
            if (_currentAdsUnits._bannerAdUnits.Length < 1)
            {
                return;
            }
            if (isCount)
            {
                if (++BannerFetchTime > CONST_FetchTimes)
                {
                    BannerFetchTime = 0;
                    return;
                }
            }
            else
            {
                BannerFetchTime = 0;
            }
            if (adUnitId != string.Empty)
            {
                MoPubAndroid.CreateBanner(adUnitId, MoPubBase.AdPosition.BottomCenter);
            }
            else
            {
                foreach (string adUnit in _currentAdsUnits._bannerAdUnits)
                {
                    MoPubAndroid.CreateBanner(adUnit, MoPubBase.AdPosition.BottomCenter);
                }
            }
        }

        /// <summary>
        /// Remembers the last ShowBanner request so banners that load later follow it.
        /// </summary>
        private bool BannerShow = false;

        /// <summary>
        /// If banners are currently unwanted, the newly loaded unit is hidden at once. Otherwise it
        /// is only marked shown, with no show call here. The loaded flag is set separately by
        /// AdsLoad.
        /// </summary>
        public void BannerLoaded(string adUnitId)
        {
            if (!BannerShow)
            {
                MoPubAndroid.ShowBanner(adUnitId, false);
                return;
            }
            _adUnitToShownMapping[adUnitId] = true;
        }

        /// <summary>
        /// Showing reveals at most one unit, the first in list order that is loaded and not yet
        /// shown, then stops. Hiding hides every loaded unit that is shown. For example, with A and
        /// B both loaded and neither shown, true shows A only, and a later false hides A.
        /// </summary>
        public void ShowBanner(bool isShow)
        {
            BannerShow = isShow;
            foreach (string adUnit in _currentAdsUnits._bannerAdUnits)
            {
                if (isShow)
                {
                    if (_adUnitToLoadedMapping[adUnit] && !_adUnitToShownMapping[adUnit])
                    {
                        Debug.Log(TAG + "ShowBanner  @  " + adUnit);
                        MoPubAndroid.ShowBanner(adUnit, true);
                        _adUnitToShownMapping[adUnit] = true;
                        break;
                    }
                }
                else
                {
                    if (_adUnitToLoadedMapping[adUnit] && _adUnitToShownMapping[adUnit])
                    {
                        Debug.Log(TAG + "HideBanner  @  " + adUnit);
                        MoPubAndroid.ShowBanner(adUnit, false);
                        _adUnitToShownMapping[adUnit] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the banner of each configured unit; the loaded and shown maps are left as they
        /// are.
        /// </summary>
        private void DestroyBanner()
        {
            Debug.Log(TAG + "DestroyBanner");
            foreach (string adUnit in _currentAdsUnits._bannerAdUnits)
            {
                MoPubAndroid.DestroyBanner(adUnit);
            }
        }

        #endregion

        #region Interstitial //插屏相关

        /// <summary>
        /// Returns silently when no pool ad is ready.
        /// </summary>
        public void ShowInter()
        {
            Debug.Log(TAG + "ShowInter");
            if (!isInterReady)
            {
                return;
            }
            Pool_Inter.ShowAds();
        }

        public bool isInterReady
        {
            get
            {
                if (Pool_Inter == null)
                {
                    return false;
                }
                return Pool_Inter.IsAdsReady;
            }
        }

        #endregion

        #region Video //视频相关

        public void ShowVideo()
        {
            // Also logs the current consent state before checking readiness.
            Debug.Log(TAG + "ShowVideo  " + MoPubAndroid.CanCollectPersonalInfo);
            if (!isVideoReady)
            {
                return;
            }
            Pool_Video.ShowAds();
        }

        public bool isVideoReady
        {
            get
            {
                if (Pool_Video == null)
                {
                    return false;
                }
                return Pool_Video.IsAdsReady;
            }
        }
        #endregion

        #region Callback
        /// <summary>
        /// Both maps are keyed by the AdsType name followed by the CallBackType name, so Video with
        /// Complete gives "VideoComplete".
        /// </summary>
        private Dictionary<string, List<System.Action>> _CallBacks_Orig    = new Dictionary<string, List<System.Action>>();
        private Dictionary<string, List<System.Action>> _CallBacks_Runtime = new Dictionary<string, List<System.Action>>();
        /// <summary>
        /// Defaults to the Video and Complete pair; _Key builds the same string as CallBackAction.
        /// </summary>
        public class CallBackUnit
        {
            public string _Key
            {
                get
                {
                    return _AdsType.ToString() + _CallBackType.ToString();
                }
            }
            public AdsType      _AdsType        = AdsType.Video;
            public CallBackType _CallBackType   = CallBackType.Complete;
            public System.Action _Action;
        }

        /// <summary>
        /// Creates one empty list per AdsType and CallBackType pair in each map. A second call
        /// would throw on the repeated keys, which the isStarted guard in InitAds prevents.
        /// </summary>
        private void InitCallBacks()
        {
            Debug.Log(TAG + "初始化回调：");
            foreach (var adsType in System.Enum.GetValues(typeof(AdsType)))
            {
                foreach (var callBackType in System.Enum.GetValues(typeof(CallBackType)))
                {
                    Debug.Log(TAG + "初始化回调：" + adsType.ToString() + callBackType.ToString());
                    _CallBacks_Orig.Add(adsType.ToString() + callBackType.ToString(), new List<System.Action>());
                    _CallBacks_Runtime.Add(adsType.ToString() + callBackType.ToString(), new List<System.Action>());
                }
            }
        }

        /// <summary>
        /// Indexer assignment adds an unknown id instead of throwing.
        /// </summary>
        public void AdsLoad(string adUnit)
        {
            Debug.Log(TAG + "记录加载到广告：" + adUnit);
            _adUnitToLoadedMapping[adUnit] = true;
        }

        /// <summary>
        /// Appends, so the same action registered twice runs twice. An unknown key is ignored
        /// without a log.
        /// </summary>
        public void SetCallBackOrig(CallBackUnit callBackUnit)
        {
            if (_CallBacks_Orig.ContainsKey(callBackUnit._Key))
            {
                Debug.Log(TAG + "添加事件：" + callBackUnit._Key);
                _CallBacks_Orig[callBackUnit._Key].Add(callBackUnit._Action);
            }
        }

        /// <summary>
        /// Replaces rather than appends, so each key holds at most one pending runtime action.
        /// </summary>
        public void SetCallBackRuntime(CallBackUnit callBackUnit)
        {
            if (_CallBacks_Runtime.ContainsKey(callBackUnit._Key))
            {
                Debug.Log(TAG + "添加运行时事件：" + callBackUnit._Key);
                _CallBacks_Runtime[callBackUnit._Key].Clear();
                _CallBacks_Runtime[callBackUnit._Key].Add(callBackUnit._Action);
            }
            else
            {
                Debug.Log(TAG + "事件不在？？？" + callBackUnit._Key);
            }
        }

        /// <summary>
        /// Persistent actions run first, in registration order, and null entries are skipped. Each
        /// count is taken before its loop, so an action appended during the run waits for the next
        /// call.
        /// </summary>
        public void CallBackAction(AdsType adsType, CallBackType callBackType)
        {
            var key = adsType.ToString() + callBackType.ToString();
            if (_CallBacks_Orig.ContainsKey(key))
            {
                for (int i = 0, _count = _CallBacks_Orig[key].Count; i < _count; i++)
                {
                    if (_CallBacks_Orig[key][i] != null)
                    {
                        _CallBacks_Orig[key][i].Invoke();
                    }
                }
            }
            if (_CallBacks_Runtime.ContainsKey(key))
            {
                for (int i = 0, _count = _CallBacks_Runtime[key].Count; i < _count; i++)
                {
                    if (_CallBacks_Runtime[key][i] != null)
                    {
                        _CallBacks_Runtime[key][i].Invoke();
                    }
                }
                // Swapping in a fresh list makes runtime actions one-shot.
                _CallBacks_Runtime[key] = new List<System.Action>();
            }
        }
        #endregion
    }

}
