/*
 * Drives a hero's Spine skeleton on the map and destroys the object when the "5moves" entry
 * completes. UpdatePos publishes the world position of its child named Bone to LevelManager as the
 * collect anchor.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class HeroManager : MonoBehaviour {
    private Transform m_transform;
    private bool isReadyToPC;
    private bool isReadyToBless;
    private SkeletonAnimation m_animation;
    private bool isEmpty = true;

    void Start () {
        m_transform = this.transform;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.Complete += state_End;
    }

    private void state_End(TrackEntry trackEntry)
    {
        if(trackEntry.ToString() == "5moves")
        {
            Destroy(this.gameObject);
        }

    }

    // 更新英雄锚点位置 2020.2.28
    public void UpdatePos()
    {
        LevelManager.Instance.m_HeroCollectPos = m_transform.Find("Bone").position;
    }
}
