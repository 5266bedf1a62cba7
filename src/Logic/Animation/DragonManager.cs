/*
 * Controls a dragon skeleton: ShowDragon loops LD_XH and DragonCollect plays baoza_2 once. When
 * baoza_2 ends or completes, the dragon switches to looping LD_fei, is raised to sorting order 150
 * and plays the fly voice; EggBreak spawns the break effect prefab at a given position.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class DragonManager : MonoBehaviour {
	private SkeletonAnimation m_Aniamtion;
	private Transform m_transform;
	public GameObject DragonEggBreakEffect;
	
	void Start()
	{
		m_transform = transform;
		m_Aniamtion = m_transform.GetComponent<SkeletonAnimation>();
		m_Aniamtion.state.End += new Spine.AnimationState.TrackEntryDelegate(state_End);
		m_Aniamtion.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
	}

	private void state_End(TrackEntry trackEntry)
	{
		if(trackEntry.ToString()=="baoza_2")
		{
			m_Aniamtion.state.SetAnimation(0,"LD_fei",true);
			m_transform.GetComponent<MeshRenderer>().sortingOrder = 150;
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Bird_Fly);
		}
	}
	

	public void ShowDragon()
	{
		m_Aniamtion.state.SetAnimation(0, "LD_XH", true);
	}

	public void DragonCollect()
	{
		try
		{
			transform.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "baoza_2", false);
		}catch{}
	}

	public void EggBreak(Vector3 m_pos)
	{
		GameObject m_gameObject = (GameObject)Instantiate(DragonEggBreakEffect, m_pos, Quaternion.identity);
	}
}
