/*
 * Runs the get-more-lives panel. Start finds the buttons under Scaler/Scaler, sends their clicks
 * to OnButtonClick, prices a gold refill from the current hearts with a VIP discount, and puts the
 * ads button in one of three states: counting down its cooldown through refreshAdsCDTime, ready
 * for a video, or hidden. A click closes the panel, buys a refill with gold or opens the shop, or
 * plays a reward video. The video grants one heart, restarts the cooldown and calls moveOut, which
 * flies the panel toward the map's heart icon and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class GetMoreManager : MonoBehaviour
{
    /// <summary>
    /// 广告没有准备好
    /// </summary>
    public GameObject VideoNotReady;
    public GameObject Shop;
    GameObject Button_Ads;
    GameObject Button_Close;
    GameObject Button_RefillLives;
    Transform m_transform;
    int CurrentHeart;
    private int CDTimeInSeconds;
    private HeadInMap m_headInMap;
    //广告正在冷却中
    private bool isAdsCDing;
    /// <summary>
    /// Set only by the close button. Other buttons stay clickable while their own flow runs.
    /// </summary>
    private bool isEnd;
    #region 文本块
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text MSG;
    [SerializeField]
    private Text CDTimer;
    [SerializeField]
    private Text Text_Golds;
    [SerializeField]
    private GameObject CD_Mask;
    [SerializeField]
    private GameObject CD_Ads;
    [SerializeField]
    private GameObject Ads_Img;
    [SerializeField]
    private GameObject GoldImg_Normal;
    [SerializeField]
    private GameObject GoldImg_VIP;
    #endregion
    /// <summary>
    /// Starts at 200. Start first writes the VIP price, 200 * 0.8 = 160, into the refill button's
    /// label and then recomputes it when hearts are not full.
    /// </summary>
    private int GoldNeeds = 200;
    // Use this for initialization
    void Start()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        Button_Close = m_transform.Find("Button_Close").gameObject;
        Button_RefillLives = m_transform.Find("Background_Level").Find("RefillLives").gameObject;
        Button_Ads = m_transform.Find("Background_Level").Find("AdsButton").gameObject;
        addListener(Button_Close);
        addListener(Button_RefillLives);
        addListener(Button_Ads);
        if (M_GameData.IsVIPPlayer)
        {
            GoldImg_Normal.SetActive(false);
            GoldImg_VIP.SetActive(true);
            GoldNeeds = (int)(GoldNeeds * 0.8f);
        }
        Button_RefillLives.transform.Find("GoldBar").Find("Text_Count").GetComponent<Text>().text = GoldNeeds.ToString();
        
        Common_Expand.SetFont(this);
        //翻译文本
        Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.GetMore);

        if (Application.loadedLevelName == "MapSence")
        {
            m_headInMap = HeadInMap.Instance;
        }

        //当前生命值是否满
		if (M_GameData.getHeart() > 4 || M_GameData.IsLifeUnlimited())
		{
			// More than 4 hearts means full. Full or unlimited lives hides the refill button and
			// shows the full-lives message.
			Button_RefillLives.SetActive(false);
			MSG.text = LanguageManager.GetInstance().GetGameText(LanguageText.LifeFull);
		}
		else
		{
			Button_RefillLives.SetActive(true);
			CurrentHeart = M_GameData.getHeart();
            // Each heart already held takes 40 off. For example, 2 hearts gives 200 - 80 = 120,
            // and VIP gives (int)(120 * 0.8) = 96. With 0 hearts the price is 200.
            GoldNeeds = 200 - CurrentHeart * 40;
            if (M_GameData.IsVIPPlayer)
            {
                GoldImg_Normal.SetActive(false);
                GoldImg_VIP.SetActive(true);
                GoldNeeds = (int)(GoldNeeds * 0.8f);
            }
			Text_Golds.text = GoldNeeds.ToString();
            MSG.text = LanguageManager.GetInstance().GetGameText(LanguageText.RefillLives);
        }
        //广告CD时间设置
        CDTimeInSeconds = M_GameData.GetRewardAdsCDTime(AdsCDType.Ads_AddHeart);
        // A positive remaining cooldown shows the countdown mask instead of the ad icon and blocks
        // ad clicks until it reaches zero.
        if (CDTimeInSeconds > 0)
        {
            Button_Ads.SetActive(true);
            if (!Button_RefillLives.activeSelf)
            {
                // With the refill button hidden, the ads button moves to world x 0 and keeps its
                // height.
                Button_Ads.transform.position = new Vector2(0, Button_Ads.transform.position.y);
            }
            CD_Mask.SetActive(true);
            CD_Ads.SetActive(true);
            Ads_Img.SetActive(false);
            isAdsCDing = true;
            // The mask shows the remaining share of the full cooldown. For example, 150 seconds
            // left of 300 gives 0.5.
            CD_Mask.GetComponent<Image>().fillAmount = (float)CDTimeInSeconds / M_Functions.AdsCDTimeInSeconds;
            CDTimer.text = M_Functions.IntToTimeType_Minute(CDTimeInSeconds);
            // Stopping by name first keeps a single countdown running, so the seconds are not
            // taken off twice.
            StopCoroutine("refreshAdsCDTime");
            StartCoroutine("refreshAdsCDTime");
        }
        else
        {
            // Passes true to the ad check. When a video is ready, the button shows and an
            // appearance event is logged.
            if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true))
            {
                Button_Ads.SetActive(true);
                if (!Button_RefillLives.activeSelf)
                {
                    Button_Ads.transform.position = new Vector2(0, Button_Ads.transform.position.y);
                }
                Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_AddHeart);
            }
            else
            {
                Button_Ads.SetActive(false);
                // With no video, only the refill button can remain, so it moves to world x 0.
                Button_RefillLives.transform.position = new Vector2(0, Button_RefillLives.transform.position.y);
            }
        }

        //缓动动画进入
        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
    }

    IEnumerator refreshAdsCDTime()
    {
        // Counts down once per second and refreshes the mask and the timer text each tick.
        while (CDTimeInSeconds > 0)
        {
            yield return new WaitForSeconds(1);
            CDTimeInSeconds -= 1;
            CD_Mask.GetComponent<Image>().fillAmount = (float)CDTimeInSeconds / M_Functions.AdsCDTimeInSeconds;
            CDTimer.text = M_Functions.IntToTimeType_Minute(CDTimeInSeconds);
        }
        Ads_Img.SetActive(true);
        // From() makes the icon fade in from alpha 0 to its current alpha over 0.3 seconds.
        Ads_Img.AddComponent<CanvasGroup>().DOFade(0, 0.3f).From();
        CD_Mask.SetActive(false);
        CD_Ads.AddComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            CD_Ads.SetActive(false);
            //CD结束 
        });
        // Ad clicks are accepted again once the countdown has finished.
        isAdsCDing = false;
        Button_Ads.GetComponent<Aux_BtnAni>().ui_onClick();
    }


    //给参数里面的物体添加监听事件
    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }
    //按钮点击响应
    void OnButtonClick(GameObject go)
    {
        if (isEnd)
        {
            return;
        }
        if (Application.loadedLevelName == "MapSence")
        {
            Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);
        }
        else
        {
            Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);
        }
        if (go == Button_Close)
        {
            isEnd = true;
            //缓动动画退出
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
        else if (go == Button_RefillLives)
        {
            //缓动动画退出
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
            // The panel has already started moving out whether or not the player can pay. If the
            // gold is too low, the shop opens instead.
            if (M_GameData.GetPlayerGold() >= this.GoldNeeds)
            {
                // The gold is taken right away, before the claim popup completes. The hearts are
                // set only in onComplete.
                M_GameData.AddPlayerGold(-GoldNeeds);
                Glb<Aux_UnityAndroid>.Inst.umengGoldCost("BuyHeart", 1, GoldNeeds, "default");
				
                System.Action<RewardClaimItemData[]> onComplete = (RewardClaimItemData[] itemData) =>
				{
                    M_GameData.setHeart(5);
                    CurrentHeart = 5;
                    // m_headInMap is assigned only in the map scene. Elsewhere it is null, and the
                    // empty catch absorbs the exception this call throws.
                    try
                    {
                        m_headInMap.checkTime();
                    }
                    catch
                    {
                    }
                    if (Application.loadedLevelName == "MapSence")
                    {
                        m_headInMap.refreshGold(0);
                    }
                };
				var rewardClaimPopup = Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
				GameObject RewardClaimPopupInstance = Instantiate(rewardClaimPopup, Vector3.zero, Quaternion.identity) as GameObject;
				RewardClaimItemData[] itemData = new RewardClaimItemData[1];
				// Worked out from the hearts held before the claim. For example, 2 hearts gives a
				// reward of 3.
				int addHeart = 5 - M_GameData.getHeart();
				itemData[0] = new RewardClaimItemData()
				{
					type = RewardClaimItemType.Heart,
					number = addHeart
				};
				RewardClaimPopupInstance.GetComponent<RewardClaimPopup>().Init(itemData, onComplete);
            }
            else
            {
                Instantiate(Shop, Vector2.zero, Quaternion.identity);
            }
        }
		else if (go == Button_Ads)
		{
			// Clicks during the cooldown are ignored.
			if (isAdsCDing)
			{
				return;
			}
			if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true))
			{
				float m_wait = Vals.Inst._adsVideoAwardDelay;
				// Further ad clicks are locked out for the configured award delay.
				if (Common_Expand.isTimeLock("ads", m_wait))
				{
					return;
				}
				// The award callback checks this flag, so it grants a heart at most once even if
				// it is invoked again.
				bool hasAwarded = false;
				Action awardCB = () =>
				{
                    if (hasAwarded)
                    {
                        return;
                    }
                    // Restarting the cooldown before adding the heart means the next panel opens
                    // with the countdown running.
                    M_GameData.resetRewardAdsCDTime(AdsCDType.Ads_AddHeart);
					M_GameData.AddHeart();
					moveOut();
                    hasAwarded = true;
				};
				Glb<Aux_UnityAndroid>.Inst.showAdVideo(M_Functions.Event_Count_AdsShow_Video_AddHeart, null, awardCB, null);
			}
			else
			{
				Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
			}
		}
	}

    void moveOut()
    {
        // Clears the curtain so that only the shrinking panel is seen during the fly-out.
        transform.Find("Scaler").Find("Curtain").GetComponent<Image>().color = Color.clear;
        try
        {
            // The move toward the heart icon needs m_headInMap, which is null outside the map
            // scene. There the panel only shrinks and rotates.
            m_transform.DOMove(m_headInMap.GetHeartPos(), 0.5f);
        }
        catch { }
        m_transform.DOScale(0, 0.5f);
        // Move, scale and rotation all last 0.5 seconds. Completing the rotation shows the banner
        // and destroys the panel.
        m_transform.DORotate(Vector2.left, 0.5f).OnComplete(
            () => {
                Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
                Destroy(gameObject);
            });
    }
}
