/*
 * Drives the player's moves on the board. It places drop-point flags, records which item was
 * picked, applies a selected tool to a target item, and performs a two-item swap that is kept only
 * when it produces a match. Items live in ItemPool, a 9x9 grid indexed by column and row, while on
 * screen they sit at (index - 4) * UnitScale, so most methods convert by dividing by UnitScale and
 * adding 4. m_gameState gates the flow: ClickItem and ChooseItem act only outside tool mode,
 * ClickUp only inside it, and an accepted swap moves the state to waitToCheck. A swap updates the
 * grid and the item indices at once, then animates both items with DOTween on different timings.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using CommonCode;


public partial class M_GamePlay : MonoBehaviour
{  
    /// <summary>
    /// Rebuilds m_DropPoses and places a flag at each drop position, waiting one frame after the
    /// clear. In custom-drop levels the level's own drop points are used as they are. Otherwise
    /// each of the 9 columns gets at most one flag.
    /// </summary>
    IEnumerator InitFlag()
    {
        m_DropPoses.Clear();
        yield return 0;
        if (m_leveManager.isMod_CustomDrop)
        {
            List<Vector2> Levels_DropPoints = m_leveManager.Level_DropPoints;
            for (int i = 0, length = Levels_DropPoints.Count; i < length; i++)
            {
                CreateFlag(Levels_DropPoints[i]);
            }
        }
        else
        {
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    // map_Upper is read row-major: column i, row j is at j * 9 + i, so column 2,
                    // row 3 is index 29. The break keeps only the first non-zero row found,
                    // counting up from row 0.
                    if (m_leveManager.map_Upper[j * 9 + i] != 0)
                    {
                        CreateFlag(new Vector2(i, j));
                        break;
                    }
                }
            }
        }
    }

    private void CreateFlag(Vector2 pos)
    {
        // Converts a grid index to a local position. Subtracting (4, 4.65) centres the grid and
        // puts a flag 0.65 of a cell lower than an item with the same index. For example, index
        // (4, 8) becomes (0, 3.35) * UnitScale.
        Vector3 m_pos = (Vector3)((pos - new Vector2(4, 4.65f)) * UnitScale);
        GameObject Flag = (Instantiate(m_Flag, m_transform) as GameObject);
        Flag.transform.localPosition = m_pos;
        // m_DropPoses stores grid indices, not the pixel position given to the flag.
        m_DropPoses.Add(pos);
    }

    /// <summary>
    /// Ignored while a tool is in use. Both branches select the item through ChooseItem; only the
    /// first click also sets isClick, which SwapItemByIndex clears again. The hint animation stops
    /// on every accepted click.
    /// </summary>
    public void ClickItem(GameObject itemClicked, Vector2 itemPosition)
    {
        if (m_gameState == M_GameState.useTools)
        {
            return;
        }
        lastPosition = itemPosition;
        int distance = MapManager.Instance.checkDistanceByPixel(currentPositionByPexil, itemPosition);

        StartPos = M_Functions.Pos_Unavailable;
        //如果再次点击同一位置的物体
        if (isClick)
        {
            //根据当前物体位置进行数据赋值
            ChooseItem(itemClicked, itemPosition);
        }
        else//判断是否第一次点击
        {
            //标记已点击
            isClick = true;
            //选中物体
            ChooseItem(itemClicked, itemPosition);
        }
        stopHintAnimation();
    }

    /// <summary>
    /// Acts only in useTools mode; the released item becomes the tool target. An ice block's board
    /// position is the sum of its own, its parent's and its grandparent's local positions, while
    /// any other item uses its own local position.
    /// </summary>
    public void ClickUp(GameObject m_item)
    {
        if (m_gameState == M_GameState.useTools)
        {
            m_toolTarget = m_item;
            Vector2 m_itemPos = new Vector2();
            if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.IceBlock)
            {
                m_itemPos = (Vector2)(m_toolTarget.transform.localPosition + m_toolTarget.transform.parent.localPosition + m_toolTarget.transform.parent.parent.localPosition);
            }
            else
            {
                m_itemPos = (Vector2)m_toolTarget.transform.localPosition;
            }

            if(m_leveManager.isGuiding && !m_leveManager.CheckGuidePos(m_itemPos, false))
            {
                return;
            }

            int itemType = (int)m_item.GetComponent<ItemManager>().ItemType;
            // Targets are rejected in this order. Types 6 and 13 are always rejected. Any non-zero
            // type is rejected for ExchangeItems, and types above 5 for MagicCap. An item already
            // picked for exchanging is rejected. Types 76 and 77 are rejected while their gem box
            // state is false.
            if (itemType == 6 || itemType == 13)
            {
                return;
            }
            if (itemType > 0 && m_tool_Type == M_Tool_Type.ExchangeItems)
            {
                return;
            }
            if (m_tool_Type == M_Tool_Type.MagicCap && itemType > 5)
            {
                return;
            }
            if (m_tool_Type == M_Tool_Type.ExchangeItems && m_ExchangeItems.Contains(m_item))
            {
                return;
            }
            if (itemType == 76 || itemType == 77)
            {
                if (!m_item.GetComponent<StoneManager>().GetGemBoxState())
                {
                    return;
                }
            }
            // Pixel position to grid index: a local position of (-2, 3) * UnitScale becomes (2,
            // 7).
            m_toolTargetPos = new Vector2(Mathf.RoundToInt(m_itemPos.x / UnitScale), Mathf.RoundToInt(m_itemPos.y / UnitScale)) + Vector2.one * 4f;
            // World position where the tool animation is spawned, shifted below per tool type.
            Vector2 m_toolActivePos = (Vector2)m_item.transform.position;
            switch (m_tool_Type)
            {
                case (M_Tool_Type.FlyBroom):
                    // Finds the first occupied row i in the target column, from 0 up to
                    // ColumnTopLine. The spawn point then moves down by (target row - i + 1)
                    // cells, so target row 5 with row 0 occupied gives 6 cells.
                    for (int i = 0; i <= m_leveManager.ColumnTopLine[(int)m_toolTargetPos.x]; i++)
                    {
                        if (ItemPool[(int)m_toolTargetPos.x, i] != null)
                        {
                            m_toolActivePos += Vector2.down * (m_toolTargetPos.y - i + 1) * UnitScale;
                            break;
                        }
                    }
                    break;
                case (M_Tool_Type.MagicCap):
                    m_toolActivePos += Vector2.down * 60f;
                    break;
                // Spawns two mirror animation layers at the origin: the bottom at sorting order 99
                // and the middle at 100, pulled to z -15. It then launches at once. The block
                // after the switch still spawns one more tool object and sets waitToolLaunch.
                case (M_Tool_Type.ResetAllItems):
                    m_toolActivePos = Vector2.zero;
                    GameObject Tool_Reset_Bottom = Instantiate(m_Tool, m_toolActivePos, Quaternion.identity) as GameObject;
                    Tool_Reset_Bottom.GetComponent<ToolAnimation>().InitToolAnimation(M_Functions.Tool_Mirror_Launch_Bottom);
                    Tool_Reset_Bottom.GetComponent<MeshRenderer>().sortingOrder = 99;

                    GameObject Tool_Reset_Middle = Instantiate(m_Tool, m_toolActivePos, Quaternion.identity) as GameObject;
                    Tool_Reset_Middle.GetComponent<ToolAnimation>().InitToolAnimation(M_Functions.Tool_Mirror_Launch_Middle);
                    Tool_Reset_Middle.GetComponent<MeshRenderer>().sortingOrder = 100;
                    Vector3 pos = Tool_Reset_Middle.transform.localPosition;
                    pos.z = -15f;
                    Tool_Reset_Middle.transform.localPosition = pos;
                    LaunchTool();
                    break;
                case (M_Tool_Type.ExchangeItems):
                    // The exchange takes two picks. With no first hand stored, the pick lists are
                    // cleared. Each pick spawns a hand and records the item and its world
                    // position. The first hand is kept in m_FirtFingerAnim. The second becomes
                    // m_Tool_Anim and launches the tool, which reads both recorded positions.
                    if (m_FirtFingerAnim == null)
                    {
                        m_ExchangePoses.Clear();
                        m_ExchangeItems.Clear();
                    }
                    GameObject Tool_ExchangeItems_Hand = Instantiate(m_Tool, m_toolActivePos, Quaternion.identity) as GameObject;
                    m_ExchangeItems.Add(m_item);
                    m_ExchangePoses.Add(m_item.transform.position);
                    ToolAnimation toolAnim = Tool_ExchangeItems_Hand.GetComponent<ToolAnimation>();
                    toolAnim.InitExhangeHand(m_item);
                    if (m_ExchangeItems.Count == 1)
                    {
                        m_FirtFingerAnim = toolAnim;
                    }
                    else
                    {
                        m_Tool_Anim = toolAnim;
                        m_gameState = M_GameState.waitToolLaunch;
                        LaunchTool();
                    }
                    break;
                default:
                    break;
            }
            // Every tool except ExchangeItems spawns its animation object here and waits in
            // waitToolLaunch.
            if (m_tool_Type != M_Tool_Type.ExchangeItems)
            {
                GameObject go = Instantiate(m_Tool, m_toolActivePos, Quaternion.identity) as GameObject;
                m_Tool_Anim = go.GetComponent<ToolAnimation>();
                m_gameState = M_GameState.waitToolLaunch;
            }
        }
    }
    /// <summary>
    /// Applies the selected tool. It either fills m_toolDestryItem with grid indices to remove or
    /// starts the reset or exchange animations. Cleared cells go through the match check and
    /// destroyAndCreatNewItems only when at least one was collected. Every object tagged ToolButton
    /// gets TryUseTool with the tool type in all cases.
    /// </summary>
    public void LaunchTool()
    {
        m_toolDestryItem.Clear();
        switch (m_tool_Type)
        {
            case (M_Tool_Type.Hammer):
                // Hammer removes only the targeted cell.
                m_toolDestryItem.Add(m_toolTargetPos);
                break;
            case (M_Tool_Type.FlyBroom):
                // Collects every occupied cell of the target column from row 0 to ColumnTopLine.
                // Specail items are skipped, and Dragon items are skipped unless their floor cell
                // is locked.
                for (int i = 0; i <= m_leveManager.ColumnTopLine[(int)m_toolTargetPos.x]; i++)
                {
                    if (ItemPool[(int)m_toolTargetPos.x, i] == null)
                    {
                        continue;
                    }
                    M_ItemType itemType = ItemPool[(int)m_toolTargetPos.x, i].GetComponent<ItemManager>().ItemType;
                    if (ItemPool[(int)m_toolTargetPos.x, i] != null && itemType != M_ItemType.Specail)
                    {
                        if (itemType != M_ItemType.Dragon || (itemType == M_ItemType.Dragon && FloorPool[(int)m_toolTargetPos.x, i].isLock))
                        {
                            m_toolDestryItem.Add(new Vector2(m_toolTargetPos.x, i));
                        }
                    }
                }

                break;
            case (M_Tool_Type.MagicCap):
                // Collects every item on the board whose colour matches the target's colour, the
                // target included.
                M_ItemColor m_color = m_toolTarget.GetComponent<ItemManager>().m_Color;
                for (int i = 0; i < 9; i++)
                {
                    for (j = 0; j < 9; j++)
                    {
                        if (ItemPool[i, j] != null)
                        {
                            if (ItemPool[i, j].GetComponent<ItemManager>().m_Color == m_color)
                            {
                                m_toolDestryItem.Add(new Vector2(i, j));
                            }
                        }
                    }
                }
                break;
            case (M_Tool_Type.ResetAllItems):
                StartCoroutine(m_moveEffectManager.ResetAllItemsPosition());
                break;
            case (M_Tool_Type.ExchangeItems):
                // Each hand travels to the other item's recorded position. Setting isFirstHand
                // makes stopEchangeHand skip its first non-quit call.
                isFirstHand = true;
                m_FirtFingerAnim.StartExchange((Vector3)m_ExchangePoses[1], true);
                m_Tool_Anim.StartExchange((Vector3)m_ExchangePoses[0], false);
                break;
            default:
                break;
        }
        #region 处理道具使用相关
        if (m_toolDestryItem.Count > 0)
        {
            m_marchManager.checkMatch();
            destroyAndCreatNewItems();
        }

        GameObject[] tools = GameObject.FindGameObjectsWithTag("ToolButton");
        for (int i = 0; i < tools.Length; i++)
        {
            tools[i].GetComponent<ToolManager>().TryUseTool(m_tool_Type);
        }
        #endregion

    }
    //是否是因为退出段落而结束的
    public void stopEchangeHand(bool isQuit = false)
    {
        // Without isQuit, the first call after a launch only clears isFirstHand and returns, so
        // cleanup runs on the second call. With isQuit, cleanup runs at once. Cleanup stops the
        // first hand, empties both pick lists, returns to checkAndChange and re-arms isFirstHand.
        if (!isQuit)
        {
            if (isFirstHand)
            {
                isFirstHand = false;
                return;
            }
        }
        if (m_FirtFingerAnim != null)
        {
            m_FirtFingerAnim.StopExchangeHand();
        }
        m_ExchangePoses.Clear();
        m_ExchangeItems.Clear();
        m_gameState = M_GameState.checkAndChange;
        isFirstHand = true;
    }
    /// <summary>
    /// Acts only in the playing state. The index is rounded from the raw position before
    /// GamePosOffset is added, so currentPositionByIndex stays centred. For example, (2, -1) *
    /// UnitScale gives index (2, -1), while currentPositionByPexil keeps the offset.
    /// </summary>
    private void ChooseItem(GameObject itemClicked, Vector2 itemPosition)
    {
        if (m_gameState != M_GameState.playing)
        {
            return;
        }
        currentItem = itemClicked;
        currentPositionByPexil = itemPosition;
        int x = Mathf.RoundToInt(currentPositionByPexil.x / UnitScale);
        int y = Mathf.RoundToInt(currentPositionByPexil.y / UnitScale);
        currentPositionByPexil += M_Functions.GamePosOffset;
        currentPositionByIndex = new Vector2(x, y);
    }

    /// <summary>
    /// Waits only when waitTime is positive, then plays the punch effect on the item.
    /// </summary>
    IEnumerator PunchItem(GameObject m_item, ArrayList m_terms, float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        m_moveEffectManager.PunchEffect(m_item);
    }
    /// <summary>
    /// Waits only when waitTime is positive, then runs the explosion for the given terms.
    /// </summary>
    IEnumerator ExplosionEffect(ArrayList m_terms, float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        m_moveEffectManager.Explosion(m_terms);
    }
    /// <summary>
    /// Defaults are power 1, time 1.5, range 3 and no scaling.
    /// </summary>
    void AddMoveTerms(Vector2 m_pos, float m_power = 1f, float m_time = 1.5f)
    {
        AddMoveTerms(m_pos, m_power, m_time, 3);
    }
    void AddMoveTerms(Vector2 m_pos, float m_power, float m_time, int range)
    {
        AddMoveTerms(m_pos, m_power, m_time, range, false);
    }

    // 请注意，这个方法如果调用两试，同一位置会被移动两次，产生问题
    void AddMoveTerms(Vector2 m_pos, float m_power, float m_time, int range, bool isScale)
    {
        // Centres whose rounded index falls outside 0..8 are dropped silently; for example, x =
        // 8.6 rounds to 9 and is ignored.
        if (Mathf.RoundToInt(m_pos.x) < 0 || Mathf.RoundToInt(m_pos.y) < 0 || Mathf.RoundToInt(m_pos.y) > 8 || Mathf.RoundToInt(m_pos.x) > 8)
        {
            return;
        }
        M_Functions.MoveTerm m_term = new M_Functions.MoveTerm();
        m_term.CenterPos = m_pos;
        m_term.Power = m_power;
        m_term.time = m_time;
        m_term.range = range;
        m_term.isScale = isScale;
        m_moveTerms.Add(m_term);
    }

    /// <summary>
    /// Converts pixel positions to centred indices; SwapItemByIndex adds 4 to reach grid indices.
    /// </summary>
    void SwapItemByPixel(Vector2 pos1, Vector2 pos2)
    {
        SwapItemByIndex(pos1 / UnitScale, pos2 / UnitScale, false);
    }

    void SwapItemByIndex(Vector2 pos01, Vector2 pos02, bool isRestore)
    {
        // Does nothing when fewer than one step remains. The first swap marks a heart as used
        // unless lives are unlimited.
        if (m_leveManager.getSteps() < 1)
        {
            return;
        }
        if (isFirstSwap)
        {
            isFirstSwap = false;
            if (!M_GameData.IsLifeUnlimited())
            {
                M_GameData.setHeartUse(true);
            }
        }
        // These flags are set before the cells are validated. A swap rejected for an empty or
        // immovable cell still resets combos and clears isClick and isSlide, then sets isUseStep
        // false.
        isSwapItem = true;
        stopHintAnimation();
        ScoreManager.Instance.resetCombos();
        soundCombo = 0;
        isReadyToEvaluateCombos = true;

        m_SortExchange.Clear();
        // Centred input plus 4 gives grid indices, so (-1, 2) becomes (3, 6). Both cells are
        // recorded in m_SortExchange.
        Vector2 pos1 = pos01 + Vector2.one * 4;
        Vector2 pos2 = pos02 + Vector2.one * 4;
        m_SortExchange.Add(pos1);
        m_SortExchange.Add(pos2);
        isClick = false;
        isSlide = false;
        isSwapSuccess = true;
        GameObject m_itemTemp1 = ItemPool[Mathf.RoundToInt(pos1.x), Mathf.RoundToInt(pos1.y)];
        GameObject m_itemTemp2 = ItemPool[Mathf.RoundToInt(pos2.x), Mathf.RoundToInt(pos2.y)];
        if (m_itemTemp1 == null || m_itemTemp2 == null || !FloorPool[Mathf.RoundToInt(pos1.x), Mathf.RoundToInt(pos1.y)].CanMove || !FloorPool[Mathf.RoundToInt(pos2.x), Mathf.RoundToInt(pos2.y)].CanMove)
        {
            isUseStep = false;
            return;
        }
        // Local pixel positions that each item animates towards.
        Vector2 m_posTemp1 = (pos1 - Vector2.one * 4) * UnitScale;
        Vector2 m_posTemp2 = (pos2 - Vector2.one * 4) * UnitScale;

        m_typeCur = m_itemTemp1.GetComponent<ItemManager>().ItemType;
        m_typeTar = m_itemTemp2.GetComponent<ItemManager>().ItemType;

        // The grid is swapped first so that checkMatch(false) sees the new layout. The failure
        // branch writes both items back.
        ItemPool[Mathf.RoundToInt(m_posTemp1.x / UnitScale) + 4, Mathf.RoundToInt(m_posTemp1.y / UnitScale) + 4] = m_itemTemp2;
        ItemPool[Mathf.RoundToInt(m_posTemp2.x / UnitScale) + 4, Mathf.RoundToInt(m_posTemp2.y / UnitScale) + 4] = m_itemTemp1;

        //如果此时交换后有物体消除，就真正地实行交换操作
        if (m_marchManager.checkMatch(false))
        {
            //交换成功的音效
            Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._candySwitch.loaded, -1f, 1f);

            ResetGameState();
            // isTargetRevese is true only when the second item is FiveMarch and the first is not.
            bool isAdvanceMove = isMultyExchange;
            bool isTargetRevese = false;
            if (m_typeCur != M_ItemType.FiveMarch && m_typeTar == M_ItemType.FiveMarch)
            {
                isTargetRevese = true;
            }
            // The items' own X and Y are traded so they agree with the grid.
            int itemIndexX = m_itemTemp1.GetComponent<ItemManager>().X;
            int itemIndexY = m_itemTemp1.GetComponent<ItemManager>().Y;
            m_itemTemp1.GetComponent<ItemManager>().X = m_itemTemp2.GetComponent<ItemManager>().X;
            m_itemTemp1.GetComponent<ItemManager>().Y = m_itemTemp2.GetComponent<ItemManager>().Y;
            m_itemTemp2.GetComponent<ItemManager>().X = itemIndexX;
            m_itemTemp2.GetComponent<ItemManager>().Y = itemIndexY;
            // The second item starts 0.04s later and moves for 0.08s, ending at 0.12s. The first
            // item moves for 0.13s.
            Common_Expand.delayCall(this, () =>
            {
                MoveToExchange(m_itemTemp2, m_posTemp1, 0.08f, isAdvanceMove, isTargetRevese);
            }, 0.04f);
            StartCoroutine(MoveToExchange2(m_itemTemp1, m_posTemp2, 0.13f, isAdvanceMove, isTargetRevese));

            if (m_leveManager.isMod_MagicBottle || m_leveManager.isMod_SpecailCollect)
            {
                // Each item is checked at its new cell: the first now sits at pos2 and the second
                // at pos1.
                CheckSpecial(m_itemTemp1, pos2);
                CheckSpecial(m_itemTemp2, pos1);
            }

            m_gameState = M_GameState.waitToCheck;
            isChangeBless = false;
            isChangeBombPower = false;
            if (Level_Jelly.Count > 0)
            {
                isAddJelly = false;
            }
            isChangeGemBoxState = false;
            isGrow = false;
            isCookieClownFlyChecked = false;
            isPearlCloseChecked = false;

            // The base wait is 0.05s, which becomes 0.0667s (0.05 * 1.334) when the target is
            // reversed; an advance move adds 0.5s. With both set the wait is about 0.567s.
            waitTime = 0.05f * (M_Functions.BoolToInt(isTargetRevese) * 0.334f + 1) + M_Functions.BoolToInt(isAdvanceMove) * 0.5f;
        }
        //交换不成功，产生回弹效果
        else
        {
            isExhangeSuccess = false;
            //交换失败的音效
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ExchangeFail);

            //交换不成功，退回原来的物体位置号
            ItemPool[Mathf.RoundToInt(m_posTemp1.x / UnitScale) + 4, Mathf.RoundToInt(m_posTemp1.y / UnitScale) + 4] = m_itemTemp1;
            ItemPool[Mathf.RoundToInt(m_posTemp2.x / UnitScale) + 4, Mathf.RoundToInt(m_posTemp2.y / UnitScale) + 4] = m_itemTemp2;
            // The fail effect plays 40% of the way from the first item to the second, shifted by
            // GamePosOffset. With p1 at (0, 0) and p2 at (UnitScale, 0), it sits at (0.4 *
            // UnitScale, 0) plus the offset.
            Vector2 m_playPos = m_posTemp1 * 0.6f + m_posTemp2 * 0.4f + M_Functions.GamePosOffset;

            GameObject m_effect1 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, (Vector3)m_playPos, Quaternion.identity).gameObject;
            m_effect1.GetComponent<MeshRenderer>().sortingOrder = 50;
            m_effect1.GetComponent<MultyExPlosionEffect>().setAnimation("huadong_huabudong", false);
            m_SortExchange.Clear();
            StartCoroutine(m_moveEffectManager.swapFailed(m_itemTemp1, m_itemTemp2));
        }
    }

    /// <summary>
    /// Prepares per-turn flags and level state after an accepted swap. It ends guidance when the
    /// guide stops on swap.
    /// </summary>
    private void ResetGameState()
    {
        isExhangeSuccess = true;
        isCheckedPlaying = false;
        isCheckTags = true;
        m_marchManager.UseredTarget.Clear();
        isScoreched = true;
        isGrassGrow = true;
        m_moveEffectManager.m_CleanedLocks.Clear();
        // Steps cyclically through DropSpeeds and resets that slot to minDropSpeed. With three
        // speeds, index 2 wraps to 0.
        DropSpeedIndex++;//修改速度
        if (DropSpeedIndex >= DropSpeeds.Length)
        {
            DropSpeedIndex = 0;
        }
        DropSpeeds[DropSpeedIndex] = minDropSpeed;
        LastSpeedChangeTime = Time.time;
        m_leveManager.NoMoreTarget = false;
        m_leveManager.isBossSkillLaunch = false;
        m_leveManager.isNewTurn = true;
        m_leveManager.isBatTryHurtBoss = false;
        m_leveManager.isHurtBoss = false;
        if (m_leveManager.isGuiding && m_leveManager.isSwapToStopGuide)
        {
            m_leveManager.GuideOver();
        }
        isNewTurnMagic = true;
        _meunManager.CheckButtonsHide(true, true);
        isCheckPassLine = true;
    }

    /// <summary>
    /// Returns true only when checkSpecailDrop holds for the cell and the item has one of the six
    /// special colours and the type Specail, CookieDog or CookieClown. The item is then collected
    /// after at least 0.1s and its cell is emptied. m_pos is a grid index.
    /// </summary>
    bool CheckSpecial(GameObject m_item, Vector2 m_pos, float delayTime = 0)
    {
        M_ItemColor m_itemColor = m_item.GetComponent<ItemManager>().m_Color;
        if (checkSpecailDrop(m_pos)) //检查特殊物体是否掉落
        {
            if (m_itemColor == M_ItemColor.Color_specail || m_itemColor == M_ItemColor.Color_CookieDog || m_itemColor == M_ItemColor.Color_CookieClown
                || m_itemColor == M_ItemColor.Color_specail_Pos1 || m_itemColor == M_ItemColor.Color_specail_Pos2 || m_itemColor == M_ItemColor.Color_specail_Pos3)
            {
                if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Specail
                    || m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog || m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieClown)
                {
                    m_moveEffectManager.SpecialCollect(m_item, (delayTime > 0.1f ? delayTime : 0.1f));
                    ItemPool[(int)m_pos.x, (int)m_pos.y] = null;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Records the item at its destination cell at once, using /UnitScale + 4, before the tween
    /// ends. The coroutine finishes after the given time.
    /// </summary>
    IEnumerator MoveTo(GameObject m_item, Vector2 m_movePosition, float time)
    {
        m_item.transform.DOLocalMove(m_movePosition, time).SetEase(Ease.InSine);
        ItemPool[Mathf.RoundToInt(m_movePosition.x / UnitScale) + 4, Mathf.RoundToInt(m_movePosition.y / UnitScale) + 4] = m_item;
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// Slides the item straight to the destination. The target local z is taken from the item's
    /// current world z. When the move completes, an advance move runs: reversed items shrink to
    /// zero, and a FiveMarch child is raised to sorting order 150. Non-reversed items move back to
    /// their starting local position at z -200, shrink, spin 180° and fade after 0.4s.
    /// </summary>
    private void MoveToExchange(GameObject m_item, Vector2 m_movePosition, float time, bool isAdvanceMove, bool isReverse)
    {
        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.exchange;
        Vector3 m_origPos = m_item.transform.position;
        Vector3 m_movePos = (Vector3)m_movePosition;
        m_movePos.z = m_origPos.z;
        m_origPos = m_item.transform.localPosition;
        m_item.transform.DOLocalMove(m_movePos, time).OnComplete(() =>
        {
            if (isAdvanceMove)
            {
                Transform m_transform = m_item.transform.Find("Item");
                
                if (isReverse)
                {
                    if (m_item != null) m_item.transform.DOScale(0f, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Up);

                    if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                    {
                        m_transform.GetComponent<MeshRenderer>().sortingOrder = 150;
                    }
                }
                else
                {
                    m_origPos.z = -200f;
                    // The child may have no SpriteRenderer; any exception is swallowed so the
                    // tweens below still run.
                    try
                    {
                        m_transform.GetComponent<SpriteRenderer>().sortingOrder = 200;
                    }
                    catch { }
                    m_item.transform.DOLocalMove(m_origPos, 0.5f).SetEase(Curve_SwapItem_Advance_Move_Down);
                    m_item.transform.DOScale(0f, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Down);
                    Common_Expand.delayCall(this, () =>
                    {
                        if (m_item!=null) MyDotweenAdd.FadeSpriteTo(m_item, 0, 0.1f, Ease.Linear);
                    }, 0.4f);
                    m_item.transform.DORotate(new Vector3(0, 0, 180), 0.5f, RotateMode.FastBeyond360).SetEase(Curve_SwapItem_Advance_Rotate_Down);
                }
            }
        });
        // After the move time, the item returns to stay. For non-advance moves its layer is set
        // from its row a moment later.
        Common_Expand.delayCall(this, () =>
        {
            if (m_item != null)
            {
                m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
                if (!isAdvanceMove)
                {
                    Common_Expand.delayCall(this, () =>
                    {
                        if (m_item == null)
                        {
                            return;
                        }
                        // The row is y / UnitScale + 4, so a local y of -2 * UnitScale gives row
                        // 2. The delay here is always 0.001s because isAdvanceMove is false in
                        // this branch.
                        M_Functions.SetItemLayer(m_item, Mathf.RoundToInt(m_movePosition.y / UnitScale + 4));
                    }, 0.001f + M_Functions.BoolToInt(isAdvanceMove) * 0.5f);
                }
            }
        }, time);
    }

    /// <summary>
    /// Animates the first swapped item. It is brought to z -100, then tweened straight to path[2],
    /// whose z is row - 9 (row 3 gives -6). Meanwhile it shines and scales to 1.2. On completion,
    /// advance moves mirror MoveToExchange with the reverse roles switched: reversed items retreat,
    /// spin and fade. Otherwise FiveMarch items are pushed 100 back in z after 0.5s, and other
    /// items brighten _Bright to 0.75.
    /// </summary>
    private IEnumerator MoveToExchange2(GameObject m_item, Vector2 m_movePosition, float time, bool isAdvanceMove, bool isreverse)
    {
        Transform m_ItemTransform = m_item.transform;

        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.exchange;

        Vector3 m_pos = m_ItemTransform.localPosition;
        m_pos.z = -100;
        m_ItemTransform.localPosition = m_pos;

        float posY = m_movePosition.y + 100;
        if (m_pos.y - m_movePosition.y > 20f)
        {
            posY -= 120;
        }
        else if (m_movePosition.y - m_pos.y > 20f)
        {
            posY -= 120;
        }
        int deep = Mathf.RoundToInt(m_movePosition.y / UnitScale + 4);

        Vector3[] path = new Vector3[3];
        path[0] = m_item.transform.localPosition;
        path[2] = new Vector3(m_movePosition.x, m_movePosition.y, -9 + deep);
        path[1] = path[0] * 0.178569f + path[2] * 0.821431f + Vector3.up * 40;
        Vector3 m_origPos = new Vector3();

        m_origPos = m_item.transform.localPosition;

        m_ItemTransform.DOLocalMove(path[2], time);

        m_moveEffectManager.ShineItem(m_item, 0.75f, time, Curve_Shine_ItemSwap);

        m_ItemTransform.DOScale(1.2f, time).SetEase(Curve_SwapItem_Scale_Up).OnComplete(() => {
            if (isAdvanceMove)
            {
                if (isreverse)
                {
                    m_origPos.z = -200f;
                    try
                    {
                        // The child may have no SpriteRenderer; any exception is swallowed so the
                        // retreat tweens still start.
                        m_item.transform.Find("Item").GetComponent<SpriteRenderer>().sortingOrder = 200;
                    }
                    catch { }
                    m_ItemTransform.DOLocalMove(m_origPos, 0.5f).SetEase(Curve_SwapItem_Advance_Move_Down);
                    m_ItemTransform.DOScale(0f, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Down);
                    Common_Expand.delayCall(this, () =>
                    {
                        if (m_item != null) MyDotweenAdd.FadeSpriteTo(m_item, 0, 0.1f, Ease.Linear);
                    }, 0.4f);
                    m_ItemTransform.DORotate(new Vector3(0, 0, 180), 0.5f, RotateMode.FastBeyond360).SetEase(Curve_SwapItem_Advance_Rotate_Down);
                }
                else if (m_item != null)
                {
                    m_ItemTransform.DOScale(0f, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Up);

                    if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                    {
                        Common_Expand.delayCall(this, () =>
                        {
                            if (m_item == null) return;
                            m_item.transform.position += new Vector3(0, 0, -100);
                        }, 0.5f);
                    }
                    else
                    {
                        m_ItemTransform.Find("Item").GetComponent<SpriteRenderer>().material.DOFloat(0.75f, "_Bright", 0.4f).SetEase(Ease.InQuad);
                    }
                }
            }
        });

        yield return new WaitForSeconds(time);
        // isSwapItem, set at the start of SwapItemByIndex, is cleared once this item's move time
        // has passed.
        isSwapItem = false;

        if (m_item != null)
        {
            m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            // Waits one frame after returning to stay before fixing the layer. Advance moves keep
            // their layer.
            yield return null;
            if (!isAdvanceMove)
            {
                M_Functions.SetItemLayer(m_item, deep);
            }
        }
    }
}
