/*
 * Refills the 9x9 board after a clear and animates falling items. CreateNewItems is a coroutine:
 * it first adjusts the drop speed and timing, then moves CookieDog items, then repeats gravity
 * passes until nothing moves, then spawns new items from item machines and empty column tops until
 * no cell is refilled. DropItemDown2 writes each item into its destination cell of ItemPool before
 * its path animation starts, which is what lets later path queries treat that cell as taken.
 * checkDropItem and CheckIsDropItemMarch pick a spawn piece that avoids an instant match of three.
 * The MultyItemDrop coroutines animate items dropped by other effects and decrement the shared
 * explosionCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 控制方块和各样特殊方块的运作
/// 
/// </summary>
public partial class M_GamePlay : MonoBehaviour
{
		/// <summary>
		/// 补充元件协程
		/// </summary>
		/// <returns>The new items.</returns>
		private IEnumerator CreateNewItems ()
		{
				// Runs only while isChangeBless is false; the flag is set first, so this power
				// reset happens once until other code clears it again. Every item with m_Power
				// above 1 gets TryCleanPower, except BombBox items.
				if (!isChangeBless) {
						isChangeBless = true;
						int count = 0;
						for (int i = 0; i< 9; i++) {
								for (int j = 0; j < 9; j++) {
										if (ItemPool [i, j] != null && ItemPool [i, j].GetComponent<ItemManager> ().m_Power> 1 && ItemPool [i, j].GetComponent<ItemManager> ().ItemType != M_ItemType.BombBox) {
												ItemPool [i, j].GetComponent<ItemManager> ().TryCleanPower ();
												count++;
										}
								}
						}
				}




				//更换下落速度
				float lastSpeed = DropSpeeds [DropSpeedIndex];
				// DropSpeeds is used as a ring; the slot after the current one is overwritten
				// below with a value scaled down from the current speed.
				DropSpeedIndex++;
				if (DropSpeedIndex >= DropSpeeds.Length) {
						DropSpeedIndex = 0;
				}

				// PassTime is the time since LastSpeedChangeTime divided by 0.75 s and clamped to
				// 0..1. ChangeRate therefore falls from 1 to 0.25; for example, 0.375 s elapsed
				// gives PassTime 0.5 and ChangeRate 0.625. LastSpeedChangeTime is not updated in
				// this method.
				float PassTime = Time.time - LastSpeedChangeTime;
				PassTime /= 0.75f;
				PassTime = PassTime > 1 ? 1 : PassTime;
				PassTime = PassTime < 0 ? 0 : PassTime;
				float ChangeRate = 1 - 0.75f * PassTime;


				// The next speed is lastSpeed times ChangeRate, but never below minDropSpeed; for
				// example, 10 × 0.625 = 6.25, unless minDropSpeed is higher.
				DropSpeeds [DropSpeedIndex] = lastSpeed * ChangeRate > minDropSpeed ? lastSpeed * ChangeRate : minDropSpeed;

				//从集合里把每条march的开始点从方块列表里去除
				m_marchManager.tryRemoveCreatePoint (m_wholeMarch, m_ItemPoint_All);
				// The list is emptied once tryRemoveCreatePoint has used it.
				m_ItemPoint_All.Clear ();

				//检测每一列的深度，设置抽象下落时间，减少卡顿
				int maxDeep = 0;
				// deep counts every empty, movable cell in the column, whether or not the cells
				// are contiguous.
				for (int col = 0; col < 9; col++) {
						int deep = 0;
						for (int row = 0; row < 9; row++) {
								if (ItemPool [col, row] == null && FloorPool [col, row].CanMove) {
										deep++;
								}
						}
						if (deep > maxDeep) {
								maxDeep = deep;
						}
				}

				// The timing is scaled by how deep the deepest column gap is. With maxDeep 4 it is
				// dropTimeStandard; 0 gives 1.44×, and 9 gives 0.44× because (4−9)/9 ≈ −0.56. The
				// value is recomputed at the start of each refill round below.
				dropTimeUnit = dropTimeStandard * (1 + 1 * (4 - maxDeep) / 9f);

				int countDog = CookieDogPoses.Count;

				// Iterates backwards so RemoveAt does not shift entries that have not been visited
				// yet; destroyed dogs compare equal to null in Unity.
				for (int countDog_01 = countDog - 1; countDog_01 >= 0; countDog_01--) {
						if (CookieDogPoses [countDog_01] == null)
								CookieDogPoses.RemoveAt (countDog_01);
				}
				countDog = CookieDogPoses.Count;
                
				if (countDog > 0) {
						//姜饼狗优先下移，且距离小的姜饼狗优先

						for (int k = 0; k < countDog; k++) {//排序
								// An insertion sort by Y ascending, so dogs nearer the bottom move
								// first; Ys [5,2,7] become [2,5,7].
								if (k > 0) {
										for (int k_01 = k; k_01 > 0; k_01--) {
												if (CookieDogPoses [k_01].Y < CookieDogPoses [k_01 - 1].Y) {
														ItemManager temp = CookieDogPoses [k_01 - 1];
														CookieDogPoses [k_01 - 1] = CookieDogPoses [k_01];
														CookieDogPoses [k_01] = temp;
												} else {
														break;
												}
										}
								}
						}



						// For each dog, rows 0 up to the dog's own Y are walked in column x+1
						// (k=1) and then column x (k=0). The dog's own cell uses
						// GetCookieDogDropPath, and other items in those columns use normal paths.
						for (int i = 0; i < countDog; i++) {
								int x = CookieDogPoses [i].X;
								Debug.Log ("姜饼狗位置：" + x + " @ " + i);
								for (int j = 0; j < 9; j++) {
										for (int k = 1; k > -1; k--) {
												// Rows above the dog are left for the general passes
												// below.
												if (j > CookieDogPoses [i].Y)
														continue;

												if (k == 0 && ItemPool [x, j] != null && ItemPool [x, j].GetComponent<ItemManager> ().ItemType == M_ItemType.CookieDog) {
														Vector3[] paths = GetCookieDogDropPath (x + k, j);
														if (paths.Length > 0) {
																var pathList = new List<Vector3[]> () { paths };
																DropItemDown2 (ItemPool [x, j], pathList);
																// The dog spans columns x and x+1, so both cells and
																// both floor markers are released after
																// DropItemDown2 has reserved the destination.
																ItemPool [x, j] = null;
																ItemPool [x + 1, j] = null;
																FloorPool [x, j].setState_Upper (M_SquareState.Normal);
																FloorPool [x + 1, j].setState_Upper (M_SquareState.Normal);
														}
												} else {
														// 若有元件且没有遇到门（下一帧是门的话，MovePath为0，避免覆盖位于门后的元件）
														if (ItemPool [x + k, j] != null && FloorPool [x + k, j].CanMove) {
																var paths = GetMovePathList (x + k, j, false);
																if (paths.Count > 0) {
																		DropItemDown2 (ItemPool [x + k, j], paths);
																		// The source is cleared only after DropItemDown2 has
																		// written the item into its destination cell.
																		ItemPool [x + k, j] = null;
																}
														}
												}
										}
								}
						}
				}


				// Each pass can vacate cells that items above then need, so passes repeat until
				// one moves nothing.
				bool HasMoreDrop = true;
				do {
						HasMoreDrop = false;

						// Records cells already handled by the custom-drop walk in this pass, so
						// the general scan does not move them twice.
						List<Vector2> DropedPos = new List<Vector2> ();

						if (m_leveManager.isMod_CustomDrop || m_leveManager.isMod_PassDoor) {
								// Each custom drop point is walked upward (row++) to the column's
								// top line, moving any item found. The walk follows a door exit to
								// its paired entrance and stops at the first immovable or already
								// visited cell, which also keeps door cycles from looping forever.
								for (int i = 0, ic = m_leveManager.Level_DropPoints.Count; i < ic; i++) {  //自定义下落优先
										int column = (int)m_leveManager.Level_DropPoints [i].x;
										int row = (int)m_leveManager.Level_DropPoints [i].y;
										// The while body is the if/else below without braces;
										// break ends only this drop point's walk.
										while (row <= m_leveManager.ColumnTopLine [column])
										if (FloorPool [column, row].CanMove && !DropedPos.Contains (new Vector2 (column, row))) {
												DropedPos.Add (new Vector2 (column, row));
												// 若有元件且没有遇到门（下一帧是门的话，MovePath为0，避免覆盖位于门后的元件）
												if (ItemPool [column, row] != null) {

														var paths = GetMovePathList (column, row, false);

														if (paths.Count > 0) {
																HasMoreDrop = true;
																DropItemDown2 (ItemPool [column, row], paths);
																ItemPool [column, row] = null;
														}
												}
												//如果当前有门，则移动到soureDoor
												if (FloorPool [column, row].isDoorOut) {
														// The pair is looked up by the exit's ID_DoorOut,
														// and the walk continues from the entrance cell,
														// which can be in another column.
														Vector2 Pos_InDoor = m_leveManager.Dic_PassDoorPair [FloorPool [column, row].ID_DoorOut].Pos_DoorIn;
														column = (int)Pos_InDoor.x;
														row = (int)Pos_InDoor.y;
												} else {
														row++;
												}
										} else {
												break;
										}
								}
						}

						// 在这之前的代码，更多是一些特殊下落点的下落
						// 目的是优先让特殊下落点下落的时候有元件可落（等级过关）

						for (int i = 0; i < 9; i++) {
								// The outer loop is the row and the inner loop is the column, so
								// all of row 0 is handled before row 1. Lower items therefore
								// claim their destinations before the items above compute their
								// paths.
								for (int j = 0; j < 9; j++) {
										// 若有元件且没有遇到门（下一帧是门的话，MovePath为0，避免覆盖位于门后的元件）
										if (ItemPool [j, i] != null && FloorPool [j, i].CanMove && !DropedPos.Contains (new Vector2 (j, i))) {
												var paths = GetMovePathList (j, i, false);
												if (paths.Count > 0) {
														HasMoreDrop = true;
														DropItemDown2 (ItemPool [j, i], paths);
														ItemPool [j, i] = null;
												}
										}
								}
						}

				} while (HasMoreDrop);

				//生产机下落补充逻辑==========================
				int NewItemIndex = 0;
				int MachineDropCount = 0;
				bool hasNullPos = true;
				do {
						// This is the positive root of t² + (0.05·s/a)·t − 8/a = 0, where s =
						// getDropSpeed() and a = acceleration. It is the time to cover 4 units
						// starting at speed 0.025·s under acceleration a; with s=0 and a=2 it
						// gives sqrt(4) = 2.
						dropTimeUnit = Mathf.Sqrt (0.25f * Mathf.Pow (0.05f / acceleration * getDropSpeed (), 2) + 8 / acceleration) - 0.025f / acceleration * getDropSpeed ();

						hasNullPos = false;
						for (int i = 0, ic = Level_ItemMachines.Count; i < ic; i++) {
								int PosY = Level_ItemMachines [i].PosY;
								int PosX = Level_ItemMachines [i].PosX;

								// A machine at (PosX, PosY) feeds the cell directly below it, so
								// PosY must be at least 1.
								if (ItemPool [PosX, PosY - 1] == null && FloorPool [PosX, PosY - 1].CanMove) {
										// PassStep is only reached when that cell is empty and
										// movable; its result decides whether the machine's own
										// item is spawned.
										bool AddItem = Level_ItemMachines [i].Manager.PassStep ();

										hasNullPos = true;
										bool AddSpecailItem = false;
										bool AddBombBox = false;

										// Outside the first check, a collectible is rolled unless
										// the cap is reached. The chance is 30% while none are in
										// play and 10% while fewer than 2 are, and it applies only
										// if some slot of SpecialNeeds is still above zero.
										if (m_leveManager.isMod_SpecailCollect && !isFirstCheck) {
												if (m_leveManager.m_specailItemInGame >= m_leveManager.m_maxSpecailItemInGame) {
												} else if (m_leveManager.m_specailItemInGame < 1 && M_Functions.RandomInt(100) < 30) {
														if (m_leveManager.SpecialNeeds [0] > 0 || m_leveManager.SpecialNeeds [1] > 0 || m_leveManager.SpecialNeeds [2] > 0)
																AddSpecailItem = true;
												} else if (m_leveManager.m_specailItemInGame < 2 && M_Functions.RandomInt(100) < 10) {
														if (m_leveManager.SpecialNeeds [0] > 0 || m_leveManager.SpecialNeeds [1] > 0 || m_leveManager.SpecialNeeds [2] > 0)
																AddSpecailItem = true;
												}
										}



										// The bomb chance rises with the unused bomb allowance;
										// with MaxBombs 5 and BombsInLevel 2 the roll must be
										// below 14.
										if (m_leveManager.isMod_BombBox && !isFirstCheck && m_leveManager.BombsInLevel < m_leveManager.MaxBombs && M_Functions.RandomInt(100) < (m_leveManager.MaxBombs - m_leveManager.BombsInLevel) * 3 + 5) {
												AddBombBox = true;
										}

										GameObject newItem;

										// Priority runs machine item, collectible, bomb box,
										// harvest piece, DeriveBox, bird egg, Doughnut,
										// CookieMaker, then a random item. Each trap rate is
										// rolled independently, and only when the cases before it
										// failed.
										if (AddItem) {
												newItem = ItemMachineCreateItem(Level_ItemMachines [i].ItemIndex);

										} else if (AddSpecailItem) {
												// Slot 2 is chosen when tempChoose > 1, or when
												// slots 0 and 1 are exhausted, provided slot 2 is
												// defined and still needed. Otherwise slot 1 is
												// chosen when tempChoose > 0 or slot 0 is exhausted,
												// provided slot 1 is defined and needed. Failing
												// both, slot 0 stays.
												int specialIndex = 0;
												int tempChoose = M_Functions.RandomInt(3);
												Collections SpecailType = m_leveManager.m_Collections [0];
												if ((tempChoose > 1 || (m_leveManager.SpecialNeeds [0] <= 0 && m_leveManager.SpecialNeeds [1] <= 0))
												    && m_leveManager.m_Collections [2] != Collections.NA && m_leveManager.SpecialNeeds [2] > 0) {
														SpecailType = m_leveManager.m_Collections [2];
														specialIndex = 2;
												} else if (tempChoose > 0 || m_leveManager.SpecialNeeds [0] <= 0) {
														if (m_leveManager.m_Collections [1] != Collections.NA && m_leveManager.SpecialNeeds [1] > 0) {
																SpecailType = m_leveManager.m_Collections [1];
																specialIndex = 1;
														}

												}
												if (SpecailType == Collections.CookieClown) {
														newItem = Instantiate (m_SpecialItems [7], Vector3.zero, Quaternion.identity) as GameObject;
														CookieClowns.Add (newItem.GetComponent<ItemManager> ());
												} else {
														newItem = Instantiate (m_SpecialItems [0], Vector3.zero, Quaternion.identity) as GameObject;
														newItem.GetComponent<ItemManager> ().setSpecialAnim ((M_SpecialAnim)SpecailType);
												}
												// Reduces the remaining need and raises the in-play
												// count; the colour value 51 + slot records which
												// slot the item belongs to.
												m_leveManager.SpecialNeeds [specialIndex]--;
												newItem.GetComponent<ItemManager> ().m_Color = (M_ItemColor)(51 + specialIndex);
												m_leveManager.m_specailItemInGame++;

												Debug.Log("当前特殊元件数：" + m_leveManager.m_specailItemInGame + "  /" + m_leveManager.SpecialNeeds[specialIndex]);
										} else if (AddBombBox) {
												newItem = Instantiate (m_Blocks [4], Vector3.zero, Quaternion.identity) as GameObject;
												newItem.GetComponent<ItemManager> ().SetBombBox (m_leveManager.BombStepInLevel, true);
												m_leveManager.BombsInLevel += 1;
										} else if (isHarvest) {
												// The colour check is made at the top line of the
												// machine's column, not at the machine's own cell.
												newItem = Instantiate (checkDropItem (PosX, m_leveManager.ColumnTopLine [PosX], m_leveManager.RandomItemIndex (false)), Vector3.zero, Quaternion.identity) as GameObject;
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_DeriveBox) {						// 概率生成陷阱
												// Trap prefabs are created directly under
												// m_transform, and their stone state is set from the
												// matching square state.
												newItem = Instantiate (m_SpecialItems [3], m_transform) as GameObject;
												newItem.GetComponent<StoneManager> ().SetStone (M_SquareState.DeriveBox);
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_BirdEgg) {
												newItem = Instantiate (m_SpecialItems [10], m_transform) as GameObject;
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_Doughnut) {						// 概率生成陷阱
												newItem = Instantiate (m_SpecialItems [11], m_transform) as GameObject;
												newItem.GetComponent<StoneManager> ().SetStone (M_SquareState.Doughnut);
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_CookieMaker) {						// 概率生成陷阱
												newItem = Instantiate (m_SpecialItems [12], m_transform) as GameObject;
												newItem.GetComponent<StoneManager> ().SetStone (M_SquareState.CookieMaker);
										} else {
												newItem = Instantiate (m_leveManager.RandomItem (false), Vector3.zero, Quaternion.identity) as GameObject;
										}
										NewItemIndex++;
										newItem.transform.parent = m_transform;
										// The board is centred, so index 4 maps to local 0; PosX 0
										// gives x = −4 × UnitScale. The item appears on the
										// machine cell itself.
										newItem.transform.localPosition = new Vector2 ((PosX - 4) * UnitScale, (PosY - 4) * UnitScale);

										// The fade-in takes 30% of the current drop unit, so it
										// finishes early in the fall.
										MyDotweenAdd.FadeFrom (newItem, 0, dropTimeUnit * 0.3f, Ease.InSine);
										var movePaths = GetMovePathList(PosX, PosY, false);
										DropItemDown2(newItem, movePaths);
								}
						}

						//上边检查不到的位置也加入补充元件,在检查图里直接生成
						for (int Col = 0; Col < 9; Col++) {
								// Columns with a top machine are refilled only through the machine
								// loop above.
								if (ItemMachineAtTop_X.Contains (Col))
										continue;

								// A cell is refilled only when the column's top-line cell is
								// empty, movable and not a door exit.
								if (ItemPool [Col, m_leveManager.ColumnTopLine [Col]] == null && FloorPool[Col, m_leveManager.ColumnTopLine[Col]].CanMove && !FloorPool[Col, m_leveManager.ColumnTopLine[Col]].isDoorOut) {

										hasNullPos = true;
										bool AddSpecailItem = false;
										bool AddBombBox = false;

										if (m_leveManager.isMod_SpecailCollect && !isFirstCheck) {
												if (m_leveManager.m_specailItemInGame >= m_leveManager.m_maxSpecailItemInGame) {
												} else if (m_leveManager.m_specailItemInGame < 1 && M_Functions.RandomInt(100) < 30) {
														if (m_leveManager.SpecialNeeds [0] > 0 || m_leveManager.SpecialNeeds [1] > 0 || m_leveManager.SpecialNeeds [2] > 0)
																AddSpecailItem = true;
												} else if (m_leveManager.m_specailItemInGame < 2 && M_Functions.RandomInt(100) < 10) {
														if (m_leveManager.SpecialNeeds [0] > 0 || m_leveManager.SpecialNeeds [1] > 0 || m_leveManager.SpecialNeeds [2] > 0)
																AddSpecailItem = true;
												}

										}


										if (m_leveManager.isMod_BombBox && !isFirstCheck && m_leveManager.BombsInLevel < m_leveManager.MaxBombs && M_Functions.RandomInt(100) < (m_leveManager.MaxBombs - m_leveManager.BombsInLevel) * 3 + 5) {
												AddBombBox = true;
										}



										GameObject newItem;

										if (AddSpecailItem) {
												int specialIndex = 0;
												int tempChoose = M_Functions.RandomInt(3);
												Collections SpecailType = m_leveManager.m_Collections [0];
												if ((tempChoose > 1 || (m_leveManager.SpecialNeeds [0] <= 0 && m_leveManager.SpecialNeeds [1] <= 0))
												    && m_leveManager.m_Collections [2] != Collections.NA && m_leveManager.SpecialNeeds [2] > 0) {
														SpecailType = m_leveManager.m_Collections [2];
														specialIndex = 2;
												} else if (tempChoose > 0 || (m_leveManager.SpecialNeeds [0] <= 0 && m_leveManager.SpecialNeeds [2] <= 0)) {
														if (m_leveManager.m_Collections [1] != Collections.NA && m_leveManager.SpecialNeeds [1] > 0) {
																SpecailType = m_leveManager.m_Collections [1];
																specialIndex = 1;
														}

												}
												if (SpecailType == Collections.CookieClown) {
														newItem = Instantiate (m_SpecialItems [7], Vector3.zero, Quaternion.identity) as GameObject;
														CookieClowns.Add (newItem.GetComponent<ItemManager> ());
												} else {
														newItem = Instantiate (m_SpecialItems [0], Vector3.zero, Quaternion.identity) as GameObject;
														newItem.GetComponent<ItemManager> ().setSpecialAnim ((M_SpecialAnim)SpecailType);
												}
												m_leveManager.SpecialNeeds [specialIndex]--;
												newItem.GetComponent<ItemManager> ().m_Color = (M_ItemColor)(51 + specialIndex);
												m_leveManager.m_specailItemInGame++;
										} else if (AddBombBox) {
												newItem = Instantiate (m_Blocks [4], Vector3.zero, Quaternion.identity) as GameObject;
												newItem.GetComponent<ItemManager> ().SetBombBox (m_leveManager.BombStepInLevel, true);
												m_leveManager.BombsInLevel += 1;
										} else if (isHarvest) {
												newItem = Instantiate (checkDropItem (Col, m_leveManager.ColumnTopLine [Col], m_leveManager.RandomItemIndex (false)), Vector3.zero, Quaternion.identity) as GameObject;
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_DeriveBox) {						// 概率生成陷阱

												newItem = Instantiate (m_SpecialItems [3], m_transform) as GameObject;
												newItem.GetComponent<StoneManager> ().SetStone (M_SquareState.DeriveBox);
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_BirdEgg) {
												newItem = Instantiate (m_SpecialItems [10], m_transform) as GameObject;
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_Doughnut) {						// 概率生成陷阱
												newItem = Instantiate (m_SpecialItems [11], m_transform) as GameObject;
												newItem.GetComponent<StoneManager> ().SetStone (M_SquareState.Doughnut);
										} else if (UnityEngine.Random.Range (0.0f, 1.0f) < m_leveManager.DropRate_CookieMaker) {						// 概率生成陷阱
												newItem = Instantiate (m_SpecialItems [12], m_transform) as GameObject;
												newItem.GetComponent<StoneManager> ().SetStone (M_SquareState.CookieMaker);
										} else {
												newItem = Instantiate (m_leveManager.RandomItem (false), Vector3.zero, Quaternion.identity) as GameObject;
										}
										NewItemIndex++;
										newItem.transform.parent = m_transform;
										// The item is placed one row above the top line (+1) and
										// its path starts there, so it visibly falls into the
										// board.
										newItem.transform.localPosition = new Vector2 ((Col - 4) * UnitScale, (m_leveManager.ColumnTopLine [Col] - 4 + 1) * UnitScale);
										MyDotweenAdd.FadeFrom (newItem, 0, dropTimeUnit * 0.3f, Ease.InSine);

										var movePaths = GetMovePathList(Col, m_leveManager.ColumnTopLine[Col] + 1, false);
										DropItemDown2 (newItem, movePaths);
								}
						}



						// DropItemDown2 reserves only the final cell, so a top cell stays empty if
						// its item fell further. Waiting one unit lets that item leave before the
						// next round refills the cell; the loop ends after a round fills nothing.
						if (hasNullPos) {
								yield return new WaitForSeconds (dropTimeUnit);
								MachineDropCount--;
						}

				} while (hasNullPos);

				// Control returns to the match check only after every refill round has finished.
				m_gameState = M_GameState.waitToCheck; //生成了方块，把状态改变为检查方块状态
				waitTime = 0.1f;       //让螃蟹先检查两次,螃蟹容器会所有再次触摸到它的元件
		}

		GameObject checkDropItem (int x, int y, int newItemIndex)
		{
				// Starts from newItemIndex and asks ChangeItemIndex for another index, passing
				// every index tried so far (keys 0, 1, 2…). A returned value of 100 ends the
				// search.
				var newItem = m_leveManager.CertainItem (newItemIndex);
				var dic = new Dictionary<int, int> ();
				dic.Add (dic.Count, newItemIndex);
				int st = m_leveManager.ChangeItemIndex (dic);
				// Each candidate that would complete a line is replaced by the next one offered.
				// When 100 comes back, the last candidate is returned without being checked.
				while (st!= 100) {
						if (CheckIsDropItemMarch (x, y, newItem)) {
								newItem = m_leveManager.CertainItem (st);
								dic.Add (dic.Count, st);
								st = m_leveManager.ChangeItemIndex (dic);
						} else {
								return newItem;
						}
				}

				return  newItem;
		}

		bool CheckIsDropItemMarch (int x, int y, GameObject newItem)
		{
				// Scans x−2..x+2 for a run of the candidate's colour; offset 0 always counts as
				// the candidate itself. Matches at x−1 and x+1 give counts 0, 1, 2, 3 and return
				// true on the third.
				int tempCount = 0;
				for (int i = -2; i < 3; i++) {
						if (i == 0) {
								tempCount++;
								if (tempCount > 2) {
										return true;
								}
						} else if (x + i >= 0 && x + i < 9 && ItemPool [x + i, y] != null && (ItemPool [x + i, y].GetComponent<ItemManager> ().m_Color == newItem.GetComponent<ItemManager> ().m_Color)) {
								tempCount++;
								if (tempCount > 2) {
										return true;
								}
						} else {
								tempCount = 0;
						}
				}
				tempCount = 0;
				// The vertical scan covers only y−2..y+1. Same colours at y−2 and y−1 reach 3 at
				// offset 0 and return true.
				for (int i = -2; i < 2; i++) {
						if (i == 0) {
								tempCount++;
								if (tempCount > 2) {
										return true;
								}
						} else if (y + i >= 0 && y + i < 9 && ItemPool [x, y + i] != null && (ItemPool [x, y + i].GetComponent<ItemManager> ().m_Color == newItem.GetComponent<ItemManager> ().m_Color)) {
								tempCount++;
								if (tempCount > 2) {
										return true;
								}
						} else {
								tempCount = 0;
						}
				}

				return false;
		}

		/// <summary>
		/// 一个下落动作
		/// </summary>
		void DropItemDown2(GameObject m_item, List<Vector3[]> movePath, float waitTime = 0f)
		{
				// An empty path list leaves the item and ItemPool untouched.
				if (movePath.Count < 1)
						return;

				bool isCollectSpecail = false;
				Action DropCallBack = null;
				// The last point of the last segment is the destination in grid coordinates, so it
				// is rounded to cell indices.
				Vector3 finalPos = movePath[movePath.Count - 1][movePath[movePath.Count - 1].Length - 1];

				M_ItemColor colorItem = m_item.GetComponent<ItemManager>().m_Color;

				int X = Mathf.RoundToInt(finalPos.x);
				int Y = Mathf.RoundToInt(finalPos.y);

				// A collectible landing on a special drop point is flagged instead of being
				// written into ItemPool, so that cell stays free. The flag is passed on to
				// droping.
				if (checkSpecailDrop(new Vector2(X, Y)))
				{
						if (colorItem == M_ItemColor.Color_CookieDog
						  ||  colorItem == M_ItemColor.Color_specail
						  ||     colorItem == M_ItemColor.Color_CookieClown
						  ||  colorItem == M_ItemColor.Color_specail_Pos1
						  ||  colorItem == M_ItemColor.Color_specail_Pos2
						  ||  colorItem == M_ItemColor.Color_specail_Pos3)
						{
								if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Specail
									|| m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieClown
										|| m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog)
								{
										isCollectSpecail = true;
								}
						}
				}

				if (!isCollectSpecail)
				{
						// The destination is reserved now, before the animation, so paths computed
						// later in the same pass route around it. A CookieDog also marks the floor
						// of X+1.
						ItemPool[X, Y] = m_item;        //提前通知方块被预定
						if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog)
						{
								FloorPool[X + 1, Y].setState_Upper(M_SquareState.CookieDog);
								FloorPool[X, Y].setState_Upper(M_SquareState.CookieDog);
						}
				}

				for (int i = 0, ic = movePath.Count; i < ic; i++)
				{
						// Each segment is handed to droping with the same waitTime; DropCallBack
						// is always null from this overload.
						DropItemDown2(m_item, movePath[i], waitTime, isCollectSpecail, DropCallBack);
				}
		}

		void DropItemDown2(GameObject m_item, Vector3[] m_movePath, float waitTime = 0f, bool isCollectSpecail = false, Action DropCallBack = null)
		{

				if (m_movePath.Length > 0)
				{
						Vector3 targetPos = m_movePath[m_movePath.Length - 1];
						if (waitTime > 0)
						{
								// The path is copied before the delayed call, and the item is
								// checked again after the delay because Unity may have destroyed
								// it by then.
								Vector3[] path = new Vector3[m_movePath.Length];
								for (int i = 0, ic = m_movePath.Length; i < ic; i++)
								{
										path[i] = m_movePath[i];
								}

								Common_Expand.delayCall(this, () =>
								{
										if (m_item == null)  //在等待的过程中物体别销毁了
												return;

										m_item.GetComponent<ItemManager>().droping(path, isCollectSpecail, DropCallBack);

								}, waitTime);
						}
						else
						{
								m_item.GetComponent<ItemManager>().droping(m_movePath, isCollectSpecail, DropCallBack);
						}
				}
		}




		public bool checkSpecailDrop(Vector2 m_pos)
		{
				// The result equals m_DropPoses.Contains(m_pos), and it is false when the list is
				// empty.
				for (int j = 0; j < m_DropPoses.Count; j++)        //在特殊下落坑道出准备下落操作，避免被下落元件掉过特殊下落坑道之后才被预定
				{
						if (m_DropPoses.Contains(m_pos))
						{
								return true;
						}
				}
				return false;

		}


		public IEnumerator MultyItemDrop2(GameObject m_item, Vector2 m_pos, Vector3[] m_movePath, float time, float delayTime)
		{
				// The destination is the first point of the path, and it is reserved in ItemPool
				// before any waiting.
				Vector2 finalPos = m_movePath[0];

				ItemPool[Mathf.RoundToInt(finalPos.x), Mathf.RoundToInt(finalPos.y)] = m_item;

				// explosionCount drops before the delay, so code waiting on it does not wait for
				// this animation.
				explosionCount--;
				yield return new WaitForSeconds(delayTime);

				if (m_item != null)
				{
						Vector3 m_LocalPosition = m_item.transform.localPosition;
						// z = −9 + row, so each row gets its own depth.
						float posZ = -9 + Mathf.RoundToInt(finalPos.y);

						m_pos -= Vector2.one * 4;
						int moveStep = Mathf.RoundToInt(finalPos.y - m_pos.y);
						m_pos.y += moveStep;
						time *= 1.3f;
						// moveTime is time × 1.3 × (0.5 − 0.5·moveStep/9) × 3; with moveStep 0 it
						// is 1.95 × time.
						float moveTime = time * (0.5f - 0.5f * moveStep / 9f) * 3;

						// A short depth move takes 5% of moveTime, while the scale returns to 1
						// over the whole fall.
						m_item.transform.DOLocalMove(new Vector3(m_item.transform.localPosition.x, m_item.transform.localPosition.y, posZ), moveTime * 0.05f, false).SetEase(Ease.OutSine);
						m_item.transform.DOScale(1, moveTime).SetEase(Ease.InSine);
						yield return new WaitForSeconds(moveTime * 0.05f);

						if (m_item == null) //在等待的过程中物体别销毁了
								yield break;
						m_item.GetComponent<ItemManager>().DropingStart(3);
						// The fall goes to the destination cell's centred local position and eases
						// in over moveTime.
						m_item.transform.DOLocalMove(new Vector3((finalPos.x - 4) * UnitScale, (finalPos.y - 4) * UnitScale, posZ), moveTime, false).SetEase(Ease.InSine);

						// The wait is split in two so the destroyed-item check runs midway; the
						// punch runs only if the item still exists.
						yield return new WaitForSeconds(moveTime * 0.5f);

						if (m_item == null) //在等待的过程中物体别销毁了
								yield break;

						yield return new WaitForSeconds(moveTime * 0.5f);
						if (m_item != null)
								m_item.GetComponent<ItemManager>().PunchDropNew();

						yield return new WaitForSeconds(0.12f);
				}
		}




		public IEnumerator MultyItemDrop(GameObject m_item, Vector2 m_pos, ArrayList m_movePath, float time)
		{
				Transform m_ItemTransform = m_item != null ? m_item.transform : null;

				Vector2 finalPos = m_pos;
				// m_movePath[0] holds the row offset to the destination and must be a boxed int
				// for this cast.
				finalPos.y += (int)m_movePath[0];

				// The cell is written even when m_item is null, in which case it becomes empty.
				ItemPool[Mathf.RoundToInt(finalPos.x), Mathf.RoundToInt(finalPos.y)] = m_item;

				if (m_item != null)
				{
						Vector3 m_LocalPosition = m_ItemTransform.localPosition;
						m_LocalPosition.z = -9 + Mathf.RoundToInt(finalPos.y);
						m_ItemTransform.localPosition = m_LocalPosition;

						m_pos -= Vector2.one * 4;
						int moveStep = (int)m_movePath[0];
						m_pos.y += moveStep;
						// moveTime = time × (0.5 − 0.5·moveStep/9); a step of 0 gives 0.5 × time
						// and a step of 9 gives 0.
						float moveTime = time * (0.5f - 0.5f * moveStep / 9f);

						// The item first lifts 80 units while growing to scale 2 over 60% of time.
						m_ItemTransform.DOMoveY(m_item.transform.localPosition.y + 80, time * 0.6f, false).SetEase(Ease.OutSine);
						m_ItemTransform.DOScale(2, time * 0.6f).SetEase(Ease.OutSine);

						yield return new WaitForSeconds(time * 0.6f);

						// It then falls to the centred destination row with an expo ease while
						// shrinking back to scale 1.
						m_ItemTransform.DOMoveY(Mathf.RoundToInt(m_pos.y) * UnitScale, moveTime * 2, false).SetEase(Ease.InExpo);
						m_ItemTransform.DOScale(1, moveTime*2).SetEase(Ease.InExpo);

						yield return new WaitForSeconds(moveTime * 2);
						// explosionCount is decremented once on either branch; on this branch only
						// after the fall has ended.
						explosionCount--;
						m_ItemTransform.DOPunchPosition(Vector3.up * 200, time * 2, 10, 1, false);

						yield return new WaitForSeconds(time * 2);
				}
				else
				{
						explosionCount--;
				}
		}
}
