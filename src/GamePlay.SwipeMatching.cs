/*
 * Resolves a swap of two blocks as a coroutine. It reads the numeric tags of the first two candies
 * and runs a combination effect when the pair are powers; otherwise it handles the list as a
 * normal match. Each combination branch resets the consumed candies' tags to "0", spawns pooled
 * particles and sounds, and gathers the hit blocks through board queries. It then sorts those
 * blocks by descending row for SetCandyAnimationPosition, queues them with addToMatchedBlock and
 * waits on UpdateMatchBlocks. The normal path may turn the tapped block into a new power, either
 * from the match length or by a weighted random pick. The move ends only in the last step, which
 * either walks the affected columns or starts afterMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using DigitalRuby.ThunderAndLightning;
using Firebase.Analytics;
using TMPro;

public partial class GamePlay : MonoBehaviour {

	/// <summary>
	/// UpdatedBlocks must hold at least two blocks whose candies have integer tags, since indexes 0
	/// and 1 are read and parsed unconditionally; the list is also reversed and reordered in place.
	/// </summary>
	public IEnumerator CheckMatchingForSwipedBlocks(List<BlockManager> UpdatedBlocks)
	{
		// The combination flags are cleared on every call, so they describe only the current swap.
		// Each branch that runs sets its own flag again.
		isSSCombination = false;
		isOtherCombination = false;
		isDoneAfterMoveCalled = true;
		
		if (helpLevel) {
			CheckForNextHelp ();
		}

		// List.Reverse changes the caller's list in place and swaps which block is [0] and which
		// is [1]. Most branches centre their effects on UpdatedBlocks[1], so this changes where
		// those effects land.
		if(PowerBlockCount!=0)
			UpdatedBlocks.Reverse();
		
		// Stays true only when no combination branch runs. In that case the match falls through to
		// the normal-match check further down.
		bool doCheckForNormalCase = true;
		splashDone = false;
		// int.Parse throws a FormatException on a tag that is not a number. That is why consumed
		// candies are later retagged "0" rather than emptied.
		int FirstBlockTag = int.Parse (UpdatedBlocks [0]._Candy.tag);
		int SecondBlockTag = int.Parse (UpdatedBlocks [1]._Candy.tag);

		if (FirstBlockTag == 1 || FirstBlockTag == 2) 
		{
			if (SecondBlockTag == 1 || SecondBlockTag == 2) 
			{
				AddScore (1250, false, UpdatedBlocks[1]._Block.position, "-1");
				doCheckForNormalCase = false;	

				// Retagging to "0" marks both candies as used up. FirstBlockTag and SecondBlockTag
				// keep the old values, so the branch chain below still sees the original tags.
				UpdatedBlocks [0]._Candy.tag = "0";
				UpdatedBlocks [1]._Candy.tag = "0";
				isSSCombination = true;
				GamePlayUI.instance.PowerCombinationsWithoutRainbow++;
				var soda_idle1 = UpdatedBlocks [0]._Candy.transform.Find("Rocket-Power").GetChild (0);
				var soda_idle2 = UpdatedBlocks [1]._Candy.transform.Find("Rocket-Power").GetChild (0);
				float z_rotation1 = soda_idle1.transform.localEulerAngles.z;
				float z_rotation2 = soda_idle2.transform.localEulerAngles.z;

				// When both children share the same z rotation, the first is turned 90 degrees so
				// the two point in different directions. For example, 0 and 0 become 90 and 0.
				if (z_rotation1 == z_rotation2) 	// if both have same position
				{
					soda_idle1.transform.localEulerAngles = new Vector3 (0, 0, soda_idle1.transform.localEulerAngles.z + 90);
				}

				soda_idle1.GetComponent<Animator>().SetTrigger("onRocketVibrate");
				soda_idle2.GetComponent<Animator>().SetTrigger("onRocketVibrate");
				for (int a = 0; a < soda_idle1.childCount; a++)
					soda_idle1.transform.GetChild (a).GetComponent<Animator>().SetTrigger("OnRocketFire");
				for (int a = 0; a < soda_idle2.childCount; a++)
					soda_idle2.transform.GetChild (a).GetComponent<Animator>().SetTrigger("OnRocketFire");
				
				// Gives the vibrate and fire animations time to play before the blocks are
				// collected and cleared.
				yield return new WaitForSeconds (0.35f);
				
				List<BlockManager> BlockList = new List<BlockManager>();
				BlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks[1], 3, FirstBlockTag, SecondBlockTag));
				// Sorting by descending _RowID before SetCandyAnimationPosition is repeated in
				// every branch below, so the animation positions are set over blocks in that row
				// order.
				BlockList = BlockList.OrderByDescending (o => o._RowID).ToList ();	// Order by Descending
				SetCandyAnimationPosition (BlockList);
				addToMatchedBlock (BlockList, false, 2);

				StartCoroutine(PlayClip(GamePlaySounds.instance.RocketFirePower,0));
				
				// Waiting on UpdateMatchBlocks keeps the coroutine from moving on to the column
				// check at the end until the cleared blocks have been processed.
				yield return StartCoroutine (UpdateMatchBlocks (0, false));
			}
		} 
		// This test starts a separate if/else chain rather than continuing the first one. After a
		// tag 1/2 pair it simply finds no match, because the locals still hold 1 or 2.
		if (FirstBlockTag == 3 && SecondBlockTag == 3) 
		{
			AddScore (2250, false, UpdatedBlocks[1]._Block.position, "-1");
			isOtherCombination = true;
			doCheckForNormalCase = false;
			List<BlockManager> block = new List<BlockManager>();
			GamePlayUI.instance.PowerCombinationsWithoutRainbow++;

			
			// Only the first candy is retagged and added by hand. The second is the centre passed
			// to GetSquareMatrix, which returns the surrounding blocks.
			UpdatedBlocks [0]._Candy.tag = "0";
			block.Add (UpdatedBlocks [0]);	

			StartCoroutine(PlayClip(GamePlaySounds.instance.ComboBombBombPower,0));
			Transform particleObj = ParticleSpawner.ParticlePool.Spawn ("combo_bomb+bomb");
			particleObj.localPosition = new Vector3 (0, 0, -2);
			particleObj.position = new Vector3 (UpdatedBlocks[1]._Candy.transform.position.x, UpdatedBlocks[1]._Candy.transform.position.y, particleObj.position.z);
			particleObj.gameObject.SetActive (true);

			yield return new WaitForSeconds (0.9f);
			
			var sodaBlast = ParticleSpawner.ParticlePool.Spawn ("bomb_blast-big");
			// Unlike the other spawns, this position scales x and y by aspectDiff.
			sodaBlast.position = new Vector3 (UpdatedBlocks[1]._Block.transform.position.x*aspectDiff, UpdatedBlocks[1]._Block.transform.position.y*aspectDiff, -5);
			block.AddRange (GetSquareMatrix (UpdatedBlocks[1], 7, true));
			block = block.OrderByDescending (o => o._RowID).ToList ();	// Order by Descending
			SetCandyAnimationPosition (block);
			addToMatchedBlock (block, false, 2);	
			yield return StartCoroutine (UpdateMatchBlocks (0, false));	 
		} 
		else if (FirstBlockTag == 4 && SecondBlockTag == 4) 
		{
			AddScore (5000, false, UpdatedBlocks[1]._Block.position, "-1");
			isOtherCombination = true;
			doCheckForNormalCase = false;
			
			GamePlayUI.instance.TwoRainbowCombined++;
			foreach (var item in UpdatedBlocks) 
			{
				item._Candy.tag = "0";
				// The name is cut at its first comma. This requires the name to contain one,
				// because IndexOf returns -1 otherwise and Remove(-1) throws.
				item._Candy.name = item._Candy.name.Remove (item._Candy.name.IndexOf (','));

				//change z value for candies below particle of rainbow
				item._Candy.transform.localPosition = new Vector3 (item._Candy.transform.localPosition.x, item._Candy.transform.localPosition.y, item._Candy.transform.localPosition.z - 0.1f);
			}

			Transform rainbow_single = ParticleSpawner.ParticlePool.Spawn ("rainbow+rainbow");
			rainbow_single.position = new Vector3 (UpdatedBlocks[1]._Block.transform.position.x, UpdatedBlocks[1]._Block.transform.position.y, -2f);
			rainbow_single.gameObject.SetActive (true);

			// Both swapped blocks are downgraded and destroyed at once, without going through
			// addToMatchedBlock.
			DowngradeBlockEnergy (UpdatedBlocks [0], false, false, false, null, null, false);
			DowngradeBlockEnergy (UpdatedBlocks [1], false, false, false, null, null, false);

			StartCoroutine (DestroyThisCandy (UpdatedBlocks [0],false,false,false,true));
			StartCoroutine (DestroyThisCandy (UpdatedBlocks [1],false,false,false,true));

			Vector3 boardCenterPoint = Vector3.zero;
			// x is halfway between the first and last column of row 0, and y is halfway between
			// row 0 and the last row. For example, columns at x = -3 and x = 3 give x = 0.
			boardCenterPoint = new Vector3 (_BlockList [0] [0]._Block.position.x+ (_BlockList [0] [TotalColumnCount - 1]._Block.position.x - _BlockList [0] [0]._Block.position.x) / 2,
				 _BlockList [TotalRowCount - 1] [0]._Block.position.y + (_BlockList [0] [0]._Block.position.y - _BlockList [TotalRowCount - 1] [0]._Block.position.y) / 2,-5);			
			// The particle travels to the board centre over 0.5 s, and the start sound plays only
			// when that tween completes.
			rainbow_single.DOMove (boardCenterPoint, 0.5f).OnComplete (() => 
				{
					StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_2_start,0));
				});
			StartCoroutine (RainbowBlastParticl (UpdatedBlocks [1],true));

			List<BlockManager> PowersList = new List<BlockManager> ();
			// Collects every other block on the board whose type is 42 to 51 and whose candy is
			// tagged 4. Each one is downgraded and destroyed immediately.
			foreach (var item in instance.totalUsebleBlockList) 
			{
				if (item._BlockType > 41 && item._BlockType < 52 && item._Candy != null && int.Parse(item._Candy.tag)==4) 
				{
					PowersList.Add (item);
				}
			}
			if (PowersList.Count > 0) 
			{
				foreach (var item in PowersList) 
				{
					DowngradeBlockEnergy (item, false, true, true, null, null, false);
					StartCoroutine (DestroyThisCandy (item, false, false, false, false));
				}
			}
			yield return new WaitForSeconds (1f);	// if this delay is change, before change Line delay from ColumnWave and RowWave

			// The first index is TotalRowCount/2 and the second TotalColumnCount/2, as other
			// lookups index rows first; this picks the centre cell of the board.
			BlockManager PositionBlock = _BlockList [TotalRowCount / 2] [TotalColumnCount / 2];
			// The seven wave pairs start 0.1 s apart. The second argument steps from 1 to 7 and
			// the third from 0 to 0.3 in steps of 0.05.
			float delay = 0.1f;
			DowngradeBlockEnergy (PositionBlock, false, false, false, null, null, false);
			if (PositionBlock._Candy != null && PositionBlock._Candy.tag != "16" && PositionBlock._Candy.tag != "62") 
			{
				StartCoroutine(DestroyThisCandy (PositionBlock,false,false,false,true));
			}
			StartCoroutine(columnWaveEffect(PositionBlock,1, 0, true));
			StartCoroutine(rowWaveEffect(PositionBlock,1, 0, true));
			yield return new WaitForSeconds(delay);
			StartCoroutine(columnWaveEffect(PositionBlock,2, 0.05f, true));
			StartCoroutine(rowWaveEffect(PositionBlock,2, 0.05f, true));
			yield return new WaitForSeconds(delay);
			StartCoroutine(columnWaveEffect(PositionBlock,3, 0.1f, true));
			StartCoroutine(rowWaveEffect(PositionBlock,3, 0.1f, true));
			yield return new WaitForSeconds(delay);
			StartCoroutine(columnWaveEffect(PositionBlock,4, 0.15f, true));
			StartCoroutine(rowWaveEffect(PositionBlock,4, 0.15f, true));
			yield return new WaitForSeconds(delay);
			StartCoroutine(columnWaveEffect(PositionBlock,5, 0.2f, true));
			StartCoroutine(rowWaveEffect(PositionBlock,5, 0.2f, true));
			yield return new WaitForSeconds(delay);
			StartCoroutine(columnWaveEffect(PositionBlock,6, 0.25f, true));
			StartCoroutine(rowWaveEffect(PositionBlock,6, 0.25f, true));
			// The board-wide particle starts with the sixth pair, one step before the last waves
			// are started.
			StartCoroutine(ParticleForDoubleRainbow(boardCenterPoint));
			yield return new WaitForSeconds(delay);
			StartCoroutine(columnWaveEffect(PositionBlock,7, 0.3f, true));
			StartCoroutine(rowWaveEffect(PositionBlock, 7, 0.3f, true));

			// totalBlockList is assigned by reference, but OrderByDescending(...).ToList() builds
			// a new list, so the sort does not reorder the shared list.
			List<BlockManager> blks = totalBlockList;
			blks = blks.OrderByDescending (o => o._RowID).ToList ();	// Order by Descending
			SetCandyAnimationPosition (blks);
			// The 1.1 s wait lets the last waves, started without a wait, run before the board is
			// updated.
			yield return new WaitForSeconds (1.1f);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		} 
		else if (FirstBlockTag == 3 && SecondBlockTag == 4 || FirstBlockTag == 4 && SecondBlockTag == 3) 
		{
			isRainbowAndOtherPower = true;
			isOtherCombination = true;
			GamePlayUI.instance.PowerCombinationsWithRainbow++;
			doCheckForNormalCase = false;
			// Picks whichever of the pair carries tag 4 as Rainbow and the other block as wrap.
			// The pair's order in the list does not matter.
			BlockManager Rainbow = UpdatedBlocks[(FirstBlockTag == 4)?0:1];
			BlockManager wrap = UpdatedBlocks[(FirstBlockTag == 4)?1:0];
			Rainbow._Candy.tag = "0";
			wrap._Candy.tag = "0";
			// Both swapped blocks are recorded in affectedBlock before any candies are collected.
			affectedBlock.Add (wrap);
			affectedBlock.Add (Rainbow);
			string candyName = wrap._Candy.name;
			// Takes the single character at index 6 of the name, which is the character right
			// after the six-letter "Candy_" prefix rebuilt below. For example, "Candy_3..." gives
			// "3".
			string rainbowNo = Rainbow._Candy.name.Substring (6, 1);
			List<BlockManager> BlocksToDestroy = new List<BlockManager> ();
			// Scans only rows Departure up to, but not including, Boarding across every column,
			// skipping the Rainbow block itself.
			for (int i = Departure; i < Boarding; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (!_BlockList [i] [j].Equals (Rainbow))
						if (AddToListIfValidAndMatch (_BlockList [i] [j], "Candy_" + rainbowNo, 0) && _BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
							powerGenerated = false;
							BlocksToDestroy.Add (_BlockList [i] [j]);
						}
				}
			}
			AddScore (3000, false, Rainbow._Block.position, "-1");
			Transform rainbow_single = ParticleSpawner.ParticlePool.Spawn ("rainbow_single");
			// Substring(0, 7) keeps the "Candy_N" prefix, which picks the sprite with the same
			// number for the spawned particle.
			rainbow_single.Find ("Candy_1_Fish_Wrapper").GetComponent<tk2dSprite> ().SetSprite (Rainbow._Candy.name.Substring (0, 7) + "_Fish_Wrapper");
			rainbow_single.position = new Vector3 (Rainbow._Block.transform.position.x, Rainbow._Block.transform.position.y, -5f);
			rainbow_single.gameObject.SetActive (true);

			StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_start,0));

			yield return new WaitForSeconds (0.3f);
			
			Transform LightningSpline = ParticleSpawner.ParticlePool.Spawn ("LightningBoltSplinePrefab");
			LightningSplineScriptForRainbow rainbowSpline=null;

			if (LightningSpline != null) {
				rainbowSpline = LightningSpline.GetComponent<LightningSplineScriptForRainbow> ();
				rainbowSpline.LightningPath.List.Clear ();
				// The spline starts at the midpoint between the two swapped candies, set to the
				// same z of -2 as the targets below.
				Vector3 tmp = Vector3.Lerp (wrap._Candy.transform.position, Rainbow._Candy.transform.position, 0.5f);
				tmp.z = -2.0f;		// lighting should acoder with swipeblock and rainbow
				rainbowSpline.LightningPath.List.Add (tmp);
			}
			StartCoroutine (RainbowBlastParticl (Rainbow,false));
				
			StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_spark,0));
			if (LightningSpline != null)
				LightningSpline.gameObject.SetActive (true);


			for(int i = 0;i<BlocksToDestroy.Count;i++)
			{
				if (BlocksToDestroy [i]._Candy != null) 
				{
					// Each point added to the spline lies 10% of the way from the starting point
					// to the target block. For example, a start at (0,0) and a target at (5,0) add
					// (0.5,0).
					Vector3 currentPos = Vector3.Lerp(rainbowSpline.LightningPath.List[0], BlocksToDestroy[i]._Block.transform.position, 0.1f);
					rainbowSpline.LightningPath.List.Add(currentPos);
					Vector3 pos = BlocksToDestroy[i]._Block.transform.position;
					pos.z = -2;		// lighting should acoder with swipeblock
					RainbowAnimationForBomb(i+1,BlocksToDestroy[i],pos,rainbowSpline,1/BlocksToDestroy.Count, rainbowNo);
					// The per-block wait spreads the whole sequence over about 0.8 s. For example,
					// 8 targets wait 0.1 s each.
					yield return new WaitForSeconds(0.8f/BlocksToDestroy.Count);
					// The candy counter for each target is updated after its wait, one block at a
					// time.
					UpdateCandyCounter (BlocksToDestroy [i], true);
				}
			}
			
			// The swapped pair is cleared first with the same-number blocks still on the board.
			// After 0.75 s those blocks are queued as a second batch with the other mode value.
			addToMatchedBlock (UpdatedBlocks, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks(0, true));
			yield return new WaitForSeconds (0.75f);
			this.ShuffleGenericList (BlocksToDestroy);
			addToMatchedBlock (BlocksToDestroy, false, 0);
			foreach (var item in BlocksToDestroy) {
				// Blocks removed here from preDowngradedBlocks are no longer in that list when the
				// second UpdateMatchBlocks pass runs.
				if(preDowngradedBlocks.Contains(item))
				{
					preDowngradedBlocks.Remove (item);
				}
			}
			yield return StartCoroutine (UpdateMatchBlocks(2, true));
			// The flag is cleared only after both UpdateMatchBlocks passes have finished.
			isRainbowAndOtherPower = false;
		} 
		else if((FirstBlockTag == 3 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 3))
		{			
			GamePlayUI.instance.PowerCombinationsWithoutRainbow++;
			isOtherCombination = true;
			AddScore (2000, false, UpdatedBlocks[1]._Block.position, "-1");
			doCheckForNormalCase = false;
			UpdatedBlocks [0]._Candy.tag = "0";
			UpdatedBlocks [1]._Candy.tag = "0";
			List<BlockManager> BlockList = new List<BlockManager>();

			// The candy from UpdatedBlocks[1] is taken out of bombContainer so that this combo
			// does not trigger it again through that container.
			GameObject bomb = UpdatedBlocks[1]._Candy;
			if (bombContainer.Contains(bomb))
			{
				bombContainer.Remove (bomb);
			}
			StartCoroutine(PlayClip(GamePlaySounds.instance.ComboRocketBombPower,0));
			Transform particleObj = ParticleSpawner.ParticlePool.Spawn ("combo_roc+bomb");
			particleObj.localPosition = new Vector3 (0, 0, -2);
			particleObj.position = new Vector3 (UpdatedBlocks[1]._Candy.transform.position.x, UpdatedBlocks[1]._Candy.transform.position.y, particleObj.position.z);
			particleObj.gameObject.SetActive (true);
			yield return new WaitForSeconds (0.9f);

			
			var sodaBlast = ParticleSpawner.ParticlePool.Spawn ("bomb_blast");
			sodaBlast.position = new Vector3 (UpdatedBlocks[1]._Block.position.x, UpdatedBlocks[1]._Block.position.y, -5f);
			yield return new WaitForSeconds (0.25f);
			List<BlockManager> bloksToDestroy = new List<BlockManager> ();
			
			// Two GetEntireLineByBlock results, with modes 4 and 5 around UpdatedBlocks[1], are
			// queued as separate batches. BlockList is cleared in between so the second batch
			// holds only the mode 5 result.
			BlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks[1], 4, 0, 0));
			// bloksToDestroy gathers both batches so that the sort and animation positions cover
			// every hit block.
			BlockList.ForEach (o => bloksToDestroy.Add (o));
			addToMatchedBlock (BlockList, false, 2);
			BlockList.Clear ();

			BlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks[1], 5, 0, 0));
			BlockList.ForEach(o => bloksToDestroy.Add(o));
			bloksToDestroy = bloksToDestroy.OrderByDescending (o => o._RowID).ToList ();	// Order by Descending			
			SetCandyAnimationPosition (bloksToDestroy);
			addToMatchedBlock (BlockList, false, 2);
			yield return new WaitForSeconds (0.07f);
			yield return StartCoroutine (UpdateMatchBlocks(0,false));
		}
		else if((FirstBlockTag == 4 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 4))
		{
			isRainbowAndOtherPower = true;
			isOtherCombination = true;
			doCheckForNormalCase = false;
			GamePlayUI.instance.PowerCombinationsWithRainbow++;
			// Same selection and scan as the tag 3 and tag 4 combo above; it differs in score, in
			// the partner (tag 1 or 2) and in the animation called for each target.
			BlockManager Rainbow = UpdatedBlocks[(FirstBlockTag == 4)?0:1];
			BlockManager stripe = UpdatedBlocks[(FirstBlockTag == 4)?1:0];
			Rainbow._Candy.tag = "0";
			stripe._Candy.tag = "0";
			affectedBlock.Add (stripe);
			affectedBlock.Add (Rainbow);
			string rainbowNo = Rainbow._Candy.name.Substring (6, 1);
			List<BlockManager> BlocksToDestroy = new List<BlockManager> ();
			for (int i = Departure; i < Boarding; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (!_BlockList [i] [j].Equals (Rainbow))
						if (AddToListIfValidAndMatch (_BlockList [i] [j], "Candy_" + rainbowNo, 0) && _BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
							powerGenerated = false;
							BlocksToDestroy.Add (_BlockList [i] [j]);
						}
				}
			}
			// This combo adds 2500 to the score, against 3000 for the tag 3 and tag 4 pair.
			AddScore (2500, false, Rainbow._Block.position, "-1");
			Transform rainbow_single = ParticleSpawner.ParticlePool.Spawn ("rainbow_single");
			rainbow_single.Find ("Candy_1_Fish_Wrapper").GetComponent<tk2dSprite> ().SetSprite (Rainbow._Candy.name.Substring (0, 7) + "_Fish_Wrapper");
			rainbow_single.position = new Vector3 (Rainbow._Block.transform.position.x, Rainbow._Block.transform.position.y, -5f);
			rainbow_single.gameObject.SetActive (true);
			
			StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_start,0));
			yield return new WaitForSeconds (0.3f);
			
			Transform LightningSpline = ParticleSpawner.ParticlePool.Spawn ("LightningBoltSplinePrefab");
			LightningSplineScriptForRainbow rainbowSpline=null;
			
			if (LightningSpline != null) {
				rainbowSpline = LightningSpline.GetComponent<LightningSplineScriptForRainbow> ();
				rainbowSpline.LightningPath.List.Clear ();
				Vector3 tmp = Vector3.Lerp (stripe._Candy.transform.position, Rainbow._Candy.transform.position, 0.5f);
				tmp.z = -2.0f;		// lighting should acoder with swipeblock and rainbow
				rainbowSpline.LightningPath.List.Add (tmp);
			}
			StartCoroutine (RainbowBlastParticl (Rainbow,false));
			
			StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_spark,0));
			if (LightningSpline != null)
				LightningSpline.gameObject.SetActive (true);
			
			
			for(int i = 0;i<BlocksToDestroy.Count;i++)
			{
				if (BlocksToDestroy [i]._Candy != null) {
					Vector3 currentPos = Vector3.Lerp(rainbowSpline.LightningPath.List[0], BlocksToDestroy[i]._Block.transform.position, 0.1f);
					rainbowSpline.LightningPath.List.Add(currentPos);
					Vector3 pos = BlocksToDestroy[i]._Block.transform.position;
					pos.z = -2;		// lighting should acoder with swipeblock
					// RainbowAnimationForStripe replaces RainbowAnimationForBomb. The spline
					// points, per-target waits and candy counters follow the same pattern as
					// above.
					RainbowAnimationForStripe(i+1,BlocksToDestroy[i],pos,rainbowSpline,1/BlocksToDestroy.Count, rainbowNo);
					yield return new WaitForSeconds(0.8f/BlocksToDestroy.Count);
					UpdateCandyCounter (BlocksToDestroy [i], true);
				}
			}
			
			addToMatchedBlock (UpdatedBlocks, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks(0, true));
			yield return new WaitForSeconds (0.75f);
			this.ShuffleGenericList(BlocksToDestroy);
			addToMatchedBlock (BlocksToDestroy, false, 0);
			foreach (var item in BlocksToDestroy) {
				if (preDowngradedBlocks.Contains (item)) {
					preDowngradedBlocks.Remove (item);
				}
			}
			yield return StartCoroutine (UpdateMatchBlocks(2, true));
			isRainbowAndOtherPower = false;
		}
		
		// Check normal case
		if(doCheckForNormalCase)
		{
			// Mathf.Clamp(tag, 5, 7) == tag holds exactly when the tag lies between 5 and 7. The
			// check passes for a 35 then 36 pair of two blocks, for any list of more than two
			// blocks, or when either tag is in the listed set.
			if((UpdatedBlocks.Count == 2 && FirstBlockTag == 35 && SecondBlockTag == 36) 
				|| ((UpdatedBlocks.Count > 2) || FirstBlockTag == 33 || FirstBlockTag == 31 || FirstBlockTag == 21 || FirstBlockTag == 22 || FirstBlockTag == 16 || FirstBlockTag == 24
				 || FirstBlockTag == 28 || FirstBlockTag == 29 || FirstBlockTag == 17 || FirstBlockTag == 19 || FirstBlockTag == 27 || FirstBlockTag == 12 || FirstBlockTag == 14
					|| FirstBlockTag == 0
					|| FirstBlockTag == Mathf.Clamp(FirstBlockTag, 5, 7) 
					|| SecondBlockTag == 33 || SecondBlockTag == 31 ||  SecondBlockTag == 21 || SecondBlockTag == 22 || SecondBlockTag == 16 || SecondBlockTag == 17 || SecondBlockTag == 24
				  || SecondBlockTag == 28 || SecondBlockTag == 29 || SecondBlockTag == 19 || SecondBlockTag == 12 || SecondBlockTag == 14 || SecondBlockTag == 27
					|| SecondBlockTag == 0
					|| SecondBlockTag == Mathf.Clamp(SecondBlockTag, 5, 7)))
			{
				// The old-style score of 70 is added only for matches of three or fewer blocks.
				if(UpdatedBlocks.Count <= 3)
					AddOldScore (70);

				// TapBlock is the block the player touched. It is the candidate to receive any
				// power created by this match.
				BlockManager TapBlock = GamePlayInput.OnTouchObject;
				selectedBlocks = new List<BlockManager>(UpdatedBlocks);
				int PowerBlockflag = 0;
				UpdatedBlocks = UpdatedBlocks.OrderByDescending (o => o._RowID).ToList ();	// Order by Descending
				SetCandyAnimationPosition (UpdatedBlocks);
				// Power creation needs at least NoOfMatchStripe blocks. The last block after the
				// sort must be of type 39 to 51 or above 90, with a candy not tagged 33, 31, 34,
				// 21 or 39, and the tapped block must still hold a candy.
				if(UpdatedBlocks.Count>Constants.NoOfMatchStripe-1 && UpdatedBlocks[UpdatedBlocks.Count-1]._Block != null
					&& (UpdatedBlocks[UpdatedBlocks.Count-1]._BlockType == Mathf.Clamp(UpdatedBlocks[UpdatedBlocks.Count-1]._BlockType, 39, 51) || UpdatedBlocks[UpdatedBlocks.Count-1]._BlockType > 90)
					&& UpdatedBlocks[UpdatedBlocks.Count-1]._Candy != null 
					&& UpdatedBlocks[UpdatedBlocks.Count-1]._Candy.tag!="33" && UpdatedBlocks[UpdatedBlocks.Count-1]._Candy.tag!="31"
					&& UpdatedBlocks[UpdatedBlocks.Count-1]._Candy.tag!="34" && UpdatedBlocks[UpdatedBlocks.Count-1]._Candy.tag!="21" && UpdatedBlocks[UpdatedBlocks.Count-1]._Candy.tag!="39"
					&& TapBlock._Candy != null)
				{
					if(TapBlock._Candy.tag=="0" ||(TapBlock._BlockType != 39 && TapBlock._BlockType != 40 && TapBlock._BlockType != 41))
					{
								
						if(TapBlock != null && TapBlock._Candy != null && TapBlock._Candy.tag!="33" && TapBlock._Candy.tag!="31" && TapBlock._Candy.tag!="21")
						{
							// The thresholds are checked from the largest constant down. The first
							// one met sets both the merge tween duration and the sound.
							float Speed= 4f;
							if(UpdatedBlocks.Count>Constants.NoOfMatchRainbow-1)
							{
								Speed = 0.33f;
								StartCoroutine(PlayClip(GamePlaySounds.instance.RainbowPowerGenerate,0));
							}
							else if (UpdatedBlocks.Count>Constants.NoOfMatchBomb-1)
							{
								Speed = 0.3f;
								StartCoroutine(PlayClip(GamePlaySounds.instance.RocketBombPowerGenerate,0));
							}
							else if(UpdatedBlocks.Count>Constants.NoOfMatchStripe-1)
							{
								Speed = 0.25f;
								StartCoroutine(PlayClip(GamePlaySounds.instance.RocketBombPowerGenerate,0));
							}

							// CheckCandyForPowerBlock may return a different block, and the rest
							// of the path uses whatever it returns.
							TapBlock = CheckCandyForPowerBlock(TapBlock, UpdatedBlocks);
							for(int i=0;i<UpdatedBlocks.Count;i++)
							{
								// Only plain candies, tagged "0" on blocks of type 42 to 51, fly
								// into the tapped candy. Each one adds 15 to the score and one to
								// the order whose OrderNo is its candy number minus one; for
								// example, Candy_3 updates OrderNo 2.
								if (UpdatedBlocks [i]._Candy.tag == "0" &&  UpdatedBlocks [i]._BlockType > 41 && UpdatedBlocks [i]._BlockType < 52)
								{

									AddScore (15, true, new Vector3 (),"-1");
									int candyNo = int.Parse (UpdatedBlocks [i]._Candy.name.Substring (6, 1));
									OrderManager order = OrderDetails.Find (o => o.OrderNo == candyNo - 1);

									if (order != null) 
									{
										order.CompletedCount++;
										updateTxt_New (order);
									}
									// tmp holds the tapped candy's local position, and each
									// merging candy tweens to that same local position.
									Vector2 tmp = TapBlock._Candy.transform.localPosition;
									Transform candy_Shine = ParticleSpawner.ParticlePool.Spawn("Candy_Shine");
									candy_Shine.SetParent(UpdatedBlocks[i]._Candy.transform);
									candy_Shine.localPosition = new Vector3(0, 0, 0.1f);
									candy_Shine.transform.localScale = new Vector3(1.63f, 1.65f, 1);
									candy_Shine.gameObject.SetActive(true);

									UpdatedBlocks [i]._Candy.transform.GetComponent<Animator> ().enabled = false;
									UpdatedBlocks [i]._Candy.transform.localPosition = new Vector3 (UpdatedBlocks [i]._Candy.transform.localPosition.x, UpdatedBlocks[i]._Candy.transform.localPosition.y, -0.1f);
									UpdatedBlocks [i]._Candy.transform.DOScale (new Vector3(0.7f, 0.7f, 0.7f), Speed).SetEase (GamePlayInput.instance.EaseBackCustom);
									// When the tween completes, the shine is despawned and moved
									// back under the pool root so it no longer follows the candy.
									UpdatedBlocks [i]._Candy.transform.DOLocalMove ((Vector3)tmp, Speed).SetEase (GamePlayInput.instance.EaseBackCustom).OnComplete(() => 
										{
											ParticleSpawner.ParticlePool.Despawn (candy_Shine, 0.0001f);
											candy_Shine.SetParent (ParticleSpawner.PartiplePoolRoot);
										});
								}
							}
							// Waiting the full tween duration lets the merge finish before the
							// power type is decided.
							yield return new WaitForSeconds(Speed);
							
							if(UpdatedBlocks.Count>Constants.NoOfMatchRainbow-1)
							{
								PowerBlockflag=4;
								// The tapped block is removed from UpdatedBlocks so it is kept and
								// later given the power rather than being cleared with the match.
								UpdatedBlocks.Remove (TapBlock);
							} 
							else if (UpdatedBlocks.Count>Constants.NoOfMatchBomb-1)
							{
								PowerBlockflag=3;
								UpdatedBlocks.Remove (TapBlock);
							}
							else if(UpdatedBlocks.Count>Constants.NoOfMatchStripe-1)
							{

								tk2dSprite tmpSprite = TapBlock._Candy.transform.Find ("CandyBadge").GetComponent<tk2dSprite> ();
								// A badge sprite name starting with "H" gives flag 2; any other
								// name gives flag 1.
								if(tmpSprite.CurrentSprite.name.Substring(0,1)=="H")
									PowerBlockflag=2;
								else
									PowerBlockflag=1;
								UpdatedBlocks.Remove (TapBlock);
							}
						}
					}
				}
				// When no power was earned from the match length, a power is still granted if
				// every matched block lies inside one of the positiveAreas.
				if (PowerBlockflag == 0 && positiveAreas.Count > 0) 
				{
					bool powerBlockEligible = true;
					foreach (var item in UpdatedBlocks) 
					{
						bool found = false;
						foreach (var area in positiveAreas) 
						{
							if (area.Contains (item)) 
							{
								found = true;
								break;
							}
						}
						if (!found) 
						{
							powerBlockEligible = false;
							break;
						}
					}

					if (powerBlockEligible) 
					{
						int power = -1;
						if (posAreaPowersProb.Count > 0) 
						{
							// With two int arguments this is the integer overload, which returns 0
							// to 99. The loop picks the first index whose running total of
							// posAreaPowersProb is larger than ran. For example, [30, 50] maps
							// 0-29 to index 0 and 30-79 to index 1, while 80-99 falls through with
							// power still -1.
							float ran = Random.Range (0, 100);
							for (int i = 0; i < posAreaPowersProb.Count; i++) 
							{
								float chance = 0;
								for (int j = i; j >= 0; j--) 
								{
									chance += posAreaPowersProb [j];
								}
								if (ran < chance) 
								{
									power = i;
									break;
								}
							}
						}
						if (power != -1) 
						{
							PowerBlockflag = posAreaPowersList [power];
						} 
						else if (posAreaPowersList.Count > 0) 
						{
							// When the weighted pick finds nothing, a random entry of
							// posAreaPowersList is used; with an empty list, the integer Range(1,
							// 5) gives a flag from 1 to 4.
							PowerBlockflag = posAreaPowersList [Random.Range (0, posAreaPowersList.Count)];
						} 
						else 
						{
							PowerBlockflag = Random.Range (1, 5);
						}
						
						TapBlock = CheckCandyForPowerBlock(TapBlock, UpdatedBlocks);
						UpdatedBlocks.Remove (TapBlock);
					} 
				}
				selectedBlocks.Clear ();
				// selectedBlocks is rebuilt from UpdatedBlocks, so it leaves out the tapped block
				// once that block has been removed.
				selectedBlocks = new List<BlockManager> (UpdatedBlocks);
				addToMatchedBlock(UpdatedBlocks, true, 1);//Use updateblocks now
				// Mode 1 is passed when a power will be created and mode 0 otherwise. The power is
				// added only after UpdateMatchBlocks has finished.
				if(PowerBlockflag==0)
					yield return StartCoroutine(UpdateMatchBlocks(0, true));
				else
					yield return StartCoroutine (UpdateMatchBlocks (1, true));

				if(PowerBlockflag==4)
					StartCoroutine(instance.AddPowerEffectToCandy(TapBlock,4,true,true,true));
				else if(PowerBlockflag==3)
					StartCoroutine(instance.AddPowerEffectToCandy(TapBlock,3,true,true,true));
				else if(PowerBlockflag==2)
					StartCoroutine(instance.AddPowerEffectToCandy(TapBlock,2,true,true,true));
				else if(PowerBlockflag==1)
					StartCoroutine(instance.AddPowerEffectToCandy(TapBlock,1,true,true,true));
				
				// delayCall2 receives the candy name only when a power was assigned and the tapped
				// block still has a candy after the update.
				if(PowerBlockflag!=0 && TapBlock!=null && TapBlock._Candy!=null)
				{
					StartCoroutine(delayCall2(TapBlock._Candy.name));
				}
			}
		}
		
		// When columns were affected, the moves text is updated, and the clip plays only when
		// moveCount equals 6. The coroutine then waits on the column check. Otherwise afterMove is
		// started without waiting for it.
		if(affectedColumns.Count>0)
		{
			if(GamePlayUI.instance.moveCount==6)
			StartCoroutine(PlayClip(GamePlaySounds.instance.MatchClipFiveRemain,0));
			GamePlayUI.instance.updateMovesCountText(true);
			yield return StartCoroutine(CheckAllAffectedColumns(true));
		}
		else
		{
			StartCoroutine(afterMove(false));
		}
	}
}
