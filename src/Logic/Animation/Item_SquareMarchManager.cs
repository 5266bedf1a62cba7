/*
 * Drives a Spine item that stays frozen at time scale 0 after setAnimation puts an action on track
 * 1, until StartFly resumes playback and lifts it to sorting order 200. When a track ends or
 * completes with a name whose second underscore part is qilai, a looping animation named first
 * part + _feixing_ + third part starts on track 2. Mouse presses and releases go straight to
 * M_GamePlay with the parent as the item.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class Item_SquareMarchManager : MonoBehaviour {
	private SkeletonAnimation m_animation;
	
    void state_End(Spine.TrackEntry trackEntry)
    {
		var tempString = trackEntry.ToString();
		// RemoveEmptyEntries drops empty parts, so A_qilai_B and A__qilai_B both split to A,
		// qilai, B and start A_feixing_B.
		string[] typeName = tempString.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
		if(typeName[1] == "qilai")
		{
			m_animation.state.SetAnimation(2, typeName[0]+"_feixing_"+typeName[2], true);
		}
    }

	void Start() {
		m_animation = gameObject.GetComponent<SkeletonAnimation>();
		m_animation.state.TimeScale = 0;
		m_animation.state.End +=state_End;
		m_animation.state.Complete +=state_End;
	}

	void Update() {
	}

	public void StartFly()
	{
		m_animation.state.TimeScale = 1;
		gameObject.GetComponent<MeshRenderer>().sortingOrder = 200;
	}

	public void setAnimation(string m_action) {
		// The component is fetched again here because this can be called before Start has run.
		m_animation = gameObject.GetComponent<SkeletonAnimation>();
		m_animation.state.SetAnimation(1, m_action, false);
		m_animation.state.TimeScale = 0;
	}

	void OnMouseDown() {
		M_GamePlay.Instance.ClickItem (gameObject.transform.parent.gameObject,gameObject.transform.parent.localPosition);
	}
	void OnMouseUp() {
		M_GamePlay.Instance.ClickUp (gameObject.transform.parent.gameObject);
	}
}
