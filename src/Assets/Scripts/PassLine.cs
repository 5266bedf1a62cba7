/*
 * Draws one grid cell of a route path and animates a direction marker across it. InitPassLine
 * stores the cell's id, type, direction and grid position. InitState then picks the straight piece
 * or the corner piece and poses it, and InitEnter places the gate sprite on the side chosen by the
 * type. The poses captured at the end of InitState are the reset point that MoveLineAni and
 * IMoveLine return to on every run, so InitPassLine must run before any animation. MoveLineAni
 * slides or swings the marker for the given time and, on In and Out cells, briefly shows the door
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PassLine : MonoBehaviour
{//通关每个小线段

    /// <summary>
    /// Cell coordinates in the grid, kept apart from the local position used for display.
    /// </summary>
    public Vector2 _gridPos;

    public PassLineDir _passLineDir;
    public PassLineType _passLineType;
    /// <summary>
    /// Linked cell set through InitPassLine; it keeps its earlier value when the caller passes
    /// null.
    /// </summary>
    public PassLine _nextOutPassLine;
    /// <summary>
    /// 线段编号
    /// </summary>
    public int _lineID ;

    [SerializeField]
    private GameObject _normalGo;
    [SerializeField]
    private Transform _normal_bgRect;
    [SerializeField]
    private Transform _normal_dirRect;

    [SerializeField]
    private GameObject _pivotGo;
    [SerializeField]
    private RectTransform _pivotRect;
    [SerializeField]
    private RectTransform _pivot_dirParRect;

    /// <summary>
    /// 进出口特效
    /// </summary>
    [SerializeField]
    private GameObject _effectDoor;

    /// <summary>
    /// 入口大门
    /// </summary>
    [SerializeField]
    private GameObject _enterParGo;
    /// <summary>
    /// 非起始点子物体集合
    /// </summary>
    [SerializeField]
    private GameObject[] _noNullDirs;

    /// <summary>
    /// Pose of the straight marker recorded after InitState; MoveLineAni and IMoveLine restore it
    /// before and after each run.
    /// </summary>
    private Vector3 _normal_dirRect_startPos;
    /// <summary>
    /// Corner marker rotation recorded after InitState; each corner swing starts from it and turns
    /// 90 degrees back on z.
    /// </summary>
    private Vector3 _pivot_dirParRect_startRot;

    /// <summary>
    /// Distance in local units from the cell centre to the gate sprite, on whichever side InitEnter
    /// selects.
    /// </summary>
    private float doorDis = 90;

    public void InitPassLine(int lineID, PassLineType passLineType, PassLineDir passLineMoveDir, Vector2 gridPos, Vector2 localPos, PassLine nextOutPassLine = null)
    {
        // All four visuals are switched off first, so a reused instance loses its previous shape,
        // gate and effect before the new ones are turned on.
        _normalGo.SetActive(false);
        _pivotGo.SetActive(false);
        _enterParGo.SetActive(false);
        _effectDoor.SetActive(false);

        _lineID = lineID;
        _passLineType = passLineType;
        _passLineDir = passLineMoveDir;
        _gridPos = gridPos;
        transform.localPosition = localPos;

        if (nextOutPassLine != null)
        {
            _nextOutPassLine = nextOutPassLine;
        }

        // InitState also records the start poses that the animations reset to.
        InitState();
        InitEnter();
    }

    private void InitState()
    {
        // Straight directions (UpDown, DownUp, LeftRight, RightLeft) use the normal piece. Its
        // background is rotated 90 for vertical and 0 for horizontal, and its arrow sits 45 units
        // on the entry side; for example, UpDown starts at y 45 and later slides to y -115. Every
        // other direction except Null uses the pivot piece, whose z angle and 180 y flip set the
        // corner's orientation. Null leaves both pieces hidden.
        switch (_passLineDir)
        {
            case PassLineDir.Null:
                break;
            case PassLineDir.UpDown:
                _normal_bgRect.localEulerAngles = new Vector3(0, 0, 90);
                _normal_dirRect.localEulerAngles = new Vector3(0, 0, 180);
                _normal_dirRect.localPosition = new Vector3(0, 45, 0);
                _normalGo.SetActive(true);
                break;
            case PassLineDir.UpLeft:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 180);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 0, 0);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.UpRight:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 90);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 180, -90);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.DownUp:
                _normal_bgRect.localEulerAngles = new Vector3(0, 0, 90);
                _normal_dirRect.localEulerAngles = new Vector3(0, 0, 0);
                _normal_dirRect.localPosition = new Vector3(0, -45, 0);
                _normalGo.SetActive(true);
                break;
            case PassLineDir.DownLeft:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 270);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 180, -90);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.DownRight:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 0);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 0, 0);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.LeftUp:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 180);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 180, -90);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.LeftDown:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 270);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 0, 0);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.LeftRight:
                _normal_bgRect.localEulerAngles = new Vector3(0, 0, 0);
                _normal_dirRect.localEulerAngles = new Vector3(0, 0, -90);
                _normal_dirRect.localPosition = new Vector3(-45, 0, 0);
                _normalGo.SetActive(true);
                break;
            case PassLineDir.RightUp:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 90);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 0, 0);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.RightDown:
                _pivotRect.localEulerAngles = new Vector3(0, 0, 0);
                _pivot_dirParRect.localEulerAngles = new Vector3(0, 180, -90);
                _pivotGo.SetActive(true);
                break;
            case PassLineDir.RightLeft:
                _normal_bgRect.localEulerAngles = new Vector3(0, 0, 0);
                _normal_dirRect.localEulerAngles = new Vector3(0, 0, 90);
                _normal_dirRect.localPosition = new Vector3(45, 0, 0);
                _normalGo.SetActive(true);
                break;
            default:
                break;
        }

        // Recorded for every direction, Null included, so the reset in the animations always has a
        // value.
        _normal_dirRect_startPos = _normal_dirRect.localPosition;
        _pivot_dirParRect_startRot = _pivot_dirParRect.localEulerAngles;
    }

    private void InitEnter()
    {
        // The direction's integer value is read as two decimal digits: In cells use the tens digit
        // and Out cells the units digit, so a value of 13 gives 1 for In and 3 for Out. Digit 1
        // puts the gate above the centre, 2 below, 3 to the left and 4 to the right.
        int t_passLineDir_int = (int)_passLineDir;

        switch (_passLineType)
        {
            // Null cells get no gate, because the method returns before the gate is shown; the
            // non-start children are hidden as well.
            case PassLineType.Null:
                foreach (GameObject item in _noNullDirs) item.SetActive(false);
                return;
            case PassLineType.In:
                // Only In cells show the _noNullDirs children.
                foreach (GameObject item in _noNullDirs) item.SetActive(true);
                t_passLineDir_int /= 10;
                break;
            case PassLineType.Out:
                foreach (GameObject item in _noNullDirs) item.SetActive(false);
                t_passLineDir_int %= 10;
                break;
            // Any other type keeps the full integer value, which matches a branch below only if it
            // is 1 to 4.
            default:
                break;
        }

        //开始存在
        if (t_passLineDir_int == 1)
        {
            // Each side gets its own z rotation: 270 above, 90 below, 0 on the left and 180 on the
            // right.
            _enterParGo.transform.localPosition = new Vector3(0, doorDis, 0);
            _enterParGo.transform.localEulerAngles = new Vector3(0, 0, 270);
        }
        else if (t_passLineDir_int == 2)
        {
            _enterParGo.transform.localPosition = new Vector3(0, -doorDis, 0);
            _enterParGo.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        //结束存在
        if (t_passLineDir_int == 3)
        {
            _enterParGo.transform.localPosition = new Vector3(-doorDis, 0, 0);
            _enterParGo.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (t_passLineDir_int == 4)
        {
            _enterParGo.transform.localPosition = new Vector3(doorDis, 0, 0);
            _enterParGo.transform.localEulerAngles = new Vector3(0, 0, 180);
        }

        // The gate is shown even when no digit matched, in which case it keeps its previous local
        // pose.
        _enterParGo.SetActive(true);
    }

    /// <summary>
    /// Time is the marker's travel duration in seconds for one run.
    /// </summary>
    public void MoveLineAni(float time = 1)
    {
        float t_passLineTime = time;

        // Resetting here lets a new run start from the start pose even if an earlier IMoveLine has
        // not yet restored it.
        _normal_dirRect.localPosition = _normal_dirRect_startPos;
        _pivot_dirParRect.localEulerAngles = _pivot_dirParRect_startRot;
        switch (_passLineType)
        {
            case PassLineType.Null:
                break;
            case PassLineType.In:
                // With time 1, an In cell shows the door effect from 0.6s to 1.1s and an Out cell
                // from 0.4s to 0.9s, since IMoveLineEffect keeps it on for half the total.
                StartCoroutine(IMoveLineEffect(t_passLineTime * 0.6f, t_passLineTime));
                break;
            case PassLineType.Out:
                StartCoroutine(IMoveLineEffect(t_passLineTime * 0.4f, t_passLineTime));
                break;
            default:
                break;
        }
        // Starts for every type; only the Null direction leaves nothing to move.
        StartCoroutine(IMoveLine(t_passLineTime));
    }

    IEnumerator IMoveLineEffect(float disTime, float totalTime)
    {
        // Waits disTime, shows the effect for totalTime / 2, then hides it.
        yield return new WaitForSeconds(disTime);
        _effectDoor.SetActive(true);
        yield return new WaitForSeconds(totalTime / 2);
        _effectDoor.SetActive(false);
    }

    IEnumerator IMoveLine(float moveTime)
    {
        // Target for corner swings is the current rotation minus 90 degrees on z, so a start z of
        // 0 swings to -90.
        Vector3 rotVe3 = _pivot_dirParRect.localEulerAngles;
        rotVe3.z -= 90;

        Tweener tweener = null;
        switch (_passLineDir)
        {
            case PassLineDir.Null:
                break;
            case PassLineDir.UpDown:
                // Straight pieces slide the arrow from its 45-unit start to 115 units past the
                // centre on the opposite side over moveTime.
                tweener = _normal_dirRect.DOLocalMoveY(-115, moveTime);
                break;
            case PassLineDir.UpLeft:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.UpRight:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.DownUp:
                tweener = _normal_dirRect.DOLocalMoveY(115, moveTime);
                break;
            case PassLineDir.DownLeft:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.DownRight:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.LeftUp:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.LeftDown:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.LeftRight:
                tweener = _normal_dirRect.DOLocalMoveX(115, moveTime);
                break;
            case PassLineDir.RightUp:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.RightDown:
                tweener = _pivot_dirParRect.DOLocalRotate(rotVe3, moveTime);
                break;
            case PassLineDir.RightLeft:
                tweener = _normal_dirRect.DOLocalMoveX(-115, moveTime);
                break;
            default:
                break;
        }
        // The wait matches the tween length. Kill(false) stops the tween without snapping it to
        // its end value, and the start pose is then restored so the marker is ready for the next
        // run.
        yield return new WaitForSeconds(moveTime);
        if (tweener != null) tweener.Kill(false);
        _normal_dirRect.localPosition = _normal_dirRect_startPos;
        _pivot_dirParRect.localEulerAngles = _pivot_dirParRect_startRot;
    }

    public void DoActiveIn()
    {
    }

    public void DoActiveOut()
    {

    }

    public void DoMoveLine()
    {

    }

    /// <summary>
    /// 移动线段到下一个线段
    /// </summary>
    void MoveGrid()
    {
        List<PassLine> _passLines = new List<PassLine>();

        for (int i = 0; i < _passLines.Count; i++)
        {
            switch (_passLines[i]._passLineDir)
            {
                case PassLineDir.Null:
                    break;
                case PassLineDir.UpDown:
                    break;
                case PassLineDir.UpLeft:
                    break;
                case PassLineDir.UpRight:
                    break;
                case PassLineDir.DownUp:
                    break;
                case PassLineDir.DownLeft:
                    break;
                case PassLineDir.DownRight:
                    break;
                case PassLineDir.LeftUp:
                    break;
                case PassLineDir.LeftDown:
                    break;
                case PassLineDir.LeftRight:
                    break;
                case PassLineDir.RightUp:
                    break;
                case PassLineDir.RightDown:
                    break;
                case PassLineDir.RightLeft:
                    break;
                default:
                    break;
            }
        }

    }
}

/// <summary>
/// Plain holder for a cell, the grid position of the next cell, candidate positions and the object
/// being moved; it has no logic of its own.
/// </summary>
public class PassLineMove
{
    public PassLine passLine;
    /// <summary>
    /// 格子下标判断下一个格子物体的位置
    /// </summary>
    public Vector2[] nextMovePos;

    public Vector2 nextGridPos;

    public GameObject curGO;
}

/// <summary>
/// Serializable, so its curves can be edited in the Unity inspector wherever a component holds one.
/// </summary>
[System.Serializable]
public class PassLineInfo
{
    /// <summary>
    /// 外部移动到内部 压放 速度曲线
    /// </summary>
    public AnimationCurve MoveOut_Curve_ScaleSpeed;
    public AnimationCurve MoveIn_Curve_ScaleSpeed;

    /// <summary>
    /// 移动速度
    /// </summary>
    public AnimationCurve Move_Curve_Speed;
}
