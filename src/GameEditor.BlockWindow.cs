/*
 * Draws the level editor's IMGUI control window and grows or shrinks the stacked multi-board grid.
 * BlockWindow runs on each GUI pass, reading and writing editor fields directly: level navigation,
 * play and save, the root and fill-direction toggles, the element-screen buttons and the row and
 * column buttons. OnTotalboardChange compares the current row count with the multi-board target
 * and calls GenerateNewBoard or RemoveBoard. Both of these leave NoOfRows equal to
 * NoOfRowsForMultiBoard and set the added-row and added-column counters from it. Blocks and
 * candies are named "Block_row_col" and "Candy_row_col", and RemoveBoard finds them by those
 * names.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public partial class GameEditor : MonoBehaviour
{
	void BlockWindow (int windowID)
	{
		// Stays true, so the "In Use" toggle below shows as checked exactly when inUse is true.
		bool isToggle = true;
		// Sets the labels of children R0 to R8 to their own index on every draw.
		for (int i=0; i<9; i++) {
			InnerGridID.transform.Find ("R" + i).GetComponent<TextMesh> ().text = i.ToString ();
		}

		#region User Profile
		if (GUI.Button (new Rect (10, 0, 60, 20), "Pre")) {

            // Pre changes the level only when it is above 1 or a name is set, but the scene is
            // reloaded either way.
            if (UserProfile.CurrentLevel > 1 || UserProfile.LevelName != string.Empty)
            {
                if(UserProfile.LevelName != string.Empty)
                {
                    // Only the part before the first '_' is used, and the suffix is dropped, so
                    // "12_b" becomes "11". A name without a numeric prefix counts as the current level.
                    UserProfile.LevelName = (UserProfile.LevelName.Split('_')[0].TryParseInt(UserProfile.CurrentLevel) - 1).ToString();
                }
                else
                {
                    UserProfile.SetCurrentLevel(UserProfile.CurrentLevel - 1);
                }
            }
			
			// Reloading the editor scene makes it rebuild from the changed UserProfile.
			SceneManager.LoadScene ("GameEditor");
		}
		if (GUI.Button (new Rect (220, 2, 60, 20), "Next")) {
            if(UserProfile.LevelName != string.Empty)
            {
                // Same prefix rule as Pre, so "7_x" becomes "8".
                UserProfile.LevelName = (UserProfile.LevelName.Split('_')[0].TryParseInt(UserProfile.CurrentLevel) + 1).ToString();
            }
            else
            {
                UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
            }
			SceneManager.LoadScene ("GameEditor");
		}

		if (GUI.Button (new Rect (5, 25, 45, 20), "Reset")) {
			resetAllData (true);
		}
		if (GUI.Button (new Rect (55, 25, 25, 20), "Set")) {
			resetAllData (false);
		}

		GUI.Label (new Rect (85, 25, 60, 20), "Colors : ");
		Colors = GUI.TextField (new Rect (130, 25, 20, 20), Colors, 3);
        author = GUI.TextField(new Rect(160, 25, 50, 20), author, 10);

		GUI.Label (new Rect (80, 2, 40, 20), "Level:");

        // The field is filled with LevelName, or with the current level number when LevelName is
        // empty, and whatever it returns is written back. Unless the user clears it, LevelName is
        // not empty after the first draw, so Pre, Next and Play then take their name-based
        // branches.
        string lvlName = UserProfile.CurrentLevel.ToString();
        if (UserProfile.LevelName != string.Empty)
        {
            lvlName = UserProfile.LevelName;
        }

        UserProfile.LevelName = GUI.TextField (new Rect (120, 2, 60, 20), lvlName, 10);

        if (GUI.Button (new Rect (235, 25, 40, 20), "Load")) {
			SceneManager.LoadScene ("GameEditor");
		}

		if (GUI.Button (new Rect (280, 25, 43, 20), "Save")) {
			saveDialog = true;
		}

		if (GUI.Button (new Rect (325, 25, 40, 20), "Play")) {

            // With no name, the current number becomes the name. Otherwise the whole name is
            // parsed with 1 as its default and becomes the current level before the loading scene
            // starts.
            if (UserProfile.LevelName == string.Empty)
            {
                UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
            }
            else
            {
                UserProfile.SetCurrentLevel(UserProfile.LevelName.TryParseInt(1));
            }

			SceneManager.LoadScene ("LoadingScene");
		}
		#endregion
		GUI.Label (new Rect (235, 95, 100, 20), modeText);
		moveORtime = GUI.TextField (new Rect (325, 95, 35, 20), moveORtime, 3);
		GUI.Label (new Rect (230, 55, 80, 20), "Remaining");
		IdealRemainingMoves = GUI.TextField (new Rect (240, 72, 35, 20), IdealRemainingMoves, 3);

		// GUI.Toggle returns true on every draw while checked, so the root swap runs only when
		// the option changes. The two toggles act as a pair because each sets inUse.
		if (GUI.Toggle (new Rect (400, 180, 60, 20), inUse == isToggle, "In Use") && !inUse) {
			inUse = true;
            if (objectRoot != null) {
				// The other block root is moved aside to x 50 before objectRoot is replaced, and the
				// new root is placed at x -0.5.
				objectRoot11.transform.position = new Vector3 (50, objectRoot11.transform.position.y, objectRoot11.transform.position.z);
                objectRoot = objectRoot1;
                objectRoot.transform.position = new Vector3(-0.5f, objectRoot.transform.position.y, objectRoot.transform.position.z);
            } 
		}
		// Runs only when inUse is true. It moves objectRoot1 aside and makes objectRoot11 the
		// active root at x -0.5.
		if (GUI.Toggle (new Rect (400, 210, 60, 20), !inUse, "Extra") && inUse) {
			inUse = false;
            if (objectRoot != null)
            {
                objectRoot1.transform.position = new Vector3(50, objectRoot1.transform.position.y, objectRoot1.transform.position.z);
                objectRoot = objectRoot11;
                objectRoot.transform.position = new Vector3(-0.5f, objectRoot.transform.position.y, objectRoot.transform.position.z);
            }
        }
		GUI.Label (new Rect (363, 248, 40, 20), "1 Star");
		star1 = GUI.TextField (new Rect (405, 248, 70, 20), star1, 10);
		GUI.Label (new Rect (363, 273, 70, 20), "2 Star");
		star2 = GUI.TextField (new Rect (405, 273, 70, 20), star2, 10);
		GUI.Label (new Rect (363, 298, 70, 20), "3 Star");
		star3 = GUI.TextField (new Rect (405, 298, 70, 20), star3, 10);

		#region LevelElements

		// Each screen button clears every screen flag and then sets its own, so only one screen is
		// active at a time. Person, Objectives and Extra also move the scrolls, containers and id
		// text to the same fixed spots.
		if (GUI.Button (new Rect (290, 2, 60, 20), "Person")) {
			blockScreen = false;
			candyScreen = false;
			moveCandyScreen = false;
			stickScreen = false;
			bugScreen = false;
			diamondScreen = false;
			objectiveScreen = false;
			personScreen = true;
			bigWormScreen = false;
			extraScreen = false;
			blockScroll.transform.localPosition = new Vector3 (10, 0, 0);
			candyScroll.transform.localPosition = new Vector3 (10, 0, 0);
			BlockContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			CandyContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			ExtraContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			idsTxt.transform.localPosition = new Vector3 (0, 0, 35);
		}

		// Button rectangles inside use the view's content coordinates, which start at (10, 10).
		// The view must be closed by the EndScrollView call below.
		scrollPositionbuttons = GUI.BeginScrollView (new Rect (240, 120, 120, 80), scrollPositionbuttons, new Rect (10, 10, 120, 80), GUIStyle.none, GUI.skin.verticalScrollbar);

		if (GUI.Button (new Rect (0, 10, 100, 20), "Objectives")) {
			
			blockScreen = false;
			candyScreen = false;
			moveCandyScreen = false;
			stickScreen = false;
			bugScreen = false;
			diamondScreen = false;
			personScreen = false;
			objectiveScreen = true;
			bigWormScreen = false;
			extraScreen = false;
			blockScroll.transform.localPosition = new Vector3 (10, 0, 0);
			candyScroll.transform.localPosition = new Vector3 (10, 0, 0);
			BlockContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			CandyContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			ExtraContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			idsTxt.transform.localPosition = new Vector3 (0, 0, 35);

		}
		// Candy selects tag "46" with sprite id -1 and switches objectRoot and SelectedObjectText
		// to their second set. It moves only the two scrolls and leaves the containers where they
		// are.
		if (GUI.Button (new Rect (0, 35, 100, 20), "Candy")) {
			selectedObjectSpriteID = -1;
			selectedObjectTag = "46";
			candyScreen = true;
			blockScreen = false;
			moveCandyScreen = false;
			objectiveScreen = false;
			personScreen = false;
			stickScreen = false;
			bugScreen = false;
			diamondScreen = false;
			bigWormScreen = false;
			extraScreen = false;
			blockScroll.transform.localPosition = new Vector3 (10, 0, 0);
			candyScroll.transform.localPosition = new Vector3 (0, 0, 0);
			layer = 1024;
            objectRoot = objectRoot2;
            SelectedObjectText = SelectedObjectText2;
	
            
		}
		if (GUI.Button (new Rect (0, 60, 100, 20), "Extra")) {
			blockScreen = false;
			candyScreen = false;
			objectiveScreen = false;
			moveCandyScreen = false;
			personScreen = false;
			bugScreen = false;
			diamondScreen = false;
			stickScreen = false;
			bigWormScreen = false;
			extraScreen = true;
			blockScroll.transform.localPosition = new Vector3 (10, 0, 0);
			candyScroll.transform.localPosition = new Vector3 (10, 0, 0);
			BlockContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			CandyContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			ExtraContainer.transform.localPosition = new Vector3 (-50, 0, 0);
			idsTxt.transform.localPosition = new Vector3 (0, 0, 35);
		}
		#endregion
		GUI.EndScrollView ();

		#region Fill Board

		GUI.Label (new Rect (250, 192, 100, 20), "Fill Board");
		// Only one fill direction stays set. A checked toggle returns true on every draw and
		// reasserts itself. When another toggle is clicked, it is evaluated later in the same pass
		// and wins. Unchecking does nothing, because a false return never clears a flag. If all
		// four start false, none is set until one is clicked.
		if (GUI.Toggle (new Rect (240, 205, 40, 15), TopFill, "Top")) {
			TopFill = true;
			BottomFill = false;
			LeftFill = false;
			RightFill = false;
		}
		if (GUI.Toggle (new Rect (290, 205, 60, 15), BottomFill, "Bottom")) {
			TopFill = false;
			BottomFill = true;
			LeftFill = false;
			RightFill = false;
		}

		if (GUI.Toggle (new Rect (240, 218, 40, 15), LeftFill, "Left")) {
			TopFill = false;
			BottomFill = false;
			LeftFill = true;
			RightFill = false;
		}
		if (GUI.Toggle (new Rect (290, 218, 60, 15), RightFill, "Right")) {
			TopFill = false;
			BottomFill = false;
			LeftFill = false;
			RightFill = true;
		}
		#endregion

		#region BlockSize Buttons

		if (GUI.Button (new Rect (0, 50, 60, 20), "Add Row")) {
			// The Clamp test passes only for a count from 0 to 8. At 9, Clamp gives 8, so no row
			// is added.
			if (CurrentAddedRow == Mathf.Clamp (CurrentAddedRow, 0, 8)) {
				AddRow ();
			}
		}
		if (GUI.Button (new Rect (65, 50, 30, 20), "Col")) {
			if (CurrentAddedColumn == Mathf.Clamp (CurrentAddedColumn, 0, 8)) {
				AddColumn ();
			}
		}

		if (GUI.Button (new Rect (0, 75, 60, 20), "Del Row")) {
			// Removing rows or columns is blocked while multi-board is enabled.
			if (CurrentAddedRow > 0 && MultiboardEnabled == false) {
				RemoveRow ();
			}
		}
		if (GUI.Button (new Rect (65, 75, 30, 20), "Col")) {
			if (CurrentAddedColumn > 0 && MultiboardEnabled == false) {
				RemoveColumn ();
			}
		}
		if (GUI.Button (new Rect (100, 50, 70, 20), "SAdd Row")) {
			// The space counters are guarded like the others: the SpaceRemove methods need a count
			// above 0, and the SpaceAdd methods need a count from 0 to 8.
			if (CurrentAddedSpaceRow > 0) {
				SpaceRemoveRow ();
			}
		}
		if (GUI.Button (new Rect (175, 50, 30, 20), "Col")) {
			if (CurrentAddedSpaceColumn > 0) {
				SpaceRemoveColumn ();
			}
		}
		if (GUI.Button (new Rect (100, 75, 70, 20), "SDel Row")) {
			if (CurrentAddedSpaceRow == Mathf.Clamp (CurrentAddedSpaceRow, 0, 8)) {
				SpaceAddRow ();
			}
		}
		if (GUI.Button (new Rect (175, 75, 30, 20), "Col")) {
			if (CurrentAddedSpaceColumn == Mathf.Clamp (CurrentAddedSpaceColumn, 0, 8)) {
				SpaceAddColumn ();
			}
		}
		#endregion
	}

	/// <summary>
	/// Records MultiBoardValue as the last value, then adds or removes rows until the row count
	/// reaches NoOfRowsForMultiBoard. TryParseInt is given 9 as its default on both sides.
	/// </summary>
	void OnTotalboardChange ()
	{
		LastBoardValue = MultiBoardValue;
		BlockContainer.transform.localPosition = new Vector3 (0, 0, 0);
		CandyContainer.transform.localPosition = new Vector3 (0, 0, 0);
		// An equal count takes the else branch, where RemoveBoard's loop does not run.
		if (NoOfRows.TryParseInt(9) < NoOfRowsForMultiBoard.TryParseInt(9)) {
			GenerateNewBoard ();
			// Each board is 9 rows of 0.7, which is 6.3 high, so the containers are raised by
			// whole boards to show CurrentDisplayBoard. For example, board 3 gives y 12.6.
			BlockContainer.transform.localPosition = new Vector3 (0, 6.3f * (CurrentDisplayBoard - 1), 0);
			CandyContainer.transform.localPosition = new Vector3 (0, 6.3f * (CurrentDisplayBoard - 1), 0);
		} else {
			RemoveBoard ();
			// After removal, the shown board is clamped so it is not past the last one. For
			// example, showing board 4 with MultiBoardValue 2 gives board 2.
			CurrentDisplayBoard = CurrentDisplayBoard < MultiBoardValue ? CurrentDisplayBoard : MultiBoardValue;
			BlockContainer.transform.localPosition = new Vector3 (0, 6.3f * (CurrentDisplayBoard - 1), 0);
			CandyContainer.transform.localPosition = new Vector3 (0, 6.3f * (CurrentDisplayBoard - 1), 0);
		}
		if (MultiBoardValue == 1) {
			MultiboardEnabled = false;
		}
	}
	/// <summary>
	/// Instantiates a block and a candy for each column of each row from the current row count up
	/// to the multi-board target, each row 0.7 below the previous one. The stick and goal-path
	/// markers are set from the stored lists.
	/// </summary>
	void GenerateNewBoard ()
	{
		int tempR = 0;
		// Starts below the existing rows. With 9 rows, Y drops from 1.2 to -5.1.
		BlockPosition_Y -= (NoOfRows.TryParseInt(9) * 0.7f);
		for (int i = NoOfRows.TryParseInt(9); i < NoOfRowsForMultiBoard.TryParseInt(9); i++) {
			// tempR changes only on rows that are multiples of 9, such as 9, 18 and 27, giving 1,
			// 2 and 3. It selects which board's Goalpath list applies to the row. Rows before the
			// first such multiple keep 0.
			if (i > 8 && i % 9 == 0) {
				tempR = i / 9;
			}
			// int.Parse throws if NoOfColumns is not numeric.
			for (int j = 0; j < int.Parse (NoOfColumns); j++) {
				Block = (GameObject)Instantiate (Resources.Load ("Prefabs/Block_Editor"));
				// New blocks are tagged "46" and new candies "0". The candy sits at z -1, in front
				// of its block.
				Block.transform.tag = "46";
				Block.transform.position = new Vector3 (BlockPosition_X, BlockPosition_Y, 0);
				Block.name = "Block_" + i.ToString () + "_" + j.ToString ();
				Block.transform.SetParent (BlockContainer.transform);
				// The sprite collection is taken from the first block created while baseCollection
				// is null.
				if (baseCollection == null) {
					baseCollection = Block.GetComponent<tk2dSprite> ().Collection;
				}
				Candy = (GameObject)Instantiate (Resources.Load ("Prefabs/Candy_Editor"));
				Candy.transform.tag = "0";
				Candy.transform.position = new Vector3 (BlockPosition_X, BlockPosition_Y, -1);
				Candy.name = "Candy_" + i.ToString () + "_" + j.ToString ();
				Candy.transform.SetParent (CandyContainer.transform);

				// The stick lists are parallel and indexed together. h gathers every index whose
				// first endpoint row equals i, and the loop below keeps those whose first column
				// equals j.
				if (stickBlock1RowId!=null && stickBlock1RowId.Count>0) {
				List<int> h = new List<int> ();
				int ij = 0;
				foreach (var t in stickBlock1RowId) {
					if (int.Parse (t) == i) {
						h.Add (ij);
					}
					ij++;
				}
					if (h!=null && h.Count>0) {
						foreach (int r in h) {
							if (r!=-1 && int.Parse(stickBlock1ColId[r])==j) {
								// When the second endpoint has a larger row, the "stickH" child is
								// shown. Otherwise, when it has a larger column, "stickV" is
								// shown. Breakable sticks use the "stickBreakable" sprite. Sticks
								// in any other direction are not drawn.
								if (int.Parse (stickBlock2RowId [r]) > int.Parse (stickBlock1RowId [r])) {
									Block.transform.Find ("stickH").gameObject.SetActive (true);
									if (isStickBreakable [r]) {
										Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
									}else{
										Block.transform.Find ("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
									}

								} else  if ( int.Parse (stickBlock2ColId [r]) > int.Parse (stickBlock1ColId [r])) {
									Block.transform.Find ("stickV").gameObject.SetActive (true);
									if (isStickBreakable [r]) {
										Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
									}
									else{
									   Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
									}

								}


							}

						}
					}
				

			}

				// The goal-path marker is turned on when this board's Goalpath list contains an
				// entry "i_j" whose first two '_' parts match the row and column.
				if (Goalpath != null && Goalpath.Count>=(tempR+1)  && Goalpath [tempR] != null && Goalpath [tempR].Count > 0) {
				int i1 = Goalpath [tempR].FindIndex (o => o.Split ('_') [0] == i.ToString () && o.Split ('_') [1] == j.ToString ());
				if (i1 != -1) {
					Block.transform.Find ("goalPath").gameObject.SetActive (true); 
				}else{
						Block.transform.Find("goalPath").gameObject.SetActive(false); 

					}
			}
				BlockPosition_X += 0.7f;
			}
			BlockPosition_X = -7;
			BlockPosition_Y -= 0.7f;
		}
		// Restores the start position so later board building begins from the top-left again.
		BlockPosition_X = -7;
		BlockPosition_Y = 1.2f;
		NoOfRows = NoOfRowsForMultiBoard;
		CurrentAddedColumn = int.Parse (NoOfColumns);
		CurrentAddedRow = int.Parse (NoOfRows);
		// Unlike RemoveBoard, this also resets both space counters to 0.
		CurrentAddedSpaceColumn = 0;
		CurrentAddedSpaceRow = 0;
	}
	/// <summary>
	/// Destroys the blocks and candies of every row from the last row down to the target count.
	/// Name lookups that find nothing are skipped, so missing cells do no harm. Unity's Destroy
	/// takes effect at the end of the frame, so the objects can still be found until then.
	/// </summary>
	void RemoveBoard ()
	{
		for (int i = NoOfRows.TryParseInt(9) - 1; i >= NoOfRowsForMultiBoard.TryParseInt(9); i--) {
			for (int j = 0; j < int.Parse (NoOfColumns); j++) {
				if (BlockContainer.transform.Find ("Block_" + i.ToString () + "_" + j.ToString ())) {
					Destroy (BlockContainer.transform.Find ("Block_" + i.ToString () + "_" + j.ToString ()).gameObject);
				}
				if (CandyContainer.transform.Find ("Candy_" + i.ToString () + "_" + j.ToString ())) {
					Destroy (CandyContainer.transform.Find ("Candy_" + i.ToString () + "_" + j.ToString ()).gameObject);
				}
			}

		}
		NoOfRows = NoOfRowsForMultiBoard;
		CurrentAddedColumn = int.Parse (NoOfColumns);
		CurrentAddedRow = int.Parse (NoOfRows);
	}
}
