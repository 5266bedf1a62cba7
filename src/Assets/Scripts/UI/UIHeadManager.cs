/*
 * Runs the level's top HUD: an animated score counter and progress bar with three threshold stars,
 * the move counter, up to three collection goals, the college-skill collection counter, and the
 * rewarded-video "add one move" button. Start finds its child objects by name under
 * Scaler/bgFrame, registers itself on LevelManager, and restyles stars and goal labels for hard
 * levels. Other game code then pushes values in through public methods such as showScore,
 * changeStep, ResetCondition and addOwnCount. Update plays the score and bar tween that showScore
 * starts, and copies the goal icons' positions into LevelManager every frame. The ad and
 * bonus-move flows run as coroutines and DOTween tweens, which are killed before they restart.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIHeadManager : MonoBehaviour
{
    /// <summary>
    /// Root bgFrame transform, assigned in Start. Every Find path in this class is relative to it,
    /// so public methods that use it only work after Start has run.
    /// </summary>
    private Transform m_transform;
    private LevelManager m_levelManager;
    /// <summary>
    /// Score that fills the progress bar. The fill target and the star thresholds divide by it.
    /// setMaxScore replaces this default.
    /// </summary>
    private int m_maxScore = 3000;
    /// <summary>
    /// Seconds over which one score rise is spread. showScore sets it back to 0.4 on each rise.
    /// </summary>
    private float changeScoreTime = 0.4f;

    #region UIHead
    [SerializeField]
    UnityEngine.UI.Text m_ScoreText;
    /// <summary>
    /// Score currently shown. Update moves it toward newScores while isChangeScore is set.
    /// </summary>
    private int m_Scores;
    private int newScores;
    private bool isChangeScore;
    /// <summary>
    /// Size of the gap when the current animation started. Update divides it over changeScoreTime,
    /// so a rise takes about the same time whatever its size.
    /// </summary>
    private int changeCount;

    [HideInInspector]
    public float[] m_StartPos = new float[3];
    /// <summary>
    /// Star sprites. The unlit sprite is at index BoolToInt(isHardLevel)*2 and the lit one at 1
    /// plus that, so hard levels use the two slots after the normal pair.
    /// </summary>
    public Sprite[] m_Stars;
    public Sprite[] m_SkillIcons;
    public GameObject[] m_StarGos;
    [HideInInspector]
    public int lightStar;
    #endregion

    #region Condition
    [HideInInspector]
    public Collections[] m_Collections = new Collections[3];
    /// <summary>
    /// Condition transforms that ResetCondition has set up, each added once. SetCollectionsPos
    /// reads its Count.
    /// </summary>
    private System.Collections.ArrayList m_activeConditions = new System.Collections.ArrayList();
    /// <summary>
    /// Need and own counts for goal slots 1 to 3. A need of zero counts as complete in CollectRate,
    /// and FindLeakCollection skips it.
    /// </summary>
    private int needCount1;
    private int needCount2;
    private int needCount3;
    private int ownCount3;
    private int ownCount1;
    private int ownCount2;
    /// <summary>
    /// The "own/need" label of each goal slot. On hard levels Start swaps these for the NeedCount2
    /// children, so every later text update goes to the hard-styled label.
    /// </summary>
    private Text[] m_needCountTexts = new Text[3];
    /// <summary>
    /// Tick images shown when a slot is complete. ResetCondition hides them again.
    /// </summary>
    private Image m_fullImage1;
    private Image m_fullImage2;
    private Image m_fullImage3;
    private Image m_BarGray;
    /// <summary>
    /// Current bar fill. Update moves it toward m_NewFillAmount, at a rate set by m_fillChange,
    /// which is the gap measured when showScore was called.
    /// </summary>
    private float m_GrayFillAmount;
    private float m_NewFillAmount;
    private float m_fillChange;
    private Text m_StepText;
    public GameObject m_Hero;
    private GameObject m_LoadingImage;
    [HideInInspector]
    public Vector2 m_StepPos;
    #endregion

    #region UIChallengeScore
    private Text m_Text_Score;
    private GameObject m_ChallengeScore;
    #endregion

    #region UISkill
    [HideInInspector]
    public Vector2 m_SkillCollectPos;
    private GameObject m_CollegeSkillPart_N;
    private GameObject m_CollegeSkillPart;
    private Text m_Text_SkillCollections_N;
    private Text m_Text_SkillCollections;
    private Image m_Image_SkillMan;
    private Image m_Image_SkillType_N;
    private Image m_Image_SkillCollections_N;
    private Image m_Image_SkillType;
    private Image m_Image_SkillCollections;
    private GameObject m_skillColletion;
    private int m_skillCount;
    /// <summary>
    /// Progress of the active college skill. Have1 and Have2 hold the progress of the inactive
    /// skill while SetCollegeSkill swaps between two skills.
    /// </summary>
    private int m_skillCollectionHave = 0;
    private int m_skillCollectionHave1 = 0;
    private int m_skillCollectionHave2 = 0;
    /// <summary>
    /// Collections the active skill needs. SetCollegeSkill replaces the default with the skill's
    /// NeedCount.
    /// </summary>
    private int m_skillCollectionNeeds = 12;
    private M_CollegeSkill m_ActiveSkill;
    /// <summary>
    /// Flips on every skill swap and decides which stash holds the incoming skill's progress.
    /// </summary>
    private bool isSkill1 = true;
    private Sprite m_Sprite_Skill;
    private Sprite m_Sprite_Skill_N;
    private string m_SkillHeadID;
    private string m_SkillHeadID_N;
    #endregion

    #region Add more steps
    private bool IsAdsPlayed = false;
    private Transform m_Bubble;
    private GameObject m_Bubble_Go;
    [SerializeField]
    SkeletonAnimation _jokerAni;
    [SerializeField]
    HorizontalLayoutGroup m_collectionGroup;
    [SerializeField]
    SkillManManager m_skillManager;
    [SerializeField]
    Image skillShadowImage;
    [SerializeField]
    Text Text_Rate;

    #endregion

    #region 活动请支援部分

    [SerializeField]
    UIImg_Spr_Pairs[] _imagePairs;
    [SerializeField]
    UIText_Color_Pairs[] _textPairs;

    // 困难关代码

    [SerializeField]
    RectTransform _conditionFrame;
    /// <summary>
    /// Frames whose width hideCondition shrinks when goal slots are hidden.
    /// </summary>
    [SerializeField]
    RectTransform _bgFrame;
    private bool isHardLevel;
    private Color m_Color_NeedCount_Hard = new Color(253 / 255f, 251 / 255f, 208 / 255f);
    private Color m_Color_Bg_tag_Hard = new Color(209 / 255f, 15 / 255f, 88 / 255f);
    private Color m_Color_Moves_Hard = new Color(136 / 255f, 98 / 255f, 8 / 255f);
    private Color m_Color_Moves_Boss = new Color(138 / 255f, 31 / 255f, 79 / 255f);
    private Color m_Color_Step_Hard = new Color(255 / 255f, 230 / 255f, 22 / 255f);
    private Color m_Color_Step_Boss = new Color(255 / 255f, 107 / 255f, 222 / 255f);
    private Color m_Color_Head_Hard = new Color(168 / 255f, 102 / 255f, 54 / 255f);
    private Color m_Color_Head_Boss = new Color(168 / 255f, 34 / 255f, 94 / 255f);

    // 广告部分
    [SerializeField]
    GameObject adsButton;
    [SerializeField]
    AnimationCurve adsButtonCurve;
    [SerializeField]
    GameObject giftOpenEffect;
    [SerializeField]
    GameObject addOneMove;
    [SerializeField]
    GameObject addOneMoveText;
    [SerializeField]
    GameObject addOneMoveImage;
    /// <summary>
    /// Keeps ShowAdsButton from showing the button twice. CheckAddStepAdsShow clears it before a
    /// restart.
    /// </summary>
    bool adsIsShow;
    [SerializeField]
    GameObject addOneMoveAniGo;
    [SerializeField]
    Color32 StepColor;
    [SerializeField]
    AnimationCurve Curve_adsButtonMoveIn;
    [SerializeField]
    AnimationCurve Curve_addOneMoveAni1;
    [SerializeField]
    AnimationCurve Curve_addOneMoveAni2;

    /// <summary>
    /// Per-frame score step and bar-fill step, computed in Update.
    /// </summary>
    int addScore;
    float addFillAmount;
    float adsButtonShowDelay;
    /// <summary>
    /// Makes the ad-appearance analytics event fire at most once for this HUD.
    /// </summary>
    bool isAdsAppeared = false;
    /// <summary>
    /// Makes the five-moves warning play at most once.
    /// </summary>
    bool isFiveJokerAniShow;

    #endregion

    /// <summary>
    /// Builds the three-slot array before any Start runs, so other objects reading m_Collections
    /// during their own Start see three entries.
    /// </summary>
    void Awake()
    {
        m_Collections = new Collections[3];
    }

    // Use this for initialization
    void Start()
    {
        // Every later Find must match the hierarchy names exactly. A missing child makes Find
        // return null and the following GetComponent call throw.
        m_transform = transform.Find("Scaler").Find("bgFrame");
        m_levelManager = LevelManager.Instance;
        // LevelManager must be stored before initUIHead, which reads the move count from it.
        m_levelManager.m_UIHeadManager = this;
        initUIHead();
        m_fullImage1 = m_transform.Find("ConditionFrame").Find("Condition1").Find("Full").GetComponent<Image>();
        m_fullImage2 = m_transform.Find("ConditionFrame").Find("Condition2").Find("Full").GetComponent<Image>();
        m_fullImage3 = m_transform.Find("ConditionFrame").Find("Condition3").Find("Full").GetComponent<Image>();
        m_BarGray = m_transform.Find("ProgressBar").Find("Bar_Gray").GetComponent<Image>();
        // Starts the bar from the stored fill, which is zero on a new component.
        m_BarGray.fillAmount = m_GrayFillAmount;
        m_Bubble = m_transform.Find("ProgressBar").Find("Bubble");
        m_Bubble_Go = m_Bubble.gameObject;

        m_CollegeSkillPart = m_transform.Find("CollegeSkill").gameObject;
        m_Image_SkillMan = m_CollegeSkillPart.transform.Find("HeadImg").GetComponent<Image>();
        m_Text_SkillCollections = m_CollegeSkillPart.transform.Find("Collections").GetComponent<Text>();
        m_skillColletion = m_CollegeSkillPart.transform.Find("Image_Collection").gameObject;
        m_Image_SkillCollections = m_skillColletion.GetComponent<Image>();
        m_Image_SkillType = m_CollegeSkillPart.transform.Find("SkillType").Find("SkillType_Image").GetComponent<Image>();

        m_CollegeSkillPart_N = m_transform.Find("CollegeSkill_N").gameObject;
        m_Image_SkillCollections_N = m_CollegeSkillPart_N.transform.Find("Image_Collection").GetComponent<Image>();
        m_Image_SkillType_N = m_CollegeSkillPart_N.transform.Find("SkillType").Find("SkillType_Image").GetComponent<Image>();

        m_ChallengeScore = m_transform.Find("ProgressBar").Find("Text_Score").gameObject;
        m_Text_Score = m_ChallengeScore.GetComponent<Text>();

        // The warning animation stays hidden until changeStep reaches five moves.
        _jokerAni.gameObject.SetActive(false);

        // Test mode shows the drop-rate debug text.
        if (M_Functions.IsTestMod)
        {
            Text_Rate.gameObject.SetActive(true);
            RefreshRate();
        }

        // Caches the normal NeedCount labels. The hard-level branch below replaces them.
        for (int i = 0; i < 3; i++)
        {
            m_needCountTexts[i] = m_transform.Find("ConditionFrame").Find("Condition" + (i + 1)).Find("NeedCount").GetComponent<Text>();
        }
        // Hard styling applies only outside an activity, or in activity index 3.
        if (!M_GameData.GetIsInActivity() || M_GameData.GetActivityIndex() == 3)
        {
            if (Common_Expand.isHardLevel(M_GameData.getMapLevel(false)))
            {
                isHardLevel = true;

                for (int i = 0,length = _imagePairs.Length;i<length;i++)
                {
                    _imagePairs[i].RefreshSpr(1, false);
                }

                for (int i = 0, length = _textPairs.Length; i < length; i++)
                {
                    _textPairs[i].RefreshColor(1);
                }

                // 替换星级

                for (int i = 0; i < 3; i++)
                {
                    // isHardLevel was just set, so this picks the hard unlit star sprite.
                    m_StarGos[i].GetComponent<Image>().sprite = m_Stars[M_Functions.BoolToInt(isHardLevel) * 2];
                    m_needCountTexts[i].gameObject.SetActive(false);
                    // Hides the normal label and swaps in NeedCount2, so later text updates and
                    // hides act on the hard label.
                    m_needCountTexts[i] = m_transform.Find("ConditionFrame").Find("Condition" + (i + 1)).Find("NeedCount2").GetComponent<Text>();
                    m_needCountTexts[i].gameObject.SetActive(true);
                }

                // 替换肩章
                m_Bubble.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "JDT_PP", true);
            }
        }


        // Copies the star count already recorded for the current map level into M_GameData's
        // previous-star slot.
        M_GameData.SetStarNumPreviousOnLevel(M_GameData.getLevelStar(M_GameData.getMapLevel(false)));

        // Bonus-move award. After 3 seconds the panel appears, and its image animation is set to
        // play once, so the check in Update can start ShowEffect when it stops.
        if (M_GameData.SantaClausAward == SantaClausAwardType.AddOneMove
            && M_GameData.AddOneMoveChance > 0)
        {
            Common_Expand.delayCall(this, () =>
            {
                addOneMove.SetActive(true);
                addOneMoveImage.GetComponent<Animation>().wrapMode = WrapMode.Once;
            }, 3);
        }
    }

    void Update()
    {
        if (isChangeScore)
        {
            // Example: a gap of 400 at a delta time of 0.02 and changeScoreTime 0.4 gives
            // 400*0.02/0.4 = 20 per frame, about 20 frames in all. The minimum of 1 keeps small
            // gaps moving.
            addScore = Mathf.Max(1, (int)(changeCount * Time.deltaTime / changeScoreTime));
            m_Scores += addScore;
            // Reaching or passing the target clamps the score and ends the animation. An exact hit
            // stops on the next frame, when the minimum step of 1 goes past the target.
            if (m_Scores > newScores)
            {
                isChangeScore = false;
                m_Scores = newScores;
            }
            m_ScoreText.text = m_Scores.ToString();
            // The bar moves only while it is not full. It covers m_fillChange per changeScoreTime,
            // so it reaches its target at about the same time as the number.
            if (m_GrayFillAmount < 1)
            {
                addFillAmount = m_fillChange * Time.deltaTime / changeScoreTime;
                m_GrayFillAmount += addFillAmount;

                if (m_GrayFillAmount > m_NewFillAmount)
                {
                    m_GrayFillAmount = m_NewFillAmount;
                }

                m_BarGray.fillAmount = m_GrayFillAmount;

                if (m_Bubble_Go.activeInHierarchy)
                {
                    // Maps fill 0 to 1 onto a bubble rotation of -50 to 90 degrees. For example,
                    // fill 0.5 gives 20 degrees.
                    float angle = m_GrayFillAmount * 140f / 1f - 50;
                    m_Bubble.localRotation = UnityEngine.Quaternion.Euler(0, 0, angle);
                }

            }
            else
            {
                // Once the bar is full, the bubble is hidden.
                if (m_Bubble_Go.activeInHierarchy)
                {
                    m_Bubble_Go.SetActive(false);
                }
            }
        }
        // Runs every frame so LevelManager keeps up with layout changes, including the padding
        // animation in _CollectionPosSpread.
        updateCollectionPos();

        // Starts the bonus-move effect when the image's one-shot animation has stopped. ShowEffect
        // deactivates the image, so this fires once per showing.
        if (addOneMove.activeSelf && addOneMoveImage.activeSelf && !addOneMoveImage.GetComponent<Animation>().isPlaying)
        {
            ShowEffect();
        }
    }

    /// <summary>
    /// Shows the add-move ad button after adsButtonShowDelay. If no video is ready, it polls every
    /// 3 seconds until one is.
    /// </summary>
    IEnumerator ShowAdsButton()
    {
        yield return new WaitForSeconds(adsButtonShowDelay);
        Debug.Log("展示广告图标");
        if (!adsIsShow)
        {

            // In the Windows editor the button is shown without checking whether an ad is ready.
            if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo() || Application.platform == RuntimePlatform.WindowsEditor)
            {
                adsIsShow = true;
                AdsMoveIn();
                adsButton.SetActive(true);
                // Waits out the 1-second move-in tween before the pulse starts.
                yield return new WaitForSeconds(1.2f);

                // Kills earlier tweens so the pulse below does not stack with the move-in or a
                // previous pulse.
                adsButton.transform.DOKill();

                adsButton.transform.localScale = Vector3.one * 1.5f;
                // Pulses the button between scale 1.5 and 1.65 every 3 seconds, endlessly, shaped
                // by adsButtonCurve.
                adsButton.transform.DOScale(1.65f, 3).SetEase(adsButtonCurve).SetLoops(-1);
                if (!isAdsAppeared)
                {
                    Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_InLevel);
                    isAdsAppeared = true;
                }
            }
            else
            {
                // Polls every 3 seconds. The loop ends once a video is ready and the button has
                // been shown, or when the coroutine is stopped by name.
                while (!adsIsShow)
                {

                    if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo())
                    {
                        adsIsShow = true;
                        AdsMoveIn();
                        adsButton.SetActive(true);
                        yield return new WaitForSeconds(1.2f);

                        adsButton.transform.DOKill();

                        adsButton.transform.localScale = Vector3.one * 1.5f;
                        adsButton.transform.DOScale(1.65f, 3).SetEase(adsButtonCurve).SetLoops(-1);

                        if (!isAdsAppeared)
                        {
                            Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsAppear_Video_InLevel);
                            isAdsAppeared = true;
                        }
                    }
                    yield return new WaitForSeconds(3);
                }
            }
        }

    }

    /// <summary>
    /// Starts or restarts the ad button flow, unless the reward has already been granted. If the
    /// button is already visible, the running coroutine and its tweens are stopped and the flags
    /// reset, so the button animates in again.
    /// </summary>
    public void CheckAddStepAdsShow()
    {
        if (hasAddStepAdsAwarded)
        {
            return;
        }

        if (adsButton.activeInHierarchy)
        {
            // Stopping by name works here because the coroutine is also started by name.
            StopCoroutine("ShowAdsButton");

            adsButton.transform.DOKill();

            adsIsShow = false;
            adsButtonShowDelay = 0;


        }

        StartCoroutine("ShowAdsButton");
    }

    /// <summary>
    /// Places the button at y 130 and slides it to 130 - 520 / root y scale over 1 second. Example:
    /// a scale of 1 ends at y -390, and a scale of 0.8 ends at -520.
    /// </summary>
    private void AdsMoveIn()
    {
        adsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(168, 130);
        float yy = 130 - 520 / transform.localScale.y;
        adsButton.GetComponent<RectTransform>().DOAnchorPos(new Vector2(168, yy), 1).SetEase(Curve_adsButtonMoveIn);
    }

    /// <summary>
    /// Stops the ad flow and hides the button. adsIsShow keeps its value.
    /// </summary>
    public void CloseAddOneMoves()
    {
        StopCoroutine("ShowAdsButton");

        adsButton.transform.DOKill();

        adsButton.SetActive(false);
    }

    #region Collection position update
    /// <summary>
    /// Goal slot transforms, found the first time updateCollectionPos runs.
    /// </summary>
    Transform[] _conditionTrans;
    private void updateCollectionPos()
    {
        if (_conditionTrans == null)
        {
            _conditionTrans = new Transform[3];
            _conditionTrans[0] = m_collectionGroup.transform.Find("Condition1");
            _conditionTrans[1] = m_collectionGroup.transform.Find("Condition2");
            _conditionTrans[2] = m_collectionGroup.transform.Find("Condition3");

        }

        // Only active slots update LevelManager. Inactive ones keep their last stored position.
        if (_conditionTrans[0].gameObject.activeSelf)
        {
            m_levelManager.m_CollectionPos1 = _conditionTrans[0].position;
        }
        if (_conditionTrans[1].gameObject.activeSelf)
        {
            m_levelManager.m_CollectionPos2 = _conditionTrans[1].position;
        }
        if (_conditionTrans[2].gameObject.activeSelf)
        {
            m_levelManager.m_CollectionPos3 = _conditionTrans[2].position;
        }
    }
    #endregion

    /// <summary>
    /// Shows the current score and move count, and shares the move label's world position with
    /// LevelManager. It needs m_transform and m_levelManager to be set first.
    /// </summary>
    private void initUIHead()
    {
        m_ScoreText.text = m_Scores.ToString();
        m_StepText = m_transform.Find("Step_Text").GetComponent<Text>();
        m_StepText.text = m_levelManager.getSteps().ToString();
        m_StepPos = m_transform.Find("Step_Text").position;
        m_levelManager.m_StepPos = m_StepPos;
    }

    /// <summary>
    /// Shows the challenge-mode target score on the progress bar.
    /// </summary>
    public void initChallengeMod(int Score)
    {
        m_ChallengeScore.SetActive(true);
        m_Text_Score.text = Score.ToString();
    }


    #region 星星设置

    /// <summary>
    /// starPos holds, for each of the three stars, the fraction of m_maxScore that lights it. The
    /// first two stars are turned to 75 - 115*(1 - f) degrees. For example, f = 0.3 gives -5.5
    /// degrees. The third star is not rotated. Challenge mode shows only the first star. This also
    /// resets lightStar to 0.
    /// </summary>
    public void setStars(float[] starPos)
    {
        float maxAngle = -115f;
        lightStar = 0;
        for (int i = 0; i < 3; i++)
        {
            m_StartPos[i] = 1 - starPos[i];
            if (i != 2)
            {
                m_StarGos[i].transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 75 + maxAngle * m_StartPos[i]);
            }

            if (M_GameData.isChallengeMod && i > 0)
            {
                m_StarGos[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Star thresholds and the bar fill both divide by this value, so it should be set before
    /// scores arrive.
    /// </summary>
    public void setMaxScore(int count)
    {
        this.m_maxScore = count;
    }

    /// <summary>
    /// Sets a new score target and starts the count-up when the target is above the displayed
    /// score. Nothing changes once the victory popup exists.
    /// </summary>
    public void showScore(int count)
    {
        if (PopupManager_Victory._inst != null)
        {
            return;
        }
        newScores = count;
        if (newScores > m_Scores)
        {
            isChangeScore = true;
            changeScoreTime = 0.4f;
            changeCount = newScores - m_Scores;
            if (m_GrayFillAmount < 1)
            {
                // Example: with a maximum of 3000, a score of 1500 gives a fill target of 0.5. Any
                // score above the maximum gives 1.
                if (newScores > m_maxScore)
                {
                    m_NewFillAmount = 1;
                }
                else
                {
                    m_NewFillAmount = newScores * 1f / m_maxScore;
                }
                m_fillChange = m_NewFillAmount - m_GrayFillAmount;
            }

        }
        // Stars are tested on every call, even when the score did not rise.
        tryLightStars(newScores);
    }

    /// <summary>
    /// Lights the next star when score divided by maximum reaches its fraction, then calls itself,
    /// so one large jump can light several stars. Example: fractions 0.3, 0.6 and 0.9 with a
    /// maximum of 3000 and a score of 2000 (0.667) light stars 1 and 2. The lightStar &lt; 3 test
    /// comes first, so the array is never read past index 2.
    /// </summary>
    private void tryLightStars(int newScores)
    {
        if (lightStar < 3 && newScores * 1f / m_maxScore >= 1 - m_StartPos[lightStar])
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LightStar + (lightStar + 1));
            StartCoroutine(lightingAStar(lightStar));
            lightStar++;
            if (lightStar > M_GameData.getLevelStar(M_GameData.getMapLevel(false)))
            {

            }

            // In challenge mode, at most one star is lit per call.
            if (M_GameData.isChallengeMod && lightStar > 0)
            {
                return;
            }

            tryLightStars(newScores);
        }
    }

    /// <summary>
    /// Spawns the shine effect under star n, with a different local offset for the third star, then
    /// switches to the lit sprite 0.1 seconds later.
    /// </summary>
    IEnumerator lightingAStar(int n)
    {
        GameObject m_starAnimation = ScoreManager.Instance.LightingAUIStar(Vector2.zero, m_StarGos[n].transform.localRotation);
        m_starAnimation.transform.parent = m_StarGos[n].transform;

        if (n != 2)
        {
            m_starAnimation.transform.localPosition = new Vector2(18, -235);
        }
        else
        {

            m_starAnimation.transform.localPosition = new Vector2(10, 15);
        }

        m_starAnimation.GetComponent<EvaluateAnim>().setShiningStar();

        yield return new WaitForSeconds(0.1f);
        m_StarGos[n].GetComponent<Image>().sprite = m_Stars[1 + M_Functions.BoolToInt(isHardLevel) * 2];
    }
    #endregion

    public void changeStep(int step)
    {

        // Negative move counts are shown as 0.
        if (step < 0)
        {
            step = 0;

        }

        m_StepText.text = step.ToString();

        // At exactly 5 moves, outside harvest and only once, plays the warning sound and joker
        // animation. When the animation completes, it hides the joker and starts the ad button
        // flow.
        if (step == 5 && !M_GamePlay.Instance.isHarvest && !isFiveJokerAniShow)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Hint5);
            _jokerAni.gameObject.SetActive(true);
            isFiveJokerAniShow = true;
            _jokerAni.state.SetAnimation(0, "5moves", false).Complete += (x) =>
            {
                _jokerAni.gameObject.SetActive(false);
                CheckAddStepAdsShow();
            };
            m_StepText.color = StepColor;
        }

        // Resets the scale before punching, so repeated punches start from 0.5 and do not drift.
        // During harvest, tweens on the label are killed.
        m_StepText.transform.localScale = Vector2.one * 0.5f;

        if (M_GamePlay.Instance.isHarvest)
        {
            m_StepText.transform.DOKill();
        }
        else if (step <= 5)
        {
            m_StepText.transform.DOPunchScale(Vector2.one * 0.05f, 50, 2, 5);
        }

    }


    #region UICollection
    /// <summary>
    /// Sets up goal slot index, which must be 1 to 3 because labels are read at index - 1. The need
    /// and sprite are added to, or overwritten in, LevelManager's dictionaries. Any index other
    /// than 1 or 2 writes the slot-3 counters. The label shows own/need, for example "0/20".
    /// </summary>
    public void ResetCondition(int index, Sprite m_collectItem, Vector2 m_scale, Quaternion m_rotation, int NeedsCount, int OwnsCount = 0)
    {
        if (LevelManager.Instance.needCounts.ContainsKey(index))
        {
            LevelManager.Instance.needCounts[index] = NeedsCount;
            LevelManager.Instance.collectItems[index] = m_collectItem;
        }
        else
        {
            LevelManager.Instance.needCounts.Add(index, NeedsCount);
            LevelManager.Instance.collectItems.Add(index, m_collectItem);
        }
        if (index == 1)
        {

            needCount1 = NeedsCount;
            ownCount1 = OwnsCount;
            m_fullImage1.enabled = false;
        }
        else if (index == 2)
        {

            needCount2 = NeedsCount;
            ownCount2 = OwnsCount;
            m_fullImage2.enabled = false;
        }
        else
        {

            needCount3 = NeedsCount;
            ownCount3 = OwnsCount;
            m_fullImage3.enabled = false;
        }
        // The same condition transform is added only once, however often the slot is reset.
        if (!m_activeConditions.Contains(m_transform.Find("ConditionFrame").Find("Condition" + index)))
        {
            m_activeConditions.Add(m_transform.Find("ConditionFrame").Find("Condition" + index));
        }
        m_transform.Find("ConditionFrame").Find("Condition" + index).Find("NeedItem").GetComponent<Image>().sprite = m_collectItem;
        m_transform.Find("ConditionFrame").Find("Condition" + index).Find("NeedItem").GetComponent<Image>().SetNativeSize();
        m_transform.Find("ConditionFrame").Find("Condition" + index).Find("NeedItem").localScale = m_scale;
        m_transform.Find("ConditionFrame").Find("Condition" + index).Find("NeedItem").localRotation = m_rotation;
        m_needCountTexts[index - 1].text = OwnsCount + "/" + NeedsCount;
    }
    /// <summary>
    /// Hides slot n and every slot after it, so n = 1 hides all three. Frames only shrink: for
    /// example, n = 2 sets the background to 500 and the condition frame to 500 wide. A later call
    /// with a larger n leaves the smaller size.
    /// </summary>
    public void hideCondition(int n)
    {
        Transform m_cf = m_transform.Find("ConditionFrame");
        switch (n)
        {
            case 1:
                {
                    m_cf.Find("Condition1").gameObject.SetActive(false);
                    m_cf.Find("Condition2").gameObject.SetActive(false);
                    m_cf.Find("Condition3").gameObject.SetActive(false);
                    break;
                }
            case 2:
                {
                    m_cf.Find("Condition2").gameObject.SetActive(false);
                    m_cf.Find("Condition3").gameObject.SetActive(false);
                    break;
                }
            case 3:
                {
                    m_cf.Find("Condition3").gameObject.SetActive(false);
                    break;
                }
            default:
                break;
        }
        // ConditionCount starts at 4, so the first call always resizes. n = 3 gives widths 600 and
        // 700.
        if (ConditionCount > (n - 1))
        {
            ConditionCount = n - 1;
            _bgFrame.sizeDelta = new Vector2(700 - (4 - n) * 100, 194);
            _conditionFrame.sizeDelta = new Vector2(900 - (4 - n) * 200, 250);
        }
    }

    /// <summary>
    /// Adds n to goal slot index. Any index other than 1 or 3 counts as slot 2. When own reaches
    /// need, the tick replaces the label and LevelManager's full flag is set. When all three slots
    /// are met, the level ends. A slot with need 0 is met from the start.
    /// </summary>
    public void addOwnCount(int index, int n)
    {
        string s;
        if (index == 1)
        {
            ownCount1 += n;
            s = ownCount1 + "/" + needCount1;
            if (ownCount1 >= needCount1)
            {
                m_fullImage1.enabled = true;
                m_needCountTexts[index - 1].enabled = false;
                m_levelManager.isCollection1Full = true;
            }

        }
        else if (index == 3)
        {
            ownCount3 += n;
            s = ownCount3 + "/" + needCount3;
            if (ownCount3 >= needCount3)
            {
                m_fullImage3.enabled = true;
                m_needCountTexts[index - 1].enabled = false;
                m_levelManager.isCollection3Full = true;
            }

        }
        else
        {
            ownCount2 += n;
            s = ownCount2 + "/" + needCount2;
            if (ownCount2 >= needCount2)
            {
                m_fullImage2.enabled = true;
                m_needCountTexts[index - 1].enabled = false;
                m_levelManager.isCollection2Full = true;
            }

        }
        m_needCountTexts[index - 1].text = s;
        // Restarts the Punch2 animation from its first frame, so quick successive collections each
        // replay it.
        Animation anim = m_transform.Find("ConditionFrame").Find("Condition" + index).Find("NeedItem").GetComponent<Animation>();
        anim.Stop();
        anim.Play("Punch2");
        anim["Punch2"].normalizedTime = 0;
        anim.wrapMode = WrapMode.Once;

        if (ownCount1 >= needCount1 && ownCount2 >= needCount2 && ownCount3 >= needCount3)
        {
            m_levelManager.EndLevel("Level Complete!", true);
        }

        // Limits the burst effects to one per slot every 0.5 seconds. Slot index owns effect
        // entries index*2-2 and index*2-1, so slot 2 uses entries 2 and 3. Each entry is cleared
        // 0.5 seconds after use.
        float time = Time.time;
        if (time - m_CollectTimes[index - 1] > 0.5f)
        {
            if (m_CollectEffects[index * 2 - 2] == null)
            {
                m_CollectEffects[index * 2 - 2] = CreateEffect(index);
                m_CollectTimes[index - 1] = time;
                Common_Expand.delayCall(this, () =>
                {
                    m_CollectEffects[index * 2 - 2] = null;
                }, 0.5f);
            }
            else if (m_CollectEffects[index * 2 - 1] == null)
            {
                m_CollectEffects[index * 2 - 1] = CreateEffect(index);
                m_CollectTimes[index - 1] = time;
                Common_Expand.delayCall(this, () =>
                {
                    m_CollectEffects[index * 2 - 1] = null;
                }, 0.5f);
            }
        }

    }

    /// <summary>
    /// Returns the need and own counts, sprite and rotation of goal slot n. Any n outside 1 to 3
    /// returns a default-initialised target.
    /// </summary>
    public M_Functions.LevelTarget GetLevelTarget(int n)
    {
        M_Functions.LevelTarget m_levelTarget = new M_Functions.LevelTarget();
        switch (n)
        {
            case 1:
                m_levelTarget.NeedCount = needCount1;
                m_levelTarget.OwnCount = ownCount1;
                m_levelTarget.m_TargetSprite = m_transform.Find("ConditionFrame").Find("Condition" + n).Find("NeedItem").GetComponent<Image>().sprite;
                m_levelTarget.ImageRotation = m_transform.Find("ConditionFrame").Find("Condition" + n).Find("NeedItem").localRotation;
                break;
            case 2:
                m_levelTarget.NeedCount = needCount2;
                m_levelTarget.OwnCount = ownCount2;
                m_levelTarget.m_TargetSprite = m_transform.Find("ConditionFrame").Find("Condition" + n).Find("NeedItem").GetComponent<Image>().sprite;
                m_levelTarget.ImageRotation = m_transform.Find("ConditionFrame").Find("Condition" + n).Find("NeedItem").localRotation;
                break;
            case 3:
                m_levelTarget.NeedCount = needCount3;
                m_levelTarget.OwnCount = ownCount3;
                m_levelTarget.m_TargetSprite = m_transform.Find("ConditionFrame").Find("Condition" + n).Find("NeedItem").GetComponent<Image>().sprite;
                m_levelTarget.ImageRotation = m_transform.Find("ConditionFrame").Find("Condition" + n).Find("NeedItem").localRotation;
                break;
            default:
                break;
        }
        return m_levelTarget;
    }

    /// <summary>
    /// Number of visible goal slots plus one, starting at 4. Only hideCondition lowers it.
    /// </summary>
    int ConditionCount = 4;
    #region 收集特效
    /// <summary>
    /// Two effect entries per goal slot, plus the time of each slot's last spawn.
    /// </summary>
    GameObject[] m_CollectEffects = new GameObject[6];
    float[] m_CollectTimes = new float[3];
    /// <summary>
    /// Spawns a pooled burst at the slot's position, raised 30 units and shifted by a random
    /// integer from -20 to 19 on each axis, and draws it at sorting order 220.
    /// </summary>
    GameObject CreateEffect(int index)
    {
        GameObject m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,
            m_transform.Find("ConditionFrame").Find("Condition" + index).position + Vector3.one * UnityEngine.Random.Range(-20, 20) + Vector3.up * 30,
            UnityEngine.Quaternion.identity).gameObject;
        m_effect.GetComponent<MultyExPlosionEffect>().setAnimation("MB", false);
        m_effect.GetComponent<MeshRenderer>().sortingOrder = 220;
        return m_effect;
    }

    #endregion

    /// <summary>
    /// Returns the goal slot, 1 to 3, with the lowest completion ratio among slots whose need is
    /// nonzero and whose LevelManager collection type lies strictly between 0 and Empty. It returns
    /// 0 if no slot qualifies. Example ratios 0.5, 0.2 and 0.4 give 2. Without isCheckComplete, a
    /// valid slot 1 is picked even when it is complete. With it, complete slots never win.
    /// </summary>
    public int FindLeakCollection(bool isCheckComplete = false)
    {
        int i = 0;
        float StateCompare = 1;// 最大完成率设为1
        if (needCount1 != 0 && m_levelManager.m_Collections[0] > 0 && m_levelManager.m_Collections[0] < Collections.Empty)
        {
            if (!isCheckComplete || StateCompare > ownCount1 * 1f / needCount1)
            {
                i = 1;
                StateCompare = ownCount1 * 1f / needCount1;
            }
        }
        if (needCount2 != 0 && m_levelManager.m_Collections[1] > 0 && m_levelManager.m_Collections[1] < Collections.Empty
            && StateCompare > ownCount2 * 1f / needCount2)
        {
            StateCompare = ownCount2 * 1f / needCount2;
            i = 2;
        }
        if (needCount3 != 0 && m_levelManager.m_Collections[2] > 0 && m_levelManager.m_Collections[2] < Collections.Empty
            && StateCompare > ownCount3 * 1f / needCount3)
        {
            i = 3;
        }
        return i;
    }

    /// <summary>
    /// Raises the need of slot index by count and refreshes its label. LevelManager is updated only
    /// if it already has that key. Indexes outside 1 to 3 are ignored, and a count of 0 just
    /// redraws the label.
    /// </summary>
    public void AddNeedCount(int index, int count = 0)
    {
        if (index == 1)
        {
            needCount1 += count;
            m_needCountTexts[index - 1].text = ownCount1 + "/" + needCount1;
            if (LevelManager.Instance.needCounts.ContainsKey(index))
            {
                LevelManager.Instance.needCounts[index] = needCount1;
            }
        }
        else if (index == 2)
        {
            needCount2 += count;
            m_needCountTexts[index - 1].text = ownCount2 + "/" + needCount2;
            if (LevelManager.Instance.needCounts.ContainsKey(index))
            {
                LevelManager.Instance.needCounts[index] = needCount2;
            }
        }
        else if (index == 3)
        {
            needCount3 += count;
            m_needCountTexts[index - 1].text = ownCount3 + "/" + needCount3;
            if (LevelManager.Instance.needCounts.ContainsKey(index))
            {
                LevelManager.Instance.needCounts[index] = needCount3;
            }
        }
    }

    /// <summary>
    /// True only when all three slots are more than 60% done. Unused slots with need 0 count as
    /// fully done.
    /// </summary>
    public bool isReadyToEasyMode()
    {
        bool r = false;
        if (CollectRate(1) > 0.6f && CollectRate(2) > 0.6f && CollectRate(3) > 0.6f)
        {
            r = true;
        }
        return r;
    }

    /// <summary>
    /// Own divided by need for slot n, or 1 when need is 0. Any n outside 1 to 3 gives 0. Example:
    /// 12 of 20 gives 0.6, which does not pass the strict test in isReadyToEasyMode.
    /// </summary>
    public float CollectRate(int n)
    {
        float r = 0;
        switch (n)
        {
            case 1:
                r = needCount1 == 0 ? 1 : (ownCount1 * 1f / needCount1);
                break;
            case 2:
                r = needCount2 == 0 ? 1 : (ownCount2 * 1f / needCount2);
                break;
            case 3:
                r = needCount3 == 0 ? 1 : (ownCount3 * 1f / needCount3);
                break;
        }
        return r;
    }

    #endregion

    #region college skill part
    /// <summary>
    /// Number of college skills. Below 1, SetCollegeSkill stops after initialising the skill
    /// manager. Above 1, the next-skill preview is filled in.
    /// </summary>
    public void SetCollegeSkillCount(int n)
    {
        m_skillCount = n;
    }
    /// <summary>
    /// m_skill becomes the active skill and m_skill_N fills the preview. When the active skill
    /// changes, the progress counters are swapped.
    /// </summary>
    public void SetCollegeSkill(M_CollegeSkill m_skill, M_CollegeSkill m_skill_N)
    {
        m_skillManager.InitSkill(m_skill);
        if (m_skillCount < 1)
        {
            return;
        }
        if (m_skillCount > 1)
        {
            m_Image_SkillType_N.sprite = m_SkillIcons[(int)m_skill_N.Index];
            m_Image_SkillType_N.SetNativeSize();
            // An index of 0 means the collection has no entry in m_Needs, so the icon is left
            // unchanged.
            int index = CheckCollegeCollectionIndex(m_skill_N.Collections);
            if (index != 0)
            {
                m_Image_SkillCollections_N.sprite = m_levelManager.m_Needs[index];
                m_Image_SkillCollections_N.SetNativeSize();
            }
        }
        // The first call records the skill without swapping any progress.
        if (m_ActiveSkill == null)
        {
            m_ActiveSkill = m_skill;
        }
        switch (m_skill.Index)
        {
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                {
                    m_levelManager.isModBless = true;
                    break;
                }
            default:
                break;
        }
        m_Image_SkillType.sprite = m_SkillIcons[(int)m_skill.Index];
        m_Image_SkillType.SetNativeSize();
        int index1 = CheckCollegeCollectionIndex(m_skill.Collections);
        if (index1 != 0)
        {
            m_Image_SkillCollections.sprite = m_levelManager.m_Needs[index1];
            m_Image_SkillCollections.SetNativeSize();
        }
        m_skillCollectionNeeds = m_skill.NeedCount;
        // Swap example: skill A has 7 and B becomes active. isSkill1 turns false, 7 is stored in
        // Have1, and B's stored progress is loaded from Have2. Switching back stores B's progress
        // in Have2 and restores the 7.
        if (m_ActiveSkill != m_skill)
        {
            m_ActiveSkill = m_skill;
            isSkill1 = !isSkill1;
            if (isSkill1)
            {
                m_skillCollectionHave2 = m_skillCollectionHave;
                m_skillCollectionHave = m_skillCollectionHave1;
            }
            else
            {
                m_skillCollectionHave1 = m_skillCollectionHave;
                m_skillCollectionHave = m_skillCollectionHave2;
            }
        }

        RefreshCollections();
    }

    /// <summary>
    /// Maps a collection type to its index in LevelManager.m_Needs. It returns 2 to 9, 11 or 12,
    /// and 0 for any other type.
    /// </summary>
    private int CheckCollegeCollectionIndex(Collections m_C_Collection)
    {
        int Result = 0;
        switch (m_C_Collection)
        {
            default:
                break;
            case Collections.Item_B:
                Result = 2;
                break;
            case Collections.Item_G:
                Result = 3;
                break;
            case Collections.Item_O:
                Result = 4;
                break;
            case Collections.Item_R:
                Result = 5;
                break;
            case Collections.Item_V:
                Result = 6;
                break;
            case Collections.Item_Y:
                Result = 7;
                break;
            case Collections.Specail_B:
                Result = 8;
                break;
            case Collections.Specail_P:
                Result = 9;
                break;
            case Collections.Book:
                Result = 11;
                break;
            case Collections.Item_Bless:
                Result = 12;
                break;
        }
        return Result;
    }
    private void RefreshCollections()
    {
        m_Text_SkillCollections.text = m_skillCollectionHave + "/" + m_skillCollectionNeeds;
    }
    /// <summary>
    /// Passes n to the skill manager and adds it to the progress, capped at the need only from
    /// above. Negative values from LaunchSkill spend progress. The icon snaps to scale 0.55 and
    /// then grows to 0.8.
    /// </summary>
    public void AddCollegeCollection(int n)
    {
        m_skillManager.AddCollegeCollection(n);
        m_skillCollectionHave += n;
        if (m_skillCollectionHave > m_skillCollectionNeeds)
        {
            m_skillCollectionHave = m_skillCollectionNeeds;
        }
        RefreshCollections();
        m_skillColletion.transform.localScale = Vector2.one * 0.55f;
        m_skillColletion.transform.DOKill();
        PunchScale(m_skillColletion);
    }

    /// <summary>
    /// Adding the full need and then capping leaves the progress exactly full, whatever it was
    /// before.
    /// </summary>
    public void SetCollegeCollectionFull()
    {
        AddCollegeCollection(m_skillCollectionNeeds);
    }

    /// <summary>
    /// Spends one full charge when ready. Example: 12 of 12 drops to 0.
    /// </summary>
    public void LaunchSkill()
    {
        if (m_skillCollectionHave >= m_skillCollectionNeeds)
        {
            AddCollegeCollection(-m_skillCollectionNeeds);
            RefreshCollections();
        }
    }

    public bool isSkillReady()
    {
        if (m_skillCollectionNeeds > m_skillCollectionHave)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Starts the grow tween 0.01 seconds later and skips it if the object has been destroyed by
    /// then.
    /// </summary>
    void PunchScale(GameObject m_Go)
    {
        Common_Expand.delayCall(this, () =>
        {
            if (m_Go == null)
            {
                return;
            }
            m_Go.transform.DOScale(0.8f, 1f);

        }, 0.01f);
    }
    #endregion

    /// <summary>
    /// Copies the current world positions of all three goal slots into LevelManager, whether or not
    /// they are active. The cast to Vector2 drops z.
    /// </summary>
    public void SetCollectionsPos(bool isMod_CollegeSkill)
    {
        Vector2 a, b, c, d, e;
        ArrayList m_Transforms = new ArrayList();

        if (isMod_CollegeSkill)
        {
            a = new Vector2(-260, 0);
            b = new Vector2(20, 0);
            c = new Vector2(300, 0);
            d = new Vector2(-150, 0);
            e = new Vector2(190, 0);
        }
        else
        {
            a = new Vector2(-190, 0);
            b = new Vector2(160, 0);
            c = new Vector2(510, 0);
            d = new Vector2(-90, 0);
            e = new Vector2(300, 0);
        }

        m_Transforms.Add(a);
        m_Transforms.Add(b);
        m_Transforms.Add(c);
        m_Transforms.Add(d);
        m_Transforms.Add(e);
        int Index = 0;
        switch (m_activeConditions.Count)
        {
            case 1: Index = 1; break;
            case 2: Index = 3; break;
            default: break;
        }
        m_levelManager.m_CollectionPos1 = (Vector2)m_collectionGroup.transform.Find("Condition1").position;
        m_levelManager.m_CollectionPos2 = (Vector2)m_collectionGroup.transform.Find("Condition2").position;
        m_levelManager.m_CollectionPos3 = (Vector2)m_collectionGroup.transform.Find("Condition3").position;
    }

    /// <summary>
    /// Restarts the padding animation by name, so only one runs at a time.
    /// </summary>
    public void ChangeCollectionPos(bool IsSpread)
    {
        StopCoroutine("_CollectionPosSpread");
        StartCoroutine("_CollectionPosSpread", IsSpread);
    }

    /// <summary>
    /// Animates the right padding of the goal row at 500 units per second: to 150 when spreading,
    /// or to 350 after a 0.3-second delay when collapsing. Example: going from 350 to 150 takes 0.4
    /// seconds.
    /// </summary>
    IEnumerator _CollectionPosSpread(bool IsSpread)
    {
        if (!IsSpread)
        {
            yield return new WaitForSeconds(0.3f);
        }

        int finalRight = 150 + M_Functions.BoolToInt(!IsSpread) * 200;
        float nowRight = m_collectionGroup.padding.right;
        // BoolToInt(IsSpread)*2 - 1 gives the sign, so spreading gets -500 and collapsing gets
        // +500.
        float temp = -(M_Functions.BoolToInt(IsSpread) * 2 - 1) * 200 / 0.4f;
        while (IsSpread ? nowRight > finalRight : nowRight < finalRight)
        {
            nowRight += temp * Time.deltaTime;
            if (IsSpread && nowRight < finalRight)
            {
                nowRight = finalRight;
            }
            m_collectionGroup.padding.right = (int)nowRight;
            // Changing padding through the RectOffset does not mark the layout dirty by itself, so
            // every cached child is marked for rebuild each frame.
            if (m_rects == null)
            {
                m_rects = m_collectionGroup.GetComponentsInChildren<RectTransform>();
            }
            for (int i = 0, length = m_rects.Length; i < length; i++)
                UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(m_rects[i]);

            yield return null;
        }
    }
    RectTransform[] m_rects;


    /// <summary>
    /// Starts the skill launch and fades the shadow in to alpha 0.2, unless it is already showing.
    /// </summary>
    public void StartLaunchSkill()
    {
        m_skillManager.StartLaunchSkill();
        if (!skillShadowImage.gameObject.activeInHierarchy)
        {
            skillShadowImage.gameObject.SetActive(true);
            skillShadowImage.DOFade(0.2f, 0.2f);
        }
    }

    /// <summary>
    /// Fades the shadow out and deactivates it only when the fade completes, so StartLaunchSkill
    /// sees it as inactive afterwards.
    /// </summary>
    public void EndLaunchSkill()
    {
        m_skillManager.EndLaunchSkill();
        if (skillShadowImage.gameObject.activeInHierarchy)
        {
            skillShadowImage.DOFade(0, 0.5f).OnComplete(() =>
            {
                skillShadowImage.gameObject.SetActive(false);
            });
        }

    }

    System.Text.StringBuilder Text_DropRate = new StringBuilder();
    /// <summary>
    /// Test mode only. Shows "L:" with the level, "F:" with the fail count stored in PlayerPrefs
    /// (default 0), then one "index:rate" line for each entry in LevelManager.ItemRates.
    /// </summary>
    public void RefreshRate()
    {
        if (!M_Functions.IsTestMod)
        {
            return;
        }
        int[] ItemRates = m_levelManager.ItemRates;
        Text_DropRate = new StringBuilder();
        Text_DropRate.Append("L:").Append(M_GameData.getMapLevel(false).ToString()).Append("\n")
            .Append("F:").Append(PlayerPrefs.GetInt("LevelFailTime_" + M_GameData.getMapLevel(false), 0).ToString());
        for (int i = 0, length = ItemRates.Length; i < length; i++)
        {
            Text_DropRate.Append("\n").Append(i.ToString()).Append(":").Append(ItemRates[i].ToString());
        }
        Text_Rate.text = Text_DropRate.ToString();
    }

    /// <summary>
    /// Limits the rewarded extra move to one per HUD. Both CheckAddStepAdsShow and the reward
    /// callback check it.
    /// </summary>
    bool hasAddStepAdsAwarded = false;
    /// <summary>
    /// Repeated taps within the "ads" time lock are ignored. In the Windows editor the reward runs
    /// at once. Otherwise an analytics event tagged with the current move count is sent and the
    /// video is requested with two callbacks. Both can lead to endFunc, and its flag check keeps
    /// the reward to one.
    /// </summary>
    public void AdsButtonClick()
    {
        float delayTime = Vals.Inst._adsVideoAwardDelay;
        if (Common_Expand.isTimeLock("ads", delayTime))
        {
            return;
        }

        System.Action endFunc = () =>
        {
            if (hasAddStepAdsAwarded)
            {
                return;
            }

            adsButton.SetActive(false);
            hasAddStepAdsAwarded = true;
            // The step is added only after the fly-in effect finishes. The label is then redrawn
            // from LevelManager.
            StartCoroutine(IAddMoveEffect(() => {
                LevelManager.Instance.AddSteps(1);
                m_StepText.text = m_levelManager.getSteps().ToString();
            }));
        };
        System.Action fff = () =>
        {
            // This path schedules the reward after the configured delay, and only on non-iOS
            // builds.
            if (!Glb<Aux_UnityAndroid>.Inst.Is4Ios)
            {
                Common_Expand.delayCall(this, endFunc, delayTime);
            }
        };
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            endFunc.Invoke();
            return;
        }

        Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_AdsShow_Video_InLevel + "_" + m_levelManager.getSteps());
        Glb<Aux_UnityAndroid>.Inst.showAdVideo(M_Functions.Event_Count_AdsShow_Video_InLevel, fff, endFunc);
    }


    /// <summary>
    /// Plays the gift burst, destroyed after 1 second, and flies the +1 text to the move label over
    /// 1 second. On arrival it uses up one bonus chance, clears the award when none remain, adds
    /// one to the number shown in the move label, and hides the panel. Hiding the image stops
    /// Update from starting this again.
    /// </summary>
    public void ShowEffect()
    {
        GameObject effect = Instantiate(giftOpenEffect, addOneMoveImage.transform.position, Quaternion.identity);
        Common_Expand.delayCall(this, () => { Destroy(effect); }, 1f);
        addOneMoveText.SetActive(true);
        addOneMoveText.GetComponent<Text>().color = m_StepText.color;
        addOneMoveText.transform.DOMove(m_StepText.transform.position, 1f).OnComplete(() =>
        {
            M_GameData.AddOneMoveChance--;
            if (M_GameData.AddOneMoveChance <= 0)
            {
                M_GameData.SantaClausAward = SantaClausAwardType.Empty;
            }
            m_StepText.text = (int.Parse(m_StepText.text) + 1).ToString();
            addOneMove.SetActive(false);
        });
        Common_Expand.delayCall(this, () => { addOneMoveText.GetComponent<Image>().DOFade(0, 0.5f); }, 0.5f);
        addOneMoveImage.SetActive(false);
    }
    Vector3 AddMoveStartPos;
    /// <summary>
    /// Flies the effect from the ad button to the move label in 0.5 seconds, shows the arrival
    /// child for 0.3 seconds, then resets and calls finished.
    /// </summary>
    IEnumerator IAddMoveEffect(System.Action finished)
    {
        AddMoveStartPos = adsButton.transform.position;
        addOneMoveAniGo.transform.position = AddMoveStartPos;
        addOneMoveAniGo.transform.GetChild(0).gameObject.SetActive(true);
        addOneMoveAniGo.transform.GetChild(1).gameObject.SetActive(true);
        addOneMoveAniGo.transform.GetChild(2).gameObject.SetActive(false);
        addOneMoveAniGo.SetActive(true);


        float moveTime = 0.5f;
        // Waypoint 20% of the way toward the label horizontally, but 20% away from it vertically.
        // Example: start y 0 and label y 10 give a waypoint y of -2, so the path dips before
        // rising.
        Vector3 tempVec3 = new Vector3(addOneMoveAniGo.transform.position.x + 0.2f * (m_StepText.transform.position.x - addOneMoveAniGo.transform.position.x),
            addOneMoveAniGo.transform.position.y + 0.2f * (addOneMoveAniGo.transform.position.y - m_StepText.transform.position.y), m_StepText.transform.position.z);
        
        Vector3[] paths = { tempVec3, m_StepText.transform.position };
        addOneMoveAniGo.transform.DOPath(paths, moveTime, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Curve_addOneMoveAni2);
        yield return new WaitForSeconds(moveTime);
        addOneMoveAniGo.transform.GetChild(0).gameObject.SetActive(false);
        addOneMoveAniGo.transform.GetChild(1).gameObject.SetActive(false);
        addOneMoveAniGo.transform.GetChild(2).gameObject.SetActive(true);



        float waitTime = 0.3f;
        yield return new WaitForSeconds(waitTime);




        addOneMoveAniGo.SetActive(false);
        // Moves the effect object back to its start, ready for the next showing.
        addOneMoveAniGo.transform.position = AddMoveStartPos;
        if (finished != null)
        {
            finished();
        }

    }

}
