/*
 * Turns a list of matched board cells into timed clearing of the blockers and special items on and
 * around them. checkCleanBlock walks the matched entries and may first spread the growth mark. For
 * each cell it schedules tryCleanBlock on the cell itself and, when the entry's count value is 5
 * or less, on its four neighbours, each delayed by GetDelayTime according to distance from a
 * centre point. Each scheduled tryCleanBlock reads and writes the shared ItemPool and FloorPool
 * grids and appends to a checked-position list, and later calls skip cells already in that list.
 * tryCleanLock records freed rope cells in m_CleanedLocks so the next checkCleanBlock pass skips
 * them once, while convergeTo, destroyItem and JudgeCookieMaker help move, fade out or pick cells
 * for items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class MoveEffectManager : MonoBehaviour
{
    #region 消除颜色方块

    /// <summary>
    /// Each element of m_CheckPoses is itself an ArrayList holding the cell as a Vector2 at index
    /// 0, an int count at index 1 and an M_ItemColor at index 2; centerPos is the point the
    /// clearing delays are measured from. Macaroon clearing and the growth check run directly,
    /// while each tryCleanBlock call hands its work to Common_Expand.delayCall, so grid changes
    /// from it may land after this method returns.
    /// </summary>
    public void checkCleanBlock(ArrayList m_CheckPoses, Vector2 centerPos, bool isColorBomb = false,
        bool isFiveMarch = false)
    {
        //清理巧克力圆心四周
        m_gamePlay.CheckMacaroonClean(m_CheckPoses, centerPos, isColorBomb);

        #region M突变清理

        // Growth spreading happens before any cell is cleared, so it sees the matched cells' floor
        // state as it was before this pass.
        if (M_GameData.isModGrow)
        {
            checkGrow(m_CheckPoses);
        }

        #endregion

        // Shared by every tryCleanBlock scheduled from this call; once a cell is added, later
        // scheduled calls skip its main clearing block, so a cell next to two matched cells is
        // normally handled once.
        ArrayList m_checkedPos;
        // An ordinary call starts both lists fresh. A colour-bomb call reuses m_wholeCheckedPos
        // instead, so cells recorded by earlier colour-bomb calls stay skipped until the next
        // ordinary call replaces that list with an empty one, which the ordinary call itself never
        // fills.
        if (!isColorBomb)
        {
            m_checkedPos = new ArrayList();
            m_wholeCheckedPos = new ArrayList();
        }
        else
        {
            m_checkedPos = m_wholeCheckedPos;
        }

        for (int i = 0; i < m_CheckPoses.Count; i++)
        {
            ArrayList m_subPoses = (ArrayList) m_CheckPoses[i];
            Vector2 m_checkPos = (Vector2) m_subPoses[0];
            // In this mode every entry is its own centre: the cell's delay works out to 0, and
            // each neighbour one step away waits 0.0625 s instead of a delay measured from one
            // shared point.
            if (isFiveMarch)
            {
                centerPos = m_checkPos;
            }

            var colorNum = (int) m_subPoses[1];
            // RoundToInt maps a value such as 2.9999 to 3, so the neighbour offsets below start
            // from the nearest grid cell.
            int x = Mathf.RoundToInt(m_checkPos.x);
            int y = Mathf.RoundToInt(m_checkPos.y);

            // A cell whose rope was cut by tryCleanLock is left alone this time: its contents are
            // not cleared and no neighbour is touched. Outside boss mode the mark is consumed
            // here, so the next pass over that cell clears it normally; in boss mode the mark
            // stays and the cell keeps being skipped.
            if (m_CleanedLocks.Contains(m_checkPos))
            {
                if (!m_levelManager.isModBoss)
                {
                    m_CleanedLocks.Remove(m_checkPos);
                }
            }
            else
            {
                //消除当前块
                var m_color = (M_ItemColor) m_subPoses[2];
                // isSelf is true only for the matched cell itself, and only that lets a call cut a
                // rope, hatch an egg or use the universal colour; neighbour calls pass false.
                tryCleanBlock(m_checkPos, m_color, m_checkedPos, centerPos, isColorBomb, true);
                if (colorNum > 5)
                {
                    if (!m_levelManager.isModBoss)
                    {
                        // The cleared-lock mark is dropped right after the clear is scheduled, in
                        // every mode except boss mode.
                        m_CleanedLocks.Remove(m_checkPos);
                    }
                }
                else
                {
                    //消除周围4个相同颜色格子
                    Vector2 left = new Vector2(x - 1, y);
                    Vector2 right = new Vector2(x + 1, y);
                    Vector2 up = new Vector2(x, y + 1);
                    Vector2 down = new Vector2(x, y - 1);
                    // tryCleanBlock reads the grids only after checkOutEdge returns false, so a
                    // neighbour such as x - 1 = -1 on the left edge does not index the pools. For
                    // a cell at (3,4) these calls reach (2,4), (4,4), (3,5) and (3,3), each
                    // delayed by its own distance to centerPos.
                    tryCleanBlock(left, m_color, m_checkedPos, centerPos, isColorBomb);
                    tryCleanBlock(right, m_color, m_checkedPos, centerPos, isColorBomb);
                    tryCleanBlock(up, m_color, m_checkedPos, centerPos, isColorBomb);
                    tryCleanBlock(down, m_color, m_checkedPos, centerPos, isColorBomb);
                }
            }
        }
    }

    // 拿到坐标与爆炸中心的距离 * 0.0625秒
    public float GetDelayTime(Vector2 pos, Vector2 centerPos)
    {
        // Straight-line distance in cell units. Anything closer than half a cell counts as the
        // centre and fires at once; beyond that, each cell of distance adds 0.0625 s, so a cell 3
        // across and 4 up from the centre waits 5 * 0.0625 = 0.3125 s.
        float num = (pos - centerPos).magnitude;
        if (num < 0.5f)
        {
            return 0;
        }

        return 0.0625f * num;
    }

    #region M突变生长

    /// <summary>
    /// If the floor of any one matched cell carries the growth flag, every matched cell in the list
    /// gets setModGrow; otherwise nothing changes. The first loop stops at the first flagged cell,
    /// and the second loop marks all cells, including the flagged one.
    /// </summary>
    private void checkGrow(ArrayList m_CheckPoses)
    {
        bool m_isGrow = false;
        for (int i = 0; i < m_CheckPoses.Count; i++)
        {
            ArrayList m_subPoses = (ArrayList) m_CheckPoses[i];
            Vector2 m_checkPos = (Vector2) m_subPoses[0];
            int x = Mathf.RoundToInt(m_checkPos.x);
            int y = Mathf.RoundToInt(m_checkPos.y);

            if (FloorPool[x, y].isModGrow)
            {
                m_isGrow = true;
                break;
            }
        }

        if (m_isGrow)
        {
            for (int i = 0; i < m_CheckPoses.Count; i++)
            {
                ArrayList m_subPoses = (ArrayList) m_CheckPoses[i];
                Vector2 m_checkPos = (Vector2) m_subPoses[0];
                int x = Mathf.RoundToInt(m_checkPos.x);
                int y = Mathf.RoundToInt(m_checkPos.y);
                FloorPool[x, y].setModGrow();
            }
        }
    }

    #endregion

    #endregion

    #region 清理特殊栅格

    /// <summary>
    /// Cuts one rope layer from the cell's top state and reports whether anything was cut. Only
    /// Lock1, Lock2 and Lock3 are handled: each plays the rope sound, calls cleanLock on the square
    /// and tells the child named "Lock(Clone)" to animate stage 0, 1 or 2 respectively. Off-board
    /// positions and any other top state return false with no effect.
    /// </summary>
    public bool tryCleanLock(Vector2 m_pos)
    {
        bool m_isClean = false;
        if (!checkOutEdge(m_pos))
        {
            // Casting truncates, so the position's components are used directly as grid indices.
            int x = (int) m_pos.x, y = (int) m_pos.y;
            SquareManager m_square = FloorPool[x, y];
            switch (m_square.SquareState_Top)
            {
                case M_SquareState.Lock1:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanRope);
                    m_isClean = true;
                    m_square.cleanLock();
                    FloorPool[x, y].transform.Find("Lock(Clone)").GetComponent<LockManager>().CleanLock(0);
                    // Recording the cell makes the next checkCleanBlock pass skip its contents
                    // once; the Contains check keeps the list free of duplicates.
                    if (!m_CleanedLocks.Contains(m_pos))
                    {
                        m_CleanedLocks.Add(m_pos);
                    }

                    break;
                case M_SquareState.Lock2:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanRope);
                    m_isClean = true;
                    m_square.cleanLock();
                    FloorPool[x, y].transform.Find("Lock(Clone)").GetComponent<LockManager>().CleanLock(1);
                    if (!m_CleanedLocks.Contains(m_pos))
                    {
                        m_CleanedLocks.Add(m_pos);
                    }

                    break;
                case M_SquareState.Lock3:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanRope);
                    m_isClean = true;
                    m_square.cleanLock();
                    FloorPool[x, y].transform.Find("Lock(Clone)").GetComponent<LockManager>().CleanLock(2);
                    if (!m_CleanedLocks.Contains(m_pos))
                    {
                        m_CleanedLocks.Add(m_pos);
                    }

                    break;
            }

            // The item in a freed cell stops its dance animation. Any exception, for example from
            // an empty slot, is swallowed, so the method still returns true.
            if (m_isClean)
            {
                try
                {
                    ItemPool[x, y].GetComponent<ItemManager>().StopFiveMarchDance();
                }
                catch
                {
                    // ignored
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Schedules the clearing of one cell through Common_Expand.delayCall: colour-bomb calls run
    /// with no delay, others wait GetDelayTime(m_pos, centerPos). Inside the delayed action, the
    /// matched cell is first checked for a rope and a bird egg. Then the square's state decides
    /// which blocker or special item reacts, bomb boxes and scorched items are handled, and the
    /// cell is added to m_checkedPos. _color is the colour of the match that reached this cell and
    /// decides which coloured stones, books and doughnuts react.
    /// </summary>
    private void tryCleanBlock(Vector2 m_pos, M_ItemColor _color, ArrayList m_checkedPos, Vector2 centerPos,
        bool isColorBomb = false, bool isSelf = false)
    {
        Common_Expand.delayCall(this, () =>
        {
            // Set only when a derive box opens, and it makes the bomb-box step further down skip
            // this cell in the same action.
            bool boolean = false;
            int x = (int) m_pos.x, y = (int) m_pos.y;

            #region 炸小鸡外壳

            // Only the matched cell itself can cut a rope or hatch an egg here; neighbour calls
            // skip this block.
            if (!checkOutEdge(m_pos) && isSelf)
            {
                var egg = ItemPool[x, y];
                if (egg != null)
                {
                    // With a Lock1 rope on top, the rope is cut, the cell is marked checked and
                    // the action ends without touching what lies under the rope this time. A later
                    // call that finds the cell already checked does not take this branch.
                    if (!m_checkedPos.Contains(m_pos) &&
                        M_GamePlay.Instance.FloorPool[x, y].SquareState_Top == M_SquareState.Lock1)
                    {
                        Debug.Log("被绳子捆住了:" + m_pos);
                        tryCleanLock(m_pos);
                        m_checkedPos.Add(m_pos);
                        return;
                    }

                    // A bird egg is hatched and passed to DragonCollect with a random delay
                    // between 0.05 and 0.15 s; the slot is emptied, so the steps below find no
                    // item in this cell.
                    if (egg.GetComponent<ItemManager>().ItemType == M_ItemType.BirdEgg)
                    {
                        Debug.Log("消除新鸡蛋" + egg + "@" + m_pos + "@" + Time.time);
                        egg.GetComponent<ItemManager>().BirdEggHatch();
                        Instance.DragonCollect(egg, Random.Range(0.05f, 0.15f));
                        ItemPool[x, y] = null;
                    }
                }
            }

            #endregion

            // The main block below runs only for on-board cells not yet in m_checkedPos; other
            // cells go straight to the final Add, which appends them again.
            if (!checkOutEdge(m_pos) && !m_checkedPos.Contains(m_pos))
            {
                // 绳子1
                if (M_GamePlay.Instance.FloorPool[x, y].SquareState_Top == M_SquareState.Lock1)
                {
                    // A Lock1 rope still on top blocks all clearing. Returning skips the final
                    // Add, so the cell stays unchecked, and only the matched-cell branch above can
                    // cut this rope.
                    return;
                }
                
                //栅格消除
                SquareManager m_square = FloorPool[x, y];
                // Dispatch is on SquareState rather than SquareState_Top; each case decides
                // whether the blocker or item in ItemPool reacts and whether the slot is emptied.
                switch (m_square.SquareState)
                {
                    #region 雾霭石

                    // Block1 to Block3 react to any colour. Only Block1 drops the last layer: it
                    // counts toward the donut collection with Color_Null and empties the slot.
                    // Block2 and Block3 pass stage 1 or 2 to ClearBlock and keep their item in
                    // place. Exceptions from the ClearBlock call are swallowed, so the sound still
                    // plays.
                    case M_SquareState.Block1:
                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Null);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Block2:
                        m_square.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(1);
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Block3:
                        m_square.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(2);
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    // A coloured stone reacts to the universal colour, to its own stone colour, or
                    // to the colour whose integer value plus 60 gives 61, that is the value 1. Any
                    // other colour returns and skips the final Add, so a matching colour can still
                    // break the stone later in the same pass.
                    case M_SquareState.Stone_G:
                        if (!(_color == M_ItemColor.Color_Universal || _color == M_ItemColor.Color_Stone_G ||
                              (int) _color + 60 == 61))
                        {
                            return;
                        }

                        // The universal colour breaks a stone only from the matched cell itself,
                        // not from a neighbour call.
                        if (_color == M_ItemColor.Color_Universal && !isSelf)
                        {
                            return;
                        }

                        // A broken stone counts toward the donut collection under its own stone
                        // colour and leaves the slot empty.
                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Stone_G);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    // Stone_Y, Stone_B, Stone_R, Stone_V and Stone_O repeat the Stone_G logic,
                    // using the values 2, 3, 4, 5 and 6 in the plain-colour test and passing their
                    // own colour to DonutCollect.
                    case M_SquareState.Stone_Y:
                        if (!(_color == M_ItemColor.Color_Universal || _color == M_ItemColor.Color_Stone_Y ||
                              (int) _color + 60 == 62))
                        {
                            return;
                        }

                        if (_color == M_ItemColor.Color_Universal && !isSelf)
                        {
                            return;
                        }

                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Stone_Y);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Stone_B:
                        if (!(_color == M_ItemColor.Color_Universal || _color == M_ItemColor.Color_Stone_B ||
                              (int) _color + 60 == 63))

                        {
                            return;
                        }

                        if (_color == M_ItemColor.Color_Universal && !isSelf)
                        {
                            return;
                        }

                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Stone_B);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Stone_R:
                        if (!(_color == M_ItemColor.Color_Universal || _color == M_ItemColor.Color_Stone_R ||
                              (int) _color + 60 == 64))
                        {
                            return;
                        }

                        if (_color == M_ItemColor.Color_Universal && !isSelf)
                        {
                            return;
                        }

                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Stone_R);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Stone_V:
                        if (!(_color == M_ItemColor.Color_Universal || _color == M_ItemColor.Color_Stone_V ||
                              (int) _color + 60 == 65))
                        {
                            return;
                        }

                        if (_color == M_ItemColor.Color_Universal && !isSelf)
                        {
                            return;
                        }

                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Stone_V);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;
                    case M_SquareState.Stone_O:
                        if (!(_color == M_ItemColor.Color_Universal || _color == M_ItemColor.Color_Stone_O ||
                              (int) _color + 60 == 66))
                        {
                            return;
                        }

                        if (_color == M_ItemColor.Color_Universal && !isSelf)
                        {
                            return;
                        }

                        m_square.cleanBlock();
                        DonutCollect(m_pos, M_ItemColor.Color_Stone_O);
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;

                    #endregion

                    #region 冰块方块

                    // Book1 to Book3 react only when the cell holds an item. Book3 and Book2 strip
                    // one layer each, passing stage 2 or 1 to ClearBlock, and keep the item in the
                    // slot.
                    case M_SquareState.Book3:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }

                        m_square.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(2);
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
                        break;
                    case M_SquareState.Book2:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }

                        m_square.cleanBlock();
                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(1);
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
                        break;
                    case M_SquareState.Book1:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }
                        m_square.cleanBlock();
                        // The object is read before the slot is emptied, so it can still be handed
                        // to CollectItem below.
                        var book3 = ItemPool[x, y].gameObject;
                        try
                        {
                            book3.GetComponent<StoneManager>().ClearBlock(0);
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }
                        
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
                        var temp = book3.GetComponent<ItemManager>().m_Color;
                        // An index above 0 from checkCollectionColor starts CollectItem for this
                        // item at this cell; 0 or below leaves only the ClearBlock effect already
                        // played.
                        int CollectionIndex = m_levelManager.checkCollectionColor(temp);
                        if (CollectionIndex > 0)
                        {
                            StartCoroutine(CollectItem(book3, m_pos, 0, 1, CollectionIndex, false));
                        }

                        break;

                    #endregion

                    #region 圣诞礼物方块

                    // While m_gamePlay.isHarvest is set, the gift is not touched. Otherwise it
                    // plays its clear and a bottle item is collected from its world position; the
                    // slot and the square's state are left as they are.
                    case M_SquareState.SantaGift:
                        if (m_gamePlay.isHarvest)
                        {
                            break;
                        }

                        try
                        {
                            ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                            BottleItemCollect(ItemPool[x, y].transform.position);
                        }
                        catch
                        {
                            // ignored
                        }

                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                        break;

                    #endregion

                    #region 珍珠贝

                    // The shell plays ClearBlock on every hit but stays until isPearlCollected is
                    // true. Then the slot is emptied, the upper state is reset to Normal and
                    // m_gamePlay.waitTime is set to 0.5.
                    case M_SquareState.PearlShell:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }

                        ItemPool[x, y].GetComponent<StoneManager>().ClearBlock(0);
                        if (ItemPool[x, y].GetComponent<StoneManager>().isPearlCollected)
                        {
                            ItemPool[x, y] = null;
                            FloorPool[x, y].setState_Upper(M_SquareState.Normal);
                            m_gamePlay.waitTime = 0.5f;
                        }
                        break;

                    #endregion

                    #region 母鸡方块

                    // A hen reacts only to its first hit: it is cleared once and added to
                    // m_gamePlay.ActiveHens, and later hits find it in that list and do nothing.
                    // The slot is not emptied.
                    case M_SquareState.Item_Hen:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }

                        var hen = ItemPool[x, y].GetComponent<StoneManager>();
                        if (!m_gamePlay.ActiveHens.Contains(hen))
                        {
                            hen.ClearBlock(0);
                            m_gamePlay.ActiveHens.Add(hen);
                        }
                        break;

                    #endregion

                    #region 冰淇淋

                    // Same first-hit-only rule as the hen, tracked in m_gamePlay.ActiveIceCreams.
                    case M_SquareState.IceCream:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }

                        var iceCream = ItemPool[x, y].GetComponent<StoneManager>();
                        if (!m_gamePlay.ActiveIceCreams.Contains(iceCream))
                        {
                            iceCream.ClearBlock(0);
                            m_gamePlay.ActiveIceCreams.Add(iceCream);
                        }
                        break;

                    #endregion

                    #region 果冻

                    // The jelly is removed from m_gamePlay.Level_Jelly. It either goes to
                    // CollectItem, when checkCollectionColor gives an index above 0, or plays
                    // ClearBlock; either way isAddJelly is raised and the slot is emptied.
                    // CollectItem is given the pool entry, which is still the jelly because the
                    // slot is emptied only afterwards.
                    case M_SquareState.Jelly:
                        if (ItemPool[x, y] == null)
                        {
                            break;
                        }

                        m_square.cleanBlock();
                        var jelly = ItemPool[x, y].gameObject;
                        try
                        {
                            var temp_color = jelly.GetComponent<ItemManager>().m_Color;
                            int index = m_levelManager.checkCollectionColor(temp_color);
                            m_gamePlay.Level_Jelly.Remove(jelly);
                            if (index > 0)
                            {
                                StartCoroutine(CollectItem(ItemPool[x, y], m_pos, 0, 1, index, false));
                            }
                            else
                            {
                                jelly.GetComponent<StoneManager>().ClearBlock(0);
                            }

                            m_gamePlay.isAddJelly = true;
                            ItemPool[x, y] = null;
                        }
                        catch
                        {
                            // ignored
                        }

                        break;

                    #endregion

                    #region IceBear

                    // All three ice-bear states hand the cell's x and y to CheckIceBearClean.
                    case M_SquareState.Big_Col_IceBear:
                        m_gamePlay.CheckIceBearClean(x, y);
                        break;
                    case M_SquareState.Small_Row_IceBear:
                        m_gamePlay.CheckIceBearClean(x, y);
                        break;
                    case M_SquareState.Small_Col_IceBear:
                        m_gamePlay.CheckIceBearClean(x, y);
                        break;

                    #endregion

                    #region 道具

                    // On a plain square the reaction depends on the item type. Types not listed do
                    // nothing here but can still be handled by the bomb-box and scorched steps
                    // after the switch.
                    case M_SquareState.Normal:
                        
                        var temp_item = ItemPool[x, y];
                        if (temp_item != null)
                        {
                            switch (temp_item.GetComponent<ItemManager>().ItemType)
                            {
                                #region 消除书本

                                // A book reacts when it is the neutral Color_Book, when the match
                                // is universal or the same colour, or when the book's integer
                                // colour equals the match colour's value plus 53; for example, a
                                // match colour with value 2 reaches a book colour with value 55.
                                // Other colours return without marking the cell checked.
                                case M_ItemType.Book:
                                    var bookColor = ItemPool[x, y].GetComponent<ItemManager>().m_Color;
                                    if (!(bookColor == M_ItemColor.Color_Book || _color == M_ItemColor.Color_Universal ||
                                          _color == bookColor || (int) _color + 53 == (int) bookColor))
                                    {
                                        return;
                                    }

                                    // As with stones, the universal colour counts only for the
                                    // matched cell itself.
                                    if (_color == M_ItemColor.Color_Universal && !isSelf)
                                    {
                                        return;
                                    }

                                    temp_item.GetComponent<StoneManager>().ClearBlock(0);
                                    // Every accepted hit calls ClearBlock, but the book is removed
                                    // only once BookPower is below 0. It then either goes to
                                    // CollectItem or is replaced by a pooled break effect, and the
                                    // slot is emptied.
                                    if (temp_item.GetComponent<StoneManager>().BookPower < 0)
                                    {
                                        var color = temp_item.GetComponent<ItemManager>().m_Color;
                                        int index = m_levelManager.checkCollectionColor(color);
                                        if (index > 0)
                                        {
                                            StartCoroutine(CollectItem(temp_item, m_pos, 0, 1, index, false));
                                        }
                                        else
                                        {
                                            Transform PearlBreak;
                                            // The six coloured books share the BookBreak_Color
                                            // prefab from PoolMaster, each with its own Spine
                                            // animation name, and any other colour uses
                                            // BookBreak_Normal; the animation is set with loop
                                            // false, so it plays once.
                                            switch (color)
                                            {
                                                case M_ItemColor.Color_Book_B:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Color, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatanglan_tuichang", false);
                                                    break;
                                                case M_ItemColor.Color_Book_G:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Color, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatanglv_tuichang", false);
                                                    break;
                                                case M_ItemColor.Color_Book_Y:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Color, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatanghuang_tuichang", false);
                                                    break;
                                                case M_ItemColor.Color_Book_V:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Color, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatangzi_tuichang", false);
                                                    break;
                                                case M_ItemColor.Color_Book_R:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Color, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatanghong_tuichang", false);
                                                    break;
                                                case M_ItemColor.Color_Book_O:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Color, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatangcheng_tuichang", false);
                                                    break;
                                                default:
                                                    PearlBreak =
                                                        PoolMaster.GetInstance().SpawnItem(
                                                            PoolType.BookBreak_Normal, temp_item.transform.position);
                                                    PearlBreak.GetComponent<Spine.Unity.SkeletonAnimation>().state
                                                        .SetAnimation(0, "mianhuatang1_tuichang", false);
                                                    break;
                                            }
                                        }

                                        ItemPool[x, y] = null;
                                    }

                                    break;

                                #endregion

                                #region 消除宝箱

                                // A closed or open gem box is removed only when GetGemBoxState
                                // returns true: it is cleared, dropped from m_gamePlay.GemBoxs,
                                // its slot emptied and waitTime set to 0.5. Otherwise the hit does
                                // nothing here.
                                case M_ItemType.GemBoxClose:
                                    if (temp_item.GetComponent<StoneManager>().GetGemBoxState())
                                    {
                                        temp_item.GetComponent<StoneManager>().ClearBlock(0);
                                        m_gamePlay.GemBoxs.Remove(temp_item.GetComponent<StoneManager>());
                                        ItemPool[x, y] = null;
                                        m_gamePlay.waitTime = 0.5f;
                                    }

                                    break;

                                case M_ItemType.GemBoxOpen:
                                    if (temp_item.GetComponent<StoneManager>().GetGemBoxState())
                                    {
                                        temp_item.GetComponent<StoneManager>().ClearBlock(0);
                                        m_gamePlay.GemBoxs.Remove(temp_item.GetComponent<StoneManager>());
                                        ItemPool[x, y] = null;
                                        m_gamePlay.waitTime = 0.5f;
                                    }

                                    break;

                                #endregion

                                #region 派生元素

                                // Opening a derive box clears it and asks m_gamePlay to derive a
                                // random item at this cell. boolean is set only if both calls
                                // return without throwing, and it then keeps the bomb-box step
                                // below from acting on this cell.
                                case M_ItemType.DeriveBox:
                                    Debug.Log("随机生成元件2");
                                    try
                                    {
                                        temp_item.GetComponent<StoneManager>().ClearBlock(0);
                                        m_gamePlay.DeriveARandomItem(x, y);
                                        boolean = true;
                                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_DeriveBox_Open);
                                    }
                                    catch
                                    {
                                        // ignored
                                    }

                                    break;

                                #endregion

                                #region 甜甜圈

                                // The doughnut's own colour decides the rules: an uncoloured
                                // doughnut (Color_Doughnut) accepts any hit, while a coloured one
                                // accepts only its own colour or the Color_Doughnut match colour,
                                // and that wildcard works only from the matched cell.
                                case M_ItemType.Doughnut:
                                    try
                                    {
                                        var temp_doughnut = temp_item.GetComponent<StoneManager>().doughnutColor;
                                        if (!(temp_doughnut == M_ItemColor.Color_Doughnut ||
                                              _color == M_ItemColor.Color_Doughnut || _color == temp_doughnut))
                                        {
                                            return;
                                        }

                                        if (_color == M_ItemColor.Color_Doughnut && !isSelf)
                                        {
                                            return;
                                        }

                                        // An uncoloured doughnut only gets coloured on this hit: a
                                        // wildcard hit picks RandomItemColor() + 1, and a match
                                        // colour with value 1 to 6 is taken as it is; other
                                        // colours leave it uncoloured. Because temp_doughnut was
                                        // read before the change, the removal block below skips
                                        // it, so a plain doughnut needs two hits, one to colour it
                                        // and one to remove it.
                                        if (temp_doughnut == M_ItemColor.Color_Doughnut)
                                        {
                                            if (_color == M_ItemColor.Color_Doughnut)
                                            {
                                                var color =
                                                    (M_ItemColor) (LevelManager.Instance.RandomItemColor() + 1);
                                                temp_item.GetComponent<StoneManager>().SetDoughnutColor(color);
                                            }
                                            else if ((int) _color >= 1 &&
                                                     (int) _color <= 6)
                                            {
                                                var color = _color;
                                                temp_item.GetComponent<StoneManager>().SetDoughnutColor(color);
                                            }
                                        }

                                        // A coloured doughnut hit by its own colour or the
                                        // wildcard is removed. It goes to CollectItem when
                                        // checkCollectionColor gives an index above 0 and
                                        // CollectRate for that index is still below 1.0, and
                                        // otherwise just plays ClearBlock; for example, with a
                                        // rate already at 1.0 it is cleared in place.
                                        if (temp_doughnut != M_ItemColor.Color_Doughnut)
                                        {
                                            if (_color == temp_doughnut || _color == M_ItemColor.Color_Doughnut)
                                            {
                                                var color = temp_item.GetComponent<ItemManager>().m_Color;
                                                int index = m_levelManager.checkCollectionColor(color);
                                                if (index > 0 &&
                                                    m_levelManager.m_UIHeadManager.CollectRate(index) < 1.0f)
                                                {
                                                    StartCoroutine(CollectItem(temp_item, m_pos, 0, 1,
                                                        index, false));
                                                }
                                                else
                                                {
                                                    temp_item.GetComponent<StoneManager>().ClearBlock(0);
                                                }

                                                ItemPool[x, y] = null;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // ignored
                                    }

                                    break;

                                #endregion

                                #region 美食工厂

                                // A cookie maker reacts to any colour. It is collected or cleared
                                // by the same index-and-rate test as the doughnut, its slot is
                                // emptied, and cookies are made on its own square and on each
                                // orthogonal neighbour that JudgeCookieMaker accepts.
                                case M_ItemType.CookieMaker:
                                    try
                                    {
                                        var color = temp_item.GetComponent<ItemManager>().m_Color;
                                        int index = m_levelManager.checkCollectionColor(color);
                                        if (index > 0 && m_levelManager.m_UIHeadManager.CollectRate(index) < 1.0f)
                                        {
                                            StartCoroutine(CollectItem(temp_item, m_pos, 0, 1,
                                                index, false));
                                        }
                                        else
                                        {
                                            temp_item.GetComponent<StoneManager>().ClearBlock(0);
                                        }

                                        ItemPool[x, y] = null;
                                        //生成饼干
                                        m_square.CreateCookie();
                                        // JudgeCookieMaker tests the 0 to 8 range before reading
                                        // FloorPool, so a neighbour at x - 1 = -1 is rejected
                                        // without being indexed.
                                        if (JudgeCookieMaker(x - 1, y))
                                        {
                                            FloorPool[x - 1, y].CreateCookie();
                                        }

                                        if (JudgeCookieMaker(x, y - 1))
                                        {
                                            FloorPool[x, y - 1].CreateCookie();
                                        }

                                        if (JudgeCookieMaker(x + 1, y))
                                        {
                                            FloorPool[x + 1, y].CreateCookie();
                                        }

                                        if (JudgeCookieMaker(x, y + 1))
                                        {
                                            FloorPool[x, y + 1].CreateCookie();
                                        }
                                    }
                                    catch
                                    {
                                        // ignored
                                    }

                                    break;

                                #endregion

                                #region 默认

                                default:
                                    break;

                                    #endregion
                            }
                        }

                        break;

                    #endregion

                    default:
                        break;
                }

                #region 默认

                // Reached after any square state that did not return early. A bomb box still in
                // the slot goes off through BombClearance and the slot is emptied, unless a derive
                // box opened in this same action.
                if (!boolean && ItemPool[x, y] != null && ItemPool[x, y].GetComponent<ItemManager>().ItemType ==
                    M_ItemType.BombBox)
                {
                    ItemPool[x, y].GetComponent<ItemManager>().BombClearance();
                    ItemPool[x, y] = null;
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
                }

                #endregion

                #region 焦灼

                // An item of the scorched colour still in the slot is removed through removeItem
                // on every hit that gets this far, whatever colour reached the cell.
                if (ItemPool[x, y] != null && ItemPool[x, y].GetComponent<ItemManager>().m_Color ==
                    M_ItemColor.Color_specail_Scoreched)
                {
                    removeItem(ItemPool[x, y], new Vector2(x, y));
                    ItemPool[x, y] = null;
                }


                #endregion
            }

            // Marking the cell makes later scheduled calls in this pass skip the main block; the
            // early returns above are the only paths that leave a cell unmarked.
            m_checkedPos.Add(m_pos);
        }, isColorBomb ? 0 : GetDelayTime(m_pos, centerPos));
    }

    /// <summary>
    /// Accepts a cookie target only when it lies in columns and rows 0 to 8, its square object is
    /// active, its state's integer value is below 100, it is not locked, blocked or empty, and
    /// CanMove is true. The &amp;&amp; chain stops at the first failed test, so out-of-range
    /// coordinates never index FloorPool.
    /// </summary>
    private bool JudgeCookieMaker(int X, int Y)
    {
        if (X >= 0 && X <= 8 &&
            Y >= 0 && Y <= 8 &&
            FloorPool[X, Y].gameObject.activeSelf &&
            (int) FloorPool[X, Y].SquareState < 100 &&
            !FloorPool[X, Y].isLock &&
            !FloorPool[X, Y].isBlocked &&
            !FloorPool[X, Y].isEmpty &&
            FloorPool[X, Y].CanMove)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps the item fully visible for destroyTime * visableRatio seconds, fades its child named
    /// "Item" to alpha 0 over 90% of the remaining time, and destroys the object when the remaining
    /// time ends; for example, destroyTime 1 and visableRatio 0.6 give a 0.6 s wait, a 0.36 s fade
    /// and destruction at 1.0 s. An exception from the fade, such as a missing child, is swallowed,
    /// and the final check uses Unity's == so an object destroyed meanwhile is not destroyed again.
    /// </summary>
    private IEnumerator destroyItem(GameObject m_item, float destroyTime, float visableRatio)
    {
        yield return new WaitForSeconds(destroyTime * visableRatio);
        try
        {
            MyDotweenAdd.FadeTo(m_item.transform.Find("Item").gameObject, 0, destroyTime * (1 - visableRatio) * 0.9f);
        }
        catch
        {
            // ignored
        }

        yield return new WaitForSeconds(destroyTime * (1 - visableRatio));
        if (m_item != null)
        {
            Object.Destroy(m_item);
        }
    }

    #endregion

    #region 收集物体移动到特定坐标

    /// <summary>
    /// checkSquare runs for m_checkPos in both branches, with its flag set only in scorched mode
    /// when the item's colour is Color_B; the null test in that condition keeps GetComponent off a
    /// missing item. With no item, m_gamePlay.explosionCount is decremented and nothing moves;
    /// otherwise Converge is started toward m_pos.
    /// </summary>
    public void convergeTo(GameObject m_item, Vector2 m_pos, Vector2 m_checkPos, bool IsNewItem, bool isFiveItem)
    {
        //直线消
        //被炸的格子消除
        if (m_levelManager.isMod_Scorched && m_item != null &&
            m_item.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_B)
        {
            checkSquare(m_checkPos, true);
        }
        else
        {
            checkSquare(m_checkPos, false);
        }

        if (m_item == null)
        {
            m_gamePlay.explosionCount--;
            return;
        }

        StartCoroutine(Converge(m_item, m_pos, IsNewItem, isFiveItem));
        // The shine starts alongside the Converge coroutine rather than after it, on the square
        // found by truncating m_checkPos.
        FloorPool[(int) m_checkPos.x, (int) m_checkPos.y].MultyCreateShine();
    }

    #endregion
}
