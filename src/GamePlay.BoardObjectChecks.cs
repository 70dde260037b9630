/*
 * Runs the per-move checks for objects on a grid of BlockManager cells held in
 * _BlockList[row][column]. The candy-bag and moving-object coroutines scan each column for its
 * first cell whose _BlockType is above 2. They clear the objects found there, note their columns
 * in affectedColumns, and then wait on UpdateMatchBlocks and CheckAllAffectedColumns to refill.
 * State is shared through fields such as teleportObjectsList, movingDownObjectList,
 * movingUpObjectList, the top* lists, gameOver and gameComplete. Two placement helpers move a
 * candy into a block and turn block types 44, 45 and 47 into 42, 43 and 46. The remaining methods
 * step colour changers, ovens, spread jam, TNT and colour generators once per move.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Works in three passes. It collects one candidate per column, drops the candidates kept back
    /// by a teleport pair, and then removes each remaining bag one at a time. When no bag
    /// qualifies, nothing is waited on and no refill runs.
    /// </summary>
    IEnumerator checkForCandyBag()
    {
        List<BlockManager> candyBagsToDestroy = new List<BlockManager>();
        for (int i = 0; i < TotalColumnCount; i++)
        {
            bool candyFound = false;
            // The scan runs from the last row index back to row 0.
            for (int j = TotalRowCount - 1; j >= 0; j--)
            {
                // candyFound stops the scan at the first cell with _BlockType above 2. If that
                // cell holds no qualifying bag, the column adds nothing, even when a later row
                // would match.
                if (!candyFound && _BlockList[j][i]._BlockType > 2)
                {
                    candyFound = true;
                    BlockManager _item = _BlockList[j][i];
                    if (_item._Candy != null && _item._Candy.tag == "50" && _item._BlockType > 41 && _item._BlockType < 48)//42,43,44,45,46,47
                    {
                        candyBagsToDestroy.Add(_item);
                    }
                }
            }
        }

        List<BlockManager> toBeRemovedFromDestroy = new List<BlockManager>();
        foreach (BlockManager item in candyBagsToDestroy)
        {
            bool throughTeleportMachine = false;
            foreach (List<BlockManager> pair in teleportObjectsList)
            {
                if (pair.Contains(item))
                {
                    // A bag whose block sits at an even index of a teleport pair is marked to
                    // stay. A block at an odd index of a pair does not set the flag.
                    if (pair.IndexOf(item) % 2 == 0)
                        throughTeleportMachine = true;
                }
            }
            if (throughTeleportMachine)
                toBeRemovedFromDestroy.Add(item);
        }
        // Removal runs in its own loop because removing from candyBagsToDestroy inside the foreach
        // over it would throw InvalidOperationException.
        foreach (BlockManager item in toBeRemovedFromDestroy)
        {
            candyBagsToDestroy.Remove(item);
        }

        if (candyBagsToDestroy.Count > 0)
        {
            foreach (BlockManager item in candyBagsToDestroy)
            {
                if (item._Candy != null && item._Candy.tag == "50")
                {
                    var _tempCandy = item._Candy;
                    if (item._Candy != null)
                    {
                        // candyNo is the digit at character index 6 of the candy's name. The name
                        // needs at least seven characters with a digit there, or Substring or
                        // int.Parse throws.
                        int candyNo = int.Parse(item._Candy.name.Substring(6, 1));
                        // The chained Find calls require a "candyBagTeleport" child with a "mask"
                        // child under the block, and a "CandyBag" child under the candy.
                        Transform mask = item._Block.Find("candyBagTeleport").Find("mask");

                        Transform bag = _tempCandy.transform.Find("CandyBag");

                        // Unity's Destroy takes effect at the end of the frame, so childCount
                        // stays the same during this loop and every child of the bag is removed.
                        for (int i1 = 0; i1 < bag.childCount; i1++)
                        {
                            Destroy(bag.GetChild(i1).gameObject);
                        }

                        // Only the height changes: the candy keeps its x and z and tweens to the
                        // mask's world y over 0.5 seconds.
                        _tempCandy.transform.DOMove(new Vector3(_tempCandy.transform.position.x, mask.position.y, _tempCandy.transform.position.z), 0.5f);

                        StartCoroutine(PlayClip(GamePlaySounds.instance.candyBagStepDown, 0));
                        // Because this wait sits inside the loop, each bag adds 0.1 seconds before
                        // the next bag is handled.
                        yield return new WaitForSeconds(0.1f);
                        TextMesh healthText = item._Candy.transform.Find("health").GetComponent<TextMesh>();
                        int health = int.Parse(healthText.text);

                        // _Candy is cleared before recycling so that the refill pass treats the
                        // cell as empty.
                        candyBagList.Remove(item._Candy);
                        item._Candy = null;

                        if (_tempCandy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_tempCandy, false));
                        }

                        if (!affectedColumns.Contains(item._ColumnID))
                        {
                            affectedColumns.Add(item._ColumnID);
                        }

                        // topNo, topCounts and topInterval hold one entry per id, while topCounter
                        // and topCounterId hold one entry per bag. For a repeated id, the count
                        // rises, the health and id go to the front, and "1/" is prefixed, so an
                        // interval of "1" becomes "1/1" and then "1/1/1". A new id is appended
                        // with a count of 1 and an interval of "1".
                        if (topNo.Contains(candyNo + 35))
                        {
                            topCounts[topNo.IndexOf(candyNo + 35)] += 1;
                            topCounter.Insert(0, health.ToString());
                            topCounterId.Insert(0, candyNo + 35);
                            topInterval[topNo.IndexOf(candyNo + 35)] = "1/" + topInterval[topNo.IndexOf(candyNo + 35)];
                        }
                        else
                        {
                            topNo.Add(candyNo + 35);
                            topCounts.Add(1);
                            topInterval.Add("1");
                            topCounter.Add(health.ToString());
                            topCounterId.Add(candyNo + 35);
                        }
                        // candyNo is added once per bag, so the same number can appear more than
                        // once.
                        candyBagToBringForceFully.Add(candyNo);
                    }
                }
            }
            // The 0.5-second wait matches the DOMove duration, so the bags reach the mask before
            // the columns refill.
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(UpdateMatchBlocks(0, true));
            yield return StartCoroutine(CheckAllAffectedColumns(true));
        }
    }

    /// <summary>
    /// Finds saucer-carrying objects tagged "45" that have reached the end of their column in their
    /// direction of travel. It removes only the first one found, hides its saucer, refills the
    /// columns, and then sets gameOver.
    /// </summary>
    IEnumerator checkForMovingObject()
    {
        List<BlockManager> MovingObjectToDestroy = new List<BlockManager>();
        // Each column is scanned twice. Downward movers are checked from the last row index back,
        // and upward movers from row 0 forward. Each scan looks only at its first cell with
        // _BlockType above 2.
        for (int i = 0; i < TotalColumnCount; i++)
        {
            bool candyFound = false;
            bool candyFound2 = false;
            for (int j = TotalRowCount - 1; j >= 0; j--)
            {
                if (!candyFound && _BlockList[j][i]._BlockType > 2)
                {
                    candyFound = true;
                    BlockManager _item = _BlockList[j][i];
                    if (_item._Candy != null && _item._Candy.tag == "45" && _item._Block.Find("robotSaucer") != null && movingDownObjectList.Contains(_item._Candy))
                    {
                        MovingObjectToDestroy.Add(_item);
                    }
                }
            }
            for (int j = 0; j < TotalRowCount; j++)
            {
                if (!candyFound2 && _BlockList[j][i]._BlockType > 2)
                {
                    candyFound2 = true;
                    BlockManager _item = _BlockList[j][i];
                    if (_item._Candy != null && _item._Candy.tag == "45" && _item._Block.Find("robotSaucer") != null && movingUpObjectList.Contains(_item._Candy))
                    {
                        MovingObjectToDestroy.Add(_item);
                    }
                }
            }
        }

        List<BlockManager> toBeRemovedFromDestroy = new List<BlockManager>();
        foreach (BlockManager item in MovingObjectToDestroy)
        {
            bool throughTeleportMachine = false;
            foreach (List<BlockManager> pair in teleportObjectsList)
            {
                if (pair.Contains(item))
                {
                    // The side of a teleport pair that keeps an object depends on its direction.
                    // Downward movers are kept at even indices, and upward movers at odd indices.
                    if (movingDownObjectList.Contains(item._Candy))
                    {
                        if (pair.IndexOf(item) % 2 == 0)
                            throughTeleportMachine = true;
                    }
                    else
                    {
                        if (pair.IndexOf(item) % 2 != 0)
                            throughTeleportMachine = true;
                    }
                }
            }
            if (throughTeleportMachine)
                toBeRemovedFromDestroy.Add(item);
        }
        foreach (BlockManager item in toBeRemovedFromDestroy)
        {
            MovingObjectToDestroy.Remove(item);
        }

        if (MovingObjectToDestroy.Count > 0)
        {
            // destroyedOne records whether the loop below removed an object, which decides
            // gameOver after the refill.
            bool destroyedOne = false;
            foreach (BlockManager item in MovingObjectToDestroy)
            {
                if (item._Candy != null && item._Candy.tag == "45")
                {
                    var _tempCandy = item._Candy;
                    if (item._Candy != null)
                    {
                        destroyedOne = true;
                        Transform saucer = item._Block.Find("robotSaucer");

                        // The mover is taken off whichever direction list holds it, so it is no
                        // longer scanned on later calls.
                        bool movingDown = false;

                        if (movingDownObjectList.Contains(item._Candy))
                            movingDown = true;

                        if (movingDown)
                        {
                            movingDownObjectList.Remove(item._Candy);
                        }
                        else
                        {
                            movingUpObjectList.Remove(item._Candy);
                        }

                        item._Candy = null;

                        if (_tempCandy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_tempCandy, false));
                        }

                        if (!affectedColumns.Contains(item._ColumnID))
                        {
                            affectedColumns.Add(item._ColumnID);
                        }

                        // The saucer is hidden by scaling it to zero. It stays a child of the
                        // block, so Find("robotSaucer") still returns it.
                        saucer.transform.localScale = new Vector3(0, 0, 0);


                        // break ends the loop after the first removal, so one call removes at most
                        // one object even when several qualify.
                        break;
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(UpdateMatchBlocks(0, true));
            yield return StartCoroutine(CheckAllAffectedColumns(true));

            // gameOver is set only after both refill coroutines have finished.
            if (destroyedOne) {
                gameOver = true;
            }
        }
    }
    /// <summary>
    /// Shows the flash object for 1.2 seconds and then hides it again.
    /// </summary>
    IEnumerator teleportFlash(Transform flash)
    {
        flash.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        flash.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lowers every bomb's on-screen counter by one. For example, the text "3" becomes "2". A
    /// counter that reaches exactly zero ends the game: as a win when all the checked objective
    /// flags are false, and as a loss otherwise.
    /// </summary>
    void CheckForBomb()
    {
        foreach (GameObject allBomb in allBombCounter)
        {
            TextMesh clickText = allBomb.GetComponent<TextMesh>();
            // The counter text must parse as an integer. A counter already at 0 goes to -1 and
            // does not trigger again.
            int clicks = int.Parse(clickText.text);
            clicks -= 1;

            clickText.text = clicks.ToString();
            if (clicks == 0)
            {
                if (!objectives[0] && !objectives[1] && !objectives[2])
                {
                    // Indices past the end of objectives count as met. Index 9 is not part of this
                    // test, and objectives needs at least three entries for the test above.
                    if ((objectives.Length > 3 ? !objectives[3] : true) && (objectives.Length > 4 ? !objectives[4] : true) && (objectives.Length > 5 ? !objectives[5] : true) && (objectives.Length > 6 ? !objectives[6] : true) && (objectives.Length > 7 ? !objectives[7] : true) && (objectives.Length > 8 ? !objectives[8] : true) && (objectives.Length > 10 ? !objectives[10] : true))
                    {
                        gameComplete = true;
                        // continue skips the gameOver assignment for this bomb.
                        continue;
                    }
                }

                gameOver = true;
            }
        }
    }

     /// <summary>
     /// Places _Object at the target block's position with z set to _RowID times 0.1, so row 4
     /// gives 0.4. CandyEffect.FallingAnimation then carries out the movement. With keepZzero set,
     /// the start also takes that z, so the fall does not change depth. _Object needs a CandyEffect
     /// component.
     /// </summary>
     void MoveObjectToPosition(GameObject _Object, BlockManager targetBlock, bool keepZzero = true, bool isNewCandy = true)
     {
           if (_Object != null)
           {
               Vector3 start = _Object.transform.localPosition;
               Vector3 end = targetBlock._Block.localPosition;
               end.z = targetBlock._RowID * 0.1f;
               if (keepZzero)
               {
                   start = new Vector3(start.x, start.y, end.z);
                   end = new Vector3(end.x, end.y, end.z);
               }

               _Object.transform.localPosition = start;

               // A move of an object tagged "16" or "62" sets successfullMove.
               if (_Object.tag == "16" || _Object.tag == "62")
               {
                   successfullMove = true;
               }

            _Object.GetComponent<CandyEffect>().FallingAnimation(end, isNewCandy);

               // Once the block is filled, type 44 becomes 42, 45 becomes 43 and 47 becomes 46.
               // Any other type is left unchanged.
               if (targetBlock._BlockType == 44)
                   targetBlock._BlockType = 42;
               else if (targetBlock._BlockType == 45)
                   targetBlock._BlockType = 43;
               else if (targetBlock._BlockType == 47)
                   targetBlock._BlockType = 46;
           }
     }

    /// <summary>
    /// Tweens _Object to the target block's local x and y with DOLocalMove, taking depth from
    /// getCandyLocalPosByRow for the block's row. The tween starts after Delay seconds, and the
    /// block type is changed straight away, without waiting for the tween.
    /// </summary>
    void SetObjectInBlock(GameObject _Object, BlockManager targetBlock, float moveTime, float Delay = 0f)
    {
        if (_Object != null)
        {
            Vector3 start = _Object.transform.localPosition;
            Vector3 end = new Vector3(targetBlock._Block.localPosition.x, targetBlock._Block.localPosition.y, getCandyLocalPosByRow(targetBlock._RowID));

            _Object.transform.localPosition = start;

            _Object.transform.DOLocalMove(end, moveTime).SetDelay(Delay);

            if (targetBlock._BlockType == 44)
                targetBlock._BlockType = 42;
            else if (targetBlock._BlockType == 45)
                targetBlock._BlockType = 43;
            else if (targetBlock._BlockType == 47)
                targetBlock._BlockType = 46;
        }
    }

    /// <summary>
    /// Sets WrapBlastSoundCheck two seconds after the coroutine starts.
    /// </summary>
    IEnumerator EnableWrapBlastSound()
    {
        yield return new WaitForSeconds(2);
        WrapBlastSoundCheck = true;
    }

    /// <summary>
    /// Groups the updated blocks by candy name, using only names found in lst_Ordertype. For each
    /// group and column, it finds the block with the highest _RowID and stores a point one world
    /// unit below it, at z -1, in CandyFallingPositionList[column]. For example, a group with
    /// blocks at rows 3 and 5 of column 2 uses the row-5 block's position with y lowered by 1.
    /// </summary>
    void SetCandyAnimationPosition(List<BlockManager> UpdatedBlocks)
    {
        Dictionary<string, List<BlockManager>> newList = new Dictionary<string, List<BlockManager>>();
        foreach (BlockManager updatedBlock in UpdatedBlocks)
        {
            if (updatedBlock._Candy != null)
            {
                int index = lst_Ordertype.IndexOf(updatedBlock._Candy.name);
                if (index != -1)
                {
                    if (!newList.ContainsKey(lst_Ordertype[index]))
                    {
                        newList.Add(lst_Ordertype[index], new List<BlockManager>() { updatedBlock });
                    }
                    else
                    {
                        newList[lst_Ordertype[index]].Add(updatedBlock);
                    }
                }
            }
        }
        List<BlockManager> temp = new List<BlockManager>();
        foreach (var item in newList)
        {
            temp.Clear();
            for (int i = 0; i < TotalColumnCount; i++)
            {
                temp = item.Value.FindAll(x => x._ColumnID == i).ToList();
                if (temp.Count > 0)
                {
                    BlockManager lastBlock = temp.Aggregate((agg, o) => o._RowID > agg._RowID ? o : agg);
                    Vector3 targetPoint = (lastBlock._Block).transform.position;
                    targetPoint.y = targetPoint.y - 1;
                    targetPoint.z = -1;
                    // Columns with no block in the current group keep whatever value they already
                    // held in CandyFallingPositionList.
                    CandyFallingPositionList[i] = targetPoint;
                }
            }

            // CandyFallingPositionList is stored under the group's key, either as a new entry or
            // by replacing the existing one.
            if (!CandyCollectPosition.ContainsKey(item.Key))
            {
                CandyCollectPosition.Add(item.Key, CandyFallingPositionList);
            }
            else
            {
                CandyCollectPosition[item.Key] = CandyFallingPositionList;
            }
        }
    }

    #region Per-move checks of the board objects
    /// <summary>
    /// Every colour changer on the board takes another colour.
    /// </summary>
    void checkForColorChanger()
    {
        foreach (GameObject changer in colorChangerList)
        {
            // A changer with a null reference is skipped, and so is every changer when ColorComb
            // has fewer than two entries.
            if (changer == null || GameProcess.instance.ColorComb.Count < 2)
            {
                continue;
            }
            int current = changer.name.Substring(6, 1).TryParseInt(0);
            int next = current;
            // Draws from getCandyAsPerProb until the result differs from the colour read from the
            // changer's name.
            while (next == current)
            {
                next = getCandyAsPerProb();
            }
            changeCandyColor(changer, next);
        }
    }

    /// <summary>
    /// The ovens open or close: each shows the other of its "open" and "close" looks.
    /// </summary>
    void checkForOpenClose()
    {
        // Copying into a new list lets both oven lists be walked in one pass.
        List<GameObject> ovens = new List<GameObject>(OpenCloseObjList);
        ovens.AddRange(EMoveOpenCloseObjList);
        foreach (GameObject oven in ovens)
        {
            if (oven == null)
            {
                continue;
            }
            Transform open = oven.transform.Find("open");
            Transform close = oven.transform.Find("close");
            // The two looks are swapped: whichever child was active becomes inactive, and the
            // other becomes active. An oven missing either child keeps its look.
            if (open != null && close != null)
            {
                bool isOpen = open.gameObject.activeSelf;
                open.gameObject.SetActive(!isOpen);
                close.gameObject.SetActive(isOpen);
            }
            // The sound plays at most once while OvenOpenClose stays true, however many ovens
            // there are.
            if (!OvenOpenClose)
            {
                OvenOpenClose = true;
                StartCoroutine(PlayClip(GamePlaySounds.instance.Fruit_Basket_Bounce));
            }
        }
    }

    /// <summary>
    /// A move that collected several fruits at once scores a bonus for each fruit after the first.
    /// </summary>
    void checkForMultiCountScore()
    {
        if (collectionCnt > 1)
        {
            // For example, a collectionCnt of 3 adds (3 - 1) * 100 = 200 points.
            AddScore((collectionCnt - 1) * 100, true, new Vector3(), "-1");
        }
    }

    /// <summary>
    /// Spread jam grows: when no jam was cleared by the move, one plain cell beside a jam cell is
    /// covered by jam.
    /// </summary>
    IEnumerator checkForSpreadJam()
    {
        if (spreadJamUsed)
        {
            // Growth happens only when spreadJamReduced is 0, meaning no jam was cleared this
            // move.
            if (spreadJamReduced == 0)
            {
                List<BlockManager> targets = new List<BlockManager>();
                foreach (BlockManager b in totalUsebleBlockList)
                {
                    // Only cells of type 5 or 6 act as jam sources.
                    if (b._BlockType != 5 && b._BlockType != 6)
                    {
                        continue;
                    }
                    foreach (BlockManager next in b._AdjacentBlocks)
                    {
                        // A neighbour is a candidate when it is of type 46 or 43, holds a candy
                        // tagged "0", has not already been chosen, and is not separated from the
                        // source by a stick.
                        if (next != null && (next._BlockType == 46 || next._BlockType == 43) && next._Candy != null && next._Candy.tag == "0" && !targets.Contains(next) && !MatchIndicator.instance.StickInbetween(b, next))
                        {
                            targets.Add(next);
                        }
                    }
                }
                if (targets.Count > 0)
                {
                    BlockManager target = targets[UnityEngine.Random.Range(0, targets.Count)];
                    // Type 43 becomes 6 and type 46 becomes 5, matching the two source types.
                    target._BlockType = target._BlockType == 43 ? 6 : 5;
                    target._BlockOuterSprite.gameObject.SetActive(true);
                    target._BlockOuterSprite.SetSprite("SpreadJam");
                    target._BlockOuterSprite.transform.localScale = Vector3.zero;
                    target._BlockOuterSprite.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                    // The wait lets the 0.3-second OutBack grow-in finish before the coroutine
                    // returns.
                    yield return new WaitForSeconds(0.3f);
                }
            }
            // The counter is reset on every call so the next move starts counting from 0.
            spreadJamReduced = 0;
        }
    }

    /// <summary>
    /// The TNTs count down one move; one at zero goes off and clears the 3 x 3 square round it.
    /// </summary>
    IEnumerator checkForTNT()
    {
        // Working on a copy lets TNTContainer change during the yields below without breaking this
        // foreach.
        List<GameObject> tnts = new List<GameObject>(TNTContainer);
        foreach (GameObject tnt in tnts)
        {
            if (tnt == null)
            {
                continue;
            }
            Transform counterObj = tnt.transform.Find("counter");
            TextMesh counter = counterObj != null ? counterObj.GetComponent<TextMesh>() : null;
            // left is the displayed count minus one, and the display never drops below 0. For
            // example, "2" becomes 1 and the TNT waits, while "1" becomes 0 and it goes off. A TNT
            // with no "counter" child gets 0 and goes off at once.
            int left = counter != null ? counter.text.TryParseInt(1) - 1 : 0;
            if (counter != null)
            {
                counter.text = Mathf.Max(left, 0).ToString();
            }
            if (left > 0)
            {
                continue;
            }
            // A TNT that no block holds is skipped.
            BlockManager b = GetBlockFromCandy(tnt);
            if (b == null)
            {
                continue;
            }
            StartCoroutine(PlayClip(GamePlaySounds.instance.minesBlast));
            Transform blast = ParticleSpawner.ParticlePool.Spawn("bomb_blast");
            blast.position = new Vector3(b._Block.position.x, b._Block.position.y, -5f);
            List<BlockManager> toDestroy = GetSquareMatrix(b, 3, true, true);
            // matchedBlock is cleared first so the blast removes only this TNT's square.
            matchedBlock.Clear();
            addToMatchedBlock(toDestroy, false, 0, false);
            // Each blast finishes its refill before the next TNT is checked, so blasts happen one
            // after another.
            yield return StartCoroutine(UpdateMatchBlocks(0, true));
            if (affectedColumns.Count > 0)
            {
                yield return StartCoroutine(CheckAllAffectedColumns(false));
            }
        }
    }

    /// <summary>
    /// The colour generators hit this pass give their colour to candies round the board.
    /// </summary>
    IEnumerator checkForColorGenerator()
    {
        if (affectedColorGenerator.Count > 0)
        {
            // A single shuffled list of normal candies is shared by all generators, and index only
            // moves forward. That way, no candy is recoloured twice in one call.
            List<BlockManager> candies = GetNormalCandyBlock();
            ShuffleGenericList(candies);
            int index = 0;
            foreach (BlockManager generator in affectedColorGenerator)
            {
                // A name shorter than seven characters is skipped because the colour digit is read
                // at index 6.
                if (generator._Candy == null || generator._Candy.name.Length < 7)
                {
                    continue;
                }
                int colour = generator._Candy.name.Substring(6, 1).TryParseInt(1);
                // Each generator recolours up to colorGeneratorCount candies until the list runs
                // out. For example, two generators with a count of 3 and five candies recolour 3
                // and then 2.
                for (int i = 0; i < colorGeneratorCount && index < candies.Count; i++, index++)
                {
                    changeCandyColor(candies[index]._Candy, colour);
                    Transform splash = ParticleSpawner.ParticlePool.Spawn("Splash_" + colour);
                    splash.position = new Vector3(candies[index]._Block.position.x, candies[index]._Block.position.y, -2f);
                }
            }
            // Clearing the list means each generator fires only once per hit.
            affectedColorGenerator.Clear();
            yield return new WaitForSeconds(0.3f);
            // Badges are refreshed 0.3 seconds after the recolouring, and this coroutine does not
            // wait for that refresh to finish.
            StartCoroutine(MatchIndicator.instance.SetBadgeOnCandy());
        }
    }
    #endregion
}
