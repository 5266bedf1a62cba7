/*
 * Drives the pre-level popup for one level. InitLevel has to be called first: it stores the level,
 * finds the child buttons and wires their clicks, and themes the panel by indexing two-entry
 * arrays with 0 for a normal level and 1 for a hard one. A free-booster gift can then appear,
 * limited by a remaining count and a cooldown read from M_GameData. Watching a rewarded video
 * opens the gift, which marks one or two of boosters 1 to 3 in M_GameData.m_PreItemUse. Play or
 * Close spawns a loading canvas that keeps a reference to this popup, and LoadLevelScene and
 * getProgress start and report the asynchronous scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonCode;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

//Popup上的各种按钮功能选项
public class PopupManager : MonoBehaviour
{
    #region Init
    GameObject Button_Close;      //关闭按钮
    GameObject Button_Play;       //进入按钮
    Transform Part_Level;   //弹出框左半部分
	Transform m_transform;

    [SerializeField]
    Text Text_CDTime;
    [SerializeField]
    Text Text_GiftCount;
    [SerializeField]
    Text Text_Play;
    [SerializeField]
    Text Text_Describe;

    int m_level;

	[SerializeField]
	Image _titleBg_B;
    AsyncOperation async;

    [SerializeField]
    private GameObject GetMore;

    [SerializeField]
    private GameObject _imgNoGift;
    [SerializeField]
    private SkeletonAnimation _aniGift;
    [SerializeField]
    private Image _buttonClose;
    [SerializeField]
    private Image[] _titleBgs;
    [SerializeField]
    private Image[] _preitems;
    [SerializeField]
    private Text[] _textLevel;

    [SerializeField]
    private Sprite[] _titleBg_BSprs;
    [SerializeField]
    private Sprite[] _preItemSprs;
    [SerializeField]
    private Sprite[] _buttonPlaySprs;

    [SerializeField]
    private GameObject Timer;

    #endregion

    #region Plan
    [SerializeField]
    private GameObject NoNetwork;

    /// <summary>
    /// Passed unchanged to LoadingManager.startLoading in loadLevel.
    /// </summary>
    int collegeSkillIndex = M_Functions.RandomLoading;

    [SerializeField]
    private GameObject HardImages;

    [SerializeField]
    private Image Light;
    [SerializeField]
    private Image xvLight;
    [SerializeField]
    private RectTransform CDBar;

    [SerializeField]
    private GameObject _guideCanvas;


    //HardLevel is 1
    //NormalLevel is 0
    private Color32[] textDescribeColor = {new Color32(88, 217, 10, 255),
                                          new Color32(86, 50, 29, 255)};

    private Color32[] lightColor = {new Color32(222, 255, 159, 255),
                                   new Color32(253, 255, 81, 255)};

    private Color32[] xvLightColor = {new Color32(142, 255, 41, 255),
                                     new Color32(255, 252, 2, 255)};

    private Color32[] playTextOutlineColor = { new Color32(174, 13, 56, 128),
                                              new Color32(4, 172, 45, 128)};
    /// <summary>
    /// Working copy of CDBar.sizeDelta. Because Vector2 is a struct, refreshCDTime edits this copy
    /// and then assigns it back.
    /// </summary>
    private Vector2 SizeCDBar = Vector2.zero;

    /// <summary>
    /// Boosters left to claim. InitLevelInfo reloads it from M_GameData, and it resets to 3 when
    /// the cooldown ends.
    /// </summary>
    private int GiftCount = 3;
    /// <summary>
    /// Horizontal gap between revealed booster icons, used by openGift's layout arithmetic.
    /// </summary>
    [SerializeField]
    private float _preItemLayoutDis = 360;

    /// <summary>
    /// Selects the scene in loadSence: true loads Scenes_LevelOut, false loads Scenes_LevelReplay.
    /// Only the Close button in the replay scene sets it.
    /// </summary>
    private bool isFailQuit;

    #endregion

    #region StartMethod
    void Awake()
    {
        // Sets up the localized texts and hides every booster icon, so none shows until openGift
        // reveals the chosen ones.
        Common_Expand.SetFont(this);

        Text_Play.text = LanguageManager.GetInstance().GetGameText(LanguageText.Level_Start);
        Text_Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.FreeBoosters);
        for (int i = 0; i < _preitems.Length; i++)
        {
            _preitems[i].gameObject.SetActive(false);
        }
    }
    // Use this for initialization
    void Start()
    {
        // If InitLevel runs in the same frame the popup is instantiated, Start runs after it, so
        // this receives the fresh array created in initCanvas.
        Common_Expand.init(M_GameData.m_PreItemUse, false);
        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PreStartLevel);
    }

    #endregion

    #region Method
    static System.Action zz;
    event System.Action xx;
    public void InitLevel(int n)
    {
        m_level = n;

        // A level counts as hard only outside an activity, or inside activity index 3. Any other
        // activity forces the normal theme.
        bool isHardLevel = false;
        if (!M_GameData.GetIsInActivity())
        {
            isHardLevel = Common_Expand.isHardLevel(m_level);
        }
        else
        {
            if (M_GameData.GetActivityIndex() == 3)
            {
                isHardLevel = Common_Expand.isHardLevel(m_level);
            }
        }
        // Static flag read elsewhere. The Close button clears it back to false.
        M_Functions.isHardLevel = isHardLevel;

        // Converts the flag to 0 or 1 for the array lookups below, so every themed array needs an
        // entry at both indices.
        int isHardLevelOrNormalLevel = M_Functions.BoolToInt(isHardLevel);

        initCanvas();

        if (isHardLevel)
        {
            // Hard levels show the extra hard artwork and hide all normal title backgrounds.
            HardImages.SetActive(true);

            for (int i = 0, length = _titleBgs.Length; i < length; i++)
            {
                _titleBgs[i].gameObject.SetActive(false);
            }
        }

        // Only one of the two level labels is visible, and only that one gets its text set below.
        _textLevel[isHardLevelOrNormalLevel].gameObject.SetActive(true);
        _textLevel[1 - isHardLevelOrNormalLevel].gameObject.SetActive(false);

        Text_Describe.color = textDescribeColor[isHardLevelOrNormalLevel];
        Light.color = lightColor[isHardLevelOrNormalLevel];
        xvLight.color = xvLightColor[isHardLevelOrNormalLevel];

        Text_Play.GetComponent<CustomOutline>().effectColor = playTextOutlineColor[isHardLevelOrNormalLevel];

        _titleBg_B.sprite = _titleBg_BSprs[isHardLevelOrNormalLevel];

        _textLevel[isHardLevelOrNormalLevel].text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + m_level;

        Button_Play.GetComponent<Image>().sprite = _buttonPlaySprs[isHardLevelOrNormalLevel];

        InitLevelInfo();

        // Plays the entrance on the outer "Scaler" child. initCanvas works on the nested
        // Scaler/Scaler node.
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);
    }

    void initCanvas()
    {
        // Must run before anything touches Button_Close, Button_Play or Part_Level, because those
        // fields are only filled here.
        m_transform = transform.Find("Scaler").Find("Scaler");
        Part_Level = m_transform.Find("Background_Level");

        Button_Close = Part_Level.Find("Button_Close").gameObject;
        Button_Play = Part_Level.Find("Play").gameObject;

        addListener(Button_Close);
        addListener(Button_Play);

        // On the first gift at the gift level, both buttons stay hidden for 1.2 seconds so the
        // gift animation plays before the player can leave.
        if (M_GameData.rwIsFirstGift && m_level == Vals.Inst._giftAdsLevel)
        {
            Button_Close.SetActive(false);
            Button_Play.SetActive(false);
            Common_Expand.delayCall(this, delegate
            {
                Button_Close.SetActive(true);
                Button_Play.SetActive(true);
            }, 1.2f);
        }

        // Stars above the earned count are switched off. For example, n = 1 disables Star3 and
        // Star2 and keeps Star1.
        int n = M_GameData.getLevelStar(m_level);
        Transform lightStar = Part_Level.Find("Stars_lighting");
        if (n < 3)
        {
            lightStar.Find("Star3").GetComponent<Image>().enabled = false;
        }
        if (n < 2)
        {
            lightStar.Find("Star2").GetComponent<Image>().enabled = false;
        }
        if (n < 1)
        {
            lightStar.Find("Star1").GetComponent<Image>().enabled = false;
        }
        // Clears all booster choices for this attempt. openGift only sets indices 1 to 3.
        M_GameData.m_PreItemUse = new bool[4];
    }

    void InitLevelInfo()
    {
        // Below the gift level the gift is hidden and no count, cooldown or timer is set up.
        if (m_level < Vals.Inst._giftAdsLevel)
        {
            _aniGift.gameObject.SetActive(false);
            return;
        }

        Debug.Log("show gift");
        _imgNoGift.SetActive(false);
        _aniGift.gameObject.SetActive(false);

        GiftCount = M_GameData.GetPreGiftAdsCount();

        // Remaining cooldown in seconds. refreshCDTime counts it down once per second.
        CDTime = M_GameData.GetRewardAdsCDTime(AdsCDType.Ads_PreGift);
        SizeCDBar = CDBar.sizeDelta;

        // With no gifts left, a cooldown under 3 seconds is treated as finished and refills to 3.
        // Otherwise the countdown timer is shown.
        if (GiftCount < 1)
        {
            if (CDTime < 3)
            {
                M_GameData.ResetPreGiftAdsCount();
                GiftCount = 3;
            }
            else
            {
                Timer.SetActive(true);
                refreshCDTime();
            }
        }
        else
        {
            // When gifts remain, an analytics event is only recorded if a rewarded video is
            // available, split by replay scene versus map.
            if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true))
            {
                if (Application.loadedLevelName == Config.Scenes_LevelReplay)
                {
                    Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_PreGift_Replay);
                }
                else
                {
                    Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_PreGift);
                }
            }
        }

        Text_GiftCount.text = "x" + GiftCount;

        // Delays the gift entrance by 0.4 seconds until after the popup's move-in starts.
        Common_Expand.delayCall(this, showGift, 0.4f);
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // Once Close or Play has succeeded, every later click is ignored, so the exit cannot run
        // twice.
        if (isEnd)
            return;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

        if (go == Button_Close)
        {
            isEnd = true;
            M_Functions.isHardLevel = false;

            UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
            exitGift();

            // Closing in the replay scene does not return to a map. It sets isFailQuit, so
            // loadSence goes to Scenes_LevelOut.
            if (Application.loadedLevelName == Config.Scenes_LevelReplay)
            {
                isFailQuit = true;
                loadLevel();
            }
        }
        else if (go == Button_Play)
        {
            // Hearts are refreshed before checking, so a life regained over time counts for this
            // check.
            M_GameData.UpdateHeart();
            if (M_GameData.getHeart() > 0 || M_GameData.IsLifeUnlimited())
            {
                M_GameData.setMapLevel(m_level);
                Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Start);
                loadLevel();

                // The activity-energy bookkeeping runs only for a level at or beyond the last
                // level, or in test mode, and under the same activity condition as the hard-level
                // check.
                if (M_GameData.getMapLevel(false) >= M_GameData.getLastLevel() || M_Functions.IsTestMod)
                {
                    if (!M_GameData.GetIsInActivity() || M_GameData.GetActivityIndex() == 3)
                    {
                        if (M_GameData.GetIsInActivityEnergy())
                        {
                            //胜利
                            if(M_GameData.GetActivityEnergyIndex() == 0)
                            {
                                M_GameData.SetIsOpenActvivtyEnergyPopup(false);
                            }
                            //一笔胜利
                            else if(M_GameData.GetActivityEnergyIndex() == 1)
                            {
                                M_GameData.SetIsOpenActvivtyEnergyPopup(true);
                                // Copies the current one-win level into the "before" slot and
                                // zeroes the current one. Index 2 copies without zeroing.
                                int levelCur = M_GameData.GetActivityEnergyOneWinCurLv();
                                M_GameData.SetActivityEnergyOneWinBefLv(levelCur);
                                M_GameData.SetActivityEnergyOneWinCurLv(0);
                            }
                            //过关
                            else if(M_GameData.GetActivityEnergyIndex() == 2)
                            {
                                M_GameData.SetIsOpenActvivtyEnergyPopup(true);
                                int levelCur = M_GameData.GetActivityEnergyTotalWinCurLv();
                                M_GameData.SetActivityEnergyTotalWinBefLv(levelCur);
                            }
                        }                  
                    }
                }
                isEnd = true;
                UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
                exitGift();
            }
            else
            {
                // With no hearts and no unlimited life, the popup stays open and the get-more
                // dialog is spawned instead.
                Instantiate(GetMore, Vector2.zero, Quaternion.identity);
            }
            // Runs for every Play press, whether or not the level actually starts.
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false);
        }
    }

    void loadLevel()
    {
        // The loading canvas prefab comes from the gameplay singleton in the replay scene, and
        // from the map source otherwise.
        GameObject canvas = null;
        if (Application.loadedLevelName == Config.Scenes_LevelReplay)
        {
            canvas = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        }
        else
        {
            canvas = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        }

        canvas.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromMap, collegeSkillIndex);
        // Gives the loading canvas a reference to this popup, so it can reach LoadLevelScene and
        // getProgress.
        canvas.GetComponent<LoadingManager>().m_popupManager = this;
    }

    public void LoadLevelScene()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        // Kills all running tweens before the scene switch.
        DOTween.KillAll();
        // Seeds Unity's random generator with the current second, a value from 0 to 59.
        UnityEngine.Random.InitState(DateTime.Now.Second);
        if (isFailQuit)
        {
            async = Application.LoadLevelAsync(Config.Scenes_LevelOut);
        }
        else
        {
            async = Application.LoadLevelAsync(Config.Scenes_LevelReplay);
        }
        yield return async;
    }

    public int getProgress()
    {
        int n = 0;
        // Returns 0 until loadSence has created the operation. Otherwise it truncates progress to
        // a percent, for example 0.9 becomes 90.
        if (async != null)
        {
            n = (int)(async.progress * 100);
        }
        return n;
    }
    #endregion

    /// <summary>
    /// Set by a successful Close or Play, and checked by both button handlers.
    /// </summary>
    private bool isEnd = false;

    /// <summary>
    /// Ensures the ad-reward callback opens the gift at most once, even if it fires more than once.
    /// </summary>
    private bool isGiftOpened;

    #region ui_button

    [SerializeField]
    Image noNetCutain;
    [SerializeField]
    SkeletonAnimation m_NoNetAnimation;
    public void ui_btnGift()
    {
        if (isEnd)
        {
            return;
        }
        // In the Windows editor the gift opens directly, then the code continues into the checks
        // below.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            openGift();
        }

        // _isGiftReady only becomes true after the gift idle animation starts with gifts left, or
        // after the cooldown ends.
        if (!_isGiftReady)
        {
            return;
        }
        if (Common_Expand.isTimeLock("ads", 0.6f))
        {
            return;
        }

        // Offline: shows the no-network overlay, fades the curtain to 0.45 over 0.4 seconds and
        // back after 1.6 seconds, and hides the overlay when its one-shot Spine animation
        // completes.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_PreGift_AdsNoNet);
            NoNetwork.SetActive(true);
            noNetCutain.DOFade(0.45f, 0.4f);
            Common_Expand.delayCall(this, delegate
            {
                noNetCutain.DOFade(0, 0.4f);
            }, 1.6f);
            m_NoNetAnimation.state.SetAnimation(0, "animation", false).Complete += delegate (TrackEntry te)
            {
                NoNetwork.SetActive(false);
            };
            return;
        }

        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_ClickLevelPack);

        // Reward callback passed to showAdVideo. It opens the gift 0.2 seconds later, guarded by
        // isGiftOpened.
        System.Action a = delegate ()
        {
            if (isGiftOpened)
            {
                return;
            }
            isGiftOpened = true;
            Common_Expand.delayCall(this, openGift, 0.2f);
        };


        // With no video ready, or in the editor, the same overlay plays with a 1.3 second
        // fade-back, and no ad is shown.
        if (Application.platform == RuntimePlatform.WindowsEditor || (!Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true)))
        {
            if (Application.loadedLevelName == Config.Scenes_LevelReplay)
            {
                Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_PreGift_AdsNoReady_Replay);
            }
            else
            {
                Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_PreGift_AdsNoReady);
            }
            NoNetwork.SetActive(true);
            noNetCutain.DOFade(0.45f, 0.4f);
            Common_Expand.delayCall(this, delegate
            {
                noNetCutain.DOFade(0, 0.4f);
            }, 1.3f);
            m_NoNetAnimation.state.SetAnimation(0, "animation", false).Complete += delegate (TrackEntry te)
            {
                NoNetwork.SetActive(false);
            };
            return;
        }
        if (Application.loadedLevelName == Config.Scenes_LevelReplay)
        {
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_PreGift_AdsReady_Replay);
            Glb<Aux_UnityAndroid>.Inst.showAdVideo(M_Functions.Event_Count_AdsShow_Video_PreGift_Replay, null, a);
        }
        else
        {
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_PreGift_AdsReady);

            Glb<Aux_UnityAndroid>.Inst.showAdVideo(M_Functions.Event_Count_AdsShow_Video_PreGift, null, a);
        }
    }
    #endregion

    #region Gift
    /// <summary>
    /// Gates ui_btnGift. openGift clears it, so the gift cannot be claimed twice while its
    /// animation runs.
    /// </summary>
    private bool _isGiftReady;

    /// <summary>
    /// Seconds of gift cooldown left, read in InitLevelInfo and decremented in refreshCDTime.
    /// </summary>
    private int CDTime;

    private void showGift()
    {
        _aniGift.gameObject.SetActive(true);
        Text_GiftCount.DOFade(1, 0.3f).SetEase(Ease.InCirc);
        // Runs when a track entry completes. It compares the entry's string form with "RC3" to
        // choose the looping idle, "XH3" or "XH" on track 1, and only then marks the gift ready if
        // any gifts remain.
        Spine.AnimationState.TrackEntryDelegate a = delegate (TrackEntry t1)
        {
            if (t1.ToString() == "RC3")
            {
                _aniGift.state.SetAnimation(1, "XH3", true);
            }
            else
            {
                _aniGift.state.SetAnimation(1, "XH", true);
            }
            _isGiftReady = GiftCount > 0;
        };
        // The first gift plays "RC2" frozen at time scale 0 for 0.2 seconds, then plays normally.
        if (M_GameData.rwIsFirstGift)
        {
            _aniGift.state.SetAnimation(0, "RC2", false).Complete += a;
            _aniGift.state.TimeScale = 0;
            Common_Expand.delayCall(this, delegate
            {
                _aniGift.state.TimeScale = 1;
            }, 0.2f);
        }
        else
        {
            if (GiftCount < 1)
            {
                _aniGift.state.SetAnimation(0, "RC3", false).Complete += a;
            }
            else
            {
                // With gifts left, no entrance is queued here. The handler is attached to the
                // whole animation state, so any entry completing on it triggers the idle and
                // readiness.
                _aniGift.state.Complete += a;
            }
        }

        // The booster-ads guide is spawned once. The flag is saved only in the guide's completion
        // callback.
        if (!M_GameData.HasGiftAdsGuided)
        {
            M_GuideInfo _guideInfo = new M_GuideInfo();
            _guideInfo.GuideText = LanguageManager.GetInstance().GetGameText(LanguageText.Guide_Booster_Ads);
            Instantiate(_guideCanvas, Vector2.zero, Quaternion.identity).GetComponent<GuideManager_Map>().InitGuideCanvas(_guideInfo, delegate
            {
                M_GameData.HasGiftAdsGuided = true;
            });
        }
    }

    private void refreshCDTime()
    {
        Text_CDTime.text = M_Functions.IntToTimeType_Hour(CDTime);

        // Bar width grows from 35 to 944 as the cooldown runs out. With half the cooldown left,
        // for example, width = 35 + 0.5 × 909 = 489.5.
        SizeCDBar.x = 35f + (1 - CDTime * 1.0f / M_Functions.AdsCDTimeInSeconds) * 909f;
        CDBar.sizeDelta = SizeCDBar;

        // Re-schedules itself every second, so exactly one timer chain runs from InitLevelInfo.
        Common_Expand.delayCall(this, delegate
        {
            CDTime--;
            // When the cooldown expires, the count refills to 3, the gift becomes claimable, and
            // the timer fades out over 0.2 seconds before it is deactivated.
            if (CDTime < 1)
            {
                M_GameData.ResetPreGiftAdsCount();
                GiftCount = 3;
                _isGiftReady = true;
                Text_GiftCount.text = "x" + GiftCount;
                MyDotweenAdd.FadeTo(Timer, 0, 0.2f, Ease.Linear, null);
                Common_Expand.delayCall(this, delegate
                {
                    Timer.SetActive(false);
                }, 0.2f);
            }
            else
            {
                refreshCDTime();
            }
        }, 1);
    }

    private void openGift()
    {
        _isGiftReady = false;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._GetItemReward.loaded);

        System.Action a = delegate ()
        {
            _aniGift.gameObject.SetActive(false);
            
            List<int> randGetList = new List<int>() { 1,2,3};
            List<int> retList = new List<int>(4);
            // Range with int arguments excludes the maximum, so i is 1 or 2, and that many
            // distinct ids are drawn from 1 to 3.
            int i = UnityEngine.Random.Range(1, 3);
            for(int j = 0; j < i; j++)
            {
                int id = Common_Expand.randGet(randGetList);
                randGetList.Remove(id);
                // Booster ids index m_PreItemUse directly, so they must stay below its length of
                // 4.
                M_GameData.m_PreItemUse[id] = true;
                retList.Add(id);
            }
            Vector3 pos = Vector3.zero;
            // Sets the starting x so the icons sit around 0. One icon starts at 0. Two icons start
            // at -360 + 180 = -180 with the default gap.
            if(i % 2 == 1)
            {
                pos.x = -_preItemLayoutDis * (i /2);
            }
            else
            {
                pos.x = -_preItemLayoutDis * (i / 2) + _preItemLayoutDis * 0.5f;
            }
            for(int j = 0; j < i; j++)
            {
                Image preItem = _preitems[j];
                preItem.gameObject.SetActive(true);
                // _preItemSprs is indexed by booster id, so it needs at least 4 sprites, and
                // _preitems needs at least 2 icons.
                preItem.sprite = _preItemSprs[retList[j]];
                preItem.SetNativeSize();
                // Adds gap × j, so with two icons and a 360 gap the positions are -180 and then
                // 180.
                pos.x += _preItemLayoutDis * j;
                // Booster 3 is drawn 25 units lower than the others.
                if(retList[j] == 3)
                {
                    preItem.transform.localPosition = pos - Vector3.up * 25;
                }
                else
                {
                    preItem.transform.localPosition = pos;
                }
            }
        };

        // After the first opening, later gifts skip the frozen "RC2" entrance in showGift.
        if (M_GameData.rwIsFirstGift)
        {
            M_GameData.rwIsFirstGift = false;
        }
        _aniGift.state.SetAnimation(2, "TC2", false);
        Text_GiftCount.DOFade(0, 0.3f);
        // Waits 0.3 seconds for the count to fade out and the opening animation to start before
        // the boosters are revealed.
        Common_Expand.delayCall(this, a, 0.3f);
    }

    private void exitGift()
    {
        // Plays the exit animation on track 2. A second call replays it but does not restart the
        // fade coroutine or the text fade.
        _aniGift.state.SetAnimation(2, "TC", false);
        if(this._coGiftColor != null)
        {
            return;
        }
        StartCoroutine(_coGiftColor = coGiftColor());
        Text_GiftCount.DOFade(0, 0.5f);
    }

    private IEnumerator _coGiftColor;
    IEnumerator coGiftColor()
    {
        // Copies the popup CanvasGroup's alpha onto the Spine skeleton every frame, so the gift
        // fades along with the UI. The loop stops once either object is destroyed.
        CanvasGroup m_canvasGroup = transform.Find("Scaler").GetComponent<CanvasGroup>();
        if (m_canvasGroup == null)
        {
            yield break;
        }
        while (true)
        {
            if(m_canvasGroup == null || _aniGift == null)
            {
                yield break;
            }
            _aniGift.Skeleton.a = m_canvasGroup.alpha;
            yield return null;
        }
    }
    #endregion
}
