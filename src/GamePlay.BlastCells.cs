/*
 * Resolves what a blast or cleared piece does to the board. DestroyAdjecent runs once per piece
 * and hands it, by its numeric tag, to a handler for that kind. The gatherers (line, spike,
 * square, colour, connected-mine and wave) collect the cells a power hits. The line scans pass
 * every cell through checkForPrincess, which hits bird covers, breaks sticks, and lists the cell
 * through AddToListIfValid. Shared state ties them together: AllElementList is cleared at the
 * start of a line or square gather and filled as cells are listed, and GetEntireLineBlockList
 * holds the line starts that the stick checks read. Finished pieces go back to their pool through
 * resetCandyProperties and RecycleThisCandy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Debug = UnityEngine.Debug;
using Firebase.Analytics;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Handles one piece that a neighbouring blast has reached. Pieces are tracked by GameObject in
    /// destroyedObject, so a second call for the same piece in the same chain does nothing, and
    /// nothing happens on a null cell or empty cell. dir and adjecentMatchNo are passed only to the
    /// handlers that take them, and isFromhammer only to case57.
    /// </summary>
    private void DestroyAdjecent(BlockManager b, int dir = 0, string adjecentMatchNo = "0",bool isFromhammer=false)
    {
        if (b != null && b._Candy != null)
        {
            // destroyedObject is checked and filled before any handler runs, so a handler whose
            // blast reaches this cell again stops here instead of recursing.
            if (!destroyedObject.Contains(b._Candy))
            {
                destroyedObject.Add(b._Candy);
                GameObject candy = b._Candy;
                if (b._Candy != null)
                {
                    // The counter is updated for every piece that gets this far, including tags
                    // that match no case below; for those, the counter update is all that happens.
                    UpdateCandyCounter(b, true);
                    // The tag holds the piece kind as a number; Int32.Parse throws FormatException
                    // on a tag that is not an integer. Cases 43, 47, 48, 55, 49, 50, 40 and 63 run
                    // as coroutines and finish over later frames, while the others complete before
                    // this method returns.
                    switch (Int32.Parse(b._Candy.tag))
                    {
                        case 8:
                            case8(b, candy);
                            break;
                        case 18:
                            case18(b, candy, dir);
                            break;
                        case 43:
                            StartCoroutine(case43(b, candy, dir));
                            break;
                        case 44:
                            case44(b);
                            break;
                        case 47:
                            StartCoroutine(case47(b, candy, true));
                            break;
                        case 48:
                            StartCoroutine(case48(b, true));
                            break;
                        case 55:
                            StartCoroutine(case55( b,true));
                            break;
                        case 49:
                            StartCoroutine(case49(b, candy,true));
                            break;
                        case 50:
                            StartCoroutine(case50(b, candy,true));
                            break;
                        case 40:
                            StartCoroutine(case40(b, candy,adjecentMatchNo));
                            break;
                        case 63:
                            StartCoroutine(case63(b, candy, true,adjecentMatchNo));
                            break;
                        case 51:
                            case51(b, candy,true);
                            break;
                         case 52:
                            case52(b, candy,true);
                            break;
                         case 57:
                            case57(b, candy, true,isFromhammer);
                            break;
                         case 54:
                            case54(b, candy, true);
                            break;
                         case 53:
                            case53(b, candy);
                            break;
                         case 56:
                            case56(b, candy, true);
                            break;
                        case 58:
                            case58(b, candy, true);
                            break;
                        case 59:
                            case59(b, candy, true);
                            break;
                        case 60:
                            case60(b, candy);
                            break;
                        case 61:
                            case61(b, candy);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a bug's death after a 0.15 second wait. Type 2 spawns the spider prefab under this
    /// object at the cell and sets its death trigger. After 0.3 seconds more, it tips to one side
    /// and falls to one unit below the power panel, where it is destroyed.
    /// </summary>
    private IEnumerator bugKill(BlockManager b, int type)
    {
        yield return new WaitForSeconds(0.15f);
        GameObject candySmall = null;
        if (type == 2)
        {
            // A fresh instance is loaded and created each time; it is destroyed by destroyBug, not
            // pooled.
            candySmall = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/SpiderObject"));
            candySmall.name = "SpiderObject";
        }

        candySmall.transform.parent = transform;
        // Only x and y come from the cell; z is fixed at -7.5 for every spawned bug.
        candySmall.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, -7.5f);
        if (type == 2)
        {
            candySmall.GetComponent<Animator>().SetTrigger("death");
            yield return new WaitForSeconds(0.3f);
            // The integer overload of Random.Range excludes its upper bound, so rand is 0 or 1 and
            // each tilt direction (-75 or +75 degrees) is equally likely.
            int rand = UnityEngine.Random.Range(0, 2);
            if (rand == 0)
            {
                candySmall.transform.DORotate(new Vector3(0, 0, -75f), 0.5f).SetEase(Ease.InCubic);
            }
            else
            {
                candySmall.transform.DORotate(new Vector3(0, 0, 75), 0.5f).SetEase(Ease.InCubic);
            }
            // With SetSpeedBased, the 10 is a speed in units per second, not a duration. A bug 5
            // units above the target takes about 0.5 seconds, so the fall time grows with
            // distance.
            candySmall.transform.DOMoveY(GamePlayUI.instance.PowerPanel.transform.position.y - 1f, 10f)
                .SetSpeedBased().OnComplete(() =>
                {
                    destroyBug(candySmall);

                });
        }
    }
    private void destroyBug(GameObject g)
    {
        Destroy(g);
    }

    /// <summary>
    /// Returns a pooled piece to its plain state. It cuts the name back to its base, clears the tag
    /// and tweens, and handles children by type. Pooled effects go back to the particle pool, badge
    /// and highlight objects are hidden for reuse, and anything else is destroyed.
    /// </summary>
    public void resetCandyProperties(GameObject _Candy, bool doAnim = false)
    {
        // Everything from the first comma is dropped, then everything from the first semicolon.
        // For example, "Candy_3,2;x" becomes "Candy_3", and later lookups by name rely on this
        // base name.
        if (_Candy.name.Contains(","))
        {
            _Candy.name = _Candy.name.Remove(_Candy.name.IndexOf(','));
        }

        if (_Candy.name.Contains(";"))
        {
            _Candy.name = _Candy.name.Remove(_Candy.name.IndexOf(';'));
        }

        // Tag "0" marks a plain piece; DestroyAdjecent's switch has no case for it, so a reset
        // piece sets off nothing.
        _Candy.tag = "0";
        // Kills every tween still running on the transform before the optional shrink starts, so
        // an earlier move or scale tween cannot fight it.
        _Candy.transform.DOKill();
        if (doAnim)
        {
            _Candy.transform.DOScale(Vector3.one * 0.01f, 0.1f);
        }

        if (_Candy.transform.childCount > 0)
        {
            // The loop runs from the last child to the first because reparenting or destroying a
            // child shifts the indices of those after it.
            for (int i = _Candy.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = _Candy.transform.GetChild(i);
                if (child.name.Contains("Rocket-Power"))
                {
                    // The rocket effect and its first child are turned back to zero rotation and
                    // given back the "Textures/rocket" sprite on both halves. This way the pooled
                    // effect starts plain the next time it is spawned.
                    child.GetChild(0).localEulerAngles = Vector3.zero;
                    child.localEulerAngles = Vector3.zero;
                    ParticleSpawner.ParticlePool.Despawn((child), 0.001f);
                    child.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite =
                        Resources.Load<Sprite>("Textures/rocket");
                    child.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite =
                        Resources.Load<Sprite>("Textures/rocket");

                    // Reparenting to the pool root takes the effect out from under the piece, so
                    // it is no longer this piece's child.
                    child.SetParent(ParticleSpawner.PartiplePoolRoot);
                }
                else if (child.name.Contains("soda idle_Blast"))
                {
                    ParticleSpawner.ParticlePool.Despawn((child), 0.001f);
                    child.SetParent(ParticleSpawner.PartiplePoolRoot);
                }
                else if (child.name.Contains("rainbow_power"))
                {
                    ParticleSpawner.ParticlePool.Despawn((child), 0.001f);
                    child.SetParent(ParticleSpawner.PartiplePoolRoot);
                }
                else if (child.name.Contains("CandyBadge"))
                {
                    child.gameObject.SetActive(false);
                }
                else if (child.name.Contains(_Candy.name.Substring(0, 7) + "_highlight"))
                {
                    // The highlight's name is matched against the first seven characters of the
                    // piece's name, so Substring throws ArgumentOutOfRangeException when that name
                    // is shorter than seven characters. Both badges and highlights are hidden, not
                    // destroyed, because they stay as children for the piece's next use.
                    child.gameObject.SetActive(false);
                }
                else
                {
                    // Any child not matched above is destroyed outright.
                    Destroy(_Candy.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Sends a piece back to the candy pool. Because the whole body runs before the only yield, the
    /// piece is reset as soon as StartCoroutine is called, and the coroutine only lasts one more
    /// frame.
    /// </summary>
    IEnumerator RecycleThisCandy(GameObject _Candy, bool doAnim = false)
    {
        // Runs first so the name is back to its base form before it is used to look up the sprite
        // id on the next lines.
        resetCandyProperties(_Candy, doAnim);
        tk2dSprite CandySprite = _Candy.GetComponent<tk2dSprite>();
        // Picks the sprite whose name equals the cleaned piece name and restores full opacity,
        // undoing any tint or fade applied while it was on the board.
        CandySprite.spriteId = CandySprite.GetSpriteIdByName(_Candy.name);
        CandySprite.color = new Color(1, 1, 1, 1);
        // The object is deactivated but its renderer is re-enabled, so it shows as soon as the
        // pool activates it again.
        _Candy.SetActive(false);
        _Candy.GetComponent<Renderer>().enabled = true;
        _Candy.tag = "0";
        _Candy.transform.DOKill();
        _Candy.transform.localScale = Vector3.one;
        // After being handed to the pool it is parented to the pool root and parked at a fixed
        // point with zero rotation and unit scale, ready for reuse.
        CandySpawner.CandyPool.Despawn(_Candy.transform, 0.001f);
        _Candy.transform.SetParent(CandySpawner.CandyPoolRoot);
        _Candy.transform.position = new Vector3(-3.8f, -5.4f, 0);
        _Candy.transform.localEulerAngles = new Vector3(0, 0, 0);
        _Candy.transform.localScale = new Vector3(1f, 1f, 1f);

        // A single frame's wait gives this method the IEnumerator shape that StartCoroutine needs.
        yield return null;
    }

    /// <summary>
    /// Collects the cells of a line blast started at b. Direction 1 is b's column, 2 its row, 3
    /// both, 4 three columns centred on b, and 5 three rows. Each cell goes through
    /// checkForPrincess on the way. The result holds only cells that still have a piece whose tag
    /// is not 12, 13, 16 or 62.
    /// </summary>
    private List<BlockManager> GetEntireLineByBlock(BlockManager b, int Direction, int FirstBlockTag = 0,
        int SecondBlockTag = 0, bool inGamePower = false)
    {
        // These lists collect per-blast results. Clearing them here means a new line blast starts
        // from nothing, so they must be read before the next gather begins.
        AllElementList.Clear();
        StoneJamAllElementList.Clear();
        checkedForAdding.Clear();
        List<BlockManager> returnList = new List<BlockManager>();
        // GetEntireLineBlockList is appended to here and not cleared. checkForPrincess reads it to
        // tell whether a stick's other end is a line start, so each starting cell must be added
        // before its line is scanned.
        GetEntireLineBlockList.Add(b);
        if (b != null)
        {
            if (!inGamePower)
            {
                if (b._Candy != null)
                {
                    // With inGamePower false, b's piece is made plain first, so the blast that
                    // clears its own cell does not set it off again.
                    b._Candy.tag = "0";
                }

                // Because b is already in returnList, the AddToListIfValid call that
                // checkForPrincess makes for b returns early. That call therefore neither adds b
                // to AllElementList nor downgrades it.
                if (!returnList.Contains(b))
                {
                    returnList.Add(b);
                }
            }

            // The float passed to each scan is a speed, and getVerticalLine and getHorizontalLine
            // do not use it. Directions other than 1 to 5 scan nothing, so the result holds at
            // most b itself.
            switch (Direction)
            {
                case 1:
                    getVerticalLine(b, returnList, 7f);
                    break;
                case 2:
                    getHorizontalLine(b, returnList, 7f);
                    break;
                case 3:
                    getVerticalLine(b, returnList, 6.5f);
                    getHorizontalLine(b, returnList, 6.5f);
                    break;
                case 4:
                    getVerticalLine(b, returnList, 6f);
                    // The neighbouring columns exist only inside the board: at column 0 only the
                    // right one is scanned, and in the last column only the left one. Each start
                    // is added to GetEntireLineBlockList before its scan.
                    if (b._ColumnID > 0)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID][b._ColumnID - 1]);
                        getVerticalLine(_BlockList[b._RowID][b._ColumnID - 1], returnList, 6f);
                    }

                    if (b._ColumnID < TotalColumnCount - 1)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID][b._ColumnID + 1]);
                        getVerticalLine(_BlockList[b._RowID][b._ColumnID + 1], returnList, 6f);
                    }

                    break;
                case 5:
                    // The rows above and below b are scanned before b's own row here, the reverse
                    // of case 4's order, and each is guarded by the board edge in the same way.
                    if (b._RowID > 0)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID - 1][b._ColumnID]);
                        getHorizontalLine(_BlockList[b._RowID - 1][b._ColumnID], returnList, 6f);
                    }

                    if (b._RowID < TotalRowCount - 1)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID + 1][b._ColumnID]);
                        getHorizontalLine(_BlockList[b._RowID + 1][b._ColumnID], returnList, 6f);
                    }

                    getHorizontalLine(b, returnList, 6f);
                    break;
            }
        }

        // The final filter drops cells that lost their piece during the scan, and cells whose
        // piece tag is 12, 13, 16 or 62, so callers receive only pieces the blast can clear.
        List<string> removecandyTag = new List<string> {"12", "13", "16", "62"};
        List<BlockManager> BlockManagerList = new List<BlockManager>();
        BlockManagerList = returnList.FindAll(o => o._Candy != null && removecandyTag.Contains(o._Candy.tag) == false)
            .ToList();
        return BlockManagerList;
    }

    /// <summary>
    /// Lists blk and then the cells in a straight line from it to the board edge, skipping those
    /// with no block. The list is then cut back so it ends on a cell whose _BlockType is neither 0
    /// nor 1.
    /// </summary>
    public List<BlockManager> GetEntireLineBlockBySpike(BlockManager blk, int Dir, bool isFromGamePlay = true)
    {
        List<BlockManager> returnList = new List<BlockManager>();
        if (blk != null)
        {
            if (!returnList.Contains(blk))
            {
                returnList.Add(blk);
            }

            // Dir 1 walks toward row 0, 2 toward the last column, 3 toward the last row and 4
            // toward column 0. Any other value leaves only blk in the list.
            switch (Dir)
            {
                case 1:
                    for (int i = blk._RowID - 1; i >= 0; i--)
                    {
                        BlockManager b = _BlockList[i][blk._ColumnID];
                        // Cells without a block are skipped, not treated as the end of the line,
                        // so the walk always reaches the edge.
                        if (b._Block != null)
                            returnList.Add(b);
                    }

                    break;
                case 2:
                    for (int i = blk._ColumnID + 1; i < TotalColumnCount; i++)
                    {
                        BlockManager b = _BlockList[blk._RowID][i];
                        if (b._Block != null)
                            returnList.Add(b);
                    }

                    break;
                case 3:
                    for (int i = blk._RowID + 1; i < TotalRowCount; i++)
                    {
                        BlockManager b = _BlockList[i][blk._ColumnID];
                        if (b._Block != null)
                            returnList.Add(b);
                    }

                    break;
                case 4:
                    for (int i = blk._ColumnID - 1; i >= 0; i--)
                    {
                        BlockManager b = _BlockList[blk._RowID][i];
                        if (b._Block != null)
                            returnList.Add(b);
                    }

                    break;
            }
        }

        // Cells are removed from the end while their _BlockType is 0 or 1, and the first other
        // type stops the trim. For example, types [5, 3, 0, 1] become [5, 3]. If every cell is
        // type 0 or 1, blk itself is removed too.
        if (returnList.Count > 1)
        {
            for (int i = returnList.Count - 1; i >= 0; i--)
            {
                if (returnList[i]._BlockType == 0 || returnList[i]._BlockType == 1)
                {
                    returnList.RemoveAt(i);
                }
                else
                {
                    break;
                }
            }
        }

        return returnList;
    }

    /// <summary>
    /// Checks one cell as a blast passes through it. If b is under a bird cover, the bird is hit
    /// and the method returns true. Any stick joined to b along the blast's path is marked or
    /// broken, with BlockHV naming the path ("H", "V", "\\" or "/") and GraterThanBlock its side of
    /// the start. b is then added to MatchFoundBlocks through AddToListIfValid.
    /// </summary>
    private bool checkForPrincess(BlockManager b, List<BlockManager> MatchFoundBlocks, string BlockHV = "",//check for princess
        int GraterThanBlock = 0)
    {
        bool checkForPrincess = false;

        List<BlockManager> list_princess_blocklist = new List<BlockManager>();
        List<BlockManager> list_chkforstickwithprincess = new List<BlockManager>();
        List<BlockManager> list_chkfornonprincessblock = new List<BlockManager>();
        List<BlockManager> princessBlocks_withnoncolorblock = new List<BlockManager>();
        // BirdHit runs at most once per call, because the loop breaks on the first group holding
        // b. A cell already in chkforbirdBlock counts as a bird cell even when no group in
        // princessBlocks holds it any longer, and b is added to chkforbirdBlock again each time.
        foreach (List<BlockManager> blk in princessBlocks)
        {
            if (blk.Contains(b) || chkforbirdBlock.Contains(b))
            {
                BirdHit(b, false);
                chkforbirdBlock.Add(b);
                checkForPrincess = true;
                break;
            }
        }

        List<StickManager> listOfDownGradedSticks = new List<StickManager>();
        List<StickManager> ListOfStickDisplayMarker = new List<StickManager>();
        List<StickManager> ListOfMultiplePassActiveSticks = new List<StickManager>();
        // Only sticks with b at one end are examined. Breaking a stick here means adding it to
        // listOfDownGradedSticks; the flags are cleared and the stick is removed after this loop
        // ends.
        foreach (StickManager stk in groupOfStick)
        {
            if (b == stk._FirstBlock || b == stk._SecondBlock)
            {

                // The first test runs when the stick's second end is not a line start. It applies
                // when the stick lies along the blast's row ("H") or column ("V") and its ends are
                // ordered along the scan side: for side 0, the first end has the higher index. The
                // second test below is the same with the roles of the two ends swapped.
                if (!GetEntireLineBlockList.Contains(stk._SecondBlock))
                {
                    if ((BlockHV == "H" && stk._FirstBlock._RowID == stk._SecondBlock._RowID && ((GraterThanBlock == 0 &&
                                                                                                 stk._FirstBlock
                                                                                                     ._ColumnID >
                                                                                                 stk._SecondBlock
                                                                                                     ._ColumnID) ||
                                                                                                (GraterThanBlock == 1 &&
                                                                                                 stk._FirstBlock
                                                                                                     ._ColumnID <
                                                                                                 stk._SecondBlock
                                                                                                     ._ColumnID)))
                        ||
                        (BlockHV == "V" && stk._FirstBlock._ColumnID == stk._SecondBlock._ColumnID &&
                         ((GraterThanBlock == 0 && stk._FirstBlock._RowID > stk._SecondBlock._RowID) ||
                          (GraterThanBlock == 1 && stk._FirstBlock._RowID < stk._SecondBlock._RowID))))
                    {
                        // If b has not been downgraded yet, it is noted as a cell that is not a
                        // bird cell and the stick is queued, to be broken after the loop with
                        // ListOfMultiplePassActiveSticks. If b is already downgraded, the stick is
                        // broken at once.
                        if (!downgradedBlocks.Contains(b))
                        {
                            list_chkfornonprincessblock.Add(b);
                            ListOfStickDisplayMarker.Add(stk);
                        }
                        else
                        {
                            downgradStick(stk, listOfDownGradedSticks);
                        }

                        // A stick handled by an "H" or "V" test skips the diagonal handling below,
                        // and the loop moves on to the next stick.
                        continue;
                    }
                }

                if (!GetEntireLineBlockList.Contains(stk._FirstBlock))
                {
                    if ((BlockHV == "H" && stk._FirstBlock._RowID == stk._SecondBlock._RowID && ((GraterThanBlock == 0 &&
                                                                                                 stk._FirstBlock
                                                                                                     ._ColumnID <
                                                                                                 stk._SecondBlock
                                                                                                     ._ColumnID) ||
                                                                                                (GraterThanBlock == 1 &&
                                                                                                 stk._FirstBlock
                                                                                                     ._ColumnID >
                                                                                                 stk._SecondBlock
                                                                                                     ._ColumnID)))
                        ||
                        (BlockHV == "V" && stk._FirstBlock._ColumnID == stk._SecondBlock._ColumnID &&
                         ((GraterThanBlock == 0 && stk._FirstBlock._RowID < stk._SecondBlock._RowID) ||
                          (GraterThanBlock == 1 && stk._FirstBlock._RowID > stk._SecondBlock._RowID))))
                    {
                        if (!downgradedBlocks.Contains(b))
                        {
                            list_chkfornonprincessblock.Add(b);
                            ListOfStickDisplayMarker.Add(stk);
                        }
                        else
                        {
                            downgradStick(stk, listOfDownGradedSticks);
                        }

                        continue;
                    }
                }

                // Diagonal "\\" path: every stick touching a cell that is not yet downgraded is
                // queued. It is also counted as active when it joins b to its right or lower
                // neighbour on side 0, or to its left or upper neighbour on side 1.
                if (BlockHV == "\\")
                {
                    if (!downgradedBlocks.Contains(b))
                    {
                        list_chkfornonprincessblock.Add(b);
                        ListOfStickDisplayMarker.Add(stk);
                        if ((GraterThanBlock == 0 && ((stk._FirstBlock == b && (stk._SecondBlock == b._RightAdjacentBlock ||stk._SecondBlock ==b._DownAdjacentBlock))||
                                                      ((stk._SecondBlock == b && (stk._FirstBlock == b._RightAdjacentBlock || stk._FirstBlock ==b._DownAdjacentBlock )))))||
                            (GraterThanBlock == 1 && ((stk._FirstBlock == b && (stk._SecondBlock == b._LeftAdjacentBlock ||stk._SecondBlock ==b._UpAdjacentBlock))||
                                                      ((stk._SecondBlock == b && (stk._FirstBlock == b._LeftAdjacentBlock || stk._FirstBlock ==b._UpAdjacentBlock ))))))
                        {
                            ListOfMultiplePassActiveSticks.Add(stk);
                            list_chkforstickwithprincess.Add(b);
                        }
                    }
                    else if (downgradedBlocks.Contains(b))
                    {
                        // For a cell that is already downgraded and is itself a line start, a
                        // stick to the neighbours on the opposite side from the active test is
                        // broken at once. It is broken only if it is not already in
                        // downgradedSticks.
                        if ((GraterThanBlock == 1 && GetEntireLineBlockList.Contains(b) && ((stk._FirstBlock ==b && (stk._SecondBlock == b._RightAdjacentBlock ||stk._SecondBlock == b._DownAdjacentBlock)) ||
                                                                                            ((stk._SecondBlock == b && (stk._FirstBlock == b._RightAdjacentBlock || stk._FirstBlock == b._DownAdjacentBlock)))))||
                            (GraterThanBlock == 0 && GetEntireLineBlockList.Contains(b) &&((stk._FirstBlock ==b && (stk._SecondBlock == b._LeftAdjacentBlock ||stk._SecondBlock == b._UpAdjacentBlock)) ||
                                                                                                ((stk._SecondBlock == b && (stk._FirstBlock == b._LeftAdjacentBlock || stk._FirstBlock == b._UpAdjacentBlock))))))
                            { 
                            if (!downgradedSticks.Contains(stk))
                            {
                                downgradStick(stk, listOfDownGradedSticks);
                                princessBlocks_withnoncolorblock.Add(b);
                            }
                        }
                    }

                    // The break count is 1, or 1 plus the number of active sticks when more cells
                    // were noted than sticks counted active. For example, 2 noted with 1 active
                    // gives 2; 2 is not more than 2 and the count is not 3, so the else branch
                    // runs unless a bird cell is involved.
                    int MultiplePassBreak = 1;
                    if (list_chkfornonprincessblock.Count > ListOfMultiplePassActiveSticks.Count)
                    {
                        MultiplePassBreak = MultiplePassBreak + ListOfMultiplePassActiveSticks.Count;
                    }

                    // The stick is queued again when the noted count is over the break count, or
                    // equals it at exactly 3. It is also queued when more than one downgraded cell
                    // broke a stick here, or when b is a bird cell. Otherwise the else branch
                    // breaks matching sticks at a diagonal neighbour of b.
                    if (list_chkfornonprincessblock.Count > MultiplePassBreak || (list_chkfornonprincessblock.Count == MultiplePassBreak && MultiplePassBreak== 3 || (princessBlocks_withnoncolorblock.Count>1 ||chkforbirdBlock.Contains(b))))
                    {
                        ListOfStickDisplayMarker.Add(stk);
                    }
                    else
                    {
                        // In the else branch, a _Direction 0 stick joins b to its upper or lower
                        // neighbour, and a _Direction 1 stick to its left or right. On side 0,
                        // when b has no right stick and its stick goes to its upper neighbour, any
                        // _Direction 0 stick at b's upper-left neighbour that joins it to its
                        // lower neighbour is broken.
                        if (GraterThanBlock == 0 && stk._Direction==0 && !b._RightStick)
                        {
                            if ((stk._FirstBlock == b && b._UpAdjacentBlock == stk._SecondBlock) || (stk._SecondBlock == b && b._UpAdjacentBlock == stk._FirstBlock))
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._LeftUpperAdjacentBlock != null)
                                    {
                                        if (b._LeftUpperAdjacentBlock == stkm._FirstBlock ||
                                            b._LeftUpperAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager LftUpadjBlk = b._LeftUpperAdjacentBlock;
                                            if ((GraterThanBlock == 0 && stkm._Direction == 0))
                                            {
                                                if ((stkm._FirstBlock == LftUpadjBlk && LftUpadjBlk._DownAdjacentBlock == stkm._SecondBlock) ||(stkm._SecondBlock == LftUpadjBlk && LftUpadjBlk._DownAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // This is the side 1 mirror: when b has no left stick and its stick goes
                        // down, a _Direction 0 stick at the lower-right neighbour that joins it to
                        // its upper neighbour is broken.
                        if (GraterThanBlock == 1 && stk._Direction==0 && !b._LeftStick)
                        {
                            if ((stk._FirstBlock == b && b._DownAdjacentBlock == stk._SecondBlock) || (stk._SecondBlock == b && b._DownAdjacentBlock == stk._FirstBlock))
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._RightDownAdjacentBlock != null)
                                    {
                                        if (b._RightDownAdjacentBlock == stkm._FirstBlock ||
                                            b._RightDownAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager RtDwnadjBlk = b._RightDownAdjacentBlock;
                                            if ((GraterThanBlock == 1 && stkm._Direction == 0))
                                            {
                                                if ((stkm._FirstBlock == RtDwnadjBlk && RtDwnadjBlk._UpAdjacentBlock == stkm._SecondBlock) ||(stkm._SecondBlock == RtDwnadjBlk && RtDwnadjBlk._UpAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The next two blocks handle horizontal (_Direction 1) sticks. On side 0,
                        // when b has no top stick and its stick goes left, the upper-left
                        // neighbour's stick to its right neighbour is broken. On side 1, when b
                        // has no bottom stick and its stick goes right, the lower-right
                        // neighbour's stick to its left neighbour is broken.
                        if (GraterThanBlock == 0 && stk._Direction==1 && !b._TopStick)
                        {
                            if ((stk._FirstBlock == b && b._LeftAdjacentBlock == stk._SecondBlock) || (stk._SecondBlock == b && b._LeftAdjacentBlock == stk._FirstBlock))
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._LeftUpperAdjacentBlock != null)
                                    {
                                        if (b._LeftUpperAdjacentBlock == stkm._FirstBlock ||
                                            b._LeftUpperAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager LftUpadjBlk = b._LeftUpperAdjacentBlock;
                                            if ((GraterThanBlock == 0 && stkm._Direction == 1))
                                            {
                                                if (( stkm._FirstBlock == LftUpadjBlk && LftUpadjBlk._RightAdjacentBlock == stkm._SecondBlock) ||( stkm._SecondBlock == LftUpadjBlk && LftUpadjBlk._RightAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (GraterThanBlock == 1 && stk._Direction==1 && !b._BottomStick)
                        {
                            if ((stk._FirstBlock == b && b._RightAdjacentBlock== stk._SecondBlock) || stk._SecondBlock == b && b._RightAdjacentBlock== stk._FirstBlock)
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._RightDownAdjacentBlock != null)
                                    {
                                        if (b._RightDownAdjacentBlock == stkm._FirstBlock ||
                                            b._RightDownAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager RtDwnAdjBlk = b._RightDownAdjacentBlock;

                                            if ((GraterThanBlock == 1 && stkm._Direction == 1))
                                            {
                                                if (( stkm._FirstBlock == RtDwnAdjBlk && RtDwnAdjBlk._LeftAdjacentBlock == stkm._SecondBlock) ||( stkm._SecondBlock == RtDwnAdjBlk && RtDwnAdjBlk._LeftAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (BlockHV == "/")
                {
                    // The "/" path follows the same steps as "\\" with left and right swapped.
                    // Active sticks go to the left or lower neighbour on side 0 and to the right
                    // or upper neighbour on side 1, and the neighbour-stick breaks below use the
                    // upper-right and lower-left neighbours. Unlike the "\\" path, the at-once
                    // break for a downgraded cell does not check downgradedSticks first.
                    if (!downgradedBlocks.Contains(b))
                    {
                        list_chkfornonprincessblock.Add(b);
                        ListOfStickDisplayMarker.Add(stk);
                        if ((GraterThanBlock == 0 && ((stk._FirstBlock == b && (stk._SecondBlock == b._LeftAdjacentBlock || stk._SecondBlock == b._DownAdjacentBlock))||
                                                      ((stk._SecondBlock == b && (stk._FirstBlock == b._LeftAdjacentBlock || stk._FirstBlock == b._DownAdjacentBlock )))))||
                            (GraterThanBlock == 1 && ((stk._FirstBlock == b && (stk._SecondBlock == b._RightAdjacentBlock || stk._SecondBlock == b._UpAdjacentBlock))||
                                                      ((stk._SecondBlock == b && (stk._FirstBlock == b._RightAdjacentBlock || stk._FirstBlock == b._UpAdjacentBlock )))))) 
                        {
                            ListOfMultiplePassActiveSticks.Add(stk);
                            list_chkforstickwithprincess.Add(b);
                        }
                    }
                    else if (downgradedBlocks.Contains(b))
                    {
                        if ((GraterThanBlock == 1 && GetEntireLineBlockList.Contains(b) && ((stk._FirstBlock == b && (stk._SecondBlock == b._LeftAdjacentBlock || stk._SecondBlock == b._DownAdjacentBlock))||
                                                                                            ((stk._SecondBlock == b && (stk._FirstBlock == b._LeftAdjacentBlock || stk._FirstBlock == b._DownAdjacentBlock )))))||
                            (GraterThanBlock == 0 && GetEntireLineBlockList.Contains(b) && ((stk._FirstBlock == b && (stk._SecondBlock == b._RightAdjacentBlock || stk._SecondBlock == b._UpAdjacentBlock))||
                                                                                            ((stk._SecondBlock == b && (stk._FirstBlock == b._RightAdjacentBlock || stk._FirstBlock == b._UpAdjacentBlock )))))) 

                        {
                            downgradStick(stk, listOfDownGradedSticks);
                            princessBlocks_withnoncolorblock.Add(b);
                        }
                    }

                    // This is computed the same way as for "\\"; with no active sticks the break
                    // count stays 1, so a second stick touching the same undowngraded cell already
                    // pushes the noted count past it.
                    int MultiplePassBreak = 1;
                    if (list_chkfornonprincessblock.Count > ListOfMultiplePassActiveSticks.Count)
                    {
                        MultiplePassBreak = MultiplePassBreak + ListOfMultiplePassActiveSticks.Count;
                    }

                    if (list_chkfornonprincessblock.Count > MultiplePassBreak || (list_chkfornonprincessblock.Count == MultiplePassBreak && MultiplePassBreak== 3 ||(princessBlocks_withnoncolorblock.Count>1|| chkforbirdBlock.Contains(b))))
                    {
                        ListOfStickDisplayMarker.Add(stk);
                    }
                    else
                    {
                        // Upper-right mirror of the "\\" neighbour breaks: on side 0 the neighbour
                        // to the upper right is checked, and on side 1 the neighbour to the lower
                        // left.
                        if (GraterThanBlock == 0 && stk._Direction==0 && !b._RightStick)
                        {
                            if ((stk._FirstBlock == b && b._UpAdjacentBlock == stk._SecondBlock) || (stk._SecondBlock == b && b._UpAdjacentBlock == stk._FirstBlock))
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._RightUpperAdjacentBlock != null)
                                    {
                                        if (b._RightUpperAdjacentBlock == stkm._FirstBlock ||
                                            b._RightUpperAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager RtUpAdjBlk = b._RightUpperAdjacentBlock;
                                            if ((GraterThanBlock == 0 && stkm._Direction == 0))
                                            {
                                                if ((stkm._FirstBlock == RtUpAdjBlk && RtUpAdjBlk._DownAdjacentBlock == stkm._SecondBlock) ||(stkm._SecondBlock == RtUpAdjBlk && RtUpAdjBlk._DownAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (GraterThanBlock == 1 && stk._Direction==0 && !b._LeftStick)
                        {
                            if ((stk._FirstBlock == b && b._DownAdjacentBlock == stk._SecondBlock) || (stk._SecondBlock == b && b._DownAdjacentBlock == stk._FirstBlock))
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._LeftDownAdjacentBlock != null)
                                    {
                                        if (b._LeftDownAdjacentBlock == stkm._FirstBlock ||
                                            b._LeftDownAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager LftDwnAdjBlk = b._LeftDownAdjacentBlock;
                                            if ((GraterThanBlock == 1 && stkm._Direction == 0))
                                            {
                                                if ((stkm._FirstBlock == LftDwnAdjBlk && LftDwnAdjBlk._UpAdjacentBlock ==stkm._SecondBlock) || ( stkm._SecondBlock ==LftDwnAdjBlk && LftDwnAdjBlk._UpAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (GraterThanBlock == 0 && stk._Direction==1 && !b._TopStick)
                        {
                            if ((stk._FirstBlock == b && b._RightAdjacentBlock == stk._SecondBlock) || (stk._SecondBlock == b && b._RightAdjacentBlock == stk._FirstBlock))
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._RightUpperAdjacentBlock != null)
                                    {
                                        if (b._RightUpperAdjacentBlock == stkm._FirstBlock ||
                                            b._RightUpperAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager RtUpAdjBlk = b._RightUpperAdjacentBlock;

                                            if ((GraterThanBlock == 0 && stkm._Direction == 1))
                                            {
                                                if ((stkm._FirstBlock == RtUpAdjBlk && RtUpAdjBlk._LeftAdjacentBlock == stkm._SecondBlock) ||( stkm._SecondBlock == RtUpAdjBlk && RtUpAdjBlk._LeftAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (GraterThanBlock == 1 && stk._Direction==1 && !b._BottomStick)
                        {
                            if ((stk._FirstBlock == b && b._LeftAdjacentBlock == stk._SecondBlock) || stk._SecondBlock == b && b._LeftAdjacentBlock == stk._FirstBlock)
                            {
                                foreach (StickManager stkm in groupOfStick)
                                {
                                    if (b._LeftDownAdjacentBlock != null)
                                    {
                                        if (b._LeftDownAdjacentBlock == stkm._FirstBlock ||
                                            b._LeftDownAdjacentBlock == stkm._SecondBlock)
                                        {
                                            BlockManager LftDwnAdjBlk = b._LeftDownAdjacentBlock;
                                            if ((GraterThanBlock == 1 && stkm._Direction == 1))
                                            {
                                                if (( stkm._FirstBlock == LftDwnAdjBlk && LftDwnAdjBlk._RightAdjacentBlock ==  stkm._SecondBlock) ||( stkm._SecondBlock ==  LftDwnAdjBlk && LftDwnAdjBlk._RightAdjacentBlock == stkm._FirstBlock))
                                                {
                                                    downgradStick(stkm,
                                                        listOfDownGradedSticks);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // A cell found in chkforbirdBlock is reported as a bird cell whether or not it was found
        // in a group in princessBlocks.
        if (chkforbirdBlock.Contains(b))
        {
            checkForPrincess = true;
        }

        // Queued sticks are broken only after every stick touching b has been examined, and the
        // active list is passed along with them.
        foreach (StickManager stk in ListOfStickDisplayMarker)
        {
            downgradStick(stk, listOfDownGradedSticks, ListOfMultiplePassActiveSticks);
        }

        // Block names are read as two numbers split by '_'. Equal first parts mean the two ends
        // sit side by side: "3_2" and "3_3" clear the first end's right flag and the second end's
        // left flag. Equal second parts mean one is above the other: "4_2" and "3_2" clear the
        // first end's top flag and the second end's bottom flag.
        if (listOfDownGradedSticks.Count > 0)
        {
            foreach (StickManager stk in listOfDownGradedSticks)
            {
                string[] FirstBlockName = new string[2];
                string[] SecondBlockName = new string[2];
                FirstBlockName = stk._FirstBlock._Block.name.Split('_');
                SecondBlockName = stk._SecondBlock._Block.name.Split('_');

                if (FirstBlockName[0] == SecondBlockName[0])
                {
                    if (Int32.Parse(FirstBlockName[1]) < Int32.Parse(SecondBlockName[1]))
                    {
                        stk._FirstBlock._RightStick = false;
                        stk._SecondBlock._LeftStick = false;
                    }
                    else
                    {
                        stk._FirstBlock._LeftStick = false;
                        stk._SecondBlock._RightStick = false;
                    }
                }
                else if (FirstBlockName[1] == SecondBlockName[1])
                {
                    if (Int32.Parse(FirstBlockName[0]) > Int32.Parse(SecondBlockName[0]))
                    {
                        stk._FirstBlock._TopStick = false;
                        stk._SecondBlock._BottomStick = false;
                    }
                    else
                    {
                        stk._FirstBlock._BottomStick = false;
                        stk._SecondBlock._TopStick = false;
                    }
                }

                // Removal happens here, after the foreach over groupOfStick has finished; a List
                // changed during its own foreach throws InvalidOperationException.
                groupOfStick.Remove(stk);
            }

            listOfDownGradedSticks.Clear();
        }

        // A bird cell always returns true. It is listed only when it has fewer than two active
        // multi-pass sticks, because list_chkforstickwithprincess only ever holds b, once per
        // active stick.
        if (checkForPrincess)
        {
            if (!list_princess_blocklist.Contains(b))
            {
                if (!list_chkforstickwithprincess.Contains(b) || list_chkforstickwithprincess.Count<2)
                {
                    list_princess_blocklist.Add(b);
                    AddToListIfValid(b, MatchFoundBlocks);
                }
            }

            return true;
        }

        // A cell that is not a bird cell is always passed to AddToListIfValid, which still skips
        // it if it is null, has no block, has a _BlockType of 2 or less, or is already listed.
        if (!list_princess_blocklist.Contains(b))
        {
            list_princess_blocklist.Add(b);
            AddToListIfValid(b, MatchFoundBlocks);
        }

        return false;
    }

    #region Cells hit by blasts
    /// <summary>
    /// Adds b to list when it is a cell on the board that is not listed yet, and lists it as hit
    /// by this blast (AllElementList). hitMode 1 also takes its layer off now.
    /// </summary>
    void AddToListIfValid(BlockManager b, List<BlockManager> list, int hitMode = 1)
    {
        // Cells with a _BlockType of 0, 1 or 2 are never listed, and a cell already in list is
        // left alone, so calling this again for the same cell neither adds nor downgrades it a
        // second time.
        if (b == null || b._Block == null || b._BlockType <= 2 || list.Contains(b))
        {
            return;
        }
        list.Add(b);
        // AllElementList is kept free of duplicates across every list filled during the same
        // blast.
        if (!AllElementList.Contains(b))
        {
            AllElementList.Add(b);
        }
        // hitMode 0 lists the cell but leaves its layer, so the caller can downgrade it later.
        if (hitMode == 1)
        {
            DowngradeBlockEnergy(b, false, false);
        }
    }

    /// <summary>
    /// True when b holds a piece named like candyName ("Candy_N"). hitMode 1 also takes its layer
    /// off.
    /// </summary>
    bool AddToListIfValidAndMatch(BlockManager b, string candyName, int hitMode)
    {
        // The name is matched by prefix only, so any suffix after the base name still matches.
        if (b == null || b._Block == null || b._BlockType <= 2 || b._Candy == null || !b._Candy.name.StartsWith(candyName))
        {
            return false;
        }
        // Unlike AddToListIfValid, this adds to no list of its own and does not check whether the
        // cell was already handled. Two calls with hitMode 1 for the same cell therefore downgrade
        // it twice.
        if (!AllElementList.Contains(b))
        {
            AllElementList.Add(b);
        }
        if (hitMode == 1)
        {
            DowngradeBlockEnergy(b, false, false);
        }
        return true;
    }

    /// <summary>
    /// The cells of b's column, b and out from it both ways. Each cell passes through
    /// checkForPrincess, which hits birds and sticks on the way and lists the cell. The rocket's
    /// speed (cells a second) does not change which cells are hit.
    /// </summary>
    void getVerticalLine(BlockManager b, List<BlockManager> returnList, float speed)
    {
        // b is checked first, then the cells toward row 0 in order of distance, then the cells
        // toward the last row. Each check can break sticks and hit birds for the checks after it,
        // so this order decides which stick states those checks see.
        checkForPrincess(b, returnList, "V", 0);
        for (int row = b._RowID - 1; row >= 0; row--)
        {
            checkForPrincess(_BlockList[row][b._ColumnID], returnList, "V", 0);
        }
        // Cells past b toward the last row are checked as side 1, while b and the cells toward row
        // 0 are checked as side 0.
        for (int row = b._RowID + 1; row < TotalRowCount; row++)
        {
            checkForPrincess(_BlockList[row][b._ColumnID], returnList, "V", 1);
        }
    }

    /// <summary>
    /// The cells of b's row, b and out from it both ways; see getVerticalLine.
    /// </summary>
    void getHorizontalLine(BlockManager b, List<BlockManager> returnList, float speed)
    {
        // The row is checked the same way, with b first, then columns toward 0 as side 0, then
        // columns toward the last column as side 1.
        checkForPrincess(b, returnList, "H", 0);
        for (int col = b._ColumnID - 1; col >= 0; col--)
        {
            checkForPrincess(_BlockList[b._RowID][col], returnList, "H", 0);
        }
        for (int col = b._ColumnID + 1; col < TotalColumnCount; col++)
        {
            checkForPrincess(_BlockList[b._RowID][col], returnList, "H", 1);
        }
    }

    /// <summary>
    /// The cells of the size x size square centred on b (3: the bomb, 7: two bombs). includeSelf
    /// keeps b in it, its piece made plain (tag "0") so that the blast does not set it off again;
    /// downgrade takes the layers off the cells now.
    /// </summary>
    List<BlockManager> GetSquareMatrix(BlockManager b, int size, bool includeSelf, bool downgrade = false)
    {
        List<BlockManager> returnList = new List<BlockManager>();
        // AllElementList is cleared, so only the cells listed by this square remain in it
        // afterwards.
        AllElementList.Clear();
        if (includeSelf && b._Candy != null)
        {
            b._Candy.tag = "0";
        }
        // Integer division gives the reach from the centre: size 3 gives 1 (a 3x3 square) and size
        // 7 gives 3 (7x7). An even size such as 4 also reaches 2 and so covers 5x5.
        int reach = size / 2;
        for (int row = b._RowID - reach; row <= b._RowID + reach; row++)
        {
            for (int col = b._ColumnID - reach; col <= b._ColumnID + reach; col++)
            {
                // Near an edge the square is clipped to the board: a size-3 square at the corner
                // cell (0,0) covers only the four cells from (0,0) to (1,1).
                if (row < 0 || row >= TotalRowCount || col < 0 || col >= TotalColumnCount)
                {
                    continue;
                }
                BlockManager cell = _BlockList[row][col];
                if (cell == b && !includeSelf)
                {
                    continue;
                }
                // Cells are listed once each, with the same skips as AddToListIfValid. When
                // downgrade is false they go into AllElementList without losing a layer.
                AddToListIfValid(cell, returnList, downgrade ? 1 : 0);
            }
        }
        return returnList;
    }

    /// <summary>
    /// The plain candies of b's colour on the board, b left out (the rainbow's targets). b's own
    /// piece is made plain (tag "0"), so that clearing its cell does not set it off again.
    /// </summary>
    List<BlockManager> GetAllSameTypedObject(BlockManager b)
    {
        List<BlockManager> returnList = new List<BlockManager>();
        // b's own piece is made plain before the scan; since b is excluded by the cell != b test,
        // this does not add it to the result.
        b._Candy.tag = "0";
        // The colour is taken from the first seven characters of the piece name, so Substring
        // throws when the name is shorter. Matching is by prefix against other pieces' names.
        string candyName = b._Candy.name.Substring(0, 7);
        foreach (BlockManager cell in totalUsebleBlockList)
        {
            // Only cells with _BlockType 42 to 51 whose piece is plain (tag "0") are targets, so
            // specials and other rainbows of the same colour are left out.
            if (cell != b && cell._BlockType > 41 && cell._BlockType < 52 && cell._Candy != null && cell._Candy.tag == "0" && cell._Candy.name.StartsWith(candyName))
            {
                returnList.Add(cell);
            }
        }
        return returnList;
    }

    /// <summary>
    /// True when b is under a bird cover (checkAll: any cover laid on the board, not only those
    /// still closed).
    /// </summary>
    bool isPrincessBlock(BlockManager b, bool checkAll = false)
    {
        // Each entry of princessBlocks is one cover's group of cells; with checkAll false, only
        // those groups are searched.
        return princessBlocks.Exists(o => o.Contains(b)) || (checkAll && princessBlocksList.Exists(o => o.Contains(b)));
    }

    /// <summary>
    /// True when any group in ringggBlocksList holds b.
    /// </summary>
    bool isRingggBlock(BlockManager b)
    {
        return ringggBlocksList.Exists(o => o.Contains(b));
    }

    /// <summary>
    /// True when any group in iceCreamBlocksList holds b.
    /// </summary>
    bool isIceCreamBlock(BlockManager b)
    {
        return iceCreamBlocksList.Exists(o => o.Contains(b));
    }

    /// <summary>
    /// The mines joined to block side by side (block included): a mine going off sets off the ones
    /// touching it.
    /// </summary>
    List<BlockManager> getConnectedMines(BlockManager block)
    {
        List<BlockManager> connected = new List<BlockManager>();
        // A cell with no piece gives an empty list, without even block itself in it.
        if (block._Candy == null)
        {
            return connected;
        }
        // Connection is by equal tag: a breadth-first walk over _AdjacentBlocks adds each
        // neighbour holding a piece with the same tag. For example, three same-tag pieces in an L
        // shape all join, reached through the corner cell.
        string mineTag = block._Candy.tag;
        Queue<BlockManager> open = new Queue<BlockManager>();
        connected.Add(block);
        open.Enqueue(block);
        while (open.Count > 0)
        {
            BlockManager current = open.Dequeue();
            foreach (BlockManager next in current._AdjacentBlocks)
            {
                // A stick between two cells, as reported by MatchIndicator.StickInbetween, cuts
                // the connection, so mines on either side of it are not joined through that edge.
                if (next != null && !connected.Contains(next) && next._Candy != null && next._Candy.tag == mineTag && !MatchIndicator.instance.StickInbetween(current, next))
                {
                    connected.Add(next);
                    open.Enqueue(next);
                }
            }
        }
        return connected;
    }

    /// <summary>
    /// One step of the two-rainbow wave: after delay, the columns distance cells left and right of
    /// center are cleared (destroy: their pieces go too).
    /// </summary>
    IEnumerator columnWaveEffect(BlockManager center, int distance, float delay, bool destroy)
    {
        // WaitForSeconds uses scaled time, so several copies started together with growing delays
        // clear outward in steps.
        yield return new WaitForSeconds(delay);
        // For example, distance 2 around column 5 hits columns 3 and 7, and a column off the board
        // is skipped while the other is still hit.
        foreach (int col in new int[] { center._ColumnID - distance, center._ColumnID + distance })
        {
            if (col < 0 || col >= TotalColumnCount)
            {
                continue;
            }
            for (int row = 0; row < TotalRowCount; row++)
            {
                WaveHit(_BlockList[row][col], destroy);
            }
        }
    }

    /// <summary>
    /// The rows distance cells above and below center, as columnWaveEffect.
    /// </summary>
    IEnumerator rowWaveEffect(BlockManager center, int distance, float delay, bool destroy)
    {
        yield return new WaitForSeconds(delay);
        foreach (int row in new int[] { center._RowID - distance, center._RowID + distance })
        {
            if (row < 0 || row >= TotalRowCount)
            {
                continue;
            }
            for (int col = 0; col < TotalColumnCount; col++)
            {
                WaveHit(_BlockList[row][col], destroy);
            }
        }
    }

    /// <summary>
    /// Hits one cell for a rainbow wave: cells with no block or a _BlockType of 2 or less are
    /// skipped. Otherwise the cell loses a layer, and when destroy is set its piece is cleared too.
    /// </summary>
    void WaveHit(BlockManager b, bool destroy)
    {
        if (b._Block == null || b._BlockType <= 2)
        {
            return;
        }
        // The layer comes off whether or not destroy is set, so a wave with destroy false still
        // damages what it crosses.
        DowngradeBlockEnergy(b, false, false);
        // Pieces tagged 16 or 62 keep their place even when the wave destroys, and so do empty
        // cells.
        if (destroy && b._Candy != null && b._Candy.tag != "16" && b._Candy.tag != "62")
        {
            StartCoroutine(DestroyThisCandy(b, true, true, false, true));
        }
    }
    #endregion
}
