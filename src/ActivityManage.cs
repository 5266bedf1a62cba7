/*
 * Runs two independent timed events, a main activity and an energy activity: it picks which one is
 * active, sets its end time, resets its saved progress and shows or hides its entry button and
 * popup. Saved state lives in M_GameData; this component keeps only scene object references and
 * two refresh flags. Each refresh method builds a list of candidates, picks one at random, writes
 * its index and end timestamp, and then restyles the entry icon. Rewards go from
 * OpenActivityGiftPack's claim popup to ReceiveReward, which moves to the next reward tier and
 * closes the popup or the activity. Entering an activity level goes through GoActivityCheckpoint,
 * then loadLevel, then the loading canvas calling LoadLevelScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Random = UnityEngine.Random;

public class ActivityManage : MonoBehaviour
{
    [Header("活动图标")][SerializeField] private GameObject activityGiftPackCanvas;//礼包
    /// <summary>
    /// Indexed by the stored activity index, so the order must match the ActivityName values used
    /// in RefreshActivity and the component checks in ReceiveReward (ActivityIce at 0,
    /// ActivityPearl at 1, ActivityRichMan at 2, ActivityChallenge otherwise).
    /// </summary>
    [SerializeField] private GameObject[] activityPopups;//活动窗口集合 0:冰霜 1:浮空 2:招财 3:挑战
    /// <summary>
    /// Indexed by the stored energy index, so it needs a prefab at every index
    /// RefreshActivityEnergy can store.
    /// </summary>
    [SerializeField] private GameObject[] activityEnergyPopups;//活力活动窗口集合 0:尽我所能 1:全靠运气
    [SerializeField] private GameObject activityButton;//活动图标
    [SerializeField] private GameObject _activityEnergyButton;//活力活动图标
    /// <summary>
    /// Picked by the stored activity index whenever the main entry button is initialised.
    /// </summary>
    [SerializeField] private Sprite[] activitySprite;//活动图标集合
    /// <summary>
    /// Picked by the stored energy index, including index 0 when the button is restyled at that
    /// index.
    /// </summary>
    [SerializeField] private Sprite[] activityEnergySprite;//活力活动图标集合
    [SerializeField] private Sprite[] activityEnergySpriteBg;//活力活动图标背景集合
    /// <summary>
    /// Used as the ease of the endless scale-to-1.03 pulse on both entry buttons.
    /// </summary>
    [SerializeField] public AnimationCurve activityIconCurve;//缩放曲线
    [SerializeField] private GameObject activityRankRoot;//三个活动榜单的父物体
    [SerializeField] private GameObject activityRankPrefab;//三个活动榜单的Prefab
    /// <summary>
    /// Slot 0 skins the main activity button and slot 1 the energy button; the same split applies
    /// to activityTimeBgSprites.
    /// </summary>
    [SerializeField] private Sprite[] activityBtnBgSprites;//活动入口不同皮肤
    [SerializeField] private Sprite[] activityTimeBgSprites;//活动入口时间不同皮肤
    /// <summary>
    /// Set to true in ReceiveReward when a reward is claimed after the end time, and back to false
    /// when RefreshActivity picks a new activity.
    /// </summary>
    [HideInInspector] public bool isRefresh;//刷新活动
    [HideInInspector] public bool activityIsFail;//活动是否失败
    [HideInInspector] public bool isRefreshEnergy;//刷新活力活动
    
    /// <summary>
    /// Holds the last main-activity popup created; ReceiveReward calls components on it, so a popup
    /// must have been opened before a reward is claimed.
    /// </summary>
    private GameObject popupGo;//活动窗口对象
    private GameObject popupEnergyGo;//活力活动窗口对象
    private GameObject activtyRankGo;//榜单对象
    /// <summary>
    /// Handle of the scene load started in loadSence.
    /// </summary>
    private AsyncOperation async;

    /// <summary>
    /// Awake overwrites this on every instance, so Instance is null until the first Awake and then
    /// points to the most recently awakened component.
    /// </summary>
    private static ActivityManage instance;
    public static ActivityManage Instance => instance;

    private static int activityIndex = 0;

    private void Awake()
    {
        instance = this;
    }
    
    /// <summary>
    /// Handles only ItemHeart entries and ignores every other type. The number is multiplied by 60
    /// before it is stored, so 30 becomes 1800, while ReceiveReward passes heart numbers unscaled.
    /// The map header timer is then refreshed for each heart entry.
    /// </summary>
    public void ReceiveEnergyReward(ActivityEnergyItem[] activityEmergyRewards)
    {
        for (int i = 0; i < activityEmergyRewards.Length; i++)
        {
            if (activityEmergyRewards[i].type == ActivityEnergyItemType.ItemHeart)
            {
                M_GameData.SetUnlimitedLivesTimeStamp(activityEmergyRewards[i].number*60);
                HeadInMap.Instance.checkTime();
            }
        }
    }
    //活力活动到0个礼包后，关闭该活力活动
    public void CloseActivityEnergy()
    {
        // The ended flag is saved before the button is hidden, so the state persists even if this
        // component is reloaded.
        M_GameData.SetActivityEnergyIsEnd(true);
        ChangeActivityEnergyButtonState(false);
    }

    public void ChangeActivityEnergyButtonState(bool isOpen)
    {
        // An energy index of 0 forces the button hidden whatever isOpen asks for; any other index
        // follows isOpen and restyles the button when it is shown.
        if (M_GameData.GetActivityEnergyIndex() != 0)
        {
            _activityEnergyButton.SetActive(isOpen);
            if (isOpen)
            {
                UpdateActivityEnergyButton();
            }
        }
        else
        {
            _activityEnergyButton.SetActive(false);
        }
    }
    //更新活力活动入口样式
    public void UpdateActivityEnergyButton()
    {
        // Does nothing while the button is inactive. Otherwise it re-initialises the skin for the
        // current energy index and starts an endless 2-second scale loop toward 1.03.
        if (_activityEnergyButton.activeSelf)
        {
            _activityEnergyButton.GetComponent<ActivityButton>().Init(activityBtnBgSprites[1],activityEnergySprite[M_GameData.GetActivityEnergyIndex()],activityTimeBgSprites[1],2);
            _activityEnergyButton.transform.DOScale(1.03f, 2).SetEase(activityIconCurve).SetLoops(-1);
        }
    }       
    //刷新活力活动(概率并列出现两种假期活动)
    public void RefreshActivityEnergy(bool isNeedPopup=false)
    {
        Debug.Log("是否弹窗："+isNeedPopup);
        
        //按顺序确定为true的那些活动，然后从里面随机刷出一个
        List<ActivityEnergy> indexList = new List<ActivityEnergy>();
        if (M_GameData.GetActivityEnergyIndex() > 0)
        {
            indexList.Add(Activity_Configuration.Inst._activityEnergy[0]);            
        }
        else
        {
            for (int i = 1; i < Activity_Configuration.Inst._activityEnergy.Length; i++)
            {
                if (Activity_Configuration.Inst._activityEnergy[i].unlockLevel <= M_GameData.getLastLevel())
                {
                    // Skips the entry that ran last. BefIndex is only written for non-zero picks,
                    // so it keeps the last real energy activity across refreshes to index 0.
                    if (Activity_Configuration.Inst._activityEnergy[i]==Activity_Configuration.Inst._activityEnergy[M_GameData.GetActivityEnergyBefIndex()])
                    {
                        continue;
                    }
                    //20关无尽连连看逻辑
                    if(M_GameData.getLastLevel() >= Vals.Inst._totalLevelCount-20)
                    {
                        indexList.Clear();
                        indexList.Add(Activity_Configuration.Inst._activityEnergy[0]);
                        break;
                    }
                    //30-23关假期活动逻辑
                    if (M_GameData.getLastLevel() >= Vals.Inst._totalLevelCount - 30)
                    {
                        if (Activity_Configuration.Inst._activityEnergy[i] == Activity_Configuration.Inst._activityEnergy[2])
                        {
                            indexList.Clear();
                            indexList.Add(Activity_Configuration.Inst._activityEnergy[1]);
                            break;
                        }
                    }
                    else
                    {
                        indexList.Add(Activity_Configuration.Inst._activityEnergy[i]);
                    }
                }
            }
        }

        // Cleared before the empty check, so the in-activity flag is reset even when no candidate
        // exists.
        M_GameData.SetIsInActivityEnergy(false);
        if (indexList.Count <= 0)
        {
            Debug.Log("没有活力活动已解锁");
            return;
        }
        else
        {
            Debug.Log("刷活力活动!!!");
            //随机刷新
            Random.InitState(DateTime.Now.Second);
            int randomIndex = Random.Range(0, indexList.Count);
            // Maps the chosen entry back to its array position by equality; the first match wins.
            for (int i = 0; i < Activity_Configuration.Inst._activityEnergy.Length; i++)
            {
                Debug.Log(i);
                if (Activity_Configuration.Inst._activityEnergy[i] == indexList[randomIndex])
                {
                    Debug.Log("刷新活动：" + i);
                    M_GameData.SetActivityEnergyIndex(i);
                    if(i!=0) M_GameData.SetActivityEnergyBefIndex(i);
                    M_GameData.SetActivityEnergyIsEnd(false);
                    isRefreshEnergy = false;
                    Int64 nowTS = M_Functions.GetTimeStampToInt64();
                    // Rounds the current timestamp down to a whole day count, so the end time is
                    // measured from the start of the day and not from now. Example: if UNIX_DAY
                    // were 86400, now were 100000 and duration 24, the day is 1 and the end is
                    // 86400 + 86400 = 172800. A short duration picked late in the day can
                    // therefore already be past.
                    string curDay = (nowTS / M_Functions.UNIX_DAY).ToString();
                    Int64 intDay = int.Parse(curDay);
                    Int64 endTimeStamp = (intDay * M_Functions.UNIX_DAY)
                                         + (Int64) (Activity_Configuration.Inst._activityEnergy[i].duration * 3600);
                    M_GameData.SetActivityEnergyEndTimeStamp(endTimeStamp); //会6.30会产生活动
                    // Resets all saved per-run progress so the new energy activity starts from
                    // scratch.
                    M_GameData.SetActivityEnergyTakePrize(false);
                    M_GameData.SetActivityEnergyOneWinGetReward(-1);
                    M_GameData.SetActivityEnergyOneWinBefLv(0);
                    M_GameData.SetActivityEnergyOneWinCurLv(0);
                    M_GameData.SetActivityEnergyTotalWinBefLv(0);
                    M_GameData.SetActivityEnergyTotalWinCurLv(0);
                    // Only the listed enum values change the button; any other index leaves it as
                    // it was until UpdateActivityEnergyButton runs below.
                    switch ((ActivityEnergyName) i)
                    {
                        case ActivityEnergyName.OneWin:
                        case ActivityEnergyName.TotalWin:
                            M_GameData.SetIsFirstIntoActivityEnergy(true);
                            _activityEnergyButton.SetActive(true);
                            _activityEnergyButton.GetComponent<ActivityButton>().Init(activityBtnBgSprites[1],activityEnergySprite[M_GameData.GetActivityEnergyIndex()],activityTimeBgSprites[1],2);
                            if (isNeedPopup)
                            {
                                OpenActivityEnergyPopup();
                            }
                            break;
                        case ActivityEnergyName.None:
                            M_GameData.SetIsFirstIntoActivityEnergy(false);
                            _activityEnergyButton.SetActive(false);
                            break;
                    }

                    break;
                }
            }
        }
        // Restyles and starts the pulse only if one of the branches above left the button active.
        UpdateActivityEnergyButton();
    }


    //刷新活动
    public void RefreshActivity(bool isNeedPopup=false)
    {
        Debug.Log("是否弹窗："+isNeedPopup);
        
        //按顺序确定为true的那些活动，然后从里面随机刷出一个
        List<Activity> indexList = new List<Activity>();      
        
        for (int i = 0; i < Activity_Configuration.Inst.activity.Length; i++)
        {
            if (Activity_Configuration.Inst.activity[i].unlockLevel <= M_GameData.getLastLevel())
            {
                // The >= 0 test keeps a negative stored index from being used as an array
                // position.
                if (M_GameData.GetActivityIndex() >= 0 && Activity_Configuration.Inst.activity[i] == Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()])
                {
                    continue;
                }
                
                if (Activity_Configuration.Inst.activity[i]==Activity_Configuration.Inst.activity[3] && M_GameData.getLastLevel()>=Vals.Inst._totalLevelCount-10)
                {
                    //last levels cant open this activity
                    continue;
                }
                indexList.Add(Activity_Configuration.Inst.activity[i]);
            }
        }

        if (indexList.Count <= 0)
        {
            Debug.Log("没有活动已解锁");
            return;
        }
        else
        {
            Debug.Log("刷活动!!!");
            //随机刷新
            Random.InitState(DateTime.Now.Second);
            // Same second-based seeding and pick as the energy refresh; the loop below turns the
            // picked entry back into its index.
            int randomIndex = Random.Range(0, indexList.Count);
            for (int i = 0; i < Activity_Configuration.Inst.activity.Length; i++)
            {
                Debug.Log(i);
                if (Activity_Configuration.Inst.activity[i] == indexList[randomIndex])
                {
                    Debug.Log("刷新活动：" + i);
                    M_GameData.SetActivityIndex(i);
                    M_GameData.SetActivityIsEnd(false);
                    isRefresh = false;
                    Int64 nowTS = M_Functions.GetTimeStampToInt64();
                    string curDay = (nowTS / M_Functions.UNIX_DAY).ToString();
                    // Same start-of-day rounding as the energy refresh: the end is the start of
                    // today plus duration hours.
                    Int64 intDay = int.Parse(curDay);
                    Int64 endTimeStamp = (intDay * M_Functions.UNIX_DAY)
                                         + (Int64) (Activity_Configuration.Inst.activity[i].duration * 3600);
                    M_GameData.SetActivityEndTimeStamp(endTimeStamp); //会6.30会产生活动
                    // Resets reward tier, heart use, prize, win and in-activity flags so the new
                    // activity starts at its first reward.
                    M_GameData.SetActivityNextRewardIndex(0);
                    M_GameData.SetActivityIsUseHeart(false);
                    M_GameData.SetActivityTakePrize(false);
                    M_GameData.SetActivityWin(false);
                    M_GameData.SetIsInActivity(false);
                    // Every activity except index 3 moves to its next map and has its challenge
                    // fields reset; the challenge entry keeps its own progress.
                    if (i != 3)
                    {
                        // Cycles the map per activity: with mapGroupNum 3 and a stored map of 2,
                        // (2 + 1) % 3 gives 0. GetActivityIndex() was just set to i, so this reads
                        // the same entry. A mapGroupNum of 0 throws DivideByZeroException.
                        M_GameData.SetActivityMap((
                            M_GameData.GetActivityMap(i) + 1) % Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].mapGroupNum, i);
                        M_GameData.SetActivityChallengeIsFirst(
                            true); //This is first time to come in  (this paremeter can control challenge activity it's won't  be new operate)
                        M_GameData.SetActivityIsInChallenge(false);
                        // Reset to 0 here and then overwritten with nowTS in the switch for the
                        // Ice, Pearl and RichMan cases, so this order must stay.
                        M_GameData.setActivityChallengeStartTime(0);
                    }
                    
                    switch ((ActivityName) i)
                    {
                        case ActivityName.Ice:
                        case ActivityName.Pearl:
                            M_GameData.SetActivityLevel(1);
                            M_GameData.setActivityChallengeStartTime(nowTS);
                            activityButton.SetActive(true);
                            activityButton.GetComponent<ActivityButton>().Init(activityBtnBgSprites[0],activitySprite[M_GameData.GetActivityIndex()],activityTimeBgSprites[0],1);
                            break;
                        case ActivityName.RichMan:
                            
                            activityButton.SetActive(true);
                            M_GameData.setActivityChallengeStartTime(nowTS);
                            activityButton.GetComponent<ActivityButton>().Init(activityBtnBgSprites[0],activitySprite[M_GameData.GetActivityIndex()],activityTimeBgSprites[0],1);

                            // The collection activity also clears its saved level points, so each
                            // new run starts at the first point.
                            ResetRichMan(); //集水晶活动需要重新刷新关卡！
                            break;
                        case ActivityName.Challenge:
                            // The challenge entry shows no main button; it opens its popup
                            // directly only when the caller asked for one.
                            activityButton.SetActive(false);
                            if (isNeedPopup)
                            {
                                OpenActivityPopup();
                            }
                            
                            break;
                    }

                    break;
                }
            }
        }
        UpdateActivityButton();
    }

    /// <summary>
    /// Like UpdateActivityEnergyButton, but for the main button with skin slot 0. Each call on an
    /// active button starts another looping scale tween.
    /// </summary>
    public void UpdateActivityButton()
    {
        if (activityButton.activeSelf)
        {
            activityButton.transform.DOScale(1.03f, 2).SetEase(activityIconCurve).SetLoops(-1);
            activityButton.GetComponent<ActivityButton>().Init(activityBtnBgSprites[0],activitySprite[M_GameData.GetActivityIndex()],activityTimeBgSprites[0],1);
        }
    }

    /// <summary>
    /// Builds one claim item per reward in the current tier, which is chosen by the stored activity
    /// index and next-reward index. The callback reads both indexes again when it fires rather than
    /// capturing them now.
    /// </summary>
    public void OpenActivityGiftPack()
    {
        Action<RewardClaimItemData[]> gotCallback = r =>
        {
            ReceiveReward(Activity_Configuration.Inst
                .activity[M_GameData.GetActivityIndex()].activityReward[M_GameData.GetActivityNextRewardIndex()]
                .activityReward);
        };
        GameObject rewardClaimPopup = Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
        GameObject temp =
            Instantiate(rewardClaimPopup, Vector3.zero, Quaternion.identity) as GameObject;
        RewardClaimItemData[] rewards =
            new RewardClaimItemData[Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()]
                .activityReward[M_GameData.GetActivityNextRewardIndex()].activityReward.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            ActivityRewardType activityRewardType =
                Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()]
                    .activityReward[M_GameData.GetActivityNextRewardIndex()].activityReward[i].type;
            int num = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()]
                .activityReward[M_GameData.GetActivityNextRewardIndex()].activityReward[i].number;
            RewardClaimItemType? type = null;
            int id = 0;
            switch (activityRewardType)
            {
                case ActivityRewardType.Gold:
                    type = RewardClaimItemType.Gold;
                    // Only gold rewards carry a non-zero id; the other types keep id 0.
                    id = 7;
                    break;
                case ActivityRewardType.Lollipop:
                    type = RewardClaimItemType.Lollipop;
                    break;
                case ActivityRewardType.Rocket:
                    type = RewardClaimItemType.Rocket;
                    break;
                case ActivityRewardType.FlyingSaucer:
                    type = RewardClaimItemType.FlyingSaucer;
                    break;
                case ActivityRewardType.Heart:
                    type = RewardClaimItemType.Heart;
                    break;
            }

            // Unmapped reward types are logged and leave their array slot null, and the popup
            // still receives the full-length array.
            if (type == null)
            {
                Debug.LogError("type is null");
            }
            else
            {
                rewards[i] = new RewardClaimItemData() {type = (RewardClaimItemType) type, number = num, id = id};
            }
        }

        temp.GetComponent<RewardClaimPopup>().Init(rewards, gotCallback, 0.5f, true);
    }

    /// <summary>
    /// Grants every item of a tier, moves to the next tier, then closes things depending on whether
    /// the tiers are used up and whether the end time has passed. Both checks can act in one call.
    /// For example, RichMan on a non-final tier after expiry calls CallBack in both blocks.
    /// </summary>
    public void ReceiveReward(ActivityReward[] activityReward)
    {
        foreach (var i in activityReward)
        {
            switch (i.type)
            {
                case ActivityRewardType.Gold:
                    // Outside the map scene the gold is added and reported at once; on the map the
                    // header's fly animation is given the amount instead.
                    if (!SceneManager.GetSceneByName("MapSence").isLoaded)
                    {
                        M_GameData.AddPlayerGold(i.number);
                        Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(7, i.number, "default");
                    }
                    else
                    {
                        HeadInMap.Instance.AddGoldFly(i.number,7);
                    }
                    break;
                case ActivityRewardType.Lollipop:
                    M_GameData.AddTool(M_Tool_Type.Hammer, i.number, FENNERA.ResourceItemType.Activity);
                    break;
                case ActivityRewardType.Rocket:
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, i.number, FENNERA.ResourceItemType.Activity);
                    break;
                case ActivityRewardType.FlyingSaucer:
                    M_GameData.AddTool(M_Tool_Type.MagicCap, i.number, FENNERA.ResourceItemType.Activity);
                    break;
                case ActivityRewardType.Heart:
                    // Passed unscaled, unlike the ×60 in ReceiveEnergyReward.
                    M_GameData.SetUnlimitedLivesTimeStamp(i.number);
                    break;
            }
        }

        M_GameData.SetActivityNextRewardIndex(M_GameData.GetActivityNextRewardIndex() + 1);
        //No reward anymore
        if (M_GameData.GetActivityNextRewardIndex() >=
            Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityReward.Length)
        {
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_Activity+ (ActivityName)M_GameData.GetActivityIndex()+":Complete");
            // Closing only happens while the activity is still running; after expiry, the block
            // below handles the popup instead.
            if (M_Functions.GetTimeStampToInt64() < M_GameData.GetActivityEndTimeStamp())
            {
                //Activity level complete Close Activity
                CloseActivity();
                if (M_GameData.GetActivityIndex() == 0)
                {
                    popupGo.GetComponent<ActivityIce>().ClosePopup();
                }
                else if (M_GameData.GetActivityIndex() == 1)
                {
                    popupGo.GetComponent<ActivityPearl>().ClosePopup();
                }
                else if (M_GameData.GetActivityIndex() == 2)
                {
                    popupGo.GetComponent<ActivityRichMan>().CallBack();
                }
            }
        }
        else
        {
            // With tiers left, Pearl shows its next-reward popup and RichMan returns through its
            // callback; Ice and challenge keep their popup as it is.
            if (M_GameData.GetActivityIndex() == 1)
            {
                popupGo.GetComponent<ActivityPearl>().NewPopupProcess(false);
            }

            if (M_GameData.GetActivityIndex() == 2)
            {
                popupGo.GetComponent<ActivityRichMan>().CallBack();
            }
        }

        // After the end time, each popup type gets its closing call, and isRefresh is set for
        // indexes 0–2 only.
        if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEndTimeStamp())
        {
            if (M_GameData.GetActivityIndex() == 0)
            {
                isRefresh = true;
                popupGo.GetComponent<ActivityIce>().ClosePopup();
            }
            else if (M_GameData.GetActivityIndex() == 1)
            {
                isRefresh = true;
                popupGo.GetComponent<ActivityPearl>().ClosePopup();
            }
            else if (M_GameData.GetActivityIndex() == 2)
            {
                isRefresh = true;
                popupGo.GetComponent<ActivityRichMan>().CallBack();
            }
            else
            {
                popupGo.GetComponent<ActivityChallenge>().claimButtonClick();
            }
        }
        HeadInMap.Instance.refreshGold();
        // Cleared last, after all grants and popup changes are done.
        M_GameData.SetActivityTakePrize(false);
    }

    /// <summary>
    /// Hiding the rank does nothing if it was never created.
    /// </summary>
    public void CloseActivity()
    {
        M_GameData.SetActivityIsEnd(true);
        ChangeActivityButtonState(false);
        ShowActivityRank(false);
    }

    public void ChangeActivityButtonState(bool isOpen)
    {
        activityButton.SetActive(isOpen);
        if (isOpen)
        {
            UpdateActivityButton();
        }
    }

    public void ActivityButtonClick()
    {
        // Returns early while the "ActivityButtonClick" time lock is active or a new level is
        // opening.
        if (Common_Expand.isTimeLock("ActivityButtonClick", 1)||M_GameData.getIsOpenNewLevel())
        {
            return;
        }

        // An expired activity is replaced first without a popup, so the popup below opens for
        // whatever index is now stored.
        if (M_Functions.GetTimeStampToInt64() >= M_GameData.GetActivityEndTimeStamp())
        {
            RefreshActivity();
        }

        OpenActivityPopup(true);
    }
    public void ActivityEnergyButtonClick()
    {
        if (Common_Expand.isTimeLock("ActivityEnergyButtonClick", 1))
        {
            return;
        }

        OpenActivityEnergyPopup(true);
    }
    /// <summary>
    /// An ended activity is closed instead of shown. The challenge popup is reused while popupGo is
    /// alive. Unity's overloaded equality treats a destroyed object as null, so a destroyed popup
    /// is recreated. Every other index instantiates a new popup and overwrites popupGo.
    /// </summary>
    public void OpenActivityPopup(bool isClick=false)
    {
        M_Functions.CheatingInTesting();
        if (M_GameData.GetActivityIsEnd())
        {
            CloseActivity();
            return;
        }

        if (isClick)
        {
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_Activity + (ActivityName)M_GameData.GetActivityIndex()
                                               + M_Functions.Event_Count_Activity_IconClick);
        }

        if (M_GameData.GetActivityIndex() == 3) //Only challenge activity uses prefab
        {
            if (popupGo != null)
            {
                Debug.Log("popupGo is not null");
            }
            else
            {
                popupGo = Instantiate(activityPopups[M_GameData.GetActivityIndex()], Vector2.zero,
                    Quaternion.identity) as GameObject;
            }
        }
        else
        {
            popupGo = Instantiate(activityPopups[M_GameData.GetActivityIndex()], Vector2.zero,
                Quaternion.identity) as GameObject;
        }
    }
    /// <summary>
    /// Unlike the main popup, this does not check the ended flag, and it creates a popup only when
    /// none is alive.
    /// </summary>
    public void OpenActivityEnergyPopup(bool isClick=false)
    {
        M_Functions.CheatingInTesting();

        if (isClick)
        {
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_Activity + (ActivityEnergyName)M_GameData.GetActivityEnergyIndex()
                                                                                + M_Functions.Event_Count_Activity_IconClick);
        }

            if (popupEnergyGo == null)
            {
                popupEnergyGo = Instantiate(activityEnergyPopups[M_GameData.GetActivityEnergyIndex()], Vector2.zero,
                    Quaternion.identity) as GameObject;
            }
        
    }

    /// <summary>
    /// The rank board is created lazily under activityRankRoot at local zero the first time it is
    /// shown. Showing it always hides the main button, and hiding it before it exists does nothing.
    /// </summary>
    public void ShowActivityRank(bool isShow)
    {
        //Challenge Activity RankingList
        if (activtyRankGo != null)
        {
            activtyRankGo.SetActive(isShow);
            if (isShow)
            {
                activityButton.SetActive(false);
            }
        }
        else
        {
            if (isShow)
            {
                activityButton.SetActive(false);
                activtyRankGo = Instantiate(activityRankPrefab, Vector3.zero, Quaternion.identity, activityRankRoot.transform);
                activtyRankGo.transform.localPosition = Vector3.zero;
            }
        }
    }

    public void GoActivityCheckpoint()
    {
        // The flag is set before loading so the level scene can tell an activity level is being
        // entered.
        M_GameData.SetIsInActivity(true);
        loadLevel();
    }

    private void loadLevel()
    {
        GameObject loadingCanvas=null;
        // In the replay scene the loading canvas comes from M_GamePlay; anywhere else it comes
        // from MapSource.
        if (Application.loadedLevelName == Config.Scenes_LevelReplay)
        {
            loadingCanvas = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero,
                Quaternion.identity) as GameObject;
        }
        else
        {
            loadingCanvas = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        }
        loadingCanvas.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromActivity, M_Functions.RandomLoading);
        // Gives the loading manager a reference back here so it can call LoadLevelScene when its
        // loading step is done.
        loadingCanvas.GetComponent<LoadingManager>().m_activityManager = this;
    }

    //The loading canvas call this method to load scence
    public void LoadLevelScene()
    {
        StartCoroutine(loadSence());
    }
    private IEnumerator loadSence()
    {
        // The handle is stored in async, and the coroutine ends once the scene load completes.
        async=Application.LoadLevelAsync(Config.Scenes_LevelReplay);
        yield return async;
    }
    
    

    //设置挑战活动超时
    public void ChangeActivity()
    {
        Int64 nowTS = M_Functions.GetTimeStampToInt64();
        Int64 endTimeStamp = nowTS - 60;
        M_GameData.SetActivityEndTimeStamp(endTimeStamp);
        ChangeActivityEnergy(); //只要点击后退到地图上
        Application.LoadLevelAsync(1);
    }
    //设置活力活动超时
    public void ChangeActivityEnergy()
    {
        Int64 nowTS = M_Functions.GetTimeStampToInt64();
        Int64 endTimeStamp = nowTS - 60;
        M_GameData.SetActivityEnergyEndTimeStamp(endTimeStamp);
    }

    /// <summary>
    /// Clears the saved prize flag for each listed point (key = prefix + number), then saves 0 as
    /// the last point and 1 as the last-level flag.
    /// </summary>
    private void ResetRichMan()
    {
        int[] colledIndex = { 7,15,22,26};
        foreach (var i in colledIndex)
        {
            string str = M_Functions.PrizeLevelPoint_RichMan + (i).ToString();
            PlayerPrefs.SetInt(str,0);
        }

        PlayerPrefs.SetInt(M_Functions.LastPoint_RichMan,0);
        PlayerPrefs.SetInt(M_Functions.CompleteLastLevel_RichMan,1);
    }
}
