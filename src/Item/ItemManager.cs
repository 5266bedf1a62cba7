/*
 * Drives one piece on a match-style grid. It works out its grid cell from its local position and
 * plays legacy Animation clips for clicks, landings, punches and hints. It walks queued drop paths
 * frame by frame in Update. droping turns grid-coordinate paths into local positions and queues
 * them. Update moves along the first path at the speed M_GamePlay reports, hops through door cells
 * to the next queued path, and plays a landing clip through DropItem on the last one. Bomb boxes,
 * magic bottles, dragons, bird eggs and cookie clowns add their own countdown, Spine or
 * child-object state, driven by the Spine callbacks state_Event and state_End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// The numeric value matters. Types 6 and above skip click, hint and unclick clips unless they
    /// are Dragon. Only value 0 takes sorting-order changes in SetItemLayer and ResetItemLayer, and
    /// only non-zero values get the landing rescale check in Update.
    /// </summary>
    public M_ItemType ItemType;
    public M_ItemAnimState AnimState;
    /// <summary>
    /// Chooses the sprite index in setSprite, the bat sprite config, the dragon stage and
    /// special-collect eligibility; setSpecialAnim, BeScoreched and DragonLevelUp overwrite it at
    /// runtime.
    /// </summary>
    public M_ItemColor m_Color;
    public SpriteRenderer m_spriteRenderer;
    /// <summary>
    /// setSprite indexes this with 0 to 6, so it needs seven entries once Color_Bless is used;
    /// colors it does not list fall back to entry 0.
    /// </summary>
    public Sprite[] m_sprites;
    public Sprite m_ScorechedSprite;
    public Sprite[] m_newSprChange;
    
    private GameObject m_hint;
    private Transform m_transform;
    /// <summary>
    /// Legacy Animation on the "Item" child. Several methods fetch it again with Find before use,
    /// so they work even if they run before Start.
    /// </summary>
    private new Animation animation;
    private Transform m_itemTransform;


    /// <summary>
    /// Set by ClickedStart; Update waits for the ClickStart clip to reach its end and then switches
    /// to a looping ItemClicked clip.
    /// </summary>
    private bool isClickStart;
    private bool isItemClicked;
    /// <summary>
    /// Copied from droping's isSpecail argument and checked only when the item lands at the end of
    /// its last queued path.
    /// </summary>
    private bool isCollectSpecail; //是否是加分的特殊元件


    /// <summary>
    /// While true, Update samples x each frame to choose between the straight and the sideways
    /// falling clips.
    /// </summary>
    private bool isDrop;
    /// <summary>
    /// isHintStart and isHintStop are requests; Update turns them into isHinting or clears it. A
    /// stop only takes effect while a hint is running, and it calls HintMoveEnd.
    /// </summary>
    private bool isHintStart;
    private bool isHintStop;
    private bool isHinting;
    /// <summary>
    /// Count of AddMagic calls on a magic bottle, capped at 3; setSpecialAnim resets it to 0 for
    /// bottle colors. state_End reads it to choose the next bottle stage.
    /// </summary>
    private int magicPower;
    /// <summary>
    /// Index of the waypoint being approached inside the first queued path; reset to 0 whenever a
    /// path is removed.
    /// </summary>
    private int index;

    /// <summary>
    /// 0 straight, 1 left, 2 right, 3 the "S" clip; the same numbers select the clip in
    /// DropingOrSlip.
    /// </summary>
    private int DropState;
    /// <summary>
    /// Refreshed every frame while paths are queued. PassDoorInEffect also reads it to move the
    /// fading clone.
    /// </summary>
    private float speed;
    /// <summary>
    /// Local y at the moment droping was called. On landing, the fall height in steps of 160 units
    /// is taken from it.
    /// </summary>
    private float localPosY;

    /// <summary>
    /// Number shown on a bomb box, found under Power/Text. SetBombBox assigns it; reSetBombPower,
    /// resetPower and BombClearance use it directly.
    /// </summary>
    private TextMesh m_BombPower;
    private SkeletonAnimation m_ItemAnimation;

    private GameObject m_DragonNest;
    private GameObject m_DragonEgg;
    private GameObject m_DragonBaby;

    private DragonManager m_DragonManager;

    private System.Action _DropCallBack;

    /// <summary>
    /// Grid cell equals the rounded local position divided by UnitScale, plus 4. For example, local
    /// x of −2·UnitScale gives X = 2. Set in Start, and again 0.01 s after droping with the path's
    /// final cell.
    /// </summary>
    public int X;
    public int Y;
    public bool isIcing;
    /// <summary>
    /// Set by StartFiveMarchDance; AddMagic checks it and stops the dance before changing the
    /// bottle.
    /// </summary>
    private bool isFiveDance;
    public bool m_batSprChange;
    /// <summary>
    /// When SetBombBox is called with isNew, the next ChangeBombPower call is swallowed and only
    /// clears this flag.
    /// </summary>
    private bool isNewCreate;
    /// <summary>
    /// Set by BombClearance; after that, countdown events and the xiangzi_1_TZ completion are
    /// ignored.
    /// </summary>
    private bool isBeenClean;
    /// <summary>
    /// Makes BirdEggHatch act only once.
    /// </summary>
    private bool isHatched;
    [SerializeField] Sprite m_sprite_Icing;



    /// <summary>
    /// On the first Update for march types, the hint lock is armed so the first hint waits a full
    /// HintTime.
    /// </summary>
    private bool isFirstHint = true;
    /// <summary>
    /// IsCookieClownReadyFly decrements the current step and reports ready below 1. After droping
    /// sets it to 3, the third call returns true. After CookieClownFly sets it to 2, the second
    /// call does.
    /// </summary>
    private int CookieClownFlyStep = 2;
    private int CookieClownCurrentStep = 3;
    /// <summary>
    /// 10000 marks "no previous sample". DropingOrSlip(0) puts it back into x1, so the next frame
    /// only records a position and does not compare.
    /// </summary>
    private float x0 = 10000f;

    private float x1 = 10000f;

    

    /// <summary>
    /// Countdown start value saved by SetBombBox and restored by reSetBombPower and resetPower.
    /// </summary>
    private int origPower = 5;

    /// <summary>
    /// 道具当前炸弹倒计时
    /// </summary>
    public int m_Power = 1;

    /// <summary>
    /// The danger color is applied when a bomb countdown reaches exactly 3; resetPower restores the
    /// safe color.
    /// </summary>
    private Color ColorBomb_Danger = new Color(250f / 255f, 65f / 255f, 1f / 255f);
    private Color ColorBomb_Safe = new Color(92f / 255f, 54f / 255f, 4f / 255f);

    /// <summary>
    /// Queue of drop paths in local coordinates. Only the first is walked. Extra entries are the
    /// legs after a door or other hop and are taken over when the current leg ends.
    /// </summary>
    private List<Vector3[]> Path_DropList = new List<Vector3[]>();

    /// <summary>
    /// Seconds between hint moves while hinting. HintTime is the wait before march-type hints, and
    /// FiveMarch switches it between 2 and 10.
    /// </summary>
    private float MoveHintTime = 2;
    private float HintTime = 5;

    public bool _isDrop
    {
        get { return isDrop; }
        set
        {
            isDrop = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Caches the transforms and the Animation component used by Update and most methods.
        m_transform = transform;
        m_itemTransform = m_transform.Find("Item");
        animation = m_itemTransform.GetComponent<Animation>();
        gameObject.tag = "Items";

        // Each special type looks up its own child objects; Dragon then shows the stage that
        // matches its color.
        switch (ItemType)
        {
            case M_ItemType.Dragon:
                m_DragonBaby = m_itemTransform.Find("Dragon").gameObject;
                m_DragonManager = m_DragonBaby.GetComponent<DragonManager>();
                m_DragonNest = m_itemTransform.Find("DragonNest").gameObject;
                m_DragonEgg = m_itemTransform.Find("DragonEgg").gameObject;
                RefreshDragon();
                break;
            case M_ItemType.BirdEgg:
                m_DragonEgg = m_itemTransform.Find("DragonEgg").gameObject;
                m_DragonBaby = m_itemTransform.Find("Dragon").gameObject;
                m_DragonManager = m_DragonBaby.GetComponent<DragonManager>();
                break;
            case M_ItemType.CookieClown:
                m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
                // After the one-shot "chufa" clip completes, State_Complete switches the clown to
                // a looping "huxi" clip.
                m_ItemAnimation.state.Complete += State_Complete;
                break;
        }


        m_transform.localScale = Vector3.one;
        // Same cell formula as X and Y use elsewhere: local position over UnitScale, rounded,
        // offset by 4.
        X = Mathf.RoundToInt(m_transform.localPosition.x / M_GamePlay.Instance.UnitScale) + 4;
        Y = Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale) + 4;
    }

    private void State_Complete(Spine.TrackEntry trackEntry)
    {
        // Matches the finished track by its string form against clip names; other clips are
        // ignored.
        switch (trackEntry.ToString())
        {
            case "chufa":
                m_ItemAnimation.state.SetAnimation(0, "huxi", true);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isClickStart)
        {
            // ClickStart plays once. When its normalized time reaches 1, the item moves to a
            // looping ItemClicked clip.
            if (animation["ClickStart"].normalizedTime >= 1)
            {
                animation.Play("ItemClicked");
                animation.wrapMode = WrapMode.Loop;
                isItemClicked = true;
                isClickStart = false;
            }
        }
        if (isDrop)
        {
            // Shifts last frame's x into x0 and samples the current x.
            x0 = x1;
            x1 = m_transform.localPosition.x;
            // Right after a reset there is no earlier sample, so this frame only records one.
            if (x0 == 10000f)
            {
                return;
            }
            // While falling straight, a horizontal step over 1 unit in a frame switches to a
            // sideways clip. For example, x0 100 and x1 104 calls DropingOrSlip(2), which plays
            // "DropingR". While sliding, a step under 1 returns to the straight clip.
            if (DropState == 0)
            {
                if (Mathf.Abs(x1 - x0) > 1)
                {
                    if (x1 - x0 > 0)
                    {
                        DropingOrSlip(2);
                    }
                    else
                    {
                        DropingOrSlip(1);
                    }
                }
            }
            else
            {
                if (Mathf.Abs(x1 - x0) < 1)
                {
                    DropingOrSlip(0);
                }
            }
        }

        if (isHintStart && !isHinting)
        {
            isHintStart = false;
            isHinting = true;
        }
        if (isHintStop && isHinting)
        {
            isHintStop = false;
            isHinting = false;
            MoveEffectManager.Instance.HintMoveEnd((gameObject));
        }
        if (Path_DropList.Count > 0)
        {
            // Speed is read every frame so changes in M_GamePlay's drop speed apply mid-fall.
            speed = M_GamePlay.Instance.getDropSpeed();
            if (index >= Path_DropList[0].Length)
            {
                index = Path_DropList[0].Length - 1;
            }
            // A waypoint counts as reached once y is within 2 units above it; the index then
            // advances, clamped to the last point.
            if (m_transform.localPosition.y <=
                Path_DropList[0][index].y + 2.0f)
            {
                index++;
                if (index >= Path_DropList[0].Length)
                {
                    index = Path_DropList[0].Length - 1;
                }
            }

            if (Path_DropList[0][index] != m_transform.localPosition)
            {
                // Moves along the unit direction toward the waypoint by speed × deltaTime. For
                // example, with speed 1000 and deltaTime 0.016, the step is 16 units.
                m_transform.localPosition +=
                    ((Path_DropList[0][index] - m_transform.localPosition) /
                     (Path_DropList[0][index] - m_transform.localPosition).magnitude) *
                    (speed * Time.deltaTime);
            }

            // The end of the current leg uses the same 2-unit tolerance against the path's last
            // point.
            if (m_transform.localPosition.y <=
                Path_DropList[0][Path_DropList[0].Length - 1].y + 2.0f)
            {
                if (Path_DropList.Count > 1)
                {
                    //进入门洞后转移位置
                    Vector2 pos = Path_DropList[0][Path_DropList[0].Length - 1] / M_GamePlay.Instance.UnitScale +
                                  new Vector3(4, 4, 0);
                    int x = Mathf.RoundToInt(pos.x);
                    int y = Mathf.RoundToInt(pos.y);
                    // The leg is removed before Path_DropList[0][0] is read below, so that index
                    // now refers to the next leg's start. If the cell is not a door, the item
                    // simply continues onto that leg.
                    Path_DropList.RemoveAt(0);
                    index = 0;

                    //是否是门洞口
                    if (M_GamePlay.Instance.CheckIsDoorIn(x, y))
                    {
                        //入口动画
                        float destroyTime = 180 / speed;
                        // A copy without ItemManager stays behind to fade and shrink at the
                        // entrance while the real item jumps to the exit.
                        GameObject cloneObject = Instantiate(gameObject, transform.parent);
                        Destroy(cloneObject.GetComponent<ItemManager>());
                        cloneObject.transform.localPosition = transform.localPosition;
                        StartCoroutine(PassDoorInEffect(cloneObject.transform, destroyTime * 0.6f));
                        M_GamePlay.Instance.DoorInAnim(x, y);
                        m_transform.localPosition = Path_DropList[0][0] + Vals.Inst.passDoorInfo.OutPosOffset;
                        //出口动画
                        m_transform.localScale = Vector3.one;
                        // From() makes the scale tween run from 0 up to the current scale of 1, so
                        // the item grows out of the exit.
                        m_transform.DOScale(0, destroyTime).SetEase(Vals.Inst.passDoorInfo.Out_Curve_Scale).From();
                        M_GamePlay.Instance.DoorOutAnim(x, y);
                    }
                }
                else
                {
                    // Snaps exactly to the final point. The drop clip is then chosen from the fall
                    // height: a fall of 480 units gives round(3) and plays "Drop3".
                    m_transform.localPosition = Path_DropList[0][Path_DropList[0].Length - 1];
                    resetRotation();
                    DropItem(Mathf.RoundToInt((localPosY - Path_DropList[0][Path_DropList[0].Length - 1].y) / 160f));
                    bool isSpecialCollected = false;
                    if (isCollectSpecail) //重力下落至底部锚点时，判断是否被特殊收集
                    {
                        if (m_Color == M_ItemColor.Color_CookieDog || m_Color == M_ItemColor.Color_specail ||
                            m_Color == M_ItemColor.Color_CookieClown || m_Color == M_ItemColor.Color_specail_Pos1 ||
                            m_Color == M_ItemColor.Color_specail_Pos2 || m_Color == M_ItemColor.Color_specail_Pos3)
                        {
                            // Only the listed colors are collected on landing, and only when
                            // droping flagged the fall as special.
                            MoveEffectManager.Instance.SpecialCollect(gameObject, 0f);
                            isSpecialCollected = true;
                        }
                    }

                    if (!isSpecialCollected && (int) ItemType != 0)
                    {
                        // Items left above 1.4 scale ease back to 1 over 0.5 s.
                        if(m_transform.localScale.x>1.4f)m_transform.DOScale(1.0f,0.5f).SetEase(Ease.InOutBack);
                    }

                    // Removing the last leg empties the queue, so the path-walking block stops
                    // running.
                    Path_DropList.RemoveAt(0);
                    index = 0;
                }
            }
        }


        if (isHinting)
        {
            // hintItemMove is gated by Common_Expand.isTimeLock with a per-instance key and
            // MoveHintTime, so hint moves are spaced out rather than sent every frame.
            if(Common_Expand.isTimeLock(GetInstanceID() + "_hint_Move", MoveHintTime))return;
            MoveEffectManager.Instance.hintItemMove((gameObject));
        }
        
        else if (ItemType == M_ItemType.FourMarch_Column || ItemType == M_ItemType.FourMarch_Row ||
                 ItemType == M_ItemType.CrossMarch)
        {
            // The first call arms the per-instance lock, so the first hint waits for HintTime.
            if (isFirstHint)
            {
                isFirstHint = false;
                Common_Expand.isTimeLock((GetInstanceID() + "_hint"), HintTime);
            }
            if (Common_Expand.isTimeLock((GetInstanceID() + "_hint"), HintTime))
            {
                return;
            }

            // Exact scale 1 keeps hints from firing while a scale tween is running.
            if (m_transform.localScale.x == 1)
            {
                MoveEffectManager.Instance.hintMultyItem((gameObject));
            }
        }
        else if (ItemType == M_ItemType.FiveMarch)
        {
            if (isFirstHint)
            {
                isFirstHint = false;
                Common_Expand.isTimeLock((GetInstanceID() + "_hint"), HintTime);
            }
            if (Common_Expand.isTimeLock((GetInstanceID() + "_hint"), HintTime))
            {
                return;
            }

            if (m_transform.localScale.x == 1)
            {
                // If the five-march effect reports no hint, it retries after 2 s by resetting the
                // lock; otherwise the next hint waits 10 s.
                if (!m_itemTransform.GetComponent<MultyExPlosionEffect_5>().Hint())
                {
                    HintTime = 2;
                    Common_Expand.ResetTimeLock((GetInstanceID() + "_hint"));
                }
                else
                  HintTime = 10;
            }
        }
        
    }

    /// <summary>
    /// 进入门洞时的特效
    /// </summary>
    private IEnumerator PassDoorInEffect(Transform _cloneTrans, float time)
    {
        // Fades and shrinks the clone over the given time, and slides it down at the current drop
        // speed.
        MyDotweenAdd.FadeSpriteTo(_cloneTrans.gameObject, 0, time, Ease.Linear);
        _cloneTrans.DOScale(0, time);
        float offsetY = 0;
        // The loop runs only while InPosOffset.y is below zero; otherwise the clone is destroyed
        // at once.
        while (offsetY > Vals.Inst.passDoorInfo.InPosOffset.y)
        {
            yield return null;
            _cloneTrans.localPosition += Vector3.down * (speed * Time.deltaTime);
            offsetY -= speed * Time.deltaTime;
        }
        Destroy(_cloneTrans.gameObject);
    }

    public void droping(Vector3[] Path, bool isSpecail, Action DropCallBack)
    {
        // The callback is only stored here.
        _DropCallBack = DropCallBack;
        Vector3[] path = new Vector3[Path.Length];
        for (int i = 0, maxi = Path.Length; i < maxi; i++)
        {
            // Grid points become local coordinates: (p − (4, 4)) × UnitScale. For example, cell
            // (4, 6) becomes (0, 2·UnitScale).
            path[i] = (Path[i] - new Vector3(4, 4, 0)) * M_GamePlay.Instance.UnitScale;
        }

        // When nothing is queued and the path starts on a door exit cell, the item jumps straight
        // to the path's first point.
        if (Path_DropList.Count < 1 && M_GamePlay.Instance.FloorPool[(int) Path[0].x, (int) Path[0].y].isDoorOut)
        {
            transform.localPosition = path[0];
        }
        Path_DropList.Add(path);
        Vector3 FinalPos = path[path.Length - 1];
        // X and Y point at the destination cell shortly after the call, not at the current
        // position.
        Common_Expand.delayCall(this, () =>
        {
            X = Mathf.RoundToInt(FinalPos.x / M_GamePlay.Instance.UnitScale) + 4;
            Y = Mathf.RoundToInt(FinalPos.y / M_GamePlay.Instance.UnitScale) + 4;
        }, 0.01f);
        CookieClownCurrentStep = CookieClownFlyStep + 1;
        // Later legs queued mid-fall record the current y, so the landing height is measured from
        // that point.
        localPosY = transform.localPosition.y;
        if (localPosY <= FinalPos.y)
        {
            // Logs when the destination is not below the current position; the drop is still
            // queued.
            Debug.Log(string.Concat("错误掉落：", transform.localPosition, "->", FinalPos));
        }
        isCollectSpecail = isSpecail;
        _isDrop = true;
        DropingOrSlip(0);
    }

    public void hint()
    {
        // Types numbered 6 and above, except Dragon, have no hint animation.
        if ((int) ItemType >= 6 && ItemType != M_ItemType.Dragon)
        {
            return;
        }

        isHintStart = true;
        isHintStop = false;
    }

    /// <summary>
    /// After a random delay of up to 0.3 s, it spawns a pooled Spine effect that follows this item,
    /// with slight timescale jitter, and hides the item's sprite.
    /// </summary>
    IEnumerator startAnimation(string m_animName)
    {
        yield return new WaitForSeconds(Random.Range(0f, 0.3f));
        m_hint = PoolMaster.GetInstance()
            .SpawnItem(PoolType.MultyExplosionEffect, Vector2.zero, Quaternion.identity).gameObject;
        PoolMaster.GetInstance().SetFollowTarget(m_hint.transform, m_transform, false);
        m_hint.transform.localPosition = new Vector3(0, 5, -0.5f);
        m_hint.GetComponent<SkeletonAnimation>().state.SetAnimation(0, m_animName, true);
        m_hint.GetComponent<SkeletonAnimation>().timeScale = Random.Range(0.98f, 1.02f);
        m_itemTransform.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void HenDestroy()
    {
        animation.CrossFade("HenDestroyItem", 0.1f);
        animation.wrapMode = WrapMode.Once;
    }
    public void stopAnimaiton()
    {
        if ((int) ItemType >= 6 && ItemType != M_ItemType.Dragon)
        {
            return;
        }
        // Only a request; Update ends the hint on its next frame if one is running.
        isHintStop = true;
    }

    /// <summary>
    /// Uses the live position rather than X and Y, so it reflects where the item is mid-drop, and
    /// returns that cell's CanMove.
    /// </summary>
    public bool CanItemMove()
    {
        float UnitScale = M_GamePlay.Instance.UnitScale;
        int x = Mathf.RoundToInt(m_transform.localPosition.x / UnitScale) + 4;
        int y = Mathf.RoundToInt(m_transform.localPosition.y / UnitScale) + 4;
        SquareManager squareScript = M_GamePlay.Instance.FloorPool[x, y];
        bool isMainMapSquare = squareScript.CanMove;
        return isMainMapSquare;
    }

    /// <summary>
    /// 被鼠标左键点击时的效果
    /// </summary>
    public void ClickedStart()
    {
        if ((int) ItemType >= 6 && ItemType != M_ItemType.Dragon)
        {
            return;
        }
        animation.CrossFade("ClickStart", 0.1f);
        animation.wrapMode = WrapMode.Once;
        // Update watches this flag and switches to the looping clicked clip once ClickStart ends.
        isClickStart = true;
    }
    /// <summary>
    /// 鼠标止住的效果
    /// </summary>
    public void ClickedEnd()
    {
        if ((int) ItemType >= 6 && ItemType != M_ItemType.Dragon)
        {
            return;
        }
                // The clicked loop is stopped before the end clip so it does not keep running
                // under the crossfade.
                animation.Stop();
        animation.CrossFade("ClickEnd", 0.1f);
        animation.wrapMode = WrapMode.Once;
    }
    /// <summary>
    /// 下落至底部后敲击
    /// </summary>
    /// <param name="Height"></param>
    public void DropItem(int Height)
    {
        _isDrop = false;
        resetRotation();
        resetScale();
        string dropping = "Drop";
        // Heights 1 to 9 pick "Drop1" to "Drop9". Any other height, including 0 from a very short
        // fall, logs and uses "Drop1".
        if (Height > 0 && Height < 10)
        {
            dropping += Height;
        }
        else
        {
            Debug.Log("drop height out of range! ->" + Height);
            dropping = "Drop1";
        }

        animation.CrossFade(dropping, 0.1f);
        animation[dropping].wrapMode = WrapMode.Once;
        animation[dropping].normalizedSpeed = 2.5f;
        // Sorting follows the row: local y over UnitScale plus 4, rounded.
        M_Functions.SetItemLayer(gameObject,
            Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4));
    }
    /// <summary>
    /// 下落至底部未敲击
    /// </summary>
    public void NewItemDrop()
    {
        _isDrop = false;
        resetRotation();
        animation.CrossFade("NewItemDrop", 0.1f);
        animation["NewItemDrop"].normalizedSpeed = 4;
        animation.wrapMode = WrapMode.Once;
        M_Functions.SetItemLayer(gameObject,
            Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4));
    }

    /// <summary>
    /// 默认下落敲击
    /// </summary>
    public void Punch(int n = 0)
    {
        _isDrop = false;
        resetRotation();
        animation.CrossFade("Punch1", 0.1f);
        animation.wrapMode = WrapMode.Once;
    }
    
    public void PunchDropNew()
    {
        _isDrop = false;
        resetRotation();
        animation.CrossFade("Punch3", 0.1f);
        animation.wrapMode = WrapMode.Once;
    }

    public void explosionWave(int n)
    {
        if (ItemType == M_ItemType.Stone)
        {
            return;
        }
        // n = 0 plays ExplosionWave3, n = 1 plays ExplosionWave2, and any other value plays
        // ExplosionWave1. Stones never play a wave, and idle is queued after the wave.
        string dropping="ExplosionWave1";
        switch (n)
        {
            case 0:
                dropping = "ExplosionWave3";
                break;
            case 1:
                dropping = "ExplosionWave2";
                break;
        }
        _isDrop = false;
        resetRotation();
        if (animation != null)
        {
            animation.CrossFade(dropping, 0.1f);
            animation.wrapMode = WrapMode.Once;
            animation.CrossFadeQueued("ItemIdle", 0.1f);
        }
       
    }
    /// <summary>
    /// 下落开始
    /// </summary>
    public void DropingStart()
    {
        _isDrop = true;
        DropingOrSlip(0);
    }
    public void StartFiveMarchDance()
    {
        isFiveDance = true;
        animation = base.transform.Find("Item").GetComponent<Animation>();
        try
        {
            animation.CrossFade("FiveMarchDance", 0.1f);
            animation.wrapMode = WrapMode.Loop;
            // Loops the dance at a random speed of 4.5 to 5.5 times normal; an exception from a
            // missing clip is absorbed.
            animation["FiveMarchDance"].normalizedSpeed = 5 * Random.Range(0.9f, 1.1f);
        }
        catch (UnityException)
        {
        }
    }
    public void StopFiveMarchDance()
    {
        animation = base.transform.Find("Item").GetComponent<Animation>();
        animation.CrossFade("ItemIdle", 0.1f);
        animation.wrapMode = WrapMode.Once;
        try
        {
            // Removes the FiveEffect and Lighting(Clone) children if present. Find returns null
            // for a missing child, and the resulting exception is absorbed by the empty catch.
            if (m_transform.Find("FiveEffect").gameObject != null)
            {
                Destroy(m_transform.Find("FiveEffect").gameObject);
            }
        }
        catch { }
        try
        {
            Destroy(m_transform.Find("Lighting(Clone)").gameObject);
        }
        catch { }
      
    }
    public void StartFiveMarchPunch(bool isLocked)
    {
        animation = base.transform.Find("Item").GetComponent<Animation>();
        try
        {
            if (isLocked)
            {
                // A locked item plays the no-move punch variant.
                animation.CrossFade("Punch_5March_NoMove", 0.1f);
            }
            else
            {
                animation.CrossFade("Punch_5March", 0.1f);
            }
            animation.wrapMode = WrapMode.Once;
        }
        catch (UnityException)
        {
        }
    }

    public void DropingStart(int n)
    {
        _isDrop = true;
        DropingOrSlip(n);
    }

    void DropingOrSlip(int n)
    {
        // Stored so Update knows whether it is in straight mode (0) or sliding (non-zero).
        DropState = n;
        animation = base.transform.Find("Item").GetComponent<Animation>();

        string dropingName = "Droping";

        switch (n)
        {
            case 1:
                dropingName += "L";
                break;
            case 2:
                dropingName += "R";
                break;
            case 3:
                dropingName += "S";
                break;
            default:
                // Case 0 and any unknown n play the plain "Droping" clip and reset the x sample,
                // so slip detection starts over.
                x1 = 10000f;
                break;
        }

        // Starting from idle before the crossfade makes the falling clip blend in afresh even if
        // it was already playing.
        animation.Play("ItemIdle");
        animation.CrossFade(dropingName, 0.1f);
        animation.wrapMode = WrapMode.Loop;
    }
    /// <summary>
    /// 下落完成（下落至指定点）
    /// </summary>
    public void DropingEnd()
    {
        _isDrop = false;
        resetRotation();
        NewItemDrop();
    }

    public void DropKill()
    {
        // Kills tweens on the root transform and clears the queue, so Update stops moving the item
        // immediately.
        transform.DOKill(false);
        if (_isDrop)
        {
            _isDrop = false;
        }

        Path_DropList.Clear();
        resetRotation();
        animation = base.transform.Find("Item").GetComponent<Animation>();
        animation.Play("ItemIdle");
    }

    private void resetScale()
    {
        m_itemTransform.localScale = Vector3.one;
    }
    private void resetRotation()
    {
        try
        {
            // Rotation eases back to identity over 0.12 s on the Item child; any exception is
            // absorbed.
            m_itemTransform.DOLocalRotateQuaternion(Quaternion.identity, 0.12f);
        }
        catch
        {
        }
    }
    public void setSquareMarch()
    {
        var _batSpr = Vals.Inst.getBatSprCfg(m_Color);
        m_spriteRenderer.sprite = _batSpr._sprBase;
        // Sorting order 101 draws this above the default 100 that ResetItemLayer uses.
        m_spriteRenderer.sortingOrder = 101;
    }

    public void setSprite()
    {
        var index = 0;
        switch (m_Color)
        {
            case M_ItemColor.Color_B:
                index = 0;
                break;
            case M_ItemColor.Color_G:
                index = 1;
                break;
            case M_ItemColor.Color_O:
                index = 2;
                break;
            case M_ItemColor.Color_R:
                index = 3;
                break;
            case M_ItemColor.Color_V:
                index = 4;
                break;
            case M_ItemColor.Color_Y:
                index = 5;
                break;
            case M_ItemColor.Color_Bless:
                index = 6;
                break;

                
        }

        m_spriteRenderer.sprite = m_sprites[index];
    }

    /// <summary>
    /// 炸弹倒计时，-1，当值为1时爆炸(起始为5)
    /// </summary>
    public void tryChangePower(int n)
    {
        // A BombBox takes the new value unclamped and updates its label; the label turns to the
        // danger color at exactly 3. It returns before the corner update.
        int power = m_Power + n;

        if (ItemType == M_ItemType.BombBox)
        {
            if (m_BombPower == null) {
                
                m_BombPower = transform.Find("Power").Find("Text").GetComponent<TextMesh>();
                
            }
            m_Power = power;
            m_BombPower.text = m_Power.ToString();

            if (m_Power == 3) {   
                m_BombPower.color = ColorBomb_Danger;
                m_BombPower.transform.localScale = Vector2.one;
            }
            
            return;
        }
        // For other types, the value never drops below 1. For example, 2 with n = −3 gives −1,
        // which is stored as 1.
        if (power <= 1)
        {
            power = 1;
        }

        m_Power = power;

        try
        {
            // Pushes the value to a CornerManager on an Item/Corner(Clone) child when present; its
            // absence is absorbed.
            m_transform.Find("Item").Find("Corner(Clone)").GetComponent<CornerManager>().changePower(power);
        }
        catch
        {
        }
    }

    public void TryCleanPower()
    {
        // Lowers any power above 1 to 1, then updates the corner display the same way.
        if (m_Power > 1)
        {
            m_Power = 1;
        }

        try
        {
            m_transform.Find("Item").Find("Corner(Clone)").GetComponent<CornerManager>().changePower(m_Power);
        }
        catch
        {
        }
    }
    /// <summary>
    ///   增加一个特殊力（目前未限上限）
    /// </summary>
    public void tryGrow()
    {
        tryChangePower(1);
    }

    public void setSpecialAnim(M_SpecialAnim m_anim)
    {
        string animName = null;
        bool animStyle = true;

        // Bottle cases also set the matching color and reset magicPower, so AddMagic starts from
        // the first stage.
        switch (m_anim)
        {
            case M_SpecialAnim.Box:
                animName = "hezi_2_XH";
                break;
            case M_SpecialAnim.Pumpking:
                animName = "nangua_xunhuan";
                break;
            case M_SpecialAnim.PCItem_R:
                animName = "pingzi_xunhuan_hong";
                m_Color = M_ItemColor.Color_R;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_G:
                animName = "pingzi_XH_lv";
                m_Color = M_ItemColor.Color_G;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_V:
                animName = "pingzi_xunhuan_lv2";
                m_Color = M_ItemColor.Color_V;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_Y:
                animName = "pingzi_xunhuan_huang";
                m_Color = M_ItemColor.Color_Y;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_O:
                animName = "pingzi_xunhuan_cheng";
                m_Color = M_ItemColor.Color_O;
                magicPower = 0;
                break;
            case M_SpecialAnim.PCItem_B:
                animName = "pingzi_xunhuan_lan";
                m_Color = M_ItemColor.Color_B;
                magicPower = 0;
                break;
      
                
        }

        m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
        m_ItemAnimation.state.SetAnimation(0, animName, animStyle);
        // The Complete and Event handlers are added on every call.
        m_ItemAnimation.state.Complete += state_End;
        m_ItemAnimation.state.Event += state_Event;
    }

    public void BeScoreched()
    {
        m_Color = M_ItemColor.Color_specail_Scoreched;
        if (m_ScorechedSprite != null && m_spriteRenderer != null)
        {
            m_spriteRenderer.sprite = m_ScorechedSprite;
        }
    }

    public void SetBombBox(int n, bool isNew = false)
    {
        if (ItemType == M_ItemType.BombBox)
        {
            // Powers above 1 draw the number at 0.8 scale; the text is sorted at 100 and the Spine
            // clip speed gets random jitter.
            isNewCreate = isNew;
            m_BombPower = transform.Find("Power").Find("Text").GetComponent<TextMesh>();
            m_Power = n;
            if (m_Power > 1)
            {
                m_BombPower.transform.localScale = Vector2.one * 0.8f;
            }

            origPower = n;
            m_BombPower.text = m_Power.ToString();
            transform.Find("Power").Find("Text").GetComponent<MeshRenderer>().sortingOrder = 100;
            m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();

            m_ItemAnimation.state.Complete += state_End;
            m_ItemAnimation.state.Event += state_Event;
            m_ItemAnimation.state.TimeScale = Random.Range(0.95f, 1.05f);
        }
    }

    private void state_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (isBeenClean)
        {
            return;
        }

        switch (e.ToString())
        {
            // A "shuzi" event inside a bomb clip is what actually decrements the countdown. A "UI"
            // event ends bombing, marks the game over and plays the bomb sound.
            case "shuzi":
                tryChangePower(-1);
                break;
            case "UI":
                M_GamePlay.Instance.isBombing = false;
                LevelManager.Instance.isGameOver = true;
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Bomb_Actived);
                break;
        }
    }
    private void state_End(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            case "xiangzi_1_TZ":
                if (isBeenClean)
                {
                    break;
                }

                // When the countdown clip ends, the next loop depends on m_Power. At 0 or less,
                // the bomb explodes on top at sorting 300. At 1, it loops the danger clip. Above
                // 1, it loops the normal clip.
                if (m_Power <= 0)
                {
                    m_itemTransform.GetComponent<MeshRenderer>().sortingOrder = 300;
                    m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_RC", false);
                    m_BombPower.text = String.Empty;
                }
                else if (m_Power == 1)
                {
                    m_ItemAnimation.state.SetAnimation(0, "xiangzi_2_XH", true);
                }
                else
                {
                    m_ItemAnimation.state.SetAnimation(0, "xiangzi_1_XH", true);
                }

                break;
            case "xiangzi_TC":
                Destroy(gameObject);
                break;
            case "xiangzi_BZ_RC":
                // After the explosion clip, the bomb is destroyed if M_GamePlay reports a dead
                // bombing; otherwise it loops the exploded clip.
                if (M_GamePlay.Instance.IfIsDeadBombing())
                {
                    Destroy(gameObject);
                }
                else
                {
                    m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_XH", true);
                    m_BombPower.text = String.Empty;
                }

                break;
            case "xiangzi_BZ_TC":
                Destroy(gameObject);
                break;

            // Bottle stages: completing "pingzi_XH_lv_TZ" with magicPower 1 loops "pingzi_XH_lv2".
            // Completing the lv2 stage with magicPower 2 loops lv3. Completing the lv3 stage
            // destroys the bottle.
            case "pingzi_XH_lv_TZ":
                if (magicPower > 1)
                    break;
                m_ItemAnimation.state.SetAnimation(0, "pingzi_XH_lv2", true);
                break;
            case "pingzi_XH_lv2_TZ":
                if (magicPower > 2)
                    break;
                m_ItemAnimation.state.SetAnimation(0, "pingzi_XH_lv3", true);
                break;
            case "pingzi_XH_lv3_TZ":
                Destroy(gameObject);
                break;
        }
    }

        //练习场 重置炸弹倒计时
        public void reSetBombPower()
    {
        // Restores the starting countdown and the 0.8 label scale for powers above 1.
        m_Power = origPower;

        m_BombPower.text = m_Power.ToString();
        if (m_Power > 1)
        {
            m_BombPower.transform.localScale = Vector2.one * 0.8f;
        }
    }
    /// <summary>
    /// 炸弹倒计时数字改变 参数为数字的特效
    /// </summary>
    public void ChangeBombPower()
    {
        if (isNewCreate)
        {
            isNewCreate = false;
            return;
        }

        // Above 1 it plays the countdown clip after a delay. At 1 or less, it counts the bomb as
        // gone from the level, starts bombing, plays the explosion clip and retags the object
        // "Item_Bomb".
        if (m_Power > 1)
        {
            StartCoroutine(_ChangeBombPower());
        }
        else
        {
            LevelManager.Instance.BombsInLevel -= 1;
            M_GamePlay.Instance.isBombing = true;
            m_itemTransform.GetComponent<MeshRenderer>().sortingOrder = 300;
            m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_RC", false);
            m_BombPower.text = String.Empty;
            gameObject.tag = "Item_Bomb";
        }
    }
    /// <summary>
    /// 炸弹倒计时 掉落中 执行
    /// </summary>
    /// <returns></returns>
    private IEnumerator _ChangeBombPower()
    {
        // A random delay of up to 0.25 s staggers bombs. The tick sound plays only from 4 down and
        // at most once per second, through a lock key shared by all bombs.
        yield return new WaitForSeconds(Random.Range(0f, 0.25f));
        m_ItemAnimation.state.SetAnimation(0, "xiangzi_1_TZ", false);
        if (m_Power <= 4)
        {
            if (!Common_Expand.isTimeLock("BombPowerChange", 1f))
            {
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BombPowerChange);
            }
        }
    }

    public void BombClearance()
    {
        // Counts the bomb as removed and as collected. Its object is destroyed when the
        // "xiangzi_TC" clip completes in state_End.
        LevelManager.Instance.BombsInLevel -= 1;
        isBeenClean = true;
        SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Bomb, 1, false);
        m_ItemAnimation.state.SetAnimation(0, "xiangzi_TC", false);
        m_BombPower.text = String.Empty;
    }

    public void CleanBombFrog()
    {
        // Destroyed by state_End when this clip completes.
        m_ItemAnimation.state.SetAnimation(0, "xiangzi_BZ_TC", false);
    }

    public void resetPower()
    {
        m_BombPower.color = ColorBomb_Safe;
        // Raises the countdown back to origPower only if it has fallen below it; a higher value is
        // kept.
        if (m_Power < origPower)
        {
            m_Power = origPower;
            m_BombPower.text = m_Power.ToString();
        }

        if (m_Power > 1)
        {
            m_BombPower.transform.localScale = Vector2.one * 0.8f;
        }
    }

    public void SetMagicBottle()
    {
        m_ItemAnimation = transform.Find("Item").GetComponent<SkeletonAnimation>();
        // state_End is attached to both End and Complete, so a bottle stage can advance when its
        // clip is interrupted as well as when it finishes.
        m_ItemAnimation.state.End += state_End;
        m_ItemAnimation.state.Complete += state_End;
        m_ItemAnimation.state.Event += state_Event;
        m_ItemAnimation.state.TimeScale = Random.Range(0.95f, 1.05f);
    }

    public void AddMagic()
    {
        if (magicPower > 2)
        {
            return;
        }

        if (isFiveDance)
        {
           StopFiveMarchDance();
        }
        magicPower++;
        string animName = String.Empty;
        // Only green bottles have stage names here, so other colors count magic without animating.
        switch (m_Color)
        {

            case M_ItemColor.Color_G:
                animName = "pingzi_XH_lv";
                break;
   
           
        }

        if (animName != String.Empty && magicPower < 4)
        {
            // Builds the stage name from the count: 1 gives "pingzi_XH_lv_TZ", 2 gives
            // "pingzi_XH_lv2_TZ" and 3 gives "pingzi_XH_lv3_TZ". The third stage also lifts the
            // bottle 500 sorting steps and calls magicBottleClean.
            animName = animName + (magicPower > 1 ? magicPower.ToString() : String.Empty) + "_TZ";

            m_ItemAnimation.state.SetAnimation(0, animName, false);
            if (magicPower > 2)
            {
                MeshRenderer meshRenderer = m_itemTransform.GetComponent<MeshRenderer>();
                meshRenderer.sortingOrder += 500;
                M_GamePlay.Instance.magicBottleClean();
            }
        }
    }

    public bool isMagicFull()
    {
        // Reports full from the second magic onward, one step before the bottle clears.
        if (magicPower >= 2)
        {
            return true;
        }

        return false;
    }

    public bool IsCookieClownReadyFly()
    {
        CookieClownCurrentStep--;
        if (CookieClownCurrentStep < 1)
        {
            return true;
        }

        return false;
    }

    //这是用于正在飞的小饼干锁，元件死亡后移除当前小饼干
    public void waitFlying(bool isLastState)
    {
        // Types above 6 are registered only for their last state. Registration is kept unique, and
        // OnDestroy removes the entry.
        if (!isLastState && (int) ItemType > 6)
        {
            return;
        }

        if (!M_GamePlay.Instance.flyItems.Contains(gameObject))
        {
            M_GamePlay.Instance.flyItems.Add(gameObject);
        }
    }
    void OnDestroy()
    {
        if (M_GamePlay.Instance.flyItems.Contains(gameObject))
        {
            // Removing a flying item also sets M_GamePlay's game-over wait to 0.3 s.
            M_GamePlay.Instance.gameoverWaitTime = 0.3f;
            M_GamePlay.Instance.flyItems.Remove(gameObject);
        }

        if (LevelManager.Instance.flyItemToExtend.Contains(gameObject))
        {
            LevelManager.Instance.flyItemToExtend.Remove(gameObject);
        }
    }

    public void SetItemLayer(int new_sortingOrder)
    {
        if ((int) ItemType != 0)
        {
            return;
        }

        m_itemTransform.GetComponent<Renderer>().sortingOrder = new_sortingOrder;
    }

    public void ResetItemLayer()
    {
        if ((int) ItemType != 0)
        {
            return;
        }

        // 100 is the default order; setSquareMarch uses 101 to draw above it.
        m_itemTransform.GetComponent<Renderer>().sortingOrder = 100;
    }

    public void RefreshDragon()
    {
        if (ItemType == M_ItemType.Dragon)
        {
            // Dragon1 shows egg and nest, Dragon2 shows only the egg, and Dragon3 shows only the
            // baby; other colors change nothing.
            switch (m_Color)
            {
                case M_ItemColor.Color_Dragon1:
                    m_DragonEgg.SetActive(true);
                    m_DragonBaby.SetActive(false);
                    m_DragonNest.SetActive(true);
                    break;
                case M_ItemColor.Color_Dragon2:
                    m_DragonEgg.SetActive(true);
                    m_DragonBaby.SetActive(false);
                    m_DragonNest.SetActive(false);
                    break;
                case M_ItemColor.Color_Dragon3:
                    m_DragonEgg.SetActive(false);
                    m_DragonBaby.SetActive(true);
                    m_DragonNest.SetActive(false);
                    break;
            }
        }
    }

    public void DragonLevelUp()
    {
        if (ItemType == M_ItemType.Dragon)
        {
            // Each level-up advances one stage with an egg-break effect. At stage 3 it triggers
            // collection instead. The sorting layer is refreshed afterward whatever the type.
            switch (m_Color)
            {
                case M_ItemColor.Color_Dragon1:
                    m_Color = M_ItemColor.Color_Dragon2;
                    m_DragonManager.EggBreak(m_DragonBaby.transform.position);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg1);
                    RefreshDragon();
                    break;
                case M_ItemColor.Color_Dragon2:
                    m_Color = M_ItemColor.Color_Dragon3;
                    m_DragonManager.EggBreak(m_DragonBaby.transform.position);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg1);
                    RefreshDragon();
                    break;
                case M_ItemColor.Color_Dragon3:
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg2);
                    m_DragonManager.DragonCollect();
                    break;
            }
        }

        M_Functions.SetItemLayer(gameObject,
            Mathf.RoundToInt(m_transform.localPosition.y / M_GamePlay.Instance.UnitScale + 4));
    }

    public void CookieClownFly()
    {
        // Resets the fly counter to 2 and plays "chufa"; State_Complete then loops "huxi".
        CookieClownCurrentStep = CookieClownFlyStep;
        m_ItemAnimation.state.SetAnimation(0, "chufa", false);
    }

    public void SetIcing()
    {
        isIcing = true;
        m_spriteRenderer.sprite = m_sprite_Icing;
    }
    
    public void BirdEggHatch()
    {
        if (ItemType != M_ItemType.BirdEgg)
        {
            Debug.LogError("这不是一个新鸡蛋元件!");
            return;
        }

        if (isHatched)
        {
            return;
        }

        // Marked first, so repeated calls return early. The egg is swapped for the baby, one of
        // two voices plays at random, and the dragon is collected at once.
        isHatched = true;
        m_DragonEgg.SetActive(false);
        m_DragonBaby.SetActive(true);
        m_DragonManager.EggBreak(m_DragonBaby.transform.position);
        if (Random.Range(0, 2) == 0)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg1);
        }
        else
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Egg2);
        }

        m_DragonManager.DragonCollect();
    }

    public void ResetNormalItem()
    {
        // Only these fields and the path queue are reset; sprites, animation state, X, Y,
        // magicPower and the bomb text keep their values.
        ItemType = M_ItemType.Normal;
        AnimState = M_ItemAnimState.stay;
        m_Power = 1;
        
        isClickStart = false; 
        isItemClicked = false; 
        isCollectSpecail = false;

        isDrop = false; 
        isHintStart = false; 
        isHintStop = false;
        isHinting = false;
        index = 0;
        DropState = 0; 

        Path_DropList.Clear();
    }
}
