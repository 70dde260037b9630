/*
 * Flies collected candies and other pieces from the board to their objective icons, keeps each
 * objective's on-screen counter in step, and marks objectives as met. collectAnim handles a candy
 * that matches an open order. It spawns a pooled small sprite, tweens it to the order's icon, and
 * on arrival calls destroyCollectCandy, raises the order's CompletedCount and redraws the count
 * through displayOrderTxt and updateTxt_New. Some destroy handlers also start delayCall2, which
 * redraws a counter half a second later through updateOrderTxt. Instance fields such as
 * speedCount, CandyCollectDelay, objCollectCnt, colorblastSoundCounter and splashDone carry over
 * between calls, so each collection's timing, sound and icon animation depend on the collections
 * before it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class GamePlay : MonoBehaviour
{
    #region Private

    #region Private Functions

    /// <summary>
    /// --------------------------------------------------------------------------------
    /// collecting candies animation, also check if the candy is belong to which objective
    /// </summary>
    private IEnumerator collectAnim(BlockManager b, bool RainbowAnim = false)
    {
        // When the block holds no candy, nothing is animated, but the coroutine still yields once
        // before ending.
        if (b._Candy != null)
        {
            // The colour number is the single character at index 6 of the candy's name, so a name
            // starting "Candy_3" gives 3; a shorter name or a non-digit there makes Substring or
            // int.Parse throw.
            int candyNo = int.Parse(b._Candy.name.Substring(6, 1));// this is a candy colour number as per editor
            Vector3 candyPos = b._Candy.transform.position; //Get candy position

            StartCoroutine(PlayClip(GamePlaySounds.instance.collectableJellyObject));

            // Candies fly to the objective bar only while the objective flag at index 2 is set;
            // otherwise only the sound above plays.
            if (objectives[2])
            {
                // Order numbers start at 0 and candy numbers at 1, so candy 3 matches OrderNo 2;
                // if no order matches, no flight starts.
                OrderManager order = OrderDetails.Find(o => o.OrderNo == (candyNo - 1));

                if (order != null)
                {
                    // The name is copied into a local so the completion lambdas below use the name
                    // from collection time, even if the block's candy changes during the flight.
                    string candyName = b._Candy.name;

                    //New copy BlockManager
                    BlockManager temp_blk = new BlockManager(b._Block, b._Candy, b._RowID, b._ColumnID, b._BlockOuterSprite, b._BlockInnerSprite, b._BlockType);
                    // The icon is found by the child name "img-gameobjective-" plus the zero-based
                    // order number, then its "img-objective" child; the flight ends 0.25 units
                    // below that icon.
                    Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-" + (candyNo - 1)).Find("img-objective");

                    // Every colour uses the same pooled prefab; the sprite and badge are switched
                    // to the right colour a few lines below.
                    GameObject candySmall = ParticleSpawner.ParticlePool.Spawn("Candy_1_Anim").gameObject;
                    candySmall.transform.SetParent(transform);
                    candySmall.transform.localScale = Vector3.one;

                    // In help mode with the Level1Help object present, the glow, candy and badge
                    // get sorting orders 2, 3 and 4, and the objective bar's canvas overrides
                    // sorting at order 2, so the flight draws in that layered order.
                    if (Constants.showHelp == true && isHelpOn == true)
                    {
                        if (transform.parent.Find("Canvas/Level1Help"))
                        {
                            GameObject backGLow = Instantiate(GamePlayUI.instance.candyBackGlow);
                            backGLow.transform.SetParent(candySmall.transform);
                            backGLow.transform.GetComponent<SpriteRenderer>().sortingOrder = 2;
                            candySmall.transform.GetComponent<tk2dSprite>().SortingOrder = 3;
                            candySmall.transform.Find("badge").GetComponent<tk2dSprite>().SortingOrder = 4;
                            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
                            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().sortingOrder = 2;
                        }
                    }

                    tk2dSprite tk2DspriteComponet = candySmall.GetComponent<tk2dSprite>();
                    // The sprite is looked up by the first six characters of the pooled object's
                    // name plus the colour number; for a name starting "Candy_" and candyNo 3 this
                    // looks up "Candy_3".
                    tk2DspriteComponet.spriteId = tk2DspriteComponet.GetSpriteIdByName(tk2DspriteComponet.name.Substring(0, 6) + candyNo);
                    candySmall.transform.Find("badge").GetComponent<tk2dSprite>().SetSprite("Candy-Badge_" + candyNo);

                    // The flight starts at the board candy's x and y, with z fixed at -1.
                    candySmall.transform.position = new Vector3(candyPos.x, candyPos.y, -1);

                    // The sprite is forced to opaque white before it flies.
                    tk2DspriteComponet.color = new Color(1, 1, 1, 1);

                    // The target keeps the flying candy's z, so the whole path stays at z -1.
                    Vector3 ordObjPosition = new Vector3(ordObj.position.x, ordObj.position.y - 0.25f, candySmall.transform.position.z);

                    // speedCount sets the durations in ScaleDownCandy and resetIt;
                    // collectAnimCherry lowers it, and each collection here puts it back to 11.
                    speedCount = 11;//reset back
                    // The start delay grows by 0.05 s per collection and wraps to 0 once it passes
                    // 0.5. Candies collected in quick succession get delays of about 0.05, 0.10,
                    // up to about 0.55, then 0 again, so they leave one after another.
                    CandyCollectDelay = CandyCollectDelay > 0.5f ? 0 : CandyCollectDelay + 0.05f;

                    // CandyCollectPosition maps a candy name to waypoints indexed by column. When
                    // the name has an entry, the flight passes through the waypoint for this
                    // block's column; otherwise it goes straight to the icon.
                    if (CandyCollectPosition.ContainsKey(candyName))
                    {
                        // The control point lies halfway between the column waypoint and the
                        // target and is then lowered by one unit, which bends the landscape curve
                        // downward.
                        Vector3 controlPoint = Vector3.Lerp(CandyCollectPosition[candyName][b._ColumnID], ordObjPosition, 0.5f);
                        controlPoint.y = controlPoint.y - 1;

                        Vector3[] pathArr;
                        PathType pathType;

                        float dur = candycollectDuration;

                        // Because the tween is made speed-based below, DOTween reads dur as units
                        // per second rather than seconds. The extra 2 in LandscapeLeft therefore
                        // makes that curved flight faster, not longer.
                        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                        {
                            pathType = PathType.CatmullRom;
                            dur += 2;
                            pathArr = new Vector3[4] { candySmall.transform.position, CandyCollectPosition[candyName][b._ColumnID], controlPoint, ordObjPosition };
                        }
                        else
                        {
                            pathType = PathType.Linear;
                            pathArr = new Vector3[3] { candySmall.transform.position, CandyCollectPosition[candyName][b._ColumnID], ordObjPosition };
                        }

                        // On arrival the completion callback does its steps in a fixed order: it
                        // finishes the flying candy, spawns a splash at the icon, and then raises
                        // CompletedCount. That count must go up before displayOrderTxt runs,
                        // because displayOrderTxt reads it.
                        candySmall.transform.DOPath(pathArr, dur, pathType, PathMode.Ignore).SetDelay(CandyCollectDelay).OnComplete(() =>
                        {
                            destroyCollectCandy(new collectCandyComplete(candySmall, ordObj, temp_blk, 0, null, null));

                            GameObject trail_target = ParticleSpawner.ParticlePool.Spawn("trail_target_splash 1").gameObject;
                            // The splash and all its children are moved to layer 9 before being
                            // placed under this object.
                            SetLayerRecursively(trail_target, 9);
                            trail_target.transform.SetParent(transform);
                            trail_target.transform.position = new Vector3(ordObj.position.x, ordObj.position.y - 0.25f, -1);

                            // In help mode the splash and its direct children get sorting order 3,
                            // the same as the flying candy.
                            if (Constants.showHelp == true && isHelpOn == true)
                            {
                                trail_target.transform.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                                foreach (Transform trail_target_splash_child in trail_target.transform)
                                {
                                    trail_target_splash_child.transform.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                                }
                            }

                            // displayOrderTxt redraws from CompletedCount, so the counter falls
                            // only as candies actually land. For example, with totalCount 10 and
                            // this the fourth arrival, it shows 6.
                            order.CompletedCount = order.CompletedCount + 1;
                            displayOrderTxt(candyName);
                        }).SetEase(GamePlayInput.instance.candycollectEase).SetSpeedBased().OnWaypointChange(value =>
                        {
                            // Waypoint 1 is the column waypoint on this path. There the candy pops
                            // to 1.1 for 0.15 s, then shrinks to 0.7 over another 0.15 s.
                            if (value == 1)
                            {
                                candySmall.transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.15f).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    candySmall.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.15f).SetEase(Ease.Linear);
                                });
                            }
                        });
                    }
                    else
                    {
                        // With no stored waypoint, the path is only the start point and the icon
                        // point, using the same timing, ease and speed-based mode as above.
                        candySmall.transform.DOPath(new Vector3[2] { candySmall.transform.position, ordObjPosition }, candycollectDuration, PathType.CatmullRom, PathMode.TopDown2D)
                        .SetDelay(CandyCollectDelay).OnComplete(() =>
                        {
                            destroyCollectCandy(new collectCandyComplete(candySmall, ordObj, temp_blk, 0, null, null));

                            GameObject trail_target = ParticleSpawner.ParticlePool.Spawn("trail_target_splash 1").gameObject;
                            SetLayerRecursively(trail_target, 9);
                            trail_target.transform.SetParent(transform);
                            trail_target.transform.position = new Vector3(ordObj.position.x, ordObj.position.y - 0.25f, -1);

                            if (Constants.showHelp == true && isHelpOn == true)
                            {
                                trail_target.transform.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                                foreach (Transform trail_target_splash_child in trail_target.transform)
                                {
                                    trail_target_splash_child.transform.GetComponent<ParticleSystemRenderer>().sortingOrder = 3;
                                }
                            }
                            // The order is raised and redrawn the same way as in the waypoint
                            // branch.
                            order.CompletedCount = order.CompletedCount + 1;
                            displayOrderTxt(candyName);
                        }).SetEase(GamePlayInput.instance.candycollectEase).SetSpeedBased().OnWaypointChange(value =>
                        {
                            // This path has only two points, so waypoint 1 is the icon itself; the
                            // pop here settles at 0.85 instead of 0.7.
                            if (value == 1)
                            {
                                candySmall.transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.15f).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    candySmall.transform.DOScale(new Vector3(0.85f, 0.85f, 1f), 0.15f).SetEase(Ease.Linear);
                                });
                            }
                        });
                    }
                }
            }


        }
        // The tweens run on their own, so this coroutine ends after one frame, long before the
        // candy lands.
        yield return null;
    }

    /// <summary>
    /// Waits delay seconds, then spawns the same splash as collectAnim on layer 9, 0.25 units below
    /// the target at z -1.
    /// </summary>
    private IEnumerator onTrail_target_splash(Transform traget, float delay = 0, Animator CandySmall = null)
    {
        yield return new WaitForSeconds(delay);
        GameObject trail_target_splash = ParticleSpawner.ParticlePool.Spawn("trail_target_splash 1").gameObject;
        SetLayerRecursively(trail_target_splash, 9);
        trail_target_splash.transform.SetParent(transform);
        trail_target_splash.transform.position = new Vector3(traget.position.x, traget.position.y - 0.25f, -1);
    }

    /// <summary>
    /// objCollectCnt is shared by every caller (candy, fish, jelly, stone), so all of their calls
    /// count toward one total. Each call with isAnim and isCollectAnim both true plays the collect
    /// sound. Only every third call waits delay, triggers "ObjAnim" on the target's Animator when
    /// isAnim is true, and spawns the objective_complete particle 0.15 s later.
    /// </summary>
    private IEnumerator OnObjectiveCompleteParticle(Transform traget, float delay = 0f, bool isAnim = true, bool isCollectAnim = true, bool isParticle = true)
    {
        objCollectCnt++;
        if (isAnim == true && isCollectAnim == true)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectiveCollect));
        }

        // For example, three jelly updates in a row make the count 1, then 2, then 3; only the
        // third one animates the icon and resets the count to 0.
        if (objCollectCnt == 3) //wait for three collected candies and then animate icon.
        {
            objCollectCnt = 0;

            yield return new WaitForSeconds(delay);

            if (isAnim == true)
            {
                if (isCollectAnim == true)
                {
                    if (traget.GetComponent<Animator>() != null)
                    {
                        traget.GetComponent<Animator>().SetTrigger("ObjAnim");
                    }
                }
                else
                {
                    if (traget.GetComponent<Animator>() != null)
                    {
                        traget.GetComponent<Animator>().SetTrigger("ObjAnim");
                    }
                }
            }

            yield return new WaitForSeconds(0.15f);

            if (isParticle == true)
            {
                GameObject objective_complete_particle = ParticleSpawner.ParticlePool.Spawn("objective_complete").gameObject;
                SetLayerRecursively(objective_complete_particle, 9);
                objective_complete_particle.transform.SetParent(transform);
                // The particle sits at z -2, 0.25 units below the icon.
                objective_complete_particle.transform.position = new Vector3(traget.position.x, traget.position.y - 0.25f, -2);
            }
        }
    }

    private IEnumerator resetIt(GameObject go)
    {
        // The wait is speedCount * 2 seconds, so a later change to speedCount changes how long the
        // reset waits. The null check uses Unity's equality, so an object destroyed during the
        // wait is skipped.
        yield return new WaitForSeconds(speedCount * 2);
        if (go != null)
        {
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }
    }

    private void resetScale(GameObject go)
    {
        if (go != null)
        {
            StartCoroutine(resetIt(go));
        }
    }

    /// <summary>
    /// Shrinks the candy to 0.7 and turns it back to zero rotation, both over speedCount / 2. When
    /// the shrink ends, resetScale schedules resetIt, which restores size, turn and colour after a
    /// further speedCount * 2 seconds.
    /// </summary>
    private void ScaleDownCandy(GameObject go)
    {
        if (go != null)
        {
            // With speedCount 11, the scale-down and rotation both last 5.5 seconds.
            go.transform.DOScale(Vector3.one * 0.7f, speedCount / 2).OnComplete(() =>
            {
                resetScale(go);
            });
            go.transform.DORotate(Vector3.zero, speedCount / 2, RotateMode.Fast);
        }
    }

    public AudioClip GetObjHitSound()
    {
        // Every destroy handler in this file takes its hit sound from here, so one change here
        // applies to all of them.
        return GamePlaySounds.instance.collectPunch1;
    }

    /// <summary>
    /// Waits 0.6 s, then shrinks the sprite to 0.7 over 0.55 s.
    /// </summary>
    private IEnumerator RabbitObjectiveCompleteAnim(GameObject candySmall)
    {
        yield return new WaitForSeconds(0.6f);
        candySmall.transform.DOScale(Vector3.one * 0.7f, 0.55f);
    }

    /// <summary>
    /// Ends a fish flight: it destroys the flying object and plays the hit sound. If ingTxt exists,
    /// it shows ingCounter there and feeds the shared three-hit icon counter for the ingredient
    /// icon.
    /// </summary>
    private void destroyCollectFish(collectCandyComplete ccc)
    {
        Destroy(ccc.candySmall.gameObject);
        StartCoroutine(PlayClip(GetObjHitSound()));
        if (ingTxt != null)
        {
            ingTxt.text = ingCounter.ToString();
            StartCoroutine(OnObjectiveCompleteParticle(ingTxt.transform.parent.Find("img-objective"), delay: 0));
        }
    }

    private void destroyCollectBossCandy(collectCandyComplete ccc)
    {
        // The name is read before it is reset to "Candy_1" below; otherwise delayCall2 would
        // always redraw the colour-1 order.
        string name = ccc.candySmall.name;

        // delayCall only waits half a second and touches nothing, so a counter redraw happens only
        // on the delayCall2 branch.
        if (ccc.blk != null && ccc.blk._Candy != null)
        {
            StartCoroutine(delayCall(ccc.blk._Candy.name));
        }
        else
        {
            StartCoroutine(delayCall2(name));
        }

        // Each arrival lowers hitbyuserCount by one.
        hitbyuserCount--;
        // Every splash gets a z 0.001 lower than the one before, so overlapping splashes never
        // share the same depth.
        boss_hit_splash_z = boss_hit_splash_z - 0.001f;
        // The splash prefab is picked from the colour digit at index 6 of the name, which must
        // happen before the rename on the next lines.
        Transform bossSplash = ParticleSpawner.ParticlePool.Spawn("boss_hit_splash_" + ccc.candySmall.name.Substring(6, 1));
        bossSplash.localPosition = new Vector3(ccc.candySmall.transform.localPosition.x, ccc.candySmall.transform.localPosition.y, boss_hit_splash_z);
        ccc.candySmall.name = "Candy_1"; //Reset For Next Block

        ccc.candySmall.transform.localScale = new Vector3(1, 1, 1);
        // resetIt is started before the object goes back to the pool. It still runs speedCount * 2
        // seconds later on the pooled object, because despawning does not make the object null.
        StartCoroutine(resetIt(ccc.candySmall));
        ParticleSpawner.ParticlePool.Despawn(ccc.candySmall.transform);

    }

    /// <summary>
    /// Ends a normal candy flight. If the block still has a candy, only delayCall runs and the
    /// order text is left to the caller (collectAnim calls displayOrderTxt). Otherwise delayCall2
    /// redraws the text from TotalCompletedCount after half a second.
    /// </summary>
    public void destroyCollectCandy(collectCandyComplete ccc)
    {
        string name = ccc.candySmall.name;

        if (ccc.blk != null && ccc.blk._Candy != null)
        {
            StartCoroutine(delayCall(ccc.blk._Candy.name));
        }
        else
        {
            StartCoroutine(delayCall2(name));
        }

        StartCoroutine(PlayClip(GetObjHitSound()));

        if (ccc.targetObj.GetComponent<Animator>() != null)
        {
            ccc.targetObj.GetComponent<Animator>().SetTrigger("ObjAnim");
        }

        // The rename uses the local name read above, so the counter update still sees the candy's
        // real colour.
        ccc.candySmall.name = "Candy_1"; //Reset For Next Block

        ccc.candySmall.transform.localScale = new Vector3(1, 1, 1);
        Destroy(ccc.candySmall);

        // After 0.25 s the icon is punched by +0.05 in x and -0.035 in y for 1 s, with vibrato 10
        // and elasticity 1.
        ccc.targetObj.transform.DOPunchScale(new Vector3(0.05f, -0.035f, 0), 1, 10, 1).SetDelay(0.25f);
    }

    IEnumerator delayCall(string candyName)
    {
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator delayCall2(string candyName)
    {
        yield return new WaitForSeconds(0.5f);
        updateOrderTxt(candyName);
    }

    /// <summary>
    /// Ends a bird flight with the hit sound, an immediate splash at the icon and the same icon
    /// punch as a candy. It redraws no counter.
    /// </summary>
    private void destroyCollectBird(collectCandyComplete ccc)
    {
        string name = ccc.candySmall.name;
        StartCoroutine(delayCall(name));

        StartCoroutine(PlayClip(GetObjHitSound()));
        StartCoroutine(onTrail_target_splash(ccc.targetObj));

        Destroy(ccc.candySmall);

        ccc.targetObj.transform.DOPunchScale(new Vector3(0.05f, -0.035f, 0), 1, 10, 1).SetDelay(0.25f);
    }

    #endregion Private Functions

    #endregion Private

    #region Public

    #region Public Functions

    /// <summary>
    /// --------------------------------------------------------------------------------
    /// destroying the candies when blasting
    /// </summary >
    /// <param name="ccc"></param>
    public void destroyCandiesForColorBlast(collectCandyComplete ccc)
    {
        // Values 1 to 5 pick the clip; at 5 the counter is set to 0 and then raised to 1. The
        // sounds therefore cycle 1, 2, 3, 4, 5, 1, and so on, and a counter starting at 0 plays
        // nothing on the first call.
        if (colorblastSoundCounter == 1)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect1));
        }
        else if (colorblastSoundCounter == 2)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect2));
        }
        else if (colorblastSoundCounter == 3)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect3));
        }
        else if (colorblastSoundCounter == 4)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect4));
        }
        else if (colorblastSoundCounter == 5)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect5));
            colorblastSoundCounter = 0;
        }
        colorblastSoundCounter = colorblastSoundCounter + 1;

        if (ccc != null && ccc.candySmall != null)
        {
            // splashDone is set before the sprite check, so only the first candy handled while it
            // is false can start mixerCollectAnimation, even if its check below fails.
            if (splashDone == false)
            {
                splashDone = true;
                // The colour digit is taken from index 6 of the current sprite name; the Contains
                // check then confirms the sprite name includes "Candy_" plus that digit.
                string candyNo = ccc.candySmall.GetComponent<tk2dSprite>().CurrentSprite.name.Substring(6, 1);
                if (ccc.candySmall.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("Candy_" + candyNo) && ccc.ColorBlast != null)
                {
                    Transform cbb = ccc.ColorBlast.transform;
                    if (cbb != null)
                    {
                        StartCoroutine(mixerCollectAnimation(cbb, int.Parse(candyNo)));
                    }
                }
            }

            //reduce the objective count, when candies get destroyed
            if (ccc.targetObj != null)
            {
                TextMesh tm = ccc.targetObj.GetComponent<TextMesh>();

                if (tm != null)
                {

                    // A countToReduce of zero or less in ccc means a reduction of 1.
                    int countToReduce = 1;
                    if (ccc.countToReduce > 0)
                    {
                        countToReduce = ccc.countToReduce;
                    }

                    // The text is rewritten only while the result stays above zero. For example,
                    // "5" with a reduction of 2 becomes "3", while "2" with a reduction of 2 stays
                    // "2". Text that is not a number makes int.Parse throw.
                    int temp = int.Parse(tm.text) - countToReduce;
                    if (temp > 0)
                        tm.text = temp.ToString();
                }
            }

            // The candy returns to the pool only after the counter step, and only when candySmall
            // is set.
            ParticleSpawner.ParticlePool.Despawn(ccc.candySmall.transform);
        }
    }

    /// <summary>
    /// Resets the candy's scale, returns it to the pool, then lowers the target's TextMesh number
    /// the same way destroyCandiesForColorBlast does: a reduction of 1 unless countToReduce is
    /// positive, written only if the result stays above zero.
    /// </summary>
    public void destroyCandiesForSHC(GameObject candySmall, GameObject targetObj, int countToReduce = 0)
    {
        if (candySmall != null)
        {
            candySmall.transform.localScale = new Vector3(1, 1, 1);
            ParticleSpawner.ParticlePool.Despawn(candySmall.transform);
            if (targetObj != null)
            {
                TextMesh tm = targetObj.GetComponent<TextMesh>();

                if (tm != null)
                {
                    int countToReduceEx = 1;
                    if (countToReduce > 0)
                    {
                        countToReduceEx = countToReduce;
                    }

                    int temp = int.Parse(tm.text) - countToReduceEx;
                    if (temp > 0)
                        tm.text = temp.ToString();
                }
            }
        }
    }

    private void collectAnimCherry(BlockManager b, int candyNo, string name, Transform childCherry)
    {
        // Cherries belong to order 33; without that order, or without a cherry child, nothing
        // changes.
        OrderManager order = OrderDetails.Find(o => o.OrderNo == 33);

        if (childCherry != null && order != null)
        {
            // speedCount drops by 2 only while it is above 10, so from 11 it goes to 9 once and
            // stays there until collectAnim sets it back to 11.
            if (speedCount > 10)
            {
                speedCount = speedCount - 2;
            }

            UpdateCandyCounter(b, false, false);
        }
    }

    #endregion Public Functions

    #endregion

    #region Public OBJ

    public void updateJellyTxt()
    {
        if (jellyTxt != null)
        {
            // isCollectAnim is false, so no collect sound plays, but the call still counts toward
            // the shared three-hit icon animation.
            StartCoroutine(OnObjectiveCompleteParticle(jellyTxt.transform.parent.Find("img-objective"), delay: 0, isCollectAnim: false));
            // At zero or below, the text shows "0" and is disabled; nothing here enables it again.
            if (jellyCounter <= 0)
            {
                jellyTxt.text = "0";
                jellyTxt.enabled = false;
            }
            else
            {
                jellyTxt.text = jellyCounter.ToString();
            }
        }
    }

    public void updateStoneTxt()
    {
        if (stoneTxt != null)
        {
            // Works like updateJellyTxt, using stoneCounter and stoneTxt.
            StartCoroutine(OnObjectiveCompleteParticle(stoneTxt.transform.parent.Find("img-objective"), delay: 0, isCollectAnim: false));
            if (stoneCounter <= 0)
            {
                stoneTxt.text = "0";
                stoneTxt.enabled = false;
            }
            else
            {
                stoneTxt.text = stoneCounter.ToString();
            }
        }
    }

    private void updateTxt_New(OrderManager order, bool DoCheckCompletedCount = false)
    {
        // When DoCheckCompletedCount is true, the count is the number of flights that have landed;
        // otherwise it is TotalCompletedCount. With totalCount 10 and a count of 7 the text shows
        // 3; at a count of 10 or more it shows "0" and is disabled.
        int count = DoCheckCompletedCount ? order.CompletedCount : order.TotalCompletedCount;
        if (count < order.totalCount)
        {
            order.OrderText.text = (order.totalCount - count).ToString();
        }
        else
        {
            order.OrderText.text = "0";
            order.OrderText.enabled = false;
        }

    }

    /// <summary>
    /// Shows ingCounter in ingTxt, or "0" and disables it once the counter is zero or less; nothing
    /// happens when text is null.
    /// </summary>
    void updateIngTxt(Text text, int counter)
    {
        if (text != null)
        {
            if (ingCounter <= 0)
            {
                ingTxt.text = "0";
                ingTxt.enabled = false;
            }
            else
            {
                ingTxt.text = ingCounter.ToString();
            }
        }


    }

    void displayOrderTxt(string candyName)
    {
        if (candyName.Contains("Candy_"))
        {
            // The first seven characters are split on '_' and the second part is parsed:
            // "Candy_3_Anim" gives "Candy_3", then "3", and that matches OrderNo 2. A name shorter
            // than seven characters makes Substring throw.
            int CandyNo = candyName.Substring(0, 7).Split(new char[] { '_' })[1].TryParseInt(-1); //check for CandyNo

            int index = OrderDetails.FindIndex(o => o.OrderNo == (CandyNo - 1));

            if (index > -1)
            {
                // Passing true makes the redraw use CompletedCount, which collectAnim has just
                // raised.
                updateTxt_New(OrderDetails[index], true);
            }
        }
        else if (candyName.Contains("colorBlast"))
        {
            //No need to do it now
        }
        else if (candyName.Contains("ingredient"))
        {
            //No need to do it now
        }
    }

    void updateOrderTxt(string candyName)
    {
        // The branches are checked in order, so a name containing "Candy_" never reaches the later
        // branches.
        if (candyName.Contains("Candy_")) //Normal Candy.
        {
            int CandyNo = candyName.Substring(0, 7).Split(new char[] { '_' })[1].TryParseInt(-1); //check for CandyNo

            int index = OrderDetails.FindIndex(o => o.OrderNo == (CandyNo - 1));

            if (index > -1)
            {
                // Without the flag, updateTxt_New redraws from TotalCompletedCount instead of
                // CompletedCount.
                updateTxt_New(OrderDetails[index]);
            }
        }
        else if (candyName.Contains("colorDiamond"))
        {
            // Color diamonds always use OrderNo 40, and collectibles use OrderNo 42 below.
            int index = OrderDetails.FindIndex(o => o.OrderNo == 40);  //For Color Diamond
            if (index > -1)
            {
                updateTxt_New(OrderDetails[index]);
            }
        }
        else if (candyName.Contains("ingredient"))
        {
            string OrderNumberName = ingTxt.transform.parent.name;
            // The order number is read from index 18 of the ingredient icon's parent name, which
            // is the length of "img-gameobjective-". A parent named "img-gameobjective-7"
            // therefore gives order 7.
            int orderId = int.Parse(OrderNumberName.Substring(18));
            int index = OrderDetails.FindIndex(o => o.OrderNo == orderId); //For Milk Fish,Honey,Bee
            if (index > -1)
            {
                updateIngTxt(ingTxt, ingCounter);
            }
        }
        else if (candyName.Contains("collectible")) //For Soda Can
        {
            int index = OrderDetails.FindIndex(o => o.OrderNo == 42);  //For Soda Bottle
            if (index > -1)
            {
                updateTxt_New(OrderDetails[index]);
            }
        }
    }
    #endregion

    #region Objective marks
    /// <summary>
    /// The tick over a met objective pops in.
    /// </summary>
    IEnumerator rightMarkAnim(GameObject status)
    {
        // The tick is shown, grows from zero to full size over 0.4 s with an OutBack overshoot,
        // and plays the collect sound. The coroutine then waits the same 0.4 s.
        status.SetActive(true);
        status.transform.localScale = Vector3.zero;
        status.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectiveCollect));
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Puts back the size and turn of an objective icon after its punch.
    /// </summary>
    void resetTransforms(GameObject obj)
    {
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// The orders whose candies have all arrived are met: their count shows a tick, and their
    /// numbers go into orderToRemove for the caller to drop.
    /// </summary>
    void UpdateOrderStatus_New(List<int> orderToRemove)
    {
        // An order counts as met once landed flights (CompletedCount) reach totalCount.
        foreach (OrderManager order in OrderDetails)
        {
            // Orders already in orderToRemove are skipped, so calling this again with the same
            // list neither adds duplicates nor replays the tick.
            if (order.CompletedCount >= order.totalCount && !orderToRemove.Contains(order.OrderNo))
            {
                orderToRemove.Add(order.OrderNo);
                if (order.OrderText != null)
                {
                    order.OrderText.text = "0";
                    order.OrderText.enabled = false;
                    // The tick is looked up under the counter's parent at
                    // "img-objective/img-status"; when it is missing, the counter is still hidden.
                    Transform status = order.OrderText.transform.parent.Find("img-objective/img-status");
                    if (status != null)
                    {
                        StartCoroutine(rightMarkAnim(status.gameObject));
                    }
                }
            }
        }
    }

    /// <summary>
    /// A candy bag from the bottom row has reached its order icon.
    /// </summary>
    void destroyCollectCandyBag(collectCandyComplete ccc)
    {
        StartCoroutine(PlayClip(GetObjHitSound()));
        if (ccc.targetObj != null && ccc.targetObj.GetComponent<Animator>() != null)
        {
            ccc.targetObj.GetComponent<Animator>().SetTrigger("ObjAnim");
        }
        // Candy bags always count toward OrderNo 15; the count is redrawn from CompletedCount, so
        // it falls with each bag that arrives.
        OrderManager order = OrderDetails.Find(o => o.OrderNo == 15);
        if (order != null)
        {
            order.CompletedCount++;
            updateTxt_New(order, true);
        }
        Destroy(ccc.candySmall);
    }

    /// <summary>
    /// A bird is free once the glass is off every cell of its cover (its list in princessBlocksList,
    /// which the glass hits empty): it flies to its objective, and the princess objective is met
    /// when none is left.
    /// </summary>
    IEnumerator checkForPrincessObjectiveCompletion()
    {
        // princessBlocks and princessBlocksList are parallel lists matched by index. A cover is
        // freed when its list at the same index in princessBlocksList is empty.
        List<List<BlockManager>> freed = princessBlocks.FindAll(cells => princessBlocksList[princessBlocks.IndexOf(cells)].Count == 0);
        foreach (List<BlockManager> cells in freed)
        {
            // princessBlocksList is trimmed first, while IndexOf can still find the cover in
            // princessBlocks; doing it the other way round would look up an index after the cover
            // was already gone.
            princessBlocksList.RemoveAt(princessBlocks.IndexOf(cells));
            princessBlocks.Remove(cells);
            princessCounter--;
            // Each freed cover is worth 2500 points, and every cell's "princess" child is
            // destroyed.
            AddScore(2500, true);
            foreach (BlockManager b in cells)
            {
                Transform princess = b._Block.Find("princess");
                if (princess != null)
                {
                    Destroy(princess.gameObject);
                }
            }
            // birdFlyDone lets the release sound play only once, however many covers are freed.
            if (!birdFlyDone)
            {
                birdFlyDone = true;
                StartCoroutine(PlayClip(GamePlaySounds.instance.Last_Grapse_free_sound));
            }
        }
        // When any cover was freed, the move counts as successful, the counter shows the remaining
        // number (never below 0), and there is a 0.5 s wait before the objective check.
        if (freed.Count > 0)
        {
            successfullMove = true;
            if (princessTxt != null)
            {
                princessTxt.text = Mathf.Max(princessCounter, 0).ToString();
            }
            yield return new WaitForSeconds(0.5f);
        }
        // The length check guards index 4, and clearing the flag means the tick shows only once,
        // even if this runs again.
        if (objectives.Length > 4 && objectives[4] && princessCounter <= 0)
        {
            objectives[4] = false;
            if (princessTxt != null)
            {
                princessTxt.text = "0";
                princessTxt.enabled = false;
                StartCoroutine(rightMarkAnim(princessTxt.transform.parent.Find("img-objective/img-status").gameObject));
            }
        }
    }
    #endregion
}
