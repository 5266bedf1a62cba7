/*
 * Flies a special item along a curved path to a board cell, then settles what happens at that
 * cell. At the boss centre it spawns a special item there and explodes it. On an ordinary occupied
 * cell it either clears that one item or turns the occupant into a cross, row or column special
 * and explodes it. On an empty or special cell it picks a new target and launches again. After
 * landing, the flyer is shrunk, faded, turned into collectibles through CreateAndCollectItem and
 * destroyed, while m_gamePlay.explosionCount is lowered once per flight and raised for each
 * explosion or relaunch it starts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;

public partial class MoveEffectManager : MonoBehaviour
{
    /// <summary>
    /// Coroutine for one flight; n picks the mode: 0 clears a single target, 1 makes a CrossMarch,
    /// 2 a FourMarch_Column and 3 a FourMarch_Row. m_targetPos is in grid cells, and world position
    /// is (cell - 4) * UnitScale, so with UnitScale 1 cell (6,2) lands at world (2,-2).
    /// </summary>
    public IEnumerator squareMarchEffect(GameObject m_item,Vector2 m_targetPos,int n = 0)//四喵
    {
        m_item.GetComponent<ItemManager>().waitFlying(true);

        // The current time plus a random float makes a per-flight tag, so StopTagAudio near the
        // end stops only this flight's BatFly sound and not other bats still in the air.
        string tag = DateTime.Now.ToString() + UnityEngine.Random.Range(0f,1f);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BatFly,tag);

        ItemManager m_itemManager = m_item.GetComponent<ItemManager>();
        Vector3[] paths = new Vector3[4];
        paths[0] = m_item.transform.position;
        // The end point converts the grid target to world space with the same minus-4 board offset
        // used wherever items are placed in this file.
        paths[3] = (m_targetPos - Vector2.one * 4) * UnitScale;//moving pos
        Vector3 m_posDev = paths[3] - paths[0];
        // Each bend offset is 2 * UnitScale scaled by its own random factor in [0.2, 1], so the
        // first control point lies between 0.4 and 2 units from the start on each axis.
        float TempX = 2 * UnitScale, TempY = 2 * UnitScale * UnityEngine.Random.Range(0.2f,1f);
        TempX *= UnityEngine.Random.Range(0.2f, 1f);

        ////防止曲线过边界
        if (m_posDev.x < 0)
            TempX *= -1;
        if (m_posDev.y < 0)
            TempY *= -1;

        // The offsets take the signs of the travel direction, so the curve bows toward the target;
        // paths[2] then adds a fifth of the full displacement. Example: start (0,0), target
        // (3,-2), UnitScale 1, both randoms 0.5: TempX 1, TempY -1, paths[1] (1,-1), paths[2]
        // (1.6,-1.4).
        paths[1] = paths[0] + new Vector3(TempX, TempY, 0);
        paths[2] = paths[1] + m_posDev * 0.2f;

        float time = 2f;

        // Modes 1 to 3 lift the flyer to sorting order 101 and, when m_batSprChange is set, swap
        // in sprite 2, 1 or 0 from the color's BatSprCfg list; mode 0 keeps its look and order.
        switch (n)
        {
            case 1:
            //CrossMarch
            (m_item.GetComponent<ItemManager>().m_spriteRenderer).sortingOrder = 101;
            if (m_itemManager.m_batSprChange)
            {
                BatSprCfg m_batSprCfg = Vals.Inst.getBatSprCfg(m_itemManager.m_Color);
                m_itemManager.m_spriteRenderer.sprite = m_batSprCfg._sprList[2];
            }
            break;
            case 2:
            //times 横
            (m_item.GetComponent<ItemManager>().m_spriteRenderer).sortingOrder = 101;
            if (m_itemManager.m_batSprChange)
            {
                BatSprCfg m_batSprCfg = Vals.Inst.getBatSprCfg(m_itemManager.m_Color);
                m_itemManager.m_spriteRenderer.sprite = m_batSprCfg._sprList[1];
            }
            break;
            case 3:
            //times 列
            (m_item.GetComponent<ItemManager>().m_spriteRenderer).sortingOrder = 101;
            if (m_itemManager.m_batSprChange)
            {
                BatSprCfg m_batSprCfg = Vals.Inst.getBatSprCfg(m_itemManager.m_Color);
                m_itemManager.m_spriteRenderer.sprite = m_batSprCfg._sprList[0];
            }
            break;
        }

        // Catmull-Rom path through the four points over 2 seconds, sampled at resolution 10; the
        // InSine ease starts slowly and speeds up toward the target.
        m_item.transform.DOPath(paths, time, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine);

        // The count drops once for this flight as soon as it starts; every branch below that
        // launches an explosion or a new flight raises it again, so it tracks work still pending.
        m_gamePlay.explosionCount--;

        // One rotation per path segment, three in all, each lasting time / 3 (about 0.667 s). The
        // angle is atan2 in degrees minus 90 so the sprite's up axis points along the segment; a
        // segment heading straight right (atan2 0) gives -90.
        int rotateCount = paths.Length - 1;
        Vector3[] paths_R = new Vector3[rotateCount];
        if (m_item != null)
        {
            for (int i = 0; i < rotateCount; i++)
            {

                paths_R[i] = new Vector3(0f, 0f, (Mathf.Atan2(paths[i + 1].y - paths[i].y, paths[i + 1].x - paths[i].x) / Mathf.PI * 180f) - 90);
                m_item.transform.DORotate(new Vector3(0,0,paths_R[i].z), time / rotateCount);

                // Each wait matches its rotation, so the loop lasts the full 2 second flight and
                // the board work below starts only once the item has arrived.
                yield return new WaitForSeconds(time / rotateCount);
            }

            // One extra frame passes after arrival before the target cell is read.
            yield return 0;
            
            // The boss branch needs the target to equal m_BossCenter exactly; any other cell falls
            // through to the board branches.
            if (m_levelManager.isModBoss && m_targetPos == m_gamePlay.m_BossCenter)
            {
                // Only cases 1 to 3 set isHurt, so the Boss_Hurt sound further down plays only for
                // mode 0, where no special is spawned.
                bool isHurt = false;
                switch (n)
                {
                    case 1:
                        // Spawns a random item at the boss cell and writes it into ItemPool,
                        // attaches the first m_MultyItems effect as a child at local z -0.5
                        // playing its entry animation, converts the item to the mode's special
                        // type, gathers its explosion and runs it. Case 3 spawns its item rotated
                        // 90 degrees.
                        GameObject temp1 = (GameObject)Instantiate(m_levelManager.RandomItem(false), (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity);
                        ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = temp1;
                        GameObject temp2 = (GameObject)Instantiate(m_gamePlay.m_MultyItems[0], Vector3.zero, Quaternion.identity);
                        temp2.transform.parent = temp1.transform;
                        temp2.transform.localPosition = new Vector3(0,0,-0.5f);
                        temp2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "L_ruchang", false);
                        temp1.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
                        ArrayList m_wholeMarch1 = MarchManager.Instance.checkMultyExplosion(temp1, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_wholeMarch1);
                        isHurt = true;
                        break;
                    case 2:
                        GameObject temp3 = (GameObject)Instantiate(m_levelManager.RandomItem(false), (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity);
                        ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = temp3;
                        GameObject temp4 = (GameObject)Instantiate(m_gamePlay.m_MultyItems[0], Vector3.zero, Quaternion.identity);
                        temp4.transform.parent = temp3.transform;
                        temp4.transform.localPosition = new Vector3(0, 0, -0.5f);
                        temp4.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "lie_ruchang", false);
                        temp3.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
                        ArrayList m_wholeMarch2 = MarchManager.Instance.checkMultyExplosion(temp3, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_wholeMarch2);
                        isHurt = true;
                        break;
                    case 3:
                        GameObject temp5 = (GameObject)Instantiate(m_levelManager.RandomItem(false), (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.Euler(0f, 0f, 90f));
                        ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = temp5;
                        GameObject temp6 = (GameObject)Instantiate(m_gamePlay.m_MultyItems[0], Vector3.zero, Quaternion.identity);
                        temp6.transform.parent = temp5.transform;
                        temp6.transform.localPosition = new Vector3(0, 0, -0.5f);
                        temp6.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "lie_ruchang", false);
                        temp5.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Row;
                        ArrayList m_wholeMarch3 = MarchManager.Instance.checkMultyExplosion(temp5, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_wholeMarch3);
                        isHurt = true;
                        break;
                }

                if (m_item != null)
                {
                    // The pooled burst effect appears at the flyer's position with sorting order
                    // 200 and plays "BF" on track 1.
                    Transform m_DeadEffectTran = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.Euler(0f, 0f, 90f));
                    GameObject deadEffect = m_DeadEffectTran.gameObject;
                    deadEffect.GetComponent<MeshRenderer>().sortingOrder = 200;

                    deadEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "BF", false);
                    if (!isHurt)
                    {
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Boss_Hurt);
                    }
                    // The flyer shrinks to 0.2 scale and fades over time * 0.05, which is 0.1 s,
                    // before it is turned into collectibles.
                    m_item.transform.DOScale(0.2f, time * 0.05f);
                    MyDotweenAdd.FadeTo(m_item, 0.2f, time * 0.05f);
                    yield return new WaitForSeconds(time * 0.05f);

                    //生成道具->收集
                    if (m_item != null)
                    {
                        // Power above 1 carries over as extra power: a flyer with m_Power 3 gives
                        // 2, which CreateAndCollectItem adds to the first copy only.
                        int isMorePower = m_item.GetComponent<ItemManager>().m_Power - 1;

                        // CertainItem is indexed by the color enum value minus one; one copy is
                        // collected from the target cell with no delay.
                        CreateAndCollectItem(
                            m_levelManager.CertainItem((int)m_item.GetComponent<ItemManager>().m_Color - 1),
                            m_targetPos, 1, 0f, isMorePower, m_item.GetComponent<ItemManager>().isIcing);

                        Destroy(m_item);
                    }

                    // 0.66 - 0.1 - 0.05 = 0.51 s more, so the burst effect goes back to the pool
                    // about 0.61 s after it was spawned.
                    yield return new WaitForSeconds(0.66f - time * 0.05f - 0.05f);
                    if (deadEffect != null)
                    {
                        PoolMaster.GetInstance().DespawnItem(deadEffect.transform);
                    }
                }
            }
            else if (ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] != null &&
                ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].GetComponent<ItemManager>().ItemType != M_ItemType.Specail)
            {
                // This branch runs when the target cell holds an item whose type is not Specail;
                // temp is that occupant and is the object every case below acts on.
                GameObject temp = ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)];

                #region 特殊物体的 显示 和 消失 处理
                bool isstone = false;
                GameObject m_stoneCopy = null;
                // Stones not on a Block1 floor, Santa gifts and books not on a Book1 floor are
                // copied at the occupant's local position and rotation into m_ReLiveStones. Mode 0
                // removes and destroys that copy again for Stone, Book and SantaGift, while modes
                // 1 to 3 leave it in the list.
                if (
                    (temp.GetComponent<ItemManager>().ItemType == M_ItemType.Stone && FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState != M_SquareState.Block1) || 
                    temp.GetComponent<ItemManager>().ItemType == M_ItemType.SantaGift ||
                    (temp.GetComponent<ItemManager>().ItemType == M_ItemType.Book && FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState != M_SquareState.Book1))
                {
                    isstone = true;

                    m_stoneCopy = (GameObject)Instantiate(temp, temp.transform.localPosition, temp.transform.localRotation);
                    m_ReLiveStones.Add(m_stoneCopy);
                }
                #endregion

                /*检查锁*/
                bool isItemLock = false;
                // A Lock1 top layer marks the occupant as locked; it changes both the mode 0
                // choice and, in modes 1 to 3, which object gets converted.
                if (FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState_Top == M_SquareState.Lock1)
                {
                    isItemLock = true;
                }

                switch (n)
                {
                    /*单个消除*/
                    case 0:
                        /*普通道具消除*/
                        if (temp.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                        {
                            // A normal item is removed and its pool slot cleared only when
                            // tryCleanLock returns false; otherwise only the lock is dealt with.
                            if (!tryCleanLock(m_targetPos))
                            {
                                removeItem(temp, m_targetPos);
                                ItemPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)] = null;
                            }
                        }

                        /*物体消除 停止*/
                        else if (temp.GetComponent<ItemManager>().ItemType == M_ItemType.Stone)
                        {
                            if (isstone && m_stoneCopy != null && m_ReLiveStones.Contains(m_stoneCopy))
                            {
                                m_ReLiveStones.Remove(m_stoneCopy);
                                Destroy(m_stoneCopy);
                            }
                            // checkCleanBlock takes an outer list of entries, each [cell, integer
                            // code, Color_Null]. Stone passes code 7 here, BombBox 11, Book 9 and
                            // SantaGift 10.
                            ArrayList m_matchBombBox = new ArrayList();
                            ArrayList m_bombBox = new ArrayList();
                            m_bombBox.Add(m_targetPos);
                            m_bombBox.Add(7);
                            m_bombBox.Add(M_ItemColor.Color_Null); 
                            m_matchBombBox.Add(m_bombBox);

                            checkCleanBlock(m_matchBombBox, m_targetPos, false, false);
                        }

                        else if (temp.GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
                        {
                            ArrayList m_matchBombBox = new ArrayList();
                            ArrayList m_bombBox = new ArrayList();
                            m_bombBox.Add(m_targetPos);
                            m_bombBox.Add(11);
                            m_bombBox.Add(M_ItemColor.Color_Null);
                            m_matchBombBox.Add(m_bombBox);

                            checkCleanBlock(m_matchBombBox, m_targetPos, false, false);
                        }

                        else if (temp.GetComponent<ItemManager>().ItemType == M_ItemType.Book)
                        {
                            if (isstone && m_stoneCopy != null && m_ReLiveStones.Contains(m_stoneCopy))
                            {
                                m_ReLiveStones.Remove(m_stoneCopy);
                                Destroy(m_stoneCopy);
                            }
                            ArrayList m_matchBombBox = new ArrayList();
                            ArrayList m_bombBox = new ArrayList();
                            m_bombBox.Add(m_targetPos);
                            m_bombBox.Add(9);
                            m_bombBox.Add(M_ItemColor.Color_Null);
                            m_matchBombBox.Add(m_bombBox);

                            checkCleanBlock(m_matchBombBox, m_targetPos, false, false);
                        }

                        else if (temp.GetComponent<ItemManager>().ItemType == M_ItemType.SantaGift)
                        {
                            if (isstone && m_stoneCopy != null && m_ReLiveStones.Contains(m_stoneCopy))
                            {
                                m_ReLiveStones.Remove(m_stoneCopy);
                                Destroy(m_stoneCopy);
                            }
                            ArrayList m_matchBombBox = new ArrayList();
                            ArrayList m_bombBox = new ArrayList();
                            m_bombBox.Add(m_targetPos);
                            m_bombBox.Add(10);
                            m_bombBox.Add(M_ItemColor.Color_Null);
                            m_matchBombBox.Add(m_bombBox);

                            checkCleanBlock(m_matchBombBox, m_targetPos, false, false);
                        }

                        else if (temp.GetComponent<ItemManager>().ItemType == M_ItemType.Dragon)
                        {
                            // Dragons and locked occupants only get a lock-clearing attempt and
                            // are not removed here.
                            tryCleanLock(m_targetPos);
                        }
                        else if (isItemLock)//锁上的物体
                        {
                            tryCleanLock(m_targetPos);
                        }

                        /*多个消除*/
                        else
                        {
                            // Any other occupant gathers its own explosion; the count is raised
                            // and the explosion run only if the list is non-empty, so a
                            // zero-length result leaves explosionCount unchanged.
                            ArrayList tempArr = MarchManager.Instance.checkMultyExplosion(temp, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)));

                            if (tempArr.Count > 0)
                            {
                                m_gamePlay.explosionCount++;
                                m_gamePlay.doMultyExplosion(tempArr);
                            }
                        }

                        break;

                    /*CrossMarch*/
                    case 1:

                        GameObject temp1;

                        // When the occupant is locked, an inactive clone is converted and exploded
                        // and the locked original stays in its cell; otherwise the occupant itself
                        // becomes the special.
                        if (isItemLock)
                        {
                            temp1 = (GameObject)Instantiate(temp, (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity);
                            temp1.SetActive(false);
                        }
                        else
                        {
                            temp1 = temp;
                        }

                        //设置种类
                        temp1.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
                        //清除方块影响
                        if (FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Block1)
                        {
                            // A Block1 floor under the target is reset to Normal before the cross
                            // explosion is gathered.
                            FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].setState_Upper(M_SquareState.Normal);
                        }

                        // The converted cross special gathers its explosion with an empty starting
                        // list and flags false, true; the count is raised before doMultyExplosion
                        // runs it.
                        ArrayList m_wholeMarch11 = MarchManager.Instance.checkMultyExplosion(temp1, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)), new ArrayList(), false, true);
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_wholeMarch11);
                        break;

                    /*times横*/
                    case 2:

                        GameObject temp2;

                        if (isItemLock)
                        {
                            temp2 = (GameObject)Instantiate(temp, (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity);
                            temp2.SetActive(false);
                        }
                        else
                        {
                            temp2 = temp;
                        }
                        //设置种类
                        temp2.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Column;
                        //清除方块影响
                        if (FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Block1)
                        {
                            // Same Block1 reset as the cross case, before the column special's
                            // explosion is gathered.
                            FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].setState_Upper(M_SquareState.Normal);
                        }

                        ArrayList m_wholeMarch12 = MarchManager.Instance.checkMultyExplosion(temp2, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)), new ArrayList(), false, true);
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_wholeMarch12);
                        break;

                    /*times列*/
                    case 3:

                        GameObject temp3;

                        if (isItemLock)
                        {
                            // Same locked-clone rule as the cross case, here producing a
                            // FourMarch_Row.
                            temp3 = (GameObject)Instantiate(temp, (m_targetPos - Vector2.one * 4) * UnitScale, Quaternion.identity);
                            temp3.SetActive(false);
                        }
                        else
                        {
                            temp3 = temp;
                        }

                        //设置种类
                        temp3.GetComponent<ItemManager>().ItemType = M_ItemType.FourMarch_Row;
                        //清除方块影响
                        if (FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].SquareState == M_SquareState.Block1)
                        {
                            FloorPool[Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)].setState_Upper(M_SquareState.Normal);
                        }

                        // Gathers and runs the row special's explosion after raising the count, as
                        // in the other two special modes.
                        ArrayList m_wholeMarch13 = MarchManager.Instance.checkMultyExplosion(temp3, new Vector2(Mathf.RoundToInt(m_targetPos.x), Mathf.RoundToInt(m_targetPos.y)), new ArrayList(), false, true);
                        m_gamePlay.explosionCount++;
                        m_gamePlay.doMultyExplosion(m_wholeMarch13);
                        break;
                }

                if (m_item != null)
                {
                    // Same burst, shrink, fade and collect steps as the boss branch, but this
                    // branch does not wait afterwards or despawn the effect itself.
                    Transform m_DeadEffectTran = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.Euler(0f, 0f, 90f));
                    GameObject deadEffect = m_DeadEffectTran.gameObject;
                    deadEffect.GetComponent<MeshRenderer>().sortingOrder = 200;
                    deadEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "BF", false);
                    m_item.transform.DOScale(0.2f, time * 0.05f);
                    MyDotweenAdd.FadeTo(m_item, 0.2f, time * 0.05f);
                    yield return new WaitForSeconds(time * 0.05f);

                    //生成道具->收集
                    if (m_item != null)
                    {
                        // Same carry-over as the boss branch: m_Power minus one becomes extra
                        // power on the first collected copy.
                        int isMorePower = m_item.GetComponent<ItemManager>().m_Power - 1;

                        CreateAndCollectItem(
                            m_levelManager.CertainItem((int)m_item.GetComponent<ItemManager>().m_Color - 1),
                            m_targetPos, 1, 0f, isMorePower, m_item.GetComponent<ItemManager>().isIcing);

                        Destroy(m_item);
                    }
                }
            }
            else
            {
                // Empty or special target: a new target is looked up, and (10000,10000) means none
                // exists, so the flyer is destroyed. Otherwise the count is raised and a fresh
                // flight starts from the flyer's current position with the same mode, while this
                // coroutine carries on to the sound and state steps below.
                Vector2 tempMarchTarget = MarchManager.Instance.FindSquareMarchTarget(0);
                if (tempMarchTarget == Vector2.one * 10000)
                {
                    Destroy(m_item);
                }
                else
                {
                    m_gamePlay.explosionCount++;
                    StartCoroutine(squareMarchEffect(m_item, tempMarchTarget, n));
                }
            }

            // Stops only this flight's looping sound, using the tag made at the start.
            LevelSounds.Instance.StopTagAudio(tag);

            // The state moves to waitToCreateNew when play is running or waiting, when a check
            // state finds no match, or when justWait has an empty m_wholeMarch; any other state is
            // left unchanged.
            if (m_gamePlay.m_gameState == M_GameState.playing ||
                m_gamePlay.m_gameState == M_GameState.waitToPlay ||
                (m_gamePlay.m_gameState == M_GameState.waitToCheck && !(MarchManager.Instance.checkMatch(false))) ||
                (m_gamePlay.m_gameState == M_GameState.checkAndChange && !(MarchManager.Instance.checkMatch(false))) ||
                (m_gamePlay.m_gameState == M_GameState.justWait && m_gamePlay.m_wholeMarch.Count < 1))
            {
                #region 没事 可能是因为 消除动画的时间差 导致无法检测到 可以继续检测
                m_gamePlay.isSquareMarchCheck = true;
                m_gamePlay.isCheckedPlaying = false;
                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                #endregion
            }
        }
    }

    /// <summary>
    /// Starts the death-effect coroutine; the caller returns at once.
    /// </summary>
    private void initDeadEffect()
    {
        StartCoroutine(_initDeadEffect());
    }

    private IEnumerator _initDeadEffect()
    {
        // A pooled death effect is spawned at (0, 2000), far from the board.
        GameObject m_DeaDEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemDeadEffect, Vector2.up * 2000, Quaternion.identity).gameObject;

        // 0
        string NameIndex = string.Empty;
        // Two passes over six color-named animations, each set for one frame: the first pass uses
        // the bare names and the second adds the suffix "2". "siwang_huang" is set twice in each
        // pass.
        string m_animationName = "siwang_lan" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_lv" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_cheng" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_hong" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_zi" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        // 2
        NameIndex = "2";
        m_animationName = "siwang_lan" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_lv" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_cheng" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_hong" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_zi" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;

        m_animationName = "siwang_huang" + NameIndex;
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animationName, false);
        yield return 0;



        // After all fourteen one-frame steps the effect goes back to the pool.
        PoolMaster.GetInstance().DespawnItem(m_DeaDEffect.transform);
    }

    //创建都要从这里创建
    public void CreateAndCollectItem(GameObject m_itemPref,Vector2 m_pos, int Count,float waitTime, int MorePower,bool isIcing)
    {
        /*收藏品 收集队列*/
        if (m_gamePlay.isHarvest)
            return;

        // Reached only when isHarvest is false. The prefab's color decides both the collection
        // check and the blessing check, and both blocks can run in the same call.
        M_ItemColor m_ItemColor = m_itemPref.GetComponent<ItemManager>().m_Color;

        // Icing items are looked up as Color_IceCream whatever their own color; a positive index
        // marks a color the level collects.
        int _CollectIdx = 0;
        if (isIcing)
            _CollectIdx = m_levelManager.checkCollectionColor(M_ItemColor.Color_IceCream);
        else
            _CollectIdx = m_levelManager.checkCollectionColor(m_ItemColor);

        if (_CollectIdx > 0)//收藏的物体
        { 
            int signal = 1;
            // Cells with x above 4, on the right half of the board, send -1 to CollectItem and the
            // rest send 1.
            if (m_pos.x > 4)
                signal = -1;

            for (int i = 0; i < Count; i++)
            {
                // Copies are placed at the cell's world position plus GamePosOffset, get icing
                // reapplied when needed, and only the first copy receives the extra power.
                GameObject m_itemCopy = (GameObject)Instantiate(m_itemPref, (m_pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset, Quaternion.identity);
                if (isIcing)
                    m_itemCopy.GetComponent<ItemManager>().SetIcing();

                if(i==0 && MorePower > 0)
                {
                    m_itemCopy.GetComponent<ItemManager>().m_Power += MorePower;
                }

                // Each copy's delay is waitTime scaled by a random factor in [0.9, 1.3]; waitTime
                // 0.5 gives 0.45 to 0.65 s, and a waitTime of 0 starts every copy at once.
                StartCoroutine(CollectItem(m_itemCopy, m_pos, waitTime * UnityEngine.Random.Range(0.9f,1.3f), signal, _CollectIdx,true));
            }
        }

        // When the prefab color's numeric value equals m_CollegeCollection, each copy adds its
        // power through CollectBlessItem and is destroyed in the same call, so these copies never
        // stay on screen.
        if ((int)m_itemPref.GetComponent<ItemManager>().m_Color == (int)m_levelManager.m_CollegeCollection)//祝福物体
        {
            for (int i = 0; i < Count; i++)
            {
                GameObject m_itemCopy = (GameObject)Instantiate(m_itemPref, (m_pos - Vector2.one * 4) * UnitScale, Quaternion.identity);

                if (i == 0 && MorePower > 0)
                {
                    m_itemCopy.GetComponent<ItemManager>().m_Power += MorePower;
                }

                CollectBlessItem(m_itemCopy.GetComponent<ItemManager>().m_Power);

                Destroy(m_itemCopy);
            }
        }
    }
    /// <summary>
    /// Public wrapper that starts the CollectIceBear coroutine on this component and returns at
    /// once.
    /// </summary>
    public void StartCollectIceBear(GameObject m_item, Vector2 m_pos, int index)
    {
        StartCoroutine(CollectIceBear(m_item, m_pos, index));
    }
}
