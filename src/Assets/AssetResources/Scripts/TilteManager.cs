/*
 * Runs the title screen. Awake starts the SDKs and resets per-session game flags. Start hides
 * every button until the cover animation's "RC" track ends, and state_End then shows the privacy
 * popup or calls ButtonsIn. Buttons lead one of two ways. FB login waits on FBLoginFinishListener,
 * with a 5 second timeout, then HideFBButton runs a server data check. Play and guest spawn the
 * loading canvas via loadLevel and set isEnd so later clicks are ignored. The loading canvas gets
 * a back reference to this object; LoadLevelScene then picks the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using CommonCode;
using System.Collections.Generic;
using UnityEngine.UI;
using FENNERA;
using DG.Tweening;
using Spine.Unity;

public class TilteManager : MonoBehaviour {

    private Transform m_transform;
    /// <summary>
    /// Kept so the scene-load operation from loadSence stays referenced after the coroutine yields.
    /// </summary>
    private AsyncOperation async = null; // 当前的异步对象
    public GameObject LoadingCanvas;   //loadingCanvas
    private bool isFBLogined = false;

    [SerializeField]
    private Text Text_Infos;       //信息提示
    [SerializeField]
    private Text Text_Connect;		//连接FB按钮文字
    [SerializeField]
    private Text Text_Guest;		//游客按钮文字
    [SerializeField]
    private Text Text_Logout;		//注销FB按钮文字
    [SerializeField]
    private Text Text_Play;        //开始游戏按钮文字

    /// <summary>
    /// Set once a level load starts; OnButtonClick ignores all input after that, so the loading
    /// canvas is never created twice.
    /// </summary>
    private bool isEnd = false;     //是否加载结束
    /// <summary>
    /// While true, Update ignores the back key. It is public because the exit popup gets a
    /// reference to this object.
    /// </summary>
    public bool isOpenPop = false;  //是否展示弹窗

    [SerializeField]
    private SkeletonAnimation m_coverAnim;  //背景裁剪动画

    [SerializeField]
    private GameObject PopupSync;		//进游戏前的cloud sync弹窗
    [SerializeField]
    private GameObject PopupPrivacy;	//隐私协议弹窗
    [SerializeField]
    private GameObject ExitApp;		//退出弹窗
    [SerializeField]
    private GameObject m_toast;		//toast
    [SerializeField]
    private GameObject m_FbLoginButton;  //FB登陆按钮
    [SerializeField]
    private GameObject m_FbLogoutButton; //FB注销按钮
    [SerializeField]
    private GameObject m_GuestButton;	 //游客按钮
    [SerializeField]
    private GameObject m_PlayButton;	//开始游戏按钮

    /// <summary>
    /// Counts back presses only while ads are enabled; every second counted press shows an
    /// interstitial and resets to 0.
    /// </summary>
    private int EscapeTime = 0;		//返回键计数
    /// <summary>
    /// Lets only the first of the real login callback and the 5 second timeout be handled.
    /// </summary>
    private bool isWaitingLogin = false;  //是否等待FB登陆
    private GameObject _toast;        //toast
    void Awake()
    {
        // SDK, purchase and server helpers are initialised here, before any Start, so the delayed
        // FB calls in Start find them ready.
        FENNERA_IAPManager.GetInstance().GetNonConsumeList();
        FENNERAAgent.Instance.InitSDK();
        FENNERAServerHelper.Instance.Init();
        Aux_UnityAndroid aux = Glb<Aux_UnityAndroid>.Inst;
        // Frame cap, log switch and single touch apply on devices only, leaving editor defaults
        // untouched.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            Application.targetFrameRate = M_Functions.targetFrameRate;
            Debug.unityLogger.logEnabled = Vals.Inst._isDebug;
            Input.multiTouchEnabled = false;
        }

        PoolMaster.GetInstance();
        M_GameData.SetWinLevel(0);
        M_GameData.CheckFirstPlay();
        if (M_GameData.GetActivityIndex() != 3)
            M_GameData.SetIsInActivity(false);//玩家从活动中点击返回，activity标记为false
        // Whole refresh periods since 1970 by local clock. For example, with a 86400 s period,
        // 172800 s gives day 2. A value above the stored "todaysDate" means a new period, so the
        // daily task popup may show again.
        int currday = (int)((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds / M_Functions.DailyTaskRefreshTimeInSeconds);
        if(currday>PlayerPrefs.GetInt("todaysDate", 0))
            M_GameData.IfHasShowTaskToday = false;
    }

    // Use this for initialization
    void Start()
    {
        //更据语言来调整visual 
        Common_Expand.SetFont(this);
        // The info text is shown only on the first visit to the title in the CN version; TitleTime
        // is raised by loadLevel.
        if (!M_Functions.IsVersion_CN || M_Functions.TitleTime > 0)
            Text_Infos.gameObject.SetActive(false);

        Text_Play.text= LanguageManager.GetInstance().GetGameText(LanguageText.Level_Start);
        Text_Connect.text = LanguageManager.GetInstance().GetGameText(LanguageText.Connect);
        Text_Logout.text = LanguageManager.GetInstance().GetGameText(LanguageText.Logout);
        Text_Guest.text= LanguageManager.GetInstance().GetGameText(LanguageText.Guest);

        // Chinese swaps the cover skeleton to the "ZW" skin. The slots are reset so the new skin's
        // attachments show at once.
        if (M_Functions.m_GameLanguage == LanguageIndex.Chinese)
        {
            m_coverAnim.skeleton.SetSkin("ZW");
            m_coverAnim.skeleton.SetSlotsToSetupPose();
        }

        M_GameData.CheckUnlockTools();
        m_transform = transform.Find("Scaler");
        addListener(m_PlayButton);
        addListener(m_FbLoginButton);
        addListener(m_FbLogoutButton);
        addListener(m_GuestButton);
        // All four buttons start hidden; ButtonsIn or HideFBButton reveals the right pair once the
        // cover animation ends.
        m_PlayButton.SetActive(false);
        m_GuestButton.SetActive(false);
        m_FbLoginButton.SetActive(false);
        m_FbLogoutButton.SetActive(false);

        MetaUnity.GetInstance().invokeMeta(2097153, MetaUnity.JsonStr("page", "main"));
        MetaUnity.GetInstance().invokeMeta(5, "");
        MetaUnity.GetInstance().invokeMeta(3145729, MetaUnity.JsonStr("page", "main"));
        MetaUnity.GetInstance().invokeMeta(4194306, "");
        MetaUnity.GetInstance().invokeMeta(5242881, MetaUnity.JsonStr("page", "main"));//添加与分析
        MetaUnity.GetInstance().invokeMeta(1048580, MetaUnity.JsonStr("page", "gift"));  //添加与分析

        // Both End and Complete route to state_End, which reacts only to the "RC" entry.
        m_coverAnim.state.End += state_End;
        m_coverAnim.state.Complete += state_End;

        // _isOpenGame is static, so exInit runs only on the first title visit per app run and not
        // on returns from gameplay.
        if (_isOpenGame)
        {
            _isOpenGame = false;
            exInit();
        }
        M_GameData.resumeAudiostates();
        if(M_GameData.getIsMusicOpen())
            Glb<SndMgr>.Inst.changeBgm("map", true, true);
        // Auto login and picture fetch are deferred 0.2 s, after Awake and Start have finished
        // their setup.
        Common_Expand.delayCall(this,()=> 
        {
            Glb<Aux_UnityAndroid>.Inst.FBAutoLogin();
            Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        },0.2f);

        // Thirty levels per map: last level 30 gives map 0, level 31 gives map 1.
        M_GameData.GameMapID = (M_GameData.getLastLevel() - 1)/30;
		//for the initialization
		M_GameData.ResetMapLevel();
        M_GameData.setTurnNextLevel(false);
        M_GameData.IsMapLoadToTop = false;

        Common_Expand.delayCall(this, () =>
        {
            FENNERAAgent.Instance.Notification_come_back();
        },0.5f);
    }

    /// <summary>
    /// The track name comes from TrackEntry.ToString. After "RC", looping "XH" plays on track 2,
    /// and the buttons appear only after the privacy popup closes if it was never accepted.
    /// </summary>
    void state_End(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.ToString() == "RC")
        {
            m_coverAnim.state.SetAnimation(2, "XH", true);
            if (!M_GameData.IsPrivacyProvided)
                Instantiate(PopupPrivacy, Vector2.zero, Quaternion.identity).GetComponent<Popup_Privacy>().SetCloseCallBack(ButtonsIn);
            else
                ButtonsIn();
        }
    }

    /// <summary>
    ///     背景动画结束，显示按钮 
    /// </summary>
    void ButtonsIn()
    {
        // The CN version has no FB flow and shows only Play. Elsewhere, FB login state picks Play
        // with Logout, or Login with Guest.
        if (M_Functions.IsVersion_CN)
        {
            m_PlayButton.SetActive(true);
            if (M_Functions.TitleTime<1)//第一次按比例上移
                m_PlayButton.GetComponent<RectTransform>().anchoredPosition += Vector2.up * 120f * ((1f*Screen.width / Screen.height - 0.5625f) / (0.75f - 0.5625f));
        }
        else if (Glb<Aux_UnityAndroid>.Inst.isFBLoggedIn())  //已经登陆FB
        {
            m_PlayButton.SetActive(true);
            m_FbLogoutButton.SetActive(true);
        }
        else   //未登陆FB
        {
            m_FbLoginButton.SetActive(true);
            m_GuestButton.SetActive(true);
        }
    }
    void exInit()
    {
        if (M_GameData.getLastLevel() <= 1)
        {
            Glb<Aux_UnityAndroid>.Inst.umengPlayerLevel(1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isOpenPop && Input.GetKeyDown(KeyCode.Escape))  //按返回时计数
        {
            // Interstitial counting runs only while ads are enabled; the first press just counts.
            if (M_GameData.GetIsPlayAds())//2个不同的插屏广告不能连续展示，第二个广告页面不需要展示拉
            {
                EscapeTime++;
                if (EscapeTime > 1)
                {
                    Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
                    Glb<Aux_UnityAndroid>.Inst.showAdInter(M_Functions.Event_Count_AdsShow_Inter_TitleESC,"main");
                    EscapeTime = 0;
                }
            }

            // Both versions open the same exit popup, one from each branch. The popup holds a
            // reference to this object.
            if (!M_Functions.IsVersion_CN)
                Instantiate(ExitApp, Vector2.zero, Quaternion.identity).GetComponent<ExitAppManager>().m_title = this;
            isOpenPop = true;  //将弹窗设置为活动
            // The self-shown ad flag is consumed here, so the quit-after-ad event is logged once
            // per ad.
            if (M_Functions.isAdsSelfShow)
            {
                M_Functions.isAdsSelfShow = false; 
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_QuitGameAfterAdsSelf);  //25 自插页面显示后弹出退出页面
            }

            if(M_Functions.IsVersion_CN)
            {
                Instantiate(ExitApp, Vector2.zero, Quaternion.identity).GetComponent<ExitAppManager>().m_title = this;
                isOpenPop = true;
            }

        }
    }

    /// <summary>
    /// Routes every title button to OnButtonClick, which tells them apart by object identity.
    /// </summary>
    private void addListener(GameObject m_obj)
    {
        EventTriggerListener eventListener = EventTriggerListener.Get(m_obj);
        eventListener.onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == m_PlayButton)
        {
            loadLevel();
            isEnd = true;
            Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_Haha.loaded);
        }
        else if (go == m_FbLoginButton)
        {
            // Login and logout share one lock key, so any FB click within 0.6 s of another is
            // dropped.
            if (Common_Expand.isTimeLock("FBButtonClick", 0.6f))
                return;//防止快速点击登陆按钮
            isWaitingLogin = true;
            Glb<Aux_UnityAndroid>.Inst.FBLogin(this);
            ShowToast("Please wait to login!", 5f);
            // If no real result arrives, this reports failure after 5 s. If the result came first,
            // isWaitingLogin is already false and this call does nothing.
            Common_Expand.delayCall(this, () => { FBLoginFinishListener(false); }, 5f);
        }
        else if (go == m_GuestButton)
        {
            loadLevel();
            isEnd = true;
        }
        else if (go == m_FbLogoutButton)
        {
            if (Common_Expand.isTimeLock("FBButtonClick", 0.6f))
                return;

            Glb<Aux_UnityAndroid>.Inst.FBLogOut(this);
            // Restores the Login and Guest buttons and clears the cached head image and stored FB
            // ID.
            HideFBButton(false);
            Glb<Aux_UnityAndroid>.Inst.m_HeadSprite = null;
            M_GameData.SetFBID(string.Empty);//防止云端数据变化
            Common_Expand.delayCall(this, () => { ShowToast("Logout successed!", 1.2f); }, 0.2f);
        }
    }

    private void loadLevel()
    {
        GameObject loading = Instantiate(LoadingCanvas, Vector2.zero, Quaternion.identity);
        // The loading canvas gets a reference back to this object. TitleTime counts title exits,
        // which changes Start's layout on later visits.
        loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingTitle,M_Functions.RandomLoading);
        loading.GetComponent<LoadingManager>().m_titleManager = this;
        M_Functions.TitleTime++;
    }
    public void LoadLevelScene()
    {
        StartCoroutine(loadSence());
    }
    /// <summary>
    /// 协同加载场景  异步加载场景 
    /// </summary>
    /// <returns></returns>
    IEnumerator loadSence()
    {
        // A player whose last level is 1 goes straight into LevelScene; everyone else goes to the
        // map scene.
        if(M_GameData.getLastLevel() == 1)
            async = Application.LoadLevelAsync("LevelScene");
        else
            async = Application.LoadLevelAsync("MapSence");
        yield return async;
    }

    /// <summary>
    /// FB登陆状态的监听
    /// </summary>
    public void FBLoginFinishListener(bool isSuccess)
    {
        if (!isWaitingLogin)
            return;
        isWaitingLogin = false;
        if (isSuccess)
        {
            HideFBButton(true);
            ShowToast("Login successed!\r\nThen checking the data...", 3f);
        }
        else
        {
            ShowToast("Login failed!\r\nTry again later.", 1f);
        }
    }
    /// <summary>
    /// true shows Play and Logout and starts the server data check; false goes back to Login and
    /// Guest. Newly shown buttons fade in over 0.6 s.
    /// </summary>
    public void HideFBButton(bool isHide=true)
    {
        if (isHide)
        {
            m_FbLoginButton.SetActive(false);
            m_GuestButton.SetActive(false);
            m_PlayButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_PlayButton,0f,0.6f,Ease.Linear);
            m_FbLogoutButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_FbLogoutButton, 0f, 0.6f, Ease.Linear);
            // The server decides one of three paths: wipe local data and start fresh, keep local
            // data under this FB ID, or open the sync popup so the player can choose.
            FENNERAServerHelper.Instance.CheckPlayerDataFromServerWhileLogin(result => {
                switch (result)
                {
                    case DataExecuteType.StartANewGame:
                        ShowToast("Data ready!\r\nYou will start a new game!");
                        StartANewGame();
                        break;
                    case DataExecuteType.KeyCurrentData:
                        M_GameData.PlayerFBID = M_GameData.GetFBID();
                        ShowToast("Data ready!\r\nYou can save your progress now!");
                        break;
                    case DataExecuteType.SyncServerData:
                        Instantiate(PopupSync);
                        break;
                }
            });
        }
        else
        {
            m_FbLoginButton.SetActive(true);
            m_GuestButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_FbLoginButton, 0f, 0.6f, Ease.Linear);
            MyDotweenAdd.FadeFrom(m_GuestButton, 0f, 0.6f, Ease.Linear);
            m_PlayButton.SetActive(false);
            m_FbLogoutButton.SetActive(false);
        }
    }
    /// <summary>
    /// One toast instance is reused. It is recreated only if missing or destroyed, so new text
    /// replaces the old message.
    /// </summary>
    private void ShowToast(string text,float timeStay=1.2f)
    {
        if (_toast == null)
            _toast = Instantiate(m_toast, Vector2.zero, Quaternion.identity);
        _toast.GetComponent<GameToast>().SetText(text,timeStay);

    }
    /// <summary>
    /// Wipes all PlayerPrefs but keeps the FB ID and VIP state. Subscribed or cancelled VIPs stay
    /// ad-free. Privacy is marked accepted so the popup does not show again.
    /// </summary>
    private void StartANewGame()
    {
        string FBID = M_GameData.GetFBID();
        VIPState vipState = M_GameData.GetVIPState();

        PlayerPrefs.DeleteAll();

        M_GameData.SetFBID(FBID);
        M_GameData.PlayerFBID = FBID;
        M_GameData.SetVIPState(vipState);
        if(vipState==VIPState.Subscribe||vipState== VIPState.Cancelled_Subscription)
        M_GameData.SetIsPlayAds(false);
        M_GameData.IsPrivacyProvided = true;
    }
    private static bool _isOpenGame = true;
}
