/*
 * Forwards mouse presses on an item's child collider to M_GamePlay, using the parent's local
 * position as the item's board position. While LevelManager reports guiding, presses and releases
 * outside the rectangle ActivePosMin_Guide to ActivePosMax_Guide are dropped. A press reaches
 * ClickItem only in the playing state, and a release reaches ClickUp in playing or useTools.
 */
using UnityEngine;
using DG.Tweening;

public class AnimationPlay : MonoBehaviour {
	private Transform m_tranform;
	private Transform m_NormalTransform;
	LevelManager m_levelManager = null;
	void Start() {
		m_tranform = transform;
		m_levelManager = LevelManager.Instance;
	}

	void OnMouseDown() {
		Vector2 m_thisPos = m_tranform.parent.localPosition; 
		if (m_levelManager.isGuiding)
		{
            if(m_thisPos.x<m_levelManager.ActivePosMin_Guide.x 
                || m_thisPos.x > m_levelManager.ActivePosMax_Guide.x
                || m_thisPos.y < m_levelManager.ActivePosMin_Guide.y
                || m_thisPos.y > m_levelManager.ActivePosMax_Guide.y)
            {
				return;
            }
		}
		if (M_GamePlay.Instance.m_gameState == M_GameState.playing)
		{
			M_GamePlay.Instance.ClickItem(gameObject.transform.parent.gameObject, gameObject.transform.parent.localPosition);
		}
		else
		{
			// Outside playing, the press is reported as an analytics count, gated by the
			// SwapFail_StateLock time lock with a one-second window.
			Debug.Log("状态锁");
			if(Common_Expand.isTimeLock("SwapFail_StateLock",1))
			Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_ClickFail_StateLock");
		}
	}
	void OnMouseUp() {
		Vector2 m_thisPos = m_tranform.parent.localPosition;
		if (m_levelManager.isGuiding)
		{
            if (m_thisPos.x < m_levelManager.ActivePosMin_Guide.x
                || m_thisPos.x > m_levelManager.ActivePosMax_Guide.x
                || m_thisPos.y < m_levelManager.ActivePosMin_Guide.y
                || m_thisPos.y > m_levelManager.ActivePosMax_Guide.y)
            {
                return;
            }
		}
		if (M_GamePlay.Instance.m_gameState == M_GameState.playing|| M_GamePlay.Instance.m_gameState == M_GameState.useTools)
		{
			M_GamePlay.Instance.ClickUp(gameObject.transform.parent.gameObject);
		}
	}
}
