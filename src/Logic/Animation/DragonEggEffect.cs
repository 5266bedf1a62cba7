/*
 * Plays the Spine animation on this object and destroys the GameObject once the animation first
 * completes.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

/// <summary>
/// 小龙蛋 角落的碎蛋效果
/// </summary>
public class DragonEggEffect : MonoBehaviour
{
    private SkeletonAnimation m_Aniamtion;

    void Start()
    {
        m_Aniamtion = transform.GetComponent<SkeletonAnimation>();
        // Complete fires at the end of each animation cycle, so even a looping animation ends
        // after its first cycle.
        m_Aniamtion.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
    }

    /// <summary>
    /// 动作结束后执行
    /// </summary>
    /// <param name="trackEntry"></param>
    private void state_End(TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }
}
