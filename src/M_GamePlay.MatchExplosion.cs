/*
 * Resolves matched groups on the 9x9 board during play: it scores them, records collection-task
 * progress, pulls matched items into their centre cell, and turns that cell into a special item
 * when the match shape earns one. doOrderExplosions walks m_AllOrderExplosionPairs group by group
 * and hands each pair to doPairExplosionInOrderGroup, which starts CreateMultyItems to place the
 * reward item at the centre. Board state is shared through the ItemPool and FloorPool grids and
 * the m_ItemPoint_* position lists. explosionCount is raised before each piece of work and lowered
 * when that work ends, often after a timed wait, so it counts work still in flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class M_GamePlay : MonoBehaviour {

	/// <summary>
	/// Applies one step of a five-match effect to cell m_pos and returns whatever ItemPool then
	/// holds there: null, the same item, or a new cross item. Index 1001 or 1010 turns a Normal
	/// item into a cross item, and 1002 or 1020 turns it into a row or column four-match item. Any
	/// other index changes nothing except the optional lightning effect.
	/// </summary>
	public GameObject resetFiveMarchExplosionItems(int index, Vector2 m_pos,bool isHarvest)
	{
		// Decremented on every call, even when the cell turns out to be empty.
		fiveMarchCount--;
		// Positions arrive as floats, so they are rounded to get grid indices. For example,
		// (3.0001, 7.9998) becomes cell (3, 7).
		int x = Mathf.RoundToInt(m_pos.x);
		int y = Mathf.RoundToInt(m_pos.y);
		GameObject item = ItemPool[x, y];
		if (item != null)
		{
			if (isToolMarch)
			{
				// Grid-to-scene mapping used throughout this file: (pos - 4) * UnitScale puts cell
				// (4, 4) at the origin. Cell (8, 0) lands at (4, -4) * UnitScale, plus the board
				// offset.
				var go = Instantiate(m_lightning, (m_pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset, Quaternion.identity);
				go.name = "FiveEffect";
				go.transform.parent = item.transform;
				go.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(1, M_Functions.AniamtionAction.putong_xunhuan_5, true);
				item.GetComponent<ItemManager>().StartFiveMarchDance();
			}
			// Only Normal items are converted. Items that are already special keep their type.
			if (item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
			{
				if (index == 1001 || index == 1010)
				{
					M_ItemColor itemColor = m_FiveMarchColor;
					// A harvest keeps the item's own colour. Otherwise the cross item takes the
					// shared five-match colour.
					if (isHarvest)
					{
						itemColor = item.GetComponent<ItemManager>().m_Color;
					}
					// Unity's Destroy is deferred to the end of the frame, so CreateCrossItem can
					// still read the old item's localPosition from ItemPool on the next line.
					Destroy(ItemPool[x, y]);
					ItemPool[x, y] = CreateCrossItem(new Vector2(x, y), itemColor);
					ItemPool[x, y].transform.localScale = Vector2.one * 1;
					// For a harvest the dance starts right away and is started again after 0.35 s,
					// but only if the cell is still filled then. The lambda reads ItemPool when it
					// runs, not now.
					if (isHarvest) {
						m_moveEffectManager.entrance(ItemPool[x, y], m_pos, 0, false);
						Common_Expand.delayCall(this, () =>
						{
							if (ItemPool[x, y] != null) {
								ItemPool[x, y].GetComponent<ItemManager>().StartFiveMarchDance();
							}
						}, 0.35f);
						if (ItemPool [x, y] != null) {
							ItemPool [x, y].GetComponent<ItemManager> ().StartFiveMarchDance ();
						}
					}
				}
				else if (index == 1002 || index == 1020)
				{
					LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
					GameObject go;
					var type = M_ItemType.FourMarch_Column;
					// Alternates the orientation. The first conversion (counter 0) is a column and
					// the second (counter 1) is a row. From then on k is replaced by
					// M_Functions.RandomInt(2), and any k other than 0 gives a row.
					int k = FiveMarch2FourMarch;
					if (k > 1) {
						k = M_Functions.RandomInt(2);
					}
					// The row variant uses the same prefab rotated 90 degrees about Z.
					if (k == 0) {
						go = GameObject.Instantiate(m_MultyItems[0], Vector3.zero, Quaternion.identity);
					} else {
						type = M_ItemType.FourMarch_Row;
						go = GameObject.Instantiate(m_MultyItems[0], Vector3.zero, Quaternion.Euler(0, 0, 90));
					}
					FiveMarch2FourMarch++;
					go.transform.parent = ItemPool[x, y].transform;
					go.transform.localPosition = new Vector3(0, 0, -0.5f);
					ItemManager itemManager = ItemPool[x, y].GetComponent<ItemManager>();
					itemManager.ItemType = type;
					itemManager.isIcing = false;
			        // The spawned animation is shrunk to zero and handed to Common_Expand.destroy,
			        // so the new look comes from the sprite swap below rather than from the
			        // prefab.
			        go.GetComponent<Spine.Unity.SkeletonAnimation>().transform.localScale = Vector3.zero;
			        Common_Expand.destroy(go.GetComponent<Spine.Unity.SkeletonAnimation>().gameObject);
					// Sprite slots: a row uses m_newSprChange[0] and a column uses
					// m_newSprChange[1]. CreateMultyItems uses the same mapping. A null slot keeps
					// the current sprite.
					if (type == M_ItemType.FourMarch_Row) {
						if (itemManager.m_newSprChange[0] != null) {
							itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[0];
						}
                    } else {
						if (itemManager.m_newSprChange[1] != null) {
	                        itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[1];
                        }
                    }
				}
			}
		}

		// Read again from the pool because the branch above may have replaced the object.
		return ItemPool[x, y];
	}
    /// <summary>
    /// Coroutine that resolves every group in m_AllOrderExplosionPairs in order. Each group is a
    /// list of pair-lists, and each pair-list holds grid positions. Each pair is exploded through
    /// doPairExplosionInOrderGroup, then the group is scored.
    /// </summary>
    IEnumerator doOrderExplosions()
    {
        // Fallback colour for the floating score. It is overwritten by the colour of the last
        // in-board occupied cell seen in the group.
        Color scoreColor = Vals.Inst._floatScoreColors[0];
        for (int n = 0; n < m_AllOrderExplosionPairs.Count; n++)
        {
            int ItemCount = 0;
            Vector2 m_ScorePos = Vector2.zero;
            // Set to the first position in the group that also appears in m_ItemPoint_All. The
            // score label is shown there instead of at the group's average position.
            Vector2 m_NewItemPoint = M_Functions.Pos_Unavailable;
            // This group-level increment is matched by the decrement after the group's trailing
            // yield.
            explosionCount++;
            ArrayList m_group = (ArrayList)m_AllOrderExplosionPairs[n];
            for (int i = 0; i < m_group.Count; i++)
            {
                ArrayList m_pairs = (ArrayList)m_group[i];
                ArrayList m_CheckPairs = new ArrayList();
                for (int j = 0; j < m_pairs.Count; j++)
                {
                    ArrayList m_pair = (ArrayList)m_pairs[j];
                    // Off-board positions still count toward ItemCount and the score position sum.
                    // Only the pool lookups below skip them.
                    ItemCount += m_pair.Count;
                    for (int jj = 0; jj < m_pair.Count; jj++)
                    {
                        Vector2 pos = (Vector2)m_pair[jj];
                        m_ScorePos += pos;
                        // Valid grid indices are 0..8 on both axes. Anything outside is skipped
                        // before ItemPool is indexed.
                        if (Mathf.RoundToInt(pos.x) < 0 || Mathf.RoundToInt(pos.x) > 8 || Mathf.RoundToInt(pos.y) < 0 || Mathf.RoundToInt(pos.y) > 8)
                        {
                            continue;
                        }
                        if (ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] != null)
                        {
                            scoreColor = Common_Expand.getScoreColor(ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)]);
                        }
                        if (m_NewItemPoint == M_Functions.Pos_Unavailable && m_ItemPoint_All.Contains(pos))
                        {
                            m_NewItemPoint = pos;
                        }
                    }
                    // Raised before each pair. doPairExplosionInOrderGroup lowers it once at its
                    // end.
                    explosionCount++;
                    doPairExplosionInOrderGroup(m_pair);
                    // In harvest mode the pairs go off one at a time, 0.05 to 0.1 s apart.
                    // Otherwise the whole group runs in one frame.
                    if (isHarvest)
                    {
                        yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
                    }
                }
            }
            // Only groups with three or more items score.
            if (ItemCount > 2)
            {
                // Grows quadratically: 3 items score 3*2*10 = 60, 4 score 120, and 5 score 200.
                int score = ItemCount * (ItemCount - 1) * 10;
                // Without a marked point, the label goes at the average position. Cells (2,3),
                // (3,3) and (4,3) average to (3,3), which maps to (-1,-1) * UnitScale.
                if (m_NewItemPoint == M_Functions.Pos_Unavailable)
                {
                    m_ScorePos = (m_ScorePos / ItemCount - Vector2.one * 4) * UnitScale;
                }
                else
                {
                    m_ScorePos = (m_NewItemPoint - Vector2.one * 4) * UnitScale;
                }
                // Harvest explosions never add score.
                if (!isHarvest)
                {
                    m_leveManager.addScore(
                        score, 
                        m_ScorePos + M_Functions.GamePosOffset, 
                        0.2f, 
                        scoreColor);
                }
            }
            // Waits one frame before lowering the group's count and moving on.
            yield return null;
            explosionCount--;
        }
        // Lowers the counter once more after all groups are done, beyond the per-group decrements.
        explosionCount--;
        yield return null;
    }
    /// <summary>
    /// Explodes one pair. If any position in m_ItemPoint_All lies in the pair, each such position
    /// becomes a centre that the pair's items converge into and where a reward item is made.
    /// Otherwise the items are simply removed. Either way, the collected colours are passed to
    /// checkCleanBlock and explosionCount is lowered once at the end.
    /// </summary>
    void doPairExplosionInOrderGroup(ArrayList m_pair)
    {
        // soundCombo rises by one per pair and stops at 9.
        if (soundCombo < 9)
        {
            soundCombo++;
        }
        bool isCenter = false;
        Vector2 center = Vector2.zero;
        System.Collections.ArrayList colorArrayList = new System.Collections.ArrayList();
        List<Vector2> CleanDragonPos = new List<Vector2>();
        M_ItemColor bombColor = M_ItemColor.Color_Null;
        bool isChangeOver = false;
        // Scans m_ItemPoint_All from the end. If several of its points lie in the pair, each is
        // handled as a centre, and the one nearest the front of the list is the last one written
        // to center.
        for (int ii = m_ItemPoint_All.Count - 1, jj = m_ItemPoint_All.Count; ii >= 0; ii--)
        {
            Vector2 point = (Vector2)m_ItemPoint_All[ii];
            if (m_pair.Contains(point))
            {
                // Fetched before the inner loop. The inner loop may clear other cells, but the
                // centre item stays referenced here.
                GameObject itemX = ItemPool[Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.y)];

                isCenter = true;
                center = point;
                int power = 0;
                bool hasDragon = false;
                int iceCream = 0;
                // Inner pass over every position in the pair: it tallies ice, task progress and
                // power, and decides what each item does.
                for (int p = 0; p < m_pair.Count; p++)
                {
                    var thisPos = (Vector2)m_pair[p];
                    if (Mathf.RoundToInt(thisPos.x) < 0 || Mathf.RoundToInt(thisPos.x) > 8 ||
                            Mathf.RoundToInt(thisPos.y) < 0 || Mathf.RoundToInt(thisPos.y) > 8)
                    {
                        continue;
                    }
                    System.Collections.ArrayList thisPair = new System.Collections.ArrayList();
                    GameObject thisItem = ItemPool[Mathf.RoundToInt(thisPos.x), Mathf.RoundToInt(thisPos.y)];
                    // Iced items are counted so they can be collected separately from plain ones
                    // below.
                    if (thisItem != null && thisItem.GetComponent<ItemManager>().isIcing)
                    {
                        iceCream++;
                    }
                    // Only Normal items report collection tasks. An iced item reports ice cream
                    // instead of its colour, and colours outside the listed cases report nothing.
                    if (thisItem != null && thisItem.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                    {
                        ItemManager thisItemManager = thisItem.GetComponent<ItemManager>();
                        if (thisItemManager.isIcing)
                        {
                            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_IceCream, 1, false);
                        }
                        else
                        {
                            switch (thisItemManager.m_Color)
                            {
                                case M_ItemColor.Color_B:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_B, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                case M_ItemColor.Color_G:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_G, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                case M_ItemColor.Color_O:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_O, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                case M_ItemColor.Color_R:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_R, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                case M_ItemColor.Color_V:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_V, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                case M_ItemColor.Color_Y:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Y, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                case M_ItemColor.Color_Bless:
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Bless, 1, false);
                                    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1, false);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Each entry is [position, type, colour] and later goes to checkCleanBlock.
                    // Empty cells are skipped from here on.
                    if (thisItem != null)
                    {
                        thisPair.Add(thisPos);
                        thisPair.Add(thisItem.GetComponent<ItemManager>().ItemType);
                        thisPair.Add(thisItem.GetComponent<ItemManager>().m_Color);
                        if (!colorArrayList.Contains(thisPair))
                        {
                            colorArrayList.Add(thisPair);
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // Only cells whose floor has CanMove set are passed to CheckBombColorClean.
                    if (FloorPool[Mathf.RoundToInt(thisPos.x), Mathf.RoundToInt(thisPos.y)].CanMove)
                    {
                        CleanDragonPos.Add(thisPos);
                    }
                    // The first occupied cell in pair order decides bombColor.
                    if (bombColor == M_ItemColor.Color_Null)
                    {
                        bombColor = thisItem.GetComponent<ItemManager>().m_Color;
                    }

                    // hasDragon is set as the loop goes, so the centre check below only sees
                    // dragons that come at or before the centre in pair order.
                    if (thisItem.GetComponent<ItemManager>().ItemType == M_ItemType.Dragon && m_leveManager.isMod_Dragon)
                    {
                        hasDragon = true;
                    }
                    // A power of 1 adds nothing. For example, items with power 1, 2 and 3 give a
                    // total of 3.
                    power += thisItem.GetComponent<ItemManager>().m_Power - 1;
                    ArrayList thisMultyExplosionPair = m_marchManager.checkMultyExplosion(thisItem, thisPos);
                    //必须要能够合成多消
                    if (thisMultyExplosionPair.Count > 0)
                    {
                        // The item itself forms a multi-match. If that item is the centre,
                        // isChangeOver later makes CreateMultyItems wait 0.4 s and rebuild the
                        // centre item.
                        explosionCount++;
                        doMultyExplosion(thisMultyExplosionPair);
                        if (thisPos == point)
                        {
                            isChangeOver = true;
                        }
                    }
                    //isFiveMarch之后也会触发消除效果，因此这里要判定是否是5消物品
                    else if (thisPos != point && thisItem != null)
                    {
						// Non-centre items fly into the centre and their cells are emptied. If
						// tryCleanLock returns true, the item stays in its cell and only its dance
						// stops.
						if (!m_moveEffectManager.tryCleanLock(thisPos)) {
							m_moveEffectManager.convergeTo (thisItem, point, thisPos, false, false);
							ItemPool [Mathf.RoundToInt (thisPos.x), Mathf.RoundToInt (thisPos.y)] = null;
						} else {
							thisItem.GetComponent<ItemManager>().StopFiveMarchDance();
						}
                    }
                    else if (thisPos == point)
                    {
                        // Raised for the centre's convergence. In the dragon case just below it is
                        // given back at once, because no convergence is started.
                        explosionCount++;
                        bool isFiveMarch = false;
                        if (m_ItemPoint_FiveMarch.Contains(thisPos))
                        {
                            isFiveMarch = true;
                        }
						m_moveEffectManager.tryCleanLock(thisPos);
                        // The centre converges unless a dragon was seen and the centre is a
                        // Color_Dragon3 item. That item is instead collected as a dragon further
                        // down.
                        if (!hasDragon || itemX.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon3)
                        {
                            m_moveEffectManager.convergeTo(thisItem, point, thisPos, true, isFiveMarch);
                        }
                        else
                        {
                            Debug.Log("@@@@@@@@@@ 爆炸数减少一个！！！！");
                            explosionCount--;
                        }
                    }
                }
                // In Scorched mode a Color_B centre calls checkSquare with true. Every other case
                // calls it with false.
                if (m_leveManager.isMod_Scorched && itemX != null && itemX.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_B)
                {
                    m_moveEffectManager.checkSquare(point, true);
                }
                else
                {
                    m_moveEffectManager.checkSquare(point, false);
                }

                // Balanced by waitDragonLevelUp in the dragon branch, by the end of
                // CreateMultyItems in the normal branch, or by the catch block if an exception is
                // thrown.
                explosionCount++;
                if (hasDragon)
                {
                    // A Color_Dragon3 centre is collected and its cell emptied. Every dragon
                    // centre then levels up.
                    if (itemX.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
                    {
                        m_moveEffectManager.DragonCollect(itemX, 1.5f);
                        ItemPool[Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.y)] = null;
                    }
                    itemX.GetComponent<ItemManager>().DragonLevelUp();
                    StartCoroutine(waitDragonLevelUp(point));
                }
                else
                {
                    try
                    {
                        if (m_leveManager.isMod_Extend)
                        {
                            // Iced items do not feed extend targets. A pair of 5 with 1 iced item
                            // offers 4 units.
                            int tempCount = m_pair.Count - iceCream;
                            if (m_leveManager.extendVectorDic.Count > 0)
                            {
                                // Every target whose needed colour matches the centre colour and
                                // still needs items takes units until it is full or the offered
                                // units run out. The loop goes on to later matching targets while
                                // units remain.
                                for (int i = 0; i < m_leveManager.extendNeedColor.Count; i++)
                                {
                                    if (m_leveManager.extendNeedColor[i] == itemX.GetComponent<ItemManager>().m_Color)
                                    {
                                        if (m_leveManager.extendNeedNum[i] > 0)
                                        {
                                            // Worked case: 4 units offered and a target needing 3.
                                            // Three units are consumed, the need reaches 0, the
                                            // index is added to canOpenIndex and the inner loop
                                            // breaks. One unit is left for the next matching
                                            // target.
                                            for (int j = 0, k = tempCount; j < k; j++)
                                            {
                                                tempCount--;
                                                m_leveManager.extendNeedNum[i]--;
                                                m_leveManager.extendBomb[i].CollectItem(1);
                                                M_ItemColor outputColor = m_leveManager.extendNeedColor[i];
                                                // When the colour has no collection count left, or
                                                // its collection slot is marked full, a visible copy
                                                // is spawned and flown to the target. Otherwise the
                                                // target only refreshes its text.
                                                if (m_leveManager.checkCollectionColor(outputColor) <= 0 ||
                                                    outputColor == (M_ItemColor)m_leveManager.m_Collections[0] && m_leveManager.isCollection1Full || 
                                                    outputColor == (M_ItemColor)m_leveManager.m_Collections[1] && m_leveManager.isCollection2Full || 
                                                    outputColor == (M_ItemColor)m_leveManager.m_Collections[2] && m_leveManager.isCollection3Full)
                                                {
                                                    // CertainItem is indexed by the colour's enum value
                                                    // minus one, here and in the calls below.
                                                    var outputObj = m_leveManager.CertainItem((int)itemX.GetComponent<ItemManager>().m_Color - 1);
                                                    var go = Instantiate(outputObj, (point - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset, Quaternion.identity);
                                                    m_moveEffectManager.CollectExtendItem(go, i, true);
                                                }
                                                else
                                                {
                                                    m_leveManager.extendBomb[i].RefreshText();
                                                }
                                                // A target that has just been filled is queued for
                                                // opening, and it takes no more units.
                                                if (m_leveManager.extendNeedNum[i] <= 0)
                                                {
                                                    m_leveManager.canOpenIndex.Add(i);
                                                    break;
                                                }
                                            }
                                            // Stops scanning targets once the offered units are
                                            // used up.
                                            if (tempCount <= 0)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        // Collection is split in two calls: the iced count with flag true, and the
                        // remaining items with flag false. Both use the same 0.4 delay and summed
                        // power.
                        m_moveEffectManager.CreateAndCollectItem(m_leveManager.CertainItem((int)itemX.GetComponent<ItemManager>().m_Color - 1), point, iceCream, 0.4f, power, true);
                        m_moveEffectManager.CreateAndCollectItem(m_leveManager.CertainItem((int)itemX.GetComponent<ItemManager>().m_Color - 1), point, m_pair.Count - iceCream, 0.4f, power, false);
                        
                        // Started as a coroutine so the reward item can appear after the delays
                        // inside CreateMultyItems.
                        GameObject itemX2 = itemX;
                        StartCoroutine(CreateMultyItems(point, itemX2, isChangeOver));
                        CheckBombColorClean(CleanDragonPos, bombColor);
                    }
                    catch//可能遇到point存在，但是今后将其point删除
                    {
                        // Lowers the counter raised before the branch, so a failed centre does not
                        // leave it raised.
                        Debug.LogError(point);
                        explosionCount--;
                    }
                }
            }
        }
        // No centre in this pair: items are removed without converging and no reward item is made.
        if (!isCenter)
        {
            ArrayList thePairs = new ArrayList(32);
            for (int jj = 0; jj < m_pair.Count; jj++)
            {
                Vector2 pos = (Vector2)m_pair[jj];
                // An out-of-range position makes the array access throw. It is logged and treated
                // as an empty cell.
                GameObject aa = null;
                try
                {
                    aa = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
                }
                catch
                {
                    Debug.LogError(pos);
                }
                // Every position is summed, including empty and out-of-range ones, and the average
                // is used for remove_P and checkCleanBlock.
                center += pos; 
                ArrayList theOnePair = new ArrayList();
                if (aa != null)
                {
                    theOnePair.Add(pos);
                    theOnePair.Add(aa.GetComponent<ItemManager>().ItemType);
                    theOnePair.Add(aa.GetComponent<ItemManager>().m_Color);
                    if (!colorArrayList.Contains(theOnePair))
                    {
                        colorArrayList.Add(theOnePair);
                    }
                }
                else
                {
                    continue;
                }
                //多消检测
                ArrayList aaPair = m_marchManager.checkMultyExplosion(aa, pos);
                // When the item forms a multi-match, this path calls the parameterless overload.
                // That overload runs the stored m_MultyExplosionList and m_MultyExplosionMarch,
                // not aaPair.
                if (aaPair.Count > 0)
                {
                    if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].CanMove)
                    {
                        CleanDragonPos.Add(pos);
                    }
                    explosionCount++;
                    doMultyExplosion();
                }
                else if (!m_ItemPoint_All.Contains(pos) && aa != null)
                {
                    // Removal is deferred to the second loop so every cell is cleared and combos
                    // counted before any item's removal effect starts.
                    ArrayList thePair = new ArrayList(2);
                    thePair.Add(aa);
                    thePair.Add(pos);
                    thePairs.Add(thePair);
                    ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                    ScoreManager.Instance.addCombos();
                }
            }

            // A sign for removeItem taken from which half of the board the pair sits in. Average x
            // 7 gives -1, and average x 2 or exactly 4.5 gives 1.
            int remove_P = 1;
            // Divides by the full pair count, matching the sum above.
            center /= m_pair.Count;
            if (center.x > 4.5f)
            {
                remove_P = -1;
            }
            for (int ii = 0; ii < thePairs.Count; ii++)
            {
                ArrayList onePair = thePairs[ii] as ArrayList;
                if (FloorPool[Mathf.RoundToInt(((Vector2)onePair[1]).x), Mathf.RoundToInt(((Vector2)onePair[1]).y)].CanMove)
                {
                    CleanDragonPos.Add((Vector2)onePair[1]);
                }
                if (bombColor == M_ItemColor.Color_Null)
                {
                    bombColor = ((GameObject)onePair[0]).GetComponent<ItemManager>().m_Color;
                }
                // Each queued item may also set bombColor, if no occupied cell set it earlier.
                m_moveEffectManager.removeItem((GameObject)onePair[0], (Vector2)onePair[1], remove_P);
            }
            CheckBombColorClean(CleanDragonPos, bombColor);

        }
        // center is the last centre processed in the first branch, or the average position in the
        // second.
        m_moveEffectManager.checkCleanBlock(colorArrayList, center, false, false);
        // Matches the per-pair increment made in doOrderExplosions.
        explosionCount--;
    }
    /// <summary>
    /// Holds explosionCount raised for 0.5 s while the dragon levels up. The position argument is
    /// not used.
    /// </summary>
    IEnumerator waitDragonLevelUp(Vector2 m_pos)
    {
        yield return new WaitForSeconds(0.5f);
        explosionCount--;
    }
    /// <summary>
    /// Places a five-match item (m_MultyItems[1]) at m_pos and makes it that cell's pool entry. It
    /// also reports two task counts and plays the five-match sound.
    /// </summary>
    public GameObject CreateFiveItem(Vector2 m_pos)
    {
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Explosion_Five, 1, false);
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Item_Multy, 1, false);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Five);
        GameObject go = Instantiate(m_MultyItems[1], Vector3.zero, Quaternion.identity);
        go.transform.parent = m_transform;
        // localPosition is set after parenting so the grid mapping is relative to the board
        // transform.
        go.transform.localPosition = (m_pos - Vector2.one * 4) * UnitScale;
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = go;
        m_ItemPoint_All.Remove(m_pos);//多消和特殊消除不需要检测消除
        return go;
    }
    /// <summary>
    /// Places a cross item of the given colour at m_pos and returns it. It reports two task counts
    /// and plays the cross sound.
    /// </summary>
    public GameObject CreateCrossItem(Vector2 m_pos, M_ItemColor m_color)
    {
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Explosion_Cross, 1, false);
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Item_Multy, 1, false);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Cross);
        Vector3 localPosition = Vector3.zero;
        // Uses the current item's local position when the cell is filled, so the cross appears
        // where that item is now. Otherwise it uses the floor tile's position.
        if (ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] != null)
        {
            localPosition = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.localPosition;
        }
        else
        {
            localPosition = FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.localPosition;
        }
        // Instantiate takes a world position, so the local position is applied again after
        // parenting.
        var go = GameObject.Instantiate(m_MultyItems[3], localPosition, Quaternion.identity);
        go.transform.SetParent(m_transform);
        go.transform.localPosition = localPosition;
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = go;
        var itemManager = go.GetComponent<ItemManager>();
        // The colour is set before setSprite so the sprite matches it.
        itemManager.m_Color = m_color;
        itemManager.setSprite();
        return go;
    }
    /// <summary>
    /// Turns the centre item into the reward the match earned: cross, four-match row or column, or
    /// square. Position membership in the m_ItemPoint_* lists decides which. It ends by lowering
    /// explosionCount, balancing the increment made before it starts.
    /// </summary>
    public IEnumerator CreateMultyItems(Vector2 m_pos, GameObject m_item, bool isOrigMultyItem = false)
    {
        // The colour is captured before any wait, because the replacement below is chosen from it.
        int ColorIndex = (int)m_item.GetComponent<ItemManager>().m_Color;
        // When the centre was itself a multi-match, the coroutine waits 0.4 s before rebuilding
        // it.
        if (isOrigMultyItem)
        {
            yield return new WaitForSeconds(0.4f);
        }
        // Read after the wait, so it is the item's position at that time.
        Vector2 m_ItemPos = m_item.transform.localPosition;
        // The centre is rebuilt when it was a multi-match or is not a Normal item. A plain Normal
        // centre is kept and only retyped below.
        if (isOrigMultyItem || m_item.GetComponent<ItemManager>().ItemType != M_ItemType.Normal)
        {
            GameObject go;
            // A cross position gets a cross item. Any other position gets a fresh plain item of
            // the same colour.
            if (m_ItemPoint_CrossMarch.Contains(m_pos))
            {
                go = CreateCrossItem(m_pos, m_item.GetComponent<ItemManager>().m_Color);
            }
            else
            {
                go = Instantiate(m_leveManager.CertainItem(ColorIndex - 1), m_ItemPos, Quaternion.identity);
            }
            go.transform.parent = m_transform;
            go.transform.localPosition = m_ItemPos;
            // An old square-march item starts its square march instead of being destroyed.
            if (m_item != null)
            {
                if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.SquareMarch)
                {
                    m_moveEffectManager.StartASquareMarch(m_item, m_pos);
                }
                else
                {
                    Destroy(m_item);
                }
            }
            // From here on, the rebuilt item is the one that gets typed and registered in the
            // pool.
            m_item = go;
            ItemPool[(int)m_pos.x, (int)m_pos.y] = m_item;
            bool isFiveMarch = false;
            if (m_ItemPoint_FiveMarch.Contains(m_pos))
            {
                isFiveMarch = true;
            }
            m_moveEffectManager.convergeTo(m_item, m_pos, m_pos, true, isFiveMarch);
        }
        // The cross check is a separate if, so a position that is also in a four-match or square
        // list ends with the later type.
        if (m_ItemPoint_CrossMarch.Contains(m_pos))//判定生成十字
        {
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
        }
        // A position in the FourMarchRow list becomes FourMarch_Column with sprite slot 1 and
        // reports Create_Explosion_Column.
        if (m_ItemPoint_FourMarchRow.Contains(m_pos))
        {
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Explosion_Column, 1, false);
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Explosion_FourMatch, 1, false);
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Item_Multy, 1, false);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);

            ItemManager itemManager = m_item.GetComponent<ItemManager>();
            itemManager.ItemType = M_ItemType.FourMarch_Column;
            if (itemManager.m_newSprChange[1] != null) {
                itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[1];
            }
        }
        else if (m_ItemPoint_FourMarchColumn.Contains(m_pos))
        {
            // A position in the FourMarchColumn list becomes FourMarch_Row with sprite slot 0 and
            // reports Create_Explosion_Row.
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Explosion_FourMatch, 1, false);
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Explosion_Row, 1, false);
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Create_Item_Multy, 1, false);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);

            ItemManager itemManager = m_item.GetComponent<ItemManager>();
            itemManager.ItemType = M_ItemType.FourMarch_Row;
            if (itemManager.m_newSprChange[0] != null) {
                itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[0];
            }
        }
        else if (m_ItemPoint_SquareMarch.Contains(m_pos))
        {
            // Square items get only the type change: no task report, no sound and no sprite swap.
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.SquareMarch;
        }
        // Every reward item leaves icing off and has TryCleanPower applied, whatever type it got.
        m_item.GetComponent<ItemManager>().isIcing = false;
        m_item.GetComponent<ItemManager>().TryCleanPower();
        m_ItemPoint_All.Remove(m_pos);//多消和特殊消除不需要检测消除
        // A short 0.05 s wait before the count is released.
        yield return new WaitForSeconds(0.05f);
        explosionCount--;
    }
    /// <summary>
    /// Runs a multi-match from the stored m_MultyExplosionList and m_MultyExplosionMarch lists.
    /// </summary>
    void doMultyExplosion()
    {
        doMultyExplosion(m_MultyExplosionList, m_MultyExplosionMarch);
    }
    /// <summary>
    /// Expects a two-element list of two ArrayLists and forwards both to the two-list overload. An
    /// element that is not an ArrayList is passed as null.
    /// </summary>
    public void doMultyExplosion(System.Collections.ArrayList MultyExplosionPair)
    {
        doMultyExplosion(MultyExplosionPair[0] as System.Collections.ArrayList, MultyExplosionPair[1] as System.Collections.ArrayList);
    }
}
