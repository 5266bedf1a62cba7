/*
 * Plays the looping chufa animation on a pooled effect; on the first completion it tells
 * M_GamePlay to place an egg at the effect's position minus GamePosOffsetV3 and returns the object
 * to the pool.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Spine;

public class DragonBearManager : MonoBehaviour {
	[SerializeField]
    private SkeletonAnimation m_animation;
	
	// Use this for initialization
	void Start () {
		m_animation.state.Complete += State_Complete;
	}

    private void State_Complete(TrackEntry trackEntry)
    {
		M_GamePlay.Instance.BearEgg(transform.position - M_Functions.GamePosOffsetV3);
		PoolMaster.GetInstance().DespawnItem(transform);
    }

    public void InitBearEffect()
	{
		m_animation.state.SetAnimation(0, "chufa", true);
	}
}
