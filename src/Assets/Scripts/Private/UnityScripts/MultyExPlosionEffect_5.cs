/*
 * Drives the Spine animation of a five-match effect. setAnimation stores the position, color and
 * index that are used when the "yuanjian_tiao" event fires FiveMarchShine; a "zhen_big" event
 * shakes the camera instead. When any animation starting with baozha_5 completes, except the
 * looping baozha_xunhuan_5, the parent object is destroyed. Mouse presses on the effect are
 * forwarded to M_GamePlay as presses on the parent object.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Spine.Unity;

public class MultyExPlosionEffect_5 : MonoBehaviour 
{
	private Spine.Unity.SkeletonAnimation m_animation;
	/// <summary>
	/// The next Spine track to use. Every play goes on track n and then increments n, so n-1 is
	/// always the most recent track.
	/// </summary>
	int n = 1;
    private int marchIndex = 1050;              //收缩的特效
    private  Vector2 m_pos = Vector2.zero;
    private M_ItemColor color = M_ItemColor.Color_Multy;
	void Start()
	{
		m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
		m_animation.state.Complete += state_End;
        m_animation.state.Event += State_Event;
	}

    void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "yuanjian_tiao")
        {
            M_GamePlay.Instance.FiveMarchShine(m_pos, color,marchIndex);
        }
        else if (e.ToString() == "zhen_big")
        {
            M_Functions.ShakeCamera(1);
        }
    }

    void state_End (Spine.TrackEntry trackEntry)
	{
		if (trackEntry.ToString().StartsWith(M_Functions.AniamtionAction.baozha_5) && trackEntry.ToString() != M_Functions.AniamtionAction.baozha_xunhuan_5)
		{
            Destroy(transform.parent.gameObject);
        }
    }

	public void setAnimation(string m_action,bool loop,int x = 0 , int y = 0, M_ItemColor m_color = M_ItemColor.Color_Multy, int index = 1050 )
	{
        color = m_color;
        marchIndex = index;
		m_pos = new Vector2(x,y);
		// The component is fetched again here so the call works even before Start has run.
		m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
	    m_animation.state.SetAnimation(n, m_action, loop);
            n++;
    }
    /// <summary>
    /// Plays a one-shot hint_5 and then resumes the xunhuan_5 loop on a new track. It does this
    /// only when the latest track is running xunhuan_5, and returns whether the hint started.
    /// </summary>
    public bool Hint()
    {
        if  (m_animation == null)
             return false;
        if (m_animation.state.GetCurrent(n-1).ToString() != M_Functions.AniamtionAction.xunhuan_5)
            return false;

        m_animation.state.SetAnimation(n, M_Functions.AniamtionAction.hint_5, false);
        m_animation.state.AddAnimation(n, M_Functions.AniamtionAction.xunhuan_5, true, 0f);
        n++;
        return true;
    }

	private void OnMouseDown()
	{
		M_GamePlay.Instance.ClickItem(transform.parent.gameObject,transform.parent.localPosition);
	}
	private void OnMouseUp()
	{
		M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
	}
}
