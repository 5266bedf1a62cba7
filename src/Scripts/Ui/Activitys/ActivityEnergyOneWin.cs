/*
 * Runs a Unity popup for a step-based energy activity with levels 0 to 4, in which a player head
 * marker moves along waypoint paths to the current level while line images, gift groups and a
 * particle effect show progress. Start reads the before and current levels from M_GameData and
 * places the head at the before level. It then animates forward through IStartMove, snaps straight
 * to the current level when the level went down, or plays the idle shine on the current gift
 * group. MoveClick and BackClick step the level with wrap-around, save it, and rerun IStartMove.
 * Tweens started by showAni and ShineItem are tracked so IStartMove can kill them, and canPlay and
 * isEnd decide when play and close may act.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using CommonCode;

public class ActivityEnergyOneWin : MonoBehaviour
{
    /// <summary>
    /// Root object that UIMovement slides in on Start and out on play or close.
    /// </summary>
    [SerializeField] private GameObject m_Scaler;

    /// <summary>
    /// Each entry needs child 0 as the blue image and child 1 as the white image, and InitLines
    /// reads up to index 17.
    /// </summary>
    [SerializeField] private GameObject[] _lineGos;
    [SerializeField] private GameObject[] _stepGos;
    /// <summary>
    /// Resting position of the head for each level 0 to 4, indexed by level.
    /// </summary>
    [SerializeField] private GameObject[] _moveGos;
    [SerializeField] private GameObject _headGos;
    /// <summary>
    /// Indexed by level minus one, and each entry must hold a ParticleSystem at child 0 of child 0.
    /// </summary>
    [SerializeField] private GameObject[] effectGos;

    [SerializeField] private AnimationCurve Curve_MultyItemLoop_Rotation;
    [SerializeField] private AnimationCurve Curve_MultyItemLoop_Scale;
    [SerializeField] AnimationCurve Curve_Shine_MultyItemLoop;
    [SerializeField] Material showMaterial;



    [SerializeField] private SkeletonAnimation giftPackAnim;
    [SerializeField] private Image m_HeadImg;
    [SerializeField] private Image headFrameBig;
    [SerializeField] private Image headFrameSmall;
    [SerializeField] private Sprite[] headFrameSprite;

    [SerializeField] private Text countDown;//倒计时
    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject closeButton;
    /// <summary>
    /// Gift group for each level, indexed by level minus one, and each child carries an
    /// ActivityEnergyOneWinGiftPos.
    /// </summary>
    [SerializeField] private GameObject[] _giftParGos;
    private SkeletonAnimation snowSugarAnim;

    /// <summary>
    /// pathTrans[lv - 1] holds the waypoints used to reach level lv, and Start puts the head on the
    /// first point of pathTrans[_befLv].
    /// </summary>
    [SerializeField] PathTran[] pathTrans;



    /// <summary>
    /// False while a move animation runs, which blocks play, close and the countdown close until
    /// IStartMove ends.
    /// </summary>
    bool canPlay = true;
    private bool moveEnd = false;
    /// <summary>
    /// Set once the popup starts closing, so play and close run their work at most once.
    /// </summary>
    private bool isEnd = false;
    private int activityLevel;
    private Image[] _blueLineImgs;
    private Image[] _whiteLineImgs;
    private Tweener _headMoveTw;
    private int _befLv;
    private int _curLv;
    private bool isTurnToShowEnd = false;//是否为刚进入活动而弹出的窗口。
    /// <summary>
    /// tws holds the tweens from showAni and itemGos holds the objects whose materials ShineItem
    /// tweened, and IStartMove kills and clears both.
    /// </summary>
    List<Tweener> tws = new List<Tweener>();
    List<GameObject> itemGos = new List<GameObject>();
    private IEnumerator _intoCo;
    private GameObject curEffectGo;
    private Tweener effect0Tw;
    private Tweener effect00Tw;
    private Tweener effect01Tw;
    void Start()
    {
        M_GameData.SetIsFirstIntoActivityEnergy(false);
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        // The open-popup flag is read once and then cleared, so it only affects this opening.
        if (M_GameData.GetIsOpenActvivtyEnergyPopup())
        {
            isTurnToShowEnd = true;
            M_GameData.SetIsOpenActvivtyEnergyPopup(false);
        }
        InitPopup();
        M_GameData.SetIsInActivityEnergy(true);
        M_GameData.SetActivityWin(false);
        UpdateHeadFrameImage();
        InitHeadImg();
        StartCoroutine(CountDown());
        
        // Worked example: with before level 1 and current level 2, moveLv is 1 and the move is
        // animated forward, while before 3 and current 0 gives moveLv -1 and a snap.
        _befLv = M_GameData.GetActivityEnergyOneWinBefLv();
        _curLv = M_GameData.GetActivityEnergyOneWinCurLv();
        int moveLv = 0;
        if (_befLv != _curLv)//处理进入关卡回来的局部/反方向滑动
        {
            if (_curLv == 0)
                isTurnToShowEnd = false;
            if (_befLv > _curLv)
                moveLv = -1;
            else
                moveLv = 1;
        }
        // Saving the current level as the before level means the next opening with no level change
        // takes the idle branch.
        M_GameData.SetActivityEnergyOneWinBefLv(_curLv);
        InitHeadPos(_befLv);
        InitLines(_curLv);
        InitStepImgs(_curLv - 1);
        if (moveLv > 0)
        {
            // The head starts on the first waypoint of the path that leads onward, and the buttons
            // stay hidden until IStartMove turns them back on.
            _headGos.transform.position = pathTrans[_befLv].pathTrans[0].localPosition;
            canPlay = false;
            playButton.SetActive(false);
            closeButton.SetActive(false);
            StartCoroutine(IStartMove(true));
        }
        else if (moveLv < 0)
        {
            // A drop in level is not animated: the head and the gift groups are set at once for
            // the current level.
            InitHeadPos(_curLv);
            InitStepImgs(_curLv);
        }
        else
        {
            // Idle branch: level 0 shows no gift animation, and a higher level shines its gift
            // group and starts its effect after 0.1 s.
            if (_curLv > 0)
            {
                showAni(_giftParGos[_curLv - 1].gameObject, 2f);
                for (int i = 0; i < _giftParGos[_curLv - 1].transform.childCount; i++)
                {
                    _giftParGos[_curLv - 1].transform.GetChild(i).GetComponent<ActivityEnergyOneWinGiftPos>().InitFlyPos();
                    ShineItem(_giftParGos[_curLv - 1].transform.GetChild(i).gameObject, 0.75f, 2f, Curve_Shine_MultyItemLoop);
                }
                StartCoroutine(EffectInto(0.1f));
            }
        }
        // The play button stays hidden once the last level is above the total level count.
        if (M_GameData.getLastLevel() > Vals.Inst._totalLevelCount)
        {
            playButton.SetActive(false);
        }
    }

    /// <summary>
    /// Stopping the particles before activation and then calling Play restarts the effect from its
    /// beginning.
    /// </summary>
    IEnumerator EffectInto(float time)
    {
        yield return new WaitForSeconds(time);
        curEffectGo = effectGos[_curLv - 1];
        curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Stop();
        curEffectGo.SetActive(true);
        curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    private void InitGiftState(int lv)
    {


    }

    /// <summary>
    /// Order matters: effects and old tweens are cleared first so they don't compete with the new
    /// ones, then gifts reset, the reward is checked, the gift animates for one second, and the
    /// head moves for one second before the buttons return.
    /// </summary>
    private IEnumerator IStartMove(bool isWait = false,bool isBackStart = false)
    {
        for (int i = 0; i < effectGos.Length; i++)
        {
            effectGos[i].SetActive(false);
        }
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
        // The optional one-second wait holds the reset state on screen before the animation
        // starts.
        if (isWait)
            yield return new WaitForSeconds(1f);
        for (int i = 0; i < _giftParGos.Length; i++)
        {
            for (int j = 0; j < _giftParGos[i].transform.childCount; j++)
            {
                _giftParGos[i].transform.GetChild(j).GetComponent<ActivityEnergyOneWinGiftPos>().InitStartPos();
            }
        }
        CheckItemReward(_curLv);
        if (_curLv > 0)
        {
            showAni(_giftParGos[_curLv - 1].gameObject, 2f);
            for (int i = 0; i < _giftParGos[_curLv - 1].transform.childCount; i++)
            {
                _giftParGos[_curLv - 1].transform.GetChild(i).GetComponent<ActivityEnergyOneWinGiftPos>().ToFlyPos(0.5f);
                ShineItem(_giftParGos[_curLv - 1].transform.GetChild(i).gameObject, 0.75f, 2f, Curve_Shine_MultyItemLoop);
            }
            curEffectGo = effectGos[_curLv - 1];
            curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Stop();
            curEffectGo.SetActive(true);
            curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(1f);
        }

        // isBackStart makes the head move in a straight line instead of along the path.
        MoveHeadPos(_curLv, 1f, isBackStart);
        yield return new WaitForSeconds(1f);
        canPlay = true;
        closeButton.SetActive(true);
        if (M_GameData.getLastLevel() <= Vals.Inst._totalLevelCount)
            playButton.SetActive(true);
    }
    /// <summary>
    /// Worked example: current level 2 saves before 2 and current 3, while current level 4 wraps
    /// both to 0, so InitStepImgs gets -1 and shows every gift group.
    /// </summary>
    public void MoveClick()
    {
        if (_curLv < 4)
        {
            M_GameData.SetActivityEnergyOneWinBefLv(_curLv);
            _curLv++;
            M_GameData.SetActivityEnergyOneWinCurLv(_curLv);
        }
        else
        {
            _curLv = 0;
            M_GameData.SetActivityEnergyOneWinBefLv(_curLv);
            M_GameData.SetActivityEnergyOneWinCurLv(_curLv);
        }
        _befLv = M_GameData.GetActivityEnergyOneWinBefLv();
        InitLines(_curLv);
        InitStepImgs(_curLv - 1);
        InitHeadPos(_befLv);
        InitLines(_curLv);
        canPlay = false;
        playButton.SetActive(false);
        StartCoroutine(IStartMove(true));
    }
    /// <summary>
    /// Goes down one level and wraps 0 to 4, but it does not save a new before level, so _befLv
    /// keeps the stored value used for the head and the gift groups.
    /// </summary>
    public void BackClick()
    {
        if (_curLv > 0)
        {
            _curLv--;
            M_GameData.SetActivityEnergyOneWinCurLv(_curLv);
        }
        else
        {
            _curLv = 4;
            M_GameData.SetActivityEnergyOneWinCurLv(_curLv);
        }
        _befLv = M_GameData.GetActivityEnergyOneWinBefLv();
        InitLines(_curLv);
        InitStepImgs(_befLv);
        InitHeadPos(_befLv);
        InitLines(_curLv);
        canPlay = false;
        playButton.SetActive(false);
        StartCoroutine(IStartMove(true, true));
    }
    /// <summary>
    /// Instant placement with no tween, used to set the starting point before any animation.
    /// </summary>
    private void InitHeadPos(int lv)
    {
        _headGos.transform.position = _moveGos[lv].transform.position;
    }
    private void MoveHeadPos(int lv, float time,bool isBackStart=false)
    {
        // The running head tween is killed so that two moves never drive the transform at once.
        if (_headMoveTw != null)
        {
            _headMoveTw.Kill();
        }
        // Moves forward to a level above 0 along a CatmullRom curve through the waypoints of
        // pathTrans[lv - 1], and any other case moves straight to _moveGos[lv].
        if (!isBackStart && lv > 0)
        {
            Vector3[] vts = new Vector3[pathTrans[lv - 1].pathTrans.Length];
            for (int i = 0; i < vts.Length; i++)
            {
                vts[i] = pathTrans[lv - 1].pathTrans[i].localPosition;
            }

            _headMoveTw = _headGos.transform.DOPath(vts, time, PathType.CatmullRom, PathMode.Full3D);
        }
        else
        {
            _headMoveTw = _headGos.transform.DOMove(_moveGos[lv].transform.position, time);
        }
    }
    /// <summary>
    /// Acts only when the take-prize flag is set and lv is at least 1, and it clears the flag so
    /// the reward is stored once. Example: lv 3 saves reward level 2 and sends the matching
    /// analytics event.
    /// </summary>
    private void CheckItemReward(int lv)
    {
        if (M_GameData.GetActivityEnergyTakePrize() && lv - 1 >= 0)
        {
            M_GameData.SetActivityEnergyTakePrize(false);
            M_GameData.SetActivityEnergyOneWinGetReward(_curLv - 1);
            Debug.Log("设置连续过关获得奖励等级lv:" + (_curLv - 1));
            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_Activity + ActivityEnergyName.OneWin + ":RewardLevel" + (lv - 1));
        }
    }
    private void InitPopup()
    {
        // Caches the blue and white images for each line so InitLines does not look up children
        // every time.
        _whiteLineImgs = new Image[_lineGos.Length];
        _blueLineImgs = new Image[_lineGos.Length];
        for (int i = 0; i < _lineGos.Length; i++)
        {
            _blueLineImgs[i] = _lineGos[i].transform.GetChild(0).GetComponent<Image>();
            _whiteLineImgs[i] = _lineGos[i].transform.GetChild(1).GetComponent<Image>();
        }
    }
    /// <summary>
    /// All lines are reset to blue, then the first setLv lines turn white: level 1 gives 5, 2 gives
    /// 8, 3 gives 12, and 4 or more gives 18. Level 0 or below leaves all of them blue.
    /// </summary>
    private void InitLines(int lv)
    {
        foreach (var item in _blueLineImgs)
        {
            item.gameObject.SetActive(true);
        }
        foreach (var item in _whiteLineImgs)
        {
            item.gameObject.SetActive(false);
        }
        int setLv = 0;
        if (lv == 1)
        {
            setLv = 5;
        }
        else if (lv == 2)
        {
            setLv = 8;
        }
        else if (lv == 3)
        {
            setLv = 12;
        }
        else if (lv >= 4)
        {
            setLv = 18;
        }
        if (setLv > 0)
        {
            for (int i = 0; i < setLv; i++)
            {
                _blueLineImgs[i].gameObject.SetActive(false);
                _whiteLineImgs[i].gameObject.SetActive(true);
            }
        }

    }
    /// <summary>
    /// Shows every gift group, then hides the first lv groups: lv 2 hides groups 0 and 1, and lv 0
    /// or below hides none.
    /// </summary>
    private void InitStepImgs(int lv)
    {
        for (int i = 0; i < _giftParGos.Length; i++)
        {
            _giftParGos[i].SetActive(true);
        }
        if (lv > 0)
        {
            for (int i = 0; i < lv; i++)
            {
                _giftParGos[i].SetActive(false);
            }
        }
    }
    private void InitStep(int lv)
    {
        if (lv == 1)
        {

        }
    }
    /// <summary>
    /// Checks once a second, and after expiry it keeps calling ClosePopup, which waits out any move
    /// in progress and returns early once closing has started.
    /// </summary>
    private IEnumerator CountDown()
    {
        while (true)
        {
            countDown.text = M_GameData.GetActivityEnergyCountdown();
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEnergyEndTimeStamp())
            {
                ActivityManage.Instance.isRefreshEnergy = true;
                ClosePopup();
            }
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// On resume the countdown is refreshed and the popup closes if the activity has ended or its
    /// end timestamp has passed.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
        }
        else
        {
            countDown.text = M_GameData.GetActivityEnergyCountdown();
            M_Functions.CheatingInTesting();
            if (M_GameData.GetActivityEnergyIsEnd())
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
    /// <summary>
    /// Retries after a delay of 1 until a non-null profile picture is available, and it does not
    /// stop on its own.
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
            Common_Expand.delayCall(this, () =>
            {
                InitHeadImg();
            }, 1);
        }
    }

    /// <summary>
    /// Sprites 0 and 1 are used for players who are not subscribed and sprites 2 and 3 for everyone
    /// else, so the array needs four entries.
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
    /// Stops the current level's particles and sets their start lifetime to 0.5.
    /// </summary>
    private void CloseEffect()
    {
        if (curEffectGo != null)
        {

            ParticleSystem ps = curEffectGo.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
            ps.Stop();
            var main = ps.main;
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.5f);
        }
    }
    /// <summary>
    /// The click sound plays on every press, but the popup only continues when it is not already
    /// closing and no move is running. It reports true to MapsManager, while ClosePopup reports
    /// false.
    /// </summary>
    public void playButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        if (isEnd)
        {
            return;
        }
        if (canPlay)
        {
            isEnd = true;
        }
        else
        {
            return;
        }

        CloseEffect();
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);
        MapsManager._inst.ActivityPopupEnergyShowEnd(true);

    }
    public void CloseButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        ClosePopup();
    }

    /// <summary>
    /// Ignored while a move runs or after closing began, and any pending refresh of the energy
    /// activity is done before reporting the close.
    /// </summary>
    public void ClosePopup()
    {
        if (isEnd) return;
        if (!canPlay) return;

        canPlay = false;
        isEnd = true;
        CloseEffect();
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);

        if (ActivityManage.Instance.isRefreshEnergy)
        {
            ActivityManage.Instance.RefreshActivityEnergy(false);
            ActivityManage.Instance.isRefreshEnergy = false;
        }
        MapsManager._inst.ActivityPopupEnergyShowEnd(false);
    }
    #region 动画
    /// <summary>
    /// Plays one rotation and one scale pass shaped by the curves, and keeps both tweens in tws so
    /// IStartMove can kill them.
    /// </summary>
    public void showAni(GameObject m_item, float time = 0.85f)
    {
        tws.Add(m_item.transform.DORotate(new Vector3(0, 0, 8), time).SetEase(Curve_MultyItemLoop_Rotation).SetLoops(1));
        tws.Add(m_item.transform.DOScale(1.2f, time).SetEase(Curve_MultyItemLoop_Scale).SetLoops(1));
    }

    /// <summary>
    /// Each Image is given the same showMaterial, so the DOKill here also stops tweens started for
    /// earlier items. The item is added to itemGos even when it has no Image.
    /// </summary>
    public void ShineItem(GameObject m_item, float endValue, float duaring, AnimationCurve curve)
    {
        itemGos.Add(m_item);
        if (m_item.GetComponent<Image>() != null)
        {
            m_item.GetComponent<Image>().material = showMaterial;
            m_item.GetComponent<Image>().material.DOKill();
            // _Bright drops to 0 over 0.1 s and then rises to endValue over duaring along the
            // curve, and the null check skips items destroyed in between.
            m_item.GetComponent<Image>().material.DOFloat(0, "_Bright", 0.1f).OnComplete(() =>
            {
                if (m_item == null) return;
                m_item.GetComponent<Image>().material.DOFloat(endValue, "_Bright", duaring).SetEase(curve);
            });
        }


    }
    #endregion
}

/// <summary>
/// Serializable so the Inspector can edit the list of waypoint transforms for each path.
/// </summary>
[System.Serializable]
class PathTran
{
    [Header("路径点")]
    public Transform[] pathTrans;
}
