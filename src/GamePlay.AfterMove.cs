/*
 * Runs the per-move upkeep of the board after each player move, through the coroutine afterMove.
 * It resets the per-move counters and tallies bombs and boss-attack blocks, then scores six-layer
 * downgrades. When the move counts and the level has not yet been completed, it runs the obstacle
 * coroutines one after another, spends a move, and decides win or loss. It then schedules candies
 * from the top spawners, boss attacks, spiders and moving objects entering from the top or bottom,
 * and refreshes every affected block. At the end it either starts the SugerCrush finish once, or
 * plays pending power rewards and hands input back. successfulMoveLogic, InGamePowerHighlightLogic
 * and the bubble-shine pair of coroutines are called from this flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour {
    /// <summary>
    /// Must run to completion before the player acts again, because input stays disabled while the
    /// spawn animations below play. countMove false skips the whole move-processing block and only
    /// does the reset and hand-back work. The affected parameter is not read in this method.
    /// </summary>
    public IEnumerator afterMove(bool countMove, bool affected = true) {
        // When the top spawners include id 61, a fresh colour is drawn for the random bunch on
        // every call, so each move can spawn a different colour.
        if (topNo.Contains(61)) {
            candyNoForRandomBunch = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
        }
        // Order 15 forces pending candy bags onto the board, but only while none is on the board.
        // Each bag's spawner index is inserted at the front of the fall queue, ahead of regular
        // spawns. Because every insert goes to index 0, the last bag in the list ends up first.
        OrderManager RandomCandyBagOrder = OrderDetails.Find(o => o.OrderNo == 15);
        if (RandomCandyBagOrder != null && candyBagToBringForceFully.Count > 0 && candyBagList.Count == 0) {
            foreach (int candy_id in candyBagToBringForceFully) {
                int tempPosition = topNo.IndexOf(candy_id + 35);
                fromTopIdToFall.Insert(0, tempPosition);
            }
            candyBagToBringForceFully.Clear();
        }
        doneForMegaBlast.Clear();

        // Unless the flag was set since the last move, candies on every playable block of type
        // 42–51 are made active again. The flag is then cleared below, so the skip lasts for one
        // call only.
        if (!SetGamePlayCallFlag) {
            foreach (BlockManager block in totalUsebleBlockList) {
                if (block._Block != null && block._BlockType > 41 && block._BlockType < 52 && block._Candy != null) {
                    block._Candy.SetActive(true);
                }
            }
        }
        collectionCnt = 0;
        cakeBoxCnt = 0;
        cakecollectCnt = 0;
        FruitSound = 0;
        objCollectCnt = 2;
        SetGamePlayCallFlag = false;
        OneLayer = 0;
        TwoLayer = 0;
        ThreeLayer = 0;
        PopCornChocolateCount = 0;
        shellSoundCount = 0;
        WallNutFull = 0;
        WallNutHalf = 0;
        WireCandyBreak = 0;
        MultiColorStickBreak = 0;
        CageBreakSound = 0;
        WoodenTopCount = 0;
        WoodenBreakCount = 0;
        ParachuteCollectSound = 0;
        generateBunchCandyNo.Clear();
        generateBunchCandyColumnId.Clear();
        BossThrowCrystlePowerFlag = false;
        // Rebuilt rather than cleared so it always holds exactly nine entries, each (-1,-1,-1),
        // before this move's falling candies write into it.
        CandyFallingPositionList = new List<Vector3>{Vector3.one * -1, Vector3.one * -1, Vector3.one * -1,
                                                   Vector3.one * -1, Vector3.one * -1, Vector3.one * -1,
                                                   Vector3.one * -1, Vector3.one * -1, Vector3.one * -1 };
        CandyCollectPosition.Clear();
        fishCollectCombo = 1;
        boss_hit_splash_z = -7.5f;
        cageBreakDone = false;
        birdFlyDone = false;
        cageOpenDone = false;
        cageCloseDone = false;
        OvenOpenClose = false;
        OvenOpenClose_Bounce = false;
        doneFromTopForMove.Clear();
        doneMines.Clear();
        Bombcount = 0;
        totalbossAttackBlock = 0;
        // A single pass over every block counts bombs (tag "3" on types 42–51) and boss-attack
        // block types. For levels 3 to 10, while the match-power help is pending and not on
        // screen, it also gathers the blocks that hold tagged power candies 1–4.
        List<BlockManager> helpMatchPowerCombcount = new List<BlockManager>();
        foreach (BlockManager block in totalBlockList) {
            if (block._Candy != null && block._Candy.tag == "3" && block._BlockType > 41 && block._BlockType < 52) {
                Bombcount++;
            }
            if (UserProfile.CurrentLevel > 2 && UserProfile.CurrentLevel < 11 && helpMatchPowerCombFlag && !GamePlayUI.instance.isHelpOnScreen) {
                if (PlayerPrefs.GetInt("helpMatchPowerCombWithoutRainbowCount", 0) < 2 || PlayerPrefs.GetInt("helpMatchPowerCombWithRainbowCount", 0) == 0) {
                    if (block._Candy != null && block._BlockType > 41 && block._BlockType < 52) {
                        if (block._Candy.tag == "1" || block._Candy.tag == "2" || block._Candy.tag == "3" || block._Candy.tag == "4") {
                            helpMatchPowerCombcount.Add(block);
                        }
                    }
                }
            }

            if (bossAttackBlockType.Contains(block._BlockType)) {
                totalbossAttackBlock++;
            }
        }
        // A block may appear in sixLayerDowngraded several times. Each distinct block is scored
        // once with count squared times 1000, so a block listed 3 times adds 9000 and one listed
        // once adds 1000. tempSixLayerBlock records which blocks were already scored.
        if (sixLayerDowngraded.Count > 0) {
            var tempSixLayerBlock = new List<BlockManager>();
            foreach (BlockManager changedSixBlock in sixLayerDowngraded) {
                if (!tempSixLayerBlock.Contains(changedSixBlock)) {
                    int tempCount = 0;
                    tempSixLayerBlock.Add(changedSixBlock);
                    foreach (BlockManager n_6_layer in sixLayerDowngraded) {
                        if (changedSixBlock == n_6_layer) tempCount++;
                    }
                    AddOldScore(tempCount * tempCount * 1000);
                }
            }
            sixLayerDowngraded.Clear();
        }
        // askedOnce becomes true once the level completes, so after that no later call spends a
        // move, spawns anything or moves obstacles.
        if (countMove && !askedOnce) {
            checkForColorChanger();
            checkForOpenClose();
            checkForMultiCountScore();
            movecntforSText++;
            // Each obstacle step is awaited before the next one starts, so moving objects move
            // before candy bags are checked, and jam spreads last.
            yield return StartCoroutine(checkForMovingObject());
            yield return StartCoroutine(MoveMovingObject());
            yield return StartCoroutine(checkForCandyBag());
            yield return StartCoroutine(MoveCandyBag());
            yield return StartCoroutine(checkForSpreadJam());
            // A totalMoves of -1 skips both the move counter and the end-of-moves verdict, so such
            // a level never ends here by running out of moves.
            if (GamePlayUI.instance.totalMoves != -1) {
                reduceMoveCounter();
                if (GamePlayUI.instance.moveCount <= 0) {
                    // The condition is true when every objective flag that exists among indexes
                    // 0–8 and 10 is false; the length guards let shorter arrays pass. Only when
                    // some objective is still open, order 40 exists and a colorDiamond object is
                    // in the scene does the verdict wait 3 seconds.
                    if (!objectives[0] && !objectives[1] && !objectives[2] &&
                        (objectives.Length <= 3 || !objectives[3]) && (objectives.Length <= 4 || !objectives[4]) &&
                        (objectives.Length <= 5 || !objectives[5]) && (objectives.Length <= 6 || !objectives[6]) &&
                        (objectives.Length <= 7 || !objectives[7]) && (objectives.Length <= 8 || !objectives[8]) &&
                        (objectives.Length <= 10 || !objectives[10])) {

                    } else if (OrderDetails.Find(o => o.OrderNo == 40) != null && GameObject.Find("colorDiamond")) {
                        yield return new WaitForSeconds(3);
                    }
                    // The same all-false test picks the result, so running out of moves with every
                    // objective cleared counts as a win, not a loss.
                    if (!objectives[0] && !objectives[1] && !objectives[2] &&
                        (objectives.Length <= 3 || !objectives[3]) && (objectives.Length <= 4 || !objectives[4]) &&
                        (objectives.Length <= 5 || !objectives[5]) && (objectives.Length <= 6 || !objectives[6]) &&
                        (objectives.Length <= 7 || !objectives[7]) && (objectives.Length <= 8 || !objectives[8]) &&
                        (objectives.Length <= 10 || !objectives[10])) {
                        gameComplete = true;
                    } else {
                        gameOver = true;
                    }
                }
            }

            // Once every spawner count is zero and nothing is queued to fall, all three spawner
            // lists are emptied, so later moves skip this block.
            if (topCounts.Count > 0) {
                bool topCountAllZero = true;
                for (int count = 0; count < topCounts.Count; count++) {
                    if (topCounts[count] != 0) {
                        topCountAllZero = false;
                        break;
                    }
                }
                if (topCountAllZero && fromTopIdToFall.Count == 0) {
                    topNo.Clear();
                    topCounts.Clear();
                    topInterval.Clear();
                } else {
                    // Counts moves used so far plus one; with totalMoves 20 and moveCount 15 it is
                    // 6. Every spawner whose current interval divides this number is queued once.
                    newCandyCounter = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount + 1;
                    for (int i = 0; i < topCounts.Count; i++) {
                        var arr = new List<int>();
                        bool hasOneMore = false;
                        // An interval longer than two characters is a slash-separated list, and
                        // only its first number is used. For "3/5/7" at counter 6, 6 % 3 is 0, so
                        // the string becomes "5/7" and the next interval is 5. A single value such
                        // as "3" is never consumed and keeps repeating.
                        if (topInterval[i].ToString().Length > 2) {
                            arr = topInterval[i].Split('/').Select(int.Parse).ToArray().ToList();
                            hasOneMore = true;
                        } else {
                            arr.Add(int.Parse(topInterval[i]));
                        }
                        // A spawner already waiting in fromTopIdToFall is not queued twice, and
                        // its interval string is not consumed on that move.
                        if (newCandyCounter % arr[0] == 0 && !fromTopIdToFall.Contains(i)) {
                            if (hasOneMore) {
                                topInterval[i] = topInterval[i].Remove(0, arr[0].ToString().Length + 1);
                            }
                            fromTopIdToFall.Add(i);
                        }
                    }
                }
            }

            // Bombs are checked before TNT and the worm, and the TNT and worm coroutines are
            // awaited, so the boss step below sees the board after they finish.
            CheckForBomb();
            yield return StartCoroutine(checkForTNT());
            if (wormOnBoard) {
                yield return StartCoroutine(MoveWorm());
            }

            if (bossAttackInterval != 0) {
                // The dizziness flag counts down one step per counted move: 1 becomes 2, then 0 on
                // the next move; 3 goes straight to 0. An attack can only happen while it is 0, so
                // a flag of 1 blocks this move and the next one.
                if (BossDizzinessFlag == 1) {
                    BossDizzinessFlag++;
                } else if (BossDizzinessFlag == 2) {
                    BossDizzinessFlag = 0;
                } else if (BossDizzinessFlag == 3) {
                    BossDizzinessFlag = 0;
                }
                // With 30 usable blocks and 16 attack blocks, 16 > 15 makes this true. Integer
                // division means 31 blocks also give a threshold of 15.
                bool tempMoreThenHalf = totalbossAttackBlock > totalUsebleBlockList.Count / 2;
                // The boss attacks every bossAttackInterval moves, counted as moves used. While
                // help is shown, any of the three boss-help stages at 2 forces an attack
                // regardless of the count.
                if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % bossAttackInterval == 0 ||
                    (Constants.showHelp && helpMatchBossStage == 2 ||
                    (Constants.showHelp && helpMatchBoss2Stage == 2 ||
                    Constants.showHelp && helpMatchBoss3Stage == 2))) {
                    if (BossDizzinessFlag == 0 && !gameComplete) {
                        bool tempAttack = true;
                        // When attack blocks already cover more than half the board, qualifying
                        // turns alternate: the first is skipped and sets the flag, the next
                        // attacks and clears it.
                        if (tempMoreThenHalf) {
                            if (!bossAttackAvailableMoreThenHalf) {
                                tempAttack = false;
                                bossAttackAvailableMoreThenHalf = true;
                            } else {
                                bossAttackAvailableMoreThenHalf = false;
                            }
                        }
                        if (tempAttack) {
                            yield return StartCoroutine(selectRandomBlock());
                        }
                    }
                } else if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % bossAttackInterval == bossAttackInterval - 1) {
                    if (BossDizzinessFlag == 0 || BossDizzinessFlag == 3) {
                        if (!gameComplete) {
                            if (tempMoreThenHalf && !bossAttackAvailableMoreThenHalf) {
                            }
                        }
                    }
                }
            }

            // Spiders move only while the game is still undecided, so the move that ends the level
            // does not move them.
            if (spiderInterval != 0 && !gameOver && !gameComplete) {
                yield return StartCoroutine(MoveSpider());
            }
            // topSpiderCounter is the number of spiders still to enter. One enters every
            // topSpiderInterval moves. When no spider is on the board and topSpiderAddMove is
            // nonzero, topSpiderAddCounter counts down once per move and lets one in at zero, then
            // resets to topSpiderAddMove.
            if (topSpiderCounter > 0) {
                bool GenerateOne = false;
                if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % topSpiderInterval == 0) {
                    GenerateOne = true;
                } else if (spiderContainer.Count == 0 && topSpiderAddMove != 0) {
                    if (topSpiderAddCounter == 0) {
                        GenerateOne = true;
                        topSpiderAddCounter = topSpiderAddMove;
                    } else {
                        topSpiderAddCounter--;
                    }
                }
                if (GenerateOne) {
                    var normalBalloon = new List<BlockManager>();

                    // Only plain candies (tag "0") on blocks of type 46 can be replaced by an
                    // incoming spider. If there are none, the counter is not spent and the spider
                    // tries again on a later move.
                    for (int row = 0; row < TotalRowCount; row++) {
                        for (int colm = 0; colm < TotalColumnCount; colm++) {
                            if (_BlockList[row][colm]._Candy != null && _BlockList[row][colm]._Candy.tag == "0"
                                && _BlockList[row][colm]._BlockType == 46) {
                                normalBalloon.Add(_BlockList[row][colm]);
                            }
                        }
                    }
                    if (normalBalloon.Count > 0) {
                        topSpiderCounter--;
                        ShuffleGenericList<BlockManager>(normalBalloon);
                        // Hints stop and input is disabled before the entry animation. Input is
                        // only enabled again near the end of this method.
                        MatchIndicator.instance.StopHint();
                        InputController.Instance.DisableInput();
                        yield return StartCoroutine(spiderFromOutSide(normalBalloon[0]));
                        GenerateSpider(normalBalloon[0]._Candy);
                    }
                }
            }
            // Each bug's damage text is reset to "0" every counted move. Bugs whose damage was
            // nonzero also start resetBugHealth with the type read from their type label; that
            // call is not awaited. Bugs listed in bugsNotToReset keep their damage for this one
            // move, and the list is then emptied.
            foreach (GameObject bug in bugContainer) {
                if (!bugsNotToReset.Contains(bug) && bug != null) {
                    var bugText = bug.transform.Find("damage").GetComponent<TextMesh>();
                    if (bugText.text != "0") {
                        int type = int.Parse(bug.transform.Find("type").GetComponent<TextMesh>().text);
                        StartCoroutine(resetBugHealth(type, bug));
                    }
                    bugText.text = "0";
                }
            }
            bugsNotToReset.Clear();
            // Shared by the top and bottom spawner passes below, so at most one moving object
            // enters through the add-move rule per call across both.
            bool addedFromAddMove = false;
            if (topMovingObjId.Count > 0) {
                var idsToGenerate = new List<int>();
                for (int i = 0; i < topMovingObjId.Count; i++) {
                    var arr = new List<int>();
                    bool hasOneMore = false;
                    // The interval strings work like the candy spawner intervals, but they are
                    // tested against moves used without the +1. With 12 moves used, an interval of
                    // "4/6" fires and becomes "6".
                    if (topMovingObjInterval[i].Length > 2) {
                        arr = topMovingObjInterval[i].Split('/').Select(int.Parse).ToArray().ToList();
                        hasOneMore = true;
                    } else {
                        arr.Add(int.Parse(topMovingObjInterval[i]));
                    }
                    if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % arr[0] == 0) {
                        if (hasOneMore) {
                            topMovingObjInterval[i] = topMovingObjInterval[i].Remove(0, arr[0].ToString().Length + 1);
                        }
                        idsToGenerate.Add(i);
                    } else if (movingUpObjectList.Count == 0 && movingDownObjectList.Count == 0 && !addedFromAddMove) {
                        if (topMovingObjAddMove[i] != 0) {
                            if (topMovingObjAddCounter[i] == 0) {
                                addedFromAddMove = true;
                                idsToGenerate.Add(i);
                                topMovingObjAddCounter[i] = topMovingObjAddMove[i];
                            } else {
                                topMovingObjAddCounter[i]--;
                            }
                        }
                    } else {
                        topMovingObjAddCounter[i] = topMovingObjAddMove[i];
                    }
                }
                if (idsToGenerate.Count > 0) {
                    var normalBalloon = new List<List<BlockManager>>();
                    // Candidates are grouped by row from the top. Each row group holds plain
                    // candies on blocks of type 42–51 whose column number, as a string, is in the
                    // entry-column list.
                    for (int row = 0; row < TotalRowCount; row++) {
                        List<BlockManager> tempBlocks = new List<BlockManager>();
                        for (int colm = 0; colm < TotalColumnCount; colm++) {
                            if (_BlockList[row][colm]._BlockType > 2 && topMovingObjEntryColumn.Contains(colm.ToString())) {
                                BlockManager tempBlockManager = _BlockList[row][colm];
                                if (tempBlockManager._Candy != null && tempBlockManager._Candy.tag == "0"
                                    && tempBlockManager._BlockType > 41 && tempBlockManager._BlockType < 52) {
                                    tempBlocks.Add(tempBlockManager);
                                }
                            }
                        }
                        if (tempBlocks.Count > 0) {
                            normalBalloon.Add(tempBlocks);
                        }
                    }
                    var doneIDs = new List<int>();
                    foreach (int index in idsToGenerate) {
                        // Each object takes a random block from the topmost row that still has
                        // candidates, then removes that block, so two objects never land on the
                        // same block. When candidates run out, the remaining ids are skipped
                        // without spending their count.
                        if (normalBalloon.Count > 0) {
                            var curruntList = normalBalloon[0];
                            ShuffleGenericList<BlockManager>(curruntList);
                            // When a spawner's count reaches zero it is marked for removal. Its
                            // id, not its index, is recorded because the lists shrink during
                            // removal.
                            topMovingObjCount[index]--;
                            if (topMovingObjCount[index] == 0) {
                                doneIDs.Add(topMovingObjId[index]);
                            }
                            MatchIndicator.instance.StopHint();
                            InputController.Instance.DisableInput();
                            // The id is passed plus one, and the false flag marks entry from the
                            // top. The same block is added to affectedBlockTemp so the refresh
                            // after both passes processes it.
                            yield return StartCoroutine(robotFromOutSide(curruntList[0], (topMovingObjId[index] + 1), false));
                            GenerateMovingObj(curruntList[0]._Candy, (topMovingObjId[index] + 1), true, false);
                            if (!affectedBlockTemp.Contains(curruntList[0])) {
                                affectedBlockTemp.Add(curruntList[0]);
                            }
                            curruntList.RemoveAt(0);
                            if (curruntList.Count == 0)
                                normalBalloon.RemoveAt(0);
                        }
                    }
                    // Removal goes by id, not index, because earlier removals shift positions. The
                    // add-move lists are trimmed at the same index.
                    foreach (int ids in doneIDs) {
                        int temp = topMovingObjId.IndexOf(ids);
                        topMovingObjId.RemoveAt(temp);
                        topMovingObjCount.RemoveAt(temp);
                        topMovingObjInterval.RemoveAt(temp);
                        topMovingObjAddMove.RemoveAt(temp);
                        topMovingObjAddCounter.RemoveAt(temp);
                    }
                }
            }
            // Mirrors the top pass with its own lists, but shares addedFromAddMove, so a top
            // add-move entry blocks one from the bottom on the same call.
            if (bottomMovingObjId.Count > 0) {
                var idsToGenerate = new List<int>();
                for (int i = 0; i < bottomMovingObjId.Count; i++) {
                    var arr = new List<int>();
                    bool hasOneMore = false;
                    if (bottomMovingObjInterval[i].Length > 2) {
                        arr = bottomMovingObjInterval[i].Split('/').Select(int.Parse).ToArray().ToList();
                        hasOneMore = true;
                    } else {
                        arr.Add(int.Parse(bottomMovingObjInterval[i]));
                    }
                    if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % arr[0] == 0) {
                        if (hasOneMore) {
                            bottomMovingObjInterval[i] = bottomMovingObjInterval[i].Remove(0, arr[0].ToString().Length + 1);
                        }
                        idsToGenerate.Add(i);
                    } else if (movingUpObjectList.Count == 0 && movingDownObjectList.Count == 0 && !addedFromAddMove) {
                        if (bottomMovingObjAddMove[i] != 0) {
                            if (bottomMovingObjAddCounter[i] == 0) {
                                addedFromAddMove = true;
                                idsToGenerate.Add(i);
                                bottomMovingObjAddCounter[i] = bottomMovingObjAddMove[i];
                            } else {
                                bottomMovingObjAddCounter[i]--;
                            }
                        }
                    } else {
                        bottomMovingObjAddCounter[i] = bottomMovingObjAddMove[i];
                    }
                }
                if (idsToGenerate.Count > 0) {
                    var normalBalloon = new List<List<BlockManager>>();
                    // Rows are scanned from the bottom upward, so bottom objects take the lowest
                    // row that has candidates first.
                    for (int row = TotalRowCount - 1; row >= 0; row--) {
                        List<BlockManager> tempBlocks = new List<BlockManager>();
                        for (int colm = 0; colm < TotalColumnCount; colm++) {
                            if (_BlockList[row][colm]._BlockType > 2 && bottomMovingObjEntryColumn.Contains(colm.ToString())) {
                                BlockManager tempBlockManager = _BlockList[row][colm];
                                if (tempBlockManager._Candy != null && tempBlockManager._Candy.tag == "0"
                                    && tempBlockManager._BlockType > 41 && tempBlockManager._BlockType < 52) {
                                    tempBlocks.Add(tempBlockManager);
                                }
                            }
                        }
                        if (tempBlocks.Count > 0) {
                            normalBalloon.Add(tempBlocks);
                        }
                    }
                    var doneIDs = new List<int>();
                    foreach (int index in idsToGenerate) {
                        if (normalBalloon.Count > 0) {
                            var curruntList = normalBalloon[0];
                            ShuffleGenericList<BlockManager>(curruntList);
                            bottomMovingObjCount[index]--;
                            if (bottomMovingObjCount[index] == 0) {
                                doneIDs.Add(bottomMovingObjId[index]);
                            }
                            MatchIndicator.instance.StopHint();
                            InputController.Instance.DisableInput();
                            // The true flag marks entry from the bottom, in both the animation and
                            // the object setup.
                            yield return StartCoroutine(robotFromOutSide(curruntList[0], (bottomMovingObjId[index] + 1), true));
                            GenerateMovingObj(curruntList[0]._Candy, (bottomMovingObjId[index] + 1), true, true);
                            if (!affectedBlockTemp.Contains(curruntList[0])) {
                                affectedBlockTemp.Add(curruntList[0]);
                            }
                            curruntList.RemoveAt(0);
                            if (curruntList.Count == 0)
                                normalBalloon.RemoveAt(0);
                        }
                    }
                    foreach (int ids in doneIDs) {
                        int temp = bottomMovingObjId.IndexOf(ids);
                        bottomMovingObjId.RemoveAt(temp);
                        bottomMovingObjCount.RemoveAt(temp);
                        bottomMovingObjInterval.RemoveAt(temp);
                        bottomMovingObjAddMove.RemoveAt(temp);
                        bottomMovingObjAddCounter.RemoveAt(temp);
                    }
                }
            }

            // Runs once after both spawner passes, so every block changed by the robot entries is
            // matched in one update.
            if (affectedBlockTemp.Count > 0) {
                yield return StartCoroutine(UpdateMatchBlocks(REASON.AFFECTED, true));
            }

            // Must follow the refresh so the remaining-objective totals include what this move's
            // spawns and obstacles changed.
            successfulMoveLogic();
        }
        // Praise text appears only after more than four counted moves. Random.Range with ints
        // excludes the upper bound, so special combinations pick 1–3 and other combinations pick
        // 4–6.
        if (Singleton<LocaleManager>.Instance.doShowSatisfactionText && movecntforSText > 4 && !gameComplete) {
            if (isSSCombination) {
                StartCoroutine(SpawnSatisfactionText(UnityEngine.Random.Range(1, 4)));
            } else if (isOtherCombination) {
                StartCoroutine(SpawnSatisfactionText(UnityEngine.Random.Range(4, 7)));
            }
        }

        // Completion is handled only once. The flags are reset and askedOnce blocks further move
        // processing, then the finish sequence is started by name with input left disabled.
        if (gameComplete && !askedOnce) {
            gameOver = false;
            gameComplete = false;
            askedOnce = true;
            InputController.Instance.DisableInput();
            StartCoroutine("SugerCrush");
        } else if (!GamePlayUI.instance.isGamePaused) {
            if (shouldCallVideoRewardPowers) {
                yield return StartCoroutine(callWatchVideoRewardAnim());
            }
            if (shouldCallTrophyPowers) {
                yield return StartCoroutine(CallPlaceTrophyPowers());
            }
            if (shouldCallBoostPowers) {
                yield return StartCoroutine(CallPlaceSelectedBoostPowers());
            }
            if (!isHelpOn) {
                InputController.Instance.EnableInput();
            }
            isDoneAfterMoveCalled = false;
            MatchIndicator.instance.StartHint();
        }
        GetEntireLineBlockList.Clear();
        doneCheckingColorGenerator = false;
        // While 1 to 5 jellies remain after a finished move, the shine loop is stopped and awaited
        // before it is started again, so only one loop runs.
        if (jellyCounter < 6 && jellyCounter > 0 && finishMoveCalled) {
            yield return StartCoroutine("StopBubbleObjectShineAnim");
            StartCoroutine("StartBubbleObjectShineAnim");
        }
        // update probability of color on board
        if (LevelReader.instance.ProbabilityByMove &&
            (GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) > (LevelReader.instance.MoveInterval - 1)
            && moveInterval < LevelReader.instance.MoveIntervals.Count) {
            LevelReader.instance.UpdateColorProbByMove(moveInterval);
            moveInterval++;
        }
        // Not awaited, so the power highlight animates while the player is already able to move.
        StartCoroutine(InGamePowerHighlightLogic());
    }
    /// <summary>
    /// Adds up the remaining counts for each open objective among flags 1–5 (jellies, order
    /// remainders, stones, princesses, ingredients). The move counts as successful when that total
    /// fell below the previous move's total, or when successfullMove was set since the last call;
    /// that flag is cleared when used. With 12 remaining before and 9 now, successfullMoves goes up
    /// by one. The new total is stored for the next call.
    /// </summary>
    private void successfulMoveLogic() {
        int totalRemainingObjectiveInCurrentMove = 0;
        if (objectives[1]) {
            totalRemainingObjectiveInCurrentMove = totalRemainingObjectiveInCurrentMove + jellyCounter;
        }
        if (objectives[2]) {
            foreach (OrderManager o in OrderDetails) {
                totalRemainingObjectiveInCurrentMove = totalRemainingObjectiveInCurrentMove + (o.totalCount - o.TotalCompletedCount);
            }
        }
        if (objectives[3]) {
            totalRemainingObjectiveInCurrentMove = totalRemainingObjectiveInCurrentMove + stoneCounter;
        }
        if (objectives[4]) {
            totalRemainingObjectiveInCurrentMove = totalRemainingObjectiveInCurrentMove + princessCounter;
        }
        if (objectives[5]) {
            totalRemainingObjectiveInCurrentMove = totalRemainingObjectiveInCurrentMove + ingCounter;
        }
        //Marking Successfull Moves
        if ((totalRemainingObjectiveInCurrentMove < totalOfObjectiveCounter) || successfullMove) {
            successfullMoves++;
            successfullMove = false;
        }
        totalOfObjectiveCounter = totalRemainingObjectiveInCurrentMove;
    }
    /// <summary>
    /// Only with fewer than 6 moves left and outside the SugerCrush finish, it sums what is left on
    /// the visible objective icons and picks one unlocked, owned power to animate. Any running
    /// highlight is stopped first.
    /// </summary>
    public IEnumerator InGamePowerHighlightLogic() {
        GamePlayUI.instance.StopInGamePowerAnim();

        if (GamePlayUI.instance.moveCount < 6 && !inSugerCrush) {
            int remainingObjs = 0;
            foreach (Transform t in GamePlayUI.instance.ObjectiveRoot) {
                if (t.gameObject.activeSelf) {
                    if (t.name.Contains("img-gameobjective")) {
                        // Order icons carry their order number in the name from character 18
                        // onward, and their remaining amount comes from the order data. Icons
                        // without a matching order, and all other objective icons, are read from
                        // their count label.
                        OrderManager TempOrder = instance.OrderDetails.Find(o => o.OrderNo == int.Parse(t.name.Substring(18)));
                        if (TempOrder != null) {
                            remainingObjs += TempOrder.totalCount - TempOrder.TotalCompletedCount;
                        } else {
                            remainingObjs += int.Parse(t.Find("txt-Count").GetComponent<UnityEngine.UI.Text>().text);
                        }
                    } else {
                        remainingObjs += int.Parse(t.Find("txt-Count").GetComponent<UnityEngine.UI.Text>().text);
                    }
                }
            }
            if (remainingObjs < 8) {
                PowerData ElectrorPower = UserProfile.instance.PowerDetails.Find(o => o._powerId == (int)Constants.PowerType.ColorChanger);
                PowerData FishPower = UserProfile.instance.PowerDetails.Find(o => o._powerId == (int)Constants.PowerType.FressCookie);
                PowerData PickPower = UserProfile.instance.PowerDetails.Find(o => o._powerId == (int)Constants.PowerType.Stick);
                var UnlockpowerIDs = UserProfile.instance.GetUnlockpowerIds();
                if (UnlockpowerIDs != null && UnlockpowerIDs.Count > 0) {
                    int PowerID = 0;
                    // Under 4 remaining, ColorChanger is preferred. From 4 to 7, FressCookie and
                    // Stick come first and ColorChanger only after them.
                    if (remainingObjs < 4) {
                        if (UnlockpowerIDs.Contains((int)Constants.PowerType.ColorChanger) && ElectrorPower != null && ElectrorPower._powerCount > 0) {
                            PowerID = (int)Constants.PowerType.ColorChanger;
                        } else if (UnlockpowerIDs.Contains((int)Constants.PowerType.FressCookie) && UnlockpowerIDs.Contains((int)Constants.PowerType.Stick)
                            && FishPower != null && PickPower != null && FishPower._powerCount > 0 && PickPower._powerCount > 0) {
                            // With both powers owned in equal numbers, Random.Range(1, 3) gives 1
                            // or 2, mapped to id 2 or 4 with even odds. Otherwise the power with
                            // the larger count wins.
                            if (FishPower._powerCount == PickPower._powerCount) {
                                int rand = UnityEngine.Random.Range(1, 3);
                                rand = rand == 1 ? 2 : 4;
                                PowerID = rand;
                            } else if (FishPower._powerCount > PickPower._powerCount) {
                                PowerID = (int)Constants.PowerType.FressCookie;
                            } else {
                                PowerID = (int)Constants.PowerType.Stick;
                            }
                        } else if (UnlockpowerIDs.Contains((int)Constants.PowerType.FressCookie) && FishPower != null && FishPower._powerCount > 0) {
                            PowerID = (int)Constants.PowerType.FressCookie;
                        } else if (UnlockpowerIDs.Contains((int)Constants.PowerType.Stick) && PickPower != null && PickPower._powerCount > 0) {
                            PowerID = (int)Constants.PowerType.Stick;
                        } else {
                            // The fallback is a random unlocked id below 5 other than WindMill,
                            // used only if positive. If none qualifies, PowerID stays 0 and is
                            // still passed to the animation.
                            var temp = UnlockpowerIDs.FindAll(o => o < 5 && o != (int)Constants.PowerType.WindMill);
                            if (temp != null && temp.Count > 0) {
                                ShuffleGenericList<int>(temp);
                                if (temp[0] > 0) {
                                    PowerID = temp[0];
                                }
                            }
                        }
                    } else {
                        if (UnlockpowerIDs.Contains((int)Constants.PowerType.FressCookie) && UnlockpowerIDs.Contains((int)Constants.PowerType.Stick)
                            && FishPower != null && PickPower != null && FishPower._powerCount > 0 && PickPower._powerCount > 0) {
                            if (FishPower._powerCount == PickPower._powerCount) {
                                int rand = UnityEngine.Random.Range(1, 3);
                                rand = rand == 1 ? 2 : 4;
                                PowerID = rand;
                            } else if (FishPower._powerCount > PickPower._powerCount) {
                                PowerID = (int)Constants.PowerType.FressCookie;
                            } else {
                                PowerID = (int)Constants.PowerType.Stick;
                            }
                        } else if (UnlockpowerIDs.Contains((int)Constants.PowerType.FressCookie) && FishPower != null && FishPower._powerCount > 0) {
                            PowerID = (int)Constants.PowerType.FressCookie;
                        } else if (UnlockpowerIDs.Contains((int)Constants.PowerType.Stick) && PickPower != null && PickPower._powerCount > 0) {
                            PowerID = (int)Constants.PowerType.Stick;
                        } else if (UnlockpowerIDs.Contains((int)Constants.PowerType.ColorChanger) && ElectrorPower != null && ElectrorPower._powerCount > 0) {
                            PowerID = (int)Constants.PowerType.ColorChanger;
                        } else {
                            var temp = UnlockpowerIDs.FindAll(o => o < 5 && o != (int)Constants.PowerType.WindMill);
                            if (temp != null && temp.Count > 0) {
                                ShuffleGenericList<int>(temp);
                                if (temp[0] > 0) {
                                    PowerID = temp[0];
                                }
                            }
                        }
                    }
                    // Stopping by name ends an earlier highlight that was started with the string
                    // form before the new one runs.
                    GamePlayUI.instance.StopCoroutine("StartInGamePowerAnim");
                    yield return StartCoroutine(GamePlayUI.instance.StartInGamePowerAnim(PowerID));
                }
            }
        }
    }
    /// <summary>
    /// Every pass waits 2 seconds and despawns the previous pass's particles. It then spawns a
    /// shine on each block of type 3, 4, 43 or 45, placed 3 units lower on z than the block, waits
    /// 1.5 seconds and starts again.
    /// </summary>
    private IEnumerator StartBubbleObjectShineAnim() {
        yield return new WaitForSeconds(2.0f);
        foreach (var bubbleShine in bubbleShineList) {
            if (bubbleShine != null) {
                ParticleSpawner.ParticlePool.Despawn(bubbleShine, 0.001f);
                bubbleShine.SetParent(ParticleSpawner.PartiplePoolRoot);
            }
        }
        bubbleShineList.Clear();
        foreach (BlockManager b in totalUsebleBlockList) {
            if (b._Block != null) {
                if (b._BlockType == 3 || b._BlockType == 4 || b._BlockType == 43 || b._BlockType == 45) {
                    var partical = ParticleSpawner.ParticlePool.Spawn("bubble_object_shine");
                    partical.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 3f);
                    bubbleShineList.Add(partical);
                }
            }
        }
        yield return new WaitForSeconds(1.5f);
        // The coroutine starts itself again every 3.5 seconds until StopBubbleObjectShineAnim
        // stops it by name. Each pass despawns the previous pass's particles before clearing the
        // list.
        StartCoroutine("StartBubbleObjectShineAnim");
    }
    /// <summary>
    /// Stops the loop by name, which only affects instances started with the string form, as in
    /// afterMove. It then returns every live shine particle to the pool, so a restart does not
    /// leave extra particles behind. Yielding one frame lets callers await it.
    /// </summary>
    private IEnumerator StopBubbleObjectShineAnim() {
        StopCoroutine("StartBubbleObjectShineAnim");
        if (bubbleShineList != null && bubbleShineList.Count > 0) {
            foreach (var bubbleShine in bubbleShineList) {
                if (bubbleShine != null) {
                    ParticleSpawner.ParticlePool.Despawn(bubbleShine, 0.001f);
                    bubbleShine.SetParent(ParticleSpawner.PartiplePoolRoot);
                }
            }
            bubbleShineList.Clear();
        }
        yield return null;
    }
}
