/*
 * Drives the Spine animation of a tool effect. Start picks a launch animation from
 * M_GamePlay.m_tool_Type unless InitToolAnimation or InitExhangeHand already chose one. Spine
 * Complete and Event callbacks then chain the steps, firing LaunchTool and destroying the object
 * when a final animation ends. For the exchange hand, InitExhangeHand records the item and its
 * origin and StartExchange supplies the target. Once Move_In has finished and a target is known,
 * _ExchangeItem flies the hand along a curved path and StopExchangeHand plays Move_Out.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

/// <summary>
/// 使用道具后的subsp管理
/// </summary>
public class ToolAnimation : MonoBehaviour
{
    SkeletonAnimation m_animation;

    /// <summary>
    /// Set by the Init methods so that Start keeps the animation they chose instead of picking one
    /// from the tool type.
    /// </summary>
    bool isInit;

    /// <summary>
    /// 控制物品层级的骨骼
    /// </summary>
    Transform m_ItemBone;

    void Awake()
    {
        // Starts at zero scale, and delayShow restores full scale after skipping one Update.
        transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// With the value 1, the first Update decrements it to 0 and the second sets the scale to one
    /// and moves it to -1, so the scale is never set again.
    /// </summary>
    int _skipFrame = 1;

    M_GamePlay m_gamePlay;

    Transform m_FollowItem;

    void Start()
    {
        m_gamePlay = M_GamePlay.Instance;
        m_animation = GetComponent<SkeletonAnimation>();

        if (!isInit)
        {
            switch (m_gamePlay.m_tool_Type)
            {
                case M_Tool_Type.Hammer:
                    m_animation.state.SetAnimation(0, M_Functions.Tool_Hammer_Launch, false);
                    break;
                case M_Tool_Type.FlyBroom:
                    m_animation.state.SetAnimation(0, M_Functions.Tool_FlyBroom_Launch, false);
                    break;
                case M_Tool_Type.MagicCap:
                    m_animation.state.SetAnimation(0, M_Functions.Tool_MagicCap_Launch_In, false);
                    Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndAlien.loaded);
                    break;
                case M_Tool_Type.ResetAllItems:
                    m_animation.state.SetAnimation(0, M_Functions.Tool_Mirror_Launch_Top, false);
                    Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndMagicRod.loaded);
                    break;
                case M_Tool_Type.ExchangeItems:
                    m_animation.AnimationName = M_Functions.Tool_Hand_Launch_In;
                    // Mirrors the hand when it is on the right of x = 0.
                    if (transform.position.x > 0)
                    {
                        transform.localRotation = Quaternion.Euler(0, 180, 0);
                    }
                    transform.DOMove(transform.position + Vector3.down * 50, 0.5f);
                    break;
            }
        }

        // Handlers are attached here: Complete feeds state_End to advance animations, and Event
        // feeds state_Event for keyed frames.
        m_animation.state.Complete += state_End;
        m_animation.state.Event += state_Event;
    }

    private void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.ToString())
        {
            // The hammer's keyed frame applies the tool effect, plays the hammer sound and shakes
            // the camera.
            case "yuanjian_baozha"://爆炸，锤子的逻辑
                m_gamePlay.LaunchTool();
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndHammer.loaded);
                M_Functions.ShakeCamera();
                break;
            case "yuanjian_F":
                break;
            case "yuanjian_Z":
                // Once cancelled, the pickup is skipped because StopExchangeHand has already
                // attached the item to the bone.
                if (isExchangeCancle)//替换逻辑，随时可以中断
                    break;
                // Parents the item to ItemBone so it moves with the hand, 50 units in front on z
                // and drawn on layer 101.
                m_FollowItem.parent = m_ItemBone;
                m_FollowItem.localPosition = new Vector3(0, 0, -50);
                m_FollowItem.GetComponent<ItemManager>().SetItemLayer(101);
                m_FollowItem.transform.DOScale(1.3f, 0.2f);
                break;
            case "yuanjian_DL":
                m_FollowItem.parent = m_gamePlay.transform;
                // Converts the world target to grid indices by subtracting GamePosOffset, dividing
                // by UnitScale, rounding and adding 4. For example, with offset 0 and UnitScale
                // 100, the target (150, -210) gives (2, -2) + 4 = (6, 2).
                Vector2 m_logicPos = new Vector2(Mathf.RoundToInt((m_ExchangeTargetPos.x - M_Functions.GamePosOffset.x) / m_gamePlay.UnitScale), Mathf.RoundToInt((m_ExchangeTargetPos.y - M_Functions.GamePosOffset.y) / m_gamePlay.UnitScale)) + Vector2.one * 4;
                // Writes the item into ItemPool at that cell, then restores its rotation, its
                // exact position and layer 100.
                m_gamePlay.ItemPool[(int)m_logicPos.x, (int)m_logicPos.y] = m_FollowItem.gameObject;
                m_FollowItem.localRotation = Quaternion.identity;
                m_FollowItem.position = m_ExchangeTargetPos;
                m_FollowItem.GetComponent<ItemManager>().SetItemLayer(100);
                StartCoroutine(PunchItem());
                m_gamePlay.stopEchangeHand(false);
                break;
            case "yuanjian_R":
                m_FollowItem.transform.DOScale(1, 0.1f);
                break;
        }
    }

    /// <summary>
    /// Waits 0.05 after the drop before calling Punch on the item.
    /// </summary>
    IEnumerator PunchItem()
    {
        yield return new WaitForSeconds(0.05f);
        m_FollowItem.GetComponent<ItemManager>().Punch();
    }

    public void InitToolAnimation(string m_AnimationName)
    {
        // isInit is set first so that Start does not replace this animation, and the component is
        // fetched here so the call works before Start.
        isInit = true;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.SetAnimation(0, m_AnimationName, false);
    }

    /// <summary>
    /// 开始启动交换的时候，初始化原点
    /// </summary>
    /// <param name="m_item"></param>
    public void InitExhangeHand(GameObject m_item)
    {
        isInit = true;
        m_ExchangeOrigPos = m_item.transform.position;
        // The target starts equal to the origin, so until StartExchange supplies one the distance
        // in _ExchangeItem is 0 and nothing moves.
        m_ExchangeTargetPos = m_ExchangeOrigPos;
        m_ItemBone = transform.Find("ItemBone");
        m_FollowItem = m_item.transform;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.SetAnimation(0, M_Functions.Tool_Hand_Launch_In, false);
        if (transform.position.x > 0)
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }

    void state_End(TrackEntry trackEntry)
    {
        // The ToolAnimation completion name is compared against the known animation names.
        string aniName = trackEntry.ToString();
        if (aniName == M_Functions.Tool_Hammer_Launch ||
            aniName == M_Functions.Tool_FlyBroom_Launch ||
            aniName == M_Functions.Tool_MagicCap_Launch_Out ||
            aniName == M_Functions.Tool_Mirror_Launch_Bottom ||
            aniName == M_Functions.Tool_Mirror_Launch_Middle ||
            aniName == M_Functions.Tool_Mirror_Launch_Top ||
            aniName == M_Functions.Tool_Hand_Move_Out)
        {
            // Any of these final animations ends the effect by destroying the GameObject.
            Destroy(gameObject);
        }
        else if (aniName == M_Functions.Tool_MagicCap_Launch_In)
        {
            // The magic cap intro switches to its loop and applies the tool, and StopMagicCap
            // later plays the Out animation, whose completion destroys the object.
            m_animation.state.SetAnimation(0, M_Functions.Tool_MagicCap_Launch_Loop, true);
            m_gamePlay.LaunchTool();
        }
        else if (aniName == M_Functions.Tool_Hand_Launch_In)
        {
            m_animation.state.SetAnimation(0, M_Functions.Tool_Hand_Move_In, false);
        }
        else if (aniName == M_Functions.Tool_Hand_Move_In)
        {
            // After Move_In the hand is marked ready and loops. If StartExchange came first, the
            // move starts now with waitExchangeTime as its delay; otherwise StartExchange starts
            // it with a delay of 2.
            if (isExchangeCancle)
                return;
            isReadyToExchange = true;
            m_animation.state.SetAnimation(0, M_Functions.Tool_Hand_Move_Loop, true);
            if (isAllowToExchange)
            {
                StartCoroutine(_ExchangeItem(waitExchangeTime));
            }
        }
    }

    /// <summary>
    /// Set when Move_In completes.
    /// </summary>
    bool isReadyToExchange;

    /// <summary>
    /// Set by StartExchange once a target is known.
    /// </summary>
    bool isAllowToExchange;

    /// <summary>
    /// Set once by StopExchangeHand, after which the pickup event and any later start are skipped.
    /// </summary>
    bool isExchangeCancle;

    [HideInInspector]
    public Vector2 m_ExchangeOrigPos;

    [HideInInspector]
    public Vector2 m_ExchangeTargetPos;

    /// <summary>
    /// 停止魔法帽的时候触发事件
    /// </summary>
    public void StopMagicCap()
    {
        m_animation.state.SetAnimation(0, M_Functions.Tool_MagicCap_Launch_Out, false);
        M_Functions.ShakeCamera(1);
    }

    /// <summary>
    /// 停止交换手的时候触发事件
    /// </summary>
    public void StopExchangeHand()
    {
        // The guard makes the stop run once, whether it comes from an outside caller or from the
        // end of _ExchangeItem.
        if (isExchangeCancle)
            return;
        isExchangeCancle = true;
        m_animation.state.SetAnimation(0, M_Functions.Tool_Hand_Move_Out, false);
        // Reattaches the item to the hand bone so it leaves with Move_Out, growing to 1.4 over
        // 0.7.
        m_FollowItem.parent = m_ItemBone;
        m_FollowItem.localPosition = new Vector3(0, 0, -50);
        m_FollowItem.GetComponent<ItemManager>().SetItemLayer(101);
        m_FollowItem.transform.DOScale(1.4f, 0.7f);
    }

    /// <summary>
    /// 初始化回合交换时相应的数据
    /// </summary>
    /// <param name="m_pos"></param>
    public void StartExchange(Vector3 m_pos, bool isFirstHand)
    {
        m_ExchangeTargetPos = m_pos;
        isAllowToExchange = true;
        // If the hand is already looping, the move starts after 2. If not, the first hand sets
        // waitExchangeTime to 2, Update counts it down until the hand is ready, and the remainder
        // becomes the delay used in state_End.
        if (isReadyToExchange)
        {
            StartCoroutine(_ExchangeItem(2f));
        }
        else if (isFirstHand)
        {
            waitExchangeTime = 2f;
        }
    }

    float waitExchangeTime;//有时候，交换手启动较慢，没法跟第二个手一样开始动，就设置一个等待时间，等交换手动一会，再开始移动

    IEnumerator _ExchangeItem(float waitTime)
    {
        float m_length = (m_ExchangeTargetPos - m_ExchangeOrigPos).magnitude;
        // At 50 units or less the coroutine ends without moving the hand or calling
        // StopExchangeHand.
        if (m_length > 50)
        {
            yield return new WaitForSeconds(waitTime);        //计算贝塞尔曲线， 初始点为 m_MovePaths[0] ,结束点为 m_MovePaths[2]
            Vector3[] m_MovePaths = new Vector3[3];
            m_MovePaths[0] = m_ExchangeOrigPos;
            m_MovePaths[2] = m_ExchangeTargetPos;
            // Offsets the point 30% of the way along the line by 0.2 of the vector perpendicular
            // to the line. For origin (0,0) and target (1000,0), this gives (0,1000)*0.2 + (300,0)
            // = (300,200).
            m_MovePaths[1] = new Vector2(m_ExchangeOrigPos.y - m_ExchangeTargetPos.y, m_ExchangeTargetPos.x - m_ExchangeOrigPos.x) * 0.2f + m_ExchangeOrigPos * 0.7f + m_ExchangeTargetPos * 0.3f;

            // The duration scales with distance: 1000 units gives 1.5*1000/2000 = 0.75, and
            // StopExchangeHand is called at 80% of that, after 0.6.
            float moveTime = 1.5f * m_length / 2000;
            transform.DOPath(m_MovePaths, moveTime, PathType.CatmullRom).SetEase(Ease.OutSine);
            yield return new WaitForSeconds(moveTime * 0.8f);
            StopExchangeHand();
        }
    }

    void Update()
    {
        delayShow();
        // Counts down only while the hand is not yet ready, clamped at 0.
        if (waitExchangeTime > 0 && !isReadyToExchange)
        {
            waitExchangeTime -= Time.deltaTime;
            if (waitExchangeTime < 0)
                waitExchangeTime = 0;
        }
    }

    private void delayShow()
    {
        if (_skipFrame > 0)
        {
            _skipFrame--;
        }
        else if (_skipFrame == 0)
        {
            transform.localScale = Vector3.one;
            _skipFrame--;
        }
    }

}
