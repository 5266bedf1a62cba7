/*
 * Runs a gold key carried by a bear animation. It records the grid points the key covers, reports
 * whether none of them is frozen, and then flies the key into a collection slot registered with
 * LevelManager. setKeyPosition must run first, because it fills the points and subscribes
 * state_End. When polled CheckFree succeeds, CollectKey starts a pickup clip whose completion
 * calls flyKey, and isCollected stops the sequence from running twice.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class GoldKeyManager : MonoBehaviour
{
    #region Bind
    void Awake()
    {
        // References are cached once here, so the M_GamePlay and LevelManager instances must exist
        // before this key wakes.
        m_gamePlay = M_GamePlay.Instance;
        m_floorPool = m_gamePlay.FloorPool;
        UnitScale = m_gamePlay.UnitScale;
        m_transform = transform;
        m_levelManager = LevelManager.Instance;
        m_GameObject = gameObject;
        m_BearAnimation = m_transform.Find("Bear").GetComponent<SkeletonAnimation>();
    }

    #region State_End(AnimationEnd)
    void state_End(TrackEntry trackEntry)
    {
        // Spine prints an entry as its animation name; either size's pickup clip switches to the
        // looping FEI clip and launches the flight.
        switch (trackEntry.ToString())
        {
            case "D_RC":
                m_BearAnimation.state.SetAnimation(0, Anim_Head + "FEI", true);
                flyKey();
                break;
            case "X_RC":
                m_BearAnimation.state.SetAnimation(0, Anim_Head + "FEI", true);
                flyKey();
                break;
            default:
                break;
        }

    }
    #endregion
    #endregion

    #region SetPosition
    /// <summary>
    /// 生成金钥匙
    /// </summary>
    /// <param name="isSmall">是(1*2)否(3*2)</param>
    /// <param name="m_pos">位置</param>
    public void setKeyPosition(bool m_isSmall, Vector2 m_pos)
    {
        m_Pos = m_pos;
        isSmall = m_isSmall;
        // Anim_Head prefixes every clip name, so a small key plays X_XH and a large one D_XH.
        if (isSmall) { Anim_Head = "X_"; }
        m_BearAnimation.state.SetAnimation(0, Anim_Head + "XH", true);
        m_BearAnimation.state.Complete += state_End;

        //往  m_checkPositions  中添加本身矩阵的位置
        float ag = transform.localRotation.z;
        // A rotation quaternion's z is 0 for no turn and 1 for a half turn about z, keeping the
        // points vertical; any other value lays them out horizontally.
        if (ag == 0f || ag == 1f)
        {
            // A small key covers two points half a unit either side of its center; a large one
            // covers six, two columns 0.5 out over rows -1, 0 and 1.
            if (isSmall)
            {
                m_checkPositions.Add(m_pos + new Vector2(0, 0.5f));
                m_checkPositions.Add(m_pos + new Vector2(0, -0.5f));
            }
            else
            {
                for (int i = -1; i < 2; i++)
                {
                    m_checkPositions.Add(m_pos + new Vector2(0.5f, i));
                    m_checkPositions.Add(m_pos + new Vector2(-0.5f, i));
                }
               
            }
        }
        else
        {
            if (isSmall)
            {
                m_checkPositions.Add(m_pos + new Vector2(0.5f, 0));
                m_checkPositions.Add(m_pos + new Vector2(-0.5f, 0));
            }
            else
            {
                for (int i = -1; i < 2; i++)
                {
                    m_checkPositions.Add(m_pos + new Vector2(i, 0.5f));
                    m_checkPositions.Add(m_pos + new Vector2(i, -0.5f));
                }
                
            }
        }
    }
    #endregion

    #region CheckIfFree
    public bool CheckFree()
    {
        //如果钥匙已经飞向栏位:不用进一步检测
        if (isCollected)
        {
            return false;
        }

        //遍历这两个位置的冻结状态，经典两或算法
        bool m_One = false;
        bool m_Other = false;
        // m_One records that some point is unfrozen and m_Other that some point is frozen, so a
        // key half under the frozen layer sets both.
        for (int i = 0; i < m_checkPositions.Count; i++)
        {
            Vector2 pos = (Vector2)m_checkPositions[i];
            if (!m_floorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].isFrozen)
            {
                m_One = true;
            }
            else
            {
                m_Other = true;
            }
        }

        //如果钥匙一半解放，一半被封着(黄液):需要表明可移动，进一步检查地面检查潜在的特殊物品   如果钥匙收集位置应该正常
        if (m_One && m_levelManager.m_KeyPoses.Contains(m_Pos) && !m_levelManager.m_KeyVisablePoses.Contains(m_Pos))
        {
            m_levelManager.m_KeyPoses.Remove(m_Pos);
            m_levelManager.m_KeyVisablePoses.Add(m_Pos);
        }

        //如果钥匙已经被遮掩了一半，直接返回false,否则肯定走进这个地方，返回true
        if (m_Other)
        {
            return false;
        }

        //否则才能返回true。钥匙可以被收集了
        isCollected = true;
        CollectKey();
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.VoiceBearFind);
        return true;
    }
    #endregion

    #region CollectKEy
    private void CollectKey()
    {
        if (!M_GamePlay.Instance.flyItems.Contains(m_GameObject)) 
            M_GamePlay.Instance.flyItems.Add(m_GameObject);
        
        // If m_Collections[1] already holds a key, the target is slot 2; otherwise, if
        // m_Collections[2] holds one, it is slot 3; failing both, slot 1.
        index0 = 1;

        m_TargetPos = LevelManager.Instance.m_CollectionPos1;
        if (LevelManager.Instance.m_Collections[1] == Collections.Key_B || LevelManager.Instance.m_Collections[1] == Collections.Key_S)
        {
            index0 = 2;
            m_TargetPos = LevelManager.Instance.m_CollectionPos2;
        }
        else if (LevelManager.Instance.m_Collections[2] == Collections.Key_B || LevelManager.Instance.m_Collections[2] == Collections.Key_S)
        {
            index0 = 3;
            m_TargetPos = LevelManager.Instance.m_CollectionPos3;
        }

        //动画加载
        m_BearAnimation.GetComponent<MeshRenderer>().sortingOrder = 260;
        // One random ratio scales both tween durations, and the clip speed gets its own factor, so
        // keys collected together drift apart.
        var timeRatio = Random.Range(0.8f, 1.2f);

        m_BearAnimation.state.SetAnimation(0, Anim_Head + "RC", false);
        m_BearAnimation.state.TimeScale = Random.Range(0.85f, 1.15f);

        m_transform.DOMove(new Vector2(Random.Range(-100, 100), Random.Range(-100, 100)), 0.5f * timeRatio).SetEase(Ease.OutCubic);
        m_transform.DORotate(new Vector3(0, 0, Random.Range(-10, 10)), 0.7f * timeRatio).SetEase(Ease.OutSine);
    }
    #endregion
    //DoTween
    #region flyKey
    private void flyKey()
    {
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Key, 1);
        var flyTime = 1f;

        var path = new Vector3[3];
        path[0] = m_transform.position;
        path[2] = m_TargetPos;

        // The middle waypoint lies 80 percent of the way to the slot, e.g. start (0,0) and target
        // (10,0) give (8,0).
        path[1] = path[0] * 0.2f + path[2]*0.8f ;

        //my:这组路径，创建去指定位置
        m_transform.DOPath(path, flyTime, PathType.Linear).SetEase(m_Curve_Move).OnComplete(
                () =>
                {
                    LevelManager.Instance.AddCollection(index0);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
                    Destroy(m_GameObject);
                }
            );

        m_transform.DOScale(0.4f, flyTime).SetEase(m_Curve_Scale);
        m_transform.DORotate(Vector3.zero, flyTime).SetEase(Ease.InBack);
    }
    #endregion

    #region OnDestroy
    private void OnDestroy()
    {
        // Removing from flyItems here covers the normal end of the flight and any other
        // destruction of the key.
        M_GamePlay.Instance.gameoverWaitTime = 0.5f;
        if (M_GamePlay.Instance.flyItems.Contains(m_GameObject)) M_GamePlay.Instance.flyItems.Remove(m_GameObject);
    }
    #endregion

    #region Values
    private SquareManager[,] m_floorPool;
    private Transform m_transform;
    private M_GamePlay m_gamePlay;
    private Collections m_Collections = Collections.Key_B;
    private bool isCollected = false;
    private float UnitScale = 160f;
    bool isSmall;
    //系数设置
    [SerializeField]
    private AnimationCurve m_Curve_Scale;
    [SerializeField]
    private AnimationCurve m_Curve_Move;
    ArrayList m_checkPositions = new ArrayList();
    private Vector2 m_TargetPos;
    private Vector2 m_Pos;
    private LevelManager m_levelManager;
    private GameObject m_GameObject;
    private SkeletonAnimation m_BearAnimation;

    string Anim_Head = "D_";
    //钥匙去到那个地方(碰到过)
    int index0 = 1;
    #endregion
}
