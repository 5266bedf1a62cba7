/*
 * Destroys its own GameObject when the Spine animation state reports a completion. If no animation
 * is assigned, it uses the sibling SkeletonAnimation.
 */
using Spine.Unity;
using Spine;
using UnityEngine;

public class Aux_SpineFx : MonoBehaviour {
    [SerializeField]
    private SkeletonAnimation _ani = null;

    void Awake() {
        if (_ani == null) {
            _ani = GetComponent<SkeletonAnimation>();
        }
    }

    void Start() {
        _ani.state.Complete += state_Complete;
    }

    void state_Complete(TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }
}
