/*
 * Connects the game to its platform services: native Android calls through the current Unity
 * activity, in-app purchases, ads through SG_AdsSDK, GameAnalytics events, Facebook login, Adjust
 * events and local notifications. Callers reach it through the lazily created Instance singleton
 * and must run InitSDK first. InitSDK starts analytics and Facebook on any platform, and only when
 * an Android activity is reachable does it also configure the native SDK and call InitAds.
 * Purchase, ad and login methods store the caller's callbacks in fields. Those callbacks fire
 * later from '|'-delimited messages handled by JavaCall, from ad SDK callbacks or from Facebook
 * responses. Several paths set the shared Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying flag, and in
 * this class only the ad dismiss callbacks clear it, after a 60.0 delay.
 */
using System;
using System.Text;
using UnityEngine;
using Facebook.Unity;
using GameAnalyticsSDK;
using com.adjust.sdk;
using LitJson;
using System.Collections.Generic;
using SDKAds;

namespace FENNERA
{
	public class FENNERAAgent : MonoBehaviour
	{
		/// <summary>
		/// Name given to the hidden GameObject that Instance creates; Unity routes messages to
		/// objects by name, so anything targeting the singleton that way needs this exact string.
		/// </summary>
		private const string UNITY_OBJECT_NAME = "FENNERAManager";

		/// <summary>
		/// Field separator for messages handled by JavaCall; for example
		/// "Verify|Success|&lt;productId&gt;" splits into three fields.
		/// </summary>
		private const char CallBack_Tag = '|';

        /// <summary>
        /// Adjust event tokens sent through Adjust_SimpleEvent; ShowRewardVideo sends
        /// AdjustEvent_FirstVideoAdsShow once per install, guarded by a PlayerPrefs flag.
        /// </summary>
        public const string AdjustEvent_Test = "8m6t90";
        public const string AdjustEvent_PassLevel5 = "maf45p";
        public const string AdjustEvent_PassLevel30 = "4pw5vv";
        public const string AdjustEvent_FirstVideoAdsShow = "i5qq1e";

        /// <summary>
        /// Closed callback from the latest ShowInterstitialAds call, which is also handed to the ad
        /// SDK as its runtime dismiss action.
        /// </summary>
        private Action Ads_InterFinish;

        private Action Ads_VideoFinish;

        private Action Ads_VideoShow;

        private Action Ads_VideoCancel;

        private Action FB_CallBack_Logout;

        /// <summary>
        /// Pending purchase callbacks set by IapBuy. A later IapBuy overwrites them, so only one
        /// purchase's callbacks are held at a time. JavaCall invokes the matching one and nulls it,
        /// so a repeated message cannot fire it twice.
        /// </summary>
        private Action Iap_CallBack_Cancel;

        private Action Iap_CallBack_OK;

        /// <summary>
        /// Login result callback kept by FB_Login. Unlike the purchase callbacks, it is not cleared
        /// after firing, so it stays in place until the next FB_Login.
        /// </summary>
        private Action<bool> FB_CallBack_Login;

        /// <summary>
        /// Purchase record built per item from the purchase JSON. Price is an integer in cents (99
        /// for $0.99, as the token comments in IapPurchasedInfo show), and currency defaults to
        /// USD.
        /// </summary>
        public class PurchasedInfo
        {
            public int price = 0;
            public string currency = "USD";
            public string itemType = string.Empty;
            public string productID = string.Empty;
            /// <summary>
            /// Default cart type, kept for products that IapPurchasedInfo does not recognise.
            /// </summary>
            public string cartType = "cart";
            public string receipt = string.Empty;
            public string token = string.Empty;
            public string developerPayload = string.Empty;
            public string signature = string.Empty;

            /// <summary>
            /// Per-product Adjust event token filled by IapPurchasedInfo; it stays empty for
            /// unknown products.
            /// </summary>
            public string adjustEventToken = string.Empty;
        }

        private PurchasedInfo _currentPurchase = new PurchasedInfo();

        /// <summary>
        /// Cached current activity, filled on the first successful Android lookup.
        /// </summary>
        private AndroidJavaObject _androidObj;

        /// <summary>
        /// Guard InitSDK and InitAds so that repeat calls return early.
        /// </summary>
        private bool isInit = false;
        private bool isAdsInit = false;

        private enum AdType
        {
            Null,
            Video,
            Inter,
            Banner
        }

        /// <summary>
        /// Last ad kind requested, set by the show methods.
        /// </summary>
        private AdType _selectedAdType = AdType.Null;

        /// <summary>
        /// Local notification ids; they are distinct, so cancelling one kind of notification leaves
        /// the other scheduled.
        /// </summary>
        private const int NOTIFY_HEART_FULL = 2;

        private const int NOTIFY_COME_BACK = 1;

        /// <summary>
        /// Values arrive as an int in Event_Level. Fail is set to -1, so Start is 0 and Win is 1;
        /// any other int matches no case there.
        /// </summary>
        public enum eLevelState
        {
            Start,
            Win,
            Fail = -1,
        };

        private static FENNERAAgent _instance = null;

        public static FENNERAAgent Instance
        {
            get
            {
                // On first access this builds a GameObject that is hidden from the hierarchy, not
                // saved and kept across scene loads, then adds this component to it. Later
                // accesses return the same component. Only this getter assigns _instance, so a
                // component added some other way is never returned here.
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject(UNITY_OBJECT_NAME);
                    gameObject.hideFlags = HideFlags.HideAndDontSave;
                    GameObject.DontDestroyOnLoad((UnityEngine.Object)gameObject);

                    _instance = gameObject.AddComponent<FENNERAAgent>();
                }

                return _instance;
            }
        }

        private AndroidJavaObject Android
        {
            get
            {
                // Off unless the config flag allows native access. In that case the getter returns
                // null every time, and every Android-gated method becomes a no-op.
                if (!Config.HasAndroidConnect)
                    return null;

                if (_androidObj == null)
                {
                    AndroidJavaClass unityPlayer = null;

                    // On non-Android platforms unityPlayer stays null, and the getter returns null
                    // without caching, so each access checks again.
                    if (Application.platform == RuntimePlatform.Android)
                        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

                    if (unityPlayer == null)
                        return null;

                    // The current activity is the Java object on which both call helpers invoke
                    // methods.
                    _androidObj = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                    return _androidObj;
                }
                else
                {
                    return _androidObj;
                }
            }
        }

        /// <summary>
        /// Calls a Java method that returns a value on the activity. When no activity is reachable
        /// it returns default(T) (0, false or null), so callers cannot tell a missing platform from
        /// a real default result.
        /// </summary>
        public T call<T>(string funcName, params object[] args)
        {
            if (this.Android == null)
                return default(T);

            // for Debug.
            T ret = (T)(Android.Call<T>(funcName, args));

            return ret;
        }

        /// <summary>
        /// Void variant; it does nothing when no activity is reachable.
        /// </summary>
        public void call(string funcName, params object[] args)
        {
            if (this.Android == null)
                return;

            this.Android.Call(funcName, args);
        }

        /// <summary>
        /// Handles a message whose first '|' field picks the kind: Purchase, Canceled, Subs,
        /// Restore or Verify; any other kind is logged as an error. Later fields carry the payload,
        /// such as JSON, or a result and a product id. An empty string still splits into one empty
        /// field and ends up in the default branch.
        /// </summary>
        private void JavaCall(string rawStr)
        {
            Debug.Log("unity接收到Java信息：" + rawStr);
            string[] splitStrs = rawStr.Split(new char[] { CallBack_Tag });

            if (splitStrs.Length > 0)
            {
                switch (splitStrs[0])
                {
                    case "Purchase":
                        // The success callback runs at most once per IapBuy and is cleared right
                        // after. A server save of player data is then scheduled with a 5.0 delay
                        // through Common_Expand.delayCall.
                        if (Iap_CallBack_OK != null)
                        {
                            Iap_CallBack_OK();
                            Iap_CallBack_OK = null;

                            Common_Expand.delayCall(this, delegate
                            {
                                FENNERAServerHelper.Instance.SetPlayerDataToServer();

                            }, 5.0f);
                        }

                        // The purchase JSON is processed whether or not a callback was pending, so
                        // purchase data arriving without a prior IapBuy is still reported to
                        // analytics.
                        if (splitStrs.Length > 1)
                        {
                            this.IapPurchasedInfo(splitStrs[1]);
                        }
                        break;
                    case "Canceled":
                        if (Iap_CallBack_Cancel != null)
                        {
                            Iap_CallBack_Cancel();
                            Iap_CallBack_Cancel = null;
                        }

                        // The cancel notice is forwarded with the second field, or with an empty
                        // string when the message carries only the kind.
                        Glb<Aux_UnityAndroid>.Inst.onIapCancel((splitStrs.Length > 1) ? splitStrs[1] : string.Empty);

                        break;
                    case "Subs":
                        if (splitStrs.Length > 1)
                        {
                            Debug.Log("unity 接收到VIP订阅回调：" + splitStrs[1]);

                            // Subscription info from the second field is passed on unchanged.
                            Glb<Aux_UnityAndroid>.Inst.IapSubsInfos(splitStrs[1]);
                        }
                        break;
                    case "Restore":
                        // Restore messages are only logged.
                        if (splitStrs.Length > 1)
                        {
                            Debug.Log("unity 接收到一次性商品回调：" + splitStrs[1]);
                        }
                        break;
                    case "Verify":
                        if (splitStrs.Length > 1)
                        {
                            Debug.Log("unity 接收到内购验证回调：" + splitStrs[1]);

                            // cost is an integer price in cents taken from the product id in the
                            // third field (99 means $0.99). Unknown or missing ids leave it at 0.
                            // The weekly subscription sets isSubs without a cost, and the piggy
                            // bank product takes its value from M_GameData.GetGoldenPigCoinNum().
                            int cost = 0;
                            bool isSubs = false;
                            if (splitStrs.Length > 2)
                            {
                                switch (splitStrs[2])
                                {
                                    case "com.mellevo.crazy.candy.bomb.coin100":
                                        cost = 99;
                                        break;
                                    case "com.candy.bomb.crush.free.coins320":
                                        cost = 299;
                                        break;
                                    case "com.mellevo.crazy.candy.bomb.coin550":
                                        cost = 499;
                                        break;
                                    case "com.mellevo.crazy.candy.bomb.coin1200":
                                        cost = 999;
                                        break;

                                    case "com.candy.bomb.crush.free.beginnerspack":
                                        cost = 299;
                                        break;
                                    case "com.candy.bomb.crush.free.sweetpack":
                                        cost = 499;
                                        break;
                                    case "com.candy.bomb.crush.free.giantpack":
                                        cost = 999;
                                        break;

                                    case "com.mellevo.crazy.candy.bomb.package1":
                                        cost = 99;
                                        break;
                                    case "com.candy.bomb.crush.free.package4":
                                        cost = 1999;
                                        break;
                                    case "com.candy.bomb.crush.free.package5":
                                        cost = 4999;
                                        break;
                                    case "com.candy.bomb.crush.free.package6":
                                        cost = 9999;
                                        break;

                                    case "com.mellevo.crazy.candy.bomb.noads":
                                        cost = 199;
                                        break;

                                    case "com.candy.bomb.crush.free.vip.week499":
                                        isSubs = true;
                                        break;

                                    case "com.candy.bomb.crush.free.goldenpiggy":
                                        cost = M_GameData.GetGoldenPigCoinNum();
                                        break;
                                }
                            }

                            // The second field is the verification result. Example:
                            // "Verify|Success|<the 99-cent coin product id>" at last level 42 logs
                            // design event "IAP_VERIFY:IAP:Success:42" with value 99, then a gold
                            // source event of 99 tagged IAP_Verifyed. Fail and Error only log the
                            // design event, and any other result string logs nothing.
                            switch (splitStrs[1])
                            {
                                case "Success":
                                    Debug.Log("unity 内购验证成功：" + splitStrs[2]);

                                    Event_Custom("IAP_VERIFY" + (isSubs ? ":SUBS" : ":IAP") + ":Success:" + M_GameData.getLastLevel(), cost);

                                    // Only Success records gold income, and the amount is the cost
                                    // value from the switch above.
                                    Event_Resource_Add(Aux_UnityAndroid.BonusID_Gold_IAP, cost, "IAP_Verifyed");

                                    break;
                                case "Fail":
                                    Debug.Log("unity 内购验证失败：" + splitStrs[2]);

                                    Event_Custom("IAP_VERIFY" + (isSubs ? ":SUBS" : ":IAP") + ":Fail:" + M_GameData.getLastLevel(), cost);
                                    break;
                                case "Error":
                                    Debug.Log("unity 内购验证错误：" + ((splitStrs.Length > 2) ? splitStrs[2] : "null"));

                                    Event_Custom("IAP_VERIFY" + (isSubs ? ":SUBS" : ":IAP") + ":Error:" + M_GameData.getLastLevel(), cost);
                                    break;
                            }
                        }
                        break;
                    default:
                        Debug.LogError("unity 接收到一个未分类回调：" + splitStrs[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Turns purchase JSON into analytics. The text is parsed as a collection of objects, and
        /// each object is read for the keys itemType, productID, signature, receipt,
        /// developerPayload and token. Each record gets a price, cart type and Adjust token from
        /// its product id. It is then sent as a GameAnalytics Google Play business event that
        /// includes the receipt and signature. Unrecognised ids keep the PurchasedInfo defaults
        /// (price 0, cartType "cart").
        /// </summary>
        public void IapPurchasedInfo(string jsonStr)
        {
            Debug.Log("内购成功产品信息：" + jsonStr);

            JsonData jd = JsonMapper.ToObject(jsonStr);

            List<PurchasedInfo> infos = new List<PurchasedInfo>();
            foreach (JsonData subData in jd)
            {
                var pInfo = new PurchasedInfo();

                pInfo.itemType = subData["itemType"].ToString();
                pInfo.productID = subData["productID"].ToString();
                pInfo.signature = subData["signature"].ToString();
                pInfo.receipt = subData["receipt"].ToString();
                pInfo.developerPayload = subData["developerPayload"].ToString();
                pInfo.token = subData["token"].ToString();

                // Price and cart type per product; subscriptions and the piggy bank product report
                // price 0 here.
                switch (pInfo.productID)
                {
                    case "com.mellevo.crazy.candy.bomb.coin100":
                        pInfo.price = 99;
                        pInfo.cartType = "coin100";
                        pInfo.adjustEventToken = "5576vq";//1 $0.99
                        break;
                    case "com.candy.bomb.crush.free.coins320":
                        pInfo.price = 299;
                        pInfo.cartType = "coin320";
                        pInfo.adjustEventToken = "ihen3l";//1 $2.99
                        break;
                    case "com.mellevo.crazy.candy.bomb.coin550":
                        pInfo.price = 499;
                        pInfo.cartType = "coin550";
                        pInfo.adjustEventToken = "rr5lkd";//1 $4.99
                        break;
                    case "com.mellevo.crazy.candy.bomb.coin1200":
                        pInfo.price = 999;
                        pInfo.cartType = "coin1200";
                        pInfo.adjustEventToken = "oyir05";//1 $9.99
                        break;

                    case "com.candy.bomb.crush.free.beginnerspack":
                        pInfo.price = 299;
                        pInfo.cartType = "beginner";
                        pInfo.adjustEventToken = "kycprr";//1 $2.99
                        break;
                    case "com.candy.bomb.crush.free.sweetpack":
                        pInfo.price = 499;
                        pInfo.cartType = "sweet";
                        pInfo.adjustEventToken = "tuyek7";//1 $4.99
                        break;
                    case "com.candy.bomb.crush.free.giantpack":
                        pInfo.price = 999;
                        pInfo.cartType = "gaint";
                        pInfo.adjustEventToken = "5thoxf";//1 $9.99
                        break;

                    case "com.mellevo.crazy.candy.bomb.package1":
                        pInfo.price = 99;
                        pInfo.cartType = "package1";
                        pInfo.adjustEventToken = "v8h4nx";//1 $0.99
                        break;
                    case "com.candy.bomb.crush.free.package4":
                        pInfo.price = 1999;
                        pInfo.cartType = "package4";
                        pInfo.adjustEventToken = "jsk8sg";//1 $19.99
                        break;
                    case "com.candy.bomb.crush.free.package5":
                        pInfo.price = 4999;
                        pInfo.cartType = "package5";
                        pInfo.adjustEventToken = "fc366c";//1 $49.99
                        break;
                    case "com.candy.bomb.crush.free.package6":
                        pInfo.price = 9999;
                        pInfo.cartType = "package6";
                        pInfo.adjustEventToken = "cb8m2x";//1 $99.99
                        break;

                    case "com.mellevo.crazy.candy.bomb.noads":
                        pInfo.price = 199;
                        pInfo.cartType = "noads";
                        pInfo.adjustEventToken = "1ohb6r";//1 $1.99
                        break;

                    case "com.candy.bomb.crush.free.vip.week":
                        pInfo.price = 0;
                        pInfo.cartType = "vipweek";
                        pInfo.adjustEventToken = "e2o9mf";//1 $0
                        break;
                    case "com.candy.bomb.crush.free.vip.week499":
                        pInfo.price = 0;
                        pInfo.cartType = "vipweek499";
                        pInfo.adjustEventToken = "iatetr";//1 $0
                        break;

                    case "com.candy.bomb.crush.free.goldenpiggy":
                        pInfo.price = 0;
                        pInfo.cartType = "goldenpiggy";
                        pInfo.adjustEventToken = "ufufv8";
                        break;
                }

                //GA统计
                GameAnalytics.NewBusinessEventGooglePlay(pInfo.currency, pInfo.price, pInfo.itemType, pInfo.productID, pInfo.cartType, pInfo.receipt, pInfo.signature);

                infos.Add(pInfo);
            }
            // An empty list means a purchase success arrived with no items, and a design event
            // records that case.
            if (infos.Count < 1)
            {
                Debug.Log("奇怪，这次购买成功没有具体商品信息，可能是补发没有发放的内购商品？");
                Event_Custom("PurchasedItempProvide");
            }
        }

        /// <summary>
        /// One-time setup; isInit is set before any work, so a second call returns early even if
        /// the first call stopped off Android. Analytics, Facebook and Adjust start on every
        /// platform. On Android the native SDK receives its debug flag, the purchase key and the
        /// consumable, non-consumable and subscription SKU lists before SDK_InitSDK, and ads start
        /// only after that.
        /// </summary>
        public void InitSDK()
        {
            if (isInit)
                return;
            isInit = true;

            GameAnalytics.Initialize();

            FB.Init(null, null, null);

            InitAdjust();

            // Without an activity, setup ends here and native purchases and ads stay
            // uninitialised.
            if (Android == null)
                return;

            //额外适配操作在这里
            Debug.Log("初始化SG_SDK！");

            call(FENNERAJavaMethod.SDK_SetDebugEnable, Vals.Inst._isDebug);

            call(FENNERAJavaMethod.IAP_SetIAP_PublicKey, FENNERAConfig.IAP_PublicKey);
            call(FENNERAJavaMethod.IAP_AddIapItems, "SKU_consumes", FENNERAConfig.IAP_SKU_consumes);
            call(FENNERAJavaMethod.IAP_AddIapItems, "SKU_noconsumes", FENNERAConfig.IAP_SKU_noconsumes);
            call(FENNERAJavaMethod.IAP_AddIapItems, "SKU_subscribes", FENNERAConfig.IAP_SKU_subscribes);
            call(FENNERAJavaMethod.SDK_InitSDK);
            
            //SDK初始化完成后再初始化广告
            InitAds();
        }

        #region IAP
        /// <summary>
        /// Sets the shared isAdInterPlaying flag, stores the callbacks that JavaCall fires on
        /// Purchase or Canceled, then asks the native side to buy productId. Off Android the native
        /// call does nothing, and neither callback ever fires.
        /// </summary>
        public void IapBuy(string productId, Action funcOk = null, Action funcCancel = null)
        {
            Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = true;
            Iap_CallBack_OK = funcOk;
            Iap_CallBack_Cancel = funcCancel;
            call(FENNERAJavaMethod.IAP_IapBuy, productId);
        }
        #endregion

        #region Ads_AppLovin
        /// <summary>
        /// Runs once and only when an activity is reachable. The ad SDK receives the negation of
        /// M_GameData.GetIsPlayAds(), and the permanent callbacks are added afterwards.
        /// </summary>
        public void InitAds()
        {
            if (Android == null)
                return;

            if (isAdsInit)
                return;

            isAdsInit = true;
            Debug.Log("启动广告");
            
            SDKAds.SG_AdsSDK.Instance.InitAds(!M_GameData.GetIsPlayAds());

            //额外添加广告显示回调记录
            InitOrigCallBacks();
        }

        /// <summary>
        /// Registers permanent callbacks that record design events for interstitial show and
        /// dismiss and for video show, complete and dismiss. They sit alongside the per-show
        /// runtime callbacks set by ShowInterstitialAds and ShowRewardVideo. Both dismiss callbacks
        /// clear isAdInterPlaying after a 60.0 delay, so in this class the flag set by IapBuy,
        /// FB_Login or SetPrivacyGiven is cleared only after an ad is dismissed.
        /// </summary>
        void InitOrigCallBacks()
        {
            SG_AdsSDK.Instance.SetCallBackOrig(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Inter,
                _CallBackType = SDKAds.CallBackType.Show,
                _Action = () =>
                {
                    Instance.Event_Custom(M_Functions.Event_Count_Ads_Inter_OnShow);
                }
            });

            SG_AdsSDK.Instance.SetCallBackOrig(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Inter,
                _CallBackType = SDKAds.CallBackType.Dismiss,
                _Action = () =>
                {
                    Instance.Event_Custom(M_Functions.Event_Count_Ads_Inter_OnClose);

                    Common_Expand.delayCall(this, delegate
                    {
                        Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
                    }, 60.0F);
                }
            });

            //视频广告展开
            SG_AdsSDK.Instance.SetCallBackOrig(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Video,
                _CallBackType = SDKAds.CallBackType.Show,
                _Action = () =>
                {
                    Instance.Event_Custom(M_Functions.Event_Count_Ads_Video_OnShow);
                }
            });

            //视频广告看完
            SG_AdsSDK.Instance.SetCallBackOrig(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Video,
                _CallBackType = SDKAds.CallBackType.Complete,
                _Action = () =>
                {
                    Instance.Event_Custom(M_Functions.Event_Count_Ads_Video_OnComplete);
                }
            });

            //视频广告消失
            SG_AdsSDK.Instance.SetCallBackOrig(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Video,
                _CallBackType = SDKAds.CallBackType.Dismiss,
                _Action = () =>
                {
                    Instance.Event_Custom(M_Functions.Event_Count_Ads_Video_OnClose);

                    Common_Expand.delayCall(this, delegate
                    {
                        Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
                    }, 60.0F);
                }
            });
        }

        /// <summary>
        /// Forwards the privacy choice to the ad SDK unchanged.
        /// </summary>
        public void SetPrivacy(bool isAccept)
        {
            SG_AdsSDK.Instance.SetPrivacy(isAccept);
        }

        /// <summary>
        /// Refused consent sets isAdInterPlaying. The callback is stored on the ad SDK for it to
        /// invoke.
        /// </summary>
        public void SetPrivacyGiven(bool isGiven,Action callBack)
        {
            if (!isGiven)
            {
                Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = true;
            }
            SG_AdsSDK.Instance.IsGdprConsentGiven = isGiven;
            SG_AdsSDK.Instance._GDPRCallBack = callBack;
        }

        /// <summary>
        /// False off Android; otherwise it returns the ad SDK's interstitial-ready flag.
        /// </summary>
        public bool IsInterstitialAdsAvailable()
        {
            if (Android == null)
                return false;

            Debug.Log("广告：检查是否有插屏 -> " + SDKAds.SG_AdsSDK.Instance.isInterReady);
            return SDKAds.SG_AdsSDK.Instance.isInterReady;
        }

        /// <summary>
        /// Stores OnAdClosed and registers it as the interstitial's runtime dismiss action, then
        /// asks the SDK to show without checking readiness; a caller that relies on the callback
        /// can check IsInterstitialAdsAvailable first. Off Android, OnAdClosed never runs.
        /// </summary>
        public void ShowInterstitialAds(Action OnAdClosed)
        {
            if (Android == null)
                return;
            _selectedAdType = AdType.Inter;
            Ads_InterFinish = OnAdClosed;
            SDKAds.SG_AdsSDK.Instance.SetCallBackRuntime(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Inter,
                _CallBackType = SDKAds.CallBackType.Dismiss,
                _Action = Ads_InterFinish
            });

            Debug.Log("广告：展示插屏？");
            SDKAds.SG_AdsSDK.Instance.ShowInter();
        }

        /// <summary>
        /// True only when an activity is reachable and a video is ready.
        /// </summary>
        public bool HasRewardVideo()
        {
            if (Android == null)
                return false;
            if (SDKAds.SG_AdsSDK.Instance.isVideoReady)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Registers three runtime callbacks (show, complete and dismiss) before checking
        /// readiness, so they are replaced on each call even when no video is shown. funcEnd runs
        /// 0.25 after completion through delayCall. funcShown and funcCancel are passed as given
        /// and may be null.
        /// </summary>
        public void ShowRewardVideo(Action funcShown = null, Action funcEnd = null, Action funcCancel = null)
        {
            if (Android == null)
                return;
            _selectedAdType = AdType.Video;
            //广告展示
            SDKAds.SG_AdsSDK.Instance.SetCallBackRuntime(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Video,
                _CallBackType = SDKAds.CallBackType.Show,
                _Action = funcShown
            });
            //广告完成
            SDKAds.SG_AdsSDK.Instance.SetCallBackRuntime(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Video,
                _CallBackType = SDKAds.CallBackType.Complete,
                _Action = () =>
                {
                    Common_Expand.delayCall(this, delegate 
                    {
                        if (funcEnd != null)
                            funcEnd();
                    }, 0.25f);
                }
            });
            //广告消失
            SDKAds.SG_AdsSDK.Instance.SetCallBackRuntime(new SDKAds.SG_AdsSDK.CallBackUnit
            {
                _AdsType = SDKAds.AdsType.Video,
                _CallBackType = SDKAds.CallBackType.Dismiss,
                _Action = funcCancel
            });

            Debug.Log("广告：展示视频？？？");
            // If no video is ready, nothing is shown and no callback from this call fires, so the
            // caller gets no notice.
            if (SDKAds.SG_AdsSDK.Instance.isVideoReady)
            {
                Debug.Log("广告：展示视频！");

                Instance.Event_Custom(M_Functions.Event_Count_Ads_Video_ReadyToShow);
                SDKAds.SG_AdsSDK.Instance.ShowVideo();

                // PlayerPrefs persists the flag, so the Adjust first-video event fires only for
                // the first video shown per install, unless prefs are cleared.
                if (PlayerPrefs.GetInt("AdjustEvent_FirstVideoAdsShow", 0) == 0)
                {
                    Adjust_SimpleEvent(AdjustEvent_FirstVideoAdsShow);
                    PlayerPrefs.SetInt("AdjustEvent_FirstVideoAdsShow", 1);
                }
            }
        }

        /// <summary>
        /// Shows the banner through the ad SDK; like HideBanner, it does nothing off Android.
        /// </summary>
        public void ShowBanner()
        {
            if (Android == null)
                return;
            _selectedAdType = AdType.Banner;
            SDKAds.SG_AdsSDK.Instance.ShowBanner(true);
        }

        public void HideBanner()
        {
            if (Android == null)
                return;
            SDKAds.SG_AdsSDK.Instance.ShowBanner(false);
        }
        #endregion

        #region GameAnalytics
        /// <summary>
        /// Sends a GameAnalytics progression event. The level is zero-padded to four digits: 7
        /// becomes "Level_0007", while 12345 stays "Level_12345". For the "Normal" progression a
        /// stage tier of 300 levels is added: level 300 gives "stage01", 301 gives "stage02" and
        /// 3000 gives "stage10". A score of 0 selects the overload without a score, so a real zero
        /// score is not sent.
        /// </summary>
        public void Event_Level(int level, int state, string progression01 = "Normal", int score = 0)
        {
            string levelStr = level.ToString();
            StringBuilder builder = new StringBuilder("Level_");
            // Appends one '0' for each digit short of four; for four or more digits the loop body
            // never runs.
            for (int i = 4, n = levelStr.Length; i > n; i--)
            {
                builder.Append("0");
            }
            builder.Append(levelStr);
            levelStr = builder.ToString();

            // State values with no matching case stay Undefined.
            GAProgressionStatus status = GAProgressionStatus.Undefined;
            switch ((eLevelState)state)
            {
                case eLevelState.Start:
                    status = GAProgressionStatus.Start;
                    break;
                case eLevelState.Win:
                    status = GAProgressionStatus.Complete;
                    break;
                case eLevelState.Fail:
                    status = GAProgressionStatus.Fail;
                    break;
                default:
                    break;
            }

            if (progression01 == "Normal")
            {
                // Integer division puts levels 1 to 300 in stage 1; level 0 also gives stage 1,
                // because -1 / 300 truncates to 0.
                int Stage = (level - 1) / 300 + 1;
                String stageStr = (Stage < 10 ? "stage0" : "stage") + Stage;

                if (score == 0)
                {
                    GameAnalytics.NewProgressionEvent(status, progression01, stageStr, levelStr);
                }
                else
                {
                    GameAnalytics.NewProgressionEvent(status, progression01, stageStr, levelStr, score);
                }
            }
            else
            {
                if (score == 0)
                {
                    GameAnalytics.NewProgressionEvent(status, progression01, levelStr);
                }
                else
                {
                    GameAnalytics.NewProgressionEvent(status, progression01, levelStr, score);
                }
            }
        }

        /// <summary>
        /// Design event whose numeric value is converted to float.
        /// </summary>
        public void Event_Custom(string EventID, int Value)
        {
            GameAnalytics.NewDesignEvent(EventID, (float)Value);
        }

        public void Event_Custom(string EventID)
        {
            GameAnalytics.NewDesignEvent(EventID);
        }

        /// <summary>
        /// Records gold income. ID picks the source label from the Aux_UnityAndroid bonus
        /// constants, and any unlisted id keeps "Unkown".
        /// </summary>
        public void Event_Resource_Add(int ID, int Count, string detail = "default")
        {
            string Source = "Unkown";
            switch (ID)
            {
                case Aux_UnityAndroid.BonusID_Gold_System:
                    Source = "System";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_Daily:
                    Source = "Daily";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_GoldPack:
                    Source = "GoldPack";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_StarPack:
                    Source = "StarPack";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_WatchAds:
                    Source = "WatchAds";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_JokerGift:
                    Source = "JokerGift";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_Activity:
                    Source = "Activity";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_IAP:
                    Source = "IAP";
                    break;
                case Aux_UnityAndroid.BonusID_Gold_Task:
                    Source = "Task";
                    break;
                default:
                    break;
            }

            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Gold", Count, Source, detail);
        }

        /// <summary>
        /// Records gold spending with Golds as the amount and Name as the item type.
        /// </summary>
        public void Event_Resource_Cost(string Name, int Count, int Golds, string detail = "default")
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Gold", Golds, Name, detail);
        }

        /// <summary>
        /// Generic resource flow: the name of sourceType is used as the currency and the name of
        /// itemType as the item. Only Resource and Sink send anything.
        /// </summary>
        public void Event_Resource(ResourceType sourceType, ResourceItemType itemType, int count, ResourceEvent newEvent, string detail = "default")
        {
            switch (newEvent)
            {
                case ResourceEvent.Resource:
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, sourceType.ToString(), count, itemType.ToString(), detail);
                    break;
                case ResourceEvent.Sink:
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, sourceType.ToString(), count, itemType.ToString(), detail);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region FaceBook
        /// <summary>
        /// Sets isAdInterPlaying before logging in. If Facebook is not initialised, the callback
        /// gets false at once and is not stored. Otherwise the callback is kept and a
        /// public_profile read login starts, answered by HandleResult.
        /// </summary>
        public void FB_Login(Action<bool> callBack)
        {
            Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = true;
            if (!FB.IsInitialized)
            {
                callBack(false);
                return;
            }

            FB_CallBack_Login = callBack;
            var permissions = new List<string>();
            permissions.Add("public_profile");
            FB.LogInWithReadPermissions(permissions, this.HandleResult);
        }

        /// <summary>
        /// A null, error, cancelled or empty login response reports false. A non-empty success
        /// continues to FB_CheckPlayerInfo, which reports the final result later.
        /// </summary>
        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Debug.Log("facebook : Null Response");
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
                return;
            }

            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("facebook : Error Response:  " + result.Error);
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
            }
            else if (result.Cancelled)
            {
                Debug.Log("facebook : Cancelled Response:  " + result.RawResult);
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Debug.Log("facebook : Success Response:  " + result.RawResult);
                FB_CheckPlayerInfo();
            }
            else
            {
                Debug.Log("facebook :Empty Response");
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
            }
        }

        /// <summary>
        /// Does nothing when Facebook is not initialised; the stored login callback is left as it
        /// is.
        /// </summary>
        public void FB_Logout()
        {
            if (!FB.IsInitialized)
            {
                return;
            }
            FB.LogOut();
        }

        /// <summary>
        /// Requests the user's /me record, and the response reaches PlayerFBInfo. If Facebook is
        /// not initialised, false is reported instead.
        /// </summary>
        public void FB_CheckPlayerInfo()
        {
            if (!FB.IsInitialized)
            {
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
                return;
            }
            FB.API("/me", HttpMethod.GET, PlayerFBInfo);
        }

        /// <summary>
        /// Applies the same response checks as HandleResult. On success, the id field is saved
        /// through M_GameData.SetFBID when it is non-empty.
        /// </summary>
        private void PlayerFBInfo(IResult result)
        {
            if (result == null)
            {
                Debug.Log("facebook : Null Response");
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
                return;
            }
            // Some platforms return the empty string instead of null.
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("facebook : Error Response:  " + result.Error);
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
            }
            else if (result.Cancelled)
            {
                Debug.Log("facebook : Cancelled Response:  " + result.RawResult);
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Debug.Log("facebook : 玩家信息:  " + result.RawResult);

                JsonData jd = JsonMapper.ToObject(result.RawResult);
                // A missing or unreadable id is caught and logged, and the login still reports
                // true below.
                try
                {
                    string fbId = jd["id"].ToString();
                    Debug.Log("facebook FBID:" + fbId);
                    if (fbId.Length>0)
                    {
                        M_GameData.SetFBID(fbId);
                    }
                }
                catch
                {
                    Debug.Log("没提取到fbid！");
                }

                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(true);
                }
            }
            else
            {
                Debug.Log("facebook :Empty Response");
                if (FB_CallBack_Login != null)
                {
                    FB_CallBack_Login(false);
                }
            }
        }

        /// <summary>
        /// Reads the SDK's login state. This can be true while the callback reported false, for
        /// example when the /me request failed after a successful login.
        /// </summary>
        public bool FB_IsLogin()
        {
            return FB.IsLoggedIn;
        }

        #endregion

        #region Adjust
        private void InitAdjust()
        {
        }

        /// <summary>
        /// Tracks an Adjust event by its token, with no revenue or parameters.
        /// </summary>
        public void Adjust_SimpleEvent(string eventID)
        {
            var adjustEvent = new AdjustEvent(eventID);
            Adjust.trackEvent(adjustEvent);
        }
        #endregion

        #region Notification

        /// <summary>
        /// Replaces any pending come-back reminder by cancelling NOTIFY_COME_BACK and then
        /// scheduling a new one. 172680 seconds is 47 hours 58 minutes, and test mode shortens it
        /// to 25 seconds.
        /// </summary>
        public void Notification_come_back()
        {
            //通知关闭
            LocalNotification.CancelNotification(NOTIFY_COME_BACK);
            int DelayInSecs = 172680;
            if (M_Functions.IsTestMod)
            {
                DelayInSecs = 25;
            }
            Debug.Log("启动通知： 【NOTIFY_COME_BACK】" + DelayInSecs);
            LocalNotification.SendNotification(NOTIFY_COME_BACK, DelayInSecs, "Time to Crazy!", "Sweet Crazy Candies is Waiting for You !");
        }


        /// <summary>
        /// 通知回复满了（有延迟）
        /// </summary>
        /// <param name="DelayInSecs"></param>
        public void Notification_heart_full(int DelayInSecs)
        {
            //通知关闭
            Cancel_Notification_heart_full();
            // In test mode the caller's delay is replaced by 25 seconds.
            if (M_Functions.IsTestMod)
            {
                DelayInSecs = 25;
            }
            Debug.Log("启动通知： 【NOTIFY_HEART_FULL】" + DelayInSecs);
            LocalNotification.SendNotification(NOTIFY_HEART_FULL, DelayInSecs, "Your heart if full!", "Your heart is full.Let's play with Sweet Crazy Candies!");
        }

        /// <summary>
        /// 取消回复满了的通知
        /// </summary>
        public void Cancel_Notification_heart_full()
        {
            //通知关闭
            LocalNotification.CancelNotification(NOTIFY_HEART_FULL);
        }

        #endregion
    }
}
