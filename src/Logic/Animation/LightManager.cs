/*
 * Plays one five-match lightning animation on track 1 and destroys the object when a track
 * completes. setAnimation stores the target index and position, picks harvestLightning or
 * lighting_5, and runs the skeleton at a random 0.45–0.55 speed. The launch event inside the
 * animation is the point where M_GamePlay.resetFiveMarchExplosionItems is called and the explosion
 * sound plays.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

/// <summary>
/// 五消闪电管理
/// </summary>
public class LightManager : MonoBehaviour
{
    private SkeletonAnimation m_animation;
    private Vector2 m_LightingTargetPos;
    private int index;

    void Start()
    {
        m_animation = gameObject.GetComponent<SkeletonAnimation>();
        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
        m_animation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(state_Event);
    }

    void state_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "launch")
        {
            // An entry named jiesuan_shandian passes true as the third argument; any other entry
            // uses the two-argument call.
            if (trackEntry.ToString() == "jiesuan_shandian")
            {
                M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true);
            }
            else
            {
                M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos);
            }
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
        }
    }

    public void setAnimation(int n, Vector2 m_targetPos)
    {
        // Defaults to the non-harvest lightning animation.
        setAnimation(n, m_targetPos, false);
    }

    public void setAnimation(int n, Vector2 m_targetPos, bool isHarvest)
    {
        index = n;
        m_LightingTargetPos = m_targetPos;
        // The component is fetched again here because setAnimation can run before Start.
        m_animation = gameObject.GetComponent<SkeletonAnimation>();
        string m_actionAni = M_Functions.AniamtionAction.lighting_5;
        if (isHarvest) m_actionAni = M_Functions.AniamtionAction.harvestLightning;
        m_animation.state.SetAnimation(1, m_actionAni, false);
        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
        // Random.Range(0.9, 1.1) halved gives a speed between 0.45 and 0.55, so bolts launched
        // together finish at slightly different times.
        m_animation.timeScale = Random.Range(0.9f, 1.1f) * 0.5f;//随机速度
    }

    private void state_End(Spine.TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }
}
