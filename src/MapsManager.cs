/*
 * Runs a chapter map screen of 30 levels. initBtnLevels builds ten randomly ordered cloud slices
 * plus an end panel, hangs three level buttons on each slice and parks a step marker on the
 * current level. Start then walks a chain of popups in which each handler calls the next: daily
 * bonus, tasks, offers and two activities, ending in opening the next level or placing gold
 * chests. Coroutines animate the step, a joker character and flying coins. LateUpdate turns the
 * scroll offset into each slice's position, scale and curtain alpha. Holding a drag at either end
 * loads another chapter through a loading canvas.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Other scripts reach this component through _inst, rChangeDis and rCloudsRoot. Awake overwrites
/// _inst each time an instance wakes, so the last one to wake is the one they see.
/// </summary>
public class MapsManager : MonoBehaviour
{
    public GameObject m_PopupCanvas;
    public GameObject m_Popup_Fabulous;
    public GameObject _packInMap;
    public GameObject Step;
    public GameObject SpecialOffer;
    private Vector3 stepPos = new Vector3(-137f, 112f);
    private GameObject m_loadingImg;

    /// <summary>
    /// Copied from M_GameData.getTurnNextLevel in Start. If it is still true after the step
    /// animation, StepToNextLevel opens the level popup and clears both this field and the saved
    /// flag. The task and golden-pig unlock branches clear it, so no popup follows them.
    /// </summary>
    private bool isTurnNext;
    private float waitToTurnNext = 5f;
    private int mapIndex;
    private int preLevelInMap;
    private GameObject m_CollegePickUI;
    private bool isWaitToUnlockMap;
    private bool isPopupOpened;

    // 地图.
    public static MapsManager _inst;

    [SerializeField]
    private Transform _glbScaleTrans;
    [SerializeField]
    private RectTransform _viewRootTrans;
    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private Transform _cloudsRootTrans;
    // 云的播放行, 影响第一个小关卡的位置.
    private static readonly int _cloudSegLen = 30;

    [SerializeField]
    private GameObject _btnLevelPfb;

    [SerializeField]
    private Map_GiftJoker _giftJoker;

    [SerializeField]
    private GameObject _goldChest;

    [SerializeField]
    private SkeletonAnimation _giftBoxAnim;
    
    [SerializeField]
    private GameObject _giftFlyGold;
    [SerializeField]
    private AnimationCurve _TaskIconIn;
    [SerializeField]
    private AnimationCurve _giftFlyGoldCurve;
    [SerializeField]
    private Vector3 _giftFlyGoldOffset;

    [SerializeField]
    private Graphic[] _bgList;

    // 最新玩家头像.
    [SerializeField]
    private Image m_HeadImg;

    [SerializeField]
    private Canvas[] _Curtain_Canvas;
    [SerializeField]
    private Graphic[] _CurtainList_BG;
    [SerializeField]
    private Graphic[] _curtainList;

    [SerializeField]
    private GameObject _taskPrefab;

    [SerializeField]
    private GameObject DailyBonus;

    // 展开缓动.
    [SerializeField]
    private AnimationCurve positionCurve;
    [SerializeField]
    private AnimationCurve scaleCurve;

    private int lastShowBtnIndex;

    [SerializeField]
    private GameObject[] panelPrafabs;
    [SerializeField]
    private GameObject panel_end;

    /// <summary>
    /// Holds the ten generated slices at indexes 0 to 9 with panel_end appended last, so
    /// panels[mapSliceCount] always refers to the end panel with its door and end cloud.
    /// initBtnLevels clears and refills the list.
    /// </summary>
    private List<GameObject> panels = new List<GameObject>();
    // 地图片段数量.
    private int mapSliceCount = 10;
    // 预留空间.
    private int offsetLength = 50;
    // 云距离间隔.
    private int spacing = 1100;
    // 章节背景.
    [SerializeField]
    private Transform[] mapBGs;
    private DG.Tweening.Tweener tweener;
    public Transform m_Cloud_Panel;
    public Transform m_Cloud_Pool;
    public int lastActivityLevel;

    [SerializeField]
    private AnimationCurve _colorCurve;
    /// <summary>
    /// One colour per curtain. LateUpdate rewrites only the alpha of each entry from _colorCurve
    /// and then assigns the whole struct back, because Color is a value type.
    /// </summary>
    private Color[] _color = { Color.white, Color.white, Color.white };
    private TaskManager m_taskManager;
    /// <summary>
    /// These flags are set by UpdateActivity during Start and read later by VIPPopupShowEnd, which
    /// clears the two popup flags once it acts on them. The rank flag is passed to ShowActivityRank
    /// on every call and is not cleared here.
    /// </summary>
    private bool isNeedOpenActivityPopup;
    private bool isNeedOpenChallengeEndActivityPopup;
    private bool isNeedOpenChallengeRank;

    [SerializeField]
    private GameObject _loadBar_Go;
    [SerializeField]
    private RectTransform _loadBar_Image;
    /// <summary>
    /// Widths of the load bar image. The bar grows linearly from 200 to 630 over _barFillTime
    /// seconds of edge dragging, and reaching 630 triggers the chapter change.
    /// </summary>
    private float _barStart = 200f;
    private float _barEnd = 630f;
    private float _barFillTime = 0.8f;

    /// <summary>
    /// Guard set while OpenNextLevel and StepToNextLevel run. It blocks a second OpenNextLevel,
    /// level clicks and drag handling, and TryStepToNextLevel uses it to restart the step animation
    /// after a popup.
    /// </summary>
    public bool isGoingNextLevel;
    public bool isTaskOpen;

    [SerializeField]
    private GameObject backGround;
    [SerializeField]
    private Image headFrameBig;
    [SerializeField]
    private Image headFrameSmall;
    [SerializeField]
    private Sprite[] headFrameSprite;

    // 跳隔缓动.
    [SerializeField]
    private AnimationCurve _jumpCurve;

    // 最后开宝箱门环转动.
    [SerializeField]
    private Transform _doorRing;
    [SerializeField]
    private SkeletonAnimation _fingerAmin;

    /// <summary>
    /// Whole slice index and leftover distance of the current scroll, recomputed every LateUpdate.
    /// </summary>
    private int currentMap;
    private float currentValue;

    private Color m_PositiveColor_star = new Color(1f, 1f, 1f, 1f);
    private Color m_NegativeCilor_star = new Color(55f / 255, 37f / 255, 191f / 255, 122f / 255);
    private Color m_PositiveColor_image = new Color(181f / 255, 16f / 255, 211f / 255, 255f / 255);
    private Color m_PositiveColor_text = new Color(192f / 255, 255f / 255, 0f / 255, 255f / 255);
    private Color m_NegativeColor_image = new Color(21f / 255, 153f / 255, 181f / 255, 178.5f / 255);
    private Color m_NegativeColor_text = new Color(129f / 255, 204f / 255, 184f / 255, 178.5f / 255);

    private GameObject GoldPigIcon;
    private GameObject Task_Icon;

    [SerializeField]
    private AnimationCurve _taskMoveCurve;
    [SerializeField]
    private AnimationCurve _taskScaleCurve;

    private Sprite _newSprite;
    /// <summary>
    /// Parallel lists: the pack object at index i belongs to the ad ID at the same index, and
    /// TryStepToNextLevel removes both entries together.
    /// </summary>
    private ArrayList m_PackGameObjects = new ArrayList();
    private ArrayList m_PackAdsID = new ArrayList();

    [SerializeField]
    private GameObject ScreenShot;

    private RectTransform _viewRectTrans;
    private AdsGiftPack resGift;
    /// <summary>
    /// While true, OnButtonClick ignores input and StepToNextLevel leaves vertical scrolling off
    /// when it finishes.
    /// </summary>
    private bool isMapLock2;
    /// <summary>
    /// True during coGiftJoker's jumps. Level clicks and all drag handlers are ignored meanwhile.
    /// </summary>
    private bool _isJokerAni;
    private GameObject m_packGo;
    private float _distanceChange;
    /// <summary>
    /// Set by onScrollDragStart and cleared by onScrollDragEnd. Level clicks are ignored while it
    /// is set, and drag or drag-end events without a preceding start are dropped.
    /// </summary>
    private bool _inDraging;
    /// <summary>
    /// Seconds accumulated while dragging at a chapter edge. It is reset on drag start, on drag end
    /// and whenever the drag leaves the edge zone.
    /// </summary>
    private float _loadTime;
    private float _currentBar;
    /// <summary>
    /// Latch that stops ChangeMap from spawning a second loading canvas. Nothing in this class sets
    /// it back to false.
    /// </summary>
    private bool isLoading;
    private AsyncOperation async;
    /// <summary>
    /// Delay before the special offer popup. TaskShowEnd sets it to 0 when the task popup path is
    /// taken.
    /// </summary>
    private float VIPdelay = 0.5f;
    private List<GameObject> _lockClouds = new List<GameObject>(16);
    /// <summary>
    /// Number of drag events to drop after a drag begins. onScrollDragStart resets it to 1.
    /// </summary>
    private int _skipFrame = 1;
    /// <summary>
    /// Sentinel meaning no scroll position has been sampled yet. LateUpdate stores the first real
    /// position instead of computing a delta against this value.
    /// </summary>
    private float defalutY = 10000.01f;
    private float lastScrollY = 10000.01f;
    /// <summary>
    /// Set to 1 when the last frame's scroll lowered anchoredPosition.y and to -1 when it raised
    /// it. The value is passed to InitMapItems for each newly spawned mid item.
    /// </summary>
    private int direction = 1;

    /// <summary>
    /// _inst is set in Awake, so the static accessors already work when other scripts run their
    /// Start methods.
    /// </summary>
    void Awake()
    {
        _inst = this;

        lastShowBtnIndex = Vals.Inst._totalLevelCount;
        // Initial joker sorting order. For example, with 300 total levels, (300 / 30 + 1) << 1 =
        // 22, plus 2 gives 24. showJoker and the jump coroutines later replace it with a value
        // tied to the cloud the joker stands on.
        _giftJoker.GetComponent<MeshRenderer>().sortingOrder = ((Vals.Inst._totalLevelCount / _cloudSegLen + 1) << 1) + 2;
        _giftJoker.gameObject.SetActive(false);

        var uAndroid = Glb<Aux_UnityAndroid>.Inst;

		Vals._menuClickTimes = 0; //防止玩家匿名状态卡死

        // The flag is cleared on first use, so the analytics count is sent only once per setting
        // of the flag.
        if (M_Functions.isAdsSelfShow)//只执行一次
        {
            M_Functions.isAdsSelfShow = false;
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PlayGameAfterAdsSelf);
        }

        this.delayCall(() =>
        {
            M_Functions.isHardLevel = false;
        }, 0.01f);

        StartCoroutine(refreshSprites());
    }

    /// <summary>
    /// Waits for the end of the first frame, then swaps every Image under backGround for the group
    /// variant Map_Sources returns. Images whose lookup returns null keep their sprite. Finally
    /// each _bgList graphic is resized to its sprite's native size, so swapped sprites show at
    /// their own dimensions.
    /// </summary>
    IEnumerator refreshSprites()
    {
        yield return new WaitForEndOfFrame();
        var _sprites = backGround.GetComponentsInChildren<Image>();
        for (int i = 0, _max = _sprites.Length; i < _max; i++)
        {
            _newSprite = Map_Sources._Inst.GetGroupSprite(_sprites[i].sprite);
            if (_newSprite != null)
            {
                _sprites[i].sprite = _newSprite;
            }
        }

        for (int i = 0, _max = _bgList.Length; i < _max; i++)
        {
            _bgList[i].SetNativeSize();
        }
    }

    /// <summary>
    /// Order matters here. PlayerPrefs may be wiped before anything reads them, and UpdateActivity
    /// must run before the popup chain at the end because it sets the flags VIPPopupShowEnd reads.
    /// initBtnLevels must run before the end-panel checks below, because they index panels.
    /// </summary>
    void Start()
    {
        if (Vals.Inst._clearSave)
        {
            PlayerPrefs.DeleteAll();
        }

        Glb<Aux_UnityAndroid>.Inst.hideAdNative();

        DetectionTempVip();

        UpdateActivity();

        UpdateActivityEnergy();

        UIMovement.GetInstance();//初始化 前移
        M_GameData.CheckPreitem();
        mapIndex = M_GameData.getMapIndex();
        initBtnLevels();

        // Cached for StepToNextLevel, which animates the step from the previous button only when
        // the new level is more than one past this value.
        preLevelInMap = M_GameData.getPreLevelInMap(mapIndex);

        var loadingSence = GameObject.Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity);
        loadingSence.GetComponent<LoadingManager>().endLoading();
        if (M_Functions.IsTestMod)
        {
            ScreenShot.SetActive(true);
            addListener(ScreenShot);
        }
        else
        {
            ScreenShot.SetActive(false);
        }

        // When no new level is being opened, the joker is placed at its waiting level right away;
        // otherwise OpenNextLevel places it.
        if (!M_GameData.getIsOpenNewLevel())
        {
            checkAndShowJoker(M_GameData.getLastLevel());
        }

        // With tasks open but not yet shown today, the saved turn-next flag is cleared before it
        // is read below, so no level popup follows the step animation.
        if (M_GameData.IsTaskOpen)
        {
            HeadInMap.Instance.SetTaskImgGoState(true);
            if (!M_GameData.IfHasShowTaskToday)
            {
                M_GameData.setTurnNextLevel(false);
            }
        }
        else
        {
            HeadInMap.Instance.SetTaskImgGoState(false);
        }

        isTurnNext = M_GameData.getTurnNextLevel();
        Debug.Log("关卡状态：" + isTurnNext + ":" + M_GameData.getLastLevel() + "/" + M_GameData.GameMapID * 30);
        // Three end states are checked. If the last chapter is fully cleared, the end cloud fades
        // in from transparent. If a level beyond this chapter is already reached, the door shows,
        // the ring spins at speed 2 and the finger appears. If the last level is exactly 30 with
        // isTurnNext false, only the ring spins, at speed 5. Example: in chapter 0, last level 32
        // gives 32 - 31 = 1 > 0, so the door shows; last level 31 shows it only when isTurnNext is
        // false.
        if (M_GameData.getLastLevel() > Vals.Inst._totalLevelCount && M_GameData.GameMapID == (Vals.Inst._totalLevelCount / 30 - 1))
        {
            Debug.Log("已通关");
            panels[mapSliceCount].transform.Find("cloudEnd").gameObject.SetActive(true);
            panels[mapSliceCount].transform.Find("cloudEnd").GetComponent<Image>().DOFade(0f, 1f).From();
        }
        else if ((M_GameData.getLastLevel() - 31 > M_GameData.GameMapID * 30) || (M_GameData.getLastLevel() - 31 == M_GameData.GameMapID * 30 && isTurnNext == false))
        {
            panels[mapSliceCount].transform.Find("men").gameObject.SetActive(true);
            _doorRing.GetComponent<Tween_Rotate>().enabled = true;
            _doorRing.GetComponent<Tween_Rotate>().SetSpeed(2f);

            ShowFinger();
        }
        else if (M_GameData.getLastLevel() == 30 && isTurnNext == false)
        {
            _doorRing.GetComponent<Tween_Rotate>().enabled = true;
            _doorRing.GetComponent<Tween_Rotate>().SetSpeed(5f);
        }

        // Entry point of the popup chain: either the daily bonus popup is spawned, or the chain
        // continues straight at DailyBonusClose.
        if (M_GameData.CheckFreeTurnReward())
        {
            GameObject.Instantiate(DailyBonus, Vector2.zero, Quaternion.identity);
        }
        else
        {
            DailyBonusClose();
        }
        UpdateHeadFrameImage();
        InitHeadImg();

        ShowEnvironmentItems();
    }

    /// <summary>
    /// 检测是不是到期的临时Vip
    /// </summary>
    void DetectionTempVip()
    {
        // A temporary VIP from the SantaClaus award reverts to not subscribed once the current
        // timestamp reaches TempVipEndStamp. The award record is also cleared, so this check does
        // not repeat.
        if (M_GameData.SantaClausAward == SantaClausAwardType.IsTempVip)
        {
            if (M_Functions.GetTimeStampToInt64() >= M_GameData.TempVipEndStamp)
            {
                //没有续费，恢复成免费玩家
                M_GameData.SetVIPState(VIPState.Not_Subscribed);
                //清除奖励记录
                M_GameData.SantaClausAward = SantaClausAwardType.Empty;
            }
        }
    }

    // 获奖弹窗关闭.
    public void DailyBonusClose()
    {
        // Second link of the chain: the Fabulous popup is shown if it is ready, otherwise the
        // chain goes straight on to FabulousClose.
        if (M_GameData.GetIsReadyToShowFabulous())
        {
            GameObject.Instantiate(m_Popup_Fabulous, Vector2.zero, Quaternion.identity);
        }
        else
        {
            FabulousClose();
        }
    }

    public void FabulousClose()
    {
        // Either branch continues with TaskShowEnd(false), so from here the chain always proceeds
        // to TaskPopupShowEnd.
        if (SG_TaskManager.GetInstance().ListRequestChange.Count > 0)
        {
            TaskShowEnd(false);
        }
        else
        {
            TaskShowEnd(false);
        }
    }   

    public void TaskShowEnd(bool hasTaskComplete = false)
    {
        // With a completed task, the special offer delay is zeroed and, after 0.55 s, the task
        // manager opens with no finish callback and runs FirstShowToday. In that case the chain
        // does not advance from this method.
        if (hasTaskComplete)
        {
            VIPdelay = 0;
            this.delayCall(() =>
            {
                ShowTaskManager();
                m_taskManager.FirstShowToday();
            }, 0.55f);
        }
        else
        {
            TaskPopupShowEnd();
        }
    }

    public void TaskPopupShowEnd()
    {
        // The special offer appears only while the level equal to _VIPStartLevel is being newly
        // opened. Its AutoStart receives VIPPopupShowEnd as the callback that resumes the chain,
        // after VIPdelay seconds.
        if (M_GameData.getIsOpenNewLevel() && M_GameData.getLastLevel() == Vals.Inst._VIPStartLevel)
        {
            this.delayCall(() =>
            {
                var specialoffer = GameObject.Instantiate(SpecialOffer, Vector2.zero, Quaternion.identity);
                specialoffer.GetComponent<SpecialOfferManager>().AutoStart(VIPPopupShowEnd);
            }, VIPdelay);

        }
        else
        {
            VIPPopupShowEnd();
        }
    }
    public void VIPPopupShowEnd()
    {
        // Flags are checked in priority order: a finished challenge first, then an ordinary
        // activity popup. Otherwise only the rank is shown and the chain moves on to
        // ActivityPopupShowEnd. The first two branches do not call ActivityPopupShowEnd
        // themselves.
        if (isNeedOpenChallengeEndActivityPopup)
        {
            isNeedOpenChallengeEndActivityPopup = false;
            ChallengeEndActivityPopupShowEnd();
        }
        else if (isNeedOpenActivityPopup)
        {
            ActivityManage.Instance.OpenActivityPopup();
            ActivityManage.Instance.ShowActivityRank(isNeedOpenChallengeRank);
            isNeedOpenActivityPopup = false;
        }
        else
        {
            ActivityManage.Instance.ShowActivityRank(isNeedOpenChallengeRank);
            ActivityPopupShowEnd();
        }
    }

    public void ChallengeEndActivityPopupShowEnd()
    {
        ActivityManage.Instance.OpenActivityPopup();
    }

    public void ActivityPopupShowEnd()
    {
        // Decides whether the energy activity popup opens. For energy index 1 or 2 it opens only
        // if the saved before and current win levels differ: 3 and 4 open it, while 4 and 4 skip
        // to ActivityPopupEnergyShowEnd(false). Otherwise it opens when a prize is waiting or on
        // first entry.
        if (M_GameData.GetIsOpenActvivtyEnergyPopup())
        {
            if (M_GameData.GetActivityEnergyIndex() == 1)
            {
                int tmpLv_1 = M_GameData.GetActivityEnergyOneWinBefLv();
                int tmpLv_2 = M_GameData.GetActivityEnergyOneWinCurLv();
                if (tmpLv_1 == tmpLv_2)
                {
                    ActivityPopupEnergyShowEnd(false);
                }
                else
                {
                    ActivityManage.Instance.OpenActivityEnergyPopup();
                }
            }
            else if (M_GameData.GetActivityEnergyIndex() == 2)
            {
                int tmpLv_1 = M_GameData.GetActivityEnergyTotalWinBefLv();
                int tmpLv_2 = M_GameData.GetActivityEnergyTotalWinCurLv();
                if (tmpLv_1 == tmpLv_2)
                {
                    ActivityPopupEnergyShowEnd(false);
                }
                else
                {
                    ActivityManage.Instance.OpenActivityEnergyPopup();
                }
            }
            else
            {
                ActivityPopupEnergyShowEnd(false);
            }
        }
        else if (M_GameData.GetIsInActivityEnergy() && M_GameData.GetActivityEnergyTakePrize())
        {
            ActivityManage.Instance.OpenActivityEnergyPopup();
        }
        else if (M_GameData.GetIsFirstIntoActivityEnergy())
        {
            ActivityManage.Instance.OpenActivityEnergyPopup();
        }
        else
        {
            ActivityPopupEnergyShowEnd(false);
        }
    }

    public void ActivityPopupEnergyShowEnd(bool isOpen = false)
    {
        // Last link of the chain. A pending new level starts OpenNextLevel. Otherwise isOpen true
        // reopens the popup for the last level, and false checks for a gold chest run.
        if (M_GameData.getIsOpenNewLevel())
        {
            StartCoroutine(OpenNextLevel());
        }
        else
        {
            if (isOpen)
            {
                int startLevel = M_GameData.getLastLevel();
                OpenNextLevelPopup(startLevel);
            }
            else
            {
                StartCoroutine(CheckGoldChestJoker());
            }
        }
    }

    /// <summary>
    /// Runs the gold chest joker sequence only when M_GameData reports it ready, and finishes at
    /// once otherwise.
    /// </summary>
    private IEnumerator CheckGoldChestJoker()
    {
        if (M_GameData.CheckGoldChestReady())
        {
            yield return StartCoroutine(coGoldChestJoker());
        }
    }

    /// <summary>
    /// Reconciles the saved state of the timed activity with the clock. A negative index asks
    /// ActivityManage to refresh, and the index is read again because the refresh may set one. Each
    /// branch compares now with the end stamp: ended activities refresh or only switch off their
    /// button, while running ones set the button state and queue popups through the isNeed flags.
    /// Index 3 is handled as the challenge variant throughout, with its own end popup and rank
    /// view.
    /// </summary>
    public void UpdateActivity()
    {
        if (Vals.Inst.haveActivity)
        {
            M_GameData.UpdateHeart();

            if (M_GameData.GetActivityIndex() < 0)
            {
                ActivityManage.Instance.RefreshActivity();
            }
            if (M_GameData.GetActivityIndex() >= 0)
            {
                M_Functions.CheatingInTesting();
                if (M_GameData.GetActivityIsEnd())
                {
                    if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEndTimeStamp())
                    {
                        ActivityManage.Instance.RefreshActivity(true);
                    }
                    else
                    {
                        ActivityManage.Instance.ChangeActivityButtonState(false);
                    }
                }
                else if (M_GameData.GetIsInActivity())
                {
                    // The player came back from a round with a win. After the end time, a pending
                    // prize reopens the popup, an index-3 challenge in progress becomes the
                    // challenge end popup, and anything else refreshes. Before the end time,
                    // non-challenge activities reopen the popup and the challenge shows its rank.
                    if (M_GameData.GetActivityWin())
                    {
                        if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEndTimeStamp())
                        {
                            if (M_GameData.GetActivityTakePrize())
                            {
                                ActivityManage.Instance.ChangeActivityButtonState(true);
                                isNeedOpenActivityPopup = true;
                            }
                            else if (M_GameData.GetActivityIndex() == 3)
                            {
                                if (M_GameData.GetActivityIsInChallenge())
                                {
                                    isNeedOpenChallengeEndActivityPopup = true;
                                    M_GameData.SetActivityIsInChallenge(false);
                                    ActivityManage.Instance.ChangeActivityButtonState(false);
                                }
                                else
                                {
                                    ActivityManage.Instance.RefreshActivity();
                                }
                            }
                            else
                            {
                                ActivityManage.Instance.RefreshActivity();
                                if (M_GameData.GetActivityIndex() == 3)//活动结束后prefab会消失，因此需要在此显示挑战赛入口倒计时弹窗
                                {
                                    // The index is read again after RefreshActivity because the
                                    // refresh can switch to the challenge. The popup is queued
                                    // only if more time remains than duration × 0.2 × 3600, capped
                                    // at 1800. For example, duration 2 gives 1440, while duration
                                    // 5 gives 3600, which is capped to 1800.
                                    float tmpTime = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].duration * 0.2f * 3600;
                                    if (M_GameData.GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64() > (tmpTime > 1800f ? 1800f : tmpTime))
                                    {
                                        isNeedOpenActivityPopup = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (M_GameData.GetActivityIndex() != 3)
                            {
                                ActivityManage.Instance.ChangeActivityButtonState(true);
                                isNeedOpenActivityPopup = true;
                            }
                            else
                            {
                                isNeedOpenChallengeRank = true;
                                ActivityManage.Instance.ChangeActivityButtonState(false);
                            }
                        }
                        // Records the win under CompleteLastLevel_RichMan whichever branch above
                        // ran.
                        PlayerPrefs.SetInt(M_Functions.CompleteLastLevel_RichMan, 1);
                    }
                    else
                    {
                        if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEndTimeStamp())
                        {
                            if (M_GameData.GetActivityIndex() == 3)
                            {
                                if (M_GameData.GetActivityIsInChallenge())
                                {
                                    isNeedOpenChallengeEndActivityPopup = true;
                                    M_GameData.SetActivityIsInChallenge(false);
                                    ActivityManage.Instance.ChangeActivityButtonState(false);
                                }
                                else
                                {
                                    ActivityManage.Instance.RefreshActivity();
                                }
                            }
                            else
                            {
                                ActivityManage.Instance.RefreshActivity(true);
                            }
                        }
                        else if (M_GameData.GetActivityIndex() == 3)
                        {
                            if (M_GameData.GetActivityChallengeIsFirst())
                            {
                                isNeedOpenActivityPopup = true;
                                ActivityManage.Instance.ChangeActivityButtonState(false);
                            }
                            else
                            {
                                isNeedOpenChallengeRank = true;
                                ActivityManage.Instance.ChangeActivityButtonState(false);
                            }
                        }
                        else if (M_GameData.GetActivityIsUseHeart())
                        {
                            // A round lost after using a heart counts as a failure: the popup is
                            // queued and progress restarts. The old value is saved into
                            // lastActivityLevel first. Activity 2 keeps its progress in the
                            // LastPoint_RichMan pref, which is zeroed; the others keep it in the
                            // activity level, which restarts at 1.
                            isNeedOpenActivityPopup = true;
                            ActivityManage.Instance.activityIsFail = true;
                            ActivityManage.Instance.ChangeActivityButtonState(true);
                            M_GameData.SetActivityIsUseHeart(false);
                            if (M_GameData.GetActivityIndex() == 2)//寻宝记活动
                            {
                                lastActivityLevel = PlayerPrefs.GetInt(M_Functions.LastPoint_RichMan);
                                PlayerPrefs.SetInt(M_Functions.LastPoint_RichMan, 0);
                            }
                            else
                            {
                                lastActivityLevel = M_GameData.GetActivityLevel();
                                M_GameData.SetActivityLevel(1);
                            }
                        }
                        else
                        {
                            isNeedOpenActivityPopup = true;
                            ActivityManage.Instance.ChangeActivityButtonState(true);
                        }
                    }
                    // Leaving the round clears the in-activity flag for every activity except the
                    // challenge, which stays in.
                    if (M_GameData.GetActivityIndex() != 3)
                    {
                        M_GameData.SetIsInActivity(false);
                    }
                }
                else
                {
                    // Not in a round. After the end time, the same end handling as the win branch
                    // applies. Before it, the challenge shows its entry popup only on a first
                    // visit and with enough time left, a pending prize reopens the popup, and a
                    // level counter past activityLevelNum closes the activity.
                    if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEndTimeStamp())
                    {
                        if (M_GameData.GetActivityIndex() == 3)
                        {
                            if (M_GameData.GetActivityIsInChallenge())
                            {
                                isNeedOpenChallengeEndActivityPopup = true;
                                M_GameData.SetActivityIsInChallenge(false);
                                ActivityManage.Instance.ChangeActivityButtonState(false);
                            }
                            else
                            {
                                ActivityManage.Instance.RefreshActivity();
                            }
                        }
                        else
                        {
                            ActivityManage.Instance.RefreshActivity();
                            if (M_GameData.GetActivityIndex() == 3)//活动结束后prefab会消失，因此需要在此显示挑战赛入口倒计时弹窗
                            {
                                float tmpTime = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].duration * 0.2f * 3600;
                                if (M_GameData.GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64() > (tmpTime > 1800f ? 1800f : tmpTime))
                                {
                                    isNeedOpenActivityPopup = true;
                                }
                            }
                        }
                    }
                    else if (M_GameData.GetActivityIndex() == 3)
                    {
                        if (M_GameData.GetActivityChallengeIsFirst())
                        {
                            float tmpTime = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].duration * 0.2f * 3600;
                            if (M_GameData.GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64() > (tmpTime > 1800f ? 1800f : tmpTime))
                            {
                                isNeedOpenActivityPopup = true;
                                ActivityManage.Instance.ChangeActivityButtonState(false);
                            }
                        }
                        else
                        {
                            isNeedOpenChallengeRank = true;
                            ActivityManage.Instance.ChangeActivityButtonState(false);
                        }
                    }
                    else if (M_GameData.GetActivityTakePrize())
                    {
                        ActivityManage.Instance.ChangeActivityButtonState(true);
                        isNeedOpenActivityPopup = true;
                    }
                    else if (M_GameData.GetActivityLevel() > Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityLevelNum)
                    {
                        ActivityManage.Instance.CloseActivity();
                    }
                    else
                    {
                        ActivityManage.Instance.ChangeActivityButtonState(true);
                    }
                }
            }
            else
            {
                ActivityManage.Instance.CloseActivity();
            }
        }
        else
        {
            ActivityManage.Instance.CloseActivity();
        }
    }

    /// <summary>
    /// Same reconciliation for the energy activity, with fewer states. An ended one refreshes once
    /// its end time passes, or else turns its button off. A running one turns its button on and
    /// refreshes when expired. Otherwise an expired one refreshes, and index 0 turns the button
    /// off.
    /// </summary>
    public void UpdateActivityEnergy()
    {
        if (Vals.Inst.haveActivityEnergy)
        {
            if (M_GameData.GetActivityEnergyIndex() < 0)
            {
                ActivityManage.Instance.RefreshActivityEnergy();
            }
            if (M_GameData.GetActivityEnergyIndex() >= 0)
            {
                M_Functions.CheatingInTesting();

                if (M_GameData.GetActivityEnergyIsEnd())
                {
                    var tmp_1 = M_GameData.GetActivityEnergyEndTimeStamp();
                    var tmp_2 = M_Functions.GetTimeStampToInt64();
                    if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEnergyEndTimeStamp())
                    {
                        ActivityManage.Instance.RefreshActivityEnergy();
                    }
                    else
                    {
                        ActivityManage.Instance.ChangeActivityEnergyButtonState(false);
                    }
                }
                else if (M_GameData.GetIsInActivityEnergy())
                {
                    ActivityManage.Instance.ChangeActivityEnergyButtonState(true);
                    if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEnergyEndTimeStamp())
                    {
                        ActivityManage.Instance.RefreshActivityEnergy();
                    }
                }
                else
                {
                    if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEnergyEndTimeStamp())
                    {
                        ActivityManage.Instance.RefreshActivityEnergy();
                    }
                    if (M_GameData.GetActivityEnergyIndex() == 0)
                    {
                        ActivityManage.Instance.ChangeActivityEnergyButtonState(false);
                    }
                }
            }
            else
            {
                ActivityManage.Instance.CloseActivityEnergy();
            }
        }
        else
        {
            ActivityManage.Instance.CloseActivityEnergy();
        }
    }


    /// <summary>
    /// Static accessors read through _inst, so they are valid only after Awake has run on the
    /// scene's instance.
    /// </summary>
    public static float rChangeDis
    {
        get { return _inst._styleChangeDis; }
    }
    [SerializeField]
    private float _styleChangeDis = 256f;

    public static Transform rCloudsRoot
    {
        get { return _inst._cloudsRootTrans; }
    }

    List<Transform> _btnLevelTransList;

    /// <summary>
    /// Builds the map for the chapter in M_GameData.GameMapID: slices from prefabs, the scroll
    /// extent and start offset, 30 level buttons and the step marker's parent. It must run before
    /// anything indexes panels or _btnLevelTransList.
    /// </summary>
    void initBtnLevels()
    //改地图
    {
        // padding: 滚动区域检测.
        Common_Expand.onGui(_viewRootTrans.parent.gameObject).dragStart += onScrollDragStart;
        // The drag handlers are registered on the parent of the view root, so drags anywhere in
        // the scroll area reach onScrollDrag and its siblings.
        Common_Expand.onGui(_viewRootTrans.parent.gameObject).dragEnd += onScrollDragEnd;
        Common_Expand.onGui(_viewRootTrans.parent.gameObject).drag += onScrollDrag;

        // _lv is the zero-based index of the current level. While a new level is being opened it
        // steps back once more: for example, last level 31 while opening gives _lv 29, which stays
        // in chapter 0 for the seed and the scroll below.
        int _lv = M_GameData.getLastLevel() - 1;

        //下一个场景数据还未更新，需要跳过，否则缺图
        if (M_GameData.getIsOpenNewLevel() && _lv > 0 )
        {
            _lv--;
        }
        // C# integer division truncates toward zero, so _lv 0 gives (-1) / 30 = 0 and seed 2, the
        // same as _lv 1 to 30, while _lv 45 gives 44 / 30 = 1 and seed 3. Reseeding Unity's global
        // Random also makes every later Random call in the scene follow this seed.
        var randomSeed = (_lv - 1) / 30 + 2;// 根据地图级数设置随机种子以保证地图一致性.
        Random.InitState(randomSeed);
        //------------------------------------------------------------
        List<GameObject> _prefabList_Type_1 = new List<GameObject>();
        List<GameObject> _prefabList_Type_2 = new List<GameObject>();
        List<GameObject> _prefabList_Type_3 = new List<GameObject>();
        // panelPrafabs needs at least 12 entries, read as three groups of four, one group per
        // slice type.
        for (int i = 0; i < 4; i++)
        {
            _prefabList_Type_1.Add(panelPrafabs[i]);
            _prefabList_Type_2.Add(panelPrafabs[i + 4]);
            _prefabList_Type_3.Add(panelPrafabs[i + 8]);
        }

        //------------------------------------------------------------
        var _typeIndex = 0;
        panels.Clear();
        // Types cycle 0, 1, 2 across the ten slices, so type 1 is used four times (slices 0, 3, 6
        // and 9) and types 2 and 3 three times each. Because prefabs are picked without
        // replacement, each of type 1's four prefabs is used exactly once. A mapSliceCount above
        // 12 would run out of type 1 prefabs.
        for (int i = 0; i < mapSliceCount; i++)
        {
            if (_typeIndex == 0)
            {
                var _index = Random.Range(0, _prefabList_Type_1.Count);
                panels.Add(GameObject.Instantiate(_prefabList_Type_1[_index],
                                                    Vector3.up * (i * spacing + offsetLength),
                                                    Quaternion.identity,
                                                    _cloudsRootTrans));
                _prefabList_Type_1.RemoveAt(_index);
            }
            else if (_typeIndex == 1)
            {
                var _index = Random.Range(0, _prefabList_Type_2.Count);
                panels.Add(GameObject.Instantiate(_prefabList_Type_2[_index],
                                          Vector3.up * (i * spacing + offsetLength),
                                          Quaternion.identity,
                                          _cloudsRootTrans));
                _prefabList_Type_2.RemoveAt(_index);
            }
            else
            {
                var _index = Random.Range(0, _prefabList_Type_3.Count);
                panels.Add(GameObject.Instantiate(_prefabList_Type_3[_index],
                                          Vector3.up * (i * spacing + offsetLength),
                                          Quaternion.identity,
                                          _cloudsRootTrans));
                _prefabList_Type_3.RemoveAt(_index);
            }
            _typeIndex = (_typeIndex + 1) % 3;

            // Lower slices draw on top: slice 0 gets sorting order 50 and slice 9 gets 5, leaving
            // gaps of five for the curtains, the step and the joker.
            panels[i].GetComponent<Canvas>().sortingOrder = 50 - i * 5;
        }
        // panel_end is a scene object rather than an instance, and it always sits last in the
        // list.
        panels.Add(panel_end);
        // Clicking the end panel's Door asks OnNextMapClick to move to the next chapter.
        Common_Expand.onGui(panel_end.transform.Find("Door").gameObject).click += OnNextMapClick;

        // 滚动范围设置.
        _viewRootTrans.sizeDelta = new Vector2(_viewRootTrans.sizeDelta.x, (panels.Count - 2) * spacing + (transform as RectTransform).sizeDelta.y + offsetLength * 2);

        // The start scroll offset brings the slice holding the level into view. For example, map
        // level 14 gives (13 % 30) / 3 = 4, so y = -4 × 1100 - 50 = -4450.
        if (M_GameData.IsPlayedInCurrentMap)
        {
            _viewRootTrans.anchoredPosition = new Vector2(0, -spacing * ((M_GameData.getMapLevel(false) - 1) % 30 / 3) - offsetLength);
        }
        else
        {
            // When _lv equals the total level count it is pulled back by one, so the slice index
            // stays inside the last chapter.
            _viewRootTrans.anchoredPosition = new Vector2(0, -spacing * ((_lv == Vals.Inst._totalLevelCount ? _lv - 1 : _lv) % 30 / 3) - offsetLength);
        
        }



        // 按钮关卡初始化.
        _btnLevelTransList = new List<Transform>();
        // Button i goes to slice i / 3, slot i % 3, so slice k holds chapter-relative levels 3k+1
        // to 3k+3. rwIndex records i and rwOnCloud records the slice.
        for (var i = 0; i < 30; i++)
        {
            GameObject _go = GameObject.Instantiate(_btnLevelPfb);
            Transform _trans = _go.transform;
            _btnLevelTransList.Add(_trans);
            _trans.SetParent(panels[i / 3].GetComponent<Map_BgCloud>()._btnLevel[i % 3]);
            (_trans as RectTransform).anchoredPosition = Vector3.zero;
            _trans.localScale = Vector3.one;
            Map_BtnLevel _btnLevel = _go.GetComponent<Map_BtnLevel>();
            _btnLevel.rwIndex = i;
            _btnLevel.rwOnCloud = panels[i / 3].GetComponent<Map_BgCloud>();

            // Drags starting on a button are forwarded through the guarded onBtnLevelDrag
            // handlers, so the map still scrolls when a drag begins on a button.
            Common_Expand.onGui(_go).drag += onBtnLevelDrag;
            Common_Expand.onGui(_go).dragStart += onBtnLevelDragStart;
            Common_Expand.onGui(_go).dragEnd += onBtnLevelDragEnd;
        }

        // _lv % 30 picks the current level's button within the chapter.
        var _curLevelTrans = _btnLevelTransList[_lv % 30];
        Transform _stepTrans = Step.transform;
        // Compares the chapter of _lv with the displayed one, adding one to the displayed chapter
        // when _lv equals the total. If they differ, the step keeps its current parent, and the
        // view goes to the last played level, to the top slice (after a chapter change from the
        // top edge, clearing that flag), or to the bottom.
        if (_lv / 30 != (_lv == Vals.Inst._totalLevelCount ? M_GameData.GameMapID + 1 : M_GameData.GameMapID))
        {
            if (M_GameData.IsPlayedInCurrentMap)
            {
                _viewRootTrans.anchoredPosition = new Vector2(0, -spacing * ((M_GameData.getMapLevel(false) - 1) % 30 / 3) - offsetLength);
            }
            else if (M_GameData.IsMapLoadToTop)
            {
                // Top slice offset: -1100 × 9 - 50 = -9950.
                _viewRootTrans.anchoredPosition = new Vector2(0, -spacing * (mapSliceCount - 1) - offsetLength);
                M_GameData.IsMapLoadToTop = false;
            }
            else
            {
                _viewRootTrans.anchoredPosition = new Vector2(0, -offsetLength);
            }


        }
        else
        {
            // After the final level is beaten, the step rests on the last level's button instead
            // of on a level that does not exist.
            if (M_GameData.getLastLevel() > Vals.Inst._totalLevelCount)
            {
                Transform _lastLevelNode = _btnLevelTransList[(Vals.Inst._totalLevelCount - 1) % 30];
                _stepTrans.SetParent(_lastLevelNode);
                // The step draws four sorting orders above the Canvas two levels above its button.
                // StepToNextLevel reaches the same node through the button's parent.parent.
                Step.GetComponent<Canvas>().sortingOrder = _stepTrans.parent.parent.parent.GetComponent<Canvas>().sortingOrder + 4;
            }
            else
            {
                _stepTrans.SetParent(_curLevelTrans);
                Step.GetComponent<Canvas>().sortingOrder = _stepTrans.parent.parent.parent.GetComponent<Canvas>().sortingOrder + 4;
            }
        }

        _stepTrans.localScale = Vector3.one;


        // On entering a chapter whose first level was just unlocked (for example chapter 2 with
        // last level 61), the step is hidden and StepMoveInFirstLevelOfMap slides it in. Otherwise
        // it sits centred on its parent.
        if (M_GameData.getTurnNextLevel() && M_GameData.getLastLevel() - 1 == M_GameData.GameMapID * 30)
        {
            Debug.Log("move++++++");
            Step.SetActive(false);
            StartCoroutine(StepMoveInFirstLevelOfMap(_stepTrans));
        }
        else
        {
            _stepTrans.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Waits for the button's CheckNewItemChange coroutine, then shows the step 300 units below its
    /// button and tweens it up onto the button in 0.5 s.
    /// </summary>
    private IEnumerator StepMoveInFirstLevelOfMap(Transform stepTrans)
    {
        yield return StartCoroutine(_btnLevelTransList[(M_GameData.getLastLevel() - 1) % 30].GetComponent<Map_BtnLevel>().CheckNewItemChange());
        Step.SetActive(true);
        float timer = 0.5f;
        stepTrans.localPosition = Vector3.down * 300;
        stepTrans.DOLocalMoveY(0, timer);
    }

    float Scroll_Y;
    public float getScrollY()
    {
        return Scroll_Y;
    }

    // 全局缩放
    public void glbScaleAni(float from, float to, float time)
    {
        // Snaps the scale to from before tweening, so each call starts from that value.
        _glbScaleTrans.localScale = new Vector3(from, from, 1f);
        _glbScaleTrans.DOScale(to, time);
    }

    /// <summary>
    /// 弹打开礼包弹窗
    /// </summary>
    /// <returns>The game.</returns>
    GameObject openSpecailOffer()
    { 
        var specialoffer = GameObject.Instantiate(SpecialOffer, Vector2.zero, Quaternion.identity);
        specialoffer.transform.Find("Scaler").gameObject.SetActive(false);
        return specialoffer;
    
    }

    GameObject openPackInMap()
    {
        // Spawns and initializes the in-map pack popup. State_Event stores the result in m_packGo,
        // which StepToNextLevel waits on.
        var gameObject = GameObject.Instantiate(_packInMap, Vector2.zero, Quaternion.identity);
        gameObject.GetComponent<PopupPackInMap>().InitPack();
        return gameObject;
    }

    /// <summary>
    /// 在地图上打开新的关卡彈打开
    /// </summary>
    /// <returns>The level.</returns>

    IEnumerator OpenNextLevel()
    {
        // Runs once per new level. The flag blocks re-entry and clicks, and vertical scrolling
        // stays off until StepToNextLevel finishes.
        if (isGoingNextLevel == false)
        {
            isGoingNextLevel = true;
            _scrollRect.vertical = false;
            int newLevel = M_GameData.getLastLevel();

            //判断joker是否可以出现
            if (newLevel == Vals.Inst._giftStartLevel && M_GameData.getIsOpenNewLevel())
            {
                showJoker(Vals.Inst._giftStartLevel, true);
            }
            else if (newLevel == Vals.Inst._giftGoldLevel && M_GameData.getIsOpenNewLevel())
            {
                showJoker(Vals.Inst._giftGoldLevel, true);
            }
            else if (newLevel != 2 && newLevel != Vals.Inst._giftStartLevel + 1 && newLevel != Vals.Inst._giftGoldLevel + 1)
            {
                // Level 2 and the levels right after each gift level skip checkAndShowJoker,
                // leaving the joker where the earlier animations put it.
                checkAndShowJoker(newLevel);
            }

            yield return new WaitForSeconds(0.5f);

            //joker跳
            if (newLevel == 2)
            {
                // Level 2 waits for the joker's jumps to the gift start level before the step
                // moves.
                yield return coGiftJoker(newLevel, true);
            }

            // StepToNextLevel is started rather than awaited, so OpenNextLevel ends while the step
            // coroutine continues.
            StartCoroutine(StepToNextLevel(newLevel));
        }
    }

    //joker显示，并跳跃动画
    IEnumerator coGiftJoker(int newLevel, bool isNew = true)
    {
        // Jumps the joker from newLevel's button to the next gift level. Only two inputs are
        // valid: newLevel 2 (jumping to _giftStartLevel) and _giftStartLevel (jumping to
        // _giftGoldLevel). Any other value leaves endLevel at -1, and the index endLevel - 1 below
        // is then out of range.
        Debug.Log("开始显示！");
        //获取jump关卡
        int endLevel = -1;
        if (newLevel == 2)
        {
            endLevel = Vals.Inst._giftStartLevel;
        }
        else if (newLevel == Vals.Inst._giftStartLevel)
        {
            endLevel = Vals.Inst._giftGoldLevel;
        }
        _isJokerAni = true;
        if (isNew)
        {
            //显示joker
            yield return new WaitForSeconds(0.2f);
            _giftJoker.gameObject.SetActive(true);
        }
        // The joker starts 20 units below its start button.
        Vector3 startPos = _btnLevelTransList[(newLevel - 1) % 30].position + Vector3.down * 20f;
        _giftJoker.rTrans.position = startPos;
        // Sorting order is 52 - ((newLevel - 2) / 3) × 5; for example, level 2 gives 52, two above
        // slice 0's 50.
        _giftJoker.GetComponent<MeshRenderer>().sortingOrder = 52 - ((newLevel - 2) / 3) * 5;
        float duration = 0f;
        if (isNew)
        {
            Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_Haha.loaded, -1f, 1f);
            _giftJoker.rState.SetAnimation(0, "RC", false);
            _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0f);
            duration = _giftJoker.rState.getDuration("RC");

            yield return new WaitForSeconds(duration + 1f);
        }
        int tempLevel = 0;
        List<Transform> btnTransList = new List<Transform>();
        // Picks the intermediate landing buttons. A level with an icon, a tool unlock, the task
        // start or the golden pig always becomes a stop; otherwise every second plain level does.
        // From 2 to 8 with no special levels, the stops are 3, 5 and 7, and the final jump lands
        // on 8. Indexes use i - 1 without % 30, so both gift levels must be in chapter 0, and at
        // least one stop must exist or the scroll target below reads an empty list.
        for (int i = newLevel; i < endLevel; i++)
        {
            if (Map_Sources._Inst.GetLevelIcon(i) != null || Vals.Inst._toolUnlockLevels.contains(i) ||
                i == Vals.Inst._taskStartLevel || i == Vals.Inst._goldenPigLevel)
            {
                tempLevel = 2;
            }
            else
            {
                tempLevel += 1;
            }
            if (tempLevel >= 2)
            {
                Debug.Log("记录跳关卡：" + i);
                Transform trans = _btnLevelTransList[i - 1];
                btnTransList.Add(trans);
                tempLevel = 0;
            }
        }
        Transform theLastStand = _btnLevelTransList[endLevel - 1];
        Map_BgCloud theLastCloud = _btnLevelTransList[endLevel - 1].GetComponent<Map_BtnLevel>().rwOnCloud;

        Debug.Log("跳跃中间关卡数：" + btnTransList.Count);
        // Each jump lasts as long as the T animation, and the same value paces the scroll tween.
        duration = _giftJoker.rState.getDuration("T");

        //滚动
        int targetPosY = -1100 * (btnTransList[btnTransList.Count - 1].GetComponent<Map_BtnLevel>().rwIndex / 3 - 1);

        // Scrolls only toward lower y. The check uses the last stop's slice, and the tween aims
        // one slice below the final stand's slice: rwIndex 7 gives -1100 × (7 / 3 - 1) = -1100.
        // The tween spans the whole sequence, at 1.4 × the jump time per stop from level 2, or 1.0
        // × with _jumpCurve otherwise.
        if (targetPosY < _viewRootTrans.anchoredPosition.y)
        {
            if (newLevel == 2)
            {
                _viewRootTrans.DOAnchorPosY(-1100 * (theLastStand.GetComponent<Map_BtnLevel>().rwIndex / 3 - 1), duration * (btnTransList.Count * 1.4f));
            }
            else
            {
                _viewRootTrans.DOAnchorPosY(-1100 * (theLastStand.GetComponent<Map_BtnLevel>().rwIndex / 3 - 1), duration * (btnTransList.Count * 1.0f))
                 .SetEase(_jumpCurve);
            }
        }

        float targetScale = 1f;
        for (int i = 0; i < btnTransList.Count; i++)
        {
            Map_BgCloud jumpCloud = btnTransList[i].GetComponent<Map_BtnLevel>().rwOnCloud;
            // Three times the slice's current x scale, so the joker matches the size LateUpdate
            // gives that cloud.
            targetScale = jumpCloud.transform.localScale.x * 3;
            _giftJoker.rState.SetAnimation(0, "T", false);
            yield return _giftJoker.coJumpToPos(btnTransList[i], duration, targetScale, jumpCloud.rCurColor);
            btnTransList[i].GetComponent<Map_BtnLevel>().ShowNewItemFirstTime();
        }
        targetScale = theLastCloud.transform.localScale.x * 3;
        _giftJoker.rState.SetAnimation(0, "T", false);
        yield return _giftJoker.coJumpToPos(theLastStand, duration, targetScale, theLastCloud.rCurColor);
        // After the last jump, the joker is reparented to the destination slice so it scrolls and
        // scales with it. It draws two orders above that slice and is nudged 10 units down, with z
        // reset to 0.
        _giftJoker.rTrans.SetParent(theLastCloud.transform);
        _giftJoker.GetComponent<MeshRenderer>().sortingOrder = theLastCloud.GetComponent<Canvas>().sortingOrder + 2;
        Vector3 Pos = _giftJoker.GetComponent<RectTransform>().anchoredPosition + Vector2.down * 10f;
        Pos.z = 0f;
        _giftJoker.GetComponent<RectTransform>().anchoredPosition = Pos;
        _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0f);
        _giftJoker.wLastStand = theLastCloud;

        _isJokerAni = false;
        _viewRootTrans.DOKill();
        // The scroll tween is killed and the view returns to the slice of the button after
        // newLevel, clamped at 0. For example, newLevel 2 gives -1100 × (2 / 3 - 1) = +1100, which
        // is clamped to 0.
        int posY = -1100 * (_btnLevelTransList[newLevel].GetComponent<Map_BtnLevel>().rwIndex / 3 - 1);
        if (posY > 0)
        {
            posY = 0;
        }
        _viewRootTrans.DOAnchorPosY(posY, 1f);
        yield return new WaitForSeconds(1f);
    }

    IEnumerator coGoldChestJoker()
    {
        // StandLevels must hold at least three levels. The first one sets the start button within
        // the chapter: level 35 gives (34 % 30) + 1 = 5.
        int[] StandLevels = M_GameData.GoldChestLevels();
        Debug.Log("开始放置金币宝箱！" + StandLevels[0]);
        int levelId = (StandLevels[0] - 1) % 30 + 1;
        showJoker(levelId, true);
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_Haha.loaded, -1f, 1f);
        float duration = _giftJoker.rState.getDuration("RC");

        yield return new WaitForSeconds(duration);
        bool isMapMove = true;
        // With the current level in the top slice (chapter-relative 28 to 30), the view is not
        // scrolled during the jumps.
        if ((M_GameData.getLastLevel() - 1) % 30 + 1 > 27)
        {
            isMapMove = false;
        }

        for (int i = 1; i <= 3; i++)
        {
            if (i > 1)
            {
                // Later stands advance by the gap between saved levels; for example, {35, 41, 48}
                // gives stands 5, 11 and 18.
                levelId += StandLevels[i - 1] - StandLevels[i - 2];
            }
            // A stand at or past 30 leaves the chapter. The joker flies to the door ring instead,
            // and the coroutine stops without the final scroll below.
            if (levelId >= 30)
            {
                yield return JokerJump_MapEnd(isMapMove);
                //大壶回定点
                yield break;
            }
            yield return JokerJump(levelId, i, isMapMove);
        }

        _viewRootTrans.DOKill();

        // Returns the view to the current level's slice; for example, last level 14 gives -1100 ×
        // 4 = -4400.
        int posY = -1100 * ((M_GameData.getLastLevel() - 1) % 30 / 3);
        Debug.Log(posY);
        if (posY > 0)
        {
            posY = 0;
        }
        _viewRootTrans.DOAnchorPosY(posY, 1f);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Stand 1 only plays T_diu1 where the joker already stands. Stands 2 and 3 first jump with T2
    /// or T3 and then queue T_diu, and stand 3 ends with TC. The T_diu entries carry the luodi
    /// event that MapsManager_Event turns into a chest.
    /// </summary>
    IEnumerator JokerJump(int levelId, int index, bool isMapMove)
    {
        //获取jump关卡
        Debug.Log("jump" + index + ":" + levelId);
        Map_BgCloud jumpCloud = _btnLevelTransList[levelId - 1].GetComponent<Map_BtnLevel>().rwOnCloud;
        float targetScale = jumpCloud.transform.localScale.x * 3;

        if (index > 1)
        {
            _giftJoker.rState.SetAnimation(0, "T" + index, false);
            Spine.TrackEntry en = _giftJoker.rState.AddAnimation(0, "T_diu" + index, false, 0f);
            en.Event += MapsManager_Event;
            float duration = _giftJoker.rState.getDuration("T" + index);
            if (isMapMove)
            {
                _viewRootTrans.DOKill();
                // Scrolls to the target slice during the jump; for example, levelId 11 gives -1100
                // × 3 = -3300.
                _viewRootTrans.DOAnchorPosY(-1100 * ((levelId - 1) / 3), duration * 1.2f);
            }
            yield return _giftJoker.coJumpToPos(_btnLevelTransList[levelId - 1], duration, targetScale, jumpCloud.rCurColor);
            Map_BgCloud theLastCloud = _btnLevelTransList[levelId - 1].GetComponent<Map_BtnLevel>().rwOnCloud;
            // Same reparenting as in coGiftJoker, so the joker follows its new cloud.
            _giftJoker.rTrans.SetParent(theLastCloud.transform);
            _giftJoker.GetComponent<MeshRenderer>().sortingOrder = theLastCloud.GetComponent<Canvas>().sortingOrder + 2;
            Vector3 Pos = _giftJoker.GetComponent<RectTransform>().anchoredPosition + Vector2.down * 10f;
            Pos.z = 0f;
            _giftJoker.GetComponent<RectTransform>().anchoredPosition = Pos;
            _giftJoker.wLastStand = theLastCloud;
            duration = _giftJoker.rState.getDuration("T_diu" + index);
            yield return new WaitForSeconds(duration);
            if (index == 3)
            {
                _giftJoker.rState.SetAnimation(0, "TC", false);
                duration = _giftJoker.rState.getDuration("TC");
                yield return new WaitForSeconds(duration);
            }
        }
        else
        {
            Spine.TrackEntry en = _giftJoker.rState.SetAnimation(0, "T_diu" + index, false);
            en.Event += MapsManager_Event;
            float duration = _giftJoker.rState.getDuration("T_diu" + index);
            yield return new WaitForSeconds(duration);
        }
    }

    /// <summary>
    /// Handles events on the T_diu track entries. A luodi event spawns a gold chest at the joker's
    /// position with the joker's sorting order. The chest is numbered 1 to 3 from the entry's
    /// string form, or 1 for any other entry.
    /// </summary>
    void MapsManager_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "luodi")
        {
            int k = 1;
            switch (trackEntry.ToString())
            {
                case "T_diu1":
                    {
                        k = 1; break;
                    }
                case "T_diu2":
                    {
                        k = 2; break;
                    }
                case "T_diu3":
                    {
                        k = 3; break;
                    }
            }
            GameObject beBox = Instantiate(_goldChest, _giftJoker.transform.position, Quaternion.identity) as GameObject;
            beBox.GetComponent<Map_GoldChest>().InitGoldChest(_giftJoker.transform, _giftJoker.GetComponent<MeshRenderer>().sortingOrder, k);
        }
    }

    IEnumerator JokerJump_MapEnd(bool isMapMove)
    {
        _giftJoker.rState.SetAnimation(0, "TC", false);
        // Two-point Catmull-Rom path. It ends 50 units above the door ring, and its first point
        // lies 40 % of the way from the joker toward that end, lifted 100 units, so the flight
        // arcs.
        Vector3[] path = new Vector3[2];
        path[1] = _doorRing.position + Vector3.up * 50;
        path[0] = _giftJoker.transform.position * 0.6f + path[1] * 0.4f + Vector3.up * 100;
        // After 0.2 s of TC the flight starts. When allowed, the view tweens to -9900, the top
        // slice's offset of -1100 × 9.
        this.delayCall(() =>
        {
            _giftJoker.transform.DOPath(path, 0.8f, PathType.CatmullRom);
            if (isMapMove)
            {
                _viewRootTrans.DOKill();
                _viewRootTrans.DOAnchorPosY(-9900, 0.8f);
            }
        }, 0.2f);
        // Waits 1 s, covering the 0.2 s delay plus the 0.8 s flight, before spinning the door
        // ring.
        yield return new WaitForSeconds(1f);
        //点开大壶
        _doorRing.GetComponent<Tween_Rotate>().enabled = true;
        _doorRing.GetComponent<Tween_Rotate>().SetSpeed(5f);
    }

    /// <summary>
    /// Places the joker in the slot of standLevel: slice (standLevel - 1) % 30 / 3, slot
    /// (standLevel - 1) % 3, sorting order 52 minus five per slice. For example, level 14 gives
    /// slice 4, slot 1 and order 32. isNew only reaches the log line.
    /// </summary>
    private void showJoker(int standLevel, bool isNew = false)
    {
        Debug.Log(standLevel + ":" + isNew);
        _giftJoker.gameObject.SetActive(true);
        _giftJoker.GetComponent<MeshRenderer>().sortingOrder = 52 - ((standLevel - 1) % 30 / 3) * 5;
        _giftJoker.rTrans.SetParent(panels[(standLevel - 1) % 30 / 3].GetComponent<Map_BgCloud>()._btnLevel[(standLevel - 1) % 3]);
        _giftJoker.rTrans.localScale = Vector2.one;
        _giftJoker.rTrans.localPosition = (Vector2.down * 20f);
        _giftJoker.rState.SetAnimation(0, "RC", false);
        _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0f);
    }

    /// <summary>
    /// From level 2 up to just below _giftStartLevel, the joker waits at _giftStartLevel; between
    /// the two gift levels it waits at _giftGoldLevel. From _giftGoldLevel on, nothing is changed.
    /// </summary>
    private void checkAndShowJoker(int newLevel)
    {
        if (newLevel > 1 && newLevel < Vals.Inst._giftStartLevel)
        {
            showJoker(Vals.Inst._giftStartLevel);
        }
        else if (newLevel >= Vals.Inst._giftStartLevel && newLevel < Vals.Inst._giftGoldLevel)
        {
            showJoker(Vals.Inst._giftGoldLevel);
        }
    }

    /// <summary>
    /// Animates reaching newLevel, then runs the rewards tied to that level, clearing the new-level
    /// and going-next flags along the way.
    /// </summary>
    IEnumerator StepToNextLevel(int newLevel)
    {
        // Past the final level: shows the end cloud, fires three fireworks at random spots within
        // ±400 after random delays of up to 0.6 s, clears the flags and restores scrolling.
        if (newLevel > Vals.Inst._totalLevelCount)
        {
            Step.transform.localPosition = Vector3.zero;
            isGoingNextLevel = false;
            panels[mapSliceCount].transform.Find("cloudEnd").gameObject.SetActive(true);
            panels[mapSliceCount].transform.Find("cloudEnd").GetComponent<Image>().DOFade(0f, 1f).From();
            for (var i = 0; i < 3; i++)
                this.delayCall(() =>
                {
                    PoolMaster.GetInstance().SpawnItem(PoolType.FireWork, new Vector2(
                        Random.Range(-400, 400),
                        Random.Range(-400, 400)
                    ));
                }, UnityEngine.Random.Range(0f, 0.6f));

            //点亮了最后一关
            M_GameData.setIsOpenNewLevel(false);
            M_GameData.setTurnNextLevel(false);
            _scrollRect.vertical = true;

            yield break;
        }

        bool isStepMove = false;

        // The step is first placed on the previous button. SetParent keeps the world position, so
        // the local move to zero below animates the step from the old button to the new one. Newly
        // opened levels move over 2 s, others over 1.3 s.
        if (newLevel - preLevelInMap > 1)
        {
            Vector3 srcPos = _btnLevelTransList[(newLevel - 2) % 30].position;
            Step.transform.position = srcPos;
            float timer = 1.3f;
            if (M_GameData.getIsOpenNewLevel())
            {
                timer = 2f;
            }

            Debug.Log(newLevel);
            // Chapter-relative level 1 (for example 31). If the end panel is showing, the door and
            // finger appear instead of a step move; otherwise the step rises from 500 units below
            // the new button. Fireworks play either way.
            if (newLevel % 30 == 1)
            {
                if (panel_end.activeInHierarchy)
                {
                    panels[mapSliceCount].transform.Find("men").gameObject.SetActive(true);
                    _doorRing.GetComponent<Tween_Rotate>().enabled = true;
                    _doorRing.GetComponent<Tween_Rotate>().SetSpeed(2f);

                    ShowFinger();
                    isStepMove = false;
                }
                else
                {
                    yield return StartCoroutine(_btnLevelTransList[(newLevel - 1) % 30].GetComponent<Map_BtnLevel>().CheckNewItemChange());
                    Step.transform.SetParent(_btnLevelTransList[(newLevel - 1) % 30]);
                    Step.GetComponent<Canvas>().sortingOrder = _btnLevelTransList[(newLevel - 1) % 30].parent.parent.GetComponent<Canvas>().sortingOrder + 4;
                    Step.transform.localPosition = Vector2.down * 500;
                    Step.transform.DOLocalMove(Vector3.zero, timer).SetEase(Ease.OutExpo);
                    Step.transform.DOScale(Vector3.one, timer).SetEase(Ease.OutExpo);
                    isStepMove = true;
                }
                for (var i = 0; i < 3; i++)
                    this.delayCall(() =>
                    {
                        PoolMaster.GetInstance().SpawnItem(PoolType.FireWork, new Vector2(
                        Random.Range(-400, 400),
                        Random.Range(-400, 400)
                    ));
                    }, UnityEngine.Random.Range(0f, 0.6f));


            }
            else
            {
                yield return StartCoroutine(_btnLevelTransList[(newLevel - 1) % 30].GetComponent<Map_BtnLevel>().CheckNewItemChange());
                Step.transform.SetParent(_btnLevelTransList[(newLevel - 1) % 30]);
                Step.GetComponent<Canvas>().sortingOrder = _btnLevelTransList[(newLevel - 1) % 30].parent.parent.GetComponent<Canvas>().sortingOrder + 4;
                Step.transform.DOLocalMove(Vector3.zero, timer).SetEase(Ease.OutExpo);
                Step.transform.DOScale(Vector3.one, timer).SetEase(Ease.OutExpo);
                isStepMove = true;
            }

        }

        // On the task start level, the task unlock follows the step. The coroutine polls each
        // frame until SetTaskIcon supplies the icon, flies it along a curve to the head bar's task
        // image, shrinks it and pops the pos child in. Only then does it open the task manager,
        // with TaskPopupShowEnd as callback. The fixed 1.5 s wait covers the 0.75 + 0.3 + 0.3 s
        // tween chain.
        if (M_GameData.getLastLevel() == Vals.Inst._taskStartLevel)
        {
            isTurnNext = false;
            while (Task_Icon == null)
            {
                yield return null;
            }
            float time = 0.75f;
            HeadInMap.Instance.SetTaskImgGoState(true);
            HeadInMap.Instance._taskImgGo.transform.Find("pos").localScale = Vector3.zero;
            Task_Icon.transform.SetParent(HeadInMap.Instance._taskImgGo.transform);
            Task_Icon.transform.DOScale(Vector2.one * 1.5f, time).SetEase(_taskScaleCurve);
            Vector3[] path = new Vector3[2];
            path[1] = HeadInMap.Instance._taskImgGo.transform.position;
            path[0] = Task_Icon.transform.position + Vector3.down * 300 + Vector3.left * 200;
            Task_Icon.transform.DOPath(path, time, PathType.CatmullRom).SetEase(_taskMoveCurve).OnComplete(() =>
            {
                Task_Icon.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    HeadInMap.Instance._taskImgGo.transform.Find("pos").DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        m_taskManager = GameObject.Instantiate(_taskPrefab).GetComponent<TaskManager>();
                        m_taskManager.InitCallBacks(TaskPopupShowEnd);
                        // Pending task changes are emptied once the task manager exists.
                        SG_TaskManager.GetInstance().TaskData_DataChange = new int[] { };
                        SG_TaskManager.GetInstance().ListRequestChange = new List<SG_Task_Request>();
                    });

                });
            });
            yield return new WaitForSeconds(time * 2);
            M_GameData.IfHasShowTaskToday = true;
            isStepMove = false;
        }
        else if (M_GameData.getLastLevel() == Vals.Inst._goldenPigLevel)
        {
            isTurnNext = false;
            // Golden pig level: the same polling, waiting for SetGoldenPigIcon, then HeadInMap
            // unlocks the pig and 1.5 s pass.
            while (GoldPigIcon == null)
            {
                yield return null;
            }
            HeadInMap.Instance.UnlockGoldPig(GoldPigIcon.transform);
            yield return new WaitForSeconds(1.5f);
            isStepMove = false;
        }

        yield return new WaitForSeconds(0.25f);

        //新开关卡
        M_GameData.setIsOpenNewLevel(false);

        // Gift reward on a gift level not yet recorded in GiftLevel. SL_CF plays, and the
        // coroutine waits for any event on that entry before the gift box appears. State_Event
        // opens the pack and State_Complete destroys the box when TC finishes. The loop waits
        // until the box is destroyed (Unity's null check) and m_packGo is gone.
        if (newLevel == Vals.Inst._giftStartLevel || newLevel == Vals.Inst._giftGoldLevel)
        {
            if (newLevel > M_GameData.GiftLevel)
            {
                Vector3 jokerPos = _giftJoker.rTrans.position;

                bool goOn = false;
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_OpenGift.loaded, -1f, 1f);
                Spine.TrackEntry ent = _giftJoker.rState.SetAnimation(0, "SL_CF", false);
                _giftJoker.rState.AddAnimation(0, "SL_XH", true, 0f);
                ent.Event += (Spine.TrackEntry se, Spine.Event e) =>
                {
                    goOn = true;
                };
                while (!goOn)
                {
                    yield return null;
                }

                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded, -1f, 1f);
                _giftBoxAnim.gameObject.SetActive(true);
                this._giftBoxAnim.state.Complete += this.State_Complete;
                this._giftBoxAnim.state.Event += this.State_Event;
                _giftBoxAnim.state.AddAnimation(0, "XH", true, 0f);
                while (this._giftBoxAnim != null || m_packGo != null)
                {
                    yield return null;
                }
            }
        }

        //解锁机会显示
        if (M_GameData.getLastLevel() == Vals.Inst._giftStartLevel)
        {
            // After the gift start level, the joker jumps on to _giftGoldLevel without its
            // entrance animation; after the gold level, it flies to the door.
            yield return coGiftJoker(Vals.Inst._giftStartLevel, false);
        }
        if (M_GameData.getLastLevel() == Vals.Inst._giftGoldLevel)
        {
            yield return JokerJump_MapEnd(false);
        }

        // A pending turn opens the next level's popup, except on a chapter-relative level 1, and
        // clears the saved flag in both cases.
        if (isTurnNext && isTaskOpen == false)
        {
            if (M_GameData.getLastLevel() % 30 != 1)
            {
                OpenNextLevelPopup(newLevel);
            }
            M_GameData.setTurnNextLevel(false);
            isTurnNext = false;
        }
        isGoingNextLevel = false;
        // Scrolling is restored 1.75 s after a step move, or at once otherwise, unless isMapLock2
        // is set.
        if (isStepMove)
        {
            yield return new WaitForSeconds(1.75f);
        }
        if (!isMapLock2)
        {
            _scrollRect.vertical = true;
        }
    }

    /// <summary>
    /// StepToNextLevel polls until this is set on the task start level.
    /// </summary>
    public void SetTaskIcon(GameObject taskIcon)
    {
        Task_Icon = taskIcon;
    }

    public void SetGoldenPigIcon(GameObject pigIcon)
    {
        GoldPigIcon = pigIcon;
    }

    /// <summary>
    /// Any event on the gift box animation opens the pack popup. StepToNextLevel waits until
    /// m_packGo is null again.
    /// </summary>
    void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        m_packGo = openPackInMap();
    }
    void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.ToString() == "TC")
        {
            Destroy(_giftBoxAnim.gameObject);
        }
    }

    public void OpenNextLevelPopup(int level)
    {
        var newPopup = GameObject.Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity);
        newPopup.GetComponent<PopupManager>().InitLevel(level);
    }

    /// <summary>
    /// Spawns count coins at startPos that fly to the head bar's gold icon, each adding goldAdd
    /// gold on arrival, or twice that when isDouble is true. The type sets the count, the gold per
    /// coin, faster timing for fixed-position types and the analytics event. Types not listed keep
    /// 20 coins × 5 gold.
    /// </summary>
    IEnumerator coGiftGoldFly(Vector3 startPos, GoldFlyType m_type, System.Action callBackFun = null, bool isDouble = false)
    {
        Vector3 oriScale = _giftFlyGold.transform.localScale;
        int count = 20;
        int goldAdd = 5;
        int OffsetGold = 0;
        bool isOffset = false;
        bool isStandPos = false;//组合固定位置
        int eventType = 0;
        switch (m_type)
        {
            case GoldFlyType.GoldPack:
                count = M_Functions.RandomInt(10) + 15;
                goldAdd = 2;
                eventType = 3;
                break;
            case GoldFlyType.Ads_Gold:
                count = 25;
                goldAdd = 2;
                isStandPos = true;
                eventType = 5;
                break;

            case GoldFlyType.Redeem_Gold88:
                count = 22;
                goldAdd = 4;
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Gold100:
                count = 20;
                goldAdd = 5;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Gold320:
                count = 20;
                goldAdd = 16;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Gold550:
                count = 22;
                goldAdd = 25;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Gold1200:
                count = 24;
                goldAdd = 50;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack100:
                count = 20;
                goldAdd = 5;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack150:
                count = 20;
                goldAdd = 10;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack400:
                count = 20;
                goldAdd = 15;
                isOffset = true;
                OffsetGold = -10;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack4:
                count = 20;
                goldAdd = 60;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack5:
                count = 20;
                goldAdd = 200;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack6:
                count = 20;
                goldAdd = 440;
                isStandPos = true;
                eventType = 9;
                break;
            case GoldFlyType.Buy_SpecialOffer:
                count = 20;
                goldAdd = 30;
                isOffset = true;
                OffsetGold = -1;
                isStandPos = true;
                eventType = 9;
                break;
        }
        // Analytics gets the total before doubling; for example, Buy_Pack400 gives 20 × 15 - 10 =
        // 290. Types with event 9 are not reported here.
        if (eventType != 9)
        {
            Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(eventType, count * goldAdd + OffsetGold, "default");
        }
        // Coins spawn with random gaps under 5 ms, so the loop ends almost at once while the
        // tweens keep running.
        for (int i = 0; i < count; i++)
        {
            // Flight time is 0.6 to 1.2 s, shortened by 20 % for fixed-position types.
            float time = 0.8f + UnityEngine.Random.Range(-0.2f, 0.4f);
            if (isStandPos)
            {
                time *= 0.8f;
            }
            Vector3 finalPos = HeadInMap.Instance._goldImgTrans.position;
            GameObject flyGold = Instantiate(_giftFlyGold, startPos, Quaternion.identity) as GameObject;
            // Four-point path: the start; a burst point 100 to 600 (or 64 to 384) units away in a
            // random direction; a point halfway from there to the target, rotated by up to 15°;
            // then the gold icon.
            Vector3[] flyPath = new Vector3[4];
            flyPath[0] = flyGold.transform.position;
            flyPath[3] = finalPos;
            Vector3 randDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            randDir.Normalize();
            if (isStandPos)
            {
                flyPath[1] = flyPath[0] + randDir * UnityEngine.Random.Range(100f, 600f);
            }
            else
            {
                flyPath[1] = flyPath[0] + randDir * UnityEngine.Random.Range(64f, 384f);
            }

            flyPath[2] = flyPath[1] + (flyPath[3] - flyPath[1]).rotateZ(UnityEngine.Random.Range(-15f, 15f)) * 0.5f;
            Tweener tween = flyGold.transform.DOPath(flyPath, time, PathType.CatmullRom).SetEase(_giftFlyGoldCurve);
            // Scales up for the first two thirds of the flight, then back to the prefab's scale
            // for the last third.
            flyGold.transform.DOScale(1.6f * UnityEngine.Random.Range(0.8f, 1.5f), time * 0.6666f).SetEase( Ease.OutCirc );
            flyGold.transform.DOScale(oriScale, time * 0.3333f).SetEase( Ease.InCirc ).SetDelay( time * 0.6666f );
            if (isStandPos)
            {
                flyGold.GetComponent<SpriteRenderer>().DOFade(0, time * 4 / 5).SetEase(Ease.InExpo).From();
            }
            flyGold.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-45f, 45f));
            float lr = UnityEngine.Random.Range(0, 2) == 1 ? 1f : -1f;
            Vector3 randRot = Vector3.zero;
            randRot.z = UnityEngine.Random.Range(0f, 90f) * lr;
            flyGold.transform.DORotate(randRot, time, RotateMode.LocalAxisAdd);
            // Every coin's callback captures the same isOffset. The first coin to land pays
            // goldAdd + OffsetGold and clears the flag for the rest. callBackFun runs once per
            // coin, and its exceptions are swallowed.
            tween.OnComplete(() =>
            {
                Destroy(flyGold.gameObject);
                HeadInMap.Instance._goldImgTrans.GetComponent<CommonCode.Tween>().replay();
                //doubleCoin
                if (isOffset)
                {
                    if (isDouble)
                    {
                        M_GameData.AddPlayerGold((goldAdd + OffsetGold) * 2);
                    }
                    else
                    {
                        M_GameData.AddPlayerGold(goldAdd + OffsetGold);
                    }
                    isOffset = false;
                }
                else
                {
                    if (isDouble)
                    {
                        M_GameData.AddPlayerGold(goldAdd * 2);
                    }
                    else
                    {
                        M_GameData.AddPlayerGold(goldAdd);
                    }
                }
                HeadInMap.Instance.refreshGold();
                if (callBackFun != null)
                {
                    try
                    {
                        callBackFun();
                    }
                    catch
                    {

                    }
                }

                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded, -1f, 1f);
            });
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.005f));
        }
        // Refreshed here once spawning ends, and again by each coin as it lands.
        HeadInMap.Instance.refreshGold();
    }

    /// <summary>
    /// Called when a pack popup closes. It resumes the step animation if a level change is still in
    /// progress, and when the reward was claimed, it closes the pack whose ad ID matches.
    /// </summary>
    public void TryStepToNextLevel(bool isClaimed, M_VungleAds m_adsID)
    {
        isPopupOpened = false;
        if (isGoingNextLevel)
        {
            StartCoroutine(StepToNextLevel(M_GameData.getLastLevel()));
        }
        if (isClaimed)
        {
            for (int i = 0, _max = m_PackAdsID.Count; i < _max; i++)
            {
                if ((M_VungleAds)m_PackAdsID[i] == m_adsID)
                {
                    ((GameObject)m_PackGameObjects[i]).transform.Find("Pack").GetComponent<PackInMap>().ClosePack();
                    m_PackGameObjects.RemoveAt(i);
                    m_PackAdsID.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Each slice gets the value v = 1 - (i + 1 - s / 1100) × 0.25, with s the scrolled distance
    /// (-y - 50). Slices with v outside 0.1 to 1 are disabled; the rest take their height from
    /// positionCurve and their scale from scaleCurve. At s = 0, slices 0, 1 and 2 get 0.75, 0.5 and
    /// 0.25, while slice 3 gets 0 and hides.
    /// </summary>
    void LateUpdate()
    {
        // 云层位置与缩放.
        for (int i = 0; i < panels.Count; i++)
        {
            float _value = 1f - (i + 1 - (-_viewRootTrans.localPosition.y - offsetLength) / spacing) * 0.25f;
            if (_value < 0.1f || _value > 1f)
            {
                panels[i].SetActive(false);
            }
            else
            {
                panels[i].SetActive(true);
                panels[i].transform.localPosition = new Vector3(panels[i].transform.localPosition.x, positionCurve.Evaluate(_value) * 1000f + Mathf.Abs(_viewRootTrans.localPosition.y));
                panels[i].transform.localScale = new Vector3(scaleCurve.Evaluate(_value), scaleCurve.Evaluate(_value));
            }
        }

        // The cast comes before the integer division, so currentMap is the number of whole slices
        // scrolled and currentValue the remainder; for example, s = 2500 gives 2 and 300.
        currentMap = (int)(-_viewRootTrans.localPosition.y - offsetLength) / spacing;
        currentValue = (-_viewRootTrans.localPosition.y - offsetLength) % spacing;
        for (int j = 0; j < 3; j++)
        {
            // Curtain j takes sorting order 47 - 5 × (currentMap + j), just below slice currentMap
            // + j (order 50 - 5k) and above the next slice. Its alpha samples _colorCurve at 2 - j
            // + currentValue / 1100, so curtain 0 reads 2 to 3, curtain 1 reads 1 to 2 and curtain
            // 2 reads 0 to 1.
            _Curtain_Canvas[j].sortingOrder = 47 - currentMap * 5 - j * 5;
            _color[j].a = _colorCurve.Evaluate(3 - j - (spacing - currentValue) / spacing);
            _CurtainList_BG[j].color = _color[j];
        }

        // From slice 8 on, the three chapter backgrounds grow with scroll at rates 0.8, 1.0 and
        // 1.2. For example, slice 9 with 550 left over scales background 0 to 1 + 1.5 × 0.8 = 2.2.
        if (currentMap >= 8)
        {
            for (int k = 0; k < 3; k++)
            {
                mapBGs[k].localScale = Vector2.one + Vector2.one * (currentMap - 8 + currentValue / spacing) * (0.8f + k * 0.2f);
            }
        }

        // 滚动方向.
        if (lastScrollY == defalutY)
        {
            lastScrollY = _viewRootTrans.anchoredPosition.y;
        }
        else
        {
            // The delta is last minus current y. A positive delta (y fell since the last frame)
            // sets direction 1 and a negative one sets -1. A zero delta returns without touching
            // the mid items.
            _distanceChange = lastScrollY - _viewRootTrans.anchoredPosition.y;
            if (_distanceChange == 0f)
            {
                return;
            }
            if (_distanceChange > 0f)
            {
                direction = 1;
            }
            else if (_distanceChange < 0f)
            {
                direction = -1;
            }
            AddSpeedMidItems(_distanceChange);
            lastScrollY = _viewRootTrans.anchoredPosition.y;
        }
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // Ignores clicks during a level change or while isMapLock2 is set. Only the screenshot
        // button is handled.
        if (isGoingNextLevel && M_GameData.getLastLevel() <= preLevelInMap + Vals.Inst._totalLevelCount)
        {
            return;
        }
        if (isMapLock2)
        {
            return;
        }
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);
        if (go == ScreenShot)
        {
            M_Functions.IsScreenshotMod = true;
            M_GameData.setMapLevel(Vals.Inst.ScreenShotStartLevel);
            // Screenshot mode starts from ScreenShotStartLevel and loads build scene 2.
            Application.LoadLevel(2);
        }
    }

    /// <summary>
    /// Polls every second until the player picture is available, then uses it as the head image.
    /// </summary>
    private void InitHeadImg()
    {
        Sprite headSprite = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        if (headSprite != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + headSprite);
            m_HeadImg.sprite = headSprite;
        }
        else
        {
            this.delayCall(() =>
            {
                InitHeadImg();
            }, 1f);
        }
    }

    private void changeHeadImg(Sprite NewImg)
    {
        if (MapSource.Instance != null)
        {
            MapSource.Instance.HeadImgs[0] = NewImg;
        }
        m_HeadImg.sprite = NewImg;
        if (m_loadingImg != null)
        {
            Destroy(m_loadingImg);
        }
    }

    public void onBtnLevel(GameObject sender, PointerEventData evtData)
    {
        if (_inDraging || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        Map_BtnLevel btnLevel = sender.GetComponent<Map_BtnLevel>();
        // Outside test mode, only reached levels open. With last level 5, rwIndex 0 to 4 (levels 1
        // to 5) pass.
        if (!M_Functions.IsTestMod && btnLevel.rwIndex > M_GameData.getLastLevel() - 1)
        {
            return;
        }
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);
        M_GameData.isModGrow = false;
        M_GameData.isChallengeMod = false;
        OpenNextLevelPopup(btnLevel.rwIndex + 1);
    }

    /// <summary>
    /// Same rules as onBtnLevel, for callers that hold the Map_BtnLevel directly.
    /// </summary>
    public void OnBtnLevelClick(Map_BtnLevel btnLevel)
    {
        if (_inDraging || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        if (!M_Functions.IsTestMod && btnLevel.rwIndex > M_GameData.getLastLevel() - 1)
        {
            return;
        }
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);
        M_GameData.isModGrow = false;
        M_GameData.isChallengeMod = false;
        OpenNextLevelPopup(btnLevel.rwIndex + 1);
    }

    private void onBtnLevelDrag(GameObject sender, PointerEventData eventData)
    {
        if (_scrollRect == null || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        onScrollDrag(sender, eventData);
    }

    private void onBtnLevelDragStart(GameObject sender, PointerEventData eventData)
    {
        if (_scrollRect == null || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        onScrollDragStart(sender, eventData);
    }

    private void onBtnLevelDragEnd(GameObject sender, PointerEventData eventData)
    {
        if (_scrollRect == null || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        onScrollDragEnd(sender, eventData);
    }

    private void onScrollDrag(GameObject sender, PointerEventData eventData)
    {
        if (_scrollRect == null || isGoingNextLevel || _isJokerAni || !_inDraging)
        {
            return;
        }
        // Positions are scaled by _mapScrollSpeed before they reach the ScrollRect, so the map
        // scrolls at a different rate from the finger. The first drag event after each start is
        // dropped.
        eventData.position *= Vals.Inst._mapScrollSpeed;
        if (_skipFrame > 0)
        {
            _skipFrame--;
            return;
        }

        // Top edge zone: a chapter above exists, y is at or above -10 (-50 × 0.2), and the last
        // level is past GameMapID × 30 (or test mode is on). While the drag holds there, the bar
        // widens from 200 by 430 × elapsed / 0.8, and reaching 630 loads the previous chapter,
        // which then opens at its top.
        if (M_GameData.GameMapID > 0
            && _viewRootTrans.anchoredPosition.y >= -offsetLength * 0.2f
            && (M_GameData.getLastLevel() > M_GameData.GameMapID * 30 || M_Functions.IsTestMod))
        {
            // 拉到顶部加载上一章节.
            _loadTime += Time.deltaTime;
            if (!_loadBar_Go.activeInHierarchy)
            {
                _loadBar_Go.SetActive(true);
                _loadBar_Go.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 350f, 0f);
                MyDotweenAdd.FadeTo(_loadBar_Go, 1f, 0.15f, Ease.Linear, null);
            }
            // _loadTime grows only while drag events arrive, so holding still at the edge pauses
            // the fill.
            _currentBar = _barStart + (_barEnd - _barStart) * (_loadTime / _barFillTime);
            if (_currentBar > _barEnd)
            {
                _currentBar = _barEnd;
                M_GameData.IsMapLoadToTop = true;
                ChangeMap(-1);
            }
            _loadBar_Image.sizeDelta = new Vector2(_currentBar, _loadBar_Image.sizeDelta.y);
        }
        else if (M_GameData.GameMapID + 1 < Vals.Inst._totalLevelCount / 30
            && _viewRootTrans.anchoredPosition.y <= -spacing * 9 - offsetLength * 1.9f
            && (M_GameData.getLastLevel() - 30 > M_GameData.GameMapID * 30 || M_Functions.IsTestMod))
        {
            // 拉到底部加载下一章节.
            _loadTime += Time.deltaTime;
            // The bottom edge zone mirrors the top one. It needs a next chapter, y at or below
            // -9900 - 95 = -9995, and a last level that has reached the next chapter's first
            // level; for example, chapter 0 needs last level 31 or more.
            if (!_loadBar_Go.activeInHierarchy)
            {
                _loadBar_Go.SetActive(true);
                _loadBar_Go.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 350f, 0f);
                MyDotweenAdd.FadeTo(_loadBar_Go, 1f, 0.15f, Ease.Linear, null);
            }
            _currentBar = _barStart + (_barEnd - _barStart) * (_loadTime / _barFillTime);
            if (_currentBar > _barEnd)
            {
                _currentBar = _barEnd;
                M_GameData.IsMapLoadToTop = false;
                ChangeMap(1);
            }
            _loadBar_Image.sizeDelta = new Vector2(_currentBar, _loadBar_Image.sizeDelta.y);
        }
        else
        {
            // Leaving both edge zones resets the timer and fades the bar out.
            _loadTime = 0f;
            if (_loadBar_Go.activeInHierarchy)
            {
                MyDotweenAdd.FadeTo(_loadBar_Go, 0f, 0.15f, Ease.Linear, () =>
                {
                    _loadBar_Go.SetActive(false);
                });
            }
        }

        // Forwarded last, so the ScrollRect moves even while the bar fills.
        _scrollRect.OnDrag(eventData);
    }

    private void onScrollDragStart(GameObject sender, PointerEventData eventData)
    {
        if (_scrollRect == null || isGoingNextLevel || _isJokerAni)
        {
            return;
        }
        // A new drag kills the running tweener and resets the dropped-event count and the edge
        // timer. It scales both the press and the current positions like onScrollDrag does, so the
        // ScrollRect sees consistent coordinates.
        tweener.Kill();
        _skipFrame = 1;
        eventData.pressPosition *= Vals.Inst._mapScrollSpeed;
        eventData.position *= Vals.Inst._mapScrollSpeed;
        _scrollRect.OnBeginDrag(eventData);
        _inDraging = true;
        _loadTime = 0f;
        SpeedUpMidItems();
    }

    private void onScrollDragEnd(GameObject sender, PointerEventData eventData)
    {
        if (_scrollRect == null || isGoingNextLevel || _isJokerAni || !_inDraging)
        {
            return;
        }
        eventData.position *= Vals.Inst._mapScrollSpeed;
        _scrollRect.OnEndDrag(eventData);
        _inDraging = false;
        _loadTime = 0f;
        if (_loadBar_Go.activeInHierarchy)
        {
            MyDotweenAdd.FadeTo(_loadBar_Go, 0f, 0.15f, Ease.Linear, () =>
            {
                _loadBar_Go.SetActive(false);
            });
        }
    }

    public void AddFlyGold(Vector2 startPos, GoldFlyType m_type, System.Action callBackFun = null, bool isDouble = false)
    {
        StartCoroutine( coGiftGoldFly( startPos, m_type, callBackFun, isDouble ) );
    }

    private void UITaskShow()
    {
        isTaskOpen = true;
    }

    public void ClickToOpenGift()
    {

        //防止提前点开无法飞出金币
        if (Common_Expand.isTimeLock("isClickToOpenGift", 1f))
        {
            return;
        }
        // TC on the gift box is the animation State_Complete waits for before destroying the box.
        // Clicks are ignored while Common_Expand.isTimeLock reports the 1 s lock as active.
        _giftBoxAnim.state.SetAnimation(0, "TC", false);
    }

    public void OnNextMapClick(GameObject sender, PointerEventData evtData)
    {
        // Door clicks do nothing in the last chapter. Otherwise they need the same progress as the
        // bottom edge drag, or test mode.
        if (M_GameData.GameMapID + 1 >= Vals.Inst._totalLevelCount / 30)
        {
            Debug.Log("已经是最后章节了");
            return;
        }
        if (M_GameData.getLastLevel() - 30 > M_GameData.GameMapID * 30 || M_Functions.IsTestMod)
        {
            M_GameData.IsMapLoadToTop = false;
            ChangeMap(1);
        }
    }

    /// <summary>
    /// Changes GameMapID at once, resets the map level, then hands over to a loading canvas that
    /// gets a reference back to this manager. isLoading makes later calls return early, so repeated
    /// edge triggers spawn only one loading canvas.
    /// </summary>
    private void ChangeMap(int mapChange)
    {
        if (isLoading)
        {
            return;
        }
        isLoading = true;
        M_GameData.GameMapID += mapChange;
        M_GameData.ResetMapLevel();

        GameObject loadingSence = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity);
        loadingSence.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingNextMap, M_Functions.RandomLoading);
        loadingSence.GetComponent<LoadingManager>().m_mapsManager = this;
        MyDotweenAdd.FadeTo(_loadBar_Go, 0f, 0.15f, Ease.Linear);
    }

    public void LoadNewScene()
    {
        StartCoroutine(loadSence());
    }

    /// <summary>
    /// All tweens are killed first, so none keep targeting objects of the scene being unloaded;
    /// then Config.Scenes_MapChange loads asynchronously.
    /// </summary>
    IEnumerator loadSence()
    {
        DG.Tweening.DOTween.KillAll();
        async = Application.LoadLevelAsync( Config.Scenes_MapChange );
        yield return async;
    }

    /// <summary>
    /// headFrameSprite needs four sprites: 0 and 1 for non-subscribers, 2 and 3 for every other VIP
    /// state.
    /// </summary>
    public void UpdateHeadFrameImage()
    {
        if (M_GameData.GetVIPState() == VIPState.Not_Subscribed)
        {
            headFrameBig.sprite = headFrameSprite[0];
            headFrameSmall.sprite = headFrameSprite[1];
        }
        else
        {
            headFrameBig.sprite = headFrameSprite[2];
            headFrameSmall.sprite = headFrameSprite[3];
        }
        headFrameBig.SetNativeSize();
        headFrameSmall.SetNativeSize();
    }

    /// <summary>
    /// 显示氛围元素
    /// </summary>
    private void ShowEnvironmentItems()
    {
        //底部云 鱼 灰尘
        switch (M_GameData.GameMapID % 3)
        {
            // GameMapID % 3 picks one of three themes (cloud, fish or dust), placed at y -1380.
            case 0:
                PoolMaster.GetInstance().SpawnItem(PoolType.Map1_bottom_cloud, new Vector2(0, -1380));
                break;
            case 1:
                PoolMaster.GetInstance().SpawnItem(PoolType.Map2_bottom_fish, new Vector2(0, -1380));
                break;
            case 2:
                PoolMaster.GetInstance().SpawnItem(PoolType.Map3_bottom_dust, new Vector2(0, -1380));
                break;
            default:
                break;
        }

        //飞过的云 鱼 灰尘
        StartCoroutine(showMidItems());
    }

    /// <summary>
    /// Keeps one mid item alive. While the current one is active, it checks again every 3 s.
    /// Otherwise it spawns the theme's group, passes it the current scroll direction and waits its
    /// origTime plus 5 s.
    /// </summary>
    private IEnumerator showMidItems()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            if (_midItem != null && _midItem.isActiveAndEnabled)
            {
                yield return new WaitForSeconds(3f);
            }
            else
            {
                switch (M_GameData.GameMapID % 3)
                {
                    case 0:
                        _midItem = PoolMaster.GetInstance().SpawnItem(PoolType.Map1_cloudGroup, new Vector2(0, -1250)).GetComponent<map1_cloud>();
                        break;
                    case 1:
                        _midItem = PoolMaster.GetInstance().SpawnItem(PoolType.Map2_fishGroup, Vector3.zero).GetComponent<map2_fish>();
                        break;
                    case 2:
                        _midItem = PoolMaster.GetInstance().SpawnItem(PoolType.Map3_dustGroup, Vector3.zero).GetComponent<map3_dust>();
                        break;
                    default:
                        break;
                }
                _midItem.InitMapItems(direction);
                yield return new WaitForSeconds(_midItem.origTime + 5);
            }
        }
    }

    private void SpeedUpMidItems()
    {
        if (_midItem != null && _midItem.isActiveAndEnabled)
        {
            _midItem.SpeedUp();
        }
    }

    private void AddSpeedMidItems(float distance)
    {
        if (_midItem != null && _midItem.isActiveAndEnabled)
        {
            _midItem.AddSpeed(distance);
        }
    }

    /// <summary>
    /// Current pooled mid item. SpeedUpMidItems and AddSpeedMidItems skip it when it is null or
    /// inactive.
    /// </summary>
    private Map_Mid_Items _midItem;

    /// <summary>
    /// Disabling the manager clears every pooled item.
    /// </summary>
    private void OnDisable()
    {
        PoolMaster.GetInstance().PoolClear();
    }

    private void ShowFinger()
    {
        _fingerAmin.gameObject.SetActive( true );
        // Checked after activation because the finger stays inactive in the hierarchy when an
        // ancestor is inactive; in that case no animation is set.
        if (_fingerAmin.gameObject.activeInHierarchy)
        {
            _fingerAmin.state.SetAnimation( 0, "rc", false );
            _fingerAmin.state.AddAnimation( 0, "dj", true, 0f );
        }
    }

    /// <summary>
    /// Opens a new task manager with finished as its callback; finished is null when the call comes
    /// from TaskShowEnd.
    /// </summary>
    public void ShowTaskManager(System.Action finished = null)
    {
        m_taskManager = GameObject.Instantiate(_taskPrefab).GetComponent<TaskManager>();
        m_taskManager.InitCallBacks(finished);
    }
}
