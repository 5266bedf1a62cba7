/*
 * Shows the cumulative-wins activity board. Start reads the saved before and current levels and
 * places the head at the old level, while the grids and line marker already show the new one. When
 * the two levels differ, IStartMove moves the head forward. At a reward tier with the prize flag
 * set, it hides that tier's heart and opens a RewardClaimPopup whose callback grants
 * unlimited-life time. canPlay and isEnd gate closing, CountDown closes the popup once the
 * activity's end time passes, and Update with checkTime drives the heart or unlimited-life timer
 * text.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityEnergyTotalWin : MonoBehaviour
{
    [SerializeField] private GameObject m_Scaler;
    [SerializeField] GameObject[] _gridGos;//网格
    [SerializeField] GameObject[] _stepGos;//功能集合
    [SerializeField] GameObject[] _moveGos;//功能对应坐标
    [SerializeField] GameObject _headGo;//角色图片
    [SerializeField] GameObject[] _moveLineHeadGos;//线
    [SerializeField] GameObject _lineHeadGo;//线底
    [SerializeField] GameObject[] _rewardGos;//奖励背景集合
    [SerializeField] GameObject[] effectGos;
    [SerializeField] GameObject[] _heartGos;//奖励爱心容器集合

    //MultyItemLoop
    [SerializeField] AnimationCurve Curve_MultyItemLoop_Rotation = default;
    [SerializeField] AnimationCurve Curve_MultyItemLoop_Scale = default;
    //闪光特效
    [SerializeField] AnimationCurve Curve_Shine_MultyItemLoop = default;
    //当前地图闪烁物体上的材质球
    [SerializeField] Material showMaterial = default;

    [SerializeField] private SkeletonAnimation giftPackAnim;

    [SerializeField] private Text countDown;

    [SerializeField] private Image m_HeadImg;
    [SerializeField] private Image headFrameBig;
    [SerializeField] private Image headFrameSmall;
    [SerializeField] private Sprite[] headFrameSprite;
    [SerializeField] private GameObject step;
    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject closeButton;

    [SerializeField] private GameObject[] moveHeartGos;
    [SerializeField] private GameObject centerMoveGos;
    private bool moveEnd;

    private SkeletonAnimation snowSugarAnim;
    private bool isEnd=false;
    private int activityLevel;
   
    /// <summary>
    /// False while the head is moving; ClosePopup and playButtonClick ignore input until IStartMove
    /// sets it back.
    /// </summary>
    private bool canPlay = true;
    private Image[] _greenGridImgs;
    /// <summary>
    /// Tweens and items started by showAni, kept so IStartMove can stop them before a new move.
    /// </summary>
    private List<Tweener> tws = new List<Tweener>();
    private List<GameObject> itemGos = new List<GameObject>();
    //moveGo相对坐标
    private Vector3 _headStartPos = default;
    private Tweener _headMoveTw = default;

    int _befLv = default;
    int _curLv = default;

    bool isTurnToShowEnd = false;
    public GameObject curEffectGo;
    IEnumerator _intoCo = default;

    bool isNeedTakePrize = false;

    private void Update()
    {
        if (isTimerStart)
        {
            m_time -= Time.deltaTime;
            if(m_time < 0)
            {
                // checkTime normally overwrites m_time; 1800 remains only when hearts are full and
                // the timer stops.
                m_time = 1800f;
                checkTime();
            }
            if (TimeUnit == 0 && isTimerStart)
            {
                // Only unit 0 rewrites the text each frame, without zero padding: 125.4 seconds
                // shows as 2:5. Other units keep the text checkTime set.
                m_Timer.text = ((int)m_time / 60) + ":" + ((int)m_time % 60);
            }
        }
    }

    private void Start()
    {
        heartGo.SetActive(false);
        M_GameData.SetIsFirstIntoActivityEnergy(false);
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        // The popup flag is cleared at once, so isTurnToShowEnd is set only on the opening that
        // consumed it.
        if (M_GameData.GetIsOpenActvivtyEnergyPopup()) { isTurnToShowEnd = true; M_GameData.SetIsOpenActvivtyEnergyPopup(false); }
        InitPopup();
        M_GameData.SetIsInActivityEnergy(true);
        M_GameData.SetActivityWin(false);

        UpdateHeadFrameImage();
        InitHeadImg();
        StartCoroutine(CountDown());

        _befLv = M_GameData.GetActivityEnergyTotalWinBefLv();
        _curLv = M_GameData.GetActivityEnergyTotalWinCurLv();
        // Levels 3 to 7 draw the head at sorting order 454 and all others at 457; InitRewardState
        // applies the same rule.
        if (_befLv >= 3 && _befLv <= 7)
        {
            _headGo.GetComponent<Canvas>().sortingOrder = 454;
        }
        else
        {
            _headGo.GetComponent<Canvas>().sortingOrder = 457;
        }
        bool flag = false;
        if (_befLv != _curLv)
        {
            flag = true;
        }
        // The current level is stored as the before-level now, so reopening without new wins shows
        // no movement.
        M_GameData.SetActivityEnergyTotalWinBefLv(_curLv);
        // The head starts at the old level while the line marker and grids already reflect the new
        // one; IStartMove then moves the head across.
        InitHeadPos(_befLv);
        InitLineHeadPos(_curLv);
        InitGrids(_curLv);
        _headStartPos = _headGo.transform.position;
        // Reward slots still show the before-level tier here; IStartMove refreshes them for the
        // current level only when a prize is claimed.
        InitRewardState( _befLv);
        if (flag)
        {
            // Hiding both buttons and clearing canPlay blocks closing until IStartMove finishes.
            canPlay = false;
            playButton.SetActive(false);
            closeButton.SetActive(false);
            StartCoroutine(IStartMove(true));
        }

    }

    private IEnumerator IStartMove(bool isWait = false)
    {
        // Stops the pulse tweens and material fades that showAni left running before the head
        // moves.
        if (tws.Count > 0)
        { 
            for (int i = 0; i < tws.Count; i++)
            {
                tws[i].Kill();
            }
            tws.Clear();
        }
        if (itemGos.Count > 0)
        {
            for (int i = 0; i < itemGos.Count; i++)
            {
                itemGos[i].GetComponent<Image>().material.DOKill();
            }
                itemGos.Clear();
        }
        if (isWait)
        {
            yield return new WaitForSeconds(1f);
        }

        int getLv = -1;
        getLv = ReturnLv(_curLv);

        MoveHeadPos(_curLv,0.5f);
        yield return new WaitForSeconds(0.5f);
        // A reward shows only for a tier of 0 or more while the prize flag is still set; reaching
        // level 9 gives tier 1.
        if(getLv>=0 && M_GameData.GetActivityEnergyTakePrize() == true)
        {
            float moveCenterTime = 0.5f;
            // The heart is lifted onto the popup root with its own Canvas at order 459, so it
            // draws above the board while it shrinks.
            moveHeartGos[getLv].transform.SetParent(transform);
            Canvas cav = moveHeartGos[getLv].AddComponent<Canvas>();
            cav.overrideSorting = true;
            cav.sortingOrder = 459;

            ///兜底爱心领取完奖励后重新移动到格子里
            InitRewardState(_curLv);

            moveHeartGos[getLv].transform.DOScale(Vector3.zero, moveCenterTime);
            yield return new WaitForSeconds(moveCenterTime);
            moveHeartGos[getLv].SetActive(false);

            ///弹出奖励领取弹板
            GameObject rcpRref = Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
            GameObject rcp = Instantiate(rcpRref, Vector3.zero, Quaternion.identity);
            //奖励类型
            RewardClaimItemData[] rewardClaimItemDatas = new RewardClaimItemData[1];
            // The heart count comes from the first item of tier getLv in the configuration's
            // activity entry at index 2.
            rewardClaimItemDatas[0] = new RewardClaimItemData
            {
                type = RewardClaimItemType.FreeHeart,
                number = Activity_Configuration.Inst._activityEnergy[2].activityEnergyReward[getLv].activityEnergyItems[0].number
            };
            //奖励领取后回调
            System.Action<RewardClaimItemData[]> callBack = (RewardClaimItemData[] a) =>
            {
                // The flag is checked again, so the life time is granted only while the flag is
                // still set, even if the callback runs more than once.
                if (M_GameData.GetActivityEnergyTakePrize() == true)
                {
                    M_GameData.SetActivityEnergyTakePrize(false);
                    Debug.Log("累计过关获得奖励时间:" + Activity_Configuration.Inst._activityEnergy[2].activityEnergyReward[getLv].activityEnergyItems[0].number * 60);
                    // The configured number times 60 is passed on: 30 becomes 1800.
                    M_GameData.SetUnlimitedLivesTimeStamp(Activity_Configuration.Inst._activityEnergy[2].activityEnergyReward[getLv].activityEnergyItems[0].number * 60);

                    Glb<Aux_UnityAndroid>.Inst.GAEvent( M_Functions.Event_Count_Activity + ActivityEnergyName.TotalWin + ":RewardLevel" + getLv);
                    // Refreshes the map head timer so the new unlimited-life state shows.
                    HeadInMap.Instance.checkTime();
                }
            };

            rcp.GetComponent<RewardClaimPopup>().Init(rewardClaimItemDatas, callBack,0.5f,true);
            // Keeps the buttons hidden for 3 seconds while the claim popup opens.
            yield return new WaitForSeconds(3f);
        }
        // Reached with or without a reward, which re-enables closing.
        canPlay = true;
        playButton.SetActive(true);
        closeButton.SetActive(true);
    }

    private void ShowHeartAni(int lv)
    {
        showAni(moveHeartGos[lv],1);
    }


    /// <summary>
    /// Maps a level to a reward tier: 2 to 7 gives 0, 8 to 19 gives 1, 20 and above gives 2, and
    /// anything below 2 gives -1.
    /// </summary>
    private int ReturnLv(int lv)
    {
        int lvA = 0;
        if (lv >= 20)
        {
            lvA = 2;
        }
        else if (lv < 20 && lv >= 8)
        {
            lvA = 1;
        }
        else if (lv >= 2 && lv < 8)
        {
            lvA = 0;
        }
        else
        {
            lvA = -1;
        }
        return lvA;
    }

    


    /// <summary>
    /// Advances the saved level by one and keeps the old one as the before-level, wrapping from 20
    /// to 0 with both set to 0. Only stored values change, so the board shows the move on its next
    /// Start.
    /// </summary>
    public void MoveClick()
    {
        if (_curLv < 20)
        {
            M_GameData.SetActivityEnergyTotalWinBefLv(_curLv);
            _curLv++;
            M_GameData.SetActivityEnergyTotalWinCurLv(_curLv);
        }
        else
        {
            _curLv = 0;
            M_GameData.SetActivityEnergyTotalWinBefLv( _curLv);
            M_GameData.SetActivityEnergyTotalWinCurLv(_curLv);
        }
    }
    /// <summary>
    /// Steps back one level, wrapping from 0 to 20; before and current are saved equal, so the next
    /// opening shows no movement.
    /// </summary>
    public void BackClick()
    {
        if (_curLv > 0)
        {      
            _curLv--;
            M_GameData.SetActivityEnergyTotalWinBefLv(_curLv);
            M_GameData.SetActivityEnergyTotalWinCurLv(_curLv);
        }
        else
        {
            _curLv = 20;
            M_GameData.SetActivityEnergyTotalWinBefLv( _curLv);
            M_GameData.SetActivityEnergyTotalWinCurLv(_curLv);
        }
    }

    /// <summary>
    /// Caches the first child Image of each grid; Start calls this before InitGrids, which reads
    /// the cache.
    /// </summary>
    private void InitPopup()
    {
        _greenGridImgs = new Image[_gridGos.Length];
        for (int i = 0; i < _gridGos.Length; i++)
        {
            _greenGridImgs[i] = _gridGos[i].transform.GetChild(0).GetComponent<Image>();
        }
    }
    private void InitGrids(int lv)
    {
        for (int i = 0; i < _greenGridImgs.Length; i++)
        {
            _greenGridImgs[i].gameObject.SetActive(true);
            // Hides the first lv green images: lv 3 hides indices 0 to 2, and lv 0 hides none.
            if (lv - 1 >= i)
            {
                _greenGridImgs[i].gameObject.SetActive(false);
            }
        }
    }
    private void InitHeadPos(int lv)
    {
        // lv indexes _moveGos directly, so each reachable level needs an entry.
        _headGo.transform.position = _moveGos[lv].transform.position;
    }
    private void MoveHeadPos(int lv,float time)
    {
        if (_headMoveTw != null)
        {
            // Killing the previous tween leaves only one tween driving the head.
            _headMoveTw.Kill();
        }
        _headMoveTw = _headGo.transform.DOMove(_moveGos[lv].transform.position, time);
    }
    private void CheckItemReward(int lv)
    {
        // Grants the tier's life time directly without the claim popup, marks isNeedTakePrize and
        // clears the prize flag.
        if (lv>=0&&M_GameData.GetActivityEnergyTakePrize() == true)
        {
            isNeedTakePrize = true;
            M_GameData.SetActivityEnergyTakePrize(false);
            Debug.Log("累计过关获得奖励时间:" + Activity_Configuration.Inst._activityEnergy[2].activityEnergyReward[lv].activityEnergyItems[0].number*60);
            M_GameData.SetUnlimitedLivesTimeStamp(Activity_Configuration.Inst._activityEnergy[2].activityEnergyReward[lv].activityEnergyItems[0].number*60);

            Glb<Aux_UnityAndroid>.Inst.GAEvent( M_Functions.Event_Count_Activity + ActivityEnergyName.TotalWin + ":RewardLevel" + lv);
        }
    }
    private void InitLineHeadPos(int lv)
    {
        // Levels 1 up to the number of line markers use marker lv-1, so level 1 uses entry 0;
        // level 0 and higher levels hide the line head.
        if (lv < _moveLineHeadGos.Length + 1 && lv != 0)
        {
            _lineHeadGo.SetActive(true);
            _lineHeadGo.transform.position = _moveLineHeadGos[(lv-1)].transform.position;
            _lineHeadGo.transform.localRotation = _moveLineHeadGos[(lv-1)].transform.localRotation;
        }
        else
        {
            _lineHeadGo.SetActive(false);
        }
    }
    private void InitRewardState(int lv)
    {
        int lvA = -1;
        lvA = ReturnLv(lv);
        if (lv >= 3 && lv <= 7)
        {
            _headGo.GetComponent<Canvas>().sortingOrder = 454;
        }
        else
        {
            _headGo.GetComponent<Canvas>().sortingOrder = 457;
        }
        // Slots up to the tier hide child 0 and the rest show it; child 1 and the heart scale are
        // reset the same way in both cases. Level 8 gives tier 1, so slots 0 and 1 hide child 0.
        for (int i = 0; i < _rewardGos.Length; i++)
        {
            if (i <= lvA)
            {
                _rewardGos[i].transform.GetChild(0).gameObject.SetActive(false);
                _heartGos[i].transform.localScale = new Vector3(1f, 1f, 1);
                _rewardGos[i].transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                _rewardGos[i].transform.GetChild(0).gameObject.SetActive(true);
                _heartGos[i].transform.localScale = new Vector3(1f, 1f, 1);
                _rewardGos[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }

    }

    private void InitEffectState(int lv,float waitTime = 0.01f)
    {
        for (int i = 0; i < effectGos.Length; i++)
        {
            effectGos[i].SetActive(false);
        }
        // Effects start only on the exact threshold levels 2, 8 and 20, one per tier.
        if (lv == 2)
        {
            StartCoroutine(EffectInto(0, waitTime));
        }
        if (lv == 8)
        {
            StartCoroutine(EffectInto(1, waitTime));
        }
        if (lv == 20)
        {
            StartCoroutine(EffectInto(2, waitTime));
        }
    }

    IEnumerator EffectInto(int index, float time)
    {
        yield return new WaitForSeconds(time);
        // Stored so CloseEffect can stop it later.
        curEffectGo = effectGos[index];
        // Stopping before activation and playing afterwards makes the particles restart from the
        // beginning each time.
        curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Stop();
        curEffectGo.SetActive(true);
        curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play();


    }

    [SerializeField]
    private GameObject AddHeart_Image;
    [SerializeField]
    private Text m_Timer;
    [SerializeField]
    private Text m_heart;

    private float m_time;
    [SerializeField]
    private GameObject LifeUnlimitedImage;
    [SerializeField]
    private GameObject heartGo;
    private int TimeUnit;

    private bool isTimerStart = true;

    IEnumerator CountDown()
    {
        while (true)
        {
            countDown.text = M_GameData.GetActivityEnergyCountdown();
            // Once the end time passes, this flags the energy refresh and closes; later ticks call
            // ClosePopup again, which returns early through isEnd.
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEnergyEndTimeStamp())
            {
                ActivityManage.Instance.isRefreshEnergy = true;
                ClosePopup();
            }
            yield return new WaitForSeconds(1f);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Acts only on resume: it updates the countdown, then closes if the activity is marked
        // over, or closes with a refresh flagged once the end time has passed.
        if (!pause)
        {
            countDown.text = M_GameData.GetActivityEnergyCountdown();
            M_Functions.CheatingInTesting();
            //检查活动是否关闭
            if (M_GameData.GetActivityEnergyIsEnd() == true)
            {
                ClosePopup();
            }
            else if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEnergyEndTimeStamp())
            {
                ActivityManage.Instance.isRefreshEnergy = true;
                ClosePopup();
            }


        }
    }
    private void InitHeadImg()
    { 
        var spt = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        if (spt != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + spt);
            m_HeadImg.sprite = spt;
        }
        else
            Common_Expand.delayCall(this, () => { InitHeadImg(); }, 1f);
    }

    public void UpdateHeadFrameImage()
    {
        // headFrameSprite holds pairs: 0 and 1 for non-subscribers, 2 and 3 otherwise.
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
    void CloseEffect()
    {
        // Also refreshes the map head timer on every close.
        HeadInMap.Instance.checkTime();
        if (curEffectGo != null)
        {
            ParticleSystem particle = curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
            particle.Stop();
            var main = particle.main;
            main.startLifetime = 0.5f;
        }
    }
    public void playButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // The click sound plays even when the click is ignored. Unlike ClosePopup, this path
        // leaves canPlay set, skips the energy refresh and passes true to
        // ActivityPopupEnergyShowEnd.
        if (isEnd)
            return;
        if (canPlay)
            isEnd = true;
        else return;
        CloseEffect();
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);
        MapsManager._inst.ActivityPopupEnergyShowEnd(true);
    }
    IEnumerator updateAnimAlpha()
    {
        while (true)
        {
            yield return null;
            // Copies the CanvasGroup alpha to the Spine skeletons each frame, since
            // SkeletonAnimation renders as a mesh outside UI alpha.
            if (m_Scaler.GetComponent<CanvasGroup>() == null) continue;
            if (snowSugarAnim != null)
                snowSugarAnim.skeleton.a = m_Scaler.GetComponent<CanvasGroup>().alpha;
            if (giftPackAnim != null && giftPackAnim.gameObject.activeSelf == true)
                giftPackAnim.skeleton.a = m_Scaler.GetComponent<CanvasGroup>().alpha;
        }
    }
    public void CloseButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        ClosePopup();
    }
    public void ClosePopup()
    {
        // isEnd makes closing happen once, and canPlay blocks it while the head is moving.
        if (isEnd)
            return;
        if (!canPlay)
            return;
        canPlay = false;
        isEnd = true;
        CloseEffect();
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);

        // Refreshes activity energy only when CountDown or OnApplicationPause flagged it, then
        // clears the flag.
        if (ActivityManage.Instance.isRefreshEnergy == true)
        {
            ActivityManage.Instance.RefreshActivityEnergy(false);
            ActivityManage.Instance.isRefreshEnergy = false;
        }
        MapsManager._inst.ActivityPopupEnergyShowEnd(false);
    }
    public void showAni(GameObject m_item,float time = 0.85f)
    {
        //放大缩小
        tws.Add(m_item.transform.DOScale(0.7f, time).SetEase(Curve_MultyItemLoop_Scale) as Tweener);
        itemGos.Add(m_item);
        //发光
        ShineItem(m_item,0.75f, time, Curve_Shine_MultyItemLoop);
    }
    public void ShineItem(GameObject m_item, float endValue, float duaring, AnimationCurve curve)
    {
        if (m_item.GetComponent<Image>() != null)
        {
            // Assigns the shared showMaterial, so every Image using it follows the same _Bright
            // tween.
            m_item.GetComponent<Image>().material = showMaterial;
            m_item.GetComponent<Image>().material.DOKill();
            // _Bright drops to 0 in 0.1 s, then animates to endValue over the given time along the
            // curve; the null check covers an item destroyed in between.
            m_item.GetComponent<Image>().material.DOFloat(0.0f, "_Bright", 0.1f).OnComplete(() =>
            {
                if (m_item == null) return;
                m_item.GetComponent<Image>().material.DOFloat(endValue, "_Bright", duaring).SetEase(curve);
            });
        }
    }


    public void checkTime()
    {
        if (M_GameData.IsLifeUnlimited())
        {
            m_heart.gameObject.SetActive(false);
            LifeUnlimitedImage.SetActive(true);
            AddHeart_Image.SetActive(false);
            string time = M_GameData.GetLifeUnlimitedTime();
            m_Timer.text = time;
            isTimerStart = true;
            int timeLeft = M_GameData.GetLifeUnlimitedTimeLeft();
            // Under an hour, m_time holds all remaining seconds. Under a day it holds only the
            // seconds to the next minute, and otherwise the seconds to the next hour, so Update
            // calls checkTime again at that boundary. 7265 seconds gives m_time 5 and unit 1.
            if (timeLeft < 3600)
            {
                m_time = timeLeft;
                TimeUnit = 0;
            }
            else if (timeLeft < 3600 * 24)
            {
                m_time = timeLeft % 60;
                TimeUnit = 1;
            }
            else
            {
                m_time = timeLeft % 3600;
                TimeUnit = 2;
            }
        }
        else
        {
            ShowHeart();
        }
    }

    private void ShowHeart()
    {
        m_heart.gameObject.SetActive(true);
        LifeUnlimitedImage.SetActive(false);
        M_GameData.UpdateHeart();

        int tmp_heart = M_GameData.getHeart();
        // Five hearts count as full, so the timer stops and shows the Full text; otherwise it
        // counts down from getTimer.
        if (tmp_heart == 5)
        {
            m_Timer.text = LanguageManager.GetInstance().GetGameText(LanguageText.Full);
            isTimerStart = false;
            AddHeart_Image.SetActive(false);
        }
        else
        {
            isTimerStart = true;
            m_time = M_GameData.getTimer();
            m_Timer.text = ((int)m_time / 60) + ":" + ((int)m_time % 60);
            AddHeart_Image.SetActive(true);
        }
        m_heart.text = tmp_heart.ToString();
    }

}
