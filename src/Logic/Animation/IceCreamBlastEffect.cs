/*
 * A pooled effect that plays penshe once after SetPos has stored its board cell; on completion it
 * asks M_GamePlay to ice that cell and despawns itself, so SetPos must be called before the
 * animation finishes.
 */
using Spine.Unity;
using Spine;
using UnityEngine;

public class IceCreamBlastEffect : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation m_animation;
    private int X, Y;

    private void Start()
    {
        m_animation.state.Complete += State_Complete;
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        M_GamePlay.Instance.SetItemIcing(X, Y);
        PoolMaster.GetInstance().DespawnItem(transform);
    }

    public void InitBlastEffect()
    {
        m_animation.state.SetAnimation(0, "penshe", false);
    }

    public void SetPos(int PosX, int PosY)
    {
        X = PosX;
        Y = PosY;
    }
}
