/*
 * Runs the level-failure popup. On Start it picks the losing character's skeleton from the first
 * college skill, records the failure in game data, tasks and analytics, and starts a staged intro.
 * ShowAnim layers Spine and DOTween animations; when the character's intro clip completes it
 * either fades in a full heart row or reveals hearts one by one, with the last heart flying into a
 * break effect before the buttons appear. OnButtonClick sends close (and activity retry) to an
 * exit fade that spawns a loading canvas, and the loading manager later calls LoadLevelScene on
 * this instance. A normal retry reopens the start popup if a heart remains, and otherwise opens
 * the get-moves popup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class PopupManager_Fail : MonoBehaviour {
    [SerializeField]
    GameObject m_GetMovesPopup;

    /// <summary>
    /// These three are looked up by child path in initCanvas rather than serialized, so they stay
    /// null until Start has run.
    /// </summary>
    GameObject Button_TryAgain;
    Transform Part_Level;
    Transform m_transform;
    [SerializeField]
    GameObject Button_Close;

    [SerializeField]
    Text Text_TryAgain, Text_Level;

    [SerializeField]
    SkeletonAnimation FailLight;

    [SerializeField]
    Transform LevelInfo;

    [SerializeField]
    GameObject LightBgPrefab;

    [SerializeField]
    Transform LightBgPos;

    //人
    [SerializeField]
    SkeletonAnimation LoseMan;

    //背景幕
    [SerializeField]
    Image Curtain;

    /// <summary>
    /// Read in Start. In activity mode, except activity index 3, it is shown modulo 10000 and
    /// reported modulo 100000.
    /// </summary>
    int m_level;

    AsyncOperation async;

    /// <summary>
    /// isEnd blocks further clicks once an exit animation has begun; isRetry stops OnDestroy from
    /// counting the fail ad a second time after a retry has already counted it.
    /// </summary>
    bool isRetry, isEnd;


    /// <summary>
    /// Created in ShowAnim; OnButtonClick stops its particle system during the exit.
    /// </summary>
    GameObject lightBg;

    //心
    [SerializeField]
    private GameObject Go_Heart;

    //文本 继续挑战
    [SerializeField]
    private GameObject Go_Text;
    
    //破碎的心
    [SerializeField]
    private GameObject Go_BrokeHeart;

    //得到心动画
    [SerializeField]
    private GameObject Go_HeartBreakAnim;

    /// <summary>
    /// Heart slots revealed in index order; the number shown is capped at this array's length.
    /// </summary>
    [SerializeField]
    private GameObject[] Go_Hearts;

    /// <summary>
    /// Added to the break animation's world position to give the flying heart's target; it is zero
    /// here.
    /// </summary>
    private Vector3 offsetPosOfHeart = new Vector2(0, 0);

    [SerializeField]
    AnimationCurve m_moveCurve;
    [SerializeField]
    private AnimationCurve _heartMove;
    [SerializeField] private AnimationCurve _heartScale;

    void Start()
    {
        LevelManager.Instance.m_UIHeadManager.CloseAddOneMoves();

        //学院技能skinData
        switch (LevelManager.Instance.m_CollegeSkills[0].Index)
        {
            //魔术屋
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                LoseMan.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                break;
            //正面创造
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                LoseMan.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
            break;
            //创造四匹马
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                LoseMan.skeletonDataAsset = Vals.Inst._skillManData.Data_Y;
                break;
            //创造爆炸
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                LoseMan.skeletonDataAsset = Vals.Inst._skillManData.Data_R;
                break;
        
            default:
                Debug.LogError("无效学院技能，请检查配置！");
                break;
        }
        // Rebuilds the skeleton so the newly assigned data asset takes effect; it must come after
        // the switch.
        LoseMan.Initialize(true);

        //子像素抗锯齿
        this.SetFont();

        // Activity index 3 is treated like a normal level here, as in the matching checks below.
        if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3)
        {
            Text_TryAgain.text = LanguageManager.GetInstance().GetGameText(LanguageText.Fail_ActivityAgain);
        }
        else
        {
            Text_TryAgain.text = LanguageManager.GetInstance().GetGameText(LanguageText.Fail_TryAgian);

        }

        m_level = M_GameData.getMapLevel(false);

        // Beyond the first activity level, failing clears the activity win flag instead of raising
        // FailTimes.
        if (M_GameData.GetIsInActivity() && M_GameData.GetActivityLevel()>1) {
            M_GameData.SetActivityWin(false);
        }
        else
        {
            M_GameData.FailTimes++;

        }
        M_GameData.SetWinLevel(0);

        if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3)
        {
            // Activity failures report the level modulo 100000 and the activity enum's name;
            // normal failures are tagged "Normal".
            Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level % 100000, Aux_UnityAndroid.eUmengLevelState.Fail, ((ActivityName)M_GameData.GetActivityIndex()).ToString(), 0);
        }
        else
        {
            Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Fail, "Normal", 0);
        }
        initCanvas();

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LevelFail);
        // The voice clip is Voice_Lose offset by the skill's numeric enum value, so each skill
        // plays its own losing line.
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Lose + (int)LevelManager.Instance.m_CollegeSkills[0].Index);
        string reason = "mission failed";
        if (M_GameData.isChallengeMod)
        {
            reason = "score is not enough";
        }


        M_GameData.UpdateHeart();

        // Marks the level as ended and counts one play toward tasks, pushed immediately.
        M_GameData.SetLevelEnd(m_level, true);

        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.PlayTimes, 1, true);
        SG_TaskManager.GetInstance().PushData(true);

    }

    void initCanvas()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        Part_Level = m_transform.Find("Background_Level");

        Button_TryAgain = Part_Level.Find("TryAgain").gameObject;

        InitLevelInfo();

        // Only when the failed level is the furthest level reached is its star record reset to 0.
        if (m_level == M_GameData.getLastLevel()) {
            M_GameData.setLevelStar(m_level, 0);
        }

        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim() {
        // Gives the popup's move-in half a second before the effects start.
        yield return new WaitForSeconds(0.5f);

        FailLight.gameObject.SetActive(true);

        //获取坏星星动画
        FailLight.state.SetAnimation(0, "rc", false);

        //循环闪烁动画
        FailLight.state.AddAnimation(0, "xh", true, 0f);
        //灯光背景动画
        lightBg = (GameObject)Instantiate(LightBgPrefab, LightBgPos);
        // Zeroing the local position puts the light exactly on its anchor.
        lightBg.transform.localPosition = Vector3.zero;

        LoseMan.gameObject.SetActive(true);

        // The callback fires when the one-shot intro finishes; the looping lose_XH queued on the
        // same track afterwards keeps playing.
        LoseMan.state.SetAnimation(0, "lose_RC2", false).Complete += delegate(TrackEntry state) {
            //假如用户无限心或者大于等于5个心时
            if (M_GameData.IsLifeUnlimited() || M_GameData.getHeart() > 4)
            {
                Go_Heart.transform.parent.GetComponent<CanvasGroup>().DOFade(1, .2f);

                Go_Heart.transform.parent.gameObject.SetActive(true);
                Go_Heart.SetActive(true);
                Go_Text.SetActive(false);
                Go_BrokeHeart.SetActive(false);

                Common_Expand.delayCall(this,()=>{
                    Button_TryAgain.SetActive(true);
                    Button_Close.SetActive(true);
                }, 0.3f);

            }else{
                Go_Heart.transform.parent.gameObject.SetActive(true);
                Go_Heart.SetActive(false);
            }

            //判断是否展示获得心的过程,通过判断间隔判断是否有动画--需要生成的展示心数,最多5个心
            var heartNum = Mathf.Min(M_GameData.getHeart()+1 , Go_Hearts.Length);
            if(!M_GameData.IsLifeUnlimited() && M_GameData.getHeart() < 5){
                for (int i = 0; i < heartNum; i++)
                {
                    bool isLastHeart = (heartNum - 1 == i);
                    // Per-iteration locals, so each delayed closure captures its own heart and
                    // flag rather than the shared loop variable.
                    GameObject heart = Go_Hearts[i];
                    // Each heart appears after a random delay of 0 to 0.3 s.
                    Common_Expand.delayCall(this,()=>{
                        heart.SetActive(true);
                        //解锁的心有掉落动画
                        if(isLastHeart){
                            // The last heart waits 0.8 s, then over 1 s grows to 1.4, straightens,
                            // and moves to the break effect. The buttons are enabled only when
                            // that move completes.
                            Common_Expand.delayCall(this,()=>{
                                float fTime = 1f;
                                heart.GetComponent<RectTransform>().DOScale(1.4f, fTime).SetEase(_heartScale);
                                heart.transform.DOLocalRotate(Vector3.zero, fTime);
                                heart.transform.DOMove(Go_HeartBreakAnim.transform.position + offsetPosOfHeart,fTime,false).SetEase(_heartMove).OnComplete(()=>{
                                    //展示破碎动画
                                    Go_HeartBreakAnim.SetActive(true);
                                    //隐藏心
                                    heart.SetActive(false);
                                    //重新开始按钮出现
                                    Button_TryAgain.SetActive(true);
                                    //回到主页按钮出现
                                    Button_Close.SetActive(true);
                                });
                            },0.8f);
                        }
                    },Random.Range(0f,0.3f));
                }
            }

        };

        LoseMan.state.AddAnimation(0, "lose_XH", true, 0f);
    }


    void InitLevelInfo()
    {
        string levelStr = string.Empty;
        if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3)
        {
            // For example, an activity level of 20015 is shown as "15".
            levelStr = (m_level % 10000).ToString();
        }
        else
        {
            levelStr = m_level.ToString();
        }
        Text_Level.text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + levelStr;
    }

    public void OnButtonClick(string name)
    {
        if (isEnd)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        // Close, and a retry inside an activity other than index 3, both leave through the loading
        // screen instead of replaying in place.
        if (name == "Button_Close" || (name == "TryAgain" && M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3))
        {
            isEnd = true;

            lightBg.GetComponent<ParticleSystem>().Stop();
            FailLight.state.SetAnimation(0, "tc", false);
            Button_TryAgain.GetComponent<CanvasGroup>().DOFade(0f, 0.6f);
            LevelInfo.DOScale(0f, 0.6f);
            Go_Heart.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 0.6f);
            // The curtain starts fading at 0.2 s and loading starts at 0.4 s, while the 0.6 s
            // fades are still running.
            Common_Expand.delayCall(this, () =>
            {
                Curtain.DOFade(0f, 0.4f);
            }, 0.2f);
            Common_Expand.delayCall(this, () =>
            {
                loadLevel();
            }, 0.4f);

            LoseMan.state.SetAnimation(0, "lose_TC", false);
        }
        else if (name == "TryAgain")
        {
            // Refreshes the heart count so the check below sees the current value.
            M_GameData.UpdateHeart();
            if (M_GameData.getHeart() > 0)
            {
                isEnd = true;

                lightBg.GetComponent<ParticleSystem>().Stop();
                FailLight.state.SetAnimation(0, "tc", false);
                LoseMan.state.SetAnimation(0, "lose_FH", false);
                Button_TryAgain.GetComponent<CanvasGroup>().DOFade(0f, 0.6f);
                LevelInfo.DOScale(0f, 0.6f);
                Common_Expand.delayCall(this,()=>{
                    Curtain.DOFade(0f, 0.4f);
                }, 0.2f);
                Go_Heart.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 0.6f);
                // The popup is destroyed after 0.5 s; by then isRetry is already set, so OnDestroy
                // skips its ad count.
                Common_Expand.delayCall(this,()=>{
                    Destroy(gameObject);
                    M_GamePlay.Instance.OpenPopupStart();
                }, 0.5f);
            }
            else
            {
                // With no hearts the get-moves popup opens over this one; isEnd stays false, so
                // the buttons still respond.
                Instantiate(m_GetMovesPopup, Vector2.zero, Quaternion.identity);
            }
            isRetry = true;
            // Both retry branches count toward the fail interstitial.
            ShowLevelFailAds();
        }

    }

    void loadLevel(bool isReplay = false)
    {

        // The loading manager receives this popup so it can call LoadLevelScene back once loading
        // is under way.
        GameObject gameObject = (GameObject)Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
        //加载的时候创建
        gameObject.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromFail, isReplay, M_Functions.RandomLoading);
        gameObject.GetComponent<LoadingManager>().m_popupManager_Fail = this;
    }

    public void LoadLevelScene(bool isReplay)
    {
        StartCoroutine(loadSence(isReplay));
    }

    IEnumerator loadSence(bool isReplay)
    {
        // Goes to the map scene unless a replay is asked for, in which case the level scene
        // reloads.
        var Name = "MapSence";
        if (isReplay)
        {
            Name = "LevelScene";
        }
        async = Application.LoadLevelAsync(Name);
        yield return async;
    }

    void OnDestroy()
    {
        // Hides the banner whenever the popup is torn down, including on retry.
        Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);

        if (isRetry)
            return;
        ShowLevelFailAds();
    }

    void ShowLevelFailAds()
    {
        // Fail ads are counted only once the furthest level reached is above 10.
        if (M_GameData.getLastLevel() <= 10) return;

        Vals._playTimes++;

        Debug.Log("次数：" + Vals._playTimes);

        // An interstitial is requested on every second counted failure. The counter resets even
        // when GetIsPlayAds suppresses the ad.
        if (Vals._playTimes >= 2)
        {
            // Clears the playing flag before the request is made.
            Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
            if (M_GameData.GetIsPlayAds())
                Glb<Aux_UnityAndroid>.Inst.showAdInter(M_Functions.Event_Count_AdsShow_Inter_LevelFail, "main", null);

            Vals._playTimes = 0;
        }
    }
}
