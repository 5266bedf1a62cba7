/*
 * Handles the falling, refilling and clearing logic for a 9x9 board held in ItemPool (pieces) and
 * FloorPool (cell floors), both indexed [x, y], where a lower y is lower on screen. Path builders
 * walk down a column and turn each fall into waypoint lists, slipping diagonally past obstacles
 * and chaining through paired doors. Refill, hint-or-reshuffle, end-of-level step harvest and
 * obstacle handlers (macaroons, ice bears, color bombs, whole-board clears) share m_wholeMarch,
 * m_CleanItems, explosionCount, m_gameState and waitTime. Clearing routines queue cells first,
 * then set m_gameState to waitToCreateNew with waitTime 0 so the refill pass follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public partial class M_GamePlay : MonoBehaviour
{
	/// <summary>
	/// Scans from row y-1 down to row 0 and returns only turning points, not every cell. num is the
	/// current direction (0 straight, 1 slip left, 2 slip right) and num2 counts steps in that
	/// direction as a negative number. On a direction change the cell just left, (x, i+1), is
	/// recorded. Example: from (3,5), with (3,4) and (3,3) free, (3,2) filled, and (2,2), (2,1),
	/// (2,0) free, the result is (3,3), (2,2), (2,0). When isSolo is set the piece never slips and
	/// stops at the first obstruction.
	/// </summary>
	private ArrayList GetMovePath(int x, int y, bool isSolo)
	{
		ArrayList arrayList2 = new ArrayList();
		// A door exit directly below the start is recorded first, so the caller can see that the
		// fall begins at a door.
		if (y > 0 && this.FloorPool[x, y - 1].isDoorOut)
		{
			arrayList2.Add(new Vector3((float)x, (float)(y - 1)));
		}
		int num = 0;
		int num2 = 0;
		for (int i = y - 1; i >= 0; i--)
		{
			if (this.ItemPool[x, i] == null && this.FloorPool[x, i].CanMove)
			{
				if (num == 0 || num2 == 0)
				{
					num2--;
				}
				else if (num2 < 0)
				{
					arrayList2.Add(new Vector3((float)x, (float)(i + 1), 0f));
					num2 = -1;
				}
				num = 0;
				if (i == 0)
				{
					arrayList2.Add(new Vector3((float)x, (float)i, 0f));
				}
			}
			else
			{
				if (isSolo)
				{
					if (num2 < 0)
					{
						arrayList2.Add(new Vector3((float)x, (float)(i + 1), 0f));
					}
					break;
				}
				// A diagonal slip needs the side cell to be empty and movable, and checkCanSlip
				// must confirm that nothing will fall into that cell from above.
				if (x > 0 && this.ItemPool[x - 1, i] == null && this.FloorPool[x - 1, i].CanMove && this.checkCanSlip(x - 1, i))
				{
					if (num == 1 || num2 == 0)
					{
						num2--;
					}
					else if (num2 < 0)
					{
						arrayList2.Add(new Vector3((float)x, (float)(i + 1), 0f));
						num2 = -1;
					}
					num = 1;
					// x is changed in place, so every later row is tested in the new column.
					x--;
					if (i == 0)
					{
						arrayList2.Add(new Vector3((float)x, (float)i, 0f));
					}
				}
				else
				{
					// x >= 8 keeps x + 1 inside the 9-wide board. When neither side is open, the
					// last reached cell is recorded and the walk ends.
					if (x >= 8 || this.ItemPool[x + 1, i] != null || !this.FloorPool[x + 1, i].CanMove || !this.checkCanSlip(x + 1, i))
					{
						if (num2 < 0)
						{
							arrayList2.Add(new Vector3((float)x, (float)(i + 1), 0f));
						}
						break;
					}
					if (num == 2 || num2 == 0)
					{
						num2--;
					}
					else if (num2 < 0)
					{
						arrayList2.Add(new Vector3((float)x, (float)(i + 1), 0f));
						num2 = -1;
					}
					num = 2;
					x++;
					if (i == 0)
					{
						arrayList2.Add(new Vector3((float)x, (float)i, 0f));
					}
				}
			}
		}
		// If the only entry is the door exit added at the start, the piece has nowhere to go, so
		// an empty path is returned.
		if (y > 0 && this.FloorPool[x, y - 1].isDoorOut && arrayList2.Count == 1)
		{
			arrayList2 = new ArrayList();
		}
		return arrayList2;
	}

	public Vector3[] GetMovePath2(int x, int y, bool isSolo, bool isDoorOut = false)
	{
		ArrayList movePath = this.GetMovePath(x, y, isSolo);
		Vector3[] array = new Vector3[movePath.Count];
		for (int i = 0; i < movePath.Count; i++)
		{
			array[i] = (Vector3)movePath[i];
		}
		return array;
	}

	/// <summary>
	/// Returns one waypoint array per door passage. The loop keeps appending segments while the
	/// door mode is on and the last segment ends on a door entrance. The next segment starts from
	/// exit.y + 1 because GetMovePath begins scanning one row below its argument. Example: a
	/// segment that ends at an entrance paired with an exit at (6,8) continues with GetMovePath2(6,
	/// 9), which begins at (6,8).
	/// </summary>
	public List<Vector3[]> GetMovePathList(int x, int y, bool isSolo)
	{
		List<Vector3[]> list = new List<Vector3[]>();
		Vector3[] array = new Vector3[0];
		// A piece already standing on a door entrance gets a one-point first segment, but only if
		// the paired exit cell is empty and movable. Otherwise nothing is added and the loop below
		// does not run.
		if (y <= this.m_leveManager.ColumnTopLine[x] && this.FloorPool[x, y].isDoorIn)
		{
			int iD_DoorIn = this.FloorPool[x, y].ID_DoorIn;
			Vector2 pos_DoorOut = this.m_leveManager.Dic_PassDoorPair[iD_DoorIn].Pos_DoorOut;
			if (this.ItemPool[(int)pos_DoorOut.x, (int)pos_DoorOut.y] == null && this.FloorPool[(int)pos_DoorOut.x, (int)pos_DoorOut.y].CanMove)
			{
				array = new Vector3[]
				{
					new Vector3((float)x, (float)y, 0f)
				};
			}
		}
		else
		{
			array = this.GetMovePath2(x, y, isSolo, false);
		}
		if (array.Length > 0)
		{
			list.Add(array);
		}
		while (this.m_leveManager.isMod_PassDoor && array.Length > 0)
		{
			// The loop ends when a segment is empty or its last point is not a door entrance.
			Vector2 vector = array[array.Length - 1];
			array = new Vector3[0];
			if (this.FloorPool[(int)vector.x, (int)vector.y].isDoorIn)
			{
				int iD_DoorIn2 = this.FloorPool[(int)vector.x, (int)vector.y].ID_DoorIn;
				if (iD_DoorIn2 > 0)
				{
					array = this.GetMovePath2((int)this.m_leveManager.Dic_PassDoorPair[iD_DoorIn2].Pos_DoorOut.x, (int)this.m_leveManager.Dic_PassDoorPair[iD_DoorIn2].Pos_DoorOut.y + 1, isSolo, false);
					if (array.Length > 0)
					{
						list.Add(array);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Drops a piece that covers columns x and x+1 (so x must be at most 7). It counts the empty
	/// movable cells in each column above the first blocked row, whether or not they are
	/// consecutive, and falls by the smaller count. Example: 3 free cells in column x and 2 in
	/// column x+1 give the path (x,y-1), (x,y-2).
	/// </summary>
	public Vector3[] GetCookieDogDropPath(int x, int y)
	{
		ArrayList arrayList = new ArrayList();
		int num = 0;
		int num2 = 0;
		for (int i = y - 1; i >= 0; i--)
		{
			if (this.FloorPool[x, i].isBlocked || this.FloorPool[x + 1, i].isBlocked)
			{
				break;
			}
			if (this.ItemPool[x, i] == null && this.FloorPool[x, i].CanMove)
			{
				num++;
			}
			if (this.ItemPool[x + 1, i] == null && this.FloorPool[x + 1, i].CanMove)
			{
				num2++;
			}
		}
		if (num2 < num)
		{
			num = num2;
		}
		for (int j = 1; j <= num; j++)
		{
			arrayList.Add(new Vector3((float)x, (float)(y - j), 0f));
		}
		Vector3[] array = new Vector3[arrayList.Count];
		for (int k = 0; k < arrayList.Count; k++)
		{
			array[k] = (Vector3)arrayList[k];
		}
		return array;
	}

	/// <summary>
	/// Walks up from (x, y) to the column's top line to see whether something could still fall into
	/// this cell. A machine position or a movable occupied cell means a piece is coming, so it
	/// returns false. A blocked floor caps the column, so it returns true. A door exit hands the
	/// check to the paired entrance, since pieces arrive through it. Reaching the top line returns
	/// false, because new pieces drop in from there.
	/// </summary>
	private bool checkCanSlip(int x, int y)
	{
		for (int i = 0; y + i <= this.m_leveManager.ColumnTopLine[x]; i++)
		{
			if (this.Level_ItemMachinePoses.Contains(new Vector2((float)x, (float)(y + i))))
			{
				return false;
			}
			if (this.FloorPool[x, y + i].isBlocked)
			{
				return true;
			}
			if (this.FloorPool[x, y + i].isDoorOut)
			{
				Vector2 pos_DoorIn = this.m_leveManager.Dic_PassDoorPair[this.FloorPool[x, y + i].ID_DoorOut].Pos_DoorIn;
				return this.checkCanSlip((int)pos_DoorIn.x, (int)pos_DoorIn.y);
			}
			if (this.ItemPool[x, y + i] != null && this.FloorPool[x, y + i].CanMove)
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Refill coroutine for column i, working from the bottom up. newItemCount is how far above the
	/// current row the next source piece sits, and it grows past cells in m_wholeMarch that are
	/// being cleared. An existing piece above is only animated down; ItemPool is not changed here.
	/// One random factor (0.9 to 1.1) stretches every delay and move time in this column, so
	/// columns do not land in step.
	/// </summary>
	private IEnumerator createNewColumnItems(int i, float columnDelay)
	{
		float temp2 = UnityEngine.Random.Range(0.9f, 1.1f);
		float delayTime = temp2 * columnDelay;
		float moveTime = temp2 * 0.4f;
		int newItemCount = 0;
		for (int j = 0; j < 9; j++)
		{
			if (newItemCount > 0 || this.ItemPool[i, j] == null)
			{
				if (this.FloorPool[i, j].CanMove)
				{
					while (j + newItemCount < 9 && this.m_wholeMarch.Contains(new Vector2((float)i, (float)(j + newItemCount))))
					{
						newItemCount++;
					}
					if (j + newItemCount < 9 && this.ItemPool[i, j + newItemCount] != null && this.FloorPool[i, j + newItemCount].CanMove)
					{
						base.StartCoroutine(this.MoveTo(this.ItemPool[i, j + newItemCount], new Vector2(((float)i - 4f) * this.UnitScale, ((float)j - 4f) * this.UnitScale), moveTime * 0.4f));
					}
					else
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_leveManager.RandomItem(false), Vector3.zero, Quaternion.identity);
						gameObject.transform.parent = this.m_transform;
						// New pieces spawn at row 9's height ((9-4) * UnitScale) and travel faster
						// when their target is higher: the factor is 1.0 for row 0 and 0.2 for row
						// 8.
						float num = (float)(10 - j) / 10f;
						gameObject.transform.localPosition = new Vector2(((float)i - 4f) * this.UnitScale, 5f * this.UnitScale);
						MyDotweenAdd.FadeFrom(gameObject, 0f, moveTime * num * 0.6f, Ease.InSine);
						base.StartCoroutine(this.MoveTo(gameObject, new Vector2(((float)i - 4f) * this.UnitScale, ((float)j - 4f) * this.UnitScale), moveTime * num));
						yield return new WaitForSeconds(delayTime * 6f);
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Snaps every piece back to its grid spot (the center cell (4,4) sits at the local origin),
	/// clearing any leftover rotation or scale.
	/// </summary>
	private void resetPosition()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				GameObject gameObject = this.ItemPool[i, j];
				if (gameObject != null)
				{
					Transform transform = gameObject.transform;
					transform.localPosition = new Vector2(((float)i - 4f) * this.UnitScale, ((float)j - 4f) * this.UnitScale);
					transform.localRotation = Quaternion.identity;
					transform.localScale = Vector3.one;
				}
			}
		}
	}

	/// <summary>
	/// Guard flag that lets the no-move reshuffle start only once until another part of the class
	/// clears it.
	/// </summary>
	public bool isResetChecked
	{
		get
		{
			return this._isResetCheced;
		}
		set
		{
			this._isResetCheced = value;
		}
	}

	/// <summary>
	/// findNextMove returns the objects that form a possible move. Fewer than two means there is no
	/// move, so the board is reshuffled. Otherwise each returned object plays its hint. The flag is
	/// set in both branches, so later calls return early.
	/// </summary>
	private void hintNextMove()
	{
		if (this.isResetChecked)
		{
			return;
		}
		this.isResetChecked = true;
		ArrayList arrayList = this.m_marchManager.findNextMove();
		if (arrayList.Count < 2)
		{
			this.isReadyToHint = false;
			this.m_gameState = M_GameState.waitToReset;
			base.StartCoroutine(this.m_moveEffectManager.ResetAllItemsPosition());
			this.isResetAllItems = true;
		}
		else
		{
			this.HintIntervalTime = 3f;
			for (int i = 0; i < arrayList.Count; i++)
			{
				((GameObject)arrayList[i]).GetComponent<ItemManager>().hint();
			}
		}
	}

	public void stopHintAnimation()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				GameObject gameObject = this.ItemPool[i, j];
				if (gameObject != null)
				{
					this.ItemPool[i, j].GetComponent<ItemManager>().stopAnimaiton();
				}
			}
		}
	}

	/// <summary>
	/// Same reshuffle guard as hintNextMove. When a move exists, it arms the hint countdown instead
	/// of hinting at once.
	/// </summary>
	private void checkNextMove()
	{
		if (this.m_marchManager.findNextMove().Count > 1)
		{
			this.isReadyToHint = true;
			this.waitHintTime = this.HintTime;
		}
		else
		{
			if (this.isResetChecked)
			{
				return;
			}
			this.isResetChecked = true;
			this.isReadyToHint = false;
			this.m_gameState = M_GameState.waitToReset;
			base.StartCoroutine(this.m_moveEffectManager.ResetAllItemsPosition());
			this.isResetAllItems = true;
		}
	}

	/// <summary>
	/// Scans rows from the top down and each row left to right. Every multi-explosion found adds to
	/// explosionCount and waits 0.1 to 0.35 seconds before the next.
	/// </summary>
	private IEnumerator CleanMultyItems()
	{
		for (int j = 8; j >= 0; j--)
		{
			for (int i = 0; i < 9; i++)
			{
				if (this.m_marchManager.checkMultyExplosion(this.ItemPool[i, j], new Vector2((float)i, (float)j)).Count > 0)
				{
					this.explosionCount++;
					this.doMultyExplosion();
					yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.35f));
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Turns the steps left at victory into effects on random normal pieces, each piece picked at
	/// most once. At most 80 - origCount steps are converted. Each pass consumes one step through
	/// moveOnce, and when no targets remain a pass only waits one frame.
	/// </summary>
	private IEnumerator HarvestStepChange(int origCount)
	{
		ArrayList m_targets = new ArrayList();
		for (int j = 0; j < 9; j++)
		{
			for (int i = 0; i < 9; i++)
			{
				if (this.ItemPool[i, j] != null && this.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && this.FloorPool[i, j].CanMove)
				{
					m_targets.Add(new Vector2((float)i, (float)j));
				}
			}
		}
		int totalSteps = this.m_leveManager.getSteps();
		if (M_GameData.IsNewLevel())
		{
			// For a revived level, zero steps are reported instead of the real count.
			int num = totalSteps;
			if (this.m_leveManager.isRevivedByAds || this.m_leveManager.ReviveTime > 0)
			{
				num = 0;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(M_Functions.Event_Values_StepLeft_Pass);
			stringBuilder.Append("stage");
			// The stage index is (level - 1) / 300 in integer division: level 300 gives 0 and
			// level 301 gives 1.
			stringBuilder.Append((M_GameData.getMapLevel(false) - 1) / 300);
			stringBuilder.Append(":level_");
			stringBuilder.Append(M_GameData.getMapLevel(false));
			Glb<Aux_UnityAndroid>.Inst.GAEvent(stringBuilder.ToString(), num);
		}
		// The spacing between effects spreads the total effect time over the steps, capped at 0.3
		// seconds. A zero step count gives a float infinity, which the cap also brings down to
		// 0.3.
		float fxInv = Vals.Inst._maxEndLightlingTime / (float)totalSteps;
		if (fxInv > 0.3f)
		{
			fxInv = 0.3f;
		}
		int maxItems = 80;
		for (int i2 = origCount; i2 < maxItems && this.m_leveManager.getSteps() > 0; i2++)
		{
			if (m_targets.Count < 1)
			{
				yield return 0;
			}
			else
			{
				int x = M_Functions.RandomInt(m_targets.Count);
				Vector2 m_pos = (Vector2)m_targets[x];
				m_targets.RemoveAt(x);
				Vector2 localPosition = this.m_leveManager.m_UIHeadManager.m_StepPos;
				GameObject item = this.ItemPool[(int)m_pos.x, (int)m_pos.y];
				base.StartCoroutine(this.createHarvestFx(localPosition, item, m_pos, 1001, true, (int)m_pos.x, (int)m_pos.y));
				yield return new WaitForSeconds(fxInv);
			}
			this.m_leveManager.moveOnce();
		}
		// Hands control back to the main loop through waitToCheck after a short random pause.
		this.HarvestOrigCount = 0;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
		this.m_gameState = M_GameState.waitToCheck;
		this.waitTime = 0.15f;
		yield break;
	}

	/// <summary>
	/// Removes every position within two cells in each direction of m_pos. For example, (4,4)
	/// removes x 2 to 6 by y 2 to 6. The list is changed in place and also returned.
	/// </summary>
	private ArrayList tryRemoveAround(ArrayList m_targets, Vector2 m_pos)
	{
		for (int i = -2; i < 3; i++)
		{
			for (int j = -2; j < 3; j++)
			{
				try
				{
					m_targets.Remove(new Vector2(m_pos.x + (float)i, m_pos.y + (float)j));
				}
				catch
				{
				}
			}
		}
		return m_targets;
	}

	public void StartPopupVictory()
	{
		// The level score is saved before the victory popup appears.
		M_GameData.SetLevelScore(M_GameData.getMapLevel(false), this.m_leveManager.m_scoreInLevel);
		UnityEngine.Object.Instantiate<GameObject>(this.m_PopupCanvas_Victory, Vector2.zero, Quaternion.identity);
		this._uiHandler.VictoryShow();
	}

	private void callBack(string result)
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("ChallengeLevel");
	}

	/// <summary>
	/// Destroys objects tagged as items that no longer sit in ItemPool, unless they are
	/// special-type pieces or are still flying. Pool pieces found among the tagged objects are
	/// removed from the working list as they are matched.
	/// </summary>
	private void CheckTags()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("Items");
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (this.ItemPool[i, j] != null)
				{
					arrayList.Add(this.ItemPool[i, j]);
				}
			}
		}
		for (int k = 0; k < array.Length; k++)
		{
			if (arrayList.Contains(array[k]))
			{
				arrayList.Remove(array[k]);
			}
			else if (array[k].GetComponent<ItemManager>() != null && array[k].GetComponent<ItemManager>().ItemType != M_ItemType.Specail && !this.flyItems.Contains(array[k]))
			{
				UnityEngine.Object.Destroy(array[k]);
			}
		}
	}

	/// <summary>
	/// Waits until the end of the frame so the board is filled before a grow cell is chosen.
	/// </summary>
	private IEnumerator InitGrowPos()
	{
		yield return new WaitForEndOfFrame();
		this.initGrowPos();
		yield break;
	}

	/// <summary>
	/// Picks a random cell and marks its floor as growing if it holds a normal piece. Otherwise it
	/// tries wrapped offsets 1 to 8 in both x and y: the condition i + num % 9 != i ends when num
	/// reaches 9. Cells sharing the first pick's row or column are never tried, and if no normal
	/// piece is found, nothing is marked.
	/// </summary>
	private void initGrowPos()
	{
		int i = M_Functions.RandomInt(9);
		int j = M_Functions.RandomInt(9);
		if (this.ItemPool[i, j] != null && this.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
		{
			this.FloorPool[i, j].setModGrow();
		}
		else
		{
			for (int num = 1; i + num % 9 != i; num++)
			{
				for (int num2 = 1; j + num2 % 9 != j; num2++)
				{
					if (this.ItemPool[(i + num) % 9, (j + num2) % 9] != null && this.ItemPool[(i + num) % 9, (j + num2) % 9].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
					{
						this.FloorPool[(i + num) % 9, (j + num2) % 9].setModGrow();
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses a 0.4 second DOTween tween purely as a timer. If play is still running when it ends,
	/// any empty movable cell triggers a refill; otherwise the checking flag is cleared.
	/// </summary>
	private void CheckeEmpty()
	{
		this.isCheckedPlaying = true;
		float timer = 0f;
		DOTween.To(() => timer, delegate(float x)
		{
			timer = x;
		}, 1f, 0.4f).OnComplete(delegate
		{
			if (this.m_gameState == M_GameState.playing)
			{
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						if (this.FloorPool[i, j].CanMove && this.ItemPool[i, j] == null)
						{
							this.m_gameState = M_GameState.waitToCreateNew;
							this.waitTime = 0f;
						}
					}
				}
			}
			else
			{
				this.isCheckedPlaying = false;
			}
		});
	}

	/// <summary>
	/// Uses one magic bottle and queues every piece not already marked for clearing as a [position,
	/// piece] pair in m_CleanItems, adding it to m_wholeMarch. Ordinary pieces (types below
	/// Specail) also get a looping lightning effect attached.
	/// </summary>
	public void magicBottleClean()
	{
		this.m_leveManager.m_MagicBottleInGame--;
		this.explosionCount++;
		for (int j = 0; j < 9; j++)
		{
			for (int i = 0; i < 9; i++)
			{
				if (this.ItemPool[i, j] != null && !this.m_MultyExplosionMarch.Contains(new Vector2((float)i, (float)j)) && !this.m_wholeMarch.Contains(new Vector2((float)i, (float)j)) && !this.m_CleanItems.Contains(this.ItemPool[i, j]))
				{
					ArrayList arrayList = new ArrayList();
					this.m_wholeMarch.Add(new Vector2((float)i, (float)j));
					arrayList.Add(new Vector2((float)i, (float)j));
					arrayList.Add(this.ItemPool[i, j]);
					this.m_CleanItems.Add(arrayList);
					if (this.ItemPool[i, j].GetComponent<ItemManager>().ItemType < M_ItemType.Specail)
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_lightning, Vector2.zero, Quaternion.identity);
						gameObject.transform.parent = this.ItemPool[i, j].transform;
						gameObject.transform.localPosition = Vector2.zero;
						gameObject.GetComponent<SkeletonAnimation>().state.SetAnimation(1, M_Functions.AniamtionAction.putong_xunhuan_5, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs after the bottle clear: after 0.6 seconds it undoes the explosionCount increase,
	/// empties the queue and sends the game to refill.
	/// </summary>
	private IEnumerator WaitClean()
	{
		yield return new WaitForSeconds(0.6f);
		this.explosionCount--;
		this.m_gameState = M_GameState.waitToCreateNew;
		this.waitTime = 0f;
		this.isDoMagicBottleChean = false;
		this.m_CleanItems.Clear();
		yield break;
	}

	/// <summary>
	/// Gives each macaroon at most one hit per call, from the first pair whose position lies in its
	/// destroy area. During color bomb calls, checkedMacaroon is kept so a macaroon hit once is
	/// skipped for the rest of the bomb. Any call that is not from a color bomb starts that record
	/// over.
	/// </summary>
	public void CheckMacaroonClean(ArrayList Pairs, Vector2 centerPos, bool isColorBomb = false)
	{
		if (this.checkedMacaroon.Count > 0 && !isColorBomb)
		{
			this.checkedMacaroon.Clear();
		}
		int num = this.m_Macaroons.Count;
		// Iterates backward so RemoveAt does not shift macaroons that have not been visited yet.
		while (num > 0)
		{
			num--;
			if (isColorBomb && this.checkedMacaroon.Contains(this.m_Macaroons[num]))
			{
				continue;
			}
			for (int i = 0; i < Pairs.Count; i++)
			{
				ArrayList arrayList = (ArrayList)Pairs[i];
				Vector2 vector = (Vector2)arrayList[0];
				if (this.m_Macaroons[num].Destroy_PosList.Contains(vector))
				{
					if (isColorBomb)
					{
						this.checkedMacaroon.Add(this.m_Macaroons[num]);
					}
					this.m_Macaroons[num].m_Manager.CleanMacaroon(centerPos);
					// A finished macaroon frees its 2x2 footprint starting at (PosX, PosY) and
					// counts toward the collect task.
					if (this.m_Macaroons[num].LeftCount < 1)
					{
						SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Macaroon, 1, false);
						int macaroon_PosX = this.m_Macaroons[num].Macaroon_PosX;
						int macaroon_PosY = this.m_Macaroons[num].Macaroon_PosY;
						this.FloorPool[macaroon_PosX, macaroon_PosY].setState_Upper(M_SquareState.Normal);
						this.FloorPool[macaroon_PosX + 1, macaroon_PosY].setState_Upper(M_SquareState.Normal);
						this.FloorPool[macaroon_PosX, macaroon_PosY + 1].setState_Upper(M_SquareState.Normal);
						this.FloorPool[macaroon_PosX + 1, macaroon_PosY + 1].setState_Upper(M_SquareState.Normal);
						this.m_Macaroons.RemoveAt(num);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clears the piece's slot first, then lets each ice bear covering (X,Y) remove its ice there.
	/// CleanIce returning true means the bear is finished, so it is removed and counted. The
	/// reverse loop keeps RemoveAt safe.
	/// </summary>
	public void CheckIceBearClean(int X, int Y)
	{
		if (this.m_IceBear.Count < 1)
		{
			return;
		}
		if (this.ItemPool[X, Y] == null)
		{
			return;
		}
		this.ItemPool[X, Y] = null;
		for (int i = this.m_IceBear.Count - 1; i >= 0; i--)
		{
			if (this.m_IceBear[i].OccupyPos.Contains(new Vector2((float)X, (float)Y)) && this.m_IceBear[i].m_Manager.CleanIce(new Vector2((float)X, (float)Y)))
			{
				this.m_IceBear.RemoveAt(i);
				SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_IceBear, 1, false);
			}
		}
	}

	/// <summary>
	/// For each color bomb, at most one slot matching the color is cleared per call, and only if
	/// one of the given positions lies in the bomb's area. When its count reaches zero, the bomb is
	/// counted, added once to m_BombStartList, and the last CleanColor call is marked final.
	/// </summary>
	public void CheckBombColorClean(List<Vector2> poses, M_ItemColor color)
	{
		int i = 0;
		int count = this.m_ColorBombs.Count;
		while (i < count)
		{
			int j = 0;
			int num = this.m_ColorBombs[i].ColorLefts.Length;
			while (j < num)
			{
				if (this.m_ColorBombs[i].ColorLefts[j] == color)
				{
					bool flag = false;
					int k = 0;
					int count2 = poses.Count;
					while (k < count2)
					{
						if (this.m_ColorBombs[i].Destroy_PosList.Contains(poses[k]))
						{
							this.m_ColorBombs[i].ColorLefts[j] = M_ItemColor.Color_Null;
							this.m_ColorBombs[i].ColorCount--;
							flag = true;
							if (this.m_ColorBombs[i].ColorCount < 1)
							{
								SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Color_Bomb, 1, false);
								if (!this.m_BombStartList.Contains(this.m_ColorBombs[i]))
								{
									this.m_BombStartList.Add(this.m_ColorBombs[i]);
								}
								this.m_ColorBombs[i].Bomb_Go.GetComponent<ColorBombManager>().CleanColor(j, true);
							}
							else
							{
								this.m_ColorBombs[i].Bomb_Go.GetComponent<ColorBombManager>().CleanColor(j, false);
							}
							break;
						}
						else
						{
							k++;
						}
					}
					if (flag)
					{
						break;
					}
				}
				j++;
			}
			i++;
		}
	}

	/// <summary>
	/// Pos is the bomb's lower-left cell of its 2x2 footprint, which is restored to normal floor.
	/// Every piece not already queued gets a [position, piece, distance to the bomb's center]
	/// entry. Each entry clears after distance * 0.08 seconds (with 10% jitter), so the blast
	/// spreads outward: a piece 4 cells away waits about 0.32 seconds.
	/// </summary>
	public void ColorBombStart(Vector2 Pos)
	{
		int num = Mathf.RoundToInt(Pos.x);
		int num2 = Mathf.RoundToInt(Pos.y);
		this.FloorPool[num, num2].setState_Upper(M_SquareState.Normal);
		this.FloorPool[num + 1, num2].setState_Upper(M_SquareState.Normal);
		this.FloorPool[num, num2 + 1].setState_Upper(M_SquareState.Normal);
		this.FloorPool[num + 1, num2 + 1].setState_Upper(M_SquareState.Normal);
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (this.ItemPool[j, i] != null && !this.m_MultyExplosionMarch.Contains(new Vector2((float)j, (float)i)) && !this.m_wholeMarch.Contains(new Vector2((float)j, (float)i)) && !this.m_CleanItems.Contains(this.ItemPool[j, i]))
				{
					ArrayList arrayList2 = new ArrayList();
					this.m_wholeMarch.Add(new Vector2((float)j, (float)i));
					arrayList2.Add(new Vector2((float)j, (float)i));
					arrayList2.Add(this.ItemPool[j, i]);
					arrayList2.Add((new Vector2((float)num + 0.5f, (float)num2 + 0.5f) - new Vector2((float)j, (float)i)).magnitude);
					this.m_CleanItems.Add(arrayList2);
				}
				else if (this.FloorPool[j, i].SquareState == M_SquareState.Macaroon)
				{
					ArrayList arrayList3 = new ArrayList();
					arrayList3.Add(new Vector2((float)j, (float)i));
					arrayList3.Add(M_ItemType.Macaroon);
					arrayList3.Add(M_ItemColor.Color_Null);
					if (!arrayList.Contains(arrayList3))
					{
						arrayList.Add(arrayList3);
					}
				}
			}
		}
		ArrayList cleanItems = this.m_CleanItems;
		float num4 = 0f;
		float time = 0f;
		this.m_moveEffectManager.m_wholeCheckedPos.Clear();
		this.m_moveEffectManager.m_CleanedLocks.Clear();
		int i2 = 0;
		int count = cleanItems.Count;
		while (i2 < count)
		{
			ArrayList m_pair = (ArrayList)cleanItems[i2];
			time = (float)((ArrayList)cleanItems[i2])[2] * 0.08f * UnityEngine.Random.Range(0.9f, 1.1f);
			if (num4 < time)
			{
				num4 = time;
			}
			Common_Expand.delayCall(this, delegate
			{
				this.DoAColorBombClean(m_pair);
				Vector2 m_pos = (Vector2)m_pair[0];
				ArrayList arrayList4 = new ArrayList();
				GameObject item_Go = (GameObject)m_pair[1];
				if (item_Go != null)
				{
					float num7 = 0.4f * UnityEngine.Random.Range(0.75f, 1.4f);
					// Pushes the piece away from the bomb (80 units along the direction) plus 40
					// upward. Ice blocks are not moved or scaled.
					Vector2 vector = (m_pos - Pos).normalized * 80f + Vector2.up * 40f;
					M_ItemType itemType = item_Go.GetComponent<ItemManager>().ItemType;
					if (itemType != M_ItemType.IceBlock)
					{
						item_Go.transform.DOPunchPosition(vector, num7, 1, 1f, false).SetEase(Ease.OutQuart);
						item_Go.transform.DOScale(1.6f, num7).SetEase(Ease.OutSine);
					}
					M_ItemColor colorType = item_Go.GetComponent<ItemManager>().m_Color;
					Common_Expand.delayCall(this, delegate
					{
						arrayList4.Add(m_pos);
						arrayList4.Add(itemType);
						arrayList4.Add(colorType);
						if (!arrayList.Contains(arrayList4))
						{
							arrayList.Add(arrayList4);
						}
						// The shared list is cleared after each call, so each checkCleanBlock call
						// gets only the entries added since the last one.
						this.m_moveEffectManager.checkCleanBlock(arrayList, Pos, true, false);
						arrayList.Clear();
						if (item_Go != null)
						{
							item_Go.transform.DOScale(1f, num7 * 0.8f).SetEase(Ease.InSine);
						}
					}, num7);
				}
			}, time);
			i2++;
		}
		// The second delay is at most 0.4 * 1.4 = 0.56 seconds, so adding 0.6 to the largest first
		// delay lets ColorBombOver run after every piece's callback.
		Common_Expand.delayCall(this, new Action(this.ColorBombOver), num4 + 0.6f);
	}

	private void ColorBombOver()
	{
		this.m_gameState = M_GameState.waitToCreateNew;
		this.waitTime = 0f;
		this.isDoMagicBottleChean = false;
		this.m_CleanItems.Clear();
	}

	/// <summary>
	/// Only ordinary pieces (below Specail) are removed. A locked piece loses its lock instead and
	/// stays on the board. The direction is -1 for columns 5 to 8 and 1 for the rest. Only Normal
	/// pieces have their ItemPool slot cleared here.
	/// </summary>
	private void DoAColorBombClean(ArrayList m_itemPair)
	{
		GameObject gameObject = (GameObject)m_itemPair[1];
		Vector2 vector = (Vector2)m_itemPair[0];
		if (gameObject != null)
		{
			M_ItemType itemType = gameObject.GetComponent<ItemManager>().ItemType;
			if (itemType < M_ItemType.Specail)
			{
				ScoreManager.Instance.addCombos();
				int num = 1;
				if (vector.x > 4.5f)
				{
					num = -1;
				}
				if (gameObject != null && !this.m_moveEffectManager.tryCleanLock(vector))
				{
					this.m_moveEffectManager.removeItem(gameObject, vector, num, false, true, true);
					if (gameObject.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
					{
						this.ItemPool[(int)vector.x, (int)vector.y] = null;
					}
				}
			}
		}
	}

	public void OpenPopupStart()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_PopupCanvas_Start, Vector2.zero, Quaternion.identity);
		gameObject.GetComponent<PopupManager>().InitLevel(M_GameData.getMapLevel(false));
	}

	/// <summary>
	/// Test-and-set: the first call returns false and sets the flag, and later calls return true
	/// until GameOverBombOut clears it.
	/// </summary>
	public bool IfIsDeadBombing()
	{
		if (this.isDeadBombing)
		{
			return true;
		}
		this.isDeadBombing = true;
		return false;
	}

	public void GameOverBombOut()
	{
		this.isDeadBombing = false;
	}
}
