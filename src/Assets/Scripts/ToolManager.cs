/*
 * Controls one tool button in the bottom bar: its Spine idle, active, supply and guide animations,
 * its count text and its free-time board, all derived from M_GameData's count and free time.
 * InitButtonTool sets m_transform, m_origPos, Text_Count and the Complete handler, which Start
 * does not set. A click either opens the m_ItemPark purchase prefab or toggles the tool's
 * selection, and sends the sibling ToolManagers back. TryUseTool spends the free use or a counted
 * tool. ResetAnimation rebuilds the display and runs the RefreshFreeTime countdown.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FENNERA;
/// <summary>
/// 控制底部的道具状态和动作
/// </summary>
public class ToolManager : MonoBehaviour
{
    SkeletonAnimation m_animation;

    Transform m_transform;

    Vector2 m_origPos;

    /// <summary>
    /// Free time left as read in ResetAnimation, counted down locally once per second by
    /// RefreshFreeTime.
    /// </summary>
    int m_freeTimeLeft;

    /// <summary>
    /// Sorting order from Start; it is raised by 5 while the tool is selected and restored by
    /// ReBackTool unless it is 0.
    /// </summary>
    int m_origLayer;

    GameObject Text_Count;

    GameObject Button_Tool;
    M_Tool_Type m_toolType;

    float m_origScale = 1;

    MeshRenderer m_renderer;

    public GameObject m_ItemPark;

    /// <summary>
    /// Once TryUseTool sets this, the free use stays off for this button whatever free time
    /// remains.
    /// </summary>
    bool isFreeToolUsed;

    /// <summary>
    /// Whether the free use is offered now; it is recomputed in ResetAnimation.
    /// </summary>
    bool isToolFree;

    /// <summary>
    /// True while this tool is selected and raised.
    /// </summary>
    bool isActive;

    M_GamePlay m_gamePlay;

    GameObject m_ToolImage;

    Text m_ToolText;

    [SerializeField]
    GameObject Go_FreeBoard;

    [SerializeField]
    Text Text_FreeTime;


    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<SkeletonAnimation>();
        Button_Tool = transform.Find("Button").gameObject;
        addListener(Button_Tool);
        m_renderer = GetComponent<MeshRenderer>();
        m_origLayer = m_renderer.sortingOrder;

        m_gamePlay = M_GamePlay.Instance;
    }

    /// <summary>
    /// Step delay used by moveIn.
    /// </summary>
    float waitTime = 0.2f;

    /// <summary>
    /// Remaining time before a supply animation for the hammer, broom or magic cap is forced back
    /// to idle.
    /// </summary>
    float time = 1.7f;

    void Update()
    {
        // The timer only runs during these three supply animations and is not reset when they end,
        // so a later supply animation starts from whatever was left. When it passes 0,
        // ResetAnimation(true) runs and the timer returns to 1.7.
        if (m_animation.AnimationName == M_Functions.Tool_MagicCap_Supply ||
            m_animation.AnimationName == M_Functions.Tool_FlyBroom_Supply ||
            m_animation.AnimationName == M_Functions.Tool_Hammer_Supply)
        {
            if (time < 0)
            {
                ResetAnimation(true);
                time = 1.7f;
            }
            else
            {
                time -= Time.deltaTime;
            }
        }
    }

    public void InitButtonTool(M_Tool_Type m_type)
    {
        m_toolType = m_type;
        m_animation = GetComponent<SkeletonAnimation>();
        // Each call adds another subscription, so calling this twice would run state_End twice per
        // completion.
        m_animation.state.Complete += state_End;
        m_transform = transform;
        m_origPos = m_transform.localPosition;
        Text_Count = m_transform.Find("suiliang_diban").Find("Text_Count").gameObject;

        #region 设置进入和移动方向
        m_transform.localScale = Vector2.one * m_origScale;
        m_transform.localPosition = m_origPos;
        ResetAnimation();

        #endregion
    }

    /// <summary>
    /// 显示与隐藏本工具
    /// </summary>
    public void HideOrShow(bool isHide)
    {
        // Slides the button 500 units below m_origPos.y, or back to it, after a random delay of 0
        // to 0.2, so each button starts at its own moment.
        if (isHide)
            Common_Expand.delayCall(this, () =>
            {
                m_transform.DOLocalMoveY(m_origPos.y - 500, 0.5f).SetEase(Ease.InOutBack);
            }, Random.Range(0f, 0.2f));
        else//显示
            Common_Expand.delayCall(this, () =>
            {
                m_transform.DOLocalMoveY(m_origPos.y, 0.5f).SetEase(Ease.InOutBack);
            }, Random.Range(0f, 0.2f));
    }

    void state_End(TrackEntry trackEntry)
    {
        string aniName = trackEntry.ToString();
        if (aniName == M_Functions.Tool_MagicCap_Supply ||
            aniName == M_Functions.Tool_FlyBroom_Supply ||
            aniName == M_Functions.Tool_Hammer_Supply ||
            aniName == M_Functions.Tool_Hand_Supply ||
            aniName == M_Functions.Tool_Mirror_Supply)
        {
            // A finished supply animation returns the button to its idle loop.
            ResetAnimation();
        }
    }

    IEnumerator moveIn()
    {
        // The delay grows with how far right the original x is: x > 400 waits four steps (0.8), x
        // = 100 waits two (0.4), and x <= -300 waits none.
        float posX = m_origPos.x;
        if (posX > 400)
        {
            yield return new WaitForSeconds(waitTime);
        }
        if (posX > 200)
        {
            yield return new WaitForSeconds(waitTime);
        }
        if (posX > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        if (posX > -300)
        {
            yield return new WaitForSeconds(waitTime);
        }
        transform.DOLocalMove(m_origPos, 0.8f).SetEase(Ease.InOutBack);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick2 = OnButtonClick;
    }

    void OnButtonClick(GameObject go, PointerEventData eventData)
    {

        //如果不是游戏状态，什么都不做
        if (m_gamePlay.m_gameState != M_GameState.playing && m_gamePlay.m_gameState != M_GameState.useTools)
            return;

        //如果正在引导，但引导位置不对，就不允许点击道具按钮
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (LevelManager.Instance.isGuiding && !LevelManager.Instance.CheckGuidePos(pos))
            return;

        if (go == Button_Tool)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
            // When the count is 0 and no free use is available, the purchase prefab opens with
            // this tool type and this button, and the state goes back to playing.
            if (M_GameData.getToolCount(m_toolType) <= 0 && (M_GameData.GetToolFreeTimeLeft(m_toolType) <= 0 || isFreeToolUsed))//道具只数量是0且不是免费
            {
                GameObject m_pool = GameObject.Instantiate(m_ItemPark, Vector2.zero, Quaternion.identity);
                m_pool.GetComponent<GetMoreTool>().InitItemPark(m_toolType, this);
                M_GamePlay.Instance.m_gameState = M_GameState.playing;

            }
            else
            {
                // A second click on a selected tool cancels it: the exchange hand is stopped, the
                // state goes back to playing and the button is lowered, and the return skips the
                // sibling reset below.
                if (isActive)
                {
                    isActive = false;
                    if (m_toolType == M_Tool_Type.ExchangeItems)
                    {
                        m_gamePlay.stopEchangeHand();
                    }
                    M_GamePlay.Instance.m_gameState = M_GameState.playing;
                    ReBackTool();
                    return;
                }
                else
                {
                    isActive = true;
                    string aniName = string.Empty;

                    switch (m_toolType)
                    {
                        case M_Tool_Type.Hammer:
                            aniName = M_Functions.Tool_Hammer_Loop_Active;
                            break;
                        case M_Tool_Type.FlyBroom:
                            aniName = M_Functions.Tool_FlyBroom_Loop_Active;
                            break;
                        case M_Tool_Type.MagicCap:
                            aniName = M_Functions.Tool_MagicCap_Loop_Active;
                            break;
                        case M_Tool_Type.ExchangeItems:
                            aniName = M_Functions.Tool_Hand_Loop_Active;
                            break;
                        case M_Tool_Type.ResetAllItems:
                            aniName = M_Functions.Tool_Mirror_Loop_Active;
                            break;
                    }
                    if (aniName != string.Empty)
                    {
                        // Selecting the tool records it on M_GamePlay, switches to useTools,
                        // clears MoveEffectManager's m_CleanedLocks and stops hints. The button
                        // then rises 120 and grows 1.2x on a higher sorting order.
                        m_gamePlay.m_tool_Type = m_toolType;
                        m_gamePlay.m_gameState = M_GameState.useTools;
                        MoveEffectManager.Instance.m_CleanedLocks.Clear();
                        m_gamePlay.stopHintAnimation();
                        m_animation.state.SetAnimation(0, aniName, true);
                        isGuiding = false;
                        m_renderer.sortingOrder = m_origLayer + 5;

                        m_transform.DOLocalMoveY(m_origPos.y + 120, 0.3f).SetEase(Ease.InOutBack);
                        m_transform.DOScale(m_origScale * 1.2f, 0.3f).SetEase(Ease.InOutBack);
                    }
                }
            }
            // Runs after both the purchase path and selection, lowering every other ToolManager
            // under the same parent so at most one stays selected.
            var m_opponentBtn = m_transform.parent.GetComponentsInChildren<ToolManager>();
            for (int i = 0; i < m_opponentBtn.Length; i++)
            {
                if (m_opponentBtn[i] != this)
                    m_opponentBtn[i].ReBackTool();
            }
        }
    }

    /// <summary>
    /// 按下其他按钮等原因造成的取消选中状态
    /// </summary>
    public void ReBackTool()
    {
        // A layer of 0 is left untouched.
        if (m_origLayer != 0)
            m_renderer.sortingOrder = m_origLayer;
        ResetAnimation();
        isActive = false;
        m_transform.DOLocalMoveY(m_origPos.y, 0.3f).SetEase(Ease.InOutBack);
        m_transform.DOScale(m_origScale, 0.3f).SetEase(Ease.InOutBack);
    }

    /// <summary>
    /// 播放补充本工具的动画
    /// </summary>
    public void ReFillTool()
    {
        // Plays the supply animation once, and state_End or the Update timer then returns the
        // button to idle.
        string aniName = string.Empty;
        switch (m_toolType)
        {
            case M_Tool_Type.Hammer:
                aniName = M_Functions.Tool_Hammer_Supply;
                break;
            case M_Tool_Type.FlyBroom:
                aniName = M_Functions.Tool_FlyBroom_Supply;
                break;
            case M_Tool_Type.MagicCap:
                aniName = M_Functions.Tool_MagicCap_Supply;
                break;
            case M_Tool_Type.ExchangeItems:
                aniName = M_Functions.Tool_Hand_Supply;
                break;
            case M_Tool_Type.ResetAllItems:
                aniName = M_Functions.Tool_Mirror_Supply;
                break;
        }
        if (aniName != string.Empty)
        {
            m_animation.state.SetAnimation(0, aniName, false);
        }
    }

    public void refreshTools()
    {
        // Rebuilds the display of every ToolManager under the same parent, this one included.
        var m_opponentBtn = m_transform.parent.GetComponentsInChildren<ToolManager>();
        for (int i = 0; i < m_opponentBtn.Length; i++)
        {
            m_opponentBtn[i].ResetAnimation();
        }
    }

    IEnumerator playAnimation(string AnimName, bool isLoop)
    {
        // Waits one frame before setting the animation.
        yield return 0;
        m_animation.state.SetAnimation(0, AnimName, isLoop);
    }

    /// <summary>
    /// 重设骨骼动画
    /// </summary>
    void ResetAnimation(bool isUpdate = false)
    {
        // Timer calls (isUpdate) leave a guide animation alone, while other callers always replace
        // it.
        if (isUpdate && isGuiding)
            return;
        m_freeTimeLeft = M_GameData.GetToolFreeTimeLeft(m_toolType);
        // Free use is shown only while free time remains and no free use has been spent.
        if (isFreeToolUsed)
            isToolFree = false;
        else
            isToolFree = m_freeTimeLeft > 0;

        bool isZeroCount = M_GameData.getToolCount(m_toolType) <= 0;
        Go_FreeBoard.SetActive(isToolFree);
        // A zero count or a free use hides the count text. The countdown is stopped and restarted
        // by name, so only one runs, and it restarts from the freshly read time.
        if (isZeroCount || isToolFree)
        {
            Text_Count.SetActive(false);
            if (isToolFree)
            {
                StopCoroutine("RefreshFreeTime");
                StartCoroutine("RefreshFreeTime");
            }

        }
        else
        {
            Text_Count.SetActive(true);
            Text_Count.GetComponent<Text>().text = M_GameData.getToolCount(m_toolType).ToString();
        }
        // Shows the Empty loop only when nothing can be used, that is count 0 and not free; a
        // count of 0 with free time left shows the Normal loop.
        string aniName = string.Empty;
        switch (m_toolType)
        {
            case M_Tool_Type.Hammer:
                if (isZeroCount && !isToolFree)
                    aniName = M_Functions.Tool_Hammer_Loop_Empty;
                else
                    aniName = M_Functions.Tool_Hammer_Loop_Normal;
                break;
            case M_Tool_Type.FlyBroom:
                if (isZeroCount && !isToolFree)
                    aniName = M_Functions.Tool_FlyBroom_Loop_Empty;
                else
                    aniName = M_Functions.Tool_FlyBroom_Loop_Normal;
                break;
            case M_Tool_Type.MagicCap:
                if (isZeroCount && !isToolFree)
                    aniName = M_Functions.Tool_MagicCap_Loop_Empty;
                else
                    aniName = M_Functions.Tool_MagicCap_Loop_Normal;
                break;
            case M_Tool_Type.ExchangeItems:
                if (isZeroCount && !isToolFree)
                    aniName = M_Functions.Tool_Hand_Loop_Empty;
                else
                    aniName = M_Functions.Tool_Hand_Loop_Normal;
                break;
            case M_Tool_Type.ResetAllItems:
                if (isZeroCount && !isToolFree)
                    aniName = M_Functions.Tool_Mirror_Loop_Empty;
                else
                    aniName = M_Functions.Tool_Mirror_Loop_Normal;
                break;
        }
        if (aniName != string.Empty)
        {
            m_animation.state.SetAnimation(0, aniName, true);
            // Setting an idle loop ends any guide state.
            isGuiding = false;
        }
    }

    /// <summary>
    /// 引导指向这个工具
    /// </summary>
    public void GuideThisTool()
    {
        string aniName = string.Empty;
        switch (m_toolType)
        {
            case M_Tool_Type.Hammer:
                aniName = M_Functions.Tool_Hammer_Loop_Guide;
                break;
            case M_Tool_Type.FlyBroom:
                aniName = M_Functions.Tool_FlyBroom_Loop_Guide;
                break;
            case M_Tool_Type.MagicCap:
                aniName = M_Functions.Tool_MagicCap_Loop_Guide;
                break;
            case M_Tool_Type.ExchangeItems:
                aniName = M_Functions.Tool_Hand_Loop_Guide;
                break;
            case M_Tool_Type.ResetAllItems:
                aniName = M_Functions.Tool_Mirror_Loop_Guide;
                break;
        }
        // Plays the guide loop and passes a callback with delay 10 to Common_Expand.delayCall,
        // which resets the animation only if the button is still guiding then.
        if (aniName != string.Empty)
        {
            m_animation.state.SetAnimation(0, aniName, true);
            isGuiding = true;
            Common_Expand.delayCall(this, () =>
            {
                if (isGuiding)
                    ResetAnimation();
            }, 10);
        }
    }

    bool isGuiding = false;

    /// <summary>
    /// 检查工具免费是否到时间，若到时间就重设骨骼动画
    /// </summary>
    void CheckToolFree()
    {
        int freeTimeLeft = M_GameData.GetToolFreeTimeLeft(m_toolType);
        // Resets only when the free state has flipped in either direction and the tool is not
        // selected.
        if ((isToolFree && freeTimeLeft <= 0) || (!isToolFree && freeTimeLeft > 0))
        {
            if (!isActive)
                ResetAnimation();
        }
    }

    IEnumerator RefreshFreeTime()
    {
        while (m_freeTimeLeft > 0)
        {
            // Shows minutes:seconds without zero padding, so 125 appears as 2:5.
            Text_FreeTime.text = m_freeTimeLeft / 60 + ":" + m_freeTimeLeft % 60;
            yield return new WaitForSeconds(1);
            m_freeTimeLeft--;
        }
        // After the countdown, CheckToolFree compares the stored flag with the fresh value from
        // M_GameData.
        CheckToolFree();
        Text_FreeTime.text = m_freeTimeLeft / 60 + ":" + m_freeTimeLeft % 60;
    }

    public void TryUseTool(M_Tool_Type type)
    {
        if (type == m_toolType)
        {
            // The free use is spent first and reported to FENNERAAgent as one free resource sink;
            // otherwise M_GameData.UseTool consumes a counted tool.
            if (isToolFree)
            {
                isFreeToolUsed = true;
                FENNERAAgent.Instance.Event_Resource(ResourceType.Hammer, ResourceItemType.Free, 1, ResourceEvent.Sink, M_GameData.GetLevelInfo());
            }
            else
                M_GameData.UseTool(m_toolType);
        }
        // Runs even when the type does not match this button, so every button called this way is
        // lowered.
        ReBackTool();
    }
}
