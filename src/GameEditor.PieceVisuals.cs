/*
 * Draws editor previews of multi-cell board pieces onto a grid of block objects named
 * "Block_{row}_{col}". For each piece kind, a Custom* method takes an anchor cell from the
 * parallel X/Y string lists and a shape id, and adds every covered cell that fits on the board to
 * per-slot row and column lists through checkAndAdd. The matching set*Visually coroutine waits one
 * frame and builds those lists. Princesses and bears then copy sprites onto the covered blocks;
 * the other kinds instantiate one prefab, parented to the first cell, and track it. Each
 * resetVisual* undoes this and replaces the cell lists with new empty ones, so the next set call
 * starts with slot indices aligned from 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using TMPro;

public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Looks up the path relative to Application.persistentDataPath and returns whether a file
    /// exists there.
    /// </summary>
    bool fileExists(string path)
    {
        return File.Exists(Application.persistentDataPath + "/" + path) ? true : false;
    }

    /// <summary>
    /// Appends (row, col) to slot i's lists only if it is below the board size parsed from NoOfRows
    /// and NoOfColumns. With NoOfRows "9", row 9 is dropped silently. There is no lower-bound
    /// check. Both limits are re-parsed on every call.
    /// </summary>
    void checkAndAdd(int row, int col, int i,List<List<int>> blockRowList, List<List<int>> blockColList)
    {
        if (row < int.Parse(NoOfRows) && col < int.Parse(NoOfColumns))
        {
            blockRowList[i].Add(row);
            blockColList[i].Add(col);
        }
    }

    #region Princess_Methods
    /// <summary>
    /// Maps shape ids in groups of three to a rectangle measured as rows by columns: 1-3 is 2x2,
    /// 4-6 is 2x3, 7-9 is 3x2, 10-12 is 2x4 and 13-15 is 4x2. Any other id adds no cells. Cells are
    /// added row by row from the anchor, so a 2x3 shape at (4,1) yields
    /// (4,1),(4,2),(4,3),(5,1),(5,2),(5,3). setBirdVisually relies on this order to pick each
    /// cell's sprite.
    /// </summary>
    void CustomPrincess(int shapeId, int i, List<List<int>> princessBlockRowList, List<List<int>> princessBlockColList)
    {
        int x = int.Parse(princessX[i]);
        int y = int.Parse(princessY[i]);
        if (shapeId == 1 || shapeId == 2 || shapeId == 3)
        {
            for (int c = 0; c < 2; c++)
            {
                for (int d = 0; d < 2; d++)

                {
                    checkAndAdd(x + c, y + d, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 4 || shapeId == 5 || shapeId == 6)
        {
            for (int c = 0; c < 2; c++)
            {
                for (int d = 0; d < 3; d++)
                {
                    checkAndAdd(x + c, y + d, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 7 || shapeId == 8 || shapeId == 9)
        {
            for (int c = 0; c < 3; c++)
            {
                for (int d = 0; d < 2; d++)
                {
                    checkAndAdd(x + c, y + d, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 10 || shapeId == 11 || shapeId == 12)
        {
            for (int c = 0; c < 2; c++)
            {
                for (int d = 0; d < 4; d++)
                {
                    checkAndAdd(x + c, y + d, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 13 || shapeId == 14 || shapeId == 15)
        {
            for (int c = 0; c < 4; c++)
            {
                for (int d = 0; d < 2; d++)
                {
                    checkAndAdd(x + c, y + d, i, princessBlockRowList, princessBlockColList);
                }
            }
        }


    }

    /// <summary>
    /// BlockToCheck picks which rows are drawn. 0 means every board, rows 0 to MultiBoardValue*9-1.
    /// Board n covers rows 9n-9 to 9n-1, so BlockToCheck 2 draws rows 9 to 17. Cells outside that
    /// range stay recorded, so resetVisualBird can clear them later.
    /// </summary>
    IEnumerator setBirdVisually(int BlockToCheck)
    {
        yield return 0;
        for (int i = 0; i < princessX.Count; i++)
        {
            // Creates one empty cell list per princess slot, so index i lines up with princessX,
            // princessY and princessRow.
            princessBlockRowList.Add(new List<int>());
            princessBlockColList.Add(new List<int>());
        }
        for (int i = 0; i < princessX.Count; i++)
        {
            // princessRow[i] is the value passed as the shape id.
            CustomPrincess(int.Parse(princessRow[i]), i, princessBlockRowList, princessBlockColList);
        }


        for (int i = 0; i < flipShape.Count; i++)
        {
            List<int> flippedShapes = new List<int>();
            // For mirrored pieces, the table maps cell number j+1 to the sprite name to show, and
            // index 0 is unused. Each table reverses the order within a row of the row-major cell
            // list. With width 2 ({0,2,1,4,3}), cell 1 shows sprite "2" and cell 2 shows "1". With
            // width 3 ({0,3,2,1,6,5,4}), cells 1 and 3 swap and cell 2 stays.
            if (flipShape[i] == true)
            {
                if (int.Parse(princessRow[i]) == 1)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3 };
                }
                else if (int.Parse(princessRow[i]) == 2)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3 };
                }
                else if (int.Parse(princessRow[i]) == 3)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3 };
                }
                else if (int.Parse(princessRow[i]) == 4)
                {
                    flippedShapes = new List<int>() { 0, 3, 2, 1, 6, 5, 4 };
                }
                else if (int.Parse(princessRow[i]) == 5)
                {
                    flippedShapes = new List<int>() { 0, 3, 2, 1, 6, 5, 4 };
                }
                else if (int.Parse(princessRow[i]) == 6)
                {
                    flippedShapes = new List<int>() { 0, 3, 2, 1, 6, 5, 4 };
                }
                else if (int.Parse(princessRow[i]) == 7)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3, 6, 5 };
                }
                else if (int.Parse(princessRow[i]) == 8)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3, 6, 5 };
                }
                else if (int.Parse(princessRow[i]) == 9)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3, 6, 5 };
                }
                else if (int.Parse(princessRow[i]) == 10)
                {
                    flippedShapes = new List<int>() { 0, 4, 3, 2, 1, 8, 7, 6, 5 };
                }
                else if (int.Parse(princessRow[i]) == 11)
                {
                    flippedShapes = new List<int>() { 0, 4, 3, 2, 1, 8, 7, 6, 5 };
                }
                else if (int.Parse(princessRow[i]) == 12)
                {
                    flippedShapes = new List<int>() { 0, 4, 3, 2, 1, 8, 7, 6, 5 };
                }
                else if (int.Parse(princessRow[i]) == 13)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3, 6, 5, 8, 7 };
                }
                else if (int.Parse(princessRow[i]) == 14)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3, 6, 5, 8, 7 };
                }
                else if (int.Parse(princessRow[i]) == 15)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3, 6, 5, 8, 7 };
                }
            }
            // The sprite chosen depends only on the cell's position j in the list, which is why
            // CustomPrincess's row-major order matters.
            for (int j = 0; j < princessBlockRowList[i].Count; j++)
            {
                int BlockRowMin = 0;
                int BlockRowMax = 0;

                if (BlockToCheck == 0)
                {
                    BlockRowMin = 0;
                    BlockRowMax = (MultiBoardValue * 9) - 1;
                }
                else
                {
                    BlockRowMin = BlockToCheck * 9 - 9;
                    BlockRowMax = BlockRowMin + 8;

                }
                if(princessBlockRowList[i][j] >= BlockRowMin && princessBlockRowList[i][j] <= BlockRowMax)
                {
                    // Loads the container asset and spawns a temporary princess for this shape. It
                    // only serves to resolve the collection and sprite id for cell j+1, and is
                    // destroyed at the end of the iteration.
                    PrincessPrefabContainer princessContainer = (PrincessPrefabContainer)Resources.Load("Scriptables/PrincessPrefabContainer");

                    GameObject prin = princessContainer.SpawnPrefab("princess" + princessRow[i]);
                    
                    if (flipShape[i] == true)
                    {
                        prin.GetComponent<tk2dSprite>().SetSprite(flippedShapes[j + 1].ToString());
                        prin.GetComponent<tk2dSprite>().FlipX = true;
                    }
                    else
                    {
                        prin.GetComponent<tk2dSprite>().SetSprite((j + 1).ToString());
                        prin.GetComponent<tk2dSprite>().FlipX = false;
                    }


                    GameObject blockObj;
                    // Once gridGenerated is set, blocks are looked up under InnerGridContainer
                    // instead of BlockContainer.
                    if (gridGenerated == true)
                    {
                        blockObj = InnerGridContainer.transform.Find("Block_" + princessBlockRowList[i][j] + "_" + princessBlockColList[i][j]).gameObject;
                    }
                    else
                    {
                        blockObj = BlockContainer.transform.Find("Block_" + princessBlockRowList[i][j] + "_" + princessBlockColList[i][j]).gameObject;
                    }

                    if (blockObj != null)
                    {
                        // Resets the tint to opaque white so the copied sprite shows in its own
                        // colours.
                        blockObj.transform.
                        GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                        tk2dSprite FirstPrincessSprite = prin.GetComponent<tk2dSprite>();

                        // The collection is assigned before spriteId because a tk2d sprite id
                        // indexes into its collection.
                        blockObj.transform.
                        GetComponent<tk2dSprite>().Collection =
                                FirstPrincessSprite.Collection;

                        blockObj.transform.
                        GetComponent<tk2dSprite>().spriteId =
                                FirstPrincessSprite.spriteId;

                        // The block's FlipX is set explicitly either way, so a block reused after
                        // a mirrored piece does not stay mirrored.
                        if (flipShape[i] == true)
                        {
                            blockObj.transform.GetComponent<tk2dSprite>().FlipX = true;
                        }
                        else
                        {
                            blockObj.transform.GetComponent<tk2dSprite>().FlipX = false;
                        }
                        
                    }
                    Destroy(prin);
                }
                
            }
        }
    }
    
    /// <summary>
    /// Restores the recorded cells on the selected board (same row ranges as setBirdVisually) to
    /// the "window" sprite from baseCollection with a white tint. When gridGenerated is set, both
    /// the inner-grid block and the BlockContainer block are reset. The lists are then replaced as
    /// a whole, including cells on other boards.
    /// </summary>
    void resetVisualBird(int BoardToCheck)
    {
        for (int i = 0; i < flipShape.Count; i++)
        {
            // The lists are empty if setBirdVisually never ran or a reset already happened. In
            // that case nothing is drawn back. Otherwise they are indexed by the flipShape slot
            // count.
            if (princessBlockRowList.Count > 0)
            {
                if (princessBlockRowList[i] != null)
                {
                    for (int j = 0; j < princessBlockRowList[i].Count; j++)
                    {
                        int BlockRowMin = 0;
                        int BlockRowMax = 0;

                        if (BoardToCheck == 0)
                        {
                            BlockRowMin = 0;
                            BlockRowMax = (MultiBoardValue * 9) - 1;
                        }
                        else
                        {
                            BlockRowMin = BoardToCheck * 9 - 9;
                            BlockRowMax = BlockRowMin + 8;

                        }

                        if (princessBlockRowList[i][j] >= BlockRowMin && princessBlockRowList[i][j] <= BlockRowMax)
                        {
                            if (gridGenerated == true)
                            {
                                GameObject blockObj = InnerGridContainer.transform.Find("Block_" + princessBlockRowList[i][j] + "_" + princessBlockColList[i][j]).gameObject;
                                blockObj.transform.
                                GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                                blockObj.transform.
                                GetComponent<tk2dSprite>().Collection =
                                        baseCollection;

                                blockObj.transform.
                                GetComponent<tk2dSprite>().SetSprite("window");
                            }

                            GameObject blockObjects = BlockContainer.transform.Find("Block_" + princessBlockRowList[i][j] + "_" + princessBlockColList[i][j]).gameObject;
                            blockObjects.transform.
                            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                            blockObjects.transform.
                            GetComponent<tk2dSprite>().Collection =
                                    baseCollection;

                            blockObjects.transform.
                            GetComponent<tk2dSprite>().SetSprite("window");
                        }

                    }
                }

            }
        }

        // Fresh lists let the next setBirdVisually add slots starting at index 0 again.
        princessBlockRowList = new List<List<int>>();
        princessBlockColList = new List<List<int>>();
    }
    #endregion

    #region Bear_Methods

    /// <summary>
    /// Bear shapes are straight lines from the anchor: shape 1 covers 3 rows, shape 2 covers 2
    /// rows, shape 3 covers 3 columns and shape 4 covers 2 columns. For example, shape 3 at (2,5)
    /// gives (2,5),(2,6),(2,7). Any other id adds nothing.
    /// </summary>
    void CustomBears(int shapeId, int i, List<List<int>> bearsBlockRowList, List<List<int>> bearsBlockColList)
    {
        int x = int.Parse(bearsX[i]);
        int y = int.Parse(bearsY[i]);
        if (shapeId == 1)
        {
            for (int c = 0; c < 3; c++)
            {
                checkAndAdd(x + c, y, i, bearsBlockRowList, bearsBlockColList);
            }
        }
        else if (shapeId == 2)
        {
            for (int c = 0; c < 2; c++)
            {
                checkAndAdd(x + c, y, i, bearsBlockRowList, bearsBlockColList);
            }
        }
        else if (shapeId == 3)
        {
            for (int c = 0; c < 3; c++)
            {
                checkAndAdd(x, y + c, i, bearsBlockRowList, bearsBlockColList);
            }
        }
        else if (shapeId == 4)
        {
            for (int c = 0; c < 2; c++)
            {
                checkAndAdd(x, y + c, i, bearsBlockRowList, bearsBlockColList);
            }
        }
    }

    /// <summary>
    /// Unlike the princess version, every bear cell is drawn without a board filter and always
    /// under BlockContainer.
    /// </summary>
    IEnumerator setBearVisually()
    {
        yield return 0;
        for (int i = 0; i < bearsX.Count; i++)
        {
            bearsBlockRowList.Add(new List<int>());
            bearsBlockColList.Add(new List<int>());
        }
        for (int i = 0; i < bearsX.Count; i++)
        {
            CustomBears(int.Parse(bearsRow[i]), i, bearsBlockRowList, bearsBlockColList);
        }


        for (int i = 0; i < flipShapeBears.Count; i++)
        {
            List<int> flippedShapes = new List<int>();
            // For mirrored bears of shape 1 or 2, the table maps cell number j+1 to a sprite name.
            // Other shapes leave it empty.
            if (flipShapeBears[i] == true)
            {
                if (int.Parse(bearsRow[i]) == 1)
                {
                    flippedShapes = new List<int>() { 0, 2, 1, 4, 3 };
                }
                else if (int.Parse(bearsRow[i]) == 2)
                {
                    flippedShapes = new List<int>() { 0, 1, 4, 3, 2, 5 };
                }
            }
            for (int j = 0; j < bearsBlockRowList[i].Count; j++)
            {
                // Instantiates a temporary bear prefab for this shape only to read its sprite
                // collection and id. It is destroyed at the end of the loop body.
                GameObject bear = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/bear" + bearsRow[i]));

                if (flipShapeBears[i] == true)
                {
                    bear.GetComponent<tk2dSprite>().SetSprite(flippedShapes[j + 1].ToString());
                    bear.GetComponent<tk2dSprite>().FlipX = true;
                }
                else
                {
                    // The unflipped path sets the sprite but leaves FlipX on both the temporary
                    // object and the block unchanged.
                    bear.GetComponent<tk2dSprite>().SetSprite((j + 1).ToString());
                }

                GameObject blockObj = BlockContainer.transform.Find("Block_" + bearsBlockRowList[i][j] + "_" + bearsBlockColList[i][j]).gameObject;
                blockObj.transform.
                GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                tk2dSprite FirstPrincessSprite = bear.GetComponent<tk2dSprite>();

                blockObj.transform.
                GetComponent<tk2dSprite>().Collection =
                        FirstPrincessSprite.Collection;

                blockObj.transform.
                GetComponent<tk2dSprite>().spriteId =
                        FirstPrincessSprite.spriteId;

                if (flipShapeBears[i] == true)
                {
                    blockObj.transform.GetComponent<tk2dSprite>().FlipX = true;
                }
                Destroy(bear);
            }

        }
    }

    /// <summary>
    /// Restores every recorded bear cell under BlockContainer to the "window" sprite from
    /// baseCollection with a white tint. Then it replaces the cell lists.
    /// </summary>
    void resetVisualBear()
    {
        for (int i = 0; i < flipShapeBears.Count; i++)
        {
            if (bearsBlockRowList.Count > 0)
            {
                if (bearsBlockRowList[i] != null)
                {
                    for (int j = 0; j < bearsBlockRowList[i].Count; j++)
                    {
                        GameObject blockObj = BlockContainer.transform.Find("Block_" + bearsBlockRowList[i][j] + "_" + bearsBlockColList[i][j]).gameObject;
                        blockObj.transform.
                            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                        blockObj.transform.
                                GetComponent<tk2dSprite>().Collection =
                                        baseCollection;

                        blockObj.transform.
                        GetComponent<tk2dSprite>().SetSprite("window");
                    }
                }

            }
        }

        bearsBlockRowList = new List<List<int>>();
        bearsBlockColList = new List<List<int>>();
    }

    #endregion

    #region Ringg_Methods
    /// <summary>
    /// Collects a fixed 2x2 block of cells from the anchor. The cells are written straight into the
    /// ringggBlockRowList and ringggBlockColList fields rather than the parameters;
    /// setRingggVisually passes those same fields.
    /// </summary>
    void CustomRing(int i, List<List<int>> ringBlockRowList, List<List<int>> ringBlockColList)
    {

        int x = int.Parse(ringggX[i]);
        int y = int.Parse(ringggY[i]);

        for (int c = 0; c < 2; c++)
        {
            for (int d = 0; d < 2; d++)
            {
                checkAndAdd(x + c, y + d, i, ringggBlockRowList, ringggBlockColList);
            }
        }
    }

    IEnumerator setRingggVisually()
    {
        yield return 0;
        for (int i = 0; i < ringggX.Count; i++)
        {
            // Every slot gets a cell list, so slot i's cells stay at index i; an unused slot ("-1"
            // or empty) keeps an empty list and is skipped below.
            ringggBlockRowList.Add(new List<int>());
            ringggBlockColList.Add(new List<int>());
        }
        for (int i = 0; i < ringggX.Count; i++)
        {
            // Skips slots whose coordinates are "-1" or empty before CustomRing calls int.Parse on
            // them.
            if (ringggX[i] != "-1" && ringggX[i] != string.Empty && ringggY[i] != "-1" && ringggY[i] != string.Empty)
            {
                CustomRing(i, ringggBlockRowList, ringggBlockColList);
            }
        }
        for (int i = 0; i < ringggBlockRowList.Count; i++)
        {
            // A slot with no cells was unused, or its whole footprint was outside the board. No
            // object is made for it.
            if (ringggBlockRowList[i].Count == 0) continue;
            GameObject ringObj = null;

            // A health value above 4 selects the Green_Big_WormNew prefab, and 4 or below selects
            // Green_Big_Worm.
            if (int.Parse(ringggHealth[i]) > 4)
            {
                ringObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Green_Big_WormNew"));
            }
            else
            {
                ringObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Green_Big_Worm"));
            }
            ringObj.name = "ring";


            // The parent is the slot's first recorded cell, which is the anchor whenever the
            // anchor itself is on the board.
            Transform b1 = BlockContainer.transform.Find("Block_" + ringggBlockRowList[i][0] + "_" + ringggBlockColList[i][0]);

            Transform ParentObj = b1;
            // Passing false keeps the prefab's local values, so the scale and offset set next are
            // relative to the block.
            ringObj.transform.SetParent(ParentObj, false);
            ringObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);

            // Offsets right and down from the anchor block. The fruit-pizza shapes use twice this
            // value (0.65) along an axis that covers three cells instead of two.
            ringObj.transform.localPosition = new Vector3(0.325f, -0.325f, -0.1f);


            // Tracked so that resetVisualRinggg can destroy it.
            ringObjects.Add(ringObj);
        }

    }

    /// <summary>
    /// Destroys every tracked ring object and replaces the cell lists. ringObjects itself is not
    /// emptied here, so destroyed entries remain and compare equal to null on later passes.
    /// </summary>
    void resetVisualRinggg()
    {
        foreach (GameObject rings in ringObjects)
        {
            if (rings != null)
            {
                Destroy(rings);
            }
        }
        ringggBlockRowList = new List<List<int>>();
        ringggBlockColList = new List<List<int>>();
    }
    #endregion

    #region FruitPizza_Methods
    /// <summary>
    /// The fruit-pizza id sets the footprint: 1 is 2x2, 2 is 3 rows by 2 columns and 3 is 2 rows by
    /// 3 columns. Any other id keeps the default 2x2.
    /// </summary>
    void CustomFruitPizza(int i, List<List<int>> fruitPizzaBlockRowList, List<List<int>> fruitPizzaBlockColList)
    {

        int x = int.Parse(fruitPizzaX[i]);
        int y = int.Parse(fruitPizzaY[i]);
        int id = int.Parse(fruitPizzaId[i]);

        int j = 2, k = 2;
        if (id == 1)
        {
            j = 2;
            k = 2;
        }
        if (id == 2)
        {
            j = 3;
            k = 2;
        }
        if (id == 3)
        {
            j = 2;
            k = 3;
        }
        for (int c = 0; c < j; c++)
        {
            for (int d = 0; d < k; d++)
            {
                checkAndAdd(x + c, y + d, i, fruitPizzaBlockRowList, fruitPizzaBlockColList);
            }
        }
    }

    IEnumerator setFruitPizzaVisually()
    {
        yield return 0;
        for (int i = 0; i < fruitPizzaX.Count; i++)
        {
            fruitPizzaBlockRowList.Add(new List<int>());
            fruitPizzaBlockColList.Add(new List<int>());
            // fruitPizzaIdList gets one empty entry per slot to match the other lists. Nothing is
            // added to those entries here.
            fruitPizzaIdList.Add(new List<int>());
        }
        for (int i = 0; i < fruitPizzaX.Count; i++)
        {
            // The id must also be present, because both CustomFruitPizza and the loop below parse
            // it.
            if (fruitPizzaX[i] != "-1" && fruitPizzaX[i] != string.Empty && fruitPizzaY[i] != "-1" && fruitPizzaY[i] != string.Empty && fruitPizzaId[i] != "-1" && fruitPizzaId[i] != string.Empty)
            {
                CustomFruitPizza(i, fruitPizzaBlockRowList, fruitPizzaBlockColList);
            }
        }
        for (int i = 0; i < fruitPizzaBlockRowList.Count; i++)
        {
            if (fruitPizzaBlockRowList[i].Count == 0) continue;
            int id = int.Parse(fruitPizzaId[i]);
            // The prefab is chosen by id, as fruitPizza1, fruitPizza2, and so on.
            GameObject fruit1x1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fruitPizza" + id));
            fruit1x1.name = "fruitPizza";


            Transform b1 = BlockContainer.transform.Find("Block_" + fruitPizzaBlockRowList[i][0] + "_" + fruitPizzaBlockColList[i][0]);

            Transform ParentObj = b1;
            fruit1x1.transform.SetParent(ParentObj, false);
            fruit1x1.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            // The offset follows the footprint. Id 2 spans three rows, so y moves to -0.65. Id 3
            // spans three columns, so x moves to 0.65. Other ids keep the prefab's own local
            // position.
            if (id == 1)
            {
                fruit1x1.transform.localPosition = new Vector3(0.325f, -0.325f, -0.1f);
            }
            else if (id == 2)
            {
                fruit1x1.transform.localPosition = new Vector3(0.325f, -0.65f, -0.1f);
            }
            else if (id == 3)
            {
                fruit1x1.transform.localPosition = new Vector3(0.65f, -0.325f, -0.1f);
            }

            fruitPizzaObjects.Add(fruit1x1);
        }

    }

    /// <summary>
    /// Destroys the tracked fruit-pizza objects and replaces all three per-slot lists.
    /// </summary>
    void resetVisualFruitPizza()
    {
        foreach (GameObject fruit in fruitPizzaObjects)
        {
            if (fruit != null)
            {
                Destroy(fruit);
            }
        }
        fruitPizzaBlockRowList = new List<List<int>>();
        fruitPizzaBlockColList = new List<List<int>>();
        fruitPizzaIdList = new List<List<int>>();
    }
    #endregion

    #region IceCream_Methods
    /// <summary>
    /// The footprint is always 2x2 from the anchor, whatever iceCreamShape says. Only the prefab
    /// and sprite below depend on the shape.
    /// </summary>
    void CustomIceCream(int i, List<List<int>> iceCreamBlockRowList, List<List<int>> iceCreamBlockColList)
    {

        int x = int.Parse(iceCreamX[i]);
        int y = int.Parse(iceCreamY[i]);

        for (int c = 0; c < 2; c++)
        {
            for (int d = 0; d < 2; d++)
            {
                checkAndAdd(x + c, y + d, i, iceCreamBlockRowList, iceCreamBlockColList);
            }
        }
    }

    IEnumerator setIceCreamVisually()
    {
        yield return 0;
        for (int i = 0; i < iceCreamX.Count; i++)
        {
            iceCreamBlockRowList.Add(new List<int>());
            iceCreamBlockColList.Add(new List<int>());
        }
        for (int i = 0; i < iceCreamX.Count; i++)
        {
            if (iceCreamX[i] != "-1" && iceCreamX[i] != string.Empty && iceCreamY[i] != "-1" && iceCreamY[i] != string.Empty)
            {
                CustomIceCream(i, iceCreamBlockRowList, iceCreamBlockColList);
            }
        }
        for (int i = 0; i < iceCreamBlockRowList.Count; i++)
        {
            if (iceCreamBlockRowList[i].Count == 0) continue;
            GameObject iceCream = null;

            // Shapes come in bands of five that choose the prefab: 1-5 popsicle2x2, 6-10
            // popsicle3x2, 11-15 popsicle2x3, 16-20 popsicle4x2, 21-25 popsicle2x4 and 26-30
            // popsicle2x2L.
            if (int.Parse(iceCreamShape[i]) >= 1 && int.Parse(iceCreamShape[i]) <= 5)
            {
                iceCream = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/popsicle2x2"));
            }
            else if (int.Parse(iceCreamShape[i]) >= 6 && int.Parse(iceCreamShape[i]) <= 10)
            {
                iceCream = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/popsicle3x2"));
            }
            else if (int.Parse(iceCreamShape[i]) >= 11 && int.Parse(iceCreamShape[i]) <= 15)
            {
                iceCream = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/popsicle2x3"));
            }
            else if (int.Parse(iceCreamShape[i]) >= 16 && int.Parse(iceCreamShape[i]) <= 20)
            {
                iceCream = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/popsicle4x2"));
            }
            else if (int.Parse(iceCreamShape[i]) >= 21 && int.Parse(iceCreamShape[i]) <= 25)
            {
                iceCream = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/popsicle2x4"));
            }
            else if (int.Parse(iceCreamShape[i]) >= 26 && int.Parse(iceCreamShape[i]) <= 30)
            {
                iceCream = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/popsicle2x2L"));
            }
            iceCream.name = "iceCream";


            Transform b1 = BlockContainer.transform.Find("Block_" + iceCreamBlockRowList[i][0] + "_" + iceCreamBlockColList[i][0]);

            Transform ParentObj = b1;
            iceCream.transform.SetParent(ParentObj, false);
            iceCream.transform.localScale = new Vector3(0.8f, 0.8f, 1);


            // The sprite lives on the child "root/popsicle". Its name is a size prefix plus the
            // shape minus its band start. For example, shape 13 becomes "3x2_3" on a popsicle2x3
            // placed at (0.69, -0.3). Shapes 21-25 likewise use "4x2_" names.
            tk2dSprite iceCreamSprite = iceCream.transform.Find("root/popsicle").GetComponent<tk2dSprite>();

            int shape = int.Parse(iceCreamShape[i]);
            if (shape >= 1 && shape <= 5)
            {
                iceCreamSprite.SetSprite("2x2_" + shape);
                iceCream.transform.localPosition = new Vector3(0.345f, -0.395f, -0.25f);
            }
            else if (shape >= 6 && shape <= 10)
            {
                iceCreamSprite.SetSprite("3x2_" + (shape - 5));
                iceCream.transform.localPosition = new Vector3(0.345f, -0.65f, -0.25f);
            }
            else if (shape >= 11 && shape <= 15)
            {
                iceCreamSprite.SetSprite("3x2_" + (shape - 10));
                iceCream.transform.localPosition = new Vector3(0.69f, -0.3f, -0.25f);
            }
            else if (shape >= 16 && shape <= 20)
            {
                iceCreamSprite.SetSprite("4x2_" + (shape - 15));
                iceCream.transform.localPosition = new Vector3(0.345f, -1, -0.25f);
            }
            else if (shape >= 21 && shape <= 25)
            {
                iceCreamSprite.SetSprite("4x2_" + (shape - 20));
                iceCream.transform.localPosition = new Vector3(1.04f, -0.3f, -0.25f);
            }else if (shape >= 26 && shape <= 30)
            {
                iceCreamSprite.SetSprite("2x2_" + (shape - 25));
                iceCream.transform.localPosition = new Vector3(0.345f, -0.395f, -0.25f);
            }

            // Tracked so that resetVisualIceCream can destroy it.
            iceCreamObjects.Add(iceCream);
        }

    }

    /// <summary>
    /// Destroys the tracked ice-cream objects and replaces the cell lists.
    /// </summary>
    void resetVisualIceCream()
    {
        foreach (GameObject iceCream in iceCreamObjects)
        {
            if (iceCream != null)
            {
                Destroy(iceCream);
            }
        }
        iceCreamBlockRowList = new List<List<int>>();
        iceCreamBlockColList = new List<List<int>>();
    }
    #endregion

    #region Cone_Methods
    /// <summary>
    /// Shapes 1 to 4 cover 2x2 from the anchor, and every other shape, including 0, covers 3x3.
    /// variationId does not affect the footprint.
    /// </summary>
    void CustomCone(int shapeId, int variationId, int i, List<List<int>> coneBlockRowList, List<List<int>> coneBlockColList)
    {
        int x = int.Parse(coneX[i]);
        int y = int.Parse(coneY[i]);

        if (shapeId ==1 || shapeId == 2 || shapeId == 3 || shapeId == 4)
        {
            for (int c = 0; c < 2; c++)
            {
                for (int d = 0; d < 2; d++)

                {
                    checkAndAdd(x + c, y + d, i, coneBlockRowList, coneBlockColList);
                }
            }
        }
        else
        {
            for (int c = 0; c < 3; c++)
            {
                for (int d = 0; d < 3; d++)

                {
                    checkAndAdd(x + c, y + d, i, coneBlockRowList, coneBlockColList);
                }
            }
        }

    }

    IEnumerator setConeVisually()
    {
        yield return 0;
        for (int i = 0; i < coneX.Count; i++)
        {
            coneBlockRowList.Add(new List<int>());
            coneBlockColList.Add(new List<int>());
        }
        for (int i = 0; i < coneX.Count; i++)
        {
            // Runs for every slot, so every coneX, coneY, coneRow and coneVariationId entry must
            // parse as an integer.
            CustomCone(int.Parse(coneRow[i]),int.Parse(coneVariationId[i]), i, coneBlockRowList, coneBlockColList);
        }
       for (int i = 0; i < coneX.Count; i++)
        {
            // Only slots with a positive shape id get an object.
            if (int.Parse(coneRow[i]) > 0)
            {
                // The prefab name combines shape and variation, so shape 2 with variation 1 loads
                // "cone2_1".
                GameObject coneObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/cone" + coneRow[i] + "_" + coneVariationId[i]));
                coneObj.name = "cone";


                Transform b1 = BlockContainer.transform.Find("Block_" + coneBlockRowList[i][0] + "_" + coneBlockColList[i][0]);


                Transform ParentObj = b1;
                // This SetParent keeps the world position, but the local scale and position set
                // below override it.
                coneObj.transform.SetParent(ParentObj);
                // Creates a hidden health label from GamePlayUI.instance.PrefabTextContainer,
                // tagged with the shape id and placed at the same offset as the cone.
                GameObject coneHealth = Instantiate(GamePlayUI.instance.PrefabTextContainer);
                coneHealth.tag = coneRow[i].ToString();
                coneHealth.name = "health";
                coneHealth.transform.SetParent(ParentObj);
                coneHealth.SetActive(false);
                coneObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                coneHealth.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                coneObj.transform.localPosition = new Vector3(0.325f, -0.325f, -0.1f);
                coneHealth.transform.localPosition = new Vector3(0.325f, -0.325f, -0.1f);

                // The health text depends on shape: 1 shows "6", and 2 or 3 show "11". Any other
                // shape keeps the prefab's text.
                if (int.Parse(coneRow[i]) == 1)
                {
                    coneHealth.GetComponent<TextMesh>().text="6";
                }
                else if (int.Parse(coneRow[i]) == 2)
                {
                    coneHealth.GetComponent<TextMesh>().text="11";                    
                }
                else if (int.Parse(coneRow[i]) == 3)
                {
                    coneHealth.GetComponent<TextMesh>().text="11";                    
                }

                // Both the cone and its label are tracked, so resetVisualCone destroys both.
                coneObjects.Add(coneObj);
                coneObjects.Add(coneHealth);
            }
        }
    }

    /// <summary>
    /// Destroys each tracked cone and label and replaces the cell lists.
    /// </summary>
    void resetVisualCone()
    {
        foreach(GameObject cone in coneObjects)
        {
            if (cone!=null)
            {
                Destroy(cone);
            }
        }
        coneBlockRowList = new List<List<int>>();
        coneBlockColList = new List<List<int>>();
    }
    #endregion
}
