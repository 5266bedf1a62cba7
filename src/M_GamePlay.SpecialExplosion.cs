/*
 * Turns special-piece explosions on a 9x9 grid into timed effects, cell removals and obstacle
 * damage, and tracks the pending work in the shared explosionCount counter. doMultyExplosion takes
 * entries of the form [grid position, type code, affected cells...], plays the effect for each
 * type and schedules doMultyExplosionInList for it 0.01 s later. That method clears the affected
 * cells from ItemPool, chains any specials it finds back into doMultyExplosion, gathers a
 * five-match colour into m_FiveMarchMultyExploList, and passes the rest to
 * doMultyExplosionInList_Part2 for distance-staggered removal. doFiveMarchMultyExplosionList works
 * through that colour list one cell at a time. Every path that raises explosionCount ends in a
 * matching decrement, now or after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine.Unity;

public partial class M_GamePlay : MonoBehaviour
{
    /// <summary>
    /// Handles each entry's type code in a switch. Types 1, 2, 3, 1022 and 1023 spawn pooled
    /// effects rotated to fit the line shape. Types 1011, 1013 and 1033 spawn a double-size cross.
    /// Type 1050 instantiates m_lightning instead of using the pool. Type 4 only feeds the move
    /// manager, and type 0 only flags a five-match and plays a sound. An unknown code spawns
    /// nothing but is still scheduled. The single decrement after the loop balances the increment
    /// that callers make before calling here.
    /// </summary>
    void doMultyExplosion(ArrayList MultyExplosionList, ArrayList MultyExplosionMarch)
    {
        ArrayList m_currentExplosionList = new ArrayList(32);
    
        //播放每个球的爆炸动画
        int index = MultyExplosionList.Count;
        // Walks the entries from the last to the first; an empty list skips straight to the
        // closing decrement.
        while (index-- > 0)
        {

            float explosionWaitTime = 0.2f;//等待动画延迟
            ArrayList m_data =(ArrayList)MultyExplosionList[index];

            bool isFiveMarch = false;
            Vector2 m_pos = (Vector2)m_data[0];

            // m_data[0] holds a grid position stored as floats, so it is rounded before being used
            // as an ItemPool index.
            GameObject m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
            // An entry whose cell is already empty also lands in this branch, so it schedules
            // nothing and leaves explosionCount alone.
            if (m_ExploedItems.Contains(m_item) || m_item == null)
            {
                //炸弹包含在其他炸弹区域中
            }
            else
            {
                /*
                 * 锁头不能收集
                 */
                if (FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].SquareState_Top != M_SquareState.Lock1)
                {
                    // Items on a Lock1 square stay out of m_ExploedItems, so a later entry at the
                    // same cell still passes the skip check above.
                    m_ExploedItems.Add(m_item);
                }
                m_currentExplosionList.Add(m_item);
                // The element is unboxed straight to int, so the entry's second element must be a
                // boxed int or the cast throws.
                int exploType = (int)m_data[1];

                // Shifts board indices 0..8 to -4..4 so the board is centred around GamePosOffset
                // once scaled by UnitScale; grid (6, 2) becomes (2, -2), and adding 4 back later
                // recovers the grid cell.
                int m_x = Mathf.RoundToInt(m_pos.x) - 4;
                int m_y = Mathf.RoundToInt(m_pos.y) - 4;

                //播放爆炸特效
                Vector2 pos = new Vector2(m_x, m_y) * UnitScale + M_Functions.GamePosOffset;
                GameObject explosionEffect;




                //使用新爆炸动画

                switch (exploType)
                {
                    case 1:     //十字（无需区分四消颜色）
                        {
                            // Shows the cross effect in the colour of the exploding item, played
                            // once (loop flag false).
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross), false);

                            explosionWaitTime = 0.2f;
                            // m_moveTerms is a shared field reused by every entry, so each case
                            // clears it before adding its own terms and passing them to the move
                            // manager.
                            m_moveTerms.Clear();

                            // Only the centre cell gets a move term here, with the strongest first
                            // value of the plain line and cross cases.
                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1.2f, 1.5f, 3);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            // Awards 600 points at the effect's world position, tinted by the
                            // item's colour.
                            m_leveManager.addScore(600, pos, 0.2f, Common_Expand.getScoreColor(m_item));
                            // The cross sound plays only when isTimeLock lets it through, so
                            // several crosses going off within 0.25 s do not stack the same sound.
                            if (!Common_Expand.isTimeLock("Explosion_Cross",0.25f))
                                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                        }
                        break;
                    case 2:      //横4
                        {
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            // Horizontal line: the effect keeps its default rotation, and the two
                            // extra move terms sit one row above and one row below the centre.
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie), false);

                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1f, 1.5f, 2);
                            AddMoveTerms(new Vector2(m_x + 4, m_y + 3), 0.5f, 1.5f);
                            AddMoveTerms(new Vector2(m_x + 4, m_y + 5), 0.5f, 1.5f);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                        }
                        break;
                    case 3:      //纵4
                        {
                            // Vertical line: the same line animation turned 90 degrees about z,
                            // with the side terms one column left and right of the centre.
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.Euler(0f, 0f, 90f)).gameObject;
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie), false);

                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1f, 1.5f, 2);
                            AddMoveTerms(new Vector2(m_x + 3, m_y + 4), 0.5f, 1.5f);
                            AddMoveTerms(new Vector2(m_x + 5, m_y + 4), 0.5f, 1.5f);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                        }
                        break;
                    case 4://4十字
                        {
                            // Adds move terms only, with no spawned effect, score or sound.
                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1.2f, 1.5f, 3);

                            m_moveEffectManager.Explosion(m_moveTerms);
                        }
                        break;
                    case 0:
                        {
                            // Sets the flag that makes doMultyExplosionInList add the lightning
                            // overlay to every cell it hits and delay its second stage by 0.9 s.
                            isFiveMarch = true;
                            explosionWaitTime = 0.2f;
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
                        }
                        break;
                    case 1000:
                        {
                            GameObject fiveEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            fiveEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_5), false);
                            explosionWaitTime = 0.2f;

                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
                        }
                        break;

                    case 1022:        //N4
                        {
                            // Two line effects at the same spot, one flat and one turned 90
                            // degrees, together draw a cross.
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie), false);
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.Euler(0f, 0f, 90f)).gameObject; 
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie), false);

                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            // Builds a plus shape: the centre with the extra true argument, then
                            // the four orthogonal neighbours at a lower first value of 0.6.
                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1.2f, 1.5f, 3, true);
                            AddMoveTerms(new Vector2(m_x + 3, m_y + 4), 0.6f, 1.5f, 4);
                            AddMoveTerms(new Vector2(m_x + 5, m_y + 4), 0.6f, 1.5f, 4);
                            AddMoveTerms(new Vector2(m_x + 4, m_y + 3), 0.6f, 1.5f, 4);
                            AddMoveTerms(new Vector2(m_x + 4, m_y + 5), 0.6f, 1.5f, 4);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                        }
                        break;

                    case 1023:       //三条水平增加一格
                        {
                            // Three horizontal effects at columns x-1..x+1, each skipped when it
                            // would fall outside -4..4; at m_x = 4 (grid column 8) the i = 1
                            // effect is dropped.
                            for (int i = -1; i < 2; i++)
                            {
                                if ((i + m_x >= -4) && (i + m_x <= 4))
                                {
                                    GameObject m = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(i + m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                                    m.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie), false);
                                }
                            }
                            // The same three-wide run drawn vertically, turned 90 degrees and
                            // clipped to rows -4..4.
                            for (int i = -1; i < 2; i++)
                            {
                                if ((i + m_y >= -4) && (i + m_y <= 4))
                                {
                                    GameObject m = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, i + m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.Euler(0f, 0f, 90f)).gameObject;
                                    m.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie), false);
                                }
                            }


                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1.2f, 1.5f, 5, true);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                        }
                        break;
                    case 1011:     //特殊2+3
                        {

                            GameObject m = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            // Doubles the pooled effect's scale in place; the same enlarged cross
                            // is used by 1013 and 1033.
                            m.transform.localScale *= 2f;

                            m.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross), false);
                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 2f, 1.5f, 5, true);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            // This combination scores 1500 points, compared with 600 for the plain
                            // cross.
                            m_leveManager.addScore(1500, pos, 0.2f, Common_Expand.getScoreColor(m_item));
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                        }
                        break;
                    case 1012:     //横3+横3
                        {
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            // Like 1022 but with the X3 line animation in both orientations.
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie_X3), false);
                            explosionEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.Euler(0f, 0f, 90f)).gameObject;
                            explosionEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie_X3), false);
                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 1.5f, 1.5f, 4, true);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                        }
                        break;
                    case 1013:
                        {
                            GameObject m = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            m.transform.localScale *= 2f;

                            m.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross), false);
                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 2f, 1.5f, 5, true);

                            m_moveEffectManager.Explosion(m_moveTerms);
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                        }
                        break;
                    case 1033:        //5个水平音符
                        {
                            GameObject m = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            m.transform.localScale *= 2f;

                            m.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross), false);
                            explosionWaitTime = 0.2f;
                            m_moveTerms.Clear();

                            AddMoveTerms(new Vector2(m_x + 4, m_y + 4), 2f, 1.5f, 5, true);

                            m_moveEffectManager.Explosion(m_moveTerms);
                        }
                        break;
                    case 1050:
                        {
                            // Creates a fresh m_lightning instance instead of drawing from
                            // PoolMaster.
                            GameObject fiveEffect = Instantiate(m_lightning, new Vector3(m_x, m_y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity);
                            fiveEffect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_5), false);
                            explosionWaitTime = 0.2f;
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
                        }

                        break;
                }




                if (isHarvest)
                {
                    // Random.Range with float arguments includes both ends, so while harvesting a
                    // 0.2 s wait becomes anywhere from 0.2 to 0.8 s.
                    explosionWaitTime *= UnityEngine.Random.Range(1f, 4f);
                }

                // Removes the position and type code from a copy, leaving the affected cells;
                // [(3,4), 2, (3,3), (3,5)] becomes [(3,3), (3,5)] while m_data itself is
                // unchanged.
                ArrayList newExplosionMarch = m_data.Clone() as ArrayList;
                newExplosionMarch.RemoveAt(0);
                newExplosionMarch.RemoveAt(0);
                ArrayList newExplosionList = new ArrayList();
                newExplosionList.Add(m_data);

                // Counts this entry as pending before it is scheduled;
                // doMultyExplosionInList_Part2 releases it once its longest wait has passed.
                explosionCount++;
                // Every captured variable is declared inside the loop body, so each delayed call
                // keeps its own item, position and cell list.
                Common_Expand.delayCall(this, () => doMultyExplosionInList(explosionWaitTime, m_item, m_pos, newExplosionMarch, newExplosionList, isFiveMarch, exploType), 0.01f);
            }

        }
        // Balances the increment the caller made before calling doMultyExplosion.
        explosionCount--;

    }

    /// <summary>
    /// index carries the explosion type code from doMultyExplosion, not a list position. The method
    /// first handles the centre cell, then walks the affected cells. Specials found there are
    /// chained into doMultyExplosion with a delay. Plain items are queued as [item, position] pairs
    /// and their cells cleared. Empty cells over obstacles become check entries. Both lists go to
    /// doMultyExplosionInList_Part2, with centerPos and posCount accumulated for its average.
    /// </summary>
    void doMultyExplosionInList(float METime, GameObject m_item0, Vector2 m_pos0, ArrayList MultyExplosionMarch, ArrayList MultyExplosionList, bool isFiveMarchMultyExplosion, int index)
    {
        Vector2 m_explosionCenter = m_pos0;
        // Rounds the centre to whole grid numbers so the Contains checks against m_ItemPoint_All
        // and later distance sums use exact cell values.
        Vector2 m_explosionCenterCollect = new Vector2((float)Mathf.RoundToInt(m_explosionCenter.x), (float)Mathf.RoundToInt(m_explosionCenter.y));

        ArrayList m_removePairs = new ArrayList();
        //计算并缓存消除点列表
        Vector2 centerPos = Vector2.zero;
        int posCount = 0;
        //计算消除中心
        if (!m_ItemPoint_All.Contains(m_explosionCenterCollect) && m_item0 != null)
        {
            //如果该点为五消，则收集炸弹列表中所有原件点
            if (m_item0.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
            {
                // The colour to collect is chosen before the scan, and the scan covers all 81
                // cells of the board.
                M_ItemColor fivecolor = GetFiveMarchColor();

                for (int x = 0; x < 9; x++)
                {
                    for (int y = 0; y < 9; y++)
                    {
                        if (ItemPool[x, y] != null)
                        {
                            // Cells already in the whole match or in the pending explosion march
                            // are left out, so only untouched pieces of that colour are queued for
                            // the five-match sweep.
                            if ((ItemPool[x, y].GetComponent<ItemManager>().m_Color == fivecolor) && (!m_wholeMarch.Contains(new Vector2(x, y))) && (!m_MultyExplosionMarch.Contains(new Vector2(x, y))))
                            {
                                m_FiveMarchMultyExploList.Add(new Vector2(x, y));
                            }
                        }
                    }
                }
                // The counter rises only when there is something to sweep;
                // doFiveMarchMultyExplosionList ends with the matching decrement.
                if (m_FiveMarchMultyExploList.Count > 0)
                {
                    explosionCount++;
                }
                Debug.Log("@@@@@@@@@@ 爆炸数增加一个 五消！！！！  "+index+" / "+m_FiveMarchMultyExploList.Count);

                // Stores the same code that the lightning case in doMultyExplosion uses.
                FiveMarchIndex = 1050;

                // The five-match item plays its own burst on its child object named Item and is
                // not added to m_removePairs, so it is not removed by the staggered removal in the
                // second stage.
                m_item0.transform.Find("Item").GetComponent<MultyExPlosionEffect_5>().setAnimation(GetAnimationName(fivecolor, AnimationType.BaoZha_5), false, Mathf.RoundToInt(m_explosionCenterCollect.x), Mathf.RoundToInt(m_explosionCenterCollect.y), fivecolor, 1050);
                MeshRenderer m = m_item0.transform.Find("Item").GetComponent<MeshRenderer>();
                // Raising the sorting order by one draws the bursting item above its neighbours.
                m.sortingOrder = m.sortingOrder + 1;

            }
            else
            {
                ArrayList m_removeItemPair = new ArrayList(2);

                m_removeItemPair.Add(m_item0);
                m_removeItemPair.Add(m_explosionCenterCollect);
                m_removePairs.Add(m_removeItemPair);
            }
            centerPos += m_explosionCenterCollect;
            posCount += 1;
            // Clearing the centre cell here means the loop below finds null at this position, so
            // the centre is not queued a second time.
            ItemPool[Mathf.RoundToInt(m_explosionCenterCollect.x), Mathf.RoundToInt(m_explosionCenterCollect.y)] = null;
            ScoreManager.Instance.addCombos();
        }

        //备份一份
        ArrayList oldExplosionMarch = MultyExplosionMarch.Clone() as ArrayList; ;


        //从全局march中移除
        m_marchManager.tryGatherMarch(m_wholeMarch, MultyExplosionMarch, null);
        // The shared march and list fields are emptied here, so later calls start from nothing.
        m_MultyExplosionMarch.Clear();

        m_MultyExplosionList.Clear();

        //遍历march，处理所有相交march
        ArrayList m_checkPairs = new ArrayList();
        for (int marchIndex = 0; marchIndex < oldExplosionMarch.Count; marchIndex++)
        {
            //处理二次爆炸
            Vector2 pos = (Vector2)oldExplosionMarch[marchIndex];
            // Cells cleared earlier in this call, or by earlier explosions, read as null and take
            // the obstacle branch below.
            GameObject m_item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];

            if(m_item != null)
            {
                //消除类型buff
                ArrayList newCheckPair = new ArrayList(3);
                newCheckPair.Add(pos);
                newCheckPair.Add(m_item.GetComponent<ItemManager>().ItemType);
                newCheckPair.Add(m_item.GetComponent<ItemManager>().m_Color);

                if (!m_checkPairs.Contains(newCheckPair))
                {
                    m_checkPairs.Add(newCheckPair);
                }
                // Under a five-match each hit item gets a looping lightning child on Spine track
                // 1, placed at the item's local origin.
                if (isFiveMarchMultyExplosion)
                {
                    Debug.Log("元件五消效果添加");
                    GameObject m = GameObject.Instantiate(m_lightning, Vector2.zero, Quaternion.identity);
                    m.transform.parent = m_item.transform;
                    m.transform.localPosition = Vector2.zero;
                    m.GetComponent<SkeletonAnimation>().state.SetAnimation(1, M_Functions.AniamtionAction.putong_xunhuan_5, true);
                }
            }
            else
            {
                // An empty cell can still hold a floor obstacle, which is recorded with type and
                // Color_Null so checkCleanBlock can damage it.
                if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.BossBlock)
                {
                    ArrayList newCheckPair = new ArrayList(2);
                    newCheckPair.Add(pos);
                    newCheckPair.Add(M_ItemType.Boss);
                    newCheckPair.Add(M_ItemColor.Color_Null);
                    if (!m_checkPairs.Contains(newCheckPair))
                    {
                        m_checkPairs.Add(newCheckPair);
                    }
                }
                if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.Macaroon)
                {
                    ArrayList newCheckPair = new ArrayList(2);
                    newCheckPair.Add(pos);
                    newCheckPair.Add(M_ItemType.Macaroon);
                    newCheckPair.Add(M_ItemColor.Color_Null);
                    if (!m_checkPairs.Contains(newCheckPair))
                    {
                        m_checkPairs.Add(newCheckPair);
                    }
                }
                if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.Big_Col_IceBear)
                {
                    ArrayList newCheckPair = new ArrayList(2);
                    newCheckPair.Add(pos);
                    newCheckPair.Add(M_ItemType.Big_Col_IceBear);
                    newCheckPair.Add(M_ItemColor.Color_Null);
                    if (!m_checkPairs.Contains(newCheckPair))
                    {
                        m_checkPairs.Add(newCheckPair);
                    }
                }
                if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.Small_Row_IceBear)
                {
                    ArrayList newCheckPair = new ArrayList(2);
                    newCheckPair.Add(pos);
                    newCheckPair.Add(M_ItemType.Small_Row_IceBear);
                    newCheckPair.Add(M_ItemColor.Color_Null);
                    if (!m_checkPairs.Contains(newCheckPair))
                    {
                        m_checkPairs.Add(newCheckPair);
                    }
                }
                if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].SquareState == M_SquareState.Small_Col_IceBear)
                {
                    ArrayList newCheckPair = new ArrayList(2);
                    newCheckPair.Add(pos);
                    newCheckPair.Add(M_ItemType.Small_Col_IceBear);
                    newCheckPair.Add(M_ItemColor.Color_Null);
                    if (!m_checkPairs.Contains(newCheckPair))
                    {
                        m_checkPairs.Add(newCheckPair);
                    }
                }
            }


            //检测march下是否有其他march
            if (m_item != m_item0)
            {
                if (m_item != null)
                {
                    // A non-empty result means the item at this cell sets off an explosion of its
                    // own, so it is chained rather than removed here.
                    ArrayList m_newMultyExplosionPair = m_marchManager.checkMultyExplosion(m_item, new Vector2((float)Mathf.RoundToInt(pos.x), (float)Mathf.RoundToInt(pos.y)));

                    if (m_newMultyExplosionPair.Count > 0)
                    {
                        explosionCount++;
                        // The chained explosion fires later the farther the cell is from the
                        // centre: 3 cells away gives 0.225 s, or 0.425 s with the extra 0.2 s that
                        // applies to all types except 1 and 1011.
                        float wait = 0.075f * (m_pos0 - pos).magnitude;//距离越远等待越久
                        if(index != 1011 && index != 1)
                        {
                            wait += 0.2f;
                        }
                        // The increment above is balanced by the decrement at the end of
                        // doMultyExplosion.
                        Common_Expand.delayCall(this, () => doMultyExplosion(m_newMultyExplosionPair), wait);
                    }
                    else if (!m_ItemPoint_All.Contains(pos) && (m_item != null))
                    {
                        //缓存消除点
                        ArrayList m_removeItemPair = new ArrayList(2);
                        m_removeItemPair.Add(m_item);
                        m_removeItemPair.Add(pos);
                        m_removePairs.Add(m_removeItemPair);
                        
                        centerPos += pos;
                        posCount += 1;
                        // Clearing the cell at once keeps a later or overlapping explosion from
                        // reading this item again.
                        ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                        ScoreManager.Instance.addCombos();
                    }

                }

            }
            else
            {
                //将爆炸中心点也消除
                if (!m_ItemPoint_All.Contains(pos) && (m_item != null))
                {
                    ArrayList m_removeItemPair = new ArrayList(2);

                    m_removeItemPair.Add(m_item);
                    m_removeItemPair.Add(pos);
                    m_removePairs.Add(m_removeItemPair);
                    centerPos += pos;
                    posCount += 1;
                    ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                    ScoreManager.Instance.addCombos();
                }
                else if (m_ItemPoint_All.Contains(pos) && (m_item != null))
                {
                    // A centre already in m_ItemPoint_All is still queued for its removal
                    // animation but adds nothing to the centre average, keeps its ItemPool entry
                    // and adds no combo.
                    ArrayList m_removeItemPair = new ArrayList(2);

                    m_removeItemPair.Add(m_item);
                    m_removeItemPair.Add(pos);
                    m_removePairs.Add(m_removeItemPair);
                }

            }
        }

        // The 0.9 s delay under a five-match lets the lightning overlays play before anything is
        // removed.
        if(isFiveMarchMultyExplosion)
        {
            Common_Expand.delayCall(this, () => doMultyExplosionInList_Part2(posCount, centerPos, m_removePairs, m_checkPairs,index), 0.9f);
        }
        else
        {
            doMultyExplosionInList_Part2(posCount, centerPos, m_removePairs, m_checkPairs, index);
        }
    }


    /// <summary>
    /// Averages the queued positions into a blast centre and gives each removal a delay that grows
    /// with distance from it. Each removal is then scheduled through the move manager, and obstacle
    /// checks are sent off at once. It then sets the single decrement of explosionCount for the
    /// entry that doMultyExplosion counted.
    /// </summary>
    void doMultyExplosionInList_Part2(int posCount, Vector2 centerPos, ArrayList m_removePairs, ArrayList m_checkPairs,int index)
    {
        float longestWaitTime = 0f;

        // With posCount at 0, centerPos stays at the zero vector; with 1, the sum already is that
        // position.
        if (posCount > 1)
        {
            centerPos /= posCount;
        }

        bool isMultyExplosionScore = true;

        // Types 1 and 1011 remove their items without the multi-explosion score and, below,
        // without the extra 0.2 s delay.
        if (index == 1 || index == 1011)
        {
            isMultyExplosionScore = false;
        }

        //爆炸方向
        int towards = 1;
        // Column 4 is the middle of the 9-wide board, so a centre averaging 5.2 sends debris with
        // towards = -1, while 4.0 keeps it at 1.
        if (centerPos.x > 4.5f)
        {
            towards = -1;
        }


        for (int i = 0; i < m_removePairs.Count; i++)
        {

            ArrayList m_item_removePair = (ArrayList)m_removePairs[i];
            GameObject m_removeItem;
            m_removeItem = (GameObject)m_item_removePair[0];

            // isFiveMarchMultyExplosion is not a parameter here; this reads the class member of
            // that name.
            if (isFiveMarchMultyExplosion)
            {
                if (m_removeItem.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                {
                    Debug.Log("《《《《《《《《《《《《《《又一个五消消除！！");
                    FiveMarchIndex = 1050;
                    // A five-match item reached here plays the yellow burst variant and is skipped
                    // with continue, so it gets no removal call.
                    m_removeItem.transform.Find("Item").GetComponent<MultyExPlosionEffect_5>().setAnimation(M_Functions.AniamtionAction.baozha_5 + "_huang", false, 0, 0, M_ItemColor.Color_Multy, 1050);
                    MeshRenderer m = m_removeItem.transform.Find("Item").GetComponent<MeshRenderer>();
                    m.sortingOrder = m.sortingOrder + 1;
                    continue;
                }
            }

            Vector2 m_removePos = (Vector2)m_item_removePair[1];
            m_removeItem = (GameObject)m_item_removePair[0];

            
            // For a cell at (2, 4) with centre (4, 4) the wait is 0.125 * 2 = 0.25 s, plus 0.2 s
            // for most types, giving 0.45 s.
            float WaitTime = 0.125f * (m_removePos - centerPos).magnitude;
            if (index != 1011 && index != 1)
            {
                WaitTime += 0.2f;
            }
          
            // checkEdgeByIndex is evaluated first, so FloorPool is indexed only when it returns
            // true.
            if (checkEdgeByIndex(m_removePos) && FloorPool[(int)m_removePos.x, (int)m_removePos.y].isLock)
            {
                //增加滞后微调
                if (WaitTime > longestWaitTime)
                {
                    // Locked cells on that check stretch the release time to their own wait plus
                    // 0.01 s, so the counter stays up until they are handled.
                    longestWaitTime = WaitTime + 0.01f;
                }
            }
            else
            {
                // Other cells can raise the release time only up to 0.1 s: waits of 0.05 and 0.45
                // give 0.05 and then 0.1.
                if (longestWaitTime < 0.1f)
                {
                    if (WaitTime > longestWaitTime)
                    {
                        longestWaitTime = WaitTime > 0.1f ? 0.1f : WaitTime;
                    }
                }
            }
            
            //播放该点的消除动画
            Common_Expand.delayCall(this, () => {
                // The item is checked again when the delay fires, because it may have been
                // destroyed in the meantime; Unity's null comparison is true for destroyed
                // objects.
                if (m_removeItem != null)
                {
                    m_moveEffectManager.removeItem(m_removeItem, m_removePos, towards, false, isMultyExplosionScore);
                }
            }, WaitTime);
        }
        // Obstacle checks run at once, with the blast centre and false, while item removals are
        // still waiting on their delays.
        m_moveEffectManager.checkCleanBlock(m_checkPairs, centerPos, false);
     
        //按最大延迟等待结束后，重新点击鼠标
        
        Common_Expand.delayCall(this, () => explosionCount--, longestWaitTime);
    }


    /// <summary>
    /// Handles only the head of m_FiveMarchMultyExploList per run. A head with no special explosion
    /// is cleared directly, after any lock on its cell. A head that is special is sent through
    /// doMultyExplosion with its own count. A head whose cell is already empty makes the coroutine
    /// restart itself on the next entry. Every run ends with one decrement, so each start must be
    /// preceded by an increment, as the five-match scan and the self-restart do.
    /// </summary>
    IEnumerator doFiveMarchMultyExplosionList()
    {
        isInFiveMarchExplosion = true;
        bool isNormal = true;
        // An empty list only drops the isInFiveMarchExplosion flag before the closing decrement.
        if (m_FiveMarchMultyExploList.Count > 0)
        {
            bool isBreak = false;
            Vector2 m_pos = (Vector2)m_FiveMarchMultyExploList[0];
            GameObject m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];

            if (m_item != null)
            {
                // The rounded position is used both to read ItemPool and to ask the march manager
                // whether this cell triggers a special explosion.
                ArrayList allPairs = m_marchManager.checkMultyExplosion(m_item, new Vector2(Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)));
                // Only plain items make the coroutine wait a frame before its final decrement.
                if (m_item.GetComponent<ItemManager>().ItemType != M_ItemType.Normal)
                {
                    isNormal = false;
                }
                if (allPairs.Count == 0)
                {
                    if (!m_moveEffectManager.tryCleanLock(m_pos))//如果该牌子上有消除锁，优先消锁
                    {
                        ArrayList cleanPairs = new ArrayList();
                        ArrayList pair = new ArrayList(3);
                        pair.Add(m_pos);
                        pair.Add(m_item.GetComponent<ItemManager>().ItemType);
                        pair.Add(m_item.GetComponent<ItemManager>().m_Color);
                        cleanPairs.Add(pair);
                        //清除相邻冰块
                        m_moveEffectManager.checkCleanBlock(cleanPairs, m_pos, true);

                        int towards = 1;
                        // Grid x is a whole number here, so the 4.0 threshold picks the same
                        // columns, 5 to 8, as 4.5 does in the second stage.
                        if (m_pos.x > 4.0f)
                        {
                            towards = -1;
                        }
                        m_moveEffectManager.removeItem(m_item, m_pos, towards, true);
                        // The cell is cleared only on this path; when tryCleanLock returns true,
                        // the item stays on the board.
                        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = null;
                    }

                    // A combo is added whether the lock or the item was cleared.
                    ScoreManager.Instance.addCombos();
                }
                else
                {
                    // The increment is balanced by the decrement at the end of doMultyExplosion.
                    explosionCount++;
                    doMultyExplosion(allPairs);
                }

            }
            else
            {
                isBreak = true;
            }

            // The head is dropped whether or not it was processed, so an empty cell is never
            // retried.
            m_FiveMarchMultyExploList.RemoveAt(0);
            

            if (isBreak)
            {
                // The restarted run consumes this increment with its own closing decrement.
                explosionCount++;
                StartCoroutine(doFiveMarchMultyExplosionList());

            }

        }
        else
        {
            //当前点击引发爆炸列表播放完毕（统一);仅五消引发的本次点击操作完毕表示符
            isInFiveMarchExplosion = false;
        }


        if (isNormal)
        {
            // Waits a single frame before releasing the count, only when the head held a plain
            // item or the list was empty.
            yield return null;
        }

        // Releases the count that was taken before this run started.
        explosionCount--;
        yield return 0;
    }

    public float getDropSpeed()
    {
        // DropSpeedIndex must be a valid index into DropSpeeds, or the lookup throws.
        return DropSpeeds[DropSpeedIndex];
    }
}
