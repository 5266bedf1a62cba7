/*
 * Runs the revive popup shown after a level is lost. Start wires buttons from the child hierarchy,
 * prices a gold revive by the revive count and VIP status, decides whether to offer a
 * rewarded-video revive, fills up to three goal panels and slides the gold counter in. Every
 * button goes through OnButtonClick. Close gives up the revive, possibly after an activity prompt.
 * PlayOn pays gold and revives, or opens the shop and polls the balance. The ad button grants
 * either an immediate revive or a discounted gold price. isEnd blocks further clicks once a
 * closing path has replayed the _out tweens.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using CommonCode;
using System.Collections;

public class BuyMovesManager : MonoBehaviour
{
    public GameObject Shop;

    private GameObject Button_Ads;
    private GameObject Button_Close;
    private GameObject Button_PlayOn;
    private GameObject DiscountButton_PlayOn;
    private Transform Goals;
    private Transform GoalBoss;
    private Transform BossBloods;
    private Transform m_transform;
    /// <summary>
    /// The 80 here is replaced in Start by the revive-count price and can be lowered again by the
    /// ad discount.
    /// </summary>
    private int GoldNeeds = 80;

    private LevelManager m_levelManager;
    private GameObject newAds;
    [SerializeField]
    private GameObject VideoNotReady;
    [SerializeField]
    private GameObject GoldImg_Normal;
    [SerializeField]
    private GameObject GoldImg_VIP;
    [SerializeField]
    private CommonCode.Tween[] _out;
    [SerializeField]
    private Text Text_Desribe;
    [SerializeField]
    private Text Text_ReviveAds;
    [SerializeField]
    private Text Text_ReviveGolds;
    [SerializeField]
    private GameObject ActivityTips;
    [SerializeField]
    private GameObject ActivityEnergyTips;

    /// <summary>
    /// isEnd stops all button handling once a closing path ran; hasAwarded makes the ad reward
    /// apply at most once, even if its callback fires twice.
    /// </summary>
    private bool isEnd = false;
    private bool hasAwarded = false;

    #region 金币弹出相关设置

    [SerializeField]
    private AnimationCurve newAdsMoveIn;

    [SerializeField]
    private RectTransform _goldRect;
    [SerializeField]
    private Text _text_gold;
    [SerializeField]
    private AnimationCurve _goldRotateCurve;
    [SerializeField]
    private AnimationCurve _goldInCurve;

    /// <summary>
    /// Starting at -1 makes the first RefreshGold see any count of 0 or more as an increase.
    /// </summary>
    int GoldCountLast = -1;
    int GoldCountCurrent = -1;
    #endregion 金币弹出相关设置

    private void Start()
    {
        Common_Expand.SetFont(this);
        Text_Desribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.Revive_Text);
        Text_ReviveGolds.text = LanguageManager.GetInstance().GetGameText(LanguageText.Revive_Golds);

        // The lookups assume a fixed child layout under Scaler/Scaler and Scaler/ads/NewAds; a
        // renamed child makes Find return null and the later accesses throw.
        m_transform = transform.Find("Scaler").Find("Scaler");
        Transform t_background = m_transform.Find("Background_Level");

        Button_Close = t_background.Find("Button_Close").gameObject;
        Button_PlayOn = t_background.Find("PlayOn").gameObject;
        DiscountButton_PlayOn = t_background.Find("DiscountPlayOn").gameObject;

        newAds = transform.Find("Scaler").Find("ads").Find("NewAds").gameObject;
        Button_Ads = newAds.transform.Find("Ads").gameObject;

        addListener(Button_Close);
        addListener(Button_PlayOn);
        addListener(Button_Ads);
        addListener(DiscountButton_PlayOn);

        m_levelManager = LevelManager.Instance;

        // Each revive doubles the price: ReviveTime 0 costs 80, 1 costs 160, 2 costs 320; a VIP
        // pays 80 percent, truncated, so 160 becomes 128.
        GoldNeeds = 80 * (int)Mathf.Pow(2, m_levelManager.ReviveTime);

        if(M_GameData.IsVIPPlayer)
        {
            GoldImg_Normal.SetActive(false);
            GoldImg_VIP.SetActive(true);
            GoldNeeds = (int)(GoldNeeds * 0.8f);
        }

        // The video offer appears only when the player cannot afford the gold revive, a video is
        // available (or test mode is on) and the stored look-ads flag is not yet set.
        if (M_GameData.GetPlayerGold() >= GoldNeeds)
        {
            newAds.SetActive(false);
        }
        else
        {
            if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true) || M_Functions.IsTestMod)
            {
                if (!M_GameData.GetBuyMovesIsLookAds())
                {
                    // The flag is stored as soon as the offer is shown, so later popups skip it
                    // while the stored flag stays set.
                    M_GameData.SetBuyMovesIsLookAds(1);
                    adsMoveIn();
                    newAds.SetActive(true);

                    Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_Revive);
                }
                else
                {
                    newAds.SetActive(false);
                }
            }
            else
            {
                newAds.SetActive(false);
            }
        }

        Button_PlayOn.transform.Find("GoldBar").Find("Text_Count").GetComponent<Text>().text = GoldNeeds.ToString();

        Goals = t_background.Find("Goals");
        GoalBoss = t_background.Find("GoalBoss");

        GoalBoss.gameObject.SetActive(false);

        //Target1
        UIHeadManager UIHead = m_levelManager.m_UIHeadManager;
        M_Functions.LevelTarget TargetsNeed = new M_Functions.LevelTarget();

        // A NeedCount of 0 marks no target. Goals are checked in order, so Goal2 is read only if
        // Goal1 exists and Goal3 only if Goal2 exists; the first empty slot hides it and every
        // slot after it.
        TargetsNeed = UIHead.GetLevelTarget(1);
        if (TargetsNeed.NeedCount == 0)
        {
            Goals.gameObject.SetActive(false);
        }
        else
        {
            initTarget(Goals.Find("Goal1"), TargetsNeed);

            TargetsNeed = UIHead.GetLevelTarget(2);
            if (TargetsNeed.NeedCount == 0)
            {
                Goals.Find("Goal2").gameObject.SetActive(false);
                Goals.Find("Goal3").gameObject.SetActive(false);
            }
            else
            {
                initTarget(Goals.Find("Goal2"), TargetsNeed);

                TargetsNeed = UIHead.GetLevelTarget(3);
                if (TargetsNeed.NeedCount == 0)
                {
                    Goals.Find("Goal3").gameObject.SetActive(false);
                }
                else
                {
                    initTarget(Goals.Find("Goal3"), TargetsNeed);
                }
            }
        }

        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PageRevive_Show);
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupShow.loaded);

        GoldMoveIn();
    }

    private void adsMoveIn()
    {
        // Tweens the ad panel from its placed Y to 0 over one second; adsMoveOut sends it to
        // -3000.
        newAds.transform.DOLocalMoveY(0, 1).SetEase(newAdsMoveIn);
    }

    private void adsMoveOut()
    {
        newAds.transform.DOLocalMoveY(-3000, 0.5f);
    }

    private void initTarget(Transform target, M_Functions.LevelTarget targetInfo)
    {
        Image pic_target = target.Find("Target").GetComponent<Image>();
        pic_target.sprite = targetInfo.m_TargetSprite;
        pic_target.SetNativeSize();
        pic_target.transform.localRotation = targetInfo.ImageRotation;

        // Shows progress as owned/needed, e.g. "3/5"; a met target turns green and hides
        // Image_Leak, an unmet one hides Image_Full.
        target.Find("Text_Count").GetComponent<Text>().text = targetInfo.OwnCount + "/" + targetInfo.NeedCount;
        if (targetInfo.OwnCount >= targetInfo.NeedCount)
        {
            target.Find("Text_Count").GetComponent<Text>().color = new Color(1f / 255, 209f / 255, 153f / 255);
            target.Find("Image").GetComponent<Image>().color = new Color(110f / 255, 220f / 255, 21f / 255);
            target.Find("Image_Leak").gameObject.SetActive(false);
        }
        else
        {
            target.Find("Image_Full").gameObject.SetActive(false);
        }
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // Once a closing path has set isEnd, further clicks are ignored; the time lock on
        // "BuyMove_ButtonClick" also drops rapid repeat clicks.
        if(isEnd)
        {
            return;
        }

        if (Common_Expand.isTimeLock("BuyMove_ButtonClick", 1))
        {
            return;
        }

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        if (go == Button_Close)
        {
            // With an activity running, hearts in use and activity index other than 3, a tip popup
            // is shown and InActivityFail runs only through its callback.
            if (M_GameData.GetIsInActivity() && M_GameData.getHeartUse() && M_GameData.GetActivityIndex() != 3)
            {
                GameObject ins = GameObject.Instantiate(ActivityTips, Vector3.zero, Quaternion.identity);
                ins.GetComponent<ActivityTips>().Init(InActivityFail);
            }
            else if (M_GameData.GetIsInActivityEnergy())
            {
                // In the energy activity, index 1 with a prior win level above 0 on a new level
                // asks for confirmation first; the callback runs the same give-up steps as the
                // other branches.
                if (M_GameData.GetActivityEnergyIndex() == 1 && M_GameData.GetActivityEnergyOneWinBefLv() > 0 && M_GameData.IsNewLevel())
                {
                    GameObject ins = GameObject.Instantiate(ActivityEnergyTips, Vector3.zero, Quaternion.identity);
                    ins.GetComponent<ActivityEnergyTips>().Init(() =>
                    {
                        m_levelManager.ReviveTime = 5;
                        M_GamePlay.Instance.m_gameState = M_GameState.playing;
                        isEnd = true;
                        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded);
                        foreach (var anim in _out)
                        {
                            anim.replay();
                        }

                        Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                        GoldMoveOut();
                        adsMoveOut();
                        Debug.Log("失败咯！");
                    });
                }
                else
                {
                    m_levelManager.ReviveTime = 5;
                    M_GamePlay.Instance.m_gameState = M_GameState.playing;
                    isEnd = true;
                    Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded);
                    foreach (var anim in _out)
                    {
                        anim.replay();
                    }

                    Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                    GoldMoveOut();
                    adsMoveOut();
                    Debug.Log("失败咯！");
                }
            }
            else
            {
                // Giving up sets ReviveTime to 5, returns the game state to playing, replays the
                // _out tweens and slides the gold and ad panels away.
                m_levelManager.ReviveTime = 5;
                M_GamePlay.Instance.m_gameState = M_GameState.playing;
                isEnd = true;
                Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded);
                foreach (var anim in _out)
                {
                    anim.replay();
                }

                Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                GoldMoveOut();
                adsMoveOut();
                Debug.Log("失败咯！");
            }
        }
        else if (go == Button_PlayOn || go == DiscountButton_PlayOn)
        {
            // The revive count is captured before Revive so the gold-cost record carries the count
            // for this purchase.
            int count = m_levelManager.ReviveTime;
            if (M_GameData.GetPlayerGold() >= GoldNeeds)
            {
                M_GameData.AddPlayerGold(-GoldNeeds);
                RefreshGold();
                Glb<Aux_UnityAndroid>.Inst.umengGoldCost("Revive", 1, GoldNeeds, count.ToString());

                m_levelManager.Revive();
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Revive_Gold);
                isEnd = true;
                foreach (var anim in _out)
                {
                    
                    anim.replay();
                }
                Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                GoldMoveOut();
                adsMoveOut();
            }
            else
            {
                // Without enough gold the shop opens, and the balance poll is restarted so the
                // label and tools update after a purchase; stopping by name first keeps one loop
                // running.
                var ins = GameObject.Instantiate(Shop, Vector2.zero, Quaternion.identity);
                StopCoroutine("RefreshGoldLoop");
                StartCoroutine("RefreshGoldLoop");
            }
        }
        else if (go == Button_Ads)
        {
            float delayTime = Vals.Inst._adsVideoAwardDelay;
            Action endFunc = () =>
            {
                // endFunc can be reached both from the delayed TDEvent call and from the video's
                // own callback, so hasAwarded makes the reward apply once.
                if (hasAwarded)
                {
                    return;
                }

                hasAwarded = true;

                // Random.Range(0, 10) gives 0 to 9, so 3 of the 10 values revive at once for free.
                if (UnityEngine.Random.Range(0, 10) < 3)
                {
                    m_levelManager.AdsRevive();
                    isEnd = true;
                    newAds.SetActive(false);
                    foreach (var anim in _out)
                    {
                        anim.replay();
                    }
                    GoldMoveOut();
                    adsMoveOut();
                }
                else
                {
                    Button_PlayOn.SetActive(false);
                    DiscountButton_PlayOn.SetActive(true);
                    DiscountButton_PlayOn.transform.Find("Text").GetComponent<Text>().text = Text_ReviveGolds.text;

                    // The old price is recomputed as 80 * 2^ReviveTime without the VIP cut, so a
                    // VIP sees the undiscounted figure crossed against the new one.
                    DiscountButton_PlayOn.transform.Find("OldGoldBar").Find("Text_Count").GetComponent<Text>().text =
                        (80 * (int)Mathf.Pow(2, m_levelManager.ReviveTime)).ToString();
                    // Random.Range(3, 9) gives 3 to 8, so the price drops to 30 to 80 percent of
                    // its current value, e.g. 160 * 0.5 = 80.
                    GoldNeeds = (int)(GoldNeeds * (UnityEngine.Random.Range(3, 9) * 0.1f));
                    DiscountButton_PlayOn.transform.Find("GoldBar").Find("Text_Count").GetComponent<Text>().text = GoldNeeds.ToString();
                    newAds.SetActive(false);
                }
            };
            // On platforms other than iOS the reward is granted after _adsVideoAwardDelay; on iOS
            // it comes only through the endFunc passed to showAdVideo.
            Action TDEvent = () =>
            {
                //Plat ios无固定延迟，需等视频播完才能领取奖励
                if (!Glb<Aux_UnityAndroid>.Inst.Is4Ios)
                {
                    Common_Expand.delayCall(this, endFunc, delayTime);
                }
            };
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Revive_Ads);
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false,true);

            // WebGL shows no video and grants the reward at once.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                endFunc();
            }
            else
            {
                Glb<Aux_UnityAndroid>.Inst.showAdVideo(M_Functions.Event_Count_AdsShow_Video_Revive, TDEvent, endFunc);
            }
        }


    }

    /// <summary>
    /// Same give-up steps as the Close button, passed as the ActivityTips callback.
    /// </summary>
    public void InActivityFail()
    {
        m_levelManager.ReviveTime = 5;
        M_GamePlay.Instance.m_gameState = M_GameState.playing;
        isEnd = true;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded);
        foreach (var anim in _out)
        {
            anim.replay();
        }

        Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
        GoldMoveOut();
        adsMoveOut();
    }

    /// <summary>
    /// Removes the whole popup object.
    /// </summary>
    public void ui_destroy()
    {
        Destroy(gameObject);
    }

    #region 金币相关

    private void GoldMoveIn()
    {
        RefreshGold();
        // From() tweens in from x = -800 and a 90-degree tilt to the placed values; GoldMoveOut
        // tweens back to those values in 0.5 s.
        _goldRect.DOAnchorPosX(-800, 1).From().SetEase(_goldInCurve);
        _goldRect.DOLocalRotate(new Vector3(0, 0, 90), 1.5f, RotateMode.Fast).From().SetEase(_goldRotateCurve);
    }

    private void GoldMoveOut()
    {
        _goldRect.DOAnchorPosX(-800,0.5f);
        _goldRect.DOLocalRotate(new Vector3(0, 0, 90), 0.5f, RotateMode.Fast);
    }

    void RefreshGold()
    {
        // Tools are refreshed only when gold has risen since the last check, such as after a shop
        // purchase; spending gold only updates the label.
        GoldCountCurrent = M_GameData.GetPlayerGold();
        _text_gold.text = GoldCountCurrent.ToString();
        if (GoldCountCurrent > GoldCountLast)
        {
            refreshTools();
        }
        GoldCountLast = GoldCountCurrent;
    }

    public void OpenShop()
    {
        if(Common_Expand.isTimeLock("OpenShop",0.3f))
        {
            return;
        }
        var ins = GameObject.Instantiate(Shop, Vector2.zero, Quaternion.identity);
        StopCoroutine("RefreshGoldLoop");
        StartCoroutine("RefreshGoldLoop");
    }

    /// <summary>
    /// Polls the gold every 0.5 s until the coroutine is stopped or the object is destroyed.
    /// </summary>
    IEnumerator RefreshGoldLoop()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            RefreshGold();
        }
    }


    void refreshTools()
    {
        try
        {
            // FindObjectOfType returns null when no ToolManager exists; the resulting exception is
            // caught and only logged.
            UnityEngine.Object.FindObjectOfType<ToolManager>().refreshTools();
        }
        catch
        {
            Debug.Log("刷新道具失败！！！");
        }
    }
    #endregion 金币相关

}
