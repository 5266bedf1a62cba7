/*
 * Shows a purchase panel for one tool type. InitItemPark fills in the icon, name, description and
 * gold price. Start wires the close and buy buttons and slides the panel and a gold counter in.
 * Buying takes the gold at once, then opens a reward popup whose callback grants three of the
 * tool, refreshes the ToolManager and closes the panel. With too little gold the shop opens
 * instead, and a coroutine re-reads the gold every half second so the counter and tool bar follow
 * any gold bought there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetMoreTool : MonoBehaviour
{
        [SerializeField]
        private GameObject Shop;
        [SerializeField]
        private GameObject GoldImg_Normal;
        [SerializeField]
        private GameObject GoldImg_VIP;

    private GameObject Button_Close;
    private GameObject Button_Buy;
    private Transform m_transform;
    private HeadInMap m_headInMap;
    private M_Tool_Type m_toolType;

    public Sprite[] m_items;
    [HideInInspector]
    public ToolManager m_toolManager;

    [SerializeField]
    private Text Text_Item;
    [SerializeField]
    private Text Text_Title;
    [SerializeField]
    private Text Text_Buy;

    [SerializeField]
    private Text m_Text_Discribe;

    /// <summary>
    /// Base prices, indexed by the same slot as m_items in the order Hammer, FlyBroom, MagicCap,
    /// ExchangeItems, ResetAllItems used by InitItemPark.
    /// </summary>
    private int[] GoldNeeds = new int[5] { 190, 390, 690, 290, 490 };
    private int[] GoldNeeds_Sale = new int[5] {590,1190,2090,890,1490 };

    private int m_GoldNeedSale = 590;
    /// <summary>
    /// Holds the Hammer price of 190 until InitItemPark overwrites it; this is the amount the buy
    /// button checks and charges.
    /// </summary>
    private int m_GoldNeed = 190;
    /// <summary>
    /// Set once the panel starts closing through either button; OnButtonClick then returns early,
    /// so a second tap cannot charge again or replay the exit.
    /// </summary>
    private bool isEnd;

    /// <summary>
    /// 动态金币
    /// </summary>
    [SerializeField]
    private RectTransform _goldRect;
    [SerializeField]
    private Text _text_gold;
    [SerializeField]
    private AnimationCurve _goldRotateCurve; //金币旋转
    [SerializeField]
    private AnimationCurve _goldInCurve;  //金币飞入

    /// <summary>
    /// Both start at -1, so the first RefreshGold sees any real balance as a rise and calls
    /// refreshTools once.
    /// </summary>
    private int GoldCountLast = -1;
    private int GoldCountCurrent = -1;

    private void Start()
    {
        Common_Expand.SetFont(this);
        Text_Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_Title);
        Text_Buy.text = LanguageManager.GetInstance().GetGameText(LanguageText.Buy);

        m_transform = transform.Find("Scaler").Find("Scaler");
        Button_Close = m_transform.Find("Background_Level").Find("Button_Close").gameObject;
        Button_Buy = m_transform.Find("Background_Level").Find("Buy").gameObject;

        addListener(Button_Close); addListener(Button_Buy);
        // HeadInMap is only looked up in the map scene; in any other scene m_headInMap stays null
        // when the purchase callback reaches checkTime.
        if (Application.loadedLevelName == "MapSence")
        {
            m_headInMap = HeadInMap.Instance;
        }
        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
        GoldMoveIn();
    }

    /// <summary>
    /// Must run before a purchase, since it sets m_toolType and the price; it resolves m_transform
    /// itself instead of relying on Start. Example: MagicCap selects sprite 2 and price 690, a VIP
    /// player pays (int)(690 * 0.8f) = 552, and that number goes into Buy/GoldBar/Text_Count.
    /// </summary>
    public void InitItemPark(M_Tool_Type m_Type, ToolManager m_toolMan)
    {
        m_toolManager = m_toolMan;
        m_transform = transform.Find("Scaler").Find("Scaler");
        Transform leveledFrame = m_transform.Find("Background_Level");
        Image m_image = leveledFrame.Find("Item").Find("Image").GetComponent<Image>();
        Transform m_buy = leveledFrame.Find("Buy");
        m_toolType = m_Type;
        string m_name = string.Empty;

        switch (m_Type)
        {
            case M_Tool_Type.Hammer:
                m_image.sprite = m_items[0];
                m_GoldNeed = GoldNeeds[0];
                 m_GoldNeedSale = GoldNeeds_Sale[0];
                m_name = LanguageManager.GetInstance().GetGameText(LanguageText.Tool_Lollipop);
                m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_Text_Lollipop);
                break;
            case M_Tool_Type.FlyBroom:
                m_image.sprite = m_items[1];
                m_GoldNeed = GoldNeeds[1];
                 m_GoldNeedSale = GoldNeeds_Sale[1];
                m_name = LanguageManager.GetInstance().GetGameText(LanguageText.Tool_FireWork);
                m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_FireWork);
                break;
            case M_Tool_Type.MagicCap:
                m_image.sprite = m_items[2];
                m_GoldNeed = GoldNeeds[2];
                 m_GoldNeedSale = GoldNeeds_Sale[2];
                m_name = LanguageManager.GetInstance().GetGameText(LanguageText.Tool_Saucer);
                m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_Saucer);
                break;
            case M_Tool_Type.ExchangeItems:
                m_image.sprite = m_items[3];
                m_GoldNeed = GoldNeeds[3];
                 m_GoldNeedSale = GoldNeeds_Sale[3];
                m_name = LanguageManager.GetInstance().GetGameText(LanguageText.Tool_Glove);
                m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_Glove);
                break;
            case M_Tool_Type.ResetAllItems:
                m_image.sprite = m_items[4];
                m_GoldNeed = GoldNeeds[4];
                 m_GoldNeedSale = GoldNeeds_Sale[4];
                m_name = LanguageManager.GetInstance().GetGameText(LanguageText.Tool_FairyWand);
                m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_FairyWand);
                break;
            // An unlisted type keeps the previous sprite and price and shows an empty name.
            default:
                break;
        }
        m_image.SetNativeSize();
        if (M_GameData.IsVIPPlayer)
        {
            GoldImg_Normal.SetActive(false);
            GoldImg_VIP.SetActive(true);
            // VIP players pay 80 percent, truncated to an int: Hammer 190 becomes 152 and
            // ExchangeItems 290 becomes 232.
            m_GoldNeed = (int)(m_GoldNeed *0.8f);
        }
        m_buy.Find("GoldBar").Find("Text_Count").GetComponent<Text>().text = m_GoldNeed.ToString();
        m_image.SetNativeSize();
        Text_Item.text = m_name;
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick =
            new EventTriggerListener.VoidDelegate(OnButtonClick);
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
            GoldMoveOut();
        }
        else if (go == Button_Buy)
        {
            // Gold is taken before the reward popup opens, but the tools are only granted, and the
            // panel only closed, when the popup invokes _callback.
            if (M_GameData.GetPlayerGold() >= m_GoldNeed)
            {
                //金币消费
                M_GameData.AddPlayerGold(-m_GoldNeed);
                RefreshGold();
                // Adds three tools of m_toolType, reports the spend under the tool's name, refills
                // the tool bar, then closes the panel the same way the close button does.
                System.Action<RewardClaimItemData[]> _callback = a =>
                {
                    M_GameData.AddTool(m_toolType, 3, FENNERA.ResourceItemType.BuyTool);
                    switch (m_toolType)
                    {
                        case M_Tool_Type.Hammer:
                            Glb<Aux_UnityAndroid>.Inst.umengGoldCost("BuyTool", 3, m_GoldNeed, "Hammer");
                            break;
                        case M_Tool_Type.FlyBroom:
                            Glb<Aux_UnityAndroid>.Inst.umengGoldCost("BuyTool", 3, m_GoldNeed, "FlyBroom");
                            break;
                        case M_Tool_Type.ExchangeItems:
                            Glb<Aux_UnityAndroid>.Inst.umengGoldCost("BuyTool", 3, m_GoldNeed, "ExchangeItems");
                            break;
                        case M_Tool_Type.ResetAllItems:
                            Glb<Aux_UnityAndroid>.Inst.umengGoldCost("BuyTool", 3, m_GoldNeed, "ResetAllItems");
                            break;
                        case M_Tool_Type.MagicCap:
                            Glb<Aux_UnityAndroid>.Inst.umengGoldCost("BuyTool", 3, m_GoldNeed, "MagicCap");
                            break;
                        default:
                            break;
                    }
                    m_toolManager.ReFillTool();
                    // The empty catch keeps any exception from checkTime, such as one from the
                    // null m_headInMap outside the map scene, from stopping the close that
                    // follows.
                    try
                    {
                        m_headInMap.checkTime();
                    }
                    catch { }
                    isEnd = true;
                    UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
                    GoldMoveOut();
                };

                // Chooses the icon shown in the reward popup; ExchangeItems and ResetAllItems keep
                // the Lollipop default.
                RewardClaimItemType _item = RewardClaimItemType.Lollipop;
                switch (m_toolType)
                {
                    case M_Tool_Type.Hammer:
                        _item = RewardClaimItemType.Lollipop;
                        break;
                    case M_Tool_Type.FlyBroom:
                        _item = RewardClaimItemType.Rocket;
                        break;
                    case M_Tool_Type.ExchangeItems:
                        break;
                    case M_Tool_Type.ResetAllItems:
                        break;
                    case M_Tool_Type.MagicCap:
                        _item = RewardClaimItemType.FlyingSaucer;
                        break;
                    default:
                        break;
                }
                // The popup is loaded from Resources and given one entry of three items, matching
                // the three tools the callback adds.
                var _popup=  Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
                var _go =  Instantiate(_popup, Vector3.zero, Quaternion.identity);
                _go.GetComponent<RewardClaimPopup>().Init(new RewardClaimItemData[]
                {
                    new RewardClaimItemData
                    {
                        type=_item,
                        number=3
                    }
                }, _callback, 0.5f, false);
            }
            else
            {
                // Stopping the loop before starting it keeps a single RefreshGoldLoop running when
                // this branch or OpenShop is reached repeatedly.
                Instantiate(Shop, Vector2.zero, Quaternion.identity);
                StopCoroutine("RefreshGoldLoop");
                StartCoroutine("RefreshGoldLoop");
            }

        }
    }

    /// <summary>
    /// 动态金币数
    /// </summary>
    private void GoldMoveIn()
    {
        RefreshGold();
        // With From(), each tween starts at the given value and ends at the current one, so the
        // counter slides in from x = -800 while turning from 90 degrees to its resting angle.
        _goldRect.DOAnchorPosX(-800f, 1f).From().SetEase(_goldInCurve);
        _goldRect.DOLocalRotate(new Vector3(0, 0, 90), 1.5f).From().SetEase(_goldRotateCurve);
    }

    private void GoldMoveOut()
    {
        // Reverses GoldMoveIn in half a second by tweening back to the same offscreen x and angle.
        _goldRect.DOAnchorPosX(-800f, 0.5f);
        _goldRect.DOLocalRotate(new Vector3(0, 0, 90), 0.5f);
    }

    /// <summary>
    /// Shows the current gold and refreshes the tool bar only when gold has risen since the last
    /// call: 300 after 500 does nothing, while 1500 after 300, gold bought in the shop, refreshes.
    /// </summary>
    private void RefreshGold()
    {
        GoldCountCurrent = M_GameData.GetPlayerGold();
        _text_gold.text = GoldCountCurrent.ToString();
        if (GoldCountCurrent > GoldCountLast)
        {
            refreshTools();
        }
        GoldCountLast = GoldCountCurrent;
    }

    /// <summary>
    /// 打开商店并刷新Gold栏
    /// </summary>
    public void OpenShop()
    {
        // Returns without opening when isTimeLock reports true for the "OpenShop" key.
        if (Common_Expand.isTimeLock("OpenShop", 0.3f))
            return;
        Instantiate(Shop, Vector2.zero, Quaternion.identity);
        StopCoroutine("RefreshGoldLoop");
        StartCoroutine("RefreshGoldLoop");
    }

    /// <summary>
    /// Has no exit of its own; it stops only through StopCoroutine or when this object is
    /// destroyed.
    /// </summary>
    IEnumerator RefreshGoldLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            RefreshGold();
        }
    }

    void refreshTools()
    {
        // m_toolManager is only set by InitItemPark, so without it a gold rise just updates the
        // counter.
        if (m_toolManager != null)
        {
            m_toolManager.refreshTools();
        }
    }
}
