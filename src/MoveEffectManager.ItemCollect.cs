/*
 * Flies cleared pieces from the board to their goal counters or to an extend-bomb slot, and
 * changes pieces and floor squares in place by adding power, swapping colour or peeling ice and
 * cookie layers. The collect routines share one pattern: mark the piece as flying in
 * M_GamePlay.flyItems, lift its sorting order, play a pooled burst, tween it along a path with
 * rotation and scale, and on completion credit the level manager, drop it from flyItems and
 * destroy it. The bless, grow and grass routines either attach a new corner badge to a power-1
 * piece or raise its existing power. checkSquare removes one layer per call from the floor square
 * at a board position.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MoveEffectManager : MonoBehaviour
{
  /// <summary>
  /// Collects a piece that always credits exactly 1 to its goal, whatever its power. The coroutine
  /// ends after one frame, while the tweens it schedules run on their own.
  /// </summary>
  IEnumerator CollectIceBear(GameObject m_item, Vector2 m_pos, int index)
  {
    if (!M_GamePlay.Instance.flyItems.Contains(m_item))
    {
      M_GamePlay.Instance.flyItems.Add(m_item);
    }
    // Pieces lower on the board fly longer: y=0 gives (0.6+0.4)*1.2 = 1.2s, and y=9 gives 0.6*1.2
    // = 0.72s.
    float time = 0.6f + 0.4f * (1 - m_pos.y / 9);
    time *= 1.2f;

    SpriteRenderer sr = m_item.transform.GetComponent<SpriteRenderer>();
    // Random.Range with ints excludes the top, so 150 to 249 is added, which lifts the flying
    // piece above the board pieces and staggers pieces that fly together.
    sr.sortingOrder += (UnityEngine.Random.Range(150, 250));

    float timer = 0;
    // A random delay of 0 to 0.1s keeps pieces cleared in the same frame from launching in
    // lockstep, and the null check covers a piece destroyed during that delay.
    DOTween.To(() => timer, x => timer = x, 1, UnityEngine.Random.Range(0, 0.1f)).OnComplete
    (() =>
    {
      if (m_item == null) return;
      var collectEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemCollectEffect, m_item.transform.position, Quaternion.identity);
      Common_Expand.delayCall(this, () =>
      {
        PoolMaster.GetInstance().DespawnItem(collectEffect);
      }, 1);
      Vector3[] posarray = new Vector3[3];
      posarray[0] = m_item.transform.position;
      // Any index other than 1 to 3 leaves the end point at Vector3.zero.
      if (index == 1)
      {
        posarray[2] = m_levelManager.m_CollectionPos1;
      }
      else if (index == 2)
      {
        posarray[2] = m_levelManager.m_CollectionPos2;
      }
      else if (index == 3)
      {
        posarray[2] = m_levelManager.m_CollectionPos3;
      }

      // Picks the spin direction of the punch rotation, -1 or +1 when RandomInt(2) yields 0 or 1.
      int sign = (M_Functions.RandomInt(2) * 2 - 1);
      // The control point sits 160 units below the start and is pulled towards the start's x as
      // the target gets higher. For example, start (0,0) and target (300,160) give factor 2 and a
      // control point of (100,-160).
      float factor = (posarray[2].y - posarray[0].y) / 160 + 1;
      posarray[1] = new Vector2((posarray[0].x * factor + posarray[2].x) / (1 + factor), posarray[0].y - 160);

      // Picks an easing curve by row: y=2 maps to curve 6, and rows outside 0 to 8 are clamped, so
      // m_CocllectCurves needs at least nine entries.
      int index_index = 8 - Mathf.RoundToInt(m_pos.y);
      index_index = Mathf.Max(index_index, 0);
      index_index = Mathf.Min(index_index, 8);
      m_item.transform.DOPath(posarray, time, PathType.CatmullRom, PathMode.TopDown2D, resolution: 10).SetEase(m_CocllectCurves[index_index]);
      m_item.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * sign), time, vibrato: 1, elasticity: 1);
      m_item.transform.DOScale(1.5f, time * 1.2f).SetEase(Curve_CollectScale);

      // One shared timer drives the chained tweens, reset before each because the previous one has
      // finished. The slices 0.4+0.3+0.25+0.05 add up to time, so the credit lands as the path
      // ends.
      timer = 0;
      DOTween.To(() => timer, x => timer = x, 1, time * 0.4f).OnComplete
      (() =>
      {
        timer = 0; DOTween.To(() => timer, x => timer = x, 1, time * 0.3f).OnComplete
        (() =>
        {
          timer = 0; DOTween.To(() => timer, x => timer = x, 1, time * 0.25f).OnComplete
          (() =>
          {
            if (m_item != null)
            {
              timer = 0; DOTween.To(() => timer, x => timer = x, 1, time * 0.05f).OnComplete
              (() =>
              {
                if (m_item != null)
                {
                  // Credits the goal before the piece is destroyed, and removes it from flyItems
                  // so anything waiting on that list sees the flight as done.
                  m_levelManager.AddCollection(index, 1);
                  LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                  if (M_GamePlay.Instance.flyItems.Contains(m_item))
                  {
                    M_GamePlay.Instance.flyItems.Remove(m_item);
                  }
                  GameObject.Destroy(m_item);
                }
              });
            }
          });
        });
      });
    });
    yield return null;
  }

  /// <summary>
  /// Waits waitTime seconds, then flies a board piece to goal slot index and credits its m_Power.
  /// The toward argument is not read here.
  /// </summary>
  IEnumerator CollectItem(GameObject m_item, Vector2 m_pos, float waitTime, int toward, int index, bool isNewCreate = false)
  {
    // Flags the piece as flying before any wait, so during the delay its ItemManager already
    // treats it as leaving the board.
    m_item.GetComponent<ItemManager>().waitFlying(true);
    // item new create use it
    if (!m_item.name.StartsWith("Book"))
    {
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Combo + 1);
    }
    if (waitTime > 0)
    {
      yield return new WaitForSeconds(waitTime);
    }

    float time = 0.6f + 0.4f * (1 - m_pos.y / 9);
    time *= 1.2f;

    if (isNewCreate)
    {
      // A newly created piece is pushed 20 units nearer the camera at once, but its sorting order
      // is only raised 0.35s later. The null check covers a piece destroyed in that time.
      m_item.transform.position = m_item.transform.position + new Vector3(0, 0, -20);
      Common_Expand.delayCall(this, () =>
      {
        if (m_item == null) return;
        SpriteRenderer sr = m_item.transform.GetComponentInChildren<SpriteRenderer>();
        sr.sortingOrder += (UnityEngine.Random.Range(150, 250));
      }, 0.35f);
    }
    // item on board
    else
    {
      if (m_item.name.StartsWith("Doughnut"))
      {
        // Doughnut pieces draw through a MeshRenderer rather than a SpriteRenderer, so the lift
        // goes to that renderer instead.
        var mr = m_item.transform.GetComponentInChildren<MeshRenderer>();
        mr.sortingOrder += UnityEngine.Random.Range(150, 250);
      }
      else
      {
        var sr = m_item.transform.GetComponentInChildren<SpriteRenderer>();
        sr.sortingOrder += UnityEngine.Random.Range(150, 250);
      }
    }
    //try change power's sortinglayer
    if (m_item.GetComponent<ItemManager>().m_Power > 1)
    {
      // Orders 400 and 401 keep the power badge and its number above the lifted piece, whose order
      // gained at most 249.
      Transform m_Corner = m_item.transform.Find("Item").Find("Corner(Clone)");
      if (m_Corner != null)
      {
        m_Corner.GetComponent<SpriteRenderer>().sortingOrder = 400;
        m_Corner.Find("CornerText").GetComponent<MeshRenderer>().sortingOrder = 401;
      }
    }

    //start fly
    if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(m_item))
    {
      M_GamePlay.Instance.flyItems.Add(m_item);
    }
    float timer = 0;
    DOTween.To(() => timer, x => timer = x, 1, UnityEngine.Random.Range(0, 0.1f)).OnComplete
    (() =>
    {
      if (m_item == null) return;
      var collectEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemCollectEffect, m_item.transform.position, Quaternion.identity);
      Common_Expand.delayCall(this, () =>
      {
        PoolMaster.GetInstance().DespawnItem(collectEffect);
      }, 1);
      Vector3[] posarray = new Vector3[3];
      posarray[0] = m_item.transform.position;
      if (index == 1)
      {
        posarray[2] = m_levelManager.m_CollectionPos1;
      }
      else if (index == 2)
      {
        posarray[2] = m_levelManager.m_CollectionPos2;
      }
      else if (index == 3)
      {
        posarray[2] = m_levelManager.m_CollectionPos3;
      }

      int sign = (M_Functions.RandomInt(2) * 2 - 1);
      float factor = (posarray[2].y - posarray[0].y) / 160 + 1;
      posarray[1] = new Vector2((posarray[0].x * factor + posarray[2].x) / (1 + factor), posarray[0].y - 160);

      int index_index = 8 - Mathf.RoundToInt(m_pos.y);
      index_index = Mathf.Max(index_index, 0);
      index_index = Mathf.Min(index_index, 8);
      m_item.transform.DOPath(posarray, time, PathType.CatmullRom, PathMode.TopDown2D, resolution: 10).SetEase(m_CocllectCurves[index_index]);
      if (m_item.name.StartsWith("Book"))
      {
        // Book pieces get an extra explosion effect, turned 90 degrees, at launch, and they skip
        // the combo sound above.
        GameObject explosion = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,
            m_item.transform.position, Quaternion.Euler(0, 0, 90)).gameObject;
        explosion.GetComponent<MultyExPlosionEffect>().setAnimation("BBT", false);
      }
      m_item.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * sign), time, vibrato: 1, elasticity: 1);
      m_item.transform.DOScale(1.5f, time * 1.2f).SetEase(Curve_CollectScale);

      timer = 0;
      DOTween.To(() => timer, x => timer = x, 1, time * 0.4f).OnComplete
      (() =>
      {
        timer = 0; DOTween.To(() => timer, x => timer = x, 1, time * 0.3f).OnComplete
        (() =>
        {
          timer = 0; DOTween.To(() => timer, x => timer = x, 1, time * 0.25f).OnComplete
          (() =>
          {
            if (m_item != null)
            {
              timer = 0; DOTween.To(() => timer, x => timer = x, 1, time * 0.05f).OnComplete
              (() =>
              {
                if (m_item != null)
                {
                  // The goal gains the piece's current power, so a power-3 piece counts as 3.
                  m_levelManager.AddCollection(index, m_item.GetComponent<ItemManager>().m_Power);
                  LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
                  if (M_GamePlay.Instance.flyItems.Contains(m_item))
                  {
                    M_GamePlay.Instance.flyItems.Remove(m_item);
                  }
                  GameObject.Destroy(m_item);
                }
              });
            }
          });
        });
      });
    });
  }

  // extend bomb
  public void CollectExtendItem(GameObject m_item, int index, bool isNewCreate = false)
  {
    // Does nothing when the level has no extend entries.
    if (m_levelManager.extendVectorDic.Count <= 0)
    {
      return;
    }
    m_item.GetComponent<ItemManager>().waitFlying(true);
    // item new create use it
    if (!m_item.name.StartsWith("Book"))
    {
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Combo + 1);
    }
    // This is half the flight time of a normal collect, 0.36s to 0.6s before the 1.2 factor is
    // applied. m_pos here is the manager's own field, because the method takes no position.
    float time = 0.3f + 0.2f * (1 - m_pos.y / 9);
    time *= 1.2f;

    if (isNewCreate)
    {
      m_item.transform.position = m_item.transform.position + new Vector3(0, 0, -20);
      Common_Expand.delayCall(this, () =>
      {
        if (m_item == null) return;
        SpriteRenderer sr = m_item.transform.GetComponentInChildren<SpriteRenderer>();
        sr.sortingOrder += (UnityEngine.Random.Range(150, 250));
      }, 0.35f);
    }
    // item on board
    else
    {
      SpriteRenderer sr = m_item.transform.GetComponentInChildren<SpriteRenderer>();
      sr.sortingOrder += UnityEngine.Random.Range(150, 250);
    }
    //try change power's sortinglayer
    if (m_item.GetComponent<ItemManager>().m_Power > 1)
    {
      Transform m_Corner = m_item.transform.Find("Item").Find("Corner(Clone)");
      if (m_Corner != null)
      {
        m_Corner.GetComponent<SpriteRenderer>().sortingOrder = 400;
        m_Corner.Find("CornerText").GetComponent<MeshRenderer>().sortingOrder = 401;
      }
    }

    //start fly
    if (m_levelManager.getSteps() <= 1 && !M_GamePlay.Instance.flyItems.Contains(m_item))
    {
      M_GamePlay.Instance.flyItems.Add(m_item);
    }
    float timer = 0;
    DOTween.To(() => timer, x => timer = x, 1, UnityEngine.Random.Range(0, 0.1f)).OnComplete
    (() =>
    {
      if (m_item == null) return;
      var collectEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemCollectEffect, m_item.transform.position, Quaternion.identity);
      Common_Expand.delayCall(this, () =>
      {
        PoolMaster.GetInstance().DespawnItem(collectEffect);
      }, 1);

      int sign = (M_Functions.RandomInt(2) * 2 - 1);
      // Moves straight to the bomb's target point with no curved path, and the piece shrinks to
      // 0.5 instead of growing.
      m_item.transform.DOMove(m_levelManager.extendBomb[index].GetTargetPos(), time, false);
      m_item.transform.DOPunchRotation(new Vector3(0, 0, (M_Functions.RandomInt(56) + 10) * sign), time, vibrato: 1, elasticity: 1);
      m_item.transform.DOScale(0.5f, time * 1.2f).SetEase(Curve_CollectScale);

      timer = 0;
      // The piece is added to flyItemToExtend but is not removed from it in this method.
      m_levelManager.flyItemToExtend.Add(m_item);
      DOTween.To(() => timer, x => timer = x, 1, time).OnComplete
      (() =>
      {
        if (m_item != null)
        {
          PoolMaster.GetInstance().SpawnItem(PoolType.ExtendCollect,
              m_item.transform.position, Quaternion.identity);
          LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
          if (M_GamePlay.Instance.flyItems.Contains(m_item))
          {
            M_GamePlay.Instance.flyItems.Remove(m_item);
          }
          // RefreshText runs before Destroy, while the piece still exists.
          m_levelManager.extendBomb[index].RefreshText();
          GameObject.Destroy(m_item);
        }
      });
    });
  }

  // bless
  private void CollectBlessItem(int Power)
  {
    m_levelManager.CollectBless(Power);
  }

  // create corner start position
  public IEnumerator BlessItem(int n)
  {
    // Sets isChangeBless and does not clear it here.
    m_gamePlay.isChangeBless = true;
    ArrayList m_BlessPoss = new ArrayList();
    for (int i = 0; i < n; i++)
    {
      // A result equal to (10000,10000) means no target is left, which ends the search with fewer
      // than n positions.
      Vector2 m_pos = MarchManager.Instance.FindSquareMarchTarget();
      if (m_pos == Vector2.one * 10000)
      {
        break;
      }
      else
      {
        if (!m_BlessPoss.Contains(m_pos))
        {
          m_BlessPoss.Add(m_pos);
        }
        else
        {
          // A repeated position does not count, so the loop keeps asking until it has n distinct
          // squares or hits the end marker.
          i--;
        }
      }
    }

    for (int i = 0; i < m_BlessPoss.Count; i++)
    {
      // Staggers each bless by 0 to 0.2s. The trailing 0.5s wait lets a caller that yields on this
      // coroutine allow for the last effect.
      yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.2f));
      StartCoroutine(_Bless((Vector2)m_BlessPoss[i]));
    }
    yield return new WaitForSeconds(0.5f);
  }

  private IEnumerator _Bless(Vector2 m_pos)
  {
    var m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
    var m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.identity).gameObject;

    m_effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.bless, false);
    // The int Range excludes the top, so the added power is 2, 3 or 4.
    int AddPower = UnityEngine.Random.Range(2, 5);
    if (m_item.GetComponent<ItemManager>().m_Power == 1) // new corner
    {
      // A power-1 piece has no badge yet, so a new corner is created and attached to it. Any other
      // piece has its existing power raised.
      GameObject m_Corner = UnityEngine.Object.Instantiate(this.m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
      m_Corner.GetComponent<CornerManager>().setCorner(m_item, AddPower);
    }
    else
    {
      m_item.GetComponent<ItemManager>().tryChangePower(AddPower);
    }
    // Re-runs the entrance animation with no delay so the piece shows its new power. Unlike Bless,
    // this path plays no sound.
    entrance(m_item, m_pos, 0, false);
    yield return new WaitForSeconds(0.5f);
  }

  /// <summary>
  /// Does the same as _Bless in one call without a coroutine, and also plays the bless sound.
  /// </summary>
  public void Bless(Vector2 m_pos)
  {
    var m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
    var m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.identity).gameObject;

    m_effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.bless, false);
    int AddPower = UnityEngine.Random.Range(2, 5);
    if (m_item.GetComponent<ItemManager>().m_Power == 1) // new corner
    {
      GameObject m_Corner = UnityEngine.Object.Instantiate(this.m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
      m_Corner.GetComponent<CornerManager>().setCorner(m_item, AddPower);
    }
    else
    {
      m_item.GetComponent<ItemManager>().tryChangePower(AddPower);
    }
    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Skill_Bless);
    entrance(m_item, m_pos, time: 0);
  }

  public void ChangeItem(Vector2 pos, M_ItemColor m_color)
  {
    // The position is truncated with an int cast, unlike the rounding used by the other methods.
    // removeItem receives the manager's m_pos field, not pos.
    removeItem(ItemPool[
        (int)pos.x, (int)pos.y], this.m_pos);

    // Board cells are centred on (4,4): pos (4,4) maps to the origin, and pos (5,4) to one
    // UnitScale to the right.
    Vector3 position = (pos - Vector2.one * 4) * UnitScale;
    // Colours start at 1, so colour 1 uses m_Items[0].
    GameObject m_Item = UnityEngine.Object.Instantiate(m_levelManager.m_Items[(int)m_color - 1],
               position + M_Functions.GamePosOffsetV3, Quaternion.identity) as GameObject;
    m_Item.transform.Find("Item").GetComponent<SpriteRenderer>().sortingOrder = 100;
      // Depth is set after Instantiate but before localPosition is assigned, so only the local
      // position carries z = -9 + row.
      position.z = -9.0f + pos.y;
    m_Item.transform.SetParent(this.transform);
    m_Item.transform.localPosition = position;
    // The new piece replaces the old one in ItemPool so later board lookups find it.
    ItemPool[(int)pos.x, (int)pos.y] = m_Item;
    entrance(m_Item, pos, 0);
  }

  public void Grow(Vector2 m_pos)
  {
    var m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
    var m_effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_item.transform.position, Quaternion.identity).gameObject;

    m_effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.bless, false);
    // Grow always adds exactly 1 power, against 2 to 4 for bless.
    int AddPower = 1;
    if (m_item.GetComponent<ItemManager>().m_Power == 1) // new corner
    {
      GameObject m_Corner = UnityEngine.Object.Instantiate(this.m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
      m_Corner.GetComponent<CornerManager>().setCorner(m_item, AddPower);
    }
    else
    {
      m_item.GetComponent<ItemManager>().tryChangePower(AddPower);
    }
    entrance(m_item, m_pos, 0, false);
  }

  // magic grass
  public void MagicGrassAddPower(GameObject m_item)
  {
    int m_power = m_item.GetComponent<ItemManager>().m_Power;
    int AddPower = M_Functions.GetRandomPowerOfGrass();
    // A grass roll of 0 leaves the piece untouched and creates no corner.
    if (AddPower == 0) { return; }
    if (m_power == 1) // new corner
    {
      GameObject m_Corner = UnityEngine.Object.Instantiate(this.m_Corner, Vector2.zero, Quaternion.identity) as GameObject;
      m_Corner.GetComponent<CornerManager>().setCorner(m_item, AddPower);
    }
    else
    {
      m_item.GetComponent<ItemManager>().tryChangePower(AddPower);
    }
  }

  public void checkSquare(Vector2 m_pos, bool isScorched = false)
  {
    // Squares listed in m_CleanedLocks are never changed here.
    if (m_CleanedLocks.Contains(m_pos))
    {
      return;
    }
    isScorched = false;
    var m_square = FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
    // Turns the break effect 0 or 180 degrees about Y, mirroring it at random.
    var dir = Quaternion.Euler(0, 180 * M_Functions.RandomInt(2), 0);
    GameObject m_breakEffect = null;
    Vector2 v2Pos = (m_pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset;
    // Each call peels one ice layer: Frozen4 to Frozen3, Frozen3 to Frozen2, Frozen2 to Frozen1,
    // then Frozen1 to Normal.
    if (m_square.SquareState_Down == M_SquareState.Frozen2)
    {
      m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, v2Pos, dir)
          .gameObject;
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "siwang_bing2", false);
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.TimeScale = 1.5f;
      m_square.setState_Bottom(M_SquareState.Frozen1);
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
    }
    else if (m_square.SquareState_Down == M_SquareState.Frozen1)
    {
      m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, v2Pos, dir)
          .gameObject;
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "siwang_bing1", false);
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.TimeScale = 1.5f;
      m_square.setState_Bottom(M_SquareState.Normal);
      // Only the last ice layer, which leaves the square Normal, checks for gold keys.
      m_levelManager.tryCollectGoldKeys();
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
    }
    else if (m_square.SquareState_Down == M_SquareState.Frozen3)
    {
      m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, v2Pos, dir)
         .gameObject;
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "siwang_bing2", false);
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.TimeScale = 1.5f;
      m_square.setState_Bottom(M_SquareState.Frozen2);
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
    }
    else if (m_square.SquareState_Down == M_SquareState.Frozen4)
    {
      m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, v2Pos, dir)
        .gameObject;
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "siwang_bing2", false);
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.TimeScale = 1.5f;
      m_square.setState_Bottom(M_SquareState.Frozen3);
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
    }

    // The cookie checks are a separate if, but the ice steps above only produce ice or Normal
    // states, so one call never strips both an ice and a cookie layer.
    if (m_square.SquareState_Down == M_SquareState.Cookie1)
    {
      m_square.setState_Bottom(M_SquareState.Normal);
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanCookie);
      // When cookies are not a goal of the level, the cookie just breaks on the spot. Otherwise
      // CookieCollect handles it.
      if (!Common_Expand.contains(LevelManager.Instance.m_Collections, Collections.Cookie))
      {
        m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.CookieBreak, v2Pos, dir)
            .gameObject;
        m_breakEffect.GetComponent<
            Spine.Unity.SkeletonAnimation>()
            .state.SetAnimation(0, "bingan_tuichang", false);
      }
      else
      {
        CookieCollect(m_pos);
      }
    }
    else if (m_square.SquareState_Down == M_SquareState.Cookie2)
    {
      m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.CookieBreak, v2Pos, dir)
          .gameObject;
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>()
          .state.SetAnimation(0, "bingan2_tuichang", false);
      // Cookie2 drops to Cookie1, and this step also checks for gold keys.
      m_square.setState_Bottom(M_SquareState.Cookie1);
      m_levelManager.tryCollectGoldKeys();

      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanCookie);
    }
    else if (isScorched && m_square.SquareState_Down == M_SquareState.ScorchedPlace)
    {
      m_breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, v2Pos, dir)
          .gameObject;
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "siwang_bing1", false);
      m_breakEffect.GetComponent<
          Spine.Unity.SkeletonAnimation>().state.TimeScale = 1.5f;
      m_square.setState_Bottom(M_SquareState.Normal);
      LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
    }
  }
}
