/*
 * Runs the board's turn-based hazards: spiders that jump onto balloon cells and leave webs behind,
 * candy bags that sink one cell per pass (also through teleport pairs), and worms that trade
 * places with a plain candy next to them. MoveSpider advances each spider's counter, pairs the
 * spiders that are due with landing cells, and starts one SwipeSpider coroutine per pair.
 * SwipeSpider empties the start block and calls generateAsPerPro, which picks a case for
 * spiderGenerations to web nearby cells into block type 58. MoveCandyBag collects bags from the
 * bottom up and passes them to movingCandyBagProcess, which chooses targets through
 * FindEndBlockForCandyBag and canReplacedByCandyBag, then reruns match updating and column checks
 * once anything has moved. The movers share the affectedBlockTemp list, the spider code also
 * shares the spiderLaugh flag and affectedColumns, and every move ends by swapping or reassigning
 * the _Candy references of the blocks involved.
 */
using System.Collections.Generic;
using UnityEngine;
using LannoLin;
using System.Collections;
using System.Linq;
using System;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine.Events;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Scans every cell, advances the move counter of each type "2" spider, and makes the spiders
    /// that are due jump to randomly chosen balloon cells. It waits only when at least one jump was
    /// started.
    /// </summary>
    IEnumerator MoveSpider()
    {
        List<BlockManager> spiderBalloon = new List<BlockManager>();
        List<BlockManager> finalList = new List<BlockManager>();

        List<BlockManager> normalBalloon = new List<BlockManager>();
        // Set only when there are at least as many landing cells as spiders that are due, so
        // either every due spider gets a chance to jump or none does.
        bool movePossible = false;

        for (int row = 0; row < TotalRowCount; row++)
        {
            for (int col = 0; col < TotalColumnCount; col++)
            {
                if (_BlockList[row][col]._Candy != null)
                {
                    if (_BlockList[row][col]._Candy.tag == "18")
                    {
                        // A spider keeps its state as text in child TextMesh objects: "type"
                        // selects the behaviour, "counter" counts its moves and "damage" chooses
                        // between the normal and red animations.
                        string spiderType = _BlockList[row][col]._Candy.transform.Find("type").GetComponent<TextMesh>().text;
                        TextMesh spiderLife = _BlockList[row][col]._Candy.transform.Find("counter").GetComponent<TextMesh>();
                        // int.Parse throws if the counter text is not a number; GenerateSpider
                        // writes "0" when it creates the spider.
                        int increment = int.Parse(spiderLife.text);

                        // Only type "2" spiders count moves here, so other spider types never jump
                        // from this method.
                        if (spiderType == "2")
                        {
                            increment++;
                            // spiderInterval must not be zero, because int modulo by zero throws.
                            // With spiderInterval 3 the counter reaches 3, 6, 9 and 12 on jump
                            // turns, and at 12 (3 × 4) the laugh animation is also chosen.
                            if (increment%(spiderInterval*4)==0)
                            {
                                spiderLaugh = true;
                            }
                            if (increment % (spiderInterval) == 0)
                            {
                                spiderBalloon.Add(_BlockList[row][col]);
                            }
                            // The incremented counter is written back into the TextMesh, so it
                            // persists until the next call.
                            spiderLife.text = "" + increment;
                        }

                    }
                    // Landing cells are plain candies (tag "0") on block type 46. This check runs
                    // for every candy, not only for spiders.
                    if ((_BlockList[row][col]._Candy.tag == "0") && (_BlockList[row][col]._BlockType == 46))
                    {
                        normalBalloon.Add(_BlockList[row][col]);
                    }
                }

            }
        }
        // finalList and spiderBalloon name the same list object, so the shuffle below reorders
        // both.
        finalList = spiderBalloon;
        if (normalBalloon.Count >= finalList.Count)
        {
            movePossible = true;
            // Shuffling both lists randomises which spider is matched first and which landing cell
            // it takes.
            ShuffleGenericList(finalList);
            ShuffleGenericList(normalBalloon);
        }
        // Nothing happens when no spider is due, even if landing cells exist.
        if (movePossible && finalList.Count > 0)//can you move balloon
        {
            // Input is turned off here while the jumps are running.
            InputController.Instance.DisableInput();
            // The right, down and right-down neighbours of each jumping spider form the 2×2 area
            // that case 1 of spiderGenerations webs. No spider may land there. Null neighbours at
            // the board edge are simply stored, and Contains on them does no harm.
            List<BlockManager> unavailableBlocks = new List<BlockManager>();
            for (int i = 0; i < finalList.Count; i++)
            {
                unavailableBlocks.Add(finalList[i]._RightAdjacentBlock);
                unavailableBlocks.Add(finalList[i]._DownAdjacentBlock);
                unavailableBlocks.Add(finalList[i]._RightDownAdjacentBlock);

            }
            List<BlockManager> doneBlocks = new List<BlockManager>();
            // Each spider takes the first landing cell in shuffled order that is neither already
            // claimed (doneBlocks) nor inside a web area. If no cell is left, that spider stays
            // put.
            for (int j = 0; j < finalList.Count; j++)
            {
                BlockManager endBlock = null;
                for (int k = 0; k < normalBalloon.Count; k++)
                {
                    if(!doneBlocks.Contains(normalBalloon[k]) && !unavailableBlocks.Contains(normalBalloon[k]))
                    {
                        endBlock = normalBalloon[k];
                        doneBlocks.Add(endBlock);
                        break;
                    }
                }
                if (endBlock != null)
                    StartCoroutine(SwipeSpider(finalList[j], endBlock));
            }
            // Without a laugh, SwipeSpider runs 0.1 + 0.25 + 0.25 + 0.5 + 0.8 = 1.9s before its
            // final trigger. A laugh adds 1.5s, which is why this wait is longer.
            if (spiderLaugh)
            {
                yield return new WaitForSeconds(3f);

            }
            else
            {
                yield return new WaitForSeconds(2f);
            }

        }


    }

    /// <summary>
    /// Moves one spider from startBlock onto the candy at endBlock. It leaves a generated piece at
    /// the start cell, recycles the target candy and records both cells as affected.
    /// </summary>
    IEnumerator SwipeSpider(BlockManager startBlock, BlockManager endBlock)
    {
        GameObject bug = startBlock._Candy;
        // The 0.1s delay lets the board settle. Either piece may have been removed in the
        // meantime, so both are checked again before anything is done.
        yield return new WaitForSeconds(0.1f);
        if (bug != null && endBlock._Candy != null)
        {
            Transform spiderObj = bug.transform.Find("SpiderObject");

            string damage = bug.transform.Find("damage").GetComponent<TextMesh>().text;
            // The start block is emptied before generateAsPerPro runs, so spiderGenerations always
            // spawns a fresh candy there rather than reusing the spider.
            startBlock._Candy = null;
            /*spider animation start*/


            if (damage == "0")
            {
                spiderObj.GetComponent<Animator>().SetTrigger("throw");
            }
            else
            {
                spiderObj.GetComponent<Animator>().SetTrigger("redthrow");
            }


            // The piece is generated partway through the throw animation, 0.25s after it starts.
            yield return new WaitForSeconds(0.25f);
            generateAsPerPro(startBlock, "2");

            yield return new WaitForSeconds(0.25f);
            // spiderLaugh is a field that MoveSpider set for this turn. It adds a smile then an up
            // animation, 1.5s in total, before the spider travels.
            if (spiderLaugh)
            {
                if (damage == "0")
                {
                    spiderObj.GetComponent<Animator>().SetTrigger("smile");
                    yield return new WaitForSeconds(1.0f);
                    spiderObj.GetComponent<Animator>().SetTrigger("up");
                }
                else
                {

                    spiderObj.GetComponent<Animator>().SetTrigger("redsmile");
                    yield return new WaitForSeconds(1.0f);
                    spiderObj.GetComponent<Animator>().SetTrigger("redup");
                }
                yield return new WaitForSeconds(0.5f);

            }
            else
            {
                if (damage == "0")
                {
                    spiderObj.GetComponent<Animator>().SetTrigger("up");
                }
                else
                {

                    spiderObj.GetComponent<Animator>().SetTrigger("redup");
                }
                yield return new WaitForSeconds(0.5f);
            }
            /*spider animation end*/
            bug.transform.DOMove(new Vector3(endBlock._Candy.transform.position.x, endBlock._Candy.transform.position.y, endBlock._Candy.transform.position.z), 0.8f);
            // The tween started just above carries the spider to the target candy's position over
            // 0.8s. The target candy is then unlinked from endBlock and recycled, and the spider
            // takes its place in the block's reference.
            GameObject candyToHandlePowerUpCollect = endBlock._Candy;

            if (endBlock._Candy != null)
            {
                endBlock._Candy = null;
                if (candyToHandlePowerUpCollect != null)
                    StartCoroutine(RecycleThisCandy(candyToHandlePowerUpCollect, false));
            }
            GameObject _TempCandy = bug;
            endBlock._Candy = _TempCandy;
            // The flag is cleared once per jump. Every jump of the same turn has already read it
            // at this point, because each one reaches its check at the same delay.
            spiderLaugh = false;
            // Recording the column and both blocks lets later refill and match passes look only at
            // the cells this jump touched.
            if (!affectedColumns.Contains(endBlock._ColumnID))
            {
                affectedColumns.Add(endBlock._ColumnID);
            }
            if (!affectedBlockTemp.Contains(startBlock))
            {
                affectedBlockTemp.Add(startBlock);
            }
            if (!affectedBlockTemp.Contains(endBlock))
            {
                affectedBlockTemp.Add(endBlock);
            }
            // The 0.8s wait matches the move tween, so the landing animation ("down" or "reddown")
            // plays only after the spider arrives.
            yield return new WaitForSeconds(0.8f);
            if (damage == "0")
            {
                spiderObj.GetComponent<Animator>().SetTrigger("down");
            }
            else
            {
                spiderObj.GetComponent<Animator>().SetTrigger("reddown");
            }
        }
    }
    /// <summary>
    /// Picks what a type "2" spider leaves behind and passes that case number to spiderGenerations.
    /// For any other type this method does nothing.
    /// </summary>
    void generateAsPerPro(BlockManager b, string type)
    {
        if (type == "2")
        {
            // -1 means no cumulative bucket was hit. It can stay -1 when the configured
            // percentages add up to less than 100.
            int generateItemProb = -1;
            int itemToGen = 0;
            if (spiderSurpriseProb.Count > 0)
            {
                generateItemProb = -1;

                // With int arguments Unity's Random.Range excludes the upper bound, so rand is a
                // whole number from 0 to 99.
                float rand = UnityEngine.Random.Range(0, 100);

                // Bucket i is chosen when rand falls below the sum of the probabilities 0..i.
                // Example: with probabilities [30, 50], the sums are 30 and 80. rand 45 picks
                // index 1, and rand 90 hits no bucket.
                for (int i = 0; i < spiderSurpriseProb.Count; i++)
                {
                    float tempProb = 0;
                    for (int j = i; j >= 0; j--)
                        tempProb += spiderSurpriseProb[j];
                    if (rand < tempProb)
                    {
                        generateItemProb = i;
                        break;
                    }
                }
                if (generateItemProb == -1)
                {
                    // When no bucket is hit, the result is a uniform pick from spiderSurprise.
                    // This assumes spiderSurprise has at least as many entries as
                    // spiderSurpriseProb.
                    int i = UnityEngine.Random.Range(0, spiderSurprise.Count);
                    itemToGen = spiderSurprise[i];
                }
                else
                {
                    itemToGen = spiderSurprise[generateItemProb];
                }
            }
            else
            {
                // With no configured probabilities, one of the four web cases handled by
                // spiderGenerations is chosen with equal chance.
                List<int> spider2EnemyList = new List<int>() {0, 1, 3, 5 };
                ShuffleGenericList(spider2EnemyList);
                itemToGen = spider2EnemyList[0];
            }
            spiderGenerations(b, itemToGen);
        }
    }

    /// <summary>
    /// Shows the web overlay on a block 1.2s after spiderGenerations turned it into type 58, so the
    /// net appears after the particle effect. If the block is no longer type 58 by then, nothing is
    /// shown.
    /// </summary>
    private IEnumerator enableSpiderWeb(BlockManager blk)
    {
        // The sprite reference is captured before the wait, so the overlay shown is the one that
        // existed when the web was applied.
        var BlockOuterSprite = blk._BlockOuterSprite;
        yield return new WaitForSeconds(1.2f);
        if (blk._BlockType == 58)
        {
            BlockOuterSprite.gameObject.SetActive(true);
            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// A cell can be webbed only if its block type is 43 to 51, it is not a princess, ring or
    /// ice-cream block, and it holds no candy with one of the listed tags. An empty cell of a valid
    /// type can be webbed. Type 58 lies outside the range, so a cell is never webbed twice.
    /// </summary>
    bool canAttackWeb(BlockManager blk)
    {
        bool res = false;
        List<string> tags = new List<string>() { "11", "16", "18", "23", "24", "29" , "62"};
        {
            if (blk._BlockType > 41 && blk._BlockType < 52 && !isPrincessBlock(blk, true) && !isRingggBlock(blk) && !isIceCreamBlock(blk))
            {
                if (!(blk._Candy != null && tags.Contains(blk._Candy.tag)))
                {
                    res = true;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Spawns a candy at b if it is empty, puts it at b's cell position, then webs the cells chosen
    /// by caseId. Any caseId other than 0, 1, 3 or 5 only does the spawn and placement.
    /// </summary>
    void spiderGenerations(BlockManager b, int caseId)
    {
        if (b._Candy == null)
        {
            b._Candy = CandyGenerator.instance.GetNewCandyFromCandySpawner(b._Candy);
        }
        // The z coordinate comes from getCandyLocalPosByRow, so the candy takes the depth used for
        // its row.
        b._Candy.transform.localPosition = new Vector3(b._Block.localPosition.x, b._Block.localPosition.y, getCandyLocalPosByRow(b._RowID));

        switch (caseId)
        {
            // Case 1 webs the 2×2 square with b at its top-left: rows +0 and +1, columns +0 and
            // +1. Cells past the last row or column are skipped.
            case 1:
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        if (b._RowID + i < TotalRowCount && b._ColumnID + j < TotalColumnCount)
                        {
                            BlockManager _NewBlockToSquash = _BlockList[b._RowID + i][b._ColumnID + j];
                            if (canAttackWeb(_NewBlockToSquash))
                            {
                                var BlockOuterSprite = _NewBlockToSquash._BlockOuterSprite;

                                // Before the block becomes type 58, its previous type number is
                                // stored as text in the overlay sprite's tag.
                                BlockOuterSprite.tag = _NewBlockToSquash._BlockType.ToString();
                                // The block type is changed immediately, while the overlay appears
                                // 1.2s later through enableSpiderWeb. Its type check passes only
                                // because type 58 is set here in the same frame.
                                StartCoroutine(enableSpiderWeb(_NewBlockToSquash));
                                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("1_box");
                                _NewBlockToSquash._BlockType = 58;
                                
                                // The net particle is placed 0.1 in front of the overlay sprite's
                                // z, at the block's x and y.
                                var particle = ParticleSpawner.ParticlePool.Spawn("bug_spider_net").gameObject;
                                var pos = new Vector3(_NewBlockToSquash._Block.position.x, _NewBlockToSquash._Block.position.y,
                                    _NewBlockToSquash._BlockOuterSprite.transform.position.z - 0.1f);
                                particle.transform.position = pos;
                            }
                        }
                    }
                }
                break;
            // Case 3 webs b and the cell in the next column of the same row; j stays 0.
            case 3:
                for (int i = 0; i < 2; i++)
                {
                    int j = 0;
                    if (b._RowID + j < TotalRowCount && b._ColumnID + i < TotalColumnCount)
                    {
                        BlockManager _NewBlockToSquash = _BlockList[b._RowID + j][b._ColumnID + i];
                        if (canAttackWeb(_NewBlockToSquash))
                        {
                            var BlockOuterSprite = _NewBlockToSquash._BlockOuterSprite;
                            BlockOuterSprite.tag = _NewBlockToSquash._BlockType.ToString();
                            StartCoroutine(enableSpiderWeb(_NewBlockToSquash));
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("1_box");
                            _NewBlockToSquash._BlockType = 58;

                            var particle = ParticleSpawner.ParticlePool.Spawn("bug_spider_net").gameObject;
                            var pos = new Vector3(_NewBlockToSquash._Block.position.x, _NewBlockToSquash._Block.position.y,
                                _NewBlockToSquash._BlockOuterSprite.transform.position.z - 0.1f);
                            particle.transform.position = pos;
                        }
                    }
                }
                break;
            // Case 5 webs b and the cell in the next row of the same column.
            case 5:
                for (int i = 0; i < 2; i++)
                {
                    int j = 0;
                    if (b._RowID + i < TotalRowCount && b._ColumnID + j < TotalColumnCount)
                    {
                        BlockManager _NewBlockToSquash = _BlockList[b._RowID + i][b._ColumnID + j];
                        if (canAttackWeb(_NewBlockToSquash))
                        {
                            var BlockOuterSprite = _NewBlockToSquash._BlockOuterSprite;
                            BlockOuterSprite.tag = _NewBlockToSquash._BlockType.ToString();
                            StartCoroutine(enableSpiderWeb(_NewBlockToSquash));
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("1_box");
                            _NewBlockToSquash._BlockType = 58;

                            var particle = ParticleSpawner.ParticlePool.Spawn("bug_spider_net").gameObject;
                            var pos = new Vector3(_NewBlockToSquash._Block.position.x, _NewBlockToSquash._Block.position.y,
                                _NewBlockToSquash._BlockOuterSprite.transform.position.z - 0.1f);
                            particle.transform.position = pos;
                        }
                    }
                }
                break;
            // Case 0 webs only b itself.
            case 0:
                BlockManager _NewBlockToSquash1 = _BlockList[b._RowID][b._ColumnID];
                if (canAttackWeb(_NewBlockToSquash1))
                {
                    var BlockOuterSprite = _NewBlockToSquash1._BlockOuterSprite;

                    BlockOuterSprite.tag = _NewBlockToSquash1._BlockType.ToString();
                    StartCoroutine(enableSpiderWeb(_NewBlockToSquash1));
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("1_box");
                    _NewBlockToSquash1._BlockType = 58;

                    var particle = ParticleSpawner.ParticlePool.Spawn("bug_spider_net").gameObject;
                    var pos = new Vector3(_NewBlockToSquash1._Block.position.x, _NewBlockToSquash1._Block.position.y,
                        _NewBlockToSquash1._BlockOuterSprite.transform.position.z - 0.1f);
                    particle.transform.position = pos;
                }
                break;
        }
    }

    /// <summary>
    /// Collects every bag (tag "50") on block types 42 to 47, starting from the bottom row and the
    /// rightmost column. Lower bags therefore move first and free the cells that the bags above
    /// will fall into.
    /// </summary>
    public IEnumerator MoveCandyBag()
    {
        List<BlockManager> candyBagBlocks = new List<BlockManager>();

        for (int i = TotalRowCount - 1; i >= 0; i--)
        {
            for (int j = TotalColumnCount - 1; j >= 0; j--)
            {
                BlockManager b = _BlockList[i][j];
                if (b._Candy != null && (b._Candy.tag == "50") && (b._BlockType > 41 && b._BlockType < 48))
                {
                    candyBagBlocks.Add(b);
                }
            }
        }

        // Called with its defaults, the process runs one pass that allows diagonal moves
        // immediately, because checkingAgain is true.
        yield return StartCoroutine(movingCandyBagProcess(candyBagBlocks));
    }

    /// <summary>
    /// Moves each listed bag at most once per turn, either through a teleport pair or down or
    /// diagonally down. doneCandyBags holds the bag objects already moved and is passed along to
    /// the deferred pass. first makes only the first move of the turn wait before animating.
    /// affected records whether anything moved, and if so the match and column checks run at the
    /// end.
    /// </summary>
    private IEnumerator movingCandyBagProcess(List<BlockManager> candyBagBlocks, bool affected = false, bool checkingAgain = true,
        List<GameObject> doneCandyBags = null, bool first = true)
    {
        if (doneCandyBags == null)
            doneCandyBags = new List<GameObject>();

        if (candyBagBlocks.Count > 0)
        {
            List<BlockManager> candyBagToCheckAgain = new List<BlockManager>();

            foreach (var b in candyBagBlocks)
            {
                // A bag already moved this turn, for example as part of a teleport chain, is
                // skipped when its block comes up again in the scan.
                if (!doneCandyBags.Contains(b._Candy))
                {
                    // A bag with a NewBag child does not move in this pass. The child is destroyed
                    // instead, so the bag moves on a later pass.
                    if (b._Candy.transform.Find("NewBag") == null)
                    {
                        BlockManager startBlock = b;
                        BlockManager endBlock = null;

                        bool candyBagThroughTeleport = false;

                        if (teleportObjectsList.Count > 0)
                        {
                            List<BlockManager> reqList = null;

                            int teleportIndex = 0;
                            int listIndex = 0;
                            int indexInColumns = 0;

                            // Each teleport list pairs blocks: an entry at an even index sends to
                            // the block at the next index. The last matching list wins. listIndex
                            // also selects the matching column list in teleportColumns.
                            foreach (var list in teleportObjectsList)
                            {
                                if (list.Contains(b) && list.IndexOf(b) % 2 == 0)
                                {
                                    teleportIndex = list.IndexOf(b);
                                    listIndex = teleportObjectsList.IndexOf(list);
                                    indexInColumns = teleportColumns[listIndex].IndexOf(b);
                                    reqList = list;
                                }
                            }

                            // The bag teleports only if the exit block can accept a bag; otherwise
                            // it falls through to an ordinary move.
                            if (reqList != null && canReplacedByCandyBag(reqList[teleportIndex + 1]))
                            {
                                // When the exit already holds a bag, the unbroken run of bag cells
                                // after the entry in teleportColumns[listIndex] is moved first.
                                // The run is reversed so that its last cell moves first, and each
                                // of those bags goes through FindEndBlockForCandyBag.
                                if (reqList[teleportIndex + 1]._Candy.tag == "50")
                                {
                                    bool found = false;
                                    List<BlockManager> finalList = new List<BlockManager>();

                                    for (int i = indexInColumns + 1; i < teleportColumns[listIndex].Count; i++)
                                    {
                                        var bl = teleportColumns[listIndex][i];
                                        if (bl._Candy != null && bl._Candy.tag == "50")
                                        {
                                            finalList.Add(bl);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    finalList.Reverse();
                                    foreach (var bl in finalList)
                                    {
                                        if (!doneCandyBags.Contains(bl._Candy))
                                        {
                                            BlockManager currStartBlock = bl;
                                            BlockManager currEndBlock = FindEndBlockForCandyBag(bl, checkingAgain, candyBagToCheckAgain);

                                            if (currEndBlock != null)
                                            {
                                                doneCandyBags.Add(currStartBlock._Candy);

                                                CandyBagSwapingAnimation(currStartBlock, currEndBlock);

                                                affected = true;
                                                if (!affectedBlockTemp.Contains(currStartBlock))
                                                {
                                                    affectedBlockTemp.Add(currStartBlock);
                                                }
                                                if (!affectedBlockTemp.Contains(currEndBlock))
                                                {
                                                    affectedBlockTemp.Add(currEndBlock);
                                                }
                                                found = true;
                                            }
                                        }
                                    }
                                    // The extra 0.3s wait lets that chain finish before the
                                    // teleport swap starts.
                                    if (found)
                                    {
                                        yield return new WaitForSeconds(0.3f);
                                    }
                                }

                                // From here the bag counts as moved through the teleport, so the
                                // ordinary move below is skipped even if the chain found no space.
                                candyBagThroughTeleport = true;
                                if (first)
                                {
                                    first = false;
                                    yield return new WaitForSeconds(0.2f);
                                }
                                // The teleport is a swap: the bag and the exit's piece slide into
                                // their masks over 0.5s, trade positions instantly while hidden,
                                // then slide out to the other block.
                                endBlock = reqList[teleportIndex + 1];

                                var startMask = startBlock._Block.Find("teleport").Find("mask");
                                var endMask = endBlock._Block.Find("teleport").Find("mask");

                                startBlock._Candy.transform.DOMove(new Vector3(startBlock._Candy.transform.position.x, startMask.position.y, startMask.transform.position.z), 0.5f);
                                endBlock._Candy.transform.DOMove(new Vector3(endBlock._Candy.transform.position.x, endMask.position.y, endMask.transform.position.z), 0.5f);

                                StartCoroutine(PlayClip(GamePlaySounds.instance.candyBagStepDown, 0f));

                                yield return new WaitForSeconds(0.5f);

                                // Swapping world positions during the 0.5s wait makes each piece
                                // come out of the opposite mask.
                                Vector3 tempPosition = startBlock._Candy.transform.position;
                                startBlock._Candy.transform.position = endBlock._Candy.transform.position;
                                endBlock._Candy.transform.position = tempPosition;

                                startBlock._Candy.transform.
                                DOMove(new Vector3(endBlock._Block.transform.position.x, endBlock._Block.position.y, startBlock._Candy.transform.position.z), 0.5f);
                                endBlock._Candy.transform.
                                DOMove(new Vector3(startBlock._Block.transform.position.x, startBlock._Block.position.y, endBlock._Candy.transform.position.z), 0.5f)
                                    .OnComplete(() =>
                                   {
                                       // Once the slide-out ends, each piece's z is reset to its
                                       // row's depth. The lambda reads _Candy when it runs, and by
                                       // then the references below have been swapped, so each
                                       // block's new piece is the one corrected.
                                       startBlock._Candy.transform.localPosition = new Vector3(startBlock._Candy.transform.localPosition.x,
                                       startBlock._Candy.transform.localPosition.y, getCandyLocalPosByRow(startBlock._RowID));

                                       endBlock._Candy.transform.localPosition = new Vector3(endBlock._Candy.transform.localPosition.x,
                                       endBlock._Candy.transform.localPosition.y, getCandyLocalPosByRow(endBlock._RowID));
                                   });

                                // The bag is marked done before the swap, while startBlock still
                                // holds it.
                                doneCandyBags.Add(startBlock._Candy);

                                GameObject _TempCandy = startBlock._Candy;
                                startBlock._Candy = endBlock._Candy;
                                endBlock._Candy = _TempCandy;

                                affected = true;
                                if (!affectedBlockTemp.Contains(startBlock))
                                {
                                    affectedBlockTemp.Add(startBlock);
                                }
                                if (!affectedBlockTemp.Contains(endBlock))
                                {
                                    affectedBlockTemp.Add(endBlock);
                                }

                                // A bag arriving through a teleport changes the exit block type:
                                // 44 becomes 42, 45 becomes 43 and 47 becomes 46. Other types stay
                                // as they are.
                                if (endBlock._BlockType == 44)
                                {
                                    endBlock._BlockType = 42;
                                }
                                else if (endBlock._BlockType == 45)
                                {
                                    endBlock._BlockType = 43;
                                }
                                else if (endBlock._BlockType == 47)
                                {
                                    endBlock._BlockType = 46;
                                }
                                yield return new WaitForSeconds(0.5f);
                            }
                        }

                        // Ordinary move: straight down if possible, otherwise diagonally. An empty
                        // result leaves the bag where it is.
                        if (!candyBagThroughTeleport)
                        {
                            endBlock = FindEndBlockForCandyBag(b, checkingAgain, candyBagToCheckAgain);

                            if (endBlock != null)
                            {
                                // Only the first move of the turn waits 0.8s. The same flag is
                                // shared with the teleport branch and carried into the deferred
                                // pass.
                                if (first)
                                {
                                    first = false;
                                    yield return new WaitForSeconds(0.8f);
                                }

                                doneCandyBags.Add(startBlock._Candy);

                                CandyBagSwapingAnimation(startBlock, endBlock);

                                affected = true;
                                if (!affectedBlockTemp.Contains(startBlock))
                                {
                                    affectedBlockTemp.Add(startBlock);
                                }
                                if (!affectedBlockTemp.Contains(endBlock))
                                {
                                    affectedBlockTemp.Add(endBlock);
                                }
                            }
                        }
                    }
                    else
                    {
                        Destroy(b._Candy.transform.Find("NewBag").gameObject);
                    }
                }

            }

            // Bags whose diagonal move was held back (checkingAgain false) get a second pass with
            // checkingAgain true, after every straight-down move has had its chance. affected,
            // doneCandyBags and first carry over into that pass.
            if (!checkingAgain && candyBagToCheckAgain.Count > 0)
            {
                yield return StartCoroutine(movingCandyBagProcess(candyBagToCheckAgain, affected, true, doneCandyBags, first));
            }
            else if (affected)
            {
                // The 0.5s wait lets the move tweens finish before matches are recomputed and the
                // affected columns are checked.
                yield return new WaitForSeconds(0.5f);

                yield return StartCoroutine(UpdateMatchBlocks());
                yield return StartCoroutine(CheckAllAffectedColumns(true));
            }
        }
    }

    /// <summary>
    /// Animates a bag trading places with the piece below it, then swaps the two blocks' _Candy
    /// references. The swap has to come last, because every tween above reads the references as
    /// they were before it.
    /// </summary>
    private void CandyBagSwapingAnimation(BlockManager startBlock, BlockManager endBlock)
    {
        // The bag's z is nudged by -0.1 before the two pieces cross.
        startBlock._Candy.transform.
            position = new Vector3(startBlock._Candy.transform.position.x, startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z - 0.1f);
        // The bag grows to 1.5× while the other piece shrinks to 0.5× over 0.15s. Both return to
        // 1× over 0.1s after a 0.15s delay, ending about when the 0.2s placement does.
        startBlock._Candy.transform.DOScale(new Vector3(1.5f, 1.5f, startBlock._Candy.transform.localScale.z), 0.15f);
        endBlock._Candy.transform.DOScale(new Vector3(0.5f, 0.5f, endBlock._Candy.transform.localScale.z), 0.15f);

        startBlock._Candy.transform.DOScale(new Vector3(1f, 1f, startBlock._Candy.transform.localScale.z), 0.1f)
            .SetDelay(0.15f);
        endBlock._Candy.transform.DOScale(new Vector3(1f, 1f, endBlock._Candy.transform.localScale.z), 0.1f)
            .SetDelay(0.15f);

        SetObjectInBlock(startBlock._Candy, endBlock, 0.2f);
        SetObjectInBlock(endBlock._Candy, startBlock, 0.2f);

        StartCoroutine(AnimateCandyBagDown(startBlock._Candy));

        StartCoroutine(PlayClip(GamePlaySounds.instance.candyBagStepDown, 0.2f));

        GameObject _TempCandy = startBlock._Candy;
        startBlock._Candy = endBlock._Candy;
        endBlock._Candy = _TempCandy;
    }

    /// <summary>
    /// Returns the cell a bag should move to, or null. Straight down wins if that cell can take a
    /// bag and no stick lies between the two cells. Otherwise a diagonal below is tried.
    /// </summary>
    private BlockManager FindEndBlockForCandyBag(BlockManager b, bool checkingAgain, List<BlockManager> candyBagToCheckAgain)
    {
        BlockManager endBlock = null;
        if (canReplacedByCandyBag(b._DownAdjacentBlock) && (!MatchIndicator.instance.StickInbetween(b, b._DownAdjacentBlock)))
        {
            endBlock = b._DownAdjacentBlock;
        }
        else
        {
            bool leftAvailable = canReplacedByCandyBag(b._LeftDownAdjacentBlock);
            bool rightAvailable = canReplacedByCandyBag(b._RightDownAdjacentBlock);
            if (leftAvailable || rightAvailable)
            {
                if (leftAvailable && rightAvailable)
                {
                    // With int arguments Random.Range returns 1 or 2, so each diagonal is chosen
                    // half of the time when both are open.
                    int rnd = UnityEngine.Random.Range(1, 3);

                    if (rnd == 1)
                        endBlock = b._LeftDownAdjacentBlock;
                    else
                        endBlock = b._RightDownAdjacentBlock;
                }
                else if (leftAvailable)
                {
                    endBlock = b._LeftDownAdjacentBlock;
                }
                else if (rightAvailable)
                {
                    endBlock = b._RightDownAdjacentBlock;
                }
            }

            // In a pass with checkingAgain false, every bag that cannot go straight down is queued
            // for the second pass and gets null here. This happens even when neither diagonal is
            // open.
            if (!checkingAgain)
            {
                endBlock = null;
                candyBagToCheckAgain.Add(b);
            }
        }
        return endBlock;
    }

    IEnumerator AnimateCandyBagDown(GameObject Candy)
    {
        // Waiting zero seconds moves the trigger to the next frame, after the swap and the
        // placement calls of this frame.
        yield return new WaitForSeconds(0);
        Animator candyBagAnimator = Candy.transform.Find("CandyBag").transform.GetComponent<Animator>();
        candyBagAnimator.SetTrigger("candyDown");
    }

    /// <summary>
    /// A cell can take a bag only if it exists, its block type is 42 to 47, it holds a candy whose
    /// tag is not listed, and that candy is not part of any powerBlastBigObj group. An empty cell
    /// is rejected. Bags (tag "50") are not listed, so a bag can trade places with another bag.
    /// </summary>
    private bool canReplacedByCandyBag(BlockManager b)
    {
        List<string> conns = new List<string>()
            {"16", "40", "43", "44", "45", "47", "48", "53", "55", "56", "58", "59", "61", "62", "63","64"};

        bool found = false;

        if (b != null && b._Candy != null)
        {
            foreach (var list in powerBlastBigObj)
            {
                foreach (var candy in list)
                {
                    if (candy == b._Candy)
                    {
                        found = true;
                    }
                }
            }
        }

        if (b != null && (b._BlockType > 41 && b._BlockType < 48) && (b._Candy != null) && !conns.Contains(b._Candy.tag) && !found)
        {
            return true;
        }
        return false;
    }

    #region Spiders and worms
    /// <summary>
    /// A spider drops in over the top of the board onto target.
    /// </summary>
    IEnumerator spiderFromOutSide(BlockManager target)
    {
        // The drop is purely visual: the prefab starts 2 units above the top-row cell of the
        // target's column, bounces down 2 units in front of the target over 0.5s, and is destroyed
        // when the tween ends.
        GameObject spider = (GameObject)Instantiate(Resources.Load("GamePlay/spider_drop"));
        spider.transform.SetParent(transform);
        Vector3 end = new Vector3(target._Block.position.x, target._Block.position.y, target._Block.position.z - 2f);
        spider.transform.position = new Vector3(end.x, _BlockList[0][target._ColumnID]._Block.position.y + 2f, end.z);
        spider.transform.DOMove(end, 0.5f).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(0.5f);
        Destroy(spider);
    }

    /// <summary>
    /// Turns the candy into a spider: it moves every spiderInterval moves and takes two hits.
    /// </summary>
    void GenerateSpider(GameObject Candy)
    {
        // The counter and damage start at "0", as MoveSpider and SwipeSpider expect, and type "2"
        // is the only type MoveSpider moves.
        MakeSpecialPiece(Candy, "18", "spider", "spider");
        SetPieceText(Candy, "type", "2");
        SetPieceText(Candy, "counter", "0");
        SetPieceText(Candy, "damage", "0");
        // The piece is registered both as a bug and as a spider.
        bugContainer.Add(Candy);
        spiderContainer.Add(Candy);
    }

    /// <summary>
    /// Writes text into the TextMesh on the named child of a piece. The lookup tries a direct child
    /// first, then searches every descendant, inactive ones included. A missing child or a child
    /// without a TextMesh is ignored.
    /// </summary>
    void SetPieceText(GameObject piece, string childName, string text)
    {
        Transform child = piece.transform.Find(childName);
        if (child == null)
        {
            foreach (Transform t in piece.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == childName)
                {
                    child = t;
                    break;
                }
            }
        }
        if (child != null && child.GetComponent<TextMesh>() != null)
        {
            child.GetComponent<TextMesh>().text = text;
        }
    }

    /// <summary>
    /// A bug that was hit once and not killed heals (type 2 is the spider).
    /// </summary>
    IEnumerator resetBugHealth(int type, GameObject bug)
    {
        // Unity's overloaded null check also catches a piece destroyed during the 0.3s wait.
        yield return new WaitForSeconds(0.3f);
        if (bug != null)
        {
            // Type 2 uses the spider's body child and every other type the bug body. The heal
            // trigger fires only if that child and its Animator exist.
            Transform body = bug.transform.Find(type == 2 ? "SpiderObject" : "BugObject");
            if (body != null && body.GetComponent<Animator>() != null)
            {
                body.GetComponent<Animator>().SetTrigger("heal");
            }
        }
    }

    /// <summary>
    /// Every worm crawls one cell: it trades places with a plain candy beside it.
    /// </summary>
    IEnumerator MoveWorm()
    {
        bool moved = false;
        // Worm cells are found before any worm moves. Targets must hold tag "0", so no worm's
        // starting cell is ever a target, and each worm moves at most once per call.
        List<BlockManager> worms = totalUsebleBlockList.FindAll(o => o._Candy != null && o._Candy.tag == "43");
        foreach (BlockManager worm in worms)
        {
            // A target must be a neighbour holding a plain candy (tag "0") on block type 42 to 51,
            // with no stick between it and the worm.
            List<BlockManager> targets = worm._AdjacentBlocks.FindAll(o => o != null && o._Candy != null && o._Candy.tag == "0" && o._BlockType > 41 && o._BlockType < 52 && !MatchIndicator.instance.StickInbetween(worm, o));
            if (targets.Count == 0)
            {
                continue;
            }
            BlockManager target = targets[UnityEngine.Random.Range(0, targets.Count)];
            GameObject wormPiece = worm._Candy;
            GameObject candy = target._Candy;
            // Both pieces animate to their new blocks over 0.4s while the references are swapped
            // at once. The 0.45s wait below covers that tween.
            SetObjectInBlock(wormPiece, target, 0.4f);
            SetObjectInBlock(candy, worm, 0.4f);
            worm._Candy = candy;
            target._Candy = wormPiece;
            // Only the worm's starting block is recorded as affected; its new block is not added
            // here.
            if (!affectedBlockTemp.Contains(worm))
            {
                affectedBlockTemp.Add(worm);
            }
            moved = true;
        }
        if (moved)
        {
            yield return new WaitForSeconds(0.45f);
        }
    }
    #endregion
}
