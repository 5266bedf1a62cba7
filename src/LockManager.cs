/*
 * Drives a rope-lock visual on a board square. SetLock shows either the entry animation on the
 * "Item" child or the still "Image" child. When an entry animation completes, state_End switches
 * to the loop and shows Image; when an exit animation completes, it destroys the lock. Update ties
 * the image's depth to the parent square's height while that square is in a lock state. CleanLock
 * spawns a break effect and removes the lock once the count given is zero or less.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class LockManager : MonoBehaviour
{
	private SkeletonAnimation m_animation;
	private GameObject m_Anim,m_Image;
	private int Locks;
	private RectTransform m_ItemRect;
	private Transform m_ImageTrans;

	private float checkTime = 0.2f;

	void Start ()
	{
		m_animation = transform.Find("Item").GetComponent<SkeletonAnimation>();
	   
		m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);

		m_ItemRect = transform.parent.GetComponent<RectTransform>();
		m_ImageTrans = transform.Find("Image");
	}

	private void state_End(Spine.TrackEntry trackEntry)
	{
		// Looks up the current entry on the finished track rather than using the entry passed in.
		switch (m_animation.state.GetCurrent(trackEntry.trackIndex).ToString())
		{
			case "shengzi_ruchang":
				m_animation.state.SetAnimation(0, "shengzi_xunhuan", false);
				m_Anim.SetActive(false);
				m_Image.SetActive(true);
				break;
			case "shengzi_ruchang_zhong":
				m_animation.state.SetAnimation(0, "shengzi_xunhuan_zhong", false);
				m_Anim.SetActive(false);
				m_Image.SetActive(true);
				break;
			case "shengzi_ruchang_xiao":
				m_animation.state.SetAnimation(0, "shengzi_xunhuan_xiao", false);
				m_Anim.SetActive(false);
				m_Image.SetActive(true);
				break;
			case "shengzi_tuichang":
				Destroy(gameObject);
				break;
			case "shengzi_tuichang_zhong":
				Destroy(gameObject);
				break;
			case "shengzi_tuichang_xiao":
				Destroy(gameObject);
				break;
		}
	}

	void Update ()
	{
		if (transform.parent.GetComponent<SquareManager>().SquareState_Top != M_SquareState.Lock1
			&& transform.parent.GetComponent<SquareManager>().SquareState_Top != M_SquareState.Lock2
			&& transform.parent.GetComponent<SquareManager>().SquareState_Top != M_SquareState.Lock3)
		{
		}
		else
		{
			if (m_ItemRect == null)
			{
				m_ItemRect = transform.parent.GetComponent<RectTransform>();
			}
			if (m_ImageTrans == null)
			{
				m_ImageTrans = transform.Find("Image");
			}
			// Depth is anchoredPosition.y / 160 - 5.5, e.g. a y of 320 gives z of -3.5.
			m_ImageTrans.localPosition = new Vector3(-1.9f, -7.5f, m_ItemRect.anchoredPosition.y / 160f - 5.5f);
        }
    }

    //消除冰
    public void CleanLock(int n)
    {
        Locks = n;
        string state = string.Empty;
        // Any positive count leaves the lock in place.
        if (Locks > 0)
        {
            return;
        }
        m_Image.SetActive(false);
		Transform boomTrans = PoolMaster.GetInstance().SpawnItem(PoolType.IceBoxBreak, transform.position, Quaternion.identity);
		// The spawned break effect plays "zhao_tuichang" once, while the lock object is destroyed
		// at once rather than after an exit animation.
		boomTrans.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "zhao_tuichang", false);
		Destroy(gameObject);
	}

    public void SetLock(M_SquareState state, bool isStart)
    {
        
        // SetLock finds its children itself, so it does not rely on Start having run.
        m_animation = transform.Find("Item").GetComponent<SkeletonAnimation>();
        m_Image = transform.Find("Image").gameObject;
        m_Anim = transform.Find("Item").gameObject;
        string _state = string.Empty;
        // isStart plays the entry once and leaves the swap to state_End; otherwise it goes
        // straight to the looping state with Image shown.
        if (isStart)
        {
            m_animation.state.SetAnimation(0, "shengzi_ruchang" + _state, false);
            m_Anim.SetActive(true);
            m_Image.SetActive(false);
        }
        else
        {
            m_animation.state.SetAnimation(0, "shengzi_xunhuan" + _state, true);
            m_Image.SetActive(true);
            m_Anim.SetActive(false);
        }
        
    }
}
