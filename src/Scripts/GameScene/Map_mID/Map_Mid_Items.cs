/*
 * Three scrolling map decorations built on Map_Mid_Items: a spinning cloud ring, a fish school and
 * a dust drift. InitMapItems starts each one's tweens. The fish and dust items spawn pooled
 * children that follow the parent transform, and once their run ends they return those children
 * and themselves to PoolMaster. AddSpeed and SpeedUp let scrolling push the motion faster.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class map1_cloud : Map_Mid_Items
{
    [SerializeField] private Transform _cloudTrans;
    [SerializeField] private float _distanceScale;
    [SerializeField] private float _duration;
    [SerializeField] private AnimationCurve _rotateCurve;

    private SpriteRenderer[] _clouds;

    public override void InitMapItems(int direction)
    {
        base.InitMapItems(direction);
        if (_clouds == null)
        {
            _clouds = transform.GetComponentsInChildren<SpriteRenderer>();
        }

        // The rotation is reset, then a blendable 360° turn per origTime loops forever, so
        // AddSpeed's extra turns stack on top of it instead of replacing it.
        _cloudTrans.localRotation = Quaternion.identity;
        _cloudTrans.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 360f), origTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).OnComplete(() =>
        {
        });
    }

    public override void SpeedUp()
    {
        base.SpeedUp();
    }

    public override void AddSpeed(float distance)
    {
        if (distance == 0)
            return;
        base.AddSpeed(distance);
        // Extra degrees = 240 × distance × _distanceScale × _duration / origTime / 60, eased by
        // _rotateCurve. Example: distance 10, scale 1, duration 0.5 and origTime 20 give 1°.
        _cloudTrans.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 240 * distance * _distanceScale * _duration / origTime / 60), _duration, RotateMode.LocalAxisAdd)
            .SetEase(_rotateCurve);
    }

    //重新启用回收对象时复位转动
    private void OnEnable()
    {
        // When a pooled cloud is reused, its old tweens are killed without completing and the
        // endless spin restarts.
        _cloudTrans.DOKill(false);
        _cloudTrans.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 360f), origTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
    }
}

public class map2_fish : Map_Mid_Items
{
    private Vector2 posCenter = Vector2.zero;
    private Vector2 posStart;
    private Vector2 posEnd;
    private int width;
    private int height;
    private int offsetX = 1000;
    private int count;
    private List<fish> _fishs = new List<fish>();
    public override void InitMapItems(int direction)
    {
        Debug.Log("鱼群方向：" + direction);
        base.InitMapItems(direction);
        // Screen size and centre are cached from the first init and reused on later pool reuses.
        if (width == 0)
        {
            width = Screen.width;
        }
        if (height == 0)
        {
            height = Screen.height;
        }
        if (posCenter == Vector2.zero)
        {
            posCenter = new Vector2(0, height * 0.25f);
        }
        // The sign of Direction picks the side. Example: width 1080 and Direction 1 start the
        // school at x = 540 + 1000 = 1540, past the screen edge, and end it at -1540, each with
        // its own random vertical offset.
        posStart = posCenter + new Vector2(Direction * (width * 0.5f + offsetX), Random.Range(-height * 0.1f, height * 0.2f));
        posEnd = posCenter + new Vector2(-Direction * (width * 0.5f + offsetX), Random.Range(-height * 0.1f, height * 0.2f));
        Debug.Log(posStart + " to " + posEnd);

        count = M_Functions.RandomInt(4) + 8;
        _fishs.Clear();
        transform.position = posStart;
        transform.DOKill(false);
        for (int i = 0; i < count; i++)
        {
            // Each fish spawns within ±360 by ±180 of the parent and is set to follow it, so
            // moving the parent moves the whole school.
            Transform tra = PoolMaster.GetInstance().SpawnItem(PoolType.map_fish, transform.position + new Vector3(UnityEngine.Random.Range(-360, 360), UnityEngine.Random.Range(-180, 180)), Quaternion.identity);
            PoolMaster.GetInstance().SetFollowTarget(tra, transform, true);
            fish fi = tra.GetComponent<fish>();
            _fishs.Add(fi);
        }
        Vector3[] path = new Vector3[4];
        path[0] = posStart;
        path[3] = posEnd;
        // The inner control points sit 1/4 and 3/4 of the way along with ±200 vertical jitter.
        // Example: with x from 1540 to -1540, path[1].x is 770. CatmullRom then bends the route
        // through them.
        path[1] = new Vector2(posStart.x * 0.75f + posEnd.x * 0.25f, posStart.y * 0.75f + posEnd.y * 0.25f + Random.Range(-200, 200));
        path[2] = new Vector2(posStart.x * 0.25f + posEnd.x * 0.75f, posEnd.y * 0.75f + posStart.y * 0.25f + Random.Range(-200, 200));
        Debug.Log(posStart + ":" + posEnd);
        // SetLookAt turns the parent to face along the path; when the path finishes, the fish and
        // the parent go back to the pool.
        transform.DOPath(path, origTime, PathType.CatmullRom, PathMode.Full3D, 10).SetLookAt(1f, new Vector3(1, 0, 0)).OnComplete(() =>
        {
            ClearFishs();
            PoolMaster.GetInstance().DespawnItem(transform);
        });
    }
    void ClearFishs()
    {
        // Emptying the list keeps a reused item from holding fish that were already returned.
        for (int i = 0, count = _fishs.Count; i < count; i++)
        {
            PoolMaster.GetInstance().DespawnItem(_fishs[i].transform);
        }
        _fishs.Clear();
    }
    public override void SpeedUp()
    {
        base.SpeedUp();
        transform.DOKill(false);
        Vector2 pos = transform.position;
        // The path is dropped for a straight run to posEnd. Its time scales with the distance left
        // over a full crossing of Screen.width + 2 × offsetX. Example: 1540 left of 3080, origTime
        // 20 and speedPower 2 give 0.5 × 20 / 2 = 5 s.
        transform.DOMove(posEnd, ((pos - posEnd).magnitude) / (Screen.width + (2 * offsetX)) * origTime / speedPower).SetEase(Ease.OutSine).OnComplete(() =>
          {
              ClearFishs();
              PoolMaster.GetInstance().DespawnItem(transform);
          });
        for (int i = 0, count = _fishs.Count; i < count; i++)
        {
            _fishs[i].setSpeed(speedPower * 0.5f);
        }
    }
}


public class map3_dust : Map_Mid_Items
{
    [SerializeField] private float _distanceScale;
    [SerializeField] private float _duration;
    [SerializeField] private float _rotPower;
    [SerializeField] private AnimationCurve _moveCurve;

    private Vector2 posCenter = Vector2.zero;
    private Vector2 posStart;
    private float addDistance;
    private int width;
    private int height;
    private int offsetX = 1000;
    private int count;
    private List<dust> _dusts = new List<dust>();
    public override void InitMapItems(int direction)
    {
        base.InitMapItems(direction);
        if (width == 0)
        {
            width = Screen.width;
        }
        if (height == 0)
        {
            height = Screen.height;
        }
        if (posCenter == Vector2.zero)
        {
            posCenter = new Vector2(0, height * 0.25f);
        }
        // Dust starts beyond the screen edge on the Direction side, slightly below the cached
        // centre.
        posStart = posCenter + new Vector2(Direction * (width * 0.5f + offsetX), -height * 0.05f);

        count = M_Functions.RandomInt(5) + 10;
        _dusts.Clear();
        transform.position = posStart;
        for (int i = 0; i < count; i++)
        {
            Transform tra = PoolMaster.GetInstance().SpawnItem(PoolType.map_dust, transform.position + new Vector3(UnityEngine.Random.Range(-360, 360), UnityEngine.Random.Range(-180, 180)), Quaternion.identity);
            PoolMaster.GetInstance().SetFollowTarget(tra, transform, true);
            dust dt = tra.GetComponent<dust>();
            dt.InitDust(Direction);
            _dusts.Add(dt);
        }

        transform.DOKill(false);
        // The move covers 100 crossings over 100 × origTime (scaled by a random 0.8–1.2), and the
        // delayed calls below end the item before most of it plays.
        transform.DOBlendableLocalMoveBy(transform.localPosition + Vector3.left * direction * (Screen.width + offsetX * 2) * 100, origTime * 100 * Random.Range(0.8f, 1.2f));

        // At 90% of origTime the dust sprites fade out over the remaining 10%, then the dust and
        // the parent return to the pool.
        Common_Expand.delayCall(this, () =>
        {
            for (int i = 0, count = _dusts.Count; i < count; i++)
            {
                MyDotweenAdd.FadeSpriteTo(_dusts[i].gameObject, 0f, origTime * 0.1f, Ease.Linear);
            }
            Common_Expand.delayCall(this, () =>
            {
                ClearDusts();
                PoolMaster.GetInstance().DespawnItem(transform);
            }, origTime * 0.1f);
        }, origTime * 0.9f);
    }

    public override void SpeedUp()
    {
        base.SpeedUp();
    }

    public override void AddSpeed(float distance)
    {
        if (distance == 0)
            return;
        base.AddSpeed(distance);
        // Example: distance 10, scale 2, duration 0.5 and origTime 20 give a 0.5-unit blended push
        // left. Each dust gets that push times _rotPower for its own reaction.
        addDistance = distance * _distanceScale * _duration / origTime;

        transform.DOBlendableLocalMoveBy(Vector3.left * addDistance, _duration)
            .SetEase(_moveCurve);
        for (int i = 0, count = _dusts.Count; i < count; i++)
        {
            _dusts[i].AddSpeed(_duration, addDistance * _rotPower);
        }
    }

    void ClearDusts()
    {
        for (int i = 0, count = _dusts.Count; i < count; i++)
        {
            PoolMaster.GetInstance().DespawnItem(_dusts[i].transform);
        }
        _dusts.Clear();
    }
}
