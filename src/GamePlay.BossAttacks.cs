/*
 * Applies a boss attack to one board block as a coroutine, so it has to be started with
 * StartCoroutine. It first settles which attack case to run: the caller's id, a weighted random
 * pick, a uniform fallback, or a forced case during the help stage. It then clears what the case
 * needs gone, such as the candy or the jelly already on the block. After that a single switch
 * rebuilds the block's sprites, child effect objects and `_BlockType`. Along the way it adjusts
 * the shared `jellyCounter`, `stoneCounter` and `OrderDetails` goal state and refreshes their
 * on-screen text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Turns block `b` into the obstacle chosen by `caseId`. A `caseId` of 0 means "pick one for
    /// me", so the switch's own case 0 is reached only when the weighted draw returns 0.
    /// `jelly_bean_blastFlag` is read only by cases 15 and 33, where it swaps the delayed pop-in
    /// for an immediate particle burst. Ids with no matching switch label still pass through the
    /// candy and jelly steps before the switch, then leave the block's type unchanged.
    /// </summary>
    public IEnumerator bossAttacksAsPerPro(BlockManager b, int caseId = 0, bool jelly_bean_blastFlag = false)
    {
        // Waiting one frame before doing anything means no block change happens in the same frame
        // the coroutine was started.
        yield return 0;

        // Stays 0 if the draw lands past every cumulative weight, for example when the weights add
        // up to less than 100. In that case the first entry of `bossAttacksList` is used.
        int objIndex = 0;
        // Pause used by most box, stack, cloud and boss-box cases before they redraw the block.
        var Blastdelay = 0.3f;

        // A non-zero id from the caller skips the random choice entirely. The help override below
        // still applies to it.
        if (caseId == 0)
        {
            if (bossAttacksListProb.Count > 0)
            {
                // The integer overload of `Random.Range` excludes its maximum, so `rndm` is 0 to
                // 99. The weights are therefore read as percentages out of 100.
                var rndm = UnityEngine.Random.Range(0, 100);
                for (int i = 0; i < bossAttacksListProb.Count; i++)
                {
                    // `t` becomes the running total of weights 0..i, rebuilt from scratch for each
                    // `i`.
                    var t = 0f;
                    // Worked example with weights [50, 30, 20] and `rndm` 65. At i=0, t=50 and 65
                    // is not below it. At i=1, t=80 and 65 < 80, so index 1 is picked.
                    for (int j = i; j >= 0; j--)
                    {
                        t += (bossAttacksListProb[j]);
                    }


                    // The comparison is strict, so a weight of 0 can never be picked. With weights
                    // [0, 100] and `rndm` 0, i=0 gives t=0 and is skipped, and index 1 wins.
                    if (rndm < t)
                    {
                        objIndex = i;
                        break;
                    }
                }

                // The index found in the weight list is used to read the attack list. The two
                // lists are treated as parallel, so `bossAttacksList` needs at least as many
                // entries as `bossAttacksListProb`.
                caseId = bossAttacksList[objIndex];
            }
            else
            {
                // Without weights the fallback draws 0..27. Cases 31 to 33 can never come from
                // this draw.
                caseId = UnityEngine.Random.Range(0, 28);
            }
        }

        // Checked after every way of choosing the case, so while help is shown at boss stage 2 the
        // block always gets case 31, the first boss box, whatever was drawn or passed in.
        if (Constants.showHelp && helpMatchBossStage == 2)
        {
            caseId = 31;
        }

        // Stack cases 7 to 12, plus id 29, take the candy off the block for good. This happens
        // here, before any wait, so the candy is gone as soon as the coroutine resumes.
        var dontGenerateCandy = new List<int> { 7, 8, 9, 10, 11, 12, 29 };

        if (dontGenerateCandy.Contains(caseId))
        {
            // The candy is kept in `g` before `b._Candy` is cleared. That way the block stops
            // referring to it while `RecycleThisCandy` still gets the object.
            var g = b._Candy;
            if (b._Candy != null)
            {
                b._Candy = null;
                if (g != null)
                    StartCoroutine(RecycleThisCandy(g, false));
            }
        }

        // Both sprites are read once and reused by every case. They keep pointing at the same
        // objects across the waits inside the switch.
        var BlockInnerSprite = b._BlockInnerSprite;
        var BlockOuterSprite = b._BlockOuterSprite;

        // Holds the layered cloud prefab created by cases 22 to 27. Each of those cases names it
        // "sixLayerObj" whatever its layer count.
        GameObject sixLayerObj = null;


        // Every case below 20 starts from a hidden inner sprite, and cases that show jelly turn it
        // back on. Cases 20 and above leave the inner sprite as it was here.
        if (caseId < 20)
        {
            BlockInnerSprite.gameObject.SetActive(false);
            // Types 42/44 are what cases 16/18 set for double jelly, and 43/45 what cases 17/19
            // set for single jelly. Their jelly is subtracted so the new case's additions don't
            // count it twice. Example: a block of type 42 hit by case 5 goes -2 here and +1 later,
            // a net change of -1.
            if (b._BlockType == 42 || b._BlockType == 44)
            {
                jellyCounter -= 2;
                updateJellyTxt();
            }
            else if (b._BlockType == 43 || b._BlockType == 45)
            {
                jellyCounter -= 1;
                updateJellyTxt();
            }
        }

        GameObject webDestroy1 = null;
        Transform jelly_bean_blast = null;

        // Cases fall into groups. 0 only changes the type. 1 to 12 build stone boxes, 13 to 15
        // wired boxes, 16 to 19 plain jelly. 20 and 21 change the candy itself, 22 to 27 build
        // cloud layers, and 31 to 33 build boss boxes.
        switch (caseId)
        {
            case 0: //doublejellyandstone BUT DO NOT GENERATE GOAL

                // Only the type changes here: no sprite, counter or animation is touched. The
                // inner sprite was already hidden above, since 0 is below 20.
                b._BlockType = 47;
                break;
            case 1: //doublejellyandstone

                // The wait happens after the candy removal and jelly subtraction. So for 0.3 s the
                // block keeps its old `_BlockType` while its jelly is already gone from the
                // counter.
                yield return new WaitForSeconds(Blastdelay);
                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    // Unity's `Destroy` only takes effect at the end of the frame. So `childCount`
                    // does not shrink during this loop and every index stays valid, which removes
                    // all old children such as cloud layers or shine objects.
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                // Opaque white clears any tint or fade a previous state left on the sprite.
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                // The renderer is switched back on because the cloud cases 22 to 27 turn it off.
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                // A double jelly with a double stone adds 2 to each goal counter, and both texts
                // are refreshed at once.
                jellyCounter += 2;
                stoneCounter += 2;
                updateJellyTxt();
                updateStoneTxt();
                // This is the same look as case 7, but with type 9 instead of 27. Only the stack
                // cases also remove the candy before the switch.
                b._BlockType = 9; //DoubleJelly && doublestone

                // The candy is hidden, not recycled, so `b._Candy` still refers to it after this
                // case.
                if (b._Candy != null)
                {
                    b._Candy.gameObject.SetActive(false);
                }


                // The block's parent is shrunk to zero and tweened back to full size over 0.5 s,
                // so the new obstacle pops in. The tween runs on its own and the coroutine does
                // not wait for it.
                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);


                break;
            case 2: //SingleJellyAndStone

                yield return new WaitForSeconds(Blastdelay);

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                // A double stone box over a single jelly adds +1 jelly and +2 stones.
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter += 1;
                stoneCounter += 2;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = 10; //DoubleStone && Jelly

                if (b._Candy != null)
                {
                    b._Candy.gameObject.SetActive(false);
                }


                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 3: //DoubleStone

                yield return new WaitForSeconds(Blastdelay);

                // This case is stone only, so the jelly layer stays hidden.
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                stoneCounter += 2;
                updateStoneTxt();
                // Only the stone counter changes here, by 2.
                b._BlockType = 11; //DoubleStone

                if (b._Candy != null)
                {
                    b._Candy.gameObject.SetActive(false);
                }


                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);


                break;
            case 4: //DoubleJellyAndSingleStone

                yield return new WaitForSeconds(Blastdelay);
                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                // The box swaps to the single-stone sprite while the jelly stays double, giving +2
                // jelly and +1 stone.
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter += 2;
                stoneCounter += 1;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = 12; //DoubleJelly && singlestone

                if (b._Candy != null)
                {
                    b._Candy.gameObject.SetActive(false);
                }

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 5: //JellyAndStone

                yield return new WaitForSeconds(Blastdelay);

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                // Single stone over single jelly adds one to each counter.
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter += 1;
                stoneCounter += 1;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = 13; //single stone && Jelly

                if (b._Candy != null)
                {
                    b._Candy.gameObject.SetActive(false);
                }


                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 6: //single stone

                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                // The lightest stone case adds one stone and no jelly.
                stoneCounter += 1;
                updateStoneTxt();
                b._BlockType = 14; //single stone

                if (b._Candy != null)
                {
                    b._Candy.gameObject.SetActive(false);
                }


                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 7: //stackDoubleStoneAnd Jelly

                // In the stack variants, 7 to 12, the candy was recycled before the switch. That
                // is why they have no candy-hiding step.
                yield return new WaitForSeconds(Blastdelay);
                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter += 2;
                stoneCounter += 2;
                updateJellyTxt();
                updateStoneTxt();
                // Same sprites and counter changes as case 1, but recorded as type 27.
                b._BlockType = 27; //subblock stack && DoubleJelly && doublestone


                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 8: //stackdoubleStoneandSingleJelly

                yield return new WaitForSeconds(Blastdelay);
                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter += 1;
                stoneCounter += 2;
                updateJellyTxt();
                updateStoneTxt();
                // Mirrors case 2 (+1 jelly, +2 stones) as type 28.
                b._BlockType = 28; //subblock stack && DoubleStone && Jelly

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 9: //stackdoubleStoneonly

                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                stoneCounter += 2;
                updateStoneTxt();
                // Mirrors case 3 (+2 stones) as type 29.
                b._BlockType = 29; //subblock stack && DoubleStone


                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 10: //stackSinglestoneandDoubleJelly

                yield return new WaitForSeconds(Blastdelay);
                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter += 2;
                stoneCounter += 1;
                updateJellyTxt();
                updateStoneTxt();
                // Mirrors case 4 (+2 jelly, +1 stone) as type 30.
                b._BlockType = 30; //subblock stack && DoubleJelly && Singlestone

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 11: //stacksinglestoneandjelly

                yield return new WaitForSeconds(Blastdelay);
                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);

                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter += 1;
                stoneCounter += 1;
                updateJellyTxt();
                updateStoneTxt();
                // Mirrors case 5 (+1 each) as type 31.
                b._BlockType = 31; //subblock stack && Jelly && Singlestone

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;

                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 12: // stack SingleStone

                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                stoneCounter += 1;
                updateStoneTxt();
                // Mirrors case 6 (+1 stone) as type 32.
                b._BlockType = 32; //subblock stack && singlestone

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 13: //wired single box DoubleJelly

                // The wired cases run without the 0.3 s wait or the child cleanup, so the wire
                // sprite appears on the next frame after the coroutine starts.
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter += 2;
                updateJellyTxt();
                b._BlockType = 39; //DoubleJelly && wiredblock

                // The wire effect is loaded from Resources and attached to the block itself, not
                // to the outer sprite. It is placed at local z -1 so it sits in front.
                webDestroy1 = (GameObject) Instantiate(Resources.Load("GamePlay/wire candy-white"));
                webDestroy1.transform.SetParent(b._Block.transform);
                webDestroy1.transform.localPosition = new Vector3(0, 0, -1f);
                webDestroy1.transform.localScale = Vector3.one;
                // Unity names instantiated copies with a "(Clone)" suffix, and this gives the
                // object a fixed name instead.
                webDestroy1.transform.name = "WireCandyParticle";

                break;
            case 14: //wired single box jelly

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                BlockOuterSprite.gameObject.SetActive(true);

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                // A wired box over single jelly changes only the jelly counter, by 1.
                jellyCounter += 1;
                updateJellyTxt();
                b._BlockType = 40; //Jelly && wiredblock
                webDestroy1 = (GameObject) Instantiate(Resources.Load("GamePlay/wire candy-white"));
                webDestroy1.transform.SetParent(b._Block.transform);
                webDestroy1.transform.localPosition = new Vector3(0, 0, -1f);
                webDestroy1.transform.localScale = Vector3.one;
                webDestroy1.transform.name = "WireCandyParticle";

                break;
            case 15: //wired single box only

                // With the flag set, a pooled blast particle is placed 0.9 units in front of the
                // block and the box shows at once. Without it, the box pops in after a 1 s delay.
                if (jelly_bean_blastFlag)
                {
                    jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast (2)");

                    jelly_bean_blast.position = new Vector3(b._Block.position.x, b._Block.position.y,
                        b._Block.position.z - 0.9f);
                }
                else
                {
                    BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                    // `SetDelay(1f)` holds the tween at zero scale for a second, so the full
                    // pop-in ends 1.5 s after this line.
                    BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f).SetDelay(1f);
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                BlockOuterSprite.gameObject.SetActive(true);
                // A wired box with no jelly. The inner sprite stays hidden from the step before
                // the switch.
                b._BlockType = 41; //wiredblock

                webDestroy1 = (GameObject) Instantiate(Resources.Load("GamePlay/wire candy-white"));
                webDestroy1.transform.SetParent(b._Block.transform);
                webDestroy1.transform.localPosition = new Vector3(0, 0, -1f);
                webDestroy1.transform.localScale = Vector3.one;
                webDestroy1.transform.name = "WireCandyParticle";
                break;
            case 16: // Double jelly without BOX

                // Cases 16 to 19 redraw only the inner jelly. They have no wait, no box and no
                // pop-in.
                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter += 2;
                updateJellyTxt();
                // Cases 16 and 18 look the same but record 42 and 44. The jelly subtraction before
                // the switch treats both as double jelly.
                b._BlockType = 42; //DoubleJelly
                break;
            case 17: //jelly without BOX

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter += 1;
                updateJellyTxt();
                // Cases 17 and 19 likewise record 43 and 45, both read above as single jelly.
                b._BlockType = 43; //Jelly
                break;
            case 18: // Double jelly without BOX

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter += 2;
                updateJellyTxt();
                b._BlockType = 44; //DoubleJelly
                break;
            case 19: //jelly without BOX

                BlockInnerSprite.color = new Color(1, 1, 1, 1);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter += 1;
                updateJellyTxt();
                b._BlockType = 45; //Jelly
                break;
            case 20: //ice candy

                // `b._Candy` is used here without a null check, so cases 20 and 21 need a block
                // that still carries a candy.
                if (b._Candy.transform.childCount > 0)
                {
                    for (int i = 0; i < b._Candy.transform.childCount; i++)
                    {
                        Destroy(b._Candy.transform.GetChild(i).gameObject);
                    }
                }

                b._Candy.GetComponent<MeshRenderer>().enabled = true;
                // Case 20 calls `GenerateObjectBreak` with `false` as its last argument, and case
                // 21 passes `true`.
                GenerateObjectBreak(b._Candy, 0, false);

                // The goal whose `OrderNo` is 21 is counted up by one. If the level has no such
                // order, nothing more happens.
                var orderConvert = OrderDetails.Find(o => o.OrderNo == 21);
                if (orderConvert != null)
                {
                    orderConvert.totalCount += 1;
                    // The text shows the amount still needed. Example: with total 5 and completed
                    // 2, the total becomes 6 and the text reads "4".
                    orderConvert.OrderText.text =
                        (orderConvert.totalCount - orderConvert.TotalCompletedCount).ToString();
                }


                break;
            case 21: //nut candy

                // Here the renderer is enabled before the children are removed. Case 20 does these
                // in the other order, which gives the same result because destruction is deferred
                // to the end of the frame.
                b._Candy.GetComponent<MeshRenderer>().enabled = true;
                if (b._Candy.transform.childCount > 0)
                {
                    for (int i = 0; i < b._Candy.transform.childCount; i++)
                    {
                        Destroy(b._Candy.transform.GetChild(i).gameObject);
                    }
                }

                GenerateObjectBreak(b._Candy, 0, true);

                // Both candy cases feed the same order 21 goal, one unit each.
                var orderConvert1 = OrderDetails.Find(o => o.OrderNo == 21);
                if (orderConvert1 != null)
                {
                    orderConvert1.totalCount += 1;
                    orderConvert1.OrderText.text =
                        (orderConvert1.totalCount - orderConvert1.TotalCompletedCount).ToString();
                }


                break;
            case 22: //clouds

                // The tag records the cloud depth: "0" goes with the six-layer prefab, and each
                // step up to "5" goes with one layer fewer.
                BlockOuterSprite.tag = "0";
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                // The "case1" sprite is set, but its renderer is turned off, so only the layered
                // prefab is drawn.
                BlockOuterSprite.GetComponent<Renderer>().enabled = false;

                // The layer prefab is parented to the outer sprite at local z -0.01, just in front
                // of it. The old children are not cleared in cases 22 and 23.
                sixLayerObj = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/sixLayer"));
                sixLayerObj.name = "sixLayerObj";
                sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                sixLayerObj.transform.localPosition = new Vector3(0, 0, -0.01f);
                sixLayerObj.transform.localScale = new Vector3(1, 1, 1);

                // Six layers map to type 35. The types then count down through 34 and 33, and jump
                // to 17, 16 and 15 for three, two and one layer.
                b._BlockType = 35;


                break;
            case 23: //clouds

                // Five-layer cloud, with tag "1" and type 34, and like case 22 no wait or pop-in.
                BlockOuterSprite.tag = "1";
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                BlockOuterSprite.GetComponent<Renderer>().enabled = false;


                sixLayerObj = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/fiveLayer"));
                sixLayerObj.name = "sixLayerObj";
                sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                sixLayerObj.transform.localPosition = new Vector3(0, 0, -0.01f);
                sixLayerObj.transform.localScale = new Vector3(1, 1, 1);
                b._BlockType = 34;
                break;
            case 24: //stack clouds

                // The stack cloud cases 24 to 27 add the wait, the inner hide, the child cleanup
                // and the pop-in that 22 and 23 lack.
                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                // Four layers go with tag "2" and type 33.
                BlockOuterSprite.tag = "2";
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                BlockOuterSprite.GetComponent<Renderer>().enabled = false;

                sixLayerObj = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/fourLayer"));
                sixLayerObj.name = "sixLayerObj";
                sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                sixLayerObj.transform.localPosition = new Vector3(0, 0, -0.01f);
                sixLayerObj.transform.localScale = new Vector3(1, 1, 1);
                b._BlockType = 33;

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 25: //stack clouds

                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                // Three layers go with tag "3" and type 17.
                BlockOuterSprite.tag = "3";
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);

                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                BlockOuterSprite.GetComponent<Renderer>().enabled = false;

                sixLayerObj = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/threeLayer"));
                sixLayerObj.name = "sixLayerObj";
                sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                sixLayerObj.transform.localPosition = new Vector3(0, 0, -0.01f);
                sixLayerObj.transform.localScale = new Vector3(1, 1, 1);
                b._BlockType = 17;

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 26: //stack clouds

                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }


                // Two layers go with tag "4" and type 16.
                BlockOuterSprite.tag = "4";
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                BlockOuterSprite.GetComponent<Renderer>().enabled = false;

                sixLayerObj = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/twoLayer"));
                sixLayerObj.name = "sixLayerObj";
                sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                sixLayerObj.transform.localPosition = new Vector3(0, 0, -0.01f);
                sixLayerObj.transform.localScale = new Vector3(1, 1, 1);
                b._BlockType = 16;

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;
            case 27: //stack clouds

                yield return new WaitForSeconds(Blastdelay);
                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                // One layer goes with tag "5" and type 15, the thinnest cloud.
                BlockOuterSprite.tag = "5";
                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                BlockOuterSprite.GetComponent<Renderer>().enabled = false;

                sixLayerObj = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/oneLayer"));
                sixLayerObj.name = "sixLayerObj";
                sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                sixLayerObj.transform.localPosition = new Vector3(0, 0, -0.01f);
                sixLayerObj.transform.localScale = new Vector3(1, 1, 1);
                b._BlockType = 15;

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;

            // Case 31, which is also the help-stage override, has no effect on any counter. It
            // only sets the sprite and the type.
            case 31: //1st box sugar

                yield return new WaitForSeconds(Blastdelay);

                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                // The first boss box sprite with type 55. Unlike cases 1 to 6, the candy is not
                // hidden here.
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("boss_box_1");
                b._BlockType = 55;

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;

            case 32: //2nd box sugar

                yield return new WaitForSeconds(Blastdelay);

                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                // The second boss box sprite with type 56, following the same steps as case 31.
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("boss_box_2");
                b._BlockType = 56;

                BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);

                break;

            // Case 33 skips the 0.3 s wait. Its timing comes only from the flag-dependent branch
            // below.
            case 33: //5th box sugar

                if (BlockInnerSprite.gameObject.activeInHierarchy)
                {
                    BlockInnerSprite.gameObject.SetActive(false);
                }

                if (BlockOuterSprite.gameObject.transform.childCount > 0)
                {
                    for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
                    {
                        Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
                    }
                }


                // With the flag set, the blast particle, the pop-in and the candy hiding all start
                // at once.
                if (jelly_bean_blastFlag)
                {
                    jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast (2)");

                    jelly_bean_blast.position = new Vector3(b._Block.position.x, b._Block.position.y,
                        b._Block.position.z - 0.9f);
                    BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                    BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f);
                    if (b._Candy != null)
                    {
                        b._Candy.gameObject.SetActive(false);
                    }
                }
                else
                {
                    BlockOuterSprite.transform.parent.localScale = Vector3.zero;
                    // Without the flag, the box stays at zero scale for 1 s and then grows over
                    // 0.5 s.
                    BlockOuterSprite.transform.parent.DOScale(Vector3.one, 0.5f).SetDelay(1f);
                    if (b._Candy != null)
                    {
                        // The candy goes to `candyViewFalse` with 1.3 s instead of being hidden
                        // right away. This only happens when the block still has one.
                        StartCoroutine(candyViewFalse(b._Candy, 1.3f));
                    }
                }

                BlockOuterSprite.color = new Color(1, 1, 1, 1);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("layer_5");
                // The tag "5" set here matches the one-layer cloud case, but the type recorded is
                // 57.
                BlockOuterSprite.tag = "5";
                b._BlockType = 57;

                // The shine is parented after the clear-out loop, so the deferred `Destroy` calls
                // above don't remove it. It sits at local z -1, in front of the box.
                var layer_shine = (GameObject) Instantiate(Resources.Load("GamePlay/rock_candy_5layer_shine"));
                layer_shine.name = "layer_shine";
                layer_shine.transform.SetParent(BlockOuterSprite.gameObject.transform);
                layer_shine.transform.localPosition = new Vector3(0, 0, -1);
                layer_shine.transform.localScale = Vector3.one;

                break;
        }
    }
}
