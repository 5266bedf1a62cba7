/*
 * Runs the board's per-frame state machine and the pass-line move that it starts. Update first
 * speeds up the current drop speed toward a cap, then acts on m_gameState. waitToCheck leads to
 * checkAndChange, and waitToCreateNew refills the board once explosions settle. waitToPlay runs
 * the per-turn board mechanics one at a time before play resumes, and playing handles harvest,
 * game over, input and hints. waitTime is one countdown shared by several states, and ItemPool and
 * FloorPool are 9x9 grids read and rewritten by both Update and IPassLineMove. IPassLineMove
 * shifts items along pass lines over a given time and then hands back to waitToCreateNew.
 */
using CommonCode;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//遊戲玩法
public partial class M_GamePlay : MonoBehaviour
{
	private void Update()
	{
		// Only the speed at DropSpeedIndex grows. Scaling by deltaTime*60 makes acceleration a
		// per-frame amount at 60 fps, so 0.1 adds about 6 per second at any frame rate. Once
		// DropSpeedIndex reaches the array length, nothing changes.
		if(DropSpeedIndex<DropSpeeds.Length){
			DropSpeeds[DropSpeedIndex]+=acceleration*Time.deltaTime*60;
			if(DropSpeeds[DropSpeedIndex]>maxDropSpeed){
				DropSpeeds[DropSpeedIndex]=maxDropSpeed;
			}
		}
		
		switch (m_gameState)
		{
		case M_GameState.start:
			// Clearing the flag makes initItems run once per request, so later frames in start do
			// nothing.
			if (isReadyToStart)
			{
				initItems();
				isReadyToStart = false;
			}
			break;
		case M_GameState.waitToCheck:
			// The timer is clamped to 0 so the next state that reuses waitTime does not inherit a
			// negative value.
			if (waitTime <= 0f)
			{
				waitTime = 0f;
				m_gameState = M_GameState.checkAndChange;
			}
			else
			{
				waitTime -= Time.deltaTime;
			}
			break;
		case M_GameState.checkAndChange:
			// While an explosion or a pending space is in progress, the state stays checkAndChange
			// and checkMatch is retried on the next frame.
			if (!isDoExplosion && !isPendingSpace)
			{
				checkMatch();
			}
			break;
		case M_GameState.waitToCreateNew:
			// A count pushed below zero is clamped so it cannot block the refill forever.
			if (explosionCount < 0)
			{
				explosionCount = 0;
			}
			// The countdown only runs with no explosions pending. While any are pending, the else
			// branches below reset waitTime every frame, so the refill starts 0.02 s or 0.3 s
			// after the last explosion ends.
			if (explosionCount == 0)
			{
				waitTime -= Time.deltaTime;
				if (waitTime < 0f)
				{
					if (isInFiveMarchExplosion)
					{
						// Setting the count to 1 stops this branch from firing again while the
						// queued five-match explosions play out.
						explosionCount = 1;
						StartCoroutine(doFiveMarchMultyExplosionList());
					}
					else
					{
						isToolMarch = false;
						isReadyToHint = false;
						// justWait does nothing in Update, so progress from here depends on
						// CreateNewItems changing the state.
						m_gameState = M_GameState.justWait;
						StartCoroutine(CreateNewItems());
					}
				}
			}
			else if (isInFiveMarchExplosion && m_FiveMarchMultyExploList.Count > 0)
			{
				waitTime = 0.02f;
			}
			else
			{
				waitTime = 0.3f;
			}
			break;
		case M_GameState.waitToPlay:
			// Each block below either breaks, which keeps the state or switches it, or falls
			// through to the next block. The once-per-turn blocks are guarded by flags, so each
			// runs at most once until its flag is reset.
			if (waitTime < 0f)
			{
				// On the first pass the guide may start. waitTime then lets the normal checks
				// resume 0.2 s after it. Without a guide, this frame ends and the checks run on
				// the next frame.
				if (isFirstCheck)
				{
					isFirstCheck = false;
					int mapLevel = M_GameData.getMapLevel();
					if (m_leveManager.isMod_Guide && !M_GameData.isGuideOpened(mapLevel))
					{
						Common_Expand.delayCall(this, delegate
						{
							m_leveManager.StartGuide();
						}, guideDelay);
						waitTime = guideDelay + 0.2f;
						break;
					}
				}
				else
				{
					// With no steps left, the turn waits until flying items have landed.
					if (m_leveManager.getSteps() == 0 && flyItems.Count > 0)
					{
						break;
					}
					if (m_leveManager.isMod_PassLine && isCheckPassLine)
					{
						// waitToPassLine idles in Update; IPassLineMove ends by setting
						// waitToCreateNew.
						m_gameState = M_GameState.waitToPassLine;
						StartCoroutine(IPassLineMove(0.6f));
						break;
					}
					if (ActiveIceCreams.Count > 0)
					{
						int i = 0;
						for (int iceCount = ActiveIceCreams.Count; i < iceCount; i++)
						{
							// Each iteration captures its own manager, so every delayed call
							// blasts the right one. The null check covers objects destroyed before
							// the delay runs.
							StoneManager m_manager = ActiveIceCreams[i];
							if (i > 0)
							{
								Common_Expand.delayCall(this, delegate
								{
									if (!(m_manager == null))
									{
										m_manager.IceCreamBlast();
									}
								}, UnityEngine.Random.Range(0f, 0.3f));
							}
							else
							{
								m_manager.IceCreamBlast();
							}
						}
						// The state stays waitToPlay. Because the list is cleared, the next pass
						// after 1.3 s skips this block.
						waitTime = 1.3f;
						ActiveIceCreams.Clear();
						break;
					}
					if (ActiveHens.Count > 0)
					{
						int j = 0;
						for (int henCount = ActiveHens.Count; j < henCount; j++)
						{
							if (j > 0)
							{
								ActiveHens[j].BearEggs(UnityEngine.Random.Range(0f, 0.3f));
							}
							else
							{
								ActiveHens[j].BearEggs(0f);
							}
						}
						ActiveHens.Clear();
						// Eggs then go through waitToCheck so matches they create are found.
						waitTime = 2.64f;
						m_gameState = M_GameState.waitToCheck;
						break;
					}
					if (m_leveManager.TryDoPC())
					{
						m_gameState = M_GameState.justWait;
						break;
					}
					if (m_leveManager.isMod_BombBox && !isChangeBombPower)
					{
						// A bomb at its last step is not ticked while items are still flying.
						if (MinBombStep == 1 && flyItems.Count > 0)
						{
							break;
						}
						isChangeBombPower = true;
						for (int k = 0; k < 9; k++)
						{
							for (int l = 0; l < 9; l++)
							{
								if (ItemPool[k, l] != null && ItemPool[k, l].GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
								{
									// Power is read before ChangeBombPower. A power of 1 or less
									// means this tick finishes the box, so its cell is emptied.
									// MinBombStep keeps the smallest power left; for example,
									// power 3 becomes 2.
									int m_Power = ItemPool[k, l].GetComponent<ItemManager>().m_Power;
									ItemPool[k, l].GetComponent<ItemManager>().ChangeBombPower();
									if (m_Power <= 1)
									{
										ItemPool[k, l] = null;
									}
									if (m_Power - 1 < MinBombStep)
									{
										MinBombStep = m_Power - 1;
									}
								}
							}
						}
					}
					if (m_leveManager.isMod_StoneMaker && !isStoneMakerChecked && !isPrepareHarvest)
					{
						CheckStoneMaker();
						// Stone creation takes over only when CheckStoneMaker found ready makers;
						// otherwise the turn continues.
						if (Level_StoneMaker_Ready.Count > 0)
						{
							m_gameState = M_GameState.waitToCreateStones;
							StartCoroutine(CreateStone());
							break;
						}
					}
					if (m_leveManager.isMod_Jelly && !isAddJelly)
					{
						isAddJelly = true;
						if (Level_Jelly.Count > 0)
						{
							// A random start spreads copies across the board. Each JellyOrder
							// value is tried in enum order, and for each one every jelly is
							// scanned from startIndex in a cycle, so with 5 jellies and a start of
							// 3 the order is 3,4,0,1,2.
							int startIndex = UnityEngine.Random.Range(0, Level_Jelly.Count);
							bool isAdded = false;
							JellyOrder jellyOrder = JellyOrder.Normal;
							bool compareResult = CompareJellyNumber();
							for (int orderIndex = 0; orderIndex < Common_Expand.enumCount(jellyOrder); orderIndex++)
							{
								jellyOrder = (JellyOrder)orderIndex;
								for (int offset = 0; offset < Level_Jelly.Count; offset++)
								{
									// Local position divided by UnitScale plus 4 gives the grid
									// cell, so local 0 maps to the centre cell 4.
									Vector3 jellyPos = Level_Jelly[(startIndex + offset) % Level_Jelly.Count].transform.localPosition / UnitScale + Vector3.one * 4f;
									if (FloorPool[(int)jellyPos.x, (int)jellyPos.y].SquareState_Top == M_SquareState.Lock1)
									{
										continue;
									}
									isAdded = AddJelly((int)jellyPos.x, (int)jellyPos.y, jellyOrder, compareResult);
									if (isAdded)
									{
										waitToAddJelly = null;
										LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Jelly_Copy);
										break;
									}
								}
								if (isAdded)
								{
									waitToAddJelly = null;
									break;
								}
								// If no jelly was added in this order but AddJelly left a
								// callback, the callback runs and the search stops. Otherwise it
								// is discarded before the next order.
								if (waitToAddJelly != null)
								{
									waitToAddJelly();
									waitToAddJelly = null;
									break;
								}
								waitToAddJelly = null;
							}
						}
					}
					if (m_leveManager.isMod_GemBox && !isChangeGemBoxState)
					{
						isChangeGemBoxState = true;
						if (GemBoxs.Count > 0)
						{
							for (int g = 0; g < GemBoxs.Count; g++)
							{
								// A gem box in extendGembox skips one toggle and leaves the set,
								// so it toggles on the next turn.
								if (extendGembox.Contains(GemBoxs[g]))
								{
									extendGembox.Remove(GemBoxs[g]);
								}
								else
								{
									GemBoxs[g].ChangeGemBoxState();
								}
							}
						}
					}
					if (m_leveManager.isMod_Scorched && isScoreched)
					{
						isScoreched = false;
						for (int col = 0; col < 9; col++)
						{
							for (int row = 0; row < 9; row++)
							{
								// Only normal items on scorched cells can be hit, each with its
								// own roll of RandomInt(100) below 30.
								if (FloorPool[col, row].SquareState_Down == M_SquareState.ScorchedPlace && ItemPool[col, row] != null && ItemPool[col, row].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && M_Functions.RandomInt(100) < 30)
								{
									ItemPool[col, row].GetComponent<ItemManager>().BeScoreched();
								}
							}
						}
					}
					if (m_leveManager.isModBless || m_leveManager.isMod_MagicGrass)
					{
						if (!isChangeBless)
						{
							isChangeBless = true;
							for (int col = 0; col < 9; col++)
							{
								for (int row = 0; row < 9; row++)
								{
									// Once per turn, every item with power above 1, bomb boxes
									// excepted, loses one power.
									if (ItemPool[col, row] != null && ItemPool[col, row].GetComponent<ItemManager>().m_Power > 1 && ItemPool[col, row].GetComponent<ItemManager>().ItemType != M_ItemType.BombBox)
									{
										ItemPool[col, row].GetComponent<ItemManager>().tryChangePower(-1);
									}
								}
							}
						}
						if ((m_leveManager.isModBless || m_leveManager.isMod_MagicGrass) && m_leveManager.TryLaunchCollegeSkill())
						{
							m_gameState = M_GameState.justWait;
							break;
						}
						if (m_leveManager.isMod_MagicGrass && isGrassGrow)
						{
							isGrassGrow = false;
							for (int col = 0; col < 9; col++)
							{
								for (int row = 0; row < 9; row++)
								{
									// Magic grass only powers normal items whose colour is one of
									// the level's collection targets.
									if (FloorPool[col, row].SquareState_Down == M_SquareState.MagicGrass && ItemPool[col, row] != null && ItemPool[col, row].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && Common_Expand.contains(m_leveManager.m_Collections, (Collections)ItemPool[col, row].GetComponent<ItemManager>().m_Color))
									{
										m_moveEffectManager.MagicGrassAddPower(ItemPool[col, row]);
									}
								}
							}
						}
					}
					if (M_GameData.isModGrow && !isGrow)
					{
						isGrow = true;
						for (int col = 0; col < 9; col++)
						{
							for (int row = 0; row < 9; row++)
							{
								// Normal items on grow cells that are not collection targets may
								// be replaced by CertainItem(2) at the same local position. The
								// old object is destroyed. checkAndChange then looks for matches,
								// and the checks below wait for the next turn.
								if (FloorPool[col, row].isModGrow && ItemPool[col, row] != null && ItemPool[col, row].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && !Common_Expand.contains(m_leveManager.m_Collections, (Collections)ItemPool[col, row].GetComponent<ItemManager>().m_Color) && M_Functions.RandomInt(100) < 25)
								{
									GameObject newItem = UnityEngine.Object.Instantiate(m_leveManager.CertainItem(2), ItemPool[col, row].transform.localPosition, Quaternion.identity);
									newItem.transform.parent = m_transform;
									UnityEngine.Object.Destroy(ItemPool[col, row]);
									ItemPool[col, row] = newItem;
								}
							}
						}
						m_gameState = M_GameState.checkAndChange;
						break;
					}
					if (!isCookieClownFlyChecked)
					{
						isCookieClownFlyChecked = true;
						FlyClowns.Clear();
						int clownCount = CookieClowns.Count;
						// Walking backward lets RemoveAt drop null entries without skipping any.
						// Only ready clowns on movable cells are gathered.
						for (int c = clownCount - 1; c >= 0; c--)
						{
							if (CookieClowns[c] == null)
							{
								CookieClowns.RemoveAt(c);
							}
							else if (CookieClowns[c].IsCookieClownReadyFly() && FloorPool[CookieClowns[c].X, CookieClowns[c].Y].CanMove)
							{
								FlyClowns.Add(CookieClowns[c]);
							}
						}
						if (FlyClowns.Count > 0)
						{
							// An insertion sort orders the clowns by world y from lowest to
							// highest, so the loop below starts from the highest clown.
							for (int sorted = 1; sorted < FlyClowns.Count; sorted++)
							{
								for (int cur = sorted; cur > 0; cur--)
								{
									if (FlyClowns[cur].transform.position.y < FlyClowns[cur - 1].transform.position.y)
									{
										ItemManager temp = FlyClowns[cur];
										FlyClowns[cur] = FlyClowns[cur - 1];
										FlyClowns[cur - 1] = temp;
									}
								}
							}
							List<ItemManager> dropItems = new List<ItemManager>();
							List<List<Vector3>> dropPaths = new List<List<Vector3>>();
							int clownIndex = FlyClowns.Count - 1;
							while (true)
							{
								int y = FlyClowns[clownIndex].Y;
								int x = FlyClowns[clownIndex].X;
								int row = y;
								int columnTopLine = m_leveManager.ColumnTopLine[x];
								// The walk climbs the column. If the top line or a blocked cell is
								// reached, this clown cannot fly and is removed. Another gathered
								// clown above is passed through, so a stack of clowns pushes on
								// the same item.
								for (; ; row++)
								{
									if (row >= columnTopLine || !FloorPool[x, row + 1].CanMove)
									{
										FlyClowns.RemoveAt(clownIndex);
										break;
									}
									ItemManager ItemUp = ItemPool[x, row + 1].GetComponent<ItemManager>();
									if (ItemUp.ItemType == M_ItemType.CookieClown)
									{
										if (FlyClowns.Contains(ItemUp))
										{
											continue;
										}
										FlyClowns.RemoveAt(clownIndex);
										break;
									}
									// With clowns at rows 3 and 2 of one column, row 3 gives the
									// item at row 4 the path [(x,3)]. Row 2 then passes the clown
									// at 3 and appends (x,2), giving [(x,3),(x,2)].
									if (dropItems.Contains(ItemUp))
									{
										dropPaths[dropItems.FindIndex((ItemManager S) => S == ItemUp)].Add(new Vector3(x, y));
										break;
									}
									List<Vector3> newPath = new List<Vector3>();
									newPath.Add(new Vector3(x, y));
									dropItems.Add(ItemUp);
									dropPaths.Add(newPath);
									break;
								}
								clownIndex--;
								if (0 > clownIndex)
								{
									break;
								}
							}
							Debug.Log("气球=> 掉落元件数：" + dropItems.Count + "/" + dropPaths.Count + "  气球数：" + FlyClowns.Count);
							// Clowns fly only if some item drops; otherwise the turn goes on to
							// the pearl shells.
							if (dropPaths.Count > 0)
							{
								int flyCount = FlyClowns.Count;
								for (int f = flyCount - 1; f >= 0; f--)
								{
									ItemManager m_item = FlyClowns[f];
									m_item.CookieClownFly();
									int X = m_item.X;
									int Y = m_item.Y;
									// The grid moves each clown up one cell at once, while the
									// tween and the Y change come after a 0.35–0.45 s delay. The z
									// offset of -8+Y matches the row layering.
									ItemPool[X, Y + 1] = m_item.gameObject;
									ItemPool[X, Y] = null;
									Common_Expand.delayCall(this, delegate
									{
										if (!(m_item == null))
										{
											float duration = 1.2f;
											m_item.transform.DOMove((new Vector3(X, Y + 1) - new Vector3(4f, 4f, 0f)) * UnitScale + new Vector3(0f, 0f, -8 + Y) + M_Functions.GamePosOffsetV3, duration).SetEase(Ease.InQuad);
											m_item.Y++;
										}
									}, UnityEngine.Random.Range(0.35f, 0.45f));
								}
								int i2 = 0;
								for (int dropCount = dropItems.Count; i2 < dropCount; i2++)
								{
									ItemManager m_item = dropItems[i2];
									Vector3[] path = new Vector3[dropPaths[i2].Count];
									int j2 = 0;
									for (int pathLength = path.Length; j2 < pathLength; j2++)
									{
										path[j2] = dropPaths[i2][j2];
									}
									List<Vector3[]> pathList = new List<Vector3[]>();
									pathList.Add(path);
									List<Vector3[]> m_movePath = pathList;
									// Dropped items fall along their paths after 1.1–1.3 s, once
									// the clowns have moved. waitToCheck follows after 2 s.
									Common_Expand.delayCall(this, delegate
									{
										if (!(m_item == null))
										{
											DropItemDown2(m_item.gameObject, m_movePath);
										}
									}, UnityEngine.Random.Range(1.1f, 1.3f));
								}
								waitTime = 2f;
								m_gameState = M_GameState.waitToCheck;
								break;
							}
						}
					}
					if (!isPearlCloseChecked)
					{
						isPearlCloseChecked = true;
						int shellCount = PearlShells.Count;
						// Walking backward removes destroyed shells safely while closing the rest
						// once per turn.
						for (int s = shellCount - 1; s >= 0; s--)
						{
							if (PearlShells[s] == null)
							{
								PearlShells.RemoveAt(s);
							}
							else
							{
								PearlShells[s].ClosePearlShell();
							}
						}
					}
					// The turn's checks are complete, so play resumes.
					m_gameState = M_GameState.playing;
					break;
				}
				break;
			}
			// Reached only while waitTime is still 0 or more.
			waitTime -= Time.deltaTime;
			break;
		case M_GameState.waitToFiveMarchExplosion:
			if (fiveMarchCount <= 0)
			{
				// Only a tool-triggered five-match stops the tool animation and starts the queued
				// explosions. Both cases go to the refill after 0.1 s.
				if (isToolMarch && m_Tool_Anim != null)
				{
					m_Tool_Anim.StopMagicCap();
					StartCoroutine(doFiveMarchMultyExplosionList());
				}
				m_gameState = M_GameState.waitToCreateNew;
				waitTime = 0.1f;
			}
			break;
		case M_GameState.playing:
			// Play pauses while bombing is in progress.
			if (isBombing)
			{
				break;
			}
			if (isPrepareHarvest)
			{
				m_gameState = M_GameState.justWait;
				m_leveManager.StartPrepareHarvest();
				isPrepareHarvest = false;
				_uiHandler.UIMoveOut(true);
				break;
			}
			if (isHarvest)
			{
				m_gameState = M_GameState.harvest;
				isReadyToHarvest = true;
				m_leveManager.SetHarvestRate();
				break;
			}
			if (m_leveManager.isGameOver)
			{
				// While revives remain, the buy-moves popup is offered. The time lock can suppress
				// the popup, but the state still becomes justWait.
				if (m_leveManager.ReviveTime < M_Functions.MaxReviveTime)
				{
					m_gameState = M_GameState.justWait;
					if (Common_Expand.isTimeLock("isShowBuyMoves"))
					{
						break;
					}
					UnityEngine.Object.Instantiate(BuyMoves, Vector2.zero, Quaternion.identity);
					break;
				}
				m_gameState = M_GameState.gameOver;
				Glb<SndMgr>.Inst.stopBgm(true);
				SkillManege.ManLoseRC();
				UnityEngine.Object.Instantiate(m_PopupCanvas_Fail, Vector2.zero, Quaternion.identity);
			}
			else
			{
				// With no steps and nothing flying, gameoverWaitTime counts down. On the frame it
				// crosses 0.1 the board gets one more refill pass; for example, 0.15 minus a 0.06
				// delta gives 0.09. Once it is below zero, the level ends.
				if (m_leveManager.getSteps() < 1 && flyItems.Count < 1)
				{
					if (gameoverWaitTime < 0f)
					{
						m_leveManager.EndLevel("Game Over!");
					}
					else
					{
						gameoverWaitTime -= Time.deltaTime;
						if (gameoverWaitTime < 0.1f && gameoverWaitTime + Time.deltaTime >= 0.1f)
						{
							m_gameState = M_GameState.waitToCreateNew;
						}
					}
				}
				else if (m_leveManager.TryLaunchCollegeSkill())
				{
					m_gameState = M_GameState.justWait;
					break;
				}
				if (isReadyToEvaluateCombos)
				{
					ScoreManager.Instance.evaluateCombos();
					isReadyToEvaluateCombos = false;
				}
				if (isClick)
				{
					// CheckTags runs once per raised flag, before input is read.
					if (isCheckTags)
					{
						isCheckTags = false;
						CheckTags();
					}
					GetInput();
				}
				// GetInput can change the state; the rest of the frame is skipped if it did.
				if (m_gameState != M_GameState.playing)
				{
					break;
				}
				if (isReadyToHint)
				{
					waitHintTime -= Time.deltaTime;
					if (waitHintTime < 0f)
					{
						// After waitHintTime runs out, HintIntervalTime is counted down first.
						// When it reaches zero or less, a hint is shown and the next one is due
						// after five times HintTime.
						if (HintIntervalTime <= 0f)
						{
							hintNextMove();
							waitHintTime = HintTime * 5f;
						}
						else
						{
							if (HintIntervalTime == 3.0)
							{
								stopHintAnimation();
							}
							HintIntervalTime -= Time.deltaTime;
						}
					}
				}
				else
				{
					// Without a ready hint, checkNextMove is called each frame.
					checkNextMove();
				}
				if (!isCheckedPlaying)
				{
					CheckeEmpty();
				}
				if (m_gameState != M_GameState.playing)
				{
					break;
				}
			}
			break;
		case M_GameState.gameOver:
			break;
		case M_GameState.harvest:
			if (isReadyToHarvest)
			{
				// Harvest goes straight to waitToCheck. Clearing isChangeBless lets the per-turn
				// power drop run again.
				m_gameState = M_GameState.waitToCheck;
				waitTime = 0f;
				isChangeBless = false;
			}
			break;
		case M_GameState.levelComplete:
			break;
		case M_GameState.justWait:
			break;
		case M_GameState.waitToPassLine:
			break;
		case M_GameState.waitToCreateStones:
			break;
		}
	}
	/// <summary>
	/// Plays one pass-line shift. Both branches take 1.1 × time in total, so 0.6 gives 0.66 s, and
	/// with no moves it takes 0.3 × time.
	/// </summary>
	private IEnumerator IPassLineMove(float time)
	{
		List<PassLine> passLines = LevelManager.Instance.Level_PassLines;
		Dictionary<int, PassLine> passLineIns = LevelManager.Instance.Dic_PassLineIn;
		List<PassLineMove> passLineMoves = LevelManager.Instance.Level_PassLineMoves;
		float moveTime = time;
		isCheckPassLine = false;
		yield return new WaitForSeconds(moveTime * 0.1f);
		if (passLineMoves.Count > 0)
		{
			// Every move is read from the unchanged grids into temporaries keyed by destination,
			// then written back. A chain A→B, B→C therefore reads B before it is overwritten.
			GameObject[,] tempItemPool = new GameObject[9, 9];
			List<M_SquareState>[,] m_SquareStates = new List<M_SquareState>[9, 9];
			int[,] itemIsChange = new int[9, 9];
			for (int m = 0; m < itemIsChange.GetLongLength(0); m++)
			{
				for (int j = 0; j < itemIsChange.GetLongLength(1); j++)
				{
					itemIsChange[m, j] = 0;
				}
			}
			List<GameObject> inToGos = new List<GameObject>();
			List<Vector3> inStartPoss = new List<Vector3>();
			List<Vector3> inEndPoss = new List<Vector3>();
			List<GameObject> moveGos = new List<GameObject>();
			int i = 0;
			for (int moveCount = passLineMoves.Count; i < moveCount; i++)
			{
				PassLine passLine = passLineMoves[i].passLine;
				int fromX = (int)passLine._gridPos.x;
				int fromY = (int)passLine._gridPos.y;
				int toX = (int)passLineMoves[i].nextGridPos.x;
				int toY = (int)passLineMoves[i].nextGridPos.y;
				List<M_SquareState> states = new List<M_SquareState>();
				states.Add(FloorPool[fromX, fromY].SquareState);
				states.Add(FloorPool[fromX, fromY].SquareState_Down);
				states.Add(FloorPool[fromX, fromY].SquareState_Top);
				m_SquareStates[toX, toY] = states;
				tempItemPool[toX, toY] = ItemPool[fromX, fromY];
				itemIsChange[toX, toY] = 1;
				if (ItemPool[fromX, fromY] != null)
				{
					passLineMoves[i].curGO = ItemPool[fromX, fromY];
					tempItemPool[toX, toY].GetComponent<ItemManager>().X = toX;
					tempItemPool[toX, toY].GetComponent<ItemManager>().Y = toY;
					// Items that are mid-drop get DropKill as they are moved.
					if (passLineMoves[i].curGO.GetComponent<ItemManager>()._isDrop)
					{
						passLineMoves[i].curGO.GetComponent<ItemManager>().DropKill();
					}
				}
				else
				{
					passLineMoves[i].curGO = null;
				}
			}
			for (int k = 0; k < m_SquareStates.GetLongLength(0); k++)
			{
				for (int l = 0; l < m_SquareStates.GetLongLength(1); l++)
				{
					// Only the upper and top square states are applied at the destination.
					if (m_SquareStates[k, l] != null && m_SquareStates[k, l].Count > 0)
					{
						FloorPool[k, l].setState_Upper(m_SquareStates[k, l][0]);
						FloorPool[k, l].setState_Top(m_SquareStates[k, l][2]);
					}
				}
			}
			for (int col = 0; col < tempItemPool.GetLongLength(0); col++)
			{
				for (int row = 0; row < tempItemPool.GetLongLength(1); row++)
				{
					// Only cells marked as destinations are rewritten; the others keep their
					// items.
					if (itemIsChange[col, row] == 1)
					{
						ItemPool[col, row] = tempItemPool[col, row];
					}
				}
			}
			for (int moveIndex = 0; moveIndex < passLineMoves.Count; moveIndex++)
			{
				PassLine passLine2 = passLineMoves[moveIndex].passLine;
				passLine2.MoveLineAni(moveTime);
				// A path with more than one point means leaving the line. The item shrinks while
				// moving to point 0, reappears at point 1, and grows while moving to point 2.
				// Otherwise it slides to point 0 over the full time.
				if (passLineMoves[moveIndex].nextMovePos.Length > 1)
				{
					if (passLineMoves[moveIndex].curGO != null)
					{
						moveGos.Add(passLineMoves[moveIndex].curGO);
						M_Functions.SetItemLayer(passLineMoves[moveIndex].curGO, (int)passLineMoves[moveIndex].nextGridPos.y);
						float z = passLineMoves[moveIndex].curGO.transform.localPosition.z;
						passLineMoves[moveIndex].curGO.transform.DOLocalMove(new Vector3(passLineMoves[moveIndex].nextMovePos[0].x, passLineMoves[moveIndex].nextMovePos[0].y, z), moveTime / 2f);
						passLineMoves[moveIndex].curGO.transform.DOScale(Vector3.zero, moveTime / 2f).SetEase(Vals.Inst.passLineInfo.MoveOut_Curve_ScaleSpeed);
						inToGos.Add(passLineMoves[moveIndex].curGO);
						inStartPoss.Add(new Vector3(passLineMoves[moveIndex].nextMovePos[1].x, passLineMoves[moveIndex].nextMovePos[1].y, z));
						inEndPoss.Add(new Vector3(passLineMoves[moveIndex].nextMovePos[2].x, passLineMoves[moveIndex].nextMovePos[2].y, z));
					}
				}
				else if (passLineMoves[moveIndex].curGO != null)
				{
					moveGos.Add(passLineMoves[moveIndex].curGO);
					M_Functions.SetItemLayer(passLineMoves[moveIndex].curGO, (int)passLineMoves[moveIndex].nextGridPos.y);
					float z2 = passLineMoves[moveIndex].curGO.transform.localPosition.z;
					passLineMoves[moveIndex].curGO.transform.DOLocalMove(new Vector3(passLineMoves[moveIndex].nextMovePos[0].x, passLineMoves[moveIndex].nextMovePos[0].y, z2), moveTime);
				}
			}
			if (inToGos.Count > 0)
			{
				yield return new WaitForSeconds(moveTime / 2f);
				int j = 0;
				for (int inCount = inToGos.Count; j < inCount; j++)
				{
					inToGos[j].transform.localPosition = inStartPoss[j];
					inToGos[j].transform.DOScale(Vector3.one, moveTime / 2f).SetEase(Vals.Inst.passLineInfo.MoveIn_Curve_ScaleSpeed);
					inToGos[j].transform.DOLocalMove(inEndPoss[j], moveTime / 2f);
				}
				// Collection waits until 60% of the move-in has played.
				yield return new WaitForSeconds(moveTime / 2f * 0.6f);
				for (int goIndex = 0; goIndex < moveGos.Count; goIndex++)
				{
					GameObject m_item = moveGos[goIndex];
					Vector2 m_gridPos = new Vector2(m_item.GetComponent<ItemManager>().X, m_item.GetComponent<ItemManager>().Y);
					M_ItemColor m_Color = m_item.GetComponent<ItemManager>().m_Color;
					M_ItemType itemType = m_item.GetComponent<ItemManager>().ItemType;
					if (itemType == M_ItemType.Specail)
					{
						checkSpecailDrop(m_gridPos);
					}
					if (!checkSpecailDrop(m_gridPos))
					{
						continue;
					}
					// Only the listed colours and Color_specail_Pos3 pass this switch, and then
					// only the Specail, CookieDog and CookieClown types. A passing item at a drop
					// spot is collected and its cell cleared.
					switch (m_Color)
					{
					default:
						if (m_Color != M_ItemColor.Color_specail_Pos3)
						{
							continue;
						}
						break;
					case M_ItemColor.Color_specail:
					case M_ItemColor.Color_CookieDog:
					case M_ItemColor.Color_CookieClown:
					case M_ItemColor.Color_specail_Pos1:
					case M_ItemColor.Color_specail_Pos2:
						break;
					}
					switch (itemType)
					{
					default:
						if (itemType != M_ItemType.CookieClown)
						{
							continue;
						}
						break;
					case M_ItemType.Specail:
					case M_ItemType.CookieDog:
						break;
					}
					m_moveEffectManager.SpecialCollect(m_item);
					ItemPool[(int)m_gridPos.x, (int)m_gridPos.y] = null;
					passLineMoves[goIndex].curGO = null;
				}
			}
			else
			{
				// With no wraparound, collection waits until 80% of the move has played.
				yield return new WaitForSeconds(moveTime * 0.8f);
				for (int goIndex = 0; goIndex < moveGos.Count; goIndex++)
				{
					GameObject m_item2 = moveGos[goIndex];
					Vector2 m_gridPos = new Vector2(m_item2.GetComponent<ItemManager>().X, m_item2.GetComponent<ItemManager>().Y);
					M_ItemColor m_Color = m_item2.GetComponent<ItemManager>().m_Color;
					if (!checkSpecailDrop(m_gridPos))
					{
						continue;
					}
					switch (m_Color)
					{
					default:
						if (m_Color != M_ItemColor.Color_specail_Pos3)
						{
							continue;
						}
						break;
					case M_ItemColor.Color_specail:
					case M_ItemColor.Color_CookieDog:
					case M_ItemColor.Color_CookieClown:
					case M_ItemColor.Color_specail_Pos1:
					case M_ItemColor.Color_specail_Pos2:
						break;
					}
					if (m_item2.GetComponent<ItemManager>().ItemType == M_ItemType.Specail || m_item2.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog || m_item2.GetComponent<ItemManager>().ItemType == M_ItemType.CookieClown)
					{
						m_moveEffectManager.SpecialCollect(m_item2);
						ItemPool[(int)m_gridPos.x, (int)m_gridPos.y] = null;
						passLineMoves[goIndex].curGO = null;
					}
				}
			}
		}
		// The final wait finishes the move before refilling starts.
		yield return new WaitForSeconds(moveTime * 0.2f);
		m_gameState = M_GameState.waitToCreateNew;
	}
	private IEnumerator waitToHarvest(float time)
	{
		// The harvest state picks up the flag on a later frame.
		yield return new WaitForSeconds(time);
		isReadyToHarvest = true;
	}
}
