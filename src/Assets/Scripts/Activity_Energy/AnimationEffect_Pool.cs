/*
 * Returns this effect's transform to the PoolMaster pool each time its Spine animation state
 * reports a completed animation.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class AnimationEffect_Pool : MonoBehaviour
{
	[SerializeField]
	SkeletonAnimation _animation;
	// Use this for initialization
	void Start ()
	{
		_animation.state.Complete += State_Complete;

	}

    void State_Complete(TrackEntry trackEntry)
    {
		PoolMaster.GetInstance().DespawnItem(transform);
    }
	

}
