/*
 * Animates collected pieces flying from the board to one of the three goal counters, then adds to
 * that counter. Each method first records task progress. It then scans the three entries of
 * m_Collections in order and turns the first match into a 1-based slot index, where 0 means no
 * match, and a target position. On a match it moves a flyer along a CatmullRom path, scales and
 * twists it, and when the flight ends it calls AddCollection, plays a sound and removes the flyer.
 * Flyers created while getSteps() returns 1 or less are kept in M_GamePlay.flyItems until they
 * land. The dragon coroutine moves the board item itself and destroys it, while the other methods
 * take flyers from PoolMaster and return them to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

/// <summary>
/// 用于下落类特效的实际产生，例如甜甜圈收集特效
/// </summary>
public partial class MoveEffectManager : MonoBehaviour
{
    /// <summary>
    /// 龙飞行
    /// </summary>
    IEnumerator m_DragonCollect(GameObject m_item, float time)
    {
        // Sorting order 200 draws the dragon mesh in front of renderers with lower orders while it
        // waits out the delay below.
        m_item.GetComponent<ItemManager>().waitFlying(true);
        m_item.transform.Find("Item").Find("Dragon").GetComponent<MeshRenderer>().sortingOrder = 200;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
        // Task progress, the start sound and the sorting change happen at once, and only the
        // flight waits for the caller's delay.
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Dragon, 1, false);
        // Only entries 1 and 2 are checked below, so any other goal layout credits slot 1 at
        // CollectionPos1 by default.
        int index = 1;
        yield return new WaitForSeconds(time);

        // Path has four points: start, two computed bends and the end.
        Vector3[] m_coclectPaths = new Vector3[4];
        m_coclectPaths[0] = m_item.transform.position;
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        if (LevelManager.Instance.m_Collections[1] == Collections.Item_Dragon || LevelManager.Instance.m_Collections[1] == Collections.BirdEgg)
        {
            index = 2;
            m_finalPos = LevelManager.Instance.m_CollectionPos2;
        }
        else if (LevelManager.Instance.m_Collections[2] == Collections.Item_Dragon || LevelManager.Instance.m_Collections[2] == Collections.BirdEgg)
        {
            index = 3;
            m_finalPos = LevelManager.Instance.m_CollectionPos3;
        }

        // The end point sits 1.1 units of UnitScale below the counter position.
        m_finalPos = new Vector2(m_finalPos.x, m_finalPos.y - m_gamePlay.UnitScale * 1.1f);
        m_coclectPaths[3] = m_finalPos;

        //求左右
        int towards = 1;
        // Items right of x = 0 bend left first. Items at or left of 0 take the geometric branch,
        // which always bends right first.
        if (m_item.transform.position.x > 0)
        {
            towards = -1;
        }
        if (towards == -1)
        {
            float tempX = Random.Range(-100, 100) * 0.6f;
            float tempY = Random.Range(-100, 100) * 0.4f;
            // First bend is 200 units left, plus a jitter of -60 to 59.4, because integer
            // Random.Range(-100, 100) stops at 99. Its y lies one seventh of the way from the
            // start toward CollectionPos1.y, whatever slot is the target: start y 0 and counter y
            // 700 give 100.
            m_coclectPaths[1] = new Vector2(m_coclectPaths[0].x + 200 * towards + tempX, (m_coclectPaths[0].y * 6 + m_levelManager.m_CollectionPos1.y) / 7.0f);
            // Second bend goes another 160 left, adding the same jitter again, at the height
            // halfway to CollectionPos1.y (350 in that example).
            m_coclectPaths[2] = new Vector2(m_coclectPaths[1].x + 160 * towards + tempX, (m_coclectPaths[0].y + m_levelManager.m_CollectionPos1.y) / 2.0f);
        }
        else
        {
            // One step of the straight line to the target, divided by 2 + √3 ≈ 3.732. Start (100,
            // 0) and end (-300, 746) give (-107.2, 199.9).
            Vector2 toFlyTargetDis = new Vector2((m_coclectPaths[3].x - m_coclectPaths[0].x) / (2 + Mathf.Sqrt(3)), (m_coclectPaths[3].y - m_coclectPaths[0].y) / (2 + Mathf.Sqrt(3)));
            // Atan of y/x gives degrees in (-90, 90) and ignores which way x points: the example
            // gives atan(-1.865) ≈ -61.8°, and dis ≈ 226.8.
            float angle = Mathf.Atan(toFlyTargetDis.y / toFlyTargetDis.x) / Mathf.PI * 180;
            float dis = toFlyTargetDis.magnitude;

            bool isInFlap = false;
            // Lines flatter than 55° flip the vertical offset downward. The example at -61.8°
            // keeps it upward.
            if (Mathf.Abs(angle) < 55)
            {
                isInFlap = true;
            }
            // Example: tempAngle = -116.8°. |sin| 0.893 × 226.8 × √2 ≈ 286.3, plus 50 gives 336.3
            // upward. |cos| 0.451 gives 144.6 sideways.
            float tempAngle = angle - 55;

            float verticalOffset = Mathf.Abs(Mathf.Sin(tempAngle / 180 * Mathf.PI)) * dis * Mathf.Sqrt(2);

            verticalOffset = isInFlap ? -verticalOffset : verticalOffset;
            verticalOffset = verticalOffset + 50f;
            // Abs keeps the sideways offset positive, so this branch always bends toward +x.
            float horizontalOffset = Mathf.Abs(Mathf.Cos(tempAngle / 180 * Mathf.PI)) * dis * Mathf.Sqrt(2);

            // Scaled by 0.4 to 0.5: at 0.45 the example's first bend is (100, 0) + (65.1, 151.3) =
            // (165.1, 151.3).
            m_coclectPaths[1] = m_coclectPaths[0] + new Vector3(horizontalOffset, verticalOffset) * Random.Range(0.4f, 0.5f);
            // Second bend advances one more target step, scaled by 0.9 to 1.1.
            m_coclectPaths[2] = m_coclectPaths[1] + (Vector3)toFlyTargetDis * Random.Range(0.9f, 1.1f);
        }

        float flyTime = 1.0f;
        // InQuad starts the flight slowly and speeds it up toward the counter.
        m_item.transform.DOPath(m_coclectPaths, flyTime, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InQuad);

        // Timeline: the item grows to 1.2 from 0.25 s, draws at order 300 from 0.4 s and shrinks
        // back from 0.7 s. The waits add up to exactly flyTime, so the credit lands when the path
        // ends.
        yield return new WaitForSeconds(flyTime * 0.25f);
        m_item.transform.DOScale(1.2f, flyTime * 0.35f).SetEase(Ease.InCirc);
        yield return new WaitForSeconds(flyTime * 0.15f);
        m_item.transform.Find("Item").Find("Dragon").GetComponent<MeshRenderer>().sortingOrder = 300;
        yield return new WaitForSeconds(flyTime * 0.3f);
        m_item.transform.DOScale(1.0f, flyTime * 0.3f);
        yield return new WaitForSeconds(flyTime * 0.3f);
        m_levelManager.AddCollection(index, 1);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
        // Destroyed rather than despawned, because it is the board's own item and not a pooled
        // flyer.
        Destroy(m_item);
    }
    //甜甜圈收集
    public void DonutCollect(Vector2 pos, M_ItemColor _ItemColor)
    {
        // Task progress is counted even when no goal slot matches and nothing flies.
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Donut, 1, false);

        int index = 0;
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        // && binds tighter than ||. A slot matches a Donut goal with the donut colour, or a
        // Stone_G goal with any colour whose enum value is at or above Color_Stone_G.
        if (m_levelManager.m_Collections[0] == Collections.Donut && _ItemColor == M_ItemColor.Color_Donut || m_levelManager.m_Collections[0] == Collections.Stone_G && (int)_ItemColor >= (int)M_ItemColor.Color_Stone_G)
        {
            index = 1;
        }
        else if (m_levelManager.m_Collections[1] == Collections.Donut && _ItemColor == M_ItemColor.Color_Donut || m_levelManager.m_Collections[1] == Collections.Stone_G && (int)_ItemColor >= (int)M_ItemColor.Color_Stone_G)
        {
            index = 2;
            m_finalPos = m_levelManager.m_CollectionPos2;
        }
        else if (m_levelManager.m_Collections[2] == Collections.Donut && _ItemColor == M_ItemColor.Color_Donut || m_levelManager.m_Collections[2] == Collections.Stone_G && (int)_ItemColor >= (int)M_ItemColor.Color_Stone_G)
        {
            index = 3;
            m_finalPos = m_levelManager.m_CollectionPos3;
        }

        if (index > 0)
        {
            // Board cell to world: cell (4, 4) lands on GamePosOffset, and cell (0, 0) sits 4
            // units of UnitScale down and left of it.
            GameObject FlyDonut = PoolMaster.GetInstance().SpawnItem(PoolType.FlyDonut, (Vector3)((pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset), Quaternion.identity).gameObject;
            FlyDonut.GetComponent<DonutFly>().SetDonutColor(_ItemColor);
            // The Contains check stops a reused pooled object from being listed twice.
            if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(FlyDonut))
            {
                M_GamePlay.Instance.flyItems.Add(FlyDonut);
            }
            float timer = 0;
            // A tween on a throwaway float acts as a timer: a random 0 to 0.1 s delay staggers
            // pieces collected together.
            DOTween.To(() => timer, (x) => timer = x, 1, Random.Range(0, 0.1f)).OnComplete(() =>
            {
                // Lower pieces fly longer. localPosition.y = -640 gives 0.6 + 0.4 × 1 = 1.0, then
                // ×1.2 = 1.2 s. y = 640 gives 0.6 + 0.4/9 ≈ 0.644, about 0.77 s.
                float time = 0.6f + 0.4f * (1f - ((FlyDonut.transform.localPosition.y / 160f + 4) / 9f));
                time *= 1.2f;
                //路径
                Vector3[] _pathPoints = new Vector3[3];
                _pathPoints[0] = FlyDonut.transform.position;
                _pathPoints[2] = m_finalPos;

                //求左右
                int towards = M_Functions.RandomInt(2) * 2 - 1;

                // The middle point dips 160 below the start. Its x leans toward the start by the
                // rise measured in 160-unit steps. Start (0, -400) and end (300, 800) give m_dis
                // 8.5 and a midpoint of (31.6, -560).
                float m_dis = (_pathPoints[2].y - _pathPoints[0].y) / 160f + 1;
                _pathPoints[1] = new Vector2((_pathPoints[0].x * m_dis + _pathPoints[2].x) / (1 + m_dis), _pathPoints[0].y - 160f);
                // pos.y is a board row here. Row 8 picks curve 0 and row 0 picks curve 8, and the
                // clamp keeps rows outside the board within 0 to 8.
                int ID = 8 - Mathf.RoundToInt(pos.y);
                ID = Mathf.Max(ID, 0);
                ID = Mathf.Min(ID, 8);
                FlyDonut.transform.DOPath(_pathPoints, time, PathType.CatmullRom, PathMode.Full3D).SetEase(m_CocllectCurves[ID]);

                //大小放缩
                FlyDonut.transform.DOScale(1.3f, time * 1.2f).SetEase(Curve_CollectScale);
                FlyDonut.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * towards), time, 1, 1);

                //图层
                timer = 0;
                // After 0.1 s the sorting order becomes a random 250 to 349, so overlapping flyers
                // interleave.
                DOTween.To(() => timer, (x) => timer = x, 1, 0.1f).OnComplete(() =>
                {
                    FlyDonut.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(250, 350);
                });

                //飞行结束
                timer = 0;
                // The chained delays 0.4 + 0.3 + 0.25 + 0.05 add up to the full flight time. The
                // null checks rely on Unity reporting destroyed objects as null.
                DOTween.To(() => timer, (x) => timer = x, 1, time * 0.4f).OnComplete(() =>
                {
                    timer = 0;
                    DOTween.To(() => timer, (x) => timer = x, 1, time * 0.3f).OnComplete(() =>
                    {
                        timer = 0;
                        DOTween.To(() => timer, (x) => timer = x, 1, time * 0.25f).OnComplete(() =>
                        {
                            if (FlyDonut != null)
                            {
                                timer = 0;
                                DOTween.To(() => timer, (x) => timer = x, 1, time * 0.05f).OnComplete(() =>
                                {
                                    if (FlyDonut != null)
                                    {
                                        m_levelManager.AddCollection(index, 1);
                                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                                        PoolMaster.GetInstance().DespawnItem(FlyDonut.transform);

                                        timer = 0;
                                        // A destroyed flyer skips this whole block, so it never
                                        // reaches AddCollection. Removal from flyItems waits 0.02
                                        // s and sets gameoverWaitTime to a quarter of the flight
                                        // time.
                                        DOTween.To(() => timer, (x) => timer = x, 1, 0.02f).OnComplete(() =>
                                        {
                                            if (M_GamePlay.Instance.flyItems.Contains(FlyDonut))
                                            {
                                                M_GamePlay.Instance.gameoverWaitTime = time * 0.25f;
                                                M_GamePlay.Instance.flyItems.Remove(FlyDonut);
                                            }
                                        });
                                    }

                                });
                            }
                        });
                    });
                });
            });
        }

    }
    //收集饼干
    public void CookieCollect(Vector2 pos)
    {
        // Same flow as DonutCollect, but with a single Cookie goal type and one flight-length
        // timer.
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Cookie, 1, false);
        int index = 0;
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        if (m_levelManager.m_Collections[0] == Collections.Cookie)
        {
            index = 1;
        }
        else if (m_levelManager.m_Collections[1] == Collections.Cookie)
        {
            index = 2;
            m_finalPos = m_levelManager.m_CollectionPos2;
        }
        else if (m_levelManager.m_Collections[2] == Collections.Cookie)
        {
            index = 3;
            m_finalPos = m_levelManager.m_CollectionPos3;
        }
        if (index > 0)
        {
            GameObject FlyCookie = PoolMaster.GetInstance().SpawnItem(PoolType.FlyCookie, (Vector3)((pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset), Quaternion.identity).gameObject;
            if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(FlyCookie))
            {
                M_GamePlay.Instance.flyItems.Add(FlyCookie);
            }

            float timer = 0;
            DOTween.To(() => timer, (x) => timer = x, 1, Random.Range(0, 0.1f)).OnComplete(() =>
            {

                float t = 0.6f + 0.4f * (1f - ((FlyCookie.transform.localPosition.y / 160f + 4) / 9f));
                t *= 1.2f;
                //路径
                Vector3[] _pathPoints = new Vector3[3];
                _pathPoints[0] = FlyCookie.transform.position;
                // The target is picked again from index inside the callback.
                if (index == 1)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos1;
                }
                else if (index == 2)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos2;
                }
                else if (index == 3)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos3;
                }

                //求左右
                int towards = M_Functions.RandomInt(2) * 2 - 1;

                float m_dis = (_pathPoints[2].y - _pathPoints[0].y) / 160f + 1;
                _pathPoints[1] = new Vector2((_pathPoints[0].x * m_dis + _pathPoints[2].x) / (1 + m_dis), _pathPoints[0].y - 160f);
                int ID = 8 - Mathf.RoundToInt(pos.y);
                ID = Mathf.Max(ID, 0);
                ID = Mathf.Min(ID, 8);
                FlyCookie.transform.DOPath(_pathPoints, t, PathType.CatmullRom, PathMode.Full3D).SetEase(m_CocllectCurves[ID]);

                //大小放缩
                FlyCookie.transform.DOScale(1.3f, t * 1.2f).SetEase(Curve_CollectScale);
                FlyCookie.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * towards), t, 1, 1);

                //图层
                timer = 0;
                DOTween.To(() => timer, (x) => timer = x, 1, 0.1f).OnComplete(() =>
                {
                    FlyCookie.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(250, 350);
                });

                //飞行结束
                timer = 0;
                // One timer of the full flight time replaces the donut's chained delays.
                DOTween.To(() => timer, (x) => timer = x, 1, t).OnComplete(() =>
                       {
                           if (FlyCookie != null)
                           {
                               m_levelManager.AddCollection(index, 1);
                               LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                               PoolMaster.GetInstance().DespawnItem(FlyCookie.transform);
                               if (M_GamePlay.Instance.flyItems.Contains(FlyCookie))
                               {
                                   M_GamePlay.Instance.flyItems.Remove(FlyCookie);
                               }
                           }

                       });
            });
        }

    }

    //收集珍珠
    public void PearlCollect(Vector2 pos, bool isGemBox = false)
    {
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_PearlShell, 1, false);
        int posX = Mathf.RoundToInt(pos.x / UnitScale + 4);
        int posY = Mathf.RoundToInt(pos.y / UnitScale + 4);
        int index = 0;
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        // isGemBox chooses between a GemBox goal and a PearlShell goal, so one call can match only
        // one of the two.
        if (m_levelManager.m_Collections[0] == Collections.PearlShell && !isGemBox || m_levelManager.m_Collections[0] == Collections.GemBox && isGemBox)
        {
            index = 1;
        }
        else if (m_levelManager.m_Collections[1] == Collections.PearlShell && !isGemBox || m_levelManager.m_Collections[1] == Collections.GemBox && isGemBox)
        {
            index = 2;
            m_finalPos = m_levelManager.m_CollectionPos2;
        }
        else if (m_levelManager.m_Collections[2] == Collections.PearlShell && !isGemBox || m_levelManager.m_Collections[2] == Collections.GemBox && isGemBox)
        {
            index = 3;
            m_finalPos = m_levelManager.m_CollectionPos3;
        }
        if (index > 0)
        {
            GameObject FlyPearl;
            if (isGemBox)
            {
                // pos is used as a world position here, with no board conversion. Gem flyers start
                // 90 units above it at 0.8 scale.
                FlyPearl = PoolMaster.GetInstance().SpawnItem(PoolType.FlyGem, (Vector3)(pos + Vector2.up * 90), Quaternion.identity).gameObject;
                FlyPearl.transform.localScale = Vector3.one * 0.8f;
            }
            else
            {
                FlyPearl = PoolMaster.GetInstance().SpawnItem(PoolType.FlyPearl, pos, Quaternion.identity).gameObject;
                // From() makes the pearl grow from 0.5 to its current scale over half a second.
                FlyPearl.transform.DOScale(0.5f, 0.5f).From();
            }

            // Sorting is set at spawn here, without the 0.1 s delay the donut and cookie get.
            FlyPearl.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(250, 350);
            if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(FlyPearl))
            {
                M_GamePlay.Instance.flyItems.Add(FlyPearl);
            }
            float timer = 0;
            DOTween.To(() => timer, (x) => timer = x, 1, Random.Range(0, 0.1f)).OnComplete(() =>
            {
                float t = 0.6f + 0.4f * (1f - ((FlyPearl.transform.localPosition.y / 160f + 4) / 9f));
                t *= 1.2f;
                //路径
                Vector3[] _pathPoints = new Vector3[3];
                _pathPoints[0] = FlyPearl.transform.position;
                if (index == 1)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos1;
                }
                else if (index == 2)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos2;
                }
                else if (index == 3)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos3;
                }

                //求左右
                int towards = M_Functions.RandomInt(2) * 2 - 1;

                float m_dis = (_pathPoints[2].y - _pathPoints[0].y) / 160f + 1;
                _pathPoints[1] = new Vector2((_pathPoints[0].x * m_dis + _pathPoints[2].x) / (1 + m_dis), _pathPoints[0].y - 160f);
                // Converts the world y back to a row before choosing the ease curve, unlike
                // DonutCollect, which receives a row.
                int ID = 8 - Mathf.RoundToInt(pos.y / UnitScale + 4);
                ID = Mathf.Max(ID, 0);
                ID = Mathf.Min(ID, 8);
                FlyPearl.transform.DOPath(_pathPoints, t, PathType.CatmullRom, PathMode.Full3D).SetEase(m_CocllectCurves[ID]);

                //大小放缩
                FlyPearl.transform.DOScale(1.3f, t * 1.2f).SetEase(Curve_CollectScale);
                FlyPearl.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * towards), t, 1, 1);

                timer = 0;
                timer = 0;
                DOTween.To(() => timer, (x) => timer = x, 1, t).OnComplete(() =>
                       {
                           if (FlyPearl != null)
                           {
                               m_levelManager.AddCollection(index, 1);
                               LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                               PoolMaster.GetInstance().DespawnItem(FlyPearl.transform);
                               if (M_GamePlay.Instance.flyItems.Contains(FlyPearl))
                               {
                                   M_GamePlay.Instance.flyItems.Remove(FlyPearl);
                               }
                           }
                       });
            });
        }
    }

    //收集马卡龙
    public bool MacaroonCollect(Vector2 pos, int colorID)
    {
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Macaroon, 1, false);
        int index = 0;
        Vector2 m_finalPos = m_levelManager.m_CollectionPos1;
        if (m_levelManager.m_Collections[0] == Collections.Macaroon)
        {
            index = 1;
        }
        else if (m_levelManager.m_Collections[1] == Collections.Macaroon)
        {
            index = 2;
            m_finalPos = m_levelManager.m_CollectionPos2;
        }
        else if (m_levelManager.m_Collections[2] == Collections.Macaroon)
        {
            index = 3;
            m_finalPos = m_levelManager.m_CollectionPos3;
        }
        if (index > 0)
        {
            // Spawned straight at the world position, and tinted by colorID through
            // FlyMacaroonEffect.
            GameObject FlyMacaroon = PoolMaster.GetInstance().SpawnItem(PoolType.FlyMacaroon, pos, Quaternion.identity).gameObject;
            FlyMacaroon.GetComponent<FlyMacaroonEffect>().SetColor(colorID);
            // Starts at 2.1 scale and shrinks toward its current scale over one second.
            FlyMacaroon.transform.DOScale(2.1f, 1f).From();

            FlyMacaroon.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(250, 350);
            if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(FlyMacaroon))
            {
                M_GamePlay.Instance.flyItems.Add(FlyMacaroon);
            }
            float timer = 0;
            DOTween.To(() => timer, (x) => timer = x, 1, Random.Range(0, 0.1f)).OnComplete(() =>
            {
                float t = 0.6f + 0.4f * (1f - ((FlyMacaroon.transform.localPosition.y / 160f + 4) / 9f));
                t *= 1.2f;
                //路径
                Vector3[] _pathPoints = new Vector3[3];
                _pathPoints[0] = FlyMacaroon.transform.position;
                if (index == 1)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos1;
                }
                else if (index == 2)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos2;
                }
                else if (index == 3)
                {
                    _pathPoints[2] = m_levelManager.m_CollectionPos3;
                }

                //求左右
                int towards = M_Functions.RandomInt(2) * 2 - 1;

                float m_dis = (_pathPoints[2].y - _pathPoints[0].y) / 160f + 1;
                _pathPoints[1] = new Vector2((_pathPoints[0].x * m_dis + _pathPoints[2].x) / (1 + m_dis), _pathPoints[0].y - 160f);
                int ID = 8 - Mathf.RoundToInt(pos.y / UnitScale + 4);
                ID = Mathf.Max(ID, 0);
                ID = Mathf.Min(ID, 8);
                FlyMacaroon.transform.DOPath(_pathPoints, t, PathType.CatmullRom, PathMode.Full3D).SetEase(m_CocllectCurves[ID]);

                //大小放缩
                FlyMacaroon.transform.DOScale(1.3f, t * 1.2f).SetEase(Curve_CollectScale);
                FlyMacaroon.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * towards), t, 1, 1);

                timer = 0;
                timer = 0;
                DOTween.To(() => timer, (x) => timer = x, 1, t).OnComplete(() =>
                       {
                           if (FlyMacaroon != null)
                           {
                               m_levelManager.AddCollection(index, 1);
                               LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                               PoolMaster.GetInstance().DespawnItem(FlyMacaroon.transform);
                               if (M_GamePlay.Instance.flyItems.Contains(FlyMacaroon))
                               {
                                   M_GamePlay.Instance.flyItems.Remove(FlyMacaroon);
                               }
                           }
                       });
            });

            // True only when a goal slot matched and a flyer was launched. Task progress is
            // recorded either way.
            return true;
        }
        return false;
    }
}
