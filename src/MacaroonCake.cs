/*
 * One cake on a macaroon plate. InitCake picks a skin from the color index. CleanCake removes the
 * cake once: if macaroons are being collected, it plays "4_collect", whose event passes the "mkl"
 * bone's world position to MoveEffectManager; otherwise it plays "3_boom". State_Complete destroys
 * the cake after either animation, and OnDestroy removes it from flyItems.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class MacaroonCake : MonoBehaviour
{
	[SerializeField]
	private Spine.Unity.SkeletonAnimation cakeAnim;

	private int _colorID;
	private bool isBoom;

	public void InitCake(int index)
	{
		_colorID = index;
		string skinName = "qian";
		// Index 0 uses skin "qian"; any positive index uses "sheng".
		if (_colorID > 0)
		{
			skinName = "sheng";
		}
		cakeAnim.skeleton.SetSkin(skinName);
		cakeAnim.state.Complete += new Spine.AnimationState.TrackEntryDelegate(State_Complete);
	}

	public void CleanCake()
	{
		if (isBoom)
		{
			return;
		}
		// Makes cleaning one-shot and blocks later jumps.
		isBoom = true;
		cakeAnim.GetComponent<MeshRenderer>().sortingOrder = 300;
		// The cake is registered in flyItems only when one step or fewer remains.
		if (LevelManager.Instance.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(gameObject))
		{
			M_GamePlay.Instance.flyItems.Add(gameObject);
		}
        if (Common_Expand.contains(LevelManager.Instance.m_Collections, Collections.Macaroon))
        {
            cakeAnim.state.SetAnimation(0, "4_collect", false).Event += (t, e) =>
              {
                  MoveEffectManager.Instance.MacaroonCollect(GetComponent<Spine.Unity.SkeletonRenderer>().skeleton.FindBone("mkl")
					.GetWorldPosition(cakeAnim.transform), _colorID);
              };
        }
        else
        {
            cakeAnim.state.SetAnimation(0, "3_boom", false);
        }
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Macaron_Out);
    }

	private void State_Complete(Spine.TrackEntry trackEntry)
	{
		switch (trackEntry.ToString())
		{
			case "4_collect":
				Destroy(gameObject);
				break;
			case "3_boom":
				Destroy(gameObject);
				break;
			case "2_jump":
				if (isBoom)
				{
					CleanCake();
				}
				else
				{
					// After a jump, an uncleaned cake returns to "1_wait".
					cakeAnim.state.SetAnimation(0, "1_wait", false);
				}
				break;
		}
	}

	public void CakeJump()
	{
		if (isBoom)
		{
			return;
		}
		cakeAnim.state.SetAnimation(0, "2_jump", false);
	}

	private void OnDestroy()
	{
		if (M_GamePlay.Instance.flyItems.Contains(gameObject))
		{
			M_GamePlay.Instance.flyItems.Remove(gameObject);
		}
	}
}
