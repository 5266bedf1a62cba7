/*
 * Animates a pack with Spine. When the "pack_RC" animation completes, "pack_XH" loops on track 1.
 * ClosePack waits 0.4 s and then plays "pack_TC" on track 2; when that completes, the parent
 * object is destroyed. SetPack only stores the pack id.
 */
using System.Collections;
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class PackInMap : MonoBehaviour {

	private M_VungleAds m_PackId;
    private Spine.Unity.SkeletonAnimation m_Animation;

	
	private void Start () {
	    m_Animation = transform.GetComponent<Spine.Unity.SkeletonAnimation>();
        // ClosePack uses m_Animation, so it must be called after Start has assigned it.
        m_Animation.state.Complete += state_End;
	}

    void state_End(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            case "pack_RC":
                m_Animation.state.SetAnimation(1, "pack_XH", true);
                break;
            case "pack_TC":
                Destroy(transform.parent.gameObject);
                break;
        }
    }

	public void ClosePack()
    {
        StartCoroutine(Close());
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(0.4f);
        m_Animation.state.SetAnimation(2, "pack_TC", false);
    }
	
	private void Update () {
	
	}
	public void SetPack(M_VungleAds m_packId)
	{
		m_PackId = m_packId;
	}
}
