/*
 * Shows a one-off tutorial overlay: a hero figure is placed at one of four fixed positions chosen
 * by the guide info, its text is set, and the overlay fades in. InitGuideCanvas must be called
 * after Awake to look up the child transforms and start the hero coroutine. The coroutine keeps
 * the Spine hero's alpha in step with the overlay's CanvasGroup, so the mesh fades with the UI.
 * The first mouse release after that fades everything out, runs the close callback and destroys
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using DG.Tweening;

/// <summary>
/// 新手介紹
/// </summary>
public partial class GuideManager_Map : MonoBehaviour
{
    /// <summary>
    /// HeroUI 固定走這些位置
    /// </summary>
    [SerializeField]
    private Vector2[] HeroPoses = new Vector2[]
    {
        new Vector2(0,-800),
        new Vector2(600,-600),
        new Vector2(-500,600),
        new Vector2(550,650),
    };
    private Transform m_transform;
    private Transform m_activePart;    // 啟動的部分
    private Transform m_negertivePart; // 未啟動的部分
    private Transform m_guideText;
    private Transform m_Hero;
    [SerializeField]
    private MeshRenderer _heroRender;
    private float UnitScale = 160;     // 長度單位換算
    private float HeightRate = 1; // 畫面高度與寬度比 
    private Text m_TextGuide;
    private bool isUIEndMod;
    private bool isMoveOut;
    private bool isMoveIn;
    private M_GuideInfo m_guideInfo;
    private bool isThisGuideOver;
}

public partial class GuideManager_Map : MonoBehaviour
{
    private void Awake()
    {
        Common_Expand.SetFont(this);
        _heroRender.gameObject.SetActive(false);
        // Width over height, capped at 0.62: a 1080x1920 portrait screen gives 0.5625 and is kept,
        // while 1920x1080 gives 1.78 and becomes 0.62.
        HeightRate = 1.0f * Screen.width / Screen.height;
        if (HeightRate > 0.62f) HeightRate = 0.62f;
    }
    private System.Action _onCloseCall;
    public void InitGuideCanvas(M_GuideInfo m_guideInfo, System.Action onCloseCall)
    {
        _onCloseCall = onCloseCall;
        this.m_guideInfo = m_guideInfo;
        int HeroPos = m_guideInfo.HeroPos;
        Vector2 WindowPos = m_guideInfo.WindowPos;
        Vector2 WindowScale = m_guideInfo.WindowScale;
        string GuideText = m_guideInfo.GuideText;
        m_transform = transform;
        m_activePart = m_transform.Find("Canvas_Active").Find("Scaler_NO");
        Vector2 windowScale = WindowScale * UnitScale;
        m_Hero = m_activePart.Find("HeroUI");
        // Indexes past the table fall back to the last entry, e.g. 7 becomes 3, giving (550,650).
        HeroPos = Mathf.Min(HeroPos, HeroPoses.Length-1);
        m_Hero.localPosition = HeroPoses[HeroPos];
        // Slot 0 gets an extra downward shift, ending at (0,-900).
        if (HeroPos == 0) m_Hero.localPosition += Vector3.down * 100;
        m_guideText = m_Hero.Find("GuideText");
        m_TextGuide = m_guideText.Find("Text").GetComponent<Text>();
        m_TextGuide.text = GuideText;
        StartCoroutine(coHeroColor());
        MyDotweenAdd.FadeFrom(gameObject, 0f, 0.5f, Ease.Linear);
    }

    private IEnumerator coHeroColor()
    {
        // Each yield waits one frame, so the hero renderer stays hidden for two frames after
        // initialisation.
        yield return null;
        CanvasGroup canvasGrp = GetComponent<CanvasGroup>();
        yield return null;
        _heroRender.gameObject.SetActive(true);
        _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_R;
        _HeroAnim.ClearState();
        _HeroAnim.Initialize(true);
        // Runs for the object's whole lifetime; the Spine mesh is a MeshRenderer, not a UI
        // graphic, so the CanvasGroup fade does not reach it without this copy.
        while(true)
        {
            _HeroAnim.Skeleton.a = canvasGrp.alpha;
            yield return null;
        }
    }
    [SerializeField]
    private SkeletonAnimation _HeroAnim;
}

public partial class GuideManager_Map
{
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
        }
        else if (Input.GetMouseButtonUp(0) && !isMoveOut)
        {
            // Set before the fade starts, so releases during the 0.5 s fade-out cannot start a
            // second fade or call the callback twice.
            isMoveOut = true;
            MyDotweenAdd.FadeTo(gameObject, 0f, 0.5f, Ease.Linear, ()=> 
            {
            // The callback runs before Destroy, while this object still exists.
            if (_onCloseCall != null)
                    _onCloseCall();
            Destroy(gameObject); });
        }
    }
}
