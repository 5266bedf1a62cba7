/*
 * Animates three board rearrangements: items merging into a new special item, a full shuffle of
 * the normal items that repeats until the board has a move, and a failed swap that bounces two
 * items back. It also animates new items dropping in. The coroutines use DOTween for motion and
 * WaitForSeconds to line their steps up with those tweens. They write shared state as they go: the
 * ItemPool grid, m_gamePlay's game state and explosion counter, and ResetIndex. ResetIndex links
 * ResetAllItemsPosition to the moveForResetItem coroutines it starts, so that only the shuffle
 * attempt that is kept gets animated.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public partial class MoveEffectManager : MonoBehaviour
{
    /// <summary>
    /// Flies a matched item to the merge cell at m_pos. If IsNewItem is false, the item is
    /// destroyed on arrival. If it is true, the item stays and becomes the merged item, and it may
    /// be swapped for a five-item or a cross item. It then drops into an empty cell below or
    /// bounces in place. The explosion counter is decremented on each exit path of the new-item
    /// branch.
    /// </summary>
    private IEnumerator Converge(GameObject m_item, Vector2 m_pos, bool IsNewItem, bool isFiveItem)
    {
        Transform m_ItemTransform = m_item.transform;
        // Grid cells are centred on 4, so a cell like (6,2) maps to (2,-2)*UnitScale plus the
        // board offset, in world space because DOMove below is world-space.
        Vector2 m_position = new Vector2(Mathf.RoundToInt(m_pos.x) - 4, Mathf.RoundToInt(m_pos.y) - 4) * UnitScale + M_Functions.GamePosOffset;
        float temp = UnityEngine.Random.Range(0.9f, 1.1f);
        float time = 0.3f;

        int Y0 = 60;
        m_ItemTransform.DOMove(new Vector3(m_position.x, m_position.y + Y0, m_ItemTransform.position.z), 0.18f).SetEase(Curve_Converge_Normal_Move);
        // Tilt is proportional to horizontal travel and clamped to ±90 degrees; a 640-unit move
        // gives 110 degrees, which is clamped to 90.
        float rotation = (m_position.x - m_ItemTransform.position.x) * 55f / 320f;

        if (rotation < -90.0f)
        {
            rotation = -90.0f;
        }
        else if (rotation > 90.0f)
        {
            rotation = 90.0f;
        }

        m_ItemTransform.DORotate(new Vector3(0, 0, rotation), 0.18f).SetEase(Curve_Converge_Normal_Move);
        m_ItemTransform.DOScale(1.2f, 0.18f).SetEase(Curve_Converge_Normal_Move);

        // Colour is read before the item may be replaced below, so a cross item is rebuilt with
        // the original colour.
        M_ItemColor m_color = m_ItemTransform.GetComponent<ItemManager>().m_Color;

        if (!IsNewItem)
        {
            // The destroy is scheduled to match the 0.18 s flight, so the item vanishes right when
            // it reaches the merge point.
            Common_Expand.delayCall(this, () => { if (m_item != null) { Destroy(m_item); } }, 0.18f);
            yield return new WaitForSeconds(0.18f);
        }
        else
        {
            yield return new WaitForSeconds(0.18f);
            // Unity's overloaded null check catches an item destroyed during the wait, and the
            // counter is still released before leaving.
            if (m_item == null)
            {
                m_gamePlay.explosionCount -= 1;
                yield break;
            }
            GameObject CreateEffect = PoolMaster.GetInstance()
                .SpawnItem(PoolType.MultyExplosionEffect, m_ItemTransform.transform.position, Quaternion.Euler(0, 0, 90)).gameObject;
            // Each colour picks its own burst animation; Color_Bless and any colour not listed
            // reuse the red and yellow clips.
            switch (m_color)
            {
                case M_ItemColor.Color_B:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_lan", false);
                    break;

                case M_ItemColor.Color_G:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_lv", false);
                    break;

                case M_ItemColor.Color_O:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_cheng", false);
                    break;

                case M_ItemColor.Color_R:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_hong", false);
                    break;

                case M_ItemColor.Color_V:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_zi", false);
                    break;

                case M_ItemColor.Color_Y:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_huang", false);
                    break;
                case M_ItemColor.Color_Bless:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_hong", false);
                    break;
                default:
                    CreateEffect.GetComponent<MultyExPlosionEffect>().setAnimation("duoxiao_RC_huang", false);
                    break;
            }
            if (isFiveItem)
            {
                // Dragon-coloured items keep their own object even in a five-match; all other
                // colours are replaced by a freshly created five-item.
                if (m_item.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon1
                    && m_item.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon2
                        && m_item.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon3
                    )
                {
                    Destroy(m_item);
                    m_item = m_gamePlay.CreateFiveItem(m_pos);
                    m_item.transform.localScale = Vector2.one * 1.0f;
                }
            } else if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CrossMarch)
            {
                Destroy(m_item);
                m_item = m_gamePlay.CreateCrossItem(m_pos, m_color);
                m_item.transform.localScale = Vector2.one * 1.0f;
            }

            // The transform is re-read because m_item may now be a new object; DOKill then stops
            // any tweens still running on it before the new ones start.
            m_ItemTransform = m_item.transform;
            if (CreateEffect != null && m_ItemTransform != null) {
                PoolMaster.GetInstance().SetFollowTarget(CreateEffect.transform, m_ItemTransform, false);
            }
            m_ItemTransform.DOKill();
            m_ItemTransform.DORotate(Vector3.zero, 0.2f);
            m_ItemTransform.DOScale(1.5f, 0.2f).SetEase(Curve_Converge_NewItem_Scale_1);

            // Z of -100 keeps the merged item in front while it pops up to 1.47 times the earlier
            // lift height.
            m_ItemTransform.DOMove(new Vector3(m_position.x, m_position.y, -100) + Vector3.up * (float)Y0 * 1.47f, 0.2f).SetEase(Curve_Converge_NewItem_Scale_1);

            // The y-1 bound is tested first so the row below is only indexed when it exists; a
            // drop happens only if that cell is empty and its floor allows movement.
            if (m_pos.y - 1 >= 0 && ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y - 1)] == null && FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y - 1)].CanMove)
            {
                int i = Mathf.RoundToInt(m_pos.x);
                int j = Mathf.RoundToInt(m_pos.y);
                Vector3[] m_path = m_gamePlay.GetMovePath2(i, j, false, false);

                m_gamePlay.explosionCount += 1;
                // The drop coroutine is handed the grid cell's object and the path, and the cell
                // is cleared at once so the shuffle and match logic no longer see an item there.
                StartCoroutine(m_gamePlay.MultyItemDrop2(ItemPool[i, j], new Vector2(i, j), m_path, 0.2f, 0.2f));
                ItemPool[i, j] = null;
                m_gamePlay.explosionCount -= 1;
            }
            else
            {
                // No drop: after the pop-up the item bounces 10 units higher, settles back to its
                // cell at scale 1, then plays its landing punch, with a null check between stages.
                yield return new WaitForSeconds(0.2f);
                m_gamePlay.explosionCount -= 1;
                if (m_item != null)
                {
                    m_ItemTransform.DOMove(new Vector3(m_position.x, m_position.y + Y0 + 10, m_ItemTransform.position.z), time * 0.5f)
                        .SetEase(Ease.OutSine);
                    m_ItemTransform.DOScale(1.5f, time * 0.5f)
                        .SetEase(Ease.OutSine);

                    yield return new WaitForSeconds(time * 0.5f);
                    if (m_item != null)
                    {
                        m_ItemTransform.DOMove(new Vector3(m_position.x, m_position.y, m_ItemTransform.position.z), time * 0.4f)
                            .SetEase(Ease.InSine);
                        m_ItemTransform.DOScale(1.0f, time * 0.4f)
                            .SetEase(Ease.InSine);

                        yield return new WaitForSeconds(time * 0.6f);

                        if (m_item != null)
                        {
                            m_item.GetComponent<ItemManager>().PunchDropNew();

                            yield return new WaitForSeconds(0.43f);
                        }
                    }
                }
            }
        }
        if (m_item == null)
        {
            yield break;
        }
        M_GameState m_state = m_gamePlay.m_gameState;
        // isCheckedPlaying is cleared only when the board is idle or waiting with no pending
        // match: playing or waitToPlay; waitToCheck or checkAndChange with checkMatch(false)
        // false; or justWait with no queued whole-board match.
        if (m_state == M_GameState.playing || m_state == M_GameState.waitToPlay || (m_state == M_GameState.waitToCheck && !MarchManager.Instance.checkMatch(false)) || (m_state == M_GameState.checkAndChange && !MarchManager.Instance.checkMatch(false)) || (m_state == M_GameState.justWait && m_gamePlay.m_wholeMarch.Count < 1))
        {
            m_gamePlay.isCheckedPlaying = false;
        }

        yield return new WaitForSeconds(0.5f);

        if (m_item != null)
        {
            // Sorting layer comes from the row, local y / 160 + 4 rounded; a local y of -320 gives
            // layer 2.
            M_Functions.SetItemLayer(m_item, Mathf.RoundToInt(m_item.transform.localPosition.y / 160f + 4f));
        }
    }

    /// <summary>
    /// Animates one shuffled item from its old cell (x,y) to finalPosition. temp is the item's
    /// speed factor, and m_index is the shuffle attempt that started this coroutine.
    /// </summary>
    private IEnumerator moveForResetItem(GameObject m_item, int x, int y, float temp, float moveUpTime, float holdTime, float moveDownTime, Vector2 finalPosition, int m_index)
    {
        // Waiting to end of frame lets ResetAllItemsPosition finish all its retries, which run
        // without yielding. Coroutines from attempts that were superseded then see a newer
        // ResetIndex and do nothing.
        yield return new WaitForEndOfFrame();
        //如果第一次就成功了则直接使用第一次重置的
        if (m_index == ResetIndex)
        {
            Transform m_ItemTransform = m_item.transform;
            // temp2 spreads the gathered items randomly around the board centre, between 0.6 and
            // 1.4 times half their original offset.
            float temp2 = UnityEngine.Random.Range(0.6f, 1.4f);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.3f));

            //调整层级
            SpriteRenderer[] sprites = m_ItemTransform.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sprites)
            {
                // Order 102 lifts shuffling items above the rest of the board while they fly.
                s.sortingOrder = 102;
            }

            // Items first move halfway toward the centre; at cell x=8 with temp2=1 the local x is
            // 4*UnitScale/2 = 2*UnitScale.
            m_ItemTransform.DOLocalMove(new Vector3((x - 4) * UnitScale / 2.0f * temp2, (y - 4) * UnitScale / 2.0f * temp2, -50), moveUpTime * temp).SetEase(Ease.InQuad);
            m_ItemTransform.DOScale(1.5f, moveUpTime * temp).SetEase(Ease.InOutBack);

            yield return new WaitForSeconds(moveUpTime * 0.8f * temp);
            // Random shake of up to ±180 degrees (20*9) around z while the item hovers.
            m_ItemTransform.DOPunchRotation(new Vector3(0, 0, 20 * 9 * UnityEngine.Random.Range(-1.0f, 1.0f)),
                holdTime * 1.5f * temp, 10, 1.0f);

            yield return new WaitForSeconds(holdTime * 0.5f * temp);
            ItemPool[Mathf.RoundToInt(finalPosition.x), Mathf.RoundToInt(finalPosition.y)] = m_item;
            // Z of finalPosition.y - 9 matches the depth ItemEntrance gives a landed item in the
            // same row.
            m_ItemTransform.DOLocalMove(new Vector3((finalPosition.x - 4) * UnitScale,
                (finalPosition.y - 4) * UnitScale, finalPosition.y - 9f), moveUpTime * temp).SetEase(Ease.InOutQuint);
            m_ItemTransform.DOScale(1f, moveUpTime * temp).SetEase(Ease.InOutQuint);



            yield return new WaitForSeconds(moveDownTime * temp);
            // The item may have been destroyed during the move-down wait; its renderers are not
            // touched if so.
            if (m_ItemTransform == null)
            {
                yield break;
            }
            //调整层级
            foreach (SpriteRenderer s in m_ItemTransform.GetComponentsInChildren<SpriteRenderer>())
            {
                s.sortingOrder = 100;
            }

            m_ItemTransform.DOPunchRotation(new Vector3(10 * (M_Functions.RandomInt(2) - 1) * UnityEngine.Random.Range(1.6f, 2.4f), 10 * (M_Functions.RandomInt(2) - 1) * UnityEngine.Random.Range(1.6f, 2.4f), m_ItemTransform.eulerAngles.z),
            holdTime * temp / 2, 10, 1.0f);
        }
    }

    /// <summary>
    /// Shuffles every normal item on a movable floor into a random permutation of those same cells.
    /// It retries until MarchManager.findNextMove reports at least three items, and then animates
    /// only the final layout.
    /// </summary>
    public IEnumerator ResetAllItemsPosition()
    {
        yield return new WaitForSeconds(0.05f);

        // The two list pairs stay in step: during a pass, the list being drawn from holds exactly
        // unRestItems positions and unRestItems item records.
        ArrayList m_unUsedPos = new ArrayList();
        ArrayList m_unResetItemPairs = new ArrayList();

        int unRestItems = 0;
        ArrayList m_pair;
        for (int i = 0; i < 9; ++i)
        {
            for (int j = 0; j < 9; ++j)
            {
                if (ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && FloorPool[i, j].CanMove)
                {
                    m_unUsedPos.Add(new Vector2(i, j));
                    unRestItems++;

                    m_pair = new ArrayList();

                    // Each record is [item, old x, old y]; the cell is cleared so that collected
                    // cells are the only ones the shuffle writes.
                    m_pair.Add(ItemPool[i, j]);
                    ItemPool[i, j] = null;
                    m_pair.Add(i);
                    m_pair.Add(j);
                    m_unResetItemPairs.Add(m_pair);
                }
            }
        }

        float moveUpTime = 0.5f;
        float holdTime = 0.4f;
        float moveDownTime = 0.8f;

        // The pause before placing anything is the same length as the hover time used in the
        // animation.
        yield return new WaitForSeconds(holdTime);
        int orig_unRestItems = unRestItems;

        ResetIndex = 0;
        ArrayList m_usedPos = new ArrayList();
        ArrayList m_resetItemPairs = new ArrayList();
        bool isExchange = false;

        while (unRestItems > 0)
        {
            float temp = UnityEngine.Random.Range(0.9f, 1.1f);

            // Position and item are drawn independently at random. Both indices stay in range
            // because both source lists hold unRestItems entries.
            int index = M_Functions.RandomInt(unRestItems);
            int index2 = M_Functions.RandomInt(unRestItems);

            Vector2 finalPosition;


            // Retries alternate direction instead of refilling the lists: an even pass moves
            // entries from the unused lists to the used lists, and an odd pass moves them back.
            // Each pass still assigns every cell a random item.
            if (isExchange)
            {
                finalPosition = (Vector2)m_usedPos[index];
                m_unUsedPos.Add(finalPosition);
                m_usedPos.RemoveAt(index);
                m_pair = (ArrayList)m_resetItemPairs[index2];
                m_unResetItemPairs.Add(m_pair);
                m_resetItemPairs.RemoveAt(index2);
            }
            else
            {
                finalPosition = (Vector2)m_unUsedPos[index];
                m_usedPos.Add(finalPosition);
                m_unUsedPos.RemoveAt(index);
                m_pair = (ArrayList)m_unResetItemPairs[index2];
                m_resetItemPairs.Add(m_pair);
                m_unResetItemPairs.RemoveAt(index2);
            }

            // The grid is written right away so findNextMove can judge the new layout before any
            // animation has run.
            ItemPool[Mathf.RoundToInt(finalPosition.x), Mathf.RoundToInt(finalPosition.y)] = (GameObject)m_pair[0];
            StartCoroutine(moveForResetItem((GameObject)m_pair[0], (int)m_pair[1], (int)m_pair[2], temp, moveUpTime,
                holdTime, moveDownTime, finalPosition, ResetIndex));

            unRestItems--;

            if (unRestItems < 1)
            {
                // The check runs once per full pass, after the last item is placed.
                ArrayList m_match = MarchManager.Instance.findNextMove();
                //如果重置失败则继续重置
                if (m_match.Count < 3) {
                    // Attempts 0 to 10 are plain random shuffles, eleven in all; each failure
                    // flips the direction and starts the next attempt.
                    if (ResetIndex < 10) {
                        isExchange = !isExchange;
                        //重新进行重置
                        unRestItems = orig_unRestItems;
                        ResetIndex += 1;
                    } else if(ResetIndex == 10) {
                        isExchange = !isExchange;
                        ResetIndex += 1;
                        //第11次重试
                        int selectIndex = -1;
                        int colorIndex = 0;
                        ArrayList SelectItemPair = new ArrayList();
                        //将item分为六个类型
                        List<ArrayList> orderedItem = new List<ArrayList>() {new ArrayList(),new ArrayList() ,new ArrayList() ,new ArrayList(),new ArrayList(),new ArrayList()
                        };
                        for (int i = 0; i < m_resetItemPairs.Count; i++) {
                            try {
                                // Colours are grouped by m_Color minus one into six buckets. A
                                // colour outside that range throws, is logged, and its item is
                                // skipped. The first colour to reach three items wins.
                                colorIndex = (int)(((GameObject)((ArrayList)m_resetItemPairs[i])[0]).GetComponent<ItemManager>().m_Color) - 1;
                                orderedItem[colorIndex].Add((ArrayList)m_resetItemPairs[i]);
                                if (orderedItem[colorIndex].Count >= 3) {
                                    selectIndex = colorIndex + 1;
                                    SelectItemPair = orderedItem[colorIndex];
                                    break;
                                }
                            } catch(Exception ex) {
                                Debug.LogError(ex.ToString());
                            }
                        }

                        //如果选择的item不足三个则无法重置
                        if (SelectItemPair.Count < 3) {
                            // Fallback: every item returns to its original cell. Each shuffled
                            // cell was one of those original cells, so all of them are
                            // overwritten. Control then passes to the tool-use guide.
                            ResetPoses(m_resetItemPairs);
                            m_levelManager.toolUseGuide();
                            m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                            yield break;
                        }

                        if (selectIndex > 0) {
                            //选择一个色系，再选择一个位置
                            int tempX = 0;
                            int tempY = 0;
                            List<Vector2> canUsePos = new List<Vector2>();
                            Vector2 discardPos = M_Functions.Pos_Unavailable;
                            int tempIndex = 1;
                            // Scans placed cells for an origin with neighbouring placed cells:
                            // right, then left, then up, then down. Vertical hits are added to the
                            // horizontal ones already collected. Once a fourth cell is found, one
                            // cell is marked to be dropped.
                            for (int i = 0; i < 9; i++) {
                                for (int j = 0; j < 9; j++) {
                                    if (m_usedPos.Contains(new Vector2(i, j))) {
                                        canUsePos.Clear();
                                        canUsePos.Add(new Vector2(i, j));
                                        tempIndex = 1;
                                        tempX = i;
                                        tempY = j;
                                        //向右找
                                        while (m_usedPos.Contains(new Vector2(++tempX, tempY))) {
                                            canUsePos.Add(new Vector2(tempX, tempY));
                                            if (canUsePos.Count > 3) {
                                                // Four cells in a row, such as x, x+1, x+2, x+3: one
                                                // of the two middle cells is dropped, which leaves a
                                                // one-cell gap inside the run.
                                                discardPos = canUsePos[1 + M_Functions.RandomInt(2)];
                                                break;
                                            }
                                        }
                                        if (canUsePos.Count > 3) {
                                            break;
                                        }
                                        //再找左边的
                                        tempX = i;
                                        while (m_usedPos.Contains(new Vector2(--tempX, tempY))) {
                                            canUsePos.Add(new Vector2(tempX, tempY));
                                        }
                                        //向上找
                                        tempX = i;
                                        tempIndex = canUsePos.Count;
                                        while (m_usedPos.Contains(new Vector2(tempX, ++tempY))) {
                                            canUsePos.Add(new Vector2(tempX, tempY));
                                            if (canUsePos.Count > 3) {
                                                // If the run already had horizontal cells besides
                                                // the origin, the origin is dropped; otherwise one
                                                // of the inner cells is.
                                                if (tempIndex > 1) {
                                                    discardPos = canUsePos[0];
                                                } else {
                                                    discardPos = canUsePos[1 + M_Functions.RandomInt(2)];
                                                }
                                                
                                                break;
                                            }
                                        }
                                        if (canUsePos.Count > 3) {
                                            break;
                                        }
                                        //再向下找
                                        tempY = j;
                                        while (m_usedPos.Contains(new Vector2(tempX, --tempY))) {
                                            canUsePos.Add(new Vector2(tempX, tempY));
                                            if (canUsePos.Count > 3) {
                                                discardPos = canUsePos[0];
                                                break;
                                            }
                                        }
                                        if (canUsePos.Count > 3) {
                                            break;
                                        }
                                    }
                                }
                                if (canUsePos.Count > 3) {
                                    break;
                                }
                            }

                            if (canUsePos.Count < 3) {
                                ResetPoses(m_resetItemPairs);
                                m_levelManager.toolUseGuide();
                                m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
                                yield break;
                            }

                            // With exactly three cells nothing is dropped. With more than three,
                            // the marked cell is removed and the first three remaining cells are
                            // used.
                            if (canUsePos.Count > 3) {
                                canUsePos.Remove(discardPos);
                            }


                            // The three chosen records and cells move back to the unused lists and
                            // get their own animations under the new ResetIndex, so attempt 10's
                            // coroutines stay idle.
                            for (int i = 0; i < 3; i++) {
                                temp = UnityEngine.Random.Range(0.9f, 1.1f);
                                finalPosition = canUsePos[i];
                                m_unUsedPos.Add(finalPosition);
                                m_usedPos.Remove(finalPosition);
                                m_pair = (ArrayList)SelectItemPair[i];
                                m_unResetItemPairs.Add(m_pair);
                                m_resetItemPairs.Remove(m_pair);
                                ItemPool[Mathf.RoundToInt(finalPosition.x), Mathf.RoundToInt(finalPosition.y)] = (GameObject)m_pair[0];
                                StartCoroutine(moveForResetItem((GameObject)m_pair[0], (int)m_pair[1], (int)m_pair[2], temp, moveUpTime,
                                    holdTime, moveDownTime, finalPosition, ResetIndex));
                            }
                            // The remaining cells and records are reshuffled in the opposite
                            // direction; that pass also uses the new ResetIndex. If it still finds
                            // no move, the else branch ends the loop, because ResetIndex is now
                            // 11.
                            unRestItems = m_usedPos.Count;
                        }
                    } else
                        break;
                }
            }
        }

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ResetMap);
        // The wait covers the longest item animation minus an overlap: (0.5 + 0.6 + 0.8) * 1.1 -
        // 0.8 = 1.29 s.
        float wholeTime = ((moveUpTime + holdTime * 1.5f + moveDownTime) * 1.1f - 0.8f);
        yield return new WaitForSeconds(wholeTime);
        m_gamePlay.m_gameState = M_GameState.waitToCreateNew;

        m_gamePlay.waitTime = 0;
    }

    /// <summary>
    /// Puts each record's item back at its recorded original cell.
    /// </summary>
    private void ResetPoses(ArrayList m_pairs) {
        ArrayList restitemPair;
        for (int i = 0, len = m_pairs.Count; i < len; i++) {
            restitemPair = (ArrayList)m_pairs[i];
            ItemPool[(int)restitemPair[1], (int)restitemPair[2]] = (GameObject)restitemPair[0];
        }
    }

    /// <summary>
    /// Bounces two items toward each other and back after a swap that produced no match. The board
    /// is locked in justWait for about 0.2 s and then reopened for play.
    /// </summary>
    public IEnumerator swapFailed(GameObject item1, GameObject item2)
    {

        m_gamePlay.m_gameState = M_GameState.justWait;
        m_gamePlay.m_SortExchange.Clear();
        Vector3 Pos1 = item1.transform.position;
        Vector3 Pos2 = item2.transform.position;
        int temp = 40;
        float m_scale = 1.25f;

        // When item1 sits more than 50 units above item2 the extra lift is 30; when it sits more
        // than 50 below, there is none; in both vertical cases item1 grows slightly more.
        if (Pos1.y - Pos2.y > 50f)
        {
            temp = 30;
            m_scale = 1.3f;
        }
        else if (Pos2.y - Pos1.y > 50f)
        {
            temp = 0;
            m_scale = 1.3f;
        }
        float time = 0.1f;
        // item1 covers most of the gap and rises: for x positions 0 and 100 it reaches x=60, while
        // item2 moves to x=25. Its z is reduced by 10 here and restored to Pos1.z on the way back.
        item1.transform.DOMove(new Vector3((Pos1.x * 2.0f + Pos2.x * 3.0f) / 5.0f, (Pos1.y + Pos2.y * 3.0f) / 4.0f + temp, item1.transform.position.z - 10), time).SetEase(Ease.OutSine);
        item1.transform.DOScale(m_scale, time).SetEase(Ease.OutSine);
        item2.transform.DOMove(new Vector3((Pos1.x * 3.0f + Pos2.x) / 4.0f, (Pos1.y * 3.0f + Pos2.y) / 4.0f, item2.transform.position.z), time).SetEase(Ease.OutSine);
        ShineItem(item1, 0.65f, time, Curve_Shine_ItemSwap);

        yield return new WaitForSeconds(time);

        item1.transform.DOMove(new Vector3(Pos1.x, Pos1.y, Pos1.z), time).SetEase(Ease.InSine);
        item1.transform.DOScale(1.0f, time).SetEase(Ease.InSine);
        item2.transform.DOMove(new Vector3(Pos2.x, Pos2.y, item2.transform.position.z), time).SetEase(Ease.InSine);

        yield return new WaitForSeconds(time);

        m_gamePlay.isSwapItem = false;
        m_gamePlay.m_gameState = M_GameState.waitToPlay;
    }

    public void entrance(GameObject m_item, Vector2 m_pos,float time = 0f, bool isPreItem = false)
    {
        StartCoroutine(ItemEntrance(m_item, m_pos,time, isPreItem));
    }

    /// <summary>
    /// Drops a newly spawned item onto its cell at m_pos after an optional delay. It hops up,
    /// lands, and plays its punch.
    /// </summary>
    private IEnumerator ItemEntrance(GameObject m_item, Vector2 m_pos, float time0, bool isPreItem)
    {
        if (time0 > 0) {
            yield return new WaitForSeconds(time0);
        }
        // The item can be destroyed during the delay, and activating it then would fail.
        if (m_item == null)
        {
            yield break;
        }
        m_item.SetActive(true);

        float time = 0.3f;
        float m_Scale = 1f;
        if (isPreItem) {
            m_Scale = 1.2f;
        }
        // Local-space position with no game offset, because the moves below are DOLocalMove.
        Vector2 m_position = new Vector2(Mathf.RoundToInt(m_pos.x) - 4, Mathf.RoundToInt(m_pos.y) - 4) * UnitScale;

        //调整层级
        MeshRenderer[] m_meshes = m_item.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0, len = m_meshes.Length; i < len; i++)
        {
            m_meshes[i].sortingOrder = 101;
        }
        SpriteRenderer[] m_sprites = m_item.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0, len = m_sprites.Length; i < len; i++)
        {
            m_sprites[i].sortingOrder = 101;
        }

        //回调，将层级调整为默认层级
        Common_Expand.delayCall(this, () => {
            for (int i = 0, len = m_sprites.Length; i < len; i++)
            {
                m_sprites[i].sortingOrder = 100;
            }
            for (int i = 0, len = m_meshes.Length; i < len; i++)
            {
                m_meshes[i].sortingOrder = 100;
            }
        }, 0.5f);


        // The hop height scales with m_Scale: 80 units, or 96 for a pre-placed item.
        m_item.transform.DOLocalMove(new Vector3(m_position.x, m_position.y + 80f * m_Scale, -50), time * 0.5f).SetEase(Ease.OutSine);
        m_item.transform.DOScale(1.5f, time * 0.5f).SetEase(Ease.OutSine);

        yield return new WaitForSeconds(time * 0.5f);
        if (m_item != null)
        {
            m_item.transform.DOLocalMove(new Vector3(m_position.x, m_position.y, -9f + m_pos.y), time * 0.6f).SetEase(Ease.InSine);
            m_item.transform.DOScale(1.0f, time * 0.6f).SetEase(Ease.InSine);
            // Objects whose name begins with ItemMachine land without the punch.
            if (m_item.name.StartsWith("ItemMachine")) {
                yield break;
            }

            yield return new WaitForSeconds(time * 0.6f);

            if (m_item != null)
            {
                m_item.GetComponent<ItemManager>().Punch(0);
            }

            yield return new WaitForSeconds(time * 0.6f);
        }
    }

    /// <summary>
    /// Runs m_DragonCollect as a coroutine owned by this component, so it stops if this component's
    /// GameObject is disabled or destroyed.
    /// </summary>
    public void DragonCollect(GameObject m_item, float time)
    {
        StartCoroutine(m_DragonCollect(m_item, time));
    }

}
