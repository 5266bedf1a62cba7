/*
 * Runs the board-wide five-match explosion, builds animation names, turns encoded level IDs into
 * new items, and lays out extend blocks with their bombs. FiveMarchShine works on a delay chain.
 * Floor squares shine and matching items in m_FiveMarchMultyExploList light up at times set by
 * their distance from the origin. A pass one second later removes those items from the board and
 * from the list, using m_moveTerms, explosionCount and fiveMarchCount as shared state.
 * DeriveARandomItem and ItemMachineCreateItem read the same ID scheme: values below 1000 are
 * square states, and larger values encode an item type and a color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;



public partial class M_GamePlay : MonoBehaviour
{
    //五消黑箱终身技能
    public void FiveMarchShine(Vector2 pos, M_ItemColor m_color = M_ItemColor.Color_B, int index = 1050)
    {
        // Only a caller passing 1000 decrements fiveMarchCount here; the delayed pass at the end
        // of this method decrements it once more for every call.
        if (index == 1000)
        {
            fiveMarchCount--;
        }
        m_moveEffectManager.checkSquare(pos, false);

        Debug.Log("五消元件跳 @ " + m_color);

        //方块表象
        for (int X = 0; X < 9; X++)
        {
            for (int Y = 0; Y < 9; Y++)
            {
                // Every non-empty floor square shines after a delay of its distance from pos
                // divided by 10, so the glow spreads outward; a square 3 units away starts at 0.3
                // s.
                if (FloorPool[X, Y].SquareState != M_SquareState.Empty)
                {
                    // These are copied into locals declared inside the loop body so that each
                    // delayed closure gets its own square; the for-loop variables are shared by
                    // all iterations.
                    Vector2 vec = new Vector2(X, Y);
                    SquareManager m_square = FloorPool[X, Y];
                    Common_Expand.delayCall(this, () => { m_square.FloorShine(m_color); }, (vec - pos).magnitude / 10f);
                }
            }
        }
        // lastTime ends up as the largest light delay, so the later stages are timed to start
        // after the last item has lit.
        float lastTime = 0;
        ArrayList m_checkPairs = new ArrayList();
        // m_moveTerms is refilled by AddMoveTerms for each matching item and later handed to
        // FiveMarchExplosion, so it must be cleared before the loop.
        m_moveTerms.Clear();
        for (int index_m = 0; index_m < m_FiveMarchMultyExploList.Count; index_m++)
        {
            Vector2 m_posIndex = (Vector2)m_FiveMarchMultyExploList[index_m];

            //方块判断
            GameObject m_item = ItemPool[(int)m_posIndex.x, (int)m_posIndex.y];
            // Empty cells in the explosion list are skipped here; the later pass removes them from
            // the list.
            if (m_item == null)
            {
                continue;
            }
            //连锁特效
            if (m_item.GetComponent<ItemManager>().m_Color == m_color || m_color == M_ItemColor.Color_Multy)
            {
                // Delay grows with distance from the origin; with pos (4,4) and an item at (7,8)
                // the distance is 5, giving 0.5 s.
                float t = (m_posIndex - pos).magnitude / 10f;
                //类型id，m_color
                if (lastTime < t)
                {
                    lastTime = t;
                }
                // Each entry records position, item type and color in that order, and the list is
                // later passed to checkCleanBlock.
                ArrayList p = new ArrayList();
                p.Add(m_posIndex);
                p.Add(m_item.GetComponent<ItemManager>().ItemType);
                p.Add(m_item.GetComponent<ItemManager>().m_Color);
                if (!m_checkPairs.Contains(p))
                {
                    m_checkPairs.Add(p);
                }

                AddMoveTerms(m_posIndex);
                Common_Expand.delayCall(this, () =>
                {
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
                    // The item is checked again when the delay fires, because it may have been
                    // destroyed in the meantime.
                    if (m_item == null)
                    {
                        return;
                    }
                    Transform m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.identity);
                    m_effect.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_color, AnimationType.BaoZha_5_Guang), false);
                    // m_item is replaced by the object returned from resetFiveMarchExplosionItems,
                    // and the punch is started on that object. The flag passed in is true when the
                    // top state of the square is Lock1.
                    m_item = resetFiveMarchExplosionItems(index, m_posIndex);
                    m_item.GetComponent<ItemManager>().StartFiveMarchPunch(FloorPool[(int)m_posIndex.x, (int)m_posIndex.y].SquareState_Top == M_SquareState.Lock1);
                }, t);
            }
        }

        // Second stage, one second after the call. The delays inside it count from this point: the
        // bomb effect runs at lastTime+0.05, removals at lastTime+0.2 and checkCleanBlock at
        // lastTime+0.25.
        Common_Expand.delayCall(this, () =>
        {
            //消除模式圈圈
            Common_Expand.delayCall(this, () =>
            {
                m_moveEffectManager.checkCleanBlock(m_checkPairs, pos);
            }, lastTime + 0.25f);
            bool FirstFiveExplosion = true;
            // The loop runs backwards because entries are removed from the list while it runs,
            // which keeps the indices still to be visited valid.
            for (int i = m_FiveMarchMultyExploList.Count; i > 0; i--)
            {
                //表面
                Vector2 m_posIndex = (Vector2)m_FiveMarchMultyExploList[i - 1];
                GameObject m_item = ItemPool[(int)m_posIndex.x, (int)m_posIndex.y];    //去上文获取句柄                
                if (m_item == null)
                {
                    // Cells that have become empty are dropped from the list without further work.
                    m_FiveMarchMultyExploList.Remove(m_posIndex);
                    continue;
                }
                if (m_color == M_ItemColor.Color_Multy || m_item.GetComponent<ItemManager>().m_Color == m_color)
                {
                    // One explosionCount is added per matching item, and it is released 0.5 s
                    // after that item's removal runs.
                    explosionCount++;
                    // The flag makes the bomb sound and FiveMarchExplosion run once per call,
                    // however many items match.
                    if (FirstFiveExplosion)
                    {
                        FirstFiveExplosion = false;
                        Common_Expand.delayCall(this, () =>
                        {
                            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Bomb);
                            m_moveEffectManager.FiveMarchExplosion(m_moveTerms);
                        }, lastTime + 0.05f);
                    }
                    Common_Expand.delayCall(this, () =>
                    {
                        //链爆特效
                        if (m_marchManager.checkMultyExplosion(ItemPool[(int)m_posIndex.x, (int)m_posIndex.y], m_posIndex).Count > 0)
                        {
                            explosionCount++;
                            doMultyExplosion();
                        }
                        if (m_item != null)
                        {
                            // If tryCleanLock returns false, the item is removed. Columns 5 to 8
                            // pass a modType of -1 and columns 0 to 4 pass 1.
                            if (!m_moveEffectManager.tryCleanLock(m_posIndex))
                            {
                                int modType = (m_posIndex.x > 4) ? -1 : 1;
                                m_moveEffectManager.removeItem(m_item, m_posIndex, modType);
                                // Only Normal items have their ItemPool cell cleared here; other
                                // types keep their entry.
                                if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                                {
                                    ItemPool[(int)m_posIndex.x, (int)m_posIndex.y] = null;   //这里进行了句柄回收
                                }
                            }
                        }
                        Common_Expand.delayCall(this, () =>
                        {
                            explosionCount--;
                        }, 0.5f);
                    }, lastTime + 0.2f);
                    // Matching entries leave the list as soon as their removal is scheduled, so
                    // only entries of other colors stay for a later call.
                    m_FiveMarchMultyExploList.Remove(m_posIndex);
                }
            }
            fiveMarchCount--;
            explosionCount--;
        }, 1f);
    }

    /// <summary>
    /// The name is a base chosen by type plus a color suffix. For example, BaoZha_Lie_X3 with
    /// Color_G gives "lie_baozha_lv2". A type with no case leaves the base empty, so the name is
    /// only the suffix.
    /// </summary>
    private string GetAnimationName(M_ItemColor m_color, AnimationType type)
    {
        string animName = string.Empty;

        switch (type)
        {
            case AnimationType.BaoZha_Lie:
                animName = "lie_baozha";
                break;
            case AnimationType.BaoZha_Cross:
                animName = "L_baozha";
                break;
            case AnimationType.BaoZha_Lie_X3:
                animName = "lie_baozha";
                break;
            case AnimationType.BaoZha_5:
                animName = "5_baozha";
                break;
            case AnimationType.BaoZha_5_Guang:
                animName = "5xiao_guang";
                break;
            default:
                break;
        }

        switch (m_color)
        {
            case M_ItemColor.Color_B:
                animName += "_lan";
                break;
            // Color_Bless takes the same suffix as Color_R, and Color_Multy takes the same suffix
            // as Color_Y.
            case M_ItemColor.Color_Bless:
                animName += "_hong";
                break;
            case M_ItemColor.Color_G:
                animName += "_lv";
                break;
            case M_ItemColor.Color_O:
                animName += "_cheng";
                break;
            case M_ItemColor.Color_R:
                animName += "_hong";
                break;
            case M_ItemColor.Color_V:
                animName += "_zi";
                break;
            case M_ItemColor.Color_Y:
                animName += "_huang";
                break;
            case M_ItemColor.Color_Multy:
                animName += "_huang";
                break;
            default:
                // An unlisted color is logged and returns at once with the yellow suffix, so it
                // never gets the "2" added for BaoZha_Lie_X3.
                Debug.LogError(m_color);
                animName += "_huang";
                return animName;
        }

        if (type == AnimationType.BaoZha_Lie_X3)
        {
            animName += "2";
        }

        return animName;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // The hint animation stops whenever the application regains focus; losing focus does
        // nothing here.
        if (hasFocus)
        {
            stopHintAnimation();
        }
    }

    /// <summary>
    /// Puts a new item at cell X,Y from the level's derive ID, using the same ID scheme as
    /// ItemMachineCreateItem, but places the item on the board through the creation helpers.
    /// </summary>
    public void DeriveARandomItem(int X, int Y)
    {
        Debug.Log("生成一个随机元件！");
        int newItemID = m_leveManager.GetDeriveItemID();
        // An ID of 0 leaves the cell empty: the ItemPool entry is set to null and nothing is
        // created.
        if (newItemID == 0)
        {
            Debug.LogError("未获取到正确ID，不生成新元件");
            ItemPool[X, Y] = null;
            return;
        }
        Debug.Log("新元件ID：" + newItemID);
        if (newItemID < 1000)
        {
            // IDs below 1000 are read as a square state, which is set as the upper state of the
            // floor square before the square item is created.
            FloorPool[X, Y].setState_Upper((M_SquareState)newItemID);
            TryCreateASquareItem(newItemID, X, Y);
        }
        else
        {
            // For example, 1023 becomes 23, giving type 2 and color index 2. 1020 gives color
            // index -1, which is replaced by a random level color.
            newItemID %= 1000;
            M_ItemType m_type = (M_ItemType)(newItemID / 10);
            int m_color = newItemID % 10 - 1;
            float fallTime = 0;
            if (m_color < 0)
            {
                m_color = m_leveManager.RandomItemColor();
            }
            Debug.Log(newItemID + "=>" + m_color);
            switch (m_type)
            {
                case M_ItemType.Normal:
                    CreateANewItemInStart(m_leveManager.CertainItem(m_color), X, Y, fallTime);
                    break;
                case M_ItemType.FiveMarch:
                    // A five-match item ignores the decoded color and always uses the same prefab.
                    CreateANewItemInStart(m_MultyItems[1], X, Y, fallTime);
                    break;
                case M_ItemType.CrossMarch:
                    GameObject item = CreateANewItemInStart(m_MultyItems[3], X, Y, fallTime);
                    // The color index is 0-based and the enum is offset by one, so index 0 becomes
                    // color value 1; the sprite is then refreshed to match.
                    item.GetComponent<ItemManager>().m_Color = (M_ItemColor)(m_color + 1);
                    item.GetComponent<ItemManager>().setSprite();
                    break;
                case M_ItemType.FourMarch_Column:
                    GameObject item1 = CreateANewItemInStart(m_leveManager.CertainItem(m_color), X, Y, fallTime);
                    ItemManager itemManager = item1.GetComponent<ItemManager>();
                    itemManager.ItemType = M_ItemType.FourMarch_Column;
                    // Column items use m_newSprChange[1] and row items use m_newSprChange[0]. The
                    // sprite is only swapped if that entry is set; otherwise the item keeps its
                    // normal look.
                    if (itemManager.m_newSprChange[1] != null)
                        itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[1];
                    break;
                case M_ItemType.FourMarch_Row:
                    GameObject item2 = CreateANewItemInStart(m_leveManager.CertainItem(m_color), X, Y, fallTime);
                    ItemManager itemManager1 = item2.GetComponent<ItemManager>();
                    itemManager1.ItemType = M_ItemType.FourMarch_Row;
                    if (itemManager1.m_newSprChange[0] != null)
                        itemManager1.m_spriteRenderer.sprite = itemManager1.m_newSprChange[0];
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds an item from an encoded ID at the origin without placing it on the board. Some cases
    /// also update level counters or lists. It returns null for a square state without a case here
    /// or an item type outside the handled ones.
    /// </summary>
    GameObject ItemMachineCreateItem(int newItemID)
    {
        GameObject newItem_game = null;
        if (newItemID < 1000)
        {
            int specialPumkinIndex = 0;
            switch ((M_SquareState)newItemID)
            {
                case M_SquareState.SpecialItem_P:
                    newItem_game = Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<ItemManager>().setSpecialAnim(M_SpecialAnim.Pumpking);
                    specialPumkinIndex = 0;
                    // The first of the three collection slots holding Specail_P picks the index;
                    // if none does, index 0 is used. The color becomes 51 plus that index.
                    for (int i = 0; i < 3; i++)
                    {
                        if (m_leveManager.m_Collections[i] == Collections.Specail_P)
                        {
                            specialPumkinIndex = i;
                            break;
                        }
                    }
                    // Creating the item takes one from the remaining need in that slot and counts
                    // it as present in the game.
                    m_leveManager.SpecialNeeds[specialPumkinIndex]--;
                    m_leveManager.m_specailItemInGame++;
                    newItem_game.GetComponent<ItemManager>().m_Color = (M_ItemColor)(51 + specialPumkinIndex);
                    break;
                case M_SquareState.BombBox:
                    if (!m_leveManager.isMod_BombBox)
                    {
                        m_leveManager.isMod_BombBox = true;
                    }
                    newItem_game = Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
                    // The bomb box gets the level's bomb step count, and BombsInLevel counts every
                    // box created.
                    newItem_game.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox);
                    m_leveManager.BombsInLevel++;
                    break;
                case M_SquareState.DeriveBox:
                    Debug.Log("生成随机元件");
                    newItem_game = Instantiate(m_SpecialItems[3], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox);
                    break;
                case M_SquareState.CookieClown:
                    newItem_game = Instantiate(m_SpecialItems[7], Vector3.zero, Quaternion.identity);
                    ItemManager szsManager = newItem_game.GetComponent<ItemManager>();
                    CookieClowns.Add(szsManager);

                    specialPumkinIndex = 0;
                    // Slot 0 is checked first, then slot 2, and slot 1 is used whenever neither
                    // matches, without checking that slot.
                    if (m_leveManager.m_Collections[0] == Collections.CookieClown)
                    {
                        szsManager.m_Color = M_ItemColor.Color_specail_Pos1;
                    }
                    else if (m_leveManager.m_Collections[2] == Collections.CookieClown)
                    {
                        szsManager.m_Color = M_ItemColor.Color_specail_Pos3;
                        specialPumkinIndex = 2;
                    }
                    else
                    {
                        szsManager.m_Color = M_ItemColor.Color_specail_Pos2;
                        specialPumkinIndex = 1;
                    }
                    m_leveManager.SpecialNeeds[specialPumkinIndex]--;
                    m_leveManager.m_specailItemInGame++;
                    break;
                case M_SquareState.Book1:
                    newItem_game = Instantiate(m_Blocks[2], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book1);
                    break;
                case M_SquareState.Book_G:
                    newItem_game = Instantiate(m_Blocks[5], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book_G);
                    break;
                case M_SquareState.Book_Y:
                    newItem_game = Instantiate(m_Blocks[6], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book_Y);
                    break;
                case M_SquareState.Book_B:
                    newItem_game = Instantiate(m_Blocks[7], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book_B);
                    break;
                case M_SquareState.Book_R:
                    newItem_game = Instantiate(m_Blocks[8], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book_R);
                    break;
                case M_SquareState.Book_V:
                    newItem_game = Instantiate(m_Blocks[9], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book_V);
                    break;
                case M_SquareState.Book_O:
                    newItem_game = Instantiate(m_Blocks[10], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Book_O);
                    break;
                case M_SquareState.BirdEgg:
                    Debug.Log("生成新鸡蛋");
                    newItem_game = Instantiate(m_SpecialItems[10], Vector3.zero, Quaternion.identity);
                    break;
                case M_SquareState.Doughnut:
                    newItem_game = Instantiate(m_SpecialItems[11], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.Doughnut);
                    break;
                case M_SquareState.CookieMaker:
                    newItem_game = Instantiate(m_SpecialItems[12], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.CookieMaker);
                    break;
                case M_SquareState.GemBoxClose:
                    newItem_game = Instantiate(m_SpecialItems[14], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.GemBoxClose);
                    newItem_game.GetComponent<ItemManager>().ItemType = M_ItemType.GemBoxClose;
                    // Both gem box states use prefab 14 and are told apart only by SetStone and
                    // ItemType. Each is registered in GemBoxs and turns on the gem box mode.
                    GemBoxs.Add(newItem_game.GetComponent<StoneManager>());
                    m_leveManager.isMod_GemBox = true;
                    break;
                case M_SquareState.GemBoxOpen:
                    newItem_game = Instantiate(m_SpecialItems[14], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<StoneManager>().SetStone(M_SquareState.GemBoxOpen);
                    newItem_game.GetComponent<ItemManager>().ItemType = M_ItemType.GemBoxOpen;
                    GemBoxs.Add(newItem_game.GetComponent<StoneManager>());
                    m_leveManager.isMod_GemBox = true;
                    break;
            }
        }
        else
        {
            // Same decoding as in DeriveARandomItem: after mod 1000, the tens digit gives the type
            // and the units digit minus one gives the color index, with -1 meaning a random color.
            newItemID %= 1000;
            M_ItemType m_type = (M_ItemType)(newItemID / 10);
            int m_color = newItemID % 10 - 1;
            float fallTime = 0;
            if (m_color < 0)
            {
                m_color = m_leveManager.RandomItemColor();
            }
            switch (m_type)
            {
                case M_ItemType.Normal:
                    newItem_game = Instantiate(m_leveManager.CertainItem(m_color), Vector3.zero, Quaternion.identity);
                    break;
                case M_ItemType.FiveMarch:
                    newItem_game = Instantiate(m_MultyItems[1], Vector3.zero, Quaternion.identity);
                    break;
                case M_ItemType.CrossMarch:
                    newItem_game = Instantiate(m_MultyItems[3], Vector3.zero, Quaternion.identity);
                    newItem_game.GetComponent<ItemManager>().m_Color = (M_ItemColor)(m_color + 1);
                    newItem_game.GetComponent<ItemManager>().setSprite();
                    break;
                case M_ItemType.FourMarch_Column:
                    newItem_game = Instantiate(m_leveManager.CertainItem(m_color), Vector3.zero, Quaternion.identity);
                    ItemManager itemManager = newItem_game.GetComponent<ItemManager>();
                    itemManager.ItemType = M_ItemType.FourMarch_Column;
                    if (itemManager.m_newSprChange[1] != null)
                        itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[1];
                    break;
                case M_ItemType.FourMarch_Row:
                    newItem_game = Instantiate(m_leveManager.CertainItem(m_color), Vector3.zero, Quaternion.identity);
                    ItemManager itemManager1 = newItem_game.GetComponent<ItemManager>();
                    itemManager1.ItemType = M_ItemType.FourMarch_Row;
                    if (itemManager1.m_newSprChange[0] != null)
                        itemManager1.m_spriteRenderer.sprite = itemManager1.m_newSprChange[0];
                    break;
                default:
                    break;
            }
        }
        return newItem_game;
    }
    /// <summary>
    /// Sets up extend groups from level data: one chain of blocks per key in extendVectorDic, plus
    /// one bomb per group placed at the matching extendBombVector entry.
    /// </summary>
    public void CreateExtendBlock()
    {

        // extendBomb gets one entry per bomb position first, so the indexed assignment at the end
        // of each group has a slot to write into.
        for (int i = 0; i < m_leveManager.extendBombVector.Count; i++)
        {
            m_leveManager.extendBomb.Add(new ExtendBombManager());
        }

        foreach (string extendIndexStr in m_leveManager.extendVectorDic.Keys)
        {
            // Keys are 1-based numeric strings, so "3" maps to index 2. A key that is not a number
            // makes int.Parse throw.
            int extendIndex = int.Parse(extendIndexStr) - 1;
            List<Vector2> m_extendVectors = new List<Vector2>();
            if (m_leveManager.extendVectorDic.TryGetValue(extendIndexStr, out m_extendVectors))
            {
                List<ExtendBlock> m_blocks = new List<ExtendBlock>();
                for (int i = 0; i < m_extendVectors.Count; i++)
                {
                    // Grid coordinates are centered on the 9x9 board: cell (4,4) maps to local
                    // (0,0), and cell (0,8) maps to (-4, 4) times UnitScale.
                    Vector3 v3 = new Vector3((m_extendVectors[i].x - 4) * UnitScale, (m_extendVectors[i].y - 4) * UnitScale);
                    GameObject block = Instantiate(m_Blocks[18], Vector3.zero, Quaternion.identity);
                    block.transform.parent = m_transform;
                    block.transform.localPosition = v3;
                    block.transform.localScale = Vector3.one;
                    Vector3 v3_newPos = block.transform.localPosition;
                    // Depth depends on the row: a block in row 2 gets z = -6.5. The bomb below
                    // uses -9 + y without the 0.5, so it sits 0.5 lower in z than blocks in the
                    // same row.
                    v3_newPos.z = -9 + (int)m_extendVectors[i].y + 0.5f;
                    block.transform.localPosition = v3_newPos;
                    m_blocks.Add(block.GetComponent<ExtendBlock>());
                }

                // Sprites are chosen only after every block exists, and each block gets the full
                // list of positions. m_blocks[i] and m_extendVectors[i] refer to the same cell.
                for (int i = 0; i < m_blocks.Count; i++)
                {
                    m_blocks[i].GetComponent<ExtendBlock>().ChangeSprite((int)m_extendVectors[i].x, (int)m_extendVectors[i].y, m_extendVectors, m_leveManager.extendNeedColor[extendIndex]);
                }

                Vector3 v = new Vector3((m_leveManager.extendBombVector[extendIndex].x - 4) * UnitScale, (m_leveManager.extendBombVector[extendIndex].y - 4) * UnitScale);
                v.z = -9 + (int)m_leveManager.extendBombVector[extendIndex].y;

                GameObject bombObj = Instantiate(m_Blocks[19], Vector3.zero, Quaternion.identity);
                bombObj.transform.parent = m_transform;
                bombObj.transform.localPosition = v;
                bombObj.transform.localScale = Vector3.one;
                // The bomb is given its blocks, the color they need and the count they need for
                // this group.
                bombObj.GetComponent<ExtendBombManager>().Init(m_blocks, m_leveManager.extendNeedColor[extendIndex], m_leveManager.extendNeedNum[extendIndex]);


                // The bomb's manager replaces the entry added earlier at the same index.
                m_leveManager.extendBomb[extendIndex] = bombObj.GetComponent<ExtendBombManager>();
            }
        }
    }
}
