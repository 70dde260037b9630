/*
 * Builds and edits the level editor's board out of prefab instances named "Block_row_col" and
 * "Candy_row_col", which later lookups find by name. GenerateGrid lays out the whole grid with
 * stick and goal-path markings. AddRow, AddColumn, RemoveRow and RemoveColumn grow or shrink it
 * one line at a time, and the Space methods restyle cells of the displayed nine-row board in
 * place. The layout cursors BlockPosition_X/Y and InnerBlockPosition_X/Y are shared fields that
 * each method advances and then resets, so each method expects them at their reset values.
 * CurrentAddedRow and CurrentAddedColumn carry the built grid size between calls.
 */
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public partial class GameEditor : MonoBehaviour {

     /// <summary>
     /// Rows are grouped into boards of nine, and j is the board index used to pick a Goalpath
     /// list. j steps up at rows 9, 18, 27 and so on, so rows 0–8 use Goalpath[0] and row 17 uses
     /// Goalpath[1].
     /// </summary>
     void GenerateGrid () {
         int j = 0;
         // NoOfRows and NoOfColumns are strings parsed on every pass; text that is not an integer
         // throws FormatException before any cell is built.
         for(int i=0;i < int.Parse(NoOfRows) ; i++) {
             if(i>8 && ((i%9) == 0)) {
                 j++;
             }
             for(int jj=0;jj < int.Parse(NoOfColumns) ; jj++) {
                 Block = (GameObject)Instantiate (Resources.Load ("Prefabs/Block_Editor"));
                 Block.transform.tag = "46";
                 Block.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, 0f);
                 // The "Block_row_col" name is the key that the Space, Remove and other edit
                 // methods pass to Find, so it must keep this format.
                 Block.name = "Block_" + i.ToString () + "_" + jj.ToString ();
                 Block.transform.SetParent (BlockContainer.transform);

                 // IMPORTANT : As currently sprite is set via editor we need getter for setting the same sprite for newly added case.
                 // Can be removed in a global script
                 if(baseCollection == null){
                     baseCollection = Block.GetComponent<tk2dSprite>().Collection;
                 }

                 Candy = (GameObject)Instantiate (Resources.Load ("Prefabs/Candy_Editor"));
                 Candy.transform.tag = "0";
                 // A z of -1 places the candy in front of its block, which sits at z 0 at the same
                 // X and Y.
                 Candy.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, -1f);
                 Candy.name = "Candy_" + i.ToString () + "_" + jj.ToString ();
                 Candy.transform.SetParent (CandyContainer.transform);

                 // Show sticks if any available

                 if(stickBlock1RowId != null) {
                     if(stickBlock1RowId.Count > 0) {
                         // The six stick lists (stickBlock1RowId, stickBlock1ColId,
                         // stickBlock2RowId, stickBlock2ColId, isStickBreakable, stickBreakCount)
                         // are parallel and read at the same index; rowIdArr collects every index
                         // whose first row equals the current row i.
                         List<int> rowIdArr = new List<int> ();

                         // Search block index having current RowId using Blocks[i]
                         int idx = 0;
                         foreach(string item in stickBlock1RowId) {
                             if(int.Parse(item) == i) {
                                 rowIdArr.Add (idx);
                             }
                             idx++;
                         }

                         // Check if block have colID same as current CandyCase 'i' col pos
                         if(rowIdArr != null && rowIdArr.Count > 0) {
                             foreach(int oi in rowIdArr) {
                                 // A stick is drawn on the cell matching its first block's row and
                                 // column. For example, an entry with first block 4/2 and second
                                 // block 5/2 marks Block_4_2 with stickH, because the second row
                                 // is larger.
                                 if(oi != -1 && int.Parse(stickBlock1ColId[oi]) == jj) {

                                     // stickH is chosen when the second row exceeds the first, and
                                     // otherwise stickV when the second column exceeds the first;
                                     // if neither is larger, no stick is shown.
                                     if(int.Parse(stickBlock2RowId[oi]) > int.Parse (stickBlock1RowId[oi])) {
                                         Block.transform.Find("stickH").gameObject.SetActive (true);

                                         if(isStickBreakable[oi] == true) {
                                             // Break counts "1" and "2" pick the numbered
                                             // breakable sprites; any other string, null included,
                                             // gives the plain breakable sprite.
                                             if(stickBreakCount[oi] == "1") {
                                                Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                             } else if(stickBreakCount[oi] == "2") {
                                                 Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                                             } else {
                                                 Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                             }
                                         } else {
                                             Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
                                         }
                                     } else if(int.Parse(stickBlock2ColId[oi]) > int.Parse (stickBlock1ColId[oi])) {
                                         Block.transform.Find("stickV").gameObject.SetActive (true);

                                         if(isStickBreakable[oi] == true) {
                                             if(stickBreakCount[oi] == "1") {
                                                 Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                             } else if(stickBreakCount[oi] == "2") {
                                                 Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                                             } else {
                                                 Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                             }
                                         } else {
                                             Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
                                         }
                                     }
                                 }
                             }
                         }
                     }
                 }
                     
                         // Goal path entries have the form "row_col". A cell is left unchanged
                         // when the board's path list is empty.
                         if(Goalpath != null && Goalpath.Count >= j + 1 && Goalpath[j] != null) {
                             if(Goalpath[j].Count > 0) {
                                 // Each path entry is split on every check, so an entry without an
                                 // underscore makes Split(...)[1] throw IndexOutOfRangeException.
                                 int findpath = Goalpath[j].FindIndex(o => (o.Split('_')[0] == i.ToString( ) && o.Split('_')[1] == jj.ToString( )));

                                 if(findpath != -1) {
                                     // The goalPath child is set explicitly both ways, so cells
                                     // that are not on this board's path are switched off.
                                     Block.transform.Find("goalPath").gameObject.SetActive (true);
                                 } else {
                                     Block.transform.Find("goalPath").gameObject.SetActive (false);
                                 }
                             }
                         }

                 // X steps right 0.7 per column. After each row, X returns to -7 and Y drops 0.7,
                 // so the third row starts at (-7, startY - 1.4).
                 BlockPosition_X = BlockPosition_X + 0.7f;
             }
             BlockPosition_X = -7f;
             BlockPosition_Y = BlockPosition_Y - 0.7f;
         }

         // These reset values are the origin that AddRow and AddColumn offset from. The counters
         // record the built size, for example 9 and 9 after a 9 by 9 grid.
         BlockPosition_X = -7f;
         BlockPosition_Y = 1.2f;
         CurrentAddedColumn = int.Parse (NoOfColumns);
         CurrentAddedRow = int.Parse (NoOfRows);
     }

     /// <summary>
     /// Shows the nine rows of one board in the inner grid. With MultiboardEnabled and BlockToCheck
     /// 3, Index is 18 and rows 18–26 are built; without it, rows 0–8 are used. Only blocks are
     /// created, and their names keep the absolute row number.
     /// </summary>
     void GenerateInnerGrid (int BlockToCheck) {
         InnerGridID.SetActive (true);
         int Index = MultiboardEnabled ? 9 * (BlockToCheck - 1) : 0;
         for(int i = Index; i < (Index + 9); i++) {
             for(int jj=0;jj < int.Parse(NoOfColumns) ; jj++) {
                 Block = (GameObject)Instantiate (Resources.Load ("Prefabs/Block_Editor"));
                 Block.transform.tag = "46";
                 Block.transform.position = new Vector3(InnerBlockPosition_X, InnerBlockPosition_Y, 0f);
                 Block.name = "Block_" + i.ToString () + "_" + jj.ToString ();
                 Block.transform.SetParent (InnerGridContainer.transform);

                 // IMPORTANT : As currently sprite is set via editor we need getter for setting the same sprite for newly added case.
                 // Can be removed in a global script
                 if(baseCollection == null){
                     baseCollection = Block.GetComponent<tk2dSprite>().Collection;
                 }

                 InnerBlockPosition_X = InnerBlockPosition_X + 0.7f;
             }
             // The inner layout steps like the main grid, but it starts at X 1.5 and resets to
             // (1.5, 4.5) when done.
             InnerBlockPosition_X = 1.5f;
             InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
         }

         InnerBlockPosition_X = 1.5f;
         InnerBlockPosition_Y = 4.5f;
         // resetVisualBird runs on every call; setBirdVisually is started as a coroutine only when
         // princess is set, and only after the cells exist.
         resetVisualBird (BlockToCheck);
         if(princess) {
             StartCoroutine (setBirdVisually (BlockToCheck));
         }
     }

     void ClearInnerGrid () {
         InnerGridID.SetActive (false);
         // Unity delays Destroy until after the current Update loop, so destroying children while
         // enumerating the container's transform does not disturb the loop.
         foreach(Transform child in InnerGridContainer.transform) {
             Destroy (child.gameObject);
         }
     }

     /// <summary>
     /// Empties the block, candy and extra containers but leaves the cursors, the size counters and
     /// NoOfRows/NoOfColumns unchanged.
     /// </summary>
     private void ClearGrid() {
         foreach(Transform child in BlockContainer.transform) {
             Destroy(child.gameObject);
         }

         foreach(Transform child in CandyContainer.transform) {
             Destroy(child.gameObject);
         }

         foreach(Transform child in ExtraContainer.transform) {
             Destroy(child.gameObject);
         }
     }

     void AddColumn () {
         // The new column goes one slot past the last one. With 9 columns and X at its reset value
         // of -7, X becomes -7 + 9 × 0.7 = -0.7, and cells are placed down the rows from Y 1.2.
         BlockPosition_X = BlockPosition_X + (CurrentAddedColumn * 0.7f);

         for(int i=0;i < CurrentAddedRow ; i++) {
             Block = (GameObject)Instantiate (Resources.Load ("Prefabs/Block_Editor"));
             Block.transform.tag = "46";
             Block.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, 0f);
             // New cells take column index CurrentAddedColumn and only the default prefab tags;
             // stick and goal-path markings are not applied here.
             Block.name = "Block_" + i.ToString () + "_" + CurrentAddedColumn.ToString ();
             Block.transform.SetParent (BlockContainer.transform);

             Candy = (GameObject)Instantiate (Resources.Load ("Prefabs/Candy_Editor"));
             Candy.transform.tag = "0";
             Candy.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, -1f);
             Candy.name = "Candy_" + i.ToString () + "_" + CurrentAddedColumn.ToString ();
             Candy.transform.SetParent (CandyContainer.transform);

             BlockPosition_Y = BlockPosition_Y - 0.7f;
         }

         // NoOfColumns is updated as a string so that a later GenerateGrid rebuilds at the new
         // width.
         NoOfColumns = (int.Parse (NoOfColumns) + 1).ToString();

         CurrentAddedColumn++;
         BlockPosition_X = -7f;
         BlockPosition_Y = 1.2f;
     }

     void SpaceRemoveRow() {
         // Index is the first row of the displayed board: board 1 gives 0 and board 2 gives 9.
         int Index = (CurrentDisplayBoard * 9) - 9;
         // Undoes the last SpaceAddRow. With board 1, CurrentAddedSpaceRow 2 and
         // CurrentAddedSpaceColumn 1, row 7 is targeted and columns 0–7 go back to the "window"
         // sprite and tag "46", which leaves column 8 to the added-space column.
         for(int i = Index; i < (Index + 9 - CurrentAddedSpaceColumn); i++) {
             // The row in the name is absolute (Index plus offset), while the column (i minus
             // Index) is relative to the board. A name that does not exist makes Find return null,
             // and the chained call then throws.
             BlockContainer.transform.Find("Block_" + (Index + 9 - CurrentAddedSpaceRow).ToString() + "_" + (i - ((CurrentDisplayBoard * 9) - 9)).ToString()).GetComponent<tk2dSprite> ().color = new Color(1f, 1f, 1f, 1f);
             BlockContainer.transform.Find("Block_" + (Index + 9 - CurrentAddedSpaceRow).ToString() + "_" + (i - ((CurrentDisplayBoard * 9) - 9)).ToString()).GetComponent<tk2dSprite> ().SetSprite ("window");
             BlockContainer.transform.Find("Block_" + (Index + 9 - CurrentAddedSpaceRow).ToString() + "_" + (i - ((CurrentDisplayBoard * 9) - 9)).ToString()).transform.tag = "46";
         }

         CurrentAddedSpaceRow--;
     }

     void SpaceAddRow() {
         // Added rows fill upward from the board's bottom: with CurrentAddedSpaceRow at 0 the row
         // is Index + 8, then Index + 7, and so on. All nine columns become "case0" with tag "0"
         // and full white color.
         int Index = (CurrentDisplayBoard * 9) - 9;
         for(int i = Index; i < (Index + 9); i++) {
             BlockContainer.transform.Find("Block_" + (Index + 9 - CurrentAddedSpaceRow - 1).ToString() + "_" + (i - ((CurrentDisplayBoard * 9) - 9)).ToString()).GetComponent<tk2dSprite> ().color = new Color(1f, 1f, 1f, 1f);
             BlockContainer.transform.Find("Block_" + (Index + 9 - CurrentAddedSpaceRow - 1).ToString() + "_" + (i - ((CurrentDisplayBoard * 9) - 9)).ToString()).GetComponent<tk2dSprite> ().SetSprite ("case0");
             BlockContainer.transform.Find("Block_" + (Index + 9 - CurrentAddedSpaceRow - 1).ToString() + "_" + (i - ((CurrentDisplayBoard * 9) - 9)).ToString()).transform.tag = "0";
         }

         CurrentAddedSpaceRow++;
     }

     void SpaceRemoveColumn() {
         // Undoes the last SpaceAddColumn on column 9 - CurrentAddedSpaceColumn, but only in rows
         // above those taken by added-space rows, for example rows 0–6 when two space rows exist
         // on board 1.
         int Index = (CurrentDisplayBoard * 9) - 9;
         for(int i = Index; i < (Index + 9 - CurrentAddedSpaceRow); i++) {
             BlockContainer.transform.Find("Block_" + i.ToString () + "_" + (9 - CurrentAddedSpaceColumn).ToString()).GetComponent<tk2dSprite> ().color = new Color(1f, 1f, 1f, 1f);
             BlockContainer.transform.Find("Block_" + i.ToString () + "_" + (9 - CurrentAddedSpaceColumn).ToString()).GetComponent<tk2dSprite> ().SetSprite ("window");
             BlockContainer.transform.Find("Block_" + i.ToString () + "_" + (9 - CurrentAddedSpaceColumn).ToString()).transform.tag = "46";
         }

         CurrentAddedSpaceColumn--;
     }

     void SpaceAddColumn() {
         int Index = (CurrentDisplayBoard * 9) - 9;
         // Added columns fill leftward from column 8: with CurrentAddedSpaceColumn at 0, column 8
         // is restyled across all nine rows of the board, then column 7.
         for(int i = Index; i < (Index + 9); i++) {
             BlockContainer.transform.Find("Block_" + i.ToString () + "_" + (9 - CurrentAddedSpaceColumn - 1).ToString()).GetComponent<tk2dSprite> ().color = new Color(1f, 1f, 1f, 1f);
             BlockContainer.transform.Find("Block_" + i.ToString () + "_" + (9 - CurrentAddedSpaceColumn - 1).ToString()).GetComponent<tk2dSprite> ().SetSprite ("case0");
             BlockContainer.transform.Find("Block_" + i.ToString () + "_" + (9 - CurrentAddedSpaceColumn - 1).ToString()).transform.tag = "0";
         }

         CurrentAddedSpaceColumn++;
     }

     void RemoveColumn() {
         // Inverse of AddColumn: deletes the block and candy of column CurrentAddedColumn - 1 in
         // every row, then shrinks NoOfColumns and the counter to match.
         for (int i = 0; i < CurrentAddedRow; i++) {
             Destroy (BlockContainer.transform.Find ("Block_" + i.ToString () + "_" + (CurrentAddedColumn - 1).ToString ()).gameObject);
             Destroy (CandyContainer.transform.Find ("Candy_" + i.ToString () + "_" + (CurrentAddedColumn - 1).ToString ()).gameObject);
         }

         NoOfColumns = (int.Parse (NoOfColumns) - 1).ToString();

         CurrentAddedColumn--;
     }

     void AddRow () {
         // Mirrors AddColumn on the Y axis. With 9 rows, Y becomes 1.2 - 9 × 0.7 = -5.1, and cells
         // run right from X -7 across CurrentAddedColumn columns.
         BlockPosition_Y = BlockPosition_Y - (CurrentAddedRow * 0.7f);

         for(int i=0;i < CurrentAddedColumn ; i++) {
             Block = (GameObject)Instantiate (Resources.Load ("Prefabs/Block_Editor"));
             Block.transform.tag = "46";
             Block.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, 0f);
             Block.name = "Block_" + CurrentAddedRow.ToString () + "_" + i.ToString ();
             Block.transform.SetParent (BlockContainer.transform);

             Candy = (GameObject)Instantiate (Resources.Load ("Prefabs/Candy_Editor"));
             Candy.transform.tag = "0";
             Candy.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, -1f);
             Candy.name = "Candy_" + CurrentAddedRow.ToString () + "_" + i.ToString ();
             Candy.transform.SetParent (CandyContainer.transform);

             BlockPosition_X = BlockPosition_X + 0.7f;
         }

         NoOfRows = (int.Parse (NoOfRows) + 1).ToString();

         CurrentAddedRow++;
         BlockPosition_X = -7f;
         BlockPosition_Y = 1.2f;
     }

     void RemoveRow() {
         // Inverse of AddRow: deletes the last row's block and candy in every column, then shrinks
         // NoOfRows and the counter to match.
         for(int i=0 ; i < CurrentAddedColumn ; i++) {
             Destroy (BlockContainer.transform.Find ("Block_" + (CurrentAddedRow - 1).ToString () + "_" + i.ToString ()).gameObject);
             Destroy (CandyContainer.transform.Find ("Candy_" + (CurrentAddedRow - 1).ToString () + "_" + i.ToString ()).gameObject);
         }
         NoOfRows = (int.Parse (NoOfRows) - 1).ToString();

         CurrentAddedRow--;
     }
}
