/*
 * Each time the object is enabled, it passes its own transform to PoolMaster.DespawnItem after
 * delayTime, using Common_Expand.delayCall.
 */
using UnityEngine;

public class SelfKillEffect : MonoBehaviour {
    [SerializeField]
    private float delayTime = 1.8f;

    void OnEnable() {
        Common_Expand.delayCall(this, () => {
            PoolMaster.GetInstance().DespawnItem(this.transform);
        }, delayTime);
    }
}
