using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
    #region Spawning scripts
    /// <summary>
    /// This will update flow for From Top candy
    /// </summary>
    private void FromTopCandySelection(GameObject Candy, int RowId, int ColumnId, int teleportListIndex = -1)
    {
        // b1 is the cell the candy has just been moved to; the power-effect branches below act on
        // this block, while the other generators reshape Candy itself.
        BlockManager b1 = _BlockList[RowId][ColumnId];
        List<int> colorBlastIndexIds = new List<int>();
        // Collects the positions in topNo of any values 12 to 18, the values the dispatch below
        // turns into GenerateColorBlastCandy colours 1 to 7; IndexOf gives the first position of
        // each value, e.g. topNo [5, 14, 2] gives [1].
        for (int i = 12; i <= 18; i++)
        {
            if (topNo.Contains(i))
            {
                colorBlastIndexIds.Add(topNo.IndexOf(i));
            }
        }
        // Each *Falling flag set in these blocks marks a kind that must be generated in any column
        // on this call, overriding the column filter further down through was_already_generated.
        bool isColorBlastFalling = false;
        // All of these blocks share one shape: when objectives[2] is set, the order list has an
        // entry with the given number, no piece of the kind is on the board (its list is empty)
        // and topNo offers the kind, one of its indexes goes to the front of fromTopIdToFall so it
        // is tried first.
        if (objectives[2])
        {
            // om is only tested for null; the order's own fields are not read here.
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 22);
            if (om != null && colorBlastContainer.Count <= 0 && colorBlastIndexIds.Count > 0)
            {
                isColorBlastFalling = true;
                bool alreadyAdded = false;
                // Only one index per kind is queued; if any colour of the kind is already waiting
                // in the queue, nothing more is added, so repeated calls don't pile up duplicates.
                foreach (int f in colorBlastIndexIds)
                {
                    if (fromTopIdToFall.Contains(f))
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    // The index queued is the first entry after ShuffleGenericList has run on the
                    // candidate list.
                    ShuffleGenericList(colorBlastIndexIds);
                    fromTopIdToFall.Insert(0, colorBlastIndexIds[0]);
                }
            }
        }
        List<int> colorChangerIndexIds = new List<int>();
        for (int i = 42; i <= 47; i++)
        {
            if (topNo.Contains(i))
            {
                colorChangerIndexIds.Add(topNo.IndexOf(i));
            }
        }
        bool isColorChangerFalling = false;
        if (objectives[2])
        {
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 18);
            if (om != null && colorChangerList.Count <= 0 && colorChangerIndexIds.Count > 0)
            {
                isColorChangerFalling = true;
                bool cce_alreadyAdded = false;
                foreach (int f in colorChangerIndexIds)
                {
                    if (fromTopIdToFall.Contains(f))
                    {
                        cce_alreadyAdded = true;
                    }
                }
                if (!cce_alreadyAdded)
                {
                    ShuffleGenericList(colorChangerIndexIds);
                    fromTopIdToFall.Insert(0, colorChangerIndexIds[0]);
                }
            }
        }
        List<int> candyBagIndexIds = new List<int>();
        for (int i = 36; i <= 41; i++)
        {
            if (topNo.Contains(i))
            {
                candyBagIndexIds.Add(topNo.IndexOf(i));
            }
        }
        bool isCandyBagFalling = false;
        if (objectives[2])
        {
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 15);
            // Candy bags carry an extra condition: nothing may be waiting in
            // candyBagToBringForceFully.
            if (om != null && candyBagList.Count <= 0 && candyBagIndexIds.Count > 0 && candyBagToBringForceFully.Count == 0)
            {
                isCandyBagFalling = true;
                bool alreadyAdded = false;
                foreach (int f in candyBagIndexIds)
                {
                    if (fromTopIdToFall.Contains(f))
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    ShuffleGenericList(candyBagIndexIds);
                    fromTopIdToFall.Insert(0, candyBagIndexIds[0]);
                }
            }
        }
        // Single-value kinds use IndexOf directly; when the value is absent from topNo this is -1,
        // and the fromTopId >= 0 check further down makes such a queue entry generate nothing.
        int powerBlastIndexIds = topNo.IndexOf(3);
        bool isPowerBlastFalling = false;
        if (objectives[2])
        {
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 14);
            if (om != null && powerBlastObj.Count <= 0)
            {
                isPowerBlastFalling = true;
                if (!fromTopIdToFall.Contains(powerBlastIndexIds))
                {
                    fromTopIdToFall.Insert(0, powerBlastIndexIds);
                }
            }
        }
        // Value 48 is the open-close piece that the dispatch builds through GenerateOpenClose with
        // eMove false.
        int OpenCloseIndexId = topNo.IndexOf(48);
        bool isOpenCloseFalling = false;
        if (objectives[2])
        {
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 19);
            if (om != null && OpenCloseObjList.Count <= 0)
            {
                isOpenCloseFalling = true;
                if (!fromTopIdToFall.Contains(OpenCloseIndexId))
                {
                    fromTopIdToFall.Insert(0, OpenCloseIndexId);
                }
            }
        }
        // Values 50 and 51 are the two variants that GenerateOpenClose builds with eMove true; 51
        // takes the second look.
        List<int> EMoveOpenCloseIndexIds = new List<int>();
        for (int i = 50; i <= 51; i++)
        {
            if (topNo.Contains(i))
            {
                EMoveOpenCloseIndexIds.Add(topNo.IndexOf(i));
            }
        }
        bool isEMoveOpenCloseFalling = false;
        if (objectives[2])
        {
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 20);
            if (om != null && EMoveOpenCloseObjList.Count <= 0 && EMoveOpenCloseIndexIds.Count > 0)
            {
                isEMoveOpenCloseFalling = true;
                bool alreadyAdded = false;
                foreach (int f in EMoveOpenCloseIndexIds)
                {
                    if (fromTopIdToFall.Contains(f))
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    ShuffleGenericList(EMoveOpenCloseIndexIds);
                    fromTopIdToFall.Insert(0, EMoveOpenCloseIndexIds[0]);
                }
            }
        }
        // Value 49 is the piece the dispatch builds through GenerateWormEgg.
        int WormEggIndexId = topNo.IndexOf(49);
        bool isWormEggFalling = false;
        if (objectives[2])
        {
            OrderManager om = OrderDetails.Find(o => o.OrderNo == 31);
            if (om != null && wormEggObjList.Count <= 0)
            {
                isWormEggFalling = true;
                if (!fromTopIdToFall.Contains(WormEggIndexId))
                {
                    fromTopIdToFall.Insert(0, WormEggIndexId);
                }
            }
        }
        // The ingredient (33) and empty ingredient (4) blocks need more than five objectives and
        // check no order: they queue whenever objectives[5] is set and neither ingList nor
        // ingEmptyList holds a piece.
        int ingIndex = topNo.IndexOf(33);
        bool inIsIngFalling = false;
        if (objectives.Length > 5)
        {
            if (objectives[5] && ingList.Count <= 0 && ingEmptyList.Count <= 0)
            {
                // The forced flag is set only when this column is not in columnWithUpdate;
                // otherwise the index is still queued but must pass the ingEntryColumns check like
                // any other entry.
                if (!columnWithUpdate.Contains(ColumnId))
                {
                    inIsIngFalling = true;
                }
                if (!fromTopIdToFall.Contains(ingIndex))
                {
                    fromTopIdToFall.Insert(0, ingIndex);
                }
            }
        }
        int ingEmptyIndex = topNo.IndexOf(4);
        bool inIseEmptyIngFalling = false;
        if (objectives.Length > 5)
        {
            if (objectives[5] && ingList.Count <= 0 && ingEmptyList.Count <= 0)
            {
                if (!columnWithUpdate.Contains(ColumnId))
                {
                    inIseEmptyIngFalling = true;
                }
                if (!fromTopIdToFall.Contains(ingEmptyIndex))
                {
                    fromTopIdToFall.Insert(0, ingEmptyIndex);
                }
            }
        }
        // The follow-up queue comes first: generateBunchCandyNo holds the rest of a batch started
        // by a counted piece, and generateBunchCandyColumnId gives each entry's column, where -1
        // means any column. Only the head is consumed, one per call, and while it matches this
        // column the fromTopIdToFall branch is not reached.
        if (generateBunchCandyNo.Count > 0 && (generateBunchCandyColumnId.Contains(ColumnId) || generateBunchCandyColumnId.Contains(-1)))
        {
            // Queued codes differ from topNo values for some kinds: 8 means a small box of kind 0,
            // 26 to 31 boxes of kind 1 to 6 (e.g. 28 gives kind 3), 54 the big box, 1 to 7 a plain
            // candy of that colour and 10 a power blast piece. 8 is tested before the "< 8"
            // branch, so it never becomes a colour.
            if (generateBunchCandyNo[0] == 8)
            {
                GenerateObjectBreak(Candy, 0, false);
            }
            else if (generateBunchCandyNo[0] >= 26 && generateBunchCandyNo[0] <= 31)
            {
                GenerateObjectBreak(Candy, (generateBunchCandyNo[0] - 25), false);
            }
            else if (generateBunchCandyNo[0] == 54)
            {
                GenerateObjectBreak(Candy, 0, true);
            }
            else if (generateBunchCandyNo[0] < 8)
            {
                GenerateBunchOfCandys(Candy, generateBunchCandyNo[0]);
            }
            else if (generateBunchCandyNo[0] == 10)
            {
                GeneratePowerBlastObj(Candy, false, null);
            }
            else if (generateBunchCandyNo[0] >= 42 && generateBunchCandyNo[0] <= 47)
            {
                GenerateColorChanger(Candy, generateBunchCandyNo[0] - 41);
            }
            else if (generateBunchCandyNo[0] == 48)
            {
                GenerateOpenClose(Candy, false, false);
            }
            else if (generateBunchCandyNo[0] == 49)
            {
                GenerateWormEgg(Candy, true);
            }
            else if (generateBunchCandyNo[0] == 50)
            {
                GenerateOpenClose(Candy, true, false);
            }
            else if (generateBunchCandyNo[0] == 51)
            {
                GenerateOpenClose(Candy, true, true);
            }
            // Both queues drop their head together so that a code and its column stay paired.
            generateBunchCandyNo.RemoveAt(0);
            generateBunchCandyColumnId.RemoveAt(0);
        }
        else if (fromTopIdToFall.Count > 0)
        {
            // In an ingredient entry column a waiting ingredient index is moved to the front so it
            // beats other queued kinds here; this is skipped when the forced flag already
            // guarantees it.
            if (fromTopIdToFall.Contains(ingIndex) && ingEntryColumns.Contains(ColumnId) && !inIsIngFalling)
            {
                fromTopIdToFall.Remove(ingIndex);
                fromTopIdToFall.Insert(0, ingIndex);
            }
            if (fromTopIdToFall.Contains(ingEmptyIndex) && ingEntryColumns.Contains(ColumnId) && !inIseEmptyIngFalling)
            {
                fromTopIdToFall.Remove(ingEmptyIndex);
                fromTopIdToFall.Insert(0, ingEmptyIndex);
            }
            // Walks the queue in order and stops after the first piece is generated, so each call
            // turns Candy into at most one piece.
            for (int i = 0; i < fromTopIdToFall.Count; i++)
            {
                int fromTopId = fromTopIdToFall[i];
                // startBlock defaults to this cell; for candy bags it is replaced below by the
                // topmost usable cell of the column, and a bag is placed only when that cell is
                // this one.
                BlockManager startBlock = _BlockList[RowId][ColumnId];
                // The range checks keep -1 or out-of-range indexes from reading topNo.
                if (topNo.Count > 0 && fromTopId != -1 && fromTopId < topNo.Count && fromTopId >= 0 && topNo[fromTopId] >= 36 && topNo[fromTopId] <= 41)
                {
                    if (teleportListIndex != -1)
                    {
                        List<BlockManager> teleportList = teleportColumns[teleportListIndex];
                        // Scanning from the end towards index 0 and overwriting each time leaves
                        // startBlock at the lowest-index teleport cell whose _BlockType is at
                        // least 2; cells below 2 are skipped.
                        for (int j = teleportList.Count - 1; j >= 0; j--)
                        {
                            BlockManager bm = teleportList[j];
                            if (bm._BlockType < 2)
                            {
                                continue;
                            }
                            startBlock = bm;
                        }
                    }
                    else
                    {
                        // Likewise in a plain column: going from RowId up to row 0, the last
                        // assignment is the smallest row index whose _BlockType is at least 2.
                        for (int j = RowId; j >= 0; j--)
                        {
                            if (_BlockList[j][ColumnId]._BlockType < 2)
                            {
                                continue;
                            }
                            startBlock = _BlockList[j][ColumnId];
                        }
                    }
                }
                // topColumnId[fromTopId] lists the columns this kind may enter as slash-separated
                // numbers, e.g. "2/5" gives [2, 5]; with no entry the list is [-1], which the
                // column test below treats as any column.
                List<int> topCountIds = new List<int>();
                if (fromTopId != -1 && topColumnId.Count > fromTopId)
                {
                    topCountIds = topColumnId[fromTopId].Split('/').Select(int.Parse).ToArray().ToList();
                }
                else
                {
                    topCountIds.Add(-1);
                }
                bool isFromTopGenerated = false;
                // A kind is tried only while topCounts has count left for it and its topNo value
                // is not yet in doneFromTopForMove; that list holds values, not indexes, so all
                // indexes of one value are blocked together.
                if (fromTopId >= 0)
                {
                    if (topCounts[fromTopId] > 0 && !doneFromTopForMove.Contains(topNo[fromTopId]))
                    {
                        // Ingredients need a column in ingEntryColumns and candy bags one in
                        // CandybagEntryColumns; any other kind needs a column from topCountIds or
                        // the any-column marker.
                        bool isRequiredColumn = false;
                        if (topNo[fromTopId] == 33 || topNo[fromTopId] == 4)
                        {
                            if (ingEntryColumns.Contains(ColumnId))
                            {
                                isRequiredColumn = true;
                            }
                        }
                        else if (topNo[fromTopId] >= 36 && topNo[fromTopId] <= 41)
                        {
                            if (CandybagEntryColumns.Contains(ColumnId))
                            {
                                isRequiredColumn = true;
                            }
                        }
                        else
                        {
                            if (topCountIds.Contains(ColumnId) || topCountIds[0] == -1)
                            {
                                isRequiredColumn = true;
                            }
                        }
                        // was_already_generated carries the forced flags from the top of the
                        // method into this decision, so a kind an order or objective needs is
                        // generated even outside its columns.
                        bool was_already_generated = false;
                        if (topNo[fromTopId] == 33)
                        {
                            if (inIsIngFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] == 4)
                        {
                            if (inIseEmptyIngFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] >= 12 && topNo[fromTopId] <= 18)
                        {
                            if (isColorBlastFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] >= 36 && topNo[fromTopId] <= 41)
                        {
                            if (isCandyBagFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] == 3)
                        {
                            // A forced power blast piece ignores its columns only when none of
                            // them is in columnWithUpdate.
                            if (isPowerBlastFalling)
                            {
                                bool powerBlastColumnAlreadyUpdated = false;
                                foreach (int c in topCountIds)
                                {
                                    if (columnWithUpdate.Contains(c))
                                    {
                                        powerBlastColumnAlreadyUpdated = true;
                                        break;
                                    }
                                }
                                if (!powerBlastColumnAlreadyUpdated)
                                {
                                    was_already_generated = true;
                                }
                            }
                        }
                        else if (topNo[fromTopId] >= 42 && topNo[fromTopId] <= 47)
                        {
                            if (isColorChangerFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] == 48)
                        {
                            if (isOpenCloseFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] >= 50 && topNo[fromTopId] <= 51)
                        {
                            if (isEMoveOpenCloseFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        else if (topNo[fromTopId] == 49)
                        {
                            if (isWormEggFalling)
                            {
                                was_already_generated = true;
                            }
                        }
                        // The assignment stores the decision in isFromTopGenerated, which the
                        // candy-bag branch may reset to false when the bag can't be placed here.
                        if ((isFromTopGenerated = (isRequiredColumn || was_already_generated)))
                        {
                            // Codes 0, 5, 6, 7, 8 and 62 to 68 don't reshape Candy here; they
                            // start AddPowerEffectToCandy on b1 with different arguments.
                            if (topNo[fromTopId] == 0)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, true, false, 0, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 1)
                            {
                                // Counted kinds read topCounter, which is parallel to topCounterId
                                // by index, for the batch size. "3/2" is split, 3 is used now and
                                // the string shortened to "2" for the next batch; a one- or
                                // two-character value such as "4" is used whole and left as it is.
                                // This call makes the first piece and queues counter[0] - 1 more,
                                // so 3 queues two.
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    // Clearing first means a new batch replaces whatever was still
                                    // waiting in the follow-up queue.
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(8);
                                        // Each queued piece appends all of topCountIds' columns;
                                        // with one column, or the [-1] marker, entry n of both
                                        // queues belongs together.
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                // The piece for this call is made even when no counter entry is
                                // found and nothing is queued.
                                GenerateObjectBreak(Candy, 0, false);
                            }
                            else if (topNo[fromTopId] >= 26 && topNo[fromTopId] <= 31)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        // Boxes of kind 1 to 6 queue their own topNo value, which
                                        // the follow-up dispatch maps back with the same minus 25.
                                        generateBunchCandyNo.Add(topNo[fromTopId]);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateObjectBreak(Candy, topNo[fromTopId] - 25, false);
                            }
                            else if (topNo[fromTopId] == 54)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(54);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateObjectBreak(Candy, 0, true);
                            }
                            else if (topNo[fromTopId] == 2)
                            {
                                GenerateCounter(Candy, true, "-1");
                            }
                            else if (topNo[fromTopId] == 3)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        // A power blast batch queues code 10, not 3, because the
                                        // follow-up dispatch reads 10 as GeneratePowerBlastObj.
                                        generateBunchCandyNo.Add(10);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GeneratePowerBlastObj(Candy, false, null);
                            }
                            else if (topNo[fromTopId] == 5)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 2, false, false, true, false, 0, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 6)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 1, false, false, true, false, 0, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 7)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 3, false, false, true, false, 0, "L", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 8)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 3, false, false, true, false, 0, "T", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 10)
                            {
                                // A topNo of 10 here makes a moves-add candy, while a queued 10
                                // makes a power blast piece; the two lists use separate codes.
                                GenerateMovesAddCandy(Candy, string.Empty);
                            }
                            else if (topNo[fromTopId] == 12)
                            {
                                // topNo 12 to 18 map to honey jar colours 1 to 7 and 19 to 25 to
                                // gift colours 1 to 7, each passing "-1" so its default count
                                // applies.
                                GenerateColorBlastCandy(Candy, 1, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 13)
                            {
                                GenerateColorBlastCandy(Candy, 2, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 14)
                            {
                                GenerateColorBlastCandy(Candy, 3, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 15)
                            {
                                GenerateColorBlastCandy(Candy, 4, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 16)
                            {
                                GenerateColorBlastCandy(Candy, 5, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 17)
                            {
                                GenerateColorBlastCandy(Candy, 6, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 18)
                            {
                                GenerateColorBlastCandy(Candy, 7, true, "-1", true);
                            }
                            else if (topNo[fromTopId] == 19)
                            {
                                GenerateGiftCandy(Candy, 1, true, "-1");
                            }
                            else if (topNo[fromTopId] == 20)
                            {
                                GenerateGiftCandy(Candy, 2, true, "-1");
                            }
                            else if (topNo[fromTopId] == 21)
                            {
                                GenerateGiftCandy(Candy, 3, true, "-1");
                            }
                            else if (topNo[fromTopId] == 22)
                            {
                                GenerateGiftCandy(Candy, 4, true, "-1");
                            }
                            else if (topNo[fromTopId] == 23)
                            {
                                GenerateGiftCandy(Candy, 5, true, "-1");
                            }
                            else if (topNo[fromTopId] == 24)
                            {
                                GenerateGiftCandy(Candy, 6, true, "-1");
                            }
                            else if (topNo[fromTopId] == 25)
                            {
                                GenerateGiftCandy(Candy, 7, true, "-1");
                            }
                            else if (topNo[fromTopId] == 32)
                            {
                                GeneratePowerGenerator(Candy, true);
                            }
                            else if (topNo[fromTopId] == 33)
                            {
                                GenerateIng(Candy, 0, false);
                            }
                            else if (topNo[fromTopId] == 4)
                            {
                                GenerateIngEmpty(Candy);
                            }
                            else if (topNo[fromTopId] >= 36 && topNo[fromTopId] <= 41)
                            {
                                // A candy bag is placed only in a candy-bag entry column and only
                                // on the topmost usable cell found above; otherwise
                                // isFromTopGenerated is reset, so the entry stays queued and the
                                // loop goes on to the next one.
                                if (CandybagEntryColumns.Contains(ColumnId) && startBlock == b1)
                                {
                                    if (topCounterId.Contains(topNo[fromTopId]))
                                    {
                                        int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                        // Here the counter is a health value, not a batch size:
                                        // the whole string is parsed, used once and both parallel
                                        // entries removed together, since Remove drops the first
                                        // match, the same one IndexOf found. Without a positive
                                        // counter the bag gets health 3.
                                        if (topCounter.Count > 0 && int.Parse(topCounter[counterIndex]) > 0)
                                        {
                                            GenerateCandyBag(Candy, topNo[fromTopId] - 35, true, int.Parse(topCounter[counterIndex]));
                                            topCounter.RemoveAt(counterIndex);
                                            topCounterId.Remove(topNo[fromTopId]);
                                        }
                                        else
                                        {
                                            GenerateCandyBag(Candy, topNo[fromTopId] - 35, true, 3);
                                        }
                                    }
                                    else
                                    {
                                        GenerateCandyBag(Candy, topNo[fromTopId] - 35, true, 3);
                                    }
                                    // The flash appears half a second later, at wherever the candy
                                    // is by then.
                                    StartCoroutine(candyBagGenerateFlashParticle(Candy));
                                }
                                else
                                {
                                    isFromTopGenerated = false;
                                }
                            }
                            else if (topNo[fromTopId] == 62)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 1, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 63)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 2, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 64)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 3, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 65)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 4, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 66)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 5, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 67)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 6, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] == 68)
                            {
                                StartCoroutine(AddPowerEffectToCandy(b1, 4, false, false, false, false, 7, "R", false, false, false, false));
                            }
                            else if (topNo[fromTopId] >= 55 && topNo[fromTopId] <= 61)
                            {
                                // Plain candy batches 55 to 61 queue colour codes 1 to 7 (topNo
                                // minus 54, e.g. 57 gives 3), which the follow-up dispatch reads
                                // through its "< 8" branch. Unlike the other counted kinds, this
                                // branch uses counterIndex without checking it, so it expects an
                                // entry in topCounterId.
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                List<int> counter = new List<int>();
                                if (topCounter[counterIndex].ToString().Length > 2)
                                {
                                    counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                    topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                }
                                else
                                {
                                    counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                }
                                generateBunchCandyNo.Clear();
                                generateBunchCandyColumnId.Clear();
                                for (int c = 1; c < counter[0]; c++)
                                {
                                    generateBunchCandyNo.Add(topNo[fromTopId] - 54);
                                    generateBunchCandyColumnId.AddRange(topCountIds);
                                }
                                GenerateBunchOfCandys(Candy, topNo[fromTopId] - 54);
                            }
                            else if (topNo[fromTopId] >= 42 && topNo[fromTopId] <= 47)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(topNo[fromTopId]);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateColorChanger(Candy, topNo[fromTopId] - 41);
                            }
                            else if (topNo[fromTopId] == 48)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(48);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateOpenClose(Candy, false, false);
                            }
                            else if (topNo[fromTopId] == 49)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(49);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateWormEgg(Candy, true);
                            }
                            else if (topNo[fromTopId] == 50)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(50);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateOpenClose(Candy, true, false);
                            }
                            else if (topNo[fromTopId] == 51)
                            {
                                int counterIndex = topCounterId.IndexOf(topNo[fromTopId]);
                                if (counterIndex != -1 && topCounter[counterIndex] != null && topCounter[counterIndex].Length > 0)
                                {
                                    List<int> counter = new List<int>();
                                    if (topCounter[counterIndex].ToString().Length > 2)
                                    {
                                        counter = topCounter[counterIndex].Split('/').Select(int.Parse).ToArray().ToList();
                                        topCounter[counterIndex] = topCounter[counterIndex].Remove(0, counter[0].ToString().Length + 1);
                                    }
                                    else
                                    {
                                        counter.Add(int.Parse(topCounter[counterIndex].ToString()));
                                    }
                                    generateBunchCandyNo.Clear();
                                    generateBunchCandyColumnId.Clear();
                                    for (int c = 1; c < counter[0]; c++)
                                    {
                                        generateBunchCandyNo.Add(51);
                                        generateBunchCandyColumnId.AddRange(topCountIds);
                                    }
                                }
                                GenerateOpenClose(Candy, true, true);
                            }
                        }
                        // After a piece is made, its value is blocked in doneFromTopForMove, its
                        // remaining count drops by one and its index leaves the queue; the loop
                        // breaks right after, so removing at i skips no entry.
                        if (isFromTopGenerated)
                        {
                            doneFromTopForMove.Add(topNo[fromTopId]);
                            topCounts[fromTopId] -= 1;
                            fromTopIdToFall.RemoveAt(i);
                        }
                    }
                    else if (topCounts[fromTopId] == 0)
                    {
                        // A kind whose count is used up is dropped from the queue without
                        // generating anything.
                        fromTopIdToFall.RemoveAt(i);
                    }
                }
                if (isFromTopGenerated)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s, then spawns the pooled "candy_bag_flash" effect at the candy's position at that
    /// moment, one unit lower on z than the candy.
    /// </summary>
    private IEnumerator candyBagGenerateFlashParticle(GameObject Candy)
    {
        yield return new WaitForSeconds(0.5f);
        Transform Flash = ParticleSpawner.ParticlePool.Spawn("candy_bag_flash");
        Flash.transform.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1);
    }

    /// <summary>
    /// Places Candy on cell [RowId][ColumnId]; cameFromOut marks a candy that enters from outside
    /// the board, the only case that runs FromTopCandySelection. The teleport path is taken only
    /// when both teleportListIndex and OriginalTopBlock are given.
    /// </summary>
    private void AddCandyToPosition(GameObject Candy, int RowId, int ColumnId, bool cameFromOut, float time, int teleportListIndex = -1, BlockManager OriginalTopBlock = null)
    {
        BlockManager b1 = _BlockList[RowId][ColumnId];
        if (teleportListIndex != -1 && OriginalTopBlock != null)
        {
            List<BlockManager> TeleportObjs = teleportColumns[teleportListIndex];
            // TeleportObjs is the chain of cells for this teleport column; end is b1's place in
            // it, and -1 when b1 is absent, which leaves no passed entries.
            int start = 0, end = TeleportObjs.IndexOf(b1);
            List<BlockManager> onlyEntryPoints = new List<BlockManager>();
            // Entries at odd positions of teleportObjectsList count as entry points, so a list of
            // four cells yields the ones at 1 and 3.
            for (int i = 0; i < teleportObjectsList[teleportListIndex].Count; i++)
            {
                if (i % 2 != 0)
                {
                    onlyEntryPoints.Add(teleportObjectsList[teleportListIndex][i]);
                }
            }
            List<BlockManager> affectedObjs = new List<BlockManager>();
            // Entry points from index 1 up to and including b1's index are the ones the candy
            // passed; index 0 is left out. With chain [A, B, C, D] and b1 = C, B and C are
            // checked.
            for (int rrm = start; rrm <= end; rrm++)
            {
                if (onlyEntryPoints.Contains(TeleportObjs[rrm]) && rrm != start)
                {
                    affectedObjs.Add(TeleportObjs[rrm]);
                }
            }
            // The candy is placed before selection so b1 already holds it when
            // FromTopCandySelection runs; teleportListIndex is passed on so that a candy bag's
            // topmost cell is looked up in the teleport chain.
            AddCandyToPositionThroughTeleport(Candy, b1,  teleportListIndex, affectedObjs, time);
            if (cameFromOut)
            {
                FromTopCandySelection(Candy, RowId, ColumnId, teleportListIndex);
            }
        }
        else
        {
            // Moves the candy first, then claims the cell only if it is empty, so an existing
            // _Candy reference is not replaced.
            MoveObjectToPosition(Candy, b1, true, true);

            if (b1._Candy == null)
            {
                b1._Candy = Candy;
            }
            // affectedBlock keeps each cell once.
            if (!affectedBlock.Contains(_BlockList[RowId][ColumnId]))
            {
                affectedBlock.Add(_BlockList[RowId][ColumnId]);
            }
            if (cameFromOut)
            {
                FromTopCandySelection(Candy, RowId, ColumnId);
            }
        }
    }

    #region Special pieces made from a candy
    /// <summary>
    /// Makes Candy a special piece: it takes the tag, keeps its colour ("Candy_N") with the kind in
    /// its name after a comma, and gets the piece's look from Resources/GamePlay/prefabName as a
    /// child. counts name the count texts the board reads directly under the candy; counter, when
    /// not "-1" or empty, goes on them and on the look's texts.
    /// </summary>
    GameObject MakeSpecialPiece(GameObject Candy, string tag, string kind, string prefabName, string counter = "-1", params string[] counts)
    {
        // The count texts are added before the look so that the counter loop below writes to them
        // too.
        foreach (string count in counts)
        {
            new GameObject(count).AddComponent<TextMesh>().transform.SetParent(Candy.transform, false);
        }
        // Only the first seven characters, the colour part, are kept, so a reshaped candy ends
        // with a single kind suffix: "Candy_3,Box2" remade as a gift becomes "Candy_3,gift". A
        // name shorter than seven characters is kept whole.
        string candyName = Candy.name.Length >= 7 ? Candy.name.Substring(0, 7) : Candy.name;
        Candy.name = candyName + "," + kind;
        Candy.tag = tag;
        // The candy's own badge child, if it has one, is hidden so that only the look shows.
        Transform badge = Candy.transform.Find("CandyBadge");
        if (badge != null)
        {
            badge.gameObject.SetActive(false);
        }
        // The look is loaded by name from Resources under GamePlay, then set at the candy's origin
        // with unit local scale.
        GameObject look = (GameObject)Instantiate(Resources.Load("GamePlay/" + prefabName));
        look.name = prefabName;
        look.transform.SetParent(Candy.transform);
        look.transform.localPosition = Vector3.zero;
        look.transform.localScale = Vector3.one;
        // GetComponentsInChildren with true also reaches inactive children and the candy itself,
        // so every TextMesh on the piece shows the counter, the new count texts and those in the
        // look alike.
        if (!string.IsNullOrEmpty(counter) && counter != "-1")
        {
            foreach (TextMesh text in Candy.GetComponentsInChildren<TextMesh>(true))
            {
                text.text = counter;
            }
        }
        // The look is returned so callers can rename, retag or extend it.
        return look;
    }

    /// <summary>
    /// A candy of colour candyNo (one of a bunch that falls together).
    /// </summary>
    void GenerateBunchOfCandys(GameObject Candy, int candyNo)
    {
        // Only recolours: no tag, look or list entry.
        changeCandyColor(Candy, candyNo);
    }

    /// <summary>
    /// The box (big the large one), broken by a match beside it; a box of kind 1 to 6 only by a
    /// match of that colour (its "type" 11 to 16).
    /// </summary>
    void GenerateObjectBreak(GameObject Candy, int kind, bool big)
    {
        // The piece gets tag "8"; kind goes into the name ("Box3") and, as 10 + kind, into the
        // "type" text, so kind 3 writes "13" and kind 0 writes "0". The big box ignores kind and
        // is named "BigBox".
        MakeSpecialPiece(Candy, "8", big ? "BigBox" : "Box" + kind, big ? "objectBreakBig" : "objectBreak", "-1", "type");
        Candy.transform.Find("type").GetComponent<TextMesh>().text = (kind > 0 ? 10 + kind : 0).ToString();
    }

    /// <summary>
    /// The bomb with a countdown: each move takes one off, and at zero the level is lost.
    /// </summary>
    void GenerateCounter(GameObject Candy, bool fromTop, string counter)
    {
        // An empty or "-1" counter falls back to BombCounterStart, which MakeSpecialPiece writes
        // on every text.
        GameObject look = MakeSpecialPiece(Candy, "5", "Counter", "bombCounter", string.IsNullOrEmpty(counter) || counter == "-1" ? BombCounterStart.ToString() : counter);
        // The look becomes the candy's first child.
        look.transform.SetSiblingIndex(0);
        TextMesh text = look.GetComponent<TextMesh>();
        // Only a look with a TextMesh on its root is registered in allBombCounter; an empty text
        // there is filled with BombCounterStart.
        if (text != null)
        {
            if (text.text == string.Empty)
            {
                text.text = BombCounterStart.ToString();
            }
            allBombCounter.Add(look);
        }
    }

    /// <summary>
    /// The jawbreaker that takes a power's hit.
    /// </summary>
    void GeneratePowerBlastObj(GameObject Candy, bool big, List<GameObject> group)
    {
        MakeSpecialPiece(Candy, "10", "PowerBlast", big ? "powerBlastBig" : "powerBlast");
        // powerBlastObj is the list FromTopCandySelection checks for emptiness before forcing
        // another piece; group, when given, also receives the candy.
        powerBlastObj.Add(Candy);
        if (group != null)
        {
            group.Add(Candy);
        }
    }

    /// <summary>
    /// The candy that adds moves (the count shown on it) when matched.
    /// </summary>
    void GenerateMovesAddCandy(GameObject Candy, string moves)
    {
        // An empty moves string takes MoveAddValue; the sprite name is built from the first seven
        // characters of the name, e.g. "Candy_2" gives "Candy_2_Fish_Moves", and a candy without a
        // tk2dSprite keeps its look.
        MakeSpecialPiece(Candy, "7", "Moves", "movesAdd", string.IsNullOrEmpty(moves) ? MoveAddValue.ToString() : moves);
        tk2dSprite sprite = Candy.GetComponent<tk2dSprite>();
        if (sprite != null)
        {
            sprite.SetSprite(Candy.name.Substring(0, 7) + "_Fish_Moves");
        }
    }

    /// <summary>
    /// The honey jar of colour candyNo: candies of its colour fill it (its "hide" count), then it
    /// blasts.
    /// </summary>
    void GenerateColorBlastCandy(GameObject Candy, int candyNo, bool fromTop, string counter, bool animate)
    {
        // The colour is set before the piece is built; a "-1" counter becomes ColorBlastCount on
        // "main", "hide" and the look's texts, and colorBlastContainer is the list
        // FromTopCandySelection checks.
        changeCandyColor(Candy, candyNo);
        MakeSpecialPiece(Candy, "13", "colorBlast", "colorBlast_" + candyNo, counter == "-1" ? ColorBlastCount.ToString() : counter, "main", "hide");
        colorBlastContainer.Add(Candy);
        if (animate)
        {
            // When animated, the candy pops in from scale zero to one over 0.3 s with DOTween's
            // OutBack ease, which overshoots a little before settling.
            Candy.transform.localScale = Vector3.zero;
            Candy.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// The gift of colour candyNo: the matches it is part of open it (its "main" count), and it
    /// gives a power.
    /// </summary>
    void GenerateGiftCandy(GameObject Candy, int candyNo, bool fromTop, string counter)
    {
        // A "-1" counter becomes GiftBlastCount on "main" and the look's texts; giftContainer
        // records the piece.
        changeCandyColor(Candy, candyNo);
        MakeSpecialPiece(Candy, "12", "gift", "giftBox_" + candyNo, counter == "-1" ? GiftBlastCount.ToString() : counter, "main");
        // The empty child is named after the colour, e.g. "Candy_4_Selected".
        new GameObject("Candy_" + candyNo + "_Selected").transform.SetParent(Candy.transform, false);
        giftContainer.Add(Candy);
    }

    /// <summary>
    /// The jar that turns into a power when hit.
    /// </summary>
    void GeneratePowerGenerator(GameObject Candy, bool fromTop)
    {
        MakeSpecialPiece(Candy, "49", "PowerGenerator", "powerGenerator");
    }

    /// <summary>
    /// An ingredient (ingNo is its kind), collected when it reaches an exit cell.
    /// </summary>
    void GenerateIng(GameObject Candy, int ingNo, bool filled)
    {
        // The look is renamed "ingredient" whatever the prefab, and its tag holds ingNo as text.
        GameObject look = MakeSpecialPiece(Candy, "33", "ingredient", "ingredient");
        look.name = "ingredient";
        look.tag = ingNo.ToString();
        ingList.Add(Candy);
        // Moves the candy from ingEmptyList to ingList when it was an empty glass; Remove does
        // nothing otherwise.
        ingEmptyList.Remove(Candy);
    }

    /// <summary>
    /// An empty glass that the juice machine fills into an ingredient.
    /// </summary>
    void GenerateIngEmpty(GameObject Candy)
    {
        // The look shares the child name "ingredient" with filled ingredients and carries tag "0".
        GameObject look = MakeSpecialPiece(Candy, "35", "ingredientEmpty", "ingredientEmpty");
        look.name = "ingredient";
        look.tag = "0";
        ingEmptyList.Add(Candy);
    }

    /// <summary>
    /// A candy bag of colour candyNo with health layers; it leaves the board at the bottom row.
    /// </summary>
    void GenerateCandyBag(GameObject Candy, int candyNo, bool fromTop, int health)
    {
        // candyBagList, filled here, is one of the lists FromTopCandySelection checks before
        // forcing a bag.
        changeCandyColor(Candy, candyNo);
        // The hits it has left, on its own "health" text, where a hit and the bottom row read them.
        GameObject look = MakeSpecialPiece(Candy, "50", "candyBag", "CandyBag", health.ToString(), "health");
        look.name = "CandyBag";
        candyBagList.Add(Candy);
    }

    /// <summary>
    /// The colour changer of colour candyNo: a candy that takes another colour every move.
    /// </summary>
    void GenerateColorChanger(GameObject Candy, int candyNo)
    {
        // No look or rename here: only the colour, tag "51" and colorChangerList, which
        // FromTopCandySelection checks.
        changeCandyColor(Candy, candyNo);
        Candy.tag = "51";
        colorChangerList.Add(Candy);
    }

    /// <summary>
    /// The oven that opens and closes every move (eMove: the kind that moves; variant: its second
    /// look).
    /// </summary>
    void GenerateOpenClose(GameObject Candy, bool eMove, bool variant)
    {
        // variant picks the prefab and eMove picks the list; FromTopCandySelection checks each
        // list on its own, under orders 19 and 20.
        MakeSpecialPiece(Candy, "55", "openClose", variant ? "openClose_2" : "openClose");
        if (eMove)
        {
            EMoveOpenCloseObjList.Add(Candy);
        }
        else
        {
            OpenCloseObjList.Add(Candy);
        }
    }

    /// <summary>
    /// The worm egg, which hatches a worm when broken.
    /// </summary>
    void GenerateWormEgg(GameObject Candy, bool fromTop)
    {
        // wormEggObjList is the list FromTopCandySelection checks before forcing another egg.
        MakeSpecialPiece(Candy, "63", "wormEgg", "wormEgg");
        wormEggObjList.Add(Candy);
    }

    /// <summary>
    /// The special piece a level file puts on cell b at the start (its candy id, as the level
    /// editor names it), made from the candy already there: 9 box, 16 extra time, 17 lock, 18
    /// extra moves, 20 bomb countdown, 21-27 honey jar, 28-34 colour generator, 35-41 candy bag,
    /// 42-48 colour changer, 55-61 gift, 63 worm egg, 91 worm. Other ids stay plain candies.
    /// </summary>
    public void PlaceLevelPiece(BlockManager b, int candyId)
    {
        // Works on the candy already at b, with offsets per range: 23 gives honey jar colour 3, 37
        // candy bag colour 3 with health 3, 44 colour changer 3 and 57 gift colour 3. Any id not
        // listed leaves the candy as it is.
        GameObject Candy = b._Candy;
        if (candyId == 9)
        {
            GenerateObjectBreak(Candy, 0, false);
        }
        else if (candyId == 16)
        {
            // Extra time uses tag "6" and swaps the sprite to the colour's "_Fish_Time" one when a
            // tk2dSprite is present.
            MakeSpecialPiece(Candy, "6", "Time", "timeAdd");
            tk2dSprite sprite = Candy.GetComponent<tk2dSprite>();
            if (sprite != null)
            {
                sprite.SetSprite(Candy.name.Substring(0, 7) + "_Fish_Time");
            }
        }
        else if (candyId == 17)
        {
            // The lock shows ColorBlastCount as its counter and is recorded in LockContainer.
            MakeSpecialPiece(Candy, "14", "lock", "lock", ColorBlastCount.ToString());
            LockContainer.Add(Candy);
        }
        else if (candyId == 18)
        {
            GenerateMovesAddCandy(Candy, string.Empty);
        }
        else if (candyId == 20)
        {
            // The countdown starts at BombCounterStart, since "-1" asks for the default.
            GenerateCounter(Candy, false, "-1");
        }
        else if (candyId >= 21 && candyId <= 27)
        {
            GenerateColorBlastCandy(Candy, candyId - 20, false, "-1", false);
        }
        else if (candyId >= 28 && candyId <= 34)
        {
            // The colour generator is recoloured and reshaped but not added to any list.
            changeCandyColor(Candy, candyId - 27);
            MakeSpecialPiece(Candy, "44", "colorGenerator", "colorGenerator");
        }
        else if (candyId >= 35 && candyId <= 41)
        {
            GenerateCandyBag(Candy, candyId - 34, false, 3);
        }
        else if (candyId >= 42 && candyId <= 48)
        {
            GenerateColorChanger(Candy, candyId - 41);
        }
        else if (candyId >= 55 && candyId <= 61)
        {
            GenerateGiftCandy(Candy, candyId - 54, false, "-1");
        }
        else if (candyId == 63)
        {
            GenerateWormEgg(Candy, false);
        }
        else if (candyId == 91)
        {
            // A moving worm with two lives (its "type" 2), hurt by the matches beside it.
            MakeSpecialPiece(Candy, "43", "worm", "worm", "2", "health", "type").AddComponent<wormAnim>();
            // wormOnBoard records that a worm is on the board.
            wormOnBoard = true;
        }
    }

    /// <summary>
    /// A candy that comes in through a teleporter: it shows at each teleporter it passes and lands
    /// on b1.
    /// </summary>
    void AddCandyToPositionThroughTeleport(GameObject Candy, BlockManager b1, int teleportListIndex, List<BlockManager> passedEntries, float time)
    {
        // Each passed entry cell flashes through its "teleportFlash" child; a cell without one is
        // skipped.
        foreach (BlockManager entry in passedEntries)
        {
            Transform flash = entry._Block.Find("teleportFlash");
            if (flash != null)
            {
                StartCoroutine(teleportFlash(flash));
            }
        }
        // After the flashes start, the candy is placed as on the direct path: moved, the cell
        // claimed only if empty, and the cell added once to affectedBlock.
        MoveObjectToPosition(Candy, b1, true, true);
        if (b1._Candy == null)
        {
            b1._Candy = Candy;
        }
        if (!affectedBlock.Contains(b1))
        {
            affectedBlock.Add(b1);
        }
    }
    #endregion
    #endregion
}
