/*
 * Builds the 9×9 board for a level and drives part of the play loop. A coroutine lays floor tiles
 * from the level maps and writes preloaded items into ItemIndex. It then fills every other open
 * cell with random item indices that form no run of three, re-rolling the whole fill until
 * m_marchManager.IfHasMarch accepts it, and finally places machines and doors before it sets
 * isReadyToStart. CheckIsItemMarch finds runs, checkItemIndex repairs them, and SetItemIndex
 * restarts the fill when a repair fails. GetInput turns a held pointer into one-cell swaps,
 * checkMatch picks the next game state after each resolve, and destroyAndCreatNewItems with
 * doFiveMarchExpolosin start the explosions, timed through shared fields such as isFirstLightning
 * and fiveMarchCount.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class M_GamePlay : MonoBehaviour
{
    private IEnumerator initFloor()
    {
        yield return new WaitForEndOfFrame();
        // Emptied here and refilled from the preload list only after the tile loop, so entries
        // from an earlier call do not carry over into this board.
        this.m_preLoadPoses.Clear();
        for (int j = 0; j < 9; j++)
        {
       
            for (int i = 0; i < 9; i++)
            {
                if (m_preLoadPoses.Contains(new Vector2(i, j)))
                {
                    Debug.Log("跳过格子："+ new Vector2(i, j));
                    continue;
                }
                GameObject item;
                // Checkerboard: cells with odd i+j use m_Floors[0] and even ones m_Floors[1]; e.g.
                // (0,0) takes m_Floors[1] and (1,0) takes m_Floors[0].
                if ((i + j) % 2 == 1)
                {
                    item= this.m_Floors[0];
                }
                else
                {
                    item = this.m_Floors[1];
                }

                GameObject tileInstance = UnityEngine.Object.Instantiate<GameObject>(item, Vector3.zero, Quaternion.identity);
                tileInstance.transform.localScale = tileInstance.transform.localScale;
                // Once parented, the tile's local position centres the grid: column i sits at
                // (i-4)*UnitScale, so i=0 lands at -4 units, i=4 at 0 and i=8 at +4; rows work the
                // same way with j.
                tileInstance.transform.SetParent(this.m_transform);
                (tileInstance.GetComponent<RectTransform>()).localPosition = new Vector2(((float)i - 4f) * UnitScale, (j - 4f) * UnitScale);
                SquareManager m_Manager = tileInstance.GetComponent<SquareManager>();
                this.FloorPool[i, j] = m_Manager;
                // The level maps are flat arrays in row-major order with index j*9+i; e.g. cell
                // (2,3) reads element 29.
                int map_top = this.m_leveManager.map_Top[j * 9 + i], map_upper = this.m_leveManager.map_Upper[j * 9 + i];
                int num = this.m_leveManager.map_Bottom[j * 9 + i];
                // setState takes the three layers in the order upper, bottom, top, and the same
                // upper value is also passed to TryCreateASquareItem for this cell.
                this.FloorPool[i, j].setState((M_SquareState)map_upper, (M_SquareState)num, (M_SquareState)map_top);
                this.TryCreateASquareItem(map_upper, i, j, true);
                // Scanning the bottom layer also switches on level modes: a bottom value of 29
                // sets isMod_MagicGrass and 51 sets isMod_Scorched, and neither is ever cleared
                // here.
                if (num == 29 && !this.m_leveManager.isMod_MagicGrass)
                {
                    this.m_leveManager.isMod_MagicGrass = true;
                }
                if (!this.m_leveManager.isMod_Scorched && num == 51)
                {
                    this.m_leveManager.isMod_Scorched = true;
                }

            }
        }
        if (m_leveManager.isMod_SpecailCollect)
        {
            m_leveManager.PreLoadSpecialItem();
        }
        // Each preload entry is an int array read as [0] item type, [1] item index, [2] column,
        // [3] row; its cell goes into m_preLoadPoses and its index straight into ItemIndex, so the
        // random fill below leaves it alone.
        var preLoadList = m_leveManager.m_PreLoadItems;
        ArrayList Level5_Marchs = new ArrayList();
        ArrayList m_CurrentMultyItems = new ArrayList();

        for (int i = 0; i < preLoadList.Count; i++)
        {
            int[] items = (int[])preLoadList[i];
            m_preLoadPoses.Add(new Vector2(items[2], items[3]));
            ItemIndex[items[2], items[3]] = items[1];
            // Multi-cell special types are gathered for IfHasMarch; FiveMarch cells go into both
            // lists, SquareMarch into neither.
            switch ((M_ItemType)items[0])
            {
                case M_ItemType.SquareMarch:
                    break;
                case M_ItemType.CrossMarch:
                    m_CurrentMultyItems.Add(new Vector2(items[2], items[3]));
                    break;
                case M_ItemType.FourMarch_Column:
                    m_CurrentMultyItems.Add(new Vector2(items[2], items[3]));
                    break;
                case M_ItemType.FourMarch_Row:
                    m_CurrentMultyItems.Add(new Vector2(items[2], items[3]));
                    break;
                case M_ItemType.FiveMarch:
                    m_CurrentMultyItems.Add(new Vector2(items[2], items[3]));
                    Level5_Marchs.Add(new Vector2(items[2], items[3]));
                    break;

            }
        }

        // Fills all open cells, then refills them all until IfHasMarch returns true for the grid
        // and the preloaded special positions; the loop has no retry cap, so it ends only on a
        // true result.
        SetItemIndex();
        while (!m_marchManager.IfHasMarch(ItemIndex, m_CurrentMultyItems, Level5_Marchs))
        {
            SetItemIndex();
        }
        m_leveManager.floorPool = this.FloorPool;
        m_leveManager.createEdgeAndShadow();
        if (m_leveManager.isMod_Extend)
        {
            CreateExtendBlock();
        }
        if (m_leveManager.isMod_ItemMachine)
        {
            for (int i = 0, max = m_leveManager.Level_ItemMachineIfos.Count; i < max; i++)
            {

                var machineInfo = m_leveManager.Level_ItemMachineIfos[i];
                // Machines use the tile formula (PosX-4, PosY-4)*UnitScale with z forced to -10;
                // e.g. a machine at (2,8) lands at (-2,4)*UnitScale.
                GameObject go = UnityEngine.Object.Instantiate(Prefab_ItemMachine, Vector2.zero, Quaternion.identity);
                machineInfo.Go = go;
                machineInfo.Manager = go.GetComponent<ItemMachineManager>();
                go.transform.SetParent(transform);
                Vector3 newPosition = ((new Vector2(machineInfo.PosX, machineInfo.PosY) - Vector2.one * 4) * UnitScale);
                newPosition.z = -10f;
                go.transform.localPosition = newPosition;
                go.transform.localScale = Vector2.one;
                go.GetComponent<ItemMachineManager>().InitMachine(machineInfo);
                Level_ItemMachinePoses.Add(new Vector2(machineInfo.PosX, machineInfo.PosY));

                // A machine in the cell just above its column's ColumnTopLine entry has its column
                // recorded; e.g. with ColumnTopLine[3] = 7, a machine at (3,8) adds 3 to
                // ItemMachineAtTop_X.
                if (machineInfo.PosY == m_leveManager.ColumnTopLine[machineInfo.PosX] + 1)
                {
                    Debug.Log("顶部物品机：" + machineInfo.PosX);
                    this.ItemMachineAtTop_X.Add(machineInfo.PosX);
                }

                Level_ItemMachines.Add(machineInfo);
            }
        }
        Debug.Log(m_leveManager.isMod_StoneMaker + " : " + m_leveManager.Level_StoneMachineInfos.Count);
        if (m_leveManager.isMod_StoneMaker)
        {
            for (int i = 0, max = m_leveManager.Level_StoneMachineInfos.Count; i < max; i++)
            {
                var machineInfo = m_leveManager.Level_StoneMachineInfos[i];
                // Stone makers are only parented and given their info; unlike item machines, no
                // position or scale is set here.
                GameObject go = UnityEngine.Object.Instantiate(Prefab_StoneMaker, transform);
                machineInfo.Go = go;
                machineInfo.Manager = go.GetComponent<StoneMakerManager>();
                go.GetComponent<StoneMakerManager>().initMaker(machineInfo);
            }
        }
        if (m_leveManager.isMod_PassDoor)
        {
            for (int i = 0, max = m_leveManager.Level_PassDoorPair.Count; i < max; i++)
            {
                var doorPair = m_leveManager.Level_PassDoorPair[i];
                // Each door pair marks its entry and exit floor squares with the shared DoorID;
                // the Vector2 coordinates are cast to int, so they must already be whole grid
                // indices.
                FloorPool[(int)doorPair.Pos_DoorIn.x, (int)doorPair.Pos_DoorIn.y].isDoorIn = true;
                FloorPool[(int)doorPair.Pos_DoorIn.x, (int)doorPair.Pos_DoorIn.y].ID_DoorIn = doorPair.DoorID;
                FloorPool[(int)doorPair.Pos_DoorOut.x, (int)doorPair.Pos_DoorOut.y].isDoorOut = true;
                FloorPool[(int)doorPair.Pos_DoorOut.x, (int)doorPair.Pos_DoorOut.y].ID_DoorOut = doorPair.DoorID;
            }
        }
        // isReadyToStart becomes true only 0.4 s after all of the setup above has run.
        yield return new WaitForSeconds(0.4f);
        this.isReadyToStart = true;
    }

    /// <summary>
    /// Scans rows j, then columns i. It gives a fresh RandomItemIndex(false)+1 to every cell whose
    /// upper value is nonzero, not 14 and below 100, that has no ItemPool object and is not
    /// preloaded. Values written by an earlier pass are overwritten, so each call refills all of
    /// those cells.
    /// </summary>
    private void SetItemIndex()
    {
        for (int j = 0; j < 9; j++)
        {
            for (int i = 0; i < 9; i++)
            {
                int map_upper = this.m_leveManager.map_Upper[j * 9 + i];
                if (map_upper != 0 &&
                    map_upper != 14 &&
                    map_upper < 100 &&
                    this.ItemPool[i, j] == null &&
                    !m_preLoadPoses.Contains(new Vector2(i, j)))
                {
                    this.ItemIndex[i, j] = this.m_leveManager.RandomItemIndex(false) + 1;
                    Dictionary<int, int> UsedIndex = new Dictionary<int, int>();
       
                    // Each cell gets a new UsedIndex that holds only the values tried for it. When
                    // checkItemIndex cannot clear a run, the method calls itself and returns,
                    // which restarts the scan from (0,0); repeated failures deepen the recursion.
                    if (!checkItemIndex(i, j, UsedIndex))
                    {
                        Debug.Log("重新随机！");
                        SetItemIndex();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true once cell (i,j) is in no run of three. On a run, the current value is added to
    /// UsedIndex under key Count (0, 1, 2, …), ChangeItemIndex picks a replacement, and the method
    /// recurses with the same dictionary. Example: the cell holds 3 and matches, so UsedIndex
    /// becomes {0:3}; if ChangeItemIndex returns 5, the cell becomes 5 and is checked again, and if
    /// 5 also matches, UsedIndex grows to {0:3,1:5}.
    /// </summary>
    private bool checkItemIndex(int i, int j, Dictionary<int, int> UsedIndex)
    {
        if (CheckIsItemMarch(i, j))
        {
            UsedIndex.Add(UsedIndex.Count, ItemIndex[i, j]);
            int i2 = m_leveManager.ChangeItemIndex(UsedIndex);
            // A return of 100 ends the replacement chain. The fallback puts each tried value u
            // back on the cell. For any of (i-1,j), (i,j-1), (i-2,j), (i,j-2) that holds the same
            // value, it tries every other tried value on that neighbour and returns true as soon
            // as neither the neighbour nor the cell forms a run.
            if (i2 == 100)
            {
                Dictionary<int, int> D2 = new Dictionary<int, int>();
                for (int u = 0, max = UsedIndex.Count; u < max; u++)
                {
                    ItemIndex[i, j] = UsedIndex[u];
                    if (i > 0 && ItemIndex[i - 1, j] == ItemIndex[i, j])
                    {
                        D2 = new Dictionary<int, int>();
                        for (int y = 0; y < max; y++)
                        {
                            if (y == u)
                                continue;
                            ItemIndex[i - 1, j] = UsedIndex[y];
                            if (!CheckIsItemMarch(i - 1, j) && !CheckIsItemMarch(i, j))
                                return true;
                        }
                        // No alternative worked, so the neighbour gets UsedIndex[u] back, which
                        // equals what it held before because it matched the cell.
                        ItemIndex[i - 1, j] = UsedIndex[u];

                    }
                    if (j > 0 && ItemIndex[i, j - 1] == ItemIndex[i, j])
                    {
                        D2 = new Dictionary<int, int>();
                        for (int y = 0; y < max; y++)
                        {
                            if (y == u)
                                continue;
                            ItemIndex[i, j - 1] = UsedIndex[y];
                            if (!CheckIsItemMarch(i, j - 1) && !CheckIsItemMarch(i, j))
                                return true;
                        }
                        ItemIndex[i, j - 1] = UsedIndex[u];

                    }
                    if (i > 1 && ItemIndex[i - 2, j] == ItemIndex[i, j])
                    {
                        D2 = new Dictionary<int, int>();
                        for (int y = 0; y < max; y++)
                        {
                            if (y == u)
                                continue;
                            ItemIndex[i - 2, j] = UsedIndex[y];
                            if (!CheckIsItemMarch(i - 2, j) && !CheckIsItemMarch(i, j))
                                return true;
                        }
                        ItemIndex[i - 2, j] = UsedIndex[u];

                    }
                    if (j > 1 && ItemIndex[i, j - 2] == ItemIndex[i, j])
                    {
                        D2 = new Dictionary<int, int>();
                        for (int y = 0; y < max; y++)
                        {
                            if (y == u)
                                continue;
                            ItemIndex[i, j - 2] = UsedIndex[y];
                            if (!CheckIsItemMarch(i, j - 2) && !CheckIsItemMarch(i, j))
                                return true;
                        }
                        ItemIndex[i, j - 2] = UsedIndex[u];
                    }
                }
                // Every tried value still left a run, so false makes SetItemIndex restart the
                // fill, which overwrites whatever values the last attempt left.
                return false;
            }
            ItemIndex[i, j] = i2;
            return checkItemIndex(i, j, UsedIndex);
        }
        return true;
    }

    /// <summary>
    /// Checks a five-cell window centred on (i,j), first along i and then along j. It counts
    /// consecutive in-range cells equal to the centre, and an off-board or different cell resets
    /// the count. Any three in a row inside a five-cell window includes the centre, so count &gt; 2
    /// means the centre is in a run. Example along a row: 3,3,3,7,1 at i-2..i+2 with centre 3 gives
    /// counts 1, 2, 3, so the result is true.
    /// </summary>
    private bool CheckIsItemMarch(int i, int j)
    {
        bool re = false;
        int count = 0;
        int temp = ItemIndex[i, j];
        if (temp == 42)
            temp = 8;
        #region 横向包括临时色
        // Any 42 met in the window, the centre included, is rewritten to 8 in ItemIndex before the
        // compare, so the grid itself changes and that cell counts as 8 from then on.
        for (int t = -2; t < 3; t++)
        {
            if (i + t >= 0 && i + t < 9 && ItemIndex[i + t, j] == 42)
                ItemIndex[i + t, j] = 8;
            if (i + t >= 0 && i + t < 9 && ItemIndex[i + t, j] == ItemIndex[i, j])
            {
                count++;
                if (count > 2)
                {
                    re = true;
                    break;
                }
            }
            else
            {
                count = 0;
            }
        }
        #endregion
        count = 0;
        #region 栽向包括临时色
        for (int t = -2; t < 3; t++)
        {
            if (j + t >= 0 && j + t < 9 && ItemIndex[i, j + t] == 42)
                ItemIndex[i, j + t] = 8;
            if (j + t >= 0 && j + t < 9 && ItemIndex[i, j + t] == ItemIndex[i, j])
            {
                count++;
                if (count > 2)
                {
                    re = true;
                    break;
                }
            }
            else
            {
                count = 0;
            }
        }
        #endregion
        return re;
    }

    /// <summary>
    /// Reads the pointer each frame. While the button is held, it keeps a follow effect on the
    /// current item, and on a drag longer than SlideUnit it asks for a swap with the neighbour in
    /// the dominant direction.
    /// </summary>
    private void GetInput()
    {
        this.touchSpeed = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        // isSlide is set by any pointer movement and is never cleared in this method.
        if (this.touchSpeed.magnitude > 0f)
        {
            this.isSlide = true;
        }
        if (Input.GetMouseButton(0))
        {
            Vector2 newPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            this.lastPosition = newPosition;
            if (this.moveEffect == null)
            {
                if (this.currentItem != null)
                {
                    // The follow effect is spawned only while none exists and the pointer is
                    // within half a cell of the current item; it follows that item's transform.
                    if ((this.currentPositionByPexil - newPosition).magnitude < this.UnitScale / 2f)
                    {
                        this.moveEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemMoveEffect, this.currentPositionByPexil, Quaternion.identity);
                        PoolMaster.GetInstance().SetFollowTarget(this.moveEffect, this.currentItem.transform, false);
                    }
                }
            }
            if (this.isClick)
            {
                // Leaving the board drops the drag anchor, so dragging back in starts a new
                // gesture from the point of re-entry.
                if (this.checkEdgeByPixel(newPosition))
                {
                    StartPos = M_Functions.Pos_Unavailable;
                    return;
                }
                // The first frame inside the board only records StartPos; later frames measure
                // travel from it.
                if (StartPos == M_Functions.Pos_Unavailable)
                {
                    StartPos = newPosition;
                    return;
                }
                // Horizontal wins only when the x travel exceeds both SlideUnit and the y travel.
                // The step is the sign of the truncated x travel: dx = -2.3 gives temp = -2 and a
                // step of -1, one column to the left.
                if (Mathf.Abs(newPosition.x - StartPos.x) > SlideUnit && Mathf.Abs(newPosition.x - StartPos.x) > Mathf.Abs(newPosition.y - StartPos.y))
                {
                    int temp = (int)(newPosition.x - StartPos.x);
                    this.targetPositionByIndex = this.currentPositionByIndex + new Vector2(temp / Mathf.Abs(temp), 0);
                    this.targetPositionByPexil = this.targetPositionByIndex * this.UnitScale;

                    // Positions are centred indices (-4..4), so adding 4 turns the target into an
                    // ItemPool array index; a swap started here counts as a player move through
                    // isUseStep.
                    if (!checkEdgeByIndex(targetPositionByIndex))
                    {
                        this.targetItem = this.ItemPool[Mathf.RoundToInt(this.targetPositionByIndex.x + 4f), Mathf.RoundToInt(this.targetPositionByIndex.y + 4f)];
                        this.SwapItemByIndex(this.currentPositionByIndex, this.targetPositionByIndex, false);
                        isUseStep = true;
                    }
                    else
                    {
                        // An off-board target sends the SwapFail_OutOffEdge count only when
                        // isTimeLock returns false for that key at 0.1 s.
                        if (!Common_Expand.isTimeLock("SwapFail_OutOffEdge", 0.1f))
                            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_OutOffEdge");
                    }
                }
                else if (Mathf.Abs(newPosition.y - StartPos.y) > SlideUnit)
                {
                    int temp = (int)(newPosition.y - StartPos.y);
                    this.targetPositionByIndex = this.currentPositionByIndex + new Vector2(0, temp / Mathf.Abs(temp));
                    this.targetPositionByPexil = this.targetPositionByIndex * this.UnitScale;
                    if (!checkEdgeByIndex(targetPositionByIndex))
                    {
                        this.targetItem = this.ItemPool[Mathf.RoundToInt(this.targetPositionByIndex.x + 4f), Mathf.RoundToInt(this.targetPositionByIndex.y + 4f)];
                        this.SwapItemByIndex(this.currentPositionByIndex, this.targetPositionByIndex, false);
                        isUseStep = true;
                    }
                    else
                    {
                        if (!Common_Expand.isTimeLock("SwapFail_OutOffEdge", 0.1f))
                            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_OutOffEdge");
                    }

                }
                else
                {
                    // For short drags, movement past a tenth of SlideUnit while isSlide is set
                    // marks a slide inside the map. Once the drag stops, a slide with no
                    // successful swap sends SwapFail_SlideShort (gated by isTimeLock at 0.5 s),
                    // and both flags reset.
                    if (isSlide &&
                        (Mathf.Abs(newPosition.y - StartPos.y) > SlideUnit * 0.1f ||
                         Mathf.Abs(newPosition.x - StartPos.x) > SlideUnit * 0.1f)
                        )
                    {
                        isSlideInMap = true;
                    }
                    else
                    {
                        if (isSlideInMap
                           && !isSwapSuccess
                           && !Common_Expand.isTimeLock("SwapFail_SlideShort", 0.5f))
                            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_SlideShort");
                        isSlideInMap = false;
                        isSwapSuccess = false;
                    }
                }
                // Each held frame that gets this far schedules the effect's removal 0.25 s later;
                // releasing the button removes it with no delay.
                CleanMoveEffect(0.25f);
            }
            else
            {
                Debug.Log("非点击");
            }
        }
        else
        {
            CleanMoveEffect();
        }
    }

    /// <summary>
    /// moveEffect is cleared only inside the delayed callback, so until that runs the field stays
    /// set and GetInput spawns no new effect.
    /// </summary>
    private void CleanMoveEffect(float time = 0f)
    {
        if (this.moveEffect != null)
        {
            Common_Expand.delayCall(this, () =>
              {
                  PoolMaster.GetInstance().DespawnItem(this.moveEffect);
                  this.moveEffect = null;
              }, time);
        }
    }

    /// <summary>
    /// Converts a world point to centred cell units by removing GamePosOffset and dividing by
    /// UnitScale, then applies checkEdgeByIndex.
    /// </summary>
    public bool checkEdgeByPixel(Vector2 position)
    {
        position -= M_Functions.GamePosOffset;
        return checkEdgeByIndex(position / UnitScale);
    }

    public bool checkEdgeByIndex(Vector2 position)
    {
        // Outer cell centres sit at ±4 and their edges at ±4.5, so 4.6 allows a tenth of a cell
        // past the border: x = 4.55 is on the board and 4.7 is off it.
        if (Mathf.Abs(position.x) > 4.6f || Mathf.Abs(position.y) > 4.6f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the next game state after a board change. A true result from
    /// m_marchManager.checkMatch starts clearing the board, except that in harvest mode the first
    /// match with steps left goes to HarvestStepChange instead.
    /// </summary>
    private void checkMatch()
    {
        if (this.m_marchManager.checkMatch())
        {
            if (isHarvest && isFirstHarvest && m_leveManager.getSteps() > 0)
            {
                this.m_gameState = M_GameState.justWait;
                StartCoroutine(HarvestStepChange(HarvestOrigCount));
                isFirstHarvest = false;
            }
            else
            {
                this.isMarchSucces = true;
                this.m_gameState = M_GameState.justWait;
                this.destroyAndCreatNewItems();
                // Only the resolve that follows a player swap spends a move: moveOnce runs and
                // isUseStep is cleared, so follow-up matches in the same chain cost no step.
                if (isUseStep)
                {
                    this.m_leveManager.moveOnce();
                    this.isNewMoveCheck = true;
                    this.isUseStep = false;
                }
            }

            return;
        }
        // With no match in harvest mode, HarvestStepChange runs again while steps remain;
        // otherwise the state becomes levelComplete and HarvestEnd runs.
        if (isHarvest)
        {
            if (this.m_leveManager.getSteps() > 0)
            {
                this.m_gameState = M_GameState.justWait;
                StartCoroutine(HarvestStepChange(HarvestOrigCount));
            }
            else
            {
                this.m_gameState = M_GameState.levelComplete;
                this.m_leveManager.HarvestEnd();
            }

        }
        else
        {
            // Without a match, pending work is handled one kind per call in priority order: all
            // openable extend blocks are blasted together, then one queued colour bomb is started,
            // then the state returns to waitToPlay. The waitToOpenExtend and waitToColorBomb
            // guards stop a repeat call from firing the same step twice.
            if (m_leveManager.isMod_Extend && m_gameState != M_GameState.waitToOpenExtend && m_leveManager.canOpenIndex.Count > 0)
            {
                for (int i = 0; i < m_leveManager.canOpenIndex.Count; i++)
                {
                    m_leveManager.extendBomb[m_leveManager.canOpenIndex[i]].Blast();
                }
                this.m_gameState = M_GameState.waitToOpenExtend;

            }
            else
            {
                if (this.m_BombStartList.Count > 0 && m_gameState != M_GameState.waitToColorBomb)
                {
                    // The bomb at the head of m_BombStartList is started and removed from both
                    // lists, so later calls start the rest in queue order.
                    this.m_BombStartList[0].Bomb_Go.GetComponent<ColorBombManager>().BombStart();
                    this.m_gameState = M_GameState.waitToColorBomb;
                    if (m_ColorBombs.Contains(m_BombStartList[0]))
                        m_ColorBombs.Remove(m_BombStartList[0]);
                    this.m_BombStartList.RemoveAt(0);
                }
                else if (this.isMarchSucces)
                {
                    this.m_gameState = M_GameState.waitToPlay;
                    this.waitTime = -1f;
                    this.isMarchSucces = false;
                }
                else
                {
                    // Every path here ends in waitToPlay; isNewMoveCheck only decides whether
                    // waitTime is also set to -1.
                    if (!isNewMoveCheck)
                    {
                        this.m_gameState = M_GameState.waitToPlay;
                        this.waitTime = -1f;
                    }
                    this.isResetAllItems = false;
                    this.m_gameState = M_GameState.waitToPlay;
                    this.isSquareMarchCheck = false;
                }
            }


            // waitHintTime restarts from HintTime after every non-harvest check that found no
            // match.
            this.waitHintTime = HintTime;
        }
    }

    private void destroyAndCreatNewItems()
    {
        destroyAndCreatNewItems(false);
    }
    /// <summary>
    /// Picks one explosion path per call and leaves explosionCount at 1 on each. When
    /// isExchangeMarch is set, checkExchangeExplosion runs on the target and current items, and a
    /// non-empty m_FiveMarchMultyExploList afterwards sends the call through doFiveMarchExpolosin.
    /// When isToolMarch is set, m_toolDestryItem feeds that same path. Anything else runs
    /// doOrderExplosions as a coroutine.
    /// </summary>
    private void destroyAndCreatNewItems(bool isHarvest)
    {
        bool isChangeBoom = false;
        explosionCount = 0;
        bool isExchangeEplosion = false;
        if (this.isExchangeMarch)
        {
            this.isExchangeMarch = false;
            isExchangeEplosion = true;
            this.m_marchManager.checkExchangeExplosion(this.targetItem, this.currentItem);
            if (m_FiveMarchMultyExploList.Count > 0)
            {
                explosionCount++;
                this.doFiveMarchExpolosin();
                isChangeBoom = true;

                FiveMarch2FourMarch = 0;
            }
            else
            {
                explosionCount++;
                this.doMultyExplosion();
            }
        }
        else if (this.isToolMarch)
        {
            this.m_FiveMarchMultyExploList = this.m_toolDestryItem;
            explosionCount++;
            this.doFiveMarchExpolosin();
            isChangeBoom = true;
        }
        else
        {
            explosionCount++;
            StartCoroutine(doOrderExplosions());
        }

        // doFiveMarchExpolosin sets its own waitToFiveMarchExplosion state, so only the other
        // paths move to waitToCreateNew with a 0.1 s wait.
        if (!isChangeBoom)
        {
            this.m_gameState = M_GameState.waitToCreateNew;
            this.waitTime = 0.1f;
        }

    }

    /// <summary>
    /// Starts the large explosion, either from a tool (isToolMarch) or from a board run that
    /// contains a FiveMarch item. It leaves the game in waitToFiveMarchExplosion with
    /// fiveMarchCount equal to the number of targets.
    /// </summary>
    private void doFiveMarchExpolosin()
    {

        Vector2 LocalPos;
        int index;
        Vector2 nofiveMarchPos = M_Functions.Pos_Unavailable;

        // Tool path: the source is one cell above the tool target, and the effect code starts at
        // 1000, becoming 1001 for CrossMarch, 1002 for either FourMarch type and 1003 for
        // SquareMarch.
        if (isToolMarch)
        {
            LocalPos = m_toolTargetPos + Vector2.up;
            index = 1000;
            m_FiveMarchColor = m_toolTarget.GetComponent<ItemManager>().m_Color;

            switch (m_toolTarget.GetComponent<ItemManager>().ItemType)
            {
                case M_ItemType.CrossMarch:
                    index = 1001;
                    break;
                case M_ItemType.FourMarch_Column:
                    index = 1002;
                    break;
                case M_ItemType.FourMarch_Row:
                    index = 1002;
                    break;
                case M_ItemType.SquareMarch:
                    index = 1003;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Run path: the defaults are the position and code of the first m_MultyExplosionList
            // entry plus Color_Multy, and a clone of m_wholeMarch is walked.
            ArrayList PosList = (ArrayList)this.m_wholeMarch.Clone();
            bool isExplotion = false;

            LocalPos = (Vector2)((ArrayList)this.m_MultyExplosionList[0])[0];
            m_FiveMarchColor = M_ItemColor.Color_Multy;
            index = (int)(((ArrayList)this.m_MultyExplosionList[0])[1]);
            Vector2 targetPos = Vector2.zero;
            for (int i = 0; i < PosList.Count; i++)
            {
                Vector2 newPosition = (Vector2)PosList[i];
                GameObject temp = this.ItemPool[Mathf.RoundToInt(newPosition.x), Mathf.RoundToInt(newPosition.y)];
                if (temp != null)
                {
                    // The first FiveMarch item found becomes the source: its "Item" child supplies
                    // the effect, and its pool slot is emptied while the object stays. Every other
                    // item sets m_FiveMarchColor, so the last one walked decides the colour, and
                    // is removed through m_moveEffectManager with direction -1 when its x exceeds
                    // 4, otherwise +1.
                    if (!isExplotion && temp.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                    {
                        // 检查到5消
                        isExplotion = true;
                        LocalPos = newPosition;
                        targetPos = newPosition;
                        m_multyExplosionEffect_5 = temp.transform.Find("Item").GetComponent<MultyExPlosionEffect_5>();
                        this.ItemPool[Mathf.RoundToInt(newPosition.x), Mathf.RoundToInt(newPosition.y)] = null;

                    }
                    else
                    {
                        m_FiveMarchColor = temp.GetComponent<ItemManager>().m_Color;
                        nofiveMarchPos = newPosition;
                        int direction = 1;
                        if (newPosition.x > 4f)
                        {
                            direction = -1;
                        }

                        m_moveEffectManager.removeItem(temp, newPosition, direction, true, true, true);
                    }
                }
            }
            FiveMarchIndex = index;
            m_multyExplosionEffect_5.setAnimation(GetAnimationName(m_FiveMarchColor, AnimationType.BaoZha_5),
                                                  false,
                                                  Mathf.RoundToInt(targetPos.x),
                                                  Mathf.RoundToInt(targetPos.y),
                                                  m_FiveMarchColor,
                                                  index);
            // sortingOrder is raised by one over the effect's previous value, and the field is
            // then cleared so a later call takes its effect from the board again.
            var m_Render = m_multyExplosionEffect_5.transform.GetComponent<MeshRenderer>();
            m_Render.sortingOrder += 1;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
            m_multyExplosionEffect_5 = null;
        }

        fiveMarchCount = m_FiveMarchMultyExploList.Count;
        this.m_gameState = M_GameState.waitToFiveMarchExplosion;
        m_CheckPoses1050.Clear();
        if (isToolMarch)
        {
            // 100 lies outside the 0..8 row range, so the first target always sets lastY.
            var lastY = 100;
            float time = 0.1f;
            // More than eight targets shortens the step: 10 targets give 0.05 + 0.05/10 = 0.055 s
            // instead of 0.1 s.
            if (m_FiveMarchMultyExploList.Count > 8)
            {
                time = 0.05f + 0.05f / m_FiveMarchMultyExploList.Count;
            }
            int arg = 1;

            for (int i = 0, max = m_FiveMarchMultyExploList.Count; i < max; i++)
            {
                // m_posIndex and thisY are declared inside the loop body, so each closure captures
                // its own target.
                Vector2 m_posIndex = (Vector2)m_FiveMarchMultyExploList[i];
                var thisY = Mathf.RoundToInt(m_posIndex.y);
                if (lastY == 100)
                    lastY = thisY;
                // fun aims a bolt from the source cell, converted as (LocalPos-4)*UnitScale, to
                // the target tile's local position, using their difference as the bolt vector.
                System.Action fun = () =>
                {
                    Vector2 temp = ((RectTransform)FloorPool[Mathf.RoundToInt(m_posIndex.x), thisY].transform).localPosition;
                    Vector2 localPosition = (LocalPos - Vector2.one * 4) * UnitScale;
                    Vector2 temp2 = temp - localPosition;
                    float lengthY = temp2.magnitude / 450f;
                    StartCoroutine(createLighting(localPosition, temp2, m_posIndex, index));
                    if (index == 1050)
                    {
                        ArrayList item = new ArrayList();
                        item.Add(m_posIndex);
                        item.Add(M_ItemType.Normal);
                        m_CheckPoses1050.Add(item);
                    }
                };

                // Targets in the row held in lastY fire at once. Each target in another row waits
                // time*arg, with arg growing by one each time, scaled by a random 0.8–1.2, so with
                // time 0.1 the first three such targets wait about 0.1, 0.2 and 0.3 s.
                if (thisY != lastY)
                {
                    var delay = time * arg++ * UnityEngine.Random.Range(0.8f, 1.2f);
                    Common_Expand.delayCall(this, () =>
                    {
                        lastY = thisY;
                        fun();
                    }, delay);

                }
                else
                {
                    fun();
                }
            }
        }
    }

    /// <summary>
    /// Runs the same bolt as createHarvestLightning with isHarvest false.
    /// </summary>
    IEnumerator createLighting(Vector2 localPosition, Vector2 temp, Vector2 m_posIndex, int index)
    {
        yield return createHarvestLightning(localPosition, temp, m_posIndex, index, false);
    }

    /// <summary>
    /// The bolt's y scale is the distance divided by 450, so a 900-unit span gives scale 2.
    /// isFirstLightning is shared with createHarvestFx: the first effect after it is set appears at
    /// once and clears it, and later ones wait a random 0–0.6 s.
    /// </summary>
    IEnumerator createHarvestLightning(Vector2 localPosition, Vector2 temp, Vector2 m_posIndex, int index, bool isHarvest)
    {
        float lengthY = temp.magnitude / 450f;

        if (m_leveManager.isFirstLightning)
        {
            m_leveManager.isFirstLightning = false;
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, 0.6f));
        }

        var m_Light = m_LightningHarvest;
        // The bolt is created in world space at the source plus GamePosOffset, with a 180° y turn
        // and a z angle of -atan2(y,x) in degrees minus 90; for temp (1,0) that z angle is -90°.
        GameObject lighting = Instantiate(m_Light, localPosition + M_Functions.GamePosOffset,
            Quaternion.Euler(0, 180f, -Mathf.Atan2(temp.y, temp.x) / Mathf.PI * 180f - 90f));
        lighting.transform.localScale = new Vector2(1, lengthY);
        lighting.GetComponent<MultyExPlosionEffect>().setAnimation(index, m_posIndex, isHarvest);
    }

    /// <summary>
    /// Ends at once on a null item. Otherwise it reads the item's world position before the random
    /// 0–0.2 s wait, then adds 1000 score there and spawns m_harvestFx.
    /// </summary>
    IEnumerator createHarvestFx(Vector2 localPosition, GameObject item, Vector2 m_posIndex, int index, bool isHarvest, int x = -1, int y = -1)
    {
        if (item == null)
            yield break;
        var temp = (Vector2)item.transform.position;
        if (m_leveManager.isFirstLightning)
            m_leveManager.isFirstLightning = false;
        else
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, 0.2f));

        m_leveManager.addScore(1000, temp, 0.2f, Common_Expand.getScoreColor(item));
        var fxObj = Instantiate(m_harvestFx, temp, Quaternion.identity);
        fxObj.transform.localScale = Vector3.one;
        fxObj.GetComponent<MultyExPlosionEffect>().setAnimation(index, m_posIndex, isHarvest);
    }

    /// <summary>
    /// fiveMarchCount drops by one for an empty cell, and null is returned; for an occupied cell
    /// the count is restored and the overload called with false does the work.
    /// </summary>
    public GameObject resetFiveMarchExplosionItems(int index, Vector2 m_pos)
    {
        fiveMarchCount--;
        int x = Mathf.RoundToInt(m_pos.x);
        int y = Mathf.RoundToInt(m_pos.y);
        var ItemObj = ItemPool[x, y];
        if (ItemObj == null)
            return null;
        fiveMarchCount++;
        return resetFiveMarchExplosionItems(index, m_pos, false);
    }
}
