/*
 * Runs the challenge-activity popup, where the player races two simulated opponents by level.
 * Start sets the opponent pacing constants, slides the panel in and loads the current activity
 * config; on a first open it also picks a random reward set. InitUi then shows one panel. While
 * the end timestamp is ahead, this is the start panel with rewards and a live countdown. Otherwise
 * InitLevel advances the opponents' saved levels, and the win or fail panel appears with a
 * three-row ranking. The button handlers write the persisted challenge state and close through
 * ClosePopup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using DG;
using Fenrirel.Language;

public class ActivityChallenge : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Scaler;
    [SerializeField]
    private GameObject m_Shade;
    [SerializeField]
    private Sprite[] _giftSprite;

    [SerializeField]
    private GameObject _startObj; //开始探战的对象
    [SerializeField]
    private GameObject _startLight; //开始探战的对象上的光效
    [SerializeField]
    private Image[] _giftImg;
    [SerializeField]
    private Text[] _giftNumText;
    [SerializeField]
    private Text _countDownText;

    [SerializeField]
    private GameObject _winObj; //成功获胜的对象
    [SerializeField]
    private GameObject _winLight; //成功获胜的对象上的光效
    [SerializeField]
    private Image[] _giftWinImg;
    [SerializeField]
    private Text[] _giftWinNumText;
    [SerializeField]
    private Image[] _rankWinHeadImg;
    [SerializeField]
    private Image[] _rankWinHeadBgImg;
    [SerializeField]
    private Text[] _rankWinLevelText;
    [SerializeField]
    private Image[] _rankWinVipImg;

    [SerializeField]
    private GameObject _failObj; //失败的对象框
    [SerializeField]
    private Image[] _giftFailImg;
    [SerializeField]
    private Text[] _giftFailNumText;
    [SerializeField]
    private Image[] _rankFailHeadImg;
    [SerializeField]
    private Image[] _rankFailHeadBgImg;
    [SerializeField]
    private Text[] _rankFailLevelText;
    [SerializeField]
    private Image[] _rankFailVipImg;
    [SerializeField]
    private RectTransform _failFlagRect;

    [SerializeField]
    private Sprite[] _headSprite;
    [SerializeField]
    private Sprite[] _headBgSprite;

    private int _playerLevel; //玩家等级，（活动期间）
    private int _npc1Level; //玩家最近的对手等级，（活动期间）
    private int _npc2Level; //玩家最远的对手等级，（活动期间）
    /// <summary>
    /// claimButtonClick reads this flag so that the first press opens the gift pack and the second
    /// press refreshes the activity and closes the popup.
    /// </summary>
    private bool isGetReward = false; //是否领取奖励了，作为回退逻辑

    /// <summary>
    /// Config entry for the current activity index, set in Start and read by InitGiftData.
    /// </summary>
    private Activity _activityData;

    /// <summary>
    /// InitLevel divides elapsed minutes by these values: dividing by the Max value gives the
    /// smallest level gain, and dividing by the Min value gives the largest.
    /// </summary>
    private int ranNpc1Min; //玩家最近的对手，1小时刷新的关卡数量（最低数值）
    private int ranNpc1Max; //玩家最近的对手，1小时刷新的关卡数量（最高数值）
    private int ranNpc2Min; //玩家最远的对手，1小时刷新的关卡数量（最低数值）
    private int ranNpc2Max; //玩家最远的对手，1小时刷新的关卡数量（最高数值）

    /// <summary>
    /// Caps on the minutes credited to each opponent; once a cap would be exceeded, InitLevel
    /// credits only the minutes left under it.
    /// </summary>
    private int runTimeMaxNpc1; //玩家最近的对手的最大运行时间
    private int runTimeMaxNpc2; //玩家最远的对手的最大运行时间
    /// <summary>
    /// Set only when this opening chose the reward set. It stops IEndTime from reloading the UI,
    /// and it makes the start button run the first-time setup.
    /// </summary>
    private bool isFirstInto = false;
    private IEnumerator endTimecCo;

    /// <summary>
    /// Player avatar used in the player's rank row; InitHeadSpr replaces it once a profile picture
    /// is available.
    /// </summary>
    [SerializeField]
    private Sprite m_HeadSpr;

    private void Start()
    {
        // These must be set before InitUi runs, because InitLevel divides by the ranNpc values and
        // caps time with the runTimeMax values.
        ranNpc1Min = 2;
        ranNpc1Max = 6;
        ranNpc2Min = 4;
        ranNpc2Max = 8;
        runTimeMaxNpc1 = 50;
        runTimeMaxNpc2 = 30;

        // The shade starts hidden here and is turned on by ClosePopup.
        m_Shade.SetActive(false);
        UIMovement.GetInstance().UI_MoveIn(this.m_Scaler);

        _activityData = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()];

        // InitHeadSpr can keep retrying each second, so the ranking may be built first with the
        // serialized default sprite.
        InitHeadSpr();

        if (M_GameData.GetActivityChallengeIsFirst())
        {
            // 第一次打开此活动
            isFirstInto = true;
            // The int overload of Random.Range excludes the maximum, so the index is a valid
            // reward set. It is stored both as the reward number read by InitGiftData and as the
            // next reward index.
            var randomNum = UnityEngine.Random.Range(0, _activityData.activityReward.Length);
            M_GameData.setActivityChallengeRewardNum(randomNum);
            M_GameData.SetActivityNextRewardIndex(randomNum);
        }

        InitUi();
    }

    /// <summary>
    /// All three panels are hidden first, so exactly one of them is visible when this method
    /// returns.
    /// </summary>
    private void InitUi()
    {
        _startObj.SetActive(false);
        _winObj.SetActive(false);
        _failObj.SetActive(false);

        // The activity still runs while its end timestamp is strictly ahead of now.
        if (M_GameData.GetActivityEndTimeStamp() > M_Functions.GetTimeStampToInt64())
        {
            // 活动未结束，展示开始界面
            if (endTimecCo != null)
            {
                // InitUi can run again from the button handlers, so the old countdown is stopped
                // before a new one starts.
                StopCoroutine(endTimecCo);
            }
            endTimecCo = IEndTime();
            StartCoroutine(endTimecCo);

            InitGiftData(_activityData, _giftImg, _giftNumText);

            _startObj.SetActive(true);
            _startLight.SetActive(true);
        }
        else
        {
            // 活动结束，已经被迫退出活动
            InitLevel();
            // Ties count as a win: the player wins when at least level with both opponents. For
            // example, player 30 against 30 and 25 wins.
            if (_playerLevel >= _npc1Level && _playerLevel >= _npc2Level)
            {
                // 挑战成功
                InitGiftData(_activityData, _giftWinImg, _giftWinNumText);
                InitRankData(_rankWinHeadImg, _rankWinLevelText, _rankWinVipImg, _rankWinHeadBgImg);
                _winObj.SetActive(true);
                _winLight.SetActive(true);
                ActivityManage.Instance.ShowActivityRank(false);

                // 挑战成功
                Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_RankActivity_Win);
            }
            else
            {
                // 挑战失败
                InitGiftData(_activityData, _giftFailImg, _giftFailNumText);
                InitRankData(_rankFailHeadImg, _rankFailLevelText, _rankFailVipImg, _rankFailHeadBgImg);
                _failObj.SetActive(true);
                // The fail flag swings after a short delay, once the fail panel is already
                // visible.
                StartCoroutine(IStartAni());
                ActivityManage.Instance.ShowActivityRank(false);

                //挑战失败
                Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_RankActivity_Lose);
            }
        }

    }

    /// <summary>
    /// Waits half a second, then uses DOTween to rotate the fail flag to -40 degrees around Z over
    /// one second.
    /// </summary>
    private IEnumerator IStartAni()
    {
        yield return new WaitForSeconds(0.5f);
        _failFlagRect.DOLocalRotate(new Vector3(0, 0, -40), 1);
    }

    /// <summary>
    /// Writes the countdown text before checking the end, so the label shows the final value before
    /// the loop breaks.
    /// </summary>
    private IEnumerator IEndTime()
    {
        while (true)
        {
            _countDownText.text = M_GameData.GetActivityCountdown();
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp())
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
        // On a later open the view switches to win or fail when time runs out; on a first open the
        // start panel stays as it is.
        if (!isFirstInto)
        {
            InitUi();
        }
    }

    /// <summary>
    /// Fills up to giftImg.Length reward slots from the set chosen on first open, so giftNumText
    /// must be at least as long as giftImg. Slots past the set's reward count stay hidden. For
    /// example, 3 slots with 2 rewards shows slots 0 and 1.
    /// </summary>
    private void InitGiftData(Activity activityData, Image[] giftImg, Text[] giftNumText)
    {
        //初始化礼物相关UI
        for (var i = 0; i < giftImg.Length; i++)
        {
            giftImg[i].gameObject.SetActive(false);
            giftNumText[i].gameObject.SetActive(false);
        }
        var num = M_GameData.getActivityChallengeRewardNum();
        Debug.Log("num:\t" + num);

        for (var i = 0; i < giftImg.Length; i++)
        {
            // Stops at the end of the reward set, so a shorter set leaves the remaining slots
            // hidden.
            if (activityData.activityReward[num].activityReward.Length - 1 < i) break;

            giftImg[i].gameObject.SetActive(true);
            giftNumText[i].gameObject.SetActive(true);
            // The reward type picks a fixed _giftSprite index, from Gold at 0 to Heart at 4. Any
            // other type leaves the slot visible with whatever sprite and text it already had.
            switch (activityData.activityReward[num].activityReward[i].type)
            {
                case ActivityRewardType.Gold:
                    giftImg[i].sprite = _giftSprite[0];
                    giftImg[i].SetNativeSize();
                    giftNumText[i].text = "x" + activityData.activityReward[num].activityReward[i].number;
                    break;
                case ActivityRewardType.Lollipop:
                    giftImg[i].sprite = _giftSprite[1];
                    giftImg[i].SetNativeSize();
                    giftNumText[i].text = "x" + activityData.activityReward[num].activityReward[i].number;
                    break;
                case ActivityRewardType.Rocket:
                    giftImg[i].sprite = _giftSprite[2];
                    giftImg[i].SetNativeSize();
                    giftNumText[i].text = "x" + activityData.activityReward[num].activityReward[i].number;
                    break;
                case ActivityRewardType.FlyingSaucer:
                    giftImg[i].sprite = _giftSprite[3];
                    giftImg[i].SetNativeSize();
                    giftNumText[i].text = "x" + activityData.activityReward[num].activityReward[i].number;
                    break;
                case ActivityRewardType.Heart:
                    giftImg[i].sprite = _giftSprite[4];
                    giftImg[i].SetNativeSize();
                    giftNumText[i].text = "x" + activityData.activityReward[num].activityReward[i].number;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Orders the player and both opponents from the highest level in row 0 to the lowest in row 2.
    /// The player row gets m_HeadSpr, and for subscribers also the VIP background and badge.
    /// Opponent 1 always uses _headSprite[0] and opponent 2 uses _headSprite[1]. Each array needs
    /// at least three entries.
    /// </summary>
    private void InitRankData(Image[] headImg, Text[] levelText, Image[] vipImg, Image[] headBgImg)
    {
        var strLevel = LanguageUtil.instance.GetUI("label.level");

        //清除vip标识
        for (var i = 0; i < vipImg.Length; i++)
        {
            // Every badge is hidden and every background is reset to index 1, so only the player
            // row can end up with the VIP look.
            vipImg[i].gameObject.SetActive(false);
        }

        //初始化背景框
        for (var i = 0; i < headBgImg.Length;i++)
        {
            headBgImg[i].sprite = _headBgSprite[1];
        }

        // A tie places the player above the opponent, matching the >= win test in InitUi. For
        // example, player 40, npc1 35 and npc2 42 goes to the else branch, then player >= npc1,
        // giving the order npc2, player, npc1.
        if (_playerLevel >= _npc2Level)
        {
            if (_npc2Level >= _npc1Level)
            {
                headImg[0].sprite = m_HeadSpr;
                levelText[0].text = strLevel + _playerLevel;
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    headBgImg[0].sprite = _headBgSprite[0];
                    vipImg[0].gameObject.SetActive(true);
                }

                headImg[1].sprite = _headSprite[1];
                levelText[1].text = strLevel + _npc2Level;
                headImg[2].sprite = _headSprite[0];
                levelText[2].text = strLevel + _npc1Level;
            }
            else
            {
                if (_playerLevel >= _npc1Level)
                {
                    headImg[0].sprite = m_HeadSpr;
                    levelText[0].text = strLevel + _playerLevel;
                    if (M_GameData.GetVIPState() == VIPState.Subscribe)
                    {
                        headBgImg[0].sprite = _headBgSprite[0];
                        vipImg[0].gameObject.SetActive(true);
                    }

                    headImg[1].sprite = _headSprite[0];
                    levelText[1].text = strLevel + _npc1Level;
                    headImg[2].sprite = _headSprite[1];
                    levelText[2].text = strLevel + _npc2Level;
                }
                else
                {
                    headImg[0].sprite = _headSprite[0];
                    levelText[0].text = strLevel + _npc1Level;

                    headImg[1].sprite = m_HeadSpr;
                    levelText[1].text = strLevel + _playerLevel;
                    if (M_GameData.GetVIPState() == VIPState.Subscribe)
                    {
                        headBgImg[1].sprite = _headBgSprite[0];
                        vipImg[1].gameObject.SetActive(true);
                    }

                    headImg[2].sprite = _headSprite[1];
                    levelText[2].text = strLevel + _npc2Level;
                }
            }
        }
        else
        {
            if (_playerLevel >= _npc1Level)
            {
                headImg[0].sprite = _headSprite[1];
                levelText[0].text = strLevel + _npc2Level;
                headImg[1].sprite = m_HeadSpr;
                levelText[1].text = strLevel + _playerLevel;
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    headBgImg[1].sprite = _headBgSprite[0];
                    vipImg[1].gameObject.SetActive(true);
                }

                headImg[2].sprite = _headSprite[0];
                levelText[2].text = strLevel + _npc1Level;
            }
            else
            {
                // The player is last here; the two opponents are ordered by level, with npc2
                // placed above npc1 when they are equal.
                if (_npc2Level < _npc1Level)
                {
                    headImg[0].sprite = _headSprite[0];
                    levelText[0].text = strLevel + _npc1Level;
                    headImg[1].sprite = _headSprite[1];
                    levelText[1].text = strLevel + _npc2Level;
                    headImg[2].sprite = m_HeadSpr;
                    levelText[2].text = strLevel + _playerLevel;
                    if (M_GameData.GetVIPState() == VIPState.Subscribe)
                    {
                        headBgImg[2].sprite = _headBgSprite[0];
                        vipImg[2].gameObject.SetActive(true);
                    }
                }
                else
                {
                    headImg[0].sprite = _headSprite[1];
                    levelText[0].text = strLevel + _npc2Level;
                    headImg[1].sprite = _headSprite[0];
                    levelText[1].text = strLevel + _npc1Level;
                    headImg[2].sprite = m_HeadSpr;
                    levelText[2].text = strLevel + _playerLevel;
                    if (M_GameData.GetVIPState() == VIPState.Subscribe)
                    {
                        headBgImg[2].sprite = _headBgSprite[0];
                        vipImg[2].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the player's last level and advances both opponents' saved levels, clamping each at
    /// the total level count. It then caches all three levels for the win test and the ranking. The
    /// persisted first-into flag picks between the first-visit rules and the accumulating rules.
    /// </summary>
    private void InitLevel()
    {
        _playerLevel = M_GameData.getLastLevel();
        // On later visits, each opponent gains levels from the minutes elapsed since its saved
        // timestamp, limited by its runtime cap.
        if (!M_GameData.getActivityChallengeFirstIntoApp())
        {
            // 之前开启挑战过，读存档，累加机制
            M_GameData.setActivityChallengePlayerLevel(_playerLevel);

            //npc1关卡
            var timeTemp = M_Functions.GetTimeStampToInt64() -
                           M_GameData.getActivityChallengeNpc1Time();
            // Whole minutes elapsed; for example, 725 seconds gives 12.
            var minNpc1Temp = (int)Math.Floor(timeTemp / 60f);
            // If the accumulated minutes would pass the cap, the timestamp resets to now and only
            // the remainder is credited. For example, with cap 50, 45 minutes accumulated and 12
            // elapsed, 5 minutes are credited and 50 is stored.
            if (minNpc1Temp + M_GameData.getChallengeRuntimeNpc1() <= runTimeMaxNpc1)
            {
                M_GameData.setChallengeRuntimeNpc1(minNpc1Temp + M_GameData.getChallengeRuntimeNpc1());
            }
            else
            {
                //重刷时间
                M_GameData.setActivityChallengeNpc1Time(M_Functions.GetTimeStampToInt64());
                minNpc1Temp = runTimeMaxNpc1 - M_GameData.getChallengeRuntimeNpc1();
                M_GameData.setChallengeRuntimeNpc1(runTimeMaxNpc1);
            }

            // Integer division sets the gain range from minutes/6 to minutes/2. For example, 12
            // minutes allows 2 to 6 levels, and under 2 minutes npc1 gains nothing.
            var npc1PassLevelMin = minNpc1Temp / ranNpc1Max; //关卡增加数的最小值
            var npc1PassLevelMax = minNpc1Temp / ranNpc1Min; //关卡增加数的最大值
            if (npc1PassLevelMax > 0)
            {
                var installNumberNpc1 =
                    UnityEngine.Random.Range(npc1PassLevelMin, npc1PassLevelMax + 1);
                var npc1Tmp = M_GameData.getActivityChallengeNpc1Level();
                M_GameData.setActivityChallengeNpc1Level(installNumberNpc1 + npc1Tmp); //Npc1 当前关卡
            }
            var npc1LevelMaxTmp = M_GameData.getActivityChallengeNpc1Level();
            // Keeps the opponent from passing the last level of the game.
            if (npc1LevelMaxTmp > Vals.Inst._totalLevelCount)
            {
                npc1LevelMaxTmp = Vals.Inst._totalLevelCount;
            }
            M_GameData.setActivityChallengeNpc1Level(npc1LevelMaxTmp);
            _npc1Level = M_GameData.getActivityChallengeNpc1Level();


            //npc2关卡
            var timeTemp2 = M_Functions.GetTimeStampToInt64() -
                            M_GameData.getActivityChallengeNpc2Time();
            // Npc2 follows the same steps with cap 30 and divisors 8 and 4. For example, 12
            // minutes allows 1 to 3 levels, and under 4 minutes there is no gain.
            var minNpc2Temp = (int)Math.Floor(timeTemp2 / 60f);
            if (minNpc2Temp + M_GameData.getChallengeRuntimeNpc2() <= runTimeMaxNpc2)
            {
                M_GameData.setChallengeRuntimeNpc2(minNpc2Temp + M_GameData.getChallengeRuntimeNpc2());
            }
            else
            {
                //重刷时间
                M_GameData.setActivityChallengeNpc2Time(M_Functions.GetTimeStampToInt64());
                minNpc2Temp = runTimeMaxNpc2 - M_GameData.getChallengeRuntimeNpc2();
                M_GameData.setChallengeRuntimeNpc2(runTimeMaxNpc2);
            }

            var npc2PassLevelMin = minNpc2Temp / ranNpc2Max; //关卡增加数的最小值
            var npc2PassLevelMax = minNpc2Temp / ranNpc2Min; //关卡增加数的最大值
            if (npc2PassLevelMax > 0)
            {
                var installNumberNpc2 =
                    UnityEngine.Random.Range(npc2PassLevelMin, npc2PassLevelMax + 1);
                var npc2Tmp = M_GameData.getActivityChallengeNpc2Level();
                M_GameData.setActivityChallengeNpc2Level(installNumberNpc2 + npc2Tmp); //Npc2 当前关卡
            }
            var npc2LevelMaxTmp = M_GameData.getActivityChallengeNpc2Level();
            if (npc2LevelMaxTmp > Vals.Inst._totalLevelCount)
            {
                npc2LevelMaxTmp = Vals.Inst._totalLevelCount;
            }
            M_GameData.setActivityChallengeNpc2Level(npc2LevelMaxTmp);
            _npc2Level = M_GameData.getActivityChallengeNpc2Level();
        }
        else
        {
            // 第一次开启挑战，离线不加成，存档时间
            var tempTime = M_Functions.GetTimeStampToInt64() - M_GameData.getActivityChallengeNpc1Time();
            // On the first visit, time since npc1's saved timestamp counts in whole 4-hour blocks
            // of 14400 seconds. Each block adds 1–5 levels to npc1 and 0–1 to npc2, so 9 hours
            // gives two rolls each. This branch does not save the player's level.
            var temp = (int)Math.Floor(tempTime / 14400f);
            if (temp > 0)
            {
                //存在达到触发时间的情况
                for (var i = 0; i < temp; i++)
                {
                    var installNumberNpc1 =
                        UnityEngine.Random.Range(1, 6);
                    var npc1Temp = M_GameData.getActivityChallengeNpc1Level();
                    M_GameData.setActivityChallengeNpc1Level(installNumberNpc1 + npc1Temp); //Npc1 当前关卡

                    var installNumberNpc2 =
                        UnityEngine.Random.Range(0, 2);
                    var npc2Temp = M_GameData.getActivityChallengeNpc2Level();
                    M_GameData.setActivityChallengeNpc2Level(installNumberNpc2 + npc2Temp); //Npc2 当前关卡
                }
            }
            else
            {
                // With no full block elapsed, npc1 gains one level once the elapsed seconds exceed
                // 10% of the activity duration in hours, capped at 900. For example, a 2-hour
                // activity gives 720 seconds, and a 48-hour one is capped at 900.
                var waitTimeMax = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].duration * 0.1f * 3600f;
                if (tempTime > (waitTimeMax > 900 ? 900 : waitTimeMax))
                {
                    var npc1Tmp = M_GameData.getActivityChallengeNpc1Level();
                    M_GameData.setActivityChallengeNpc1Level(1 + npc1Tmp);
                }
            }
            var npc2LevelMaxTmp = M_GameData.getActivityChallengeNpc2Level();
            if (npc2LevelMaxTmp > Vals.Inst._totalLevelCount)
            {
                npc2LevelMaxTmp = Vals.Inst._totalLevelCount;
            }
            M_GameData.setActivityChallengeNpc2Level(npc2LevelMaxTmp);
            var npc1lLevelMaxTmp = M_GameData.getActivityChallengeNpc1Level();
            if (npc1lLevelMaxTmp > Vals.Inst._totalLevelCount)
            {
                npc1lLevelMaxTmp = Vals.Inst._totalLevelCount;
            }
            M_GameData.setActivityChallengeNpc1Level(npc1lLevelMaxTmp);
            // Clearing the flag sends later calls into the accumulating branch.
            if (M_GameData.getActivityChallengeFirstIntoApp())
            {
                M_GameData.setActivityChallengeFirstIntoApp(false);
            }
            _npc1Level = M_GameData.getActivityChallengeNpc1Level();
            _npc2Level = M_GameData.getActivityChallengeNpc2Level();
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// Stops the countdown so it cannot rebuild the UI on a closing panel, notifies the map
    /// manager, shows the shade and slides the panel out.
    /// </summary>
    private void ClosePopup()
    {
        if (endTimecCo != null)
        {
            StopCoroutine(endTimecCo);
        }
        MapsManager._inst.ActivityPopupShowEnd();
        m_Shade.SetActive(true);
        UIMovement.GetInstance().UI_MoveOut(this.m_Scaler);
    }

    /// <summary>
    /// If no profile picture is returned, this schedules itself again after one second through
    /// delayCall and repeats until one exists. It only updates m_HeadSpr, so rank rows already
    /// built keep their earlier sprite.
    /// </summary>
    private void InitHeadSpr()
    {
        var spr = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        if (spr != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + spr);
            m_HeadSpr = spr;
        }
        else
        {
            Common_Expand.delayCall(this, () => { InitHeadSpr(); }, 1);
        }
    }


    #region unity 事件交互

    /// <summary>
    /// On a first open, the challenge starts only when more time remains than a threshold;
    /// otherwise the popup closes, and the activity is refreshed first if it has already ended. On
    /// later opens, the button shows the ranking while the activity runs, or rebuilds the UI once
    /// it has ended.
    /// </summary>
    public void startOkButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        if (isFirstInto)
        {
            // The threshold is 20% of the duration, capped at 30 minutes. For example, a 2-hour
            // activity needs more than 1440 seconds left, and a 4-hour one is capped at 1800.
            var activityRemaining =
                Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].duration * 0.2f * 3600;
            if (M_GameData.GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64() >
                (activityRemaining > 30 * 60 ? 30 * 60 : activityRemaining))
            {
                ActivityManage.Instance.ShowActivityRank(true);
                M_GameData.SetActivityChallengeIsFirst(false);
                // Both opponents start at the player's current last level, and all three
                // timestamps start at now; InitLevel later measures elapsed time from these
                // values.
                M_GameData.setActivityChallengePlayerLevel(0);
                M_GameData.setActivityChallengeNpc1Level(M_GameData.getLastLevel());
                M_GameData.setActivityChallengeNpc2Level(M_GameData.getLastLevel());
                M_GameData.setActivityChallengeStartTime(M_Functions.GetTimeStampToInt64());
                M_GameData.setActivityChallengeNpc1Time(M_Functions.GetTimeStampToInt64());
                M_GameData.setActivityChallengeNpc2Time(M_Functions.GetTimeStampToInt64());
                // Reseeds Unity's random generator with the current second (0–59) before the
                // opponents' later level rolls.
                UnityEngine.Random.InitState(DateTime.Now.Second);

                #region 运行中状态

                // These flags mark the challenge as running until a claim or fail button clears
                // the in-challenge flag.
                M_GameData.SetIsInActivity(true);
                M_GameData.SetActivityIsInChallenge(true);

                #endregion

                ClosePopup();
            }
            else
            {
                // The activity is refreshed only if it has already ended; otherwise the popup just
                // closes.
                if (M_GameData.GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64() <= 0)
                {
                    ActivityManage.Instance.RefreshActivity(false);
                }
            }
            ClosePopup();
        }
        else
        {
            if (M_GameData.GetActivityEndTimeStamp() > M_Functions.GetTimeStampToInt64())
            {
                ActivityManage.Instance.ShowActivityRank(true);
                ClosePopup();
            }
            else
            {
                InitUi();
            }
        }
    }

    /// <summary>
    /// The first press marks the reward as taken, leaves the in-challenge state and opens the gift
    /// pack; the next press refreshes the activity and closes the popup.
    /// </summary>
    public void claimButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        if (isGetReward)
        {
            ActivityManage.Instance.RefreshActivity(false);
            ClosePopup();
        }
        else
        {
            isGetReward = true;
            M_GameData.SetActivityIsInChallenge(false);
            ActivityManage.Instance.OpenActivityGiftPack();
        }
    }

    /// <summary>
    /// Leaves the in-challenge state, refreshes the activity and closes the popup in a single
    /// press.
    /// </summary>
    public void failOkButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        M_GameData.SetActivityIsInChallenge(false);
        ActivityManage.Instance.RefreshActivity(false);
        ClosePopup();
    }

    #endregion
}
