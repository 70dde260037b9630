/*
 * Coroutines and helpers here animate special board objects and apply their effects to the board.
 * One worm shoots at up to two blocks, and the candies on them are broken. A bubble fish sends a
 * bubble that puts jelly on a block. An ingredient flies to the objective icon. Freed bees turn
 * candies into honey jars. Each throw coroutine has a matching ...After coroutine that clears the
 * shared ready list (readyTinMachine or readyBubbleFish) once the throw's animation time has
 * passed. The pinkWorm... and PinkWormMakeHurdleDone flags are only set to true here, so each
 * sound plays at most once until something else sets the flag back to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// When thrown, 1.85 s is slightly longer than the 0.5 s + 1.3 s that tinMachineThrow waits
	/// before breaking its target candies. The ready list is cleared and the badge refresh starts
	/// only after that point.
	/// </summary>
	private IEnumerator tinMachineThrowAfter(bool thrown)
	{
		if (thrown) {
			yield return new WaitForSeconds (1.85f);
		}
		readyTinMachine.Clear ();
		StartCoroutine (MatchIndicator.instance.SetBadgeOnCandy (0.2f));
	}

	/// <summary>
	/// Both delays run only when thrown, adding up to 0.7 s, the same time bubbleFishThrow waits
	/// before adding jelly. The splash and the machine shutdown run only when fishThrowingDone is
	/// set, and then for every fish in bubbleFishObjList.
	/// </summary>
	private IEnumerator bubbleFishThrowAfter(bool thrown)
	{
		if (thrown) {
			yield return new WaitForSeconds (0.2f);
		}
		readyBubbleFish.Clear ();
		if (thrown) {
			yield return new WaitForSeconds (0.5f);
		}
		if (fishThrowingDone) {
			StartCoroutine (PlayClip (GamePlaySounds.instance.machineOffSplash, 0f));
			foreach (var bubbleFish in bubbleFishObjList) {
				var prtcl = ParticleSpawner.ParticlePool.Spawn ("bubble_gen_splash");
				prtcl.position = new Vector3 (bubbleFish.transform.position.x, bubbleFish.transform.position.y, bubbleFish.transform.position.z - 5.5f);
				StartCoroutine (stopGeneratingBubble (bubbleFish));
			}
		}
	}

	/// <summary>
	/// Needs the child path Bubble_Fish/gumbubble, and gumbubble must contain gum_bubble-cream; if
	/// any of these is missing, Find returns null and the lines that use it throw. The swap to the
	/// empty state happens at 0.25 s, just before the 0.3 s shake ends.
	/// </summary>
	private IEnumerator stopGeneratingBubble(GameObject bubbleFish)
	{
		Transform bubbleMachine = bubbleFish.transform.Find ("Bubble_Fish");
		Transform gumBubble = bubbleMachine.Find ("gumbubble");

		bubbleFish.transform.DOShakePosition (0.3f, new Vector3 (-0.1f, 0f, 0f), 50, 90, false, true);
		yield return new WaitForSeconds (0.25f);
		gumBubble.Find ("gum_bubble-cream").GetComponent<rotaion_Z_axis> ().enabled = false;
		bubbleMachine.Find ("gum_bubble_machine_bubbles").gameObject.SetActive (false);
		bubbleMachine.Find ("gum_bubble_M").gameObject.SetActive (false);
		bubbleMachine.Find ("empty").gameObject.SetActive (true);
		gumBubble.gameObject.SetActive (false);
	}

	private IEnumerator bubbleFishThrow(BlockManager b, BlockManager normalBlockFinal)
	{
		// Sets the generator animation going and makes its fan spin fast: speed goes 1→6 in 0.2 s,
		// then, after a 0.4 s delay, back down 6→1 over 0.7 s.
		Transform gumBubble = b._Candy.transform.Find ("Bubble_Fish").Find ("gumbubble");
		gumBubble.GetComponent<Animator> ().SetTrigger ("generate");

		Transform fan = gumBubble.Find ("round");
		Animator fanAnimator = fan.GetComponent<Animator> ();
		DOTween.To (x => {
			fanAnimator.speed = x;
		}, 1f, 6f, 0.2f).SetEase (Ease.OutSine).OnComplete (() => {
			DOTween.To (x => {
				fanAnimator.speed = x;
			}, 6f, 1f, 0.7f).SetDelay (0.4f).SetEase (Ease.InSine);
		});

		// Particles are placed 5.5 and 5 units lower in z than the block, so they sit at a
		// different depth from the board sprites.
		Transform bubbleGenerateBlast = ParticleSpawner.ParticlePool.Spawn ("gum_bubble_generate");
		bubbleGenerateBlast.position = new Vector3 (b._Block.position.x, b._Block.position.y, b._Block.position.z - 5.5f);

		Transform bubbleGenerate = ParticleSpawner.ParticlePool.Spawn ("gum_bubble_anim");
		bubbleGenerate.position = new Vector3 (b._Block.position.x, b._Block.position.y - 0.1f, b._Block.position.z - 5f);
		// The bubble starts at 0.2 s and moves for 0.4 s, so it lands at 0.6 s, before the 0.7 s
		// wait ends and the jelly is applied.
		bubbleGenerate.DOMove (new Vector3 (normalBlockFinal._Block.position.x, normalBlockFinal._Block.position.y - 0.3f, normalBlockFinal._Block.position.z - 5f), 0.4f).SetDelay (0.2f);
		yield return new WaitForSeconds (0.7f);

		tk2dSprite BlockInnerSprite = normalBlockFinal._Block.Find ("root").Find ("Jelly_Inner").GetComponent<tk2dSprite> ();
		tk2dSprite BlockOuterSprite = normalBlockFinal._Block.Find ("root").Find ("Jelly_Outer").GetComponent<tk2dSprite> ();
		// Depth comes from the row: for row 3, candyZPos is 0.1, the inner jelly goes to z 0.001
		// and the outer to z 0.01, so lower rows get larger z.
		float candyZPos = normalBlockFinal._RowID * 0.1f - 0.2f;
		BlockInnerSprite.transform.position = new Vector3 (BlockInnerSprite.transform.position.x, BlockInnerSprite.transform.position.y, candyZPos - 0.099f);
		BlockOuterSprite.transform.position = new Vector3 (BlockOuterSprite.transform.position.x, BlockOuterSprite.transform.position.y, candyZPos - 0.09f);
		BlockInnerSprite.color = new Color (1f, 1f, 1f, 1f);
		BlockInnerSprite.gameObject.SetActive (true);
		BlockInnerSprite.GetComponent<Renderer> ().enabled = true;
		BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName ("Jelly");

		// Only these five type codes are remapped. A block of any other type still gets the jelly
		// sprite, but its _BlockType stays the same.
		if (normalBlockFinal._BlockType == 46) {
			normalBlockFinal._BlockType = 43;
		} else if (normalBlockFinal._BlockType == 47) {
			normalBlockFinal._BlockType = 45;
		} else if (normalBlockFinal._BlockType == 23) {
			normalBlockFinal._BlockType = 3;
		} else if (normalBlockFinal._BlockType == 26) {
			normalBlockFinal._BlockType = 4;
		} else if (normalBlockFinal._BlockType == 5) {
			normalBlockFinal._BlockType = 6;
		}
	}

	private IEnumerator tinMachineThrow(BlockManager b, List<BlockManager> normalBlocks)
	{
		Animator wormAnimator = b._Candy.transform.Find ("tin_machine").Find ("worm").GetComponent<Animator> ();
		wormAnimator.SetTrigger ("jump");
		// The dust and flash effects are switched on 0.5 s after the jump trigger, so they line up
		// with the jump animation.
		yield return new WaitForSeconds (0.5f);

		Transform jumpDust = b._Candy.transform.Find ("tin_machine").Find ("pink_worm_jump");
		jumpDust.gameObject.SetActive (true);
		Transform jumpFlash = b._Candy.transform.Find ("tin_machine").Find ("pink_worm_jump_flash");
		jumpFlash.gameObject.SetActive (true);

		Transform angryState = b._Candy.transform.Find ("tin_machine").Find ("pink_worm_glow");
		angryState.gameObject.SetActive (false);
		if (!pinkWormJumpDone) {
			pinkWormJumpDone = true;
			StartCoroutine (PlayClip (GamePlaySounds.instance.pinkWormJump, 0f));
		}

		// Takes the first two entries when there are more than one; otherwise it takes the single
		// entry, or none. With an empty list nothing is fired, but the 1.3 s wait still runs.
		List<BlockManager> finalBlocks = new List<BlockManager> ();
		if (normalBlocks.Count > 1) {
			for (int i = 0; i < 2; i++) {
				finalBlocks.Add (normalBlocks [i]);
			}
		} else {
			foreach (var item in normalBlocks) {
				finalBlocks.Add (item);
			}
		}
		foreach (var item in finalBlocks) {
			if (!pinkWormThrowDone) {
				pinkWormThrowDone = true;
				StartCoroutine (PlayClip (GamePlaySounds.instance.pinkWormThrow, 0.1f));
			}
			if (!pinkWormLaughDone) {
				pinkWormLaughDone = true;
				StartCoroutine (PlayClip (GamePlaySounds.instance.pinkWormLaugh, 0.1f));
			}
			// A new projectile is loaded from Resources for each target. pinkWormShootAnimation
			// destroys it.
			GameObject pinkWormShoot = (GameObject)Instantiate (Resources.Load ("GamePlay/pink_worm_shoot"));
			pinkWormShoot.transform.position = new Vector3 (jumpFlash.position.x, jumpFlash.position.y + 0.1f, jumpFlash.position.z - 5f);
			StartCoroutine (pinkWormShootAnimation (pinkWormShoot, item));
		}
		// 1.3 s is longer than the 1 s flight in pinkWormShootAnimation, so the candies break only
		// after every projectile has landed.
		yield return new WaitForSeconds (1.3f);
		foreach (var item in finalBlocks) {
			GenerateObjectBreak (item._Candy, 0, false);
		}
	}

	private IEnumerator pinkWormShootAnimation(GameObject pinkWormShoot, BlockManager blk)
	{
		// The target keeps the projectile's own z, so the flight only changes x and y.
		pinkWormShoot.AddComponent<SlerpTestPinkWormCommon> ().startAnimation (pinkWormShoot.transform.position, new Vector3 (blk._Block.position.x, blk._Block.position.y, pinkWormShoot.transform.position.z));
		yield return new WaitForSeconds (1f);
		if (!PinkWormMakeHurdleDone) {
			PinkWormMakeHurdleDone = true;
			StartCoroutine (PlayClip (GamePlaySounds.instance.PinkWormMakeHurdle, 0f));
		}
		Transform pinkWormTrailHit = ParticleSpawner.ParticlePool.Spawn ("pink_worm_shoot_land");
		pinkWormTrailHit.position = new Vector3 (blk._Block.position.x, blk._Block.position.y, -3f);
		Destroy (pinkWormShoot);
	}

	private IEnumerator IngredientCollectAnimation(BlockManager blk)
	{
		// ingCollecting stays true from here until the DOMove completion callback sets it back to
		// false, about 1.5 s plus the DestroyThisCandy time.
		ingCollecting = true;
		Transform ordObj = null;
		GameObject candySmall = null;
		ordObj = ObjectiveRootContainer.Find ("ObjIng").Find ("img-objective");
		ordObj.position = new Vector3 (ordObj.position.x, ordObj.position.y, -1f);
		// The tag of the ingredient child picks the prefab: a tag of 2 loads
		// Prefabs/GamePlay/IngredientObj_2. The child is then destroyed, so the tag must be read
		// first.
		string ingNo = blk._Candy.transform.Find ("ingredient").gameObject.tag;
		candySmall = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/IngredientObj_" + ingNo));
		Destroy (blk._Candy.transform.Find ("ingredient").gameObject);
		candySmall.transform.SetParent (transform);
		candySmall.transform.position = new Vector3(blk._Block.transform.position.x, blk._Block.transform.position.y - 0.3f, -1f);
		candySmall.transform.localScale = Vector3.one;
		// Waits for the board candy to be removed before scoring and animating the copy.
		yield return StartCoroutine (DestroyThisCandy (blk, false, false, false, true, false));
		candySmall.SetLayerRecursively (9);
		AddOldScore (2000);
		fishCollectCombo++;
		// The guard keeps ingCounter from going below zero when more ingredients are collected
		// than were counted.
		if (ingCounter > 0)
			ingCounter--;
		candySmall.transform.GetChild (0).GetComponent<Animator> ().SetTrigger ("IdealFromLRM");
		yield return new WaitForSeconds (0.1f);
		candySmall.transform.GetChild (0).GetComponent<Animator> ().SetTrigger ("CollectJump");
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (PlayClip (GamePlaySounds.instance.ingredientCollect, 0f));
		// The flight ends 0.3775 units below the objective icon, at z -5. The icon itself was
		// moved to z -1 above.
		Vector3 lastPoint = new Vector3(ordObj.position.x, ordObj.position.y - 0.3775f, -5f);
		// The completion callback fades the copy, passes it to destroyCollectFish and clears
		// ingCollecting. All of this waits until the 0.9 s move finishes.
		candySmall.transform.DOMove (lastPoint, 0.9f).OnComplete (() => {
			candySmall.transform.GetChild (0).GetComponent<tk2dBaseSprite> ().DOFade (0.4f, 0.15f);
			destroyCollectFish (new collectCandyComplete (candySmall, ordObj, null, 0, null, null));
			ingCollecting = false;
		}).SetEase (Ease.InOutSine);
		candySmall.transform.DOScale (new Vector2 (2f, 2f), 0.9f).SetEase (GamePlayInput.instance.IngAnim);
	}

	private IEnumerator ParticleForDoubleRainbow(Vector3 pos)
	{
		yield return new WaitForSeconds (0.5f);
		Transform rainbowParticle = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast");
		rainbowParticle.position = pos;
		yield return new WaitForSeconds (1f);
		// The particle goes back to the pool 1.5 s after the coroutine starts.
		ParticleSpawner.ParticlePool.Despawn (rainbowParticle);
	}

	/// <summary>
	/// Gets the candy asper probability.
	/// </summary>
	/// <returns>The candy asper probability.</returns>
	public int getCandyAsPerProb()
	{
		// Weighted pick. tempRand is an integer from 0 to 99, and the inner loop rebuilds the
		// running total of probabilities up to index i. For example, with ColorCombProb [30,50,20]
		// and tempRand 45, i=0 gives 30 (no match) and i=1 gives 80 (match), so ColorComb[1] is
		// returned.
		int tempColSelect = -1;
		if (GameProcess.instance.ColorCombProb.Count > 0) {
			float tempRand = UnityEngine.Random.Range (0, 100);
			for (int i = 0; i < GameProcess.instance.ColorCombProb.Count; i++) {
				float percent = 0;
				for (int j = i; j >= 0; j--) {
					percent += GameProcess.instance.ColorCombProb [j];
				}
				if (tempRand < percent) {
					tempColSelect = i;
					break;
				}
			}
		}

		// Falls back to a uniform pick from ColorComb when no weights exist or when tempRand is
		// not below the running total at any index, for example when the weights add up to less
		// than 100. The weights are read by index, so ColorComb needs at least as many entries as
		// ColorCombProb.
		if (tempColSelect != -1) {
			return GameProcess.instance.ColorComb [tempColSelect];
		} else {
			return GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
		}
	}

	private void changeCandyColor(GameObject candy, int no)
	{
		// For tags 0 and 51 the name must be a six-character prefix followed by one colour digit.
		// baseName keeps the old digit so the old highlight child can still be found: for
		// "Candy_3" recoloured to 2, it finds Candy_3_highlight, renames it Candy_2_highlight and
		// uses fruitSprites[1].
		if (candy.tag == "0" || candy.tag == "51") {
			string baseName = candy.name.Substring (0, 7); //candyBase
			candy.name = candy.name.Substring (0, 6) + no; //candyBase1
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			// spr.name is the GameObject's name, which was just changed, so the sprite name is
			// built from the new prefix.
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString ());
			Transform heighLight = candy.transform.Find (baseName + "_highlight");
			heighLight.name = "Candy_" + no + "_highlight";
			heighLight.GetComponent<SpriteRenderer> ().sprite = GamePlayUI.instance.fruitSprites [no - 1];
			// Highlight placement depends on the colour: 2 and 4 get their own offsets, and every
			// other colour shares the default.
			if (no == 2) {
				heighLight.localPosition = new Vector3 (0f, -0.065f, -1f);
				heighLight.localScale = new Vector3 (1.2f, 1.2f, 1f);
			} else if (no == 4) {
				heighLight.localPosition = new Vector3 (-0.025f, -0.06f, -1f);
				heighLight.localScale = new Vector3 (1.1f, 1.1f, 1f);
			} else {
				heighLight.localPosition = new Vector3 (0f, -0.03f, -1f);
				heighLight.localScale = new Vector3 (1.2f, 1.2f, 1f);
			}
		}
		else if(candy.tag == "1")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString ());
		}
		else if(candy.tag == "2")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString ());
		}
		else if(candy.tag == "3")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString ());
		}
		else if(candy.tag == "4")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString () + "_Fish_Wrapper");
		}
		else if(candy.tag == "5")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString () + "_Timer");
		}
		else if(candy.tag == "6")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
            spr.spriteId = spr.GetSpriteIdByName(spr.name.Substring(0, 6) + no.ToString () + "_Fish_Time");
		}
		else if(candy.tag == "7")
		{
			candy.name = candy.name.Substring (0, 6) + no;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName (spr.name.Substring (0, 6) + no.ToString () + "_Fish_Moves");
		}
		else if (candy.tag == "24")
		{
			candy.name = candy.name.Substring (0, 6) + no ;
			tk2dSprite spr = candy.GetComponent<tk2dSprite> ();
			spr.SetSprite ("flower-1");
		}
		else if (candy.tag == "28")
		{
			candy.name = candy.name.Substring (0, 6) + no ;
			tk2dSprite spr = candy.GetComponent<tk2dSprite>();
			spr.SetSprite("flower-2");
		}
		else if (candy.tag == "29")
		{
			candy.name = candy.name.Substring (0, 6) + no ;
			tk2dSprite spr = candy.GetComponent<tk2dSprite>();
			spr.SetSprite("water-drop");
		}
	}

	/// <summary>
	/// Shuffles the generic list.
	/// </summary>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void ShuffleGenericList<T>(List<T> list)
	{
		// Knuth shuffle algorithm
		System.Random rng = new System.Random ();
		// Works backwards from the end of the list: slot n swaps with a random slot k in [n,
		// Count). With three items, n=2 can only pick 2, and n=0 picks from 0–2. An empty list
		// skips the loop.
		int n = list.Count;
		T value;
		while (n >= 1) {
			n--;
			int k = rng.Next (n, list.Count);
			value = list [k];
			list[k] = list [n];
			list [n] = value;
		}
	}

    #region Bees and surprises
    /// <summary>
    /// A bee freed from its jar flies to target and makes its candy a honey jar of the bee's colour
    /// (the bee's tag) that takes onHoneyCount candies; with no target it just flies off.
    /// </summary>
    IEnumerator BeeAnim(GameObject bee, BlockManager target, int index, string onHoneyCount)
    {
        // Bees are staggered by index: bee 3 leaves 0.3 s after bee 0.
        yield return new WaitForSeconds(0.1f * index);
        if (target != null && target._Candy != null)
        {
            bee.transform.DOMove(new Vector3(target._Block.position.x, target._Block.position.y, bee.transform.position.z), 0.7f);
            yield return new WaitForSeconds(0.7f);
            // Checked again after the 0.7 s flight because the candy may have been removed or
            // changed in the meantime. Only a candy with tag 0 becomes a honey jar.
            if (target._Candy != null && target._Candy.tag == "0")
            {
                GenerateColorBlastCandy(target._Candy, bee.tag.TryParseInt(1), false, onHoneyCount, true);
            }
        }
        else
        {
            // With no target, the bee rises 8 units in 1 s before it is destroyed.
            bee.transform.DOMoveY(bee.transform.position.y + 8f, 1f);
            yield return new WaitForSeconds(1f);
        }
        // Reached from both branches, so every bee is destroyed even when it changes no candy.
        Destroy(bee);
    }

    /// <summary>
    /// The board darkens for a moment while a surprise gift opens.
    /// </summary>
    IEnumerator BlackBgAnimForSurprise()
    {
        GameObject blackBg = GamePlayUI.instance.BlackBG;
        // If BlackBG is null, the coroutine ends at once and nothing fades.
        if (blackBg != null)
        {
            blackBg.FadeInAlpha(0.2f, 0.6f);
            yield return new WaitForSeconds(0.8f);
            blackBg.FadeOutAlpha(0.2f, 0f);
        }
    }
    #endregion
}
