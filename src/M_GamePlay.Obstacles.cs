/*
 * Places obstacle and special pieces on the 9×9 board from level map codes, and runs some of their
 * in-play effects. TryCreateASquareItem turns one upper-layer code into a prefab instance, parents
 * it under m_transform at a local position derived from its grid cell, stores it in ItemPool[j, i]
 * and updates counters and mode flags on m_leveManager. BearEgg and IceCreamBlast go the other
 * way, turning a local position back into grid indices with pos / UnitScale + 4.
 * GetFiveMarchColor, CompareJellyNumber and AddJelly read ItemPool, FloorPool and Level_Jelly to
 * pick a color and to choose where jelly spreads; AddJelly can hold back one placement in
 * waitToAddJelly instead of making it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class M_GamePlay : MonoBehaviour
{
    /// <summary>
    /// Builds the upper-layer piece for cell (j, i) from map code mapIndex_Up, with j as the column
    /// and i as the row. A code that matches no branch creates nothing and leaves ItemPool
    /// untouched. isStart only reaches SetStone in the plain block branches; every other branch
    /// passes false or does not call SetStone.
    /// </summary>
    private void TryCreateASquareItem(int mapIndex_Up, int j, int i, bool isStart = false)
    {
        // Codes 2–4 and 22–24 share one branch. The prefab is m_Blocks[0] for 2–4 and m_Blocks[2]
        // for 22–24, and the code itself is cast to the stone state, so code 23 gives m_Blocks[2]
        // with SetStone((M_SquareState)23).
        if ((mapIndex_Up > 1 && mapIndex_Up < 5) || (mapIndex_Up > 21 && mapIndex_Up < 25))
        {
            // Cell 4 is the board's centre, so grid indices map to local offsets from -4 to +4
            // units; cell j=0, i=8 lands at (-4·UnitScale, 4·UnitScale).
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            // The piece is created at the origin, then parented before localPosition is set, so
            // the offset is taken relative to m_transform and not to world space.
            GameObject b = Instantiate(m_Blocks[mapIndex_Up < 20 ? 0 : 2], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            // ItemPool is the board's record of which object sits in each cell, and the other
            // methods here read it.
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 11)
        {
            // Code 11 spawns nothing and only records the boss centre, shifted by one on both
            // axes: a cell at j=3, i=5 stores (4, 6).
            m_BossCenter = new Vector2(j + 1, i + 1);
        }
        else if (mapIndex_Up == 26)
        {
            // Placing any gift box turns on the gift mode for the whole level.
            if (!m_leveManager.isMod_SantaGift)
            {
                m_leveManager.isMod_SantaGift = true;
            }

            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[3], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone(M_SquareState.SantaGift, false);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 27)
        {
            if (!m_leveManager.isMod_BombBox)
            {
                m_leveManager.isMod_BombBox = true;
            }

            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            // The bomb box gets the level's bomb step count, and every bomb box placed adds one to
            // BombsInLevel.
            b.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, false);
            b.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox, false);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
            m_leveManager.BombsInLevel++;
        }
        else if (mapIndex_Up == 15)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            // Code 15 spawns the first special item and counts it against the level's collection
            // goal.
            GameObject b = Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<ItemManager>().setSpecialAnim(M_SpecialAnim.Pumpking);
            int index = 0;
            // Searches the first three collection slots for Specail_P. If none holds it, index
            // stays 0 and slot 0 is the one adjusted.
            for (int k = 0; k < 3; k++)
            {
                if (m_leveManager.m_Collections[k] == Collections.Specail_P)
                {
                    index = k;
                    break;
                }
            }
            // The piece starts on the board, so one fewer of it still needs to appear, and the
            // in-game count goes up by one.
            m_leveManager.SpecialNeeds[index] -= 1;
            m_leveManager.m_specailItemInGame++;
            // The color encodes the goal slot as 51 + index; slot 2 gives color value 53.
            b.GetComponent<ItemManager>().m_Color = (M_ItemColor)(51 + index);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
            // CheckSpecial gets the new object and its cell (j, i) with 0 as the last argument.
            CheckSpecial(b, new Vector2(j, i), 0);
        }
        else if (mapIndex_Up == 115)
        {
            // Code 115 makes the same goal adjustment as code 15 but spawns nothing and leaves
            // ItemPool unchanged.
            int index = 0;
            for (int k = 0; k < 3; k++)
            {
                if (m_leveManager.m_Collections[k] == Collections.Specail_P)
                {
                    index = k;
                    break;
                }
            }
            m_leveManager.SpecialNeeds[index] -= 1;
            m_leveManager.m_specailItemInGame += 1;

        }
        else if (mapIndex_Up == 139)
        {
            // Code 139 is the CookieClown version of the goal-only adjustment: it searches the
            // same three slots, falls back to slot 0, and spawns nothing.
            int index = 0;
            for (int k = 0; k < 3; k++)
            {
                if (m_leveManager.m_Collections[k] == Collections.CookieClown)
                {
                    index = k;
                    break;
                }
            }
            m_leveManager.SpecialNeeds[index] -= 1;
            m_leveManager.m_specailItemInGame += 1;
        }
        else if (mapIndex_Up == 35)
        {
            Debug.Log("生成随机元件");
            // CreateANewItemInStart gets a random float between 0 and 0.5, which gives each
            // spawned piece its own value.
            var go = CreateANewItemInStart(m_SpecialItems[3], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            go.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox, false);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 36)
        {
            Debug.Log("生成姜饼狗");

            // Code 36 covers two cells: the item goes in (j, i) and a replacement floor goes in
            // the cell to its right, (j + 1, i).
            GameObject newGameObject = CreateANewItemInStart(m_SpecialItems[4], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            ItemPool[j, i] = newGameObject;
            // The floor prefab alternates with cell parity, (i + j) % 2, which gives a
            // checkerboard; the parity used is that of (j, i), not of the cell the floor fills.
            GameObject o = m_Floors[(i + j) % 2];

            GameObject cloneBuilding = Instantiate(o, Vector3.zero, Quaternion.identity);
            cloneBuilding.transform.localScale = cloneBuilding.transform.localScale;
            cloneBuilding.transform.SetParent(m_transform);
            // (j - 3) equals ((j + 1) - 4), so the floor lands one cell to the right, matching the
            // FloorPool index below.
            cloneBuilding.GetComponent<RectTransform>().localPosition = new Vector2((float)((j - 3) * UnitScale), (float)((i - 4) * UnitScale));
            FloorPool[j + 1, i] = cloneBuilding.GetComponent<SquareManager>();
            // map_Bottom is a flat row-major array nine cells wide, so cell (j + 1, i) is at j + 1
            // + i * 9. The floor's bottom state comes from there, and its top state is set to
            // CookieDog.
            FloorPool[j + 1, i].setState(M_SquareState.CookieDog, (M_SquareState)m_leveManager.map_Bottom[j + 1 + i * 9], M_SquareState.Normal);
            // Records the extra cell so it can be told apart from ordinary floor cells.
            m_preLoadPoses.Add(new Vector2(j + 1, i));
            CookieDogPoses.Add(newGameObject.GetComponent<ItemManager>());
            // The color encodes which goal slot holds CookieDog: slot 0 gives Pos1, slot 2 gives
            // Pos3, and any other case gives Pos2, including when no slot holds it. Unlike codes
            // 15 and 39, this branch leaves SpecialNeeds unchanged.
            if (m_leveManager.m_Collections[0] == Collections.CookieDog)
            {
                newGameObject.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
            }
            else if (m_leveManager.m_Collections[2] == Collections.CookieDog)
            {
                newGameObject.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
            }
            else
            {
                newGameObject.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
            }

        }
        else if (mapIndex_Up == 37)
        {
            // Pearl shells are also kept in PearlShells, so they can be reached without scanning
            // ItemPool.
            var go = CreateANewItemInStart(m_SpecialItems[5], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            PearlShells.Add(go.GetComponent<StoneManager>());
            go.GetComponent<StoneManager>().SetStone(M_SquareState.PearlShell, false);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 39)
        {
            GameObject newGameObject = CreateANewItemInStart(m_SpecialItems[7], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);

            var ItemManger = newGameObject.GetComponent<ItemManager>();
            CookieClowns.Add(ItemManger);

            // index follows the same slot choice as the color (0, 2, or 1 as the fallback), so the
            // goal decremented is the one the color points to.
            int index = 0;
            if (m_leveManager.m_Collections[0] == Collections.CookieClown)
            {
                ItemManger.m_Color = M_ItemColor.Color_specail_Pos1;
            }
            else if (m_leveManager.m_Collections[2] == Collections.CookieClown)
            {
                ItemManger.m_Color = M_ItemColor.Color_specail_Pos3;
                index = 2;
            }
            else
            {
                ItemManger.m_Color = M_ItemColor.Color_specail_Pos2;
                index = 1;
            }
            m_leveManager.SpecialNeeds[index] -= 1;
            m_leveManager.m_specailItemInGame++;
            ItemPool[j, i] = newGameObject;
        }
        else if (mapIndex_Up == 40)
        {
            // A hen piece turns on the dragon mode for the level.
            if (!m_leveManager.isMod_Dragon)
            {
                m_leveManager.isMod_Dragon = true;
            }
            var go = CreateANewItemInStart(m_SpecialItems[8], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            go.GetComponent<StoneManager>().SetStone(M_SquareState.Item_Hen, false);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 44)
        {
            var go = CreateANewItemInStart(m_SpecialItems[9], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            go.GetComponent<StoneManager>().SetStone(M_SquareState.IceCream, false);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 54)
        {
            // Codes 54–59 use m_Blocks[5]–[10] (code minus 49) and codes 61–66 use
            // m_Blocks[11]–[16] (code minus 50). Each casts its code straight to the stone state
            // and passes isStart through.
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[5], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 55)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[6], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 56)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[7], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 57)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[8], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 58)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[9], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 59)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[10], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 61)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[11], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 62)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[12], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 63)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[13], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 64)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[14], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 65)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[15], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 66)
        {
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[16], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            b.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(b, i);
            ItemPool[j, i] = b;
        }
        else if (mapIndex_Up == 68)
        {
            Debug.Log("生成新鸡蛋");
            // Code 68 places its prefab with no SetStone call.
            var go = CreateANewItemInStart(m_SpecialItems[10], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 69)
        {
            var go = CreateANewItemInStart(m_SpecialItems[11], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            go.GetComponent<StoneManager>().SetStone(M_SquareState.Doughnut, false);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 70)
        {
            // Code 70 places a jelly. It has no stone state, but it joins Level_Jelly, which
            // CompareJellyNumber counts, and it turns on the jelly mode.
            Vector3 pos = new Vector3((j - 4) * UnitScale, (i - 4) * UnitScale);
            GameObject b = Instantiate(m_Blocks[17], Vector3.zero, Quaternion.identity);
            b.transform.parent = m_transform;
            b.transform.localPosition = pos;
            ItemPool[j, i] = b;
            Level_Jelly.Add(b);
            m_leveManager.isMod_Jelly = true;
            M_Functions.SetItemLayer(b, i);
        }
        else if (mapIndex_Up == 71)
        {
            var go = CreateANewItemInStart(m_SpecialItems[12], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);
            go.GetComponent<StoneManager>().SetStone(M_SquareState.CookieMaker, false);
            ItemPool[j, i] = go;
        }
        else if (mapIndex_Up == 76 || mapIndex_Up == 77)
        {
            // Codes 76 and 77 share one prefab. The code is cast to both M_SquareState and
            // M_ItemType, so those two enums must give these values the same meaning.
            var go = CreateANewItemInStart(m_SpecialItems[14], j, i, UnityEngine.Random.Range(0f, 0.5f), false, true);

            go.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, false);
            go.GetComponent<ItemManager>().ItemType = (M_ItemType)mapIndex_Up;
            ItemPool[j, i] = go;
            m_leveManager.isMod_GemBox = true;
            // Each gem box is also kept in GemBoxs next to its ItemPool entry.
            GemBoxs.Add(go.GetComponent<StoneManager>());
        }
    }
    /// <summary>
    /// Places an egg at a local position by converting it back to grid indices. For newEggPos =
    /// (2·UnitScale, -UnitScale, z), pos is (6, 3, …), so j=6 and i=3. Rounding absorbs small float
    /// drift.
    /// </summary>
    public void BearEgg(Vector3 newEggPos)
    {
        Vector3 pos = newEggPos / UnitScale + Vector3.one * 4;
        int j = Mathf.RoundToInt(pos.x);
        int i = Mathf.RoundToInt(pos.y);

        // The floor's upper state is reset to Normal before the egg fills that cell.
        FloorPool[j, i].setState_Upper(M_SquareState.Normal);
        GameObject newGameObject = GameObject.Instantiate(m_SpecialItems[1], transform);
        // The unrounded pos is used, so the egg sits exactly where the given position said. Its z
        // is -9 + row, so eggs in higher rows get a larger z.
        newGameObject.transform.localPosition = new Vector3((pos.x - 4) * UnitScale, (pos.y - 4) * UnitScale, -9 + pos.y);
        ItemPool[j, i] = newGameObject;
    }

    /// <summary>
    /// Sends a delayed ice-cream blast from the ice cream to each cell of its 3×3 neighbourhood,
    /// the centre included. Each target must hold a Normal item on an unlocked floor.
    /// </summary>
    public void IceCreamBlast(Transform m_IceCreamTrans)
    {
        // The ice cream's local position is turned back into its grid cell.
        int m_x = Mathf.RoundToInt(m_IceCreamTrans.localPosition.x / UnitScale + 4);
        int m_y = Mathf.RoundToInt(m_IceCreamTrans.localPosition.y / UnitScale + 4);
        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                // checkEdgeByIndex takes coordinates centred on the board, hence the -4; any cell
                // it flags is skipped.
                if (checkEdgeByIndex(new Vector2(m_x + i - 4, m_y + j - 4)))
                {
                    continue;
                }
                if (ItemPool[m_x + i, m_y + j] != null && FloorPool[m_x + i, m_y + j].isLock == false && ItemPool[m_x + i, m_y + j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                {
                    // The loop variables are copied into fresh locals, because C# for-loop
                    // variables are shared across iterations and the delayed lambda would
                    // otherwise read their final values.
                    int tempPosX = m_x + i,
                        tempPosY = m_y + j,
                        tempX = i,
                        tempY = j;
                    // Each blast starts after its own random delay of 0–0.3 s, so the nine cells
                    // are not hit at once.
                    this.delayCall(() =>
                    {
                        Transform singleBlast = PoolMaster.GetInstance().SpawnItem(PoolType.IceCreamBlast, m_IceCreamTrans.position, Quaternion.identity);
                        // The pooled effect moves for 0.45 s from the ice cream to the target
                        // cell, one UnitScale step per offset. SetPos hands it the target grid
                        // cell.
                        singleBlast.DOMove(m_IceCreamTrans.position + new Vector3(1 * tempX * UnitScale, 1 * tempY * UnitScale), 0.45f);
                        singleBlast.GetComponent<IceCreamBlastEffect>().SetPos(tempPosX, tempPosY);
                    }, UnityEngine.Random.Range(0f, 300 / 1000f));
                }
            }
        }
    }
    /// <summary>
    /// 给Item冰封
    /// </summary>
    public void SetItemIcing(int X, int Y)
    {
        // An empty cell is ignored, so nothing happens if no item is there.
        if (ItemPool[X, Y] != null)
        {
            ItemPool[X, Y].GetComponent<ItemManager>().SetIcing();
        }
    }

    public void VictoryOut()
    {
    }

    /// <summary>
    /// Picks a color for a five-match effect. A random color (RandomItemColor() + 1) is returned as
    /// soon as any item outside the current match has it. Otherwise a random color is chosen from
    /// those still on the board.
    /// </summary>
    private M_ItemColor GetFiveMarchColor()
    {
        M_ItemColor temp = (M_ItemColor)(m_leveManager.RandomItemColor() + 1);
        List<M_ItemColor> temps = new List<M_ItemColor>();
        M_ItemColor tempC = M_ItemColor.Color_Null;
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                // Empty cells and cells that are part of the current match (m_wholeMarch) are
                // skipped, so only the items that will remain are counted.
                if (ItemPool[i, j] == null || m_wholeMarch.Contains(new Vector2(i, j))) continue;
                tempC = ItemPool[i, j].GetComponent<ItemManager>().m_Color;
                if (tempC == temp)
                {
                    return temp;
                }
                else if (temps.Contains(tempC) || (int)tempC <= 0 || (int)tempC > 6) continue;
                temps.Add(tempC);
            }
        }
        temp = temps.randGet();
        return temp;
    }

    /// <summary>
    /// Counts jellies by row, using localPosition.y / UnitScale + 4. Rows below 5 (0–4) count as
    /// right and rows 5–8 count as left. The method returns false only when rows 0–4 hold more
    /// jellies; a tie or an empty list returns true. With three jellies in rows 0–4 and two above,
    /// it returns false.
    /// </summary>
    private bool CompareJellyNumber()   //果冻和闲置区域的对比
    {
        int left = 0;
        int right = 0;
        int Length_Jelly = Level_Jelly.Count;
        for (int i = 0; i < Length_Jelly; i++)
        {
            if (Level_Jelly[i].transform.localPosition.y / UnitScale + 4 < 5)
            {
                right++;
            }
            else
            {
                left++;
            }
        }
        if (right > left)
        {
            return false;

        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Tries to grow jelly from (x, y) into one neighbour, checking each of the four directions
    /// once in cyclic order from a random start. 0 is y+1, 1 is y-1, 2 is x-1 and 3 is x+1. The
    /// first neighbour that passes gets CreateNewJelly(direction, cell), and the method returns
    /// true. If none is placed it returns false.
    /// </summary>
    private bool AddJelly(int x, int y, JellyOrder order, bool isUpMore)
    {
        // The integer Random.Range excludes its upper bound, so the start direction is 0–3.
        int UpRand = UnityEngine.Random.Range(0, 4);
        bool isSuccess = false;
        // Every path that does not break moves UpRand one step on (mod 4), so four passes visit
        // each direction exactly once. Starting at 2 with x=0, left fails its bounds check and
        // right is tried next.
        for (int _time = 0; _time < 4; _time++)
        {
            if (UpRand == 0)
            {
                // Bounds follow the 9×9 board: indices must stay within 0–8.
                if (y + 1 <= 8)
                {
                    // The neighbour's floor and top state must both be Normal. On top of that, the
                    // cell must hold a Normal item for JellyOrder.Normal, must be empty for Empty,
                    // or must hold a four-, five- or cross-match piece for MultipleElimination.
                    if (order == JellyOrder.Normal && ItemPool[x, y + 1] != null && ItemPool[x, y + 1].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && FloorPool[x, y + 1].SquareState == M_SquareState.Normal && FloorPool[x, y + 1].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.Empty && ItemPool[x, y + 1] == null && FloorPool[x, y + 1].SquareState == M_SquareState.Normal && FloorPool[x, y + 1].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.MultipleElimination && ItemPool[x, y + 1] != null && (ItemPool[x, y + 1].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Column
                        || ItemPool[x, y + 1].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Row || ItemPool[x, y + 1].GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch
                        || ItemPool[x, y + 1].GetComponent<ItemManager>().ItemType == M_ItemType.CrossMarch) && (FloorPool[x, y + 1].SquareState == M_SquareState.Normal) && (FloorPool[x, y + 1].SquareState_Top == M_SquareState.Normal))
                    {
                        // With isUpMore, a target in rows 5–8 is not filled now. The first such
                        // candidate is stored in waitToAddJelly and the search goes on, looking
                        // for a neighbour in rows 0–4.
                        if (isUpMore && y + 1 >= 5)
                        {
                            if (waitToAddJelly == null)
                            {
                                // UpRand is copied because it changes after this point, and the
                                // stored lambda must keep the direction that was found.
                                int tempIndex = UpRand;
                                waitToAddJelly = () => { CreateNewJelly(tempIndex, x, y + 1); };
                            }
                            UpRand = (UpRand + 1) % 4;
                            continue;
                        }
                        else
                        {
                            CreateNewJelly(UpRand, x, y + 1);
                            isSuccess = true;
                            break;
                        }
                    }
                }
                // A failed bounds check or condition also moves the search on to the next
                // direction.
                UpRand = (UpRand + 1) % 4;
            }
            else if (UpRand == 1)
            {
                if (y - 1 >= 0)
                {
                    if (order == JellyOrder.Normal && ItemPool[x, y - 1] != null && ItemPool[x, y - 1].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && FloorPool[x, y - 1].SquareState == M_SquareState.Normal && FloorPool[x, y - 1].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.Empty && ItemPool[x, y - 1] == null && FloorPool[x, y - 1].SquareState == M_SquareState.Normal && FloorPool[x, y - 1].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.MultipleElimination && ItemPool[x, y - 1] != null && (ItemPool[x, y - 1].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Column
                        || ItemPool[x, y - 1].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Row || ItemPool[x, y - 1].GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch
                        || ItemPool[x, y - 1].GetComponent<ItemManager>().ItemType == M_ItemType.CrossMarch) && (FloorPool[x, y - 1].SquareState == M_SquareState.Normal) && (FloorPool[x, y - 1].SquareState_Top == M_SquareState.Normal))
                    {
                        // Here the target row is y - 1, so it is that row that is compared with 5.
                        if (isUpMore && y - 1 >= 5)
                        {
                            if (waitToAddJelly == null)
                            {
                                int tempIndex = UpRand;
                                waitToAddJelly = () => { CreateNewJelly(tempIndex, x, y - 1); };
                            }
                            UpRand = (UpRand + 1) % 4;
                            continue;
                        }
                        else
                        {
                            CreateNewJelly(UpRand, x, y - 1);
                            isSuccess = true;
                            break;
                        }
                    }
                }
                UpRand = (UpRand + 1) % 4;
            }
            else if (UpRand == 2)
            {
                if (x - 1 >= 0)
                {
                    if (order == JellyOrder.Normal && ItemPool[x - 1, y] != null && ItemPool[x - 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && FloorPool[x - 1, y].SquareState == M_SquareState.Normal && FloorPool[x - 1, y].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.Empty && ItemPool[x - 1, y] == null && FloorPool[x - 1, y].SquareState == M_SquareState.Normal && FloorPool[x - 1, y].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.MultipleElimination && ItemPool[x - 1, y] != null && (ItemPool[x - 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Column
                        || ItemPool[x - 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Row || ItemPool[x - 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch
                        || ItemPool[x - 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.CrossMarch) && (FloorPool[x - 1, y].SquareState == M_SquareState.Normal) && (FloorPool[x - 1, y].SquareState_Top == M_SquareState.Normal))
                    {
                        // For the sideways directions the row does not change, so y itself decides
                        // whether the placement is deferred.
                        if (isUpMore && y >= 5)
                        {
                            if (waitToAddJelly == null)
                            {
                                int tempIndex = UpRand;
                                waitToAddJelly = () => { CreateNewJelly(tempIndex, x - 1, y); };
                            }
                            UpRand = (UpRand + 1) % 4;
                            continue;
                        }
                        else
                        {
                            CreateNewJelly(UpRand, x - 1, y);
                            isSuccess = true;
                            break;
                        }
                    }
                }
                UpRand = (UpRand + 1) % 4;
            }
            else
            {
                if (x + 1 <= 8)
                {
                    if (order == JellyOrder.Normal && ItemPool[x + 1, y] != null && ItemPool[x + 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && FloorPool[x + 1, y].SquareState == M_SquareState.Normal && FloorPool[x + 1, y].SquareState_Top == M_SquareState.Normal
                        || order == JellyOrder.Empty && ItemPool[x + 1, y] == null && FloorPool[x + 1, y].SquareState == M_SquareState.Normal && FloorPool[x + 1, y].SquareState_Top == M_SquareState.Normal
                        || (order == JellyOrder.MultipleElimination && ItemPool[x + 1, y] != null && (ItemPool[x + 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Column
                        || ItemPool[x + 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.FourMarch_Row || ItemPool[x + 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch
                        || ItemPool[x + 1, y].GetComponent<ItemManager>().ItemType == M_ItemType.CrossMarch) && (FloorPool[x + 1, y].SquareState == M_SquareState.Normal) && (FloorPool[x + 1, y].SquareState_Top == M_SquareState.Normal)))
                    {
                        // A rightward target is deferred under the same row rule as a leftward
                        // one.
                        if (isUpMore && y >= 5)
                        {
                            if (waitToAddJelly == null)
                            {
                                int tempIndex = UpRand;
                                waitToAddJelly = () => { CreateNewJelly(tempIndex, x + 1, y); };
                            }
                            UpRand = (UpRand + 1) % 4;
                            continue;
                        }
                        else
                        {
                            CreateNewJelly(UpRand, x + 1, y);
                            isSuccess = true;
                            break;
                        }
                    }
                }
                UpRand = (UpRand + 1) % 4;
            }
        }
        // A false result can still leave a deferred placement in waitToAddJelly. It is only set
        // when it was null, so an earlier deferral is kept.
        return isSuccess;
    }
}
