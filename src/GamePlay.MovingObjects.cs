/*
 * Advances every piece tagged "45" on a block of type 42–51 by one step per call, swapping it with
 * the piece it lands on, either across a teleport pair or along its column. MoveMovingObject
 * gathers and orders the movers. Teleport moves are animated and awaited one by one, while column
 * moves start together and are awaited once at the end. getBlockToReplaceMovingObj and
 * canReplacedByMovingObjForTeleport pick the destination. The file also holds score popups, the
 * star bar and star unlocking (AddScore drives starBarFill), spawning helpers, and small data
 * classes used elsewhere in GamePlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System;

public partial class GamePlay : MonoBehaviour
{

    public static float TimeDecreaseFactor = 1;
	public static float SpeedIncreaseFactor = 1;

    /// <summary>
    /// Coroutine that moves the movers in four groups. Down movers not on a teleport go first,
    /// bottom row upward. Down movers on a teleport follow, in reversed teleportColumns order. Up
    /// movers not on a teleport come next, top row downward. Up movers on a teleport go last. A
    /// piece's direction is down if it is in movingDownObjectList and up otherwise.
    /// </summary>
    public IEnumerator MoveMovingObject()
    {
        List<BlockManager> movingObjBlocks = new List<BlockManager>();
        List<BlockManager> movingObjBlocksUp = new List<BlockManager>();

        List<BlockManager> movingObjBlocksFromTeleport = new List<BlockManager>();
        List<BlockManager> movingObjBlocksUpFromTeleport = new List<BlockManager>();

        // Row TotalRowCount-1 is the bottom row, so the scan runs from bottom to top and from
        // right to left; the later Reverse calls rely on this order.
        for (int rowId = TotalRowCount - 1; rowId >= 0; rowId--)
        {
            for (int colId = (TotalColumnCount - 1); colId >= 0; colId--)
            {
                BlockManager tmpblk = _BlockList[rowId][colId];
                if (tmpblk._Candy != null && tmpblk._Candy.tag == "45" && tmpblk._BlockType > 41 && tmpblk._BlockType < 52)
                {
                    bool fromTeleport = false;
                    // A block counts as a teleport block if it appears in any list of
                    // teleportObjectsList, whichever position it holds there.
                    foreach (List<BlockManager> cList in teleportObjectsList)
                    {
                        if (cList.Contains(tmpblk))
                        {
                            fromTeleport = true;
                            break;
                        }
                    }

                    if (fromTeleport)
                    {
                        if (movingDownObjectList.Contains(tmpblk._Candy))
                        {
                            movingObjBlocksFromTeleport.Add(tmpblk);
                        }
                        else
                        {
                            movingObjBlocksUpFromTeleport.Add(tmpblk);
                        }
                    }
                    else
                    {
                        if (movingDownObjectList.Contains(tmpblk._Candy))
                        {
                            movingObjBlocks.Add(tmpblk);
                        }
                        else
                        {
                            movingObjBlocksUp.Add(tmpblk);
                        }
                    }
                }
            }
        }

        List<BlockManager> movingObjBlocksTeleportSorted = new List<BlockManager>();
        List<BlockManager> movingObjBlocksUpTeleportSorted = new List<BlockManager>();
        // Re-sorts the teleport movers into the order given by teleportColumns; blocks that are in
        // no teleportColumns list are dropped here.
        foreach (List<BlockManager> cList in teleportColumns)
        {
            foreach (BlockManager cBlock in cList)
            {
                if (movingObjBlocksFromTeleport.Contains(cBlock))
                {
                    movingObjBlocksTeleportSorted.Add(cBlock);
                }

                if (movingObjBlocksUpFromTeleport.Contains(cBlock))
                {
                    movingObjBlocksUpTeleportSorted.Add(cBlock);
                }
            }
        }
        movingObjBlocksTeleportSorted.Reverse();
        movingObjBlocks.AddRange(movingObjBlocksTeleportSorted);

        // Reversing the bottom-up scan puts the topmost up mover first, so it moves before the
        // ones beneath it.
        movingObjBlocksUp.Reverse();
        movingObjBlocks.AddRange(movingObjBlocksUp);

        movingObjBlocksUpFromTeleport.Reverse();
        movingObjBlocks.AddRange(movingObjBlocksUpTeleportSorted);

        if (movingObjBlocks.Count > 0)
        {
            bool affected = false;

            // Holds the pieces already moved or displaced in this pass, so that a piece swapped
            // into a block later in the list is not moved a second time.
            List<GameObject> doneMovingObj = new List<GameObject>();
            // Movers that passed near a robotSaucer; they get the "laugh" trigger once all moves
            // have been issued.
            List<GameObject> robotsToLaugh = new List<GameObject>();

            bool movedNormal = false;

            foreach (BlockManager candyBlock in movingObjBlocks)
            {

                if (!doneMovingObj.Contains(candyBlock._Candy))
                {
                    BlockManager startBlock = candyBlock;
                    BlockManager endBlock = null;

                    bool movingObjThroughTeleport = false;

                    if (teleportObjectsList.Count > 0)
                    {
                        List<BlockManager> reqList = null;
                        int teleportIndex = 0;

                        // In a teleport list, an even index is an entry for down movers and the
                        // following odd index is its exit. Example: in [A, B], a down mover at A
                        // (index 0) exits at B (index 1), and an up mover at B (index 1) exits at
                        // A (index 0). A block at the wrong parity for its direction gets no
                        // reqList and moves normally.
                        foreach (List<BlockManager> cList in teleportObjectsList)
                        {
                            if (cList.Contains(candyBlock))
                            {
                                if (movingDownObjectList.Contains(candyBlock._Candy))
                                {
                                    if (cList.IndexOf(candyBlock) % 2 == 0)
                                    {
                                        teleportIndex = cList.IndexOf(candyBlock);
                                        reqList = cList;
                                    }
                                }
                                else
                                {
                                    if (cList.IndexOf(candyBlock) % 2 != 0)
                                    {
                                        teleportIndex = cList.IndexOf(candyBlock);
                                        reqList = cList;
                                    }
                                }
                            }
                        }

                        if (reqList != null)
                        {
                            int endIndex = teleportIndex + 1;
                            int direction = 0;
                            if (movingUpObjectList.Contains(candyBlock._Candy))
                            {
                                endIndex = teleportIndex - 1;
                                direction = 1;
                            }

                            // The exit must hold a piece whose tag is not "0" and be of block type
                            // 42–47; otherwise the mover falls through to a normal column move.
                            if (canReplacedByMovingObjForTeleport(reqList[endIndex], direction))
                            {
                                endBlock = reqList[endIndex];
                                movingObjThroughTeleport = true;
                                

                                // Both the mover and the piece it displaces are marked done, so
                                // neither is picked up again in this pass.
                                if (!doneMovingObj.Contains(startBlock._Candy))
                                {
                                    doneMovingObj.Add(startBlock._Candy);
                                }

                                if (!doneMovingObj.Contains(endBlock._Candy))
                                {
                                    doneMovingObj.Add(endBlock._Candy);
                                }

                                //teleport animation
                                Transform startMask = startBlock._Block.Find("teleport").Find("mask");
                                Transform endMask = endBlock._Block.Find("teleport").Find("mask");
                                // First stage: both pieces sink to the y of their own teleport
                                // "mask" over 0.5 s. The wait after this makes the stages play one
                                // after another.
                                startBlock._Candy.transform.DOMove(new Vector3(startBlock._Candy.transform.position.x, startMask.position.y, startBlock._Candy.transform.position.z),0.5f);
                                endBlock._Candy.transform.DOMove(new Vector3(endBlock._Candy.transform.position.x, endMask.position.y, endBlock._Candy.transform.position.z),0.5f);
                                
                                yield return new WaitForSeconds(0.5f);

                                //Swap and new loaction animation

                                Vector3 tempPosition = startBlock._Candy.transform.position;
                                // Swapping the world positions puts each piece under the other
                                // teleport's mask, so that the next tweens show them rising out of
                                // the opposite end.
                                startBlock._Candy.transform.position = endBlock._Candy.transform.position;
                                endBlock._Candy.transform.position = tempPosition;

                                startBlock._Candy.transform.DOMove(new Vector3(endBlock._Block.transform.position.x, endBlock._Block.position.y, startBlock._Candy.transform.position.z), 0.5f);
                                endBlock._Candy.transform.DOMove(new Vector3(startBlock._Block.transform.position.x, startBlock._Block.position.y, endBlock._Candy.transform.position.z), 0.5f);

                                // Swaps the block references so the model matches what is on
                                // screen; later logic reads _Candy from these blocks.
                                GameObject _TempCandy = startBlock._Candy;
                                startBlock._Candy = endBlock._Candy;
                                endBlock._Candy = _TempCandy;

                                affected = true;

                                // Each block is recorded once in affectedBlockTemp.
                                if (!affectedBlockTemp.Contains(startBlock))
                                {
                                    affectedBlockTemp.Add(startBlock);
                                }

                                if (!affectedBlockTemp.Contains(endBlock))
                                {
                                    affectedBlockTemp.Add(endBlock);
                                }
                                // The exit block's type is remapped: 44 becomes 42, 45 becomes 43,
                                // and 47 becomes 46. Other types are left unchanged.
                                if (endBlock._BlockType == 44)
                                {
                                    endBlock._BlockType = 42;
                                }
                                else if(endBlock._BlockType == 45)
                                {
                                    endBlock._BlockType = 43;
                                }
                                else if (endBlock._BlockType == 47)
                                {
                                    endBlock._BlockType = 46;
                                }
                                // The second wait lets the rise finish. Each teleport move
                                // therefore blocks the coroutine for about 1 s before the next
                                // mover is handled.
                                yield return new WaitForSeconds(0.5f);
                            }
                        }
                    }

                    if (!movingObjThroughTeleport)
                    {

                        bool addLaugh = false;

                        if (movingDownObjectList.Contains(candyBlock._Candy))
                        {
                            // Direction 0 searches downward for the nearest piece that may be
                            // swapped with; null means this mover stays in place.
                            endBlock = getBlockToReplaceMovingObj(candyBlock, 0);

                            if (endBlock != null)
                            {
                                // Looks at the destination and up to two rows beyond it in the
                                // direction of travel for a "robotSaucer" child. The search stops
                                // at the first one found or at the board edge. Example:
                                // destination at row 7 on a 9-row board checks rows 7 and 8, then
                                // breaks.
                                for (int extraC = 0; extraC < 3; extraC++)
                                {
                                    if (endBlock._RowID + extraC < TotalRowCount)
                                    {
                                        BlockManager tmpEndBlock = _BlockList[endBlock._RowID + extraC][endBlock._ColumnID];
                                        if (tmpEndBlock._Block.Find("robotSaucer") != null)
                                        {
                                            Transform robotEyes = tmpEndBlock._Block.Find("robotSaucer").Find("moving_sparkle-top");
                                            robotEyes.gameObject.SetActive(true);
                                            addLaugh = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            endBlock = getBlockToReplaceMovingObj(candyBlock, 1);

                            if (endBlock != null)
                            {
                                // Same three-row lookahead as the down branch, but toward row 0.
                                for (int extraC = 0; extraC < 3; extraC++)
                                {
                                    if (endBlock._RowID - extraC >= 0)
                                    {
                                        BlockManager tmpEndBlock = _BlockList[endBlock._RowID - extraC][endBlock._ColumnID];
                                        if (tmpEndBlock._Block.Find("robotSaucer") != null)
                                        {
                                            Transform robotEyes = tmpEndBlock._Block.Find("robotSaucer").Find("moving_sparkle-top");
                                            robotEyes.gameObject.SetActive(true);
                                            addLaugh = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }


                        if (addLaugh)
                        {
                            robotsToLaugh.Add(startBlock._Candy);
                        }



                        if (endBlock != null)
                        {
                            // Marks both pieces done so that the displaced piece, now sitting in a
                            // block later in the list, is skipped.
                            if (!doneMovingObj.Contains(startBlock._Candy))
                            {
                                doneMovingObj.Add(startBlock._Candy);
                            }

                            if (!doneMovingObj.Contains(endBlock._Candy))
                            {
                                doneMovingObj.Add(endBlock._Candy);
                            }

                            // Moves the mover 0.1 toward negative z before the two pieces cross;
                            // setRobotPosition keeps this z when it recentres the piece.
                            startBlock._Candy.transform.position = new Vector3(startBlock._Candy.transform.position.x, startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z - 0.1f);


                            if (movingDownObjectList.Contains(candyBlock._Candy))
                            {
                                // Down and up movers use different animator children
                                // ("parent-down" and "parent") and different SetObjectInBlock
                                // timings. The displaced piece goes to the mover's old block with
                                // the same timings.
                                startBlock._Candy.transform.Find("MovingObject").Find("parent-down").GetComponent<Animator>().SetTrigger("move");
                                SetObjectInBlock(startBlock._Candy, endBlock, 0.3f, 0.5f);
                                SetObjectInBlock(endBlock._Candy, startBlock, 0.3f, 0.5f);
                                
                            }
                            else
                            {
                                startBlock._Candy.transform.Find("MovingObject").Find("parent").GetComponent<Animator>().SetTrigger("move");
                                SetObjectInBlock(startBlock._Candy, endBlock, 0.4f, 0.3f);
                                SetObjectInBlock(endBlock._Candy, startBlock, 0.4f, 0.3f);

                            }
                            // These run 0.9 s later, after the references below are swapped, so
                            // each call snaps the piece its block then holds.
                            StartCoroutine(setRobotPosition(startBlock));
                            StartCoroutine(setRobotPosition(endBlock));

                            // Swaps references only after the tweens are issued, since the calls
                            // above need the pre-swap pieces.
                            GameObject _TempCandy = startBlock._Candy;
                            startBlock._Candy = endBlock._Candy;
                            endBlock._Candy = _TempCandy;
                            affected = true;
                            movedNormal = true;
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
            }

            // Column moves are not awaited inside the loop. This single 0.2 s wait, plus 0.3 s
            // when any column move happened, covers them all. Teleport moves already waited inside
            // the loop.
            if (affected)
            {
                yield return new WaitForSeconds(0.2f);

                if (movedNormal)
                {
                    yield return new WaitForSeconds(0.3f);
                }

                if (robotsToLaugh.Count > 0)
                {
                    foreach (GameObject cCandy in robotsToLaugh)
                    {
                        if (movingDownObjectList.Contains(cCandy))
                        {
                            cCandy.transform.Find("MovingObject").Find("parent-down").GetComponent<Animator>().SetTrigger("laugh");

                        }
                        else
                        {
                            cCandy.transform.Find("MovingObject").Find("parent").GetComponent<Animator>().SetTrigger("laugh");

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recentres the block's current piece on the block in x and y after 0.9 s, keeping its z. If
    /// the block is empty by then, it does nothing.
    /// </summary>
    IEnumerator setRobotPosition(BlockManager b)
    {
        yield return new WaitForSeconds(0.9f);
        if (b._Candy != null)
        {
            b._Candy.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Candy.transform.position.z);
        }
    }

    /// <summary>
    /// True when b exists, has type 42–47 and holds a piece whose tag is not "0"; direction does
    /// not affect the result.
    /// </summary>
    private bool canReplacedByMovingObjForTeleport(BlockManager b, int direction)
    {
        List<string> obstacels = new List<string>() { "0" };
        if (b != null && b._BlockType > 41 && b._BlockType < 48 && b._Candy != null && !obstacels.Contains(b._Candy.tag))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks from the adjacent block in the given direction (0 is down, anything else is up) and
    /// returns the first block holding a piece that may be swapped with. It returns null at the
    /// board edge. The walk accepts only block types 0–2 or 42–51. It also ends when StickInbetween
    /// reports a stick between the current block and the one it came from.
    /// </summary>
    private BlockManager getBlockToReplaceMovingObj(BlockManager movingObject, int direction)
    {
        // Tags in cantMoveObjects are stepped over. Tags in cantMoveObjectButAffected end the
        // search with null; they are checked first, so "15", "21" and "32" stop the walk even
        // though they also appear in the first list. Example: below is "10", then "3", so the "3"
        // block is returned. Below is "10", then "21", so the result is null.
        List<string> cantMoveObjects = new List<string>() { "10", "11", "15", "18", "21", "23", "24", "25", "28", "29", "31", "32", "33", "36" };
        List<string> cantMoveObjectButAffected = new List<string>() { "15", "21", "32" };
        BlockManager b = null;

        bool exitLoop = false;
        if (direction == 0)
        {
            var startBlk = movingObject._DownAdjacentBlock;

            while (b == null && startBlk != null && !exitLoop)
            {
                if ((startBlk._BlockType >= 0 && startBlk._BlockType <= 2) || (startBlk._BlockType > 41 && startBlk._BlockType < 52))
                {
                  
                    if (!MatchIndicator.instance.StickInbetween(startBlk._UpAdjacentBlock, startBlk))
                    {
                        if (startBlk._Candy != null && cantMoveObjectButAffected.Contains(startBlk._Candy.tag))
                        {
                            exitLoop = true;
                            continue;
                        }

                        // An empty block is stepped over, like a blocked tag.
                        if (startBlk._Candy != null && !cantMoveObjects.Contains(startBlk._Candy.tag))
                        {
                            b = startBlk;
                        }
                        else
                        {
                            startBlk = startBlk._DownAdjacentBlock;
                        }
                    }
                    else
                    {
                        exitLoop = true;
                    }
                }
                else
                {
                    exitLoop = true;
                }
            }
        }
        else
        {
            var startBlk = movingObject._UpAdjacentBlock;

            while (b == null && startBlk != null && !exitLoop)
            {
                if ((startBlk._BlockType >= 0 && startBlk._BlockType <= 2) || (startBlk._BlockType > 41 && startBlk._BlockType < 52))
                {

                    if (!MatchIndicator.instance.StickInbetween(startBlk._DownAdjacentBlock, startBlk))
                    {

                        if (startBlk._Candy != null && cantMoveObjectButAffected.Contains(startBlk._Candy.tag))
                        {
                            exitLoop = true;
                            continue;
                        }

                        if (startBlk._Candy != null && !cantMoveObjects.Contains(startBlk._Candy.tag))
                        {
                            b = startBlk;
                        }
                        else
                        {
                            startBlk = startBlk._UpAdjacentBlock;
                        }
                    }
                    else
                    {
                        exitLoop = true;
                    }
                }
                else
                {
                    exitLoop = true;
                }
            }
        }

        return b;
    }


    //General
    public void AddOldScore(int addition)
    {
        
    }
    /// <summary>
    /// The score always goes into levelScore and the label. A cumulative score is held in
    /// cumulatedScore for a later showScore popup. A non-cumulative score pops up at pos at once,
    /// and colorId is parsed with int.Parse, which throws if the text is not an integer.
    /// </summary>
    public void AddScore(int addition, bool cumulative=true, Vector3 pos = new Vector3(), string colorId = "-1")
    {
        levelScore = levelScore + addition;
        LevelScoreTxt.text=  levelScore.ToString();
        if (cumulative)
        {
            cumulatedScore += addition;
        }
        else
        {
            scoreAnim(addition.ToString(), pos, int.Parse(colorId));
        }
        starBarFill();
    }

    public void showScore(string colorId)
    {
        // The flag allows only one delayed popup to be pending. Scores added during the 0.25 s
        // delay join the same popup.
        if (!curruntlyShowingScore)
        {
            curruntlyShowingScore = true;
            StartCoroutine(showDelayScore(colorId));
        }
    }

    IEnumerator showDelayScore(string colorId)
    {
        yield return new WaitForSeconds(0.25f);
        if (cumulatedScore > 0)
        {
            // Without a touched block, the cumulated score is not shown but is still reset below.
            if (GamePlayInput.OnTouchObject != null)
            {
                int cId = -1;
                // If colorId does not parse, TryParse sets cId to 0, not -1.
                int.TryParse(colorId, out cId);
                scoreAnim(cumulatedScore.ToString(), GamePlayInput.OnTouchObject._Block.position, cId);
            }
            cumulatedScore = 0;
        }

        curruntlyShowingScore = false;
    }

    public void scoreAnim(string score, Vector3 pos,int colorId=-1)
    {
        GameObject scoreTxt = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/scoreTxt"));
        // Parents without keeping world position, then places the text 0.5 above pos while keeping
        // the prefab's z.
        scoreTxt.transform.SetParent(transform, false);
        scoreTxt.transform.position = new Vector3(pos.x, pos.y + 0.5f, scoreTxt.transform.position.z);
        scoreTxt.GetComponent<scoreFadeOutAnim>().startAnimation(score, colorId);
    }

    void starBarFill()
    {
        float res = 0;
        // A third target of 0 is replaced by 1, so that a zero score does not count as three
        // stars.
        starTarget[2] = (starTarget[2] == 0 ? 1 : starTarget[2]);
        // Fill fraction of the bar. Example: levelScore 150 with totalStartTarget 300 gives 0.5.
        res = (float)levelScore/ (float)totalStartTarget;
        // starsInLevel is only ever raised here. Example: with targets [100, 200, 300], a score of
        // 250 gives 2, and a score below 100 leaves it unchanged.
        if (levelScore >= starTarget[2])
        {
            starsInLevel = 3;
        }
        else if (levelScore >= starTarget[1])
        {
            starsInLevel = 2;
        }
        else if (levelScore >= starTarget[0])
        {
            starsInLevel = 1;
        }
        Image barFillImage = GamePlayUI.instance.StarPanel.Find("barfill").GetComponent<Image>();
        float startValue = barFillImage.fillAmount;
        // Kills the running bar tween by its id, so two tweens do not write fillAmount at once.
        if (DOTween.IsTweening("BarFill"))
        {
            DOTween.Kill("BarFill");
        }
        // SetSpeedBased makes 0.5 a speed in fill units per second rather than a duration, so
        // larger jumps take longer.
        DOTween.To(updateStarBar, startValue, res, 0.5f).SetSpeedBased().SetId("BarFill");
        // starSet counts the stars already shown. totalAddition is how many were passed in this
        // call. Example: starSet 0 and a score past the second target gives 2, which animates
        // panels 1 and 2. Panels are named "star-panel-1" to "star-panel-3".
        if (starSet < starsInLevel)
        {
            int totalAddition = starsInLevel - starSet;
            starSet = starsInLevel;
            if (totalAddition == 1)
            {
                Transform starTransform = GamePlayUI.instance.StarPanel.Find("star-panel-" + (starsInLevel));
                StartCoroutine(OnStarAnimation(starTransform));
                CreateStarTournamentPrefab(starTransform);
            }
            else if (totalAddition == 2)
            {
                Transform starYTransform = GamePlayUI.instance.StarPanel.Find("star-panel-" + (starsInLevel - 1));
                if (!starYTransform.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine(OnStarAnimation(starYTransform));
                }
                Transform starXtransform = GamePlayUI.instance.StarPanel.Find("star-panel-" + (starsInLevel));
                if (!starXtransform.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine(OnStarAnimation(starXtransform));
                }
                // The tournament prefab is created only for the highest newly reached star.
                CreateStarTournamentPrefab(starXtransform);
            }
            else if (totalAddition == 3)
            {
                Transform starYTransform = GamePlayUI.instance.StarPanel.Find("star-panel-" + (starsInLevel - 1));
                if (!starYTransform.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine(OnStarAnimation(starYTransform));
                }

                Transform star0Transform = GamePlayUI.instance.StarPanel.Find("star-panel-" + (starsInLevel - 2));
                if (!star0Transform.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine(OnStarAnimation(star0Transform));
                }

                Transform starXtransform = GamePlayUI.instance.StarPanel.Find("star-panel-" + (starsInLevel));
                if (!starXtransform.Find("star-enable").gameObject.activeSelf)
                {
                    StartCoroutine(OnStarAnimation(starXtransform));
                }
                CreateStarTournamentPrefab(starXtransform);
            }
        }
    }

    private void CreateStarTournamentPrefab(Transform gameplayStar)
    {
        // Requires a running star tournament, more stars than previousLevelStars, and no special
        // theme, which is signalled by an empty string.
        if (Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0 && starsInLevel > previousLevelStars && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            GameObject starTournament = Instantiate(GamePlayUI.instance.StarTournamentPrefab) as GameObject;
            starTournament.GetComponent<StarTournament_Gameplay>().gameplayStar = gameplayStar;
            starTournament.transform.SetParent(GamePlayUI.instance.transform);
        }
    }
    /// <summary>
    /// animating stars
    /// </summary>
    public IEnumerator OnStarAnimation(Transform StarImage)
    {
        // When a tournament is running, the star waits an extra 0.35 s.
        if (Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0)
        {
            yield return new WaitForSeconds(0.35f);
        }
        Transform Score_Star = ParticleSpawner.ParticlePool.Spawn("score_star");
        // The particle is offset slightly right of and below the star image, and one unit toward
        // negative z.
        Score_Star.position = new Vector3(StarImage.position.x + 0.025f, StarImage.position.y - 0.252f, StarImage.position.z - 1);
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(PlayClip(GamePlaySounds.instance.starApear, 0));
        StarImage.Find("star-enable").gameObject.SetActive(true);
    }

    /// <summary>
    /// DOTween callback for the "BarFill" tween; it looks the image up on every step.
    /// </summary>
    void updateStarBar(float barValue)
    {
        Image barFillImage = GamePlayUI.instance.StarPanel.Find("barfill").GetComponent<Image>();
        barFillImage.fillAmount = barValue;
    }

    void SetGamePlayParticleToPosition(GameObject ParentObj, string particleName, float Z = -1.5f)
    {
        // The pool may return null, in which case nothing is placed.
        Transform SpawnObject = ParticleSpawner.ParticlePool.Spawn(particleName);
        if (SpawnObject != null)
        {
            SpawnObject.transform.position = new Vector3(ParentObj.transform.position.x, ParentObj.transform.position.y, Z);
            // The parent's x and y world scale, enlarged by 1.2, go onto the particle's x and z
            // axes; y stays 1.
            SpawnObject.transform.localScale = new Vector3(ParentObj.transform.lossyScale.x * 1.2f, 1, ParentObj.transform.lossyScale.y * 1.2f);
        }
    }

    GameObject LoadGamplayPrefabe(BlockManager ParentObj, string prefabeName, float Z = -0.5f)
    {
        // Loads from Resources under "GamePlay/", parents the result to the block, centres it at
        // local z Z and resets its scale to 1.
        GameObject SpawnObject = (GameObject)Instantiate(Resources.Load("GamePlay/" + prefabeName));
        SpawnObject.transform.SetParent(ParentObj._Block.transform);
        SpawnObject.transform.localPosition = new Vector3(0f, 0f, Z);
        SpawnObject.transform.localScale = Vector3.one;
        return SpawnObject;
    }

    public void ScreenAndMobileVibrate()
    {
        // Shakes the main camera for 0.3 s with strength 0.5 in x and 0.3 in y, and vibrato 50.
        Camera.main.DOShakePosition(0.3f, new Vector3(0.5f, 0.3f, 0f), 50);
    }

    public float getCandyLocalPosByRow(int rowId)
    {
        // Each row adds 0.1. Example: row 5 gives 0.5.
        return rowId * 0.1f;
    }

    #region Moving objects entering the board
    /// <summary>
    /// A moving object comes in over the top (or from under the bottom) of the board onto target.
    /// </summary>
    IEnumerator robotFromOutSide(BlockManager target, int objectId, bool fromBottom)
    {
        // A temporary visual only: it is destroyed when it arrives, and it changes no board state.
        GameObject robot = (GameObject)Instantiate(Resources.Load("GamePlay/MovingObject_" + objectId));
        robot.transform.SetParent(transform);
        Vector3 end = new Vector3(target._Block.position.x, target._Block.position.y, target._Block.position.z - 2f);
        // Starts 2 units past the bottom row or above the top row in the target's column, and 2
        // units toward negative z from the block.
        float edge = fromBottom ? _BlockList[TotalRowCount - 1][target._ColumnID]._Block.position.y - 2f : _BlockList[0][target._ColumnID]._Block.position.y + 2f;
        robot.transform.position = new Vector3(end.x, edge, end.z);
        robot.transform.DOMove(end, 0.5f);
        yield return new WaitForSeconds(0.5f);
        Destroy(robot);
    }

    /// <summary>
    /// Turns the candy into moving object objectId, which moves down (moveDown) or up the board
    /// each move and leaves it at the far edge.
    /// </summary>
    void GenerateMovingObj(GameObject Candy, int objectId, bool fromOutside, bool moveDown)
    {
        // Tag "45" is what MoveMovingObject scans for. The list the piece joins decides its
        // direction there.
        GameObject look = MakeSpecialPiece(Candy, "45", "movingObj" + objectId, "MovingObject_" + objectId);
        look.name = "MovingObject";
        if (moveDown)
        {
            movingDownObjectList.Add(Candy);
        }
        else
        {
            movingUpObjectList.Add(Candy);
        }
    }
    #endregion
}
/// <summary>
/// Holds the data for one collected piece flying to a target: the piece, the target transform, up
/// to two blocks, a count and an optional object.
/// </summary>
public class collectCandyComplete
{
    public GameObject candySmall;
    public Transform targetObj;
    public BlockManager blk;
    public int countToReduce;
    public BlockManager blk2;
    public GameObject ColorBlast;
    public collectCandyComplete(GameObject candySmall,Transform ordObj, BlockManager blk= null, int countToReduce=0, BlockManager blk2=null, GameObject ColorBlast=null)
    {
        this.candySmall = candySmall;
        this.targetObj = ordObj;
        this.blk = blk;
        this.countToReduce = countToReduce;
        this.blk2 = blk2;
        this.ColorBlast = ColorBlast;
    }
}
/// <summary>
/// Holds the counters and label for one order, identified by OrderNo, which is -1 unless set.
/// </summary>
public class OrderManager
{
    public int OrderNo = -1;
    public int totalCount;
    public int CompletedCount;
    public int TotalCompletedCount;
    public Text OrderText;
    public OrderManager(int _OrderNo, int _totalCount, int _CompletedCount = 0, int _TotalCompletedCount=0, Text _OrderText = null)
    {
        OrderNo = _OrderNo;
        totalCount = _totalCount;
        CompletedCount = _CompletedCount;
        TotalCompletedCount = _TotalCompletedCount;
        OrderText = _OrderText;
    }
}
/// <summary>
/// Holds a pair of integer bounds as read-write properties.
/// </summary>
public class GetHighrLowerBoundry
{
    private int _LowerBoundry;
    public int LowerBoundry { get { return _LowerBoundry; } set { _LowerBoundry = value; } }
    private int _HigherBoundry;
    public int HigherBoundry { get { return _HigherBoundry; } set { _HigherBoundry = value; } }

}
