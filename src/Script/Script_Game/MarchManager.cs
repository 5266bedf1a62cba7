/*
 * Reads the board in M_GamePlay (ItemPool items and FloorPool floors) into a grid of match colors,
 * finds every row or column of three or more and every 2x2 square, and merges those that share a
 * cell into one shape. checkMatch writes these shapes into M_GamePlay's clear list, spawn-point
 * lists and explosion groups, putting shapes that contain a swapped cell first. A swap of two
 * special items, or of a five-match item with a colored item, skips the grid search. findNextMove
 * and IfHasMarch test each adjacent swap on a color grid to find a playable move. The explosion
 * methods turn one special item, or a swapped pair, into lists of hit cells stored back on
 * M_GamePlay, and the target finders pick random normal items for effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 连线管理：在M_GamePlay的ItemPool/FloorPool上找连线（同色横竖3个以上、2x2方块）、下一步可走的交换、
/// 多消道具的爆炸范围，以及各种效果要找的目标位置
/// </summary>
public class MarchManager : MonoBehaviour
{
	//静态的全局
	public static MarchManager Instance = null;

	/***本回合已经被选过的目标（四喵飞行/祝福），每次交换成功时清空***/
	[HideInInspector]
	public ArrayList UseredTarget = new ArrayList();

	//普通元件列表（预置道具、技能、奖励用）
	private ArrayList m_NormalItemList = new ArrayList();
	//祝福目标列表
	private ArrayList m_BlessTargetList = new ArrayList();

	/*---连线的形状---*/
	private class MarchShape
	{
		/// <summary>
		/// Union of the cells of every run and square merged into this shape, without duplicates,
		/// in the order the sets were found: rows, then columns, then squares.
		/// </summary>
		public ArrayList Poses = new ArrayList();       //所有位置（Vector2）
		/// <summary>
		/// Stays 0 when the shape is made only of 2x2 squares; RecordShape uses it to choose
		/// between the five-match and four-match spawn lists.
		/// </summary>
		public int MaxLength;                          //最长的一条线
		public bool IsMaxRow;                          //最长的线是否横向
		/// <summary>
		/// Element (n-1)/2 of the longest run, e.g. index 2 of a 5-cell run and index 1 of a 4-cell
		/// run; copied from SquarePos when MaxLength is 0.
		/// </summary>
		public Vector2 LinePos;                        //最长的线的中间位置
		public bool HasRow;
		public bool HasColumn;
		public bool HasSquare;
		/// <summary>
		/// The smallest-coordinate cell of the first square merged into the shape; later squares do
		/// not change it.
		/// </summary>
		public Vector2 SquarePos;                      //方块左下角
		/// <summary>
		/// Stays Pos_Unavailable unless some cell of the shape lies on both a horizontal and a
		/// vertical run of three or more.
		/// </summary>
		public Vector2 CrossPos = M_Functions.Pos_Unavailable;  //横竖线的交点
		/// <summary>
		/// Set when the first cell's match color is above 40, a value GetMatchColor only returns
		/// for dragon items.
		/// </summary>
		public bool IsDragon;
	}

	#region UnityMethods
	void Awake()
	{
		// Each Awake overwrites the static, so the most recently woken MarchManager is the one
		// every caller reaches.
		Instance = this;
	}
	#endregion

	#region 连线检查
	/// <summary>
	/// 检查当前棋盘上的连线，并记录到M_GamePlay（消除列表、生成点、爆炸顺序）
	/// </summary>
	public bool checkMatch()
	{
		// Default form: results are recorded into M_GamePlay.
		return checkMatch(true);
	}

	/// <summary>
	/// 检查当前棋盘上的连线；isRecord为false时只判断不记录（交换时的试探）
	/// </summary>
	public bool checkMatch(bool isRecord)
	{
		// Three cases in order: a pending tool hit, a special swap, then the grid search; only the
		// last one builds shapes.
		M_GamePlay m_gamePlay = M_GamePlay.Instance;

		/*---道具（锤子等）砸块---*/
		if (isRecord && m_gamePlay.m_toolDestryItem.Count > 0 &&
			(m_gamePlay.m_gameState == M_GameState.waitToolLaunch || m_gamePlay.m_gameState == M_GameState.useTools))
		{
			// Tool hits skip shape analysis: the tool's cells become the whole clear list as they
			// are, with no spawn points or explosion groups.
			m_gamePlay.isToolMarch = true;
			m_gamePlay.m_wholeMarch.Clear();
			m_gamePlay.m_wholeMarch.AddRange(m_gamePlay.m_toolDestryItem);
			return true;
		}

		/*---两个多消道具（或五消和元件）交换---*/
		bool isExchange = false;
		Vector2 m_pos1 = M_Functions.Pos_Unavailable;
		Vector2 m_pos2 = M_Functions.Pos_Unavailable;
		// m_SortExchange holds the swapped cells as float positions, so they are rounded before
		// they index ItemPool.
		if (m_gamePlay.m_SortExchange.Count >= 2)
		{
			m_pos1 = RoundPos((Vector2)m_gamePlay.m_SortExchange[0]);
			m_pos2 = RoundPos((Vector2)m_gamePlay.m_SortExchange[1]);
			if (IsOnBoard(m_pos1) && IsOnBoard(m_pos2))
			{
				isExchange = IsExchangeMarch(GetItem(m_pos1), GetItem(m_pos2));
			}
		}
		// Written even when isRecord is false, so a trial check also updates this flag.
		m_gamePlay.isMultyExchange = isExchange;

		if (isExchange)
		{
			if (isRecord)
			{
				ClearRecord(m_gamePlay);
				m_gamePlay.m_wholeMarch.Add(m_pos1);
				m_gamePlay.m_wholeMarch.Add(m_pos2);
				m_gamePlay.isExchangeMarch = true;
				// Clearing the swap here means the next check sees fewer than two entries and will
				// not treat the same pair as a swap again.
				m_gamePlay.m_SortExchange.Clear();
			}
			return true;
		}

		// Cells with match color 0 (empty, blockers, five-match items) never join a run or square.
		ArrayList m_shapes = FindMarchShapes(GetColorGrid());
		if (!isRecord)
		{
			// Trial mode only needs to know whether any shape exists; nothing in M_GamePlay is
			// cleared.
			return m_shapes.Count > 0;
		}

		ClearRecord(m_gamePlay);
		m_gamePlay.isExchangeMarch = false;

		//交换出的连线先爆
		ArrayList m_ordered = new ArrayList();
		// Two passes give a stable order: shapes containing a swapped cell first, then the rest in
		// discovery order, so the player's own match is the first explosion group.
		for (int i = 0; i < m_shapes.Count; i++)
		{
			MarchShape m_shape = (MarchShape)m_shapes[i];
			if (FindExchangePos(m_gamePlay, m_shape) != M_Functions.Pos_Unavailable)
			{
				m_ordered.Add(m_shape);
			}
		}
		for (int i = 0; i < m_shapes.Count; i++)
		{
			if (!m_ordered.Contains(m_shapes[i]))
			{
				m_ordered.Add(m_shapes[i]);
			}
		}

		for (int i = 0; i < m_ordered.Count; i++)
		{
			MarchShape m_shape = (MarchShape)m_ordered[i];
			RecordShape(m_gamePlay, m_shape);
		}
		// Cleared after recording so later checks in the same turn see no swap.
		m_gamePlay.m_SortExchange.Clear();
		return m_shapes.Count > 0;
	}

	/// <summary>
	/// Empties every list checkMatch writes so each recording starts fresh; m_SortExchange is left
	/// for the caller to clear.
	/// </summary>
	private void ClearRecord(M_GamePlay m_gamePlay)
	{
		m_gamePlay.m_wholeMarch.Clear();
		m_gamePlay.m_ItemPoint_FiveMarch.Clear();
		m_gamePlay.m_ItemPoint_CrossMarch.Clear();
		m_gamePlay.m_ItemPoint_FourMarchRow.Clear();
		m_gamePlay.m_ItemPoint_FourMarchColumn.Clear();
		m_gamePlay.m_ItemPoint_SquareMarch.Clear();
		m_gamePlay.m_ItemPoint_All.Clear();
		m_gamePlay.m_AllOrderExplosionPairs.Clear();
	}

	/// <summary>
	/// 一个形状：加入总消除列表，定生成点，作为一组加入爆炸顺序（组 -> 连线列表 -> 连线 -> 位置）
	/// </summary>
	private void RecordShape(M_GamePlay m_gamePlay, MarchShape m_shape)
	{
		// A cell shared with an earlier shape enters the clear list only once.
		for (int i = 0; i < m_shape.Poses.Count; i++)
		{
			if (!m_gamePlay.m_wholeMarch.Contains(m_shape.Poses[i]))
			{
				m_gamePlay.m_wholeMarch.Add(m_shape.Poses[i]);
			}
		}

		// Spawn point priority: the swapped cell inside the shape, otherwise a position chosen
		// from the shape's type below.
		Vector2 m_point = FindExchangePos(m_gamePlay, m_shape);
		ArrayList m_pointList = null;
		// Dragon shapes keep m_pointList null, so their point goes only into m_ItemPoint_All and
		// is never moved to a normal item.
		if (m_shape.IsDragon)
		{
			//龙：需要一个中心点升级
			if (m_point == M_Functions.Pos_Unavailable)
			{
				m_point = m_shape.LinePos;
			}
		}
		else if (m_shape.MaxLength >= 5)
		{
			// Checked before the cross case, so an L made of a five-run and a three-run counts as
			// a five-match.
			m_pointList = m_gamePlay.m_ItemPoint_FiveMarch;
			if (m_point == M_Functions.Pos_Unavailable)
			{
				m_point = m_shape.LinePos;
			}
		}
		else if (m_shape.HasRow && m_shape.HasColumn)
		{
			// E.g. row (0..2,0) merged with column (1,0..2) lands here with CrossPos (1,0);
			// LinePos is only used if no crossing cell was found.
			m_pointList = m_gamePlay.m_ItemPoint_CrossMarch;
			if (m_point == M_Functions.Pos_Unavailable)
			{
				m_point = m_shape.CrossPos != M_Functions.Pos_Unavailable ? m_shape.CrossPos : m_shape.LinePos;
			}
		}
		else if (m_shape.MaxLength == 4)
		{
			// The four-run's direction picks the row or column list.
			m_pointList = m_shape.IsMaxRow ? m_gamePlay.m_ItemPoint_FourMarchRow : m_gamePlay.m_ItemPoint_FourMarchColumn;
			if (m_point == M_Functions.Pos_Unavailable)
			{
				m_point = m_shape.LinePos;
			}
		}
		else if (m_shape.HasSquare)
		{
			// Reached only with no run of four or more and not both directions, i.e. plain squares
			// or a square merged with three-runs of one direction.
			m_pointList = m_gamePlay.m_ItemPoint_SquareMarch;
			if (m_point == M_Functions.Pos_Unavailable)
			{
				m_point = m_shape.SquarePos;
			}
		}
		else
		{
			// A plain three-run produces no special item and no spawn point.
			m_point = M_Functions.Pos_Unavailable;
		}

		//生成点要在普通元件上：多消道具在那里会被自己的爆炸拿走（十字立刻），CreateMultyItems就找不到它；换到形状里最近的普通元件
		if (m_point != M_Functions.Pos_Unavailable && m_pointList != null && !IsNormalColorItem((int)m_point.x, (int)m_point.y))
		{
			// Nearest by squared distance, ties keep the earlier cell in Poses; if no cell of the
			// shape holds a normal item, m_point stays where it was.
			float best = float.MaxValue;
			Vector2 m_from = m_point;
			for (int i = 0; i < m_shape.Poses.Count; i++)
			{
				Vector2 m_pos = (Vector2)m_shape.Poses[i];
				if (IsNormalColorItem((int)m_pos.x, (int)m_pos.y) && (m_pos - m_from).sqrMagnitude < best)
				{
					best = (m_pos - m_from).sqrMagnitude;
					m_point = m_pos;
				}
			}
		}
		if (m_point != M_Functions.Pos_Unavailable)
		{
			if (m_pointList != null)
			{
				m_pointList.Add(m_point);
			}
			m_gamePlay.m_ItemPoint_All.Add(m_point);
		}

		// Each shape becomes one group holding one list holding one line of all its cells, so the
		// whole shape explodes as a unit.
		ArrayList m_pair = new ArrayList(m_shape.Poses);
		ArrayList m_pairs = new ArrayList();
		m_pairs.Add(m_pair);
		ArrayList m_group = new ArrayList();
		m_group.Add(m_pairs);
		m_gamePlay.m_AllOrderExplosionPairs.Add(m_group);
	}

	//形状里被交换的位置（玩家拖到的位置优先）
	private Vector2 FindExchangePos(M_GamePlay m_gamePlay, MarchShape m_shape)
	{
		// Searched from the end, so the later swap entry wins when both swapped cells are in the
		// same shape.
		for (int i = m_gamePlay.m_SortExchange.Count - 1; i >= 0; i--)
		{
			Vector2 m_pos = RoundPos((Vector2)m_gamePlay.m_SortExchange[i]);
			if (m_shape.Poses.Contains(m_pos))
			{
				return m_pos;
			}
		}
		return M_Functions.Pos_Unavailable;
	}

	/// <summary>
	/// 找出颜色表上所有的连线形状：横竖3个以上、2x2方块，相交的合成一个形状
	/// </summary>
	private ArrayList FindMarchShapes(int[,] m_colors)
	{
		// First index is x, second y, the same layout as ItemPool.
		int width = m_colors.GetLength(0);
		int height = m_colors.GetLength(1);
		List<List<Vector2>> m_sets = new List<List<Vector2>>();
		List<int> m_kinds = new List<int>();           //0:横 1:竖 2:方块

		// RunLength returns at least 1, so x always advances; a run of 5 starting at x=2 yields
		// one set (2..6,y) and jumps x to 7, so its sub-runs are not counted again.
		for (int y = 0; y < height; y++)
		{
			int x = 0;
			while (x < width)
			{
				int length = RunLength(m_colors, x, y, 1, 0);
				if (m_colors[x, y] != 0 && length >= 3)
				{
					List<Vector2> m_set = new List<Vector2>();
					for (int k = 0; k < length; k++)
					{
						m_set.Add(new Vector2(x + k, y));
					}
					m_sets.Add(m_set);
					m_kinds.Add(0);
				}
				x += length;
			}
		}
		for (int x = 0; x < width; x++)
		{
			int y = 0;
			while (y < height)
			{
				int length = RunLength(m_colors, x, y, 0, 1);
				if (m_colors[x, y] != 0 && length >= 3)
				{
					List<Vector2> m_set = new List<Vector2>();
					for (int k = 0; k < length; k++)
					{
						m_set.Add(new Vector2(x, y + k));
					}
					m_sets.Add(m_set);
					m_kinds.Add(1);
				}
				y += length;
			}
		}
		// Every 2x2 block is listed, so a 2x3 block of one color gives two overlapping squares
		// that are merged below.
		for (int x = 0; x < width - 1; x++)
		{
			for (int y = 0; y < height - 1; y++)
			{
				if (IsSquare(m_colors, x, y))
				{
					List<Vector2> m_set = new List<Vector2>();
					m_set.Add(new Vector2(x, y));
					m_set.Add(new Vector2(x + 1, y));
					m_set.Add(new Vector2(x, y + 1));
					m_set.Add(new Vector2(x + 1, y + 1));
					m_sets.Add(m_set);
					m_kinds.Add(2);
				}
			}
		}

		//有共同位置的连线合并
		int[] m_root = new int[m_sets.Count];
		// Union-find over set indexes: each set starts as its own root.
		for (int i = 0; i < m_root.Length; i++)
		{
			m_root[i] = i;
		}
		// m_owner keeps the first set that claimed each cell; any later set covering that cell is
		// joined to the owner's root.
		int[,] m_owner = new int[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				m_owner[x, y] = -1;
			}
		}
		for (int i = 0; i < m_sets.Count; i++)
		{
			for (int k = 0; k < m_sets[i].Count; k++)
			{
				int x = (int)m_sets[i][k].x;
				int y = (int)m_sets[i][k].y;
				if (m_owner[x, y] < 0)
				{
					m_owner[x, y] = i;
				}
				else
				{
					int a = FindRoot(m_root, m_owner[x, y]);
					int b = FindRoot(m_root, i);
					if (a != b)
					{
						m_root[b] = a;
					}
				}
			}
		}

		ArrayList m_shapes = new ArrayList();
		Dictionary<int, MarchShape> m_shapeOfRoot = new Dictionary<int, MarchShape>();
		// Sets are grouped by final root; a shape is created when the lowest-indexed set of its
		// group is reached, so shapes keep discovery order.
		for (int i = 0; i < m_sets.Count; i++)
		{
			int root = FindRoot(m_root, i);
			MarchShape m_shape;
			if (!m_shapeOfRoot.TryGetValue(root, out m_shape))
			{
				m_shape = new MarchShape();
				m_shapeOfRoot.Add(root, m_shape);
				m_shapes.Add(m_shape);
			}
			List<Vector2> m_set = m_sets[i];
			for (int k = 0; k < m_set.Count; k++)
			{
				if (!m_shape.Poses.Contains(m_set[k]))
				{
					m_shape.Poses.Add(m_set[k]);
				}
			}
			if (m_kinds[i] == 2)
			{
				// Only the first square's corner is kept as SquarePos.
				if (!m_shape.HasSquare)
				{
					m_shape.SquarePos = m_set[0];
				}
				m_shape.HasSquare = true;
			}
			else
			{
				if (m_kinds[i] == 0)
				{
					m_shape.HasRow = true;
				}
				else
				{
					m_shape.HasColumn = true;
				}
				// Strictly greater, so among runs of equal length the first found (rows before
				// columns) sets IsMaxRow and LinePos.
				if (m_set.Count > m_shape.MaxLength)
				{
					m_shape.MaxLength = m_set.Count;
					m_shape.IsMaxRow = m_kinds[i] == 0;
					m_shape.LinePos = m_set[(m_set.Count - 1) / 2];
				}
			}
		}

		for (int i = 0; i < m_shapes.Count; i++)
		{
			MarchShape m_shape = (MarchShape)m_shapes[i];
			Vector2 m_first = (Vector2)m_shape.Poses[0];
			// All cells of a shape share one color, since each run and square is single-colored
			// and sets only merge through shared cells.
			m_shape.IsDragon = m_colors[(int)m_first.x, (int)m_first.y] > 40;
			if (m_shape.MaxLength == 0)
			{
				m_shape.LinePos = m_shape.SquarePos;
			}
			if (m_shape.HasRow && m_shape.HasColumn)
			{
				for (int k = 0; k < m_shape.Poses.Count; k++)
				{
					Vector2 m_pos = (Vector2)m_shape.Poses[k];
					int x = (int)m_pos.x;
					int y = (int)m_pos.y;
					// CrossPos is the first cell in Poses order with three-runs both ways; for a T
					// or L this is the shared cell.
					if (RunLength(m_colors, x, y, 1, 0, true) >= 3 && RunLength(m_colors, x, y, 0, 1, true) >= 3)
					{
						m_shape.CrossPos = m_pos;
						break;
					}
				}
			}
		}
		return m_shapes;
	}

	/// <summary>
	/// Path halving: each visited index is pointed at its grandparent, shortening later lookups.
	/// </summary>
	private int FindRoot(int[] m_root, int i)
	{
		while (m_root[i] != i)
		{
			m_root[i] = m_root[m_root[i]];
			i = m_root[i];
		}
		return i;
	}

	//从(x,y)开始沿(dx,dy)同色的个数；isBoth为true时算上反方向（经过该点的整条线）
	private int RunLength(int[,] m_colors, int x, int y, int dx, int dy, bool isBoth = false)
	{
		int width = m_colors.GetLength(0);
		int height = m_colors.GetLength(1);
		int color = m_colors[x, y];
		// Color 0 counts as a run of 1 so the row and column scanners step over empty cells one at
		// a time.
		if (color == 0)
		{
			return 1;
		}
		int length = 1;
		// dx and dy are only 0 or 1 here, so the forward loop checks upper bounds and the backward
		// loop lower bounds.
		for (int i = x + dx, j = y + dy; i < width && j < height && m_colors[i, j] == color; i += dx, j += dy)
		{
			length++;
		}
		if (isBoth)
		{
			for (int i = x - dx, j = y - dy; i >= 0 && j >= 0 && m_colors[i, j] == color; i -= dx, j -= dy)
			{
				length++;
			}
		}
		return length;
	}

	/// <summary>
	/// Callers keep x below width-1 and y below height-1, so the +1 reads stay on the grid.
	/// </summary>
	private bool IsSquare(int[,] m_colors, int x, int y)
	{
		int color = m_colors[x, y];
		return color != 0 && m_colors[x + 1, y] == color && m_colors[x, y + 1] == color && m_colors[x + 1, y + 1] == color;
	}

	/// <summary>
	/// 经过(x,y)的连线（横竖3个以上或2x2方块）里其它的位置；没有连线时为空
	/// </summary>
	private ArrayList GetMarchPartners(int[,] m_colors, int x, int y)
	{
		ArrayList m_partners = new ArrayList();
		int color = m_colors[x, y];
		if (color == 0)
		{
			return m_partners;
		}
		int width = m_colors.GetLength(0);
		int height = m_colors.GetLength(1);
		// Horizontal is tried before vertical and the first direction with a three-run returns at
		// once; cells of the other direction or of a square are not added.
		for (int dir = 0; dir < 2; dir++)
		{
			int dx = dir == 0 ? 1 : 0;
			int dy = dir == 0 ? 0 : 1;
			if (RunLength(m_colors, x, y, dx, dy, true) >= 3)
			{
				for (int i = x - dx, j = y - dy; i >= 0 && j >= 0 && m_colors[i, j] == color; i -= dx, j -= dy)
				{
					m_partners.Add(new Vector2(i, j));
				}
				for (int i = x + dx, j = y + dy; i < width && j < height && m_colors[i, j] == color; i += dx, j += dy)
				{
					m_partners.Add(new Vector2(i, j));
				}
				return m_partners;
			}
		}
		// Tries the four 2x2 blocks that contain (x,y), starting from (x-1,y-1); the first square
		// found returns its three other cells.
		for (int i = x - 1; i <= x; i++)
		{
			for (int j = y - 1; j <= y; j++)
			{
				if (i >= 0 && j >= 0 && i < width - 1 && j < height - 1 && IsSquare(m_colors, i, j))
				{
					for (int a = i; a <= i + 1; a++)
					{
						for (int b = j; b <= j + 1; b++)
						{
							if (a != x || b != y)
							{
								m_partners.Add(new Vector2(a, b));
							}
						}
					}
					return m_partners;
				}
			}
		}
		return m_partners;
	}
	#endregion

	#region 下一步
	/// <summary>
	/// 找下一步可以走的交换：返回要提示的元件（移动的元件在前，连线的其它元件在后）；
	/// 两个多消道具（或五消和元件）交换时返回这两个；没有可走的步时为空
	/// </summary>
	public ArrayList findNextMove()
	{
		ArrayList m_result = new ArrayList();
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		int[,] m_colors = GetColorGrid();
		int width = m_colors.GetLength(0);
		int height = m_colors.GetLength(1);
		// Swappability is read once from the live floors and reused by both passes below.
		bool[,] m_canSwap = new bool[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				m_canSwap[x, y] = CanSwap(x, y);
			}
		}

		ArrayList m_poses = new ArrayList();
		// Color-grid moves win over special swaps; the first returned item is the one that moves
		// into the match.
		if (FindMoveOnGrid(m_colors, m_canSwap, m_poses))
		{
			for (int i = 0; i < m_poses.Count; i++)
			{
				Vector2 m_pos = (Vector2)m_poses[i];
				m_result.Add(m_gamePlay.ItemPool[(int)m_pos.x, (int)m_pos.y]);
			}
			return m_result;
		}

		// Fallback scan of right and upper neighbours for a pair that IsExchangeMarch accepts;
		// both cells must be swappable.
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				if (!m_canSwap[x, y])
				{
					continue;
				}
				if (x + 1 < width && m_canSwap[x + 1, y] && IsExchangeMarch(m_gamePlay.ItemPool[x, y], m_gamePlay.ItemPool[x + 1, y]))
				{
					m_result.Add(m_gamePlay.ItemPool[x, y]);
					m_result.Add(m_gamePlay.ItemPool[x + 1, y]);
					return m_result;
				}
				if (y + 1 < height && m_canSwap[x, y + 1] && IsExchangeMarch(m_gamePlay.ItemPool[x, y], m_gamePlay.ItemPool[x, y + 1]))
				{
					m_result.Add(m_gamePlay.ItemPool[x, y]);
					m_result.Add(m_gamePlay.ItemPool[x, y + 1]);
					return m_result;
				}
			}
		}
		return m_result;
	}

	/// <summary>
	/// 在颜色表上试每一个相邻交换，找到出连线的一个：m_poses先是移动元件原来的位置，后是和它连线的位置
	/// </summary>
	private bool FindMoveOnGrid(int[,] m_colors, bool[,] m_canSwap, ArrayList m_poses)
	{
		int width = m_colors.GetLength(0);
		int height = m_colors.GetLength(1);
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				for (int dir = 0; dir < 2; dir++)
				{
					int x2 = dir == 0 ? x + 1 : x;
					int y2 = dir == 0 ? y : y + 1;
					if (x2 >= width || y2 >= height || !m_canSwap[x, y] || !m_canSwap[x2, y2])
					{
						continue;
					}
					int c1 = m_colors[x, y];
					int c2 = m_colors[x2, y2];
					// Equal colors, including two zeros, cannot change the board, so the swap is
					// skipped.
					if (c1 == c2)
					{
						continue;
					}
					// The grid is swapped in place for the test and restored before any return, so
					// the caller's grid ends unchanged.
					m_colors[x, y] = c2;
					m_colors[x2, y2] = c1;
					// First tests the cell the first item moved into, whose mover came from (x,y);
					// if that gives nothing, tests (x,y), whose mover came from (x2,y2).
					ArrayList m_partners = GetMarchPartners(m_colors, x2, y2);
					Vector2 m_from = new Vector2(x, y);
					if (m_partners.Count == 0)
					{
						m_partners = GetMarchPartners(m_colors, x, y);
						m_from = new Vector2(x2, y2);
					}
					m_colors[x, y] = c1;
					m_colors[x2, y2] = c2;
					if (m_partners.Count > 0)
					{
						m_poses.Add(m_from);
						m_poses.AddRange(m_partners);
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 开局的随机颜色表（ItemIndex：颜色号，0为没有元件）是否有可走的步
	/// </summary>
	public bool IfHasMarch(int[,] m_itemIndex, ArrayList m_multyItems, ArrayList m_fiveMarchs)
	{
		// Any five-match item on the opening board counts as a move.
		if (m_fiveMarchs.Count > 0)
		{
			return true;
		}
		for (int i = 0; i < m_multyItems.Count; i++)
		{
			for (int j = i + 1; j < m_multyItems.Count; j++)
			{
				Vector2 m_distance = (Vector2)m_multyItems[i] - (Vector2)m_multyItems[j];
				// A Manhattan distance under 1.5 means two special items sit side by side
				// (distance 1), which counts as a move.
				if (Mathf.Abs(m_distance.x) + Mathf.Abs(m_distance.y) < 1.5f)
				{
					return true;
				}
			}
		}
		int width = m_itemIndex.GetLength(0);
		int height = m_itemIndex.GetLength(1);
		int[,] m_colors = new int[width, height];
		bool[,] m_canSwap = new bool[width, height];
		SquareManager[,] m_floors = M_GamePlay.Instance.FloorPool;
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int index = m_itemIndex[x, y];
				// Only color numbers 1 to 7 take part; every other index stays 0 and cannot match.
				if (index < 1 || index > 7)
				{
					continue;
				}
				SquareManager m_floor = m_floors[x, y];
				// Cells whose floor reports isEmpty stay 0.
				if (m_floor != null && m_floor.isEmpty)
				{
					continue;
				}
				m_colors[x, y] = index;
				// A cell with no floor entry counts as swappable here.
				m_canSwap[x, y] = m_floor == null || m_floor.CanMove;
			}
		}
		return FindMoveOnGrid(m_colors, m_canSwap, new ArrayList());
	}
	#endregion

	#region 多消爆炸
	/// <summary>
	/// 多消道具在m_pos爆炸的范围：返回{爆炸列表, 爆炸位置}，不是多消道具时为空；
	/// 爆炸列表的每一项是{中心位置, 爆炸类型, 被炸的位置...}，同时记到M_GamePlay.m_MultyExplosionList/m_MultyExplosionMarch
	/// </summary>
	public ArrayList checkMultyExplosion(GameObject m_item, Vector2 m_pos)
	{
		// Starts with an empty checked list and records into M_GamePlay.
		return checkMultyExplosion(m_item, m_pos, new ArrayList(), false, true);
	}

	/// <param name="m_checkedPoses">已经在爆炸里的位置（不再加入，本次的位置会加进去）</param>
	/// <param name="isChain">调用者都传false：范围内的其它多消道具由M_GamePlay逐个连爆</param>
	/// <param name="isRecord">是否记到M_GamePlay.m_MultyExplosionList/m_MultyExplosionMarch</param>
	public ArrayList checkMultyExplosion(GameObject m_item, Vector2 m_pos, ArrayList m_checkedPoses, bool isChain, bool isRecord)
	{
		ArrayList m_result = new ArrayList();
		if (m_item == null)
		{
			return m_result;
		}
		ArrayList m_explosionList = new ArrayList();
		ArrayList m_explosionMarch = new ArrayList();
		// Rounded so the center matches the integer Vector2 keys used in every list.
		m_pos = RoundPos(m_pos);
		// Non-special items return an empty result and leave the M_GamePlay lists untouched.
		if (!AddExplosion(m_item, m_pos, m_checkedPoses, m_explosionList, m_explosionMarch))
		{
			return m_result;
		}

		m_result.Add(m_explosionList);
		m_result.Add(m_explosionMarch);

		// Recording replaces the stored lists rather than appending.
		if (isRecord)
		{
			M_GamePlay m_gamePlay = M_GamePlay.Instance;
			m_gamePlay.m_MultyExplosionList.Clear();
			m_gamePlay.m_MultyExplosionList.AddRange(m_explosionList);
			m_gamePlay.m_MultyExplosionMarch.Clear();
			m_gamePlay.m_MultyExplosionMarch.AddRange(m_explosionMarch);
		}
		return m_result;
	}

	/// <summary>
	/// 一个多消道具的爆炸：横四炸一行(2)，竖四炸一列(3)，十字炸周围3x3(1)，五消(0)；
	/// 方块不在原地爆：被消除时飞走（MoveEffectManager.removeItem -> StartASquareMarch）
	/// </summary>
	private bool AddExplosion(GameObject m_item, Vector2 m_pos, ArrayList m_checkedPoses, ArrayList m_explosionList, ArrayList m_explosionMarch)
	{
		ItemManager m_itemManager = m_item.GetComponent<ItemManager>();
		int x = (int)m_pos.x;
		int y = (int)m_pos.y;
		int type;
		ArrayList m_area = new ArrayList();
		switch (m_itemManager.ItemType)
		{
			case M_ItemType.FourMarch_Row:
				type = 2;
				AddRow(m_area, y);
				break;
			case M_ItemType.FourMarch_Column:
				type = 3;
				AddColumn(m_area, x);
				break;
			case M_ItemType.CrossMarch:
				type = 1;
				// Range 1 gives the 3x3 block around the item, clipped to the board by AddPos.
				AddArea(m_area, x, y, 1);
				break;
			case M_ItemType.FiveMarch:
				type = 0;
				m_area.Add(m_pos);
				break;
			default:
				return false;
		}
		AddExplosionData(m_pos, type, m_area, m_checkedPoses, m_explosionList, m_explosionMarch);
		return true;
	}

	private void AddExplosionData(Vector2 m_pos, int type, ArrayList m_area, ArrayList m_checkedPoses, ArrayList m_explosionList, ArrayList m_explosionMarch)
	{
		// Entry layout is [center, type, cells...]; the center is inserted at the front of the
		// area when the area lacks it.
		ArrayList m_data = new ArrayList();
		m_data.Add(m_pos);
		m_data.Add(type);
		if (!m_area.Contains(m_pos))
		{
			m_area.Insert(0, m_pos);
		}
		for (int i = 0; i < m_area.Count; i++)
		{
			Vector2 m_areaPos = (Vector2)m_area[i];
			// The center is always kept; other cells already in m_checkedPoses are skipped, so
			// overlapping blasts sharing one checked list do not list a cell twice.
			if (m_areaPos != m_pos && m_checkedPoses.Contains(m_areaPos))
			{
				continue;
			}
			m_data.Add(m_areaPos);
			if (!m_explosionMarch.Contains(m_areaPos))
			{
				m_explosionMarch.Add(m_areaPos);
			}
			if (!m_checkedPoses.Contains(m_areaPos))
			{
				m_checkedPoses.Add(m_areaPos);
			}
		}
		m_explosionList.Add(m_data);
	}

	/// <summary>
	/// 两个交换的多消道具（或五消和元件）合成的爆炸：
	/// 五消 -> M_GamePlay.m_FiveMarchMultyExploList（要变色/连爆的位置）和m_MultyExplosionList[0] = {五消位置, 类型}；
	/// 其它 -> m_MultyExplosionList/m_MultyExplosionMarch
	/// </summary>
	public void checkExchangeExplosion(GameObject m_item1, GameObject m_item2)
	{
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		// Old results are cleared before the null and board checks, so an invalid pair leaves all
		// three lists empty.
		m_gamePlay.m_MultyExplosionList.Clear();
		m_gamePlay.m_MultyExplosionMarch.Clear();
		m_gamePlay.m_FiveMarchMultyExploList.Clear();
		if (m_item1 == null || m_item2 == null)
		{
			return;
		}
		// Found by reference in ItemPool, falling back to the item's own X and Y.
		Vector2 m_pos1 = FindItemPos(m_item1);
		Vector2 m_pos2 = FindItemPos(m_item2);
		if (!IsOnBoard(m_pos1) || !IsOnBoard(m_pos2))
		{
			return;
		}
		ItemManager m_manager1 = m_item1.GetComponent<ItemManager>();
		ItemManager m_manager2 = m_item2.GetComponent<ItemManager>();
		M_ItemType m_type1 = m_manager1.ItemType;
		M_ItemType m_type2 = m_manager2.ItemType;

		/*---五消---*/
		if (m_type1 == M_ItemType.FiveMarch || m_type2 == M_ItemType.FiveMarch)
		{
			// When both items are five-match, isFiveSecond is true and the first item becomes the
			// partner.
			bool isFiveSecond = m_type2 == M_ItemType.FiveMarch;
			Vector2 m_fivePos = isFiveSecond ? m_pos2 : m_pos1;
			ItemManager m_other = isFiveSecond ? m_manager1 : m_manager2;
			int index;
			// index is the type code stored in the explosion entry; for cross and four partners it
			// also depends on which side the five item was on.
			switch (m_other.ItemType)
			{
				case M_ItemType.FiveMarch:
					index = 1050;
					break;
				case M_ItemType.CrossMarch:
					index = isFiveSecond ? 1001 : 1010;
					break;
				case M_ItemType.FourMarch_Row:
				case M_ItemType.FourMarch_Column:
					index = isFiveSecond ? 1002 : 1020;
					break;
				case M_ItemType.SquareMarch:
					index = 1003;
					break;
				default:
					index = 1000;
					break;
			}
			// Partner color; for the two-five case (1050) every colored cell is chosen regardless
			// of it.
			int color = (int)m_other.m_Color;
			for (int x = 0; x < m_gamePlay.ItemPool.GetLength(0); x++)
			{
				for (int y = 0; y < m_gamePlay.ItemPool.GetLength(1); y++)
				{
					Vector2 m_pos = new Vector2(x, y);
					// The two swapped cells are never targets.
					if (m_pos == m_pos1 || m_pos == m_pos2)
					{
						continue;
					}
					int thisColor = GetMatchColor(m_gamePlay.ItemPool[x, y]);
					// Cells with match color 1 to 7, so dragons and blockers are never picked.
					if (thisColor >= 1 && thisColor <= 7 && (index == 1050 || thisColor == color))
					{
						m_gamePlay.m_FiveMarchMultyExploList.Add(m_pos);
					}
				}
			}
			ArrayList m_data = new ArrayList();
			m_data.Add(m_fivePos);
			m_data.Add(index);
			// If no cell qualifies, the type is set to 0 and the two swapped cells become the
			// blast.
			if (m_gamePlay.m_FiveMarchMultyExploList.Count == 0)
			{
				//没有可以变色的元件：两个一起炸掉
				m_data[1] = 0;
				m_data.Add(m_pos1);
				m_data.Add(m_pos2);
				m_gamePlay.m_MultyExplosionMarch.Add(m_pos1);
				m_gamePlay.m_MultyExplosionMarch.Add(m_pos2);
			}
			m_gamePlay.m_MultyExplosionList.Add(m_data);
			return;
		}

		/*---两个多消道具：以玩家拖到的位置为中心---*/
		Vector2 m_center = m_pos2;
		int cx = (int)m_center.x;
		int cy = (int)m_center.y;
		bool isFour1 = m_type1 == M_ItemType.FourMarch_Row || m_type1 == M_ItemType.FourMarch_Column;
		bool isFour2 = m_type2 == M_ItemType.FourMarch_Row || m_type2 == M_ItemType.FourMarch_Column;
		bool isCross1 = m_type1 == M_ItemType.CrossMarch;
		bool isCross2 = m_type2 == M_ItemType.CrossMarch;
		bool isSquare1 = m_type1 == M_ItemType.SquareMarch;
		bool isSquare2 = m_type2 == M_ItemType.SquareMarch;
		ArrayList m_area = new ArrayList();
		int type;
		if (isFour1 && isFour2)
		{
			//一行加一列
			type = 1022;
			AddRow(m_area, cy);
			AddColumn(m_area, cx);
		}
		else if (isCross1 && isCross2)
		{
			//周围5x5
			type = 1011;
			AddArea(m_area, cx, cy, 2);
		}
		else if ((isCross1 && isFour2) || (isFour1 && isCross2))
		{
			//三行加三列
			type = 1012;
			// Rows cy-1..cy+1 and columns cx-1..cx+1; lines off the board add nothing because
			// AddPos rejects out-of-range cells.
			for (int k = -1; k <= 1; k++)
			{
				AddRow(m_area, cy + k);
				AddColumn(m_area, cx + k);
			}
		}
		else if ((isSquare1 && isFour2) || (isFour1 && isSquare2))
		{
			//四消的方向上三条线
			type = 1023;
			// The four item's direction chooses three parallel rows or three parallel columns
			// through the center.
			M_ItemType m_fourType = isFour1 ? m_type1 : m_type2;
			for (int k = -1; k <= 1; k++)
			{
				if (m_fourType == M_ItemType.FourMarch_Row)
				{
					AddRow(m_area, cy + k);
				}
				else
				{
					AddColumn(m_area, cx + k);
				}
			}
		}
		else if (isSquare1 && isSquare2)
		{
			type = 1013;
			AddArea(m_area, cx, cy, 2);
		}
		else if (isSquare1 || isSquare2)
		{
			//方块和十字
			type = 1011;
			AddArea(m_area, cx, cy, 2);
		}
		else
		{
			//不是组合：按被拖动的道具自己爆
			checkMultyExplosion(m_item2, m_pos2);
			return;
		}
		// The first item's cell is added even if AddPos would skip it, so both swapped items are
		// always consumed.
		if (!m_area.Contains(m_pos1))
		{
			m_area.Add(m_pos1);
		}
		ArrayList m_explosionList = new ArrayList();
		ArrayList m_explosionMarch = new ArrayList();
		// A fresh checked list means every area cell is kept.
		AddExplosionData(m_center, type, m_area, new ArrayList(), m_explosionList, m_explosionMarch);
		m_gamePlay.m_MultyExplosionList.AddRange(m_explosionList);
		m_gamePlay.m_MultyExplosionMarch.AddRange(m_explosionMarch);
	}

	/// <summary>
	/// 交换的两个是否直接合成爆炸：两个多消道具，或五消和一个有颜色的元件
	/// </summary>
	private bool IsExchangeMarch(GameObject m_item1, GameObject m_item2)
	{
		if (m_item1 == null || m_item2 == null)
		{
			return false;
		}
		ItemManager m_manager1 = m_item1.GetComponent<ItemManager>();
		ItemManager m_manager2 = m_item2.GetComponent<ItemManager>();
		bool isMulty1 = IsMultyType(m_manager1.ItemType);
		bool isMulty2 = IsMultyType(m_manager2.ItemType);
		// Any two special items combine, including five with five.
		if (isMulty1 && isMulty2)
		{
			return true;
		}
		if (m_manager1.ItemType == M_ItemType.FiveMarch)
		{
			// GetMatchColor gives 1 to 7 for normal and colored special items; dragon colors fall
			// outside that range and do not combine.
			int color = GetMatchColor(m_item2);
			return color >= 1 && color <= 7;
		}
		if (m_manager2.ItemType == M_ItemType.FiveMarch)
		{
			int color = GetMatchColor(m_item1);
			return color >= 1 && color <= 7;
		}
		return false;
	}

	private bool IsMultyType(M_ItemType m_type)
	{
		return m_type == M_ItemType.FiveMarch || m_type == M_ItemType.CrossMarch || m_type == M_ItemType.FourMarch_Row ||
			m_type == M_ItemType.FourMarch_Column || m_type == M_ItemType.SquareMarch;
	}

	private void AddPos(ArrayList m_area, int x, int y)
	{
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		if (x < 0 || y < 0 || x >= m_gamePlay.ItemPool.GetLength(0) || y >= m_gamePlay.ItemPool.GetLength(1))
		{
			return;
		}
		// Cells with no floor entry are skipped.
		if (m_gamePlay.FloorPool[x, y] == null)
		{
			return;
		}
		// 障碍和收集物不被爆炸直接移除：由旁边被炸的格子清理（checkCleanBlock），鸟蛋在原地孵化（tryCleanBlock）
		GameObject m_item = m_gamePlay.ItemPool[x, y];
		M_ItemType m_type = m_item == null ? M_ItemType.Normal : m_item.GetComponent<ItemManager>().ItemType;
		// Relies on the M_ItemType order: every type after SquareMarch except BirdEgg is left out,
		// and an empty cell counts as Normal and is included.
		if (m_type > M_ItemType.SquareMarch && m_type != M_ItemType.BirdEgg)
		{
			return;
		}
		Vector2 m_pos = new Vector2(x, y);
		if (!m_area.Contains(m_pos))
		{
			m_area.Add(m_pos);
		}
	}

	private void AddRow(ArrayList m_area, int y)
	{
		for (int x = 0; x < M_GamePlay.Instance.ItemPool.GetLength(0); x++)
		{
			AddPos(m_area, x, y);
		}
	}

	private void AddColumn(ArrayList m_area, int x)
	{
		for (int y = 0; y < M_GamePlay.Instance.ItemPool.GetLength(1); y++)
		{
			AddPos(m_area, x, y);
		}
	}

	private void AddArea(ArrayList m_area, int x, int y, int range)
	{
		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				AddPos(m_area, x + i, y + j);
			}
		}
	}

	/// <summary>
	/// 把爆炸的位置从总消除列表里去掉（已由爆炸处理），去掉的位置收集到m_gathered（可以为null）
	/// </summary>
	public void tryGatherMarch(ArrayList m_wholeMarch, ArrayList m_march, ArrayList m_gathered)
	{
		for (int i = 0; i < m_march.Count; i++)
		{
			object m_pos = m_march[i];
			// ArrayList.Remove drops only the first match, so this loops until every copy of the
			// position is gone.
			while (m_wholeMarch.Contains(m_pos))
			{
				m_wholeMarch.Remove(m_pos);
			}
			// m_gathered keeps each position once even when m_march repeats it.
			if (m_gathered != null && !m_gathered.Contains(m_pos))
			{
				m_gathered.Add(m_pos);
			}
		}
	}

	/// <summary>
	/// 把生成多消道具的点从总消除列表里去掉（那里有新道具，不是空位）
	/// </summary>
	public void tryRemoveCreatePoint(ArrayList m_wholeMarch, ArrayList m_createPoints)
	{
		for (int i = 0; i < m_createPoints.Count; i++)
		{
			// Removes every copy, the same way as tryGatherMarch.
			while (m_wholeMarch.Contains(m_createPoints[i]))
			{
				m_wholeMarch.Remove(m_createPoints[i]);
			}
		}
	}
	#endregion

	#region 目标查找
	/// <summary>
	/// 刷新普通元件列表（可以移动的格子上的普通元件），m_exceptColor为该颜色的不要（Color_Null为全部）
	/// </summary>
	public void refreshNormalItemList(M_ItemColor m_exceptColor = M_ItemColor.Color_Null)
	{
		m_NormalItemList.Clear();
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		for (int x = 0; x < m_gamePlay.ItemPool.GetLength(0); x++)
		{
			for (int y = 0; y < m_gamePlay.ItemPool.GetLength(1); y++)
			{
				// Color_Null keeps every color; any other value excludes that color.
				if (IsNormalItem(x, y) && (m_exceptColor == M_ItemColor.Color_Null || GetColor(x, y) != (int)m_exceptColor))
				{
					m_NormalItemList.Add(new Vector2(x, y));
				}
			}
		}
	}

	/// <summary>
	/// 从普通元件列表里随机取一个位置，isTake为true时取走（下次不再给）；没有时为M_Functions.Pos_Unavailable
	/// </summary>
	public Vector2 FindANormalItem(bool isTake = false)
	{
		return TakeRandom(m_NormalItemList, isTake);
	}

	/// <summary>
	/// 刷新祝福目标列表：收集颜色（m_CollegeCollection）的普通元件，收集的不是颜色时为所有普通元件
	/// </summary>
	public void RefreshBlessTargetList()
	{
		m_BlessTargetList.Clear();
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		// With no LevelManager, or a collection value outside 1 to 7, every normal item qualifies.
		int blessColor = LevelManager.Instance != null ? (int)LevelManager.Instance.m_CollegeCollection : 0;
		bool isColor = blessColor >= 1 && blessColor <= 7;
		for (int x = 0; x < m_gamePlay.ItemPool.GetLength(0); x++)
		{
			for (int y = 0; y < m_gamePlay.ItemPool.GetLength(1); y++)
			{
				if (IsNormalItem(x, y) && (!isColor || GetColor(x, y) == blessColor))
				{
					m_BlessTargetList.Add(new Vector2(x, y));
				}
			}
		}
	}

	/// <summary>
	/// 从祝福目标列表里随机取走一个；没有时为M_Functions.Pos_Unavailable
	/// </summary>
	public Vector2 FindABlessTargetPos()
	{
		return TakeRandom(m_BlessTargetList, true);
	}

	private Vector2 TakeRandom(ArrayList m_list, bool isTake)
	{
		// Entries are rechecked only when drawn: a drawn cell that no longer holds a normal item
		// on a movable floor is dropped and another draw made, so the loop ends once the list is
		// empty.
		while (m_list.Count > 0)
		{
			int index = M_Functions.RandomInt(m_list.Count);
			Vector2 m_pos = (Vector2)m_list[index];
			if (!IsNormalItem((int)m_pos.x, (int)m_pos.y))
			{
				//刷新之后被消掉或者变了
				m_list.RemoveAt(index);
				continue;
			}
			// Without isTake the same cell can be returned again on a later call.
			if (isTake)
			{
				m_list.RemoveAt(index);
			}
			return m_pos;
		}
		return M_Functions.Pos_Unavailable;
	}

	/// <summary>
	/// 四喵飞行（和祝福）的目标：本回合没选过的普通元件，冰块/锁上的优先，其次是关卡要收集的颜色；
	/// 选中的记到UseredTarget；没有时为Vector2.one * 10000。n是四喵的种类（0普通 1十字 2横 3竖），目标规则相同
	/// </summary>
	public Vector2 FindSquareMarchTarget(int n = 0)
	{
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		ArrayList m_best = new ArrayList();
		int bestRank = 0;
		for (int x = 0; x < m_gamePlay.ItemPool.GetLength(0); x++)
		{
			for (int y = 0; y < m_gamePlay.ItemPool.GetLength(1); y++)
			{
				Vector2 m_pos = new Vector2(x, y);
				// IsNormalColorItem ignores the floor, so frozen or locked cells stay eligible.
				if (UseredTarget.Contains(m_pos) || !IsNormalColorItem(x, y))
				{
					continue;
				}
				// Rank 3 for frozen or locked floors, 2 for a color the level still collects, 1
				// otherwise; frozen or locked wins even for a collected color.
				int rank = 1;
				SquareManager m_floor = m_gamePlay.FloorPool[x, y];
				if (m_floor != null && (m_floor.isFrozen || m_floor.isLock))
				{
					rank = 3;
				}
				else if (LevelManager.Instance != null && LevelManager.Instance.checkCollectionColor((M_ItemColor)GetColor(x, y)) > 0)
				{
					rank = 2;
				}
				// Only the highest rank survives: one frozen cell among ten plain ones is always
				// the pick.
				if (rank > bestRank)
				{
					bestRank = rank;
					m_best.Clear();
				}
				if (rank == bestRank)
				{
					m_best.Add(m_pos);
				}
			}
		}
		if (m_best.Count == 0)
		{
			return Vector2.one * 10000;
		}
		// Recording the pick in UseredTarget keeps later calls from choosing it again until the
		// list is cleared.
		Vector2 m_target = (Vector2)m_best[M_Functions.RandomInt(m_best.Count)];
		UseredTarget.Add(m_target);
		return m_target;
	}

	/// <summary>
	/// 主动生成（PC）的目标：可以移动的格子上的普通元件，不在m_exceptPoses里；isOtherColor为true时不要已经是该颜色的；
	/// 随机取一个，没有时为M_Functions.Pos_Unavailable
	/// </summary>
	public Vector2 FindColorTarget(M_ItemColor m_color, ArrayList m_exceptPoses, bool isOtherColor)
	{
		ArrayList m_targets = GetColorTargets(m_color, m_exceptPoses, isOtherColor);
		if (m_targets.Count == 0)
		{
			return M_Functions.Pos_Unavailable;
		}
		return (Vector2)m_targets[M_Functions.RandomInt(m_targets.Count)];
	}

	/// <summary>
	/// 同上，取离m_nearPos最近的（一样近的随机）
	/// </summary>
	public Vector2 FindColorTarget(M_ItemColor m_color, ArrayList m_exceptPoses, Vector2 m_nearPos, bool isOtherColor)
	{
		ArrayList m_targets = GetColorTargets(m_color, m_exceptPoses, isOtherColor);
		ArrayList m_nearest = new ArrayList();
		float minDistance = float.MaxValue;
		for (int i = 0; i < m_targets.Count; i++)
		{
			Vector2 m_pos = (Vector2)m_targets[i];
			float distance = (m_pos - m_nearPos).sqrMagnitude;
			// Squared distances within 0.001 count as ties and join the list; a clearly smaller
			// one restarts it.
			if (distance < minDistance - 0.001f)
			{
				minDistance = distance;
				m_nearest.Clear();
			}
			if (distance < minDistance + 0.001f)
			{
				m_nearest.Add(m_pos);
			}
		}
		if (m_nearest.Count == 0)
		{
			return M_Functions.Pos_Unavailable;
		}
		return (Vector2)m_nearest[M_Functions.RandomInt(m_nearest.Count)];
	}

	private ArrayList GetColorTargets(M_ItemColor m_color, ArrayList m_exceptPoses, bool isOtherColor)
	{
		ArrayList m_targets = new ArrayList();
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		for (int x = 0; x < m_gamePlay.ItemPool.GetLength(0); x++)
		{
			for (int y = 0; y < m_gamePlay.ItemPool.GetLength(1); y++)
			{
				Vector2 m_pos = new Vector2(x, y);
				if (!IsNormalItem(x, y) || (m_exceptPoses != null && m_exceptPoses.Contains(m_pos)))
				{
					continue;
				}
				// With isOtherColor false the color argument is ignored, which FindNormalTarget
				// relies on when passing Color_Null.
				if (isOtherColor && GetColor(x, y) == (int)m_color)
				{
					continue;
				}
				m_targets.Add(m_pos);
			}
		}
		return m_targets;
	}

	/// <summary>
	/// 飞鸡下蛋的位置：随机一个可以移动的格子上的普通元件；没有时为M_Functions.Pos_Unavailable
	/// </summary>
	public Vector2 FindNormalTarget()
	{
		ArrayList m_targets = GetColorTargets(M_ItemColor.Color_Null, null, false);
		if (m_targets.Count == 0)
		{
			return M_Functions.Pos_Unavailable;
		}
		return (Vector2)m_targets[M_Functions.RandomInt(m_targets.Count)];
	}
	#endregion

	#region 棋盘读取
	//连线用的颜色表：普通元件和有颜色的多消道具为颜色号1~7，龙为41~43，其它为0
	private int[,] GetColorGrid()
	{
		GameObject[,] m_itemPool = M_GamePlay.Instance.ItemPool;
		int[,] m_colors = new int[m_itemPool.GetLength(0), m_itemPool.GetLength(1)];
		for (int x = 0; x < m_colors.GetLength(0); x++)
		{
			for (int y = 0; y < m_colors.GetLength(1); y++)
			{
				m_colors[x, y] = GetMatchColor(m_itemPool[x, y]);
			}
		}
		return m_colors;
	}

	private int GetMatchColor(GameObject m_item)
	{
		if (m_item == null)
		{
			return 0;
		}
		ItemManager m_itemManager = m_item.GetComponent<ItemManager>();
		if (m_itemManager == null)
		{
			return 0;
		}
		int color = (int)m_itemManager.m_Color;
		switch (m_itemManager.ItemType)
		{
			case M_ItemType.Normal:
			case M_ItemType.CrossMarch:
			case M_ItemType.FourMarch_Row:
			case M_ItemType.FourMarch_Column:
			case M_ItemType.SquareMarch:
				// Colored specials match like normal items of their color; FiveMarch and any other
				// type give 0.
				return color >= 1 && color <= 7 ? color : 0;
			case M_ItemType.Dragon:
				return color >= (int)M_ItemColor.Color_Dragon1 && color <= (int)M_ItemColor.Color_Dragon3 ? color : 0;
			default:
				return 0;
		}
	}

	private GameObject GetItem(Vector2 m_pos)
	{
		if (!IsOnBoard(m_pos))
		{
			return null;
		}
		return M_GamePlay.Instance.ItemPool[(int)m_pos.x, (int)m_pos.y];
	}

	private int GetColor(int x, int y)
	{
		// Needs an item with an ItemManager at (x,y); every caller checks IsNormalItem first.
		return (int)M_GamePlay.Instance.ItemPool[x, y].GetComponent<ItemManager>().m_Color;
	}

	//可以交换：格子上有元件，格子可以移动
	private bool CanSwap(int x, int y)
	{
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		// Needs an item and a floor entry, and the floor must allow moving.
		return m_gamePlay.ItemPool[x, y] != null && m_gamePlay.FloorPool[x, y] != null && m_gamePlay.FloorPool[x, y].CanMove;
	}

	//普通颜色元件（不论格子）
	private bool IsNormalColorItem(int x, int y)
	{
		GameObject m_item = M_GamePlay.Instance.ItemPool[x, y];
		if (m_item == null)
		{
			return false;
		}
		ItemManager m_itemManager = m_item.GetComponent<ItemManager>();
		if (m_itemManager == null || m_itemManager.ItemType != M_ItemType.Normal)
		{
			return false;
		}
		int color = (int)m_itemManager.m_Color;
		return color >= 1 && color <= 7;
	}

	//可以移动的格子上的普通颜色元件
	private bool IsNormalItem(int x, int y)
	{
		M_GamePlay m_gamePlay = M_GamePlay.Instance;
		if (x < 0 || y < 0 || x >= m_gamePlay.ItemPool.GetLength(0) || y >= m_gamePlay.ItemPool.GetLength(1))
		{
			return false;
		}
		return IsNormalColorItem(x, y) && m_gamePlay.FloorPool[x, y] != null && m_gamePlay.FloorPool[x, y].CanMove;
	}

	private Vector2 FindItemPos(GameObject m_item)
	{
		GameObject[,] m_itemPool = M_GamePlay.Instance.ItemPool;
		for (int x = 0; x < m_itemPool.GetLength(0); x++)
		{
			for (int y = 0; y < m_itemPool.GetLength(1); y++)
			{
				// Reference search across the board; if the item is not in ItemPool its own X and
				// Y are used.
				if (ReferenceEquals(m_itemPool[x, y], m_item))
				{
					return new Vector2(x, y);
				}
			}
		}
		ItemManager m_itemManager = m_item.GetComponent<ItemManager>();
		return new Vector2(m_itemManager.X, m_itemManager.Y);
	}

	private bool IsOnBoard(Vector2 m_pos)
	{
		GameObject[,] m_itemPool = M_GamePlay.Instance.ItemPool;
		// Compares the float coordinates against the pool bounds, so negative and too-large
		// positions both fail.
		return m_pos.x >= 0 && m_pos.y >= 0 && m_pos.x < m_itemPool.GetLength(0) && m_pos.y < m_itemPool.GetLength(1);
	}

	private Vector2 RoundPos(Vector2 m_pos)
	{
		// E.g. (2.9999, 4.0001) becomes (3, 4), so Contains and equality checks on Vector2 lists
		// match grid cells.
		return new Vector2(Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y));
	}
	#endregion
}
