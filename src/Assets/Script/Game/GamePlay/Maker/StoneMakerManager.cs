/*
 * Places and animates a spawner on the board: initMaker picks the Spine skeleton for the facing
 * direction, then offsets, scales and depth-sorts the object. A product counter gates production,
 * since CanMake consumes one unit per successful call. DoMake and EndMake drive the "end" and
 * "generate" animations on track 0.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class StoneMakerManager : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation _makerAnim;

    StoneMakerInfo m_MakerInfo = new StoneMakerInfo();

    [SerializeField]
    private SkeletonDataAsset[] skeletonDatas = new SkeletonDataAsset[5];

    private int _productCount;

    public void initMaker(StoneMakerInfo info)
    {
        m_MakerInfo = info;
        
        Vector3 vctorPosUpdate = m_MakerInfo.StartPos - Vector2.one * 4;
        // The Forward value is cast to an index into skeletonDatas, so the array order must match
        // the enum order.
        _makerAnim.skeletonDataAsset = skeletonDatas[(int)m_MakerInfo.forward];
        _makerAnim.Initialize(true);

        // Subtracting the direction vector shifts the position one unit opposite to the facing,
        // e.g. Down adds one to y.
        switch (m_MakerInfo.forward)
        {
            case Forward.Down:
                vctorPosUpdate -= Vector3.down;
                break;
            case Forward.Up:
                vctorPosUpdate -= Vector3.up;
                break;
            case Forward.Left:
                vctorPosUpdate -= Vector3.left;
                break;
            case Forward.Right:
                vctorPosUpdate -= Vector3.right;
                break;
            default:
                Debug.LogError("巧克力机方向错误");
                break;
        }

        // Depth comes from the unscaled y, so it is computed before scaling. Example: StartPos
        // (5,3) facing Down gives (1,0), so z = -9 + 4 - 0.5 = -5.5.
        var zPos = -9f + (vctorPosUpdate.y + 4) - 0.5f;

        vctorPosUpdate *= M_GamePlay.Instance.UnitScale;
        vctorPosUpdate.z = zPos;

        transform.localPosition = vctorPosUpdate;
        transform.localScale = Vector2.one;
    }

    public int ProductCount
    {
        get
        {
            return _productCount;
        }
        set
        {
            _productCount = value;
        }
    }

    public bool CanMake()
    {
        if (_productCount > 0)
        {
            // A true result has already used up one product, so callers should not decrement
            // again.
            _productCount--;
            return true;
        }
        return false;
    }

    public void DoMake()
    {
        // "generate" starts only after "end" finishes, through this entry's Complete callback.
        _makerAnim.state.SetAnimation(0, "end", false).Complete += delegate (TrackEntry e)
        {
            _makerAnim.state.SetAnimation(0, "generate", false);
        };
    }

    public void EndMake()
    {
        _makerAnim.state.SetAnimation(0, "end" , false);
    }
}
