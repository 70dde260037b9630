/*
 * Runs the boss's turn on the board: it picks the blocks a boss attacks, and it spreads a layered
 * overlay from one block to its neighbours. CounterBigGeneration claims a block and up to two
 * adjacent blocks in the shared doneForMegaBlast list and starts GenerateMegaBlastLayer on each.
 * After a delay, that coroutine reskins the block, marks it with a child object, raises
 * stoneCounter by two and changes its block type. selectRandomBlock rebuilds validBlockList from
 * totalBlockList, shuffles it and waits. If BossThrowCrystlePowerFlag is set, it clears the flag
 * and runs bossAttacksAsPerPro on a centre block plus extra targets chosen per boss. The extra
 * targets are launched without waiting, while the attack on the centre block is awaited.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine that hides a candy object, optionally after waiting delay seconds. A delay of zero
    /// or less hides it in the frame the coroutine starts, and a null or already destroyed object
    /// is ignored.
    /// </summary>
    private IEnumerator candyViewFalse(GameObject _Candy, float delay = 0)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        if (_Candy != null)
        {
            _Candy.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Claims b in doneForMegaBlast and spreads the overlay to its neighbours. Nothing happens if b
    /// is already in the list, so repeated calls for the same block during a cascade take effect
    /// only once.
    /// </summary>
    private IEnumerator CounterBigGeneration(BlockManager b)
    {
        bool isVerticalGeneration = false;
        if (!doneForMegaBlast.Contains(b))
        {
            doneForMegaBlast.Add(b);

			// The layer on b starts now, but GenerateMegaBlastLayer applies it only after its own
			// 0.4 s wait, so the blast particle spawned below shows before the sprites change.
			StartCoroutine(GenerateMegaBlastLayer(b));

			List<int> AttackableBlocks = new List<int> { 42, 43, 44, 45, 46, 47 };
            List<string> notAttackableCandies = new List<string>() { "12", "13", "15", "16", "18", "19", "36", "43", "44", "45", "46", "48", "55", "62" };
            // A neighbour qualifies only if it exists, no stick lies between it and b, it has no
            // "megaBlastObject" child yet, its block type is 42 to 47, and its candy is absent or
            // carries none of the notAttackableCandies tags.
            bool isRightAvailable = (b._RightAdjacentBlock != null && !MatchIndicator.instance.StickInbetween(b._RightAdjacentBlock, b) && b._RightAdjacentBlock._Block.Find("megaBlastObject") == null && AttackableBlocks.Contains(b._RightAdjacentBlock._BlockType) && (b._RightAdjacentBlock._Candy == null || !notAttackableCandies.Contains(b._RightAdjacentBlock._Candy.tag)));
            bool isLeftAvailable = (b._LeftAdjacentBlock != null && !MatchIndicator.instance.StickInbetween(b._LeftAdjacentBlock, b) && b._LeftAdjacentBlock._Block.Find("megaBlastObject") == null && AttackableBlocks.Contains(b._LeftAdjacentBlock._BlockType) && (b._LeftAdjacentBlock._Candy == null || !notAttackableCandies.Contains(b._LeftAdjacentBlock._Candy.tag)));
            bool isUpAvailable = (b._UpAdjacentBlock != null && !MatchIndicator.instance.StickInbetween(b._UpAdjacentBlock, b) && b._UpAdjacentBlock._Block.Find("megaBlastObject") == null && AttackableBlocks.Contains(b._UpAdjacentBlock._BlockType) && (b._UpAdjacentBlock._Candy == null || !notAttackableCandies.Contains(b._UpAdjacentBlock._Candy.tag)));
            bool isDownAvailable = (b._DownAdjacentBlock != null && !MatchIndicator.instance.StickInbetween(b._DownAdjacentBlock, b) && b._DownAdjacentBlock._Block.Find("megaBlastObject") == null && AttackableBlocks.Contains(b._DownAdjacentBlock._BlockType) && (b._DownAdjacentBlock._Candy == null || !notAttackableCandies.Contains(b._DownAdjacentBlock._Candy.tag)));
            // Neighbours already claimed in doneForMegaBlast are dropped, so overlapping spreads
            // from adjacent blocks do not layer the same block twice.
            if (isRightAvailable && doneForMegaBlast.Contains(b._RightAdjacentBlock))
                isRightAvailable = false;
            if (isLeftAvailable && doneForMegaBlast.Contains(b._LeftAdjacentBlock))
                isLeftAvailable = false;
            if (isUpAvailable && doneForMegaBlast.Contains(b._UpAdjacentBlock))
                isUpAvailable = false;
            if (isDownAvailable && doneForMegaBlast.Contains(b._DownAdjacentBlock))
                isDownAvailable = false;

            bool isUpDownAvailable = true;
            bool isRightLeftAvailable = true;

            // Picks an axis. tempVal starts as a fair 0-or-1 coin and is replaced by a weighted
            // pick from dirForMegaBlast when dirForMegaBlastProb has entries. A result of 1
            // spreads left and right; any other value spreads up and down.
            if (isUpDownAvailable && isRightLeftAvailable)
            {
                int tempVal = UnityEngine.Random.Range(0, 2);
                if (dirForMegaBlastProb.Count > 0)
                {
                    int temp2 = -1;
                    // Random.Range with two int arguments returns an integer from 0 to 99, which
                    // is compared against running totals of the probability list; the inner loop
                    // rebuilds the total for each i by summing entries 0 through i. Example:
                    // probabilities {30, 70} and a roll of 45 give totals of 30 and then 100, so
                    // index 1 is chosen.
                    float tempFloat = UnityEngine.Random.Range(0, 100);
                    for (int i = 0; i < dirForMegaBlastProb.Count; i++)
                    {
                        float tempFloat1 = 0;
                        for (int j = i; j >= 0; j--)
                        {
                            tempFloat1 = tempFloat1 + dirForMegaBlastProb[j];
                        }
                        if (tempFloat < tempFloat1)
                        {
                            temp2 = i;
                            break;
                        }
                    }
                    // When the probabilities sum to no more than the roll, no index qualifies and
                    // a uniformly random entry of dirForMegaBlast is used instead. dirForMegaBlast
                    // is indexed with the probability index, so the two lists are read in
                    // parallel.
                    if (temp2 == -1)
                    {
                        int tempVal2 = UnityEngine.Random.Range(0, dirForMegaBlast.Count);
                        tempVal = dirForMegaBlast[tempVal2];
                    }
                    else
                        tempVal = dirForMegaBlast[temp2];
                }

                if (tempVal == 1)
                {
                    // Only neighbours that passed the availability checks are claimed and layered;
                    // a missing or blocked neighbour on one side still lets the other side spread.
                    if (isRightAvailable && !doneForMegaBlast.Contains(b._RightAdjacentBlock))
                    {
                        doneForMegaBlast.Add(b._RightAdjacentBlock);
                        StartCoroutine(GenerateMegaBlastLayer(b._RightAdjacentBlock));
                    }
                    if (isLeftAvailable && !doneForMegaBlast.Contains(b._LeftAdjacentBlock))
                    {
                        doneForMegaBlast.Add(b._LeftAdjacentBlock);
                        StartCoroutine(GenerateMegaBlastLayer(b._LeftAdjacentBlock));
                    }
                }
                else
                {
                    // isVerticalGeneration tells the particle code below to turn the blast effect
                    // by 90 degrees.
                    isVerticalGeneration = true;
                    if (isUpAvailable && ! doneForMegaBlast.Contains(b._UpAdjacentBlock))
                    {
                        doneForMegaBlast.Add(b._UpAdjacentBlock);
                        StartCoroutine(GenerateMegaBlastLayer(b._UpAdjacentBlock));
                    }
                    if (isDownAvailable && ! doneForMegaBlast.Contains(b._DownAdjacentBlock))
                    {
                        doneForMegaBlast.Add(b._DownAdjacentBlock);
                        StartCoroutine(GenerateMegaBlastLayer(b._DownAdjacentBlock));
                    }
                }
            }
            else if (isRightLeftAvailable)
            {
                if (!doneForMegaBlast.Contains(b._RightAdjacentBlock))
                {
                    doneForMegaBlast.Add(b._RightAdjacentBlock);
                    StartCoroutine(GenerateMegaBlastLayer(b._RightAdjacentBlock));
                }
                if (!doneForMegaBlast.Contains(b._LeftAdjacentBlock))
                {
                    doneForMegaBlast.Add(b._LeftAdjacentBlock);
                    StartCoroutine(GenerateMegaBlastLayer(b._LeftAdjacentBlock));
                }
            }
            else if (isUpDownAvailable)
            {
                isVerticalGeneration = true;
                if (!doneForMegaBlast.Contains(b._UpAdjacentBlock))
                {
                    doneForMegaBlast.Add(b._UpAdjacentBlock);
                    StartCoroutine(GenerateMegaBlastLayer(b._UpAdjacentBlock));
                }
                if (!doneForMegaBlast.Contains(b._DownAdjacentBlock))
                {
                    doneForMegaBlast.Add(b._DownAdjacentBlock);
                    StartCoroutine(GenerateMegaBlastLayer(b._DownAdjacentBlock));
                }
            }
            else
            {
                // Collects the available directions as 1 up, 2 right, 3 down and 4 left, then
                // shuffles them so the first entry is a random available direction. Only that one
                // neighbour is layered, and with no direction available nothing spreads.
                List<int> tempList = new List<int>();
                if (isUpAvailable)
                    tempList.Add(1);
                if (isRightAvailable)
                    tempList.Add(2);
                if (isDownAvailable)
                    tempList.Add(3);
                if (isLeftAvailable)
                    tempList.Add(4);
                if (tempList.Count > 0)
                {
                    ShuffleGenericList<int>(tempList);
                    if (tempList[0] == 1)
                    {
                        isVerticalGeneration = true;
                        if (!doneForMegaBlast.Contains(b._UpAdjacentBlock))
                        {
                            doneForMegaBlast.Add(b._UpAdjacentBlock);
                            StartCoroutine(GenerateMegaBlastLayer(b._UpAdjacentBlock));
                        }
                    }
                    else if (tempList[0] == 2)
                    {
                        if (!doneForMegaBlast.Contains(b._RightAdjacentBlock))
                        {
                            doneForMegaBlast.Add(b._RightAdjacentBlock);
                            StartCoroutine(GenerateMegaBlastLayer(b._RightAdjacentBlock));
                        }
                    }
                    else if (tempList[0] == 3)
                    {
                        isVerticalGeneration = true;
                        if (!doneForMegaBlast.Contains(b._DownAdjacentBlock))
                        {
                            doneForMegaBlast.Add(b._DownAdjacentBlock);
                            StartCoroutine(GenerateMegaBlastLayer(b._DownAdjacentBlock));
                        }
                    }
                    else if (tempList[0] == 4)
                    {
                        if (!doneForMegaBlast.Contains(b._LeftAdjacentBlock))
                        {
                            doneForMegaBlast.Add(b._LeftAdjacentBlock);
                            StartCoroutine(GenerateMegaBlastLayer(b._LeftAdjacentBlock));
                        }
                    }
                }
            }
            // The blast effect is spawned on b for any newly claimed block and turned upright when
            // spreading up and down; the coroutine then holds for 0.4 s.
            var blastParticle = ParticleSpawner.ParticlePool.Spawn("count&blast-layer_blast");
            blastParticle.transform.position = b._Block.position;
            if (isVerticalGeneration)
                blastParticle.transform.localEulerAngles = new Vector3(0, 0, 90);
            yield return new WaitForSeconds(0.4f);
        }
    }

    /// <summary>
    /// Applies the overlay to one block after a 0.4 s delay. It shows the outer sprite fully opaque
    /// with the "MegaBlast2" frame and adds a child named "megaBlastObject", whose tag records the
    /// block type the block had before.
    /// </summary>
    private IEnumerator GenerateMegaBlastLayer(BlockManager b)
    {
        yield return new WaitForSeconds(0.4f);
        tk2dSprite BlockOuterSprite = b._BlockOuterSprite;
        BlockOuterSprite.color = new Color(1, 1, 1, 1);
        BlockOuterSprite.gameObject.SetActive(true);
        BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("MegaBlast2");
        // CounterBigGeneration looks for this child name with _Block.Find to skip blocks that are
        // already layered, so the name must stay in step with that check.
        GameObject megaBlastObject = new GameObject("megaBlastObject");
        megaBlastObject.transform.parent = b._Block;
        megaBlastObject.tag = b._BlockType.ToString();
        // Each layered block adds two to stoneCounter and refreshes its on-screen text.
        stoneCounter+=2;
        updateStoneTxt();
        // The new type is 11 when the block holds a candy and 29 when it is empty. Both lie
        // outside 42 to 47, so the block no longer counts as attackable for further spreading.
        if (b._Candy != null)  //if block has candy
            b._BlockType = 11;
        else
            b._BlockType = 29;
    }
    /// <summary>
    /// Gathers candidate target blocks and, after a delay, runs one boss throw if
    /// BossThrowCrystlePowerFlag is set. The shape of the throw depends on the level objective and
    /// on bossNo.
    /// </summary>
    private IEnumerator selectRandomBlock()
    {
        // validBlockList is cleared and then replaced by a new list, so any other holder of the
        // old list sees it empty, and this run fills only the new list.
        validBlockList.Clear();
        validBlockList = new System.Collections.Generic.List<BlockManager>();
        List<BlockManager> powerBlockList = new List<BlockManager>();
        List<BlockManager> BombpowerBlockList = new List<BlockManager>();
        List<BlockManager> StripepowerBlockList = new List<BlockManager>();
        BlockManager bm = null;
        List<BlockManager> bmList = new List<BlockManager>();

        float beforTime = Time.time;

        foreach (var b in totalBlockList)
        {
            // For bossNo 2, blocks of type 42 to 51 whose candy tag is a number from 1 to 4 are
            // sorted into power lists by tag, and tag "0" candies become plain targets; every
            // other boss collects only tag "0" candies. The Clamp comparison holds only when the
            // parsed value already lies in 1 to 4. These candy tags must parse as integers, or
            // int.Parse throws.
            if (bossNo == 2)
            {
                if ((b != null) && (b._BlockType > 41 && b._BlockType < 52) && (b._Candy != null)
                    && (int.Parse(b._Candy.tag) == Mathf.Clamp(int.Parse(b._Candy.tag), 1, 4)))
                {
                    // Tag "4" goes to powerBlockList, "3" to BombpowerBlockList, and "1" and "2"
                    // to StripepowerBlockList.
                    if (b._Candy.tag == "4")
                        powerBlockList.Add(b);
                    else if (b._Candy.tag == "3")
                        BombpowerBlockList.Add(b);
                    else
                        StripepowerBlockList.Add(b);
                }
                else if ((b != null) && (b._BlockType > 41 && b._BlockType < 52) && (b._Candy != null) && b._Candy.tag == "0")
                    validBlockList.Add(b);
            }
            else
                if ((b != null) && (b._BlockType > 41 && b._BlockType < 52) && (b._Candy != null) && b._Candy.tag == "0")
                validBlockList.Add(b);
        }

        // Appends the bomb blocks and then the stripe blocks after the tag "4" blocks, so
        // powerBlockList is ordered by tag 4, then 3, then 1 and 2.
        foreach (var a in BombpowerBlockList)
        {
            powerBlockList.Add(a);
        }
        foreach (var a in StripepowerBlockList)
        {
            powerBlockList.Add(a);
        }

        // tagsToCheck lists the candy tags that a neighbouring target must not carry if it is to
        // be attacked in the bossNo 1 spread below.
        List<string> tagsToCheck = new List<string>() { "12", "13", "16", "21", "31", "32", "34", "36", "40", "59", "62", "63", "64" };

        // No throw happens if there are no tag "0" candidates or the game has ended. The shuffle
        // makes validBlockList[0], the centre target, a random candidate.
        if (validBlockList.Count > 0 && !gameOver && !gameComplete)
        {
            ShuffleGenericList<BlockManager>(validBlockList);


            if (bm != null)
            {
                if (bm._Candy == null || (bm._Candy != null && !(tagsToCheck.Contains(bm._Candy.tag))))
                {
                    if (validBlockList.Count > 0)
                        validBlockList[0] = bm;
                    else
                        validBlockList.Add(bm);
                }
            }
            // When bmList has entries, they are appended to powerBlockList, and the power blocks
            // overwrite validBlockList from index 0 onward, so they become the first targets.
            if (bmList.Count > 0)
            {
                bmList.ForEach(o => powerBlockList.Add(o));
                for (int i = 0; i < powerBlockList.Count; i++)
                {
                    if (validBlockList.Count > i)
                        validBlockList[i] = powerBlockList[i];
                    else
                        validBlockList.Add(powerBlockList[i]);
                }
            }

            // Boss 3 waits an extra second. gameComplete is checked again afterwards because the
            // level can end during the wait.
            if (bossNo == 3)
                yield return new WaitForSeconds(1f);

            if (!gameComplete)
            {
                yield return new WaitForSeconds(0.7f);
                // The flag is cleared before the throw, so each time it is set yields a single
                // throw.
                if (BossThrowCrystlePowerFlag == true)
                {
                    BossThrowCrystlePowerFlag = false;
                    // For the Boss2 objective, the first entry of bossAttacksListProb is read as
                    // the target count; val is that count minus one, and the loop runs from val
                    // down to 0. Example: an entry of 3 gives i = 2 and then i = 1, sending trails
                    // from the centre candy to validBlockList[2] and [1] if they exist. Then i = 0
                    // awaits the attack on the centre itself, with the third argument set to true.
                    if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Boss2)
                    {
                        int val = int.Parse(bossAttacksListProb[0].ToString()) - 1;
                        for (int i = val; i >= 0; i--)
                        {
                            if (i == 0)
                            {
                                yield return StartCoroutine(bossAttacksAsPerPro(validBlockList[0], 0, true));
                            }
                            else if (i <= validBlockList.Count - 1)
                            {
                                Transform crystal_ball = ParticleSpawner.ParticlePool.Spawn("crystal_ball_trail_small");
                                // The trail starts 0.911 units in front of the centre candy on z
                                // and flies to the target candy's x and y at that same depth. The
                                // attack on the target starts at once, without waiting for the
                                // trail.
                                crystal_ball.position = new Vector3(validBlockList[0]._Candy.transform.position.x, validBlockList[0]._Candy.transform.position.y, validBlockList[0]._Candy.transform.position.z - 0.9f);
                                Vector3 fromPoint = new Vector3(crystal_ball.position.x, crystal_ball.position.y, crystal_ball.position.z - 0.011f);
                                crystal_ball.position = fromPoint;
                                crystal_ball.gameObject.AddComponent<SlerpTest8>().startAnimation(crystal_ball.position, new Vector3(validBlockList[i]._Candy.transform.position.x, validBlockList[i]._Candy.transform.position.y, crystal_ball.position.z));
                                crystal_ball.DOPunchScale(Vector3.one * 1.5f, 1.5f, 30, 5).SetDelay(0.07f);
                                StartCoroutine(bossAttacksAsPerPro(validBlockList[i], 0, false));
                            }
                        }
                        // Holds for 1.5 s after the centre attack so the launched trail attacks
                        // have time to play.
                        yield return new WaitForSeconds(1.5f);
                    }
                    else
                    if (bossNo == 1)
                    {
                        // Boss 1 builds the area around the centre target. While
                        // totalbossAttackBlock exceeds a quarter of totalUsebleBlockList (integer
                        // division), the area is the centre plus its right, down and right-down
                        // neighbours; otherwise it is the centre and all eight surrounding blocks.
                        // Example: 40 usable blocks give a limit of 10, so 11 attacked blocks
                        // switch to the four-block shape. Neighbours off the board are added as
                        // null and skipped later.
                        List<BlockManager> bossAttacks33List = new List<BlockManager>();
                        bossAttacks33List.Add(validBlockList[0]);
                        if (totalbossAttackBlock > totalUsebleBlockList.Count / 4)
                        {

                            bossAttacks33List.Add(validBlockList[0]._RightAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._DownAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._RightDownAdjacentBlock);
                        }
                        else
                        {
                            bossAttacks33List.Add(validBlockList[0]._LeftAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._RightAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._UpAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._DownAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._LeftDownAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._LeftUpperAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._RightDownAdjacentBlock);
                            bossAttacks33List.Add(validBlockList[0]._RightUpperAdjacentBlock);
                        }
                        int caseId = 0, objIndex = 0;

                        // Picks caseId with the same cumulative roll used in CounterBigGeneration.
                        // When the roll exceeds every total, objIndex stays 0 and the first entry
                        // of bossAttacksList is used; with no probabilities, caseId is a uniform
                        // integer from 0 to 29.
                        if (bossAttacksListProb.Count > 0)
                        {
                            float tempFloat = UnityEngine.Random.Range(0, 100);
                            for (int i = 0; i < bossAttacksListProb.Count; i++)
                            {
                                float tempFloat1 = 0;
                                for (int j = i; j >= 0; j--)
                                {
                                    tempFloat1 = tempFloat1 + bossAttacksListProb[j];

                                }
                                if (tempFloat < tempFloat1)
                                {
                                    objIndex = i;
                                    break;
                                }
                            }
                            caseId = bossAttacksList[objIndex];
                        }
                        else
                            caseId = UnityEngine.Random.Range(0, 30);

                        // Walks the area backwards, so all neighbours are launched first and the
                        // centre at index 0 is handled last, where its attack is awaited.
                        for (int i = bossAttacks33List.Count - 1; i >= 0; i--)
                        {
                            // Null entries, blocks without a _Block transform, and block types 0,
                            // 1, 39, 40 and 41 are never attacked. Cases 20 and 21 also skip
                            // blocks with no candy, including the centre.
                            if (bossAttacks33List[i] != null && bossAttacks33List[i]._Block != null && bossAttacks33List[i]._BlockType != 0 && bossAttacks33List[i]._BlockType != 1
                                && bossAttacks33List[i]._BlockType != 39 && bossAttacks33List[i]._BlockType != 40 && bossAttacks33List[i]._BlockType != 41)
                            {
                                if (caseId == 20 && (bossAttacks33List[i]._Candy == null))
                                {
                                    continue;
                                }
                                if (caseId == 21 && (bossAttacks33List[i]._Candy == null))
                                {
                                    continue;
                                }

                                if (i == 0)
                                {
                                    // The centre gets its attack with a large blast effect at z
                                    // -2.9, without the tag and block type filters that neighbours
                                    // go through.
                                    var jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast_big");
                                    jelly_bean_blast.position = new Vector3(bossAttacks33List[i]._Block.position.x, bossAttacks33List[i]._Block.position.y, -2.9f);
                                    yield return StartCoroutine(bossAttacksAsPerPro(bossAttacks33List[i], caseId, false));
                                }
                                else
                                {
                                    // A neighbour is attacked only if its candy is absent or
                                    // carries none of the tagsToCheck tags, and then only if its
                                    // block type suits the chosen case.
                                    if (bossAttacks33List[i]._Candy == null || (bossAttacks33List[i]._Candy != null && !(tagsToCheck.Contains(bossAttacks33List[i]._Candy.tag))))
                                    {
                                        // Cases 1 to 3, 7 to 9 and 32 accept block types 12 to 15,
                                        // 30 to 32, 55, and 42 to 51.
                                        if (caseId == 1 || caseId == 2 || caseId == 3 || caseId == 7 || caseId == 8 || caseId == 9 || caseId == 32)
                                        {
                                            if ((bossAttacks33List[i]._BlockType == 12 || bossAttacks33List[i]._BlockType == 13 || bossAttacks33List[i]._BlockType == 14
                                                || bossAttacks33List[i]._BlockType == 15 || bossAttacks33List[i]._BlockType == 30 || bossAttacks33List[i]._BlockType == 31 || bossAttacks33List[i]._BlockType == 32
                                                || bossAttacks33List[i]._BlockType == 55 || (bossAttacks33List[i]._BlockType > 41 && bossAttacks33List[i]._BlockType < 52)))
                                            {
                                                StartCoroutine(bossAttacksAsPerPro(bossAttacks33List[i], caseId, false));
                                            }
                                        }
                                        else if (caseId == 4 || caseId == 5 || caseId == 6 || caseId == 10 || caseId == 11 || caseId == 12 || caseId == 27 || caseId == 31)
                                        {
                                            // Cases 4 to 6, 10 to 12, 27 and 31 accept only block
                                            // types 42 to 51.
                                            if (bossAttacks33List[i]._BlockType > 41 && bossAttacks33List[i]._BlockType < 52)
                                            {
                                                StartCoroutine(bossAttacksAsPerPro(bossAttacks33List[i], caseId, false));
                                            }
                                        }
                                        else if ((caseId == 20 || caseId == 21 || (caseId == 24 && bossAttacks33List[i]._BlockType != 33) || (caseId == 25 && bossAttacks33List[i]._BlockType != 33 && bossAttacks33List[i]._BlockType != 17) || (caseId == 26 && bossAttacks33List[i]._BlockType != 33 && bossAttacks33List[i]._BlockType != 17 && bossAttacks33List[i]._BlockType != 16)))
                                        {
                                            // Cases 20 and 21 accept any type; case 24 excludes
                                            // type 33, case 25 excludes 33 and 17, and case 26
                                            // excludes 33, 17 and 16. With any other caseId, only
                                            // the centre is attacked.
                                            StartCoroutine(bossAttacksAsPerPro(bossAttacks33List[i], caseId, false));
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else if (bossNo == 3)
                    {
                        // Boss 3 follows the Boss2 pattern, using the licorise_trail effect and a
                        // null check on each extra target, then holds for 0.7 s after the centre
                        // attack.
                        int val = int.Parse(bossAttacksListProb[0].ToString()) - 1;
                        for (int i = val; i >= 0; i--)
                        {
                            if (i == 0)
                            {
                                yield return StartCoroutine(bossAttacksAsPerPro(validBlockList[0], 0, true));
                            }
                            else if (i <= validBlockList.Count - 1)
                            {
                                if (validBlockList[i] != null)
                                {
                                    Transform lakritze_trail = ParticleSpawner.ParticlePool.Spawn("licorise_trail");
                                    lakritze_trail.position = new Vector3(validBlockList[0]._Candy.transform.position.x, validBlockList[0]._Candy.transform.position.y, validBlockList[0]._Candy.transform.position.z - 0.9f);
                                    Vector3 fromPoint = new Vector3(lakritze_trail.position.x, lakritze_trail.position.y, lakritze_trail.position.z - 0.011f);
                                    lakritze_trail.position = fromPoint;
                                    lakritze_trail.gameObject.AddComponent<SlerpTest8>().startAnimation(lakritze_trail.position, new Vector3(validBlockList[i]._Candy.transform.position.x, validBlockList[i]._Candy.transform.position.y, lakritze_trail.position.z));
                                    lakritze_trail.DOPunchScale(Vector3.one * 1.5f, 1.5f, 30, 5).SetDelay(0.07f);
                                    StartCoroutine(bossAttacksAsPerPro(validBlockList[i], 0, false));
                                }
                            }
                        }
                        yield return new WaitForSeconds(0.7f);
                    }
                }
            }
        }
    }
}
