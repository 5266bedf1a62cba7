/*
 * Wraps the common group of the PathologicalGames pool manager in a lazily created singleton that
 * lives across scene loads. Pools are keyed by PoolType name, and each is backed by a prefab
 * loaded from LevelRes/Effects. Awake preloads several pools, and SpawnItem creates a missing pool
 * on first request. SpawnItem resets some types after spawning and then places the item.
 * DespawnItem disables any FollowTarget and kills tweens before returning the item, and
 * SetFollowTarget attaches or re-enables that follower.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;

public class PoolMaster : MonoBehaviour {


    /// <summary>
    /// Maps a PoolType name to its loaded prefab; an entry is added right after a pool is created
    /// for that prefab in the common group.
    /// </summary>
    public Dictionary<string, Transform> m_PoolList = new Dictionary<string, Transform>();

    private static PoolMaster instance = null;
    /// <summary>
    /// The first call creates a hidden DontDestroyOnLoad GameObject; adding the component runs
    /// Awake, which preloads the pools.
    /// </summary>
    public static PoolMaster GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("PoolMater");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);

            instance = go.AddComponent<PoolMaster>();
            
        }

        return instance;
    }

    void Awake()
    {
        //预先生成对象大小
        PreLoadPool(PoolType.ItemDeadEffect, 40);
        PreLoadPool(PoolType.FlyCookie, 40);

        PreLoadPool(PoolType.MultyExplosionEffect, 5);
        PreLoadPool(PoolType.Score_Show, 15);

        PreLoadPool(PoolType.SkillBall_Y, 1);
        PreLoadPool(PoolType.SkillBall_G, 3);
        PreLoadPool(PoolType.SkillBall_R, 1);
        
        PreLoadPool(PoolType.ItemCollectEffect, 10);
        PreLoadPool(PoolType.ItemMoveEffect, 1);
        PreLoadPool(PoolType.Task_Effect,1);
        PreLoadPool(PoolType.Task_EffectFly, 1);

    }

    /// <summary>
    /// Null and names that are already pooled are skipped, so preloading one type twice creates
    /// only one pool.
    /// </summary>
    void PreLoadPool(PoolType m_type, int count)
    {
        if (m_type == PoolType.Null) return;

        string preFabName = m_type.ToString();
        if (m_PoolList.ContainsKey(preFabName)) return;

        Transform m_item = Resources.Load<Transform>("LevelRes/Effects/" + preFabName);
        CreatePool(m_item, count);
        m_PoolList.Add(preFabName, m_item);
        
    }

    void CreatePool(Transform newPrefab, int preloadCount = 1)
    {

        PrefabPool pool1 = new PrefabPool();
        pool1.prefab = newPrefab;
        pool1.preloadAmount = preloadCount;
        pool1.preloadTime = true;
        pool1.preloadFrames = 1;
        pool1.preloadDelay = 0;
        // With limitInstances false, the pool can spawn past its preload count when every instance
        // is in use.
        pool1.limitInstances = false;
        pool1.dontDestroyOnLoad = true;
        pool1.limitFIFO = true;
        pool1.cullDespawned = false;
        pool1.logMessages = false;

        PoolManager.groups.common.CreatePool(pool1);

    }

    public Transform SpawnItem(PoolType m_type, Vector3 pos)
    {
        return SpawnItem(m_type, pos, Quaternion.identity);
    }

    public Transform SpawnItem(PoolType m_type, Vector3 pos, Quaternion rotate)
    {
        if (m_type == PoolType.Null) return null;

        Transform m_item = null;

        string preFabName = m_type.ToString();
        // Pooled types spawn straight from their pool; other types fall to the else branch, which
        // loads and pools the prefab on demand with a preload of one.
        if (m_PoolList.ContainsKey(preFabName))
        {
            m_item = PoolManager.groups.common.Spawn(m_PoolList[preFabName]);

            //初始化操作
            if (m_item)
            {
                switch (m_type)
                {
                    case PoolType.MultyExplosionEffect:
                        m_item.GetComponent<MultyExPlosionEffect>().ResetPoolItem();
                        m_item.GetComponent<MeshRenderer>().sortingOrder = 160;
                        m_item.transform.localScale = Vector2.one;

                        break;

                    case PoolType.Score_Show:
                        m_item.GetComponent<ScoreShowManager>().ShowScore();
                        break;

                    case PoolType.ItemCollectEffect:
                        break;
                }

                //碎片复位
                if (m_type >= PoolType.Item_G && m_type <= PoolType.Item_Dragon)
                {
                    m_item.GetComponent<ItemManager>().ResetNormalItem();

                }
                
            }

        }
        else
        {

            Debug.Log("对象池新生成：" + preFabName);

            Transform m_New_item = Resources.Load<Transform>("LevelRes/Effects/" + preFabName);
            if (m_New_item != null )
            {
                CreatePool(m_New_item, 1);

                m_PoolList.Add(preFabName, m_New_item);

            }

            // The map is checked again because Resources.Load may have returned null; then no pool
            // was added and SpawnItem returns null.
            if (m_PoolList.ContainsKey(preFabName))
            {
                m_item = PoolManager.groups.common.Spawn(m_PoolList[preFabName]);
            }else
            {
                m_item = null;
            }
        }

        if (m_item == null) return null;

        //不用回收的对象 如气球
        switch (m_type)
        {
            // These types run their init on every spawn, whichever branch produced the item.
            case PoolType.EggBorn:
                m_item.GetComponent<DragonBearManager>().InitBearEffect();
                break;
            case PoolType.IceCreamBlast:
                m_item.GetComponent<IceCreamBlastEffect>().InitBlastEffect();
                break;
            default:
                break;
        }
        //初始位置和朝向
        m_item.position = pos;
        // Position and rotation are set after any reset or init call, so the pos and rotate passed
        // in are what the item ends up with.
        m_item.rotation = rotate;

        return m_item;
        
    }

    //回收元素
    public void DespawnItem(Transform m_item)
    {
        // Items that are null or not active in the hierarchy are ignored and are not handed to the
        // pool.
        if (m_item == null || !m_item.gameObject.activeInHierarchy ) return;

        //回收之前 取消 DOKill 缩放效果
        if (m_item.GetComponent<FollowTarget>() != null)
        {
            // Disabling the follower stops its Update from moving the item once it is pooled;
            // SetFollowTarget enables it again.
            m_item.GetComponent<FollowTarget>().enabled = false;
        }
        
        // DOKill on the transform stops its running tweens so they do not carry on over the pooled
        // instance.
        m_item.DOKill();

        PoolManager.groups.common.Despawn(m_item);
    }


    //关卡重新开始 清理元素,避免下关没有足够子弹
    public void PoolClear()
    {
        // Every spawned instance in the common group goes back to its pool; the pools and
        // m_PoolList entries stay, so later spawns reuse them.
        PoolManager.groups.common.DespawnAll();
    }

    
    public void SetFollowTarget(Transform m_item, Transform target, bool isFollewRotate = false)
    {
        // FollowTarget is added on first use, and on later calls the existing one is enabled again
        // after DespawnItem disabled it. The offset is taken from the item's current position, so
        // the item should already be placed when this is called.
        if (m_item.GetComponent<FollowTarget>() == null)
        {
            m_item.gameObject.AddComponent<FollowTarget>().SetTarget(target, isFollewRotate);

        }else
        {
            m_item.GetComponent<FollowTarget>().enabled = true;
            m_item.GetComponent<FollowTarget>().SetTarget(target, isFollewRotate);
        }

    }
}
