/*
 * Runs the seven-day reward calendar screen. Start reads the stored day index and clears recorded
 * box types on day 0. It then labels past and future days and rolls the rewards: three on day 6,
 * one otherwise. Box icons are drawn from the stored types, and the entrance animation begins.
 * BoxEntrance pops the boxes in random order, then TodayEntrance drops the "Today" label, and its
 * completion calls Close. Close fades out and destroys this screen and spawns PopupBonus with the
 * rolled rewards. GetRandomData gives fixed rewards on the first two draws, tracked in
 * PlayerPrefs, and a weighted random type afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonCode;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using FENNERA;
using Glb = Glb<Aux_UnityAndroid>;

public class DailyBonus : MonoBehaviour
{
    [SerializeField] private GameObject PopupBonus;
    private List<BonusData> BonusDatas = new List<BonusData>();

    [SerializeField] private Image m_DownBg;
    [SerializeField] private Image m_Curtain;
    [SerializeField] private Image m_upBg;
    [SerializeField] private Image[] BonusIcons;
    [SerializeField] private GameObject[] Nomus;
    [SerializeField] private Text[] Days;
    [SerializeField] private Sprite[] BoxIcons;
    [SerializeField] private CanvasGroup Lines;
    private int m_CurrentDay = 0;
    /// <summary>
    /// Stored bonus type per box slot as ints, used directly as indices into BoxIcons.
    /// </summary>
    private int[] m_BoxTypes = new int[M_Functions.BonusBoxCount];

    /// <summary>
    /// The past and future day colours start fully transparent, and Start fades them to alpha 1
    /// over one second.
    /// </summary>
    private Color32 Color_Day = new Color32(255, 255, 255, 0);
    private Color32 Color_AlreadyDay = new Color32(46, 147, 194, 0);
    private Color32 Color_Today = new Color32(255, 228, 0, 255);
    private Color32 Color_TodayOutline = new Color32(232, 59, 79, 255);
    private Color32 Color_TodayShadow = new Color32(0, 0, 0, 128);
    [SerializeField] AnimationCurve m_Curves;
    [SerializeField] AnimationCurve m_todayCurves;

    /// <summary>
    /// Weights for BonusType values 1 to 6 in order. The last two are zero and never drawn, so each
    /// of the first four has a 1 in 4 chance.
    /// </summary>
    private float[] Rates = new float[6] {1.0f, 1.0f, 1.0f, 1.0f, 0, 0};
    private float TotalRate;
    private int DayTime;

    // VIP天送道具
    [SerializeField] private GameObject VIPReward;

    void Start()
    {
        Common_Expand.SetFont(this);

        TotalRate = 0;
        for (int i = 0; i < Rates.Length; i++)
        {
            TotalRate += Rates[i];
        }

        // Day 0 starts a new week, so every recorded box slot is reset to Null.
        if (M_GameData.GetDailyBonusID() == 0)
        {
            for (int i = 0; i < M_Functions.BonusBoxCount; i++)
                M_GameData.SetBonusTypes(i, BonusType.Null);
        }

        // 判断是否显示VIP天送道具
        if (M_GameData.GetVIPState() != VIPState.Not_Subscribed)
        {
            VIPReward.SetActive(true);
        }
        else
        {
            VIPReward.SetActive(false);
        }

        // 刚弹出每日礼券时,把"是否领取过VIP奖励"设置为0
        M_GameData.SetIsReceivedVIPRewarding(0);

        m_CurrentDay = M_GameData.GetDailyBonusID();
        for (int i = 0; i < 7; i++)
        {
            // Today is skipped here because TodayEntrance styles it later. Future days get the
            // plain colour and past days the tinted colour. Labels come from consecutive
            // LanguageText values starting at 18.
            if (m_CurrentDay != i && m_CurrentDay < i)
            {
                Days[i].gameObject.SetActive(true);
                Days[i].text = LanguageManager.GetInstance().GetGameText((LanguageText) (18 + i));
                Days[i].color = Color_Day;
                Days[i].DOFade(1.0f, 1.0f);
            }
            else if (m_CurrentDay != i && m_CurrentDay > i)
            {
                Days[i].gameObject.SetActive(true);
                Days[i].text = LanguageManager.GetInstance().GetGameText((LanguageText) (18 + i));
                Days[i].color = Color_AlreadyDay;
                Days[i].DOFade(1.0f, 1.0f);
            }
        }

        BonusDatas.Add(GetRandomData());

        // The last day adds two more rolls, so its three rewards occupy box slots 6, 7 and 8.
        if (m_CurrentDay == 6)
        {
            BonusDatas.Add(GetRandomData());
            BonusDatas.Add(GetRandomData());
        }

        RefreshBoxes();
        OpenPopupBonus();
    }

    /// <summary>
    /// 刷新宝箱状态
    /// </summary>
    private void RefreshBoxes(bool isShow = false)
    {
        // Each slot shows the sprite of its recorded type. When isShow is true and the slot is
        // today's empty one, the rolled rewards are painted into that slot and the following ones.
        // The loop then breaks, leaving later slots unchanged. Only slots below 7 have a Nomus
        // entry; slots 7 and 8 are the extra day-6 boxes.
        m_BoxTypes = M_GameData.GetBonusTypes();
        for (int i = 0; i < M_Functions.BonusBoxCount; i++)
        {
            BonusIcons[i].sprite = BoxIcons[m_BoxTypes[i]];
            if (m_BoxTypes[i] == (int) BonusType.Null)
            {
                if (isShow && i == M_GameData.GetDailyBonusID())
                {
                    // 最多可能领取3种道具
                    for (int j = 0; j < BonusDatas.Count; j++)
                    {
                        Debug.Log("类型" + j + ":" + BonusDatas[j].Type);
                        BonusIcons[i + j].sprite =  BoxIcons[(int) BonusDatas[j].Type];
                        BonusIcons[i + j].color = Color.white;
                        BonusIcons[i + j].SetNativeSize();
                    }

                    Nomus[i].transform.Find("OK").gameObject.SetActive(true);
                    Nomus[i].transform.Find("Box").Find("Text").gameObject.SetActive(false);
                    break;
                }
                else
                {
                    if (i < 7)
                    {
                        Nomus[i].transform.Find("OK").gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                //宝箱（3种可能）
                if (i < 7)
                {
                    Nomus[i].transform.Find("OK").gameObject.SetActive(true);
                    Nomus[i].transform.Find("Box").Find("Text").gameObject.SetActive(false);
                    BonusIcons[i].color = Color.white;
                }
            }

            BonusIcons[i].SetNativeSize();
        }
    }

    private void OpenPopupBonus()
    {
        StartCoroutine(BoxEntrance());

        m_Curtain.color = new Color(m_Curtain.color.r, m_Curtain.color.g, m_Curtain.color.b, 0);
        m_Curtain.DOFade(0.6f, 1.0f);

        m_DownBg.color = new Color(m_DownBg.color.r, m_DownBg.color.g, m_DownBg.color.b, 0);
        m_DownBg.DOFade(1.0f, 1.0f);

        m_upBg.color = new Color(m_upBg.color.r, m_upBg.color.g, m_upBg.color.b, 0);
        m_upBg.DOFade(1.0f, 1.0f);
        Lines.alpha = 0;

        DOTween.To(() => Lines.alpha, x => Lines.alpha = x, 1.0f, 1);
    }

    private IEnumerator BoxEntrance()
    {
        // Slots 7 and 8 are removed from the random pool because picking the "Nomus6" box animates
        // slots 6 to 8 together. BonusIcons must therefore hold at least nine icons.
        var boxs = BonusIcons.ToList();
        boxs.RemoveRange(7, 2);

        while (boxs.Count > 0)
        {
            var index = Random.Range(0, boxs.Count);
            if (boxs[index].transform.parent.name == "Nomus6")
            {
                for (int i = 6; i < 9; i++)
                {
                    BonusIcons[i].gameObject.SetActive(true);
                    BonusIcons[i].transform.DOMoveY((BonusIcons[i].transform.position.y + 50), 0.8f).SetEase(m_Curves);
                    BonusIcons[i].transform.DOScale(3.5f, 0.8f).SetEase(m_Curves);
                }

                boxs.RemoveAt(index);
            }
            else
            {
                boxs[index].gameObject.SetActive(true);
                boxs[index].transform.DOMoveY((boxs[index].transform.position.y + 50), 0.8f).SetEase(m_Curves);
                boxs[index].transform.DOScale(3.5f, 0.8f).SetEase(m_Curves);

                boxs.RemoveAt(index);
            }


            // Boxes start 0.02 s apart. After the last one the wait matches the 0.8 s tween, so
            // TodayEntrance begins once every box has landed.
            if (boxs.Count <= 0)
            {
                yield return new WaitForSeconds(0.8f);
            }
            else
            {
                yield return new WaitForSeconds(0.02f);
            }
        }

        TodayEntrance();
    }

    void TodayEntrance()
    {
        var day = M_GameData.GetDailyBonusID();
        Days[day].gameObject.SetActive(true);
        Days[day].text = LanguageManager.GetInstance().GetGameText(LanguageText.Today);
        Days[day].color = Color_Today;
        Days[day].fontSize = 120;
        // The outline and shadow are added at run time, so only today's label gets this styling.
        var outline = Days[day].gameObject.AddComponent<CustomOutline>();
        outline.effectColor = Color_TodayOutline;
        outline.effectDistance = new Vector2(6, -6);
        outline.m_size = 4;
        var shadow = Days[day].gameObject.AddComponent<Shadow>();
        shadow.effectColor = Color_TodayShadow;

        // The label starts 300 units above its place at double scale. It then eases back down and
        // to scale 1 over 0.6 s, after which Close runs.
        var originalPos = Days[day].transform.position;
        originalPos += new Vector3(0, 300, 0); //向上300
        Days[day].transform.position = originalPos;
        Days[day].transform.localScale = Vector3.one * 2;
        Days[day].transform.DOScale(1f, 0.6f).SetEase(m_todayCurves);
        Days[day].transform.DOMoveY(originalPos.y - 300, 0.6f).SetEase(m_todayCurves).OnComplete(() => { Close(); });
    }

    //普通流程，弹出关闭
    public void Close()
    {
        //复位宝箱中的道具
        if (M_GameData.GetDailyBonusID() == 0)
            M_GameData.ResetBonusTypes();

        // After 0.2 s this screen fades out over 0.8 s and destroys itself, while the reward popup
        // is created with the same BonusDatas list and this manager.
        Common_Expand.delayCall(this, () =>
        {
            var group = GetComponent<CanvasGroup>();
            DOTween.To(() => group.alpha, x => group.alpha = x, 0, 0.8f).OnComplete(() => DestroyImmediate(gameObject));
            var go = Instantiate(this.PopupBonus, (Vector3) Vector2.zero, Quaternion.identity);
            go.GetComponent<PopupBonus>().OpenBonus(BonusDatas, this);
        }, 0.2f);
    }

    private BonusData GetRandomData()
    {
        var data = new BonusData();

        // 每领取次数
        DayTime = PlayerPrefs.GetInt("PlayerDailyTimes", 1);


        // 第一次领取金币
        if (DayTime == 1)
        {
            data.Type = BonusType.Gold;
            // The integer Random.Range excludes its upper bound, so gold is 40 to 79.
            data.Count = Random.Range(40, 80);
            PlayerPrefs.SetInt("PlayerDailyTimes", 2);
            return data;
        }

        // 第二次领取锤子
        if (DayTime == 2)
        {
            data.Type = BonusType.Tool_Hammer;
            data.Count = 1;
            PlayerPrefs.SetInt("PlayerDailyTimes", 3);
            return data;
        }

        // 之后按概率随机

        //1.生成随机值
        float randomValue = UnityEngine.Random.Range(0, TotalRate);
        //2.遍历数组,并且做相加操作
        float tempValue = 0;
        // The running sum finds the bucket containing the roll. For example, 2.3 passes cumulative
        // totals 1 and 2 and lands under 3 at i = 2, giving type 3. If the roll equals TotalRate
        // exactly, no bucket matches and Type keeps its default value.
        for (int i = 0; i < Rates.Length; i++)
        {
            //从0开始遍历
            tempValue += Rates[i];
            //随机值<临时值
            if (randomValue < tempValue)
            {
                data.Type = (BonusType) (i + 1);

                // 金币随机数量
                if (data.Type == BonusType.Gold)
                    data.Count = Random.Range(40, 80);

                break;
            }
        }


        return data;
    }
}

public class BonusData
{
    public BonusType Type;
    /// <summary>
    /// Non-gold rewards keep this default of one item.
    /// </summary>
    public int Count = 1;
}
