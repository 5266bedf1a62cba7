/*
 * Sets up an ice-bear obstacle on the board and plays its removal. InitIceBear picks one of three
 * layouts from the item's type, turns on the matching ice pieces and bear, writes those pieces
 * into the game's ItemPool cells and hooks the Spine completion callback. CleanIce breaks one
 * piece per matching hit. When no pieces remain, it clears the floor cells and either destroys the
 * object or starts collection. Collection is a chain: CollectIceBear plays "RC" with a scatter
 * tween, state_End reacts to its end by looping "FEI" and calling FlyIceBear, which flies the bear
 * to a collection slot and destroys it on arrival.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class IceBearManager : MonoBehaviour
{
	[SerializeField]
	private GameObject[] bears;
	[SerializeField]
	private GameObject[] bigColIces;
	[SerializeField]
	private GameObject[] smallRowIces;
	[SerializeField]
	private GameObject[] smallColIces;

	[SerializeField]
	private AnimationCurve m_Curve_Scale;
	[SerializeField]
	private AnimationCurve m_Curve_Move;

	/// <summary>
	/// Reaching zero in CleanIce runs the cleared path once; after that every CleanIce call returns
	/// false at once.
	/// </summary>
	private int surplusIceNum; // 冰块数量
	/// <summary>
	/// Slot from checkCollectionColor; 1 to 3 pick a target in CollectIceBear, while 0 or less
	/// means the bear is destroyed instead of collected.
	/// </summary>
	private int collectIndex;
	private Vector2 targetPos;

	/// <summary>
	/// Set to the array InitIceBear chose; CleanIce pairs its index i with OccupyPos[i], so both
	/// must list cells in the same order.
	/// </summary>
	private GameObject[] currentIces;

	private IceBearItem m_iceBear;
	private SkeletonAnimation bearAnimation;
	/// <summary>
	/// "D_" for the big bear, "X_" for the small ones, prepended to the animation names "RC" and
	/// "FEI".
	/// </summary>
	private string animHead = string.Empty;
    
    public void InitIceBear(IceBearItem iceBearItem)
	{
		m_iceBear = iceBearItem;
		int x = m_iceBear.IceBear_PosX;
		int y = m_iceBear.IceBear_PosY;
		switch (m_iceBear.IceBearType)
		{
			case M_ItemType.Big_Col_IceBear:
				// The big column layout is two cells wide and three tall; pieces 0 to 5 fill rows
				// y, y+1, y+2 left then right, each layered by its own row.
				surplusIceNum = 6;
				for (int i = 0; i < bigColIces.Length; i++)
				{
					bigColIces[i].SetActive(true);
				}
				bears[0].SetActive(true);
				animHead = "D_";
				bearAnimation = bears[0].GetComponent<SkeletonAnimation>();

				currentIces = bigColIces;
				M_GamePlay.Instance.ItemPool[x, y] = bigColIces[0];
				M_Functions.SetItemLayer(bigColIces[0], y);
				M_GamePlay.Instance.ItemPool[x + 1, y] = bigColIces[1];
				M_Functions.SetItemLayer(bigColIces[1], y);
				M_GamePlay.Instance.ItemPool[x, y + 1] = bigColIces[2];
				M_Functions.SetItemLayer(bigColIces[2], y + 1);
				M_GamePlay.Instance.ItemPool[x + 1, y + 1] = bigColIces[3];
				M_Functions.SetItemLayer(bigColIces[3], y + 1);
				M_GamePlay.Instance.ItemPool[x, y + 2] = bigColIces[4];
				M_Functions.SetItemLayer(bigColIces[4], y + 2);
				M_GamePlay.Instance.ItemPool[x + 1, y + 2] = bigColIces[5];
				M_Functions.SetItemLayer(bigColIces[5], y + 2);
				break;
			case M_ItemType.Small_Row_IceBear:
				surplusIceNum = 2;
				for (int i = 0; i < smallRowIces.Length; i++)
				{
					smallRowIces[i].SetActive(true);
				}
				bears[1].SetActive(true);
				animHead = "X_";
				bearAnimation = bears[1].GetComponent<SkeletonAnimation>();

				currentIces = smallRowIces;
				M_GamePlay.Instance.ItemPool[x, y] = smallRowIces[0];
				M_Functions.SetItemLayer(smallRowIces[0], y);
				M_GamePlay.Instance.ItemPool[x + 1, y] = smallRowIces[1];
				M_Functions.SetItemLayer(smallRowIces[1], y);
				break;
			case M_ItemType.Small_Col_IceBear:
				surplusIceNum = 2;
				for (int i = 0; i < smallColIces.Length; i++)
				{
					smallColIces[i].SetActive(true);
				}
				bears[2].SetActive(true);
				animHead = "X_";
				bearAnimation = bears[2].GetComponent<SkeletonAnimation>();

				currentIces = smallColIces;
				M_GamePlay.Instance.ItemPool[x, y] = smallColIces[0];
				M_Functions.SetItemLayer(smallColIces[0], y);
				M_GamePlay.Instance.ItemPool[x, y + 1] = smallColIces[1];
				M_Functions.SetItemLayer(smallColIces[1], y + 1);
				break;
		}
		// This subscription is what lets state_End continue the collection chain after "RC" ends.
		bearAnimation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
	}

	public bool CleanIce(Vector2 centerPos)
	{
		if (surplusIceNum < 1)
		{
			return false;
		}
		for (int i = 0; i < m_iceBear.OccupyPos.Count; i++)
		{
			// The activeSelf check keeps a second hit on an already broken cell from counting
			// again.
			if (m_iceBear.OccupyPos[i] == centerPos && currentIces[i].activeSelf)
			{
				currentIces[i].SetActive(false);
				PoolMaster.GetInstance().SpawnItem(PoolType.IceBlockBreak, currentIces[i].transform.position, Quaternion.identity);
				surplusIceNum--;
				// Example: a small bear starts at 2, so the second distinct hit brings it to 0 and
				// runs this branch.
				if (surplusIceNum < 1)
				{
					for (int j = 0; j < m_iceBear.OccupyPos.Count; j++)
					{
						// Every occupied cell's floor is cleaned, not only the one just hit.
						M_GamePlay.Instance.FloorPool[(int)m_iceBear.OccupyPos[j].x, (int)m_iceBear.OccupyPos[j].y].cleanBlock();
					}
					collectIndex = LevelManager.Instance.checkCollectionColor(M_ItemColor.Color_IceBear);
					if (collectIndex > 0)
					{
						CollectIceBear();
						LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
					}
					else
					{
						Destroy(gameObject);
					}

					// True only for the hit that finished the bear; partial hits fall through to
					// false.
					return true;
				}
			}
		}
        return false;
    }
    
    /// <summary>
    /// 消失动作
    /// </summary>
    private void CollectIceBear()
    {
        // Kept in flyItems while in flight; FlyIceBear's completion removes it again.
        if (!M_GamePlay.Instance.flyItems.Contains(gameObject))
        {
            M_GamePlay.Instance.flyItems.Add(gameObject);
        }
        // For any other index targetPos keeps its earlier value.
        if (collectIndex == 1)
        {
            targetPos = LevelManager.Instance.m_CollectionPos1;
        }
        else if (collectIndex == 2)
        {
            targetPos = LevelManager.Instance.m_CollectionPos2;
        }
        else if (collectIndex == 3)
        {
            targetPos = LevelManager.Instance.m_CollectionPos3;
        }
		// Raises the draw order so the bear renders above the board while it flies.
		bearAnimation.GetComponent<MeshRenderer>().sortingOrder = 260;
		// One random factor scales both tweens, so the move lasts 0.4 to 0.6 s and the tilt 0.56
		// to 0.84 s.
		float moveDuration = UnityEngine.Random.Range(0.8f, 1.2f);
		bearAnimation.state.SetAnimation(0, animHead + "RC", false);
		bearAnimation.state.TimeScale = UnityEngine.Random.Range(0.85f, 1.15f);
		// Each target coordinate is an integer from -100 to 99, since the integer Range excludes
		// its maximum.
		bearAnimation.transform.DOMove(new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100)), 0.5f * moveDuration).SetEase(Ease.OutCubic);
		bearAnimation.transform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(-10, 10)), 0.7f * moveDuration).SetEase(Ease.OutSine);
	}

	private void FlyIceBear()
	{
		SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Key, 1, false);
		float moveDuration = 1f;
		// Start, a point 80% of the way to the target, then the target; e.g. start (0,0) and
		// target (100,50) give a middle point of (80,40).
		Vector3[] Paths = new Vector3[3];
		Paths[0] = bearAnimation.transform.position;
		Paths[2] = targetPos;
		Paths[1] = Paths[0] * 0.2f + Paths[2] * 0.8f;
		bearAnimation.transform.DOPath(Paths, moveDuration).SetEase(m_Curve_Move).OnComplete(() =>
		{
			LevelManager.Instance.AddCollection(collectIndex, 1);
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
			if (M_GamePlay.Instance.flyItems.Contains(gameObject))
			{
				M_GamePlay.Instance.flyItems.Remove(gameObject);
			}
			Destroy(gameObject);
		});
		bearAnimation.transform.DOScale(0.4f, moveDuration).SetEase(m_Curve_Scale);
		bearAnimation.transform.DORotate(Vector3.zero, moveDuration).SetEase(Ease.InBack);
	}

	private void state_End(Spine.TrackEntry trackEntry)
	{
		// The entry's text is its animation name; both "RC" variants lead to the fly step, and
		// other completions, such as the looping "FEI", are ignored.
		switch (trackEntry.ToString())
		{
			case "D_RC":
				bearAnimation.state.SetAnimation(0, animHead + "FEI", true);
				FlyIceBear();
				break;
			case "X_RC":
				bearAnimation.state.SetAnimation(0, animHead + "FEI", true);
				FlyIceBear();
				break;
		}
	}
}
