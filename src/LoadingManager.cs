/*
 * Drives a loading overlay between scenes with a Spine animation. startLoading records which
 * screen asked for the load, stores a guide index, plays the intro track RC, scales the current
 * map or level view, fades the loading text and images in and starts the dot animation. When RC
 * completes, a delayed action starts the looping XH track and calls the matching manager's
 * scene-loading method. endLoading plays the outro TC, scales the view back and fades everything
 * out. The overlay destroys itself when TC completes. Calls to the Android helper hide or show ad
 * icons, banners and native ads around the transition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using Spine.Unity;

public class LoadingManager : MonoBehaviour {

    int dotCount = 0;
    SkeletonAnimation m_animation;
    Text m_LoadingGuideText;

    [SerializeField]
    Text m_LoadText;
    [SerializeField]
    Image _imgLoading;
    [SerializeField]
    Image _imgLoadingShadow;


    Color m_color_GuideText;
    Color m_color;

    string text_loading = "Loading";
    string text_dot = "   ";
    string text_progress =string.Empty;

    /// <summary>
    /// Set by startLoading and read only when the intro track finishes, to choose which manager
    /// loads the next scene.
    /// </summary>
    M_LoadingSence m_loadingSence;
    /// <summary>
    /// Callers must assign the manager that matches the scene passed to startLoading. Only that one
    /// is dereferenced when the intro ends.
    /// </summary>
    [HideInInspector]
    public PopupManager m_popupManager;
    [HideInInspector]
    public PopupManager_Victory m_popupManager_Victory;
    [HideInInspector]
    public PopupManager_Fail m_popupManager_Fail;
    [HideInInspector]
    public TilteManager m_titleManager;
    [HideInInspector]
    public ExitLevelManager m_exitLevelManager;
    [HideInInspector]
    public MapsManager m_mapsManager;
    [HideInInspector]
    public ActivityManage m_activityManager;
    /// <summary>
    /// Passed on to the fail and victory-replay loads. Only the three-argument startLoading sets
    /// it, so the two-argument overload leaves any earlier value in place.
    /// </summary>
    bool loadingArgument = false;

    string m_text = string.Empty;
    float OutTime = 0.2f;
    float changeTime = 0.3f;

    /// <summary>
    /// Seconds to wait after RC completes before the scene load is triggered.
    /// </summary>
    [SerializeField]
    float _stayTime = 1f;
    /// <summary>
    /// Seconds between steps of the dot animation in coAniText.
    /// </summary>
    [SerializeField]
    float _texAniInv=0.25f;
    // Use this for initialization
    void Start ()
    {
        // Subscribes state_End to every completed track entry, so it sees both the intro and the
        // outro finishing.
        m_animation = transform.Find("Scaler").Find("Loading").GetComponent<SkeletonAnimation>();
        m_animation.state.Complete += state_End;
        // Replaces any serialized reference with the child named Text_Loading.
        m_LoadText = transform.Find("Scaler").Find("Text_Loading").GetComponent<Text>();
        m_LoadText.text = LanguageManager.GetInstance().GetGameText(LanguageText.PleaseWait);
        Common_Expand.SetFont(m_LoadText);

        // The hard-level skin takes precedence. Otherwise the Chinese skin is used only for that
        // language, and every other case keeps the default skin.
        if (M_Functions.isHardLevel)
        {
            m_animation.skeleton.SetSkin("hard");
        }
        else
        {
            if (M_Functions.m_GameLanguage == LanguageIndex.Chinese)
            {
                m_animation.skeleton.SetSkin("ZW");
            }
        }
    }

    /// <summary>
    /// Finds the Spine component lazily, so startLoading and endLoading work even if they run
    /// before Start has cached it.
    /// </summary>
    SkeletonAnimation skeletonAni
    {
        get
        {
            if (m_animation == null)
            {            
                m_animation = transform.Find("Scaler").Find("Loading").GetComponent<SkeletonAnimation>();
            }

            return m_animation;
        }
    }

    /// <summary>
    /// Tells the intro and outro apart by the track entry's string form, which Spine-Unity gives as
    /// the animation name. Completions of XH and any other animation are ignored.
    /// </summary>
    void state_End(Spine.TrackEntry trackEntry)
    {

        string strEventName = trackEntry.ToString();
        if (strEventName == "RC")///Startani end
        {
            
            // The looping XH goes on track 1, above track 0 where RC played.
            System.Action action = () =>
            {

                m_animation.state.SetAnimation(1, "XH", true);
                
                // Map and activity loads clear challenge mode first. The victory load always
                // passes false, while the fail and replay loads pass loadingArgument.
                switch (m_loadingSence)
                {
                    case M_LoadingSence.LoadingFromMap:
                        M_GameData.isChallengeMod = false;
                        m_popupManager.LoadLevelScene();
                        break;
                    case M_LoadingSence.LoadingFromActivity:
                        M_GameData.isChallengeMod = false;
                        m_activityManager.LoadLevelScene();
                        break;
                    case M_LoadingSence.LoadingFromVictory:
                        m_popupManager_Victory.LoadLevelScene(false);
                        break;
                    case M_LoadingSence.LoadingFromFail:
                        m_popupManager_Fail.LoadLevelScene(loadingArgument);
                        break;
                    case M_LoadingSence.LoadingTitle:
                        m_titleManager.LoadLevelScene();
                        break;
                    case M_LoadingSence.LoadingExitLevel:
                        m_exitLevelManager.LoadLevelScene();
                        break;
                    case M_LoadingSence.LoadingFromVictory_Replay:
                        m_popupManager_Victory.LoadLevelScene(loadingArgument);
                        break;
                    case M_LoadingSence.LoadingNextMap:
                        m_mapsManager.LoadNewScene();
                        break;
                    default:
                        break;
                }
            };
            // Deferring the load by _stayTime keeps the finished intro on screen before the scene
            // work begins.
            Common_Expand.delayCall(this, action, _stayTime);

        }
        else if (strEventName == "TC")//Endani end
        {
            // The outro has finished, so the overlay removes its whole GameObject.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Text alpha is forced to 0 first so the fade-in starts from invisible. The view is scaled
    /// over the RC duration capped at one second. For example, a 1.4 s track scales over 1 s and a
    /// 0.6 s track over 0.6 s.
    /// </summary>
    public void startLoading(M_LoadingSence m_sence, int m_collegeSkillIndex)
    {
        m_loadingSence = m_sence;
        m_color = m_LoadText.color;
        m_color.a = 0f;
        m_LoadText.color = m_color;
        changeTime = 0.3f;
        ChangeSkinAndText(m_collegeSkillIndex);
        float Duration = Common_Expand.getDuration(skeletonAni.state, "RC");
        // A map manager instance takes priority, and only map scenes hide the ad icon and banner.
        // LevelManager is used only when there is no map instance, and nothing is scaled if both
        // are null.
        if (MapsManager._inst != null)
        {
            MapsManager._inst.glbScaleAni(1f, Vals.Inst._changeSceneAniScale,(Duration>1)?1:Duration);
            Glb<Aux_UnityAndroid>.Inst.showAdIcon(false);
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false);
        }
        else if (LevelManager.Instance != null)
        {
            LevelManager.Instance.glbScaleAni(1f, 0.7f,(Duration > 1) ? 1 : Duration);
        }

        // Both coroutines run on this component. coAniText loops until the object is destroyed.
        StartCoroutine(coFadeImgAndText(0, 1, Duration));
        StartCoroutine(coAniText());

        if (M_GameData.GetIsPlayAds()) Glb<Aux_UnityAndroid>.Inst.showAdNative(-1, -1, -1, -1);

    }
    
    /// <summary>
    /// Performs the same steps as the two-argument overload, but first stores TorF for the fail or
    /// replay load.
    /// </summary>
    public void startLoading(M_LoadingSence m_sence, bool TorF, int m_collegeSkillIndex)
    {
        loadingArgument = TorF;
        m_loadingSence = m_sence;
        m_color = m_LoadText.color;
        m_color.a = 0f;
        m_LoadText.color = m_color;
        changeTime = 0.3f;
        ChangeSkinAndText(m_collegeSkillIndex);
        float Duration = Common_Expand.getDuration(skeletonAni.state, "RC");
        if (MapsManager._inst != null)
        {
            MapsManager._inst.glbScaleAni(1f, Vals.Inst._changeSceneAniScale, (Duration > 1) ? 1 : Duration);
            Glb<Aux_UnityAndroid>.Inst.showAdIcon(false);
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false);
        }
        else if (LevelManager.Instance != null)
        {
            LevelManager.Instance.glbScaleAni(1f, 0.7f, (Duration > 1) ? 1 : Duration);
        }

        StartCoroutine(coFadeImgAndText(0, 1, Duration));
        StartCoroutine(coAniText());

        if (M_GameData.GetIsPlayAds()) Glb<Aux_UnityAndroid>.Inst.showAdNative(-1, -1, -1, -1);
    }

    /// <summary>
    /// Saves the index so endLoading can read it back through GetLoadingIndex. Indices outside 0 to
    /// 11 take the default text and are stored as 100. For example, index 5 stores 5 and index 12
    /// stores 100.
    /// </summary>
    void ChangeSkinAndText(int m_collegeSkillIndex)
    {
        M_GameData.SetLoadingIndex(m_collegeSkillIndex);

        m_animation = transform.Find("Scaler").Find("Loading").GetComponent<SkeletonAnimation>();
        m_LoadingGuideText = transform.Find("Scaler").Find("Text_Guide").GetComponent<Text>();

        switch (m_collegeSkillIndex)
        {
            case 0:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;
                break;
            case 1:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
                break;
            case 2:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
                break;
            case 3:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
                break;
            case 4:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
                break;
            case 5:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
                break;
            case 6:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
                break;
            case 7:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
                break;
            case 8:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
                break;
            case 9:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
                break;
            case 10:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
                break;
            case 11:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
                break;

            default:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
                M_GameData.SetLoadingIndex(100);
                break;
        }
        m_LoadingGuideText.text = string.Empty;

        // The guide label's alpha copies m_color.a, which both startLoading overloads set to 0
        // just before this call, so the label starts hidden.
        m_color_GuideText = m_LoadingGuideText.color;
        m_color_GuideText.a = m_color.a;
        m_LoadingGuideText.color = m_color_GuideText;

        // The intro plays once on track 0, and its completion is what triggers the load in
        // state_End.
        m_animation.state.SetAnimation(0, "RC", false);
        
    }
    
    public void endLoading()
    {
        PoolMaster.GetInstance().PoolClear();
        SkeletonAnimation m_animation = transform.Find("Scaler").Find("Loading").GetComponent<SkeletonAnimation>();
        m_LoadingGuideText = transform.Find("Scaler").Find("Text_Guide").GetComponent<Text>();

        switch (M_GameData.GetLoadingIndex())
        {
            case 0:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;
                break;
            case 1:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
                break;
            case 2:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
                break;
            case 3:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
                break;
            case 4:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
                break;
            case 5:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
                break;
            case 6:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
                break;
            case 7:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
                break;
            case 8:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
                break;
            case 9:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
                break;
            case 10:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
                break;
            case 11:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
                break;

            default:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
                break;
        }
        m_LoadingGuideText.text = string.Empty;
        // Returning the slots to their setup pose before TC clears attachment and color changes
        // left by earlier tracks.
        skeletonAni.skeleton.SetSlotsToSetupPose();

        skeletonAni.state.SetAnimation(0, "TC", false);
        m_color_GuideText = m_LoadingGuideText.color;
        float Duration = Common_Expand.getDuration(skeletonAni.state, "TC");
        if (MapsManager._inst != null)
        {
            // Map scenes scale back from the transition scale to 1 and show the ad icon at the
            // rectangle stored in Vals. Level scenes scale from 0.7 to 1 and stop the background
            // music instead.
            MapsManager._inst.glbScaleAni(Vals.Inst._changeSceneAniScale, 1f, (Duration > 1) ? 1 : Duration);
            var m_iconRect=Vals.Inst._adIconRect;
            Glb<Aux_UnityAndroid>.Inst.showAdIcon(true, (int)m_iconRect.width, (int)m_iconRect.height, (int)m_iconRect.x, (int)m_iconRect.y);
        }
        else if (LevelManager.Instance != null)
        {
            LevelManager.Instance.glbScaleAni(0.7f,1f, (Duration > 1) ? 1 : Duration);
            Glb<CommonCode.SndMgr>.Inst.stopBgm(false);
        }

        // Fades out over the TC duration. The object is destroyed later, from state_End, when TC
        // completes.
        StartCoroutine(coFadeImgAndText(1f, 0f, Duration));

        Common_Expand.gc();
        Glb<Aux_UnityAndroid>.Inst.hideAdNative();
    }

    /// <summary>
    /// Fades the loading text and both images linearly from 'from' to 'to' over 'time' seconds,
    /// then snaps to 'to' to remove the last frame's overshoot. For example, fading 0 to 1 over 0.5
    /// s at 60 fps adds about 0.033 per frame for 30 frames. With a time of 0 the loop is skipped
    /// and only the final snap applies.
    /// </summary>
    IEnumerator coFadeImgAndText(float from,float to,float time)
    {

        Common_Expand.setAlpha(m_LoadText, from);
        Common_Expand.setAlpha(_imgLoading, from);
        Common_Expand.setAlpha(_imgLoadingShadow, from);
        float dis = to - from;
        float speed = dis / time;
        while (time > 0)
        {
            from += speed * Time.deltaTime;
            time -= Time.deltaTime;
            Common_Expand.setAlpha(m_LoadText, from);
            Common_Expand.setAlpha(_imgLoading, from);
            Common_Expand.setAlpha(_imgLoadingShadow, from);
            yield return null;
        }
        Common_Expand.setAlpha(m_LoadText, to);
        Common_Expand.setAlpha(_imgLoading, to);
        Common_Expand.setAlpha(_imgLoadingShadow, to);

    }

    /// <summary>
    /// Every _texAniInv seconds the label cycles through the base text plus 0, 1, 2 and 3 extra
    /// dots, then starts over. The base already ends in four dots.
    /// </summary>
    IEnumerator coAniText()
    {
        string oriText = LanguageManager.GetInstance().GetGameText(LanguageText.PleaseWait) +"....";
        int dotNum = 0;

        while (true)
        {
            yield return new WaitForSeconds(_texAniInv);
            if (dotNum > 0)
            {
                StringBuilder dot = new StringBuilder();
                dot.Append(oriText);
                for (int i = 0; i < dotNum; i++)
                {
                    dot.Append('.');
                }
                m_LoadText.text = dot.ToString();
            }
            else
            {
                m_LoadText.text = oriText;
            }
            dotNum++;
            if (dotNum > 3)
            {
                dotNum = 0;
            }
        }
    }
}
