/*
 * Runs one tutorial step over the level. InitGuideCanvas reads an M_GuideInfo, places a
 * highlighted window in grid units, sizes four masks around it, places the hero with the step text
 * and optionally starts an animated finger. EndMod chooses how the step ends: a tap on the mask, a
 * tap on the button area, a swipe flagged on LevelManager, or, on some stages, a press and release
 * polled in Update. The click and polled endings set isThisGuideOver and call
 * LevelManager.GuideOver. EndGuide records the level's guide as done, fades the canvas, hides the
 * finger and destroys the object after 0.8 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手指南在这里处理，每一步的引导，手指的位置等等。
/// </summary>
public class GuideCanvasManager : MonoBehaviour
{
    private Transform m_transform;
    private Transform m_activePart;
    /// <summary>
    /// Image_Active: the highlighted window, parent of the four direction masks; its own Image is
    /// the click target for EndMod 0.
    /// </summary>
    private Transform m_negertivePart;
    private Transform m_guideText;
    private Transform m_Hero;

    public GameObject m_Finger;
    [SerializeField] private MeshRenderer _heroRender;//教学的背景图

    private SkeletonAnimation m_fingerAnimation;

    private M_GamePlay m_gamePlay;
    private LevelManager m_levelManager;
    private Text m_TextGuide;

    /// <summary>
    /// 是否以UI方式结束指南。只有三个指南的。
    /// </summary>
    private bool isUIEndMod,isMoveOut,isMoveIn;

    /// <summary>
    /// 每个操作的方向的蒙版，因为动态添加倒计时结束，所以暂定写死。
    /// </summary>
    private RectTransform RT_Right, RT_Left, RT_Up, RT_Down, RT_Active, RT_Button;

    private Color RT_Right_C, RT_Left_C, RT_Up_C, RT_Down_C, RT_Active_C;

    /// <summary>
    /// Size of one grid cell in canvas units; InitGuideCanvas replaces the default with
    /// M_GamePlay.UnitScale.
    /// </summary>
    private float UnitScale = 160;
    /// <summary>
    /// Screen width over height, capped at 0.62 in Awake; it rescales finger positions given in UI
    /// space.
    /// </summary>
    private float HeightRate = 1;
    private M_GuideInfo m_guideInfo;
    /// <summary>
    /// Set once a click or MobileInput has ended the step; it blocks further clicks and stops
    /// Update from polling.
    /// </summary>
    private bool isThisGuideOver;

    private M_CollegeSkillIndex index;
    [SerializeField]
    private SkeletonAnimation _HeroAnim;
    private Vector2 m_PosStart, m_PosEnd;
    /// <summary>
    /// True when the last press landed inside the guide area; the release must land there too to
    /// end the step.
    /// </summary>
    private bool isClickReady;

    /// <summary>
    /// Hero anchors chosen by M_GuideInfo.HeroPos; larger indexes are clamped to the last entry.
    /// </summary>
    [SerializeField]
    private Vector2[] HeroPoses = new Vector2[]{new Vector2(-540,-800), new Vector2(600, -600),
        new Vector2(-500,600),new Vector2(550, 650) };

    void Awake()
    {
        Common_Expand.SetFont(this);
        _heroRender.gameObject.SetActive(false);
        // Example: 1080x1920 gives 0.5625 and is kept; 1536x2048 gives 0.75 and is capped to 0.62.
        HeightRate = 1f * Screen.width / Screen.height;
        if (HeightRate > 0.62f)
        {
            HeightRate = 0.62f;
        }
    }

    void Update()
    {
        if (isUIEndMod)
        {
            if (!isThisGuideOver)
            {
                MobileInput();
            }
            
        }
    }

    public void InitGuideCanvas(M_GuideInfo m_guideInfo,M_CollegeSkillIndex index)
    {
        this.index = index;
        this.m_guideInfo = m_guideInfo;
        int m_heroPos = m_guideInfo.HeroPos;
        Vector2 m_position = m_guideInfo.WindowPos;
        Vector2 m_scale = m_guideInfo.WindowScale;
        string m_text = m_guideInfo.GuideText;
         m_transform = transform;
        m_gamePlay = M_GamePlay.Instance;
        UnitScale = m_gamePlay.UnitScale;
        m_levelManager = LevelManager.Instance;

        m_activePart = m_transform.Find("Canvas_Active").Find("Scaler_NO");
        m_negertivePart = m_activePart.Find("Image_Active");
        RT_Active = m_negertivePart.GetComponent<RectTransform>();

        RT_Button = m_activePart.Find("Image_Button").GetComponent<RectTransform>();
        RT_Right = m_negertivePart.Find("Image_Right").GetComponent<RectTransform>();
        RT_Left = m_negertivePart.Find("Image_Left").GetComponent<RectTransform>();
        RT_Up = m_negertivePart.Find("Image_Up").GetComponent<RectTransform>();
        RT_Down = m_negertivePart.Find("Image_Down").GetComponent<RectTransform>();
        RT_Active_C = RT_Active.GetComponent<Image>().color;
        RT_Down_C = RT_Down.GetComponent<Image>().color;
        RT_Left_C = RT_Left.GetComponent<Image>().color;
        RT_Right_C = RT_Right.GetComponent<Image>().color;
        RT_Up_C = RT_Up.GetComponent<Image>().color;

        // Grid positions are shifted by 4 cells and scaled: (5, 6) at UnitScale 160 gives (160,
        // 320) before GamePosOffset. A y below -10 takes LevelManager's stored tool position
        // instead, with no offset.
        Vector2 WindowPosition = (m_position - Vector2.one * 4) * UnitScale;
        WindowPosition += M_Functions.GamePosOffset;
        if (m_position.y < -10)
        {
            WindowPosition = LevelManager.Instance.m_toolGuidePos;
        }
        Debug.Log(m_text);
        RT_Active.localPosition = WindowPosition;
        Vector2 WindowScale = m_scale * UnitScale;
        RT_Active.sizeDelta = WindowScale;
        // The masks cover a 2400 by 3600 area, so these are half extents.
        float MaxHeight = 1800;
        float MaxWidth = 1200;

        // Side masks fill the rest of their row: a window at x = 160 with width 320 leaves 1200 -
        // 160 - 160 = 880 on the right and 1200 + 160 - 160 = 1200 on the left, 2400 in all with
        // the window. The up and down masks span the full width and are shifted by -x because they
        // sit under the window.
        RT_Right.sizeDelta = new Vector2(MaxWidth - WindowPosition.x - WindowScale.x / 2, WindowScale.y);
        RT_Left.sizeDelta = new Vector2(MaxWidth + WindowPosition.x - WindowScale.x / 2, WindowScale.y);
        RT_Up.sizeDelta = new Vector2(MaxWidth * 2, MaxHeight - WindowPosition.y - WindowScale.y / 2);
        RT_Up.localPosition = new Vector2(-WindowPosition.x, WindowScale.y / 2);
        RT_Down.sizeDelta = new Vector2(MaxWidth * 2, MaxHeight + WindowPosition.y - WindowScale.y / 2);
        RT_Down.localPosition = new Vector2(-WindowPosition.x, -WindowScale.y / 2);
        RT_Button.localPosition = WindowPosition;
        // The clickable button is half a cell smaller than the window on each axis, e.g. 320
        // becomes 240 at UnitScale 160.
        RT_Button.sizeDelta = WindowScale - Vector2.one * UnitScale / 2;
        Debug.Log(m_text);
        m_Hero = m_activePart.Find("HeroUI");
        // A HeroPos past the last index uses the last anchor; anchor 0 is lowered another 100
        // units.
        m_heroPos = Mathf.Min(m_heroPos, HeroPoses.Length - 1);
        m_Hero.localPosition = HeroPoses[m_heroPos];
        if (m_heroPos == 0)
        {
            m_Hero.localPosition += Vector3.down * 100;
        }

        m_guideText = m_Hero.Find("GuideText");
        m_TextGuide = m_guideText.Find("Text").GetComponent<Text>();
        m_TextGuide.text = m_text;
        Debug.Log(m_text);

        // Runs for the object's lifetime, keeping the Spine hero's alpha in step with the canvas
        // group.
        StartCoroutine(coHeroColor());
        //指引方式
        if (m_guideInfo.FingerMod == 0)
        {
            m_Finger.SetActive(false);
        }
        else
        {
            m_fingerAnimation = m_Finger.transform.Find("Finger").GetComponent<SkeletonAnimation>();
            m_fingerAnimation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
            // Same grid conversion as the window. A y below -1 marks a UI-space position: x is
            // multiplied by the MeunCanvas scale and y divided by HeightRate, then multiplied by
            // 1536/2800, so -800 at HeightRate 0.5625 becomes about -780.
            Vector2 FingerStartPos = (m_guideInfo.FingerStartPos - Vector2.one * 4) * UnitScale;
            if (m_guideInfo.FingerStartPos.y < -1) //自行建造UI指引
            {//在iPad屏幕上要放大一点。因为16-3-25的游戏界面和IpadAir的放大尺寸等有差异。
                FingerStartPos = new Vector2(FingerStartPos.x * GameObject.Find("MeunCanvas")
                    .transform.localScale.x,
                   FingerStartPos.y / HeightRate * 1536 / 2800);
            }
            // GamePosOffset is added to board positions and to UI positions whose raw x is below
            // 7; UI positions with x of 7 or more are used as computed.
            if (m_guideInfo.FingerStartPos.y > -1 || m_guideInfo.FingerStartPos.x < 7)
            {
                FingerStartPos += M_Functions.GamePosOffset;
            }

            m_Finger.transform.localPosition = FingerStartPos;
        }

        ///开始的时候先关闭点击功能，等待动画结束。仅对长期蒙版有效
        MyDotweenAdd.FadeFrom(gameObject, 0, 0.5f, Ease.Linear);
        m_negertivePart.GetComponent<Image>().raycastTarget = false;
        // EndMod 0 and any unlisted value make the mask the click target, 1 makes only the button
        // clickable, and 2 leaves both off so LevelManager's swipe check ends the step.
        switch (m_guideInfo.EndMod)
        {
            case 0://点击蒙版终止
                addListener(m_negertivePart.gameObject);
                m_negertivePart.GetComponent<Image>().raycastTarget = true;
                RT_Button.GetComponent<Image>().raycastTarget = false;
                break;
            case 1://按Button终止
                RT_Button.GetComponent<Image>().raycastTarget = true;
                addListener(RT_Button.gameObject);
                int stageNumber = M_GameData.getMapLevel(false);
                // On these stages the button takes no clicks; Update polls MobileInput instead and
                // ends the step on a press and release inside the guide area.
                if (stageNumber == 7 || stageNumber == 10 || stageNumber == 16)
                {
                    RT_Button.GetComponent<Image>().raycastTarget = false;
                    isUIEndMod = true;
                }
                break;
            case 2://通过滑动终止("SwapEnd")
                m_levelManager.isSwapToStopGuide = true;
                break;
             
            default:
                addListener(m_negertivePart.gameObject);
                m_negertivePart.GetComponent<Image>().raycastTarget = true;
                RT_Button.GetComponent<Image>().raycastTarget = false;
                break;
        }
    }

    /// <summary>
    /// Waits two frames, shows the hero, and swaps its skeleton data for the listed skills; other
    /// skills keep the current asset. The Spine hero renders as a mesh, not as UI, so the loop
    /// copies the CanvasGroup alpha into it every frame.
    /// </summary>
    private IEnumerator coHeroColor()
    {
        yield return null;
        var canvasGrp = GetComponent<CanvasGroup>();
        yield return null;
        _heroRender.gameObject.SetActive(true);
        switch (index)
        {
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                break;
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                break;
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_Y;
                break;
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_R;
                break;
        }
        _HeroAnim.ClearState();
        _HeroAnim.Initialize(true);
        while (true)
        {
            _HeroAnim.Skeleton.a = canvasGrp.alpha;
            yield return null;
        }
    }

    #region  动画
    /// <summary>
    /// Chains finger animations on completion: after SZ_HD_RC it either moves the finger (FingerMod
    /// 2) or plays SZ_HD_TC; after SZ_HD_TC it snaps back to the start and plays SZ_HD_RC, so the
    /// hint repeats until the finger is hidden.
    /// </summary>
    private void state_End(TrackEntry trackEntry)
    {
        string m_enterName = trackEntry.ToString();
        if (m_enterName == "SZ_HD_RC")
        {
            if (m_guideInfo.FingerMod == 2)
            {
                StartCoroutine(FingerMove());
            }
            else
            {
                m_fingerAnimation.state.SetAnimation(0, "SZ_HD_TC", false);
            }
        }
        else if (m_enterName == "SZ_HD_TC")
        {
            // Recomputes the start position by the same rules as InitGuideCanvas, so each repeat
            // begins at the same spot after a move.
            Vector2 FingerStartPos = (m_guideInfo.FingerStartPos - Vector2.one * 4) * UnitScale;
            if (m_guideInfo.FingerStartPos.y < -1) //自行建造UI指引
            {//在iPad屏幕上要放大一点。因为16-3-25的游戏界面和IpadAir的放大尺寸等有差异。
                FingerStartPos = new Vector2(FingerStartPos.x * GameObject.Find("MeunCanvas")
                    .transform.localScale.x,
                    FingerStartPos.y / HeightRate * 1536 / 2800);
            }
            if (m_guideInfo.FingerStartPos.y > -1 || m_guideInfo.FingerStartPos.x < 7)
            {
                FingerStartPos += M_Functions.GamePosOffset;
            }

            m_Finger.transform.localPosition = FingerStartPos;
            m_fingerAnimation.state.SetAnimation(0, "SZ_HD_RC", false);
        }
    }

    IEnumerator FingerMove()
    {

        // The move takes 0.4 seconds per grid unit: from (2, 3) to (2, 6) takes 3 * 0.4 = 1.2
        // seconds, and the coroutine waits that long before the closing animation.
        float time = (m_guideInfo.FingerStopPos - m_guideInfo.FingerStartPos).magnitude * 0.4f;
        m_fingerAnimation.state.SetAnimation(0, "SZ_HD_XH", true);

        Vector2 m_fingerPos = (m_guideInfo.FingerStopPos - Vector2.one * 4) * UnitScale;
        if (m_guideInfo.FingerStopPos.y < -1) //自行建造UI指引
        {
            m_fingerPos = new Vector2(m_fingerPos.x * GameObject.Find("MeunCanvas")
                .transform.localScale.x,
                   m_fingerPos.y / HeightRate * 1536 / 2800);
        }
        // The test reads FingerStartPos, so the end point gets GamePosOffset exactly when the
        // start point does.
        if (m_guideInfo.FingerStartPos.y > -1 || m_guideInfo.FingerStartPos.x < 7)
        {
            m_fingerPos += M_Functions.GamePosOffset;
        }

        m_Finger.transform.DOLocalMove(m_fingerPos, time);
        yield return new WaitForSeconds(time);
        m_fingerAnimation.state.SetAnimation(0, "SZ_HD_TC", false);
    }
    #endregion
    public void EndGuide()
    {
        // Marks the current map level's guide as finished, then fades over 0.8 seconds while
        // waitToDestroy removes the object after the same delay.
        int m_Lv = M_GameData.getMapLevel(false);
        M_GameData.guideEnd(m_Lv);

 
        MyDotweenAdd.FadeTo(gameObject, 0, 0.8f, Ease.Linear, null);
        StartCoroutine(waitToDestroy());
            // A visible finger is hidden when a closing animation completes: SZ_HD_TC is started
            // unless it is already playing, in which case the next completion hides it.
            if (m_fingerAnimation != null && m_fingerAnimation.gameObject.activeInHierarchy)
            {
                if (m_fingerAnimation.AnimationName != "SZ_HD_TC")
                {
                    m_fingerAnimation.state.SetAnimation(0, "SZ_HD_TC", false).Complete += delegate
                     {
                         m_fingerAnimation.gameObject.SetActive(false);
                     };
                 }
                else
                {
                    m_fingerAnimation.state.Complete += delegate
                      {
                          m_fingerAnimation.gameObject.SetActive(false);
                      };
                }

            }
        }
    

    IEnumerator waitToDestroy()
    {
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick =
            new EventTriggerListener.VoidDelegate(OnButtonClick);
    }

    /// <summary>
    /// With EndMod 0 any click on a listened object ends the step; with EndMod 1 only the button
    /// does. isThisGuideOver lets GuideOver run once.
    /// </summary>
    void OnButtonClick(GameObject go)
    {
        if (isThisGuideOver)
            return;
        if (m_guideInfo.EndMod == 0)
        {
            isThisGuideOver = true;
            m_levelManager.GuideOver();
        }
        else if (m_guideInfo.EndMod == 1 && go == RT_Button.gameObject)
        {
            isThisGuideOver = true;
            m_levelManager.GuideOver();
        }

    }

    /// <summary>
    /// Converts press and release to world points and asks LevelManager whether each lies in the
    /// guide area; only when both do is the step ended, so a drag into or out of the area does
    /// nothing.
    /// </summary>
    void MobileInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_PosStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            isClickReady = m_levelManager.CheckGuidePos(m_PosStart, false);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            m_PosEnd = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (isClickReady && m_levelManager.CheckGuidePos(m_PosEnd, false) == true)
            {
                isThisGuideOver = true;
                m_levelManager.GuideOver();
            }
        }
    }
}
