/*
 * Runs one pass of the board's follow-up checks after pieces settle, as a single coroutine on the
 * GamePlay partial class. It clears the shared per-pass lists and flags, then refreshes objective
 * counters and order progress and sets gameComplete once every checked objective is false. Next it
 * moves finished elements from their container lists into ready lists and handles each ready kind
 * in a fixed order. Most steps wait on animations or nested coroutines and add the columns they
 * empty to affectedColumns. At the end it either refills those columns through
 * CheckAllAffectedColumns or, when none were touched, finishes the move and schedules conveyor
 * spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour {

    /// <summary>
    /// Each stage yields before the next, so later stages see the board and lists that earlier
    /// stages left behind. finishMove is only passed on to CheckAllAffectedColumns or used in the
    /// move-ending branch at the end.
    /// </summary>
    IEnumerator CheckMatchingAutoUpdatedBlocks(bool finishMove){
		// Reset the shared per-pass state so this pass starts from empty collections, false flags
		// and zeroed counters.
		reducedPowerBlastBigObj.Clear();
		DoneTeleportForThisCol.Clear();
		// Started without yield, so badge updating runs alongside the rest of this pass and does
		// not delay it.
		StartCoroutine (MatchIndicator.instance.SetBadgeOnCandy());
		HoneyCombDelay=0;
		CandyCollectDelay=0;
		chkforbirdBlock.Clear ();
		powerGenerated=false;
		jarDestroyed=false;
		hitCount=0;
		speedCount=0.6f;
		matchedBlock.Clear();
		AllElementList.Clear();
		StoneJamAllElementList.Clear();
		downgradedBlocks.Clear();
		downgradedSticksList.Clear();
		downgradedSticks.Clear();
		GetEntireLineBlockList.Clear();
		destroyedObject.Clear();
		LeftWithRays.Clear();
		RightWithRays.Clear();
		checkedForAdding.Clear();
		preDowngradedBlocks.Clear();
		columnWithUpdate.Clear();
		shownBlackBg=false;
		splashDone=false;
		pingForMatchSound=false;
		colorblastSoundCounter=1;
		completedHoneyComb.Clear();
		doneRingggs.Clear();
		donePrincess.Clear();
		doneIceCreams.Clear();
		doneFruitPizzas.Clear();
		wallnutBreakFullDone=false;
		wallnutBreakHalfDone =false;
		coconutFull=false;
		coconutHalf=false;
		jellyLowDone=false;
		jellyHighDone=false;
		frozenBreak=false;
		shellSoundCount=0;
		juiceMachineFillDone=false;
		pinkWormAngryDone=false;
		pinkWormAngry2Done=false;
		pinkWormJumpDone=false;
		PinkWormMakeHurdleDone=false;
		pinkWormThrowDone=false;
		pinkWormLaughDone=false;
		wormEggBreakDone=false;
		jawBreakerDestroyDone=false;
		bigJawBreakerLayerDone=false;
		bigJawBreakerDestroyDone=false;
		minePieceCutDone=false;
		// The score objective clears once levelScore reaches targetScore; for example 5000 against
		// a target of 5000 clears it.
		if (objectives[0] && levelScore >= targetScore) {
			objectives [0] = false;
		}
		// When the counter reaches zero or below, the label is zeroed, hidden and given the
		// check-mark animation; otherwise it shows the remaining count.
		if (objectives[1]) {
			if (jellyCounter <= 0) {
				objectives[1]=false;
				if(jellyTxt != null){
					jellyTxt.text = "0";
					jellyTxt.enabled = false;
					StartCoroutine(rightMarkAnim(jellyTxt.transform.parent.Find("img-objective/img-status").gameObject));
				}
			} else {
				if(jellyTxt != null){
					jellyTxt.text = jellyCounter.ToString();
				}
			}
		}
        // Length guards let levels with a shorter objectives array skip the higher indexes without
        // going out of range.
        if (objectives.Length > 3 && objectives[3]){
			if(stoneCounter <= 0){
				objectives[3]=false;
				if(stoneTxt != null){
					stoneTxt.text = "0";
					stoneTxt.enabled = false;
					StartCoroutine(rightMarkAnim(stoneTxt.transform.parent.Find("img-objective/img-status").gameObject));
				}
			} else {
				if(stoneTxt != null){
					stoneTxt.text = stoneCounter.ToString();
				}
			}
		}
		if (objectives.Length > 5 && objectives[5]) {
			if (ingCounter <= 0) {
				objectives [5] = false;
				if (ingTxt != null) {
					ingTxt.text = "0";
					ingTxt.enabled = false;
					// Unlike the other objectives, this one pauses the whole pass for 1.5 s before
					// the check mark starts.
					yield return new WaitForSeconds (1.5f);
					StartCoroutine (rightMarkAnim (ingTxt.transform.parent.Find ("img-objective/img-status").gameObject));
				}
			} else {
				if (ingTxt != null) {
					ingTxt.text = ingCounter.ToString ();
				}
			}
		}
		// checkForColorGenerator is awaited only while doneCheckingColorGenerator is false; once
		// the flag is true, affectedColorGenerator is just cleared.
		if (!doneCheckingColorGenerator) {
			doneCheckingColorGenerator = true;
			yield return StartCoroutine (checkForColorGenerator ());
		} else {
			affectedColorGenerator.Clear ();
		}
		yield return StartCoroutine (checkForPrincessObjectiveCompletion ());
		if (objectives[2]) {
			List<int> orderToRemove = new List<int>();
			// Only waits when a tracked order (its OrderNo is in OrderNoToTrack) has
			// TotalCompletedCount at or past totalCount while CompletedCount still lags behind.
			if (OrderDetails.Count(o=>o.TotalCompletedCount >= o.totalCount && o.CompletedCount < o.totalCount && OrderNoToTrack.Contains(o.OrderNo)) > 0) {
				// Deadline of 2 s of real time, so the wait cannot last longer even if the
				// counters never meet.
				float currenttime = Time.realtimeSinceStartup + 2.0f;
				// Polled every frame. It stops when no order lags, checked across all orders and
				// not only tracked ones, or when the deadline passes. At that point lagging
				// counters are raised to the higher value; for example CompletedCount 3 and
				// TotalCompletedCount 5 both end at 5.
				yield return new WaitWhile (()=> {
					if(OrderDetails.Count(o=>o.TotalCompletedCount >= o.totalCount && o.CompletedCount < o.totalCount) == 0 || Time.realtimeSinceStartup > currenttime){
						var pendingToChkOrders = OrderDetails.FindAll(s=>s.TotalCompletedCount >= s.totalCount && s.CompletedCount < s.totalCount).ToList();
						foreach(var order in pendingToChkOrders){
							if(order.CompletedCount < order.TotalCompletedCount){
								order.CompletedCount = order.TotalCompletedCount;
							}else if(order.TotalCompletedCount < order.CompletedCount){
								order.TotalCompletedCount = order.CompletedCount;
							}
						}
						return false;
					}
					return true;
				});
			}
			// The list goes in empty. Each order number it holds afterwards is removed by matching
			// OrderNo, not by index.
			UpdateOrderStatus_New (orderToRemove);
			orderToRemove.Reverse ();
			foreach (int i in orderToRemove) {
				OrderDetails.Remove(OrderDetails.Find(o=>o.OrderNo == i));
			}
			// The order objective is done when no orders remain.
			if (OrderDetails.Count < 1) {
				objectives [2] = false;
			}
		}
		// gameComplete needs indexes 0 to 8 and 10 all false; indexes past the array length count
		// as false.
		if (!objectives [0] && !objectives[1] && !objectives[2] && !(objectives.Length > 3 && objectives[3]) && !(objectives.Length > 4 && objectives[4]) && !(objectives.Length > 5 && objectives[5]) && !(objectives.Length > 6 && objectives[6]) && !(objectives.Length > 7 && objectives[7]) && !(objectives.Length > 8 && objectives[8]) && !(objectives.Length > 10 && objectives[10])) {
			gameComplete = true;
		}
		// An element counts as finished once its "main" child is gone. The Contains checks stop
		// the same object from being queued twice across passes.
		if(colorBlastContainer.Count>0){
			foreach(GameObject obj in colorBlastContainer){
				if (obj.transform.Find ("main") == null && !generateColorBlast.Contains (obj)) {
					generateColorBlast.Add (obj);
				}
			}
		}
		// A shaped element is finished when the candy of its first shape block no longer has a
		// "shapedHC/main" child.
		if (shapedHCList.Count > 0) {
			foreach (shapedHCManager element in shapedHCList) {
				if(element._ShapeBlocks[0]._Candy.transform.Find("shapedHC/main") == null && !doneShapedHC.Contains(element)){
					doneShapedHC.Add(element);
				}
			}
		}
		if(colorDiamondContainer.Count>0){
			foreach(GameObject obj in colorDiamondContainer){
				// Diamonds are judged by a missing "counter" child instead of "main".
				if (obj.transform.Find ("counter") == null && !generateColorDiamond.Contains (obj)) {
					generateColorDiamond.Add (obj);
				}
			}
		}
		if(LockContainer.Count>0){
			foreach(GameObject obj in LockContainer){
				if (obj.transform.Find ("main") == null && !locksReadyToBlast.Contains (obj)) {
					locksReadyToBlast.Add (obj);
				}
			}
		}
		if(giftContainer.Count>0){
			foreach(GameObject obj in giftContainer){
				// Null entries in giftContainer are skipped here and again when gifts are
				// processed.
				if (obj != null && obj.transform.Find ("main") == null && !giftsReadyToSurprise.Contains (obj)) {
					giftsReadyToSurprise.Add (obj);
				}
			}
		}
		if (readyJuiceMachines.Count > 0) {
			List<BlockManager> emptyGlasses = new List<BlockManager> ();
			// Blocks whose candy tag is "62" are collected in board order, so the n-th ready
			// machine pairs with the n-th such block.
			foreach (List<BlockManager> list in _BlockList) {
				foreach (BlockManager block in list) {
					if (block._Candy != null && block._Candy.tag == "62") {
						emptyGlasses.Add (block);
					}
				}
			}
			List<BlockManager> doneMachines = new List<BlockManager>();
			bool found = false;
			// IndexOf gives the machine's position in the ready list. With 3 machines and 2
			// matching blocks, machines 0 and 1 fill, and machine 2 stays in readyJuiceMachines
			// for a later pass.
			foreach (BlockManager block in readyJuiceMachines) {
				int blockID = readyJuiceMachines.IndexOf (block);
				GameObject candyImage = block._Candy;
				Transform child1 = candyImage.transform.Find ("Juice_machine");
				if (emptyGlasses.Count > blockID) {
					doneMachines.Add (block);
					BlockManager glassBlock = emptyGlasses [blockID];
					Transform child = child1.Find ("status");
					child.tag = "0";
					// found makes the two sounds play once per pass, however many machines fill.
					if (!found) {
						StartCoroutine (PlayClip (GamePlaySounds.instance.juiceSplash, 0.1f));
						StartCoroutine (PlayClip (GamePlaySounds.instance.glassFill, 1.0f));
					}
					found = true;
					StartCoroutine (fillGlassesByJuiceMachine (glassBlock, child1, block));
				}
			}
			// Waits 1.1 s only when at least one machine started filling.
			if (found) {
				yield return new WaitForSeconds (1.1f);
			}
			// Machines are removed after the loop, because removing from readyJuiceMachines while
			// iterating it with foreach would throw.
			foreach (BlockManager block in doneMachines) {
				readyJuiceMachines.Remove (block);
			}
		}
		if (ingList.Count > 0) {
			foreach (GameObject child in ingList) {
				BlockManager block = GetBlockFromCandy (child);
				// An ingredient is ready when its block is in ingExit and its block type lies
				// between 42 and 51 inclusive.
				if (ingExit.Contains (block) && block._BlockType > 41 && block._BlockType < 52 && !ingReadyToGet.Contains (child)) {
					ingReadyToGet.Add (child);
				}
			}
		}
		if (ingReadyToGet.Count > 0) {
			// Iterates a copy of the ready list, and ingList loses each entry as it is collected.
			List<GameObject> ingReadyToGetTemp = new List<GameObject> (ingReadyToGet);
			foreach (GameObject child in ingReadyToGetTemp) {
				ingList.Remove (child);
				BlockManager blk = GetBlockFromCandy (child);
				if (blk != null) {
					if (objectives.Length > 5 && objectives [5]) {
						StartCoroutine (IngredientCollectAnimation (blk));
					}

					AddScore (2000, false, blk._Block.position, "-1");

					// Waits 0.65 s per ingredient, so collecting 3 takes about 1.95 s in total.
					yield return new WaitForSeconds (0.65f);
					// Columns are only marked affected for block types 42 to 51, so the end of the
					// pass refills them.
					if (blk._BlockType > 41 && blk._BlockType < 52) {
						if (!affectedBlockTemp.Contains (blk)) {
							affectedBlockTemp.Add (blk);
						}
						if (!affectedColumns.Contains (blk._ColumnID)) {
							affectedColumns.Add (blk._ColumnID);
						}
					}
				}
			}
			ingReadyToGet.Clear ();
		}
		if (locksReadyToBlast.Count > 0) {
			List<GameObject> locksReadyToBlastTemp = new List<GameObject> (locksReadyToBlast);
			foreach (GameObject child in locksReadyToBlastTemp) {
				// Each lock adds one to order 24. TotalCompletedCount is set equal to
				// CompletedCount so the order-sync wait above sees no gap.
				OrderManager oder = OrderDetails.Find (o => o.OrderNo == 24);
				if (oder != null) {
					oder.CompletedCount++;
					oder.TotalCompletedCount = oder.CompletedCount;
				}
				LockContainer.Remove (child);
				BlockManager block = GetBlockFromCandy (child);
				tk2dSprite lockSprite = child.GetComponent<tk2dSprite> ();
				// Resets the sprite to the id that matches the sprite's own name before the candy
				// is destroyed.
				lockSprite.spriteId = lockSprite.GetSpriteIdByName (lockSprite.name);
				child.tag = "0";
				// Awaited per lock, so locks are destroyed one after another.
				yield return StartCoroutine (DestroyThisCandy(block,false,false,false,true));
				if (block._BlockType > 41 && block._BlockType < 52) {
					if (!affectedBlockTemp.Contains (block)) {
						affectedBlockTemp.Add (block);
					}
					if (!affectedColumns.Contains (block._ColumnID)) {
						affectedColumns.Add (block._ColumnID);
					}
				}
			}
			locksReadyToBlast.Clear ();
		}
		if (generateColorBlast.Count > 0) {
			List<BlockManager> block = new List<BlockManager> ();
			// Fixed 0.5 s pause before any blast animation starts.
			yield return new WaitForSeconds (0.5f);
			List<GameObject> generateColorBlastTemp = new List<GameObject> (generateColorBlast);
			if (generateColorBlastTemp.Count > 0) {
				foreach (GameObject child in generateColorBlastTemp) {
					// Uses the character at index 6 of the object's name to build child, particle
					// and score keys, so the name needs at least seven characters.
					if (child.transform.Find ("Candy_" + child.name.Substring (6, 1) + "_Blast") != null) {
						child.transform.Find ("Candy_" + child.name.Substring (6, 1) + "_Blast").GetComponent<Animator> ().SetTrigger ("HoneyBlast");
						child.transform.Find ("Candy_" + child.name.Substring (6, 1) + "_Blast/honey_comb_jarTop_anim_f").GetComponent<Animator> ().SetTrigger ("Honey_Jar_Shake");
					}
				}
				// All blast triggers are set first, and then one shared 0.2 s wait lets the
				// animations play together.
				yield return new WaitForSeconds (0.2f);
			}
			foreach (GameObject child in generateColorBlastTemp) {
				colorBlastContainer.Remove (child);
				completedHoneyComb.Add (child);
				child.tag = "0";
				OrderManager oder = OrderDetails.Find (o => o.OrderNo == 22);
				if (oder != null) {
					oder.CompletedCount++;
					oder.TotalCompletedCount = oder.CompletedCount;
					StartCoroutine (OnObjectiveCompleteParticle (oder.OrderText.transform.parent.Find ("img-objective"), 0f, true,false,true));
				}
                BlockManager blk = GetBlockFromCandy(child);
				string no = child.name.Substring (6,1);
				AddScore(1000, false, blk._Block.position, no);
				string no1 = child.name.Substring(6,1);
				StartCoroutine (PlayClip (GamePlaySounds.instance.honeyCombBlastSound, 0));
				Transform exp = ParticleSpawner.ParticlePool.Spawn("honey_blast_" + no1.ToString());
				exp.position = new Vector3(child.transform.position.x, child.transform.position.y, -5);
				// Collects the square area returned by GetSquareMatrix with size 3 around each
				// blast. Those blocks are matched together after the loop.
				block.AddRange(GetSquareMatrix(blk,3,false,true));
				// The block's candy reference is cleared before the object is recycled.
				blk._Candy = null;
				if (child != null) {
					StartCoroutine (RecycleThisCandy (child));
				}
				if (!affectedColumns.Contains (blk._ColumnID)) {
					affectedColumns.Add (blk._ColumnID);
				}
			}
			// One UpdateMatchBlocks call covers the areas of every blast in this pass.
			addToMatchedBlock (block, false, 0, false);
			yield return StartCoroutine (UpdateMatchBlocks (0, true));
			generateColorBlast.Clear ();
		}
		if (doneShapedHC.Count > 0) {
			List<BlockManager> block = new List<BlockManager> ();
			yield return new WaitForSeconds (0.1f);
			List<shapedHCManager> doneShapedHCTemp = new List<shapedHCManager> (doneShapedHC);
			// Each finished shape adds one to order 25 and scores 1000. All of its blocks are
			// emptied, recycled and then matched together after the loop.
			foreach (shapedHCManager element in doneShapedHCTemp) {
				shapedHCList.Remove(element);
				OrderManager oder = OrderDetails.Find (o => o.OrderNo == 25);
				if (oder != null) {
					oder.CompletedCount++;
					oder.TotalCompletedCount = oder.CompletedCount;
					StartCoroutine (OnObjectiveCompleteParticle (oder.OrderText.transform.parent.Find ("img-objective"), 0f, true,false,true));
				}
				AddScore(1000, true, new Vector3(), "-1");
				foreach (BlockManager soundBlk in element._ShapeBlocks) {
					soundBlk._Candy.tag = "0";
					block.Add (soundBlk);
					GameObject blkCandy = soundBlk._Candy;
					soundBlk._Candy = null;
					if (blkCandy != null) {
						StartCoroutine (RecycleThisCandy (blkCandy));
					}
					if (!affectedColumns.Contains (soundBlk._ColumnID)) {
						affectedColumns.Add (soundBlk._ColumnID);
					}
				}
			}
			addToMatchedBlock (block, false, 0, false);
			yield return StartCoroutine (UpdateMatchBlocks (0, true));
			doneShapedHC.Clear ();
		}

		// Each gift is awaited in turn through AddPowerEffectToCandy, so the surprises resolve one
		// at a time.
		if (giftsReadyToSurprise.Count > 0){
			List<GameObject> generateSurprisePowerTemp = new List<GameObject> (giftsReadyToSurprise);
			foreach (GameObject child in generateSurprisePowerTemp) {
				if (child != null) {
					giftContainer.Remove (child);
					child.tag = "0";
					OrderManager oder = OrderDetails.Find (o => o.OrderNo == 8);
					if (oder != null) {
						oder.CompletedCount++;
						oder.TotalCompletedCount = oder.CompletedCount;
						StartCoroutine (OnObjectiveCompleteParticle (oder.OrderText.transform.parent.Find ("img-objective"), 0f, true,false,true));
					}
					BlockManager blk = GetBlockFromCandy(child);
					string no = child.name.Substring (6,1);
					{
						if (child.transform.Find ("hide") != null)
							Destroy (child.transform.Find ("hide").gameObject);
						AddOldScore (2500);
					}
					Destroy (child.transform.Find ("Candy_" + no + "_Selected").gameObject);
					// Stops running tweens on the gift and restores its scale before the power
					// effect.
					child.transform.DOKill (false);
					child.transform.localScale = Vector3.one;
					StartCoroutine(BlackBgAnimForSurprise());

					// A power value of 1 to 4 read from the "power" text is used as is. A missing
					// or out-of-range value falls through to the random choice below.
					int powerType = -1;
					if(child.transform.Find("power")!=null){
						powerType = int.Parse(child.transform.Find("power").GetComponent<TextMesh>().text);
					}
					if(powerType<1 || powerType>4){
						int idx = -1;
						if(GiftSurprisePowersProb.Count>0){
							// Random.Range with int arguments gives an int from 0 to 99.
							float rand = UnityEngine.Random.Range(0,100);
							// Picks the first index whose running sum of probabilities is above
							// rand. With weights 50, 30, 20 and rand 65, the sums are 50 and then
							// 80, so index 1 is chosen.
							for(int i=0;i<GiftSurprisePowersProb.Count;i++){
								float sum = 0;
								for(int j=i;j>=0;j--){
									sum += GiftSurprisePowersProb[j];
								}
								if(rand<sum){
									idx = i;
									break;
								}
							}
						}
						// If the weights never pass rand, a uniform pick from
						// GiftSurprisePowersList is used. If that list is empty, a value from 1 to
						// 4 is used.
						if(idx!=-1){
							powerType = GiftSurprisePowersList[idx];
						}else if(GiftSurprisePowersList.Count>0){
							powerType = GiftSurprisePowersList[UnityEngine.Random.Range(0,GiftSurprisePowersList.Count)];
						}else {
							powerType = UnityEngine.Random.Range(1,5);
						}
					}

					if(child.transform.Find("extraMove(Clone)")!=null){
						Destroy(child.transform.Find("extraMove(Clone)").gameObject);
					}

					// Adds an empty child named "fromGiftTear" to the gift candy before the power
					// effect is applied to it.
					GameObject fromGiftTear = new GameObject();
					fromGiftTear.name = "fromGiftTear";
					fromGiftTear.transform.SetParent(child.transform);
					StartCoroutine (PlayClip (GamePlaySounds.instance.Gift_box_break,0));

					yield return StartCoroutine (AddPowerEffectToCandy (blk, powerType, false, false, true));
				}
			}
			giftsReadyToSurprise.Clear ();
		}
		bool thrownBubbleFish = false;
		if (readyBubbleFish.Count > 0)
		{
			// Candidate target blocks are shuffled once per fish. Each chosen block is removed so
			// no two fish target the same block.
			List<BlockManager> normalBlocks = GetNormalCandyBlock(1);
			foreach (BlockManager readyBubble in readyBubbleFish)
			{
				if (!fishThrowingDone) {
					ShuffleGenericList (normalBlocks);
					BlockManager jellyBlock = null;
					if (normalBlocks.Count > 0) {
						// onBoardJelly counts throws. Once it reaches jellyCounter,
						// fishThrowingDone stops further throws; for example, with jellyCounter 3
						// and onBoardJelly 1, two more fish throw.
						onBoardJelly++;
						jellyBlock = normalBlocks [0];
						normalBlocks.RemoveAt (0);
						StartCoroutine (bubbleFishThrow (readyBubble, jellyBlock));
						if (onBoardJelly >= jellyCounter) {
							fishThrowingDone = true;
						}
						thrownBubbleFish = true;
					}
				}
			}
			if (thrownBubbleFish) {
				StartCoroutine (PlayClip (GamePlaySounds.instance.bubbleGenerate, 0));
				StartCoroutine (PlayClip (GamePlaySounds.instance.bubbling, 0));
				StartCoroutine (PlayClip (GamePlaySounds.instance.bubbleHurdle, 0.7f));
				StartCoroutine (PlayClip (GamePlaySounds.instance.bubbling, 0.7f));
			}
			// Not awaited; it receives whether any fish was thrown in this pass.
			StartCoroutine (bubbleFishThrowAfter (thrownBubbleFish));
		}
		if(readyMines.Count>0){
			// Duplicates are removed, the list is copied and readyMines is emptied. Mines queued
			// while this loop yields therefore wait for a later pass.
			readyMines = readyMines.Distinct().ToList();
			List<BlockManager> finalReadyList = new List<BlockManager>(readyMines);
			readyMines.Clear();
			foreach(BlockManager block in finalReadyList){
				bool isDistinct = true;
				foreach(BlockManager doneblock in doneMines){
					// A mine next to any mine already in doneMines is skipped for this pass.
					if(doneblock._AdjacentBlocks.Contains(block)){
						isDistinct = false;
						break;
					}
				}
				if(isDistinct){
					List<BlockManager> connectedMines = new List<BlockManager>();
					if(!connectedMines.Contains(block)){
						connectedMines.Add(block);
					}
					// The starting mine is removed from the connected result and put first. The
					// group is then sorted by distance from it, so blasts run outward.
					List<BlockManager> connected = getConnectedMines(block);
					connected.Remove(block);
					connectedMines.AddRange(connected);
					if(connectedMines.Count>0){
						connectedMines = connectedMines.Distinct().ToList();
						connectedMines = connectedMines.OrderBy(x=>Vector2.Distance(block._Block.position,x._Block.position)).ToList();
						// 200 points per mine in the group; for example, 4 mines give 800.
						AddScore(200*connectedMines.Count, true, new Vector3(), "-1");
						foreach(BlockManager mineBlock2 in connectedMines){
							// doneMines makes sure each mine blasts once, and a mine with no candy
							// is skipped.
							if(!doneMines.Contains(mineBlock2) && mineBlock2._Candy != null){
								doneMines.Add(mineBlock2);
								List<BlockManager> blocklist = new List<BlockManager>();
								Transform mineHit1 = ParticleSpawner.ParticlePool.Spawn("surprise_piece-5");
								Transform end = mineHit1;
								end.position = new Vector3(mineBlock2._Block.position.x, mineBlock2._Block.position.y, mineBlock2._Block.position.z - 4);

                                StartCoroutine (PlayClip(GamePlaySounds.instance.minesBlast, 0));
								foreach(BlockManager adjBlock in mineBlock2._AdjacentBlocks){
									// Neighbours are queued for matching only when they are not in
									// this group or the ready list.
									if(!connectedMines.Contains(adjBlock) && !finalReadyList.Contains(adjBlock)){
										AddToListIfValid(adjBlock,blocklist,0);
									}
								}
								GameObject mineCandy = mineBlock2._Candy;
								// Cuts the candy name at its first comma before the candy is
								// recycled.
								mineBlock2._Candy.name = mineBlock2._Candy.name.Remove(mineBlock2._Candy.name.IndexOf(','));
								mineBlock2._Candy = null;
								// Block type changes 42 to 44, 43 to 45 and 46 to 47; other types
								// stay the same.
								if(mineBlock2._BlockType == 42){
									mineBlock2._BlockType = 44;
								}else if(mineBlock2._BlockType == 43){
									mineBlock2._BlockType = 45;
								}else if(mineBlock2._BlockType == 46){
									mineBlock2._BlockType = 47;
								}
								if(mineCandy!=null){
									StartCoroutine(RecycleThisCandy(mineCandy));
								}
								if(!affectedColumns.Contains(mineBlock2._ColumnID)){
									affectedColumns.Add(mineBlock2._ColumnID);
								}
								OrderManager oder = OrderDetails.Find (o => o.OrderNo == 23);
								if (oder != null) {
									oder.CompletedCount++;
									oder.TotalCompletedCount = oder.CompletedCount;
                                    Transform comepleteorder = oder.OrderText.transform.parent.Find("img-objective");
                                    StartCoroutine(OnObjectiveCompleteParticle(comepleteorder, 0.25f, true, false, true));
								}
								addToMatchedBlock(blocklist,false,0,false);
								// Awaited per mine, so each mine's neighbours are matched before
								// the next mine blasts.
								yield return StartCoroutine(UpdateMatchBlocks(0,true));
							}
						}
						connectedMines.Clear();
					}
				}
			}
			finalReadyList.Clear();
		}
		bool thrownTinFromMachine = false;
		if (readyTinMachine.Count > 0)
		{
			List<BlockManager> normalBlocks = GetNormalCandyBlock(0);
			foreach (BlockManager readyBubble in readyTinMachine)
			{
				// Each machine scores 200 and takes up to two shuffled blocks. Those blocks are
				// removed so no other machine reuses them.
				ShuffleGenericList (normalBlocks);
				int score = 200;
				bool useMultiply = true;
				Vector3 pos = new Vector3 ();
				AddScore (score, useMultiply, pos);
				List<BlockManager> candyChageTo = new List<BlockManager> ();
				for (int i = 0; i < 2; i++) {
					if (normalBlocks.Count > 0) {
						candyChageTo.Add (normalBlocks [0]);
						normalBlocks.RemoveAt (0);
					}
				}
				thrownTinFromMachine = true;
				StartCoroutine (tinMachineThrow (readyBubble, candyChageTo));
			}
			yield return StartCoroutine (tinMachineThrowAfter (thrownTinFromMachine));
		}
		// When a fish was thrown but no tin-machine step was awaited, this 0.8 s wait is the only
		// pause after the throw.
		if (thrownBubbleFish && !thrownTinFromMachine) {
			yield return new WaitForSeconds (0.8f);
		}

		if (readyForHoneyBee.Count>0){
			// beeIndex advances for every bee entry, even one that finds no target. This keeps it
			// aligned with the parallel lists cleared below.
			int beeIndex = 0;
			List<BlockManager> normalBlocks = GetNormalCandyBlock(0);
			bool found = false;
			foreach(BlockManager block in readyForHoneyBee){
				GameObject child = block._Candy;
				ShuffleGenericList(normalBlocks);
				if(normalBlocks.Count>0){
					found = true;
		            // The _OnHoneyCombCount, _HoneyCombColumns, _HcandyNo and _TotalHCCount lists
		            // are parallel to readyForHoneyBee and indexed by beeIndex. Each entry is
		            // '/'-separated, with one value per honeycomb the bee places.
		            List<string> OnHCount = _OnHoneyCombCount[beeIndex].Split('/').ToList();
					List<string> HcColumn = _HoneyCombColumns[beeIndex].Split('/').ToList();
					StartCoroutine (PlayClip (GamePlaySounds.instance.bee_jar_break, 0));
                   
		            Transform exp = ParticleSpawner.ParticlePool.Spawn("jar_break_" + _HcandyNo[beeIndex]);
					exp.position = new Vector3(block._Block.transform.position.x, block._Block.transform.position.y, block._Block.transform.position.z - 5.5f);
		            GameObject bee = (GameObject)Instantiate(Resources.Load("GamePlay/bee_"+_HcandyNo[beeIndex]+""));
		            bee.tag = _HcandyNo[beeIndex] + "";
					bee.transform.SetParent(transform);
					bee.transform.position = new Vector3(block._Block.transform.position.x, block._Block.transform.position.y, block._Block.transform.position.z-1.5f);
		            StartCoroutine(PlayClip(GamePlaySounds.instance.bee_free, 0.1f));
		            StartCoroutine(PlayClip(GamePlaySounds.instance.Bee_trail, 0.7f));
					for (int i = 0; i < _TotalHCCount[beeIndex]; i++){
						string onH = string.Empty;
						if(OnHCount.Count>i){
							// A missing, empty or "0" count becomes "5".
							onH = (OnHCount[i]==null||OnHCount[i]=="") ? "5" : (OnHCount[i]=="0" ? "5" : OnHCount[i]);
						}else{
							onH = "5";
						}
						int hcClm = -1;
						if(HcColumn.Count>i){
							// A missing, empty or unparsable column gives -1, which means no
							// column preference.
							hcClm = (HcColumn[i]==null || HcColumn[i]=="") ? -1 : (HcColumn[i]+"").TryParseInt(-1);
						}else{
							hcClm = -1;
						}
		            	BlockManager hcBlk = null;
						// With a column, a random free block in that column is used. Otherwise it
						// falls back to normalBlocks[i], position i of the shrinking list, or to
						// null when fewer than i+1 blocks remain.
						if(hcClm>=0){
							var list = normalBlocks.FindAll(o=>o._ColumnID == hcClm);
							if(list.Count>0){
								ShuffleGenericList(list);
								hcBlk = list[0];
								normalBlocks.Remove(list[0]);
							}else{
								if(normalBlocks.Count > i){
									hcBlk = normalBlocks[i];
									normalBlocks.Remove(hcBlk);
								}
							}
						}else{
							if(normalBlocks.Count > i){
								hcBlk = normalBlocks[i];
								normalBlocks.Remove(hcBlk);
							}
						}
					
						StartCoroutine (BeeAnim (bee, hcBlk, beeIndex, onH));
						// Runs once per honeycomb. child is set to null after recycling, so the
						// candy is recycled only once, and the type mapping only matches on the
						// first pass.
						block._Candy = null;
						if(block._BlockType == 42){
							block._BlockType = 44;
						}else if(block._BlockType == 43){
							block._BlockType = 45;
						}else if(block._BlockType == 46){
							block._BlockType = 47;
						}
						if(child!=null){
							StartCoroutine(RecycleThisCandy(child));
							child = null;
						}
						if(!affectedColumns.Contains(block._ColumnID)){
							affectedColumns.Add(block._ColumnID);
						}
					}
				}
				beeIndex++;
			}
			// After a 1.5 s wait for bees to fly, the badge refresh is started again.
			if(found){
				yield return new WaitForSeconds(1.5f);
                StartCoroutine (MatchIndicator.instance.SetBadgeOnCandy());
            }
			readyForHoneyBee.Clear();
			_HcandyNo.Clear();
		    _TotalHCCount.Clear();
		    _OnHoneyCombCount.Clear();
		    _HoneyCombColumns.Clear();
		}
		if(affectedColumns.Count > 0){
			// With any emptied column, refilling takes over and receives finishMove. Otherwise the
			// move-ending logic below runs.
			yield return StartCoroutine(CheckAllAffectedColumns (finishMove));
		}else{
			// finishMoveCalled keeps the move-ending work to one time even if several passes reach
			// here.
			if (finishMove && !finishMoveCalled) {
				finishMoveCalled = true;
				if (boardGenerateMove) {
					boardGenerateMove = false;
					if (topCounts.Count > 0) {
						bool isConveyerDone = true;
						// The conveyor is done when every entry of topCounts is zero.
						for (int i = 0; i < topCounts.Count; i++) {
							if (topCounts [i] != 0) {
								isConveyerDone = false;
								break;
							}
						}
						if (isConveyerDone && fromTopIdToFall.Count == 0) {
							topNo.Clear ();
							topCounts.Clear ();
							topInterval.Clear ();
						} else {
							// For example, with totalMoves 30 and moveCount 25, the counter is 6.
							newCandyCounter = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount + 1;
							for (int i = 0; i < topCounts.Count; i++) {
								List<int> topInterval1 = new List<int> ();
								bool isMultiple = false;
								// Values longer than two characters are treated as a '/'-separated
								// list, so "3/5/7" gives 3, 5, 7. A value such as "4" or "10" is
								// parsed as a single interval.
								if (topInterval [i].ToString ().Length > 2) {
									topInterval1 = topInterval [i].Split ('/').Select (int.Parse).ToArray ().ToList ();
									isMultiple = true;
								} else {
									topInterval1.Add (int.Parse (topInterval [i]));
								}
								// A top is queued when the counter is a multiple of its first
								// interval and it is not already queued. For example, a counter of
								// 6 with interval 3 queues it.
								if (newCandyCounter % topInterval1 [0] == 0 && !fromTopIdToFall.Contains(i)) {
									if (isMultiple) {
										// Drops the first interval and its slash, so "3/5/7"
										// becomes "5/7" for the next check.
										topInterval [i] = topInterval [i].Remove (0, topInterval1[0].ToString().Length+1);
									}
									fromTopIdToFall.Add(i);
								}
							}
						}
					}
					StartCoroutine(afterMove(false, true));
				} else {
					StartCoroutine(afterMove(true, true));
				}
			}
			// affectedBlock is only cleared on this branch, when no column was affected.
			affectedBlock.Clear ();
		}
	}
}
