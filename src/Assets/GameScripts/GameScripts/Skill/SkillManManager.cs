/*
 * Drives the left-side skill character: a collection counter and fill bar in the UI, plus a Spine
 * skeleton whose animation state follows collection progress and skill launch. InitSkill must run
 * first; it picks skeleton data and sprites from the skill index, rebuilds the skeleton, wires the
 * Complete and Event handlers and starts the entry animation after a delay. AddCollegeCollection
 * updates the count, redraws the bar through RefreshCollections and, while a looping animation
 * plays, steps the skeleton into a transition; state_Complete then picks the next animation from
 * m_FinalFills and LevelManager's launch flag. The QQ animation event is what actually fires the
 * skill, and ManWinRC or ManLoseRC set isEnd so later collection and launch calls are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;

/// <summary>
/// 左侧技能人管理类，只包括UI显示和技能动画
/// </summary>
public class SkillManManager : MonoBehaviour
{
    [SerializeField, Tooltip("收集进度")] private Text Text_CollectCount;
    [SerializeField, Tooltip("蓝色进度条")] private Image Image_CollectBar;
    [SerializeField, Tooltip("灰色图标")] private Image Image_CollectOrig;
    [SerializeField, Tooltip("彩色图标")] private Image Image_CollectFinal;
    [SerializeField, Tooltip("进度条")] private Image Image_CollectFill;

    /// <summary>
    /// Collected and required counts; the need is overwritten from the skill in InitSkill, and the
    /// collected count is clamped to it in both AddCollegeCollection and RefreshCollections.
    /// </summary>
    private int m_CollectCountHave = 0;
    private int m_CollectCountNeed = 12;
    /// <summary>
    /// The bar fill is _MinFillAmount + _FillChanges * have / need, capped at _MaxFillAmount; with
    /// the defaults 0 and 1 this is simply the collected ratio.
    /// </summary>
    private float _MaxFillAmount = 1;//最大填充比例（实际）
    private float _MinFillAmount = 0;//最小填充比例（实际）
    private float _FillChanges = 1;//填充改变值
    private float m_CurrentFills = 0;//当前填充比例（实际）
    /// <summary>
    /// Target fill last sent to the bar; the animation handlers compare it with _ChangeFillAmount
    /// to decide whether the character goes to TZ.
    /// </summary>
    private float m_FinalFills = 0;//最终填充比例（实际）
    /// <summary>
    /// With need 12 and the default range, 8 collected gives 0.667 and crosses this threshold,
    /// while 7 gives 0.583 and does not.
    /// </summary>
    private float _ChangeFillAmount = 0.65f;//可发动技能替换图片的填充比例
    private LevelManager m_levelManager;
    M_CollegeSkill m_skill = new M_CollegeSkill();

    /// <summary>
    /// Used in pairs of gray and colored icons: 0/1 for skills 0 and 1, 2/3 for skill 3, 4/5 for
    /// skill 12; the bar list is indexed 0, 1, 2 the same way.
    /// </summary>
    [SerializeField, Tooltip("技能UI图标列表")] private Sprite[] m_iconList = new Sprite[6];
    [SerializeField, Tooltip("技能条列表，1普通，2第二排，3斜着")] private Sprite[] m_barList = new Sprite[3];

    /*Spine动画和相关参数*/
    [SerializeField] private SkeletonAnimation m_Anim_SkillMan;
    /// <summary>
    /// Tweened onto this object in StartLaunchSkill and returned to white in EndLaunchSkill.
    /// </summary>
    private Color LaunchSkillColor = new Color(201f / 255, 209f / 255, 220f / 255);//发绿光时的颜色
    [SerializeField, Tooltip("动画滚动区域")] private Transform m_scaler;
    /// <summary>
    /// Set once the character has been sent to TZ; StartLaunchSkill uses it to choose between
    /// entering TZ and going straight to CF.
    /// </summary>
    private bool isFilling = false;
    /// <summary>
    /// Set by the win and lose endings; AddCollegeCollection and StartLaunchSkill return early once
    /// it is true.
    /// </summary>
    private bool isEnd = false;
    /*--------------------------------*/

    /// <summary>
    /// 初始化技能，界面显示和技能动画
    /// </summary>
    /// <param name="skill"></param>
    public void InitSkill(M_CollegeSkill skill)
    {
        // Cached here because every handler below reads LevelManager's launch flag through this
        // field.
        m_levelManager = LevelManager.Instance;
        m_skill = skill;

        m_CollectCountNeed = m_skill.NeedCount;
        // Publishes the character's world position to LevelManager as m_CollegeCollectionPos.
        m_levelManager.m_CollegeCollectionPos = m_Anim_SkillMan.transform.position;
        // Skills 0 and 1 share the same skeleton data and sprites; any other index is only logged
        // and keeps whatever assets were assigned before.
        switch (m_skill.Index)
        {
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                m_Anim_SkillMan.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                Image_CollectOrig.sprite = m_iconList[0];
                Image_CollectFinal.sprite = m_iconList[1];
                Image_CollectBar.sprite = m_barList[0];
                break;
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                m_Anim_SkillMan.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                Image_CollectOrig.sprite = m_iconList[0];
                Image_CollectFinal.sprite = m_iconList[1];
                Image_CollectBar.sprite = m_barList[0];
                break;
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                m_Anim_SkillMan.skeletonDataAsset = Vals.Inst._skillManData.Data_Y;
                Image_CollectOrig.sprite = m_iconList[2];
                Image_CollectFinal.sprite = m_iconList[3];
                Image_CollectBar.sprite = m_barList[1];
                break;
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                m_Anim_SkillMan.skeletonDataAsset = Vals.Inst._skillManData.Data_R;
                Image_CollectOrig.sprite = m_iconList[4];
                Image_CollectFinal.sprite = m_iconList[5];
                Image_CollectBar.sprite = m_barList[2];
                break;
            default:
                Debug.LogError("无效学院技能，请检查配置！");
                break;
        }

        // Clearing and reinitialising applies the newly assigned data asset, and the handlers are
        // attached only afterwards so they bind to the rebuilt animation state.
        m_Anim_SkillMan.ClearState();
        m_Anim_SkillMan.Initialize(true);
        Image_CollectOrig.SetNativeSize();
        Image_CollectFinal.SetNativeSize();
        RefreshCollections();

        m_Anim_SkillMan.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(state_Event);
        m_Anim_SkillMan.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_Complete);

        // Time scale 0 freezes the skeleton until the delayed call, which after 3.2 s plays RC
        // once, queues looping XH, restores speed and plays the show voice, whose clip is picked
        // by offsetting it with the skill index.
        m_Anim_SkillMan.state.TimeScale = 0;
        Common_Expand.delayCall(this, () =>
        {
            m_Anim_SkillMan.state.SetAnimation(0, "RC", false);
            m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);
            m_Anim_SkillMan.state.TimeScale = 1;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Skill_Show + (int)m_skill.Index);
        }, 3.2f);


        // The width/height ratio is clamped to 0.56–0.62, and the scaler gets (1080/1920) / ratio;
        // a 1080x1920 screen gives 0.5625 and scale 1.0, while a 0.75 screen clamps to 0.62 and
        // gives about 0.907.
        float m_NowScreenProportion = 1f * Screen.width / Screen.height;
        if (m_NowScreenProportion > 0.62f) m_NowScreenProportion = 0.62f;
        if (m_NowScreenProportion < 0.56) m_NowScreenProportion = 0.56f;
        m_scaler.localScale = Vector2.one / m_NowScreenProportion * 1080 / 1920;
    }

    /// <summary>
    /// 技能动作循环
    /// </summary>
    /// <param name="trackEntry"></param>
    private void state_Complete(TrackEntry trackEntry)
    {
        // Dispatches on the finished entry's animation name, which is what Spine's
        // TrackEntry.ToString returns.
        switch (trackEntry.ToString())
        {
            case "TZ"://切换到下个（可能是XH，也可能是CF）

                // During a launch, TZ moves on to CF and the launch voice, guarded by the
                // voiceLaunchSkill time lock with a 0.5 s window that the other launch paths
                // share; otherwise the character idles in looping TZ_XH.
                if (m_levelManager.isCollegeSkillLaunching)//在学院技能盒子爆炸发动中
                {
                    m_Anim_SkillMan.state.SetAnimation(0, "CF", false);//保持发光状态直到爆炸结束
                    if (!Common_Expand.isTimeLock("voiceLaunchSkill",0.5f))
                    {
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Skill_Launch + (int)m_skill.Index);
                    }
                }
                else
                {
                    m_Anim_SkillMan.state.SetAnimation(0, "TZ_XH", true);//进入闪光TZ，且进度完成也不发光
                }
                break;
            // CF repeats while the launch flag stays on; after it, a fill above the threshold
            // returns to TZ with isFilling set, and a lower fill clears isFilling and queues the
            // XH loop.
            case "CF":
                if (m_levelManager.isCollegeSkillLaunching)//在学院技能发动中
                {
                    Debug.Log("技能触发：" + m_Anim_SkillMan.state.GetCurrent(0).ToString() + "@" + Time.time);
                    m_Anim_SkillMan.state.SetAnimation(0, "CF", false);//保持发光状态直到爆炸结束
                }
                else if (m_FinalFills > _ChangeFillAmount)//进度完成也不发光
                {
                    isFilling = true;
                    m_Anim_SkillMan.state.SetAnimation(0, "TZ", false);//切换到TZ结束状态
                }
                else
                {
                    isFilling = false;
                    m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);//回到循环状态
                }
                break;
            // XH_SJ is started from XH by AddCollegeCollection; when it ends the character goes to
            // TZ if a launch is on or the fill is past the threshold, otherwise back to XH.
            case "XH_SJ":
                if (m_levelManager.isCollegeSkillLaunching || m_FinalFills > _ChangeFillAmount)
                {
                    isFilling = true;
                    m_Anim_SkillMan.state.SetAnimation(0, "TZ", false);//切换到TZ结束状态
                }
                else
                {
                    m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);//回到循环状态
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 技能动作中动画事件发生
    /// </summary>
    /// <param name="trackEntry"></param>
    /// <param name="e"></param>
    private void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // QQ is an event keyed inside an animation, so the head UI launch, LevelManager's skill
        // launch and the fly sound all happen at that frame of the animation rather than when an
        // animation is set.
        switch (e.ToString())
        {
            case "QQ":
                m_levelManager.m_UIHeadManager.LaunchSkill();
                m_levelManager.DoLaunchCollegeSkill();
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Skill_fly);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 刷新收集进度UI
    /// </summary>
    private void RefreshCollections()
    {
        if (m_CollectCountHave > m_CollectCountNeed)
        {
            m_CollectCountHave = m_CollectCountNeed;
        }
        Text_CollectCount.text = m_CollectCountHave + "/" + m_CollectCountNeed;

        // _FillChanges is a float, so the division is done in floating point; for example 5 of 12
        // gives 0.417.
        m_FinalFills = _MinFillAmount + _FillChanges * m_CollectCountHave / m_CollectCountNeed;
        if (m_FinalFills > _MaxFillAmount)
        {
            m_FinalFills = _MaxFillAmount;
        }
        // The bar eases to the new fill over 0.75 s instead of jumping.
        Image_CollectFill.DOFillAmount(m_FinalFills, 0.75f);
    }

    /// <summary>
    /// 收集收集品（刷新ui和技能动作）
    /// </summary>
    /// <param name="n"></param>
    public void AddCollegeCollection(int n)
    {
        if (isEnd)
        { return; }
        m_CollectCountHave += n;
        if (m_CollectCountHave > m_CollectCountNeed)
        {
            m_CollectCountHave = m_CollectCountNeed;
        }
        // If the count is still short of the need while LevelManager flags a launch, the flag is
        // cleared, which the handlers then see as the launch being cancelled.
        if (m_levelManager.isCollegeSkillLaunching && m_CollectCountHave < m_CollectCountNeed)
        {
            m_levelManager.isCollegeSkillLaunching = false;//中途取消发动
        }

        // Only looping states accept a progress transition: XH steps to XH_SJ, which
        // state_Complete handles, and TZ_XH steps to TZ_SJ with a one-off Complete handler that
        // either fires CF with the launch voice or returns to TZ_XH.
        if (m_Anim_SkillMan.state.GetCurrent(0).loop)//可接受技能进度改变
        {
            switch (m_Anim_SkillMan.state.GetCurrent(0).ToString())
            {
                case "XH":
                    m_Anim_SkillMan.state.SetAnimation(0, "XH_SJ", false);
                    break;
                case "TZ_XH":
                    m_Anim_SkillMan.state.SetAnimation(0, "TZ_SJ", false).Complete += delegate (TrackEntry t)//发动过渡
                    {
                        if (m_levelManager.isCollegeSkillLaunching)
                        {
                            Debug.Log("技能触发：" + m_Anim_SkillMan.state.GetCurrent(0).ToString() + "@" + Time.time);
                            m_Anim_SkillMan.state.SetAnimation(0, "CF", false);
                            if (!Common_Expand.isTimeLock("voiceLaunchSkill", 0.5f))
                            {
                                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Skill_Launch + (int)m_skill.Index);
                            }
                        }
                        else
                        {
                            m_Anim_SkillMan.state.SetAnimation(0, "TZ_XH", true);
                        }
                    };
                    break;
                default:
                    break;
            }
        }

        RefreshCollections();
        // The icon scale is reset to 0.7 and running tweens are killed so an unfinished punch
        // cannot overwrite that reset; a new punch plays only when n is positive.
        Image_CollectOrig.transform.localScale = Vector2.one * 0.7f;
        Image_CollectOrig.transform.DOKill();
        if (n > 0)
        {
            Image_CollectOrig.transform.DOPunchScale(Vector3.one * 0.4f, 0.4f);
        }
    }

    /// <summary>
    /// 玩家手动触发技能
    /// </summary>
    public void StartLaunchSkill()
    {
        // The first call sends the character to TZ; a call while isFilling is already set plays
        // the launch voice and goes straight to CF. Either way the object is tinted with
        // LaunchSkillColor over 0.2 s.
        if (isEnd)
        { return; }
        if (!isFilling)
        {
            isFilling = true;
            m_Anim_SkillMan.state.SetAnimation(0, "TZ", false);//切换到TZ结束状态
        }
        else
        {
            Debug.Log(isFilling + "/" + m_Anim_SkillMan.state.GetCurrent(0).ToString() + "@" + Time.time);
            if(!Common_Expand.isTimeLock("voiceLaunchSkill",0.5f))
            {
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Skill_Launch + (int)m_skill.Index);
            }
            m_Anim_SkillMan.state.SetAnimation(0, "CF", false);
        }
        MyDotweenAdd.DoColor(gameObject, LaunchSkillColor, 0.2f);
    }
    /// <summary>
    /// 玩家触发技能结束
    /// </summary>
    public void EndLaunchSkill()
    {
        MyDotweenAdd.DoColor(gameObject, Color.white, 0.5f);
    }

    /// <summary>
    /// 结束时玩家失败
    /// </summary>
    public void ManLoseRC()
    {
        // Plays lose_RC and sets isEnd, so later collection and launch calls are ignored.
        m_Anim_SkillMan.state.SetAnimation(0, "lose_RC", false);
        isEnd = true;
    }

    /// <summary>
    /// 结束时玩家胜利
    /// </summary>
    public void ManWinRC()
    {
        // The victory voice is guarded by a time lock keyed on the voice name, then win_RC plays
        // and isEnd blocks further collection and launch calls.
        if (!Common_Expand.isTimeLock(M_Functions.M_AudioName.Voice_VictoryTag,0.5f))
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_VictoryTag + (int)m_skill.Index);
        }
        m_Anim_SkillMan.state.SetAnimation(0, "win_RC", false);
        isEnd = true;
    }
}
