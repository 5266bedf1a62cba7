/*
 * Drives the visual and bookkeeping side of clearing pieces on a 9x9 board, where grid index (i,
 * j) maps to local position (i - 4, j - 4) * UnitScale. Explosion and FiveMarchExplosion push
 * shock waves onto nearby pieces, PunchEffect tracks the one piece shown as clicked, and the
 * removeItem overloads all end in one routine. That routine updates extend-mode and task counters,
 * frees locked pieces, routes pieces to collection flights or square-march effects, or plays a
 * death animation, and then checks the floor square. The ItemPool grid is shared with M_GamePlay,
 * and Update slots queued stones back into empty cells.
 */
using UnityEngine;
using System.Collections;
using static M_Functions;
using DG.Tweening;
using Spine;
using Spine.Unity;

public partial class MoveEffectManager : MonoBehaviour
{

 private MapManager m_mapManger;
 private M_GamePlay m_gamePlay;
 private LevelManager m_levelManager;
 private GameObject[,] ItemPool;
 private SquareManager[,] FloorPool;
 public GameObject m_ItemDeadEffect;
 public GameObject m_CookieBreak;
 public GameObject m_flyCookie;
 public GameObject m_flyDonut;
 public GameObject m_Corner;
 /// <summary>
 /// Placeholder only; Start replaces it with M_GamePlay's UnitScale, and every grid and position
 /// conversion divides or multiplies by it.
 /// </summary>
 private float UnitScale = 160f;
 /// <summary>
 /// Scratch lists rebuilt in Update to pass checkCleanBlock a single entry of [position, item type,
 /// color].
 /// </summary>
 private ArrayList m_posArry = new ArrayList();
 private ArrayList m_pair = new ArrayList();
 /// <summary>
 /// The piece currently in the clicked animation; PunchEffect ends its click when a different piece
 /// is clicked.
 /// </summary>
 private GameObject m_ClickedItem;
 [SerializeField]
 private AnimationCurve[] m_CocllectCurves;
 [SerializeField]
 private AnimationCurve Curve_CollectScale;
 [SerializeField]
 private AnimationCurve Curve_HenFly_Scale;
 [SerializeField]
 private AnimationCurve Curve_Converge_Normal_Move;
 [SerializeField]
 private AnimationCurve Curve_Converge_NewItem_Move;
 [SerializeField]
 private AnimationCurve Curve_Converge_NewItem_Scale_1;
 [SerializeField]
 private AnimationCurve Curve_DropItemPunch_Move;
 [SerializeField]
 private AnimationCurve Curve_DropItemPunch_Scale_X;
 [SerializeField]
 private AnimationCurve Curve_DropItemPunch_Scale_Y;
 [SerializeField]
 private AnimationCurve Curve_Shine_MultyItemLoop;
 [SerializeField]
 private AnimationCurve Curve_MultyItemLoop_Scale;
 [SerializeField]
 private AnimationCurve Curve_MultyItemLoop_Rotation;
 [SerializeField]
 private AnimationCurve Curve_Shine_ItemSwap;
 [SerializeField]
 private AnimationCurve Curve_Shine_ItemDead;
 [SerializeField]
 private AnimationCurve Curve_ItemDead_Scale;
 [SerializeField]
 private AnimationCurve Curve_CompressedMove_Scale;
 private GameObject m_stone;
 private Vector3 m_pos;
 private int ResetIndex;
 [HideInInspector]
 public ArrayList m_wholeCheckedPos = new ArrayList();
 [HideInInspector]
 public ArrayList m_CleanedLocks = new ArrayList(32);
 /// <summary>
 /// Stones waiting in Update to be placed back on the grid by their local position.
 /// </summary>
 private ArrayList m_ReLiveStones = new ArrayList();
 public static MoveEffectManager Instance;


 void Awake()
 {
  // Set in Awake so other components can reach this instance from their own Start.
  Instance = this;
 }
 void Start()
 {
  // Runs after every Awake, so the singletons read here already exist; ItemPool and FloorPool
  // refer to M_GamePlay's arrays rather than copies.
  UnitScale = M_GamePlay.Instance.UnitScale;
  m_mapManger = MapManager.Instance;
  m_gamePlay = M_GamePlay.Instance;
  m_levelManager = LevelManager.Instance;
  ItemPool = m_gamePlay.ItemPool;
  FloorPool = m_gamePlay.FloorPool;

 }
 void Update()
 {
  if (m_ReLiveStones.Count > 0)
  {
   for (int i = 0; i < m_ReLiveStones.Count; i++)
   {
    m_stone = (GameObject)m_ReLiveStones[i];
    // Converts local position back to grid indices, e.g. local (-320, 160) with UnitScale 160
    // gives (-2, 1) + 4 = (2, 5).
    m_pos = m_stone.transform.localPosition / UnitScale + Vector3.one * 4f;
    if (ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] == null)
    {
     // The stone is placed only if its cell is empty, and checkCleanBlock is then run for that
     // single cell; in both branches the stone is removed from the queue and destroyed.
     ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = m_stone;
     m_posArry = new ArrayList();
     m_pair = new ArrayList();
     m_pair.Add(new Vector2(m_pos.x, m_pos.y));
     m_pair.Add((int)m_stone.GetComponent<ItemManager>().ItemType);
     m_pair.Add((int)m_stone.GetComponent<ItemManager>().m_Color);
     m_posArry.Add(m_pair);
     checkCleanBlock(m_posArry, (Vector2)m_pos);
     m_ReLiveStones.Remove(m_stone);
     Destroy(m_stone);
    }
    else
    {
     m_ReLiveStones.Remove(m_stone);
     Destroy(m_stone);
    }
   }
  }
 }

 #region 方块爆炸

 /// <summary>
 /// 特效爆炸
 /// </summary>
 public void Explosion(ArrayList m_terms)
 {
  // An empty list returns at once, because DoExplosion reads the first term unconditionally.
  if (m_terms.Count < 1)
   return;

  DoExplosion(m_terms);
 }

 private bool checkOutEdge(Vector2 position)
 {
  // Valid indices are 0 through 8, so anything at 9 or more, or below 0, is off the board.
  if (position.x >= 9 || position.y >= 9 || position.x <= -1 || position.y <= -1)
   return true;
  return false;
 }
 /// <summary>
 /// Only the first term supplies the center and range. Each in-range piece not yet in a wave gets
 /// power range - distance, e.g. range 3 at distance 1 gives power 2.
 /// </summary>
 private void DoExplosion(ArrayList m_terms)
 {
  MoveTerm MainTerm = (MoveTerm)m_terms[0];
  Vector2 m_centerPos = MainTerm.CenterPos;
  int m_range = MainTerm.range;
  bool isScale = MainTerm.isScale;

  ItemPool = M_GamePlay.Instance.ItemPool;
  for (int i = 0; i < 9; i++)
  {
   for (int j = 0; j < 9; j++)
   {
    int length = m_mapManger.checkLongDistanceByIndex(m_centerPos, new Vector2(i, j));
    if (length > m_range)
     continue;
    GameObject m_item = ItemPool[i, j];

    // Pieces already at wave state or later are skipped, so overlapping blasts hit each piece
    // once.
    if (m_item != null && m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.wave)
    {
     m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.wave;
     float unitScale = M_GamePlay.Instance.UnitScale;
     Vector2 posItem = new Vector2(i, j);

     ArrayList tempArry = new ArrayList();
     for (int k = 0; k < m_terms.Count; k++)
     {
      tempArry.Add((m_terms[k] as MoveTerm).CenterPos);
     }
     // Pieces sitting on any term's center are marked as waving but get no wave, because those
     // cells are the blast origins.
     if (!tempArry.Contains(posItem))
     {
      int power = m_range - length;
      m_item.GetComponent<ItemManager>().explosionWave(power);
     }
    }//if (m_item != null)
   }
  }
 }

 /// <summary>
 /// Builds a per-cell nearest distance from every term's square neighborhood, then waves each piece
 /// with a delay that grows with distance so the blast appears to spread outward.
 /// </summary>
 public void FiveMarchExplosion(ArrayList m_terms)
 {
  MoveTerm MainTerm;

  ArrayList tempArry = new ArrayList();
  for (int index = 0, count = m_terms.Count; index < count; index++)
  {
   MainTerm = (MoveTerm)m_terms[index];
   tempArry.Add(MainTerm.CenterPos);
  }

  int[,] distances = new int[9, 9];
  Vector2 m_centerPos;
  Vector2 Pos;
  int m_range = 1;
  int length = 0;
  for (int index = 0, count = m_terms.Count; index < count; index++)
  {
   MainTerm = (MoveTerm)m_terms[index];
   m_centerPos = MainTerm.CenterPos;
   m_range = MainTerm.range;
   // A negative range is clamped to zero, leaving only the center cell, which is skipped as an
   // origin.
   if (m_range < 0)
    m_range = 0;
   for (int i = -m_range, imax = m_range; i <= imax; i++)
   {
    for (int j = -m_range, jmax = m_range; j <= jmax; j++)
    {
     Pos = m_centerPos + new Vector2(i, j);
     if (tempArry.Contains(Pos))
      continue;
     if (checkOutEdge(Pos))
     {
      continue;
     }
     length = m_mapManger.checkLongDistanceByIndex(Pos, m_centerPos);
     // Zero means unset, which works because a distance of zero can only occur at a center and
     // centers are skipped; otherwise the smallest distance across terms is kept.
     if (distances[(int)Pos.x, (int)Pos.y] == 0 || distances[(int)Pos.x, (int)Pos.y] > length)
      distances[(int)Pos.x, (int)Pos.y] = length;
    }
   }
  }
  for (int i = 0; i < 9; i++)
  {
   for (int j = 0; j < 9; j++)
   {
    GameObject m_item = ItemPool[i, j];
    // Cells with distance 0 were never reached by any term and get no wave.
    if (m_item != null && m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.wave && distances[i, j] > 0)
    {
     // m_range still holds the range of the last term processed in the first loop, so power uses
     // that range for every cell.
     int power = m_range - distances[i, j];
     // Distance 1 starts at 0 seconds plus jitter; distance 3 starts between 0.4 and 0.7 seconds.
     float delaytime = (distances[i, j] - 1) * 0.2f;
     delaytime += Random.Range(0f, 0.3f);
     if (delaytime > 0)
     {
      Common_Expand.delayCall(this, () =>
     {
      // The piece may be destroyed before the delay ends, and Unity's null check covers that case.
      if (m_item != null)
      {
       m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.wave;
       m_item.GetComponent<ItemManager>().explosionWave(power);
      }

     }, delaytime);
     }
     else
     {
      m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.wave;
      m_item.GetComponent<ItemManager>().explosionWave(power);
     }

    }//if (m_item != null)
   }
  }
 }
 /// <summary>
 /// 特效爆炸
 /// </summary>
 private IEnumerator DoExplosion0(ArrayList m_terms)
 {
  MoveTerm MainTerm = (MoveTerm)m_terms[0];
  Vector2 m_centerPos = MainTerm.CenterPos;
  int m_range = MainTerm.range;
  bool isScale = MainTerm.isScale;

  ItemPool = M_GamePlay.Instance.ItemPool;
  for (int i = 0; i < 9; i++)
  {
   for (int j = 0; j < 9; j++)
   {
    if (m_mapManger.checkDistanceByIndex(m_centerPos, new Vector2(i, j)) > m_range)
     continue;
    GameObject m_item = ItemPool[i, j];
    if (m_item != null && m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.wave)
    {
     m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.wave;
     float unitScale = M_GamePlay.Instance.UnitScale;
     Vector2 posItem = new Vector2(i, j);

     Vector2 Dir = Vector2.zero;
     float mulity = 0f;
     float durn = 0f;
     ArrayList tempArry = new ArrayList();
     for (int k = 0; k < m_terms.Count; k++)
     {
      tempArry.Add((m_terms[k] as MoveTerm).CenterPos);
     }
     for (int index = 0; index < m_terms.Count; index++)
     {
      MoveTerm term = m_terms[index] as MoveTerm;
      if (!tempArry.Contains(posItem))
      {
       // The transform is reset to its grid slot before punching, so repeated punches do not drift
       // a piece away from its cell.
       m_item.transform.localRotation = Quaternion.identity;
       m_item.transform.localPosition = new Vector2(i - 4, j - 4) * unitScale;
       m_item.transform.localScale = Vector3.one;
       float tempP = PowerMargin(posItem - term.CenterPos);
       // Sums the weights across all terms; a piece at (2,0) from a center with power 1 adds 0.25,
       // which also scales the optional scale punch.
       mulity += tempP * term.Power;
       Dir += ((posItem - term.CenterPos) * tempP * term.Power);
       // The punch lasts as long as the longest term time.
       if (term.time > durn)
       {
        durn = term.time;
       }
      }
     }
     if (!tempArry.Contains(posItem))
     {
      // Killing existing tweens first keeps earlier punches from stacking on the new one.
      m_item.transform.DOKill(false);
      m_item.transform.DOPunchPosition(Dir * 120, durn, 10, 1, false);
      if (isScale)
      {
       m_item.transform.localScale = Vector3.one;
       m_item.transform.DOPunchScale(Vector3.one * mulity, durn, 10, 1);
      }
     }
    }//if (m_item != null)
   }
  }
  yield return 0;
 }

 /// <summary>
 /// Inverse-square falloff, e.g. an offset of (2,0) has length 2 and returns 0.25; a zero offset
 /// gives infinity.
 /// </summary>
 public float PowerMargin(Vector2 DirecetionPos)
 {
  float length = DirecetionPos.magnitude;
  return Mathf.Pow(length, -2);
 }

 public Vector2 PowerDirection(Vector2 centerPos, Vector2 targetPos)
 {
  return targetPos - centerPos;
 }
 public void PunchEffect(GameObject m_item)
 {
  Debug.Log("Punch Item:" + m_item.name);
  // Only pieces below click state start the clicked animation; the previous clicked piece is ended
  // and returned to stay so at most one is clicked.
  if (m_item.GetComponent<ItemManager>().AnimState < M_ItemAnimState.click)
  {
   m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.click;
   m_item.GetComponent<ItemManager>().ClickedStart();
   if (m_ClickedItem != null)
   {
    m_ClickedItem.GetComponent<ItemManager>().ClickedEnd();
    m_ClickedItem.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
   }
   m_ClickedItem = m_item;
  }
 }
 #endregion

 #region Effect

 public void removeItem(GameObject m_item, Vector2 m_pos)
 {
  // The default direction is 1 for columns 0 to 4 and -1 for columns 5 to 8.
  int towards = 1;
  if(m_pos.x > 4)
  {
   towards = -1;
  }
  removeItem(m_item, m_pos, towards);
 }
 public void removeItem(GameObject m_item, Vector2 m_pos,int towards)
 {
  removeItem(m_item, m_pos, towards, false);
 }
 public void removeItem(GameObject m_item, Vector2 m_pos, int towards,bool isFiveMarch)
 {
  removeItem(m_item, m_pos, towards, isFiveMarch, false);
 }
 /// <summary>
 /// Central removal path that all overloads reach. isCheckSquare false skips the floor-square check
 /// at the end, so callers handling the square themselves can suppress it.
 /// </summary>
 public void removeItem(GameObject m_item, Vector2 m_pos, int towards, bool isFiveMarch,bool isMultyExplosion,bool isCheckSquare = true)
 {
  if (m_item == null)
  {
   Debug.Log(m_item + "@" + m_pos);
   return;
  }
  ItemManager item = m_item.GetComponent<ItemManager>();
  int CurCollectIndex = -1;
  // In extend mode, each non-icing normal, cross or four-march piece counts toward the first
  // matching color that still needs pieces. CurCollectIndex records which slot it went to, and a
  // slot reaching zero is queued in canOpenIndex.
  if (m_levelManager.isMod_Extend && m_item != null && !item.isIcing)
  {
   if (item.ItemType == M_ItemType.Normal || item.ItemType == M_ItemType.CrossMarch ||
       item.ItemType == M_ItemType.FourMarch_Column || item.ItemType == M_ItemType.FourMarch_Row)
   {
    if (m_levelManager.extendVectorDic.Count > 0)
    {
     for (int i = 0; i < m_levelManager.extendNeedColor.Count; i++)
     {
      if (m_levelManager.extendNeedColor[i] == item.m_Color)
      {
       if (m_levelManager.extendNeedNum[i] <= 0)
        continue;
       m_levelManager.extendNeedNum[i]--;
       m_levelManager.extendBomb[i].CollectItem(1);
       CurCollectIndex = i;
       if (m_levelManager.extendNeedNum[i] <= 0)
       {
        m_levelManager.canOpenIndex.Add(i);
       }
       break;
      }
     }
    }
   }
  }
  // Task counters apply only to normal pieces: iced ones count as ice cream, and each listed color
  // counts both for its own color and for the all-items total.
  if (m_item != null && item.ItemType == M_ItemType.Normal)
  {
   if (item.isIcing)
   {
    SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_IceCream, 1);
   }
   else
   {
    switch (item.m_Color)
    {
     case M_ItemColor.Color_B:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_B, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     case M_ItemColor.Color_G:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_G, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     case M_ItemColor.Color_O:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_O, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     case M_ItemColor.Color_R:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_R, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     case M_ItemColor.Color_V:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_V, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     case M_ItemColor.Color_Y:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Y, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     case M_ItemColor.Color_Bless:
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Bless, 1);
      SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_All, 1);
      break;
     default:
      break;
    }
   }
  }
  if (isMultyExplosion)
  {
   m_levelManager.addScore(100, m_item.transform.position, 0.2f, Common_Expand.getScoreColor(m_item));
  }

  m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.dead;
  // Color is read now because the piece may be destroyed before checkSquare runs at the end.
  M_ItemColor color = m_item.GetComponent<ItemManager>().m_Color;

  // If the cell held a lock and it was cleared, the piece survives instead. It goes back into the
  // pool at stay state, its five-march dance stops, and its multi-item child is removed.
  if (tryCleanLock(m_pos))
  {
   ItemPool[(int)m_pos.x, (int)m_pos.y] = m_item;
   m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;

   m_item.GetComponent<ItemManager>().StopFiveMarchDance();
   var Item = m_item.transform.Find("MultyItems(Clone)");
   if (Item != null)
    Destroy(Item.gameObject);
  }
  else
  {
   if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.SquareMarch)
   {
    StartASquareMarch(m_item, m_pos);
   }
   else
   {

    m_item.GetComponent<ItemManager>().waitFlying(true);
    float time = 0.3f;
    Transform trans = m_item.transform;
    Vector3 pos = trans.localPosition;
    // Moves the piece 20 units along z and resets its scale to one before it flies or dies.
    pos.z -= 20;
    trans.localPosition = pos;
    Vector3 size = trans.localScale;
    size = Vector3.one;
    trans.localScale = size;
    if (m_item != null)
    {
     // The time lock limits the combo sound to about once every 0.15 seconds, and a combo count of
     // 0 or less plays the first combo clip.
     if(!Common_Expand.isTimeLock("Audio_Combo", .15f))
     {
      LevelSounds.Instance.PlayAudio(M_AudioName.Combo + (m_gamePlay.soundCombo > 0 ? m_gamePlay.soundCombo : 1));
     }
     M_ItemColor m_Color = m_item.GetComponent<ItemManager>().m_Color;

     if ((int)m_Color == (int)m_levelManager.m_CollegeCollection && !m_gamePlay.isHarvest)
     {
      CollectBlessItem(m_item.GetComponent<ItemManager>().m_Power);
     }
     // towards 0 disables collection flights. Iced pieces fly to the collection only while an
     // ice-cream slot is unfilled and the game is not harvesting, and the flight starts only when
     // checkCollectionColor returns a positive slot.
     if (towards != 0 && !m_gamePlay.isHarvest && m_levelManager.isMod_Collect && m_item.GetComponent<ItemManager>().isIcing &&
      ((m_levelManager.m_Collections[0] == Collections.IceCream && !m_levelManager.isCollection1Full) ||
      (m_levelManager.m_Collections[1] == Collections.IceCream && !m_levelManager.isCollection2Full) ||
      (m_levelManager.m_Collections[2] == Collections.IceCream && !m_levelManager.isCollection3Full)))
     {
      int tempTage = m_levelManager.checkCollectionColor(M_ItemColor.Color_IceCream);
      if (tempTage > 0)
      {
       StartCoroutine(CollectItem(m_item, m_pos, 0, towards, tempTage));
      }
      if (m_levelManager.isMod_Extend && CurCollectIndex >= 0 && !m_gamePlay.isHarvest)
       m_levelManager.extendBomb[CurCollectIndex].RefreshText();
     }
     else if (towards != 0 && !m_gamePlay.isHarvest && m_levelManager.isMod_Collect && (
      ((int)m_Color == (int)m_levelManager.m_Collections[0] && !m_levelManager.isCollection1Full) ||
       ((int)m_Color == (int)m_levelManager.m_Collections[1] && !m_levelManager.isCollection2Full) ||
        ((int)m_Color == (int)m_levelManager.m_Collections[2] && !m_levelManager.isCollection3Full)))
     {
      int tempTage = m_levelManager.checkCollectionColor(m_Color);
      if (tempTage > 0)
      {
       StartCoroutine(CollectItem(m_item, m_pos, 0, towards, tempTage));
      }
      if (m_levelManager.isMod_Extend && CurCollectIndex >= 0 && !m_gamePlay.isHarvest)
       m_levelManager.extendBomb[CurCollectIndex].RefreshText();
     }
     else if (m_levelManager.isMod_Extend && CurCollectIndex >= 0 && !m_gamePlay.isHarvest)
     {
      CollectExtendItem(m_item, CurCollectIndex);
     }
     else
     {
      ShineItem(m_item, 0.5f, 0.2f, Curve_Shine_ItemDead);
      // Plays the death shine and scales to zero over 0.01 seconds, then destroys the piece.
      m_item.transform.DOScale(0, 0.01f).SetEase(Curve_ItemDead_Scale).OnComplete(() =>
      {
       if (m_item != null)
       {
        Destroy(m_item);
       }
      });
      if (m_item != null)
      {
       Quaternion quaternion = Quaternion.Euler(0, 180 * M_Functions.RandomInt(2), 0);
       GameObject m_DeaDEffect = null;
       M_ItemColor itemcolor = m_item.GetComponent<ItemManager>().m_Color;
       string breakName = string.Empty;
       string randString = string.Empty;
       // Each color uses its own death animation, and half the time the variant with suffix 2 is
       // picked; colors not listed get no effect.
       if (M_Functions.RandomInt(2) == 0)
        randString = "2";
       switch (itemcolor)
       {
        case M_ItemColor.Color_B:
         breakName = "siwang_lan" + randString;
         break;
        case M_ItemColor.Color_G:
         breakName = "siwang_lv" + randString;
         break;
        case M_ItemColor.Color_O:
         breakName = "siwang_cheng" + randString;
         break;
        case M_ItemColor.Color_R:
         breakName = "siwang_hong" + randString;
         break;
        case M_ItemColor.Color_V:
         breakName = "siwang_zi" + randString;
         break;
        case M_ItemColor.Color_Y:
         breakName = "siwang_huang" + randString;
         break;
        case M_ItemColor.Color_Bless:
         breakName = "siwang_huang" + randString;
         break;
        case M_ItemColor.Color_specail_Scoreched:
         breakName = "siwang_bing1";
         break;
        default:
         break;
       }

       // Grid-based fallback position, replaced by the piece's world position while the piece
       // still exists.
       Vector3 _pos = (m_pos - Vector2.one * 4) * UnitScale + M_Functions.GamePosOffset;
       if (m_item != null)
        _pos = m_item.transform.position;

       if (itemcolor == M_ItemColor.Color_specail_Scoreched)
       {
        m_DeaDEffect=(PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak, _pos, quaternion)).gameObject;
       }
       else if (breakName != string.Empty)
       {
        m_DeaDEffect=(PoolMaster.GetInstance().SpawnItem(PoolType.ItemDeadEffect, _pos, quaternion)).gameObject;
       }

       if (breakName != string.Empty && m_DeaDEffect!=null)
       {
        m_DeaDEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, breakName, false);
       }
        // The pooled effect is returned to the pool after 1.8 seconds whether or not its animation
        // was set.
        Common_Expand.delayCall(this, () =>
        {
         if (m_DeaDEffect != null)
          PoolMaster.GetInstance().DespawnItem(m_DeaDEffect.transform);
        }, 1.8f);
      }
     }
    }
   }
  }
  if (!isCheckSquare)
   return;
  // In scorched mode, blue pieces pass true to checkSquare.
  if (m_levelManager.isMod_Scorched && color == M_ItemColor.Color_B)
   checkSquare(m_pos, true);
  else
// check obstacle
   checkSquare(m_pos);
 }
  #region squareMarch effect

  /// <summary>
  /// 开始生成四方电波
  /// </summary>
  /// <param name="m_item">触发的砖块</param>
  /// <param name="m_pos">砖块位置</param>
  public void StartASquareMarch(GameObject m_item, Vector2 m_pos)
 {
   Vector2 target = MarchManager.Instance.FindSquareMarchTarget();
   // Vector2.one * 10000 means FindSquareMarchTarget found no target, and the piece is simply
   // destroyed.
   if (target == Vector2.one * 10000)
   {
    Destroy(m_item);
   }
   else
   {
    // Counts the running explosion, then starts the effect, clears any lock on the cell and
    // empties the cell in the pool.
    m_gamePlay.explosionCount++;

    StartCoroutine(squareMarchEffect(m_item, target));
  
    tryCleanLock(m_pos);
    ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = null;
  }
 }
  #endregion 
 #endregion
}
