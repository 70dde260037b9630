/*
 * Applies one hit to a board cell. DowngradeBlockEnergy first decides whether the cell counts at
 * all. It then queues special candies on the cell and, when asked, on its four neighbours, and
 * fires DestroyAdjecent for those whose matching rules pass. Next it cracks or breaks sticks
 * touching the cell, and finally moves the cell's _BlockType one step down its layer chain while
 * updating score, counters and order progress. Shared lists such as downgradedBlocks,
 * downgradedSticks, preDowngradedBlocks and the done-index lists record what has already been hit,
 * so later calls in the same pass skip it. The helpers below spawn pooled particles, play sounds
 * (several guarded by flags so they sound once), swap sprites and settle the final type of a
 * cleared cell.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public partial class GamePlay : MonoBehaviour {
    /// <summary>
    /// One hit on Block. checkForAdjacent spreads the hit to neighbours, and fromSwap and fromSwipe
    /// select scores and which special candies react. StickDowngraded lists sticks that take a hit
    /// regardless of where they sit, and isFromHammer lets the layer under a shielding candy be
    /// hit. The block is recorded in downgradedBlocks at once, so later calls in the same pass
    /// leave it alone, with the single type 57 exception just below.
    /// </summary>
    public void DowngradeBlockEnergy(BlockManager Block, bool checkForAdjacent, bool fromSwap = true, bool fromSwipe = false, List<StickManager> StickDowngraded = null, List<StickManager> StickDowngradedRemov = null, bool isFromHammer = false) {
        // A cell of type 57 hit by something other than a swap is taken out of downgradedBlocks
        // first, so the guard below lets it through again even if it was already hit in this pass.
        // Every other type already in the list is skipped.
        if (downgradedBlocks.Contains(Block) && Block._BlockType == 57 && !fromSwap) {
            downgradedBlocks.Remove(Block);
        }
        bool isCandy = false;
        // When AllElementList has entries, only blocks inside it are processed: a block outside it
        // sets isCandy, and the guard below then skips the whole method. An empty AllElementList
        // lets every block through this check.
        if (AllElementList.Count > 0 && !AllElementList.Contains(Block)) {
            isCandy = true;
        }
        // The block is recorded before any work is done, so the neighbour gathering further down,
        // which tests downgradedBlocks, cannot pick it up again. The two lists created next are
        // kept in step, index for index: a queued special candy and the side it sits on (0 for the
        // block itself, 1 up, 2 right, 3 down, 4 left).
        if (!downgradedBlocks.Contains(Block) && !isCandy) {
            downgradedBlocks.Add(Block);
            List<BlockManager> specialCandyDestroyOnAdjacent = new List<BlockManager>();
            List<int> specialCandyDestroyAdjecentSide = new List<int>();

            // Types 91 through 94 never spread the hit to their neighbours, whatever the caller
            // passed for checkForAdjacent.
            if (Block._BlockType > 90 && Block._BlockType < 95) {
                checkForAdjacent = false;
            }

            if (isCandy == false && (Block._BlockType > 41 && Block._BlockType < 52)) {
                // Only cells of type 42 through 51 are examined for a candy here. A cell in that
                // range with no candy at all is marked isCandy, which skips the layer switch
                // further down. With a candy, the block itself is queued with side 0 when its tag
                // is one of the special tags in the chain that follows.
                if (Block._Candy != null) {
                    // Special candy
                    if (Block._Candy.tag == "8") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "18") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "43") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "19") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "51") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "52") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "54") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "57") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }
                    else if (Block._Candy.tag == "60") {
                        specialCandyDestroyOnAdjacent.Add(Block);
                        specialCandyDestroyAdjecentSide.Add(0);
                    }

                    // Outside a hammer hit, a candy carrying one of these tags shields the layer
                    // under it: isCandy turns true and the switch further down is skipped, though
                    // the neighbour and stick logic still run. A hammer leaves isCandy false, so
                    // the layer under such a candy still loses one step.
                    if (!isFromHammer) {
                        if (Block._Candy.tag == "8" || Block._Candy.tag == "15" || Block._Candy.tag == "36" || Block._Candy.tag == "26" || Block._Candy.tag == "30" || Block._Candy.tag == "10" || Block._Candy.tag == "21" || Block._Candy.tag == "32" || Block._Candy.tag == "43" || Block._Candy.tag == "47" || Block._Candy.tag == "40" || Block._Candy.tag == "48" || Block._Candy.tag == "50" || Block._Candy.tag == "51" || Block._Candy.tag == "52" || Block._Candy.tag == "53" || Block._Candy.tag == "54" || Block._Candy.tag == "55" || Block._Candy.tag == "56" || Block._Candy.tag == "57" || Block._Candy.tag == "58" || Block._Candy.tag == "59" || Block._Candy.tag == "60" || Block._Candy.tag == "61" || Block._Candy.tag == "63") {
                            isCandy = true;
                        }
                    }
                }
                else {
                    isCandy = true;
                }
            }

            // Whether sticks touching this block take a hit. Traced with an empty AllElementList:
            // a swap hit with checkForAdjacent true gives true, a swap hit with it false gives
            // false, and any non-swap hit gives true. The recursive neighbour calls below pass
            // fromSwap true and checkForAdjacent false, so they land in the false case and leave
            // sticks alone.
            bool isAnyMatchForStick = false;
            if (fromSwap) {
                if (checkForAdjacent) {
                    isAnyMatchForStick = true;
                }
            }
            else {
                isAnyMatchForStick = true;
            }

            // Inside the guard above, a non-empty AllElementList contains Block, so a non-empty
            // list makes sticks take the hit whatever the swap flags said.
            if (AllElementList.Count > 0 && !AllElementList.Contains(Block)) {
                isAnyMatchForStick = false;
            }
            else if (AllElementList.Count > 0) {
                isAnyMatchForStick = true;
            }

            // Gathers the neighbours that can receive the spread: each non-null entry of
            // _AdjacentBlocks not yet hit in this pass, whose type lies outside 91..94, and with
            // no stick between it and Block according to MatchIndicator's StickInbetween.
            if (checkForAdjacent) {
                #region For adjacent
                List<BlockManager> checkElementForCandyTag = new List<BlockManager>();
                foreach (BlockManager element in Block._AdjacentBlocks) {
                    if (element != null) {
                        if (!downgradedBlocks.Contains(element)) {
                            // Mathf.Clamp returns the value unchanged only when it already lies in
                            // 91..94, so this inequality selects types outside that range. The
                            // same clamp idiom, with equality, selects 2..38 further down.
                            if (element._BlockType != Mathf.Clamp(element._BlockType, 91, 94)) {
                                if (!MatchIndicator.instance.StickInbetween(Block, element)) {
                                    checkElementForCandyTag.Add(element);
                                }
                            }
                        }
                    }
                }

                #region Process on checkElementCandyTag
                foreach (BlockManager element in checkElementForCandyTag) {
                    //Check for candy tiles
                    if (element._Candy != null && (element._BlockType > 41 && element._BlockType < 52)) {
                        // Neighbours holding a candy on a 42..51 cell are queued only while
                        // selectedBlocks has entries and the neighbour is not one of them. With an
                        // empty selectedBlocks nothing is queued or downgraded from the neighbours
                        // at all.
                        if (selectedBlocks.Count > 0 && !selectedBlocks.Contains(element)) {
                            // adjSide records which of Block's four named neighbours this element
                            // is. It stays 0 if it matches none of them, the same value used for
                            // the block itself. The tag list below differs from the one used for
                            // the block itself, so tags such as 30, 44, 47 or 49 are queued only
                            // when they sit on a neighbour.
                            int adjSide = 0;
                            if (element == Block._UpAdjacentBlock) {
                                adjSide = 1;
                            }
                            else if (element == Block._RightAdjacentBlock) {
                                adjSide = 2;
                            }
                            else if (element == Block._DownAdjacentBlock) {
                                adjSide = 3;
                            }
                            else if (element == Block._LeftAdjacentBlock) {
                                adjSide = 4;
                            }

                            // Special candy
                            if (element._Candy.tag == "8") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "18") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "43") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "19") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "30") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "44") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "47") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "48") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "49") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "50") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "40") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "59") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "51") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "52") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "53") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "54") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "55") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "56") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "57") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "58") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "60") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "61") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                            else if (element._Candy.tag == "63") {
                                specialCandyDestroyOnAdjacent.Add(element);
                                specialCandyDestroyAdjecentSide.Add(adjSide);
                            }
                        }
                    }

                    //Downgrade Candy
                    if (!downgradedBlocks.Contains(element)) {
                        // A neighbour's own layer is hit only for types 2 through 38, or 52
                        // through 90 other than 58. Jelly types 42..51, wire types 39..41 and
                        // anything from 91 up are left alone, and the selectedBlocks condition
                        // matches the one used for queuing candies.
                        if (element._BlockType == Mathf.Clamp(element._BlockType, 2, 38) || (element._BlockType >= 52 && element._BlockType < 91 && element._BlockType != 58)) {
                            if (selectedBlocks.Count > 0 && !selectedBlocks.Contains(element)) {
                                // The recursive call passes checkForAdjacent false and keeps the
                                // defaults (fromSwap true, no swipe, no hammer). The neighbour
                                // therefore loses one layer but queues no neighbours of its own
                                // and, with an empty AllElementList, does not hit sticks.
                                DowngradeBlockEnergy(element, false);
                            }
                        }
                    }
                }
                #endregion
                #endregion
            }

            #region adjacentCandy destroy
            // Each queued special candy is resolved against Block's candy. The side passed to
            // DestroyAdjecent is looked up with IndexOf, which returns the first entry for that
            // block, so a block queued twice uses its first side. Several rules compare the
            // character at index 6 of both candies' names, so they need Block to hold a candy
            // whose name has at least seven characters.
            if (specialCandyDestroyOnAdjacent.Count > 0) {
                foreach (BlockManager adjElement in specialCandyDestroyOnAdjacent) {
                    // Tags 47 and 50 are destroyed only when that name character matches. The
                    // continue skips every later rule for them whether or not they matched.
                    if (adjElement._Candy != null && (adjElement._Candy.tag == "47" || adjElement._Candy.tag == "50")) {
                        if (Block._Candy.name.Substring(6, 1) == (adjElement._Candy).name.Substring(6, 1)) {
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                        }
                        continue;
                    }
                    if (adjElement._Candy != null && adjElement._Candy.tag == "8") {
                        // The tag 8 candy carries a number in the TextMesh of its child named
                        // type; int.Parse throws if that text is not an integer.
                        int n = int.Parse(adjElement._Candy.transform.Find("type").GetComponent<TextMesh>().text);
                        // A number from 11 to 16 restricts the match: Block's name character must
                        // equal the number minus 10, so 13 requires the character 3. Any other
                        // number destroys the candy without a comparison.
                        if (n >= 11 && n <= 16) {
                            if (Block._Candy.name.Substring(6, 1) == (n - 10).ToString()) {
                                DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                            }
                        }
                        else {
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                        }
                    }
                    else if (adjElement._Candy != null && adjElement._Candy.tag == "30") {
                        //Only match swipe alog with others
                        if (fromSwipe) {
                            // Tag 30 reacts only when the hit came from a swipe; on a plain swap
                            // or blast it stays in place.
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                        }
                    }
                    else if (adjElement._Candy != null && adjElement._Candy.tag == "48") {
                        // check color id
                        string type = adjElement._Candy.transform.Find("fruitBasket/iddddd").tag;
                        // The tag of the child fruitBasket/iddddd decides: a tag of 0 destroys the
                        // candy unconditionally, and any other tag needs the name characters to
                        // match.
                        if (type == "0") {
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                        }
                        else if (Block._Candy.name.Substring(6, 1) == (adjElement._Candy).name.Substring(6, 1)) {
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                        }
                    }

                    else {
                        //Only match swipe alog with others
                        if (adjElement._Candy != null && (adjElement._Candy.tag == "40" || adjElement._Candy.tag == "63" || adjElement._Candy.tag == "59" || adjElement._Candy.tag == "60")) {
                            // Tags 40, 63, 59 and 60 react only to a swipe. Unlike the other
                            // calls, they pass Block's name character as DestroyAdjecent's third
                            // argument instead of 0.
                            if (fromSwipe) {
                                DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], Block._Candy.name.Substring(6, 1), false);
                            }
                        }
                        else if (adjElement._Candy != null && (adjElement._Candy.tag == "51")) {
                            if (Block._Candy.name.Substring(6, 1) == (adjElement._Candy).name.Substring(6, 1)) {
                                DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                            }
                        }
                        else if (adjElement._Candy != null && (adjElement._Candy.tag == "53")) {
                            // check color id
                            string type = adjElement._Candy.transform.Find("tin_machine/tinId").tag;
                            // Same rule as tag 48, but the child read is tin_machine/tinId.
                            if (type == "0") {
                                DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                            }
                            else if (Block._Candy.name.Substring(6, 1) == (adjElement._Candy).name.Substring(6, 1)) {
                                DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                            }
                        }
                        else if (adjElement._Candy != null && (adjElement._Candy.tag == "57")) {
                            // Tag 57 is the only one that forwards isFromHammer to
                            // DestroyAdjecent; every other call here passes false.
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", isFromHammer);
                        }
                        else {
                            // Any queued tag without its own rule above, for example 18, 19, 43 or
                            // 52, is destroyed unconditionally.
                            DestroyAdjecent(adjElement, specialCandyDestroyAdjecentSide[specialCandyDestroyOnAdjacent.IndexOf(adjElement)], "0", false);
                        }
                    }
                }

                specialCandyDestroyOnAdjacent.Clear();
            }
            #endregion

            if (isAnyMatchForStick) {
                // MultiColorStickBreak counts the calls that reach the stick stage. The break
                // sound below plays only while it is under 4, so once three calls have got here,
                // further stick breaks stay silent while still spawning particles and scoring.
                MultiColorStickBreak++;
                #region Any match for stick
                // Nothing happens to sticks unless isStickUsed is set. Broken sticks are gathered
                // in tempRemoveSticks and appended to afterRemoveGroupOfStick after the loop.
                // groupOfStick itself is not modified while it is enumerated, which a List foreach
                // would reject.
                if (isStickUsed) {
                    List<StickManager> tempRemoveSticks = new List<StickManager>();
                    foreach (StickManager element in groupOfStick) {
                        if (element._Breakable) {
                            if (!downgradedSticks.Contains(element)) {
                                // A breakable stick not yet hit in this pass takes a hit when any
                                // of four cases holds. First, it is in StickDowngraded. Second, a
                                // line is active (GetEntireLineBlockList non-empty), neither of
                                // its cells is in the line, and Block is one of its cells. Third,
                                // a line is active and both its cells are in the line, whichever
                                // block this call is for. Fourth, no line is active and Block is
                                // one of its cells.
                                if ((StickDowngraded != null && StickDowngraded.Contains(element)) || (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(element._FirstBlock) && !GetEntireLineBlockList.Contains(element._SecondBlock) && (Block == element._FirstBlock || Block == element._SecondBlock)) || (GetEntireLineBlockList.Count > 0 && GetEntireLineBlockList.Contains(element._FirstBlock) && GetEntireLineBlockList.Contains(element._SecondBlock)) || (GetEntireLineBlockList.Count <= 0 && (Block == element._FirstBlock || Block == element._SecondBlock))) {
                                    downgradedSticks.Add(element);
                                    downgradedSticksList.Add(element._FirstBlock);
                                    downgradedSticksList.Add(element._SecondBlock);
                                    // Each hit lowers _BreakCount by one. From 2 it becomes 1, and
                                    // the cracked sprite and 300 points follow. From 1 it becomes
                                    // 0: the stick object is destroyed for 500 points and listed
                                    // for removal. A stick starting at 3 or more only loses the
                                    // count on this hit, with no particle, sprite or score.
                                    element._BreakCount--;
                                    if (element._BreakCount < 1) {
                                        if (MultiColorStickBreak < 4) {
                                            StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak));
                                        }
                                        Transform StickBreakParticle = ParticleSpawner.ParticlePool.Spawn("5_layer_stick_sticks");
                                        StickBreakParticle.transform.position = new Vector3(element._Stick.transform.position.x, element._Stick.transform.position.y, element._Stick.transform.position.z - 0.52f);
                                        // Sticks with _Direction 0 get the break particle turned
                                        // 90 degrees about z; any other direction keeps it
                                        // unrotated. The particle sits 0.52 units in front of the
                                        // stick on z.
                                        if (element._Direction == 0) {
                                            StickBreakParticle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                                        }
                                        else {
                                            StickBreakParticle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                                        }
                                        Destroy(element._Stick);
                                        AddOldScore(500);
                                        tempRemoveSticks.Add(element);
                                    }
                                    else if (element._BreakCount == 1) {
                                        if (MultiColorStickBreak < 4) {
                                            StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak));
                                        }
                                        Transform StickBreakParticle = ParticleSpawner.ParticlePool.Spawn("5_layer_stick_sticks-2");
                                        StickBreakParticle.transform.position = new Vector3(element._Stick.transform.position.x, element._Stick.transform.position.y, element._Stick.transform.position.z - 0.52f);
                                        if (element._Direction == 0) {
                                            StickBreakParticle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                                        }
                                        else {
                                            StickBreakParticle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                                        }
                                        // A cracked stick shows stickBreakable1 and stays in
                                        // groupOfStick; being in downgradedSticks keeps it from a
                                        // second hit in this pass.
                                        element._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                        AddOldScore(300);
                                    }
                                }
                            }
                        }
                        else {
                            // An unbreakable stick touching Block loses nothing. It only sparkles
                            // and shakes for half a second, whichever direction it has.
                            if (Block == element._FirstBlock || Block == element._SecondBlock) {
                                Transform hintPower = ParticleSpawner.ParticlePool.Spawn("sparkel");
                                hintPower.transform.position = new Vector3(element._Stick.transform.position.x, element._Stick.transform.position.y, element._Stick.transform.position.z - 0.52f);
                                if (element._Direction == 0) {
                                    element._Stick.transform.DOShakePosition(0.5f, -0.05f, 30, 90, false, true);
                                }
                                else {
                                    element._Stick.transform.DOShakePosition(0.5f, -0.05f, 30, 90, false, true);
                                }
                            }
                        }
                    }
                    if (tempRemoveSticks.Count > 0) {
                        afterRemoveGroupOfStick.AddRange(tempRemoveSticks);
                        tempRemoveSticks.Clear();
                    }
                }
                #endregion
            }

            // LayerTagSix is shared by the six-layer cases below. Each reads the hit count from
            // the outer sprite's tag, adds one, passes it to sixLayerHitAnim and writes it back.
            int LayerTagSix = 0;
            // The switch runs only while isCandy is still false. Each case removes one layer by
            // rewriting _BlockType to the next type down its chain, so a later hit on the same
            // cell lands in a different case. Types 0, 1 and 46 are already bare and change
            // nothing, and a type with no case is left untouched.
            if (isCandy == false) {
                switch (Block._BlockType) {
                    case 0:
                        break;

                    case 1:
                        break;
                    case 2:
                        #region Licorice machine
                        // The outer sprite's tag holds the remaining fans as an integer, and the
                        // fan child with that number is hidden. Traced from tag 3: fan-3 is
                        // hidden, the fan-break sound and particle play, the tag becomes 2 and 300
                        // points are added. At tag 1 the box-break effects play instead, the tag
                        // reaches 0 and the machine is removed.
                        int tag = int.Parse(Block._BlockOuterSprite.tag);
                        Transform licoriceMachine = Block._BlockOuterSprite.transform.Find("licoriceMachine");
                        licoriceMachine.Find("Licorice machine/round/fan-" + tag).gameObject.SetActive(false);
                        Transform boxDestroyed = null;
                        if (tag > 1) {
                            StartCoroutine(PlayClip(GamePlaySounds.instance.licorisemachineFanBreak));
                            boxDestroyed = ParticleSpawner.ParticlePool.Spawn("licorise_machine_fan_break");
                        }
                        else {
                            StartCoroutine(PlayClip(GamePlaySounds.instance.licorisemachineBoxBreak));
                            boxDestroyed = ParticleSpawner.ParticlePool.Spawn("licorise_machine_break");
                        }
                        boxDestroyed.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.5f);
                        tag -= 1;
                        licoriseMachineLayerReduced++;
                        // Order 16 only marks the move successful on each hit; its count advances
                        // only when the last fan goes below.
                        OrderManager order = OrderDetails.Find(o => o.OrderNo == 16);
                        if (order != null) {
                            successfullMove = true;
                        }
                        // On the last fan, the outer sprite is reset to Untagged, hidden with its
                        // renderer re-enabled and its rotation zeroed. The machine child is then
                        // destroyed and the cell becomes type 46, scoring 2000.
                        if (tag == 0) {
                            Block._BlockOuterSprite.tag = "Untagged";
                            Block._BlockOuterSprite.gameObject.SetActive(false);
                            Block._BlockOuterSprite.GetComponent<Renderer>().enabled = true;
                            Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                            Destroy(licoriceMachine.gameObject);
                            Block._BlockType = 46;
                            if (order != null) {
                                order.CompletedCount++;
                                order.TotalCompletedCount = order.CompletedCount;
                                Transform imgCouch = order.OrderText.transform.parent.Find("img-objective");
                                StartCoroutine(OnObjectiveCompleteParticle(imgCouch, 0.25f, true));
                            }
                            AddScore(2000, true);
                        }
                        else {
                            Block._BlockOuterSprite.tag = tag + "";
                            AddScore(300, true);
                        }
                        #endregion
                        break;

                    // Stone chain: 3 becomes 4 with the half coconut break for 1000 points, and 4
                    // becomes 45 with the full break for 750. The cell is left with a single-layer
                    // jelly type, which the jelly cases handle on the next hit.
                    case 3:
                        Block._BlockType = 4;
                        #region Stone candy
                        stoneCounter--;
                        updateStoneTxt();
                        CoconutDestroyCall(Block, false);
                        AddOldScore(1000);
                        #endregion
                        break;
                    case 4:
                        Block._BlockType = 45;
                        #region Stone candy
                        stoneCounter--;
                        updateStoneTxt();
                        CoconutDestroyCall(Block, true);
                        AddOldScore(750);
                        #endregion
                        break;

                    // Spread jam: type 5 becomes 47 and type 6 becomes 43. The cell joins
                    // preDowngradedBlocks, the outer sprite is hidden, and order 11 advances by
                    // one on every such hit. A cell at 47 clears to 46 through its own case on a
                    // later hit.
                    case 5:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockType = 47;
                        StartCoroutine(PlayClip(GamePlaySounds.instance.cloud_spread_Break_sound));
                        spreadJamDestroy(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        OrderManager orderGoal = OrderDetails.Find(o => o.OrderNo == 11);
                        if (orderGoal != null) {
                            orderGoal.CompletedCount++;
                            orderGoal.TotalCompletedCount = orderGoal.CompletedCount;
                            StartCoroutine(OnObjectiveCompleteParticle(orderGoal.OrderText.transform.parent.Find("img-objective"), 0f, true));
                        }
                        break;

                    case 6:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockType = 43;
                        StartCoroutine(PlayClip(GamePlaySounds.instance.cloud_spread_Break_sound));
                        spreadJamDestroy(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        orderGoal = OrderDetails.Find(o => o.OrderNo == 11);
                        if (orderGoal != null) {
                            orderGoal.CompletedCount++;
                            orderGoal.TotalCompletedCount = orderGoal.CompletedCount;
                            StartCoroutine(OnObjectiveCompleteParticle(orderGoal.OrderText.transform.parent.Find("img-objective"), 0f, true));
                        }
                        break;

                    // Double stone: 7 becomes 10 and 8 becomes 11, swapping the outer sprite to
                    // DoubleStoneBlock and lowering stoneCounter. These two cases spawn no
                    // particle and add no score.
                    case 7:
                        #region Double layer stone candy
                        Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 10;
                        stoneCounter--;
                        updateStoneTxt();
                        #endregion
                        break;
                    case 8:
                        #region Double layer stone candy
                        Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                        Block._BlockType = 11;
                        stoneCounter--;
                        updateStoneTxt();
                        #endregion
                        break;
                    // Walnut chain: 9 goes to 12 and 10 to 13 with a half walnut break. Then 12
                    // and 13 lose the walnut entirely and become the jelly types 42 and 43.
                    // WallNutDestroyCall is a coroutine, so it is started, never called directly.
                    case 9:
                        #region Double layer wall nut 
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 12;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, false));
                        AddOldScore(1000);
                        #endregion
                        break;
                    case 10:
                        #region Single layer wallnut
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 13;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, false));
                        AddOldScore(1000);
                        #endregion
                        break;

                    // Type 11 becomes 14. The child megaBlastObject, when present, selects the
                    // mega blast effect instead of the walnut one.
                    case 11:
                        Transform megablastObject = Block._Block.transform.Find("megaBlastObject");
                        if (megablastObject != null) {
                            MegaBlastDestroyCall(Block, false);
                        }
                        else {
                            StartCoroutine(WallNutDestroyCall(Block, false));
                        }
                        Block._BlockType = 14;
                        stoneCounter--;
                        updateStoneTxt();
                        AddOldScore(1000);
                        break;

                    case 12:
                        preDowngradedBlocks.Add(Block);
                        #region Double layer stone candy
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 42;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, true));
                        AddOldScore(750);
                        #endregion
                        break;
                    case 13:
                        preDowngradedBlocks.Add(Block);
                        #region Double layer wall nut 
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 43;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, true));
                        AddOldScore(750);
                        #endregion
                        break;

                    // At type 14 the last layer goes. With a megaBlastObject child, the new type
                    // is parsed from that child's tag before the child is destroyed, so the tag
                    // must hold an integer. Without the child, SetBlockType derives 42, 43 or 46
                    // from the jelly sprite still showing.
                    case 14:
                        preDowngradedBlocks.Add(Block);
                        Transform megablastFruitObject = Block._Block.transform.Find("megaBlastObject");
                        if (megablastFruitObject != null) {
                            MegaBlastDestroyCall(Block, true);
                            Block._BlockType = int.Parse(megablastFruitObject.tag);
                            GameObject.Destroy(megablastFruitObject.gameObject);
                        }
                        else {
                            StartCoroutine(WallNutDestroyCall(Block, true));
                            SetBlockType(Block);

                        }
                        stoneCounter--;
                        updateStoneTxt();
                        AddOldScore(750);
                        break;

                    // Six-layer chains, where each hit raises the outer tag by one: 35, 34, 33,
                    // 17, 16, 15 and then 46; 85 down to 81 and then 42; 90 down to 86 and then
                    // 43. The final step in each chain hides, untags and unrotates the outer
                    // sprite and adds one to order 34.
                    case 15:
                        preDowngradedBlocks.Add(Block);
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockOuterSprite.tag = "Untagged";
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockType = 46;
                        OrderManager sixLayerOrder = OrderDetails.Find(o => o.OrderNo == 34);
                        if (sixLayerOrder != null) {
                            sixLayerOrder.CompletedCount++;
                            sixLayerOrder.TotalCompletedCount = sixLayerOrder.CompletedCount;
                        }
                        break;

                    case 16:
                        #region Six layer stone candy - 2 layer
                        // Example: an outer tag of 2 becomes 3, sixLayerHitAnim shows SixLayer_3,
                        // and the cell drops to the next type in its chain.
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 15;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 17:
                        #region Six layer stone candy - 3 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 16;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 81:
                        preDowngradedBlocks.Add(Block);
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockOuterSprite.tag = "Untagged";
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockType = 42;
                        sixLayerOrder = OrderDetails.Find(o => o.OrderNo == 34);
                        if (sixLayerOrder != null) {
                            sixLayerOrder.CompletedCount++;
                            sixLayerOrder.TotalCompletedCount = sixLayerOrder.CompletedCount;
                        }
                        break;

                    case 82:
                        #region Six layer stone candy - 2 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 81;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 83:
                        #region Six layer stone candy - 3 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 82;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 84:
                        #region Six layer stone candy - 3 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 83;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 85:
                        #region Six layer stone candy - 4 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 84;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 86:
                        preDowngradedBlocks.Add(Block);
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockOuterSprite.tag = "Untagged";
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockType = 43;
                        sixLayerOrder = OrderDetails.Find(o => o.OrderNo == 34);
                        if (sixLayerOrder != null) {
                            sixLayerOrder.CompletedCount++;
                            sixLayerOrder.TotalCompletedCount = sixLayerOrder.CompletedCount;
                        }
                        break;

                    case 87:
                        #region Six layer stone candy - 2 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 86;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 88:
                        #region Six layer stone candy - 3 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 87;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 89:
                        #region Six layer stone candy - 3 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 88;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 90:
                        #region Six layer stone candy - 4 layer
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 89;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    // Triple stone: 21 goes to 24 and 22 to 25, lowering stoneCounter and swapping
                    // to TrippleStoneBlock with a jelly sprite. Type 25 continues through 28 and
                    // 31 to 43 in the cases below, while 24 is handled as a frozen piece that ends
                    // at 46.
                    case 21:
                        #region Tripple layer stone candy
                        Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 24;
                        stoneCounter--;
                        updateStoneTxt();
                        #endregion
                        break;

                    case 22:
                        #region Tripple layer stone candy
                        Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 25;
                        stoneCounter--;
                        updateStoneTxt();
                        #endregion
                        break;

                    case 23:
                        #region Princess candy
                        Block._BlockType = 26;
                        // Type 23 becomes 26 first. If the cell belongs to a princess group and is
                        // not the end cell of a stick hit in this pass, only its glass fades to
                        // half alpha and the stone counter is left alone. Otherwise the half
                        // coconut break runs for 1000 points.
                        bool doNotHaveGlass = false;
                        foreach (List<BlockManager> element in princessBlocksList) {
                            if (element.Contains(Block)) {
                                if (!downgradedSticksList.Contains(Block)) {
                                    Transform princess = Block._Block.transform.Find("princess");
                                    princess.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                                    doNotHaveGlass = true;
                                    break;
                                }
                            }
                        }
                        if (!doNotHaveGlass) {
                            stoneCounter--;
                            updateStoneTxt();
                            CoconutDestroyCall(Block, false);
                            AddOldScore(1000);
                        }
                        #endregion
                        break;

                    // A frozen piece clears in one hit: 500 points from a swap and 750 otherwise.
                    // The break sound plays only while frozenBreak is unset, order 29 advances,
                    // and both sprites are hidden as the cell turns 46.
                    case 24:
                        if (fromSwap) {
                            AddScore(500, true);
                        }
                        else {
                            AddScore(750, true);
                        }
                        preDowngradedBlocks.Add(Block);
                        if (!frozenBreak) {
                            frozenBreak = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.FrozenFruitBreak));
                        }
                        Transform iceFruitBreak = ParticleSpawner.ParticlePool.Spawn("ice_fruit_break");
                        iceFruitBreak.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.5f);
                        bool donotDestroy = false;
                        if (donotDestroy == false) {
                            OrderManager objective = OrderDetails.Find(o => o.OrderNo == 29);
                            if (objective != null) {
                                objective.CompletedCount++;
                                objective.TotalCompletedCount = objective.CompletedCount;
                                StartCoroutine(OnObjectiveCompleteParticle(objective.OrderText.transform.parent.Find("img-objective"), 0f, true));
                            }
                            Block._BlockInnerSprite.gameObject.SetActive(false);
                            Block._BlockOuterSprite.gameObject.SetActive(false);
                            Block._BlockType = 46;
                        }
                        break;

                    case 25:
                        #region Tripple layer stone candy
                        Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 28;
                        stoneCounter--;
                        updateStoneTxt();
                        #endregion
                        break;

                    case 26:
                        #region Princess candy
                        // The inner sprite is hidden and the type set to 46 before the princess
                        // check. A cell in a princess group that is not at a stick hit this pass
                        // is removed from its group, and its glass is cleared and destroyed.
                        // Otherwise the full coconut break, stone counter and 750 points follow.
                        preDowngradedBlocks.Add(Block);
                        bool doNotHaveTopping = false;
                        if (doNotHaveTopping == false) {
                            Block._BlockInnerSprite.gameObject.SetActive(false);
                            Block._BlockType = 46;
                            foreach (List<BlockManager> element in princessBlocksList) {
                                if (element.Contains(Block)) {
                                    if (!downgradedSticksList.Contains(Block)) {
                                        element.Remove(Block);
                                        Transform princess = Block._Block.transform.Find("princess");
                                        princess.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                                        Destroy(princess.Find("glass/glassObject").gameObject);
                                        doNotHaveTopping = true;
                                        break;
                                    }
                                }
                            }
                            if (!doNotHaveTopping) {
                                stoneCounter--;
                                updateStoneTxt();
                                CoconutDestroyCall(Block, true);
                                AddOldScore(750);
                            }
                        }
                        #endregion
                        break;

                    case 27:
                        #region Double layer stone candy
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 30;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, false));
                        AddOldScore(1000);
                        #endregion
                        break;
                    case 28:
                        #region Double layer stone candy
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 31;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, false));
                        AddOldScore(1000);
                        #endregion
                        break;

                    // Same princess-glass test as type 23, but the fallback break uses the mega
                    // blast effect when a megaBlastObject child exists, and the type moves to 32.
                    case 29:
                        Block._BlockType = 32;
                        #region Princess candy
                        bool doNotHaveGlassInPrincess = false;
                        foreach (List<BlockManager> element in princessBlocksList) {
                            if (element.Contains(Block)) {
                                if (!downgradedSticksList.Contains(Block)) {
                                    Transform princess = Block._Block.transform.Find("princess");
                                    princess.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                                    doNotHaveGlassInPrincess = true;
                                    break;
                                }
                            }
                        }
                        if (!doNotHaveGlassInPrincess) {
                            stoneCounter--;
                            updateStoneTxt();
                            megablastFruitObject = Block._Block.transform.Find("megaBlastObject");
                            if (megablastFruitObject != null) {
                                MegaBlastDestroyCall(Block, false);
                            }
                            else {
                                StartCoroutine(WallNutDestroyCall(Block, false));
                            }
                            AddOldScore(1000);
                        }
                        #endregion
                        break;

                    case 30:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 42;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, true));
                        AddOldScore(1000);
                        break;

                    case 31:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 43;
                        stoneCounter--;
                        updateStoneTxt();
                        StartCoroutine(WallNutDestroyCall(Block, true));
                        AddOldScore(1000);
                        break;

                    case 32:
                        preDowngradedBlocks.Add(Block);
                        #region Princess candy
                        // Type 32 tries, in order, a ring group, an ice cream group, a fruit pizza
                        // group, a princess group and finally a plain stone layer.
                        // doNotHaveToppingInPrincess turns true as soon as one of them takes the
                        // hit, and every later stage is then skipped.
                        bool doNotHaveToppingInPrincess = false;

                        for (int ring = 0; ring < ringggBlocksList.Count; ring++) {
                            List<BlockManager> ringggBlock = ringggBlocksList[ring];

                            // doneRingggs holds the indices of ring groups already hit, so a group
                            // spanning several cells loses one health per pass however many of its
                            // cells are hit. A cell of an already-hit group still ends the chain
                            // through the else branch below, taking no further layer.
                            if (!doneRingggs.Contains(ring)) {
                                if (ringggBlock.Contains(Block)) {
                                    doneRingggs.Add(ring);
                                    // The group's first block carries the health text and the ring
                                    // object. Health is read from the TextMesh text, so that text
                                    // must parse as an integer.
                                    Transform ringgHealthObj = ringggBlock[0]._Block.Find("health");
                                    TextMesh ringggHealthTxt = ringgHealthObj.GetComponent<TextMesh>();
                                    int ringgnewHealth = int.Parse(ringggHealthTxt.text) - 1;
                                    string fruitTag = ringgHealthObj.tag;


                                    Transform ringgObject = ringggBlock[0]._Block.Find("ring");
                                    bigWormAnim obj = ringgObject.GetComponent<bigWormAnim>();
                                    obj.hitAnim(ringgnewHealth);


                                    OrderManager objective = OrderDetails.Find(o => o.OrderNo == 32);
                                    if (objective != null) {
                                        successfullMove = true;
                                    }
                                    // At zero health the ring scores 5000 when its bigWormAnim
                                    // totalWormHealth is above 4, otherwise 3000. It is then
                                    // hidden, recorded once in completedRinggg, counted for order
                                    // 32, and scaled to zero over 0.35 seconds with the death
                                    // sound and smoke.
                                    if (ringgnewHealth <= 0) {
                                        if (obj.totalWormHealth > 4) {
                                            AddScore(5000, true);
                                        }
                                        else {
                                            AddScore(3000, true);
                                        }

                                        ringggHealthTxt.text = (int.Parse(ringggHealthTxt.text) - 1) + "";
                                        ringgHealthObj.gameObject.SetActive(false);
                                        if (!completedRinggg.Contains(ring)) {
                                            completedRinggg.Add(ring);
                                        }
                                        if (objective != null) {
                                            objective.CompletedCount++;
                                            objective.TotalCompletedCount = objective.CompletedCount;
                                            updateTxt_New(objective, true);
                                        }

                                        ringgObject.DOScale(new Vector3(0f, 0f, 0f), 0.35f).SetEase(Ease.InBack);
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.wormDeath, 0.2f));
                                        Transform iceCreamBreak = ParticleSpawner.ParticlePool.Spawn("worm_death_smoke");
                                        iceCreamBreak.position = new Vector3(ringgObject.position.x, ringgObject.position.y, ringgObject.position.z - 0.5f);
                                    }
                                    else {
                                        AddScore(500, true);
                                        ringggHealthTxt.text = (int.Parse(ringggHealthTxt.text) - 1) + "";
                                    }
                                    doNotHaveToppingInPrincess = true;
                                }
                            }
                            else {
                                if (ringggBlock.Contains(Block)) {
                                    doNotHaveToppingInPrincess = true;
                                }
                            }
                        }



                        if (!doNotHaveToppingInPrincess) {

                            for (int ice = 0; ice < iceCreamBlocksList.Count; ice++) {
                                List<BlockManager> iceCreamBlock = iceCreamBlocksList[ice];

                                if (!doneIceCreams.Contains(ice)) {
                                    if (iceCreamBlock.Contains(Block)) {
                                        doneIceCreams.Add(ice);
                                        // Ice cream uses TextMeshPro: the current health comes
                                        // from the parsed text and the starting health from the
                                        // health object's tag, each minus one.
                                        Transform iceCreamHealthObj = iceCreamBlock[0]._Block.Find("health");
                                        TextMeshPro iceCreamHealthTxt = iceCreamHealthObj.GetComponent<TextMeshPro>();
                                        int newHealth = int.Parse(iceCreamHealthTxt.GetParsedText()) - 1;
                                        int oldHealth = int.Parse(iceCreamHealthObj.tag) - 1;
                                        Transform popsicle = iceCreamBlock[0]._Block.Find("popsicle");
                                        popsicle.Find("root").GetComponent<Animator>().SetTrigger("shake");

                                        base.StartCoroutine(PlayClip(GamePlaySounds.instance.Ice_shaking));

                                        // While a PopsticleHelp object exists under the parent's
                                        // Canvas, the border particles get sorting order 2.
                                        if (transform.parent.Find("Canvas/PopsticleHelp")) {
                                            popsicle.Find("popcicle-boder").GetComponent<ParticleSystemRenderer>().sortingOrder = 2;
                                            popsicle.Find("popcicle-boder/smoke").GetComponent<ParticleSystemRenderer>().sortingOrder = 2;
                                        }
                                        popsicle.Find("popcicle-boder").gameObject.SetActive(true);
                                        Transform root = popsicle.Find("root/glass");
                                        int crackCounter = 0;
                                        // crackCounter maps the remaining health onto five crack
                                        // stages. Example: a tag of 11 gives oldHealth 10, and a
                                        // text of 8 gives newHealth 7; 7 / (10 / 5) = 3.5,
                                        // truncated to 3, so cracks 5, 4 and 3 are shown. Each
                                        // crack not yet active plays its own layer sound, and a
                                        // count outside 1..5 shows no crack here.
                                        crackCounter = (int)(newHealth / (oldHealth / 5f));
                                        if (crackCounter >= 1 && crackCounter <= 5) {
                                            for (int i = 5; i >= crackCounter; i--) {
                                                GameObject crackObj = root.Find("crack" + i).gameObject;
                                                if (!crackObj.activeSelf) {
                                                    root.Find("crack" + i).gameObject.SetActive(true);
                                                    if (i == 1) {
                                                        StartCoroutine(PlayClip(GamePlaySounds.instance.Ice_crack_layer_1));
                                                    }
                                                    else if (i == 2) {
                                                        StartCoroutine(PlayClip(GamePlaySounds.instance.Ice_crack_layer_2));
                                                    }
                                                    else if (i == 3) {
                                                        StartCoroutine(PlayClip(GamePlaySounds.instance.Ice_crack_layer_3));
                                                    }
                                                    else if (i == 4) {
                                                        StartCoroutine(PlayClip(GamePlaySounds.instance.Ice_crack_layer_4));
                                                    }
                                                    else if (i == 5) {
                                                        StartCoroutine(PlayClip(GamePlaySounds.instance.Ice_crack_layer_5));
                                                    }
                                                }
                                            }
                                        }
                                        OrderManager objective = OrderDetails.Find(o => o.OrderNo == 10);
                                        if (objective != null) {
                                            successfullMove = true;
                                        }
                                        // At zero health only TotalCompletedCount of order 10
                                        // rises, not CompletedCount. The glass root is hidden, and
                                        // a break particle spawns two units in front of the
                                        // popsicle.
                                        if (newHealth <= 0) {
                                            AddScore(5000, true);
                                            iceCreamHealthTxt.SetText((int.Parse(iceCreamHealthTxt.GetParsedText()) - 1).ToString());
                                            iceCreamHealthObj.gameObject.SetActive(false);
                                            if (!completedIceCream.Contains(ice)) {
                                                completedIceCream.Add(ice);
                                            }
                                            if (objective != null) {
                                                objective.TotalCompletedCount++;
                                            }

                                            root.gameObject.SetActive(false);
                                            Transform iceCreamBreak = ParticleSpawner.ParticlePool.Spawn("popcicle_glass_break");
                                            iceCreamBreak.position = new Vector3(popsicle.position.x, popsicle.position.y, popsicle.position.z - 2f);
                                            StartCoroutine(PlayClip(GamePlaySounds.instance.Last_ICe_layer_brack));
                                        }
                                        else {
                                            AddScore(500, true);
                                            iceCreamHealthTxt.SetText((int.Parse(iceCreamHealthTxt.GetParsedText()) - 1).ToString());
                                        }
                                        doNotHaveToppingInPrincess = true;
                                    }
                                }
                                else {
                                    if (iceCreamBlock.Contains(Block)) {
                                        doNotHaveToppingInPrincess = true;
                                    }
                                }
                            }
                        }

                        if (!doNotHaveToppingInPrincess) {
                            for (int pizza = 0; pizza < fruitPizzaBlocksList.Count; pizza++) {
                                List<BlockManager> pizzaBlock = fruitPizzaBlocksList[pizza];

                                if (!doneFruitPizzas.Contains(pizza)) {
                                    if (pizzaBlock.Contains(Block)) {
                                        doneFruitPizzas.Add(pizza);
                                        Transform pizzaHealthObj = pizzaBlock[0]._Block.Find("health");
                                        TextMesh pizzaHealthTxt = pizzaHealthObj.GetComponent<TextMesh>();
                                        int newHealth = int.Parse(pizzaHealthTxt.text) - 1;

                                        string fruitPizzaId = pizzaHealthObj.tag;
                                        Transform fruitPizza = pizzaBlock[0]._Block.Find("fruitPizza");
                                        // FruitPizzaSliceBlast leaves only the first newHealth
                                        // slices showing and plays the plate break. Unlike the
                                        // ring, order 12 advances on every hit here, not only when
                                        // the pizza is finished.
                                        FruitPizzaSliceBlast(fruitPizza.GetChild(0), newHealth, fruitPizzaId);

                                        fruitPizza.GetChild(0).GetComponent<Animator>().SetTrigger("PizzaShake");

                                        OrderManager objective = OrderDetails.Find(o => o.OrderNo == 12);
                                        if (objective != null) {
                                            objective.CompletedCount++;
                                            objective.TotalCompletedCount = objective.CompletedCount;
                                            Transform imgCouch = objective.OrderText.transform.parent.Find("img-objective");
                                            StartCoroutine(OnObjectiveCompleteParticle(imgCouch, 0.25f, true));
                                        }
                                        // Clearing the pizza scores 5000 for pizza id 1 and 7500
                                        // for any other id; smaller hits score 750 or 1000. The
                                        // tween waits 0.3 seconds and shrinks for 0.1 seconds,
                                        // then spawns plate breaks: one at the centre for id 1,
                                        // two 0.3 units above and below for id 2, and two left and
                                        // right for id 3.
                                        if (newHealth <= 0) {
                                            if (fruitPizzaId == "1") {
                                                AddScore(5000, true);
                                            }
                                            else {
                                                AddScore(7500, true);
                                            }
                                            pizzaHealthTxt.text = (int.Parse(pizzaHealthTxt.text) - 1) + "";
                                            pizzaHealthObj.gameObject.SetActive(false);
                                            if (!completedFruitPizza.Contains(pizza)) {
                                                completedFruitPizza.Add(pizza);
                                            }

                                            Vector3 fruitPos = fruitPizza.position;
                                            Vector3 pos = new Vector3(fruitPos.x, fruitPizza.position.y, -1.5f);
                                            fruitPizza.DOScale(new Vector3(0f, 0f, 0f), 0.1f).SetEase(Ease.InBack).SetDelay(0.3f).OnComplete(() => {
                                                StartCoroutine(PlayClip(GamePlaySounds.instance.Pizza_Dis_Break));
                                                if (fruitPizzaId == "1") {
                                                    Transform pizzaPlateBreak = ParticleSpawner.ParticlePool.Spawn("pizza_plate_break");
                                                    pizzaPlateBreak.position = pos;
                                                }
                                                else if (fruitPizzaId == "2") {
                                                    Transform pizzaPlateBreakDown = ParticleSpawner.ParticlePool.Spawn("pizza_plate_break");
                                                    pizzaPlateBreakDown.position = new Vector3(pos.x, pos.y - 0.3f, pos.z);
                                                    Transform pizzaPlateBreakUp = ParticleSpawner.ParticlePool.Spawn("pizza_plate_break");
                                                    pizzaPlateBreakUp.position = new Vector3(pos.x, pos.y + 0.3f, pos.z);
                                                }
                                                else if (fruitPizzaId == "3") {
                                                    Transform pizzaPlateBreakLeft = ParticleSpawner.ParticlePool.Spawn("pizza_plate_break");
                                                    pizzaPlateBreakLeft.position = new Vector3(pos.x - 0.3f, pos.y, pos.z);
                                                    Transform pizzaPlateBreakRight = ParticleSpawner.ParticlePool.Spawn("pizza_plate_break");
                                                    pizzaPlateBreakRight.position = new Vector3(pos.x + 0.3f, pos.y, pos.z);
                                                }
                                            });
                                        }
                                        else {
                                            if (fruitPizzaId == "1") {
                                                AddScore(750, true);
                                            }
                                            else {
                                                AddScore(1000, true);
                                            }
                                            pizzaHealthTxt.text = newHealth + "";
                                        }
                                        doNotHaveToppingInPrincess = true;
                                    }
                                }
                                else {
                                    if (pizzaBlock.Contains(Block)) {
                                        doNotHaveToppingInPrincess = true;
                                    }
                                }
                            }
                        }


                        // The inner sprite is hidden and the type set to 46 before searching
                        // princess groups, so both hold whether or not a group is found. A
                        // princess cell not at a stick hit this pass is removed from its group and
                        // loses its glass.
                        if (!doNotHaveToppingInPrincess) {
                            Block._BlockInnerSprite.gameObject.SetActive(false);
                            Block._BlockType = 46;
                            foreach (List<BlockManager> element in princessBlocksList) {
                                if (element.Contains(Block)) {
                                    if (!downgradedSticksList.Contains(Block)) {
                                        element.Remove(Block);
                                        Transform princess = Block._Block.transform.Find("princess");
                                        princess.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                                        Destroy(princess.Find("glass/glassObject").gameObject);
                                        doNotHaveToppingInPrincess = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Only a cell outside every group above reaches the stone layer. Mega
                        // blast takes the new type from the child's tag. Otherwise SetBlockType
                        // runs with the inner sprite already hidden above, so it settles on 46.
                        if (!doNotHaveToppingInPrincess) {
                            stoneCounter--;
                            updateStoneTxt();
                            AddOldScore(750);
                            megablastFruitObject = Block._Block.transform.Find("megaBlastObject");
                            if (megablastFruitObject != null) {
                                MegaBlastDestroyCall(Block, true);
                                Block._BlockType = int.Parse(megablastFruitObject.tag);
                                GameObject.Destroy(megablastFruitObject.gameObject);
                            }
                            else {
                                StartCoroutine(WallNutDestroyCall(Block, true));
                                SetBlockType(Block);
                                Block._BlockInnerSprite.gameObject.SetActive(false);
                            }
                        }
                        #endregion
                        break;

                    case 33:
                        #region Princess candy
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 17;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 34:
                        #region Princess candy
                        LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                        LayerTagSix = LayerTagSix + 1;
                        sixLayerHitAnim(Block, LayerTagSix);
                        Block._BlockType = 33;
                        Block._BlockOuterSprite.tag = "" + LayerTagSix;
                        #endregion
                        break;

                    case 35:
                        #region Princess candy
                        // princessBlocks and princessBlocksList are indexed in parallel: the first
                        // marks which groups a cell belongs to, the second holds the cells of each
                        // group still covered. tempPrincessBLock refers to the same list object as
                        // princessBlocks.
                        bool changeBlockType = false;
                        List<List<BlockManager>> tempPrincessBLock = princessBlocks;
                        foreach (List<BlockManager> element in tempPrincessBLock) {
                            int index = tempPrincessBLock.IndexOf(element);
                            // donePrincess keeps each group to one hit per pass. The foreach stops
                            // at the first group it hits, because of the break below.
                            if (!donePrincess.Contains(index)) {
                                if (element.Contains(Block)) {
                                    if (!downgradedSticksList.Contains(Block)) {
                                        donePrincess.Add(index);
                                        List<BlockManager> getElement = princessBlocksList[tempPrincessBLock.IndexOf(element)];

                                        BlockManager randomBlockToDestroy = null;
                                        // The cell to uncover is Block when it is still covered,
                                        // else the first neighbour still covered, else a random
                                        // covered cell of the group, and Block as a last resort
                                        // when the group is empty. Random.Range with int arguments
                                        // excludes its upper bound, so the index stays inside
                                        // getElement.
                                        if (getElement.Contains(Block)) {
                                            randomBlockToDestroy = Block;
                                        }
                                        else {
                                            foreach (var adjBlock in Block._AdjacentBlocks) {
                                                if (getElement.Contains(adjBlock)) {
                                                    randomBlockToDestroy = adjBlock;
                                                    break;
                                                }
                                            }
                                            if(randomBlockToDestroy == null) {
                                                int randomIndex = Random.Range(0, getElement.Count);
                                                if (getElement.Count > randomIndex) {
                                                    randomBlockToDestroy = getElement[randomIndex];
                                                }
                                            }
                                        }
                                        if (randomBlockToDestroy == null) {
                                            randomBlockToDestroy = Block;
                                        }

                                        // Removing the cell from princessBlocksList marks it
                                        // uncovered, so a later hit on the same group chooses
                                        // among fewer cells.
                                        getElement.Remove(randomBlockToDestroy);

                                        if (randomBlockToDestroy !=  null) {
                                            if (!fromSwap) {
                                                AddOldScore(750);
                                            }
                                            else {
                                                AddOldScore(500);
                                            }
                                            // The glass is faded to alpha 0 and its glassObject
                                            // child destroyed when present; the score is 750 off a
                                            // swap and 500 on one.
                                            Transform princess = randomBlockToDestroy._Block.transform.Find("princess").Find("glass");
                                            princess.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                                            if (princess.Find("glassObject") != null) {
                                                Destroy(princess.Find("glassObject").gameObject);
                                            }
                                            StartCoroutine(PlayClip(GamePlaySounds.instance.BirdPlasticBoxBreak));
                                        }

                                        // BirdHit is called with randomHit true, so it adds its
                                        // count and animation but not its own sound; the break
                                        // sound was played just above. The cell's type is not
                                        // rewritten here, so Block stays at 35.
                                        BirdHit(randomBlockToDestroy, true);
                                        randomBlockToDestroy._BlockOuterSprite.gameObject.SetActive(false);
                                        randomBlockToDestroy._BlockInnerSprite.gameObject.SetActive(false);

                                        changeBlockType = true;
                                        break;
                                    }
                                }
                            }
                            else {
                                if (element.Contains(Block)) {
                                    // A group already hit in this pass still absorbs the hit when
                                    // it contains Block, so the six-layer fallback below is not
                                    // used.
                                    changeBlockType = true;
                                }
                            }
                        }

                        // When no bird group took the hit, a tagged outer sprite takes a six-layer
                        // hit instead and the cell becomes 34. An Untagged or missing outer sprite
                        // leaves the cell unchanged.
                        if (!changeBlockType) {
                            if (Block._BlockOuterSprite != null && Block._BlockOuterSprite.tag != "Untagged") {
                                LayerTagSix = int.Parse(Block._BlockOuterSprite.tag);
                                LayerTagSix = LayerTagSix + 1;
                                sixLayerHitAnim(Block, LayerTagSix);
                                Block._BlockType = 34;
                                Block._BlockOuterSprite.tag = "" + LayerTagSix;
                            }
                        }

                        #endregion
                        break;

                    // Wire chain: 39, 40 and 41 become 42, 43 and 46. The cell's candy is returned
                    // to z 0, unit scale and opaque white. The wire sound plays only while
                    // WireCandyBreak is below 2, that is, on the first wire broken. The
                    // WireCandyParticle child shows its sprite and gets a DeleteObject component
                    // with a 0.7 delay.
                    case 39:
                        WireCandyBreak++;
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 42;
                        if (Block._Candy != null) {
                            GameObject candy = Block._Candy;
                            candy.transform.localPosition = new Vector3(candy.transform.localPosition.x, candy.transform.localPosition.y, 0);
                            candy.transform.localScale = new Vector3(1f, 1f, 1f);
                            candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        }

                        if (WireCandyBreak < 2) {
                            StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak));
                        }
                        Block._Block.Find("WireCandyParticle/plastic_bag_anim_f_sprite").gameObject.SetActive(true);
                        Block._Block.Find("WireCandyParticle").gameObject.AddComponent<DeleteObject>().Delay = 0.7f;
                        break;

                    case 40:
                        WireCandyBreak++;
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 43;
                        if (Block._Candy != null) {
                            GameObject candy = Block._Candy;
                            candy.transform.localPosition = new Vector3(candy.transform.localPosition.x, candy.transform.localPosition.y, 0);
                            candy.transform.localScale = new Vector3(1f, 1f, 1f);
                            candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        }

                        if (WireCandyBreak < 2) {
                            StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak));
                        }
                        Block._Block.Find("WireCandyParticle/plastic_bag_anim_f_sprite").gameObject.SetActive(true);
                        Block._Block.Find("WireCandyParticle").gameObject.AddComponent<DeleteObject>().Delay = 0.7f;
                        break;

                    case 41:
                        WireCandyBreak++;
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockType = 46;
                        if (Block._Candy != null) {
                            GameObject candy = Block._Candy;
                            candy.transform.localPosition = new Vector3(candy.transform.localPosition.x, candy.transform.localPosition.y, 0);
                            candy.transform.localScale = new Vector3(1f, 1f, 1f);
                            candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        }

                        if (WireCandyBreak < 2) {
                            StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak));
                        }
                        Block._Block.Find("WireCandyParticle/plastic_bag_anim_f_sprite").gameObject.SetActive(true);
                        Block._Block.Find("WireCandyParticle").gameObject.AddComponent<DeleteObject>().Delay = 0.7f;
                        break;

                    case 42:
                        #region Double layer jelly
                        // Jelly chain: 42 and 44 fall to 43, then 43 and 45 fall to 46. Each step
                        // lowers jellyCounter and onBoardJelly and refreshes the jelly text.
                        // Scores are 2000 for 42, 1000 for 43 and 45, and none for 44.
                        JellyLayerDestroy(Block, 2, fromSwap);
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 43;
                        jellyCounter--;
                        onBoardJelly--;
                        updateJellyTxt();
                        AddOldScore(2000);
                        #endregion
                        break;

                    case 43:
                        #region Single layer jelly
                        JellyLayerDestroy(Block, 1, fromSwap);
                        Block._BlockInnerSprite.gameObject.SetActive(false);
                        Block._BlockType = 46;
                        jellyCounter--;
                        onBoardJelly--;
                        updateJellyTxt();
                        AddOldScore(1000);
                        #endregion
                        break;

                    case 44:
                        #region Double layer jelly
                        JellyLayerDestroy(Block, 2, fromSwap);
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 43;
                        jellyCounter--;
                        onBoardJelly--;
                        updateJellyTxt();
                        #endregion
                        break;

                    case 45:
                        #region Single layer jelly
                        JellyLayerDestroy(Block, 1, fromSwap);
                        Block._BlockInnerSprite.gameObject.SetActive(false);
                        Block._BlockType = 46;
                        jellyCounter--;
                        onBoardJelly--;
                        updateJellyTxt();
                        AddOldScore(1000);
                        #endregion
                        break;

                    case 46:
                        // Single layer jelly - Destroyed
                        break;

                    // A cell left at 47 by the spread jam case clears to 46 on its next hit, with
                    // no effect or score.
                    case 47:
                        // Spread jam block
                        Block._BlockType = 46;
                        break;

                    case 52:
                        #region Thick jelly
                        // Three-layer chain: 54 goes to 53 and 53 to 52, with the cloudLayer
                        // sprite set to cloud2 and then cloud1, for 500 points each. The last hit
                        // at 52 destroys cloudLayer, frees the object held under the cell, scores
                        // 1500 and lets SetBlockType pick the jelly type left. Every step marks
                        // the move successful when order 53 exists.
                        Destroy(Block._BlockOuterSprite.transform.Find("cloudLayer").gameObject);
                        Block._BlockOuterSprite.gameObject.SetActive(false);
                        Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
                        Transform thickJellyLast = ParticleSpawner.ParticlePool.Spawn("3_layer_jelly_last");
                        thickJellyLast.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.5f);
                        AddScore(1500, true);
                        CollectObjectUnderThreeLayer(Block);
                        SetBlockType(Block);
                        OrderManager orderThick = OrderDetails.Find(o => o.OrderNo == 53);
                        if (orderThick != null) {
                            successfullMove = true;
                        }
                        #endregion
                        break;

                    case 53:
                        #region Double layer jelly - upper 3 layer
                        tk2dSprite thickBorder = Block._BlockOuterSprite.transform.Find("cloudLayer").GetComponent<tk2dSprite>();
                        thickBorder.SetSprite("cloud1");
                        StartCoroutine(PlayClip(GamePlaySounds.instance.three_layer_jelly_break));
                        Transform thickJelly = ParticleSpawner.ParticlePool.Spawn("3_layer_jelly");
                        thickJelly.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.5f);
                        Block._BlockType = 52;
                        AddScore(500, true);
                        orderThick = OrderDetails.Find(o => o.OrderNo == 53);
                        if (orderThick != null) {
                            successfullMove = true;
                        }
                        #endregion
                        break;

                    case 54:
                        #region Double layer jelly - bottom 3 layer
                        thickBorder = Block._BlockOuterSprite.transform.Find("cloudLayer").GetComponent<tk2dSprite>();
                        thickBorder.SetSprite("cloud2");
                        StartCoroutine(PlayClip(GamePlaySounds.instance.three_layer_jelly_break));
                        thickJelly = ParticleSpawner.ParticlePool.Spawn("3_layer_jelly");
                        thickJelly.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.5f);
                        Block._BlockType = 53;
                        AddScore(500, true);
                        orderThick = OrderDetails.Find(o => o.OrderNo == 53);
                        if (orderThick != null) {
                            successfullMove = true;
                        }
                        #endregion
                        break;

                    // Boss box: 56 becomes 55 with a partial break, and 55 becomes 46, joining
                    // preDowngradedBlocks. BossBoxDestroyCall hides the outer sprite only on that
                    // last step.
                    case 55:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockType = 46;
                        BossBoxDestroyCall(Block, true);
                        break;

                    case 56:
                        Block._BlockType = 55;
                        BossBoxDestroyCall(Block, false);
                        break;

                    case 57:
                        #region Royal jelly
                        // The outer tag holds the layers left. The particle is chosen before the
                        // tag is lowered: 4 or 5 pick the 4&5 particle, 2 or 3 the big one, and
                        // anything else the default. Example: tag 3 hit by a swap spawns the big
                        // particle, the tag becomes 2, the sprite changes to layer_2 and then
                        // punches in scale after 0.5 seconds.
                        int tagholder = int.Parse(Block._BlockOuterSprite.tag);
                        string rockCandyBreakParticle = "rock_candy_5_layer";
                        //4 5 Level layer jelly break
                        if (tagholder == 5 || tagholder == 4) {
                            rockCandyBreakParticle = "rock_candy_5_layer_4&5";
                        }
                        //2 3 layer jelly break
                        else if (tagholder == 3 || tagholder == 2) {
                            rockCandyBreakParticle = "rock_candy_5_layer_big";
                        }
                        tagholder--;

                        // Non-swap hits score 750 and swaps score 100.
                        if (!fromSwap) {
                            AddOldScore(750);
                        }
                        else {
                            AddOldScore(100);
                        }

                        // tagholder is the number of layers left after this hit. Only a swap with
                        // layers left keeps the cover, removing any layer_shine child and
                        // rebuilding the sprite name from the new tag. A non-swap hit clears the
                        // whole cover at once, however many layers remain.
                        if (tagholder > 0 && fromSwap == true) {
                            if(Block._BlockOuterSprite.transform.Find("layer_shine") != null) {
                                Destroy(Block._BlockOuterSprite.transform.Find("layer_shine").gameObject);
                            }
                            Block._BlockOuterSprite.tag = "" + tagholder;
                            Block._BlockType = 57;
                            Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("layer_" + Block._BlockOuterSprite.tag);

                            Block._BlockOuterSprite.transform.DOPunchScale(Vector3.one * 0.35f, 0.5f, 30, 5).SetDelay(0.5f);
                        }
                        else {
                            if (Block._BlockOuterSprite.transform.Find("layer_shine") != null) {
                                Destroy(Block._BlockOuterSprite.transform.Find("layer_shine").gameObject);
                            }
                            // Clearing hides, unrotates and untags the outer sprite, sets the type
                            // to 46, and shows the cell's candy again when it has one.
                            preDowngradedBlocks.Add(Block);
                            Block._BlockOuterSprite.gameObject.SetActive(false);
                            Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                            Block._BlockOuterSprite.tag = "Untagged";
                            Block._BlockType = 46;
                            if (Block._Candy != null) {
                                Block._Candy.gameObject.SetActive(true);
                            }
                        }

                        Transform rockCandybreak = ParticleSpawner.ParticlePool.Spawn(rockCandyBreakParticle);
                        rockCandybreak.transform.position = new Vector3(Block._Block.position.x, Block._Block.position.y, Block._Block.position.z - 2.9f);

                        #endregion
                        break;

                    case 58:
                        #region Mosquito net
                        // Mosquito net: the outer sprite is hidden and its rotation and flips are
                        // reset. Unless its object is named spider1, the new type is read from the
                        // outer tag, falling back to 46 when the tag is not an integer, and the
                        // bug net particle plays. A net named spider1 simply leaves 46.
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);

                        Block._BlockOuterSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
                        tk2dSprite mosquitoSprite = Block._BlockOuterSprite.GetComponent<tk2dSprite>();
                        mosquitoSprite.FlipX = false;
                        mosquitoSprite.FlipY = false;

                        if (mosquitoSprite.name != "spider1") {
                            int motquitoBlockType;
                            if (!int.TryParse(Block._BlockOuterSprite.tag, out motquitoBlockType)) { motquitoBlockType = 46; };
                            Block._BlockType = motquitoBlockType;
                            Block._BlockOuterSprite.tag = "Untagged";

                            Transform bugNetBreak = ParticleSpawner.ParticlePool.Spawn("bug_net_destroy");
                            bugNetBreak.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.5f);
                        }
                        else {
                            Block._BlockType = 46;
                        }
                        #endregion
                        break;

                    #region Candy cage
                    // Cage chain: 94 returns to 91, and 91 opens to 46; both count CageBreakSound
                    // and call cageBreakCall, which picks the particle. Types 93 and 92 clear
                    // their wire to 42 and 43, scoring 500 off a swap and 300 on one.
                    case 91:
                        CageBreakSound++;
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);

                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;

                        Block._BlockType = 46;
                        cageBreakCall(true, fromSwap, Block);
                        break;

                    case 93:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);

                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                        Block._BlockType = 42;

                        if (!fromSwap) {
                            AddOldScore(500);
                        } else {
                            AddOldScore(300);
                        }

                        GameObject topDisBreak = ParticleSpawner.ParticlePool.Spawn("wire_layer_2").gameObject;
                        topDisBreak.transform.position = new Vector3(Block._Block.position.x, Block._Block.position.y, Block._Block.position.z - 5);
                        break;

                    case 92:
                        preDowngradedBlocks.Add(Block);
                        Block._BlockOuterSprite.gameObject.SetActive(false);

                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
                        Block._BlockType = 43;

                        if (!fromSwap) {
                            AddOldScore(500);
                        } else {
                            AddOldScore(300);
                        }

                        topDisBreak = ParticleSpawner.ParticlePool.Spawn("wire_layer_2").gameObject;
                        topDisBreak.transform.position = new Vector3(Block._Block.position.x, Block._Block.position.y, Block._Block.position.z - 5);
                        break;

                    case 94:
                        CageBreakSound++;
                        preDowngradedBlocks.Add(Block);

                        Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
                        // Type 94 keeps its cover: the outer sprite is switched to wraper_2 and
                        // made active, and the cell drops to 91 so that the next hit opens it.
                        Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("wraper_2");

                        Block._BlockOuterSprite.gameObject.SetActive(true);

                        Block._BlockType = 91;

                        cageBreakCall(false, fromSwap, Block);

                        break;
                        #endregion
                }

                // After the switch, a cell in 39..51 or 91..94 whose candy has tag 13 is added
                // once to colorBlastContainer. The check uses the type just written, so a cell
                // that moved into these ranges on this hit counts.
                if ((Block._BlockType > 38 && Block._BlockType < 52) || Block._BlockType == Mathf.Clamp(Block._BlockType, 91, 94)) {
                    if (Block._Candy != null && Block._Candy.tag == "13" && !colorBlastContainer.Contains(Block._Candy)) {
                        colorBlastContainer.Add(Block._Candy);
                    }
                }
                //For candy colume check
                if (Block._BlockType > 41 && Block._BlockType < 52) {
                    // Cells now in 42..51 are recorded in affectedBlockTemp and their column in
                    // affectedColumns; both lists are kept free of duplicates.
                    if (!affectedBlockTemp.Contains(Block)) {
                        affectedBlockTemp.Add(Block);
                    }
                    if (!affectedColumns.Contains(Block._ColumnID)) {
                        affectedColumns.Add(Block._ColumnID);
                    }
                }
            }
        }
    }

    #region Layer break effects
    /// <summary>
    /// A particle of that name over the block, in front of its pieces.
    /// </summary>
    void SpawnLayerParticle(BlockManager Block, string particleName)
    {
        // Every layer effect spawns from ParticleSpawner's pool 1.5 units in front of the block on
        // z, so all callers share one placement.
        Transform particle = ParticleSpawner.ParticlePool.Spawn(particleName);
        particle.position = new Vector3(Block._Block.position.x, Block._Block.position.y, Block._Block.position.z - 1.5f);
    }

    /// <summary>
    /// The six-layer piece shows the layer it is down to (layerTag counts the hits taken); the hit
    /// is scored with the others of the move in afterMove.
    /// </summary>
    void sixLayerHitAnim(BlockManager Block, int layerTag)
    {
        // sixLayerDowngraded gets the block on every hit, including repeats of the same cell;
        // nothing here removes duplicates.
        sixLayerDowngraded.Add(Block);
        SpawnLayerParticle(Block, "six_layer_hit");
        // The sprite shown is SixLayer_(6 - layerTag): a tag of 4 shows SixLayer_2, while a tag of
        // 6 or more keeps the current sprite.
        if (Block._BlockOuterSprite != null && layerTag < 6)
        {
            Block._BlockOuterSprite.SetSprite("SixLayer_" + (6 - layerTag));
        }
        StartCoroutine(PlayClip(GamePlaySounds.instance.jawbreaker_power_breaker));
    }

    /// <summary>
    /// A stick takes one hit of a blast: it cracks, or breaks and is listed in
    /// listOfDownGradedSticks, whose sticks the caller then takes off their cells. A stick is hit
    /// once per pass, unless it is in multiplePassActiveSticks.
    /// </summary>
    void downgradStick(StickManager stk, List<StickManager> listOfDownGradedSticks, List<StickManager> multiplePassActiveSticks = null)
    {
        // A stick that a diagonal blast passes more than once takes a hit on each pass.
        if ((downgradedSticks.Contains(stk) && (multiplePassActiveSticks == null || !multiplePassActiveSticks.Contains(stk))) || !stk._Breakable || stk._BreakCount < 1)
        {
            return;
        }
        // Recording both end cells in downgradedSticksList is what lets the princess cases in
        // DowngradeBlockEnergy tell that a stick beside a cell was hit. The particle is picked
        // from the count after the decrement.
        downgradedSticks.Add(stk);
        downgradedSticksList.Add(stk._FirstBlock);
        downgradedSticksList.Add(stk._SecondBlock);
        stk._BreakCount--;
        Transform StickBreakParticle = ParticleSpawner.ParticlePool.Spawn(stk._BreakCount < 1 ? "5_layer_stick_sticks" : "5_layer_stick_sticks-2");
        StickBreakParticle.transform.position = new Vector3(stk._Stick.transform.position.x, stk._Stick.transform.position.y, stk._Stick.transform.position.z - 0.52f);
        StickBreakParticle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, stk._Direction == 0 ? 90 : 0));
        // Unlike the stick loop in DowngradeBlockEnergy, every break here sounds and no score is
        // added. Removing the stick from its cells is left to the caller through
        // listOfDownGradedSticks, where it is added only once.
        if (stk._BreakCount < 1)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak));
            Destroy(stk._Stick);
            if (!listOfDownGradedSticks.Contains(stk))
            {
                listOfDownGradedSticks.Add(stk);
            }
        }
        else if (stk._BreakCount == 1)
        {
            stk._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
        }
    }

    /// <summary>
    /// A walnut layer breaks (the last one: isLastLayer); one sound of each kind per move.
    /// </summary>
    IEnumerator WallNutDestroyCall(BlockManager Block, bool isLastLayer)
    {
        // The particle and sound start at once, while the sprite change waits 0.2 seconds, so the
        // shell swaps after the break effect has begun. As an IEnumerator, this runs only when
        // started with StartCoroutine.
        SpawnLayerParticle(Block, isLastLayer ? "wallnut_break_full" : "wallnut_break_half");
        if (isLastLayer && !wallnutBreakFullDone)
        {
            wallnutBreakFullDone = true;
            StartCoroutine(PlayClip(GamePlaySounds.instance.bigJawBreakerDestroy));
        }
        else if (!isLastLayer && !wallnutBreakHalfDone)
        {
            wallnutBreakHalfDone = true;
            StartCoroutine(PlayClip(GamePlaySounds.instance.bigJawBreakerLayerDown));
        }
        yield return new WaitForSeconds(0.2f);
        if (isLastLayer)
        {
            Block._BlockOuterSprite.gameObject.SetActive(false);
        }
        else
        {
            Block._BlockOuterSprite.SetSprite("WallNutHalf");
        }
    }

    /// <summary>
    /// A layer of the mega blast fruit breaks.
    /// </summary>
    void MegaBlastDestroyCall(BlockManager Block, bool isLastLayer)
    {
        // The sound plays on every call, with no guarding flag, and no sprite changes here; the
        // caller sets the cell type and destroys the child object.
        SpawnLayerParticle(Block, isLastLayer ? "mega_blast_break_full" : "mega_blast_break");
        StartCoroutine(PlayClip(isLastLayer ? GamePlaySounds.instance.bigJawBreakerDestroy : GamePlaySounds.instance.bigJawBreakerLayerDown));
    }

    /// <summary>
    /// A jelly layer under a piece breaks (layer 2 of a double jelly, or the single one); one sound
    /// of each per move, and the sound is softer when the hit did not come from a swap.
    /// </summary>
    void JellyLayerDestroy(BlockManager Block, int layer, bool fromSwap)
    {
        // Only layers 2 and 1 sound; any other layer value spawns the single jelly particle and
        // plays nothing. PlayClip gets 0 as its second argument for a swap and 0.1 otherwise.
        SpawnLayerParticle(Block, layer == 2 ? "jelly_break_double" : "jelly_break");
        if (layer == 2 && !jellyHighDone)
        {
            jellyHighDone = true;
            StartCoroutine(PlayClip(GamePlaySounds.instance.collectableJellyObject, fromSwap ? 0f : 0.1f));
        }
        else if (layer == 1 && !jellyLowDone)
        {
            jellyLowDone = true;
            StartCoroutine(PlayClip(GamePlaySounds.instance.collectableJellyObject, fromSwap ? 0f : 0.1f));
        }
    }

    /// <summary>
    /// A coconut (stone) layer breaks; at the last layer the shell goes.
    /// </summary>
    void CoconutDestroyCall(BlockManager Block, bool isLastLayer)
    {
        // Unlike the walnut coroutine, the shell is hidden or swapped to StoneBlockHalf
        // immediately, with no wait.
        SpawnLayerParticle(Block, isLastLayer ? "coconut_break_full" : "coconut_break_half");
        if (isLastLayer)
        {
            Block._BlockOuterSprite.gameObject.SetActive(false);
            if (!coconutFull)
            {
                coconutFull = true;
                StartCoroutine(PlayClip(GamePlaySounds.instance.jawbreaker_power_breaker));
            }
        }
        else
        {
            Block._BlockOuterSprite.SetSprite("StoneBlockHalf");
            if (!coconutHalf)
            {
                coconutHalf = true;
                StartCoroutine(PlayClip(GamePlaySounds.instance.smallHit1));
            }
        }
    }

    /// <summary>
    /// The type a cell takes when its last cover is gone, from the jelly left under it: double
    /// jelly 42, jelly 43, none 46.
    /// </summary>
    void SetBlockType(BlockManager Block)
    {
        // Only an active inner sprite with a current sprite counts, so a hidden inner sprite
        // yields 46 even if it still carries a jelly sprite name. A caller that hides the inner
        // sprite must do so after this call to keep the jelly.
        if (Block._BlockInnerSprite != null && Block._BlockInnerSprite.gameObject.activeSelf && Block._BlockInnerSprite.CurrentSprite != null)
        {
            string inner = Block._BlockInnerSprite.CurrentSprite.name;
            if (inner == "DoubleJelly")
            {
                Block._BlockType = 42;
                return;
            }
            if (inner == "Jelly")
            {
                Block._BlockType = 43;
                return;
            }
        }
        Block._BlockType = 46;
    }

    /// <summary>
    /// The spread jam on the cell is cleared.
    /// </summary>
    void spreadJamDestroy(BlockManager Block)
    {
        // spreadJamReduced counts every jam cleared. No sound is played here; the caller plays it.
        spreadJamReduced++;
        SpawnLayerParticle(Block, "spread_jam_break");
    }

    /// <summary>
    /// A cage layer breaks (the last: isOpen); one break sound per move.
    /// </summary>
    void cageBreakCall(bool isOpen, bool fromSwap, BlockManager Block)
    {
        // isOpen only picks the particle; hiding or swapping the cage sprite is left to the
        // caller.
        SpawnLayerParticle(Block, isOpen ? "cage_break_full" : "cage_break");
        if (!cageBreakDone)
        {
            cageBreakDone = true;
            StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak, fromSwap ? 0f : 0.1f));
        }
    }

    /// <summary>
    /// A layer of the boss box breaks (the last: isLastLayer).
    /// </summary>
    void BossBoxDestroyCall(BlockManager Block, bool isLastLayer)
    {
        // The box sound plays on every call, with no guarding flag.
        SpawnLayerParticle(Block, isLastLayer ? "boss_box_break_full" : "boss_box_break");
        if (isLastLayer)
        {
            Block._BlockOuterSprite.gameObject.SetActive(false);
        }
        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdPlasticBoxBreak));
    }

    /// <summary>
    /// A cell of a bird (princess) cover is hit; the bird flies off when its last cell is free
    /// (checkForPrincessObjectiveCompletion). randomHit marks a hit chosen by a boss attack.
    /// </summary>
    void BirdHit(BlockManager b, bool randomHit)
    {
        // BirdCount rises on every call, random or not. The animator is looked up among princess's
        // children, and the trigger is skipped when either is missing.
        BirdCount++;
        Transform princess = b._Block.Find("princess");
        if (princess != null)
        {
            Animator animator = princess.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("hit");
            }
        }
        // The sound is also skipped once birdFlyDone is set.
        if (!birdFlyDone && !randomHit)
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.BirdPlasticBoxBreak));
        }
    }

    /// <summary>
    /// A slice of the fruit pizza goes: the pizza shows the slices left (newHealth) and the plate
    /// breaks where the slice was.
    /// </summary>
    void FruitPizzaSliceBlast(Transform pizza, int newHealth, string fruitPizzaId)
    {
        StartCoroutine(PlayClip(GamePlaySounds.instance.Pizza_Dis_Break));
        // The plate particle name ends in the pizza id; for example, id 2 spawns
        // pizza_plate_break_2.
        Transform plate = ParticleSpawner.ParticlePool.Spawn("pizza_plate_break_" + fruitPizzaId);
        plate.position = new Vector3(pizza.position.x, pizza.position.y, pizza.position.z - 1.5f);
        // Children with an index below newHealth stay visible. Example: four slices with newHealth
        // 2 keep slices 0 and 1 and hide 2 and 3, and a newHealth of zero or less hides them all.
        for (int i = 0; i < pizza.childCount; i++)
        {
            pizza.GetChild(i).gameObject.SetActive(i < newHealth);
        }
    }

    /// <summary>
    /// The object held under a three-layer jelly is free once the last layer goes: it counts for
    /// its order (53) and leaves the cell.
    /// </summary>
    void CollectObjectUnderThreeLayer(BlockManager Block)
    {
        Transform underObject = Block._Block.Find("underThreeLayer");
        OrderManager order = OrderDetails.Find(o => o.OrderNo == 53);
        // Order 53 counts every call, even when no underThreeLayer child exists; the child is
        // destroyed only if found.
        if (order != null)
        {
            order.CompletedCount++;
            order.TotalCompletedCount = order.CompletedCount;
            updateTxt_New(order);
        }
        if (underObject != null)
        {
            Destroy(underObject.gameObject);
        }
    }
    #endregion
}
