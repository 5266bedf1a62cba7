/*
 * Drives a Spine-animated pending item that covers a 2x2 block of floor cells. Start takes the
 * shared floor grid and scale from M_GamePlay and hooks the Spine event and completion callbacks.
 * Those callbacks forward named animation events to LevelManager and toggle
 * M_GamePlay.isPendingSpace. setItemPosition must fill the cell list before CheckFree, which
 * collects the item once no listed cell is frozen and starts its end animation. The object
 * destroys itself when one of its end animations finishes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using Spine;
using Event = Spine.Event;

public class PendItemManager : MonoBehaviour {

    //绿色格子是有可能有物体的格子

    private Collections m_Collections = Collections.Key_B;
    /// <summary>
    /// Shared floor grid, indexed [x, y] by rounded cell coordinates in CheckFree.
    /// </summary>
    private SquareManager[,] m_floorPool;
    float UnitScale = 160;
    private Transform m_transform;
    M_GamePlay m_gamePlay;
    //在达到某个条件之后可以收集
    private bool isCollected = false;
    //如果格子不够，就变小
    private bool isSmall = false;
    /// <summary>
    /// Cells this item covers, stored as boxed Vector2 values and unboxed in CheckFree.
    /// </summary>
    private ArrayList m_checkPositions = new ArrayList();
    private SkeletonAnimation m_animation;
    [SerializeField]
    private SkeletonAnimation m_faceAnimation;
    [SerializeField]
    private Transform m_face;

    /// <summary>
    /// Seconds left before Update destroys the object once "taiyang_tuichang" has been set as the
    /// animation.
    /// </summary>
    float time = 2.25f;

    void Start () {
        m_gamePlay = M_GamePlay.Instance;
        m_floorPool = m_gamePlay.FloorPool;
        UnitScale = m_gamePlay.UnitScale;
        m_transform = transform;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.Complete +=state_End;
        m_animation.state.Event += state_Event;


        // Cloud objects counter-rotate the face by the negated Euler angles of the body. Body and
        // face also get the same random speed between 0.9 and 1.1, so they play in step.
        if(gameObject.name.StartsWith("PendItem_Cloud"))
        {
            Vector3 rotation = m_transform.localRotation.eulerAngles;
            m_face.transform.localRotation = Quaternion.Euler(-rotation);
            var  TimeScale = UnityEngine.Random.Range(0.9f, 1.1f);
            m_animation.state.TimeScale = TimeScale;
            m_faceAnimation.state.TimeScale = TimeScale;
        }
        
    }

   private void state_Event(TrackEntry trackEntry, Event e)
    {
        // The Spine event name selects the step. "yun" starts pending, and "diban_ruchang" sets
        // isPendingSpace and calls PendingSpace. "DL_yuanjian" drops the item and clears
        // isPendingSpace 0.5 seconds later.
        switch(e.ToString())
        {
            case "yun":
                LevelManager.Instance.StartPending();
                break;
            case "diban_ruchang":
                m_gamePlay.isPendingSpace = true;
                LevelManager.Instance.PendingSpace();
                break;
            case "DL_yuanjian":
                LevelManager.Instance.PendDropItem();
                Common_Expand.delayCall(this, () => {
                    m_gamePlay.isPendingSpace = false;
                }, 0.5f ) ;
                break;
            default:
                break;
        }
    }
    private void state_End(TrackEntry trackEntry)
    {

        // Destroy takes effect only at the end of the frame, so isPendingSpace is still cleared on
        // the next line.
        if (trackEntry.ToString() == "taiyang_tuichang" || trackEntry.ToString() == "yun_tuichang")
        {
            Destroy(gameObject);
            m_gamePlay.isPendingSpace = false;
        }
    }

    void Update()
    {
        // Counts down from 2.25 seconds and destroys the object even if the completion callback
        // has not already done so.
        if(m_animation.AnimationName == "taiyang_tuichang")
        {
            if (time < 0)
                Destroy(gameObject);
            else
                time -= Time.deltaTime;
        }
    }

    public void setItemPosition(Vector2 m_pos)
    {
        // Records the 2x2 block whose lower-left cell is m_pos, so (3, 5) adds (3, 5), (4, 5), (3,
        // 6) and (4, 6); repeated calls append more cells.
        m_checkPositions.Add(m_pos);
        m_checkPositions.Add(m_pos+Vector2.right);
        m_checkPositions.Add(m_pos+Vector2.up);
        m_checkPositions.Add(m_pos + Vector2.right+Vector2.up);
    }


    public void setCloud()
    {
        GetComponent<SkeletonAnimation>().state.SetAnimation(0, "yun_xunhuan", true);
        // Order 400 draws it below a collected item, which CheckFree raises to 410.
        GetComponent<MeshRenderer>().sortingOrder = 400;
        GetComponent<SkeletonAnimation>().state.TimeScale = UnityEngine.Random.Range(0.95f, 1f);
    }


    public void EndAnimaiton(bool isItem = false)
    {
        if (isItem)
        {
            // Setting AnimationName also starts the countdown in Update; the object then moves to
            // the world origin over 0.45 seconds.
            m_animation.AnimationName = "taiyang_tuichang";
            m_animation.loop = false;
            transform.DOMove(Vector2.zero, 0.45f).SetEase(Ease.InSine);
        }
        else
        {
            StartCoroutine(endCloud());
        }
    }


    IEnumerator endCloud()
    {
        //0 -0.15s的随机值
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.15f)); 
        // The end animation plays on track 1 at a random speed of 0.85 to 1.15, mirrored on the
        // face for cloud objects; the sound follows 0.35 seconds later.
        m_animation.state.SetAnimation(1, "yun_tuichang", false);
        var value =  UnityEngine.Random.Range(0.85f, 1.15f);
        m_animation.state.TimeScale = value;
        if (gameObject.name.StartsWith("PendItem_Cloud"))
        {
            m_faceAnimation.state.SetAnimation(1, "yun_tuichang", false);
            m_faceAnimation.state.TimeScale = value;
        }
        yield return new WaitForSeconds(0.35f);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.FoundSun);


    }

    /// <summary>
    /// Returns false at the first frozen cell. When all cells are free, the item is marked
    /// collected, its end animation and sound start, and it is drawn above other items. Once
    /// collected, later calls return false as long as at least one cell is listed; with an empty
    /// list the loop is skipped and the item collects again.
    /// </summary>
    public bool CheckFree()
    {
        for (int i = 0; i < m_checkPositions.Count; i++)
        {
            if (!CheckFree((Vector2)m_checkPositions[i]))
            {
                return false;
            }
        }
        isCollected = true;
        EndAnimaiton(true);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
        GetComponent<MeshRenderer>().sortingOrder = 410;
        return true;
    }

    bool CheckFree(Vector2 m_checkPosition)
    {
        // Coordinates are rounded to the nearest index, so (2.6, 4.4) checks cell [3, 4]; they
        // must lie inside the pool, or the array access throws.
        if (isCollected || m_floorPool[(int)Mathf.Round(m_checkPosition.x), (int)Mathf.Round(m_checkPosition.y)].isFrozen)
            return false;
        return true;
    }
}
