/*
 * Animates items flying from the board to the level's collection slots, and runs the follow-up
 * effects: PC pieces landing on board cells, hen flights, hint shines and squeeze moves. Bottle
 * and color-bomb collection each find the first collection slot of their type. They spawn a pooled
 * flyer, send it along a three-point Catmull-Rom path to that slot, then credit the slot with
 * AddCollection and return the flyer to the pool. Special items fly themselves through a coroutine
 * that either credits a slot or, for PC items, queues five board targets in m_PCLists for TryDoPC,
 * which leads back to tryPC. While at most one step remains, flyers are kept in
 * M_GamePlay.Instance.flyItems until they arrive. Board cells map to world positions as (cell − 4)
 * × UnitScale plus GamePosOffset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using CommonCode;
using Ease = DG.Tweening.Ease;
using Random = System.Random;

public partial class MoveEffectManager : MonoBehaviour
{
    //瓶子收集效果
    public void BottleItemCollect(Vector2 pos)
    {
        Debug.Log("瓶子收集开始");
        // index is the 1-based slot number. Slots are checked in order 0, 1, 2 and the first match
        // wins; if none tracks Bottle_Item, index stays 0 and no effect plays.
        int index = 0;
        var endPos = m_levelManager.m_CollectionPos1;
        if (m_levelManager.m_Collections[0] == Collections.Bottle_Item)
        {
            index = 1;
        }
        else if (m_levelManager.m_Collections[1] == Collections.Bottle_Item)
        {
            index = 2;
            endPos = m_levelManager.m_CollectionPos2;
        }
        else if (m_levelManager.m_Collections[2] == Collections.Bottle_Item)
        {
            index = 3;
            endPos = m_levelManager.m_CollectionPos3;
        }

        if (index > 0)
        {
            // The flyer appears 0.6 units above the cleared cell.
            var FlyBottleItem = PoolMaster.GetInstance().SpawnItem(PoolType.FlyBottleItem,
                pos + Vector2.up * UnitScale * 0.6f, Quaternion.identity).gameObject;
            
            // Integer Random.Range excludes its upper bound, so the order falls between 250 and
            // 349 and overlapping flyers stack in random order.
            FlyBottleItem.GetComponent<SpriteRenderer>().sortingOrder =
                UnityEngine.Random.Range(250, 350);
            // From() makes the flyer grow from scale 0 to its pooled scale while it fades in from
            // alpha 0.
            FlyBottleItem.transform.DOScale(0, 0.5f).From().SetEase(Ease.OutQuint);
            MyDotweenAdd.FadeSpriteFrom(FlyBottleItem, 0, 0.5f, Ease.OutQuint);

            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start_BottleItem);

            // Near the last step the flyer is added to flyItems, and removed again on arrival. The
            // Contains check keeps the list free of duplicates.
            if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(FlyBottleItem))
            {
                M_GamePlay.Instance.flyItems.Add(FlyBottleItem);
            }
            
            // First leg: a 0.5 s rise of 1.5 to 1.7 units, with a random horizontal drift of −60
            // to 59 world units.
            FlyBottleItem.transform.DOMove(
                    new Vector2(pos.x + UnityEngine.Random.Range(-60, 60),
                        pos.y + UnityEngine.Random.Range(1.5f, 1.7f) * UnitScale), 0.5f)
                .SetEase(Ease.OutQuint)
                .OnComplete(() =>
                {
                    // timer serves only as a dummy target, so a value tween can act as an arrival
                    // clock.
                    float timer = 0;
                    //延迟后飞向瓶子
                    Common_Expand.delayCall(this, () =>
                    {
                        // The row term is localPosition.y / 160 + 4, divided by 9. Example: y = 0
                        // gives 4/9, so 0.6 + 0.4 × 5/9 = 0.822, and ×1.2 gives 0.987 s. y = 800
                        // gives 1, so 0.6 × 1.2 = 0.72 s; higher flyers arrive sooner.
                        float FlyTime = 0.6f +
                                        0.4f * (1 - ((FlyBottleItem.transform.localPosition.y / 160 + 4) / 9));
                        FlyTime *= 1.2f;
                        Vector3[] path = new Vector3[3];
                        path[0] = FlyBottleItem.transform.position;
                        // The path end is read again from the slot position by index, so it uses
                        // the slot's position at the moment of launch.
                        if (index == 1)
                        {
                            path[2] = m_levelManager.m_CollectionPos1;
                        }
                        else if (index == 2)
                        {
                            path[2] = m_levelManager.m_CollectionPos2;
                        }
                        else if (index == 3)
                        {
                            path[2] = m_levelManager.m_CollectionPos3;
                        }

                        // 2n − 1 turns a 0/1 pick into −1 or +1, the side the flyer wobbles to.
                        int towards = M_Functions.RandomInt(2) * 2 - 1;
                        // The middle point's x is a weighted mean with start weight heightRate, so
                        // distant targets keep the bend near the start. Example: start (0,0) and
                        // end (300,800) give heightRate 6 and x = 300/7 ≈ 43. Its y sits 1.2 units
                        // below the start, so the flyer dips before rising.
                        float heightRate = (path[2].y - path[0].y) / 160 + 1;
                        path[1] = new Vector2((path[0].x * heightRate + path[2].x) / (1 + heightRate),
                            path[0].y - 1.2f * UnitScale);;
                        // The ease curve comes from the row of the original cell: row 8 uses curve
                        // 0 and row 0 uses curve 8. Clamping to 0..8 means m_CocllectCurves needs
                        // nine entries.
                        int height = 8 - Mathf.RoundToInt(pos.y / UnitScale + 4);
                        height = Mathf.Max(height, 0);
                        height = Mathf.Min(height, 8);
                        FlyBottleItem.transform.DOPath(path, FlyTime, PathType.CatmullRom,
                                PathMode.Full3D, 10)
                            .SetEase(m_CocllectCurves[height]);
                        // The scale tween runs 1.2 × FlyTime, so it ends after the flyer has
                        // already been credited and despawned.
                        FlyBottleItem.transform.DOScale(1.3f, FlyTime * 1.2f).SetEase(Curve_CollectScale);
                        // The punch angle is RandomInt(56) + 10 degrees, signed by towards, with
                        // one vibration over the flight.
                        FlyBottleItem.transform
                            .DOPunchRotation(
                                new Vector3(0f, 0f, ((M_Functions.RandomInt(56) + 10) * towards)),
                                FlyTime, 1, 1f);
                        timer = 0;
                        // This tween finishes with the path and acts as the arrival callback. The
                        // null check uses Unity's overloaded equality, so a destroyed flyer is not
                        // credited twice.
                        DOTween.To(() => timer, x => timer = x, 1, FlyTime).OnComplete(() =>
                        {
                            if (FlyBottleItem != null)
                            {
                                m_levelManager.AddCollection(index, 1);
                                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                                PoolMaster.GetInstance().DespawnItem(FlyBottleItem.transform);
                                if (M_GamePlay.Instance.flyItems.Contains(FlyBottleItem))
                                {
                                    M_GamePlay.Instance.flyItems.Remove(FlyBottleItem);
                                }
                            }
                        });
                    }, UnityEngine.Random.Range(0f, 0.1f));
                });
        }
    }
    
    //彩色炸弹收集效果
    public void ColorBombCollect(Vector2 pos)
    {
        int gridX = Mathf.RoundToInt(pos.x / UnitScale + 4);
        int gridY = Mathf.RoundToInt(pos.y / UnitScale + 4);
        // The slot search is the same as in BottleItemCollect.
        int index = 0;
        Vector2 endPos = m_levelManager.m_CollectionPos1;
        if (m_levelManager.m_Collections[0] == Collections.ColorBomb)
        {
            index = 1;
        }
        else if (m_levelManager.m_Collections[1] == Collections.ColorBomb)
        {
            index = 2;
            endPos = m_levelManager.m_CollectionPos2;
        }
        else if (m_levelManager.m_Collections[2] == Collections.ColorBomb)
        {
            index = 3;
            endPos = m_levelManager.m_CollectionPos3;
        }

        if (index > 0)
        {
            // The flyer is taken from the FlyDonut pool and placed exactly on the cleared cell,
            // with no lift and no first leg.
            var FlyColorBomb = PoolMaster.GetInstance().SpawnItem(PoolType.FlyDonut, pos, Quaternion.identity)
                .gameObject;
           // It grows from half its pooled scale; unlike the bottle, it has no fade or start
           // sound.
           FlyColorBomb.transform.DOScale(0.5f, 0.5f).From();
            FlyColorBomb.GetComponent<SpriteRenderer>().sortingOrder =
                UnityEngine.Random.Range(250, 350);

            if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(FlyColorBomb))
            {
                M_GamePlay.Instance.flyItems.Add(FlyColorBomb);
            }
            
            float timer = 0;
            // A value tween of 0 to 0.1 s gives the random start delay here, in place of
            // delayCall.
            DOTween.To(() => timer, x => timer = x, 1, UnityEngine.Random.Range(0f, 0.1f)).OnComplete(() =>
            {
                ///开始飞行
                float FlyTime = 0.6f + 0.4f * (1 - ((FlyColorBomb.transform.localPosition.y / 160 + 4) / 9));
                // This uses the same row-based duration as the bottle flight, taken from where the
                // bomb sits after the delay.
                FlyTime *= 1.2f;
                Vector3[] path = new Vector3[3];
                path[0] = FlyColorBomb.transform.position;
                if (index == 1)
                {
                    path[2] = m_levelManager.m_CollectionPos1;
                }
                else if (index == 2)
                {
                    path[2] = m_levelManager.m_CollectionPos2;
                }
                else if (index == 3)
                {
                    path[2] = m_levelManager.m_CollectionPos3;
                }

                int towards = M_Functions.RandomInt(2) * 2 - 1;
                float heightRate = (path[2].y - path[0].y) / 160 + 1;
                // The dip below the start is a fixed 160 world units here, rather than 1.2 ×
                // UnitScale.
                path[1] = new Vector2((path[0].x * heightRate + path[2].x) / (1 + heightRate), path[0].y - 160);
                int height = 8 - Mathf.RoundToInt(pos.y / UnitScale + 4);
                height = Mathf.Max(height, 0);
                height = Mathf.Min(height, 8);
                FlyColorBomb.transform.DOPath(path, FlyTime, PathType.CatmullRom,
                        PathMode.Full3D, 10)
                    .SetEase(m_CocllectCurves[height]);
                FlyColorBomb.transform.DOScale(1.3f, FlyTime * 1.2f).SetEase(Curve_CollectScale);
                FlyColorBomb.transform
                    .DOPunchRotation(
                        new Vector3(0f, 0f, ((M_Functions.RandomInt(56) + 10) * towards)),
                        FlyTime, 1, 1f);

                timer = 0;
                // On arrival the bomb credits its slot with 1, then goes back to the pool and
                // leaves flyItems.
                DOTween.To(() => timer, x => timer = x, 1, FlyTime).OnComplete(() =>
                {
                    if (FlyColorBomb != null)
                    {
                        m_levelManager.AddCollection(index, 1);
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                        PoolMaster.GetInstance().DespawnItem(FlyColorBomb.transform);
                        if (M_GamePlay.Instance.flyItems.Contains(FlyColorBomb))
                        {
                            M_GamePlay.Instance.flyItems.Remove(FlyColorBomb);
                        }
                    }
                });
            });
        }
    }

    //颗粒和多功能瓶收集效果----------------
    public void SpecialCollect(GameObject m_item, float time = 0f)
    {
        //保证不会再被选中
        if (m_levelManager.getSteps() <= 1)
        {
            // The flag is set before the coroutine starts, so it applies from this frame, before
            // any delay.
            m_item.GetComponent<ItemManager>().waitFlying(true);
        }

        // The coroutine runs on this MonoBehaviour, so it stops if this component is disabled or
        // destroyed.
        StartCoroutine(m_SpecialCollect(m_item, time));
    }

    private IEnumerator m_SpecialCollect(GameObject m_item, float time)
    {
        Transform m_ItemTransform = m_item.transform;
        // The start sound plays at once; the flight waits for time.
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);

        // The name prefix picks the task counter and voice line, and any other name counts as a
        // generic special item.
        if (m_item.name.StartsWith("CookieDog"))
        {
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_CookieDog);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Collect_CookieDog);
        }
        else if (m_item.name.StartsWith("CookieClown"))
        {
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_CookieClown);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Collect_CookieClown);
        }
        else
        {
            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Specail);
            Glb<SndMgr>.Inst.playSnd(
                Vals.Inst._sndList._Voice_CollectJungle.loaded);
        }

        //计算下次关卡内颗粒或PC的数量
        bool isPC = false;
        // m_Color at or below 100 marks an ordinary special item. Above 100 marks a PC, whose
        // board colour is later m_Color − 100. The matching in-level counter is decremented before
        // any waiting.
        if ((int) m_item.GetComponent<ItemManager>().m_Color <= 100) //颗粒
        {
            m_levelManager.m_specailItemInGame--;
        }
        else //PC
        {
            m_levelManager.m_MagicBottleInGame--;
            isPC = true;
        }

        int index = 1;
        // The start point is read after the wait, so the path begins wherever the item is by then.
        yield return new WaitForSeconds(time);
        Vector3[] m_coclectPaths = new Vector3[3];
        m_coclectPaths[0] = m_item.transform.position;

        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        // Pos2 items go to slot 2 and Pos1 items to slot 1. All others refresh the collect
        // positions and fly to m_HeroCollectPos, while index stays 1.
        if (m_item.GetComponent<ItemManager>().m_Color ==
            M_ItemColor.Color_specail_Pos2) //右方瓶子需在移动结束后，判断位置；
        {
            m_finalPos = m_levelManager.m_CollectionPos2;
            index = 2;
        }
        else if (m_item.GetComponent<ItemManager>().m_Color ==
                 M_ItemColor.Color_specail_Pos1)
        {
            m_finalPos = m_levelManager.m_CollectionPos1;
        }
        else //否则去最后一个道具的位置（UI处会根据其他2个的位置来出现）
        {
            m_levelManager.UpdateCollectPos();
            m_finalPos = m_levelManager.m_HeroCollectPos;
        }

        m_coclectPaths[2] = m_finalPos;

        // This is the same weighted middle point as the flyers, with a 160-unit dip.
        float heightRate = (m_coclectPaths[2].y - m_coclectPaths[0].y) / 160 + 1;
        m_coclectPaths[1] = new Vector2((m_coclectPaths[0].x * heightRate + m_coclectPaths[2].x) / (1 + heightRate),
            m_coclectPaths[0].y - 160);
        // The duration uses world y with no 1.2 factor. Example: y = 0 gives 0.822 s.
        float flyTime = 0.6f + 0.4f * (1 - ((m_coclectPaths[0].y / 160 + 4) / 9));
        // CookieDog draws through the Item/Dog mesh and others through Item. The order is 250 plus
        // RandomInt(20), which keeps it above the board.
        if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog)
        {
            m_ItemTransform.Find("Item")
                .Find("Dog")
                .GetComponent<MeshRenderer>().sortingOrder = 250 + M_Functions.RandomInt(20);
        }
        else
        {
            m_ItemTransform.Find("Item")
                .GetComponent<MeshRenderer>().sortingOrder = 250 + M_Functions.RandomInt(20);
        }

        int towards = M_Functions.RandomInt(2) * 2 - 1;
        m_ItemTransform.DOPunchRotation(new Vector3(0f, 0f, ((M_Functions.RandomInt(56) + 10) * towards)),
            flyTime, 1, 1f);
        // The row is taken from the world start y and clamped to the nine curves.
        int height = 8 - UnityEngine.Mathf.RoundToInt(m_coclectPaths[0].y / 160 + 4);
        height = Mathf.Max(height, 0);
        height = Mathf.Min(height, 8);

        m_ItemTransform
            .DOPath(m_coclectPaths, flyTime, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(m_CocllectCurves[height]);
        // The scale duration is time × 1.2, the start delay, not flyTime. With the default time of
        // 0, the item snaps to 1.5.
        m_ItemTransform.DOScale(1.5f, time * 1.2f).SetEase(Curve_CollectScale);
        // The burst spawns at the start point, turned 90°, and plays the "BG" animation.
        GameObject deadEffect = PoolMaster.GetInstance()
            .SpawnItem(PoolType.MultyExplosionEffect, m_ItemTransform.position,
                Quaternion.Euler(0f, 0f, 90f)).gameObject;
        deadEffect.GetComponent<MultyExPlosionEffect>().setAnimation("BG");
        // The two half waits add up to flyTime, so crediting lines up with arrival.
        yield return new WaitForSeconds(flyTime * 0.5f);
        yield return new WaitForSeconds(flyTime * 0.5f);
        if (!isPC)
        {
            // Ordinary items credit their slot with their m_Power rather than 1.
            m_levelManager.AddCollection(index, m_item.GetComponent<ItemManager>().m_Power);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
        }
        else
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectPCItem);
            // The cast back to M_ItemColor after subtracting 100 gives the colour the PC targets.
            M_ItemColor color_get = (M_ItemColor) m_item.GetComponent<ItemManager>().m_Color - 100;
            ArrayList m_rewardList = new ArrayList();
            int num = 5;
            for (int i = 0; i < num; i++)
            {
                // Each of the five searches receives the positions already picked, and every
                // result is appended even if it repeats.
                Vector2 thispos = MarchManager.Instance.FindColorTarget(color_get, m_rewardList, true);
                m_rewardList.Add(thispos);
            }

            // Each queued entry is an ArrayList of [target position list, colour as int]. TryDoPC
            // runs only while playing; otherwise the entry waits in m_PCLists.
            ArrayList m_PC = new ArrayList();
            m_PC.Add(m_rewardList);
            m_PC.Add((int) color_get);
            m_levelManager.m_PCLists.Add(m_PC);
            if (m_gamePlay.m_gameState == M_GameState.playing)
            {
                m_levelManager.TryDoPC();
            }
        }

        // The item is destroyed outright rather than despawned to a pool.
        Destroy(m_item);
    }

    //尝试消除PC       
    public void tryPC(ArrayList m_Poses, int color)
    {
        // With no launch point, the pieces start one unit above world origin.
        tryPC(m_Poses, color, Vector2.zero);
    }

    public void tryPC(ArrayList m_Poses, int color, Vector2 PCPositon)
    {
        ArrayList m_PCItems = new ArrayList();
        float time = 0.5f;
        for (int i = 0; i < m_Poses.Count; i++)
        {
            // Each entry is a board cell (x, y) stored as a Vector2.
            Vector2 m_pos = (Vector2) m_Poses[i];
            m_levelManager.UpdateCollectPos();
            // The prefab comes from m_Items[color − 1], so color is 1-based.
            var m_item = Instantiate(m_levelManager.m_Items[color - 1],
                (Vector3) PCPositon,
                Quaternion.identity);
            // While in flight, pieces are 1.5× larger, parented to the play area and drawn at
            // order 200.
            m_item.transform.localScale *= 1.5f;
            m_item.transform.parent = m_gamePlay.transform;
            m_item.transform.Find("Item").GetComponent<SpriteRenderer>().sortingOrder = 200;
            m_PCItems.Add(m_item);
            Vector3[] m_coclectPaths = new Vector3[3];
            m_item.transform.position += Vector3.up * UnitScale;
            m_coclectPaths[0] = m_item.transform.position;
            // Cell to world: (cell − 4) × UnitScale + GamePosOffset. Cell (4,4) lands on the
            // offset itself.
            m_coclectPaths[2] = (m_pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset;
            // The bend point sits 70% of the way to the target, raised 400 units, which makes a
            // high arc.
            m_coclectPaths[1] = m_coclectPaths[0] * 0.3f + m_coclectPaths[2] * 0.7f + new Vector3(0, 400, 0);
            // Example: 1000 units of travel gives 0.2 × 2 + 0.1 = 0.5 s. Each piece's time depends
            // on its own distance.
            time = 0.2f * ((m_coclectPaths[2] - m_coclectPaths[0]).magnitude / 500) + 0.1f;
            m_item.transform.DOPath(m_coclectPaths, time, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine)
                .OnComplete(() =>
                {
                    // On landing, the cell's old occupant is removed and the piece takes its
                    // place. It drops to order 100, gets depth z = −9 + row, and enters the grid
                    // through entrance.
                    removeItem(ItemPool[(int) m_pos.x, (int) m_pos.y], m_pos);
                    Vector3 m_itemPos = m_item.transform.localPosition;
                    m_item.transform.Find("Item").GetComponent<SpriteRenderer>().sortingOrder = 100;
                    m_itemPos.z = -9 + m_pos.y;
                    m_item.transform.localPosition = m_itemPos;
                    ItemPool[(int) m_pos.x, (int) m_pos.y] = m_item;
                    entrance(m_item, m_pos, 0, false);
                });
            // The spin and bounce use the same duration as this piece's flight.
            StartCoroutine(ScalePCItem(m_item, time));
        }
    }

    private IEnumerator ScalePCItem(GameObject m_item, float time)
    {
        Transform m_ItemTransform = m_item.transform;
        // It spins in from 90 to 179 degrees, in a random direction, to its resting angle.
        m_ItemTransform.DORotate(
            new Vector3(0, 0, (float) (UnityEngine.Random.Range(90, 180) * (UnityEngine.Random.Range(0, 2) * 2 - 1))),
            time).From();
        // It grows to 2 over 0.4 × time and waits 0.6 × time. It then shrinks to 1 over 0.4 ×
        // time, so it settles at exactly 1.0 × time.
        m_ItemTransform.DOScale(2, time * 0.4f);
        yield return new WaitForSeconds(time * 0.6f);
        m_ItemTransform.DOScale(1f, time * 0.4f);
    }

    public void HensBearEgg(StoneManager m_henManager)
    {
        // FindNormalTarget picks the cell that will receive the egg.
        var m_toPos = MarchManager.Instance.FindNormalTarget();
        if (m_toPos == M_Functions.Pos_Unavailable)
        {
            Debug.LogError("飞鸡没找到位置！");
            // With no target the hen still lands after 0.5 s, unless it has been destroyed by
            // then.
            Common_Expand.delayCall(this, () =>
            {
                if (m_henManager == null)
                {
                    return;
                }

                m_henManager.Land();
            }, 0.5f);
            return;
        }

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_HenLayEgg);
        // The egg cell is stored on the hen before the birth effect spawns at its position.
        m_henManager.SetEggBearPos(m_toPos);
        PoolMaster.GetInstance()
            .SpawnItem(PoolType.EggBorn, m_henManager.transform.position, Quaternion.identity);
    }
    

    /// <summary>
    /// //方块飞向道具
    /// </summary>
    /// <param name="m_stonemMnager"></param>
    /// <param name="m_targetPos"></param>
    public void HenFlyEffect(StoneManager m_stonemMnager, Vector2 m_targetPos)
    {
        GameObject m_HenGameObject = m_stonemMnager.gameObject;
        ItemManager m_HenItemManager = m_HenGameObject.GetComponent<ItemManager>();
        Vector3[] m_coclectPaths = new Vector3[3];
        m_coclectPaths[0] = m_HenGameObject.transform.position;
        // The depth rule z = −9 + row is the same one tryPC uses, so the hen sorts correctly in
        // its new row.
        m_coclectPaths[2] = (m_targetPos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset;
        m_coclectPaths[2].z = -9 + m_targetPos.y;
        float height = (m_coclectPaths[2] - m_coclectPaths[0]).magnitude;
        // The bend point sits 60% of the way along, raised by a quarter of the straight distance.
        m_coclectPaths[1] = m_coclectPaths[0] * 0.4f + m_coclectPaths[2] * 0.6f + new Vector3(0, height * 0.25f, 0);
        float time = 1f;
        m_HenGameObject.transform.DOPath(m_coclectPaths, time, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                // Land is called after the fixed 1 s flight.
                m_stonemMnager.Land();
            });
        m_HenGameObject.transform.DOScale(1.2f, time).SetEase(Curve_HenFly_Scale);
    }

    /// <summary>
    /// 方块命中目标
    /// </summary>
    /// <param name="m_stonemMnager"></param>
    public void HenLandDestroy(StoneManager m_stonemMnager)
    {
        GameObject m_henGameObject = m_stonemMnager.gameObject;

        // The cell is recovered from local position by inverting the cell-to-position mapping.
        int x = Mathf.RoundToInt(m_henGameObject.transform.localPosition.x / UnitScale + 4);
        int y = Mathf.RoundToInt(m_henGameObject.transform.localPosition.y / UnitScale + 4);
        GameObject m_targetItem = ItemPool[x, y];
        // The hen takes the grid slot and floor state first, even when the cell was empty.
        ItemPool[x, y] = m_henGameObject;
        FloorPool[x, y].setState_Upper(M_SquareState.Item_Hen );

        if (m_targetItem == null)
        {
            return;
        }
       

        ItemManager m_targetItemManager = m_targetItem.GetComponent<ItemManager>();
        m_targetItemManager.HenDestroy();
        // The target is destroyed 0.3 s after HenDestroy starts, but only if it still exists then.
        Common_Expand.delayCall(this, () =>
        {
            if (m_targetItem == null)
            {
                return;
            }
            int power = m_targetItemManager.m_Power - 1;
            
            Destroy(m_targetItem);

        }, 0.3f);
    }

    public void DropItemPunch(GameObject m_item, float time)
    {
        // The whole game slows to a tenth. DOTween uses scaled time by default, so these tweens
        // last ten times time in real seconds.
        Time.timeScale = 0.1f;
        m_item.transform.DOMove(m_item.transform.position + Vector3.up * 25, time)
            .SetEase(Curve_DropItemPunch_Move);
        // ChangeStartValue starts X at 0.89 and Y at 1.08, a squash before the curves drive toward
        // 2.
        m_item.transform.DOScaleX(2, time).ChangeStartValue(0.89f).SetEase(Curve_DropItemPunch_Scale_X);
        m_item.transform.DOScaleY(2, time).ChangeStartValue(1.08f).SetEase(Curve_DropItemPunch_Scale_Y);
    }

    public void hintMultyItem(GameObject m_item)
    {
        // A random length of 0.8 to 0.9 s keeps several hinted items from shining in step.
        float time = UnityEngine.Random.Range(0.8f, 0.9f);
        ShineItem(m_item, 0.75f, time, Curve_Shine_MultyItemLoop);
    }

    public void hintItemMove(GameObject m_item)
    {
        float m_time = 0.85f;
        // The tilt to 8° and the scale to 0.7 follow loop curves over the same 0.85 s as the
        // shine.
        m_item.transform.DORotate(new Vector3(0, 0, 8), m_time).SetEase(Curve_MultyItemLoop_Rotation);
        m_item.transform.DOScale(0.7f, m_time).SetEase(Curve_MultyItemLoop_Scale);
        ShineItem(m_item, 0.75f, m_time, Curve_Shine_MultyItemLoop);
    }

    public void HintMoveEnd(GameObject m_item)
    {
        float m_time = 0.2f;
        // UnityEngine.Object converts to bool, so a live item has its transform tweens completed
        // and then killed before the reset.
        m_item.transform.DOKill(m_item);
        m_item.transform.DORotate(new Vector3(0, 0, 0), m_time);
        m_item.transform.DOScale(1f, m_time);
        // Shining toward 0 fades the highlight out.
        ShineItem(m_item, 0f, m_time, Curve_Shine_MultyItemLoop);
    }

    public void ShineItem(GameObject m_item, float endValue, float duaring, AnimationCurve curve)
    {
        if (m_item.transform.Find("Item").GetComponent<SpriteRenderer>() != null)
        {
            // Running material tweens are killed without completing. _Bright is then eased to 0
            // over 0.1 s before the new shine starts, so shines never stack.
            m_item.transform.Find("Item").GetComponent<SpriteRenderer>().material.DOKill(false);
            m_item.transform.Find("Item").GetComponent<SpriteRenderer>().material.DOFloat(0, "_Bright", 0.1f)
                .OnComplete(() =>
                {
                    // The item may be destroyed during the 0.1 s reset.
                    if (m_item == null)
                    {
                        return;
                    }
                    m_item.transform.Find("Item").GetComponent<SpriteRenderer>().material
                        .DOFloat(endValue, "_Bright", duaring).SetEase(curve);
                });
        }
    }

    //全屏压缩移动
    public void CompressedMove(GameObject item, Vector3 endPos, bool isPortrait, float duration)
    {
        // The move is linear, so the eased squash curve alone sets the visual rhythm.
        item.transform.DOLocalMove(endPos, duration).SetEase(Ease.Linear);
        // Scale is reset to 1 first, so the curve squashes from a known size.
        item.transform.localScale = Vector2.one;
        if (isPortrait)
        {
            // Portrait squeezes height and landscape squeezes width, each toward 0.85.
            item.transform.DOScaleY(0.85f, duration).SetEase(Curve_CompressedMove_Scale);
        }
        else
        {
            item.transform.DOScaleX(0.85f, duration).SetEase(Curve_CompressedMove_Scale);
        }
    }
}
