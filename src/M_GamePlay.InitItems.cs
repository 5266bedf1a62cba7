/*
 * Builds the starting 9x9 board for a level and then applies any pre-game boosters. initItems
 * first places the level's preloaded items through CreateAnItemInStart, which picks a prefab by
 * item type and hands it to CreateANewItemInStart or to a dedicated helper. It then fills the
 * remaining ItemIndex cells with normal items. Items that cover several cells mark their extra
 * cells in FloorPool and m_preLoadPoses, and the fill loop skips every cell in m_preLoadPoses, so
 * the preloaded pass has to run first. Booster slots and activity rewards replace normal items
 * with special ones and then move m_gameState on toward play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonCode;
using UnityEngine;

public partial class M_GamePlay : MonoBehaviour
{
    /// <summary>
    /// The entrance delays chosen here are random, and maxDelay records the largest so the later
    /// wait can outlast every entrance animation. All board cells use x as the column and y as the
    /// row, each in the range 0 to 8.
    /// </summary>
    private void initItems()
    {
        float maxDelay = 0;

        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._candyShow.loaded, -1f, 1f);
        // Each entry is an int array read as [0] item type, [1] colour or state value, [2] x and
        // [3] y.
        ArrayList m_PreLoadItems = m_leveManager.m_PreLoadItems;
        for (int n = 0; n < m_PreLoadItems.Count; n++)
        {
            int[] m_item = (int[])m_PreLoadItems[n];

            //从上层接下落的，延迟到开始下落时再生成
            if (m_leveManager.map_Upper[m_item[3] * 9 + m_item[2]] > 100)
            {
                // map_Upper is a flat row-major array indexed y*9+x. For example, cell (2,3) reads
                // index 29. Entries whose value there exceeds 100 are moved to
                // m_PreloadPendingItems and skip creation in this pass.
                m_leveManager.m_PreloadPendingItems.Add(m_item);
                continue;
            }

            //数据特殊处理
            if ((M_ItemType)m_item[0] == M_ItemType.Stone)
            {
                // The array is changed in place, so after this pass the level manager's list holds
                // the reduced value. That value is later cast to M_ItemColor and then to
                // M_SquareState for the stone.
                m_item[1] -= 1000;
            }

            // Each delay is drawn from 0 to 0.5 seconds. With delays of 0.12, 0.47 and 0.30,
            // maxDelay ends at 0.47, and with no boosters waitTime becomes 0.97.
            float delay = UnityEngine.Random.Range(0f, 0.5f);
            if (maxDelay < delay)
            {
                maxDelay = delay;
            }
            CreateAnItemInStart((M_ItemType)m_item[0], (M_ItemColor)m_item[1], m_item[2], m_item[3], delay);
        }

        // ItemIndex uses 0 for an empty cell. Any other value v creates CertainItem(v - 1), so a
        // value of 3 creates CertainItem(2).
        for (int i = 0; i < 9; ++i)
        {
            for (int j = 0; j < 9; ++j)
            {
                // Cells listed in m_preLoadPoses are already covered by a multi-cell item, so no
                // normal item is created under them. Vector2 equality on whole-number coordinates
                // matches exactly.
                if (ItemIndex[i, j] != 0 && !m_preLoadPoses.Contains(new Vector2(i, j)))
                {
                    float delay = UnityEngine.Random.Range(0f, 0.5f);
                    if (maxDelay < delay)
                    {
                        maxDelay = delay;
                    }
                    // These calls keep the defaults isPreItem false and needAnim true, so every
                    // filled cell plays its entrance animation after its delay.
                    CreateANewItemInStart(m_leveManager.CertainItem(ItemIndex[i, j] - 1), i, j, delay);
                }

            }
        }

        // The four m_PreItemUse slots map to the four switch branches in _PreItemsIn, and one
        // selected slot is enough to start the booster coroutine.
        bool isNeedPreItemIn = false;
        for (int n = 0; n < 4; n++)
        {
            if (M_GameData.m_PreItemUse[n])
            {
                isNeedPreItemIn = true;
                break;
            }
        }

        // On this branch m_gameState is not changed here; _PreItemsIn sets it once the
        // replacements finish.
        if (isNeedPreItemIn || M_GameData.GetIsHaveMapsActivtyEnergyReward())
        {
            PreItemsIn();

            if (isNeedPreItemIn)
            {
                // The pre-gift call happens only when a booster slot was selected, not when only
                // the activity reward is present.
                M_GameData.UsePreGiftAds();
            }
        }
        else
        {
            // Without boosters, play is allowed after 0.5 seconds plus the slowest entrance delay.
            m_gameState = M_GameState.waitToPlay;
            waitTime = 0.5f + maxDelay;
        }

        if (m_leveManager.isMod_MagicBottle || m_leveManager.isMod_SpecailCollect)
        {
            // These coroutines start in the same frame and run alongside the entrance animations
            // and the booster coroutine.
            StartCoroutine(InitFlag());
        }

        if (M_GameData.isModGrow)
        {
            StartCoroutine(InitGrowPos());
        }
    }

    /// <summary>
    /// 游戏开始时新增元素
    /// </summary>
    public void CreateAnItemInStart(M_ItemType m_itemType, M_ItemColor m_itemColor, int x, int y, float delayTime, bool needAnim = true, bool isExtend = false)
    {
        // Most branches go through CreateANewItemInStart with isPreItem false and pass needAnim
        // on. The stone, jelly, colour bomb, macaroon, coloured stone, book and ice bear branches
        // instantiate directly, so they ignore delayTime and needAnim. Item types without a case
        // create nothing.
        switch (m_itemType)
        {
            case M_ItemType.Normal:
                // Colour values start at 1, so colour n maps to CertainItem(n - 1), and a value of
                // 0 or less leaves the cell empty.
                if ((int)m_itemColor >= 1)
                {
                    CreateANewItemInStart(m_leveManager.CertainItem((int)m_itemColor - 1), x, y, delayTime, false, needAnim);
                }
                break;
            case M_ItemType.FiveMarch:
                // Five-match bombs come from m_MultyItems[1] and cross items from m_MultyItems[3].
                // The cross needs setSprite after its colour is assigned so its look matches that
                // colour.
                CreateANewItemInStart(m_MultyItems[1], x, y, delayTime, false, needAnim);
                break;
            case M_ItemType.CrossMarch:
                var _thisGo2 = CreateANewItemInStart(m_MultyItems[3], x, y, delayTime, false, needAnim);
                _thisGo2.GetComponent<ItemManager>().m_Color = m_itemColor;
                _thisGo2.GetComponent<ItemManager>().setSprite();
                break;
            case M_ItemType.FourMarch_Column:
                // A four-match item starts as the normal item of its colour and is then retyped.
                // Column items take m_newSprChange[1] and row items take m_newSprChange[0]; an
                // empty slot keeps the normal sprite.
                var _thisGo0 = CreateANewItemInStart(m_leveManager.CertainItem((int)(m_itemColor - 1)), x, y, delayTime, false, needAnim);
                var _thisManager0 = _thisGo0.GetComponent<ItemManager>();
                _thisManager0.ItemType = M_ItemType.FourMarch_Column;
                if (_thisManager0.m_newSprChange[1] != null)
                {
                    _thisManager0.m_spriteRenderer.sprite = _thisManager0.m_newSprChange[1];
                }
                break;
            case M_ItemType.FourMarch_Row:
                var _thisGo1 = CreateANewItemInStart(m_leveManager.CertainItem((int)(m_itemColor - 1)), x, y, delayTime, false, needAnim);
                var _thisManager1 = _thisGo1.GetComponent<ItemManager>();
                _thisManager1.ItemType = M_ItemType.FourMarch_Row;
                if (_thisManager1.m_newSprChange[0] != null)
                {
                    _thisManager1.m_spriteRenderer.sprite = _thisManager1.m_newSprChange[0];
                }
                break;
            case M_ItemType.Stone:
                // The colour value is read as an M_SquareState and written both to the floor's
                // upper state and to the stone itself, so both hold the same level.
                var _thisGo3 = GameObject.Instantiate(m_Blocks[0], Vector3.zero, Quaternion.identity);
                _thisGo3.transform.parent = m_transform;
                _thisGo3.transform.localPosition = new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale);
                ItemPool[x, y] = _thisGo3;
                _thisGo3.GetComponent<ItemManager>().ItemType = M_ItemType.Stone;
                FloorPool[x, y].setState_Upper((M_SquareState)m_itemColor);
                _thisGo3.GetComponent<StoneManager>().SetStone((M_SquareState)m_itemColor);
                break;
            case M_ItemType.Stone_G:
            case M_ItemType.Stone_Y:
            case M_ItemType.Stone_B:
            case M_ItemType.Stone_R:
            case M_ItemType.Stone_V:
            case M_ItemType.Stone_O:
                // Coloured stones and books are placed by helpers that choose the prefab by item
                // type.
                CreateColorStone(m_itemType, x, y);
                break;
            case M_ItemType.Book_G:
            case M_ItemType.Book_Y:
            case M_ItemType.Book_B:
            case M_ItemType.Book_R:
            case M_ItemType.Book_V:
            case M_ItemType.Book_O:
                CreateColorBook(m_itemType, x, y);
                break;
            case M_ItemType.Dragon:
                var _thisGo4 = CreateANewItemInStart(m_SpecialItems[1], x, y, delayTime, false, needAnim);
                _thisGo4.GetComponent<ItemManager>().m_Color = m_itemColor;

                if (!m_leveManager.isMod_Dragon)
                {
                    // Placing a dragon switches the level's dragon mode on.
                    m_leveManager.isMod_Dragon = true;
                }
                break;
            case M_ItemType.ColorBomb:
                // The colour bomb covers a 2x2 block with (x,y) at its lower left, so x+1 and y+1
                // must be at most 8. For (3,5), cells (4,5), (4,6) and (3,6) get the ColorBomb
                // floor state, each keeping its map_Bottom value, and are added to m_preLoadPoses.
                FloorPool[x + 1, y].setState(M_SquareState.ColorBomb, (M_SquareState)m_leveManager.map_Bottom[(x + 1) + y * 9]);
                FloorPool[x + 1, y + 1].setState(M_SquareState.ColorBomb, (M_SquareState)m_leveManager.map_Bottom[(x + 1) + (y + 1) * 9]);
                FloorPool[x, y + 1].setState(M_SquareState.ColorBomb, (M_SquareState)m_leveManager.map_Bottom[x + (y + 1) * 9]);
                m_preLoadPoses.Add(new Vector2(x + 1, y));
                m_preLoadPoses.Add(new Vector2(x, y + 1));
                m_preLoadPoses.Add(new Vector2(x + 1, y + 1));
                var _thisGo5 = GameObject.Instantiate(m_SpecialItems[2], Vector3.zero, Quaternion.identity);
                _thisGo5.transform.parent = m_transform;
                // The +0.5 offsets centre the sprite on the 2x2 block. The z value of y - 9 gives
                // each row its own depth, from -9 at row 0 to -2 at row 7.
                _thisGo5.transform.localPosition = new Vector3((x - 4 + 0.5f) * UnitScale, (y - 4 + 0.5f) * UnitScale, y - 9);
                ColorBombItem _thisColorBomb = new ColorBombItem();
                _thisColorBomb.Bomb_Go = _thisGo5;
                _thisColorBomb.Bomb_Pos = new Vector2(x, y);

                // These are the eight cells that touch the block's sides. For (3,5) they are
                // (2,5), (2,6), (3,4), (3,7), (4,4), (4,7), (5,5) and (5,6). Near an edge some of
                // them fall outside 0 to 8, because the list is not filtered.
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x - 1, y));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x - 1, y + 1));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x, y - 1));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x, y + 2));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x + 1, y - 1));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x + 1, y + 2));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x + 2, y));
                _thisColorBomb.Destroy_PosList.Add(new Vector2(x + 2, y + 1));

                // The colours the bomb must collect come from checkBombColors at creation time.
                _thisColorBomb.ColorLefts = m_leveManager.checkBombColors();
                _thisGo5.GetComponent<ColorBombManager>().InitBomb(_thisColorBomb);
                m_ColorBombs.Add(_thisColorBomb);
                break;
            case M_ItemType.Specail:
                var _thisGo11 = CreateANewItemInStart(m_SpecialItems[0], x, y, delayTime, false, needAnim);
                _thisGo11.GetComponent<ItemManager>().setSpecialAnim((M_SpecialAnim)m_itemColor);
                // The colour value is compared with collection slots 0 and 2. Any other value,
                // including one matching neither slot, becomes position 2.
                if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[0])
                {
                    _thisGo11.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                }
                else if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[2])
                {
                    _thisGo11.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
                }
                else
                {
                    _thisGo11.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                }
                break;
            case M_ItemType.DeriveBox:
                Debug.Log("生成随机元件");
                var _thisGo6 = CreateANewItemInStart(m_SpecialItems[3], x, y, delayTime, false, needAnim);
                // The DeriveBox keeps its behaviour in StoneManager and is set to the DeriveBox
                // state.
                _thisGo6.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox);
                break;
            case M_ItemType.CookieDog:
                Debug.Log("生成姜饼狗");
                var _thisGo7 = CreateANewItemInStart(m_SpecialItems[4], x, y, delayTime, false, needAnim);
                // The cookie dog covers (x,y) and (x+1,y), so x+1 must be at most 8.
                // CreateANewItemInStart also adds (x+1,y) when the prefab name starts with
                // "CookieDog", so the cell can be listed twice. Contains-based checks are
                // unaffected by that.
                FloorPool[x + 1, y].setState(M_SquareState.CookieDog, (M_SquareState)m_leveManager.map_Bottom[(x + 1) + y * 9]);
                m_preLoadPoses.Add(new Vector2(x + 1, y));
                CookieDogPoses.Add(_thisGo7.GetComponent<ItemManager>());
                if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[0])
                {
                    _thisGo7.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                }
                else if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[2])
                {
                    _thisGo7.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
                }
                else
                {
                    _thisGo7.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                }
                break;
            case M_ItemType.PearlShell:
                var _thisGo8 = CreateANewItemInStart(m_SpecialItems[5], x, y, delayTime, false, needAnim);
                _thisGo8.GetComponent<StoneManager>().SetStone(M_SquareState.PearlShell);
                // Pearl shells are also kept in PearlShells so other code can reach them without
                // scanning ItemPool.
                PearlShells.Add(_thisGo8.GetComponent<StoneManager>());
                break;
            case M_ItemType.Macaroon:
                // The macaroon uses the same 2x2 layout and footprint rules as the colour bomb.
                FloorPool[x + 1, y].setState(M_SquareState.Macaroon, (M_SquareState)m_leveManager.map_Bottom[(x + 1) + y * 9]);
                FloorPool[x + 1, y + 1].setState(M_SquareState.Macaroon, (M_SquareState)m_leveManager.map_Bottom[(x + 1) + (y + 1) * 9]);
                FloorPool[x, y + 1].setState(M_SquareState.Macaroon, (M_SquareState)m_leveManager.map_Bottom[x + (y + 1) * 9]);
                m_preLoadPoses.Add(new Vector2(x + 1, y));
                m_preLoadPoses.Add(new Vector2(x, y + 1));
                m_preLoadPoses.Add(new Vector2(x + 1, y + 1));
                var _thisGo9 = GameObject.Instantiate(m_SpecialItems[6], Vector3.zero, Quaternion.identity);
                _thisGo9.transform.parent = m_transform;
                _thisGo9.transform.localPosition = new Vector3((x - 4 + 0.5f) * UnitScale, (y - 4 + 0.5f) * UnitScale, y - 9);
                MacaroonItem _thisMacaroon = new MacaroonItem();
                _thisMacaroon.Macaroon_Go = _thisGo9;
                _thisMacaroon.Macaroon_PosX = x;
                _thisMacaroon.Macaroon_PosY = y;
                _thisMacaroon.m_Manager = _thisGo9.GetComponent<MacaroonManager>();

                // Unlike the colour bomb, this list holds the macaroon's own four cells followed
                // by the eight side neighbours, twelve entries in all.
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x, y));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x + 1, y));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x, y + 1));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x + 1, y + 1));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x - 1, y));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x - 1, y + 1));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x, y - 1));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x, y + 2));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x + 1, y - 1));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x + 1, y + 2));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x + 2, y));
                _thisMacaroon.Destroy_PosList.Add(new Vector2(x + 2, y + 1));

                // The manager receives the filled record before the record joins m_Macaroons.
                _thisMacaroon.m_Manager.InitMacaroon(_thisMacaroon);
                m_Macaroons.Add(_thisMacaroon);
                break;
            case M_ItemType.Big_Col_IceBear:
                // All three ice bear shapes share one helper and differ only in the cells they
                // cover.
                CreateIceBear(x, y, M_ItemType.Big_Col_IceBear);
                break;
            case M_ItemType.Small_Row_IceBear:
                CreateIceBear(x, y, M_ItemType.Small_Row_IceBear);
                break;
            case M_ItemType.Small_Col_IceBear:
                CreateIceBear(x, y, M_ItemType.Small_Col_IceBear);
                break;
            case M_ItemType.CookieClown:
                Debug.Log("生成气球小丑姜饼人");
                GameObject _thisGo12 = CreateANewItemInStart(m_SpecialItems[7], x, y, delayTime, false, needAnim);
                ItemManager _itemManager = _thisGo12.GetComponent<ItemManager>();
                // Clowns are registered in CookieClowns before their colour slot is chosen by the
                // same slot 0 / slot 2 / otherwise rule as the cookie dog.
                CookieClowns.Add(_itemManager);
                if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[0])
                {
                    _itemManager.m_Color = M_ItemColor.Color_specail_Pos1;
                }
                else if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[2])
                {
                    _itemManager.m_Color = M_ItemColor.Color_specail_Pos3;
                }
                else
                {
                    _itemManager.m_Color = M_ItemColor.Color_specail_Pos2;
                }
                break;
            case M_ItemType.Item_Hen:
                var _thisGo10 = CreateANewItemInStart(m_SpecialItems[8], x, y, delayTime, false, needAnim);
                // Hens, ice creams, doughnuts and cookie makers each come from their own
                // m_SpecialItems prefab, and StoneManager is set to the matching square state.
                _thisGo10.GetComponent<StoneManager>().SetStone(M_SquareState.Item_Hen);
                break;
            case M_ItemType.IceCream:
                var _thisGo13 = CreateANewItemInStart(m_SpecialItems[9], x, y, delayTime, false, needAnim);
                _thisGo13.GetComponent<StoneManager>().SetStone(M_SquareState.IceCream);
                break;
            case M_ItemType.BirdEgg:
                // The bird egg needs no further setup after creation.
                var _thisGo14 = CreateANewItemInStart(m_SpecialItems[10], x, y, delayTime, false, needAnim);
                break;
            case M_ItemType.Doughnut:
                var _thisGo15 = CreateANewItemInStart(m_SpecialItems[11], x, y, delayTime, false, needAnim);
                _thisGo15.GetComponent<StoneManager>().SetStone(M_SquareState.Doughnut);
                break;
            case M_ItemType.CookieMaker:
                var _thisGo16 = CreateANewItemInStart(m_SpecialItems[12], x, y, delayTime, false, needAnim);
                _thisGo16.GetComponent<StoneManager>().SetStone(M_SquareState.CookieMaker);
                break;

            case M_ItemType.Jelly:
                // Jelly comes from m_Blocks[17] and is set up like a stone, but it also sets its
                // sorting layer. It is tracked in Level_Jelly and turns on the level's jelly mode.
                var _thsiGo17 = GameObject.Instantiate(m_Blocks[17], Vector3.zero, Quaternion.identity);
                _thsiGo17.transform.parent = m_transform;
                _thsiGo17.transform.localPosition = new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale);
                ItemPool[x, y] = _thsiGo17;
                _thsiGo17.GetComponent<ItemManager>().ItemType = M_ItemType.Jelly;
                FloorPool[x, y].setState_Upper((M_SquareState)m_itemColor);
                _thsiGo17.GetComponent<StoneManager>().SetStone((M_SquareState)m_itemColor);
                M_Functions.SetItemLayer(_thsiGo17, y);
                Level_Jelly.Add(_thsiGo17);
                m_leveManager.isMod_Jelly = true;
                break;

            case M_ItemType.GemBoxClose:
                // Both gem box states share the m_SpecialItems[14] prefab and differ only in the
                // state and ItemType set here. With isExtend the box is listed in extendGembox as
                // well as GemBoxs.
                GameObject _thisGo18 = CreateANewItemInStart(m_SpecialItems[14], x, y, delayTime, false, needAnim);
                if (isExtend) extendGembox.Add(_thisGo18.GetComponent<StoneManager>());
                _thisGo18.GetComponent<StoneManager>().SetStone(M_SquareState.GemBoxClose);
                _thisGo18.GetComponent<ItemManager>().ItemType = M_ItemType.GemBoxClose;
                m_leveManager.isMod_GemBox = true;
                GemBoxs.Add(_thisGo18.GetComponent<StoneManager>());
                break;
            case M_ItemType.GemBoxOpen:
                GameObject _thisGo19 = CreateANewItemInStart(m_SpecialItems[14], x, y, delayTime, false, needAnim);
                if (isExtend) extendGembox.Add(_thisGo19.GetComponent<StoneManager>());
                _thisGo19.GetComponent<StoneManager>().SetStone(M_SquareState.GemBoxOpen);
                _thisGo19.GetComponent<ItemManager>().ItemType = M_ItemType.GemBoxOpen;
                m_leveManager.isMod_GemBox = true;
                GemBoxs.Add(_thisGo19.GetComponent<StoneManager>());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The six Stone_ types map in order to m_Blocks[11] through m_Blocks[16]. The item type value
    /// itself is cast to M_SquareState for both the floor's upper state and the stone. Only those
    /// six types reach this helper from CreateAnItemInStart.
    /// </summary>
    private void CreateColorStone(M_ItemType m_ItemType, int x, int y)
    {
        GameObject _thisGo = null;
        switch (m_ItemType)
        {
            case M_ItemType.Stone_G:
                _thisGo = m_Blocks[11];
                break;
            case M_ItemType.Stone_Y:
                _thisGo = m_Blocks[12];
                break;
            case M_ItemType.Stone_B:

                _thisGo = m_Blocks[13];
                break;
            case M_ItemType.Stone_R:

                _thisGo = m_Blocks[14];
                break;
            case M_ItemType.Stone_V:

                _thisGo = m_Blocks[15];
                break;
            case M_ItemType.Stone_O:

                _thisGo = m_Blocks[16];
                break;
            default:
                break;
        }

        // The object is parented before localPosition is set, so the grid offset is applied
        // relative to the board transform.
        var _curGo = GameObject.Instantiate(_thisGo, Vector3.zero, Quaternion.identity);
        _curGo.transform.parent = m_transform;
        _curGo.transform.localPosition = new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale);
        ItemPool[x, y] = _curGo;
        _curGo.GetComponent<ItemManager>().ItemType = m_ItemType;
        FloorPool[x, y].setState_Upper((M_SquareState)m_ItemType);
        M_Functions.SetItemLayer(_curGo, y);
        _curGo.GetComponent<StoneManager>().SetStone((M_SquareState)m_ItemType);
    }
    /// <summary>
    /// The six Book_ types map in order to m_Blocks[5] through m_Blocks[10]. This helper sets only
    /// the stone state and sorting layer before storing the object in ItemPool.
    /// </summary>
    private void CreateColorBook(M_ItemType m_ItemType, int x, int y)
    {
        GameObject _thisGo = null;
        switch (m_ItemType)
        {
            case M_ItemType.Book_G:
                _thisGo = m_Blocks[5];
                break;
            case M_ItemType.Book_Y:
                _thisGo = m_Blocks[6];
                break;
            case M_ItemType.Book_B:
                _thisGo = m_Blocks[7];
                break;
            case M_ItemType.Book_R:
                _thisGo = m_Blocks[8];
                break;
            case M_ItemType.Book_V:
                _thisGo = m_Blocks[9];
                break;
            case M_ItemType.Book_O:
                _thisGo = m_Blocks[10];
                break;
            default:
                break;
        }
        // A Vector3 built from two values has z 0.
        Vector3 _pos = new Vector3((x - 4) * UnitScale, (y - 4) * UnitScale);
        var _curGo = GameObject.Instantiate(_thisGo, Vector3.zero, Quaternion.identity);
        _curGo.transform.parent = m_transform;
        _curGo.transform.localPosition = _pos;
        _curGo.GetComponent<StoneManager>().SetStone((M_SquareState)m_ItemType);
        M_Functions.SetItemLayer(_curGo, y);
        ItemPool[x, y] = _curGo;
    }
    /// <summary>
    /// All ice bears come from m_SpecialItems[13] with (X,Y) as the lower-left cell. The big column
    /// bear covers 2 columns by 3 rows, while the small bears cover two cells in a row or in a
    /// column. Every covered cell except the anchor gets the bear's floor state and goes into
    /// m_preLoadPoses.
    /// </summary>
    private void CreateIceBear(int X, int Y, M_ItemType itemType)
    {
        GameObject _thisGo = GameObject.Instantiate(m_SpecialItems[13], Vector3.zero, Quaternion.identity);
        _thisGo.transform.parent = m_transform;
        _thisGo.transform.localScale = Vector3.one;
        IceBearItem _thisIceBear = new IceBearItem();
        _thisIceBear.IceBear_Go = _thisGo;
        _thisIceBear.IceBear_PosX = X;
        _thisIceBear.IceBear_PosY = Y;
        _thisIceBear.IceBearType = itemType;
        _thisIceBear.m_Manager = _thisGo.GetComponent<IceBearManager>();
        switch (itemType)
        {
            case M_ItemType.Big_Col_IceBear:
                // The big bear needs X+1 at most 8 and Y+2 at most 8. For (2,3), the cells (3,3),
                // (3,4), (3,5), (2,4) and (2,5) are marked.
                FloorPool[X + 1, Y].setState(M_SquareState.Big_Col_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + 1 + Y * 9]);
                FloorPool[X + 1, Y + 1].setState(M_SquareState.Big_Col_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + 1 + (Y + 1) * 9]);
                FloorPool[X + 1, Y + 2].setState(M_SquareState.Big_Col_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + 1 + (Y + 2) * 9]);
                FloorPool[X, Y + 1].setState(M_SquareState.Big_Col_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + (Y + 1) * 9]);
                FloorPool[X, Y + 2].setState(M_SquareState.Big_Col_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + (Y + 2) * 9]);
                m_preLoadPoses.Add(new Vector2(X + 1, Y));
                m_preLoadPoses.Add(new Vector2(X + 1, Y + 1));
                m_preLoadPoses.Add(new Vector2(X + 1, Y + 2));
                m_preLoadPoses.Add(new Vector2(X, Y + 1));
                m_preLoadPoses.Add(new Vector2(X, Y + 2));

                // For every shape the sprite is offset by half a cell on both axes, with z fixed
                // at 0.
                _thisGo.transform.localPosition = new Vector3((X - 4 + 0.5f) * UnitScale, (Y - 4 + 0.5f) * UnitScale, 0f);
                // OccupyPos lists all six covered cells, anchor included, and InitIceBear receives
                // that list.
                _thisIceBear.OccupyPos.Add(new Vector2(X, Y));
                _thisIceBear.OccupyPos.Add(new Vector2(X + 1, Y));
                _thisIceBear.OccupyPos.Add(new Vector2(X, Y + 1));
                _thisIceBear.OccupyPos.Add(new Vector2(X + 1, Y + 1));
                _thisIceBear.OccupyPos.Add(new Vector2(X, Y + 2));
                _thisIceBear.OccupyPos.Add(new Vector2(X + 1, Y + 2));
                break;
            case M_ItemType.Small_Row_IceBear:
                FloorPool[X + 1, Y].setState(M_SquareState.Small_Row_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + 1 + Y * 9]);
                m_preLoadPoses.Add(new Vector2(X + 1, Y));
                _thisGo.transform.localPosition = new Vector3((X - 4 + 0.5f) * UnitScale, (Y - 4 + 0.5f) * UnitScale, 0f);
                _thisIceBear.OccupyPos.Add(new Vector2(X, Y));
                _thisIceBear.OccupyPos.Add(new Vector2(X + 1, Y));
                break;
            case M_ItemType.Small_Col_IceBear:
                FloorPool[X, Y + 1].setState(M_SquareState.Small_Col_IceBear, (M_SquareState)m_leveManager.map_Bottom[X + (Y + 1) * 9]);
                m_preLoadPoses.Add(new Vector2(X, Y + 1));
                _thisGo.transform.localPosition = new Vector3((X - 4 + 0.5f) * UnitScale, (Y - 4 + 0.5f) * UnitScale, 0f);
                _thisIceBear.OccupyPos.Add(new Vector2(X, Y));
                _thisIceBear.OccupyPos.Add(new Vector2(X, Y + 1));
                break;
            default:
                break;
        }
        // The manager is initialised with the finished record before the bear joins m_IceBear.
        _thisIceBear.m_Manager.InitIceBear(_thisIceBear);
        m_IceBear.Add(_thisIceBear);
    }

    private void PreItemsIn()
    {
        // Running the replacements in a coroutine lets initItems return while they play out over
        // several frames.
        StartCoroutine(_PreItemsIn());
    }

    private IEnumerator _PreItemsIn()
    {
        // The fixed 1.7 second wait is longer than the 0.5 second maximum random entrance delay,
        // so the board is fully in before any booster lands.
        yield return new WaitForSeconds(1.7f);
        // Each selected slot replaces one normal item, because the inner loop runs only with j
        // equal to 0.
        for (int i = 0; i < 4; i++)
        {
            if (M_GameData.m_PreItemUse[i])
            {
                for (int j = 0; j < 1; ++j)
                {
                    if (j > 0 && j + i >= 3)
                    {
                        Debug.Log("j=" + j + "   i=" + i);
                        break;
                    }

                    // The normal item list is refreshed first, so items placed by earlier slots
                    // are taken into account when FindANormalItem picks a cell.
                    m_marchManager.refreshNormalItemList();
                    Vector2 m_pos = m_marchManager.FindANormalItem(true);

                    //没位置了
                    if (m_pos == M_Functions.Pos_Unavailable)
                    {
                        // When no cell is available, that slot's booster is dropped with only a
                        // log entry, and the loop moves on.
                        Debug.Log("没有合适位置预置元件！");
                    }
                    else
                    {
                        // The old item and its colour are read before creation.
                        // CreateANewItemInStart overwrites ItemPool at this cell, which leaves
                        // m_OrigItem as the only handle used later to remove the old object.
                        GameObject m_OrigItem = ItemPool[(int)m_pos.x, (int)m_pos.y];
                        M_ItemColor m_color = m_OrigItem.GetComponent<ItemManager>().m_Color;
                        GameObject m_PreItemEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_OrigItem.transform.position, Quaternion.identity).gameObject;
                        m_PreItemEffect.GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC");

                        // Slot 0 creates nothing, so its cell only shows the effect and loses its
                        // old item. Slot 1 gives a column four-match of the same colour, slot 2 a
                        // cross of the same colour, and slot 3 a five-match bomb. All of them pass
                        // isPreItem true.
                        switch (i)
                        {
                            case 0://零食包（方块）
                                break;
                            case 1://平行（横纵条纹）
                                var _thisGo0 = CreateANewItemInStart(m_leveManager.CertainItem((int)(m_color - 1)), (int)m_pos.x, (int)m_pos.y, 0f, true);
                                var _thisManager0 = _thisGo0.GetComponent<ItemManager>();

                                _thisManager0.ItemType = M_ItemType.FourMarch_Column;
                                if (_thisManager0.m_newSprChange[1] != null)
                                {
                                    _thisManager0.m_spriteRenderer.sprite = _thisManager0.m_newSprChange[1];
                                }
                                break;
                            case 2://4消十字
                                var _thisGo1 = CreateANewItemInStart(m_MultyItems[3], (int)m_pos.x, (int)m_pos.y, 0f, true);
                                _thisGo1.GetComponent<ItemManager>().m_Color = m_color;
                                _thisGo1.GetComponent<ItemManager>().setSprite();
                                break;
                            default://5消炸弹
                                CreateANewItemInStart(m_MultyItems[1], (int)m_pos.x, (int)m_pos.y, 0f, true);
                                break;
                        }

                        // A wait of 0.055 to 0.145 seconds separates each creation from the
                        // removal of the old item.
                        yield return new WaitForSeconds(0.1f * UnityEngine.Random.Range(0.55f, 1.45f));
                        m_moveEffectManager.removeItem(m_OrigItem, m_pos);
                    }
                }
            }
        }
        //修改游戏状态
        if (M_GameData.GetIsHaveMapsActivtyEnergyReward() && M_GameData.IsNewLevel())
        {
            // On a new level with the activity reward, the gift offer opens and play waits in
            // waitToOfferGift until SetActivityPreItem or other code moves the state on. Otherwise
            // play starts at once.
            yield return new WaitForSeconds(0.6f);
            _meunManager.OfferActiveGifts();
            m_gameState = M_GameState.waitToOfferGift;
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
            m_gameState = M_GameState.waitToPlay;
            waitTime = 0f;
        }
    }

    /// <summary>
    /// The ItemMove reward only adds three steps and touches nothing on the board. Here the color
    /// argument is zero-based, unlike level data. For example, color 2 creates CertainItem(2) or a
    /// cross with M_ItemColor value 3. An isRow value of 1 selects a row item with sprite slot 0,
    /// and 0 selects a column item with sprite slot 1.
    /// </summary>
    public void SetActivityPreItem(ActivityEnergyItemType type, Vector2 m_pos, int color, int isRow)
    {
        if (type == ActivityEnergyItemType.ItemMove)
        {
            m_leveManager.AddSteps(3);
            return;
        }

        GameObject m_OrigItem = ItemPool[(int)m_pos.x, (int)m_pos.y];

        // As in _PreItemsIn, the new item is created over the old one, which stays in the scene
        // until the delayed removal.
        GameObject m_PreItemEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_OrigItem.transform.position, Quaternion.identity).gameObject;
        m_PreItemEffect.GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC");

        switch (type)
        {
            case ActivityEnergyItemType.ItemCol:
                var _thisGo0 = CreateANewItemInStart(m_leveManager.CertainItem(color), (int)m_pos.x, (int)m_pos.y, 0f, true);
                var _thisManager0 = _thisGo0.GetComponent<ItemManager>();

                _thisManager0.ItemType = isRow == 1 ? M_ItemType.FourMarch_Row : M_ItemType.FourMarch_Column;
                if (_thisManager0.m_newSprChange[1] != null)
                {
                    _thisManager0.m_spriteRenderer.sprite = _thisManager0.m_newSprChange[1 - isRow];
                }
                break;
            case ActivityEnergyItemType.ItemCross:
                var _thisGo1 = CreateANewItemInStart(m_MultyItems[3], (int)m_pos.x, (int)m_pos.y, 0f, true);
                _thisGo1.GetComponent<ItemManager>().m_Color = (M_ItemColor)(color + 1);
                _thisGo1.GetComponent<ItemManager>().setSprite();
                break;
            case ActivityEnergyItemType.ItemFive:
                CreateANewItemInStart(m_MultyItems[1], (int)m_pos.x, (int)m_pos.y, 0f, true);
                break;
            default:
                break;
        }

        // After 0.2 seconds the old item is removed. If the game was holding in waitToOfferGift,
        // play resumes right away with waitTime and guideDelay cleared.
        this.delayCall(() =>
        {
            m_moveEffectManager.removeItem(m_OrigItem, m_pos);

            if (m_gameState == M_GameState.waitToOfferGift)
            {
                m_gameState = M_GameState.waitToPlay;
                waitTime = 0f;
                guideDelay = 0f;
            }
        }, 0.2f);
    }

    /// <summary>
    /// 在指定位置生成物件
    /// </summary>
    public GameObject CreateANewItemInStart(GameObject m_item, int i, int j, float time, bool isPreItem = false, bool needAnim = true)
    {
        // The object is parented first, so the local offset of (i-4, j-4) times UnitScale places
        // cell (4,4) at the board's origin.
        GameObject _thisGo = GameObject.Instantiate(m_item, Vector3.zero, Quaternion.identity);
        _thisGo.transform.parent = m_transform;
        _thisGo.transform.localPosition = new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale);

        if (needAnim)
        {
            // With animation, the object stays inactive until the entrance manager shows it after
            // the given delay. Without animation, only its sorting layer is set, from row j.
            _thisGo.SetActive(false);
            m_moveEffectManager.entrance(_thisGo, new Vector2(i, j), time, isPreItem);
        }
        else
        {
            M_Functions.SetItemLayer(_thisGo, j);
        }

        // Any earlier reference in this cell is replaced without destroying that object. The
        // booster paths rely on this, since they remove the old object separately.
        ItemPool[i, j] = _thisGo;

        if (m_item.name.StartsWith("CookieDog"))
        {
            // A prefab whose name starts with "CookieDog" also marks the cell to its right,
            // matching the two-cell footprint set up in CreateAnItemInStart.
            m_preLoadPoses.Add(new Vector2(i + 1, j));
        }

        return _thisGo;
    }
}
