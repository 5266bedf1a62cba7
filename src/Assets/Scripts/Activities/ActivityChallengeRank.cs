/*
 * Runs a three-row race leaderboard for a timed challenge event, where the player competes against
 * two simulated rivals whose levels rise on timers. Start builds state in a fixed order. InitData
 * records the row slot positions that later steps reset to. InitLevel catches the rivals up for
 * time spent away, reading and writing shared M_GameData values, and starts one repeating
 * coroutine per rival. InitUi then draws the rows. Each rival coroutine waits a random number of
 * minutes, adds one level, animates the rows when the rival passes someone, then rebuilds the rows
 * and schedules itself again; a once-a-second coroutine tracks event progress and closes the popup
 * at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The row arrays (_rankPos, _rankHeadImg, _rankLevelText, _rankWordObj, _rankWordText,
/// _rankHeadBgImg, _rankVipImg) are indexed 0 to 2 by rank, so index 0 always holds whoever has the
/// highest level and index 2 the lowest.
/// </summary>
public class ActivityChallengeRank : MonoBehaviour
{
    /// <summary>
    /// Raised from 0 to 670 units as event time passes, by IEndTime and InitLevel; OnDisable puts
    /// it back at zero.
    /// </summary>
    [SerializeField] private RectTransform _rankParRect;
    /// <summary>
    /// Fill runs from 0.55 at the event start to 1 at its end.
    /// </summary>
    [SerializeField] private Image _rankFlagFillImg;
    [SerializeField] private Image[] _rankHeadImg;
    [SerializeField] private Text[] _rankLevelText;
    /// <summary>
    /// Index 0 is drawn for NPC1 and index 1 for NPC2 in every ordering UpdateRankData builds.
    /// </summary>
    [SerializeField] private Sprite[] _headSprite;
    [SerializeField] private GameObject[] _rankWordObj;
    [SerializeField] private Text[] _rankWordText;
    [SerializeField] private Image[] _rankHeadBgImg;
    [SerializeField] private Image[] _rankVipImg;
    /// <summary>
    /// Index 1 is given to every row first; index 0 replaces it on the player's row only while the
    /// VIP state is Subscribe.
    /// </summary>
    [SerializeField] private Sprite[] _headBgSpr;
    /// <summary>
    /// Row slots that the overtake tweens move; UpdateRankData snaps them back to rankStartPosY
    /// before redrawing.
    /// </summary>
    [SerializeField] private RectTransform[] _rankPos;
    /// <summary>
    /// Player head sprite; InitHeadSpr swaps in the platform photo once one is available, and it
    /// shows from the next UpdateRankData.
    /// </summary>
    [SerializeField] private Sprite m_HeadSpr;
    private Tweener tweener;
    /// <summary>
    /// Sampled with the tween value and scaled by -300 to give the climbing row its sideways offset
    /// while it moves up.
    /// </summary>
    [SerializeField] private AnimationCurve _leftUpCur;
    /// <summary>
    /// Resting Y of each _rankPos slot, captured once in InitData; the tweens interpolate between
    /// these values.
    /// </summary>
    private float[] rankStartPosY;
    private int _playerLevel;
    private int _npc1Level;
    private int _npc2Level;
    /// <summary>
    /// Per-level pace bounds in minutes: NPC1 takes 2 to 6 minutes per level, NPC2 takes 4 to 8.
    /// </summary>
    private int ranNpc1Min;
    private int ranNpc1Max;
    private int ranNpc2Min;
    private int ranNpc2Max;
    private IEnumerator INpc1Levelco;
    private IEnumerator INpc2Levelco;
    private IEnumerator IShowWordCo;
    private bool isShowNpc1Word;
    private bool isShowNpc2Word;
    /// <summary>
    /// True while a speech bubble is on screen; new bubbles requested meanwhile are dropped, not
    /// queued.
    /// </summary>
    private bool isInShowWordTime;
    /// <summary>
    /// Set by the first-into path of InitLevel so Start shows an opening phrase from the first-word
    /// lists.
    /// </summary>
    private bool isFirstInto;
    /// <summary>
    /// Each entry tracks which row's widgets it owns and its rank in num (1 top, 3 bottom),
    /// rewritten by every UpdateRankData call.
    /// </summary>
    private ChallengeRank player;
    private ChallengeRank npc1;
    private ChallengeRank npc2;
    /// <summary>
    /// Seconds per minute, so a random minute count times timeMin is the coroutine wait.
    /// </summary>
    private float timeMin;
    private Tweener twNpc1Up;
    private Tweener twNpc2Up;
    /// <summary>
    /// Length in seconds of each overtake tween; NPC2's wait also adds it.
    /// </summary>
    private float upMin;
    /// <summary>
    /// Caps on the total minutes of advancement each rival may build up, held in M_GameData runtime
    /// counters; once a step would pass the cap, that rival stops climbing.
    /// </summary>
    private int runTimeMaxNpc1;
    private int runTimeMaxNpc2;

    /// <summary>
    /// Phrases for NPC1; the FirstWord list is used only when UpdateShowWord is called with isFirst
    /// true.
    /// </summary>
    private static string[] HatWomenFirstWord = new string[3]
    {
        "Play hard,go fast.", "If my phone have full battery,i can pass more levels!", "You can never catch me."
    };

    /// <summary>
    /// Phrases for NPC2, used the same way as the NPC1 lists.
    /// </summary>
    private static string[] HairWomenFirstWord = new string[3]
    {
        "Long time no see!",
        "I really have fun in these lastest levels.You can have a try!",
        "It's really a good idea to pass levels while watching the TV."
    };

    private static string[] HatWomenWord = new string[3]
    {
        "I will wait for you at the end with the huge prize^^!", "You are so slow, challenge me!",
        "You know, these levels are super easy for me!"
    };

    private static string[] HairWomenWord = new string[3]
    {
        "Wow,i am sorry for a little faster than you!", "You can do it!", "Move forward, you can make it!"
    };

    /// <summary>
    /// InitData must run before InitLevel because InitLevel's timers and later UpdateRankData calls
    /// read rankStartPosY and the ChallengeRank objects it creates.
    /// </summary>
    private void Start()
    {
        InitData();
        InitLevel();
        InitHeadSpr();
        InitUi();
        StartCoroutine(IEndTime());

        // isFirstInto was set by InitLevel during this same Start, so the opening bubble appears
        // only on the first-into path.
        if (isFirstInto)
        {
            UpdateShowWord(true);
            isFirstInto = false;
        }
    }

    /// <summary>
    /// Polls once per second until the current timestamp passes the event end, then closes the
    /// popup and destroys the whole GameObject.
    /// </summary>
    private IEnumerator IEndTime()
    {
        while (true)
        {
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp())
            {
                break;
            }

            long emdTime = M_GameData.GetActivityEndTimeStamp();
            long curTime = M_Functions.GetTimeStampToInt64();
            float disTime = emdTime - curTime;
            float durTime = emdTime - M_GameData.getActivityChallengeStartTime();
            // Progress is the elapsed share of the event. Example: start 0, end 1000, now 250
            // gives disTime 750 and durTime 1000, so progress is 0.25 and the height is 167.5; the
            // clamps keep times outside the event within 0 to 670.
            float rankHeight = (1 - disTime / durTime) * 670;
            if (rankHeight > 670)
            {
                rankHeight = 670;
            }

            if (rankHeight < 0)
            {
                rankHeight = 0;
            }

            _rankParRect.localPosition = new Vector3(0, rankHeight, 0);
            // Same progress mapped onto 0.55 to 1; at progress 0.25 the fill is 0.55 + 0.45 × 0.25
            // = 0.6625.
            float rankFill = 0.55f + 0.45f * (1 - disTime / durTime);

            if (rankFill > 1)
            {
                rankFill = 1;
            }

            if (rankFill < 0.55f)
            {
                rankFill = 0.55f;
            }

            _rankFlagFillImg.fillAmount = rankFill;
            yield return new WaitForSeconds(1.0f);
        }

        // Reached only after the loop breaks on the end timestamp.
        ActivityManage.Instance.OpenActivityPopup(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Hides every bubble, creates the three racers at level 0 (their real levels come from
    /// InitLevel), and sets the pacing constants.
    /// </summary>
    private void InitData()
    {
        for (int i = 0; i < _rankWordObj.Length; i++)
        {
            _rankWordObj[i].SetActive(false);
        }

        player = new ChallengeRank {eRankPerson = ERankPerson.Player, Level = 0};
        npc1 = new ChallengeRank {eRankPerson = ERankPerson.Npc1, Level = 0};
        npc2 = new ChallengeRank {eRankPerson = ERankPerson.Npc2, Level = 0};
        // Both Min/Max pairs are minutes per level; InitLevel divides elapsed minutes by them to
        // turn time away into a level range.
        ranNpc1Min = 2;
        ranNpc1Max = 6;
        ranNpc2Min = 4;
        ranNpc2Max = 8;
        runTimeMaxNpc1 = 50;
        runTimeMaxNpc2 = 30;
        timeMin = 60f;
        upMin = 0.6f;

        // Must match _rankPos in length; UpdateRankData and the tweens index both arrays together.
        rankStartPosY = new float[_rankPos.Length];
        for (int i = 0; i < _rankPos.Length; i++)
        {
            rankStartPosY[i] = _rankPos[i].localPosition.y;
        }
    }

    /// <summary>
    /// Brings the rival levels up to date for time that passed while this screen was not running.
    /// It then starts both rival timers and updates the board position. Start calls it, and so does
    /// resuming from pause, so it must tolerate being rerun.
    /// </summary>
    private void InitLevel()
    {
        isShowNpc1Word = false;
        isShowNpc2Word = false;
        _playerLevel = M_GameData.getLastLevel();

        // The returning path: the first-into flag was already cleared by an earlier run of the
        // other branch.
        if (!M_GameData.getActivityChallengeFirstIntoApp())
        {
            M_GameData.setActivityChallengePlayerLevel(_playerLevel);
            // Seconds since NPC1's stored timestamp; NPC2's catch-up below also uses this one
            // value.
            long offline_time = M_Functions.GetTimeStampToInt64() - M_GameData.getActivityChallengeNpc1Time();
            // Paired with the reset further down, the flag stays true only when the player was at
            // or above NPC1 before the catch-up and is below NPC1 after it, meaning NPC1 overtook
            // the player while away.
            if (_playerLevel >= M_GameData.getActivityChallengeNpc1Level())
            {
                isShowNpc1Word = true;
            }

            if (_playerLevel >= M_GameData.getActivityChallengeNpc2Level())
            {
                isShowNpc2Word = true;
            }

            // Whole minutes away, rounded down.
            int minNpc1 = (int) Math.Floor((float) (offline_time / 60f));
            // Adds the minutes away to NPC1's runtime counter while the 50-minute cap allows it.
            if (minNpc1 + M_GameData.getChallengeRuntimeNpc1() <= runTimeMaxNpc1)
            {
                M_GameData.setChallengeRuntimeNpc1(minNpc1 + M_GameData.getChallengeRuntimeNpc1());
            }
            else
            {
                // Over the cap, only the minutes left in the budget count. Example: runtime 45 and
                // 20 minutes away gives minNpc1 = 5 and runtime 50; a rival already at 50 gets 0
                // minutes.
                M_GameData.setActivityChallengeNpc1Time(M_Functions.GetTimeStampToInt64());
                minNpc1 = runTimeMaxNpc1 - M_GameData.getChallengeRuntimeNpc1();
                M_GameData.setChallengeRuntimeNpc1(runTimeMaxNpc1);
            }

            // Level bounds come from the slowest and fastest pace. Example: 30 minutes gives 30/6
            // = 5 to 30/2 = 15 levels; under 2 minutes gives 0 and nothing is added.
            int npc1LvMax = minNpc1 / ranNpc1Max;
            int npc1LvMin = minNpc1 / ranNpc1Min;

            if (npc1LvMin > 0)
            {
                M_GameData.setActivityChallengeNpc1Time(M_Functions.GetTimeStampToInt64());
                // Random.Range with int arguments excludes its upper bound, hence the + 1 to make
                // the fastest-pace count reachable.
                int randomLv = UnityEngine.Random.Range(npc1LvMax, npc1LvMin + 1);

                int tmpNpc1Lv = M_GameData.getActivityChallengeNpc1Level();
                M_GameData.setActivityChallengeNpc1Level(randomLv + tmpNpc1Lv);
            }

            int npc1TmpLv = M_GameData.getActivityChallengeNpc1Level();
            // Keeps the stored level at or below the game's total level count.
            if (npc1TmpLv > Vals.Inst._totalLevelCount)
            {
                npc1TmpLv = Vals.Inst._totalLevelCount;
            }

            M_GameData.setActivityChallengeNpc1Level(npc1TmpLv);
            _npc1Level = M_GameData.getActivityChallengeNpc1Level();

            if (_playerLevel >= _npc1Level)
            {
                isShowNpc1Word = false;
            }

            // Same steps as NPC1 with the 4 to 8 minute pace and 30-minute cap. Example: 16
            // minutes gives 16/8 = 2 to 16/4 = 4 levels.
            int minNpc2 = (int) Math.Floor((float) (offline_time / 60f));
            if (minNpc2 + M_GameData.getChallengeRuntimeNpc2() <= runTimeMaxNpc2)
            {
                M_GameData.setChallengeRuntimeNpc2(minNpc2 + M_GameData.getChallengeRuntimeNpc2());
            }
            else
            {
                M_GameData.setActivityChallengeNpc2Time(M_Functions.GetTimeStampToInt64());
                minNpc2 = runTimeMaxNpc2 - M_GameData.getChallengeRuntimeNpc2();
                M_GameData.setChallengeRuntimeNpc2(runTimeMaxNpc2);
            }

            int nNpc2LvMax = minNpc2 / ranNpc2Max;
            int nNpc2LvMin = minNpc2 / ranNpc2Min;

            if (nNpc2LvMin > 0)
            {
                M_GameData.setActivityChallengeNpc2Time(M_Functions.GetTimeStampToInt64());
                int randomLv = UnityEngine.Random.Range(nNpc2LvMax, nNpc2LvMin + 1);

                int tmpNpc2Lv = M_GameData.getActivityChallengeNpc2Level();
                M_GameData.setActivityChallengeNpc2Level(randomLv + tmpNpc2Lv);
            }

            int npc2TmpLv = M_GameData.getActivityChallengeNpc2Level();
            if (npc2TmpLv > Vals.Inst._totalLevelCount)
            {
                npc2TmpLv = Vals.Inst._totalLevelCount;
            }

            M_GameData.setActivityChallengeNpc2Level(npc2TmpLv);
            _npc2Level = M_GameData.getActivityChallengeNpc2Level();

            if (_playerLevel >= _npc2Level)
            {
                isShowNpc2Word = false;
            }

            // Each call starts a fresh timer and stores it in the matching field, so it relies on
            // the pause handler having stopped the previous ones.
            Npc1TimeFunc();
            Npc2TimeFunc();

            // isFirst is false, so any overtake bubble uses the regular phrase lists.
            UpdateShowWord(false);
        }
        else
        {
            // First-into path. The value counts seconds since NPC1's stored timestamp.
            long hours = M_Functions.GetTimeStampToInt64() - M_GameData.getActivityChallengeNpc1Time();
              // Number of whole 14400-second (four-hour) blocks elapsed; 30000 seconds gives 2.
              int plusLevel = (int) Math.Floor((float) (hours / 14400f));
              if (plusLevel > 0)
              {   isShowNpc1Word = true;
                  // Each block raises NPC1 by 1 to 5 and NPC2 by 0 or 1; NPC2's bubble flag is
                  // raised if any block gave it a level.
                  for (int i = 0; i < plusLevel; i++)
                  {
                      int tmpLv = UnityEngine.Random.Range(1, 6);
                      int tmpNpc1Lv = M_GameData.getActivityChallengeNpc1Level();
                      M_GameData.setActivityChallengeNpc1Level(tmpLv + tmpNpc1Lv);
                      int tmpLv2 = UnityEngine.Random.Range(0, 2);

                      if (tmpLv2 > 0)
                      {
                          isShowNpc2Word = true;
                      }
                      int tmpNpc2Lv = M_GameData.getActivityChallengeNpc2Level();
                      M_GameData.setActivityChallengeNpc2Level(tmpLv2 + tmpNpc2Lv);
                  }
            }
            else
            {
                 // With no full block elapsed, NPC1 still gains one level once the time away
                 // exceeds duration × 360 seconds, capped at 900. Example: a duration of 2 gives
                 // 720 seconds, and a duration of 5 gives 1800, so 900 is used.
                 float durationTime = Activity_Configuration.Inst
                                          .activity[M_GameData.GetActivityIndex()].duration * 0.1f *
                                      3600;
                 if (hours > (durationTime > 900 ? 900 : durationTime))
                 {   int tmpLv = 1;
                     int tmpNpc1Lv = M_GameData.getActivityChallengeNpc1Level();
                     M_GameData.setActivityChallengeNpc1Level(tmpLv + tmpNpc1Lv);
                 }
            }

            // Both levels are clamped to the total level count before being read back into the
            // fields.
            int npc1TmpLv = M_GameData.getActivityChallengeNpc1Level();
            if (npc1TmpLv > Vals.Inst._totalLevelCount)
            {
                npc1TmpLv = Vals.Inst._totalLevelCount;
            }

            M_GameData.setActivityChallengeNpc1Level(npc1TmpLv);

            int npc2TmpLv = M_GameData.getActivityChallengeNpc2Level();
            if (npc2TmpLv > Vals.Inst._totalLevelCount)
            {
                npc2TmpLv = Vals.Inst._totalLevelCount;
            }

            M_GameData.setActivityChallengeNpc2Level(npc2TmpLv);
            _npc1Level = M_GameData.getActivityChallengeNpc1Level();
            _npc2Level = M_GameData.getActivityChallengeNpc2Level();
            // Clears the stored first-into flag so every later InitLevel takes the returning path
            // above.
            if (M_GameData.getActivityChallengeFirstIntoApp())
            {
                M_GameData.setActivityChallengeFirstIntoApp(false);
            }
            else
            {
                isShowNpc1Word = false;
                isShowNpc2Word = false;
            }

            // Both rival clocks restart from now, so the next catch-up counts only time after this
            // point.
            M_GameData.setActivityChallengeNpc1Time(M_Functions.GetTimeStampToInt64());
            M_GameData.setActivityChallengeNpc2Time(M_Functions.GetTimeStampToInt64());

            Npc1TimeFunc();
            Npc2TimeFunc();
            // Tells Start to show an opening bubble with the first-word phrases.
            isFirstInto = true;
        }

        // Same progress mapping as IEndTime, applied at once so the board is placed correctly
        // before its first one-second tick.
        long endTime = M_GameData.GetActivityEndTimeStamp();
        long curTime = M_Functions.GetTimeStampToInt64();
        float disTime = endTime - curTime;
        float durTime = endTime - M_GameData.getActivityChallengeStartTime();
        float rankHeight = (1 - disTime / durTime) * 670;

        if (rankHeight > 670)
        {
            rankHeight = 670;
        }

        if (rankHeight < 0)
        {
            rankHeight = 0;
        }

        _rankParRect.localPosition = new Vector3(0, rankHeight, 0);
        float rankFill = 0.55f + 0.45f * (1 - disTime / durTime);

        if (rankFill > 1)
        {
            rankFill = 1;
        }

        if (rankFill < 0.55f)
        {
            rankFill = 0.55f;
        }

        _rankFlagFillImg.fillAmount = rankFill;
    }

    /// <summary>
    /// Picks 2 to 6 minutes (the upper bound is made inclusive) and keeps the coroutine handle so
    /// pause and destroy can stop it.
    /// </summary>
    private void Npc1TimeFunc()
    {
        int min = UnityEngine.Random.Range(ranNpc1Min, ranNpc1Max + 1);
        INpc1Levelco = ITimeLevelNpc1(min);
        StartCoroutine(INpc1Levelco);
    }

    /// <summary>
    /// One NPC1 step: wait, add a level, animate any overtake, rebuild the rows, then call
    /// Npc1TimeFunc for the next step. Returning without rescheduling ends NPC1's climbing for this
    /// session.
    /// </summary>
    private IEnumerator ITimeLevelNpc1(int min)
    {
        // With min = 4, this waits 240 seconds of scaled game time.
        yield return new WaitForSeconds(min * timeMin);
        M_GameData.setActivityChallengeNpc1Time(M_Functions.GetTimeStampToInt64());

        // If the event has ended, NPC2's timer is stopped and the popup closed; Destroy(this)
        // removes this component, not its GameObject.
        if (M_GameData.GetActivityEndTimeStamp() < M_Functions.GetTimeStampToInt64())
        {
            if (INpc2Levelco != null)
            {
                StopCoroutine(INpc2Levelco);
            }

            ActivityManage.Instance.OpenActivityPopup(false);
            Destroy(this);
            yield break;
        }

        int curNpc1Time = M_GameData.getActivityChallengeNpc1Level();
        // A step that would push the runtime counter past 50 minutes is refused. No new timer is
        // started, so NPC1 stays put until a later InitLevel.
        bool isOverTime = M_GameData.getChallengeRuntimeNpc1() + min > runTimeMaxNpc1 ? true : false;

        if (curNpc1Time > Vals.Inst._totalLevelCount || isOverTime)
        {
            yield return null;
        }
        else
        {
            M_GameData.setChallengeRuntimeNpc1(M_GameData.getChallengeRuntimeNpc1() + min);
            int preLv = curNpc1Time;
            curNpc1Time++;

            isShowNpc1Word = false;
            bool isShow2 = false;
            // Strict > against the player because UpdateRankData ranks the player ahead on equal
            // levels; NPC1 only passes by going strictly above.
            if (preLv <= _playerLevel && curNpc1Time > _playerLevel)
            {
                isShowNpc1Word = true;
            }

            // Also strict against NPC2, since equal NPC levels put NPC2 ahead of NPC1 in
            // UpdateRankData.
            if (preLv <= _npc2Level && curNpc1Time > _npc2Level)
            {
                isShow2 = true;
            }

            M_GameData.setActivityChallengeNpc1Level(curNpc1Time);
            _npc1Level = M_GameData.getActivityChallengeNpc1Level();

            // npc1.num is NPC1's row from the last rebuild, taken before the new level is drawn;
            // it picks which rows must slide.
            if (npc1.num == 2)
            {
                if (isShowNpc1Word || isShow2)
                {
                    // The tween runs a value from 0 to 1 over upMin seconds. Row 1 rises to row
                    // 0's Y while arcing sideways along _leftUpCur, and row 0 drops to row 1's Y,
                    // so the two heads swap places visually.
                    twNpc1Up = DOTween.To(() => { return 0f; }, (val) =>
                    {
                        _rankPos[1].localPosition = new Vector3(-300 * _leftUpCur.Evaluate(val),
                            rankStartPosY[1] + (rankStartPosY[0] - rankStartPosY[1]) * val, 0);

                        _rankPos[0].localPosition =
                            new Vector3(0, rankStartPosY[0] - (rankStartPosY[0] - rankStartPosY[1]) * val, 0);
                    }, 1, upMin).OnComplete(() =>
                    {
                        // UpdateRankData snaps the slots back to their start positions and redraws
                        // the new order into them. Next is the bubble, only when the player was
                        // passed, and then the next timer; all of it waits for the tween so rows
                        // are not redrawn mid-slide.
                        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                        if (isShowNpc1Word)
                        {
                            UpdateShowWord();
                        }

                        Npc1TimeFunc();
                    });
                }
                else
                {
                    // From row 2 without passing anyone, the rows are redrawn at once and the next
                    // timer started.
                    UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                    Npc1TimeFunc();
                }
            }
            else if (npc1.num == 3)
            {
                // From the bottom row passing both others: row 2 climbs to row 0's height, row 1
                // drops to row 2 and row 0 drops to row 1.
                if (isShowNpc1Word && isShow2)
                {
                    twNpc1Up = DOTween.To(() => { return 0f; }, (val) =>
                    {
                        _rankPos[2].localPosition = new Vector3(-300 * _leftUpCur.Evaluate(val),
                            rankStartPosY[2] + (rankStartPosY[0] - rankStartPosY[2]) * val, 0);

                        _rankPos[1].localPosition =
                            new Vector3(0, rankStartPosY[1] - (rankStartPosY[1] - rankStartPosY[2]) * val, 0);

                        _rankPos[0].localPosition =
                            new Vector3(0, rankStartPosY[0] - (rankStartPosY[0] - rankStartPosY[1]) * val, 0);
                    }, 1, upMin).OnComplete(() =>
                    {
                        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                        if (isShowNpc1Word)
                        {
                            UpdateShowWord();
                        }

                        Npc1TimeFunc();
                    });
                }
                else if (isShowNpc1Word || isShow2)
                {
                    // From the bottom row passing one racer, only rows 2 and 1 swap.
                    twNpc1Up = DOTween.To(() => { return 0f; }, (val) =>
                    {
                        _rankPos[2].localPosition = new Vector3(-300 * _leftUpCur.Evaluate(val),
                            rankStartPosY[2] + (rankStartPosY[1] - rankStartPosY[2]) * val, 0);

                        _rankPos[1].localPosition =
                            new Vector3(0, rankStartPosY[1] - (rankStartPosY[1] - rankStartPosY[2]) * val, 0);
                    }, 1f, upMin).OnComplete(() =>
                    {
                        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                        if (isShowNpc1Word)
                        {
                            UpdateShowWord();
                        }

                        Npc1TimeFunc();
                    });
                }
                else
                {
                    UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                    Npc1TimeFunc();
                }
            }
            else
            {
                // Reached when NPC1 is already in row 1, where there is nobody to pass, so there
                // is no animation.
                UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                if (isShowNpc1Word)
                {
                    UpdateShowWord();
                }

                Npc1TimeFunc();
            }
        }
    }

    /// <summary>
    /// Same as Npc1TimeFunc with NPC2's 4 to 8 minute range.
    /// </summary>
    private void Npc2TimeFunc()
    {
        int min = UnityEngine.Random.Range(ranNpc2Min, ranNpc2Max + 1);
        INpc2Levelco = ITimeLevelNpc2(min);
        StartCoroutine(INpc2Levelco);
    }

    private IEnumerator ITimeLevelNpc2(int min)
    {
        // NPC2's wait is the random minutes plus one tween length, upMin.
        yield return new WaitForSeconds(min * timeMin + upMin);
        M_GameData.setActivityChallengeNpc2Time(M_Functions.GetTimeStampToInt64());

        if (M_GameData.GetActivityEndTimeStamp() < M_Functions.GetTimeStampToInt64())
        {
            if (INpc1Levelco != null)
            {
                StopCoroutine(INpc1Levelco);
            }

            ActivityManage.Instance.OpenActivityPopup(false);
            Destroy(this);
            yield break;
        }

        int curNpc2Time = M_GameData.getActivityChallengeNpc2Level();
        bool isOverTime = M_GameData.getChallengeRuntimeNpc2() + min > runTimeMaxNpc2 ? true : false;

        if (curNpc2Time > Vals.Inst._totalLevelCount || isOverTime)
        {
            yield return null;
        }
        else
        {
            M_GameData.setChallengeRuntimeNpc2(M_GameData.getChallengeRuntimeNpc2() + min);
            int tempLv = curNpc2Time;
            curNpc2Time++;

            isShowNpc2Word = false;
            bool isShow2 = false;
            if (tempLv <= _playerLevel && curNpc2Time > _playerLevel)
            {
                isShowNpc2Word = true;
            }

            // The inverse of NPC1's tie rule: equal NPC levels already rank NPC2 ahead, so
            // reaching NPC1's level (>=) counts as passing it, and starting level with it does
            // not.
            if (tempLv < _npc1Level && curNpc2Time >= _npc1Level)
            {
                isShow2 = true;
            }

            M_GameData.setActivityChallengeNpc2Level(curNpc2Time);
            _npc2Level = M_GameData.getActivityChallengeNpc2Level();

            // Row handling mirrors ITimeLevelNpc1, keyed on npc2.num and using twNpc2Up.
            if (npc2.num == 2)
            {
                if (isShowNpc2Word || isShow2)
                {
                    twNpc2Up = DOTween.To(() => { return 0f; }, (val) =>
                    {
                        _rankPos[1].localPosition = new Vector3(-300 * _leftUpCur.Evaluate(val),
                            rankStartPosY[1] + (rankStartPosY[0] - rankStartPosY[1]) * val, 0);

                        _rankPos[0].localPosition =
                            new Vector3(0, rankStartPosY[0] - (rankStartPosY[0] - rankStartPosY[1]) * val, 0);
                    }, 1f, upMin).OnComplete(() =>
                    {
                        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                        if (isShowNpc2Word)
                        {
                            UpdateShowWord();
                        }

                        Npc2TimeFunc();
                    });
                }
                else
                {
                    UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                    Npc2TimeFunc();
                }
            }
            else if (npc2.num == 3)
            {
                if (isShowNpc2Word && isShow2)
                {
                    twNpc2Up = DOTween.To(() => { return 0f; }, (val) =>
                    {
                        _rankPos[2].localPosition = new Vector3(-300 * _leftUpCur.Evaluate(val),
                            rankStartPosY[2] + (rankStartPosY[0] - rankStartPosY[2]) * val, 0);

                        _rankPos[1].localPosition =
                            new Vector3(0, rankStartPosY[1] - (rankStartPosY[1] - rankStartPosY[2]) * val, 0);

                        _rankPos[0].localPosition =
                            new Vector3(0, rankStartPosY[0] - (rankStartPosY[0] - rankStartPosY[1]) * val, 0);
                    }, 1f, upMin).OnComplete(() =>
                    {
                        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                        if (isShowNpc2Word)
                        {
                            UpdateShowWord();
                        }

                        Npc2TimeFunc();
                    });
                }
                else if (isShowNpc2Word || isShow2)
                {
                    twNpc2Up = DOTween.To(() => { return 0f; }, (val) =>
                    {
                        _rankPos[2].localPosition = new Vector3(-300 * _leftUpCur.Evaluate(val),
                            rankStartPosY[2] + (rankStartPosY[1] - rankStartPosY[2]) * val, 0);

                        _rankPos[1].localPosition =
                            new Vector3(0, rankStartPosY[1] - (rankStartPosY[1] - rankStartPosY[2]) * val, 0);
                    }, 1f, upMin).OnComplete(() =>
                    {
                        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                        if (isShowNpc2Word)
                        {
                            UpdateShowWord();
                        }

                        Npc2TimeFunc();
                    });
                }
                else
                {
                    UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                    Npc2TimeFunc();
                }
            }
            else
            {
                UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
                if (isShowNpc2Word)
                {
                    UpdateShowWord();
                }

                Npc2TimeFunc();
            }
        }
    }

    /// <summary>
    /// Slides the board up by moveHeight over 1 second from wherever it stands. IEndTime sets the
    /// position directly each second, so the tween's end point can be overwritten on the next tick.
    /// </summary>
    public void RankLevel(float moveHeight = 300.0f)
    {
        Vector3 curPos = _rankParRect.localPosition;
        Vector3 endPos = curPos + new Vector3(0, moveHeight, 0);
        tweener = _rankParRect.DOLocalMove(endPos, 1);
    }

    /// <summary>
    /// Kills the RankLevel tween and returns the board to zero; InitLevel and IEndTime place it
    /// again from event progress.
    /// </summary>
    private void OnDisable()
    {
        if (tweener != null)
        {
            tweener.Kill();
        }

        _rankParRect.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Killing the tweens stops their OnComplete callbacks, which would otherwise redraw rows and
    /// start new timers on a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        if (tweener != null)
        {
            tweener.Kill();
        }

        if (twNpc1Up != null)
        {
            twNpc1Up.Kill();
        }

        if (twNpc2Up != null)
        {
            twNpc2Up.Kill();
        }

        if (INpc1Levelco != null)
        {
            StopCoroutine(INpc1Levelco);
        }

        if (INpc2Levelco != null)
        {
            StopCoroutine(INpc2Levelco);
        }

        if (IShowWordCo != null)
        {
            StopCoroutine(IShowWordCo);
        }
    }

    /// <summary>
    /// Draws the rows from the current level fields; also called after resume.
    /// </summary>
    private void InitUi()
    {
        UpdateRankData(_rankHeadImg, _rankLevelText, _rankHeadBgImg, _rankVipImg);
    }

    /// <summary>
    /// Asks the Android helper for the player's Facebook picture. Until one arrives it schedules
    /// itself again every second through delayCall, and the default m_HeadSpr stays in use.
    /// </summary>
    private void InitHeadSpr()
    {
        Sprite head = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        if (head != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + head);
            m_HeadSpr = head;
        }
        else
        {
            this.delayCall( () => { InitHeadSpr(); }, 1f);
        }
    }

    /// <summary>
    /// Ranks the three racers and binds each ChallengeRank to the widgets of its row. Ties always
    /// favor the player over either NPC, and NPC2 over NPC1. Example: player 10, NPC1 12, NPC2 8
    /// takes the final else of the first block, giving NPC1 row 0, the player row 1 and NPC2 row 2.
    /// </summary>
    private void UpdateRankData(Image[] headImg, Text[] levelText, Image[] headBgImg, Image[] vipImg)
    {
        // Undoes any slot offsets left by an overtake tween before the new order is drawn.
        for (int i = 0; i < _rankPos.Length; i++)
        {
            _rankPos[i].localPosition = new Vector3(0, rankStartPosY[i], 0);
        }

        // All VIP badges and head backgrounds are reset first; only the player's row is switched
        // on below when subscribed.
        for (int i = 0; i < vipImg.Length; i++)
        {
            vipImg[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < headBgImg.Length; i++)
        {
            headBgImg[i].sprite = _headBgSpr[1];
        }

        // Player at or above NPC2: the inner tests order NPC2 against NPC1 and the player against
        // NPC1.
        if (_playerLevel >= _npc2Level)
        {
            if (_npc2Level >= _npc1Level)
            {
                player.LvText = levelText[0];
                player.HeadImage = headImg[0];
                player.WordObj = _rankWordObj[0];
                player.WordText = _rankWordText[0];
                player.HeadBgImage = headBgImg[0];
                player.VipImage = vipImg[0];
                // Only the player's ChallengeRank receives HeadBgImage and VipImage; the NPC
                // entries never use them.
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    player.VipImage.gameObject.SetActive(true);
                    player.HeadBgImage.sprite = _headBgSpr[0];
                }

                player.num = 1;
                npc1.LvText = levelText[2];
                npc1.HeadImage = headImg[2];
                npc1.WordObj = _rankWordObj[2];
                npc1.WordText = _rankWordText[2];
                npc1.num = 3;
                npc2.LvText = levelText[1];
                npc2.HeadImage = headImg[1];
                npc2.WordObj = _rankWordObj[1];
                npc2.WordText = _rankWordText[1];
                npc2.num = 2;
                // Each row's sprite and text are written directly. "Level" has no space, so level
                // 12 reads Level12.
                headImg[0].sprite = m_HeadSpr;
                levelText[0].text = "Level" + _playerLevel;
                headImg[1].sprite = _headSprite[1];
                levelText[1].text = "Level" + _npc2Level;
                headImg[2].sprite = _headSprite[0];
                levelText[2].text = "Level" + _npc1Level;
            }
            else if (_playerLevel >= _npc1Level)
            {
                player.LvText = levelText[0];
                player.HeadImage = headImg[0];
                player.WordObj = _rankWordObj[0];
                player.WordText = _rankWordText[0];
                player.HeadBgImage = headBgImg[0];
                player.VipImage = vipImg[0];
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    player.VipImage.gameObject.SetActive(true);
                    player.HeadBgImage.sprite = _headBgSpr[0];
                }

                player.num = 1;
                npc1.LvText = levelText[1];
                npc1.HeadImage = headImg[1];
                npc1.WordObj = _rankWordObj[1];
                npc1.WordText = _rankWordText[1];
                npc1.num = 2;
                npc2.LvText = levelText[2];
                npc2.HeadImage = headImg[2];
                npc2.WordObj = _rankWordObj[2];
                npc2.WordText = _rankWordText[2];
                npc2.num = 3;
                headImg[0].sprite = m_HeadSpr;
                levelText[0].text = "Level" + _playerLevel;
                headImg[1].sprite = _headSprite[0];
                levelText[1].text = "Level" + _npc1Level;
                headImg[2].sprite = _headSprite[1];
                levelText[2].text = "Level" + _npc2Level;
            }
            else
            {
                player.LvText = levelText[1];
                player.HeadImage = headImg[1];
                player.WordObj = _rankWordObj[1];
                player.WordText = _rankWordText[1];
                player.HeadBgImage = headBgImg[1];
                player.VipImage = vipImg[1];
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    player.VipImage.gameObject.SetActive(true);
                    player.HeadBgImage.sprite = _headBgSpr[0];
                }

                player.num = 2;
                npc1.LvText = levelText[0];
                npc1.HeadImage = headImg[0];
                npc1.WordObj = _rankWordObj[0];
                npc1.WordText = _rankWordText[0];
                npc1.num = 1;
                npc2.LvText = levelText[2];
                npc2.HeadImage = headImg[2];
                npc2.WordObj = _rankWordObj[2];
                npc2.WordText = _rankWordText[2];
                npc2.num = 3;
                headImg[0].sprite = _headSprite[0];
                levelText[0].text = "Level" + _npc1Level;
                headImg[1].sprite = m_HeadSpr;
                levelText[1].text = "Level" + _playerLevel;
                headImg[2].sprite = _headSprite[1];
                levelText[2].text = "Level" + _npc2Level;
            }
        }
        else if (_playerLevel >= _npc1Level)
        {
            player.LvText = levelText[1];
            player.HeadImage = headImg[1];
            player.WordObj = _rankWordObj[1];
            player.WordText = _rankWordText[1];
            player.HeadBgImage = headBgImg[1];
            player.VipImage = vipImg[1];
            if (M_GameData.GetVIPState() == VIPState.Subscribe)
            {
                player.VipImage.gameObject.SetActive(true);
                player.HeadBgImage.sprite = _headBgSpr[0];
            }

            player.num = 2;
            npc1.LvText = levelText[2];
            npc1.HeadImage = headImg[2];
            npc1.WordObj = _rankWordObj[2];
            npc1.WordText = _rankWordText[2];
            npc1.num = 3;
            npc2.LvText = levelText[0];
            npc2.HeadImage = headImg[0];
            npc2.WordObj = _rankWordObj[0];
            npc2.WordText = _rankWordText[0];
            npc2.num = 1;
            headImg[0].sprite = _headSprite[1];
            levelText[0].text = "Level" + _npc2Level;
            headImg[1].sprite = m_HeadSpr;
            levelText[1].text = "Level" + _playerLevel;
            headImg[2].sprite = _headSprite[0];
            levelText[2].text = "Level" + _npc1Level;
        }
        else
        {
            // Player below both; the player is last, and the NPCs are ordered by level with NPC2
            // ahead on a tie.
            if (_npc2Level < _npc1Level)
            {
                player.LvText = levelText[2];
                player.HeadImage = headImg[2];
                player.WordObj = _rankWordObj[2];
                player.WordText = _rankWordText[2];
                player.HeadBgImage = headBgImg[2];
                player.VipImage = vipImg[2];
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    player.VipImage.gameObject.SetActive(true);
                    player.HeadBgImage.sprite = _headBgSpr[0];
                }

                player.num = 3;
                npc1.LvText = levelText[0];
                npc1.HeadImage = headImg[0];
                npc1.WordObj = _rankWordObj[0];
                npc1.WordText = _rankWordText[0];
                npc1.num = 1;
                npc2.LvText = levelText[1];
                npc2.HeadImage = headImg[1];
                npc2.WordObj = _rankWordObj[1];
                npc2.WordText = _rankWordText[1];
                npc2.num = 2;
                headImg[0].sprite = _headSprite[0];
                levelText[0].text = "Level" + _npc1Level;
                headImg[1].sprite = _headSprite[1];
                levelText[1].text = "Level" + _npc2Level;
                headImg[2].sprite = m_HeadSpr;
                levelText[2].text = "Level" + _playerLevel;
            }
            else
            {
                player.LvText = levelText[2];
                player.HeadImage = headImg[2];
                player.WordObj = _rankWordObj[2];
                player.WordText = _rankWordText[2];
                player.HeadBgImage = headBgImg[2];
                player.VipImage = vipImg[2];
                if (M_GameData.GetVIPState() == VIPState.Subscribe)
                {
                    player.VipImage.gameObject.SetActive(true);
                    player.HeadBgImage.sprite = _headBgSpr[0];
                }

                player.num = 3;
                npc1.LvText = levelText[1];
                npc1.HeadImage = headImg[1];
                npc1.WordObj = _rankWordObj[1];
                npc1.WordText = _rankWordText[1];
                npc1.num = 2;
                npc2.LvText = levelText[0];
                npc2.HeadImage = headImg[0];
                npc2.WordObj = _rankWordObj[0];
                npc2.WordText = _rankWordText[0];
                npc2.num = 1;
                headImg[0].sprite = _headSprite[1];
                levelText[0].text = "Level" + _npc2Level;
                headImg[1].sprite = _headSprite[0];
                levelText[1].text = "Level" + _npc1Level;
                headImg[2].sprite = m_HeadSpr;
                levelText[2].text = "Level" + _playerLevel;
            }
        }
    }

    /// <summary>
    /// Shows at most one bubble per call and clears the flag it consumes. When both rivals are
    /// flagged, NPC2 speaks and both flags are cleared. isFirst picks the opening phrase lists.
    /// </summary>
    private void UpdateShowWord(bool isFirst = false)
    {
        if (isShowNpc1Word)
        {
            isShowNpc1Word = false;
            if (isShowNpc2Word)
            {
                isShowNpc2Word = false;
                ShowNpc2Word(isFirst);
            }
            else
            {
                ShowNpc1Word(isFirst);
            }
        }
        else if (isShowNpc2Word)
        {
            isShowNpc2Word = false;
            ShowNpc2Word(isFirst);
        }
    }

    /// <summary>
    /// On pause, both rival timers and the bubble coroutine are stopped and all bubbles hidden.
    /// Resume reruns InitLevel, which counts the time away from the stored NPC timestamps, restarts
    /// the timers and redraws the rows.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (INpc1Levelco != null)
            {
                StopCoroutine(INpc1Levelco);
                Debug.Log("stop 1");
            }

            if (INpc2Levelco != null)
            {
                StopCoroutine(INpc2Levelco);
                Debug.Log("stop 2");
            }

            if (IShowWordCo != null)
            {
                StopCoroutine(IShowWordCo);
            }

                isInShowWordTime = false;
            for (int i = 0; i < _rankWordObj.Length; i++)
            {
                _rankWordObj[i].SetActive(false);
            }
        }
        else
        {
            // The bubble coroutine may have been stopped mid-display on pause, so the guard flag
            // is cleared here or no bubble could show again.
            isInShowWordTime = false;
            for (int i = 0; i < _rankWordObj.Length; i++)
            {
                _rankWordObj[i].SetActive(false);
            }

            InitLevel();
            InitUi();
        }
    }

    /// <summary>
    /// Plays the click sound first, even when the rest is skipped.
    /// </summary>
    public void HeadClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        
        // While getTurnNextLevel is true the popup stays open and the map is not updated.
        if (M_GameData.getTurnNextLevel())
            return;
        
        MapsManager._inst.UpdateActivity();
        ActivityManage.Instance.OpenActivityPopup(false);
    }

    /// <summary>
    /// Picks a random NPC1 phrase and shows it in whichever row NPC1 currently holds; the request
    /// is dropped if another bubble is already up.
    /// </summary>
    private void ShowNpc1Word(bool isFirst)
    {
        if (isInShowWordTime)
        {
            return;
        }

        string str = string.Empty;
        if (isFirst)
        {
            int random = UnityEngine.Random.Range(0, HatWomenFirstWord.Length);
            str = HatWomenFirstWord[random];
        }
        else
        {
            int random = UnityEngine.Random.Range(0, HatWomenWord.Length);
            str = HatWomenWord[random];
        }

        IShowWordCo = IShowWord(npc1, str);
        StartCoroutine(IShowWordCo);
    }

    /// <summary>
    /// Same as ShowNpc1Word, with NPC2's phrase lists and row.
    /// </summary>
    private void ShowNpc2Word(bool isFirst)
    {
        if (isInShowWordTime)
        {
            return;
        }

        string str = string.Empty;
        if (isFirst)
        {
            int random = UnityEngine.Random.Range(0, HairWomenFirstWord.Length);
            str = HairWomenFirstWord[random];
        }
        else
        {
            int random = UnityEngine.Random.Range(0, HairWomenWord.Length);
            str = HairWomenWord[random];
        }

        IShowWordCo = IShowWord(npc2, str);
        StartCoroutine(IShowWordCo);
    }

    /// <summary>
    /// Holds isInShowWordTime for the whole display, so only one bubble is visible at a time. Null
    /// checks let it run even if the racer has not been bound to a row yet.
    /// </summary>
    private IEnumerator IShowWord(ChallengeRank challengeRank, string word)
    {
        isInShowWordTime = true;
        if (challengeRank != null)
        {
            if (challengeRank.WordText != null)
            {
                challengeRank.WordText.text = word;
            }

            if (challengeRank.WordObj != null)
            {
                challengeRank.WordObj.SetActive(true);
            }
        }

        // Bubbles stay up for five seconds. The row is read again afterwards, so the bubble hidden
        // is whichever one the racer owns by then.
        yield return new WaitForSeconds(5);
        if (challengeRank != null && challengeRank.WordObj != null)
        {
            challengeRank.WordObj.SetActive(false);
        }

        isInShowWordTime = false;
    }
}
