/*
 * Draws the immediate-mode GUI windows of a level editor for several piece types: birds, shaped HC
 * pieces, decorative cones, rockets and a boss picker. Each window callback runs every GUI pass.
 * It binds toggles and text fields straight to shared string arrays and flags, so user edits land
 * in those fields at once. The layout cursors yPoss, xPos and cone_Y are shared between windows;
 * each loop advances one and resets it afterwards. Back buttons switch the screen flags, clear the
 * piece's visuals, and restart its display coroutine when the piece is still enabled.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GameEditor : MonoBehaviour {

	/// <summary>
	/// Bird placement window: one row of fields per available bird, an inner grid preview,
	/// multi-board paging and a strip of reference images.
	/// </summary>
	void princessWindow (int windowID)
	{   
		princess = GUI.Toggle ( new Rect (5, 2, 70, 20), princess, "Bird");
		// if princess object is true show all component related to princess
		if (princess) {
			GUI.Label(new Rect(10,25,30,20), "Row");
			GUI.Label(new Rect(45,25,30,20), "Col");
			birdSCrollPosition = GUI.BeginScrollView (new Rect (0,45,200,120), birdSCrollPosition, new Rect (10, 40, 200, 350), GUIStyle.none, GUI.skin.verticalScrollbar);

			// The shared cursor is reset before the rows are drawn; each row then sits 20 px below
			// the last, so with the start at 50 the third row lands at y=90.
			yPoss = 50;
			for (int i = 0; i < totalAvailablePrincess; i++) {
				// textfileds for x and y positon of princess in gridMap
				princessX[i] = GUI.TextField( new Rect ( 20, yPoss, 20, 20), princessX[i], 2);
				princessY[i] = GUI.TextField( new Rect ( 55, yPoss, 20, 20), princessY[i], 2);
				flipShape[i] = GUI.Toggle ( new Rect (80, yPoss, 40, 20), flipShape[i], "Flip");
				GUI.Label(new Rect(130,yPoss,60,20), "Shape");
				// The chained assignment writes the Shape field's text into both princessRow and
				// princessCol, so the two arrays always hold the same value for a row.
				princessCol[i] = princessRow[i] = GUI.TextField( new Rect (170, yPoss, 20, 20), princessRow[i], 2);

				yPoss += 20;
			}
			GUI.EndScrollView();

			GUI.Label(new Rect(210,45,250,20), "For Row ID");
			int val = 60;
			// Each board covers 9 row IDs, so the legend reads B_1 : 0 - 8, B_2 : 9 - 17, B_3 : 18
			// - 26, one line per board, 15 px apart.
			int startval = 0;int endVal = 8;
			for (int i = 1; i <= MultiBoardValue; i++) {
				GUI.Label(new Rect(205,val,250,20), "B_"+i+" : " + startval + " - " + endVal);
				startval += 9;
				endVal += 9;
				val += 15;
			}

			fillPrincess = GUI.Toggle ( new Rect (80, -3, 80, 15), fillPrincess, "Fill Space");
			isPrincessObj = GUI.Toggle ( new Rect (80, 12, 80, 15), isPrincessObj, "Objective");
			doubleLayerPrincess = GUI.Toggle ( new Rect (80, 28, 100, 15), doubleLayerPrincess, "Double Layer");
			//The below code is to dynamic generate of Grid in Editor according to rows and col of the BirdObj.
			if ( !gridGenerated ) {
				gridGenerated = true;
				GenerateInnerGrid (currentDisplayBirdWindow);
			}
			// Check clears the bird visuals of the board on screen and then redraws them from the
			// current field values.
			if (GUI.Button (new Rect (210, 25, 50, 15), "check")) {
				resetVisualBird(currentDisplayBirdWindow);
				if (princess) {
					StartCoroutine(setBirdVisually(currentDisplayBirdWindow));
				}
			}
		} else {
			// Turning the Bird toggle off removes the generated grid once, and clears the flag so
			// that turning it on again rebuilds it.
			if (gridGenerated) {
				// for destroying Designed Grid in Editor.
				gridGenerated = false;
				ClearInnerGrid ();
			}
		}

		// Back leaves for the objective screen, removes the grid and redraws the birds for board
		// 0. Setting birdLastWindow together with currentDisplayBirdWindow keeps the change check
		// below from rebuilding the grid on the next pass.
		if (GUI.Button (new Rect (210, 2, 50, 15), "Back")) {
			objectiveScreen = true;
			princessScreen = false;
			if (gridGenerated) {
				// for destroying Designed Grid in Editor.
				gridGenerated = false;
				ClearInnerGrid ();
			}
			resetVisualBird(0);
			if (princess) {
				StartCoroutine(setBirdVisually(0));
			}
			currentDisplayBirdWindow = 1;
			birdLastWindow = 1;
		}
		#region MultiBoard
		if (MultiboardEnabled && MultiBoardValue>1) {
			// Button to goto perivious  Board Design.
			if (GUI.Button (new Rect (10, 175, 40, 20), "Pre")) {
				currentDisplayBirdWindow --;
				// Clamps the board index at 1 so repeated Pre clicks cannot go below the first
				// board.
				currentDisplayBirdWindow = currentDisplayBirdWindow <= 1 ? 1 : currentDisplayBirdWindow;
				// Relabels the nine row markers R0 to R8 with global row IDs; on board 2 they show
				// 9 to 17.
				for(int i=0;i<9;i++)
					InnerGridID.transform.Find("R"+i).GetComponent<TextMesh>().text = (i+ (currentDisplayBirdWindow-1)*9).ToString();
			}
			// Button to goto next Board Design.
			if (GUI.Button (new Rect (130, 175, 40, 20), "Next")) {
				currentDisplayBirdWindow ++;
				// Clamps at MultiBoardValue so Next stops at the last board.
				currentDisplayBirdWindow = currentDisplayBirdWindow >= MultiBoardValue ? MultiBoardValue : currentDisplayBirdWindow;
				for(int i=0;i<9;i++)
					InnerGridID.transform.Find("R"+i).GetComponent<TextMesh>().text = (i+ (currentDisplayBirdWindow-1)*9).ToString();
			}
			// Text Field to view current selected Board Design.
			GUIStyle style = new GUIStyle(GUI.skin.textField);
			style.normal.textColor = Color.red;
			// The returned text is discarded, so this field only displays the current board number
			// and typed input has no effect.
			GUI.TextField (new Rect (80, 175,20, 20), currentDisplayBirdWindow.ToString (), 3,style);
			// Compares against the board shown on the previous pass; any change from Pre or Next
			// rebuilds the inner grid once and records the new board.
			if (birdLastWindow != currentDisplayBirdWindow) {
				OnBirdBoardChange ();
				birdLastWindow = currentDisplayBirdWindow;
			}
		}
		#endregion
		// Creation of scrollview for the repsective Bird Image selection 
		BirdSelectionWindow = GUI.BeginScrollView (new Rect (0, 230, 500, 90), BirdSelectionWindow, new Rect (0, 0, 1800, 90));
		// Fifteen bird images, sized by group: 1 to 3 are 40x40, 4 to 6 are 60x40, 7 to 9 are
		// 40x60, 10 to 12 are 80x40, 13 to 15 are 40x80. Each one steps xPos by 100, so image 15
		// starts at x=1400 inside the 1800-wide scroll content.
		for (int k=1; k<=15; k++) {
			int width = 40;
			int height = 40;
			if (k == 4 || k == 5 || k == 6) {
				width = 60;
				height = 40;
			} else if (k == 7 || k == 8 || k == 9) {
				width = 40;
				height = 60;
			} else if (k == 10 || k == 11 || k == 12) {
				width = 80;
				height = 40;
			} else if (k == 13 || k == 14 || k == 15) {
				width = 40;
				height = 80;
			}

			if (k >= 1 && k <= 15) {
				GUI.DrawTexture (new Rect (xPos, 10, width, height), Resources.Load ("ImagesForCreator/BirdImages/bird_" + k.ToString(), typeof(Texture2D))as Texture);
				GUI.Label (new Rect (xPos+15, -5, 150, 20), k.ToString());
				xPos += 100;
			}
		}
		// Resetting xPos lets the next pass, and the shaped HC strip, start drawing at the left
		// edge again.
		xPos = 0;
		GUI.EndScrollView();
	}
	/// <summary>
	/// Hides the row-ID grid, destroys every child of the grid container, and then generates the
	/// grid for the current board. Unity defers the destruction to the end of the frame, so old and
	/// new children coexist until then.
	/// </summary>
	void OnBirdBoardChange(){
		InnerGridID.SetActive (false);
		foreach (Transform child in InnerGridContainer.transform) {
			GameObject.Destroy (child.gameObject);
		}
		GenerateInnerGrid (currentDisplayBirdWindow);
	}

	/// <summary>
	/// Shaped HC window: per entry, row and column position, shape, color and count fields, each
	/// limited to two characters.
	/// </summary>
	void shapedHCWindow (int windowID)
	{   
		shapedHC = GUI.Toggle ( new Rect (5, 2, 80, 20), shapedHC, "ShapedHC");
		if (shapedHC) {
			// Heading for shapedHC parameter selection
			GUI.Label(new Rect(10,25,30,20), "Row");
			GUI.Label(new Rect(45,25,30,20), "Col");
			GUI.Label(new Rect(80,25,30,20), "Shape");
			GUI.Label(new Rect(120,25,40,20), "Color");
			GUI.Label(new Rect(170,25,40,20), "Count");
			shapedHCScrollPosition = GUI.BeginScrollView (new Rect (0,45,240,180), shapedHCScrollPosition, new Rect (10, 40, 200, 350), GUIStyle.none, GUI.skin.verticalScrollbar);
			yPoss = 50;
			for (int i = 0; i < totalAvailableShapedHC; i++) {
				// Textfileds for taking x and y pos from user for shaped HC 
				shapedHCX[i] = GUI.TextField( new Rect ( 20, yPoss, 20, 20), shapedHCX[i], 2);
				shapedHCY[i] = GUI.TextField( new Rect ( 55, yPoss, 20, 20), shapedHCY[i], 2);
				// As with birds, the Shape text is stored in both shapedHCRow and shapedHCCol.
				shapedHCCol[i] = shapedHCRow[i] = GUI.TextField( new Rect (90, yPoss, 30, 20), shapedHCRow[i], 2);
				shapedHCColor[i] = GUI.TextField( new Rect (130, yPoss, 30, 20), shapedHCColor[i], 2);
				shapedHCCount[i] = GUI.TextField( new Rect (180, yPoss, 30, 20), shapedHCCount[i], 2);
				yPoss += 20;
			}
			GUI.EndScrollView();
		} 
		// Back returns to the extra screen rather than the objective screen, then rebuilds the
		// shaped HC visuals if the toggle is still on.
		if (GUI.Button (new Rect (210, 2, 50, 15), "Back")) {
			extraScreen = true;
			shapedHCScreen = false;
			resetVisualShapedHc ();
			if (shapedHC) {
				StartCoroutine(setShapedHcVisually ());
			}
		}
		// Creation of scrollview for the repsective shapedHC Image selection
		BirdSelectionWindow = GUI.BeginScrollView (new Rect (0, 240, 500, 80), BirdSelectionWindow, new Rect (0, 0, 1600, 60));
		// Sixteen shape images labelled by footprint. The 1x3 and 1x4 shapes draw as 80x10 strips
		// and 3x1 and 4x1 as 10x40 strips; the rest use 40x40. At 100 px per image, image 16
		// starts at x=1500 within the 1600-wide content.
		for (int i=1; i<=16; i++) {
			int width = 40;
			int height = 40;
			string name = string.Empty;
			if (i >= 1 && i <= 4) {
				name = "3x2";
			}
			else if(i==5) {
				name = "1x3";
				width = 80;
				height = 10;
			}
			else if(i==6) {
				name = "3x1";
				width = 10;
				height = 40;
			}
			else if (i>=7 && i<=10) {
				name = "4x2";
			}
			else if (i>=11 && i<=14) {
				name = "2x2";
			}
			else if (i==15) {
				name = "1x4";
				width = 80;
				height = 10;
			}
			else if (i==16) {
				name = "4x1";
				width = 10;
				height = 40;
			}
			GUI.DrawTexture (new Rect (xPos, 15, width, height), Resources.Load ("ImagesForCreator/shapedHCImages/" + i.ToString(), typeof(Texture2D))as Texture);
			GUI.Label (new Rect (xPos+15, -5, 150, 20), i+" : "+name);
			xPos += 100;
		}
		xPos = 0;
		GUI.EndScrollView();

	}

	/// <summary>
	/// Decorative cone window: a fixed set of five entries, a reference sheet of shape and
	/// variation images, and a preview of the first entry.
	/// </summary>
	void coneWindow(int windowID) {
		isCone = GUI.Toggle ( new Rect (5, 0, 70, 20), isCone, "Decorative");
		if (isCone) {
			// The preview needs both the row and the variation of entry 0 set and not "-1". The
			// texture path joins them, so row "2" with variation "3" loads Delicious2_3.
			if (coneRow [0] != string.Empty && coneVariationId [0] != string.Empty && coneRow [0] != "-1" && coneVariationId [0] != "-1") {
				GUI.DrawTexture (new Rect (340, 190, 120, 75), Resources.Load ("ImagesForCreator/Delicious" + coneRow [0] + "_" + coneVariationId [0], typeof(Texture2D)) as Texture);
			} 
			// The case frame is drawn after the preview, so it appears on top of it.
			GUI.DrawTexture (new Rect (320, 180, 160, 95), Resources.Load ("ImagesForCreator/case0", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (50, 170, 35, 30), Resources.Load ("ImagesForCreator/Delicious1_1", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (130, 170, 35, 30), Resources.Load ("ImagesForCreator/Delicious1_2", typeof(Texture2D)) as Texture);

			GUI.DrawTexture (new Rect (50, 200, 35, 30), Resources.Load ("ImagesForCreator/Delicious2_1", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (130, 200, 35, 30), Resources.Load ("ImagesForCreator/Delicious2_2", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (205, 200, 35, 30), Resources.Load ("ImagesForCreator/Delicious2_3", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (280, 200, 35, 30), Resources.Load ("ImagesForCreator/Delicious2_4", typeof(Texture2D)) as Texture);

			GUI.DrawTexture (new Rect (50, 230, 35, 30), Resources.Load ("ImagesForCreator/Delicious3_1", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (130, 230, 35, 30), Resources.Load ("ImagesForCreator/Delicious3_2", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (205, 230, 35, 30), Resources.Load ("ImagesForCreator/Delicious3_3", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (280, 230, 35, 30), Resources.Load ("ImagesForCreator/Delicious3_4", typeof(Texture2D)) as Texture);

			GUI.DrawTexture (new Rect (50, 258, 35, 30), Resources.Load ("ImagesForCreator/Delicious4_1", typeof(Texture2D)) as Texture);
			GUI.DrawTexture (new Rect (130, 258, 35, 30), Resources.Load ("ImagesForCreator/Delicious4_2", typeof(Texture2D)) as Texture);

			GUI.Label(new Rect(0,170,50,20), "shape1");
			GUI.Label(new Rect(0,200,50,20), "shape2");
			GUI.Label(new Rect(0,230,50,20), "shape3");
			GUI.Label(new Rect(0,258,50,20), "shape4");

			GUI.Label(new Rect(50,150,50,20), "V_ID 1");
			GUI.Label(new Rect(130,150,50,20), "V_ID 2");
			GUI.Label(new Rect(205,150,50,20), "V_ID 3");
			GUI.Label(new Rect(280,150,50,20), "V_ID 4");

			GUI.Label(new Rect(55,20,30,20), "Row");
			GUI.Label(new Rect(105,20,30,20), "Col");


			GUI.Label(new Rect(50,285,300,20), "(Shape 1=4Sc, 2=3Sc, 3=2Sc, 4=1Sc)");
			GUI.Label(new Rect(50,300,300,20), "(ID 1=1st, 2=2nd, 3=3rd, 4=4th Variation)");
			// The loop always draws five entries, whatever the bird and bear counts; cone_Y moves
			// 20 px per entry and is put back to 40 afterwards, so every later pass starts at the
			// same height.
			for (int i = 0; i < 5; i++) {
				GUI.Label (new Rect (5, cone_Y, 70, 20), "Place");
				coneX[i] = GUI.TextField (new Rect (55, cone_Y, 20, 20), coneX[i], 2);
				coneY[i] = GUI.TextField (new Rect (105, cone_Y, 20, 20), coneY[i], 2);

				GUI.Label (new Rect (210, cone_Y, 60, 20), "Shape");
				GUI.Label (new Rect (350, cone_Y, 60, 20), "ID");
				coneCol[i] = coneRow[i] = GUI.TextField (new Rect (255, cone_Y, 30, 20), coneRow[i], 2);
				coneVariationId[i] = GUI.TextField (new Rect (370, cone_Y, 30, 20), coneVariationId[i], 2);
				cone_Y+=20;
			}
			cone_Y = 40;
		}
		// Back clears the bird, rocket and cone screen flags together before redrawing the cone
		// visuals.
		if (GUI.Button (new Rect (340, 295, 80, 20), "Back")) {
			objectiveScreen = true;
			princessScreen = false;
			bearsScreen = false;
			coneScreen = false;
			resetVisualCone ();
			if (isCone) {
				StartCoroutine(setConeVisually());
			}
		}
    }

	/// <summary>
	/// Rocket window: position, flip and shape fields for each available rocket.
	/// </summary>
	void bearsWindow (int windowID) {
		bears = GUI.Toggle ( new Rect (5, 0, 70, 20), bears, "Rockets");
		
		if (bears) {
			GUI.Label(new Rect(45,20,30,20), "Row");
			GUI.Label(new Rect(95,20,30,20), "Col");
			GUI.Label(new Rect(200,20,60,20), "Shape");
			for (int i = 0; i < totalAvailableBears; i++) {
				// Textfileds for taking x and y pos from user for bear.
				GUI.Label(new Rect(5,yPoss,70,20), "Place");
				bearsX[i] = GUI.TextField( new Rect ( 45, yPoss, 20, 20), bearsX[i], 2);
				bearsY[i] = GUI.TextField( new Rect ( 95, yPoss, 20, 20), bearsY[i], 2);
				flipShapeBears[i] = GUI.Toggle ( new Rect (130, yPoss, 40, 20), flipShapeBears[i], "Flip");
				bearsCol[i] = bearsRow[i] = GUI.TextField( new Rect (200, yPoss, 30, 20), bearsRow[i], 2);
				yPoss += 20;
			}
			// Rows begin wherever yPoss stands on entry; resetting it to 40 here means later
			// passes of this window start at 40.
			yPoss = 40;
			GUI.Label(new Rect(300,-5,150,20), "shape 1 - 3 x 3 rockets");
			GUI.Label(new Rect(300,5,150,20), "shape 2 - 2 x 2 rockets");
			GUI.Label(new Rect(300,15,150,20), "shape 3 - Rotated 3 x 3 rockets");
			GUI.Label(new Rect(300,25,150,20), "shape 4 - Rotated 2 x 2 rockets");
			// Switches from this window to the attack screen.
			if (GUI.Button (new Rect (340, 240, 100, 20), "Attacks Prob.")) {
				bearsScreen = false;
				attackScreen = true;
			}
		}
		if (GUI.Button (new Rect (340, 285, 80, 20), "Back")) {
			objectiveScreen = true;
			princessScreen = false;
			bearsScreen = false;
			resetVisualBear();
			if (bears) {
				StartCoroutine(setBearVisually());
			}
		}
	}

	/// <summary>
	/// Boss picker in which the three toggles act as a single choice: an enabled boss clears the
	/// other two in the same pass. If Boss1 is on and Boss3 is clicked, the Boss1 block first
	/// clears boss3, but the click still turns boss3 on, and its block then clears boss1.
	/// </summary>
	void BossSelectWindow (int windowID) {
		boss1 = GUI.Toggle ( new Rect (5, 5, 50, 20), boss1, "Boss1");
		if (boss1) {
			boss2 = false;
			boss3 = false;
			if (GUI.Button (new Rect (130, 5, 170, 20), "Boss1")) {
				boss1Screen = true;
				attackScreen = false;
			}
			// The health text field is only shown while that boss is selected and accepts at most
			// three characters.
			boss1HealthCount = GUI.TextField (new Rect (70, 5, 50, 20), boss1HealthCount, 3);
		}

		boss2 = GUI.Toggle ( new Rect (5, 30, 50, 20), boss2, "Boss2");
		if (boss2) {
			boss1 = false;
			boss3 = false;
			if (GUI.Button (new Rect (130, 30, 170, 20), "Boss2")) {
				boss2Screen = true;
				attackScreen = false;
			}
			boss2HealthCount = GUI.TextField (new Rect (70, 30, 50, 20), boss2HealthCount, 3);
		}

		boss3 = GUI.Toggle ( new Rect (5, 55, 50, 20), boss3, "Boss3");
		if (boss3) {
			boss1 = false;
			boss2 = false;
			if (GUI.Button (new Rect (130, 55, 170, 20), "Boss3")) {
				boss3Screen = true;
				attackScreen = false;
			}
			boss3HealthCount = GUI.TextField (new Rect (70, 55, 50, 20), boss3HealthCount, 3);
		}
		// Back leaves the attack screen and clears the bird and rocket flags on the way to the
		// objective screen.
		if (GUI.Button (new Rect (340, 285, 80, 20), "Back")) {
			attackScreen = false;
			objectiveScreen = true;
			princessScreen = false;
			bearsScreen = false;
		}
	}

	/// <summary>
	/// Each boss window passes its boss number, 1 to 3, to the shared BossWindow routine.
	/// </summary>
	void Boss1Window (int windowID) {
		BossWindow (1);
	}
	void Boss2Window (int windowID) {
		BossWindow (2);
	}
	void Boss3Window (int windowID) {
		BossWindow (3);
	}
}
