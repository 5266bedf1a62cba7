/*
 * Grows jelly on the board, plays portal animations, and runs stone makers that fire stones down a
 * lane. CheckStoneMaker walks each maker's lane through checkSquareMakeStone, counts the free
 * cells, and queues ready makers into Level_StoneMaker_Ready with a depth. CreateStone must run
 * after that pass: it clears or pushes the items in each lane and animates the new stones in.
 * Makers share checkedPos_StoneMaker, so a cell is counted for at most one ready maker. Grid
 * indices are shifted by 4 and scaled by UnitScale to get local positions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public partial class M_GamePlay : MonoBehaviour 
{
	//静态的全局
	public static M_GamePlay Instance = null;

	private enum JellyOrder
	{
		Normal,
		Empty,
		MultipleElimination
	}

	/// <summary>
	/// Replaces the item at (x,y) with a jelly block and hands the old item and the direction to
	/// the jelly animation. It also registers the block in Level_Jelly and adds one to the jelly
	/// collection target when checkCollectionColor returns a positive id.
	/// </summary>
	private void CreateNewJelly(int directionIndex, int x, int y)
	{
		GameObject fallItem = ItemPool [x, y];

		// Index 4 maps to the local origin; for example, x=6 gives 2*UnitScale.
		Vector3 Pos_Temp = new Vector3 ((x - 4) * UnitScale, (y - 4) * UnitScale);
		
		GameObject BlockBox;

		BlockBox = (GameObject)Instantiate (m_Blocks[17], Vector3.zero, Quaternion.identity);
		BlockBox.transform.parent = m_transform;
		BlockBox.transform.localPosition = Pos_Temp;

		BlockBox.GetComponent<ItemManager> ().ItemType = M_ItemType.Jelly;
		FloorPool [x, y].setState_Upper (M_SquareState.Jelly);
		
		BlockBox.GetComponent<StoneManager> ().SetJellyAnim (directionIndex, fallItem);

		M_Functions.SetItemLayer (BlockBox, y);
		ItemPool [x, y] = BlockBox;
		Level_Jelly.Add (BlockBox);

		m_leveManager.isMod_Jelly = true;
		int collectId = m_leveManager.checkCollectionColor (M_ItemColor.Color_Jelly);
		if (collectId > 0) {
			m_leveManager.m_UIHeadManager.AddNeedCount(collectId,1);
		}
	}

	//检查传送门与通道口
	public bool CheckIsDoorIn(int x, int y) 
	{
		// Indices are shifted by 4 before the edge check, and an edge hit returns false without
		// reading FloorPool.
		if (checkEdgeByIndex (new Vector2 (x, y)-Vector2.one*4))
			return false;
		return FloorPool [x, y].isDoorIn;
	}
	
	public void DoorInAnim(int x, int y) 
	{
		if (checkEdgeByIndex (new Vector2 (x, y)-Vector2.one*4))
			return;

		if (FloorPool [x, y].isDoorIn) {
			m_leveManager.Dic_PassDoorPair[FloorPool [x, y].ID_DoorIn].Src_DoorIn.DoActiveIn();
		}
	}

	public void DoorOutAnim(int x, int y) 
	{
		if (checkEdgeByIndex (new Vector2 (x, y)-Vector2.one*4))
			return;

		// The portal pair is looked up by the entrance ID, so only cells flagged isDoorIn trigger
		// the exit door's animation.
		if (FloorPool [x, y].isDoorIn) {
			m_leveManager.Dic_PassDoorPair[FloorPool [x, y].ID_DoorIn].Src_DoorOut.DoActiveOut();
		}
	}

	public void CheckStoneMaker()
	{
		// Cleared once per pass; afterwards it holds the cells already counted by a ready maker.
		checkedPos_StoneMaker.Clear ();
		for (int i = 0, index = m_leveManager.Level_StoneMachineInfos.Count; i < index; i ++) 
		{	
			StoneMakerInfo m_info = m_leveManager.Level_StoneMachineInfos[i];
			m_info.Manager.ProductCount = 0;
			int checkedCount = checkedPos_StoneMaker.Count;
			// Walks the lane from StartPos itself (k=0), one cell at a time, until the check
			// returns false.
			for(int k = 0;checkSquareMakeStone(m_info,m_info.StartPos + (m_info.Vec_Forward)*k);k++){;}
			// A maker that did not become ready gives back the cells it claimed, so later makers
			// can still count them.
			if(Level_StoneMaker_Ready.Contains(m_info) == false)
			{
				while(checkedPos_StoneMaker.Count > checkedCount)
				{
					checkedPos_StoneMaker.RemoveAt(checkedPos_StoneMaker.Count-1);
				}	
			}
		}
	}

	/// <summary>
	/// Returns false to stop the scan. At the grid edge or an immovable cell, a maker with at least
	/// one free cell is queued, with MakeDeepth set to the last cell before the stop. For example,
	/// StartPos (4,8) firing down and stopping at (4,5) gives 3-1=2. A Block1–3 cell stops the scan
	/// without queuing the maker.
	/// </summary>
	private bool checkSquareMakeStone(StoneMakerInfo m_info,Vector2 pos)
	{
		int posX = (int)pos.x;
		int posY = (int)pos.y;

		if (checkEdgeByIndex (pos - Vector2.one * 4)) {
			if(m_info.Manager.ProductCount>0)
			{
				m_info.MakeDeepth = Mathf.RoundToInt((m_info.StartPos - pos).magnitude)-1;
				Debug.Log(m_info.StartPos+"-> deepth ="+m_info.MakeDeepth);
				Level_StoneMaker_Ready.Add(m_info);
			}
			return false;
		}

		if(FloorPool[posX,posY].SquareState == M_SquareState.Block1
		|| FloorPool[posX,posY].SquareState == M_SquareState.Block2
		|| FloorPool[posX,posY].SquareState == M_SquareState.Block3) 
		{
			return false;
		}

		if(FloorPool[posX,posY].CanMove == false)
		{
			if(m_info.Manager.ProductCount>0)
			{
				m_info.MakeDeepth = Mathf.RoundToInt((m_info.StartPos - pos).magnitude)-1;
				Debug.Log(m_info.StartPos+"-> deepth ="+m_info.MakeDeepth);
				Level_StoneMaker_Ready.Add(m_info);
			}
			return false;
		}

		if (IsSquareCanCreateStone (posX, posY)) 
		{
			if(checkedPos_StoneMaker.Contains(pos) == false)
			{
				checkedPos_StoneMaker.Add(pos);
				m_info.Manager.ProductCount ++;
			}
		}
		return true;
	}

	private bool IsSquareCanCreateStone(int x, int y)
	{
		// Only a Normal floor that holds nothing, or holds a Normal item, can take a stone.
		if(FloorPool[x,y].SquareState == M_SquareState.Normal
		&& (ItemPool[x,y]==null || ItemPool[x,y].GetComponent<ItemManager>().ItemType==M_ItemType.Normal))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Handles queued makers first in, first out, walking each lane from its far end back to
	/// StartPos before spawning stones.
	/// </summary>
	private IEnumerator CreateStone()
	{
		bool hasDrop = false;
		while(Level_StoneMaker_Ready.Count>0) 
		{
			StoneMakerInfo _maker = Level_StoneMaker_Ready[0];
			Level_StoneMaker_Ready.RemoveAt(0);
			if(_maker.Manager.ProductCount>0)
			{
				// MakeDeepth shrinks inside this loop whenever an item is pushed, so it always
				// names the farthest cell still free to receive something.
				for(int deep = _maker.MakeDeepth ; deep >= 0 ; deep -- )
				{
					int posX = (int)(_maker.StartPos.x + _maker.Vec_Forward.x * deep);
					int posY = (int)(_maker.StartPos.y + _maker.Vec_Forward.y * deep);
					if(IsSquareCanCreateStone(posX,posY))
					{
						GameObject item = ItemPool[posX,posY];
						if(item!=null)
						{
							// Removals are staggered one StoneMakeSpeed step per cell. For
							// example, ProductCount 2, MakeDeepth 2 and deep 2 give a wait of 1;
							// negative waits clamp to 0.
							float wait = _maker.Manager.ProductCount+deep-_maker.MakeDeepth-1;
							if(wait<0) wait = 0;
							int final_i = deep;
							Common_Expand.delayCall(this,() =>{
								m_moveEffectManager.removeItem(item,_maker.StartPos+_maker.Vec_Forward*final_i,1,false,false,false);
							},Vals.Inst.StoneMakeSpeed*(wait));
							// The pool slot is freed now, so the spawn loop can fill it before the
							// delayed removal runs.
							ItemPool[posX,posY]=null;
						}
					}
					else
					{
						GameObject item = ItemPool[posX,posY];
						if(item!=null)
						{
							// An item that cannot be replaced is pushed to the farthest free cell.
							// A Block state on its source cell is copied to that cell after the
							// same delay.
							ItemPool[posX,posY]=null;
							Vector2 posEnd = _maker.StartPos+_maker.Vec_Forward*_maker.MakeDeepth;
							ItemPool[(int)posEnd.x,(int)posEnd.y]=item;
							M_Functions.SetItemLayer(item,(int)posEnd.y);
							if(deep < _maker.MakeDeepth)
							{
								// time covers MakeDeepth-deep cells at one step per cell. For
								// example, ProductCount 2, MakeDeepth 3 and deep 1 give wait 0 and
								// time 2 steps.
								float wait = Vals.Inst.StoneMakeSpeed*(_maker.Manager.ProductCount+deep-_maker.MakeDeepth);
								float time = Vals.Inst.StoneMakeSpeed*(_maker.MakeDeepth-deep);

								Debug.Log(wait+time + "@"+Time.time);

								// CheckSpecial receives the arrival time. Any true result makes
								// the pass end with a destroy-and-refill.
								bool isspecial = CheckSpecial(item,posEnd,wait+time);
								if( isspecial ) hasDrop = true;
								Common_Expand.delayCall(this,() =>{
									Vector3 posEnd_local = (posEnd-Vector2.one*4)*UnitScale;
									posEnd_local.z = -9 + posEnd.y;
									m_moveEffectManager.CompressedMove(item, posEnd_local , (int)_maker.forward <3,time);
								},wait);
								if(FloorPool[posX,posY].SquareState == M_SquareState.Block1){
									Common_Expand.delayCall(this,() =>{
										FloorPool[(int)posEnd.x,(int)posEnd.y].setState_Upper(M_SquareState.Block1);
									},wait);
								}else if(FloorPool[posX,posY].SquareState == M_SquareState.Block2){
									Common_Expand.delayCall(this,() =>{
										FloorPool[(int)posEnd.x,(int)posEnd.y].setState_Upper(M_SquareState.Block2);
									},wait);
								}else if(FloorPool[posX,posY].SquareState == M_SquareState.Block3){
									Common_Expand.delayCall(this,() =>{
										FloorPool[(int)posEnd.x,(int)posEnd.y].setState_Upper(M_SquareState.Block3);
									},wait);
								}
							}
							// The next pushed item lands one cell nearer to StartPos.
							_maker.MakeDeepth -- ;
							Debug.Log("深度 = "+_maker.MakeDeepth);
						}
					}
				}
				Debug.Log("需要生成数量："+_maker.Manager.ProductCount+"/"+_maker.MakeDeepth);
				// Spawns one stone for each CanMake call; each stone starts one cell behind
				// StartPos.
				while(_maker.Manager.CanMake())
				{
					_maker.Manager.DoMake();

					GameObject newBlock = (GameObject)Instantiate (m_Blocks[0], Vector3.zero, Quaternion.identity);
					newBlock.transform.parent = m_transform;
					newBlock.GetComponent<StoneManager>().SetStone(_maker.StoneType,false);

					Vector2 posEnd = _maker.StartPos+_maker.Vec_Forward*_maker.MakeDeepth;
					Vector3 positionStart = (_maker.StartPos-Vector2.one*4-_maker.Vec_Forward)*UnitScale;
					positionStart.z = -9 + posEnd.y;
					newBlock.transform.localPosition =positionStart;
					// The stone draws at order 101 while it fades in, then drops back to 100.
					newBlock.GetComponentInChildren<SpriteRenderer>().sortingOrder = 101;
					MyDotweenAdd.FadeSpriteFrom(newBlock,0,Vals.Inst.StoneMakeSpeed*0.8f,Ease.Linear);
					Common_Expand.delayCall(this,() =>{
						newBlock.GetComponentInChildren<SpriteRenderer>().sortingOrder = 100;
					},Vals.Inst.StoneMakeSpeed*0.8f);
					newBlock.transform.DOScale(0,Vals.Inst.StoneMakeSpeed*1.2f).SetEase(Curve_StoneMake_ItemIn_Scale).From();

					Vector3 positionEnd = (posEnd-Vector2.one*4)*UnitScale;
					positionEnd.z = -9 + posEnd.y;
					// The travel time is MakeDeepth+1 steps because the stone starts one cell
					// before StartPos, which keeps the speed at one step per cell.
					newBlock.transform.DOLocalMove(positionEnd,Vals.Inst.StoneMakeSpeed*(_maker.MakeDeepth+1),false).SetEase(Ease.Linear);
					// The target cell is claimed in ItemPool and FloorPool at once, before the
					// stone arrives.
					ItemPool[(int)posEnd.x,(int)posEnd.y] = newBlock;
					FloorPool[(int)posEnd.x,(int)posEnd.y].setState_Upper(_maker.StoneType);

					_maker.MakeDeepth--;
					if(_maker.MakeDeepth<0 && _maker.Manager.ProductCount>0)
					{
						Debug.LogError("生成数量错误：deep = "+_maker.MakeDeepth+" while count = "+_maker.Manager.ProductCount);
					} 

					// With this wait, all stones from one maker arrive together. For example,
					// depths 2 and 1 take 3 and 2 steps and start 1 step apart.
					yield return new WaitForSeconds(Vals.Inst.StoneMakeSpeed);
				}
			}
		}

		// One frame passes after all makers are done. A special arrival then triggers
		// destroyAndCreatNewItems; otherwise the state becomes waitToCheck.
		yield return null;
		Debug.Log("check @ "+Time.time);
		if (hasDrop) {
			m_gameState = M_GameState.justWait;
			destroyAndCreatNewItems();
		} else {
			m_gameState = M_GameState.waitToCheck;
		}
	}
}
