/*
 * Destroys the candy on one board block as a coroutine and picks the effect by reading the candy's
 * tag as an integer. Plain candies (tag 0) score, splash and are recycled. Rocket, bomb and
 * rainbow tags gather the blocks they hit and start this same coroutine on each one, so a chain
 * spreads as runs that execute side by side. Obstacle tags update order counters, locks, gifts,
 * jawbreaker layers or TNT, and some hand off to caseN helpers. All runs share three things:
 * destroyedObject keeps the same candy from being destroyed twice, affectedColumns gathers the IDs
 * of emptied columns, and ProcessCnt counts the runs still in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Parameters: b is the target block, and isMoreCandy picks the lite splash and is passed on to
	/// every recursive call. fromFunction only blocks the 15-point plain-candy score.
	/// isFromRainbowPlusRainbow decides whether a rainbow also sweeps its same-typed targets.
	/// fromInGameBottomPower only reaches case57.
	/// </summary>
	private IEnumerator DestroyThisCandy(BlockManager b, bool isMoreCandy = false, bool fromFunction = false, bool fromTriggerAll = false, bool isFromRainbowPlusRainbow = true, bool fromInGameBottomPower = false)
	{
		// This increment is paired with the decrement at the end, which also runs when the guard
		// below rejects the block. While any yield inside a run is pending, the count stays
		// raised.
		ProcessCnt++;
		bool isPowerName = false;
		// The guard skips null blocks, blocks listed in preDowngradedBlocks, empty blocks, and
		// candies another run has already claimed. Overlapping blasts often reach the same block.
		if (b != null && !preDowngradedBlocks.Contains(b) && b._Candy != null && !destroyedObject.Contains(b._Candy))
		{
			// The candy is claimed before the first yield, so any run started later that reaches
			// this candy is rejected by the guard.
			destroyedObject.Add(b._Candy);
			// Many branches set b._Candy to null before recycling, so this local keeps the object
			// reachable.
			GameObject candyToDestroy = b._Candy;
			bool doAnim = false;
			// candyNo is the single character at index 6 of the name, read as a digit. If that
			// character is '3', candyNo is 3. A name shorter than 7 characters, or a non-digit
			// there, makes int.Parse throw.
			int candyNo = int.Parse(b._Candy.name.Substring(6, 1));
			// doAnim is true only when the tag is not in the listed set, the tag lies outside
			// 1..4, no order has OrderNo equal to candyNo - 1, and candyNo is not in
			// ColorToDisplayForBoss. The Clamp comparison is false exactly for 1..4: tag 0 clamps
			// to 1 and differs, so it passes, while tag 3 clamps to 3 and fails. Example: tag 0
			// with candyNo 3, no order 2 and 3 not in the boss list gives doAnim true.
			if (b._Candy.tag != "46" && b._Candy.tag != "32" && b._Candy.tag != "23" && b._Candy.tag != "29" && b._Candy.tag != "17" && b._Candy.tag != "16" && b._Candy.tag != "18" && b._Candy.tag != "62" && b._Candy.tag != "43" && b._Candy.tag != "19" && b._Candy.tag != "8" && b._Candy.tag != "12" && b._Candy.tag != "13" && b._Candy.tag != "15" && b._Candy.tag != "36" && b._Candy.tag != "26" && b._Candy.tag != "30" && b._Candy.tag != "28" && b._Candy.tag != "10" && b._Candy.tag != "60" && int.Parse(b._Candy.tag) != Mathf.Clamp(int.Parse(b._Candy.tag), 1, 4) && b._Candy.tag != "27" && b._Candy.tag != "45" && OrderDetails.FindIndex((OrderManager o) => (o.OrderNo == (candyNo - 1))) == -1 && !ColorToDisplayForBoss.Contains(candyNo))
			{
				doAnim = true;
			}
			// The suffix is read from index 8, so index 7 is skipped. A match skips both the
			// counter update and the collect animation.
			if (b._Candy.name.Length > 7 && powersName.Contains(b._Candy.name.Substring(8)))
			{
				isPowerName = true;
			}
			// Recursive calls pass fromFunction false exactly for tag 0 targets, so plain candies
			// destroyed by a blast still earn their 15 points.
			if (b._Candy.tag == "0")
			{
				if (!fromFunction)
				{
					AddScore(15, true, new Vector3(), "-1");
				}
				Transform topSplash = null;
				if (!isMoreCandy)
				{
					topSplash = ParticleSpawner.ParticlePool.Spawn("Splash_" + candyNo);
				}
				else
				{
					topSplash = ParticleSpawner.ParticlePool.Spawn("Splash_lite_" + candyNo);
				}
				// The pool's result is checked for null before it is placed.
				if (topSplash != null)
				{
					Transform obj = topSplash.transform;
					Vector3 position = b._Candy.transform.position;
					// The splash sits 0.2 units nearer on z than the candy. The candy's world x
					// and y scale, times 1.4, go into the splash's x and z axes, and y stays 1: a
					// lossyScale of (0.5, 0.5) gives (0.7, 1, 0.7).
					obj.position = new Vector3(position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 0.2f);
					topSplash.transform.localScale = new Vector3(b._Candy.transform.lossyScale.x * 1.4f, 1f, b._Candy.transform.lossyScale.y * 1.4f);
				}
			}
			if (b._Candy != null)
			{
				if (!isPowerName)
				{
					// Tags 20, 24, 27 and 28 call UpdateCandyCounter a second time with false.
					UpdateCandyCounter(b, true);
				}
				
				// Tags with no case here leave the candy on its block and still listed in
				// destroyedObject.
				switch (int.Parse(b._Candy.tag))
				{
				case 0:
					{
						// When doAnim is true or the candy is honeycomb-completed or power-named,
						// the collect animation is skipped and the renderer stays as it was.
						if (!completedHoneyComb.Contains(b._Candy) && !isPowerName && !doAnim)
						{
							if (b._Candy != null)
							{
								b._Candy.GetComponent<Renderer>().enabled = false;
							}
							StartCoroutine(collectAnim(b));
						}
						b._Candy = null;
						// After a candy is removed, block type 42 becomes 44, 43 becomes 45 and 46
						// becomes 47, and any other type stays unchanged. The same step repeats in
						// every clearing branch below except tags 29 and 30.
						if (b._BlockType == 42)
						{
							b._BlockType = 44;
						}
						else if (b._BlockType == 43)
						{
							b._BlockType = 45;
						}
						else if (b._BlockType == 46)
						{
							b._BlockType = 47;
						}
						if (candyToDestroy != null)
						{
							// doAnim is passed on, so recycling knows whether the collect
							// animation was skipped.
							StartCoroutine(RecycleThisCandy(candyToDestroy, doAnim));
						}
						// affectedColumns holds each column ID at most once.
						if (!affectedColumns.Contains(b._ColumnID))
						{
							affectedColumns.Add(b._ColumnID);
						}
						break;
					}
				// Tag 1 fires a vertical rocket: it scores 500, brings the Rocket-Power child
				// forward to z -2 and triggers OnRocketFire on each animator under its first
				// child. Each of those children must have an Animator.
				case 1:
					{
						AddScore(500, false, b._Block.position);
						Transform rocket = b._Candy.transform.Find("Rocket-Power");
						rocket.transform.localPosition = new Vector3(0f, 0f, -2f);
						Transform child = rocket.GetChild(0);
						for (int j = 0; j < child.childCount; j++)
						{
							child.transform.GetChild(j).GetComponent<Animator>().SetTrigger("OnRocketFire");
						}
						// This wait lets the fire animation play before the blast. The candy stays
						// claimed during the wait.
						yield return new WaitForSeconds(0.25f);
						// The variant particle is used only for a power used from the UI outside
						// inSugerCrush.
						if (GamePlayUI.instance.isPowerInUse && !inSugerCrush)
						{
							SetGamePlayParticleToPosition(b._Candy, "rocket-blast-V", -1.5f);
						}
						else
						{
							SetGamePlayParticleToPosition(b._Candy, "rocket-blast", -1.5f);
						}
						if (inSugerCrush)
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.RocketFirePowerRemainingMoves, 0f));
						}
						else
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.RocketFirePower, 0f));
						}
						// Mode 1 of GetEntireLineByBlock selects the vertical line, and the
						// horizontal rocket below uses mode 2.
						List<BlockManager> VLineBlocks = GetEntireLineByBlock(b, 1);
						// Ordering by descending RowID fixes the order in which
						// SetCandyAnimationPosition and the destroy calls see the blocks.
						VLineBlocks = VLineBlocks.OrderByDescending((BlockManager o) => o._RowID).ToList();
						SetCandyAnimationPosition(VLineBlocks);
						// The rocket's own candy is released from destroyedObject, so a later run
						// that reaches b passes the guard again. b._Candy is not cleared in this
						// branch.
						destroyedObject.Remove(b._Candy);
						foreach (BlockManager fromFilter in VLineBlocks)
						{
							// fromFun is false only for plain-candy targets, so they still score.
							// Every other target gets true, which matters only for tag 0.
							bool fromFun = true;
							if (fromFilter._Candy != null && fromFilter._Candy.tag == "0")
							{
								fromFun = false;
							}
							// Each target starts its own coroutine and is not awaited. Targets are
							// destroyed side by side, and this run reaches its break without
							// waiting for them.
							StartCoroutine(DestroyThisCandy(fromFilter, isMoreCandy, fromFun, false, true));
							if (!affectedColumns.Contains(fromFilter._ColumnID))
							{
								affectedColumns.Add(fromFilter._ColumnID);
							}
						}
						break;
					}
				// Tag 2 fires a horizontal rocket and works like tag 1, with line mode 2 and the H
				// particle variant.
				case 2:
					{
						AddScore(500, false, b._Block.position);
						Transform child2 = b._Candy.transform.Find("Rocket-Power");
						child2.transform.localPosition = new Vector3(0f, 0f, -2f);
						Transform child3 = child2.GetChild(0);
						for (int i = 0; i < child3.childCount; i++)
						{
							child3.transform.GetChild(i).GetComponent<Animator>().SetTrigger("OnRocketFire");
						}
						yield return new WaitForSeconds(0.25f);
						if (GamePlayUI.instance.isPowerInUse && !inSugerCrush)
						{
							SetGamePlayParticleToPosition(b._Candy, "rocket-blast-H", -1.5f);
						}
						else
						{
							SetGamePlayParticleToPosition(b._Candy, "rocket-blast", -1.5f);
						}
						if (inSugerCrush)
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.RocketFirePowerRemainingMoves, 0f));
						}
						else
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.RocketFirePower, 0f));
						}
						List<BlockManager> HLineBlocks = GetEntireLineByBlock(b, 2);
						HLineBlocks = HLineBlocks.OrderByDescending((BlockManager o) => o._RowID).ToList();
						SetCandyAnimationPosition(HLineBlocks);
						destroyedObject.Remove(b._Candy);
						foreach (BlockManager fromFilter2 in HLineBlocks)
						{
							bool fromFun = true;
							if (fromFilter2._Candy != null && fromFilter2._Candy.tag == "0")
							{
								fromFun = false;
							}
							StartCoroutine(DestroyThisCandy(fromFilter2, isMoreCandy, fromFun, false, true));
							if (!affectedColumns.Contains(fromFilter2._ColumnID))
							{
								affectedColumns.Add(fromFilter2._ColumnID);
							}
						}
						break;
					}
				// Tag 3 is a bomb: 1000 points, a 0.1 s pause, the blast sound, then the 3-sized
				// square from GetSquareMatrix destroyed through recursion.
				case 3:
					{
						AddScore(1000, false, b._Block.position);
						yield return new WaitForSeconds(0.1f);
						if (inSugerCrush)
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.NormalBombPowerRemainingMoves, 0f));
						}
						else
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.NormalBombPower, 0f));
						}
						Transform bombEffectSpawned = ParticleSpawner.ParticlePool.Spawn("bomb_blast");
						// The block's x and y are multiplied by aspectDiff, and the effect is
						// placed at z -5.
						bombEffectSpawned.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, -5f);
						// The bomb is dropped from bombContainer before its targets are processed.
						if (bombContainer.Contains(b._Candy))
						{
							bombContainer.Remove(b._Candy);
						}
						List<BlockManager> toDestroy = GetSquareMatrix(b, 3, true, true);
						toDestroy = toDestroy.OrderByDescending((BlockManager o) => o._RowID).ToList();
						SetCandyAnimationPosition(toDestroy);
						destroyedObject.Remove(b._Candy);
						foreach (BlockManager fromFilter3 in toDestroy)
						{
							bool fromFun = true;
							if (fromFilter3._Candy != null && fromFilter3._Candy.tag == "0")
							{
								fromFun = false;
							}
							StartCoroutine(DestroyThisCandy(fromFilter3, isMoreCandy, fromFun, false, true));
							if (!affectedColumns.Contains(fromFilter3._ColumnID))
							{
								affectedColumns.Add(fromFilter3._ColumnID);
							}
						}
						break;
					}
				// Tag 4 is a rainbow. bList starts with b itself, so b is always among the blocks
				// passed to the recursion at the end.
				case 4:
					{
						List<BlockManager> bList = new List<BlockManager>();
						Transform rainbow_single = ParticleSpawner.ParticlePool.Spawn("rainbow_single");
						// The wrapper sprite is chosen from the first 7 characters of the candy
						// name plus "_Fish_Wrapper".
						rainbow_single.Find("Candy_1_Fish_Wrapper").GetComponent<tk2dSprite>().SetSprite(b._Candy.name.Substring(0, 7) + "_Fish_Wrapper");
						rainbow_single.position = new Vector3(b._Block.transform.position.x, b._Block.transform.position.y, -2f);
						rainbow_single.gameObject.SetActive(true);
						StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_start, 0f));
						yield return new WaitForSeconds(0.1f);
						bList.Add(b);
						// Targets are gathered before the rainbow candy is hidden on the next
						// lines.
						List<BlockManager> BlksToBlast = GetAllSameTypedObject(b);
						StartCoroutine(RainbowBlastParticl(b));
						b._Candy.SetActive(false);
						// When this is false, the sweep is skipped and bList holds only b.
						if (isFromRainbowPlusRainbow)
						{
							Transform LightningSpline = ParticleSpawner.ParticlePool.Spawn("LightningBoltSplinePrefab");
							LightningSplineScriptForRainbow rainbowSpline = null;
							if (LightningSpline != null)
							{
								rainbowSpline = LightningSpline.GetComponent<LightningSplineScriptForRainbow>();
								// The pooled spline may still hold an old path, so its point list
								// is cleared and restarted at the rainbow block with z -2.
								rainbowSpline.LightningPath.List.Clear();
								Vector3 position2 = b._Block.transform.position;
								position2.z = -2f;
								rainbowSpline.LightningPath.List.Add(position2);
							}
							StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_spark, 0f));
							if (LightningSpline != null)
							{
								LightningSpline.gameObject.SetActive(true);
							}
							BlksToBlast = BlksToBlast.OrderByDescending((BlockManager o) => o._RowID).ToList();
							SetCandyAnimationPosition(BlksToBlast);
							// Only targets that still hold a candy at this step are added to bList
							// and get a spline point.
							for (int i = 0; i < BlksToBlast.Count; i++)
							{
								if (BlksToBlast[i]._Candy != null)
								{
									if (rainbowSpline != null)
									{
										// Each new point lies 10% of the way from the first point
										// toward the target: start (0,0,-2) and target (10,0,0)
										// give (1,0,-1.8).
										Vector3 currentPos = Vector3.Lerp(rainbowSpline.LightningPath.List[0], BlksToBlast[i]._Block.transform.position, 0.1f);
										rainbowSpline.LightningPath.List.Add(currentPos);
									}
									Vector3 position3 = BlksToBlast[i]._Block.transform.position;
									position3.z = -2f;
									if (rainbowSpline != null)
										RainbowAnimation(i + 1, position3, rainbowSpline, 1 / BlksToBlast.Count);
									bList.Add(BlksToBlast[i]);
									// Each target waits 1 / Count seconds, so the whole sweep
									// takes about one second: 5 targets wait 0.2 s each.
									yield return new WaitForSeconds(1f / BlksToBlast.Count);
								}
							}
						}
						AddScore(1500, true, new Vector3());
						// The 0.6 s pause comes after the 1500 points and before any target is
						// destroyed.
						yield return new WaitForSeconds(0.6f);
						destroyedObject.Remove(b._Candy);
						foreach (BlockManager fromFilter4 in bList)
						{
							bool fromFun = true;
							if (fromFilter4._Candy != null && fromFilter4._Candy.tag == "0")
							{
								fromFun = false;
							}
							StartCoroutine(DestroyThisCandy(fromFilter4, isMoreCandy, fromFun, false, true));
							if (!affectedColumns.Contains(fromFilter4._ColumnID))
							{
								affectedColumns.Add(fromFilter4._ColumnID);
							}
						}
						break;
					}
				// The tags from here on hand off to caseN helpers, which get the block and the
				// saved candy.
				case 8:
					case8(b, candyToDestroy);
					break;
				case 51:
					case51(b, candyToDestroy);
					break;
				case 40:
					// Tags 40, 63 and 45 are awaited, so ProcessCnt stays raised until the helper
					// finishes. Plain calls finish before the break, and the StartCoroutine cases
					// further down are not awaited.
					yield return StartCoroutine(case40(b, candyToDestroy));
					break;
				case 63:
					yield return StartCoroutine(case63(b, candyToDestroy));
					break;
				case 53:
					case53(b, candyToDestroy);
					break;
				case 56:
					case56(b, candyToDestroy);
					break;
				case 52:
					case52(b, candyToDestroy);
					break;
				case 57:
					case57(b, candyToDestroy, false, fromInGameBottomPower);
					break;
				case 58:
					case58(b, candyToDestroy);
					break;
				case 54:
					case54(b, candyToDestroy);
					break;
				case 59:
					case59(b, candyToDestroy);
					break;
				case 60:
					case60(b, candyToDestroy);
					break;
				case 61:
					case61(b, candyToDestroy);
					break;
				// Tag 45 needs a MovingObject child. The hit trigger goes to its parent-down child
				// if present, otherwise to parent, and neither is required.
				case 45:
				{
					if (candyToDestroy.transform.Find("MovingObject").Find("parent-down") != null)
					{
						candyToDestroy.transform.Find("MovingObject").Find("parent-down").GetComponent<Animator>().SetTrigger("hit");
					}
					else if (candyToDestroy.transform.Find("MovingObject").Find("parent") != null)
					{
						candyToDestroy.transform.Find("MovingObject").Find("parent").GetComponent<Animator>().SetTrigger("hit");
					}
					// The particle name ends in the same digit at name index 6 as candyNo, and the
					// effect is placed at z -1.55.
					Transform movingObjDestroy = ParticleSpawner.ParticlePool.Spawn("movingObjDestroy" + b._Candy.name.Substring(6, 1));
					Transform obj5 = movingObjDestroy.transform;
					Vector3 position2 = candyToDestroy.transform.position;
					obj5.position = new Vector3(position2.x, candyToDestroy.transform.position.y, -1.55f);
					yield return StartCoroutine(case45(b, candyToDestroy));
					break;
				}
				// Tags 31 and 34 raise order 42 when it exists and keep TotalCompletedCount equal
				// to CompletedCount. Tag 34 adds 10000 old score and tag 31 adds 5000.
				case 31:
				case 34:
					{
						OrderManager ord3 = OrderDetails.Find((OrderManager o) => (o.OrderNo == 42));
						if (ord3 != null)
						{
							ord3.CompletedCount++;
							ord3.TotalCompletedCount = ord3.CompletedCount;
						}
						if (b._Candy.tag == "34")
						{
							AddOldScore(10000);
						}
						else
						{
							AddOldScore(5000);
						}
						// Only when order 42 exists is the candy hidden and held for 0.5 s before
						// the block is cleared.
						if (OrderDetails.FindIndex((OrderManager o) => (o.OrderNo == 42)) != -1)
						{
							b._Candy.GetComponent<Renderer>().enabled = false;
							b._Candy.SetActive(value: false);
							yield return new WaitForSeconds(0.5f);
						}
						b._Candy = null;
						if (b._BlockType == 42)
						{
							b._BlockType = 44;
						}
						else if (b._BlockType == 43)
						{
							b._BlockType = 45;
						}
						else if (b._BlockType == 46)
						{
							b._BlockType = 47;
						}
						if (candyToDestroy != null)
						{
							StartCoroutine(RecycleThisCandy(candyToDestroy));
						}
						if (!affectedColumns.Contains(b._ColumnID))
						{
							affectedColumns.Add(b._ColumnID);
						}
						break;
					}
				case 35:
					// The name is cut at its first comma. A name without a comma makes IndexOf
					// return -1, and Remove throws.
					b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				// Tag 33 does nothing, so the candy stays on its block and stays claimed.
				case 33:
					break;
				// Tag 7 only clears and recycles.
				case 7:
				{
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				}
				// Tag 14 counts toward order 23, and when objectives[2] is set it punches the
				// objective icon for 0.5 s after a 0.45 s delay, then resets its transform.
				case 14:
				{
					OrderManager orderManager = OrderDetails.Find((OrderManager o) => (o.OrderNo == 23));
					if (orderManager != null)
					{
						orderManager.CompletedCount++;
						orderManager.TotalCompletedCount = orderManager.CompletedCount;
					}
					if (objectives[2])
					{
						OrderManager ordercheck = OrderDetails.Find((OrderManager o) => (o.OrderNo == 23));
						if (ordercheck != null)
						{
							Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-23").Find("img-objective");
							ordObj.DOPunchScale((Vector3.one * 1.1f), 0.5f).SetDelay(0.45f).OnComplete(delegate
							{
								resetTransforms((ordObj.gameObject));
							});
						}
					}
					GameObject lockk = null;
					int finalCount = 9999;
					// Among locks whose first 7 name characters match the candy's, this picks the
					// one with the smallest positive "hide" count. Counts 3, 1 and 0 select the
					// lock showing 1. Counts of 9999 or more are never picked.
					foreach (GameObject item in LockContainer)
					{
						if (b._Candy.name.Substring(0, 7).Equals(item.name.Substring(0, 7)))
						{
							TextMesh tm = item.transform.Find("hide").GetComponent<TextMesh>();
							if (tm != null && int.Parse(tm.text) > 0)
							{
								int tmpCnt = int.Parse(tm.text);
								if (tmpCnt < finalCount)
								{
									finalCount = tmpCnt;
									lockk = item;
								}
							}
						}
					}
					// The chosen lock is decremented only when its full name equals the candy's
					// full name.
					if (lockk != null && lockk.name.Equals(b._Candy.name))
					{
						TextMesh tm2 = lockk.transform.Find("hide").GetComponent<TextMesh>();
						if (tm2 != null)
						{
							tm2.text = (int.Parse(tm2.text) - 1).ToString();
							// A lock that reaches zero is queued once in locksReadyToBlast.
							if (int.Parse(tm2.text) <= 0 && !locksReadyToBlast.Contains(lockk))
							{
								locksReadyToBlast.Add(lockk);
							}
						}
					}
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				}
				// Tag 12 is a gift and stays on its block. When order 8 exists, the move is marked
				// successful.
				case 12:
				{
					OrderManager orderManager2 = OrderDetails.Find((OrderManager o) => (o.OrderNo == 8));
					if (orderManager2 != null)
					{
						successfullMove = true;
					}
					if (b._Candy.transform.Find("main") != null)
					{
						GameObject child4 = b._Candy.transform.Find("main").transform.gameObject;
						TextMesh tm3 = child4.GetComponent<TextMesh>();
						// Each hit lowers the number shown by the "main" TextMesh. At zero or
						// below, that child is destroyed and the gift is queued once in
						// giftsReadyToSurprise. A gift without "main" is queued right away.
						tm3.text = (int.Parse(tm3.text) - 1).ToString();
						if (int.Parse(tm3.text) <= 0)
						{
							Object.Destroy(child4);
							if (!giftsReadyToSurprise.Contains(b._Candy))
							{
								giftsReadyToSurprise.Add(b._Candy);
							}
						}
					}
					else if (!giftsReadyToSurprise.Contains(b._Candy))
					{
						giftsReadyToSurprise.Add(b._Candy);
					}
					break;
				}
				// b._Candy and candyToDestroy are the same object here, so both lines turn its
				// renderer back on before recycling.
				case 16:
					if (b._Candy != null)
					{
						b._Candy.GetComponent<Renderer>().enabled = true;
					}
					if (candyToDestroy != null)
					{
						candyToDestroy.GetComponent<Renderer>().enabled = true;
					}
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				// Tag 17 only clears and recycles.
				case 17:
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				case 18:
					case18(b, candyToDestroy);
					break;
				case 43:
					case43(b, candyToDestroy);
					break;
				// Tag 20 updates the counter, waits 0.25 s, then destroys the blocks from line
				// mode 6. Its own candy is released but not cleared.
				case 20:
					{
						UpdateCandyCounter(b, false);
						yield return new WaitForSeconds(0.25f);
						destroyedObject.Remove(b._Candy);
						List<BlockManager> toDestroyFilters5 = GetEntireLineByBlock(b, 6);
						foreach (BlockManager fromFilter5 in toDestroyFilters5)
						{
							bool fromFun = true;
							if (fromFilter5._Candy != null && fromFilter5._Candy.tag == "0")
							{
								fromFun = false;
							}
							StartCoroutine(DestroyThisCandy(fromFilter5, isMoreCandy, fromFun, false, true));
							if (!affectedColumns.Contains(fromFilter5._ColumnID))
							{
								affectedColumns.Add(fromFilter5._ColumnID);
							}
						}
						break;
					}
				// Tags 24 and 28 recolor the candy with getCandyAsPerProb before it is recycled.
				case 24:
					UpdateCandyCounter(b, false);
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						changeCandyColor(candyToDestroy, getCandyAsPerProb());
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				// Tag 27 works like the bomb, with a 3-sized square, but without score or
				// particle.
				case 27:
					{
						UpdateCandyCounter(b, false);
						yield return new WaitForSeconds(0.25f);
						// Only a run that finds WrapBlastSoundCheck true starts
						// EnableWrapBlastSound, and it sets the flag false first.
						if (WrapBlastSoundCheck)
						{
							WrapBlastSoundCheck = false;
							StartCoroutine("EnableWrapBlastSound");
						}
						destroyedObject.Remove(b._Candy);
						List<BlockManager> toDestroyFilters3 = GetSquareMatrix(b, 3, true, true);
						foreach (BlockManager fromFilter6 in toDestroyFilters3)
						{
							bool fromFun = true;
							if (fromFilter6._Candy != null && fromFilter6._Candy.tag == "0")
							{
								fromFun = false;
							}
							StartCoroutine(DestroyThisCandy(fromFilter6, isMoreCandy, fromFun, false, true));
							if (!affectedColumns.Contains(fromFilter6._ColumnID))
							{
								affectedColumns.Add(fromFilter6._ColumnID);
							}
						}
						break;
					}
				case 28:
					UpdateCandyCounter(b, false);
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						changeCandyColor(candyToDestroy, getCandyAsPerProb());
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				// Tags 29 and 30 reset the sprite scale to 1 and always set block type 46,
				// skipping the usual type step. They start CheckAllAffectedColumns immediately.
				case 29:
				case 30:
					b._Candy.GetComponent<tk2dSprite>().scale = new Vector3(1f, 1f, 1f);
					b._Candy = null;
					b._BlockType = 46;
					if (candyToDestroy != null)
					{
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					StartCoroutine(CheckAllAffectedColumns());
					break;
				// Tag 46 removes the object from TNTContainer. A counterObject child, when
				// present, is passed to destroyCounterObj before recycling.
				case 46:
				{
					TNTContainer.Remove(candyToDestroy);
					b._Candy = null;
					if (b._BlockType == 42)
					{
						b._BlockType = 44;
					}
					else if (b._BlockType == 43)
					{
						b._BlockType = 45;
					}
					else if (b._BlockType == 46)
					{
						b._BlockType = 47;
					}
					if (candyToDestroy != null)
					{
						Transform child5 = candyToDestroy.transform.Find("counterObject");
						if (child5 != null)
						{
							StartCoroutine(destroyCounterObj(child5, b));
						}
						StartCoroutine(RecycleThisCandy(candyToDestroy));
					}
					if (!affectedColumns.Contains(b._ColumnID))
					{
						affectedColumns.Add(b._ColumnID);
					}
					break;
				}
				// The helpers for tags 47, 50, 48, 55 and 49 are started but not awaited. Tags 48
				// and 55 get only the block.
				case 47:
					StartCoroutine(case47(b, candyToDestroy));
					break;
				case 50:
					StartCoroutine(case50(b, candyToDestroy, false));
					break;
				case 48:
					StartCoroutine(case48(b, false));
					break;
				case 55:
					StartCoroutine(case55(b));
					break;
				case 49:
					StartCoroutine(case49(b, candyToDestroy));
					break;
				// Tag 10 is a jawbreaker. If the candy belongs to a powerBlastBigObj group, idx is
				// that group's index; if it is in several, the last one wins.
				case 10:
				{
					int idx = -1;
					foreach (List<GameObject> itemLayers in powerBlastBigObj)
					{
						if (itemLayers.Contains(b._Candy))
						{
							idx = powerBlastBigObj.IndexOf(itemLayers);
						}
					}
					if (idx != -1)
					{
						// A group already in reducedPowerBlastBigObj is ignored, so several of its
						// cells hit while it is listed lose only one layer.
						if (!reducedPowerBlastBigObj.Contains(idx))
						{
							OrderManager orderManager3 = OrderDetails.Find((OrderManager o) => (o.OrderNo == 14));
							if (orderManager3 != null)
							{
								successfullMove = true;
							}
							reducedPowerBlastBigObj.Add(idx);
							// Element 3 of the group holds the health text and the jawbreaker
							// sprite.
							GameObject tmpChild = powerBlastBigObj[idx][3];
							TextMesh tmpTxt = tmpChild.transform.Find("health").GetComponent<TextMesh>();
							Transform oSpParent = tmpChild.transform.Find("PowerBlastObjBig").Find("PowerBlastObj");
							oSpParent.DOShakePosition(0.5f, -Vector3.right * 0.2f, 50);
							// Health 3 drops to 2 and shows obj-2, and 2 drops to 1 and shows
							// obj-3. At zero the text is not updated and the group breaks.
							int count = int.Parse(tmpTxt.text);
							count--;
							if (count > 0)
							{
								tmpTxt.text = count.ToString();
								if (!bigJawBreakerLayerDone)
								{
									bigJawBreakerLayerDone = true;
									StartCoroutine(PlayClip(GamePlaySounds.instance.bigJawBreakerLayerDown));
								}
								tk2dSprite jawbreakerSprite = oSpParent.GetComponent<tk2dSprite>();
								if (count == 2)
								{
									jawbreakerSprite.SetSprite("jawbreaker_obj-2");
									Transform layerParticle = ParticleSpawner.ParticlePool.Spawn("big_jaw_breaker-1");
									layerParticle.position = new Vector3(oSpParent.position.x, oSpParent.position.y, oSpParent.position.z - 5f);
								}
								else if (count == 1)
								{
									jawbreakerSprite.SetSprite("jawbreaker_obj-3");
									Transform lastLayerParticle = ParticleSpawner.ParticlePool.Spawn("big_jaw_breaker-2");
									lastLayerParticle.position = new Vector3(oSpParent.position.x, oSpParent.position.y, oSpParent.position.z - 5f);
								}
							}
							else
							{
								// The break clears the 2x2 area: the block holding element 3 and
								// its down, right and right-down neighbours, each of which must
								// exist.
								if (!bigJawBreakerDestroyDone)
								{
									bigJawBreakerDestroyDone = true;
									StartCoroutine(PlayClip(GamePlaySounds.instance.bigJawBreakerDestroy));
								}
								BlockManager parentBlock = GetBlockFromCandy(tmpChild);
								List<BlockManager> destBlocks = new List<BlockManager>();
								destBlocks.Add(parentBlock);
								destBlocks.Add(parentBlock._DownAdjacentBlock);
								destBlocks.Add(parentBlock._RightAdjacentBlock);
								destBlocks.Add(parentBlock._RightDownAdjacentBlock);
								Transform xyxyxy = ParticleSpawner.ParticlePool.Spawn("big_jaw_breaker-3");
								xyxyxy.position = new Vector3(oSpParent.position.x, oSpParent.position.y, oSpParent.position.z - 5f);
								foreach (BlockManager tmp in destBlocks)
								{
									GameObject candyToD = tmp._Candy;
									tmp._Candy = null;
									if (tmp._BlockType == 42)
									{
										tmp._BlockType = 44;
									}
									else if (tmp._BlockType == 43)
									{
										tmp._BlockType = 45;
									}
									else if (tmp._BlockType == 46)
									{
										tmp._BlockType = 47;
									}
									if (candyToD != null)
									{
										StartCoroutine(RecycleThisCandy(candyToD));
									}
									if (!affectedColumns.Contains(tmp._ColumnID))
									{
										affectedColumns.Add(tmp._ColumnID);
									}
								}
								AddScore(3000, true, new Vector3());
								if (orderManager3 != null)
								{
									orderManager3.CompletedCount++;
									orderManager3.TotalCompletedCount = orderManager3.CompletedCount;
									Transform objNewImg = orderManager3.OrderText.transform.parent.Find("img-objective");
									StartCoroutine(OnObjectiveCompleteParticle(objNewImg, 0.25f));
								}
								// The group list is emptied once its blocks are cleared.
								powerBlastBigObj[idx].Clear();
							}
						}
					}
					else
					{
						// A single jawbreaker scores 1200, plays its sound only while
						// jawBreakerDestroyDone is false, and leaves powerBlastObj.
						AddScore(1200, true, new Vector3());
						if (!jawBreakerDestroyDone)
						{
							jawBreakerDestroyDone = true;
							StartCoroutine(PlayClip(GamePlaySounds.instance.jawbreaker_power_breaker));
						}
						Transform powerBlastParticle = ParticleSpawner.ParticlePool.Spawn("power_break_object");
						Transform transform = powerBlastParticle;
						Vector3 position2 = b._Candy.transform.position;
						transform.position = new Vector3(position2.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 2f);
						powerBlastObj.Remove(candyToDestroy);
						// Order 14 advances once per single jawbreaker, and its text is refreshed
						// with updateTxt_New.
						OrderManager ord2 = OrderDetails.Find((OrderManager o) => (o.OrderNo == 14));
						if (ord2 != null)
						{
							ord2.CompletedCount++;
							ord2.TotalCompletedCount = ord2.CompletedCount;
							StartCoroutine(OnObjectiveCompleteParticle(ord2.OrderText.transform.parent.Find("img-objective"), 0f));
							updateTxt_New(ord2);
						}
						b._Candy = null;
						if (b._BlockType == 42)
						{
							b._BlockType = 44;
						}
						else if (b._BlockType == 43)
						{
							b._BlockType = 45;
						}
						else if (b._BlockType == 46)
						{
							b._BlockType = 47;
						}
						if (candyToDestroy != null)
						{
							StartCoroutine(RecycleThisCandy(candyToDestroy));
						}
						if (!affectedColumns.Contains(b._ColumnID))
						{
							affectedColumns.Add(b._ColumnID);
						}
					}
					break;
				}
				}
			}
		}
		// This decrement is reached when the guard fails and after every branch. An awaited helper
		// delays it.
		ProcessCnt--;
	}
}
