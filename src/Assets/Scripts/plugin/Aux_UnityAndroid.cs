using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FENNERA;

public class Aux_UnityAndroid : MonoBehaviour {

    public static readonly string PAGE_MAIN = "main";
	public static readonly string PAGE_HOME = "home";
	public static readonly string PAGE_PAUSE = "pause";
	public static readonly string PAGE_EXIT = "exit";
	public static readonly string PAGE_SWITCHIN = "switchin";
	public static readonly string PAGE_APPOUT = "appout";
	public static readonly string PAGE_SUCCESS = "success";
	public static readonly string PAGE_FAIL = "fail";
	public static readonly string PAGE_GIFT = "gift";

	public bool Is4Ios = false;

	public const int BonusID_Gold_System = 1;
	public const int BonusID_Gold_Daily = 2;
	public const int BonusID_Gold_GoldPack = 3;
	public const int BonusID_Gold_StarPack = 4;
	public const int BonusID_Gold_WatchAds = 5;
	public const int BonusID_Gold_JokerGift = 6;
	public const int BonusID_Gold_Activity = 7;
	public const int BonusID_Gold_Task = 8;
	public const int BonusID_Gold_IAP = 9;
	public const int BonusID_Gold_Unkown = 0;

	public bool isAdInterPlaying = false;

	private AndroidJavaObject _androidObj;
	private Action _adInterFuncEnd;
	private Action _adVideoFuncShowOk;
	private Action _adVideoFuncEnd;
	private Action _adVideoFuncCancel;
	private Action _iapFuncOk;
	private Action _iapFuncCancel;

	// 是不是安卓平台，以及插件安装标志
	private AndroidJavaObject Android
	{ // androidPlugin access
		get {
			// 实机或设置为WEB_ON的情况，插件是非使能的，不进行任何调用操作
			if (Config.AuxAndroid == false)
			{
					return null;
			}

			// 对于插件被禁止的平台，不进行使能静态初始化
			if(_androidObj == null)
			{
				AndroidJavaClass plugin =null;
				// 安卓平台
				if(Application.platform==RuntimePlatform.Android)
				{	
					plugin = new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
				}
				if(plugin!=null)
				  _androidObj = plugin.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return _androidObj;
		}
	} // androidPlugin access

	void onMsg(string rawStr)
	{
		DebugConsole.log(rawStr);
	}

	/*T类型必须要和AndroidJavaObject种类型匹配，否则会出现错误*/
	public T call<T>(string funcName, params object[] args)
	{
		if(Android==null)
			return default(T);
		return Android.Call<T>(funcName,args);
	}
	public void call(string funcName, params object[] args)
	{
		if(Android==null)
			return;
		Android.Call(funcName,args);
	}

	// 设置是否显示是Banner
	public void showAdBanner(bool bShow,bool isOnTop=true)
	{
		if (bShow) {
			FENNERAAgent.Instance.ShowBanner();
		} else {
			FENNERAAgent.Instance.HideBanner();
		}
		if (Is4Ios) {
			if (bShow && MetaUnity.GetInstance().IfHasAds(AdType.Banner)) {
				MetaUnity.GetInstance().invokeMeta(MetaType.mt_show_banner,string.Empty);
			} else {
				MetaUnity.GetInstance().invokeMeta(MetaType.mt_hide_banner,string.Empty);
			}
		} else {
			call("showAdBanner",bShow,isOnTop);
		}
	}

    public bool showAdIcon(bool bShow, int width=0,int height=0 , int x=-1 , int y =-1)
    {
        return false;
    }

    // 是否拥有 More应用
    public bool hasAdMore()
    {
		return false;
    }
    // 显示 More应用
    public void showAdMore()
    {
    }

	/*显示一个插屏：必须在播放的最前面设置调用:false表示广告仍然再载入状态，等载入完成自动弹出*/
	// 弹出广告的时候，收到OnAdInterShow消息的时候，请暂停游戏。继续游戏请将isAdInterPlaying设置为false
	public bool showAdInter(string EventPoint,string pageTime="main",Action funcEnd = null)
	{
		if(isAdInterPlaying)
			return false;
		
		_adInterFuncEnd = funcEnd;
		isAdInterPlaying = true;

		FENNERA.FENNERAAgent.Instance.Event_Custom(EventPoint);

		return DoShowAdInter(pageTime, funcEnd);
	}

	// 插屏是否播放
	public void OnAdInterShow()
	{
		PauseAudios ();
	}
	
    public void OnAdInterClosed()
    {
		ResumeAudios ();
		if (_adInterFuncEnd != null)
        {
			_adInterFuncEnd ();
        }
		_adInterFuncEnd = null;
    }

	bool DoShowAdInter(string pageTime = "main",Action OnAdClosed = null)
	{
		hasAdIntertitial (pageTime);

		FENNERAAgent.Instance.ShowInterstitialAds (OnAdClosed);

		if (Is4Ios) {
			if (pageTime == PAGE_GIFT) {
				MetaUnity.GetInstance().invokeMeta(MetaType.mt_show_inter_page,MetaUnity.JsonStr("page",pageTime));
			} else {
				MetaUnity.GetInstance().invokeMeta(MetaType.mt_show_inter,MetaUnity.JsonStr("page",pageTime));
			}
		}

		return call<bool> ("showAdInter", pageTime);
	}

	// 取消HomeAdInter
	public void cancelAdInterHome()
	{
		call("cancelAdInterHome");
	}



	int rwAdsVideoLeft{
		get{
			int _dayNow = DateTime.Now.DayOfYear;
			int _lastPlayDay = PlayerPrefs.GetInt("lastPlayDay", 0);
			if (_dayNow != _lastPlayDay) {
				PlayerPrefs.SetInt ("lastPlayDay", _dayNow);
				PlayerPrefs.SetInt ("rwAdsVideoLeft", Vals.Inst._adVideoMax);
			}
			return PlayerPrefs.GetInt ("rwAdsVideoLeft", Vals.Inst._adVideoMax);
		}
		set{
			PlayerPrefs.SetInt ("rwAdsVideoLeft", value);
		}
	}

	/*检查是否拥有视频广告*/
	public bool hasAdVideo(bool checkDay = true)
	{
        if (M_Functions.IsVersion_CN)
        {
            return false;
        }
		if (checkDay) {
			if (rwAdsVideoLeft < 1) {
				Debug.Log ("今天次数用完！");
				return false;
			}
		}
		return FENNERAAgent.Instance.HasRewardVideo();
	}

	/*检查是否拥有插入式广告*/
	public bool hasAdIntertitial(string type)
	{
		if (FENNERAAgent.Instance.IsInterstitialAdsAvailable ()) {
			FENNERAAgent.Instance.Event_Custom (M_Functions.Event_Count_Ads_Inter_Ready);
			return true;
		} else {
			FENNERAAgent.Instance.Event_Custom (M_Functions.Event_Count_Ads_Inter_NotReady);
			return false;
		}
	}

    /*显示视频广告*/
    public void showAdVideo(string EventPoint,Action funcShown = null,Action funcEnd = null,Action funcCancel = null)
	{
		isAdInterPlaying = true;
		_adVideoFuncShowOk = funcShown;
		_adVideoFuncEnd = funcEnd;
		_adVideoFuncCancel = funcCancel;

		FENNERAAgent.Instance.ShowRewardVideo (funcShown, funcEnd, funcCancel);
		FENNERAAgent.Instance.Event_Custom (EventPoint);
		if(Is4Ios) {
			MetaUnity.GetInstance().invokeMeta(MetaType.mt_show_reward,MetaUnity.JsonStr("page",PAGE_MAIN));
		} else {
			call("showAdVideo");
		}
		rwAdsVideoLeft--;
	}
	// 视频点击
	void onAdVideoClick(string rawStr)
	{ 
	}
	// 视频播放完毕
	public void onAdVideoClosed(string rawStr)
	{ 
		#if UNITY_ANDROID
		ResumeAudios ();
		if(_adVideoFuncEnd != null)
		{
			_adVideoFuncEnd();
		}
	
		_adVideoFuncShowOk = null;
		_adVideoFuncCancel = null;
		#endif
    }
	// 视频已加载成功
	void onAdVideoLoadSucceeded(string rawStr)
	{
	}
    // 视频已播放
    public void onAdVideoShown(string rawStr)
	{
		#if UNITY_ANDROID
		PauseAudios ();
		#endif
		if(_adVideoFuncShowOk != null)
		{
			_adVideoFuncShowOk();
		}
	}
	// 视频加载失败，不能播放
	void onAdVideoNotFound(string rawStr)
	{ 
		if(_adVideoFuncCancel != null)
		{
			_adVideoFuncCancel();
		}
	}

	// 弹出广告
	public void showAdNative(int width , int height , int x , int y )
	{

	}
	// 隐藏广告
	public void hideAdNative()
	{
		Common_Expand.delayCall(this, () =>
			{
				if(Is4Ios) {
					MetaUnity.GetInstance().invokeMeta(MetaType.mt_hide_native,string.Empty);
				} else {
					call("hideAdNative");	
				}
			},0.2f);
		return;
	}

	// 删除广告计费
	void onScreenUnlock(string rawStr)
	{ 
	}
	void OnApplicationPause(bool PauseState) {
		#if !UNITY_IPHONE
		if (PauseState == false && M_GameData.GetIsPlayAds()) {
			if (pauseTimes > 0){
				Debug.Log("暂停播放了插屏"+isAdInterPlaying);
				showAdInter (M_Functions.Event_Count_AdsShow_Inter_WakeUp);

			}
			pauseTimes++;
		}
		#endif
	}
	int pauseTimes = 0;

	// 删除广告计费
	public void removeAds()
	{
		cancelAdInterHome();
	}

	#region 友盟统计相关
	public enum eUmengLevelState
	{
		Start=0,
		Win=1,
		Fail=-1
	}
    public void umengLevel(int level, eUmengLevelState state, string progression01 = "Normal", int score = 0)
	{
        FENNERAAgent.Instance.Event_Level(level, (int)state, progression01, score);

        string op = level.ToString();

        System.Text.StringBuilder sb = new System.Text.StringBuilder("Level_");
        int i = 4;
        int j = op.Length;
        while (i > j)
        {
            sb.Append("0");
            i--;
        }
        sb.Append(op);
        op = sb.ToString();

        if (Is4Ios)
        {
            op = "Level_" + level;
            switch (state)
            {
                case eUmengLevelState.Win:
                    {
                        MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_level_win, op);
                        break;
                    }
                case eUmengLevelState.Start:
                    {
                        MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_level_start, op);
                        break;
                    }
                case eUmengLevelState.Fail:
                    {
                        MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_level_fail, op);
                        break;
                    }
            }
        }
        else
        {
            call("umengLevel", op, (int)state);
        }
	}

	// 友盟统计事件
	public void GAEvent(string EventID,int Value)
	{
        FENNERAAgent.Instance.Event_Custom(EventID, Value);
        call("GAEvent", EventID, Value);
	}

	public void GAEvent(string EventID)
	{
        FENNERAAgent.Instance.Event_Custom(EventID);
        call("GAEvent", EventID);
	}

	public void umengBonus_Gold(int ID,int Golds,string detail = "default")
	{
        FENNERAAgent.Instance.Event_Resource_Add(ID,Golds,detail);
        if(Is4Ios) {
            MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_resource_add,MetaUnity.JsonStr("ID",ID,"golds",Golds));
        } else {
            call("umengBonus_Gold",ID,Golds);
        }
	}
	public void umengGoldCost(string Name,int Count,int Golds,string detail = "default")
	{
        FENNERAAgent.Instance.Event_Resource_Cost(Name,Count,Golds,detail);
		if(Is4Ios) {
			MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_resource_cost,MetaUnity.JsonStr("name",Name,"count",Count,"costs",Golds));
		} else {
			call("umengGoldCost",Name,Count,Golds);
		}
	}
	public void umengPlayerLevel(int playerLevel)
	{
		if(Is4Ios) {
			MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_player_level,playerLevel.ToString());
		} else {
			call("umengPlayerLevel",playerLevel);
		}
	}

	/// <summary>
	/// 统计事件的发生次数（一定要相同的命名啊）
	/// </summary>
	public void umengEvent_Count(string eventID)
	{
        FENNERAAgent.Instance.Event_Custom(eventID);
        if(Is4Ios) {
			MetaUnity.GetInstance().invokeMeta(MetaType.mt_event_count,eventID);
        } else {
            call("umengEvent_Count",eventID);
        }
	}
	#endregion


    #region 支付
    public void iapBuy(string productId, Action funcOk = null, Action funcCancel = null)
    {
        UnityEngine.Debug.Log("内购：" + productId);
        _iapFuncOk = funcOk;
        _iapFuncCancel = funcCancel;
        if (Is4Ios)
        {
            FENNERA_IAPManager.GetInstance().Buy(productId, _iapFuncOk, _iapFuncCancel);
        }
        else
        {
			FENNERAAgent.Instance.IapBuy(productId, funcOk, funcCancel);
			if(Application.platform == RuntimePlatform.WindowsEditor)
			{
				if(_iapFuncOk != null)
					_iapFuncOk();
				_iapFuncOk = null;
			}
        }
    }

    // iOS 订阅，服务推送信息更新订阅信息
    public void iOSIapSubsInfos(VIPState state)
    {
        M_GameData.SetVIPState(state);
        switch (state)
        {
            case VIPState.Subscribe:
                {
                    M_GameData.IsVIP199UpdateShowed = true;
                    break;
                }
        }

        try
        {
            MapsManager._inst.UpdateHeadFrameImage();
        }
        catch(Exception e)
        {

        }
    }

    // Android 订阅，传入订阅bool,期限时间
    // jsonStr 是传来的订阅产品id信息
    public void IapSubsInfos(string jsonStr)
    {
        UnityEngine.Debug.Log("订阅产品信息：" + jsonStr);

        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(jsonStr);
        List<SubInfo> subs = new List<SubInfo>();
        foreach (LitJson.JsonData jsubs in jd)
        {
            SubInfo sub = new SubInfo();
            LitJson.JsonData pid = jsubs["id"];
            LitJson.JsonData time = jsubs["time"];
            LitJson.JsonData iRew = jsubs["autoRenewing"];
            sub.id = pid.ToString();
            sub.time = long.Parse(time.ToString());
            sub.autoRenewing = bool.Parse(iRew.ToString());
            subs.Add(sub);
        }

        if (subs.Count < 1)
        {
            UnityEngine.Debug.Log("我没有订阅VIP");
            M_GameData.SetVIPState(VIPState.Not_Subscribed);
        }
        else
        {
            int indexTest = 0;
            for (int index = 0, count = subs.Count; index < count; index++)
            {
                // 订阅499
                if (subs[index].id == "com.candy.bomb.crush.free.vip.week499")
                {
                    // 是否自动购买
                    if (subs[index].autoRenewing)
                    {
                        UnityEngine.Debug.Log("我是订阅VIP499");
                        M_GameData.SetVIPState(VIPState.Subscribe);
                        M_GameData.IsVIP199UpdateShowed = true;
                        indexTest++;

                    }
                    else // 否则就是取消订阅的用户
                    {
                        UnityEngine.Debug.Log("我是取消订阅的VIP499");
                        M_GameData.SetVIPState(VIPState.Cancelled_Subscription);
                        indexTest++;
                    }
                }

                // 老的199
                if (subs[index].id == "com.candy.bomb.crush.free.vip.week")
                {
                    // 是否自动购买
                    if (subs[index].autoRenewing)
                    {
                        UnityEngine.Debug.Log("我是订阅VIP199");
                        M_GameData.SetVIPState(VIPState.Subscribe);
                        indexTest++;
                    }
                    else // 否则就是取消订阅的用户
                    {
                        UnityEngine.Debug.Log("我是取消订阅的VIP199");
                        M_GameData.SetVIPState(VIPState.Cancelled_Subscription);
                        indexTest++;
                    }
                }
            }

            if (indexTest > 1)
            {
                UnityEngine.Debug.LogError("我同时是VIP199和VIP499！！！！");
            }
        }

        // 刷新头像显示
        try
        {
            MapsManager._inst.UpdateHeadFrameImage();
        }
        catch (Exception e)
        {

        }
    }

    // 内购成功，须发货
    public void onIapOk(string rawStr)
    {
        DebugConsole.log("iap ok " + rawStr);
        if (_iapFuncOk != null)
        {
            _iapFuncOk();
        }
        else
        {
            switch (rawStr)
            {
                case "com.mellevo.crazy.candy.bomb.coin100":
                    {
                        M_GameData.AddPlayerGold(100);
                        break;
                    }
                case "com.mellevo.crazy.candy.bomb.coin550":
                    {
                        M_GameData.AddPlayerGold(550);
                        M_GameData.SetIsPlayAds(false);
                        break;
                    }
                case "com.mellevo.crazy.candy.bomb.coin1200":
                    {
                        M_GameData.AddPlayerGold(1200);
                        M_GameData.SetIsPlayAds(false);
                        break;
                    }
                case "com.candy.bomb.crush.free.beginnerspack":
                    {
                        M_GameData.AddPlayerGold(100);
                        M_GameData.SetIsPlayAds(false);
                        M_GameData.AddTool(M_Tool_Type.Hammer, 4, ResourceItemType.IAP);
                        break;
                    }
                case "com.candy.bomb.crush.free.sweetpack":
                    {
                        M_GameData.AddPlayerGold(150);
                        M_GameData.SetIsPlayAds(false);
                        M_GameData.AddTool(M_Tool_Type.Hammer, 4, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 2, ResourceItemType.IAP);
                        break;
                    }
                case "com.candy.bomb.crush.free.giantpack":
                    {
                        M_GameData.AddPlayerGold(400);
                        M_GameData.SetIsPlayAds(false);
                        M_GameData.AddTool(M_Tool_Type.Hammer, 4, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 2, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.MagicCap, 2, ResourceItemType.IAP);
                        break;
                    }
                case "com.mellevo.crazy.candy.bomb.package1":
                    {
                        M_GameData.AddPlayerGold(599);
                        M_GameData.SetUnlimitedLivesTimeStamp(3600);
                        break;
                    }
            }
        }
        _iapFuncOk = null;
        _iapFuncCancel = null;
    }

    // 内购取消或失败，不须发货
    public void onIapCancel(string rawStr)
    {
        DebugConsole.log("iap cancel " + rawStr);
		if(_iapFuncCancel != null)
		{
			_iapFuncCancel();

		}
		_iapFuncOk = null;
		_iapFuncCancel = null;

        Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;

        if(M_GameData.GetIsPlayAds())
		        showAdInter(M_Functions.Event_Count_AdsShow_Inter_IapCancel);
    }
    #endregion

    // 退出应用
    public void appExit()
    {
        call("appExit");
    }

    // 是否ios
    public bool isIos()
    {
        return Is4Ios;
    }

	#region Restore
	public void Restore()
	{
		if (!Is4Ios)return;
		MetaUnity.GetInstance().invokeMeta(MetaType.mt_iap_restore,string.Empty);
	}
	public void RestoreSuccess()
	{
		M_GameData.SetIsPlayAds(false);
		cancelAdInterHome();
		showAdBanner(false,true);
		GameObject go = GameObject.Find("Shop(Clone)");
		if(go != null)
		{
		}
	}
	#endregion


	#region login
	TilteManager m_titleManager;
	public void FBLogin(TilteManager manager)
	{
		m_titleManager = manager;
		FENNERAAgent.Instance.FB_Login (onFacebookLoggedin);
		if (Is4Ios) {
			MetaUnity.GetInstance().invokeMeta(MetaType.mt_fb_login,string.Empty);
		} else {
			call ("FBLogin");
		}
	}
	public void FBLogOut(TilteManager manager)
	{
		m_titleManager = manager;
		FENNERAAgent.Instance.FB_Logout ();
		M_GameData.SetFBID (string.Empty);
		if (Is4Ios) {
			MetaUnity.GetInstance().invokeMeta(MetaType.mt_fb_logout,string.Empty);
		} else {
			call ("FBLogOut");
		}
	}

	public void FBAutoLogin()
	{
		if (Is4Ios) {
			if (M_GameData.GetFBID()!= string.Empty) {
				MetaUnity.GetInstance().invokeMeta(MetaType.mt_fb_auto_login,string.Empty);
			}
		}
	}
	public bool isFBLoggedIn()
	{
		if (Is4Ios) {
			if (M_GameData.GetFBID()==string.Empty) {
				return false;
			} else {
				return true;
			}
		} else {
			return FENNERAAgent.Instance.FB_IsLogin ();
		}
	}
	public void  onFacebookLoggedin(bool isSuccess)
	{
		if (m_titleManager != null) {
			m_titleManager.FBLoginFinishListener (isSuccess);
		}
	}
	public void SetPlayerFacebookID( string ID )
	{
		M_GameData.SetFBID (ID);
	}
	public Sprite m_HeadSprite = null;
	public ShopManager m_shop;
	public Sprite GetPlayerFacebookPic()
	{	
		if (m_HeadSprite != null) {
			return m_HeadSprite;
		} else if (M_GameData.GetFBID()!= string.Empty) {
			StartCoroutine (tryGetFBHeadSpriteFromWeb ());
		}
		return null;
	}
	IEnumerator tryGetLocalHeadSprite()
	{
		yield return null;
	}
	IEnumerator tryGetFBHeadSpriteFromWeb()
	{
		WWW www = new WWW ("https://graph.facebook.com/"+M_GameData.GetFBID () + "/picture?width="+165+"&height="+165);
		yield return www;
		Debug.Log("<<<<<<<<< 获取到facebook图片资源："+www.texture);
		if (www.texture == null) {	yield break;}

		Sprite _headImg = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2());
		m_HeadSprite = _headImg;
	}
	public void RedeemSuccess(string data)
	{
		Debug.Log("redeem gift:"+data+"?");
		switch (data.ToString()) {
		case "1":
			if (M_Functions.isShopOpen) {					
                StartCoroutine (m_shop.coGiftGoldFly (Vector2.zero, GoldFlyType.Buy_Gold100, m_shop != null ? m_shop.refreshGold : ()=>{ }, false));
                Common_Expand.isTimeLock("lockCloseButton",1.0f);
			} else {
				M_GameData.AddPlayerGold (100);
			}
			break;
		case "2":
			if (M_Functions.isShopOpen) {
                StartCoroutine (m_shop.coGiftGoldFly (Vector2.zero, GoldFlyType.Buy_Gold550, m_shop != null ? m_shop.refreshGold : ()=>{ }, false));
                Common_Expand.isTimeLock("lockCloseButton",1.0f);
            } else {
				M_GameData.AddPlayerGold (550);
			}
			M_GameData.SetIsPlayAds (false);
			Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome ();
			break;
		case "3":
			if (M_Functions.isShopOpen) {
                StartCoroutine (m_shop.coGiftGoldFly (Vector2.zero, GoldFlyType.Buy_Gold1200, m_shop != null ? m_shop.refreshGold : () => { }, false));
                Common_Expand.isTimeLock("lockCloseButton",1.0f);
            } else {
				M_GameData.AddPlayerGold (1200);
			}
			break;
		case "4":
			M_GameData.rwHasCheapOffer = false;
			M_GameData.AddPlayerGold (599);
			M_GameData.SetUnlimitedLivesTimeStamp (3600);
			break;
		case "5":
			if (M_Functions.isShopOpen) {
				StartCoroutine (m_shop.coGiftGoldFly (Vector2.zero, GoldFlyType.Redeem_Gold88, m_shop != null ? m_shop.refreshGold : ()=>{ }, false));
			} else {
				M_GameData.AddPlayerGold (88);
			}
			break;

		}
	}
	public void RedeemFailed(string data)
	{
	}

	#endregion
	// 设置组
	public void SetGroup(string GroupName)
	{
		call ("setGroup",GroupName);
	}

	bool isAudioPause = false;

    public void PauseAudios()
	{
	}
	
	public void ResumeAudios()
	{
	}
}
