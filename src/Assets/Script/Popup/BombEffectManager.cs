/*
 * Loops "xiangzi_BZ_XH" from Start; BombOut plays "xiangzi_BZ_TC" once and then destroys the
 * object.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BombEffectManager : MonoBehaviour
{
    private SkeletonAnimation m_Anim;
    // Start is called before the first frame update
    void Start()
    {
        m_Anim = GetComponent<SkeletonAnimation>();
        m_Anim.state.AddAnimation(0, "xiangzi_BZ_XH", true,0);
    }

    public void BombOut()
    {
        m_Anim.state.SetAnimation(0, "xiangzi_BZ_TC", false);
        // The handler is on the whole state, so the next completed entry on any track destroys the
        // object.
        m_Anim.state.Complete += State_End;
    }

    private void State_End(TrackEntry trackEntry)
    {
        Destroy(this.gameObject);
    }

    
}
