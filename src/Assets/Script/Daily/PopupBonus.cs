/*
 * Shows the daily bonus popup and hands its rewards out. OpenBonus picks the ordinary or VIP
 * layout and reveals each reward slot after a short random delay. ClaimPrize closes the panel, may
 * play a rewarded video first, and opens a reward-claim popup. That popup's pre-claim callback
 * grants gold or tools, records each day's reward type, applies VIP extras and advances the day
 * counter. ShowVIPPure is a separate entry point that shows the VIP-only layout and makes
 * ClaimPrize only refresh gold. OpenBonus must run before ClaimPrize, because it sets count,
 * m_bonus and currentDay.
 */
using System.Collections.Generic;
using CommonCode;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using FENNERA;
using Glb = Glb<Aux_UnityAndroid>;
using System;

public class PopupBonus : MonoBehaviour
{
    private DailyBonus m_Manager;
    /// <summary>
    /// Number of rewards, taken from the list in OpenBonus. It bounds every loop that indexes
    /// Go_Bonus, Bonus_Numbers, Bonus_Icons and Poses, so those arrays need at least this many
    /// entries.
    /// </summary>
    private int count = 1;
    private List<BonusData> m_bonus = new List<BonusData>();
    [SerializeField] private GameObject m_Scaler;
    [SerializeField] private GameObject m_light;
    [SerializeField] private GameObject[] Go_Bonus;
    [SerializeField] private Text[] Bonus_Numbers;
    [SerializeField] private Image[] Bonus_Icons;
    [SerializeField] private Sprite[] Sprite_Icons;
    /// <summary>
    /// Day index read when the popup opens; on claim, reward i is recorded under day currentDay +
    /// i.
    /// </summary>
    private int currentDay;

    [SerializeField] private Text Describe;
    [SerializeField] private Text GetBonus;
    [SerializeField] private Text VIPDescribe;
    [SerializeField] private Text VIPGetBonus;

    [SerializeField] private GameObject Ordinary;
    [SerializeField] private GameObject VIP;
    [SerializeField] private GameObject VIPPure;
    [SerializeField] private GameObject VIPGiftBox;
    [SerializeField] private GameObject[] VIPGifts;
    [SerializeField] private GameObject[] VIPPureGifts;
    [SerializeField] private GameObject Button_Claim;
    [SerializeField] private GameObject Button_Ads;
    /// <summary>
    /// Set only by ShowVIPPure and never cleared here, so every later ClaimPrize on this instance
    /// takes the early-return path.
    /// </summary>
    private bool isVIPPure = false;

    /// <summary>
    /// Slot positions for left, middle and right; a single reward is placed in the middle slot.
    /// </summary>
    Vector2[] Poses = new Vector2[]
    {
        new Vector2(-256, 150), new Vector2(87, 150), new Vector2(456, 150)
    };

    public void OpenBonus(List<BonusData> bonus, DailyBonus manager)
    {
        Common_Expand.SetFont(this);
        Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.TextBonus2);
        GetBonus.text = LanguageManager.GetInstance().GetGameText(LanguageText.GetBonus);
        VIPDescribe.text = Describe.text;
        VIPGetBonus.text = GetBonus.text;

        currentDay = M_GameData.GetDailyBonusID();

        UIMovement.GetInstance().UI_MoveIn(m_Scaler);

        m_Manager = manager;
        m_bonus = bonus;
        count = m_bonus.Count;

        if (M_GameData.GetVIPState() == VIPState.Not_Subscribed)
        {
            Ordinary.SetActive(true);
            VIP.SetActive(false);

            // 不能看视频
            if (!M_GameData.GetIsPlayAds() || !Glb.Inst.hasAdVideo(true))
            {
                Button_Ads.SetActive(false);
                // 领取按钮居中
                var pos = Button_Claim.GetComponent<RectTransform>().anchoredPosition;
                pos.x = 0;
                Button_Claim.GetComponent<RectTransform>().anchoredPosition = pos;
            }
            else
            {
                Glb.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_Daily);
            }

            //////////////统计事件//////////////
            if (Application.internetReachability == NetworkReachability.NotReachable) //无网络
            {
                Glb.Inst.GAEvent(M_Functions.Event_Count_DailyBonus_AdsNoNet);
            }
            else if (!Glb.Inst.hasAdVideo(true))
            {
                Glb.Inst.GAEvent(M_Functions.Event_Count_DailyBonus_AdsNoReady);
            }
            else
            {
                Glb.Inst.GAEvent(M_Functions.Event_Count_DailyBonus_AdsReady);
            }

            //////////////////////////////////
        }
        else
        {
            Ordinary.SetActive(false);
            VIP.SetActive(true);
            VIPBoxIn();
        }

        for (int i = 0; i < count; i++)
            ShowBonus(i);
    }

    /// <summary>
    /// VIP宝箱弹出
    /// </summary>
    private void VIPBoxIn()
    {
        VIPGiftBox.SetActive(false);
        Common_Expand.delayCall(this, () =>
        {
            VIPGiftBox.SetActive(true);
        }, 1f);
        // Each gift appears 0.15 s after the previous one, and the last waits an extra 0.3 s. With
        // three gifts the delays are 1.3, 1.45 and 1.9 s, all after the box at 1 s.
        var len = VIPGifts.Length;
        for (int i = 0; i < len; i++)
        {
            // Copied into a per-iteration local so each delayed closure activates its own gift.
            GameObject gift = VIPGifts[i];
            gift.SetActive(false);
            Common_Expand.delayCall(this, () =>
            {
                gift.SetActive(true);
            }, 1.3f + i * 0.15f + (i == len - 1 ? 0.3f : 0));
        }
    }

    private void ShowBonus(int index)
    {
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._GetItemReward.loaded);

        float timer = 0;

        // With one reward, slot 0 is moved to Poses[1], so it sits centred at x 87.
        if (count > 1)
            Go_Bonus[index].GetComponent<RectTransform>().anchoredPosition = Poses[index];
        else
            Go_Bonus[index].GetComponent<RectTransform>().anchoredPosition = Poses[1];

        // The tween on a throwaway float only serves as a delay. With count 3 it lasts 0.6 to 1.05
        // s, so the slots pop in in a random order.
        DOTween.To(() => timer, x => timer = x, 1, (0.6f + Random.Range(0f, 0.15f * count))).OnComplete(() =>
        {
            Go_Bonus[index].SetActive(true);
            Bonus_Numbers[index].gameObject.SetActive(true);
            Bonus_Numbers[index].DOFade(0, 1).From().SetEase(Ease.InCirc);
            Bonus_Numbers[index].text = "x" + m_bonus[index].Count;
            // Sprite_Icons is indexed by Type - 1, so the enum value 1 maps to element 0.
            Bonus_Icons[index].sprite = Sprite_Icons[(int) m_bonus[index].Type - 1];
            Bonus_Icons[index].SetNativeSize();
            // The first slot to finish switches the light on after 0.3 s. Slots finishing later
            // find it already active and skip this step.
            if (!m_light.activeInHierarchy)
            {
                timer = 0;
                DOTween.To(() => timer, x => timer = x, 1, 0.3f).OnComplete(() => m_light.SetActive(true));
            }
        });
    }

    /// <summary>
    /// 领取按钮
    /// </summary>
    public void ClaimPrize(bool isAds)
    {
        // Ignores repeated taps within 0.9 s, so the reward popup cannot open twice.
        if (Common_Expand.isTimeLock("PopupBonus", 0.9f)) return;

        if (isAds)
        {
            // 视频播放完毕才双倍领取
            isAds = false;
            Glb.Inst.showAdVideo(M_Functions.Event_Count_AdsShow_Video_Daily, null, () => isAds = true, null);
            Common_Expand.delayCall(this, () => { UIMovement.GetInstance().UI_MoveOut(m_Scaler); }, 0.2f);
        }
        else
        {
            UIMovement.GetInstance().UI_MoveOut(m_Scaler);
        }

        // The VIP-only path stops here: no reward popup opens and the day counter does not
        // advance.
        if (isVIPPure)
        {
            HeadInMap.Instance.refreshGold();
            return;
        }

        // Invoked by RewardClaimPopup before it shows the claim. All granting and the day
        // bookkeeping happen here, not in ClaimPrize itself.
        Action<RewardClaimItemData[]> onBeforeRewardClaiming = (a) =>
        {
            for (int i = 0; i < count; i++)
            {
                if (m_bonus[i].Type == BonusType.Gold)
                {
                    // In the map scene the gold flies to the header, which adds it. Elsewhere it
                    // is added directly and logged. For example, 50 gold after a watched video
                    // gives 100.
                    if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MapSence"))
                    {
                        HeadInMap.Instance.AddGoldFly(m_bonus[i].Count * (isAds ? 2 : 1), 2);
                    }
                    else
                    {
                        M_GameData.AddPlayerGold(m_bonus[i].Count * (isAds ? 2 : 1));
                        Glb.Inst.umengBonus_Gold(2, m_bonus[i].Count * (isAds ? 2 : 1), "default");
                    }
                }
                else
                {
                    // ---------------------------- 领取道具 ---------------------------- //
                    if (isVIPPure)
                    {
                        // A tool's type is its BonusType minus 2. One tool is granted, or two
                        // after a watched video.
                        M_GameData.AddTool((M_Tool_Type) (m_bonus[i].Type - 2), (isAds) ? 2 : 1,
                            ResourceItemType.VIP);
                    }
                    else
                    {
                        M_GameData.AddTool((M_Tool_Type) (m_bonus[i].Type - 2), (isAds) ? 2 : 1,
                            ResourceItemType.Daily);
                    }
                }

                M_GameData.SetBonusTypes(currentDay + i, m_bonus[i].Type);
            }

            // 判断是否VIP用户
            if (M_GameData.GetVIPState() != VIPState.Not_Subscribed)
            {
                // 送30分钟无限体力
                M_GameData.SetUnlimitedLivesTimeStamp(1800);
                HeadInMap.Instance.checkTime();

                M_GameData.SetIsReceivedVIPRewarding(1);
            }

            // Advances the seven-day cycle, wrapping from day 6 back to day 0.
            M_GameData.SetDailyBonusID((M_GameData.GetDailyBonusID() + 1) % 7);
            MapsManager._inst.DailyBonusClose();
        };
        GameObject rewardClaim =
            Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
        GameObject canvas = Instantiate(rewardClaim, Vector3.zero, Quaternion.identity);
        // Builds one display entry per reward for the claim popup. Only gold entries get id 2;
        // tools keep id 0.
        RewardClaimItemData[] data = new RewardClaimItemData[count];
        for (int i = 0; i < count; i++)
        {
            RewardClaimItemType? type = null;
            var num = m_bonus[i].Count;
            var id = 0;
            if (m_bonus[i].Type == BonusType.Gold)
            {
                type = RewardClaimItemType.Gold;
                id = 2;
            }
            else
            {
                // Hammer, FlyBroom and MagicCap are shown under their claim-popup names. Any other
                // tool leaves type empty, so its slot is skipped with a log line.
                switch ((M_Tool_Type) (m_bonus[i].Type - 2))
                {
                    case M_Tool_Type.Hammer:
                        type = RewardClaimItemType.Lollipop;
                        break;
                    case M_Tool_Type.FlyBroom:
                        type = RewardClaimItemType.Rocket;
                        break;
                    case M_Tool_Type.MagicCap:
                        type = RewardClaimItemType.FlyingSaucer;
                        break;
                }
            }

            if (type.HasValue)
            {
                data[i] = new RewardClaimItemData
                {
                    type = type.Value,
                    number = num,
                    id = id
                };
            }
            else
            {
                Debug.Log("tempType is null");
            }
        }

        canvas.GetComponent<RewardClaimPopup>().Init(data, onBeforeRewardClaiming, 0.5f, false);
    }

    /// <summary>
    /// 领取VIP纯奖励
    /// </summary>
    public void ShowVIPPure()
    {
        // Reveals each VIP-only gift at its own random delay between 0.3 and 0.7 s.
        isVIPPure = true;

        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        Ordinary.SetActive(false);
        VIP.SetActive(false);
        VIPPure.SetActive(true);

        var len = VIPPureGifts.Length;
        for (int i = 0; i < len; i++)
        {
            GameObject gift = VIPPureGifts[i];
            gift.SetActive(false);
            Common_Expand.delayCall(this, () => { gift.SetActive(true); },
                Random.Range(0.3f, 0.7f));
        }
    }
}
